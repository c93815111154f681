/*
 * Shows an element when a count is zero: int or long 0 gives Visible, and any other number or any
 * other type gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace WeChatDataRecover.Converters
{
    public class WaitDataToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value is returned unchanged as null, not as a Visibility.
            if (value != null)
            {
                Visibility visibility = Visibility.Collapsed;
                if (value is int)
                {
                    visibility = ((int)value == 0) ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is long)
                {
                    visibility = ((long)value == 0) ? Visibility.Visible : Visibility.Collapsed;
                }

                string pt = parameter as string;
                // The parameter "1" inverts the result, so a count of 3 becomes Visible and 0
                // becomes Collapsed.
                if (pt == "1")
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
                return value;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
