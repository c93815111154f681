/*
 * Code-behind for the install-via view, a module BaseView whose constructor only loads its XAML.
 */
namespace AndroidConnection.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InstallViaView.xaml
    /// </summary>
    public partial class InstallViaView : BaseView
    {
        public InstallViaView()
        {
            this.InitializeComponent();
        }
    }
}
