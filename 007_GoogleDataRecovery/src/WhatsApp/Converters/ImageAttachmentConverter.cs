/*
 * Loads an attachment file path as a small, decoded BitmapImage for a thumbnail. Files over 10 MB,
 * files without an extension, and extensions outside the listed set give null. A null value or a
 * missing file gives the packaged placeholder image. Decoding is scaled to a width taken from the
 * parameter, 120 by default. The bitmap is frozen so it can be used from other threads.
 */
using log4net;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WhatsApp.Helper;

namespace WhatsApp.Converters
{
    /// <summary>
    /// 缩略图转换类
    /// </summary>
    public class ImageAttachmentConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// 缩略图转换
        /// </summary>
        /// <param name="value">datacontext</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">传参</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // value.ToString() is used as the path. Anything that is not an existing file takes
            // the placeholder branch at the end.
            if (value != null && File.Exists(value.ToString()))
            {
                // The limit below is 10 * 1024 * 1024 = 10,485,760 bytes; a file one byte larger
                // gives null.
                FileInfo fileInfo = new FileInfo(value.ToString());
                //文件大于10M时候直接不转换为缩略图
                if (fileInfo.Length > 10 * 1024 * 1024) 
                {
                    return null;
                }

                // The extension is lowercased, so ".JPG" matches ".jpg".
                string ext = Path.GetExtension(value.ToString()).ToLower();

                if (string.IsNullOrEmpty(ext))
                {
                    return null;
                }
                else if(ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".gif" || 
                    ext == ".webp" || ext == ".png" || ext == ".ico" || ext == ".enc" || ext==".thumb") 
                {
                    try
                    {
                        // The parameter must parse as an int, for example "60". Otherwise
                        // int.Parse throws, and the general catch logs the error and returns null.
                        int deciodPixelWith = 120;
                        if (parameter != null)
                        {
                            deciodPixelWith = int.Parse(parameter.ToString());
                        }

                        BitmapImage bitmapImg = new BitmapImage();
                        // FileMode.Open needs an existing file. With CacheOption OnLoad, EndInit
                        // reads the whole stream, so closing it at the end of the using block does
                        // not affect the bitmap.
                        using (FileStream stream = new FileStream(value.ToString(), FileMode.Open))
                        {
                            stream.Position = 0;
                            bitmapImg.BeginInit();
                            bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                            // Only the width is set, so WPF scales the height to keep the aspect
                            // ratio.
                            bitmapImg.DecodePixelWidth = deciodPixelWith;
                            bitmapImg.StreamSource = stream;
                            stream.Flush();
                            bitmapImg.EndInit();
                            bitmapImg.Freeze();
                        }

                        return bitmapImg;
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // Decoder failures of these two exception types show the placeholder,
                        // while any other error is logged and gives null.
                        return DefaultImage();
                    }
                    catch (System.NotSupportedException)
                    {
                        return DefaultImage();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("", "ImageAttachmentConverter===> " + value.ToString() + "Decode image failed." + ex.ToString());
                       
                        return null;
                    }
                   
                    
                }
                else
                    return null;
            }
            else
            {
                // This is the same packaged placeholder that DefaultImage builds.
                Uri proFileImage = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Images/photo_mo.png", UriKind.RelativeOrAbsolute);
                BitmapImage proImage = new BitmapImage(proFileImage);

                return proImage;
            }
           
        }

        /// <summary>
        /// Builds a new BitmapImage from the packaged placeholder on each call.
        /// </summary>
        private BitmapImage DefaultImage()
        {
            Uri proFileImage = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Images/photo_mo.png", UriKind.RelativeOrAbsolute);
            BitmapImage proImage = new BitmapImage(proFileImage);

            return proImage;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
