/*
 * Shows an informational dialog for one account. On load, the title is formatted with the account
 * name. The hyperlink opens a page through the shared account service with the CloseTwo flag, and
 * OK closes the window.
 */
using AppService.Component;
using AppService.Core;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using TS.UI.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// TwoStepsGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TwoStepsGuideDialog : TS.UI.Controls.ModernWindow
    {
        string AccountName = string.Empty;
        public TwoStepsGuideDialog(string account)
        {
            AccountName = account;
            InitializeComponent();
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            TSCommon.Account.Instance().JumpLink(TSCommon.ProductLinkType.TobePay, VersionFlag.CloseTwo);
        }

        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var service = IoC.Get<ILanguageService>();
            // The localized google_drive_your_account_num text is a format string whose
            // placeholder receives the account name passed to the constructor.
            this.txt_Title.Text = string.Format(service.GetString("google_drive_your_account_num", this), AccountName);
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {
        }
    }
}
