/*
 * Shows an element only when the bound PasswordAuthentificationStatus matches the state named by
 * the parameter, "Busy" or "Error". A null value or null parameter gives null. A value of another
 * type is treated as Normal, so it matches neither state, and any other parameter gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WhatsApp.Converters
{
    class PasswordAuthentificationStatusToVisibilityConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            Visibility vis = Visibility.Collapsed;
            Dialogs.PasswordAuthentificationStatus status = Dialogs.PasswordAuthentificationStatus.Normal;

            if (value is Dialogs.PasswordAuthentificationStatus)
            {
                status = (Dialogs.PasswordAuthentificationStatus)value;
            }

            // A parameter that is not a string makes p null, and the p.Equals call below then
            // throws.
            string p = parameter as string;


            // For example, parameter "Busy" with status Busy gives Visible, and with status Error
            // gives Collapsed.
            if (p.Equals("Busy"))
            {
                if (Dialogs.PasswordAuthentificationStatus.Busy == status)
                    vis = Visibility.Visible;
                else
                    vis = Visibility.Collapsed;
            }
            else if (p.Equals("Error"))
            {
                if (Dialogs.PasswordAuthentificationStatus.Error == status)
                    vis = Visibility.Visible;
                else
                    vis = Visibility.Collapsed;
            }
            else
            {
                vis = Visibility.Collapsed;
            }

            return vis;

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
