/*
 * Maps a boolean to a WPF Visibility for bindings and back again. The converter parameter chooses
 * whether the mapping is inverted and whether the hiding state is Collapsed or Hidden. ConvertBack
 * reverses each mode, so a two-way binding turns Visible and non-Visible back into the matching
 * bool.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BusinessDataRecovery.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool, including null, counts as true, so an unbound or
            // wrong-typed value shows the element.
            bool bValue = true;
            if (value is bool)
            {
                bValue = (bool)value;
            }
            else if (value is bool?)
            {
                bool? tmp = (bool?)value;
                // A null nullable bool is also treated as true.
                bValue = tmp.HasValue ? tmp.Value : true;
            }
            Visibility retVisible = Visibility.Visible;
            string invert = parameter as string;
            // Examples: false with "Hidden" gives Hidden, true with "Inverse" gives Collapsed, and
            // false with no parameter or an unknown one gives Collapsed.
            switch (invert)
            {
                case "Inverse":
                    if (bValue) retVisible = Visibility.Collapsed;
                    break;
                case "Hidden":
                    if (!bValue) retVisible = Visibility.Hidden;
                    break;

                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (bValue) retVisible = Visibility.Hidden;
                    break;

                default:
                    if (!bValue) retVisible = Visibility.Collapsed;
                    break;
            }
            return retVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a Visibility, such as null, is read as Visible.
            Visibility visible = Visibility.Visible;
            if (value is Visibility)
            {
                visible = (Visibility)value;
            }
            bool bRet = true;
            // "Hidden" falls to the default case, so Hidden and Collapsed both map back to false;
            // in the inverse modes only Visible maps to false.
            switch (parameter as string)
            {
                case "Inverse":
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (visible == Visibility.Visible) bRet = false;
                    break;
                default:
                    if (visible != Visibility.Visible) bRet = false;
                    break;
            }
            return bRet;
        }
        #endregion
    }
}
