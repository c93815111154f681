/*
 * Drives the Google Drive sign-in page, including the two-step verification dialogs.
 * LoginAccountCommand reads the account and password from the view, creates the shared
 * AndroidGoogleDataClass instance and starts LogionAsync. LogionAsync checks the network, requests
 * a token and chooses what happens from the result code: it navigates on success, or shows a
 * wrong-password, retry, two-step guide, SMS-code or network/length dialog. The SMS-code dialog
 * uses this view model as its DataContext, so its buttons run CheckCodeCommand,
 * GetMessageCodeCommand and CloseWindowCommand, and its state follows the three bool? properties.
 * Each failure path turns the loading indicator off, re-enables the sign-in button and sends
 * HomeEnableMessage true, undoing what LoginAccountCommand did at the start.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AppService.Component;
using AppService.Core;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper.Network;
using GoogleDataRecovery.Views;
using GoogleDriveCLR;
using RelayCommand = TS.UI.Presentations.RelayCommand;

namespace GoogleDataRecovery.ViewModels
{
    public class GoogleDriveLoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in OnViewLoaded. Every command and LogionAsync reads controls from it, so they rely
        /// on the view having loaded first.
        /// </summary>
        GoogleDriveLoginView googleView = null;
        //网络错误
        string sNetworkAnomaly = null;
        string sOk = null;
        /// <summary>
        /// Created only for result code 1. CheckCodeCommand (on success) and CloseWindowCommand
        /// close it and set it to null, and the null checks there keep a dialog from being closed
        /// twice.
        /// </summary>
        private TwoStepsCodeDialog codeDialog = null;
        private string passWordVi = string.Empty;
		/// <summary>
		/// PassWordVi 通知 UI 进行数据绑定更新
		/// </summary>
		public string PassWordVi
		{
			get
			{
                return passWordVi;
			}
			set
			{
                passWordVi = value;
				this.NotifyOfPropertyChange("PassWordVi");
			}
		}

        private bool isLoadingShow = false;
		/// <summary>
		/// IsLoadingShow 通知 UI 进行数据绑定更新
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
				this.NotifyOfPropertyChange("IsLoadingShow");
			}
		}

        /// <summary>
        /// Bound to the code dialog's CheckCodeStartProperty. It is null until the first check,
        /// true while a code is checked, and false after a failure other than -3.
        /// </summary>
        private bool? isStartCheckCode = null;
        public bool? IsStartCheckCode
		{
			get
			{
                return isStartCheckCode;
			}
			set
			{
                isStartCheckCode = value;
				this.NotifyOfPropertyChange("IsStartCheckCode");
			}
		}

        /// <summary>
        /// Bound to NetWorkStateProperty. Each check sets it to true, and it becomes false only
        /// when the network test inside CheckCodeCommand fails.
        /// </summary>
        private bool? isCheckNetWorkState = true;
        public bool? IsCheckNetWorkState
        {
            get
            {
                return isCheckNetWorkState;
            }
            set
            {
                isCheckNetWorkState = value;
                NotifyOfPropertyChange("IsCheckNetWorkState");
            }
        }

        /// <summary>
        /// Bound to MoreTimeTryProperty. It becomes true when CheckSmsCode returns -3, and is
        /// cleared at the start of each check and whenever the page is activated.
        /// </summary>
        private bool? isMoreTimeTry = false;
        public bool? IsMoreTimeTry
        {
            get { return isMoreTimeTry; }
            set
            {
                isMoreTimeTry = value;
                NotifyOfPropertyChange("IsMoreTimeTry");
            }
        }

        /// <summary>
        /// LoginAccountCommand replaces both values with what the user typed before any login call.
        /// The default branch of LogionAsync reports their lengths.
        /// </summary>
        private string email = "user@mail.example";
        private string pass = "PASSWORD_PLACEHOLDER";
        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            // GA Page
            this._gAManager.AsynSendGAReport("LoginGD", "1.GDLoginPage", "");
            // `as` yields null for any other view type, and googleView is then null for the later
            // commands.
            googleView = view as GoogleDriveLoginView;
            base.OnViewLoaded(view);
        }
        /// <summary>
        /// Each activation clears the loading state and sends HomeEnableMessage true, so the home
        /// button works again after coming back to this page.
        /// </summary>
        public override void OnActivate()
        {
            IsLoadingShow = false;
            AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
            IsMoreTimeTry = false;
            base.OnActivate();
        }
        
        //ForGot点击事件
        public RelayCommand ForGetCommand => new RelayCommand(p => { TSCommon.InApps.LinkProvider.Instance().JumpLink(TSCommon.ProductLinkType.AccountTwofaVerification, "ForGotGoogle"); });

        /// <summary>
        /// 检测网络
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckNetworkAsync()
        {
            // The check runs on the thread pool, and a result of 0 means reachable. On failure the
            // sign-in state is restored before the warning appears, and false stops LogionAsync.
            bool checkNetwork = await Task.Run(() => ViewModelBase._googleClass.ChcekAppNetWork() == 0);
            if (!checkNetwork)
            {
                googleView.btn_SignIn.IsEnabled = true;
                IsLoadingShow = false;
                AppService.Messenger.Messenger.Default.Send(true,AppService.Message2.CommonMessageType.HomeEnableMessage);
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(sNetworkAnomaly, "", sOk, MessageBoxImage.Question, Application.Current.MainWindow);
                return false;
            }
            return true;
        }

        /// <summary>
        /// LoginAccountCommand calls this from the UI thread, so each await resumes there and the
        /// view controls can be touched directly afterwards.
        /// </summary>
        private async Task LogionAsync()
        {
            // 检查网络
            var res = await CheckNetworkAsync();
            if (!res) return;
            // 获取手机token
            int resToken = await Task.Run(() => ViewModelBase._googleClass.GetGoogleToken());
            logger.Info("Get Google Token Result:" + resToken);
            switch (resToken)
            {
                // Success stores the account, sets the page type and navigates to function
                // selection. The early return skips the red-border tail that every other code
                // reaches.
                case 0://登录成功
                    this._gAManager.AsynSendGAReport("LoginGD", "3.LoginState", "Not");//这边有网络
                    // GA Action
                    this._gAManager.AsynSendGAReport("LoginGD", "AccountType", "Disable");
                    //本地记录账户信息
                    Helper.TempInfoHelper.accountKey = email;
                    Helper.TempInfoHelper.WriteTxtToAccount(email);
                    // GA Page
                    this._gAManager.AsynSendGAReport("GoogleDrive", "LoginSuccessful", "");
                    this._gAManager.AsynSendGAReport("LoginGD", "4.GDFunctionSelectPage", "");
                    UltData_Android.Functions.GoogleDataRecovery.Helper.GotoPageHelper.CurrentpageType = UltData_Android.Functions.GoogleDataRecovery.Enum.PageType.GoogleDriveLoginView;
                    UltData_Android.Helper.DiscountHelper.Instance.RecordClickFunction();
                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", _view.NavigationFrame);
                    return;
                //密码不正确
                case -3:
                    // GA Action
                    this._gAManager.AsynSendGAReport("LoginGD", "WrongPassword", "");
                    // The wrong-password dialog is modal. After it closes, the common tail
                    // re-enables sign-in and marks the three input boxes red.
                    CodeErrorDialog errorDialog = new CodeErrorDialog();
                    errorDialog.Owner = System.Windows.Application.Current.MainWindow;
                    errorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    WindowManager.ShowDialog(errorDialog);
                    break;
                //网络问题
                case -2:
                    googleView.btn_SignIn.IsEnabled = true;
                    IsLoadingShow = false;
                    AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_try_again_more"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    break;
                // Codes -4 and 2 both show the two-step guide for the entered account.
                case -4:
                case 2://两步验证，需要输入验证码
                    // GA Action
                    this._gAManager.AsynSendGAReport("LoginGD", "AccountType", resToken.ToString());

                    this._gAManager.AsynSendGAReport("LoginGD", "3.LoginState", "Twostepverification");//这边有网络
                    googleView.btn_SignIn.IsEnabled = true;
                    IsLoadingShow = false;
                    AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
                    TwoStepsGuideDialog tgDialog = new TwoStepsGuideDialog(email);
                    tgDialog.Owner = System.Windows.Application.Current.MainWindow;
                    tgDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    WindowManager.ShowDialog(tgDialog);
                    break;
                case 1://两步验证，点击了GetCode按钮
                    // GA Action
                    this._gAManager.AsynSendGAReport("LoginGD", "SMS", resToken.ToString());
                    this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "1.SendVerification");

                    this._gAManager.AsynSendGAReport("LoginGD", "3.LoginState", "Twostepverification");//这边有网络
                    logger.Info("phonenumber is " + AndroidGoogleDataClass.m_PhoneNumber);
                    string strPhone = AndroidGoogleDataClass.m_PhoneNumber;
                    // The SMS dialog is bound to this view model's commands and flags instead of
                    // having its own logic. Entering a code runs CheckCodeCommand, and resending
                    // runs GetMessageCodeCommand.
                    codeDialog = new TwoStepsCodeDialog(strPhone);
                    codeDialog.DataContext = this;
                    codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeCommandProperty, "CheckCodeCommand");
                    codeDialog.SetBinding(TwoStepsCodeDialog.GetMessageCodeCommandProperty, "GetMessageCodeCommand");
                    codeDialog.SetBinding(TwoStepsCodeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                    codeDialog.SetBinding(TwoStepsCodeDialog.CheckCodeStartProperty, "IsStartCheckCode");
                    codeDialog.SetBinding(TwoStepsCodeDialog.NetWorkStateProperty, "IsCheckNetWorkState");
                    codeDialog.SetBinding(TwoStepsCodeDialog.MoreTimeTryProperty, "IsMoreTimeTry");
                    codeDialog.Owner = System.Windows.Application.Current.MainWindow;
                    codeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    WindowManager.ShowDialog(codeDialog);
                    break;
                default:
                    // GA Action
                    string maxLength = ((email.Length <= 60 && pass.Length <= 60)) ? "VPN" : "CharacterLong";
                    this._gAManager.AsynSendGAReport("LoginGD", "Error-1", maxLength);
                    logger.Info("gettoken no network");
                    googleView.btn_SignIn.IsEnabled = true;
                    IsLoadingShow = false;
                    AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_make_sure_net") + "\r\n" + _view.GetRDString("add_length_code"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    break;
            }
            // Runs after every result except 0, including after the two-step dialogs close, and
            // leaves the account and password boxes outlined in red.
            IsLoadingShow = false;
            AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
            googleView.btn_SignIn.IsEnabled = true;
            googleView.tb_password.BorderBrush = Brushes.Red;
            googleView.tb_ClearText.BorderBrush = Brushes.Red;
            googleView.tb_account.BorderBrush = Brushes.Red;
        }

        //确定按钮
        public RelayCommand LoginAccountCommand => new RelayCommand(p =>
        {
            // GA Action
            // GD统计统计类型：2.GD登录阶段，GA:LoginStart
            this._gAManager.AsynSendGAReport("LoginGD", "2.ClickLogin", "");
            // GA Event 
            this._gAManager.AsynSendGAReport("GoogleDrive", "LoginStart", "");
            
            //网络错误
            sNetworkAnomaly = _view.GetRDString("google_drive_network_error");
            sOk = _view.GetRDString("btn_ok");
            IsLoadingShow = true;
            //禁止主窗口Home按钮禁用
            AppService.Messenger.Messenger.Default.Send(false, AppService.Message2.CommonMessageType.HomeEnableMessage);
            string passWord = string.Empty;
            // The password comes from whichever box is visible: the masked PasswordBox, or the
            // TextBox used when the text is shown in clear.
            if (googleView.tb_password.Visibility == Visibility.Visible)
            {
                passWord = googleView.tb_password.Password;
            }
            else
            {
                passWord = googleView.tb_ClearText.Text;
            }
			// Only space characters are removed from both ends of the account. Tabs and other
			// whitespace stay.
			email = googleView.tb_account.Text.TrimStart(' ');
			email = email.TrimEnd(' ');
            pass = passWord;
            googleView.btn_SignIn.IsEnabled = false;
            // Stores the singleton in the shared static field that the other commands and pages
            // use. IntiManager must receive the credentials before LogionAsync asks for a token.
            ViewModelBase._googleClass = AndroidGoogleDataClass.Instance();
            ViewModelBase._googleClass.IntiManager(email, pass);
            // Not awaited, so the command returns at once and LogionAsync goes on through its
            // awaits on the UI thread.
            LogionAsync();
        });

        //发送验证码
        public RelayCommand CheckCodeCommand => new RelayCommand((p) =>{
            // GA Action
            this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "2.Verifying");

            // The dialog's flags are reset on the UI thread before the background check starts, so
            // stale failure states disappear.
            IsStartCheckCode = true;
            IsCheckNetWorkState = true;
            IsMoreTimeTry = false;
            // The command parameter is the code the user entered in the dialog.
            string codeStr = p.ToString();
            Task.Factory.StartNew(() =>
            {
                // Runs on a background task. A failed network test ends the attempt, and only the
                // message box is sent to the UI thread.
                if (!NetworkStatus.CheckNetwork())
                {
                    IsCheckNetWorkState = false;
                    Execute.OnUIThread(() =>
                    {
                        UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(this._view.GetRDString("google_drive_network_error"), "", this._view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                    });
                    return;
                }
                // A result of 0 closes the dialog and navigates, -3 sets IsMoreTimeTry, and any
                // other code sets IsStartCheckCode to false.
                int logRes = ViewModelBase._googleClass.CheckSmsCode(codeStr);
                if (logRes == 0)
                {
                    // The dialog is closed on the UI thread because this code runs on a worker
                    // thread.
                    Execute.OnUIThread(() =>
                    {
                        if (codeDialog != null)
                        {
                            codeDialog.Close();
                            codeDialog = null;
                        }
                    });
                    Helper.TempInfoHelper.accountKey = email;
                    Helper.TempInfoHelper.WriteTxtToAccount(email);
                    // GA Event 
                    this._gAManager.AsynSendGAReport("GoogleDrive", "LoginSuccessful", "");
                    this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "3.VerifiedSuccess");
                    Execute.OnUIThread(() =>
                    {
                        UltData_Android.Functions.GoogleDataRecovery.Helper.GotoPageHelper.CurrentpageType = UltData_Android.Functions.GoogleDataRecovery.Enum.PageType.GoogleDriveLoginView;
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", _view.NavigationFrame);
                    });
                }
                else if (logRes == -3)
                {
                    this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "4.verification failed");
                    IsMoreTimeTry = true;
                }
                else
                {
                    // GA Action
                    this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "4.verification failed");
                    IsStartCheckCode = false;
                }
                logger.Info("CheckSmsCode Result===>" + logRes);
            });
        });

        //发送重新获取验证码
        public RelayCommand GetMessageCodeCommand => new RelayCommand((p) => 
        {
            // GA Action
            this._gAManager.AsynSendGAReport("UseGD", "SMSVerification", "1.SendVerification");
            this._gAManager.AsynSendGAReport("UseGD", "SendNewVerification", "");
            Task.Factory.StartNew(() =>
            {
                // Requesting the token again resends the code. Its result is only logged, and no
                // bound property changes.
                int logRes = ViewModelBase._googleClass.GetGoogleToken();
                logger.Info("GetMessageCodeCommand result===>" + logRes);
            });
        });

        /// <summary>
        /// Restores the sign-in state and closes the code dialog asynchronously on the UI thread,
        /// doing nothing if it is already gone.
        /// </summary>
        public RelayCommand CloseWindowCommand => new RelayCommand((p) =>
        {
            IsLoadingShow = false;
            AppService.Messenger.Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
            googleView.btn_SignIn.IsEnabled = true;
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
