using System;
using System.Diagnostics;

namespace UltData_Android.Helper
{
    public static class WebSiteHelper
    {
        private static readonly log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("WebSiteHelper");

        /// <summary>
        /// Opens the address in the default browser; a failure is only logged.
        /// </summary>
        public static void OpenWebSite(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                logger.Error("OpenWebSite " + url, ex);
            }
        }
    }
}
