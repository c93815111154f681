/*
 * Shows a dialog with a confirm button and a privacy-policy hyperlink. Confirming sets
 * DialogResult to true and closes the dialog. The hyperlink asks GoogleAnalyticsHelper to jump to
 * the privacy-policy link tagged "WhatsAppRestore", but only when the current application is an
 * ITSApplication and a language service with current info is available. The closing and loaded
 * handlers do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using AppService;
using TSCommon;
using GoogleDataRecovery;
using AppService.Component;
using System.ComponentModel;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// ReinstallOriginalWhatsAppDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ReInstallOriginalWhatsAppDialog : BaseDialogEx
    {
        public ReInstallOriginalWhatsAppDialog()
        {
            InitializeComponent();
            this.OnLanguageChanged(WhatsApp.Helper.LanguageHelper.CurrentLanguageName);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            AppService.ITSApplication tsApp = System.Windows.Application.Current as ITSApplication;
            AppService.Component.ILanguageService languageService = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();

            // When any of these checks fails, the click does nothing.
            if (tsApp != null && languageService != null && languageService.CurrentInfo != null)
            {
                TSCommon.GoogleAnalyticsHelper.Instance().JumpLink(ProductLinkType.PrivacyPolicy, "WhatsAppRestore");
            }
        }

        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
