/*
 * A TextBlock that shows DisplayText with each case-insensitive occurrence of Key split into its
 * own Run and coloured with the highlight brushes. Setting DisplayText (through its coerce
 * callback), Key or SearchCount builds a new list of inlines and stores it in TextLine. TextLine's
 * change callback then trims the leading text to fit MaxWidth and moves the runs into Inlines. A
 * SearchCount above one shows only that number, and brushes parsed from the brush strings are
 * cached in static fields shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Media.Effects;

namespace DeleteDataRecover.Controls
{
    public class HighlightTextBlock : TextBlock
    {
        /// <summary>
        /// Changing Key rebuilds the highlight from the current DisplayText.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
        DependencyProperty.Register("Key", typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(null, OnKeyPropertyChanged));
        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            tb.CreateHighLightText(tb, tb.DisplayText);
        }

        /// <summary>
        /// Built from the font on the first measurement and kept afterwards, so later font changes
        /// do not alter measured widths.
        /// </summary>
        private Typeface _face = null;

        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }
        /// <summary>
        /// When StartMark is set, it is written in front of the first run's text, and its width is
        /// taken from the room left for that text.
        /// </summary>
        public static readonly DependencyProperty StartMarkProperty =
        DependencyProperty.Register("StartMark", typeof(string), typeof(HighlightTextBlock));

        public string StartMark
        {
            get { return (string)GetValue(StartMarkProperty); }
            set { SetValue(StartMarkProperty, value); }
        }
        /// <summary>
        /// Only a coerce callback is registered, so ValueCalledBack runs on each set and rebuilds
        /// the runs while returning the value unchanged.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(null, null, ValueCalledBack));
        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set
            {
                SetValue(DisplayTextProperty, value);
            }
        }

        static object ValueCalledBack(DependencyObject d, object value)
        {
            // Null passes through without a rebuild, so whatever was shown stays.
            if (value == null) return value;
            var text = value.ToString();
            var tb = d as HighlightTextBlock;
            if (tb == null)
            {
                return value;
            }
            // An empty text clears the one shown before (the highlight keeps it otherwise).
            if (text.Length == 0) tb.Text = text;
            tb.CreateHighLightText(tb, text);
            return value;
        }
        /// <summary>
        /// A colour string read by BrushConverter, such as #FF0AB3CB or a colour name; empty
        /// selects the defaults. Changing either brush string does not rebuild by itself; the new
        /// value is used on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty HighLightBrushProperty = DependencyProperty.Register("HighLightBrush", typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(string.Empty));
        public string HighLightBrush
        {
            get { return (string)GetValue(HighLightBrushProperty); }
            set { SetValue(HighLightBrushProperty, value); }
        }

        public static readonly DependencyProperty HightLightBgBrushProperty = DependencyProperty.Register("HightLightBgBrush", typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(string.Empty));
        public string HightLightBgBrush
        {
            get { return (string)GetValue(HightLightBgBrushProperty); }
            set { SetValue(HightLightBgBrushProperty, value); }
        }
        /// <summary>
        /// A SearchCount above one replaces the text with that number; each change rebuilds through
        /// the static CreateHighLightText.
        /// </summary>
        public static readonly DependencyProperty SearchCountProperty = DependencyProperty.Register("SearchCount", typeof(int), typeof(HighlightTextBlock), new PropertyMetadata(0, new PropertyChangedCallback(CreateHighLightText)));
        public int SearchCount
        {
            get { return (int)GetValue(SearchCountProperty); }
            set { SetValue(SearchCountProperty, value); }
        }

        static string lastDisplaText = string.Empty;
        static string lastKey = string.Empty;
        /// <summary>
        /// Each rebuild assigns a new list, so this change callback always runs and refills
        /// Inlines.
        /// </summary>
        public static readonly DependencyProperty TextLineProperty = DependencyProperty.Register("TextLine", typeof(List<Inline>), typeof(HighlightTextBlock), new PropertyMetadata(null, OnTextLinesPropertychangedchanged));
        public List<Inline> TextLine
        {
            get { return (List<Inline>)GetValue(TextLineProperty); }
            set
            {
                SetValue(TextLineProperty, value);
            }
        }
        /// <summary>
        /// Sets every Run in the list to the #f3f6f9 foreground and a transparent background; other
        /// inline kinds, and null or empty lists, are left alone.
        /// </summary>
        void SetDefault(List<Inline> lines)
        {
            var bc = new BrushConverter();
            var bc2 = new BrushConverter();
            var foregroundBrush = (Brush)bc.ConvertFromString("#f3f6f9");
            var backgroundBrush = (Brush)bc2.ConvertFromString("Transparent");
            if (lines?.Count > 0)
            {
                foreach (var line in lines)
                {
                    if (line is Run)
                    {
                        line.Foreground = foregroundBrush;
                        line.Background = backgroundBrush;
                    }

                }
            }
        }
        public static readonly DependencyProperty IsLongTextProperty = DependencyProperty.Register("IsLongText", typeof(bool), typeof(HighlightTextBlock), new PropertyMetadata(false));
        public bool IsLongText
        {
            get { return (bool)GetValue(IsLongTextProperty); }
            set { SetValue(IsLongTextProperty, value); }
        }

        static void OnTextLinesPropertychangedchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.Inlines.Clear();
                var list = e.NewValue as List<Inline>;
                if (list != null)
                {
                    var key = tb.Key;
                    // Trimming applies only when the text was split into at least two runs; a
                    // single plain run or the count run is shown as is.
                    if (list.Count >= 2 && !list[0].Equals(key))
                    {
                        //1、结果文本内容(list[0])+关键词(key)+...+关键词(key)的长度大于一行，则保留key+...+key，去掉前面的文本内容；例如： ...苹果电脑...,
                        //2、结果文本内容+key+...+key的长度小于一行，则保留文本开始内容的最大长度+key+...+key

                        //省略号的宽度
                        var starLen = tb.MeasureTextWidth("...") + 1;
                        var keyLen = tb.MeasureTextWidth(key);
                        // When the key plus an ellipsis already fills MaxWidth, only "...key" is
                        // kept.
                        if (keyLen + starLen >= tb.MaxWidth)
                        {
                            //结果显示区域只放得下 ...key ,文本开头不做显示，key显示高亮
                            //判断字符串的开头是否为key相同，相同则不需要...
                            string values = string.Empty;

                            if (list.Count > 0)
                            {
                                values = (list[0] as Run).Text;
                            }
                            list.Clear();
                            // This comparison is ordinal and case-sensitive, so a leading run that
                            // matches the key in another case still gets the ellipsis.
                            if (!values.Equals(key))
                            {
                                list.Add(new Run("..."));
                            }
                            // The cached static brushes were set from this instance's brush
                            // properties when its runs were built.
                            list.Add(new Run(key)
                            {
                                Foreground = _b ?? (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HighLightBrush) ? "#FF0AB3CB" : tb.HighLightBrush),
                                Background = _bgb ?? (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HightLightBgBrush) ? "Transparent" : tb.HightLightBgBrush)
                            });
                        }
                        else
                        {
                            //只保留开始部分文本
                            //减去key的长度
                            var starValueLen = tb.MaxWidth - keyLen;
                            //检测tb中是否有StartMark，有则StartMark占宽度len+StartMark.len
                            if (!string.IsNullOrEmpty(tb.StartMark))
                            {
                                var startMarkLen = tb.MeasureTextWidth(tb.StartMark);
                                starValueLen -= startMarkLen;
                            }
                            // The room left for the leading text is MaxWidth minus the key and
                            // StartMark widths. With MaxWidth at its default of infinity that room
                            // is never exceeded, so only StartMark is added.
                            string starText = (list[0] as Run).Text.ToString();
                            var starValueTextSize = tb.MeasureTextWidth(starText);
                            //开始内容超出部分
                            if (starValueTextSize > starValueLen)
                            {
                                // Room is also kept for the "..." added in front, and for a second
                                // one when more runs follow the key.
                                starValueLen -= starLen;
                                if (list.Count > 2)
                                {
                                    starValueLen -= starLen;
                                }
                                // Characters are cut off the front: first 2, then the excess width
                                // divided by the average character width, plus 2, measuring after
                                // each cut. For example, with a room of 147 and 30 characters 240
                                // wide, cutting 2 leaves 28 at 224; then (224 - 147) / 8 = 9, plus
                                // 2, cuts 11, leaving 17 at about 136, which fits. If the text
                                // runs out first, the run keeps its full text.
                                for (int intStr = 2; intStr < starText.Length; intStr = (int)((starValueTextSize - starValueLen) / (starValueTextSize / starText.Length)) + 2)
                                {
                                    starText = starText.Substring(intStr);
                                    starValueTextSize = tb.MeasureTextWidth(starText);
                                    if (starValueTextSize <= starValueLen)
                                    {
                                        (list[0] as Run).Text = (tb.StartMark ?? string.Empty).ToString() + "..." + starText;
                                        break;
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(tb.StartMark))
                            {
                                (list[0] as Run).Text = tb.StartMark + starText;
                            }

                        }
                    }
                    tb.Inlines.AddRange(list);
                }
            }
        }
        double MeasureTextWidth(string text)
        {
            if (_face == null)
            {
                _face = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            }
            // The width is measured at the element's FontSize with the invariant culture, and
            // trailing spaces count toward it.
            FormattedText ft = new FormattedText(
            text, CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight, _face, this.FontSize, Brushes.Black);
            return ft.WidthIncludingTrailingWhitespace;
        }
        public HighlightTextBlock()
        {
        }
        /// <summary>
        /// Static brushes are shared by every instance and rebuilt when a highlight is built with a
        /// different HighLightBrush or HightLightBgBrush than they came from.
        /// </summary>
        static Brush _b = null;
        static Brush _bgb = null;
        static string _bSource = null;
        static string _bgbSource = null;

        private static void CreateHighLightText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.CreateHighLightText(tb, tb.DisplayText);
            }
        }
        private void CreateHighLightText(HighlightTextBlock tb, string text)
        {
            try
            {
                // Empty text returns early and leaves what is shown unchanged.
                if (string.IsNullOrEmpty(text)) return;
                // With no key, or a key not found (ignoring case under the current culture), the
                // text is shown plainly and TextLine is not touched.
                if (string.IsNullOrEmpty(tb.Key) || text.IndexOf(tb.Key, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    tb.Text = text;
                    return;
                }
                var textLines = new List<Inline>();
                if (tb.SearchCount <= 1)
                {
                    // this and tb are the same instance here, since every caller passes the block
                    // it is invoked on.
                    CreateKeyItem(this, text, tb.Key, textLines);
                }
                else
                {
                    var lastParagraph = new Run(string.Format("{0}", tb.SearchCount));
                    textLines.Add(lastParagraph);
                }
                tb.TextLine = textLines;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                lastDisplaText = tb.DisplayText;
                lastKey = tb.Key;
            }
        }

        private static void CreateKeyItem(HighlightTextBlock tb, string result, string key, List<Inline> lines)
        {
            // Line breaks and tabs are removed so the runs form one line; a lone carriage return
            // stays.
            result = result.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
            // Each cached brush is re-parsed only when its source string differs from the one it
            // came from, so blocks with equal brush strings reuse one Brush object.
            if (_b == null || _bSource != tb.HighLightBrush) { _b = (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HighLightBrush) ? "#FF0AB3CB" : tb.HighLightBrush); _bSource = tb.HighLightBrush; }
            if (_bgb == null || _bgbSource != tb.HightLightBgBrush) { _bgb = (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HightLightBgBrush) ? "Transparent" : tb.HightLightBgBrush); _bgbSource = tb.HightLightBgBrush; }
            var textItems = SplitText(result, key);
            // A single item means the key was not found after the removals, so the whole text
            // becomes one plain run.
            if (textItems.Count == 1)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    var itemMather = new Run(result);
                    lines.Add(itemMather);
                }
            }
            else
            {
                foreach (var textStr in textItems)
                {
                    string keyItem = textStr;
                    if (!string.IsNullOrEmpty(keyItem))
                    {
                        var itemMather = new Run(keyItem);
                        // Matched pieces always get the background, but get the foreground only
                        // when HighLightBrush is set; otherwise they keep the block's foreground.
                        // Empty pieces, such as the one before a match at the very start, are
                        // skipped.
                        if (keyItem.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(tb.HighLightBrush))
                                itemMather.Foreground = _b;

                            itemMather.Background = _bgb;
                        }
                        lines.Add(itemMather);
                    }
                }
            }

        }
        /// <summary>
        /// Splits the text into alternating non-match and match pieces, starting and ending with a
        /// non-match piece that may be empty; matched pieces keep the text's own casing. For
        /// example, "Apple pie apple" with key "apple" gives "", "Apple", " pie ", "apple", "". The
        /// key must be non-empty, since IndexOf of an empty string returns 0 and the loop would not
        /// end; the callers check this first.
        /// </summary>
        private static List<string> SplitText(string result, string key)
        {
            List<string> list = new List<string>();
            var index = 0;
            if ((index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase)) >= 0)
            {
                do
                {
                    string part = result.Substring(0, index);
                    list.Add(part);
                    result = result.Substring(part.Length);
                    var item = result.Substring(0, key.Length);
                    list.Add(item);
                    result = result.Substring(item.Length);
                } while ((index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase)) >= 0);
            }
            list.Add(result);
            return list;
        }
    }
}
