/*
 * Converts a type name string to Visibility. Only the exact, case-sensitive values "Photo" and
 * "Video" give Visible; any other string, an empty string, null or a non-string value gives
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace WeChatDataRecover.Converters
{
    public class ExtensionToVisibilityConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            // For a non-string value, value as string is null, so it takes the empty branch.
            if (!string.IsNullOrEmpty(value as string))
            {
                if (value.ToString()=="Photo" || value.ToString()=="Video")
                {
                    result = Visibility.Visible;
                    // The parameter "Inverse" flips each outcome, so "Video" becomes Collapsed and
                    // null becomes Visible.
                    if (parameter != null && parameter.ToString()=="Inverse")
                    {
                        result = Visibility.Collapsed;
                    }
                }
                else
                {
                    result = Visibility.Collapsed;
                    if (parameter != null && parameter.ToString()=="Inverse")
                    {
                        result = Visibility.Visible;
                    }
                }
            }
            else
            {
                result = Visibility.Collapsed;
                if (parameter != null && parameter.ToString()=="Inverse")
                {
                    result = Visibility.Visible;
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
