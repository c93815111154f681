namespace AndroidConnection.Views
{
    /// <summary>
    /// Interaction logic for AuthorizeView.xaml
    /// </summary>
    public partial class AuthorizeView : BaseView
    {
        /// <summary>
        /// Authorize step view; its logic lives in AuthorizeViewModel.
        /// </summary>
        public AuthorizeView()
        {
            this.InitializeComponent();
        }
    }
}
