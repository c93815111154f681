/*
 * Turns a bound file path into a downscaled thumbnail bitmap. When the file is missing, over 10
 * MB, or fails to decode, it returns the pack URI of a placeholder image instead. Two specific
 * icon pack URIs pass through unchanged as URIs. The result is either a frozen BitmapImage or a
 * Uri, so the target property must accept both.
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
            if(value != null && File.Exists(value.ToString()))
            {
                var fileInfo = new FileInfo(value.ToString());
                // Larger files are never decoded and get the placeholder straight away.
                if (fileInfo.Length > 10485760)  //超过 10M
                {
                    return new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
                }

                try
                {
                    // Default thumbnail width is 120 pixels. A parameter overrides it but must
                    // parse as an int; otherwise int.Parse throws and the catch returns the
                    // placeholder.
                    int decodeWidth = 120;
                    if (parameter != null)
                    {
                        decodeWidth = int.Parse(parameter.ToString());
                    }

                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the file is not kept open
                    // afterwards and decode errors are raised inside this try.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    // Only the width is fixed; WPF scales the decoded height to keep the aspect
                    // ratio.
                    bitmap.DecodePixelWidth = decodeWidth;
                    bitmap.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    // Freezing makes the bitmap immutable so it can be used from threads other
                    // than the one that created it.
                    bitmap.Freeze();
                    return bitmap;
                }
                catch (Exception)
                {
                    return new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
                }
                
               
            }
            else if(value != null && value.ToString() == "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Contacts@2x.png")
            {
                // These icon paths are pack URIs rather than files on disk, so they fail
                // File.Exists and are matched here by exact string.
                return new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Contacts@2x.png", UriKind.RelativeOrAbsolute);
            }
            else if (value != null && value.ToString() == "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/audio@2x.png")
            {
                return new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/audio@2x.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                // Everything else, including null or a path that no longer exists, gets the
                // placeholder.
                return new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", UriKind.RelativeOrAbsolute);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
