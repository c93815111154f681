/*
 * Drives the page where a signed-in user picks what to recover. On load it shows the account name
 * held by TempInfoHelper and sends a message that re-enables the home controls. The back-to-main
 * and window-close hooks ask a yes/no question and set isCancel from the answer before calling the
 * base. BackLoginCommand disposes the shared Google data object and returns to a login page chosen
 * by GotoPageHelper.CurrentpageType. The WhatsApp and device commands report a click, then
 * navigate on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AppService;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using GoogleDataRecovery.Helper;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Functions.GoogleDataRecovery.Helper;
using UltData_Android.Themes.Controls;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace GoogleDataRecovery.ViewModels {
    public class SelectFunctionViewModel : ViewModelBase {
        private string accoutName = string.Empty;

        public override void OnViewLoaded(IView view) {
            base.OnViewLoaded(view);
            // Reads the account key stored earlier in TempInfoHelper; the setter raises the change
            // notification so the bound view shows it.
            AccountName = TempInfoHelper.accountKey;
            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);

            logger.Info("Select Function view");
        }

        public override void OnBackToMain(ref bool isCancel) {
            string message = _view.GetRDString("GgDrive_IsBackMain") + _view.GetRDString("GgDrive_CancelAccount");
            MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(message, "",
                _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question,
                Application.Current.MainWindow);
            // Cancel is the default, so any result other than Yes keeps the user on this page.
            isCancel = true;
            if (result == MessageBoxResult.Yes) {
                isCancel = false;
                // Confirming the return to main also resets the DownCounts state kept in
                // TempInfoHelper.
                TempInfoHelper.DownCountsInitialization();
            }
            base.OnBackToMain(ref isCancel);
        }

        public override void OnClosing(ref bool isCancel) {
            string str = string.Empty;
            str = _view.GetRDString("scan_finish_sure_close");

            // With no main window the dialog is skipped and result keeps this default value, so
            // closing goes ahead only if that default equals Yes.
            MessageBoxResult result = new MessageBoxResult();
            if (Application.Current.MainWindow != null) {
                result = YesNoMessageDialogCustom.ShowMessage(str, "",
                    _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question,
                    Application.Current.MainWindow);
            }
            if (MessageBoxResult.Yes == result) {
                isCancel = false;
            } else {
                isCancel = true;
            }
            base.OnClosing(ref isCancel);
        }

        public RelayCommand BackLoginCommand {
            get {
                // A new command object is built on each get, and it does nothing unless the user
                // answers Yes.
                return new RelayCommand(p => {
                    string message = _view.GetRDString("GgDrive_IsBackLoginMain");
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(message, "",
                        _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question,
                        Application.Current.MainWindow);
                    if (result == MessageBoxResult.Yes) {
                        // The Google data object is static in the base class, so disposing it here
                        // affects every view model that shares it.
                        _googleClass.DisposeManage();
                        // Only a return to the login start page re-enables the home controls; the
                        // drive login page and any other page type both lead to
                        // GoogleDriveLoginView.xaml.
                        if (GotoPageHelper.CurrentpageType == UltData_Android.Functions.GoogleDataRecovery.Enum.PageType.GoogleLoginBeginView) {
                            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
                            NavigationCommands.GoToPage.Execute(
                                "/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml",
                                _view.NavigationFrame);
                        } else if (GotoPageHelper.CurrentpageType == UltData_Android.Functions.GoogleDataRecovery.Enum.PageType.GoogleDriveLoginView) {
                            NavigationCommands.GoToPage.Execute(
                                "/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml",
                                _view.NavigationFrame);
                        } else {
                            NavigationCommands.GoToPage.Execute(
                                "/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml",
                                _view.NavigationFrame);
                        }
                    }
                });
            }
        }

        public RelayCommand WhatsAppDataCommand {
            get {
                return new RelayCommand(p => {
                    _gAManager.AsynSendGAReport("LoginGD", "5.ClickProgram", "WhatsApp");
                    logger.Info("Select google WhatsApp");
                    // Navigation is queued on the UI thread with BeginInvoke, so the command
                    // returns before the page changes.
                    Execute.UIThreadBeginInvoke(() => {
                        NavigationCommands.GoToPage.Execute(
                            "/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppBackupView.xaml",
                            _view.NavigationFrame);
                    });
                });
            }
        }

        public RelayCommand DeviceCommand {
            get {
                return new RelayCommand(p => {
                    // Same flow as the WhatsApp command, but with the label Device and the data
                    // selection page as the target.
                    _gAManager.AsynSendGAReport("LoginGD", "5.ClickProgram", "Device");
                    logger.Info("Select google Device");
                    Execute.UIThreadBeginInvoke(() => {
                        NavigationCommands.GoToPage.Execute(
                            "/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataSelectedView.xaml",
                            _view.NavigationFrame);
                    });
                });
            }
        }
        
        public string AccountName {
            get { return accoutName; }
            // Notification is raised on every set, even when the value is unchanged.
            set {
                accoutName = value;
                NotifyOfPropertyChange("AccountName");
            }
        }
    }

}
