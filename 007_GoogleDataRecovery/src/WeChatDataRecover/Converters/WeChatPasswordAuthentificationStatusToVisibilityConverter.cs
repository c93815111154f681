/*
 * Maps a PasswordAuthentificationStatus to Visibility for an element tied to one status, which the
 * converter parameter names. "Busy" or "Error" shows the element only when the value equals that
 * status.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WeChatDataRecover.Dialogs;



namespace WeChatDataRecover.Converters
{
    /// <summary>
    /// The class has no access modifier, so it is internal and only usable within its own assembly.
    /// </summary>
    class WeChatPasswordAuthentificationStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing value or parameter gives null rather than a Visibility.
            if (value == null || parameter == null)
                return null;

            Visibility visibility = Visibility.Collapsed;
            PasswordAuthentificationStatus btnStatus = PasswordAuthentificationStatus.Normal;

            // A value of another type is treated as Normal, which matches neither parameter and so
            // collapses the element.
            if (value is PasswordAuthentificationStatus)
            {
                btnStatus = (PasswordAuthentificationStatus)value;
            }

            string pt = parameter as string;
            if (pt.Equals("Busy"))
            {
                if (PasswordAuthentificationStatus.Busy == btnStatus)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;
            }
            else if (pt.Equals("Error"))
            {
                if (PasswordAuthentificationStatus.Error == btnStatus)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;
            }
            else
            {
                // Any other parameter string collapses the element.
                visibility = Visibility.Collapsed;
            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
