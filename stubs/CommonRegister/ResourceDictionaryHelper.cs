// Stand-in for the maker's register library CommonRegister: the set-up that the program gives
// the library. The stand-in shows no window, so only the logger is kept.
using System.Globalization;
using System.Windows;
using CommonRegister.Models;
using TS.Base;

namespace CommonRegister.Helpers
{
    public static class ResourceDictionaryHelper
    {
        internal static ILogBase Logger { get; private set; }

        public static void InitLogger(ILogBase logger, bool verbose)
        {
            Logger = logger;
        }

        public static void InitProductInfo(ProductInfo productInfo)
        {
        }

        public static void InitLanguageResource(CultureInfo culture)
        {
        }

        public static void SetLogonBanner(FrameworkElement banner)
        {
        }
    }
}
