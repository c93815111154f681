/*
 * Shows a guide dialog for one account. The constructor stores the account name, and on load that
 * name is formatted into the localized "google_drive_your_account_num" title. The hyperlink opens
 * the product user-guide link tagged "CloseTwo", the OK button closes the window, and the Closed
 * handler does nothing.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TwoStepsGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TwoStepsGuideDialog
    {
        private string AccountName = string.Empty;
        public TwoStepsGuideDialog(string account)
        {
            AccountName = account;
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            TSCommon.ProductLinkUitls.Instance().JumpLink(TSCommon.ProductLinkType.PhoneRoomUserGuideLink, "CloseTwo");
        }

        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var languageService = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            txt_Title.Text = string.Format(languageService.GetString("google_drive_your_account_num", this),AccountName);
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {

        }
    }
}
