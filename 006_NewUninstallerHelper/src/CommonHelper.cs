/*
 * Static helpers that turn raw strings into display values: a product name is cut down to a short
 * label, a registry string is read from the 32-bit view, a price label is chosen by configured
 * site and current UI language, the site is tested against two groups, and a select option is
 * mapped to a tag. GetFinalPrice, IsCnSite and IsUltFoneSite read the site string from
 * AppConfigHelper on every call. GetFinalPrice also reads the language from LanguageHelper, which
 * stays empty until a language has been applied there. No method keeps state, so each result
 * follows whatever site and language are current when it is called.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace NewUninstaller.Helper
{
    /// <summary>
    /// Has only static methods and no fields; callers use the class name directly and never need an
    /// instance.
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// 转换产品名
        /// </summary>
        /// <param name="originName"></param>
        /// <returns></returns>
        public static string ConvertProductName(string originName)
        {
            // Lower-casing both the input and each pattern makes the match ignore case; a null
            // originName throws here. The checks run in order and the first pattern found anywhere
            // in the string wins, so a name that contains two patterns gets the label of the
            // earlier check.
            var productCmpStr = originName.ToLower();

            // Example: an input containing the first pattern in capitals, followed by any extra
            // words, still matches because both sides were lowered. The fixed label is returned in
            // place of the whole input.
            if (productCmpStr.Contains("Dr.Fone".ToLower()))
            {
                return "Dr.Fone";
            }

            if (productCmpStr.Contains("D-Back".ToLower()))
            {
                return "D-Back";
            }

            if (productCmpStr.Contains("PhoneRescue".ToLower()))
            {
                return "PhoneRescue";
            }

            // Here the returned label is longer than the pattern that matched, so callers must not
            // assume the result equals the matched text.
            if (productCmpStr.Contains("MobiSaver".ToLower()))
            {
                return "EaseUS MobiSaver";
            }

            if (productCmpStr.Contains("DroidKit".ToLower()))
            {
                return "DroidKit";
            }

            // No pattern matched: the caller gets an empty string, not null, and can test for it
            // with string.IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// 获取注册表值 (32位)
        /// </summary>
        /// <param name="root"></param>
        /// <param name="path"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetRegistryValue32(RegistryHive root, string path, string paramName)
        {
            // Starts empty so that a missing key or a caught exception before GetValue yields an
            // empty string.
            var strValue = string.Empty;
            // Every exception is caught and swallowed. Only SecurityException sets the result
            // explicitly; any other exception leaves strValue as it was, which is still empty
            // unless GetValue already returned.
            try
            {
                // RegistryView.Registry32 forces the 32-bit view, so on 64-bit Windows the lookup
                // reads the 32-bit registry area rather than the native one. Both the base key and
                // the subkey are disposed by the using blocks, even on the early return.
                using (var baseRegObj = RegistryKey.OpenBaseKey(root, RegistryView.Registry32))
                {
                    using (var innerRegObj = baseRegObj.OpenSubKey(path))
                    {
                        // A missing subkey gives an empty string rather than null.
                        if (innerRegObj == null)
                            return string.Empty;
                        // The "as string" cast gives null when the value is absent or is not a
                        // string, for example a DWORD. So this path, unlike the missing-subkey
                        // path, can hand null back to the caller.
                        strValue = innerRegObj.GetValue(paramName) as string;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is System.Security.SecurityException)
                {
                    strValue = string.Empty;
                }
            }

            return strValue;

        }

        /// <summary>
        /// 获取最终价格
        /// </summary>
        /// <returns></returns>
        public static string GetFinalPrice()
        {
            // Stays empty when the site or the language has no entry below. That includes calls
            // made before any language has been chosen, since the current language starts as an
            // empty string.
            var price = string.Empty;
            // Site and language are both compared with current-culture, case-insensitive equality,
            // so "ZHCN" and "zhcn" select the same branch.
            var lang = LanguageHelper.Instance.GetCurrentLanguage();
            var appSite = AppConfigHelper.Instance.GetAppSite();
            // The outer chain picks a price table by site and the inner chain picks a label by
            // language. The labels are fixed display strings with their currency sign and
            // separators already in place; they are not passed through CurrencyHelper formatting.
            // Example: site "ts" with language "ja" returns "¥1,480".
            if (appSite.Equals("TS", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥1,480";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "₩12400";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$299";
                }
            }
            else if (appSite.Equals("Net", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14,99€";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14,99€";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14,99€";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14,99€";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥1,599";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "₩12400";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$399";
                }
            }
            else if (appSite.Equals("Bing", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥880";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "₩12400";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$299";
                }
            }
            else if (appSite.Equals("Any", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥880";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$299";
                }
            }
            else if (appSite.Equals("UltfoneNet", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "9.99€";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥880";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$9.59";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$299";
                }
            }
            else if (appSite.Equals("4DDiGNet", StringComparison.CurrentCultureIgnoreCase))
            {
                if (lang.Equals("en", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("zhcn", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("ar", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("de", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14.99 €";
                }
                else if (lang.Equals("es", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14.99 €";
                }
                else if (lang.Equals("fr", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14.99 €";
                }
                else if (lang.Equals("it", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "14.99 €";
                }
                else if (lang.Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "¥1,599";
                }
                else if (lang.Equals("ko", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "₩12400";
                }
                else if (lang.Equals("pt", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("ru", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "$14.95";
                }
                else if (lang.Equals("zhtw", StringComparison.CurrentCultureIgnoreCase))
                {
                    price = "NT$399";
                }
            }
            // A site outside the six listed, such as the two values IsCnSite accepts, falls
            // through every branch and returns the empty string.
            return price;
        }

        /// <summary>
        /// 检查是否是中国区
        /// </summary>
        /// <returns></returns>
        public static bool IsCnSite()
        {
            // Re-reads the configured site on each call. Only the two values below, compared
            // ignoring case, give true; any other site, including an empty one, gives false.
            var appSite = AppConfigHelper.Instance.GetAppSite();
            if (appSite.Equals("CH", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            if (appSite.Equals("nxzsoftware", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检查是否是UltFone渠道
        /// </summary>
        /// <returns></returns>
        public static bool IsUltFoneSite()
        {
            // True only for the two values below, compared ignoring case. These are the same two
            // site strings that have their own price tables in GetFinalPrice.
            var appSite = AppConfigHelper.Instance.GetAppSite();
            if (appSite.Equals("any", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            if (appSite.Equals("ultfonenet", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each of the five SelectOption cases to a fixed text tag that is returned exactly as
        /// written. Any other value, such as an integer cast to the enum, matches no case and gives
        /// an empty string instead of throwing.
        /// </summary>
        public static string ConvertGaStr(Enum.SelectOption selOpt)
        {
            var outStr = string.Empty;
            switch (selOpt)
            {
                case Enum.SelectOption.None:
                    outStr = "Nell";
                    break;
                case Enum.SelectOption.PriceHigh:
                    outStr = "Price";
                    break;
                case Enum.SelectOption.NoNeedData:
                    outStr = "NoDataFound";
                    break;
                case Enum.SelectOption.UseCompetitor:
                    outStr = "Competitors";
                    break;
                case Enum.SelectOption.Others:
                    outStr = "Other";
                    break;
            }
            return outStr;
        }
    }
}
