/*
 * Dialog shown while the phone's USB debugging authorization is pending. The constructor builds an
 * AdbService for the device ConnectManager reports as current, if any. The "show again" button
 * asks ADB to show the authorization prompt again and restarts a 5-second countdown, during which
 * the button is disabled. The timer is created in Btn_Show_Again_Loaded, the format string is
 * loaded by Initialize on Loaded, and the timer is stopped and released on Closed.
 */
using AndroidProc;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using WhatsApp.Helper;


using System.Timers;
using WhatsApp.Manager;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// AuthorizeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeDialog : BaseDialogEx
    {
        /// <summary>
        /// Stays null when no device was current at construction; the click then only restarts the
        /// countdown.
        /// </summary>
        private AndroidProc.AdbService _adbService = null;
        private AndroidProc.DeviceBaseInfo deviceInfo = null;

        #region ShowAaginButton
        /// 备份中途的“显示该弹窗”操作：
        ///  点击显示备份弹窗;
        private Button _BtnShowAgain = null;
        private System.Windows.Threading.DispatcherTimer _ShowAgainTimer = null;
        private int _TimeElapse = 0;
        private string _ShowAgainTips = string.Empty;
        #endregion

        public AuthorizeDialog()
        {
            // The current device info is read once per call here, so the stored device is
            // whichever one is current at construction.
            if (ConnectManager.GetInstance().GetCurrentInfo() != null)
            {
                deviceInfo = ConnectManager.GetInstance().GetCurrentInfo();
                _adbService = new AdbService(deviceInfo);
            }
            InitializeComponent();
            OnLanguageChanged(Helper.LanguageHelper.CurrentLanguageName);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }

        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            this.ModernWindowClosing(sender, e);
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {
            if (null != _ShowAgainTimer)
            {
                _ShowAgainTimer.Stop();
                _ShowAgainTimer.IsEnabled = false;
                _ShowAgainTimer = null;
            }
        }

        private void Show_Again_Click(object sender, RoutedEventArgs e)
        {
            // The returned AdbSdkError does not affect what follows; the countdown restarts
            // whether or not the prompt was shown.
            if (_adbService != null)
            {
                AndroidProc.AdbSdkError adbError = _adbService.AdbAuthenticateShow();
            }
          

            // The timer exists only after the button's Loaded handler; a click then locks the
            // button for another 5 seconds.
            if (null != _ShowAgainTimer)
            {
                _TimeElapse = 5;

                _BtnShowAgain.IsEnabled = false;
                _BtnShowAgain.Content = string.Format(_ShowAgainTips, _TimeElapse);
                _ShowAgainTimer.Start();
            }
        }

        private void Btn_Show_Again_Loaded(object sender, RoutedEventArgs e)
        {
            #region ShowAagainButton
            // Each load starts the countdown again at 5.
            _TimeElapse = 5;

            _BtnShowAgain = sender as Button;
            string _btnTips = string.Empty;
            if (null != _BtnShowAgain)
            {
                _BtnShowAgain.IsEnabled = false;
                _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                _BtnShowAgain.Content = _btnTips;

                // Reusing the timer keeps a single Tick handler, so each tick subtracts exactly
                // one.
                if (null == _ShowAgainTimer)
                {
                    _ShowAgainTimer = new System.Windows.Threading.DispatcherTimer();
                    // 1000 * 10 * 1000 ticks of 100 ns equals 1 second.
                    _ShowAgainTimer.Interval = new TimeSpan(1000 * 10 * 1000);
                    _ShowAgainTimer.Tick += (a, b) =>
                    {
                        _TimeElapse--;

                        _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                        _BtnShowAgain.Content = _btnTips;

                        // At 0 the plain label replaces the countdown text, the button is enabled
                        // and the timer stops.
                        if (0 == _TimeElapse)
                        {
                            _BtnShowAgain.Content = GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_tip");
                            _BtnShowAgain.IsEnabled = true;

                            _ShowAgainTimer.Stop();
                        }
                    };
                }

                _ShowAgainTimer.Start();
            }
            #endregion
        }

        private void Initialize()
        {
            // Loads the countdown format; GetRDString returns the key when no translation exists.
            _ShowAgainTips = GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_elapse_tip");
        }
    }
}
