using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace WhatsApp.Converters
{
    /// <summary>
    /// The parameter picks the mode: "Inverse" swaps the result, "Hidden" uses Hidden instead of
    /// Collapsed, and both swap together.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert from a bool to a Visibility value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null bool? or a non-bool value counts as true, so the element stays visible unless
            // an inverse mode is used.
            bool boolValue = true; // Default to true, so if passed value cannot convert it will still show something

            if (value is bool)
            {
                boolValue = (bool)value;
            }
            else if (value is bool?)
            {
                bool? tmp = (bool?)value;

                if (tmp.HasValue)
                {
                    boolValue = (bool)tmp.Value;
                }
            }

            Visibility visibility = Visibility.Visible;

            switch (parameter as string)
            {
                case "Inverse":
                    if (boolValue)
                        visibility = Visibility.Collapsed;
                    break;

                case "Hidden":
                    if (!boolValue)
                        visibility = Visibility.Hidden;
                    break;

                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (boolValue)
                        visibility = Visibility.Hidden;
                    break;

                default:
                    if (!boolValue)
                        visibility = Visibility.Collapsed;
                    break;
            }


            return visibility;
        }

        /// <summary>
        /// Convert from a Visibility to a bool value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Target type of the conversion.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a Visibility is read as Visible.
            Visibility visible = Visibility.Visible;

            if (value is Visibility)
            {
                visible = (Visibility)value;
            }

            // Start with the default value
            bool outputValue = true; // default to true, so if passed value cannot convert it will still show display

            switch (parameter as string)
            {
                // Hidden and Collapsed both map back to true here, so a round trip through Convert
                // is not exact for every mode.
                case "Inverse":
                    if (visible == Visibility.Visible)
                        outputValue = false;
                    break;

                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (visible == Visibility.Visible)
                        outputValue = false;
                    break;

                // With no parameter, and also with "Hidden", only Visible maps back to true.
                default:
                    if (visible != System.Windows.Visibility.Visible)
                        outputValue = false;
                    break;
            }


            return outputValue;
        }
    } 

}
