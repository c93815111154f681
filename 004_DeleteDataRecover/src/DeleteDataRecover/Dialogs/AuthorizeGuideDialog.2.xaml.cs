/*
 * Shows a device-specific authorization guide and hands its button click and its closing to
 * commands set by the window's owner. The constructor stores the device name, and the Loaded
 * handler uses it to choose a DataTemplate for the AndroidDeviceManu content control. Clicking the
 * show-again button runs ShowAgainGuideCommand. Closing the window hands CloseWindowGuideCommand
 * to Execute.UIThreadBeginInvoke. Either command may be left unset, in which case that event does
 * nothing.
 */
using AppService;
using AppService.Core;
using DeleteDataRecover.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// AuthorizeGuideDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeGuideDialog : ModernWindow
    {
        /// <summary>
        /// Set once by the constructor and read on Loaded, where ToLower is called on it, so
        /// callers must pass a non-null name.
        /// </summary>
        private string DeviceName = string.Empty;
        /// <summary>
        /// Filled on Loaded with the show-again button's caption text.
        /// </summary>
        private string BtnString = string.Empty;
        public AuthorizeGuideDialog(string Name)
        {
            InitializeComponent();
            this.DeviceName = Name;
        }

        public bool ButtonIsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }
        /// <summary>
        /// Registered under the name "ButtonIsEnable" with a default of false, so bindings must use
        /// that name, not the field's name.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.Register("ButtonIsEnable", typeof(bool), typeof(AuthorizeGuideDialog), new PropertyMetadata(false, ButtonIsEnableProperty));

        private static void ButtonIsEnableProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AuthorizeGuideDialog viewModel)
            {
                bool newIsRunning = (bool)e.NewValue;
            }
        }

        public ICommand ShowAgainGuideCommand
        {
            get { return (ICommand)GetValue(ShowAgainGuideCommandProperty); }
            set { SetValue(ShowAgainGuideCommandProperty, value); }
        }

        public static readonly DependencyProperty ShowAgainGuideCommandProperty =
            DependencyProperty.Register("ShowAgainGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog), new PropertyMetadata(null));
        /// <summary>
        /// Runs the owner's command with a null parameter; with no command set, the click has no
        /// effect.
        /// </summary>
        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            if (this.ShowAgainGuideCommand != null)
            {
                this.ShowAgainGuideCommand.Execute(null);
            }
        }
        public ICommand CloseWindowGuideCommand
        {
            get { return (ICommand)GetValue(CloseWindowGuideCommandProperty); }
            set { SetValue(CloseWindowGuideCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseWindowGuideCommandProperty =
            DependencyProperty.Register("CloseWindowGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog), new PropertyMetadata(null));

        private void Window_Closed(object sender, EventArgs e)
        {
            // The command is handed to Execute.UIThreadBeginInvoke rather than run inline, and it
            // is read only when that delegate runs, so a null command at that moment is skipped.
            Execute.UIThreadBeginInvoke(() =>
            {
                if (this.CloseWindowGuideCommand != null)
                {
                    this.CloseWindowGuideCommand.Execute(null);
                }
            });
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Matching ignores case and stops at the first hit: "OPPO Reno" gets Template_OPPO,
            // "Xiaomi 12" gets Template_Mi, and a name matching none of the three, such as
            // "Pixel", also falls back to Template_Mi.
            if (DeviceName.ToLower().Contains("oppo"))
            {
                AndroidDeviceManu.ContentTemplate = (DataTemplate)AndroidDeviceManu.TryFindResource("Template_OPPO");
            }
            else if (DeviceName.ToLower().Contains("xiaomi"))
            {
                AndroidDeviceManu.ContentTemplate = (DataTemplate)AndroidDeviceManu.TryFindResource("Template_Mi");
            }
            else if (DeviceName.ToLower().Contains("vivo"))
            {
                AndroidDeviceManu.ContentTemplate = (DataTemplate)AndroidDeviceManu.TryFindResource("Template_Vivo");
            }
            else
            {
                AndroidDeviceManu.ContentTemplate = (DataTemplate)AndroidDeviceManu.TryFindResource("Template_Mi");
            }
            // The button's Content must be non-null here, since ToString is called on it.
            BtnString = btn_showAgain.Content.ToString();
        }
    }
}
