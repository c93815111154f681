/*
 * Shows an element only when the bound string is exactly "Photo" or "Video". A parameter whose
 * text is "Inverse" flips this, so the element shows for every other value instead. Null, empty or
 * non-string values count as not matching. ConvertBack throws, so the converter supports only
 * one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class ExtensionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility vValue = Visibility.Collapsed;

            // The value must be a non-empty string. A non-string value whose ToString would read
            // "Photo" still lands in the else branch, and null with "Inverse" yields Visible.
            if (!string.IsNullOrEmpty(value as string))
            {
                // The comparison is exact and case-sensitive, so "photo" is treated as any other
                // extension.
                if (value.ToString() == "Photo" || value.ToString() == "Video")
                {
                    vValue = Visibility.Visible;

                    if (parameter != null)
                    {
                        if (parameter.ToString() == "Inverse")
                        {
                            vValue = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    vValue = Visibility.Collapsed;

                    if (parameter != null)
                    {
                        if (parameter.ToString() == "Inverse")
                        {
                            vValue = Visibility.Visible;
                        }
                    }
                }
            }
            else
            {
                vValue = Visibility.Collapsed;

                if (parameter != null)
                {
                    if (parameter.ToString() == "Inverse")
                    {
                        vValue = Visibility.Visible;
                    }
                }
            }
           
            return vValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
