/*
 * Handles the screen offering a USB connection. Its command sends an analytics request and then
 * navigates the view's frame to the connected-device view, where the device checks and the backup
 * start.
 */
using AndroidWeChatDataBackup;
using System.Windows;
using AppService.VVM;
using AppService.VVM.Interface;
using AndroidProc;
using UltData_Android;
using UltData_Android.Dialogs;
using UltData_Android.Themes.Controls;
using TS.UI.Presentations;
using UltData_Android.Helper;
using WhatsApp.Manager;
using WhatsApp.Protocols;
using WhatsApp.Helper;
using System.Windows.Input;
using WhatsApp.Models.BackupWhatsApp;
using WhatsappAuthKey;

namespace WhatsApp.ViewModels
{
    public class InstallViaViewModel : BaseViewModel
    {
        /// <summary>
        /// OpenViaCommand
        /// </summary>
        public RelayCommand OpenViaCommand
        {
            get
            {
                // A new command is built on each get; the parameter is ignored, and the analytics
                // request is sent before the navigation runs.
                return new RelayCommand((p) =>
                {
                    WhatsApp.Protocols.Protocols.SendRequestGA("WhatsAppOperationProcess", "ClickviaUSBContinue", "");
                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WhatsApp/Views/ConnectedView.xaml", this._view.NavigationFrame);
                });
            }
        }

        /// <summary>
        /// 当前视图已被加载执行的方法
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
        }

    }
}
