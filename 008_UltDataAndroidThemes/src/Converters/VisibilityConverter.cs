/*
 * The opposite of CollapsedConverter, showing an element only when the value's string form exactly
 * and case-sensitively matches an entry in the '|'-separated parameter. For example, with
 * parameter "A|B", "A" gives Visible and "Z" gives Collapsed. An empty or null value is Visible
 * only when the parameter is empty too.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Themes.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value != null ? value.ToString() : null;
            if (string.IsNullOrEmpty(str))
            {
                if (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            // Without a parameter, the list is empty and every non-empty value collapses.
            var list = ((string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null) ? new System.Collections.Generic.List<string>() : parameter.ToString().Split('|').ToList<string>()));
            if (list.Contains(str))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any attempt to convert back throws, so only one-way bindings work.
            throw new NullReferenceException();
        }
    }

}
