/*
 * Registration window that validates an email and a license code, sends them through
 * Weblog.Register and then waits for a background validity check. When Register succeeds, the
 * input panel PART_Register is swapped for the PART_Registing progress panel and the window
 * subscribes to CheckRegisterValidEvent. The handler closes the window on any result and
 * unsubscribes itself. On load the window mirrors right-to-left layout for Arabic and switches to
 * the registered layout when ComRegisterHelper reports a usable license. SetRegisteredState and
 * SetUnregisteredState toggle buttons and input boxes between the two layouts.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DllWrapper;
using DllWrapper.Weblog;
using CommonRegister;
using AppService;
using AppService.Component;
using System.Text.RegularExpressions;
using UltData_Android.Helper;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using AppService.Messenger;
using System.Runtime.Remoting.Messaging;
using System.Windows.Media.Animation;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// RegisterDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterDialog : BaseWindow
    {
        private ILanguageService lanService;
        public RegisterDialog()

        {
            InitializeComponent();
            // Makes the window its own binding source for the XAML.
            this.DataContext = this;
            lanService = AppService.Core.IoC.Get<ILanguageService>();
        }

        private void tb_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing clears the error tip, and a border colour with alpha 0 (fully transparent)
            // removes the red highlight set by a failed validation.
            this.error_Tip.Visibility = System.Windows.Visibility.Hidden;
            (this.PART_Register.FindName("tb_Code") as TextBox).BorderBrush = new SolidColorBrush(Color.FromArgb(0,48,191,120));
        }
        private void tb_Email_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.error_Tip.Visibility = System.Windows.Visibility.Hidden;
            (this.PART_Register.FindName("tb_Email") as TextBox).BorderBrush = new SolidColorBrush(Color.FromArgb(0,48, 191, 120));
        }

        private void Btn_Register_Click(object sender, RoutedEventArgs e)
        {
            //获取输入的邮箱地址和激活码
            string email = (this.PART_Register.FindName("tb_Email") as TextBox).Text.TrimStart(' ').TrimEnd(' ');
            // TrimStart(' ') and TrimEnd(' ') strip only space characters; tabs or line breaks
            // stay in the text and then fail the checks.
            string code = (this.PART_Register.FindName("tb_Code") as TextBox).Text.TrimStart(' ').TrimEnd(' ');

            //正则判断邮箱地址和激活码的合法性
            bool isEmailAddress = Regex.IsMatch(email, @"[\w!#$%&'*+/=?^_`{|}~-]+(?:\.[\w!#$%&'*+/=?^_`{|}~-]+)*@(?:[\w](?:[\w-]*[\w])?\.)+[\w](?:[\w-]*[\w])?", RegexOptions.IgnoreCase);
            bool isRegisterCode = Regex.IsMatch(code, @"^[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{8}$", RegexOptions.IgnoreCase);
            // The email is checked first, so a bad email and a bad code only highlight the email
            // box; the code box turns red once the email passes.
            if (!isEmailAddress)
            {//判断邮箱地址是否合法，如果不合法，则显示错误提醒
                this.error_Tip.Visibility = System.Windows.Visibility.Visible;
                (this.PART_Register.FindName("tb_Email") as TextBox).BorderBrush = new SolidColorBrush(Color.FromRgb(255, 97, 46));
            }
            else
            {
                this.error_Tip.Visibility = System.Windows.Visibility.Hidden;
                if (!isRegisterCode)
                {//判断注册码是否合法，如果不合法，则显示错误提醒
                    this.error_Tip.Visibility = System.Windows.Visibility.Visible;
                    (this.PART_Register.FindName("tb_Code") as TextBox).BorderBrush = new SolidColorBrush(Color.FromRgb(255, 97, 46));
                }
                else
                {
                    this.error_Tip.Visibility = System.Windows.Visibility.Hidden;
                    // On a false result only the error tip is shown; the input panel stays so the
                    // user can retry.
                    if (!Weblog.Instance().Register(email, code))
                    {

                        this.error_Tip.Visibility = System.Windows.Visibility.Visible;
                        //request failed
                    }
                    else
                    {
                        // Moves the window 200 units down while the progress panel replaces the
                        // input panel.
                        this.Top = this.Top + 200;
                        this.PART_Register.Visibility = System.Windows.Visibility.Collapsed;
                        this.PART_Registing.Visibility = System.Windows.Visibility.Visible;
                        // The handler is attached before the background check starts, so a result
                        // raised by that check is not missed.
                        Weblog.Instance().CheckRegisterValidEvent += RegisterDialog_CheckRegisterValidEvent;
                        // The validity check runs on a thread-pool task, which keeps the UI thread
                        // free while it waits.
                        Task.Factory.StartNew(() =>
                        {
                            Weblog.Instance().CheckRegisterInfoValid(true);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Receives the result of the check started in Btn_Register_Click.
        /// </summary>
        private void RegisterDialog_CheckRegisterValidEvent(object sender, DllWrapper.Register.RegisterResult state)
        {
            // Any result whose underlying value is not zero removes the stored registration info
            // before the UI is updated.
            if (state != 0) Weblog.Instance().RemoveRegisterInfo();
            // Closing and showing messages go through OnUIThread because this handler may run on
            // the background task. The window closes for every result, and only Success runs
            // RegisterLineCommand and shows the success message over the main window.
            AppService.Core.Execute.OnUIThread(() =>
            {
                this.Close();
                switch (state)
                {
                    case DllWrapper.Register.RegisterResult.Success:
                        //已注册
                        MenuCommands.RegisterLineCommand.Execute(null);                       
                        Themes.Controls.OkMessageDialogCustom.ShowMessage(lanService.GetString("register_dialog_success", this),"", lanService.GetString("btn_ok", this), MessageBoxImage.Information, Application.Current.MainWindow);
                        break;
                }
            });
            // Drops the subscription from Btn_Register_Click so later CheckRegisterValidEvent
            // raises no longer reach this closed dialog.
            Weblog.Instance().CheckRegisterValidEvent -= RegisterDialog_CheckRegisterValidEvent;
        }
        /// <summary>
        /// Sends false with the token "UnregisterMessage" to listeners, removes the stored
        /// registration and resets both borders to transparent. SetUnregisteredState then empties
        /// and re-enables the inputs.
        /// </summary>
        private void Btn_UnRegister_Click(object sender, RoutedEventArgs e)
        {
            //发送全局反注册消息 通知会员中心界面反注册
            Messenger.Default.Send<bool>(false, "UnregisterMessage");
            Weblog.Instance().RemoveRegisterInfo();//反注册       
            (this.PART_Register.FindName("tb_Email") as TextBox).BorderBrush = new SolidColorBrush(Color.FromArgb(0, 48, 191, 120));
            (this.PART_Register.FindName("tb_Code") as TextBox).BorderBrush = new SolidColorBrush(Color.FromArgb(0, 48, 191, 120));
            SetUnregisteredState();

        }

        /// <summary>
        /// 将会员注册的界面设置为已注册的状态
        /// </summary>
        public void SetRegisteredState()
        {
            #region
            // The registered layout shows only the unregister button, puts the stored user email
            // into a disabled email box and leaves the code box empty and disabled.
            this.btn_UnRegister.Visibility = System.Windows.Visibility.Visible;

            this.btn_Register.Visibility = System.Windows.Visibility.Collapsed;
            this.txt_Late.Visibility = System.Windows.Visibility.Collapsed;
            this.txt_titleTip.Visibility = System.Windows.Visibility.Collapsed;
            // The email comes from ComRegisterHelper and is not read from the input box.
            var userEmail = ComRegisterHelper.GetUserEmail();
            ((TextBox)PART_Register.FindName("tb_Email")).Text = userEmail;
            ((TextBox)PART_Register.FindName("tb_Email")).IsEnabled = false;
            ((TextBox)PART_Register.FindName("tb_Code")).Text = string.Empty;
            ((TextBox)PART_Register.FindName("tb_Code")).IsEnabled = false;
            #endregion

        }
        /// <summary>
        /// 将会员注册的界面设置为未注册的状态
        /// </summary>
        public void SetUnregisteredState()
        {
            #region
            // This mirrors SetRegisteredState: the register and later controls return and both
            // boxes are emptied and editable again.
            this.btn_UnRegister.Visibility = System.Windows.Visibility.Collapsed;
            this.btn_Register.Visibility = System.Windows.Visibility.Visible;
            this.txt_Late.Visibility = System.Windows.Visibility.Visible;
            this.txt_titleTip.Visibility = System.Windows.Visibility.Visible;
            ((TextBox)PART_Register.FindName("tb_Email")).Text = string.Empty;
            ((TextBox)PART_Register.FindName("tb_Email")).IsEnabled = true;
            ((TextBox)PART_Register.FindName("tb_Code")).Text = string.Empty;
            ((TextBox)PART_Register.FindName("tb_Code")).IsEnabled = true;
            #endregion

        }

        private void Btn_Late_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void Btn_Buynow_Click(object sender, RoutedEventArgs e)
        {
            MenuCommands.MenuBuyCommand.Execute(null);
        }

        private void SupportCenter_Click(object sender, RoutedEventArgs e)
        {
            MenuCommands.SupportCommand.Execute(null);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.txt_name.Text = AppService.TSApplication.appConfig.Name;
            this.txt_register_tip.Text = string.Format(lanService.GetString("register_dialog_note_tip", this), TSApplication.appConfig.Name);
            // Only the language name "ar" switches the window to right-to-left, with both input
            // boxes right-aligned. Every other language resets to left-to-right, so reloading
            // after a language change restores the layout.
            if (lanService.CurrentInfo.Name == "ar")
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                (this.PART_Register.FindName("tb_Code") as TextBox).TextAlignment = System.Windows.TextAlignment.Right;
                (this.PART_Register.FindName("tb_Email") as TextBox).TextAlignment = System.Windows.TextAlignment.Right;
            }
            else
            {
                this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                (this.PART_Register.FindName("tb_Code") as TextBox).TextAlignment = System.Windows.TextAlignment.Left;
                (this.PART_Register.FindName("tb_Email") as TextBox).TextAlignment = System.Windows.TextAlignment.Left;
            }
            string licenseCode=string.Empty;
            // If ComRegisterHelper reports a usable license, the window opens in the registered
            // layout; otherwise it keeps the layout defined in XAML.
            if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out licenseCode))
            {
                SetRegisteredState();               
            }

            // These run on every load, so the window opens with no error shown and the progress
            // panel hidden, whatever state was left from an earlier attempt.
            this.error_Tip.Visibility = System.Windows.Visibility.Hidden;

            this.PART_Registing.Visibility = System.Windows.Visibility.Collapsed;

        }
    }
}
