/*
 * Maps a nullable bool stage flag to one of three backup status images: null to the waiting image,
 * false to the in-progress image and true to the completed one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WeChatDataRecover.Converters
{
    public class StageStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool becomes null here and shows the waiting image.
            bool? flag = value as bool?;
            BitmapImage bimage = null;
            // Each call builds a new BitmapImage from an absolute pack Uri.
            if(flag==null)
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backupWait.png", UriKind.RelativeOrAbsolute));
            else if (flag==false)
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backuping.png", UriKind.RelativeOrAbsolute));
            else
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backupOk.png", UriKind.RelativeOrAbsolute));
            return bimage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
