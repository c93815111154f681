/*
 * Sets a shared current-function value to None when the view is created. Each time ModuleComplete
 * is raised, it loads the business start page into main_frame and marks the routed event handled,
 * so later handlers along the route skip it.
 */
using AppService.VVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BusinessDataRecovery
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : BusinessDataRecovery.Views.BaseView
    {
        public MainView()
        {
            InitializeComponent();
            UltData_Android.GlobaLvariable.CurrentFunction = WeChatDataRecover.Enum.Enum.CurrentFunction.None;
            // Unsubscribing before subscribing keeps the handler attached once, so one
            // ModuleComplete causes one navigation.
            this.ModuleComplete -= MainView_ModuleComplete;
            this.ModuleComplete += MainView_ModuleComplete;
        }

        void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            AppService.VVM.NavigationHelper.GoToPage("/UltData_Android;component/Functions/BusinessDataRecovery/Views/BusinessStartView.xaml", this.main_frame);
            e.Handled = true;
        }

        protected override void OnViewNavigated(object sender, EventArgs args)
        {
            base.OnViewNavigated(sender, args);

        }
    }
}
