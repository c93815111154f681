/*
 * Code-behind for a dialog where the user types a verification code sent to a phone number, split
 * across six text boxes. The dialog leaves the real work to bound commands: GetMessageCodeCommand
 * asks for a new code, CheckCodeCommand receives the joined digits once all six boxes are filled,
 * and CloseWindowCommand runs after closing. The owner reports results through the nullable
 * properties CheckCodeStart, NetWorkState and MoreTimeTry, whose change callbacks reset the shared
 * controls: the six boxes, the checking, code-error and too-many-tries panels, and the send link.
 * A one-second timer counts thirty seconds down after loading and after each resend click.
 */
using AppService.Component;
using AppService.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using TS.UI.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TwoStepsCodeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TwoStepsCodeDialog : TS.UI.Controls.ModernWindow
    {

        /// <summary>
        /// Countdown timer created by TimeCountDown; it is null when no countdown runs, which the
        /// tick handler and ModernWindow_Closed test before stopping it.
        /// </summary>
        System.Timers.Timer TimerProgress;

        /// <summary>
        /// 验证码检查命令
        /// </summary>
        public ICommand CheckCodeCommand
        {
            get { return (ICommand)GetValue(CheckCodeCommandProperty); }
            set { SetValue(CheckCodeCommandProperty, value); }
        }
        /// <summary>
        /// Each command is invoked with ?., so an unset command is skipped.
        /// </summary>
        public static readonly DependencyProperty CheckCodeCommandProperty =
            DependencyProperty.Register("CheckCodeCommand", typeof(ICommand), typeof(TwoStepsCodeDialog), new PropertyMetadata(null));

        /// <summary>
        /// 获取短信验证码命令
        /// </summary>
        public ICommand GetMessageCodeCommand
        {
            get { return (ICommand)GetValue(GetMessageCodeCommandProperty); }
            set { SetValue(GetMessageCodeCommandProperty, value); }
        }
        public static readonly DependencyProperty GetMessageCodeCommandProperty =
            DependencyProperty.Register("GetMessageCodeCommand", typeof(ICommand), typeof(TwoStepsCodeDialog), new PropertyMetadata(null));

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand CloseWindowCommand
        {
            get { return (ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }
        public static readonly DependencyProperty CloseWindowCommandProperty =
            DependencyProperty.Register("CloseWindowCommand", typeof(ICommand), typeof(TwoStepsCodeDialog), new PropertyMetadata(null));

        /// <summary>
        /// 验证码检查状态
        /// </summary>
        public bool? CheckCodeStart
        {
            get { return (bool?)GetValue(CheckCodeStartProperty); }
            set { SetValue(CheckCodeStartProperty, value); }
        }
        /// <summary>
        /// Change callbacks fire only when the value really changes, so to report the same result
        /// twice in a row the owner must set another value, such as null, in between.
        /// </summary>
        public static readonly DependencyProperty CheckCodeStartProperty =
            DependencyProperty.Register("CheckCodeStart", typeof(bool?), typeof(TwoStepsCodeDialog), new PropertyMetadata(null, new PropertyChangedCallback(IsCheckCodeStartProperty)));

        /// <summary>
        /// true calls SetStatusError, which shows the checking panel and locks the boxes. false
        /// calls SetStatusNormal, which clears the boxes and shows the code-error panel. null hides
        /// the checking and code-error panels and leaves the boxes as they are.
        /// </summary>
        private static void IsCheckCodeStartProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as TwoStepsCodeDialog;
            if (dialog != null)
            {
                bool? start = (bool?)e.NewValue;
                if (start == true)
                {
                    dialog.SetStatusError();
                }
                else if (start == false)
                {
                    dialog.SetStatusNormal();
                }
                else
                {
                    dialog.sp_CheckCode.Visibility = Visibility.Hidden;
                    dialog.sp_CodeError.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 网络状态
        /// </summary>
        public bool? NetWorkState
        {
            get { return (bool?)GetValue(NetWorkStateProperty); }
            set { SetValue(NetWorkStateProperty, value); }
        }
        public static readonly DependencyProperty NetWorkStateProperty =
            DependencyProperty.Register("NetWorkState", typeof(bool?), typeof(TwoStepsCodeDialog), new PropertyMetadata(null, new PropertyChangedCallback(IsNetWorkStateProperty)));

        /// <summary>
        /// Only false is acted on: the boxes are unlocked and cleared, the checking and
        /// too-many-tries panels hidden, and focus returned to the first box. true and null change
        /// nothing.
        /// </summary>
        private static void IsNetWorkStateProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as TwoStepsCodeDialog;
            if (dialog != null && (bool?)e.NewValue == false)
            {
                dialog.tb_Code1.IsEnabled = true;
                dialog.tb_Code2.IsEnabled = true;
                dialog.tb_Code3.IsEnabled = true;
                dialog.tb_Code4.IsEnabled = true;
                dialog.tb_Code5.IsEnabled = true;
                dialog.tb_Code6.IsEnabled = true;
                dialog.tb_Code6.Text = "";
                dialog.tb_Code5.Text = "";
                dialog.tb_Code4.Text = "";
                dialog.tb_Code3.Text = "";
                dialog.tb_Code2.Text = "";
                dialog.tb_Code1.Text = "";
                dialog.sp_CheckCode.Visibility = Visibility.Hidden;
                dialog.sp_MoreCountError.Visibility = Visibility.Hidden;
                // The checking panel was hidden just above, so this holds and the send link gets
                // its enabled colour back.
                if (dialog.sp_CheckCode.Visibility != Visibility.Visible)
                {
                    dialog.hp_SendCode.IsEnabled = true;
                    dialog.hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 48, 191, 120));
                }
                dialog.tb_Code1.Focus();
            }
        }

        /// <summary>
        /// 尝试次数过多
        /// </summary>
        public bool? MoreTimeTry
        {
            get { return (bool?)GetValue(MoreTimeTryProperty); }
            set { SetValue(MoreTimeTryProperty, value); }
        }
        public static readonly DependencyProperty MoreTimeTryProperty =
            DependencyProperty.Register("MoreTimeTry", typeof(bool?), typeof(TwoStepsCodeDialog), new PropertyMetadata(null, new PropertyChangedCallback(IsMoreTimeTryProperty)));

        /// <summary>
        /// Only true is acted on. The too-many-tries panel is shown after the clears because each
        /// clear raises TextChanged, and CheckCodeFun hides that panel.
        /// </summary>
        private static void IsMoreTimeTryProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = d as TwoStepsCodeDialog;
            if (dialog != null && (bool?)e.NewValue == true)
            {
                dialog.tb_Code1.IsEnabled = true;
                dialog.tb_Code2.IsEnabled = true;
                dialog.tb_Code3.IsEnabled = true;
                dialog.tb_Code4.IsEnabled = true;
                dialog.tb_Code5.IsEnabled = true;
                dialog.tb_Code6.IsEnabled = true;
                dialog.tb_Code6.Text = "";
                dialog.tb_Code5.Text = "";
                dialog.tb_Code4.Text = "";
                dialog.tb_Code3.Text = "";
                dialog.tb_Code2.Text = "";
                dialog.tb_Code1.Text = "";
                dialog.sp_CheckCode.Visibility = Visibility.Hidden;
                dialog.sp_CodeError.Visibility = Visibility.Hidden;
                dialog.sp_MoreCountError.Visibility = Visibility.Visible;
                dialog.hp_SendCode.IsEnabled = true;
                dialog.hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 48, 191, 120));
                dialog.tb_Code1.Focus();
            }
        }

        /// <summary>
        /// Seconds left to display. It starts at 29 because the label is set to 30 and the first
        /// tick, one second later, shows 29.
        /// </summary>
        private int countTimes = 29;

        /// <summary>
        /// Phone number from the constructor, formatted into the tip text on load.
        /// </summary>
        string NumberPhone = string.Empty;
        public TwoStepsCodeDialog(string Number)
        {
            NumberPhone = Number;
            InitializeComponent();
        }
        /// <summary>
        /// Restarts the countdown before asking the owner to send a new code.
        /// </summary>
        private void Hp_SendCode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TimeCountDown();
            GetMessageCodeCommand?.Execute(null);//消息类型回调方法
        }
        /// <summary>
        /// Swaps the resend line for its countdown text. Elapsed fires on a thread-pool thread, so
        /// every control update is passed to Execute.OnUIThread.
        /// </summary>
        private void TimeCountDown()
        {
            tb_CodeLine.Visibility = Visibility.Collapsed;
            tb_CodeLineTime.Visibility = Visibility.Visible;
            countTimes = 29;
            run_Time.Text = "30";
            TimerProgress = new System.Timers.Timer(1000);
            TimerProgress.Elapsed += new ElapsedEventHandler((x, y) =>
            {
                // Trace: ticks 1 to 29 show 29 down to 1. On tick 30 countTimes is 0, so the
                // resend line returns and the timer is stopped, closed and cleared.
                if (countTimes > 0)
                {
                    Execute.OnUIThread(() =>
                    {
                        run_Time.Text = countTimes.ToString();
                    });
                }
                if (countTimes <= 0 && TimerProgress != null)
                {
                    Execute.OnUIThread(() =>
                    {
                        tb_CodeLine.Visibility = Visibility.Visible;
                        tb_CodeLineTime.Visibility = Visibility.Collapsed;
                        // While a code is being checked, the send link stays disabled even after
                        // the countdown ends.
                        if (sp_CheckCode.Visibility != Visibility.Visible)
                        {
                            hp_SendCode.IsEnabled = true;
                            hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 48, 191, 120));
                        }
                    });
                    TimerProgress.Stop();
                    TimerProgress.Close();
                    TimerProgress = null;
                }
                // The decrement follows the display, so countTimes ends at -1; the next
                // TimeCountDown resets it.
                countTimes--;
            });
            TimerProgress.AutoReset = true;
            TimerProgress.Enabled = true;
            TimerProgress.Start();
        }

        /// <summary>
        /// Opens the help page through the shared account service with the HelpGoogle flag.
        /// </summary>
        private void Hp_GoogleHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TSCommon.Account.Instance().JumpLink(TSCommon.ProductLinkType.TobePay, VersionFlag.HelpGoogle);
        }

        /// <summary>
        /// Builds the tip by formatting the localized google_drive_message_code text with the phone
        /// number and appending google_drive_enter_code. It then resets panels and boxes to an
        /// empty entry state and starts the first countdown.
        /// </summary>
        private void ModernWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var service = IoC.Get<ILanguageService>();
            string result = string.Format(service.GetString("google_drive_message_code", this), NumberPhone) +
                service.GetString("google_drive_enter_code", this);
            tb_TipNum.Text = result;
            tb_Code1.Focus();
            sp_CheckCode.Visibility = Visibility.Hidden;
            sp_CodeError.Visibility = Visibility.Hidden;
            sp_MoreCountError.Visibility = Visibility.Hidden;
            tb_Code1.IsEnabled = true;
            tb_Code2.IsEnabled = true;
            tb_Code3.IsEnabled = true;
            tb_Code4.IsEnabled = true;
            tb_Code5.IsEnabled = true;
            tb_Code6.IsEnabled = true;
            tb_Code6.Text = "";
            tb_Code5.Text = "";
            tb_Code4.Text = "";
            tb_Code3.Text = "";
            tb_Code2.Text = "";
            tb_Code1.Text = "";
            TimeCountDown();
        }
        /// <summary>
        /// Called after every text change in any box. It hides both error panels, and once all six
        /// boxes are non-empty it joins them in order; for example 1,2,3,4,5,6 gives "123456". It
        /// then shows the checking panel, greys out and disables the send link, and hands the code
        /// to CheckCodeCommand.
        /// </summary>
        private void CheckCodeFun()
        {
            if (sp_CodeError.Visibility == Visibility.Visible)
            {
                sp_CodeError.Visibility = Visibility.Hidden;
            }
            if (sp_MoreCountError.Visibility == Visibility.Visible)
            {
                sp_MoreCountError.Visibility = Visibility.Hidden;
            }
            if (!string.IsNullOrEmpty(tb_Code1.Text) && !string.IsNullOrEmpty(tb_Code2.Text)
                && !string.IsNullOrEmpty(tb_Code3.Text) && !string.IsNullOrEmpty(tb_Code4.Text)
                && !string.IsNullOrEmpty(tb_Code5.Text) && !string.IsNullOrEmpty(tb_Code6.Text))
            {
                string CodeStr = tb_Code1.Text + tb_Code2.Text + tb_Code3.Text + tb_Code4.Text + tb_Code5.Text + tb_Code6.Text;
                sp_CheckCode.Visibility = Visibility.Visible;
                hp_SendCode.IsEnabled = false;
                hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102));
                CheckCodeCommand?.Execute(CodeStr);

            }
        }

        /// <summary>
        /// 第一个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the first change is inspected. If it added text and the whole box no longer
            // parses as a number, the added text is removed and the caret put back at its offset;
            // for example "a" typed into an empty box returns it to "". Setting Text raises
            // TextChanged again with a removal, which skips this branch.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }
            // A filled box moves focus on to the next one.
            if (!string.IsNullOrEmpty(tb_Code1.Text))
            {
                tb_Code2.Focus();
            }
            CheckCodeFun();
        }
        /// <summary>
        /// 第二个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same number filter and focus step as the first box, moving on to tb_Code3.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }
            if (!string.IsNullOrEmpty(tb_Code2.Text))
            {
                tb_Code3.Focus();
            }
            CheckCodeFun();
        }

        /// <summary>
        /// 第三个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same filter, moving on to tb_Code4.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }

            if (!string.IsNullOrEmpty(tb_Code3.Text))
            {
                tb_Code4.Focus();
            }
            CheckCodeFun();
        }
        /// <summary>
        /// 第四个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code4_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same filter, moving on to tb_Code5.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }

            if (!string.IsNullOrEmpty(tb_Code4.Text))
            {
                tb_Code5.Focus();
            }
            CheckCodeFun();
        }
        /// <summary>
        /// 第五个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code5_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same filter, moving on to tb_Code6.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }
            if (!string.IsNullOrEmpty(tb_Code5.Text))
            {
                tb_Code6.Focus();
 
            }
            CheckCodeFun();
        }
        /// <summary>
        /// 第六个验证码文本框数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Code6_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same filter; the last box has no next box, so it only runs the check.
            var box = sender as TextBox;
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);
            var offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(box.Text, out num))
                {
                    box.Text = box.Text.Remove(offset, changes[0].AddedLength);
                    box.Select(offset, 0);
                }
            }
            CheckCodeFun();
        }

        /// <summary>
        /// Stops the countdown so no tick fires after closing, then queues CloseWindowCommand
        /// through Execute.UIThreadBeginInvoke instead of running it inside the Closed handler.
        /// </summary>
        private void ModernWindow_Closed(object sender, EventArgs e)
        {
            if (TimerProgress != null)
            {
                TimerProgress.Stop();
                TimerProgress.Close();
                TimerProgress = null;
            }
            Execute.UIThreadBeginInvoke(() =>
            {
                CloseWindowCommand?.Execute(null);
            });
        }
        /// <summary>
        /// 验证码检查状态错误状态
        /// </summary>
        private void SetStatusError()
        {
            // Runs when CheckCodeStart becomes true. It shows the checking panel, hides both error
            // panels and locks all six boxes so the code cannot change while it is checked.
            sp_CheckCode.Visibility = Visibility.Visible;
            sp_CodeError.Visibility = Visibility.Hidden;
            sp_MoreCountError.Visibility = Visibility.Hidden;
            tb_Code1.IsEnabled = false;
            tb_Code2.IsEnabled = false;
            tb_Code3.IsEnabled = false;
            tb_Code4.IsEnabled = false;
            tb_Code5.IsEnabled = false;
            tb_Code6.IsEnabled = false;
            if (sp_CheckCode.Visibility != Visibility.Visible)
            {
                hp_SendCode.IsEnabled = true;
                hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 48, 191, 120));
            }
        }
        /// <summary>
        /// 验证码检查状态成功状态
        /// </summary>
        private void SetStatusNormal()
        {
            // Runs when CheckCodeStart becomes false. The code-error panel is shown only after the
            // clears, because each clear raises TextChanged and CheckCodeFun hides that panel. The
            // send link is re-enabled and focus returns to the first box.
            tb_Code1.IsEnabled = true;
            tb_Code2.IsEnabled = true;
            tb_Code3.IsEnabled = true;
            tb_Code4.IsEnabled = true;
            tb_Code5.IsEnabled = true;
            tb_Code6.IsEnabled = true;
            tb_Code6.Text = "";
            tb_Code5.Text = "";
            tb_Code4.Text = "";
            tb_Code3.Text = "";
            tb_Code2.Text = "";
            tb_Code1.Text = "";
            sp_CheckCode.Visibility = Visibility.Hidden;
            sp_CodeError.Visibility = Visibility.Visible;
            sp_MoreCountError.Visibility = Visibility.Hidden;
            if (sp_CheckCode.Visibility != Visibility.Visible)
            {
                hp_SendCode.IsEnabled = true;
                hp_SendCode.Foreground = new SolidColorBrush(Color.FromArgb(255, 48, 191, 120));
            }
            tb_Code1.Focus();
        }
    }
}
