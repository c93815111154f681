/*
 * A modal dialog with two buttons on MessageDialog that returns Yes or No, with both button labels
 * supplied by the caller. Each ShowMessage builds a new instance, sets the title, wrapped text and
 * owner, and uses right-to-left layout when the language name is exactly "ar". It then runs
 * SetIcon, SetButtonStyle(YesNo) and GetButtons. It labels each button by the result stored in
 * that button's CommandParameter, then blocks on ShowDialog. BuyButton and RegisterButton each
 * create their button lazily and cache it, so styling and labelling reach the buttons that are
 * shown.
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
    public class RegisterMessageDialogCustom : MessageDialog
    {
        /// <summary>
        /// buyButton carries the Yes result and registerButton carries No. Both stay null until
        /// their getters are first read.
        /// </summary>
        private Button buyButton = null;
        private Button registerButton = null;
        public Button BuyButton
        {
            get
            {
                if (buyButton == null)
                {
                    // The default label from btn_yes is replaced in ShowMessage by txt1Button.
                    buyButton = CreateCloseDialogButton(Application.Current.FindResource("btn_yes").ToString(), true, false, MessageBoxResult.Yes);
                }

                return buyButton;
            }
        }

        public Button RegisterButton
        {
            get
            {
                if (registerButton == null)
                {
                    // The default label from btn_no is replaced in ShowMessage by txt2Button.
                    registerButton = CreateCloseDialogButton(Application.Current.FindResource("btn_no").ToString(), true, false, MessageBoxResult.No);
                }

                return registerButton;
            }
        }

        /// <summary>
        /// Always yields the Yes button first and the No button second, whatever the argument.
        /// </summary>
        protected static IEnumerable<Button> GetButtons(RegisterMessageDialogCustom owner, MessageBoxButton button)
        {
            yield return owner.BuyButton;

            yield return owner.RegisterButton;

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

        }

        protected override void SetButtonStyle(MessageBoxButton button)
        {
            // Only YesNo applies styles. As written, the Yes button takes the noButtonStyle
            // resource and the No button takes buyButtonStyle. Missing keys give null styles.
            if (button == MessageBoxButton.YesNo)
            {
                BuyButton.Style = Application.Current.TryFindResource("messageDialog_noButtonStyle") as Style;
                RegisterButton.Style = Application.Current.TryFindResource("messageDialog_buyButtonStyle") as Style;
            }

        }

        protected override void SetIcon(MessageBoxImage image)
        {
            // Hand uses fixed OrangeRed, and the other listed cases use MinSizeFontColor. Unlisted
            // values change nothing.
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

        public static MessageBoxResult ShowMessage(string text, string title, string txt1Button, string txt2Button, MessageBoxImage image, out RegisterMessageDialogCustom outDialog, Window owner = null)
        {
            RegisterMessageDialogCustom cmb = new RegisterMessageDialogCustom();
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

            cmb.SetIcon(image);
            // Creating and styling both buttons before Buttons is assigned works because the
            // getters cache, so GetButtons yields the same styled instances.
            cmb.SetButtonStyle(MessageBoxButton.YesNo);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.YesNo);

            foreach (var button in cmb.Buttons)
            {
                // The cast relies on CommandParameter holding the MessageBoxResult given at
                // creation. A Yes button gets txt1Button, and every other button gets txt2Button.
                if ((MessageBoxResult)button.CommandParameter == MessageBoxResult.Yes)
                {
                    button.Content = txt1Button;
                }
                else
                {
                    button.Content = txt2Button;
                }
            }

            cmb.ShowDialog();

            // Assigned after ShowDialog returns, so the caller receives the dialog already closed.
            outDialog = cmb;

            return cmb.MessageBoxResult;
        }

        /// <summary>
        /// Same as the out overload, without exposing the dialog.
        /// </summary>
        public static MessageBoxResult ShowMessage(string text, string title, string txt1Button, string txt2Button, MessageBoxImage image, Window owner = null)
        {
            RegisterMessageDialogCustom cmb = new RegisterMessageDialogCustom();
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

            cmb.SetIcon(image);
            cmb.SetButtonStyle(MessageBoxButton.YesNo);
            cmb.Buttons = GetButtons(cmb, MessageBoxButton.YesNo);

            foreach (var button in cmb.Buttons)
            {
                if ((MessageBoxResult)button.CommandParameter == MessageBoxResult.Yes)
                {
                    button.Content = txt1Button;
                }
                else
                {
                    button.Content = txt2Button;
                }
            }

            cmb.ShowDialog();

            return cmb.MessageBoxResult;
        }

    }
}
