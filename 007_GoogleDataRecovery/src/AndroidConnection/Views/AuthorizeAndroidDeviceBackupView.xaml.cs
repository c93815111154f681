/*
 * Code-behind for the backup authorization user control; its constructor only loads the layout
 * defined in XAML.
 */
namespace AndroidConnection.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AuthorizeAndroidDeviceBackupView.xaml
    /// </summary>
    public partial class AuthorizeAndroidDeviceBackupView : UserControl
    {
        public AuthorizeAndroidDeviceBackupView()
        {
            this.InitializeComponent();
        }
    }
}
