/*
 * Holds static UI language state and looks up localized resources from the running WPF
 * application.
 */
using System.Windows;

namespace WhatsApp.Helper
{
    class LanguageHelper
    {
        /// <summary>
        /// 网上ios主控件需要知道当前语言
        /// </summary>
        public static string CurrentLanguageName
        {
            get; set;
        }

        /// <summary>
        /// 用于静态资源赋值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetResource(string key) 
        {
            var value = Application.Current.TryFindResource(key);
            if (value == null)
            {
                // On a missed lookup the key itself is returned, so a missing translation shows
                // its key instead of null.
                value = key;
            }
            return value;
        }
        /// <summary>
        /// 控制主界面是否需要显示语言控件
        /// </summary>
        public static bool IsShowCombox
        {
            get;set;
        }
    }
}
