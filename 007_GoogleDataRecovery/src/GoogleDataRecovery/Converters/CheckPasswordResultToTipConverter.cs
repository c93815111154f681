/*
 * Turns a password-check state into a localized tip for binding. A check in progress shows a wait
 * message, and a finished check maps its result code to a message key. Any other value gives an
 * empty string. Strings come from the language service, which is resolved through IoC on every
 * conversion.
 */
using AppService.Core;
using GoogleDataRecovery.ViewModels;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class CheckPasswordResultToTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CheckPasswrod valueModel)
            {
                var lanSer = IoC.Get<AppService.Component.ILanguageService>();
                // IsDoing is checked before Result, so an earlier result stays hidden while a
                // check is running.
                if (valueModel.IsDoing)
                {
                    return lanSer.GetString("GgDrive_VerifingPleaseWait");
                }
                else
                {
                    switch (valueModel.Result)
                    {
                        case CheckPasswrodResult.NetError:
                            return lanSer.GetString("GgDrive_NetWorkErrorRetry");
                        case CheckPasswrodResult.ORDER_LIMIT:
                            return lanSer.GetString("google_drive_whatsapp_get_key_over_ten_time");
                        case CheckPasswrodResult.WAIT_TIME:
                            {
                                // WaitTime is divided by 60 and rounded into the format's
                                // placeholder. For example, 150 gives 2.5, which Math.Round's
                                // default to-even rounding makes 2, and 210 gives 3.5, which
                                // becomes 4.
                                return string.Format(lanSer.GetString("google_whatsapp_check_pwd_timeout"), Math.Round(valueModel.WaitTime / 60.0f));
                            }
                        case CheckPasswrodResult.INITLOGINError:
                            {
                                // Soruce equal to 0 picks one not-set-password tip; any other
                                // value picks the other.
                                return valueModel.Soruce == 0 ? lanSer.GetString("google_whatsapp_not_set_pwd_tip") : lanSer.GetString("whatsapp_device_newbackup_not_set_pwd_tip");
                            }
                        case CheckPasswrodResult.BACKUPPWDError:
                            {
                                return lanSer.GetString("google_whatsapp_input_pwd_errortip");
                            }
                    }
                }
            }
            // Reached for non-CheckPasswrod values and for result codes without a case.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; binding back throws.
            throw new NotSupportedException();
        }
    }
}
