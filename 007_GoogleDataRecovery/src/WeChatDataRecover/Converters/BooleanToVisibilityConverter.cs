/*
 * Maps a boolean to WPF Visibility and back. The converter parameter chooses whether false or true
 * hides the element, and whether it is Hidden or Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WeChatDataRecover.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Starts as true, so a null or non-boolean value leaves the element visible in the
            // default mode.
            var fTrue = true;
            if (value is bool)
            {
                fTrue = (bool)value;
            }
            else if (value is bool?)
            {
                var nullable = (bool?)value;
                if (nullable.HasValue)
                    fTrue = nullable.Value;
            }
            var visibility = Visibility.Visible;
            // Parameter table: none or an unknown string hides on false with Collapsed; "Inverse"
            // hides on true with Collapsed; "Hidden" hides on false with Hidden; either combined
            // name hides on true with Hidden.
            switch (parameter as string)
            {
                case "Inverse":
                    if (fTrue)
                        visibility = Visibility.Collapsed;     
                    break;
                case "Hidden":
                    if (!fTrue)
                        visibility = Visibility.Hidden;
                    break;
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (fTrue)
                        visibility = Visibility.Hidden;
                    break;
                default:
                    if (!fTrue)
                        visibility = Visibility.Collapsed;
                    break;
            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // A value that is not a Visibility is read as Visible.
            var visibility = Visibility.Visible;
            if (value is Visibility)
            {
                visibility = (Visibility)value;
            }
            var fTrue = true;
            // Hidden and Collapsed are not told apart here. In the three inverse modes only
            // Visible yields false, and in every other mode, "Hidden" included, only Visible
            // yields true.
            switch (parameter as string)
            {
                case "Inverse":
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (visibility == Visibility.Visible)
                        fTrue = false;
                    break;
                default:
                    if (visibility != Visibility.Visible)
                        fTrue = false;
                    break;
            }
            return fTrue;
        }
    }
}
