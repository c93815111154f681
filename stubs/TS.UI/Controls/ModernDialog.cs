// Stand-in for the outside UI library TS.UI: shows a text message in a MessageDialog with the
// buttons of a MessageBoxButton set.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TS.UI.Controls
{
    public class ModernDialog : MessageDialog
    {
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button, Window owner = null)
        {
            ModernDialog dialog = new ModernDialog
            {
                Title = title,
                Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap }
            };
            if (owner != null)
                dialog.Owner = owner;
            dialog.Buttons = dialog.GetButtons(button);
            dialog.ShowDialog();
            return dialog.MessageBoxResult;
        }

        private List<Button> GetButtons(MessageBoxButton button)
        {
            List<Button> buttons = new List<Button>();
            if (button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel)
                buttons.Add(CreateCloseDialogButton("OK", true, false, MessageBoxResult.OK));
            if (button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel)
            {
                buttons.Add(CreateCloseDialogButton("Yes", true, false, MessageBoxResult.Yes));
                buttons.Add(CreateCloseDialogButton("No", false, button == MessageBoxButton.YesNo, MessageBoxResult.No));
            }
            if (button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel)
                buttons.Add(CreateCloseDialogButton("Cancel", false, true, MessageBoxResult.Cancel));
            return buttons;
        }
    }
}
