using System;
using System.Configuration;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The sales site of this build, from the "Site" setting of the exe.config; the App hands it on
    /// as AppConfig.Site.
    /// </summary>
    public static class SiteHelper
    {
        public static string Site => ConfigurationManager.AppSettings["Site"] ?? string.Empty;

        public static bool IsCNSite => Is("ch") || Is("nxzsoftware");

        public static bool IsGaltaNixSite => Is("any") || Is("galtanixnet");

        public static bool IsSubTS => Is("subts");

        public static bool IsSubGaltaNix => Is("subgaltanix");

        private static bool Is(string site)
        {
            return Site.Equals(site, StringComparison.OrdinalIgnoreCase);
        }
    }
}
