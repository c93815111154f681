using AppService.VVM;
using System.Windows;

namespace WeChatDataRecover
{
    /// <summary>
    /// Hosts the WeChat recovery flow in main_frame: the device connection page first, then the
    /// WeChat start page once the device is connected.
    /// </summary>
    public partial class MainView : WeChatDataRecover.Views.BaseView
    {
        public MainView()
        {
            InitializeComponent();
            UltData_Android.GlobaLvariable.CurrentFunction = WeChatDataRecover.Enum.Enum.CurrentFunction.WeChat;
            // Removing before adding keeps the handler attached once.
            this.ModuleComplete -= MainView_ModuleComplete;
            this.ModuleComplete += MainView_ModuleComplete;
        }

        private void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            NavigationHelper.GoToPage("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", this.main_frame);
            e.Handled = true;
        }
    }
}
