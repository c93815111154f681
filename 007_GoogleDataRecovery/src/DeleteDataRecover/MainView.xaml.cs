/*
 * Hosts the recovery module's frame. On construction it resets the global current-function marker
 * and subscribes to ModuleComplete. When that event fires, it loads the select-data start page
 * into main_frame.
 */
using AppService.VVM;
using DeleteDataRecover.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;

namespace DeleteDataRecover
{
    /// <summary>
    /// MainView.xaml
    /// </summary>
    public partial class MainView : Views.BaseView
    {
        public MainView()
        {
            this.InitializeComponent();
            UltData_Android.GlobaLvariable.CurrentFunction = WeChatDataRecover.Enum.Enum.CurrentFunction.None;
            // Removing the handler before adding it keeps a single subscription, so one event
            // never navigates twice.
            this.ModuleComplete -= MainView_ModuleComplete;
            this.ModuleComplete += MainView_ModuleComplete;
        }

        private void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            NavigationHelper.GoToPage($"/UltData_Android;component/Functions/DeleteDataRecover/Views/SelectDataStartView.xaml", this.main_frame);
            // Marking the routed event handled stops it from reaching outer views.
            e.Handled = true;
        }

        protected override void OnViewNavigated(object sender, EventArgs args)
        {
            base.OnViewNavigated(sender, args);
        }
    }
}
