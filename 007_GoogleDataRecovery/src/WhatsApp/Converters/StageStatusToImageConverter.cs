/*
 * Turns a BackupingStageStatus into a packaged status icon, with one image each for Waitting,
 * Execute and Successed. A null value gives null. A value of another type is treated as Unknown,
 * and Unknown or any other status also gives null, so no image is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WhatsApp.Models.BackupWhatsApp;

namespace WhatsApp.Converters
{
    class StageStatusToImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // Unknown is the fallback for values that are not a BackupingStageStatus, and no icon
            // below matches it.
            BackupingStageStatus status = BackupingStageStatus.Unknown;
            BitmapImage img = null;

            if (value is BackupingStageStatus)
            {
                status = (BackupingStageStatus)value;
            }

            // Each call creates a new BitmapImage from an absolute pack URI into the application's
            // resources.
            if (BackupingStageStatus.Waitting == status)
                img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/waitting_status.png"));
            else if (BackupingStageStatus.Execute == status)
                img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/execute_status.png"));
            else if (BackupingStageStatus.Successed == status)
                img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Images/Backup/sucess_status.png"));

            return img;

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
