using System;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    /// <summary>Converts a Booleon value to a Visibility.</summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a boolean to a visibility
        /// </summary>
        /// <param name="value">boolean</param>
        /// <param name="targetType">visibility</param>
        /// <param name="parameter">rule for output visibility.  set to 'Inverse' to invert visibility</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // get value
            bool input = true;
            // Anything that is not a bool or a nullable bool with a value counts as true, so the
            // element is visible by default.
            if (value is bool) input = (bool)value;
            else if (value is bool?) { bool? val = (bool?)value; if (val.HasValue) input = val.Value; }

            // set default output
            Visibility output = Visibility.Visible;

            // check for inverse parameter
            switch (parameter as string)
            {
                // "Inverse" collapses when true; "Hidden" hides when false, keeping the layout
                // space; both combined spellings hide when true.
                case "Inverse":
                    if (input) output = Visibility.Collapsed;
                    break;
                case "Hidden":
                    if (!input) output = Visibility.Hidden;
                    break;
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (input) output = Visibility.Hidden;
                    break;
                default:
                    if (!input) output = Visibility.Collapsed;
                    break;
            }

            return output;
        }

        /// <summary>
        /// Converts visibility back to boolean
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // get output
            Visibility input = Visibility.Visible;
            if (value is Visibility) input = (Visibility)value;

            // determine input
            bool output = true;
            // Hidden and Collapsed both map back to false, or to true under the inverse
            // parameters, so the difference between them is lost.
            switch (parameter as string)
            {
                case "Inverse":
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (input == Visibility.Visible) output = false;
                    break;
                default:
                    if (input != Visibility.Visible) output = false;
                    break;
            }

            return output;
        }
    }
}
