namespace WhatsApp.Views
{
    public partial class BackupWhatsAppDataView : BaseView
    {
        public BackupWhatsAppDataView()
        {
            InitializeComponent();
        }
    }
}
