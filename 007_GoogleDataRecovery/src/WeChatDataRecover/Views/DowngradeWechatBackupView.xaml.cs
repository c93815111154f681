namespace WeChatDataRecover.Views
{
    /// <summary>
    /// Downgrade backup page (DowngradeWechatBackupViewModel).
    /// </summary>
    public partial class DowngradeWechatBackupView : BaseView
    {
        public DowngradeWechatBackupView()
        {
            InitializeComponent();
        }
    }
}
