/*
 * Runs the sign-in page. It reads the account and password from the view and replaces the shared
 * AndroidGoogleDataClass. A background task then checks the network, asks for a token and branches
 * on the result code: it may navigate on, show an error or guide dialog, or open an SMS code
 * dialog. That dialog binds to this view model, and its commands check a code, ask for a new one,
 * or close it. A sign-in that ends well, directly or after the SMS check, stores the account and
 * navigates to the data selection page. The loading flag, home button and sign-in button are
 * locked at the start and restored on each failure path; in the SMS branch, CloseWindowCommand
 * restores them.
 */
using AndroidGoogleDataBackup;
using AppService.Component;
using AppService.Core;
using AppService.Logic.Contract;
using AppService.Message;
using AppService.Messenger;
using AppService.VVM;
using DllWrapper;
using DllWrapper.Properties;
using GoogleDataRecovery.Clauses;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using log4net;
using RegisterAndLog;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TS.UI.Presentations;
using GoogleDataRecovery.Helper.Network;
using UltData_Android.Themes.Controls;
using GoogleDataRecovery.Views.DetailView.Messages;

namespace GoogleDataRecovery.ViewModels
{
    public class GoogleDriveLoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in OnViewLoaded. The commands read the input boxes and toggle the sign-in button
        /// through it, so they rely on the view having loaded.
        /// </summary>
        GoogleDriveLoginView googleView = null;
        /// <summary>
        /// Kept so that CheckCodeCommand and CloseWindowCommand can close it; set back to null
        /// after closing.
        /// </summary>
        GoogleDataRecovery.Dialogs.TwoStepsCodeDialog codeDialog;
        string passWordVi = string.Empty; // 密碼顯示
        #region LodingPic
        bool isLoadingShow = false;
        public string PassWordVi
        {
            get
            {
                return passWordVi;
            }
            set
            {
                passWordVi = value;
                NotifyOfPropertyChange("PassWordVi");
            }
        }
        public bool IsLoadingShow
        {
            get
            {
                return isLoadingShow;
            }
            set
            {
                isLoadingShow = value;
                NotifyOfPropertyChange("IsLoadingShow");
            }
        }


        #endregion
        #region
        /// <summary>
        /// Null until the first code check. It is true while a code is being checked and false
        /// after a failed check other than -3. Bound to the dialog's CheckCodeStart.
        /// </summary>
        bool? isStartCheckCode = null;
        /// <summary>
        /// 是否验证中
        /// </summary>
        public bool? IsStartCheckCode
        {
            get
            {
                return isStartCheckCode;
            }
            set
            {
                isStartCheckCode = value;
                base.NotifyOfPropertyChange("IsStartCheckCode");
            }
        }
        #endregion

        #region
        /// <summary>
        /// Starts true and is set true again at each code check. It turns false when the network
        /// check fails during a check. Bound to NetWorkState.
        /// </summary>
        bool? isCheckNetWorkState = true;
        /// <summary>
        /// 是否检查网络
        /// </summary>
        public bool? IsCheckNetWorkState
        {
            get
            {
                return isCheckNetWorkState;
            }
            set
            {
                isCheckNetWorkState = value;
                base.NotifyOfPropertyChange("IsCheckNetWorkState");
            }
        }
        #endregion

