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
            // The connection help, as AndroidDeviceNotDetectedDialog's link: the backup page is
            // reached only through StartBackupCommand, behind its licence check.
            AppService.Component.WindowManager.ShowDialog<AndroidConnection.Dialogs.ConnectUnRecognized>();
        }
    }
}
