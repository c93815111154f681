/*
 * Switches the WPF application's UI language at run time by swapping one merged resource
 * dictionary, and remembers which language is active. A lazily created singleton holds the current
 * language code, which other helpers read through GetCurrentLanguage. It also holds a bindable
 * IsArab flag that raises change notification, so bound UI can react when Arabic is selected.
 * GetString resolves text keys against whichever dictionary is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace NewUninstaller.Helper
{
    public class LanguageHelper : TS.MvvmLight.BindBase
    {
        private static readonly object _objLock = new object();
        private static LanguageHelper _instance;
        /// <summary>
        /// Keys compare ignoring case, so "ZHCN" and "zhcn" load the same pack URI. A code that is
        /// not in this table can never become the current language.
        /// </summary>
        private static readonly Dictionary<string, string> _languageDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"en","pack://application:,,,/Languages/en.xaml"},
            {"fr","pack://application:,,,/Languages/fr.xaml"},
            {"de","pack://application:,,,/Languages/de.xaml"},
            {"ja","pack://application:,,,/Languages/ja.xaml"},
            {"pt","pack://application:,,,/Languages/pt.xaml"},
            {"ru","pack://application:,,,/Languages/ru.xaml"},
            {"es","pack://application:,,,/Languages/es.xaml"},
            {"zhcn", "pack://application:,,,/Languages/zhcn.xaml"},
            {"zhtw", "pack://application:,,,/Languages/zhtw.xaml"},
            {"it", "pack://application:,,,/Languages/it.xaml"},
            {"ko", "pack://application:,,,/Languages/ko.xaml"},
            {"ar", "pack://application:,,,/Languages/ar.xaml"}
        };
        /// <summary>
        /// Empty until ChangeLanguage succeeds; until then currency and price lookups take their
        /// fallbacks.
        /// </summary>
        private string CurrentLang { get; set; } = string.Empty;
        private bool _isArab;

        /// <summary>
        /// 是否是阿拉伯语
        /// </summary>
        public bool IsArab
        {
            get { return _isArab; }
            set 
            {
                // Raising the event only on a real change keeps bindings from getting redundant
                // notifications.
                if (_isArab != value)
                {
                    _isArab = value;
                    RaisePropertyChanged("IsArab");
                }
            }
        }

        public static LanguageHelper Instance
        {
            get 
            {
                if (_instance == null)
                {
                    lock (_objLock) 
                    {
                        if (_instance == null)
                            _instance = new LanguageHelper();
                    }
                }

                return LanguageHelper._instance; 
            }
        }

        private LanguageHelper()
        {

        }

        /// <summary>
        /// 修改语言
        /// </summary>
        /// <param name="regLanName"></param>
        public void ChangeLanguage(string regLanName)
        {
            if (string.IsNullOrEmpty(regLanName) || !_languageDic.ContainsKey(regLanName))
            {
                return;
            }

            // Applying the language that is already active returns early, so its dictionary is not
            // reloaded.
            if (CurrentLang.Equals(regLanName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Removes only the first merged dictionary whose source contains "Languages", so
            // repeated switching keeps a single language dictionary loaded.
            var languageRes = Application.Current.Resources.MergedDictionaries.FirstOrDefault(p => p.Source.ToString().Contains("Languages"));
            if (languageRes != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(languageRes);
            }

            var uirs = new ResourceDictionary()
            {
                Source = new Uri(_languageDic[regLanName])
            };

            // Added after the removal so that keys now resolve from the new language. IsArab and
            // CurrentLang are set only after this succeeds, so a failed load leaves them on the
            // old language.
            Application.Current.Resources.MergedDictionaries.Add(uirs);

            //阿拉伯语这里需要处理UI相关的内容
            IsArab = regLanName.Equals("ar", StringComparison.OrdinalIgnoreCase);

            // Stored with the caller's casing and returned that way by GetCurrentLanguage; the
            // other helpers compare it ignoring case.
            CurrentLang = regLanName;
        }

        /// <summary>
        /// 获取当前语言
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLanguage()
        {
            return CurrentLang;
        }

        public string GetString(string key)
        {
            // Searches the application resources. A missing key returns the key itself, so
            // untranslated text shows its key rather than null.
            var val = Application.Current.TryFindResource(key);
            return val != null ? val.ToString() : key;
        }
    }
}
