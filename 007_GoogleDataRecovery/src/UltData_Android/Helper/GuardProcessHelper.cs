using System;
using Microsoft.Win32;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The registered user's email, kept for the guard process beside the uninstaller's values.
    /// </summary>
    public static class GuardProcessHelper
    {
        private static readonly log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("GuardProcessHelper");

        public static void AddEmailToReg(string email)
        {
            // An empty email leaves any stored one unchanged.
            if (string.IsNullOrEmpty(email))
                return;
            try
            {
                // CreateSubKey opens the key or creates it. A registry failure is only logged.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UninstallerHelper.RegistryPath))
                {
                    key.SetValue("Email", email);
                }
            }
            catch (Exception ex)
            {
                logger.Error("AddEmailToReg", ex);
            }
        }
    }
}
