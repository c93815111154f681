/*
 * Provides a dialog window base that connects itself to a language service once WPF has
 * initialized it. It registers ten language resource dictionaries packaged with the application,
 * then looks up display strings by key through that service.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AppService.Component;
using AppService.Core;


namespace WhatsApp.Dialogs
{
    public class BaseDialog : TS.UI.Controls.ModernWindow, ILocalization
    {
        protected string softwareName = string.Empty;
        private ILanguageService lanSer = null;
        public BaseDialog()
        {
            // Removing the handler before adding it keeps it attached only once, even if this
            // subscription runs again.
            this.Initialized -= BaseDialog_Initialized;
            this.Initialized += BaseDialog_Initialized;
        }

        private void BaseDialog_Initialized(object sender, EventArgs e)
        {
            // If the container returns no service, lanSer stays null and no dictionaries are
            // registered.
            this.lanSer = IoC.Get<ILanguageService>();
            if (lanSer != null)
            {
                lanSer.Init(this, new List<Uri>()
                {
                    new Uri("/WhatsApp;component/Languages/de.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/en.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/es.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/fr.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/ja.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/pt.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/ru.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/ar.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/zhcn.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/WhatsApp;component/Languages/zhtw.xaml", UriKind.RelativeOrAbsolute),
                    
                });
            }
        }
        public void OnLanguageChanged(string languageName)
        {
        }

        public string GetRDString(string key)
        {
            // Depends on lanSer being set by the Initialized handler. A null result falls back to
            // returning the key itself, so a missing entry displays its key text.
            string str = this.lanSer.GetString(key, this);
            if (str != null)
            {
                return str;
            }
            return key;
        }
    }
}
