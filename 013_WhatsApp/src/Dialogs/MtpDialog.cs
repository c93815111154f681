/*
 * Shows the MTP guide dialog in the current language. Its closing handler is empty, so it never
 * triggers the base confirmation prompt.
 */
using System.Windows;
using System.Windows.Controls;
using WhatsApp.Helper;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// MtpDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MtpDialog : BaseDialogEx
    {
        public MtpDialog()
        {
            InitializeComponent();
            OnLanguageChanged(LanguageHelper.CurrentLanguageName);
        }
        
        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
