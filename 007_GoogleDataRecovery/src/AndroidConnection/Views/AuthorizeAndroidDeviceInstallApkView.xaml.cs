/*
 * Code-behind for the APK-install authorization user control; its constructor only loads the
 * layout defined in XAML.
 */
namespace AndroidConnection.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AuthorizeAndroidDeviceInstallApkView.xaml
    /// </summary>
    public partial class AuthorizeAndroidDeviceInstallApkView : UserControl
    {
        public AuthorizeAndroidDeviceInstallApkView()
        {
            this.InitializeComponent();
        }
    }
}
