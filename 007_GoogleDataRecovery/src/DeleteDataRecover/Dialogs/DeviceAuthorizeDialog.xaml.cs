/*
 * Dialog shown for USB debugging authorization. On load it fills tx_name from a localized format
 * string and sends a "Connect" report through _gAManager. The Show Again click sends a follow-up
 * report and then runs ShowAgainCommand, and closing the window runs CloseWindowCommand.
 */
using AndroidProc;
using Core = AppService.Core;
using AppService.Component;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using TS.UI.Controls;
using UltData_Android.Helper;

namespace DeleteDataRecover.Dialogs
{
    public partial class DeviceAuthorizeDialog : ModernWindow
    {
        protected IGAManager _gAManager;
        protected IDeviceManager _deviceManager;
        public DeviceAuthorizeDialog()
        {
            // Both services are resolved from the IoC container before InitializeComponent, and
            // the Loaded and click handlers rely on _gAManager having been set here.
            _gAManager = Core.IoC.Get<IGAManager>();
            _deviceManager = Core.IoC.Get<IDeviceManager>();
            InitializeComponent();
        }

        public ICommand ShowAgainCommand
        {
            get { return (ICommand)GetValue(ShowAgainCommandProperty); }
            set { SetValue(ShowAgainCommandProperty, value); }
        }

        public ICommand CloseWindowCommand
        {
            get { return (ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }

        public static readonly DependencyProperty ShowAgainCommandProperty = DependencyProperty.Register("ShowAgainCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog), new PropertyMetadata(null));
        public static readonly DependencyProperty CloseWindowCommandProperty = DependencyProperty.Register("CloseWindowCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog), new PropertyMetadata(null));

        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            // Sends step "5." of the "Connect" sequence, after step "4." from Loaded, before the
            // owner's command runs.
            _gAManager.AsynSendGAReport("Connect", "5.ClickShowAgain", GetCurrentModelHelper.currentModelName);
            ShowAgainCommand?.Execute(null);
        }

        private void ModernWindow_Closed(object sender, EventArgs e)
        {
            // Unlike the guide dialog, the close command runs directly inside the Closed event.
            CloseWindowCommand?.Execute(null);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var lang = Core.IoC.Get<ILanguageService>();
            // The string stored under "scaning_inst_app_auth_tip" has its {0} placeholder replaced
            // by "Connector".
            tx_name.Text = string.Format(lang.GetString("scaning_inst_app_auth_tip", this), "Connector");
            _gAManager.AsynSendGAReport("Connect", "4.USBDebugAuthorization", GetCurrentModelHelper.currentModelName);
        }
    }
}
