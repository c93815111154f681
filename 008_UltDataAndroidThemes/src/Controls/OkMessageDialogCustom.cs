/*
 * A one-button modal message dialog on MessageDialog, offered through three ShowMessage overloads
 * that differ in content and border. Each overload builds a new instance and sets the title, the
 * content and the owner. If the current language name is exactly "ar", it switches the layout to
 * right-to-left. It then runs SetIcon, SetButtonStyle and GetButtons, puts the caller's text on
 * the button, and blocks on ShowDialog. Okbutton creates its button lazily and caches it, so every
 * step works on the same instance. Two overloads add a 1-pixel green border, and the out overload
 * exposes the dialog to its caller.
 */
using AppService.Component;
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
    public class OkMessageDialogCustom : MessageDialog
    {
        /// <summary>
        /// Cached button, created on first access through Okbutton.
        /// </summary>
        private Button okButton = null;

        public Button Okbutton
        {
            get
            {
                if (okButton == null)
                {
                    // The label from the btn_ok resource is only a default that ShowMessage
                    // overwrites. A missing key throws from FindResource.
                    okButton = CreateCloseDialogButton(Application.Current.FindResource("btn_ok").ToString(), true, false, MessageBoxResult.OK);
                }

                return okButton;
            }
        }

        /// <summary>
        /// Ignores the button argument and yields the cached OK button on every enumeration.
        /// </summary>
        protected static IEnumerable<Button> GetButtons(OkMessageDialogCustom owner, MessageBoxButton button)
        {
            yield return owner.Okbutton;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

           
        }
        protected override void SetButtonStyle(MessageBoxButton button)
        {
            // Other values leave the button unstyled. A missing style key sets Style to null
            // instead of throwing.
            if (button == MessageBoxButton.OK)
            {
                Okbutton.Style = Application.Current.TryFindResource("messageDialog_okButtonStyle") as Style;
            }
        }

        protected override void SetIcon(MessageBoxImage image)
        {
            // Hand is drawn in fixed OrangeRed, and the other listed cases use the
            // MinSizeFontColor resource. Unlisted values keep the current icon.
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

        public static MessageBoxResult ShowMessage(string text, string title, string txtButton, MessageBoxImage image, out OkMessageDialogCustom outDialog,Window owner = null)
        {
            OkMessageDialogCustom cmb = new OkMessageDialogCustom();
            cmb.Title = title;
            cmb.Content = new TextBlock()
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap
            };
            // This is exact string equality, so a name such as "ar-SA" keeps left-to-right layout.
            if (IoC.Get<ILanguageService>().CurrentInfo.Name == "ar")
                cmb.FlowDirection = FlowDirection.RightToLeft;

            if (owner != null)
                cmb.Owner = owner;

            cmb.SetIcon(image);
            cmb.SetButtonStyle(MessageBoxButton.OK);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.OK);

            foreach (var button in cmb.Buttons)
            {
                button.Content = txtButton;
            }
            // outDialog is the caller's own variable, so assigning it before ShowDialog makes the
            // open dialog reachable through it from code that runs during the modal loop.
            outDialog = cmb;
            cmb.ShowDialog();

            return cmb.MessageBoxResult;
            
        }
        public static MessageBoxResult ShowMessage(string text, string title, string txtButton, MessageBoxImage image, Window owner = null)
        {
            OkMessageDialogCustom cmb = new OkMessageDialogCustom();
            cmb.Title = title;
            cmb.Content = new TextBlock()
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap
            };
            if (IoC.Get<ILanguageService>().CurrentInfo.Name == "ar")
                cmb.FlowDirection = FlowDirection.RightToLeft;

            if (owner != null)
                cmb.Owner = owner;

            // #FF30BF78 is an ARGB colour with full opacity. The parse result is cast to
            // SolidColorBrush.
            cmb.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF30BF78");

            cmb.BorderThickness = new Thickness(1);

            cmb.SetIcon(image);
            cmb.SetButtonStyle(MessageBoxButton.OK);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.OK);

            foreach (var button in cmb.Buttons)
            {
                button.Content = txtButton;
            }

            cmb.ShowDialog();

            return cmb.MessageBoxResult;

        }

        /// <summary>
        /// This overload places obj directly as content, with no TextBlock and no wrapping, so any
        /// element or object can be shown. It applies the same border as the text overload without
        /// an out parameter.
        /// </summary>
        public static MessageBoxResult ShowMessage(object obj, string title, string txtButton, MessageBoxImage image, Window owner = null)
        {
            OkMessageDialogCustom cmb = new OkMessageDialogCustom();
            cmb.Title = title;
            cmb.Content = obj;

            if (IoC.Get<ILanguageService>().CurrentInfo.Name == "ar")
                cmb.FlowDirection = FlowDirection.RightToLeft;

            if (owner != null)
                cmb.Owner = owner;

            cmb.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF30BF78");

            cmb.BorderThickness = new Thickness(1);

            cmb.SetIcon(image);
            cmb.SetButtonStyle(MessageBoxButton.OK);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.OK);

            foreach (var button in cmb.Buttons)
            {
                button.Content = txtButton;
            }

            cmb.ShowDialog();

            return cmb.MessageBoxResult;

        }

    }
}
