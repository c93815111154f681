/*
 * Error dialog whose OK button only closes it, while its hyperlink opens a help page through
 * ProductLinkConfig and leaves the dialog open.
 */
using System.Windows;
using System.Windows.Controls;
using TSCommon;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// CodeErrorDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CodeErrorDialog : TS.UI.Controls.ModernWindow
    {
        public CodeErrorDialog()
        {
            InitializeComponent();
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            ProductLinkConfig.Instance().JumpLink(ProductLinkType.MyAccountHelp,"RecoveryAccount");
        }

        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
