/*
 * Authorization prompt window whose actions come from two ICommand dependency properties set by
 * the caller. Clicking the show-again button runs ShowAgainCommand, and CloseWindowCommand runs
 * synchronously inside the Closed handler. On load it fills tx_name with the localized text stored
 * under scaning_inst_app_auth_tips.
 */
namespace DeleteDataRecover.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AppService.Component;
    using AppService.Core;
    using TS.UI.Controls;

    /// <summary>
    /// DeviceAuthorizeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceAuthorizeDialog : ModernWindow
    {
        public DeviceAuthorizeDialog()
        {
            InitializeComponent();
        }

        public ICommand ShowAgainCommand
        {
            get
            {
                return (ICommand)GetValue(ShowAgainCommandProperty);
            }
            set
            {
                SetValue(ShowAgainCommandProperty, value);
            }
        }

        public static readonly DependencyProperty ShowAgainCommandProperty =
            DependencyProperty.Register("ShowAgainCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog));

        public ICommand CloseWindowCommand
        {
            get
            {
                return (ICommand)GetValue(CloseWindowCommandProperty);
            }
            set
            {
                SetValue(CloseWindowCommandProperty, value);
            }
        }

        public static readonly DependencyProperty CloseWindowCommandProperty =
            DependencyProperty.Register("CloseWindowCommand", typeof(ICommand), typeof(DeviceAuthorizeDialog));

        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            ShowAgainCommand?.Execute(null);
        }

        private void ModernWindow_Closed(object sender, System.EventArgs e)
        {
            // Null-conditional call, so a dialog opened without this command closes without
            // notifying anyone.
            CloseWindowCommand?.Execute(null);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var model = IoC.Get<ILanguageService>();

            // The word Connector replaces the {0} placeholder of the localized text; a translation
            // that contains a higher placeholder such as {1} would make string.Format throw a
            // FormatException.
            tx_name.Text = string.Format(model.GetString("scaning_inst_app_auth_tips", this), "Connector");
        }
    }
}
