/*
 * Shows the offline dialog about backup file correctness in the current language. Closing goes
 * through the base confirmation unless the Cancel button closes the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using WhatsApp.Helper;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// OfflineDialog.xaml 的交互逻辑
    /// </summary>
    /// <summary>
    /// 离线对话框（提示离线备份文件正确性）
    /// </summary>
    public partial class OfflineDialog : BaseDialogEx
    {
        #region "构造函数"
        /// <summary>
        /// 构造函数
        /// </summary>
        public OfflineDialog()
        {
            InitializeComponent();
            LogHelper.WriteLog("OfflineDialog", "OfflineDialog===>CurrentLanguageName:" + LanguageHelper.CurrentLanguageName);
            OnLanguageChanged(LanguageHelper.CurrentLanguageName);
        }
        #endregion

        #region "事件"
        /// <summary>
        /// Cancel按钮点击
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // CanClose is set first, so ModernWindowClosing returns at once and the window closes
            // without the yes/no prompt; other close attempts still ask.
            CanClose = true;
            this.Close();
        }

        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The shared confirmation decides whether this close goes ahead, cancelling it unless
            // the user answers Yes.
            ModernWindowClosing(sender, e);
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
