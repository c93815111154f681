/*
 * Combines the bound values into one bool. The result is false when the last string among them is
 * empty, or when the last PasswordAuthentificationStatus among them is Busy; otherwise it is true.
 * That includes the case where no string or status is bound. Values of other types, including
 * null, are ignored. Every result is written to the log.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WhatsApp.Helper;

namespace WhatsApp.Converters
{
    class StatusOrStringLengthToBooleanConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            bool bRet = true;
            bool blengthRet = true;
            bool statusRet = true;

            // Later values overwrite earlier ones of the same kind. For example, ("abc", Busy)
            // gives true && false = false, and ("", Normal) gives false.
            foreach (object item in values)
            {
                // A null item is not matched by the "is string" test, so it leaves blengthRet
                // unchanged.
                if (item is string)
                {
                    string password = item as string;
                    if (String.IsNullOrEmpty(password))
                        blengthRet = false;
                    else
                        blengthRet = true;

                }
                else if (item is Dialogs.PasswordAuthentificationStatus)
                {
                    Dialogs.PasswordAuthentificationStatus status = (Dialogs.PasswordAuthentificationStatus)item;
                    if (Dialogs.PasswordAuthentificationStatus.Busy == status)
                        statusRet = false;
                    else
                        statusRet = true;
                }
            }

            bRet = blengthRet && statusRet;
            LogHelper.WriteLog("", "StatusOrStringLengthToBooleanConverter.Convert===>" + bRet.ToString());
            // The result is returned as a boxed bool.
            return bRet;

        }

        public object[] ConvertBack(object value,
            Type[] targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
