namespace WhatsApp.Views
{
    public partial class NewBackupWhatsAppGuideView : BaseView
    {
        public NewBackupWhatsAppGuideView()
        {
            // Loads the page's XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
