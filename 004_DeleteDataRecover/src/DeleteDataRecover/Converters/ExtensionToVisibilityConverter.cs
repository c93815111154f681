/*
 * Shows an element for the kinds "Photo" and "Video" and hides it otherwise; "Inverse" as the
 * parameter swaps the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    /// <summary>
    /// ExtensionToVisibilityConverter
    /// 根据扩展决定是否显示
    /// </summary>
    public class ExtensionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibi = Visibility.Collapsed;
            // A null, empty or non-string value goes to the else branch, giving Collapsed, or
            // Visible under "Inverse". The match is exact and case-sensitive, so "photo" counts as
            // neither kind.
            if (!string.IsNullOrEmpty(value as string))
            {
                if (value.ToString() == "Photo" || value.ToString() == "Video")
                {
                    visibi = Visibility.Visible;
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        visibi = Visibility.Collapsed;
                    }
                }
                else
                {
                    visibi = Visibility.Collapsed;
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        visibi = Visibility.Visible;
                    }
                }
            }
            else
            {
                visibi = Visibility.Collapsed;
                if (parameter != null && parameter.ToString() == "Inverse")
                {
                    visibi = Visibility.Visible;
                }
            }
            return visibi;
        }

        /// <summary>
        /// One-way only: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
