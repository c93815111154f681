using System.Configuration;

namespace NewUninstaller.Helper
{
    /// <summary>
    /// Reads the program's settings from its .config file (appSettings).
    /// </summary>
    public class AppConfigHelper
    {
        public static AppConfigHelper Instance { get; } = new AppConfigHelper();

        private readonly string _appSite;

        private AppConfigHelper()
        {
            _appSite = ConfigurationManager.AppSettings["AppSite"] ?? string.Empty;
        }

        /// <summary>
        /// The sales channel of this build (appSettings "AppSite"); empty when not set.
        /// </summary>
        public string GetAppSite()
        {
            return _appSite;
        }
    }
}
