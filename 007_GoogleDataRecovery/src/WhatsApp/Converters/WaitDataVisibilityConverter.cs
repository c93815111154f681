/*
 * Shows an element when a bound count is zero, or when it is not zero if the parameter is "1".
 * Only Int32 and Int64 values are read. Any other non-null type counts as Collapsed, which the
 * inversion turns into Visible, and null is passed through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WhatsApp.Converters
{
    public class WaitDataVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                Visibility visibility = Visibility.Collapsed;
                if (value is Int32)
                {
                    // For example, 0 gives Visible and 5 gives Collapsed; with parameter "1", 5
                    // gives Visible.
                    visibility = (int)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value is Int64)
                {
                    visibility = (long)value == 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                string p = parameter as string;
                // Invert result 
                if (p == "1")
                {
                    // Only the two states this method produces are swapped, so the inversion is
                    // exact.
                    if (visibility == Visibility.Visible)
                        visibility = Visibility.Collapsed;
                    else if (visibility == Visibility.Collapsed)
                        visibility = Visibility.Visible;
                }

                return visibility;
            }
            else
                return value;
        }

        /// <summary>
        /// The converter is one-way; ConvertBack throws.
        /// </summary>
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
