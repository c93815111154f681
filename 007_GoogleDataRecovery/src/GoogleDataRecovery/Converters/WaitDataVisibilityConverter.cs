/*
 * Turns a numeric count into visibility: zero shows the element and any other number hides it. A
 * parameter of "1" inverts this.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
	public class WaitDataVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null passes through as null rather than as a Visibility.
			if (value == null)
			{
				return value;
			}
			Visibility visibility = Visibility.Collapsed;
			// Only int and long are checked. Any other type, such as a double 0, gives Collapsed,
			// or Visible when inverted.
			if (value is int)
			{
				visibility = (int)value == 0 ? Visibility.Visible : Visibility.Collapsed;
			}
			else if (value is long)
			{
				visibility = (long)value == 0 ? Visibility.Visible : Visibility.Collapsed;
			}

			string param = parameter as string;
			if (param == "1")
			{
				if (visibility == Visibility.Visible)
					visibility = Visibility.Collapsed;
				else if (visibility == Visibility.Collapsed)
					visibility = Visibility.Visible;
			}

			return visibility;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
