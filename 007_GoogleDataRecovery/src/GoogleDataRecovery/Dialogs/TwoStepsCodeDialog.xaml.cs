/*
 * Collects a code typed into six boxes and hands it to commands supplied by the host. On load it
 * fills the tip text with the phone number, clears and enables the boxes and starts a 30-second
 * countdown; the send link runs the same countdown and then GetMessageCodeCommand. Each box's
 * TextChanged handler rejects non-numeric text, moves focus onward and calls CheckCodeFun, which
 * submits the joined code through CheckCodeCommand once all six boxes are filled. The host answers
 * through CheckCodeStart, NetWorkState and MoreTimeTry, whose callbacks reset or lock the boxes
 * and switch the status panels. Closing stops the timer and queues CloseWindowCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using AppService.Core;
using System.Windows.Media.Animation;
using TSCommon;
namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TwoStepsCodeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TwoStepsCodeDialog : TS.UI.Controls.ModernWindow
    {
        #region DependencyProperty

        /// <summary>
        /// Set by the host; every call site uses ?. so an unset command is skipped.
        /// </summary>
        public static readonly DependencyProperty CheckCodeCommandProperty =
         DependencyProperty.Register("CheckCodeCommand", typeof(ICommand), typeof(TwoStepsCodeDialog),
             new PropertyMetadata(null));

        public System.Windows.Input.ICommand CheckCodeCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CheckCodeCommandProperty); }
            set { SetValue(CheckCodeCommandProperty, value); }
        }

        public static readonly DependencyProperty GetMessageCodeCommandProperty =
           DependencyProperty.Register("GetMessageCodeCommand", typeof(ICommand), typeof(TwoStepsCodeDialog),
               new PropertyMetadata(null));

        public System.Windows.Input.ICommand GetMessageCodeCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(GetMessageCodeCommandProperty); }
            set { SetValue(GetMessageCodeCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseWindowCommandProperty =
          DependencyProperty.Register("CloseWindowCommand", typeof(ICommand), typeof(TwoStepsCodeDialog),
              new PropertyMetadata(null));

        public System.Windows.Input.ICommand CloseWindowCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }

        /// <summary>
        /// Host-set flag whose callback runs only when the value changes: true runs SetStatusError,
        /// which shows sp_CheckCode and disables the boxes, and false runs SetStatusNormal, which
        /// clears the boxes and shows sp_CodeError.
        /// </summary>
        public static readonly DependencyProperty CheckCodeStartProperty =
            DependencyProperty.Register("CheckCodeStart", typeof(bool?), typeof(TwoStepsCodeDialog),
                new PropertyMetadata(null, IsCheckCodeStartProperty));

        public bool? CheckCodeStart
        {
            get { return (bool?)GetValue(CheckCodeStartProperty); }
            set { SetValue(CheckCodeStartProperty, value); }
        }

        private static void IsCheckCodeStartProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var twoStepsCodeDialog = d as TwoStepsCodeDialog;
            if (twoStepsCodeDialog != null)
            {
                // Unboxing to bool needs a non-null new value, so only true or false may be
                // assigned.
                bool newView = (bool)e.NewValue;
                if (newView)
                {
                    twoStepsCodeDialog.SetStatusError();
                }
                else
                {
                    twoStepsCodeDialog.SetStatusNormal();
                }
            }
        }

        /// <summary>
        /// Only false has an effect: it clears and re-enables the boxes, hides sp_CheckCode and
        /// sp_MoreCountError, re-enables the send link and focuses the first box; true does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty NetWorkStateProperty =
          DependencyProperty.Register("NetWorkState", typeof(bool?), typeof(TwoStepsCodeDialog),
              new PropertyMetadata(null, IsNetWorkStateProperty));

        public bool? NetWorkState
        {
            get { return (bool?)GetValue(NetWorkStateProperty); }
            set { SetValue(NetWorkStateProperty, value); }
        }

        private static void IsNetWorkStateProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var twoStepsCodeDialog = d as TwoStepsCodeDialog;
            if (twoStepsCodeDialog != null)
            {
                bool newView = (bool)e.NewValue;
                if (!newView)
                {
                    twoStepsCodeDialog.tb_Code1.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code2.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code3.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code4.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code5.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code6.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code6.Text = "";
                    twoStepsCodeDialog.tb_Code5.Text = "";
                    twoStepsCodeDialog.tb_Code4.Text = "";
                    twoStepsCodeDialog.tb_Code3.Text = "";
                    twoStepsCodeDialog.tb_Code2.Text = "";
                    twoStepsCodeDialog.tb_Code1.Text = "";
                    twoStepsCodeDialog.sp_CheckCode.Visibility = Visibility.Collapsed;
                    twoStepsCodeDialog.sp_MoreCountError.Visibility = Visibility.Collapsed;
                    // sp_CheckCode was collapsed just above, so this branch always runs and the
                    // send link is always re-enabled here.
                    if (twoStepsCodeDialog.sp_CheckCode.Visibility != Visibility.Visible)
                    {
                        twoStepsCodeDialog.hp_SendCode.IsEnabled = true;
                        twoStepsCodeDialog.hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 191, 120));
                    }
                    twoStepsCodeDialog.tb_Code1.Focus();
                }
            }
        }

        /// <summary>
        /// Only true has an effect: the boxes are cleared and re-enabled, sp_CheckCode and
        /// sp_CodeError are hidden, sp_MoreCountError is shown and the send link is re-enabled.
        /// </summary>
        public static readonly DependencyProperty MoreTimeTryProperty =
         DependencyProperty.Register("MoreTimeTry", typeof(bool?), typeof(TwoStepsCodeDialog),
             new PropertyMetadata(null, IsMoreTimeTryProperty));

        public bool? MoreTimeTry
        {
            get { return (bool?)GetValue(MoreTimeTryProperty); }
            set { SetValue(MoreTimeTryProperty, value); }
        }

        private static void IsMoreTimeTryProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var twoStepsCodeDialog = d as TwoStepsCodeDialog;
            if (twoStepsCodeDialog != null)
            {
                bool newView = (bool)e.NewValue;
                if (newView)
                {
                    twoStepsCodeDialog.tb_Code1.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code2.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code3.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code4.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code5.IsEnabled = true;
                    twoStepsCodeDialog.tb_Code6.IsEnabled = true;
                    // Clearing a box that held text fires its TextChanged handler, and the
                    // CheckCodeFun call there collapses sp_MoreCountError; setting it visible only
                    // after the clears keeps it shown.
                    twoStepsCodeDialog.tb_Code6.Text = "";
                    twoStepsCodeDialog.tb_Code5.Text = "";
                    twoStepsCodeDialog.tb_Code4.Text = "";
                    twoStepsCodeDialog.tb_Code3.Text = "";
                    twoStepsCodeDialog.tb_Code2.Text = "";
                    twoStepsCodeDialog.tb_Code1.Text = "";
                    twoStepsCodeDialog.sp_CheckCode.Visibility = Visibility.Collapsed;
                    twoStepsCodeDialog.sp_CodeError.Visibility = Visibility.Collapsed;
                    twoStepsCodeDialog.sp_MoreCountError.Visibility = Visibility.Visible;
                    twoStepsCodeDialog.hp_SendCode.IsEnabled = true;
                    twoStepsCodeDialog.hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 191, 120));

                    twoStepsCodeDialog.tb_Code1.Focus();
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Countdown timer behind the send link; each TimeCountDown call creates a new one, and it
        /// is set to null when the countdown ends or the window closes.
        /// </summary>
        private Timer TimerProgress;
        /// <summary>
        /// Seconds left for the countdown display; TimeCountDown shows 30 directly and then resets
        /// this to 29.
        /// </summary>
        private int countTimes = 29;
        /// <summary>
        /// Phone number for the tip text, with '•' replaced by '*'; it stays empty when no number
        /// was given.
        /// </summary>
        private string numberPhone = string.Empty;

        #endregion
        /// <summary>
        /// A null or empty number leaves numberPhone empty, and that makes ModernWindow_Loaded pick
        /// the tip that has no number.
        /// </summary>
        public TwoStepsCodeDialog(string number)
        {
            if (string.IsNullOrEmpty(number))
                numberPhone = "";
            else
                numberPhone = number.Replace('•','*');
            InitializeComponent();
        }

        #region Events
        private void Hp_SendCode_Click(object sender, RoutedEventArgs e)
        {
            // The countdown starts before the command runs, so it starts even if
            // GetMessageCodeCommand is unset.
            TimeCountDown();
            GetMessageCodeCommand?.Execute(null);
        }

        /// <summary>
        /// Trace: run_Time shows 30 at once. Each 1-second tick shows countTimes and then
        /// decrements it, so the ticks show 29 down to 1. The 30th tick sees 0; it swaps
        /// tb_CodeLine back in, re-enables the send link unless sp_CheckCode is visible, and stops
        /// and closes the timer.
        /// </summary>
        private void TimeCountDown()
        {
            tb_CodeLine.Visibility = Visibility.Hidden;
            tb_CodeLineTime.Visibility = Visibility.Visible;
            countTimes = 29;
            run_Time.Text = "30";
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so every control access
            // in the handler goes through Execute.OnUIThread.
            TimerProgress = new Timer(1000);
            TimerProgress.Elapsed += (object x, ElapsedEventArgs y) =>
            {
                if (countTimes > 0)
                {
                    Execute.OnUIThread(() =>
                    {
                        run_Time.Text = countTimes.ToString();
                    });
                }
                if (countTimes <= 0)
                {
                    // The field is read again here, so a timer already cleared by
                    // ModernWindow_Closed is not stopped a second time.
                    if (TimerProgress != null)
                    {
                        Execute.OnUIThread(() =>
                        {
                            tb_CodeLine.Visibility = Visibility.Visible;
                            tb_CodeLineTime.Visibility = Visibility.Hidden;
                            // CheckCodeFun shows sp_CheckCode when it submits a code, and the link
                            // stays disabled while that panel is visible.
                            if (sp_CheckCode.Visibility != Visibility.Visible)
                            {
                                hp_SendCode.IsEnabled = true;
                                hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 191, 120));
                            }
                        });
                        TimerProgress.Stop();
                        TimerProgress.Close();
                        TimerProgress = null;
                    }
                }
                countTimes -= 1;
            };
            TimerProgress.AutoReset = true;
            TimerProgress.Enabled = true;
            TimerProgress.Start();
        }

        private void Hp_GoogleHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product user-guide link tagged "HelpGoogle".
            ProductLinkUitls.Instance().JumpLink(ProductLinkType.PhoneRoomUserGuideLink, "HelpGoogle");
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var languageService = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            // Without a number, the tip is the "no_telPhone" string alone. Otherwise it is the
            // "message_code" string formatted with numberPhone, followed by the "enter_code"
            // string.
            string tipNum = "";
            if (string.IsNullOrEmpty(numberPhone))
            {
                tipNum = languageService.GetString("google_drive_message_code_no_telPhone", this);
            }
            else
            {
                var tip = string.Format(languageService.GetString("google_drive_message_code", this), numberPhone);
                tipNum = tip + languageService.GetString("google_drive_enter_code", this);
            }
            tb_TipNum.Text = tipNum;
            tb_Code1.Focus();
            sp_CheckCode.Visibility = Visibility.Collapsed;
            sp_CodeError.Visibility = Visibility.Collapsed;
            sp_MoreCountError.Visibility = Visibility.Collapsed;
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
            // Opening the window starts the countdown without a click on the send link.
            TimeCountDown();
        }

        /// <summary>
        /// Runs after every box edit. It first hides the code-error and attempt-limit panels. Only
        /// when all six boxes are non-empty does it join them in order (boxes 1 to 6 holding
        /// 1,2,3,4,5,6 give "123456"). It then shows sp_CheckCode, disables the send link, changes
        /// its foreground and passes the code to CheckCodeCommand.
        /// </summary>
        private void CheckCodeFun()
        {
            if (sp_CodeError.Visibility == Visibility.Visible)
            {
                sp_CodeError.Visibility = Visibility.Collapsed;
            }
            if (sp_MoreCountError.Visibility == Visibility.Visible)
            {
                sp_MoreCountError.Visibility = Visibility.Collapsed;
            }
            // A box emptied by backspace or by a rejected character keeps the code incomplete, so
            // nothing is submitted until every box holds text again.
            if (!string.IsNullOrEmpty(tb_Code1.Text) && !string.IsNullOrEmpty(tb_Code2.Text) && !string.IsNullOrEmpty(tb_Code3.Text)
                && !string.IsNullOrEmpty(tb_Code4.Text) && !string.IsNullOrEmpty(tb_Code5.Text) && !string.IsNullOrEmpty(tb_Code6.Text))
            {
                string code = tb_Code1.Text + tb_Code2.Text + tb_Code3.Text + tb_Code4.Text + tb_Code5.Text + tb_Code6.Text;
                sp_CheckCode.Visibility = Visibility.Visible;
                hp_SendCode.IsEnabled = false;
                hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 102, 102, 102));
                CheckCodeCommand?.Execute(code);
            }
        }

        /// <summary>
        /// The handlers for boxes 1 to 5 share one pattern. If text was added and the box text no
        /// longer parses, the added span is removed and the caret is put back at the change offset.
        /// Then, if this box holds text, focus moves to the next box, and finally CheckCodeFun
        /// runs.
        /// </summary>
        private void Tb_Code1_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            // Only the first TextChange of the event is inspected.
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                // The whole box text is parsed, not only the added characters. Typing 'a' into an
                // empty box makes TryParse("a") fail, so Remove(0, 1) leaves the box empty. Any
                // text that Double.TryParse accepts under the current culture passes.
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    // Assigning Text raises TextChanged again on this box; that nested call sees
                    // only a removal, so it skips the parse and just reruns the focus and
                    // CheckCodeFun steps.
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            // After a rejected character the box is empty again, so focus stays here for another
            // try.
            if (!(String.IsNullOrEmpty(tb_Code1.Text)))
            {
                tb_Code2.Focus();
            }
            CheckCodeFun();
        }

        /// <summary>
        /// Same pattern as Tb_Code1_TextChanged; a filled box moves focus to tb_Code3.
        /// </summary>
        private void Tb_Code2_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            if (!(String.IsNullOrEmpty(tb_Code2.Text)))
            {
                tb_Code3.Focus();
            }
            CheckCodeFun();
        }

        /// <summary>
        /// Same pattern; a filled box moves focus to tb_Code4.
        /// </summary>
        private void Tb_Code3_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            if (!(String.IsNullOrEmpty(tb_Code3.Text)))
            {
                tb_Code4.Focus();
            }
            CheckCodeFun();
        }

        /// <summary>
        /// Same pattern; a filled box moves focus to tb_Code5.
        /// </summary>
        private void Tb_Code4_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            if (!(String.IsNullOrEmpty(tb_Code4.Text)))
            {
                tb_Code5.Focus();
            }
            CheckCodeFun();
        }
        /// <summary>
        /// Same pattern; a filled box moves focus to tb_Code6.
        /// </summary>
        private void Tb_Code5_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            if (!(String.IsNullOrEmpty(tb_Code5.Text)))
            {
                tb_Code6.Focus();
            }
            CheckCodeFun();
        }
        /// <summary>
        /// Last box: the same number check, but there is no box to move focus to; CheckCodeFun
        /// submits once all six boxes are filled.
        /// </summary>
        private void Tb_Code6_TextChanged(object sender, TextChangedEventArgs e)
        {
            var myTextbox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            var offset = change[0].Offset;

            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断是否为将被添加的字符是数字
                if (!Double.TryParse(myTextbox.Text, out num))
                {
                    myTextbox.Text = myTextbox.Text.Remove(offset, change[0].AddedLength);
                    myTextbox.Select(offset, 0);
                }
            }
            CheckCodeFun();
        }

        /// <summary>
        /// Stops and drops the countdown timer so its ticks stop touching this window's controls.
        /// It then posts CloseWindowCommand through Execute.UIThreadBeginInvoke instead of calling
        /// it directly inside the Closed handler.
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


        #endregion

        #region Fun
        /// <summary>
        /// Shows sp_CheckCode, hides both error panels and disables every box, so the code cannot
        /// be edited in this state.
        /// </summary>
        private void SetStatusError()
        {
            sp_CheckCode.Visibility = Visibility.Visible;
            sp_CodeError.Visibility = Visibility.Collapsed;
            sp_MoreCountError.Visibility = Visibility.Collapsed;

            tb_Code1.IsEnabled = false;
            tb_Code2.IsEnabled = false;
            tb_Code3.IsEnabled = false;
            tb_Code4.IsEnabled = false;
            tb_Code5.IsEnabled = false;
            tb_Code6.IsEnabled = false;

            // sp_CheckCode was made visible above, so this branch never runs and the send link
            // keeps its current state.
            if (sp_CheckCode.Visibility != Visibility.Visible)
            {
                hp_SendCode.IsEnabled = true;
                hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 191, 120));
            }
        }

        /// <summary>
        /// Clears and re-enables the boxes, hides sp_CheckCode, shows sp_CodeError, re-enables the
        /// send link and focuses the first box for a new entry.
        /// </summary>
        private void SetStatusNormal()
        {
            tb_Code1.IsEnabled = true;
            tb_Code2.IsEnabled = true;
            tb_Code3.IsEnabled = true;
            tb_Code4.IsEnabled = true;
            tb_Code5.IsEnabled = true;
            tb_Code6.IsEnabled = true;
            // Clearing boxes that held text fires CheckCodeFun, which collapses sp_CodeError, so
            // the panel is made visible only after all six clears.
            tb_Code6.Text = "";
            tb_Code5.Text = "";
            tb_Code4.Text = "";
            tb_Code3.Text = "";
            tb_Code2.Text = "";
            tb_Code1.Text = "";
            sp_CheckCode.Visibility = Visibility.Collapsed;
            sp_CodeError.Visibility = Visibility.Visible;
            sp_MoreCountError.Visibility = Visibility.Collapsed;
            // This is always true after the collapse just above.
            if (sp_CheckCode.Visibility != Visibility.Visible)
            {
                hp_SendCode.IsEnabled = true;
                hp_SendCode.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 191, 120));
            }
            tb_Code1.Focus();
        }
        #endregion
    }
}
