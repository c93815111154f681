/*
 * Shows a Google sign-in window for when a stored token fails, and moves to the function selection
 * page once a token is obtained. The sign-in button builds an AndroidGoogleDataClass from the
 * typed account and password. A worker task then checks the network and requests a token, and the
 * numeric result picks the next step. A result of 1 opens a two-step code dialog whose commands
 * and flags bind back to this window, so the SMS check, resend and close all run here against the
 * same shared _googleClass. Either success path records the account, sets isSignedIn, closes the
 * window and navigates the main frame.
 */
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Helper.Network;
using TS.UI.Controls;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AppService.VVM;
using UltData_Android.Themes.Controls;
using AppService.Core;
using AppService.Component;
using System.Windows.Media;
using System.Threading.Tasks;
using GoogleDriveCLR;
using NavigationHelper = AppService.VVM.NavigationHelper;
namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TokenFailureLogin.xaml 的交互逻辑
    /// </summary>
    public partial class TokenFailureLogin : ModernWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance of this window shares it. Each sign-in click replaces it, and
        /// the code commands call whatever instance the latest click made, so a sign-in attempt
        /// must have run before any command is used.
        /// </summary>
        protected static AndroidGoogleDataClass _googleClass;
        /// <summary>
        /// Read once when the window is constructed; every later handler uses this view's strings
        /// and navigation frame.
        /// </summary>
        protected IView _view = NavigationHelper.CurrentView;
        protected log4net.ILog logger = LogManager.GetLog4logger(typeof(TokenFailureLogin));
        /// <summary>
        /// Kept so that the code check and the close command can close the open two-step dialog and
        /// clear the reference.
        /// </summary>
        TwoStepsCodeDialog codeDialog = null;

        /// <summary>
        /// Kept from the last sign-in click so the SMS-check success path records the same account
        /// once the code is confirmed.
        /// </summary>
        private string email = string.Empty;
        private string pass = string.Empty;
        /// <summary>
        /// Set on the UI thread just before each successful Close, so OnClosing lets that close
        /// through without asking.
        /// </summary>
        private bool isSignedIn = false;

        public TokenFailureLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 是否正在加载
        /// </summary>
        private bool isLoadingShow = false;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsLoadingShow
        {
            get { return isLoadingShow; }
            set
            {
                isLoadingShow = value;
                this.OnNotifyPropertyChanged("IsLoadingShow");
            }
        }

        /// <summary>
        /// 判断是否开始code
        /// </summary>
        private bool? isStartCheckCode = null;
        /// <summary>
        /// Null until a code is first submitted. It is set true when a check starts and false when
        /// the service rejects the code, and the two-step dialog sees it through the binding made
        /// in Btn_SignIn_Click.
        /// </summary>
        public bool? IsStartCheckCode
        {
            get { return isStartCheckCode; }
            set
            {
                isStartCheckCode = value;
                this.OnNotifyPropertyChanged("IsStartCheckCode");
            }
        }

        /// <summary>
        /// 判断网络状态
        /// </summary>
        private bool isCheckNetWorkState = true;
        /// <summary>
        /// Reset to true at each code submission and set false when the network check before a code
        /// check fails.
        /// </summary>
        public bool IsCheckNetWorkState
        {
            get { return isCheckNetWorkState; }
            set
            {
                isCheckNetWorkState = value;
                this.OnNotifyPropertyChanged("IsCheckNetWorkState");
            }
        }




        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event on the calling thread; CheckCodeCommand sets bound flags from a worker
        /// task, so this can run off the UI thread.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Every close but the one after a successful sign-in asks first. The window closes only
        /// when the user answers Yes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (isSignedIn)
            {
                return;
            }
            string msg = Components.LanSer.GetString("google_token_stop_verify", this);
            var result = YesNoMessageDialogCustom.ShowMessage(msg, "", Components.LanSer.GetString("btn_ok", this), Components.LanSer.GetString("btn_cancel", this), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
            if (result == TS.UI.Controls.MessageBoxResult.Yes)
            {
            }
            else
            {
                e.Cancel = true;
            }
        }


        private void Button_Click_ShowOrHide(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_SignIn_Click(object sender, RoutedEventArgs e)
        {
            // Loading is shown and the button disabled before the slow token request; each outcome
            // that lets the user retry turns them back.
            IsLoadingShow = true;
            string pwd = string.Empty;
            // The check box collapses the PasswordBox and shows the plain text box instead. The
            // two boxes carry the same text; the one currently visible is read.
            if (tb_password.Visibility == Visibility.Visible)
            {
                pwd = tb_password.Password;
            }
            else
            {
                pwd = tb_ClearText.Text;
            }

            email = tb_account.Text;
            pass = pwd;
            bool isTokenSucces = false;
            btn_SignIn.IsEnabled = false;
            // A fresh object per click, initialised with the credentials before the worker task
            // starts, so the task and the later code commands use the same instance.
            _googleClass = new AndroidGoogleDataClass();
            _googleClass.IntiManager(email, pass);
            Task.Factory.StartNew(() =>
            {
                // Without a network only the message is shown, because the token request sits in
                // the else branch.
                bool b = NetworkStatus.CheckNetwork();
                if (!b)
                {
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        btn_SignIn.IsEnabled = true;
                        IsLoadingShow = false;
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "",
                           _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    });
                }
                else
                {
                    // The result picks the path: 0 is success, 1 needs an SMS code, 2 or -2 open
                    // the two-step guide, -3 shows the code error dialog, and any other value
                    // shows the network error. Only 0 and -3 reach the check after this chain.
                    int resul = _googleClass.GetGoogleToken();
                    logger.Info("GetGoogleToken Result===>" + resul);
                    if (resul == 0)
                    {
                        isTokenSucces = true;
                    }
                    else if (resul == -3)
                    {
                        //错误
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            // No return follows this branch, so after this dialog is queued the
                            // failure branch below also runs and marks the fields red.
                            CodeErrorDialog codeErrorDialog = new CodeErrorDialog();
                            codeErrorDialog.Owner = Application.Current.MainWindow;
                            codeErrorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            codeErrorDialog.ShowDialog();
                        });
                    }
                    else if (resul == 2 || resul == -2)
                    {
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            btn_SignIn.IsEnabled = true;
                            IsLoadingShow = false;
                            TwoStepsGuideDialog twoStepsGuideDialog = new TwoStepsGuideDialog(email);
                            twoStepsGuideDialog.DataContext = this;
                            twoStepsGuideDialog.Owner = Application.Current.MainWindow;
                            twoStepsGuideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(twoStepsGuideDialog);
                        });
                        return;
                    }
                    else if (resul == 1)
                    {
                        // Read on the worker thread into a local that the UI lambda captures.
                        string strPhone = AndroidGoogleDataClass.m_PhoneNumber;
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            codeDialog = new TwoStepsCodeDialog(strPhone);
                            codeDialog.DataContext = this;
                            // With DataContext set to this window, these paths resolve to its own
                            // commands and flags. The dialog's buttons therefore run the three
                            // commands below, and the dialog sees IsStartCheckCode and
                            // IsCheckNetWorkState change.
                            codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeCommandProperty, "CheckCodeCommand");
                            codeDialog.SetBinding(TwoStepsCodeDialog.GetMessageCodeCommandProperty, "GetMessageCodeCommand");
                            codeDialog.SetBinding(TwoStepsCodeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                            codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeStartProperty, "IsStartCheckCode");
                            codeDialog.SetBinding(TwoStepsCodeDialog.NetWorkStateProperty, "IsCheckNetWorkState");
                            codeDialog.Owner = Application.Current.MainWindow;
                            codeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(codeDialog);
                        });
                        // Loading stays shown and the button stays disabled while the code dialog
                        // is open; CloseWindowCommand turns them back, and a correct code closes
                        // this window instead.
                        return;
                    }
                    else
                    {
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            btn_SignIn.IsEnabled = true;
                            IsLoadingShow = false;
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "",
                               _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                        });
                        return;
                    }
                    if (isTokenSucces)
                    {
                        // The account is recorded on the worker thread before the UI step that
                        // closes the window and navigates.
                        GoogleDataRecovery.Helper.TempInfoHelper.accountKey = email;
                        GoogleDataRecovery.Helper.TempInfoHelper.WriteTxtToAccount(email);
                        Execute.OnUIThread(() =>
                        {
                            // The button stays disabled because the frame leaves this page; the
                            // window closes itself first.
                            isSignedIn = true;
                            Close();
                            NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", _view.NavigationFrame);
                        });
                    }
                    else
                    {
                        // Reached only after a -3 result, because every other non-zero result
                        // returned earlier.
                        Execute.OnUIThread(() =>
                        {
                            IsLoadingShow = false;
                            btn_SignIn.IsEnabled = true;
                            tb_password.BorderBrush = Brushes.Red;
                            tb_ClearText.BorderBrush = Brushes.Red;
                            tb_account.BorderBrush = Brushes.Red;
                            Sk_ErrorTip.Visibility = Visibility.Visible;
                        });
                    }
                }
            });
        }

        //检查code
        public TS.UI.Presentations.RelayCommand CheckCodeCommand
        {
            get
            {
                // Each read of the property builds a new command. The parameter is turned into the
                // code string with ToString, so it must not be null.
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    IsStartCheckCode = true;
                    IsCheckNetWorkState = true;
                    string codeStr = p.ToString();
                    Task.Factory.StartNew(() =>
                    {
                        bool b = NetworkStatus.CheckNetwork();
                        if (!b)
                        {
                            IsCheckNetWorkState = false;
                            Execute.OnUIThread(() =>
                            {
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "",
                                    _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });
                        }
                        else
                        {
                            // Checked against the instance made by the latest sign-in click.
                            int codeResult = _googleClass.CheckSmsCode(codeStr);
                            if (codeResult == 0)
                            {//成功
                                // The code dialog is closed and its reference cleared first; this
                                // window is closed in a second UI step after the account is
                                // recorded.
                                Execute.OnUIThread(() =>
                                {
                                    if (codeDialog != null)
                                    {
                                        codeDialog.Close();
                                        codeDialog = null;
                                    }
                                });
                                GoogleDataRecovery.Helper.TempInfoHelper.accountKey = email;
                                GoogleDataRecovery.Helper.TempInfoHelper.WriteTxtToAccount(email);
                                Execute.OnUIThread(() =>
                                {
                                    isSignedIn = true;
                                    Close();
                                    NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", _view.NavigationFrame);
                                });
                            }
                            else
                            {//失败
                                // Clearing the flag tells the bound code dialog that the check
                                // ended without success; the dialog stays open for another try.
                                IsStartCheckCode = false;
                            }
                        }
                    });


                });
            }
        }

        /// <summary>
        /// 重新获取短信
        /// </summary>
        public TS.UI.Presentations.RelayCommand GetMessageCodeCommand
        {
            get
            {
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    // Asks for a new SMS by repeating the token request; the result is only
                    // logged, and no flag or dialog reacts to it.
                    Task.Factory.StartNew(() =>
                    {
                        int codeResult = _googleClass.GetGoogleToken();
                        logger.Info("GetMessageCodeCommand result===>" + codeResult);
                    });
                });
            }
        }

        /// <summary>
        /// 关闭code窗口
        /// </summary>
        public TS.UI.Presentations.RelayCommand CloseWindowCommand
        {
            get
            {
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    // The sign-in state is reset so the user can try again. The dialog close is
                    // then queued on the UI thread and the reference cleared.
                    IsLoadingShow = false;
                    btn_SignIn.IsEnabled = true;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (codeDialog != null)
                        {
                            codeDialog.Close();
                            codeDialog = null;
                        }
                    });
                });
            }
        }

        private void tb_Account_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// 密码文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_Password_TextChanged(object sender, RoutedEventArgs e)
        {
            // The password box and the clear-text box carry the same text, as on the sign-in page.
            if (sender == tb_password && tb_ClearText.Text != tb_password.Password)
            {
                // Setting one box raises the other's change event; that call finds both texts
                // equal and stops, so the two boxes do not keep updating each other.
                tb_ClearText.Text = tb_password.Password;
                // The caret is moved to the end so typing in the plain box continues after the
                // copied text.
                tb_ClearText.CaretIndex = tb_ClearText.Text.Length;
            }
            else if (sender == tb_ClearText && tb_password.Password != tb_ClearText.Text)
            {
                tb_password.Password = tb_ClearText.Text;
            }
        }
    }
}
