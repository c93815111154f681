/*
 * Shows an element only when the bound value is exactly "Photo" or "Video". Any other string, an
 * empty string, null or a non-string value gives Collapsed. The parameter "Inverse" swaps Visible
 * and Collapsed in every case, so it shows the element for everything except those two kinds.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BusinessDataRecovery.Converters
{
    public class ExtensionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility retVisible = Visibility.Collapsed;
            // A non-string value fails the as-cast and is handled like null.
            if (!string.IsNullOrEmpty(value as string))
            {
                // The comparison is ordinal and case-sensitive, so "photo" takes the other branch.
                if (value.ToString() == "Photo" || value.ToString() == "Video")
                {
                    retVisible = Visibility.Visible;
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        retVisible = Visibility.Collapsed;
                    }
                }
                else
                {
                    retVisible = Visibility.Collapsed;
                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        retVisible = Visibility.Visible;
                    }
                }
            }
            else
            {
                retVisible = Visibility.Collapsed;
                if (parameter != null && parameter.ToString() == "Inverse")
                {
                    retVisible = Visibility.Visible;
                }
            }

            return retVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter only supports one-way bindings; converting back throws.
            throw new NotImplementedException();
        }
    }
}
