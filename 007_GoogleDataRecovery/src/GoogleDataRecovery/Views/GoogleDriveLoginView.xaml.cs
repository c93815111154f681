using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// Password sign-in page; GoogleDriveLoginViewModel reads its boxes.
    /// </summary>
    public partial class GoogleDriveLoginView
    {
        public GoogleDriveLoginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The password box and the clear-text box carry the same text, so the one that the
        /// "show password" box leaves visible holds what was typed in either.
        /// </summary>
        private void tb_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (tb_ClearText.Text != tb_password.Password)
            {
                tb_ClearText.Text = tb_password.Password;
                tb_ClearText.CaretIndex = tb_ClearText.Text.Length;
            }
        }

        private void tb_ClearText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tb_password.Password != tb_ClearText.Text)
            {
                tb_password.Password = tb_ClearText.Text;
            }
        }
    }
}
