/*
 * Provides a lookup in the running application's resources that returns the key itself when
 * nothing is found, plus two static settings.
 */
using WhatsApp.Languages;
using System.Windows;

namespace WhatsApp.Helper
{
    class LanguageHelper
    {
        public static string CurrentLanguageName { get; set; }

        public static object GetResource(string key)
        {
            var obj = System.Windows.Application.Current.TryFindResource(key);
            if (obj == null)
            {
                obj = key;
            }
            return obj;
        }

        public static bool IsShowCombox
        {
            get;
            set;
        }
    }
}
