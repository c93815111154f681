/*
 * Base window that attaches an Initialized handler, which resolves the language service from the
 * IoC container, and a Closed handler, which detaches that handler again.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using log4net;
using System;
using System.Windows;

namespace BusinessDataRecovery.Dialogs
{
    public class BaseDialog : TS.UI.Controls.ModernWindow
    {
        public BaseDialog()
        {
            Initialized += BaseDialog_Initialized;
            Closed += BaseDialog_Closed;
        }

        private void BaseDialog_Closed(object sender, EventArgs e)
        {
            Initialized -= BaseDialog_Initialized;
        }

        private void BaseDialog_Initialized(object sender, EventArgs e)
        {
            // The container lookup runs only at run time, not in the designer.
            if (!Execute.InDesignMode)
            {
                ILanguageService languageService = IoC.Get<ILanguageService>();
            }
        }

    }
}
