/*
 * Shortens a display name so it fits a given pixel width, appending "... " and keeping the
 * extension that follows the last dot. The bound values must come in this order: text, FontFamily,
 * FontStyle, FontWeight, FontStretch, font size, maximum width. The text is measured with
 * FormattedText, an average character width is derived from the result, and the number of
 * characters that fit is estimated from that average. Text that already fits, or that is empty, is
 * returned unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace WhatsApp.Converters
{
    class DotDisplayNameConverter : IMultiValueConverter
    {
        /// <summary>
        /// Created on the first measurement and reused afterwards, so the first call's font
        /// settings apply to all later calls on this instance.
        /// </summary>
        private Typeface _face = null;

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns empty text while the bound name is not yet available.
            if (values[0] == System.Windows.DependencyProperty.UnsetValue)
                return "";

            string text = values[0] as string ?? "";  //姓名

            // A value that is not a string is treated as empty text.
            if (text.Length > 0)    
            {
                FontFamily family = values[1] as FontFamily;
                // values[2] through values[6] are unboxed with direct casts and must have exactly
                // these types.
                System.Windows.FontStyle style = (System.Windows.FontStyle)values[2];
                System.Windows.FontWeight weight = (System.Windows.FontWeight)values[3];
                System.Windows.FontStretch stretch = (System.Windows.FontStretch)values[4];
                double size = (double)values[5];
                double maxWidth = (double)values[6];

                // The size is truncated to int before measuring, so a size of 12.5 is measured as
                // 12.
                double textWidth = MeasureTextWidth(text, family, style, weight, stretch, (int)size, culture);
                if (textWidth > maxWidth)
                {
                    // Example: "report_final.pdf" (16 chars) measuring 160 with maxWidth 100 gives
                    // xWidth 10, maxLen 10, suffix ".pdf", subLen 10-4-3 = 3, and the result
                    // "rep... .pdf".
                    double xWidth = textWidth / text.Length;
                    int maxLen = (int)(maxWidth / xWidth);
                    int index = text.LastIndexOf('.');
                    if (index != -1)
                    {
                        string suffix = text.Substring(index);
                        string dot = "... ";
                        // Only three characters of "... " are counted against the budget; the
                        // trailing space is not.
                        int subLen = maxLen - suffix.Length - (dot.Length - 1);
                        // Keeps at least one leading character even when the suffix alone exceeds
                        // the estimated budget.
                        string head = text.Substring(0, subLen < 1 ? 1 : subLen);
                        text = head + dot + suffix;
                    }
                    else
                    {
                        string dot = "... ";
                        // Without a dot, the whole estimated budget except the ellipsis goes to
                        // the head.
                        int subLen = maxLen - (dot.Length - 1);
                        string head = text.Substring(0, subLen < 1 ? 1 : subLen);
                        text = head + dot;
                    }
                }
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private double MeasureTextWidth(string text, 
            FontFamily fontFamily, System.Windows.FontStyle style, System.Windows.FontWeight weight, 
            System.Windows.FontStretch stretch, int size, System.Globalization.CultureInfo culture)
        {
            // Later calls skip this step because the typeface is already cached.
            if (_face == null)
            {
                _face = new Typeface(fontFamily, style, weight, stretch);
            }
            var ft = new FormattedText(text, culture, System.Windows.FlowDirection.LeftToRight, _face, size, System.Windows.Media.Brushes.Black);

            // Trailing spaces count toward the width, so a name that ends in spaces is measured as
            // wider.
            return ft.WidthIncludingTrailingWhitespace;
        }
    }
}
