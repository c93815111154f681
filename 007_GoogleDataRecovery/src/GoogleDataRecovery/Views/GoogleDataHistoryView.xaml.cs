namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// Earlier downloads of the account (GoogleDataHistoryViewModel).
    /// </summary>
    public partial class GoogleDataHistoryView
    {
        public GoogleDataHistoryView()
        {
            InitializeComponent();
        }
    }
}
