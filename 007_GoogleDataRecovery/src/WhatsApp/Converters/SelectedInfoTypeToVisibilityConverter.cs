/*
 * Shows one of two areas depending on the SelectedInfoType, with the parameter naming the area:
 * "bd_DB" or "bd_Attachment". For SessionInfoType, "bd_DB" is Visible and "bd_Attachment" is
 * Collapsed. For any other type it is the reverse, and any other parameter gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using WhatsApp.Views;

namespace WhatsApp.Converters
{
    public class SelectedInfoTypeToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, 
            Type targetType,
            object parameter, 
            System.Globalization.CultureInfo culture)
        {
            Visibility visiblity = Visibility.Collapsed;

            // This is an unboxing cast, so a null value or a value of another type throws.
            SelectedInfoType infoType = (SelectedInfoType)value;
            string para = parameter as string;

            // For example, SessionInfoType with "bd_DB" gives Visible, and any other type with
            // "bd_DB" gives Collapsed.
            if (infoType == SelectedInfoType.SessionInfoType)
            {
                if (para == "bd_Attachment")
                {
                    visiblity = Visibility.Collapsed;
                }
                else if (para == "bd_DB")
                {
                    visiblity = Visibility.Visible;
                }
                
            }
            else
            {
                if (para == "bd_Attachment")
                {
                    visiblity =  Visibility.Visible;
                }
                else if (para == "bd_DB")
                {
                    visiblity = Visibility.Collapsed;
                }

              
            }


            return visiblity;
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
