/*
 * Loads an image file through a FileStream into a frozen BitmapImage decoded at a given width. It
 * returns null when the path is null or missing, the file is over 10 MiB, or loading throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;

namespace WeChatDataRecover.Converters
{
    /// <summary>
    /// 图片转换
    /// </summary>
    public class ImageFileConverter : IValueConverter
    {
        /// <summary>
        /// 图片转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value is turned into a path with ToString.
            if (value != null && File.Exists(value.ToString()))
            {
                //大于10M的图片，不加载
                FileInfo file = new FileInfo(value.ToString());
                // This size check runs outside the try, so an exception from FileInfo is not
                // caught here.
                if (file.Length > 10485760)
                {
                    return null;
                }
                
                try
                {
                    // The default decode width is 124 pixels. A parameter overrides it and must
                    // parse as an int, or the catch returns null.
                    int decodePixelWidth = 124;
                    if (parameter != null)
                    {
                        decodePixelWidth = int.Parse(parameter.ToString());
                    }
                    BitmapImage temp = new BitmapImage();
                    using (FileStream stream = new FileStream(value.ToString(), FileMode.Open))
                    {
                        temp.BeginInit();
                        // Use OnLoad, so that the file stream is closed except when the image is created.
                        temp.CacheOption = BitmapCacheOption.OnLoad;
                        temp.StreamSource = stream;
                        temp.DecodePixelWidth = decodePixelWidth;
                        stream.Flush();
                        // EndInit reads the stream inside the using block; the stream is disposed
                        // right after it.
                        temp.EndInit();
                        temp.Freeze();
                    }

                        return temp;
                }
                catch (Exception)
                {
                    // Any failure while opening or decoding is swallowed and shows as no image.
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// 无
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
