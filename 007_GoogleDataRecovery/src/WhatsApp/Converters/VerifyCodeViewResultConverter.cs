/*
 * Converts the state of a verification-code check into localized tip text, using the same flow as
 * SendCodeViewResultConverter. The flow checks IsShowTip, then IsDone with IsInternalError taking
 * precedence, and then maps the VerifyCodeStatus result. A model that is still in progress shows a
 * please-wait message. Null values, unlisted statuses and idle models all yield the empty string.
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
    public class VerifyCodeViewResultConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var model = value as VerifyCodeViewResult;
            if (model != null && model.IsShowTip)
            {
                ILanguageService languageService = IoC.Get<ILanguageService>();
                if (model.IsDone)
                {
                    if (model.IsInternalError)
                    {
                        return languageService.GetString("GgDrive_whatsapp_internal_error_tip");
                    }

                    switch (model.Result)
                    {
                        // Missing is the only status reported with the code-is-error text.
                        case VerifyCodeStatus.Missing:
                            return languageService.GetString("GgDrive_VerifyCodeIsError");
                        case VerifyCodeStatus.Stale:
                        // Stale, GuessedTooFast, Mismatch and TooManyGuesses share the
                        // GgDrive_VerifyTooRecent text.
                        case VerifyCodeStatus.GuessedTooFast:
                        case VerifyCodeStatus.Mismatch:
                        case VerifyCodeStatus.TooManyGuesses:
                            return languageService.GetString("GgDrive_VerifyTooRecent");
                        // OKNew is mapped to a tip text here instead of falling through to the
                        // empty string.
                        case VerifyCodeStatus.OKNew:
                            return languageService.GetString("GgDrive_whatsapp_verifyCode_change_tel_error_tip");
                        case VerifyCodeStatus.SecurityCode:
                            return languageService.GetString("google_drive_close_tow_step");
                        case VerifyCodeStatus.Other:
                            return languageService.GetString("GgDrive_whatsapp_verifyCode_other_error_tip");
                        // Statuses not listed above return the empty string.
                        default:
                            break;
                    }
                }
                else if (model.IsDoing)
                {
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
