namespace WhatsApp.Views
{
    public partial class InstallViaView : BaseView
    {
        public InstallViaView()
        {
            // Loads the page's XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
