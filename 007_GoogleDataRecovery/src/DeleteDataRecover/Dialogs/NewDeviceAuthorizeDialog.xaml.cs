/*
 * Reports a "show again" click together with the device's Android version, then runs the
 * owner-bound ShowAgainCommand, and sets the layout direction from the current language on load.
 * Both services are fetched from IoC before InitializeComponent.
 */
using AppService.Component;
using AppService.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TS.MvvmLight.Common.Controls;
using TS.UI.Controls;
using UltData_Android.Functions.DeleteDataRecover.Helper;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// NewDeviceAuthorizeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewDeviceAuthorizeDialog : ModernWindow
    {

        public static readonly DependencyProperty ShowAgainCommandProperty = DependencyProperty.Register
          (
              "ShowAgainCommand",
              typeof(ICommand),
              typeof(NewDeviceAuthorizeDialog)
          );
        public ICommand ShowAgainCommand
        {
            get { return (ICommand)GetValue(ShowAgainCommandProperty); }
            set { SetValue(ShowAgainCommandProperty, value); }
        }


        protected IGAManager _gAManager;
        protected ILanguageService lanService;

        public NewDeviceAuthorizeDialog()
        {
            _gAManager = IoC.Get<IGAManager>();
            lanService = IoC.Get<ILanguageService>();
            InitializeComponent();
            
        }

        private void ShowAgainClick(object sender,KeywordRoutedEventArgs e)
        {
            // Label1 carries NewAuthorHelper._androidVersionu as text and Label2 a fixed marker;
            // the report is sent before the command runs.
            _gAManager.SendMultiLabelGAReportAsyn("DeviceRecovery", "AuthorizeShowAgain", new Dictionary<string, string>()
            {
                {"Label1",NewAuthorHelper._androidVersionu.ToString() },
                {"Label2","Author_1"},

            });
         
            // The null-conditional call makes the command optional: with none bound, the click
            // only sends the report.
            ShowAgainCommand?.Execute(null);
        }

        private void NewDevice_loaded(object sender, RoutedEventArgs e)
        {
            // Only the language name "ar" switches to right-to-left; every other language sets
            // left-to-right explicitly.
            if(lanService.CurrentInfo.Name =="ar")
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }
            
        }
    }
}
