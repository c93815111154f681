/*
 * Dialog window that shows a device-specific authorization guide, chosen from the device name
 * passed to the constructor. On load it swaps the ContentTemplate of AndroidDeviceManu using a
 * case-insensitive substring match on that name. The owner supplies two ICommand dependency
 * properties. ShowAgainGuideCommand runs when the show-again button is clicked.
 * CloseWindowGuideCommand runs after the window closes, handed to Execute.UIThreadBeginInvoke
 * rather than called inside the Closed handler.
 */
namespace DeleteDataRecover.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AppService.Core;
    using System;
    using TS.UI.Controls;

    /// <summary>
    /// AuthorizeGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeGuideDialog : ModernWindow
    {
        /// <summary>
        /// Name must not be null, because the Loaded handler calls ToLower on it and would throw.
        /// </summary>
        public AuthorizeGuideDialog(string Name)
        {
            InitializeComponent();
            DeviceName = Name;
        }

      
        public bool ButtonIsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }


            set { SetValue(IsEnableProperty, value); }
        }



        /// <summary>
        /// Registered under the name ButtonIsEnable with a default of false, so XAML bindings must
        /// use that registered name rather than the field name.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.Register("ButtonIsEnable", typeof(bool), typeof(AuthorizeGuideDialog), new PropertyMetadata(false, ButtonIsEnableProperty));




        private static void ButtonIsEnableProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AuthorizeGuideDialog)
            {
                var value = (bool)e.NewValue;

            }

        }

        /// <summary>
        /// Set or bound by the code that opens the dialog; when it is left null, clicking the
        /// button does nothing.
        /// </summary>
        public ICommand ShowAgainGuideCommand
        {
            get
            {
                return (ICommand)GetValue(ShowAgainGuideCommandProperty);
            }
            set
            {
                SetValue(ShowAgainGuideCommandProperty, value);
            }
        }
        public static readonly DependencyProperty ShowAgainGuideCommandProperty =
            DependencyProperty.Register("ShowAgainGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog));

        public ICommand CloseWindowGuideCommand
        {
            get
            {
                return (ICommand)GetValue(CloseWindowGuideCommandProperty);
            }
            set
            {
                SetValue(CloseWindowGuideCommandProperty, value);
            }
        }
        public static readonly DependencyProperty CloseWindowGuideCommandProperty =
            DependencyProperty.Register("CloseWindowGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog));

        private string DeviceName = string.Empty;
        
        string BtnString = string.Empty;

        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            ShowAgainGuideCommand?.Execute(null);
            

        }

        private void Window_Closed(object sender, EventArgs e)
        {

            Execute.UIThreadBeginInvoke(() => {
                CloseWindowGuideCommand?.Execute(null);
                

            });
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Branches are tried in the order oppo, xiaomi, vivo, so a name containing several of
            // these strings gets the first match; e.g. "OPPO Phone" lowercases to "oppo phone" and
            // selects Template_OPPO.
            if (DeviceName.ToLower().Contains("oppo"))
            {
                AndroidDeviceManu.ContentTemplate = (System.Windows.DataTemplate)AndroidDeviceManu.TryFindResource("Template_OPPO");
            }
            else if (DeviceName.ToLower().Contains("xiaomi"))
            {
                AndroidDeviceManu.ContentTemplate = (System.Windows.DataTemplate)AndroidDeviceManu.TryFindResource("Template_Mi");
            }
            else if(DeviceName.ToLower().Contains("vivo"))
            {
                AndroidDeviceManu.ContentTemplate = (System.Windows.DataTemplate)AndroidDeviceManu.TryFindResource("Template_Vivo");
            }
            else
            {
                // Any unmatched name, including an empty one, falls back to the Xiaomi template;
                // TryFindResource returns null for a missing key, which leaves the content without
                // a template.
                AndroidDeviceManu.ContentTemplate = (System.Windows.DataTemplate)AndroidDeviceManu.TryFindResource("Template_Mi");
            }
            BtnString = btn_showAgain.Content.ToString();

           
         }
    }
}
