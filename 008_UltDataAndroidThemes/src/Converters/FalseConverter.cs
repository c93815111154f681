/*
 * Returns false when the value's string form exactly matches an entry in the '|'-separated
 * parameter, and true otherwise. For example, with parameter "0|1", the value "1" gives false and
 * "2" gives true. An empty or null value gives false only when the parameter is also empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Themes.Converters
{
    public class FalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value != null ? value.ToString() : null;
            if (string.IsNullOrEmpty(str))
            {
                if (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null))
                {
                    return false;
                }
                return true;
            }
            // A missing parameter yields an empty list, so every non-empty value becomes true.
            var list = (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null) ? new List<string>() : parameter.ToString().Split('|').ToList<string>());
            if (list.Contains(str))
            {
                return false;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, because any attempt to convert back throws.
            throw new Exception("Not ConvertBack");
        }
    }

}
