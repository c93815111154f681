/*
 * Code-behind for an authorization prompt window. It exposes a ShowAgainCommand dependency
 * property for its owner to bind. When the show-again control fires, it first sends an analytics
 * report labelled with the Android version and authorization mode, then runs the command. On load,
 * the window switches to right-to-left layout when the current language is Arabic.
 */
using AppService.Core;
using System.Windows;
using System.Windows.Input;
using TS.UI.Controls;
using AppService.Component;
using System.Collections.Generic;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using TS.MvvmLight.Common.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// Interaction logic for OpenAuthorDailog.xaml
    /// </summary>
    public partial class OpenAuthorDailog : ModernWindow
    {
        /// <summary>
        /// The instance of GAManager.
        /// </summary>
        protected AppService.Component.IGAManager _gAManager;
        /// <summary>
        /// Its current language name decides the flow direction in NewDevice_loaded.
        /// </summary>
        protected ILanguageService lanService;
        public OpenAuthorDailog()
        {
            // Both services are resolved before InitializeComponent, so they are available to any
            // handler the XAML wires up.
            this._gAManager = IoC.Get<AppService.Component.IGAManager>();
            lanService = IoC.Get<ILanguageService>();
            InitializeComponent();
        }

        public ICommand ShowAgainCommand
        {
            get { return (ICommand)GetValue(ShowAgainCommandProperty); }
            set { SetValue(ShowAgainCommandProperty, value); }
        }

        /// <summary>
        /// The default is null; ShowAgainClick uses ?. so that with no command bound it only sends
        /// the report.
        /// </summary>
        public static readonly DependencyProperty ShowAgainCommandProperty =
        DependencyProperty.Register("ShowAgainCommand", typeof(ICommand), typeof(OpenAuthorDailog), new PropertyMetadata(null));

        private void ShowAgainClick(object sender, KeywordRoutedEventArgs e)
        {
            // Label2 is "Author_3" when NewAuthorHelper.isSuthor_3 is set, otherwise "Author_2".
            // Label1 is the helper's Android version as text.
            this._gAManager.SendMultiLabelGAReportAsyn("DeviceRecovery", "AuthorizeShowAgain", new Dictionary<string, string>()
            {
                { "Label1",NewAuthorHelper._androidVersionu.ToString()}, {"Label2",NewAuthorHelper.isSuthor_3?"Author_3":"Author_2"}
            });
            ShowAgainCommand?.Execute(null);
        }

        private void NewDevice_loaded(object sender, RoutedEventArgs e)
        {
            // Only the exact language name "ar" gets right-to-left layout.
            if (lanService.CurrentInfo.Name == "ar")
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
            }
        }
    }
}
