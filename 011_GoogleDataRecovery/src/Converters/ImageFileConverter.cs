/*
 * Loads a downscaled, frozen BitmapImage from a file path for display. Null is returned for a null
 * or missing path, a file over 10 MB, or any failure while parsing the width or decoding.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace GoogleDataRecovery.Converters
{
    public class ImageFileConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                var imageFile = new FileInfo(value.ToString());

                //太大的图片不要显示，显示了甚至会卡死
                if (imageFile.Length > 10 * 1024 * 1024)
                {
                    return null;
                }

                try
                {
                    int kuandu = 124;
                    if (parameter != null)
                    {
                        // The parameter sets the decode width in pixels, e.g. "200". A non-numeric
                        // parameter throws here and is caught below, giving null.
                        kuandu = int.Parse(parameter.ToString());
                    }

                    var bmi = new BitmapImage();
                    using (FileStream fs = new FileStream(value.ToString(), System.IO.FileMode.Open))
                    {
                        bmi.BeginInit();
                        // OnLoad reads the whole image during EndInit, so the stream can be closed
                        // when the using block ends. Setting only DecodePixelWidth keeps the
                        // aspect ratio.
                        bmi.CacheOption = BitmapCacheOption.OnLoad;
                        bmi.DecodePixelWidth = kuandu;//设置图片尺寸
                        bmi.StreamSource = fs;
                        fs.Flush();
                        bmi.EndInit();
                        // Freezing makes the bitmap read-only and usable from threads other than
                        // the one that created it.
                        bmi.Freeze();
                    }
                    return bmi;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