        #region
        /// <summary>
        /// Set true when CheckSmsCode returns -3, and cleared on activation and at the start of
        /// every check. Bound to MoreTimeTry.
        /// </summary>
        bool? isMoreTimeTry = false;
        /// <summary>
        /// 验证次数过多
        /// </summary>
        public bool? IsMoreTimeTry
        {
            get
            {
                return isMoreTimeTry;
            }
            set
            {
                isMoreTimeTry = value;
                base.NotifyOfPropertyChange("IsMoreTimeTry");
            }
        }
        #endregion
        public override void OnViewLoaded(IView view)
        {
            googleView = view as GoogleDriveLoginView;
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Each activation hides the loading view and re-enables the home button through the
        /// messenger, so every return to this page starts unlocked.
        /// </summary>
        public override void OnActivate()
        {
            IsLoadingShow = false;
            Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
            IsMoreTimeTry = false;
            base.OnActivate();
        }

        public RelayCommand ForGetCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ForGetGoogle, "ForGotGoogle");

                }, null);
            }
        }
        /// <summary>
        /// Set by LoginAccountCommand and read again by CheckCodeCommand, which stores the same
        /// email when the SMS step succeeds.
        /// </summary>
        string email = string.Empty;
        string pass = string.Empty;
        public RelayCommand LoginAccountCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    _gAManager.AsynSendGAReport("GoogleDrive","LoginStart","");

                    IsLoadingShow = true;
                    Messenger.Default.Send<bool>(false, CommonMessageType.HomeBtnIsEnable);
                    string pWord = string.Empty;
                    // The password comes from whichever box is shown: the masked box when it is
                    // visible, otherwise the clear text box.
                    if (googleView.tb_password.Visibility == Visibility.Visible)
                    {
                        pWord = googleView.tb_password.Password;
                    }
                    else
                    {
                        pWord = googleView.tb_ClearText.Text;
                    }
                    // Only space characters are trimmed; tabs or other whitespace stay in the
                    // address.
                    email = googleView.tb_account.Text.TrimStart(' ');
                    email = email.TrimEnd(' ');
                    pass = pWord;
                    bool isTokenSucces = false;
                    googleView.btn_SignIn.IsEnabled = false; // 按鈕不可操作
                    // Replaces the static instance shared through ViewModelBase, so later pages
                    // work with this account. It is built on the UI thread before the task starts,
                    // and the SMS commands reuse it.
                    _googleClass = new AndroidGoogleDataClass();
                    _googleClass.IntiManager(email, pass);
                    // The network checks and the token call run off the UI thread, and each UI
                    // change inside goes back through Execute.
                    Task.Factory.StartNew(() =>
                    {
                        if (NetworkStatus.CheckNetwork() == false)
                        {
                            logger.Info("CheckNetwork no net===>");
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                googleView.btn_SignIn.IsEnabled = true;
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                                
                            });
                            return;
                        }
                        // A -1 from ChcekAppNetWork is treated like no network and shows the same
                        // message.
                        if (_googleClass.ChcekAppNetWork() == -1)
                        {
                            logger.Info("ChcekAppNetWork no net===>");
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                googleView.btn_SignIn.IsEnabled = true;
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);

                            });
                            return;
                        }
                        // Result codes: 0 goes on to navigation. -3 shows the error dialog and
                        // then falls through to the failed branch below. -2, 2, -4 and 1 each show
                        // their own dialog and return, and any other code shows the network or
                        // length message and returns.
                        int res = _googleClass.GetGoogleToken();
                        logger.Info("GetGoogleToken Result===>" + res.ToString());
                        if (res == 0)//成功
                        {
                            _gAManager.AsynSendGAReport("LoginGD", "AccountType", "Disable");
                            isTokenSucces = true; 
                        }
                        else if (res == -3)//验证码错误
                        {
                            _gAManager.AsynSendGAReport("LoginGD", "WrongPassword", "");
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                WindowManager.ShowDialog(new CodeErrorDialog()
                                {
                                    Owner = Application.Current.MainWindow,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                                });
                            });
                        }
                        else if (res == -2)//验证次数过多
                        {
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                googleView.btn_SignIn.IsEnabled = true;
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_try_again_more"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);

                            });
                            return;
                        }
                        else if (res == 2 || res == -4)//开启2步
                        {
                            _gAManager.AsynSendGAReport("LoginGD", "AccountType", res.ToString());
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                googleView.btn_SignIn.IsEnabled = true;
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                WindowManager.ShowDialog(new TwoStepsGuideDialog(email)
                                {
                                    Owner = Application.Current.MainWindow,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                                });
                            });
                            return;
                        }
                        else if (res == 1)//需要短信验证
                        {
                            _gAManager.AsynSendGAReport("LoginGD", "SMS", res.ToString());
                            _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "1.SendVerification");
                            // The static phone number is shown in the dialog with each '•'
                            // replaced by '*'.
                            string strPhone = AndroidGoogleDataBackup.AndroidGoogleDataClass.m_PhoneNumber.Replace('•', '*'); // 電話號碼
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                 // With this view model as its DataContext, the dialog's three
                                 // commands and three state properties bind to the commands and
                                 // nullable flags defined here.
                                 codeDialog= new GoogleDataRecovery.Dialogs.TwoStepsCodeDialog(strPhone);
                                 codeDialog.DataContext = this;
                                 codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeCommandProperty, "CheckCodeCommand");
                                 codeDialog.SetBinding(TwoStepsCodeDialog.GetMessageCodeCommandProperty, "GetMessageCodeCommand");
                                 codeDialog.SetBinding(TwoStepsCodeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                 codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeStartProperty,"IsStartCheckCode");
                                 codeDialog.SetBinding(TwoStepsCodeDialog.NetWorkStateProperty, "IsCheckNetWorkState");
                                 codeDialog.SetBinding(TwoStepsCodeDialog.MoreTimeTryProperty, "IsMoreTimeTry");
                                codeDialog.Owner = Application.Current.MainWindow;
                                codeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(codeDialog);
                            });
                            // Returns with the loading view on and the sign-in button disabled.
                            // That state lasts until CloseWindowCommand restores it or a
                            // successful code check navigates away.
                            return;
                        }
                        else
                        {
                            // This length test only picks the report label: more than 60
                            // characters in either field reports a length error, anything else a
                            // network error.
                            if (email.Length > 60 || pass.Length > 60)
                            {
                                _gAManager.AsynSendGAReport("LoginGD", "Error-1", "CharacterLong");
                            }
                            else
                            {
                                _gAManager.AsynSendGAReport("LoginGD", "Error-1", "VPN");
                            }
                            logger.Info("gettoken no net===>");
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                googleView.btn_SignIn.IsEnabled = true; 
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_make_sure_net") + "\r\n" + _view.GetRDString("add_length_code"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);

                            });
                            return;
                        }

                        // Reached only for results 0 and -3, because every other code has already
                        // returned.
                        if (isTokenSucces)
                        {
                            // Stores and writes out the account before navigating, the same steps
                            // a successful SMS check takes.
                            TempInfoHelper.accountKey = email;
                            TempInfoHelper.WriteTxtToAccount(email);
                            _gAManager.AsynSendGAReport("GoogleDrive","LoginSuccessful","");
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                            });
                        }
                        else
                        {
                            Execute.OnUIThread(() =>
                            {
                                IsLoadingShow = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                                googleView.btn_SignIn.IsEnabled = true;
                                // Red borders on all three boxes mark the failed attempt.
                                googleView.tb_password.BorderBrush = Brushes.Red;
                                googleView.tb_ClearText.BorderBrush = Brushes.Red;
                                googleView.tb_account.BorderBrush = Brushes.Red;
                            });
                        }
                    });
                }, null);
            }
        }


        /// <summary>
        /// Checks the code passed as the command parameter on a background task. Result 0 closes
        /// the dialog, stores the account and navigates; -3 sets IsMoreTimeTry; anything else sets
        /// IsStartCheckCode to false.
        /// </summary>
        public RelayCommand CheckCodeCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "2.Verifying");
                    // Set before the task starts, so the dialog shows the checking state and
                    // earlier network or too-many-tries flags are cleared.
                    IsStartCheckCode = true;
                    IsCheckNetWorkState = true;
                    IsMoreTimeTry = false;
                    // A null parameter throws here, before any task starts.
                    string codeStr = p.ToString();

                    Task.Factory.StartNew(() =>
                    {
                        if (NetworkStatus.CheckNetwork() == false)
                        {
                            IsCheckNetWorkState = false;
                            Execute.OnUIThread(() =>
                            {
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });
                            return;
                        }
                        int res = _googleClass.CheckSmsCode(codeStr);
                        if (res == 0)
                        {
                            // The dialog is closed before the account is stored and the page
                            // changes.
                            Execute.OnUIThread(() =>
                            {
                                if (codeDialog != null)
                                {
                                    codeDialog.Close();
                                    codeDialog = null;
                                }

                            });
                            TempInfoHelper.accountKey = email;
                            TempInfoHelper.WriteTxtToAccount(email);
                            _gAManager.AsynSendGAReport("GoogleDrive","LoginSuccessful","");
                            _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "3.VerifiedSuccess");
                           
                            Execute.OnUIThread(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                            });
                        }
                        else if (res == -3) // 验证码错误次数过多
                        {
                            _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "4.verification failed");
                            IsMoreTimeTry = true;
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "4.verification failed");
                            IsStartCheckCode = false;
                        }
                        logger.Info("CheckSmsCode Result===>" + res.ToString());
                    });
                }, null);
            }
        }


        /// <summary>
        /// Asks for a new SMS code by calling GetGoogleToken again on the shared instance. The
        /// result is only logged, and no state here changes.
        /// </summary>
        public RelayCommand GetMessageCodeCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    _gAManager.AsynSendGAReport("UseGD", "SMSVerification", "1.SendVerification");
                    _gAManager.AsynSendGAReport("UseGD", "SendNewVerification", "");
                    Task.Factory.StartNew(() =>
                     {
                         int res = _googleClass.GetGoogleToken();
                         logger.Info("GetMessageCodeCommand result===>" + res.ToString());
                     });
                }, null);
            }
        }

        /// <summary>
        /// Ends the SMS step. It restores the loading flag, home button and sign-in button at once,
        /// and closes the dialog later on the UI thread.
        /// </summary>
        public RelayCommand CloseWindowCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    IsLoadingShow = false;
                    Messenger.Default.Send<bool>(true, CommonMessageType.HomeBtnIsEnable);
                    googleView.btn_SignIn.IsEnabled = true;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (codeDialog != null)
                        {
                            codeDialog.Close();
                            codeDialog = null;
                        }
                    });
                }, null);
            }
        }
    }
}
