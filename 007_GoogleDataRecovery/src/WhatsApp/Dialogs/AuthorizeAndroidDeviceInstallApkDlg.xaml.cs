/*
 * Authorization dialog asking the user to install an APK on the phone for a WhatsApp or a WeChat
 * backup, depending on which constructor ran. On load it shows a manufacturer-specific
 * DataTemplate in AndroidDeviceManu. Its "show again" button calls RetryAfterFailed on whichever
 * backup instance is set and logs the result. The button starts disabled behind a 5-second
 * DispatcherTimer countdown that begins in Btn_Show_Again_Loaded. Unlike the countdown in the
 * other dialogs, the click handler here does not restart it. The timer is stopped and dropped when
 * the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using AndroidProc;
using WhatsApp.Manager;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// AuthorizeAndroidDeviceInstallApkDlg.xaml 的交互逻辑
    /// 授权界面(弹出需要手机安装APK的界面)
    /// </summary>
    public partial class AuthorizeAndroidDeviceInstallApkDlg : BaseDialogEx
    {
        /// <summary>
        /// Its Manufacture value selects the template shown in ModernWindow_Loaded.
        /// </summary>
        private DeviceBaseInfo _deviceBaseInfo = null;
        /// <summary>
        /// Set only by the WhatsApp constructor.
        /// </summary>
        private NSAndroidWhatsAppBackupAndRestore.AndroidWhatsAppBackupAndRestore _AndroidWhatsAppBackupInstance = null;

        /// <summary>
        /// Set only by the WeChat constructor.
        /// </summary>
        private NSAndroidWhatsAppBackupAndRestore.AndroidWechatAppBackupAndRestore _AndroidWechatAppBackupInstance = null;

        #region ShowAaginButton
        private Button _BtnShowAgain = null;
        /// <summary>
        /// Created lazily on the button's first load and set to null in ModernWindow_Closed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _ShowAgainTimer = null;
        /// <summary>
        /// Seconds left in the countdown: 5 at start, minus one per tick.
        /// </summary>
        private int _TimeElapse = 0;
        /// <summary>
        /// Countdown format with {0} for the seconds; it stays empty until Initialize runs.
        /// </summary>
        private string _ShowAgainTips = string.Empty;
        #endregion

        /// <summary>
        /// WhatsApp variant; ShowAgain_Click retries on this instance.
        /// </summary>
        public AuthorizeAndroidDeviceInstallApkDlg(DeviceBaseInfo deviceBaseInfo, NSAndroidWhatsAppBackupAndRestore.AndroidWhatsAppBackupAndRestore AndroidWhatsAppBackupInstance)
        {
            InitializeComponent();

            OnLanguageChanged(Helper.LanguageHelper.CurrentLanguageName);
            _deviceBaseInfo = deviceBaseInfo;

            _AndroidWhatsAppBackupInstance = AndroidWhatsAppBackupInstance;
        }

        /// <summary>
        /// WeChat variant; ShowAgain_Click retries on this instance.
        /// </summary>
        public AuthorizeAndroidDeviceInstallApkDlg(DeviceBaseInfo deviceBaseInfo, NSAndroidWhatsAppBackupAndRestore.AndroidWechatAppBackupAndRestore AndroidWechatBackupInstance)
        {
            InitializeComponent();

            OnLanguageChanged(Helper.LanguageHelper.CurrentLanguageName);
            _deviceBaseInfo = deviceBaseInfo;

            _AndroidWechatAppBackupInstance = AndroidWechatBackupInstance;
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialize runs before the early return below, so the countdown format is loaded
            // even when device info is missing.
            Initialize();

            string deviceManufacture = string.Empty;

            // With no device info or an empty manufacturer, the XAML's default template is left in
            // place.
            if (_deviceBaseInfo == null || string.IsNullOrEmpty(_deviceBaseInfo.Manufacture))
                return;

            deviceManufacture = _deviceBaseInfo.Manufacture;

            // The comparison is on the lowercased name, so "Xiaomi" gives Template_Mi and "OPPO"
            // gives Template_OPPO. "vivo" and every other manufacturer get Template_More. If
            // TryFindResource finds nothing, the as-cast yields a null template.
            if (deviceManufacture.ToLower().Equals("xiaomi"))
                AndroidDeviceManu.ContentTemplate = AndroidDeviceManu.TryFindResource("Template_Mi") as DataTemplate;
            else if (deviceManufacture.ToLower().Equals("oppo"))
                AndroidDeviceManu.ContentTemplate = AndroidDeviceManu.TryFindResource("Template_OPPO") as DataTemplate;
            else if (deviceManufacture.ToLower().Equals("vivo"))
                AndroidDeviceManu.ContentTemplate = AndroidDeviceManu.TryFindResource("Template_More") as DataTemplate;
            else
                AndroidDeviceManu.ContentTemplate = AndroidDeviceManu.TryFindResource("Template_More") as DataTemplate;
        }

        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            // Shared closing logic from the base window runs first.
            this.ModernWindowClosing(sender, e);

            if (DialogResult == true)
            {
                string deviceManufacture = string.Empty;
                deviceManufacture = _deviceBaseInfo.Manufacture;
            }
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {
            // Stops the countdown so Tick no longer updates the button after the window is gone.
            if (null != _ShowAgainTimer)
            {
                _ShowAgainTimer.Stop();
                _ShowAgainTimer.IsEnabled = false;
                _ShowAgainTimer = null;
            }
        }

        private void ShowAgain_Click(object sender, RoutedEventArgs e)
        {
            // Both instances are null only if a constructor was passed null; the click is then
            // logged and ignored.
            if (null == _AndroidWhatsAppBackupInstance && null == _AndroidWechatAppBackupInstance)
            {
                string tips = string.Format("AuthorizeAndroidDeviceInstallApkDlg.ShowAgain_Click====>this._AndroidWhatsAppBackupInstance is null.");
                Helper.LogHelper.WriteLog("", tips);
                return;
            }
            // The current connection's serial, status and manufacturer are logged to go with the
            // retry result.
            var dev = ConnectManager.GetInstance().GetCurrentInfo();
            if (dev != null)
            {
                Helper.LogHelper.WriteLog(
                    "",
                    "AuthorizeAndroidDeviceInstallApkDlg GetCurrentInfo()===>" + dev.Serial + ";" + dev.Status + ";" + dev.Manufacture
                );
            }
            // Each constructor sets one instance, so the WeChat one is used when present and the
            // WhatsApp one otherwise.
            var Result = null != _AndroidWechatAppBackupInstance ? _AndroidWechatAppBackupInstance.RetryAfterFailed() : _AndroidWhatsAppBackupInstance.RetryAfterFailed();

            // The retry result is only logged; the dialog stays open and the button state does not
            // change.
            Helper.LogHelper.WriteLog("", "AuthorizeAndroidDeviceInstallApkDlg.ShowAgain_Click===="+ "Error:" + Result.ToString());
        }

        private void Btn_Show_Again_Loaded(object sender, RoutedEventArgs e)
        {
            #region ShowAagainButton
            // Each load restarts the countdown at 5 seconds.
            _TimeElapse = 5;

            _BtnShowAgain = sender as Button;
            string _btnTips = string.Empty;
            if (null != _BtnShowAgain)
            {
                _BtnShowAgain.IsEnabled = false;
                _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                _BtnShowAgain.Content = _btnTips;

                // The timer is reused on a later load, so Tick is attached only once.
                if (null == _ShowAgainTimer)
                {
                    _ShowAgainTimer = new System.Windows.Threading.DispatcherTimer();
                    // 10,000,000 ticks of 100 ns each is a 1-second interval.
                    _ShowAgainTimer.Interval = new TimeSpan(1000 * 10 * 1000);
                    _ShowAgainTimer.Tick += (a, b) =>
                    {
                        _TimeElapse--;

                        _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                        _BtnShowAgain.Content = _btnTips;

                        // After five ticks the countdown text becomes the plain label, the button
                        // is enabled and the timer stops.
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
            // Loads the countdown format; GetRDString returns the key itself when no translation
            // exists.
            _ShowAgainTips = GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_elapse_tip");
        }
    }
}
