/*
 * Base window that, once initialized outside the designer, registers its language dictionaries
 * with the language service and then hands the default resource dictionaries and the window itself
 * to WindowManager. The language service's change event writes the static CurrentLang, so every
 * window built on this class shares one current-language value.
 */
using AppService.Component;
using AppService.Core;
using System.Collections.Generic;
using System;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// 提供多语言切换 注意这个窗口的resource _mainWindow不要挪动位置，尽量在window里第一行，否则会出现resource找不到，渲染出错
    /// </summary>
    public class BaseWindow : TS.UI.Controls.ModernWindow
    {
        /// <summary>
        /// 当前语言
        /// </summary>
        public static LanguageItemInfo CurrentLang { get; set; }

        public BaseWindow()
        {
            // Setup is deferred to Initialized rather than done in the constructor, so it runs
            // after the window's own initialization.
            this.Initialized += BaseWindow_Initialized;
            base.Closed += BaseWindow_Closed;
        }

        private void BaseWindow_Closed(object sender, EventArgs e)
        {
            // Removing the handler on close keeps this instance from running the setup again.
            this.Initialized -= BaseWindow_Initialized;
        }

        private void BaseWindow_Initialized(object sender, EventArgs e)
        {
            // In design mode the window is left without any language setup.
            if (Execute.InDesignMode)
                return;
            try {
                var _lan = IoC.Get<ILanguageService>(); 
                // Subscribing before Init means any language change raised from Init onward is
                // recorded in CurrentLang.
                _lan.LanguageChangedEvent += Lan_LanguageChangedEvent;
                // Twelve pack URIs to language dictionaries compiled into this assembly; the list
                // is passed to Init together with this window.
                IList<Uri> langs = new List<Uri>() {
                    new Uri("/UltData_Android;component/Languages/de.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/en.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/es.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/fr.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/ja.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/pt.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/ru.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/ar.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/it.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/ko.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/zhcn.xaml",UriKind.RelativeOrAbsolute) ,
                    new Uri("/UltData_Android;component/Languages/zhtw.xaml",UriKind.RelativeOrAbsolute) ,
                };
                _lan.Init(this, langs);
                // The argument is the assembly of the runtime type, which for a subclass is the
                // subclass's own assembly.
                WindowManager.SetResourceDictionary(_lan.GetDefaultResourceDictionarys(base.GetType().Assembly));
                WindowManager.SetWindow(this);
            } catch{
            
            }
        }
        private void Lan_LanguageChangedEvent(object sender, LanguageChangedEventArgs e)
        {
            // Static, so the most recent change reported to any window's handler is the value all
            // windows see.
            CurrentLang = e.NewValue;
        }
    }
}
