/*
 * Dialog that offers an online-support link and a confirm button. The confirm button closes it
 * with DialogResult true, so a ShowDialog caller can tell a confirm apart from other ways of
 * closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeChatDataRecover.Dialogs
{
    /// <summary>
    /// ReInstallOriginalWeChatDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ReInstallOriginalWeChatDialog : WhatsApp.Dialogs.BaseDialogEx
    {
        public ReInstallOriginalWeChatDialog()
        {
            InitializeComponent();
            // Applies the current language right after the XAML is loaded, so the text is
            // localized from the first display.
            this.OnLanguageChanged(WhatsApp.Helper.LanguageHelper.CurrentLanguageName);
        }

        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
        //在线客服
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var app = System.Windows.Application.Current as AppService.ITSApplication;
            var serv = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            // The jump happens only when the application implements the service interface, the
            // language service resolves and it has current info; otherwise the click does nothing.
            if (app != null && serv != null && serv.CurrentInfo != null)
            {
                TSCommon.Service.JumpLinkService.Instance().JumpLink(TSCommon.ProductLinkType.OnlineSupport, "WeChatRestore");
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
