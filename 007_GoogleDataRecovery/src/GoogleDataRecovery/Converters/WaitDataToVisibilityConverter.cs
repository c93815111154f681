/*
 * Maps a numeric count to Visibility for bindings. A zero int or long shows the element and any
 * other count hides it. The parameter "1" inverts the outcome, and a null value is passed back
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class WaitDataToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Values that are neither int nor long stay Collapsed, so with parameter "1" they
                // become Visible.
                Visibility visibility = Visibility.Collapsed;

                if (value is int count)
                {
                    visibility = count == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is long longCount)
                {
                    visibility = longCount == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                // For example, count 0 with parameter "1" gives Collapsed, while count 5 gives
                // Visible.
                if (parameter is string convertToString && convertToString == "1")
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
            else return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back throws.
            throw new NotSupportedException();
        }
    }
}
