// Stand-in for the outside UI library TS.UI: a modal message window with an icon, the message as
// its content and a row of buttons; each button closes it with the result it carries.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TS.UI.Presentations;

namespace TS.UI.Controls
{
    public class MessageDialog : ModernWindow
    {
        public static readonly DependencyProperty ButtonsProperty =
            DependencyProperty.Register("Buttons", typeof(IEnumerable<Button>), typeof(MessageDialog));

        public static readonly DependencyProperty IconDataProperty =
            DependencyProperty.Register("IconData", typeof(Geometry), typeof(MessageDialog));

        public static readonly DependencyProperty IconColorProperty =
            DependencyProperty.Register("IconColor", typeof(Brush), typeof(MessageDialog));

        private readonly RelayCommand closeCommand;

        static MessageDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageDialog), new FrameworkPropertyMetadata(typeof(MessageDialog)));
        }

        public MessageDialog()
        {
            closeCommand = new RelayCommand(p =>
            {
                MessageBoxResult = (MessageBoxResult)p;
                Close();
            });
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public IEnumerable<Button> Buttons
        {
            get { return (IEnumerable<Button>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        public Geometry IconData
        {
            get { return (Geometry)GetValue(IconDataProperty); }
            set { SetValue(IconDataProperty, value); }
        }

        /// <summary>The button that was clicked; None while open or when closed another way.</summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

        protected void SetIconColor(Brush brush)
        {
            SetValue(IconColorProperty, brush);
        }

        protected Button CreateCloseDialogButton(string content, bool isDefault, bool isCancel, MessageBoxResult result)
        {
            return new Button
            {
                Content = content,
                IsDefault = isDefault,
                IsCancel = isCancel,
                MinWidth = 80,
                Margin = new Thickness(8, 0, 0, 0),
                Command = closeCommand,
                CommandParameter = result
            };
        }

        /// <summary>Hook for derived dialogs: sets IconData and the icon colour for the image.</summary>
        protected virtual void SetIcon(MessageBoxImage image)
        {
        }

        /// <summary>Hook for derived dialogs: styles the buttons of the given set.</summary>
        protected virtual void SetButtonStyle(MessageBoxButton button)
        {
        }
    }
}
