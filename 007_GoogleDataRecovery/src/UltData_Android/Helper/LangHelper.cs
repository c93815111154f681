using System.Globalization;
using System.Threading;
using AppService.Component;

namespace UltData_Android.Helper
{
    public static class LangHelper
    {
        /// <summary>
        /// The program's threads take the chosen language as their UI culture.
        /// </summary>
        public static void Cahnged(string name)
        {
            CultureInfo culture = new LanguageItemInfo(name).Culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
