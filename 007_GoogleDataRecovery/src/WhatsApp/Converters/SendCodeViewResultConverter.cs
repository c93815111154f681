/*
 * Converts the state of a send-code request into localized tip text. Nothing is shown when the
 * model is null or IsShowTip is false. When IsDone is set, an internal error takes precedence;
 * otherwise the SendStatus result picks the resource key. When IsDone is not set but IsDoing is, a
 * please-wait message is shown. IsDone is checked first, so a model with both flags set shows the
 * result. Unlisted statuses, and a model in neither state, produce the empty string.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using GoogleDataRecovery.Auth;
using System;
using System.Text;
using System.Windows.Data;
using WhatsApp.ViewModels;

namespace WhatsApp.Converters
{
    public class SendCodeViewResultConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var model = value as SendCodeViewResult;
            // Also returns the empty string for a value that is not a SendCodeViewResult.
            if (model != null && model.IsShowTip)
            {
                ILanguageService languageService = IoC.Get<ILanguageService>();
                if (model.IsDone)
                {
                    // Checked before Result, so the status is ignored whenever IsInternalError is
                    // set.
                    if (model.IsInternalError)
                    {
                        return languageService.GetString("GgDrive_whatsapp_internal_error_tip");
                    }

                    switch (model.Result)
                    {
                        // SendTooRecent, TooMany and TooManyGuesses all map to the same
                        // GgDrive_VerifyTooRecent text.
                        case SendStatus.SendTooRecent:
                            return languageService.GetString("GgDrive_VerifyTooRecent");
                        case SendStatus.Other:
                            return languageService.GetString("GgDrive_VerifyFailedPleaseRetry");
                        case SendStatus.TooMany:
                        case SendStatus.TooManyGuesses:
                            return languageService.GetString("GgDrive_VerifyTooRecent");
                        case SendStatus.OldVersion:
                            return languageService.GetString("GgDrive_whatsapp_send_code_old_version_tip");
                        case SendStatus.TemporarilyUnavailable:
                            return languageService.GetString("GgDrive_whatsapp_send_code_temporarily_unavailable_tip");
                        case SendStatus.NextMethod:
                            return languageService.GetString("GgDrive_whatsapp_send_code_next_method_tip");
                        case SendStatus.ProviderTimeout:
                            return languageService.GetString("GgDrive_whatsapp_send_code_time_out_tip");
                        case SendStatus.NoRoutes:
                            return languageService.GetString("GgDrive_whatsapp_send_code_NoRoutest_tip");
                        case SendStatus.ProviderUnroutable:
                            return languageService.GetString("GgDrive_whatsapp_send_code_ProviderUnroutable_tip");
                        // The SecurityCode status gets the google_drive_close_tow_step text.
                        case SendStatus.SecurityCode:
                            return languageService.GetString("google_drive_close_tow_step");
                        // Any status without a case of its own ends at the empty string below.
                        default:
                            break;
                    }
                }
                else if (model.IsDoing)
                {
                    // Shown only while the request is in progress and no result is available yet.
                    return languageService.GetString("GgDrive_VerifingPleaseWait");
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
