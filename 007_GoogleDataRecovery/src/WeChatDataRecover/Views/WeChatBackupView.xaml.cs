namespace WeChatDataRecover.Views
{
    /// <summary>
    /// Vendor backup page (WeChatBackupViewModel): the maker's backup app runs on the phone.
    /// </summary>
    public partial class WeChatBackupView : BaseView
    {
        public WeChatBackupView()
        {
            InitializeComponent();
        }
    }
}
