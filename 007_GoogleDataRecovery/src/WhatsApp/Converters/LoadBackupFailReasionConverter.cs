/*
 * Turns a LoadBackupFail into a localized message and a localized title for display. The message
 * converter formats a language-resource string with entries from fail.Data, and the title
 * converter picks one of two fixed titles. Both converters return the empty string for a null or
 * non-LoadBackupFail value and for any reason they do not list. The language service is resolved
 * through IoC on every conversion.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Text;
using System.Windows.Data;
using WhatsApp.ViewModels;

namespace WhatsApp.Converters
{
    public class LoadBackupFailReasionConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LoadBackupFail fail = value as LoadBackupFail;
            if (fail == null) return "";
            ILanguageService languageService = IoC.Get<ILanguageService>();
            switch (fail.LoadBackupFailReasion)
            {
                case LoadBackupFailReasion.NoDatabase:                 
                    // NoDatabase requires fail.Data to hold at least two entries, which fill the
                    // two placeholders of the format string.
                    return String.Format(languageService.GetString("whatsapp_device_pull_file_fail_tip"),fail.Data[0], fail.Data[1]);
                case LoadBackupFailReasion.DeviceDisconnect:
                    // Only fail.Data[0] is used for a device disconnect.
                    return String.Format(languageService.GetString("whatsapp_device_disconneted"), fail.Data[0]);
                case LoadBackupFailReasion.NotEnoughDisk:
                    // Like NoDatabase, NotEnoughDisk reads two entries from fail.Data.
                    return String.Format(languageService.GetString("history_whatsapp_disk_Insufficient_space"), fail.Data[0], fail.Data[1]);
                default:
                    break;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives the heading that goes with the message produced by LoadBackupFailReasionConverter for
    /// the same LoadBackupFail.
    /// </summary>
    public class LoadBackupFailReasionTitleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LoadBackupFail fail = value as LoadBackupFail;
            if (fail == null) return "";
            ILanguageService languageService = IoC.Get<ILanguageService>();
            switch (fail.LoadBackupFailReasion)
            {
                case LoadBackupFailReasion.NoDatabase:
                    return languageService.GetString("whatsapp_device_newbackup_tranfer_db_fail");              
                // DeviceDisconnect falls through and shares the recover-failure title with
                // NotEnoughDisk.
                case LoadBackupFailReasion.DeviceDisconnect:                    
                case LoadBackupFailReasion.NotEnoughDisk:
                    return languageService.GetString("whatsapp_device_newbackup_recover_fail");
                default:
                    break;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
