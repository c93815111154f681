/*
 * Formats an integer time value for a WPF binding through TimeFormartHelper.TransIntTimeFormart; a
 * null value gives null, and converting back throws.
 */
using GoogleDataRecovery.Helper;
using System;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            //播放时间
            int time = (int)value;
            return TimeFormartHelper.TransIntTimeFormart(time);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
