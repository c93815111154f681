using System.Windows;

namespace WeChatDataRecover.Dialogs
{
    /// <summary>
    /// Guide shown before the downgrade backup. Its button sets JudamentHelp._isClickCloseButt,
    /// which lets the start page go on to the downgrade backup; closing the window otherwise
    /// leaves the flag cleared.
    /// </summary>
    public partial class WechatManualBackupGuideDialog : TS.UI.Controls.ModernWindow
    {
        public WechatManualBackupGuideDialog()
        {
            Helper.JudamentHelp._isClickCloseButt = false;
            InitializeComponent();
        }

        private void Btn_start_Click(object sender, RoutedEventArgs e)
        {
            Helper.JudamentHelp._isClickCloseButt = true;
            Close();
        }
    }
}
