/*
 * Turns a file path into a frozen thumbnail BitmapImage. Instead it returns a placeholder image
 * path as a relative Uri when the path is null or missing, the file is over 10 MiB, reading its
 * size throws, or decoding throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using log4net;

namespace WeChatDataRecover.Converters
{
    public class ImageAttachmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                try
                {
                    FileInfo file = new FileInfo(value.ToString());
                    // 10485760 bytes is 10 MiB; larger files are never decoded.
                    if (file.Length > 10485760)
                    {
                        return new System.Uri("/UltData_Android;component/Functions/WeChatDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
                    }
                }
                catch (Exception ex)
                {
                    // A failure reading the size is logged as an error, while decode failures
                    // below are logged at info level together with the path.
                    logger.Error("ImageAttachmentConverter FileInfo" + ex.ToString());
                    return new System.Uri("/UltData_Android;component/Functions/WeChatDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);

                }

                try
                {
                    int decodePixelWidth = 120;
                    if (parameter != null)
                    {
                        // The parameter sets the decode width in pixels, default 120. A
                        // non-numeric parameter makes int.Parse throw, and the catch turns that
                        // into the placeholder.
                        decodePixelWidth = int.Parse(parameter.ToString());
                    }
                    BitmapImage temp = new BitmapImage();
                    temp.BeginInit();
                    // Use OnLoad, so that the file stream is closed except when the image is created.
                    temp.CacheOption = BitmapCacheOption.OnLoad;
                    // With only the width set, the height scales to keep the aspect ratio, and the
                    // image is decoded at that reduced size.
                    temp.DecodePixelWidth = decodePixelWidth;
                    temp.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                    temp.EndInit();
                    // Freezing makes the image read-only, so it can be used on threads other than
                    // the one that built it.
                    temp.Freeze();

                    return temp;
                }
                catch (Exception ex)
                {
                    logger.Info("ImageAttachmentConverter exception===>" + ex.ToString());
                    logger.Info("ImageAttachmentConverter exception photo path===>" + value.ToString());
                    return new System.Uri("/UltData_Android;component/Functions/WeChatDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
                }
            }
            else
            {
                return new System.Uri("/UltData_Android;component/Functions/WeChatDataRecover/Themes/Images/Photo_normal.png", System.UriKind.RelativeOrAbsolute);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #region 日记
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("ImageAttachmentConverter");
        #endregion
    }
}
