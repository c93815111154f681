/*
 * Code-behind for the install-failed view, which adds nothing beyond loading its XAML over the
 * shared BaseView behaviour.
 */
using AppService.Core;
using AppService.VVM;
using DeleteDataRecover.ViewModels;
using System.Windows;
using TS.UI.Navigations;

namespace DeleteDataRecover.Views
{
    /// <summary>
    /// InstalledFailedView.xaml 的交互逻辑
    /// </summary>
    public partial class InstalledFailedView : BaseView
    {
        public InstalledFailedView()
        {
            this.InitializeComponent();
        }
    }
}
