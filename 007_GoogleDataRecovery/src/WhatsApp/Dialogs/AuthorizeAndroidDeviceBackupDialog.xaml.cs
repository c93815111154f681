/*
 * Dialog that wraps either a WhatsApp or a WeChat backup-and-restore instance, chosen by the
 * constructor and recorded in isWechat. Its "show again" button asks that instance to redisplay
 * its backup prompt, then locks itself for a 5-second countdown driven by a DispatcherTimer.
 * Btn_Show_Again_Loaded creates the timer and starts the first countdown. Initialize, run on
 * Loaded, loads the countdown format string. Closed stops the timer and drops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using AppService.Component;
using AppService.Core;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// AuthorizeAndroidDeviceBackupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeAndroidDeviceBackupDialog : BaseDialogEx
    {
        /// <summary>
        /// Set only by the WhatsApp constructor; otherwise it stays null.
        /// </summary>
        private NSAndroidWhatsAppBackupAndRestore.AndroidWhatsAppBackupAndRestore _AndroidWhatsAppBackupInstance = null;

        /// <summary>
        /// Set only by the WeChat constructor; otherwise it stays null.
        /// </summary>
        private NSAndroidWhatsAppBackupAndRestore.AndroidWechatAppBackupAndRestore _AndroidWechatAppBackupInstance = null;

        /// <summary>
        /// Taken from IoC in both constructors and used to report the show-again click.
        /// </summary>
        private IGAManager _gAManager;
        #region ShowAaginButton
       
        /// 备份中途的“显示该弹窗”操作：
        ///  点击显示备份弹窗;
        private Button _BtnShowAgain = null;
        /// <summary>
        /// Created lazily in Btn_Show_Again_Loaded and set back to null in ModernWindow_Closed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _ShowAgainTimer = null;
        /// <summary>
        /// Seconds left before the button is re-enabled: 5 at each start, minus one per tick.
        /// </summary>
        private int _TimeElapse = 0;
        /// <summary>
        /// Composite format whose {0} receives _TimeElapse. It stays empty until Initialize runs,
        /// and an empty format yields empty button text.
        /// </summary>
        private string _ShowAgainTips = string.Empty;
        #endregion
        /// <summary>
        /// WhatsApp variant: ShowAgain_Click will call RedisplayBackup on this instance.
        /// </summary>
        public AuthorizeAndroidDeviceBackupDialog(NSAndroidWhatsAppBackupAndRestore.AndroidWhatsAppBackupAndRestore AndroidWhatsAppBackupInstance)
        {
            InitializeComponent();

            OnLanguageChanged(Helper.LanguageHelper.CurrentLanguageName);
            _AndroidWhatsAppBackupInstance = AndroidWhatsAppBackupInstance;
            isWechat = false;

            _gAManager = IoC.Get<IGAManager>();
        }

        /// <summary>
        /// WeChat variant: ShowAgain_Click will call RedisplayBackup on this instance.
        /// </summary>
        public AuthorizeAndroidDeviceBackupDialog(NSAndroidWhatsAppBackupAndRestore.AndroidWechatAppBackupAndRestore AndroidWechatAppBackupInstance)
        {
            InitializeComponent();

            OnLanguageChanged(Helper.LanguageHelper.CurrentLanguageName);

            _AndroidWechatAppBackupInstance = AndroidWechatAppBackupInstance;
            isWechat = true;

            _gAManager = IoC.Get<IGAManager>();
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
            // Stopping and releasing the timer keeps Tick from writing to the button of a closed
            // window.
            if (null != _ShowAgainTimer)
            {
                _ShowAgainTimer.Stop();
                _ShowAgainTimer.IsEnabled = false;
                _ShowAgainTimer = null;
            }
        }

        /// <summary>
        /// Chosen by the constructor; selects which backup instance ShowAgain_Click uses.
        /// </summary>
        private bool isWechat = false;

        /// <summary>
        /// The GA report is sent before any check, so it is counted even when no instance is set.
        /// </summary>
        private void ShowAgain_Click(object sender, RoutedEventArgs e)
        {
            _gAManager.AsynSendGAReport("WhatsAppRecover", "DeviceBackup2", "Click");
            #region ShowAagainButton
            if (isWechat)
            {
                // When the instance is missing, the method logs and returns before the countdown
                // restarts, so the button stays enabled.
                if (null == _AndroidWechatAppBackupInstance)
                {
                    string tips = string.Format("AuthorizeAndroidDeviceBackupDialog.ShowAgain_Click===>this.AuthorizeAndroidDeviceBackupDialog is null.");
                    Helper.LogHelper.WriteLog("", tips);
                    return;
                }

                _AndroidWechatAppBackupInstance.RedisplayBackup();
            }
            else
            {
                if (null == _AndroidWhatsAppBackupInstance)
                {
                    string tips = string.Format("AuthorizeAndroidDeviceBackupDialog.ShowAgain_Click===>this.AuthorizeAndroidDeviceBackupDialog is null.");
                    Helper.LogHelper.WriteLog("", tips);
                    return;
                }

                _AndroidWhatsAppBackupInstance.RedisplayBackup();
            }
            

            // The timer exists only after the button's Loaded handler ran. The countdown restarts
            // at 5 and the button is disabled until the timer brings it back to 0.
            if (null != _ShowAgainTimer)
            {
                _TimeElapse = 5;

                _BtnShowAgain.IsEnabled = false;
                _BtnShowAgain.Content = string.Format(_ShowAgainTips, _TimeElapse);
                _ShowAgainTimer.Start();
            }
            #endregion
        }

        private void Btn_Show_Again_Loaded(object sender, RoutedEventArgs e)
        {
            #region ShowAagainButton
            // Every load starts the countdown again at 5 seconds.
            _TimeElapse = 5;

            _BtnShowAgain = sender as Button;
            string _btnTips = string.Empty;
            // If sender is not a Button, no text is set and no timer is created.
            if (null != _BtnShowAgain)
            {
                _BtnShowAgain.IsEnabled = false;
                _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                _BtnShowAgain.Content = _btnTips;

                // The existing timer is reused on a later load, so no second Tick handler is
                // attached; a second handler would count down two steps per second.
                if (null == _ShowAgainTimer)
                {
                    _ShowAgainTimer = new System.Windows.Threading.DispatcherTimer();
                    // TimeSpan(long) counts 100 ns ticks: 1000 * 10 * 1000 = 10,000,000 ticks,
                    // which is 1 second.
                    _ShowAgainTimer.Interval = new TimeSpan(1000 * 10 * 1000);
                    _ShowAgainTimer.Tick += (a, b) =>
                    {
                        // Example: 5 gives "{0}"=4 text after the first second, and so on down to
                        // 0 after five ticks.
                        _TimeElapse--;

                        _btnTips = string.Format(_ShowAgainTips, _TimeElapse);
                        _BtnShowAgain.Content = _btnTips;

                        // At 0 the countdown text is replaced by the plain label and the button is
                        // enabled. The timer stops so _TimeElapse never goes negative.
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
            // Loads the localized countdown format; GetRDString returns the key itself when no
            // translation exists.
            _ShowAgainTips = GetRDString("Authorize_AndroidDevice_InstallApp_view_show_again_elapse_tip");
        }
    }
}
