/*
 * Turns an item count into a bool for enabling list scrolling: it is true only when an int or long
 * count exceeds 200, so 200 gives false and 201 gives true, and null or any other type gives
 * false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WhatsApp.Views
{
    /// <summary>
    /// Compare Item Count to find out whether listview need scrolling bar
    /// </summary>
    public class ItemCount2ScrollingEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) { return false; }
            else if (value is int) { return ((int)value) > 200; }
            else if(value is long) { return ((long)value) > 200; }
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
