using System;
using System.Windows.Data;

namespace BusinessDataRecovery.Converters
{
    /// <summary>
    /// Pairs a check box state with the key given as ConverterParameter, the Tuple&lt;bool?, string&gt;
    /// that DataSelectedCommand and ShowAllSelectedCommand take.
    /// </summary>
    public class CheckStateKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Tuple<bool?, string>(value as bool?, parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
