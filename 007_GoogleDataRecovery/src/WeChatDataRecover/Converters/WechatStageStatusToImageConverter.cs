/*
 * Maps a BackupingStageStatus to a backup stage icon loaded from an absolute pack Uri. Waitting,
 * Execute and Successed each have their own image.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WhatsApp.Models.BackupWhatsApp;
using System.Globalization;

namespace WeChatDataRecover.Converters
{
    public class WechatStageStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns null before any lookup.
            if (value == null)
                return null;

            BackupingStageStatus stageStatus = BackupingStageStatus.Unknown;

            BitmapImage bimage = null;
            // Non-enum values stay Unknown. Unknown and any status other than the three listed
            // leave bimage null, so no image is shown.
            if (value is BackupingStageStatus)
            {
                stageStatus = (BackupingStageStatus)value;
            }

            // Each conversion creates a new BitmapImage.
            if (BackupingStageStatus.Waitting == stageStatus)
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/waitting_status.png"));
            else if (BackupingStageStatus.Execute == stageStatus)
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/execute_status.png"));
            else if (BackupingStageStatus.Successed == stageStatus)
                bimage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/sucess_status.png"));

            return bimage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
