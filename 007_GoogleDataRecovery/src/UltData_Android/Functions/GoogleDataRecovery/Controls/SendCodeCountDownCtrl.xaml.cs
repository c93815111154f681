/*
 * Pair of resend buttons for a verification code, one by SMS and one by voice call, each locked by
 * its own one-second countdown. Setting ResendCountdown restarts both countdowns from its Voice
 * and Sms seconds; ticks arrive on timer threads, so every change to the buttons and
 * remaining-time text goes through the Dispatcher. A click disables both buttons and runs
 * SendCommand with "sms" or "voice"; a button becomes enabled again when its countdown reaches
 * zero or when ResendCountdown is set to null.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GoogleDataRecovery.Helper;

namespace UltData_Android.Functions.GoogleDataRecovery.Controls
{
    public partial class SendCodeCountDownCtrl : UserControl, ISendCodeCountDown
    {
        /// <summary>
        /// Each timer is null while no countdown runs for that button; it is disposed when it
        /// finishes or when it is replaced.
        /// </summary>
        private Timer callRemainTimer = null;
        private Timer smsRemainTimer = null;
        private int callRemainTime = 0;
        private int smsRemainTime = 0;

        public SendCodeCountDownCtrl()
        {
            InitializeComponent();
        }
        #region 回调计时器处理

        /// <summary>
        /// Each tick takes off one second and shows what is left; the tick after reaching zero
        /// clears the text, enables the button and disposes the timer. Example: Voice 3 shows 2, 1
        /// and 0 over three ticks and enables the button on the fourth, about four seconds in.
        /// </summary>
        private void CallTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (callRemainTime > 0)
            {
                callRemainTime--;
                string time = TimeFormartHelper.TransIntTimeFormart(callRemainTime);
                Dispatcher.Invoke(new Action(() => 
                {
                    this.RemainCallTime.Text = "(" + time + ")";
                    btnSendVoice.IsEnabled = false;
                }));
            }
            else
            {
                Dispatcher.Invoke(new Action(() => 
                {
                    this.RemainCallTime.Text = "";
                    btnSendVoice.IsEnabled = true;
                }));
                KillCallOrSMSTimer(true);
            }
        }

        /// <summary>
        /// Same countdown for SMS; a start value of 0 enables the button on the first tick, one
        /// second after the countdown is set.
        /// </summary>
        private void SMSTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (smsRemainTime > 0)
            {
                smsRemainTime--;
                string time = TimeFormartHelper.TransIntTimeFormart(smsRemainTime);
                Dispatcher.InvokeAsync(new Action(() => 
                {
                    btnSendSms.IsEnabled = false;
                    this.RemainSMSTime.Text = "(" + time + ")";
                }));
            }
            else
            {
                Dispatcher.Invoke(new Action(() => 
                {
                    btnSendSms.IsEnabled = true;
                    this.RemainSMSTime.Text = "";
                }));
                KillCallOrSMSTimer();
            }
        }

        /// <summary>
        /// A null countdown enables both buttons at once and starts no timer.
        /// </summary>
        private void InitCallAndSMSTimer()
        {
            if(ResendCountdown==null)
            {
                btnSendSms.IsEnabled = true;
                btnSendVoice.IsEnabled = true;
                return;
            }
            callRemainTime = ResendCountdown.Voice;
            smsRemainTime = ResendCountdown.Sms;
            // The old timer is disposed before a new one is made, so only one timer ticks per
            // button.
            if (callRemainTimer != null)
            {
                callRemainTimer.Dispose();
                callRemainTimer = null;
            }
            // The interval is 1000 ms, and AutoReset keeps the timer firing every second until it
            // is disposed.
            callRemainTimer = new Timer(1000);
            callRemainTimer.Enabled = true;
            callRemainTimer.Elapsed += CallTimerElapsed;
            callRemainTimer.AutoReset = true;
            callRemainTimer.Start();

            if (smsRemainTimer != null)
            {
                smsRemainTimer.Dispose();
                smsRemainTimer = null;
            }
            smsRemainTimer = new Timer(1000);
            smsRemainTimer.Enabled = true;
            smsRemainTimer.Elapsed += SMSTimerElapsed;
            smsRemainTimer.AutoReset = true;
            smsRemainTimer.Start();
        }
        /// <summary>
        /// isCall true disposes the call timer; the default false disposes the SMS timer.
        /// </summary>
        private void KillCallOrSMSTimer(bool isCall=false)
        {
            if(isCall)
            {
                if (callRemainTimer != null)
                {
                    callRemainTimer.Dispose();
                    callRemainTimer = null;
                }
            }
            else
            {
                if (smsRemainTimer != null)
                {
                    smsRemainTimer.Dispose();
                    smsRemainTimer = null;
                }
            }

        }

        #endregion
        /// <summary>
        /// Registered under the name "ResendCountdown"; the default (0, 0) does not run the
        /// callback, so timers start only once a value is set.
        /// </summary>
        public static readonly DependencyProperty SmsCountdownProperty =
            DependencyProperty.Register("ResendCountdown", typeof(ResendCountdown), typeof(SendCodeCountDownCtrl),new PropertyMetadata(new ResendCountdown(0,0), PropertyChangedCallback));

        public ResendCountdown ResendCountdown
        {
            get => (ResendCountdown)GetValue(SmsCountdownProperty);
            set => SetValue(SmsCountdownProperty, value);
        }

        /// <summary>
        /// Restarts both countdowns on every change; setting the same instance again is not a
        /// change, because ResendCountdown keeps reference equality.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = d as SendCodeCountDownCtrl;
            win.InitCallAndSMSTimer();
        }

        public static readonly DependencyProperty SendCommandProperty =
            DependencyProperty.Register("SendCommand", typeof(ICommand), typeof(SendCodeCountDownCtrl), new PropertyMetadata(null));

        public ICommand SendCommand
        {
            get => (ICommand)GetValue(SendCommandProperty);
            set => SetValue(SendCommandProperty, value);
        }

        private void BtnSendSms_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons stay locked after the command runs until a countdown ends or
            // ResendCountdown changes.
            btnSendSms.IsEnabled = false;
            btnSendVoice.IsEnabled = false;
            SendCommand?.Execute("sms");
        }

        private void BtnSendVoice_Click(object sender, RoutedEventArgs e)
        {
            btnSendSms.IsEnabled = false;
            btnSendVoice.IsEnabled = false;
            SendCommand?.Execute("voice");
        }
    }
    /// <summary>
    /// 重发倒计时
    /// </summary>
    public class ResendCountdown
    {
        /// <param name="voice">语音重发倒计时</param>
        /// <param name="sms">短信重发倒计时</param>
        public ResendCountdown(int voice=0, int sms=0)
        {
            Voice = voice;
            Sms = sms;
        }

        /// <summary>
        /// The values are seconds, since each 1000 ms tick takes one off.
        /// </summary>
        public int Voice { get; private set; }
        public int Sms { get; private set; }
    }
}
