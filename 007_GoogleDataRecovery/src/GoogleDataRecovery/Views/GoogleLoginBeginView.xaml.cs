namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// Web sign-in page (GoogleLoginBeginViewModel).
    /// </summary>
    public partial class GoogleLoginBeginView
    {
        public GoogleLoginBeginView()
        {
            InitializeComponent();
        }
    }
}
