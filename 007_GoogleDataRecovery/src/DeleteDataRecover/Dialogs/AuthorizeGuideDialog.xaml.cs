/*
 * Shows a guide window whose content template is picked from the device name passed to the
 * constructor. The Show Again button click and the window's close are both relayed to commands
 * that the owner assigns. The name is stored by the constructor and used only once the window has
 * loaded.
 */
using Core = AppService.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    public partial class AuthorizeGuideDialog : ModernWindow
    {
        string DeviceName = string.Empty;
        string BtnString = string.Empty;

        /// <summary>
        /// The name is only stored here and read in ModernWindow_Loaded, so it must be non-null by
        /// then, since ToLower on a null string throws.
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
        /// Registered under "ButtonIsEnable", the CLR property name, so XAML bindings use that name
        /// rather than IsEnableProperty; the default is false.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("ButtonIsEnable", typeof(bool), typeof(AuthorizeGuideDialog), new PropertyMetadata(false, ButtonIsEnableProperty));

        private static void ButtonIsEnableProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as AuthorizeGuideDialog;
            if (s != null)
            {
                bool result = (bool)e.NewValue;
            }
        }

        public ICommand ShowAgainGuideCommand
        {
            get { return (ICommand)GetValue(ShowAgainGuideCommandProperty); }
            set { SetValue(ShowAgainGuideCommandProperty, value); }
        }

        public ICommand CloseWindowGuideCommand
        {
            get { return (ICommand)GetValue(CloseWindowGuideCommandProperty); }
            set { SetValue(CloseWindowGuideCommandProperty, value); }
        }

        /// <summary>
        /// Both commands default to null, which is why the handlers invoke them with ?. and simply
        /// do nothing when the owner has not assigned one.
        /// </summary>
        public static readonly DependencyProperty ShowAgainGuideCommandProperty = DependencyProperty.Register("ShowAgainGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty CloseWindowGuideCommandProperty = DependencyProperty.Register("CloseWindowGuideCommand", typeof(ICommand), typeof(AuthorizeGuideDialog), new PropertyMetadata(null));

        private void Btn_showAgain_Click(object sender, RoutedEventArgs e)
        {
            ShowAgainGuideCommand?.Execute(null);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The close command is handed to Core.Execute.UIThreadBeginInvoke rather than executed
            // directly inside the Closed event.
            Core.Execute.UIThreadBeginInvoke(() =>
            {
                CloseWindowGuideCommand?.Execute(null);
            });
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each check lowercases the name, so case is ignored, and the first matching substring
            // wins. A name that matches none of them, for example "Generic Phone", falls through
            // to "Template_Mi", the same template as the second branch. If TryFindResource finds
            // no resource for the key, the cast of its null result leaves ContentTemplate null.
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
            // Reads the button's content text only after load, when the template and button
            // content are in place.
            BtnString = btn_showAgain.Content.ToString();
        }
    }
}
