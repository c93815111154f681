/*
 * Maps a count to Visibility: zero, as an int or a long, gives Visible and anything else gives
 * Collapsed, and the parameter "1" swaps the two. Null passes through unchanged, and the
 * conversion works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class WaitDataToVisibilityConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                Visibility visibility = Visibility.Collapsed;
                // Values of any type other than int or long stay Collapsed before the parameter is
                // applied.
                if (value is int)
                {
                    visibility = (int)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is long)
                {
                    visibility = (long)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                var visibilityStr = parameter as string;
                // With "1", a count of 5 becomes Visible and 0 becomes Collapsed; without it, 0 is
                // Visible and 5 is Collapsed.
                if (visibilityStr == "1")//ckeck是否有子项则隐藏，value表示子项的数量，5>0，则不隐藏。
                {
                    if (visibility == Visibility.Visible)
                    {
                        visibility = Visibility.Collapsed;
                    }
                    else if (visibility == Visibility.Collapsed)
                    {
                        visibility = Visibility.Visible;
                    }
                }
                return visibility;
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; a two-way binding throws here when it writes
            // back.
            throw new NotImplementedException();
        }
    }
}
