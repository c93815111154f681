/*
 * Formats a numeric price as a display string for the current UI language. A lazily created
 * singleton holds a fixed table that maps each language code to a culture name and one of five
 * shared currency descriptions. Both public methods look up the current language from
 * LanguageHelper in that table on every call. The table does not change after construction, so
 * results change only when the language does.
 */
using NewUninstaller.Enum;
using NewUninstaller.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewUninstaller.Helper
{
    public class CurrencyHelper
    {
        private static readonly object _objLock = new object();
        private static CurrencyHelper _instance;

        public static CurrencyHelper Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (_objLock)
                    {
                        if (_instance == null)
                            _instance = new CurrencyHelper();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// One entry per language code. Lookups take the first match, so a duplicated LanguageStr
        /// would hide the later entry.
        /// </summary>
        private List<CurrencyData> _allCurrency = new List<CurrencyData>();

        private CurrencyHelper()
        {
            // The static readonly currency fields are set when the type is first touched, before
            // Instance calls this constructor, so the DetailInfo references that Init stores are
            // already assigned.
            Init();
        }

        private void Init()
        {
            // Clearing first lets Init run again without duplicating entries.
            _allCurrency.Clear();

            // Several languages share one currency object (ar, en, pt, ru and zhcn all use the USD
            // description), so changing a field on a shared object affects every language that
            // uses it.
            _allCurrency.Add(new CurrencyData() { LanguageStr = "ar", CultureStr = "ar-AE", DetailInfo = currencyUSD });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "de", CultureStr = "de-DE", DetailInfo = currencyEUR });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "en", CultureStr = "en-US", DetailInfo = currencyUSD });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "es", CultureStr = "es-ES", DetailInfo = currencyEUR });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "fr", CultureStr = "fr-FR", DetailInfo = currencyEUR });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "it", CultureStr = "it-IT", DetailInfo = currencyEUR });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "ja", CultureStr = "ja-JP", DetailInfo = currencyJPY });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "ko", CultureStr = "ko-KR", DetailInfo = currencyKRW });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "pt", CultureStr = "pt-PT", DetailInfo = currencyUSD });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "ru", CultureStr = "ru-RU", DetailInfo = currencyUSD });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "zhcn", CultureStr = "zh-CN", DetailInfo = currencyUSD });
            _allCurrency.Add(new CurrencyData() { LanguageStr = "zhtw", CultureStr = "zh-TW", DetailInfo = currencyTWD });
        }

        /// <summary>
        /// Each description drives formatting: SymboPosition chooses prefix or suffix, SplitStr
        /// becomes the group separator and DecimalDigit the number of decimals.
        /// </summary>
        private static readonly MajorCurrency currencyUSD = new MajorCurrency()
        {
            Name = "美元",
            CurrencySymbol = "$",
            CurrencyLetter = "USD",
            SymboPosition = CurrencyPosType.Before,
            SplitStr = ",",
            DecimalDigit = 2,
        };

        private static readonly MajorCurrency currencyEUR = new MajorCurrency()
        {
            Name = "欧元",
            CurrencySymbol = "€",
            CurrencyLetter = "EUR",
            SymboPosition = CurrencyPosType.After,
            SplitStr = ",",
            DecimalDigit = 2,
        };
        /// <summary>
        /// Zero decimals and a trailing symbol: 1480 is shown as "1,480円".
        /// </summary>
        private static readonly MajorCurrency currencyJPY = new MajorCurrency()
        {
            Name = "日元",
            CurrencySymbol = "円",
            CurrencyLetter = "JPY",
            SymboPosition = CurrencyPosType.After,
            SplitStr = ",",
            DecimalDigit = 0,
        };

        private static readonly MajorCurrency currencyKRW = new MajorCurrency()
        {
            Name = "韩元",
            CurrencySymbol = "₩",
            CurrencyLetter = "KRW",
            SymboPosition = CurrencyPosType.Before,
            SplitStr = ",",
            DecimalDigit = 0,
        };

        private static readonly MajorCurrency currencyTWD = new MajorCurrency()
        {
            Name = "台币",
            CurrencySymbol = "NT$",
            CurrencyLetter = "TWD",
            SymboPosition = CurrencyPosType.Before,
            SplitStr = ",",
            DecimalDigit = 0,
        };

        /// <summary>
        /// 获取展示的价格
        /// </summary>
        /// <returns></returns>
        public string GetCurrencyShow(double price)
        {
            var priceStr = string.Empty;

            var curLang = LanguageHelper.Instance.GetCurrentLanguage();

            // Current-culture, case-insensitive match on the language code. An empty language
            // (none chosen yet) or an unlisted one gives null here.
            var culData = _allCurrency.FirstOrDefault(x => x.LanguageStr.Equals(curLang, StringComparison.CurrentCultureIgnoreCase));
            if (culData == null)
            {
                // Fallback: the raw number in the thread's current culture, with no symbol.
                return price.ToString();
            }

            // A new NumberFormatInfo starts from invariant defaults, so the decimal separator is
            // "." and digits are grouped in threes. Only the group separator and the decimal count
            // come from the table.
            var numInfo = new System.Globalization.NumberFormatInfo()
            {
                NumberGroupSeparator = culData?.DetailInfo?.SplitStr ?? ",",
                NumberDecimalDigits = culData?.DetailInfo?.DecimalDigit ?? 2,
            };
            // Example: 1234.5 for "de" formats as "1,234.50", and the euro sign is then appended
            // to give "1,234.50€". For "ko", with zero decimals, 12400 becomes "₩12,400".
            priceStr = price.ToString("N", numInfo);

            // A SymboPosition other than Before or After leaves the number without a symbol.
            if (culData?.DetailInfo?.SymboPosition == CurrencyPosType.Before)
            {
                priceStr = culData?.DetailInfo?.CurrencySymbol + priceStr;
            }
            else if (culData?.DetailInfo?.SymboPosition == CurrencyPosType.After)
            {
                priceStr += culData?.DetailInfo?.CurrencySymbol;
            }

            return priceStr;
        }

        public string GetCurCultureStr()
        {
            var curLang = LanguageHelper.Instance.GetCurrentLanguage();

            // Same lookup as GetCurrencyShow; an unmatched language gives an empty culture string
            // rather than null.
            var culData = _allCurrency.FirstOrDefault(x => x.LanguageStr.Equals(curLang, StringComparison.CurrentCultureIgnoreCase));
            if (culData == null)
            {
                return string.Empty;
            }
            return culData.CultureStr;
        }
    }
}
