/*
 * Maps a bound value to Collapsed when its string form is listed in the '|'-separated parameter,
 * and to Visible otherwise. An empty value is Collapsed only when the parameter is also empty. For
 * example, with parameter "A|B", the value "B" gives Collapsed and "C" gives Visible. Matching is
 * exact and case-sensitive.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Themes.Converters
{
    public class CollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value != null ? value.ToString() : null;
            if (string.IsNullOrEmpty(str))
            {
                if (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            // With no parameter, the list is empty, so every non-empty value is Visible. Empty
            // entries from a parameter such as "A|" never match, because empty values returned
            // earlier.
            var list = (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null) ? new System.Collections.Generic.List<string>() : parameter.ToString().Split('|').ToList<string>());
            if (list.Contains(str))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null instead of converting back.
            return null;
        }
    }
}
