/*
 * Turns a bound file path into a small frozen thumbnail for display. It returns a bundled
 * placeholder image URI when the path does not exist, the file is larger than 10 MiB, or setting
 * up the decode throws. Two specific resource paths are returned as URIs of themselves so that
 * their own icons show. The result is therefore either a BitmapImage or a Uri, depending on the
 * input.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BusinessDataRecovery.Converters
{
    public class ImageAttachmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                var info = new FileInfo(value.ToString());
                // 10485760 bytes is 10 × 1024 × 1024; larger files skip decoding and get the
                // placeholder.
                if (info.Length > 10485760)
                {
                    return new System.Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
                }

                try
                {
                    int maxDecodePixelWidth = 120;

                    if (parameter != null)
                    {
                        // The parameter must parse as an integer width; a value like "abc" throws
                        // here, and the catch returns the placeholder.
                        maxDecodePixelWidth = int.Parse(parameter.ToString());
                    }

                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads the whole file during EndInit, so the file is not kept open
                    // after conversion.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    // Decoding at this width keeps memory small, and the height is scaled to keep
                    // the aspect ratio.
                    bitmapImage.DecodePixelWidth = maxDecodePixelWidth;
                    bitmapImage.UriSource = new System.Uri(value.ToString(), System.UriKind.RelativeOrAbsolute);
                    bitmapImage.EndInit();
                    // A frozen image is read-only and can be used from threads other than the one
                    // that created it.
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
                catch (Exception)
                {
                    return new System.Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
                }
            }
            else if (value != null && value.ToString() == "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Contacts@2x.png")
            {
                return new System.Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Contacts@2x.png", System.UriKind.RelativeOrAbsolute);
            }
            else if (value != null && value.ToString() == "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/audio@2x.png")
            {
                return new System.Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/audio@2x.png", System.UriKind.RelativeOrAbsolute);
            }
            // Null values and paths that match none of the cases above end here.
            return new System.Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
