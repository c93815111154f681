using AppService;
using AppService.Controls;
using AppService.Core;
using AppService.Modules;
using AppService.Modules.Interface;
using AppService.Windowless;
using AppService.Windowless.Interface;
using AppService.Windowless.Pattern;
using TS.UI.Controls;
using WhatsApp.Controls;
using WhatsApp.Helper;
using WhatsApp.ViewModels;
using DrWPF.Windows.Data;
using DrWPF.Windows.Menu;
using DrWPF.Windows.Titlebar;
using DrWPF.Windows.Utils;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DrWPF.Windows;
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
            string pageUrl = @"/WhatsApp;component/Views/BackupWhatsAppDataView.xaml";
            NavigationCommands.GoToPage.Execute(pageUrl, null);
        }
    }
}
