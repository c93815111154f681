/*
 * Guide window whose content template is chosen from a device name given at construction, with a
 * backup button and a BackupFinish flag that hides or shows the backup text. The window does no
 * work itself. The backup click runs BackupThenCommand and closing the window by any route runs
 * CloseWindowCommand, so the owner binds both commands to drive the backup and clean up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WeChatDataRecover.Dialogs
{
    /// <summary>
    /// WeChatGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WeChatGuideDialog : TS.UI.Controls.ModernWindow
    {
        public ICommand BackupThenCommand
        {
            get { return (ICommand)GetValue(BackupThenCommandProperty); }
            set { SetValue(BackupThenCommandProperty, value); }
        }
        public ICommand CloseWindowCommand
        {
            get { return (ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }

        public static readonly DependencyProperty BackupThenCommandProperty = DependencyProperty.Register("BackupThenCommand",
           typeof(ICommand), typeof(WeChatGuideDialog),
           new PropertyMetadata(null));

        public static readonly DependencyProperty CloseWindowCommandProperty = DependencyProperty.Register("CloseWindowCommand",
            typeof(ICommand), typeof(WeChatGuideDialog),
            new PropertyMetadata(null));

        /// <summary>
        /// Set by the constructor before InitializeComponent and read only in the Loaded handler.
        /// </summary>
        private string DeviceNameStr = string.Empty;

        /// <summary>
        /// 自动备份成功
        /// </summary>
        public bool ? BackupFinish
        {
            get { return (bool?)GetValue(BackupFinishProperty); }
            set { SetValue(BackupFinishProperty, value); }
        }

        public static readonly DependencyProperty BackupFinishProperty = DependencyProperty.Register("BackupFinish",
            typeof(bool?), typeof(WeChatGuideDialog),
            new PropertyMetadata(null, IsBackupFinishProperty));

        private static void IsBackupFinishProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = d as WeChatGuideDialog;
            if (t != null)
            {
                var v = (bool)e.NewValue;
                // true collapses tb_Backup so it takes no layout space; false makes it visible
                // again.
                if (v)
                {
                    t.tb_Backup.Visibility = Visibility.Collapsed;
                }
                else
                {
                    t.tb_Backup.Visibility = Visibility.Visible;
                }
            }
        }

        public WeChatGuideDialog(string Name)
        {
            DeviceNameStr = Name;
            InitializeComponent();
        }
        private void Btn_Backup_Click(object sender, RoutedEventArgs e)
        {
            BackupThenCommand?.Execute(null);
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            CloseWindowCommand?.Execute(null);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The comparison is on the lowered name, so any casing of the one matching name
            // selects the first template, and every other name, including empty, gets the second.
            // TryFindResource searches upward from ctc_Template and yields null when the key is
            // missing, which leaves no template set.
            if (DeviceNameStr.ToLower() == "huawei")
            {
                this.ctc_Template.ContentTemplate = (DataTemplate)this.ctc_Template.TryFindResource("Template_Hua");
            }
            else
            {
                this.ctc_Template.ContentTemplate = (DataTemplate)this.ctc_Template.TryFindResource("Template_Mi");
            }
        }
    }
}
