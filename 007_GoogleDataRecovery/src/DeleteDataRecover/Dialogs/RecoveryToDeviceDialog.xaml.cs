/*
 * Dialog shown while data is recovered to the device. Cancelling before recovery finishes asks for
 * confirmation; on yes it stops the transfer through LookBuyDialogHelper and closes only if the
 * helper's isGetBackCallFlag is already set. The helper can also close the window through
 * CloseDevDialogEvent, whose bool sets CanClose. That event also dismisses any confirmation still
 * open. yesokMessageDialogs tracks that confirmation so either path can close it.
 */
using System;
using System.Text;
using TS.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using log4net;
using AppService.Component;
using UltData_Android.Themes.Controls;
using AppService.Core;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// Interaction logic for RecoveryToDeviceDialog.xaml
    /// </summary>
    public partial class RecoveryToDeviceDialog : WhatsApp.Dialogs.BaseDialogEx
    {
        private ILanguageService lanService;
        /// <summary>
        /// Set through the out parameter of ShowMessage, and reset to null whenever the
        /// confirmation is dismissed.
        /// </summary>
        private YesNoMessageDialogCustom yesokMessageDialogs = null;
        private ILog logger = AppService.Component.LogManager.GetLog4logger("RecoveryToDeviceDialog");
        private bool isCloseFlag = false;
        public RecoveryToDeviceDialog()
        {
            InitializeComponent();
            isCloseFlag = false;
            lanService = IoC.Get<ILanguageService>();
            // This keeps a single subscription to the static event and drops it on Closed, so a
            // closed dialog is neither retained nor closed twice.
            LookBuyDialogHelper.CloseDevDialogEvent -= GetCloseStatu;
            LookBuyDialogHelper.CloseDevDialogEvent += GetCloseStatu;
            this.Closed += (s, args) => LookBuyDialogHelper.CloseDevDialogEvent -= GetCloseStatu;
        }

        /// <summary>
        /// Passes the Closing event on to the base class's ModernWindowClosing handler.
        /// </summary>
        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.ModernWindowClosing(sender, e);
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Once recovery is finished, cancel closes at once, without confirming and without
            // calling StopToDev.
            if (!LookBuyDialogHelper.isFinishRecoveryToDevice)
            {
                logger.Info("Show if sure cancel Dialog");
                var ret = YesNoMessageDialogCustom.ShowMessage(lanService.GetString("recover_data_title_sure_cancel"), "", lanService.GetString("btn_yes"), lanService.GetString("btn_no"), MessageBoxImage.Asterisk, out yesokMessageDialogs, Application.Current.MainWindow);
                if (ret == TS.UI.Controls.MessageBoxResult.OK)
                {
                    logger.Info("Close cancel Dialog");
                    if (yesokMessageDialogs != null)
                    {
                        yesokMessageDialogs.Close();
                        yesokMessageDialogs = null;
                    }
                    // StopToDev(true) asks the helper to stop. If isGetBackCallFlag is still
                    // false, the window stays open until CloseDevDialogEvent closes it.
                    LookBuyDialogHelper.StopToDev(true);
                    if (LookBuyDialogHelper.isGetBackCallFlag)
                    {
                        // CanClose is set before Close, as on every close path in this class that
                        // first sets it.
                        this.CanClose = true;
                        this.Close();
                    }
                }
            }
            else
            {
                this.Close();
            }
        }

        private void ShowDialog()
        {

            if (!LookBuyDialogHelper.isFinishRecoveryToDevice)
            {
                logger.Info("Show if sure cancel Dialog");
                var ret = YesNoMessageDialogCustom.ShowMessage(lanService.GetString("recover_data_title_sure_cancel"), "", lanService.GetString("btn_yes"), lanService.GetString("btn_no"), MessageBoxImage.Asterisk, out yesokMessageDialogs, Application.Current.MainWindow);
                if (ret == TS.UI.Controls.MessageBoxResult.OK)
                {
                    logger.Info("Close cancel Dialog");
                    if (yesokMessageDialogs != null)
                    {
                        yesokMessageDialogs.Close();
                        yesokMessageDialogs = null;
                    }
                    this.CanClose = true;
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
           
        }

        private void GetCloseStatu(object sender, bool e)
        {
            // With false, the window stays open but any open confirmation is still dismissed. With
            // true, the window closes first and the confirmation is closed afterwards.
            this.CanClose = e;
            if (CanClose) this.Close();
             //如果还有弹窗就将它关闭
            if (yesokMessageDialogs != null)
            {
                yesokMessageDialogs.Close();
                yesokMessageDialogs = null;
            }
        }

        private void Dialog_Closing(object sender, EventArgs e)
        {
        }
    }
}
