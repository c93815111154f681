/*
 * Chooses a background color name for a thumbnail: "White" behind existing PNG or GIF files of at
 * most 10 MiB, and "Transparent" for everything else.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class ImageBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                if (new FileInfo(value.ToString()).Length > (1024 * 1024 * 10))
                {
                    return "Transparent";
                }

                // Lowercasing makes the extension check case-insensitive, so "IMG.PNG" also gets
                // White.
                var extension = Path.GetExtension(value.ToString()).ToLower();

                if ((extension == ".png") || (extension == ".gif"))
                {
                    return "White";
                }

                try
                {
                    return "Transparent";
                }
                catch (Exception)
                {
                    return "Transparent";
                }
            }
            else
            {
                return "Transparent";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
