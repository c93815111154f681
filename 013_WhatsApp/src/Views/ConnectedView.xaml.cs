using AppService;
using AppService.Core;
using TS.UI.Controls;
using WhatsApp.Helper;
using WhatsApp.ViewModels;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AppService.VVM.Interface;
namespace WhatsApp.Views
{
    public partial class ConnectedView : BaseView
    {
        public ConnectedView()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click_Device_Unrecognized(object sender, RoutedEventArgs e)
        {
            // With a null target, GoToPage is routed from the element that has keyboard focus, so
            // that element's command handler decides where the page opens.
            string pageUrl = @"/UltData_Android;component/Functions/WhatsApp/Views/BackupWhatsAppDataView.xaml";
            NavigationCommands.GoToPage.Execute(pageUrl, null);
        }
    }
}
