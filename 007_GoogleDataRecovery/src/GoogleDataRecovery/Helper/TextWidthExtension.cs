using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace GoogleDataRecovery.Helper
{
    /// <summary>
    /// Measures text as one line of a typeface and cuts it to the longest start that fits a width.
    /// </summary>
    public static class TextWidthExtension
    {
        public static Typeface DefaultFace { get; } = new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        public static Brush DefaultForeground { get; } = Brushes.Black;

        /// <summary>The text unchanged when it fits maxWidth; otherwise its longest start that fits.</summary>
        public static string GetMaxWidthString(string text, Typeface face, Brush foreground, double maxWidth, double fontSize)
        {
            if (string.IsNullOrEmpty(text) || Measure(text, face, foreground, fontSize) <= maxWidth)
                return text;
            int low = 0, high = text.Length - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (Measure(text.Substring(0, middle), face, foreground, fontSize) <= maxWidth)
                    low = middle;
                else
                    high = middle - 1;
            }
            return text.Substring(0, low);
        }

        private static double Measure(string text, Typeface face, Brush foreground, double fontSize)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, face, fontSize, foreground, 1.0).WidthIncludingTrailingWhitespace;
        }
    }
}
