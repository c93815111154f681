/*
 * Dialog for a code error: its hyperlink asks the shared model to open the HelpGoogleBackup link
 * with the "RecoveryAccount" argument, and the OK button closes the window.
 */
using System.Windows;
using TS.UI.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// CodeErrorDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CodeErrorDialog : ModernWindow
    {
        public CodeErrorDialog()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            TSCommon.ShareModel.Instance().JumpLink(TSCommon.ProductLinkType.HelpGoogleBackup, "RecoveryAccount");
        }

        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
