/*
 * Converts a numeric count to Visibility. An int or long equal to zero gives Visible, and any
 * other number gives Collapsed. The parameter "1" inverts the result.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BusinessDataRecovery.Converters
{
    public class WaitDataToVisibilityConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Values that are neither int nor long start as Collapsed, so with "1" they become
                // Visible.
                var currentVisibility = Visibility.Collapsed;
                if (value is int)
                {
                    currentVisibility = ((int)value) == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is long)
                {
                    currentVisibility = ((long)value) == 0 ? Visibility.Visible : Visibility.Collapsed;
                }

                var type = parameter as String;
                if (type == "1")
                {
                    if (currentVisibility == Visibility.Visible)
                    {
                        currentVisibility = Visibility.Collapsed;
                    }
                    else if (currentVisibility == Visibility.Collapsed)
                    {
                        currentVisibility = Visibility.Visible;
                    }
                }

                return currentVisibility;
            }

            // Null is passed back unchanged instead of as a Visibility.
            return value;


        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; converting back throws.
            throw new NotImplementedException();
        }
    }
}
