/*
 * Serves as a base window that registers itself with the language service once it is initialized.
 * The constructor hooks Initialized and Closed. On Initialized, outside design mode, it resolves
 * ILanguageService from IoC and hands it this window and the resource dictionaries for ten
 * languages. Closed removes the Initialized handler again.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    public class BaseDialog : ModernWindow
    {
        public BaseDialog()
        {
            this.Initialized += BaseDialog_Initialized;
            this.Closed += BaseDialog_Closed;
        }

        private void BaseDialog_Closed(object sender, EventArgs e)
        {
            this.Initialized -= BaseDialog_Initialized;
        }

        private void BaseDialog_Initialized(object sender, EventArgs e)
        {
            // Skipped when Execute.InDesignMode is true, so the designer never resolves the
            // service from IoC.
            if (!Execute.InDesignMode)
            {
                // Each URI is a component path into this assembly's Languages folder, and the list
                // is handed to Init in the order written.
                IoC.Get<ILanguageService>().Init(this, new List<Uri>()
                    {
                    new Uri("/DeleteDataRecover;component/Languages/de.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/en.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/es.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/fr.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/ja.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/pt.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/ru.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/ar.xaml", UriKind.RelativeOrAbsolute),
                        new Uri("/DeleteDataRecover;component/Languages/zhcn.xaml", UriKind.RelativeOrAbsolute),
                    new Uri("/DeleteDataRecover;component/Languages/zhtw.xaml", UriKind.RelativeOrAbsolute)
                    });

            }
        }
    }
}
