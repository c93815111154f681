/*
 * A modal Yes/No dialog on MessageDialog whose two button labels come from the caller and which
 * returns the result of the button pressed. ShowMessage builds a new instance, sets the title,
 * wrapped text and owner, and switches to right-to-left layout when the language name is exactly
 * "ar". It then calls SetIcon, SetButtonStyle(YesNo) and GetButtons in that order. It labels each
 * button by comparing its CommandParameter with Yes, and then blocks on ShowDialog. The button
 * getters create each button once and cache it, which keeps the styled, enumerated and labelled
 * buttons identical. The overload without an out parameter also draws a 1-pixel green border.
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
    public class YesNoMessageDialogCustom : MessageDialog
    {
        /// <summary>
        /// Despite their names, buyButton holds the Yes-result button and registerButton the
        /// No-result button. Each is null until its getter runs.
        /// </summary>
        private Button buyButton = null;
        private Button registerButton = null;
        public Button BuyButton
        {
            get
            {
                if (buyButton == null)
                {
                    // The btn_yes label is only a default. ShowMessage overwrites it with
                    // txt1Button.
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
                    // The btn_no label is only a default. ShowMessage overwrites it with
                    // txt2Button.
                    registerButton = CreateCloseDialogButton(Application.Current.FindResource("btn_no").ToString(), true, false, MessageBoxResult.No);
                }

                return registerButton;
            }
        }

        /// <summary>
        /// Yields the Yes button and then the No button, ignoring the argument. Every enumeration
        /// returns the same cached pair.
        /// </summary>
        protected static IEnumerable<Button> GetButtons(YesNoMessageDialogCustom owner, MessageBoxButton button)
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
            // For YesNo, Yes takes okButtonStyle and No takes noButtonStyle. Any other value
            // leaves both unstyled.
            if (button == MessageBoxButton.YesNo)
            {
                BuyButton.Style = Application.Current.TryFindResource("messageDialog_okButtonStyle") as Style;
                RegisterButton.Style = Application.Current.TryFindResource("messageDialog_noButtonStyle") as Style;
            }

        }

        protected override void SetIcon(MessageBoxImage image)
        {
            // Hand gets fixed OrangeRed, and the other listed cases get MinSizeFontColor. Unlisted
            // values keep the existing icon.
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

        public static MessageBoxResult ShowMessage(string text, string title, string txt1Button, string txt2Button, MessageBoxImage image, out YesNoMessageDialogCustom outDialog, Window owner = null)
        {
            YesNoMessageDialogCustom cmb = new YesNoMessageDialogCustom();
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
                // The unboxing cast expects the MessageBoxResult stored at creation. A null
                // parameter would throw, and any non-Yes button falls to txt2Button.
                if((MessageBoxResult)button.CommandParameter == MessageBoxResult.Yes)
                {
                    button.Content = txt1Button;
                }
                else
                {
                    button.Content = txt2Button;
                }                
            }

            cmb.ShowDialog();

            // outDialog is set only after the modal loop ends, so it refers to a closed dialog.
            outDialog = cmb;

            return cmb.MessageBoxResult;
        }

        public static MessageBoxResult ShowMessage(string text, string title, string txt1Button, string txt2Button, MessageBoxImage image, Window owner = null)
        {
            YesNoMessageDialogCustom cmb = new YesNoMessageDialogCustom();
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

            // The order of these two border settings has no effect on the result.
            cmb.BorderThickness = new Thickness(1);

            // A six-digit #RRGGBB string parses with full opacity, so this matches #FF30BF78.
            cmb.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#30BF78");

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
