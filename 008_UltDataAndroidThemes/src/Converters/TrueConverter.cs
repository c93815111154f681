/*
 * The boolean inverse of FalseConverter, returning true when the value's string form exactly
 * matches an entry in the '|'-separated parameter, and false otherwise. With parameter "0|1", the
 * value "0" gives true and "5" gives false. An empty or null value gives true only when the
 * parameter is also empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Themes.Converters
{
    public class TrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value != null ? value.ToString() : null;
            if (string.IsNullOrEmpty(str))
            {
                if (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null))
                {
                    return true;
                }
                return false;
            }
            // A missing parameter yields an empty list, so any non-empty value becomes false.
            var list = (string.IsNullOrEmpty(parameter != null ? parameter.ToString() : null) ? new List<string>() : parameter.ToString().Split('|').ToList<string>());
            if (list.Contains(str))
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back always throws, so this converter supports only one-way use.
            throw new Exception("Not ConvertBack");
        }
    }
}
