// Stand-in for the maker's common library TSCommon: product links and product ids. No product
// configuration ships here, so every id is 0 (unknown: callers fall back to their defaults),
// and links open nothing remote.
using System;
using System.Globalization;

namespace TSCommon
{
    public class __nca5b25da1ca0d18ff8ad9751
    {
        static readonly __nca5b25da1ca0d18ff8ad9751 _instance = new __nca5b25da1ca0d18ff8ad9751();

        public static __nca5b25da1ca0d18ff8ad9751 Instance() => _instance;

        public void JumpLink(ProductLinkType type, string label = "")
        {
        }

        public void ChangedLanguage(CultureInfo culture)
        {
        }

        public int GetPID() => 0;

        public int GetMainPID() => 0;

        public int GetUpdatePID() => 0;

        public string GetHomeAddressForAboutShow() => string.Empty;
    }

    public class CommonHelper : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly CommonHelper _instance = new CommonHelper();
        public static new CommonHelper Instance() => _instance;
    }

    public class TSMsgAgent : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly TSMsgAgent _instance = new TSMsgAgent();
        public static TSMsgAgent GetInstance() => _instance;
    }

    public class ProductLinkUitls : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly ProductLinkUitls _instance = new ProductLinkUitls();
        public static new ProductLinkUitls Instance() => _instance;
    }

    public class ProductLinkConfig : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly ProductLinkConfig _instance = new ProductLinkConfig();
        public static new ProductLinkConfig Instance() => _instance;
    }

    public class LinkUtil : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly LinkUtil _instance = new LinkUtil();
        public static new LinkUtil Instance() => _instance;
    }

    public class GoogleAnalyticsHelper : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly GoogleAnalyticsHelper _instance = new GoogleAnalyticsHelper();
        public static new GoogleAnalyticsHelper Instance() => _instance;
    }

    /// <summary>The updater's notices; no update is ever installed here, so none is raised.</summary>
    public class __nf89144206863bc31c0c0e661
    {
        static readonly __nf89144206863bc31c0c0e661 _instance = new __nf89144206863bc31c0c0e661();

        public static __nf89144206863bc31c0c0e661 Instance() => _instance;

        public event EventHandler UpdaterInstallWillRelanchHandler;
    }
}

namespace TSCommon.InApps
{
    public class LinkProvider : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly LinkProvider _instance = new LinkProvider();
        public static new LinkProvider Instance() => _instance;
    }
}

namespace TSCommon.Service
{
    public class JumpLinkService : __nca5b25da1ca0d18ff8ad9751
    {
        static readonly JumpLinkService _instance = new JumpLinkService();
        public static new JumpLinkService Instance() => _instance;
    }
}
