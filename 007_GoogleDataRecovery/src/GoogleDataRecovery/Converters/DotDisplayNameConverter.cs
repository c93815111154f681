/*
 * Shortens a file name so it fits the width of the control that shows it, keeping the extension
 * and inserting an ellipsis. The binding supplies the name, then font family, style, weight,
 * stretch and size, then the available width, in slots 0 to 6. MeasureTextWidth turns these into a
 * rendered width for comparison.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GoogleDataRecovery.Converters
{
	public class DotDisplayNameConverter:IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values[0] == DependencyProperty.UnsetValue)
				return "";
			var fileName = values[0] as string ?? "";

			if (fileName.Length > 0)
			{
				var fontFamily = values[1] as FontFamily;
				var fontStyle = (FontStyle)values[2];
				var fontWeight = (FontWeight)values[3];
				var fontStretch = (FontStretch)values[4];
				var fontSize = (double)values[5];
				var actualWidth = (double)values[6];
				double nameWidth = MeasureTextWidth(fileName, fontFamily, fontStyle, fontWeight,
														fontStretch, (int)fontSize, culture);

				// Names that fit come back unchanged. A null or non-string name gives an empty
				// string.
				if (nameWidth > actualWidth)
				{
					// The cut assumes an average width per character. For example, an 18-character
					// name measuring 180 in a 120-wide box gives 10 per char and 12 chars. With
					// ".jpeg" (5) and 3 for the ellipsis, 4 chars stay: "holi... .jpeg".
					double widthPerChar = nameWidth / fileName.Length;
					int maxCharsPerRow = (int)(actualWidth / widthPerChar);
					int extIndex = fileName.LastIndexOf('.');
					if (extIndex != -1)
					{
						var ext = fileName.Substring(extIndex);
						var dot = "... ";
						var subLen = maxCharsPerRow - ext.Length - (dot.Length - 1);
						var part1 = fileName.Substring(0, subLen < 1 ? 1 : subLen);
						fileName = part1 + dot + ext;
					}
					else
					{
						var dot = "... ";
						var subLen = maxCharsPerRow - (dot.Length - 1);
						var part1 = fileName.Substring(0, subLen < 1 ? 1 : subLen);
						fileName = part1 + dot;
					}
				}
			}
			return fileName;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Created on the first measurement and then reused for every later call on this converter
		/// instance.
		/// </summary>
		private Typeface _face = null;

		private double MeasureTextWidth(string text, FontFamily fontFamily,
			FontStyle style, FontWeight weight, FontStretch stretch, int size, System.Globalization.CultureInfo culture)
		{
			if (_face == null)
			{
				_face = new Typeface(fontFamily, style, weight, stretch);
			}
			FormattedText ft = new FormattedText(text,
												 culture,
												 FlowDirection.LeftToRight,
													_face,
													size,
													Brushes.Black);

			return ft.WidthIncludingTrailingWhitespace;
		}
	}
}
