/*
 * Code-behind for the installed-app view; it only loads its XAML on top of BaseView.
 */
using System.Windows.Controls;

namespace DeleteDataRecover.Views
{
    /// <summary>
    /// InstalledAppView.xaml 的交互逻辑
    /// </summary>
    public partial class InstalledAppView : BaseView
    {
        public InstalledAppView()
        {
            this.InitializeComponent();
        }
    }
}
