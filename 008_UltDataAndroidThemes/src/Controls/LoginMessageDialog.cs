/*
 * A modal message dialog with one button, built on MessageDialog, that shows caller text and a
 * caller-chosen button label. Each ShowMessage creates a fresh instance and sets its title, a
 * wrapping TextBlock and an optional owner. It then calls SetIcon, SetButtonStyle and GetButtons
 * in that order, and blocks on ShowDialog. When the dialog closes, it returns the dialog's
 * MessageBoxResult. The LoginButton getter creates the button once and caches it in a field, so
 * styling, the Buttons sequence and relabelling all reach the same instance.
 */
using AppService.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TS.UI.Controls;
using MessageBoxButton = TS.UI.Controls.MessageBoxButton;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;
namespace UltData_Android.Themes.Controls
{
    public class LoginMessageDialog : MessageDialog
    {
        /// <summary>
        /// Null until LoginButton is first read. After that it holds the only button this dialog
        /// shows.
        /// </summary>
        private Button loginButton = null;

        public Button LoginButton
        {
            get
            {
                if (loginButton == null)
                {
                    // The first label comes from the btn_ok application resource, and FindResource
                    // throws if that key is missing. ShowMessage replaces this label with its own
                    // text, and the button carries the OK result.
                    loginButton = CreateCloseDialogButton(Application.Current.FindResource("btn_ok").ToString(), true, false, MessageBoxResult.OK);
                }

                return loginButton;
            }
        }

        /// <summary>
        /// The button argument is ignored. The lazy iterator yields the cached button again on
        /// every enumeration, so looping over Buttons later reaches the same instance.
        /// </summary>
        protected static IEnumerable<Button> GetButtons(LoginMessageDialog owner, MessageBoxButton button)
        {
            yield return owner.LoginButton;
        }

        protected override void SetButtonStyle(MessageBoxButton button)
        {
            // Only the OK value styles the button. TryFindResource yields null for a missing key,
            // which clears the style instead of throwing.
            if (button == MessageBoxButton.OK)
            {
                LoginButton.Style = Application.Current.TryFindResource("messageDialog_okButtonStyle") as Style;
            }
        }

        protected override void SetIcon(MessageBoxImage image)
        {
            // Hand uses a fixed OrangeRed brush, and the other listed cases use the
            // MinSizeFontColor resource. None and Asterisk share icon_OK. Any value not listed
            // leaves the icon unchanged, and a resource of another type makes the cast throw.
            switch (image)
            {
                case MessageBoxImage.None:
                    IconData = (PathGeometry)Application.Current.FindResource("icon_OK");
                    SetIconColor((SolidColorBrush)Application.Current.FindResource("MinSizeFontColor"));
                    break;
                case MessageBoxImage.Hand:
                    IconData = (PathGeometry)Application.Current.FindResource("icon_Error");
                    SetIconColor(new SolidColorBrush(Colors.OrangeRed));
                    break;
                case MessageBoxImage.Question:
                    IconData = (PathGeometry)Application.Current.FindResource("icon_Question");
                    SetIconColor((SolidColorBrush)Application.Current.FindResource("MinSizeFontColor"));
                    break;
                case MessageBoxImage.Exclamation:
                    IconData = (PathGeometry)Application.Current.FindResource("icon_Information");
                    SetIconColor((SolidColorBrush)Application.Current.FindResource("MinSizeFontColor"));
                    break;
                case MessageBoxImage.Asterisk:
                    IconData = (PathGeometry)Application.Current.FindResource("icon_OK");
                    SetIconColor((SolidColorBrush)Application.Current.FindResource("MinSizeFontColor"));
                    break;
            }
        }
        public static MessageBoxResult ShowMessage(string text, string title, string loginButton, MessageBoxImage image, Window owner = null, int addDialogWidth = 0)
        {
            LoginMessageDialog cmb = new LoginMessageDialog();
            cmb.Title = title;
            cmb.Content = new TextBlock()
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap
            };

            if (owner != null)
                cmb.Owner = owner;

            // The width grows by addDialogWidth from the instance's current Width, so 400 with 50
            // gives 450. The default of 0 leaves the width unchanged.
            cmb.Width += addDialogWidth;
            cmb.SetIcon(image);
            // SetButtonStyle runs before Buttons is assigned. It still styles the shown button,
            // because it creates the cached instance that GetButtons then yields.
            cmb.SetButtonStyle(MessageBoxButton.OK);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.OK);

            foreach (var button in cmb.Buttons)
            {
                // Replaces the resource label with the caller's text.
                button.Content = loginButton;
            }
            
            cmb.ShowDialog();

            return cmb.MessageBoxResult;
        }

        /// <summary>
        /// Unlike the other overload, this one does not change the width. It hands the caller the
        /// dialog only after ShowDialog has returned.
        /// </summary>
        public static MessageBoxResult ShowMessage(string text, string title, string loginButton, MessageBoxImage image, out LoginMessageDialog outDialog, Window owner = null)
        {
            LoginMessageDialog cmb = new LoginMessageDialog();
            cmb.Title = title;
            cmb.Content = new TextBlock()
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap
            };

            if (owner != null)
                cmb.Owner = owner;
            
            cmb.SetIcon(image);
            cmb.SetButtonStyle(MessageBoxButton.OK);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.OK);

            foreach (var button in cmb.Buttons)
            {
                button.Content = loginButton;
            }

            cmb.ShowDialog();

            outDialog = cmb;

            return cmb.MessageBoxResult;
        }
    }
}
