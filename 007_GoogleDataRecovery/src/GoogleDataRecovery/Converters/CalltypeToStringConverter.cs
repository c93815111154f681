/*
 * Turns a call record's direction code into localized text through Components.LanSer and LangKey
 * entries.
 */
using System;
using System.Windows.Data;
using AppService.Component;
using GoogleDataRecovery.Models;
using WhatsAppDataAnalyer;
using TSLanguage.DataKeys;

namespace GoogleDataRecovery.Converters
{
    public class CallTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string desc = null;
            if (value != null)
            {
                // Switching on the boxed object means only an int 1 or 2 matches. Every other
                // non-null value, including a long 1, reads as a missed call.
                switch (value)
                {
                    case 1:
                        return desc = Components.LanSer.GetString(LangKey.google_drive_show_call_in);
                    case 2:
                        return desc = Components.LanSer.GetString(LangKey.google_drive_show_call_out);
                    default:
                        return desc = Components.LanSer.GetString(LangKey.google_drive_show_missed_call);
                }
            }
            // Reached only for null input, so null is returned.
            return desc;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
