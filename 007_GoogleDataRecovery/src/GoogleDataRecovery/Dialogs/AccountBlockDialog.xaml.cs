/*
 * Modal prompt, owned by the main window, that reports whether the user confirmed. Each button
 * records its choice in IsOk and closes the window, while the hyperlink opens a help page through
 * ProductLinkConfig and leaves the dialog open.
 */
using System.Windows;
using System.Windows.Controls;
using TSCommon;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// AccountBlockDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AccountBlockDialog : TS.UI.Controls.ModernWindow
    {
        public AccountBlockDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts false, so closing by any route other than the OK button reports false.
        /// </summary>
        public bool IsOk { get; private set; }

        public static bool ShowAccountBlockDialog()
        {
            AccountBlockDialog dialog = new AccountBlockDialog
            {
                Owner = Application.Current.MainWindow
            };

            
            AppService.Component.WindowManager.ShowDialog(dialog);

            // Read after WindowManager.ShowDialog returns, so it reflects which button closed the
            // dialog.
            return dialog.IsOk;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            ProductLinkConfig.Instance().JumpLink(ProductLinkType.MyAccountHelp,"WhatsAppBlocked");
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            IsOk = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsOk = false;
            this.Close();
        }
    }
}
