/*
 * A TextBlock that shows DisplayText partly hidden behind asterisks. How many leading characters
 * stay visible depends on ShowLength and on the text's length. Each change of DisplayText clears
 * Inlines and rebuilds them as a visible run followed by one asterisk per hidden character.
 */
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;

namespace DeleteDataRecover.Controls
{
    public class UnRegisterTextBlock : TextBlock
    {
        public UnRegisterTextBlock()
        {
        }
        /// <summary>
        /// Applies a simpler rule than OnDisplayTextChanged: text longer than ShowLength keeps its
        /// first ShowLength characters and stars the rest; otherwise it is shown whole.
        /// </summary>
        private void UnRegisterTextBlock_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            var tb = sender as UnRegisterTextBlock;
            tb.Inlines.Clear();
            if (string.IsNullOrEmpty(tb.DisplayText))
            {
                tb.Inlines.Add(new Run() { Text = string.Empty });
            }
            else if (tb.DisplayText.Length > tb.ShowLength)
            {
                tb.Inlines.Add(new Run() { Text = tb.DisplayText.Substring(0, tb.ShowLength) });
                tb.Inlines.Add(new Run() { Text = tb.GetStarString(tb.DisplayText.Length - tb.ShowLength) });
            }
            else
            {
                tb.Inlines.Add(new Run() { Text = tb.DisplayText });
            }
        }
        public static readonly DependencyProperty ShowLengthProperty = DependencyProperty.Register("ShowLength", typeof(int), typeof(UnRegisterTextBlock), new PropertyMetadata(0));
        public int ShowLength
        {
            get { return (int)GetValue(ShowLengthProperty); }
            set { SetValue(ShowLengthProperty, value); }
        }
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(UnRegisterTextBlock), new PropertyMetadata(string.Empty, OnDisplayTextChanged));

        /// <summary>
        /// The mask is rebuilt only when DisplayText changes, using the ShowLength in force at that
        /// moment; changing ShowLength alone does not redraw.
        /// </summary>
        private static void OnDisplayTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (UnRegisterTextBlock)d;
            tb.Inlines.Clear();
            // With ShowLength 3, "abcdefg" (7 >= 6) shows "abc****", "abcd" (from 3 to 5) shows
            // "a***", and "ab" shows "**". With ShowLength 0, every non-empty text is fully
            // starred.
            var keyLength = tb.ShowLength;
            var valueLength = tb.ShowLength + tb.ShowLength;
            if (string.IsNullOrEmpty(tb.DisplayText))
            {
                // Empty or null text gives one empty run, which clears the earlier display.
                tb.Inlines.Add(new Run() { Text = string.Empty });
            }
            else if (tb.DisplayText.Length >= valueLength)
            {
                tb.Inlines.Add(new Run() { Text = tb.DisplayText.Substring(0, tb.ShowLength) });
                tb.Inlines.Add(new Run() { Text = tb.GetStarString(tb.DisplayText.Length - tb.ShowLength) });
            }
            else if (tb.DisplayText.Length >= keyLength && tb.DisplayText.Length < valueLength)
            {
                tb.Inlines.Add(new Run() { Text = tb.DisplayText.Substring(0, 1) });
                tb.Inlines.Add(new Run() { Text = tb.GetStarString(tb.DisplayText.Length - 1) });
            }
            else
            {
                tb.Inlines.Add(new Run { Text = tb.GetStarString(tb.DisplayText.Length) });
            }
        }

        public string DisplayText
        {
            get
            {
                return (string)GetValue(DisplayTextProperty);
            }
            set
            {
                SetValue(DisplayTextProperty, value);
            }
        }
        /// <summary>
        /// Returns one asterisk per hidden character; a zero or negative count gives an empty
        /// string.
        /// </summary>
        private string GetStarString(int count)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                builder.Append("*");
            }
            return builder.ToString();
        }
    }
}
