namespace WeChatDataRecover.Views
{
    /// <summary>
    /// Backup failed page (WeChatBackupFailedViewModel).
    /// </summary>
    public partial class WeChatBackupFailedView : BaseView
    {
        public WeChatBackupFailedView()
        {
            InitializeComponent();
        }
    }
}
