/*
 * Shows a dialog asking the user to authorize the current device, with a button that calls
 * AdbAuthenticateShow on an AdbService built for that device. The button starts disabled while a
 * one-second DispatcherTimer counts down from 5 on its label, using the format string that
 * Initialize loads when the window is loaded. At zero the button is enabled again and shows its
 * normal text. Clicking it restarts the countdown on the same timer, and closing the window stops
 * the timer and drops it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AndroidProc;
using WhatsApp.Helper;
using WhatsApp.Manager;


namespace WhatsApp.Dialogs
{
    /// <summary>
    /// AuthorizeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeDialog : BaseDialogEx
    {
        /// <summary>
        /// Stays null when ConnectManager has no current device at construction, so the click
        /// handler checks it before use.
        /// </summary>
        private AdbService _adbService;
        private DeviceBaseInfo deviceInfo;
        private Button _BtnShowAgain;
        private DispatcherTimer _ShowAgainTimer;
        private string _ShowAgainTips = string.Empty;
        /// <summary>
        /// Seconds left in the countdown. It is reset to 5 on load and on each click, and drops by
        /// one on each tick.
        /// </summary>
        private int _TimeElapse;
        public AuthorizeDialog()
        {
            if (ConnectManager.GetInstance().GetCurrentInfo() != null)
            {
                this.deviceInfo = ConnectManager.GetInstance().GetCurrentInfo();
                this._adbService = new AdbService (this.deviceInfo);
            }
            this.InitializeComponent();
            this.OnLanguageChanged(LanguageHelper.CurrentLanguageName);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Initialize();
        }
        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            this.ModernWindowClosing(sender, e);
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {
            if (this._ShowAgainTimer != null)
            {
                this._ShowAgainTimer.Stop();
                this._ShowAgainTimer.IsEnabled = false;
                this._ShowAgainTimer = null;
            }
        }

        private void Show_Again_Click(object sender, RoutedEventArgs e)
        {
            // The countdown restarts only if the Loaded handler has already created the timer.
            // After Closed sets the timer to null, a click only calls the service.
            if (this._adbService != null) this._adbService.AdbAuthenticateShow();
            if (this._ShowAgainTimer != null)
            {
                this._TimeElapse = 5;
                this._BtnShowAgain.IsEnabled = false;
                this._BtnShowAgain.Content = string.Format(_ShowAgainTips, _TimeElapse);
                this._ShowAgainTimer.Start();
            }
        }

        private void Btn_Show_Again_Loaded(object sender, RoutedEventArgs e)
        {
            this._TimeElapse = 5;
            this._BtnShowAgain = sender as Button;
            var _btnTips = string.Empty;
            if (_BtnShowAgain != null)
            {
                this._BtnShowAgain.IsEnabled = false;
                _btnTips = string.Format(_ShowAgainTips, this._TimeElapse);
                this._BtnShowAgain.Content = _btnTips;
                if (_ShowAgainTimer == null)
                {
                    // Created once per dialog and reused by later clicks, so the Tick handler is
                    // attached only once. Starting from 5, the label shows 4, 3, 2 and 1, then the
                    // normal text at 0.
                    _ShowAgainTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 1000) };
                    _ShowAgainTimer.Tick += (a, b) =>
                    {
                        this._TimeElapse--;
                        _btnTips = string.Format(_ShowAgainTips, this._TimeElapse);
                        this._BtnShowAgain.Content = _btnTips;
                        if (this._TimeElapse == 0)
                        {
                            this._BtnShowAgain.Content = this.GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_tip");
                            this._BtnShowAgain.IsEnabled = true;
                            _ShowAgainTimer.Stop();
                        }
                    };
                }
                _ShowAgainTimer.Start();
            }
        }
        void Initialize()
        {
            // Fills in the countdown format string. Until this runs, string.Format on the empty
            // tips gives an empty label.
            this._ShowAgainTips = this.GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_elapse_tip");
        }
    }
}
