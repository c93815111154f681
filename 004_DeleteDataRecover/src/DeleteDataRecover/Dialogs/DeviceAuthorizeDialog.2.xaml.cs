/*
 * Shows a dialog whose outcomes go to the owner through two bindable commands. Clicking the
 * show-again button runs ShowAgainCommand, and closing the window runs CloseWindowCommand. On
 * load, tx_name gets a localized tip formatted with the text "Connector".
 */
using System.Windows;
using AppService;
using TS.UI.Controls;
using System.Windows.Input;
using AppService.Core;
using AppService.Component;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// DeviceAuthorizeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceAuthorizeDialog : ModernWindow
    {
        public DeviceAuthorizeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default, so an unbound command turns its event into a no-op
        /// through the null-conditional calls below.
        /// </summary>
        public static readonly DependencyProperty ShowAgainCommandProperty =
            DependencyProperty.Register("ShowAgainCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog), new PropertyMetadata(null));

        public ICommand ShowAgainCommand
        {
            get { return (ICommand)GetValue(ShowAgainCommandProperty); }
            set { SetValue(ShowAgainCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseWindowCommandProperty =
           DependencyProperty.Register("CloseWindowCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog), new PropertyMetadata(null));

        public ICommand CloseWindowCommand
        {
            get { return (ICommand)GetValue(CloseWindowCommandProperty); }
            set { SetValue(CloseWindowCommandProperty, value); }
        }

        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            ShowAgainCommand?.Execute(null);
        }

        private void ModernWindow_Closed(object sender, System.EventArgs e)
        {
            // Runs from Closed, so it fires however the window is closed and only after it has
            // closed.
            CloseWindowCommand?.Execute(null);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ILanguageService lang = IoC.Get<ILanguageService>();
            // If the localized format has no {0} placeholder, the name is simply left out of the
            // tip.
            tx_name.Text = string.Format(lang.GetString("scaning_inst_app_auth_tips", this), "Connector");
        }
    }
}
