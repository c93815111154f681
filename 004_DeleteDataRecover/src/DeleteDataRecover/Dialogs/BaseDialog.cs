/*
 * Base window that subscribes to its own Initialized event in the constructor and removes that
 * handler once the window closes; the handler resolves the language service from IoC only when not
 * running in design mode.
 */
namespace DeleteDataRecover.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using AppService.Component;
    using AppService.Core;
    using TS.UI.Controls;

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

            if (!Execute.InDesignMode)
            {
               ILanguageService lang = IoC.Get<ILanguageService>();
            }
        }
    }
}
