/*
 * Shows a guide asking the user to back up manually and reports the user's choice through an
 * IGAManager taken from IoC. On load, a one-second timer counts the elapsed seconds. Clicking
 * Backup reports "Continue" and the count, stops the timer and closes the dialog. If the window
 * closes without that click, the Closed handler reports "Cancel".
 */
using AppService.Component;
using AppService.Core;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// ManualBackupGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ManualBackupGuideDialog : BaseDialogEx
    {
        private IGAManager _gAManager = null;
        /// <summary>
        /// Set by the backup button so the Closed handler can tell a Continue close apart from any
        /// other close.
        /// </summary>
        private bool isClick = false;
        private Timer TimerProgress;
        /// <summary>
        /// Seconds since load, incremented by the timer; for example, a click after about 12
        /// seconds reports "12".
        /// </summary>
        private int timeClick = 0;

        public ManualBackupGuideDialog()
        {
            InitializeComponent();
            _gAManager = IoC.Get<IGAManager>();
        }

        private void ManualBackup_Clicked(object sender, RoutedEventArgs e)
        {
            this.isClick = true;
            _gAManager.AsynSendGAReport("WhatsAppRecover", "CautionBackup", "Continue");
            // The count is reported only while the timer exists, and the timer is disposed and
            // cleared so it stops counting.
            if (this.TimerProgress != null)
            {
                _gAManager.AsynSendGAReport("WhatsAppRecover", "UserBackupTime", timeClick.ToString());
                // 停止计时
                this.TimerProgress.Stop();
                this.TimerProgress.Close();
                this.TimerProgress = null;
            }
            this.Close();
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.timeClick = 0;
            // 开始计时
            this.TimerProgress = new Timer(1000);
            // 绑定Elapsed事件
            this.TimerProgress.Elapsed += new ElapsedEventHandler((x, y) =>
            {
                timeClick++;
            });
            // 自动重复
            this.TimerProgress.AutoReset = true;
            // 允许计时
            this.TimerProgress.Enabled = true;
            // 启动
            this.TimerProgress.Start();
        }
        
        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This handler never calls ModernWindowClosing, so no confirmation prompt is shown,
            // and the result is set to true.
            DialogResult = true;
        }

        /// <summary>
        /// 当对话框关闭后，如果用户未点击Backup按钮则发送GA事件“点击引导对话框中的Cancel”
        /// </summary>
        private void BaseDialogEx_Closed(object sender, EventArgs e)
        {
            if (isClick == false)
            {
                _gAManager.AsynSendGAReport("WhatsAppRecover", "CautionBackup", "Cancel");
            }
        }
    }
}
