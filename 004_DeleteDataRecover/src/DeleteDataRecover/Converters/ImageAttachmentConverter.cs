/*
 * Turns a file path into a thumbnail for display. It falls back to a bundled placeholder image
 * when the file is missing, larger than the size limit, or cannot be decoded.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DeleteDataRecover.Converters
{
    public class ImageAttachmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                // The limit is 10 MiB, or 10,485,760 bytes; larger files get the placeholder
                // without being decoded.
                if (new FileInfo(value.ToString()).Length > (1024 * 1024 * 10))
                {
                    return new Uri("/DeleteDataRecover;component/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
                }

                try
                {
                    var width = 120;
                    if (parameter != null)
                    {
                        // The parameter, when given, is the decode width in pixels. Text that does
                        // not parse throws and is caught below, giving the placeholder.
                        width = int.Parse(parameter.ToString());
                    }

                    var image = new BitmapImage();

                    image.BeginInit();
                    // OnLoad reads the whole file during EndInit, so the file is not kept open
                    // afterwards. With only DecodePixelWidth set, the image is decoded at that
                    // width and keeps its aspect ratio.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.DecodePixelWidth = width;
                    image.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                    image.EndInit();

                    // Freezing lets the bitmap be used from threads other than the one that
                    // created it.
                    image.Freeze();

                    return image;
                }
                catch (Exception)
                {
                    return new Uri("/DeleteDataRecover;component/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
                }
            }
            else
            {
                // Two bundled resource paths pass through as Uris; every other value that is not
                // an existing file gets the placeholder.
                if (value != null && value.ToString() == "/DeleteDataRecover;component/Themes/Images/Data/Contacts@2x.png")
                {
                    return new Uri("/DeleteDataRecover;component/Themes/Images/Data/Contacts@2x.png", UriKind.RelativeOrAbsolute);
                }
                else if (value != null && value.ToString() == "/DeleteDataRecover;component/Themes/Images/Data/audio@2x.png")
                {
                    return new Uri("/DeleteDataRecover;component/Themes/Images/Data/audio@2x.png", UriKind.RelativeOrAbsolute);
                }
                return new Uri("/DeleteDataRecover;component/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
