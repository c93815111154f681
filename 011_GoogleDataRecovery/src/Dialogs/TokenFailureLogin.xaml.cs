/*
 * Signs a user in to a Google account with an email and password. It fetches a token on a
 * background task, then uses the result code to choose between the data selection page, a push
 * approval dialog, an SMS code dialog or an error message. Sign-in creates the shared static
 * AndroidGoogleDataClass, and the SMS commands reuse it, so those commands only work after a
 * sign-in has reached the code step. The code dialog uses this window as its DataContext, so its
 * check, resend and close actions run the three RelayCommand properties here. Closing the window
 * asks for confirmation first.
 */
using AndroidGoogleDataBackup;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Helper.Network;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Web;
using AppService;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TokenFailureLogin.xaml 的交互逻辑
    /// </summary>
    public partial class TokenFailureLogin : ModernWindow
    {
        #region Token登陆界面

        #region 全局变量
        /// <summary>
        /// Static, so every instance of this window shares one client. Each sign-in click replaces
        /// it, and CheckCodeCommand and GetMessageCodeCommand act on whichever client the latest
        /// click created.
        /// </summary>
        protected static AndroidGoogleDataClass _googleClass;
        protected IView _view;
        protected ILog logger;

        /// <summary>
        /// Only set while the SMS code dialog is open. The success path of CheckCodeCommand and
        /// CloseWindowCommand close it and reset it to null.
        /// </summary>
        private TwoStepsCodeDialog codeDialog;
        private bool isLoadingShow;
        /// <summary>
        /// Three states: null until the first code check, true while a check is running, and false
        /// after a failed check.
        /// </summary>
        private bool? isStartCheckCode;
        /// <summary>
        /// Starts true. CheckCodeCommand sets it to false when the network check fails, and back to
        /// true on each new attempt.
        /// </summary>
        private bool isCheckNetWorkState = true;
        /// <summary>
        /// Filled in by Btn_SignIn_Click so the SMS success path can record the same account once
        /// the code is accepted.
        /// </summary>
        private string email = string.Empty;
        private string pass = string.Empty;
        #endregion

        #region 构造函数
        public TokenFailureLogin()
        {
            InitializeComponent();
        }

        #endregion

        #region 页面属性
        /// <summary>
        /// 加载等待页面是否显示
        /// </summary>
        public bool IsLoadingShow
        {
            get
            {
                return isLoadingShow;
            }

            set
            {
                isLoadingShow = value;
                OnNotifyPropertyChanged("IsLoadingShow");
            }
        }
        /// <summary>
        /// 输入验证码是否完成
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
                OnNotifyPropertyChanged("IsStartCheckCode");
            }
        }
        /// <summary>
        /// 网络状态
        /// </summary>
        public bool IsCheckNetWorkState
        {
            get { return isCheckNetWorkState; }
            set
            {
                isCheckNetWorkState = value;
                OnNotifyPropertyChanged("IsCheckNetWorkState");
            }
        }
        #endregion

        #region EventHandler
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnNotifyPropertyChanged(string property)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

        #region 注册页面关闭事件
        protected override void OnClosing(CancelEventArgs e)
        {
            // The window only closes when the user answers Yes. Any other answer cancels the
            // close. This also applies to closes started by code.
            if (YesNoMessageDialogCustom.ShowMessage("您是否要终止验证并登陆账号，仅查看已下载成功的数据？",
                                                     "",
                                                     Components.LanSer.GetString("btn_ok", this),
                                                     Components.LanSer.GetString("btn_cancel", this),
                                                     icoType: MessageBoxImage.Warning,
                                                     owner: Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                // Setting Cancel keeps the window open, and the login flow stays where it was.
                e.Cancel = true;
            }

        }
        #endregion
        #endregion

        #region 全局事件
        /// <summary>
        /// 密码显示或隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_ShowOrHide(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 登陆按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SignIn_Click(object sender, RoutedEventArgs e)
        {
            //登陆状态加载
            IsLoadingShow = true;

            //获取密码框中的密码,文本框,密码框相互切换
            string strPassword = string.Empty;
            // The password box and the plain-text box swap visibility, so the password is read
            // from whichever one is showing.
            if (tb_password.Visibility == System.Windows.Visibility.Visible)
            {
                strPassword = tb_password.Password;
            }
            else
            {
                strPassword = tb_ClearText.Text;
            }
            email = tb_account.Text;
            pass = strPassword;

            //判断Token获取是否成功
            bool isTokenSucces = false;
            // The button is disabled so a second click cannot start a parallel token request.
            // Every failure branch, and CloseWindowCommand, turns it back on.
            btn_SignIn.IsEnabled = false;

            //Token登陆流程
            _googleClass = new AndroidGoogleDataClass();
            // The client must be initialised with the credentials before the background task calls
            // GetGoogleToken on it.
            _googleClass.IntiManager(email, pass);

            // The network check and token request run off the UI thread. Every control change
            // inside is posted back through Execute.
            Task.Factory.StartNew(() =>
            {
                //判断网络
                if (!NetworkStatus.CheckNetwork())
                {
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        btn_SignIn.IsEnabled = true;
                        IsLoadingShow = false;

                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    });
                    return;
                }

                //GetToken
                int gRet = _googleClass.GetGoogleToken();
                // The raw result code is logged before branching, so codes that fall into the
                // generic error branch can still be identified.
                logger.Info("GetGoogleToken Result===>" + gRet.ToString());
                // Only success sets the flag. Every other branch either returns early or, for
                // freqerror, leaves the flag false.
                if (gRet == (int)GoogleDataBackupResult.success)
                {
                    isTokenSucces = true;
                }
                else if (gRet == (int)GoogleDataBackupResult.freqerror)
                {

                    // After this dialog is queued, execution falls through to the isTokenSucces
                    // check. Because the flag is still false, the fields are also outlined in red
                    // and the error tip is shown.
                    Execute.UIThreadBeginInvoke(new Action(() =>
                    {
                        //频繁验证
                        Window win = new CodeErrorDialog();
                        win.Owner = Application.Current.MainWindow;
                        win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        win.ShowDialog();
                    }));

                }
                else if (gRet == (int)GoogleDataBackupResult.resultpush || gRet == (int)GoogleDataBackupResult.resultpushError)
                {
                    // Push approval also has this window as DataContext. The button and spinner
                    // are reset before the guide dialog is shown.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        btn_SignIn.IsEnabled = true;
                        IsLoadingShow = false;
                        //推送登录
                        WindowManager.ShowDialog(new TwoStepsGuideDialog(email)
                        {
                            DataContext = this,
                            Owner = Application.Current.MainWindow,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    });
                    return;
                }
                else if (gRet == (int)GoogleDataBackupResult.resultcode)
                {
                    // The masked phone number comes from a static on the client, filled in by
                    // GetGoogleToken. Bullet characters are swapped for asterisks before display,
                    // for example "•••• 12" becomes "**** 12".
                    var strPhone = AndroidGoogleDataClass.m_PhoneNumber.Replace('•', '*');

                    Execute.UIThreadBeginInvoke(() =>
                    {
                        //验证码登录
                        codeDialog = new TwoStepsCodeDialog(strPhone);
                        codeDialog.DataContext = this;
                        // These bindings resolve against this window, because the dialog's
                        // DataContext was just set to it. The dialog's buttons therefore run the
                        // commands defined below.
                        codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeCommandProperty, "CheckCodeCommand");
                        codeDialog.SetBinding(TwoStepsCodeDialog.GetMessageCodeCommandProperty, "GetMessageCodeCommand");
                        codeDialog.SetBinding(TwoStepsCodeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                        codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeStartProperty, "IsStartCheckCode");
                        codeDialog.SetBinding(TwoStepsCodeDialog.NetWorkStateProperty, "IsCheckNetWorkState");
                        codeDialog.Owner = Application.Current.MainWindow;
                        codeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        WindowManager.ShowDialog(codeDialog);
                    });
                    return;
                }
                else
                {
                    //连接有问题
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        btn_SignIn.IsEnabled = true;
                        IsLoadingShow = false;
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    });
                    return;
                }

                // Only success and freqerror reach this point. The other branches have already
                // returned.
                if (isTokenSucces)
                {
                    // The account is recorded before navigation, so the selection page can read it
                    // from TempInfoHelper.
                    TempInfoHelper.accountKey = email;
                    TempInfoHelper.WriteTxtToAccount(email);

                    //进入选择数据界面
                    Execute.OnUIThread(() =>
                    {
                        NavigationHelper.GoToPage("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                    });
                }
                else
                {
                    // On this branch the token request was refused, so all three input fields get
                    // red borders and the error tip is shown.
                    Execute.OnUIThread(() =>
                    {
                        IsLoadingShow = false;
                        btn_SignIn.IsEnabled = true;
                        tb_password.BorderBrush = Brushes.Red;
                        tb_ClearText.BorderBrush = Brushes.Red;
                        tb_account.BorderBrush = Brushes.Red;

                        Sk_ErrorTip.Visibility = System.Windows.Visibility.Visible;
                    });
                    return;
                }


            });


        }
        #endregion

        #region 短信验证登录(仅使用Token验证时需要)

        #region 验证码登录
        /// <summary>
        /// 验证码登录
        /// </summary>
        public RelayCommand CheckCodeCommand
        {
            get
            {
                // Each read of the property returns a fresh command. The dialog receives its
                // instance through the binding made in Btn_SignIn_Click.
                return new RelayCommand(p =>
                {
                    //开始等待，且验证状态显示
                    IsStartCheckCode = true;
                    IsCheckNetWorkState = true;

                    // The command parameter is the code typed in the dialog, converted with
                    // ToString. A null parameter would throw here, before any work starts.
                    string strCode = p.ToString();

                    Task.Factory.StartNew(() =>
                    {
                        //判断网络
                        if (!NetworkStatus.CheckNetwork())
                        {
                            // The dialog is bound to this flag. Setting it to false and leaving
                            // IsStartCheckCode true marks the check as stopped by the network and
                            // not as a wrong code.
                            IsCheckNetWorkState = false;
                             
                            Execute.OnUIThread(() =>
                            {
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });

                            return;
                        }

                        // The code is checked against the client created by the last sign-in. If
                        // no sign-in has run in any instance, _googleClass is null.
                        if (_googleClass.CheckSmsCode(strCode) == (int)GoogleDataBackupResult.success)
                        {
                            Execute.OnUIThread(() =>
                            {
                                // The dialog is closed before navigation, so it does not stay open
                                // over the selection page.
                                codeDialog?.Close();
                                codeDialog = null;
                            });

                            TempInfoHelper.accountKey = email;
                            TempInfoHelper.WriteTxtToAccount(email);

                            //进入选择数据界面
                            Execute.OnUIThread(() =>
                            {
                                NavigationHelper.GoToPage("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                            });
                        }
                        else
                        {
                            // Any result other than success, including a wrong or expired code,
                            // sets the flag to false so the dialog can show the failure and accept
                            // another code.
                            IsStartCheckCode = false;
                        }
                    });
                });
            }
        }
        #endregion

        #region 重新获取验证码
        /// <summary>
        /// 重新获取验证码
        /// </summary>
        public RelayCommand GetMessageCodeCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Task.Factory.StartNew(() =>
                    {
                        // A new code is requested by running the whole token request again on the
                        // same client. The result is only logged, and nothing in the UI changes.
                        int re = _googleClass.GetGoogleToken();
                        logger.Info("GetMessageCodeCommand result===>" + re.ToString());

                    });
                });
            }
        }
        #endregion

        #region 关闭验证框
        public RelayCommand CloseWindowCommand
        {
            get
            {
                // This resets the sign-in button and spinner, then closes the code dialog, so the
                // user can try signing in again without reopening the window.
                return new RelayCommand(p =>
                {
                    IsLoadingShow = false;
                    btn_SignIn.IsEnabled = true;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        codeDialog?.Close();
                        codeDialog = null;
                    });
                });
            }
        }
        #endregion
        #endregion

        #region 账号变化
        /// <summary>
        /// 账号变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_Account_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
        }
        #endregion

        #region 密码变化
        private void tb_Password_TextChanged(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
