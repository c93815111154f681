/*
 * Maps a nullable bool stage status to one of three icons loaded from pack URIs: null gives
 * backupWait.png, false gives backuping.png, and true gives backupOk.png.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace GoogleDataRecovery.Converters
{
    public class StageStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-bool value, like null, produces an empty bool? and therefore the wait icon.
            bool? v = value as bool?;
            // A new BitmapImage is created on every call; nothing is cached between conversions.
            BitmapImage bitmapImage = null;
            if (!v.HasValue)
            {
                bitmapImage = new BitmapImage(new Uri("pack://application:,,,/WeChatDataRecover;component/Themes/Backup/backupWait.png"));
            }
            else
            {
                if (v == false)
                {
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/WeChatDataRecover;component/Themes/Backup/backuping.png"));
                }
                else
                {
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/WeChatDataRecover;component/Themes/Backup/backupOk.png"));
                }
            }

            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
