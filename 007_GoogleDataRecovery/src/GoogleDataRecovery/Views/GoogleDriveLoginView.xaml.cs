namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// Password sign-in page; GoogleDriveLoginViewModel reads its boxes.
    /// </summary>
    public partial class GoogleDriveLoginView
    {
        public GoogleDriveLoginView()
        {
            InitializeComponent();
        }
    }
}
