namespace WhatsApp.Views
{
    /// <summary>
    /// Downgrade backup page (BackupWhatsAppDataViewModel).
    /// </summary>
    public partial class BackupWhatsAppDataView : BaseView
    {
        public BackupWhatsAppDataView()
        {
            InitializeComponent();
        }
    }
}
