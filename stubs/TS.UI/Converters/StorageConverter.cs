// Stand-in for the outside UI library TS.UI: shows a byte count as readable text ("512 Byte",
// "2.5 MB"), the form that the program's size parsers read back.
using System;
using System.Globalization;
using System.Windows.Data;

namespace TS.UI.Converters
{
    public class StorageConverter : IValueConverter
    {
        private static readonly string[] Units = { "Byte", "KB", "MB", "GB", "TB" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double size = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            int unit = 0;
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", size, Units[unit]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
