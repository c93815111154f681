namespace WhatsApp.Views
{
    public partial class NewBackupWhatsAppDataView : BaseView
    {
        public NewBackupWhatsAppDataView()
        {
            // Loads the page's XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
