/*
 * Converts a boolean to a Visibility chosen by the converter parameter, and converts it back
 * again.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    /// <summary>
    /// BooleanToVisibilityConverter 添加Hidden和InverseAndHidden
    /// Hidden           -> true -> Visible,   false -> Hidden
    /// InverseAndHidden -> true -> Hidden,    false -> Visible
    /// HiddenAndInverse -> true -> Hidden,    false -> Visible
    /// Inverse          -> true -> Collapsed, false -> Visible
    /// 其他             -> true -> Visible,   false -> Collapsed
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// A value that is not a boolean, including null, leaves flag true, so under the default
        /// parameter it shows as Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = true;

            if (value is bool)
            {
                flag = (bool)value;
            }
            else if (value is bool?)
            {
                var nullable = (bool?)value;
                if (nullable.HasValue)
                {
                    flag = nullable.Value;
                }
            }

            Visibility visibility = Visibility.Visible;

            // A parameter that is null or not a string falls into default, like any unknown text.
            // For example, false with "Hidden" gives Hidden, and false with no parameter gives
            // Collapsed.
            switch (parameter as string)
            {
                case "Inverse":
                    if (flag)
                        visibility = Visibility.Collapsed;
                    break;
                case "Hidden":
                    if (!flag)
                        visibility = Visibility.Hidden;
                    break;
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (flag)
                        visibility = Visibility.Hidden;
                    break;
                default:
                    if (!flag)
                        visibility = Visibility.Collapsed;
                    break;
            }

            return visibility;
        }

        /// <summary>
        /// Recovers the boolean using the same parameter modes. Hidden and Collapsed both count as
        /// not Visible, so every mode round-trips. A value that is not a Visibility is read as
        /// Visible.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Visible;

            if (value is Visibility)
            {
                visibility = ((Visibility) value);
            }

            var flag = true;

            // "Hidden" takes the default path, where anything but Visible gives false. With
            // "Inverse", "InverseAndHidden" or "HiddenAndInverse", Visible gives false and the
            // rest give true.
            var text = parameter as string;
            if (text != "Inverse")
            {
                if (text != "InverseAndHidden" && text != "HiddenAndInverse")
                {
                    if (visibility != Visibility.Visible)
                        flag = false;
                }
                else if (visibility == Visibility.Visible)
                    flag = false;
            }
            else if (visibility == Visibility.Visible)
                flag = false;

            return flag;
        }
    }
}
