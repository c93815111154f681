/*
 * Picks the avatar image for a SessionInfo. It uses the file at ProfileImagePath when that file
 * can be read. Otherwise it falls back to a packaged icon chosen by session type: broadcast list,
 * group chat, or any other. The file is copied into a MemoryStream that becomes the bitmap's
 * source, so the file is closed when the using block ends. In design mode, and for null values,
 * the input is returned unchanged.
 */
using log4net;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WhatsApp.Helper;
using WhatsApp.Models;
using WhatsAppDataAnalyer;

namespace WhatsApp.Converters
{
    /// <summary>
    /// 头像转换类
    /// </summary>
    public class ProfileImagePathConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// 头像转换
        /// </summary>
        /// <param name="value">SessionInfo</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // In the designer, the value is passed through without touching files or resources.
            if (AppService.Core.Execute.InDesignMode)
            {
                return value;
            }

            if (value != null)
            {
                // A value that is not a SessionInfo leaves sessInfo null, and the next line then
                // throws.
                SessionInfo sessInfo = value as SessionInfo;

                Uri proFileImage = null;
                // The fallback icon is chosen first so that it can serve both for an empty path
                // and for a failed load.
                if (sessInfo.Data.SessionType == WhatsAppSessionType.BroadcastList)
                {
                    proFileImage = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/peoples.png", UriKind.RelativeOrAbsolute);
                }
                else if (sessInfo.Data.SessionType == WhatsAppSessionType.GroupChat)
                {
                    proFileImage = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/Profile pic03.png", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    proFileImage = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/Profile pic02.png", UriKind.RelativeOrAbsolute);
                }
                
                
                if (string.IsNullOrEmpty(sessInfo.ProfileImagePath))
                {

                    return proFileImage;
                }
                else
                {
                    //给image控件提供动态创建的资源 
                    try
                    {
                        BitmapImage proImage = new BitmapImage();
                        proImage.BeginInit();
                        
                        using (FileStream stream = new FileStream(
                            sessInfo.ProfileImagePath, FileMode.Open))
                        {
                            //图片数据
                            byte[] bytes = new byte[stream.Length + 1];

                            // The buffer is one byte longer than the file, so a 1000-byte file
                            // gives a 1001-byte MemoryStream whose last byte is zero. Read is
                            // called only once for the whole length.
                            stream.Read(bytes, 0, System.Convert.ToInt32(stream.Length));
                            proImage.StreamSource = new MemoryStream(bytes);
                            stream.Flush();
                        }
                        // EndInit runs after the file stream is closed; it reads from the
                        // MemoryStream.
                        proImage.EndInit();
                        return proImage;
                    }catch(Exception ex)
                    {
                        // Any failure, such as a missing file or a read or decode error, is logged
                        // and replaced by the type icon.
                        LogHelper.WriteLog("", "ProfileImagePathConverter Convert profile image failed===>" + ex);
                        return proFileImage;
                    }
                    
                }
            }

            return value;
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
