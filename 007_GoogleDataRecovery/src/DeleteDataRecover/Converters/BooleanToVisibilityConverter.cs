/*
 * Converts a bool or nullable bool into a WPF Visibility and back. The converter parameter picks
 * whether false is Collapsed or Hidden, and whether the mapping is inverted. Any input that is not
 * a boolean, including null, counts as true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts as true, so null or non-boolean input makes the element visible under the
            // default parameter.
            Boolean bValue = true;
            if (value is Boolean)
            {
                bValue = (Boolean)value;
            }
            else if (value is Boolean?)
            {
                Boolean? tmp = (Boolean?)value;
                if (tmp.HasValue)
                {
                    bValue = tmp.Value;
                }
            }

            Visibility result = Visibility.Visible;

            String p = parameter as String;

            // With null or an unrecognised parameter, false gives Collapsed. "Inverse" makes true
            // Collapsed, "Hidden" makes false Hidden so the element keeps its layout space, and
            // either inverse-hidden spelling makes true Hidden. For example, true with "Inverse"
            // yields Collapsed.
            switch (p)
            {
                case "Inverse":
                    if (bValue)
                    {
                        result = Visibility.Collapsed;
                    }
                    break;
                case "Hidden":
                    if (!bValue)
                    {
                        result = Visibility.Hidden;
                    }
                    break;
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (bValue)
                    {
                        result = Visibility.Hidden;
                    }
                    break;
                default:
                    if (!bValue)
                    {
                        result = Visibility.Collapsed;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only Visible counts as shown, so Hidden and Collapsed both map to false, or to true
        /// under the inverse parameters. "Hidden" alone falls to the default branch, and input that
        /// is not a Visibility is treated as Visible.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            if (value is Visibility)
            {
                visibility = (Visibility)value;
            }
            Boolean result = true;

            String p = parameter as String;

            switch (p)
            {
                case "Inverse":
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (visibility == Visibility.Visible)
                    {
                        result = false;
                    }
                    break;
                default:
                    if (visibility != Visibility.Visible)
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }
    }
}
