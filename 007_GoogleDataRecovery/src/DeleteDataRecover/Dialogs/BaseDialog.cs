/*
 * Base window that hooks its own Initialized and Closed events in the constructor. Outside design
 * mode, initialization resolves the language service from the IoC container, and closing detaches
 * the Initialized handler.
 */
using Core = AppService.Core;
using AppService.Component;
using System;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    public class BaseDialog : ModernWindow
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
            if (AppService.Core.Execute.InDesignMode != true)
            {
                var LanguageService = Core.IoC.Get<ILanguageService>();
            }
        }
    }
}
