/*
 * Code-behind that only loads the select-data start view's XAML through InitializeComponent.
 */
using DeleteDataRecover.ViewModels;

namespace DeleteDataRecover.Views
{
    /// <summary>
    /// SelectDataStartView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDataStartView : BaseView
    {
        public SelectDataStartView()
        {
            this.InitializeComponent();
        }
    }
}
