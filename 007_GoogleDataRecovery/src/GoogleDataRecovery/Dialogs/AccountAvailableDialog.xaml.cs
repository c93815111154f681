using System.Windows;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// Asks before downloading the WhatsApp backup of a phone number.
    /// </summary>
    public partial class AccountAvailableDialog : TS.UI.Controls.ModernWindow
    {
        public AccountAvailableDialog(string tel)
        {
            InitializeComponent();
            runTel.Text = tel;
        }

        public bool IsOk { get; private set; }

        /// <summary>
        /// Blocks until closed; true only when Continue was pressed.
        /// </summary>
        public static bool ShowAccountAvailableDialog(string tel)
        {
            AccountAvailableDialog dialog = new AccountAvailableDialog(tel)
            {
                Owner = Application.Current.MainWindow
            };
            AppService.Component.WindowManager.ShowDialog(dialog);
            return dialog.IsOk;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            IsOk = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
