/*
 * Shows an element only when an int or long count is zero, and parameter "1" inverts that. A null
 * value is returned as is rather than as a Visibility.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class WaitDataToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                Visibility ResultToVisible = Visibility.Collapsed;
                // Other numeric types such as short or double are not matched and stay Collapsed
                // before inversion.
                if (value is int)
                {
                    ResultToVisible = (int)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is Int64)
                {
                    ResultToVisible = (Int64)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                // Example: value 5L with parameter "1" starts Collapsed and ends Visible; value 0
                // with no parameter stays Visible.
                if (parameter as string == "1")
                {
                    if (ResultToVisible == Visibility.Visible)
                    {
                        ResultToVisible = Visibility.Collapsed;
                    }
                    else if (ResultToVisible == Visibility.Collapsed)
                    {
                        ResultToVisible = Visibility.Visible;
                    }
                }
                return ResultToVisible;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
