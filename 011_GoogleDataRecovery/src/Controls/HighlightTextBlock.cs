/*
 * Shows DisplayText with each case-insensitive occurrence of Key as its own Run in highlight
 * brushes, and can trim the text before the match with an ellipsis to fit MaxWidth. A change to
 * Key or SearchCount, or any new DisplayText through its coerce callback, calls
 * CreateHighLightText. That method sets plain Text when nothing matches; otherwise it builds runs
 * with SplitText and CreateKeyItem, or a single count run. The runs go into TextLine, whose change
 * callback fits them and replaces Inlines. Converted highlight brushes live in static fields
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GoogleDataRecovery.Controls
{
    /// <summary>
    /// HighlightTextBlock
    /// </summary>
    public class HighlightTextBlock : TextBlock
    {
        /// <summary>
        /// lastDisplaText
        /// </summary>
        private static String lastDisplaText = string.Empty;

        /// <summary>
        /// lastKey
        /// </summary>
        private static String lastKey = string.Empty;

        /// <summary>
        /// Shared by every instance and rebuilt when a highlight is built with a different
        /// HighLightBrush or HightLightBgBrush than the cached brushes came from.
        /// </summary>
        private static System.Windows.Media.Brush _b = null;

        /// <summary>
        /// Cached background brush, paired with _bgbSource as _b is with _bSource.
        /// </summary>
        private static System.Windows.Media.Brush _bgb = null;

        /// <summary>
        /// The HighLightBrush string that _b came from. Because it starts as null, it differs from
        /// any property value, so the first build converts.
        /// </summary>
        private static string _bSource = null;

        private static string _bgbSource = null;

        /// <summary>
        /// Built on the first width measurement from the font properties at that moment, and reused
        /// afterwards.
        /// </summary>
        private Typeface _face;

        /// <summary>
        /// KeyProperty
        /// </summary>
        public static readonly DependencyProperty KeyProperty = System.Windows.DependencyProperty.Register(
            "Key",
            typeof(string),
            typeof(HighlightTextBlock),
            new PropertyMetadata(null, OnKeyPropertyChanged));

        /// <summary>
        /// Key标识
        /// </summary>
        public string Key
        {
            get { return (String)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        /// <summary>
        /// Rebuilds from the current DisplayText; a null or empty one builds nothing.
        /// </summary>
        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me = d as HighlightTextBlock;
            System.Diagnostics.Trace.TraceInformation(me.Key);
            me.CreateHighLightText(me, me.DisplayText);
        }

        private void SetDefault(List<Inline> lines)
        {
            var converter = new BrushConverter();
            var foreground = (System.Windows.Media.Brush)converter.ConvertFromString("#f3f6f9");
            var background = (System.Windows.Media.Brush)converter.ConvertFromString("Transparent");
            if (lines != null && lines.Count > 0)
            {
                foreach (Inline line in lines)
                {
                    if (line is Run)
                    {
                        line.Foreground = foreground;
                        line.Background = background;
                    }
                }
            }
        }

        /// <summary>
        /// StartMarkProperty
        /// </summary>
        public static readonly DependencyProperty StartMarkProperty = System.Windows.DependencyProperty.Register(
    "StartMark",
    typeof(string),
    typeof(HighlightTextBlock));

        /// <summary>
        /// DisplayTextProperty
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = System.Windows.DependencyProperty.Register(
            "DisplayText",
            typeof(string),
            typeof(HighlightTextBlock),
        new PropertyMetadata(null, null, new CoerceValueCallback(ValueCalledBack)));

        /// <summary>
        /// Gets or sets StartMark
        /// </summary>
        public string StartMark
        {
            get { return (String)GetValue(StartMarkProperty); }
            set { SetValue(StartMarkProperty, value); }
        }

        /// <summary>
        /// Gets or sets DisplayText
        /// </summary>
        public string DisplayText
        {
            get { return (String)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        /// <summary>
        /// Coercion serves as a change hook here. It runs on each DisplayText set, builds from the
        /// incoming value while the stored value is still the old one, and returns the value
        /// unchanged. A null value builds nothing.
        /// </summary>
        private static object ValueCalledBack(DependencyObject d, object value)
        {
            if (value == null)
            {
                return value;
            }

            string text = value.ToString();
            var me = d as HighlightTextBlock;
            if (me == null)
            {
                return value;
            }

            me.CreateHighLightText(me, text);
            return value;
        }

        /// <summary>
        /// HighLightBrushProperty
        /// </summary>
        public static readonly DependencyProperty HighLightBrushProperty = System.Windows.DependencyProperty.Register(
            "HighLightBrush",
            typeof(string),
            typeof(HighlightTextBlock),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// HightLightBgBrushProperty
        /// </summary>
        public static readonly DependencyProperty HightLightBgBrushProperty = System.Windows.DependencyProperty.Register(
            "HightLightBgBrush",
            typeof(string),
            typeof(HighlightTextBlock),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Brush text for BrushConverter, such as a color name; an empty string selects the
        /// built-in default.
        /// </summary>
        public string HighLightBrush
        {
            get { return (String)GetValue(HighLightBrushProperty); }
            set { SetValue(HighLightBrushProperty, value); }
        }

        public string HightLightBgBrush
        {
            get { return (String)GetValue(HightLightBgBrushProperty); }
            set { SetValue(HightLightBgBrushProperty, value); }
        }

        /// <summary>
        /// SearchCountProperty
        /// </summary>
        public static readonly DependencyProperty SearchCountProperty = DependencyProperty.Register(
            "SearchCount",
            typeof(int),
            typeof(HighlightTextBlock),
            new PropertyMetadata(0, CreateHighLightText));

        /// <summary>
        /// SearchCount
        /// </summary>
        public int SearchCount
        {
            get { return (int)GetValue(SearchCountProperty); }
            set { SetValue(SearchCountProperty, value); }
        }

        /// <summary>
        /// TextLineProperty
        /// </summary>
        public static readonly DependencyProperty TextLineProperty = DependencyProperty.Register(
            "TextLine",
            typeof(List<Inline>),
            typeof(HighlightTextBlock),
            new PropertyMetadata(null, OnTextLinesPropertychangedchanged));

        /// <summary>
        /// TextLine
        /// </summary>
        public List<Inline> TextLine
        {
            get { return (List<Inline>)GetValue(TextLineProperty); }
            set { SetValue(TextLineProperty, value); }
        }

        /// <summary>
        /// IsLongTextProperty
        /// </summary>
        public static readonly DependencyProperty IsLongTextProperty = DependencyProperty.Register(
            "IsLongText",
            typeof(bool),
            typeof(HighlightTextBlock),
            new PropertyMetadata(false));

        /// <summary>
        /// IsLongText
        /// </summary>
        public bool IsLongText
        {
            get { return (bool)GetValue(IsLongTextProperty); }
            set { SetValue(IsLongTextProperty, value); }
        }

        /// <summary>
        /// 设置TextLine属性
        /// </summary>
        private static void OnTextLinesPropertychangedchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Replaces Inlines with the new runs after fitting them to MaxWidth. While MaxWidth
            // keeps its default of positive infinity, neither width test below trims, so only
            // StartMark is added.
            var me = d as HighlightTextBlock;
            if (me != null)
            {
                me.Inlines.Clear();
                var lines = e.NewValue as List<Inline>;
                if (lines != null)
                {
                    ////加省略号
                    var key = me.Key;
                    // Fitting applies only with at least two runs, which needs a match plus other
                    // text. The single count run, or text equal to the key, is added as is.
                    if (lines.Count >= 2 && lines[0].Equals(key) == false)
                    {
                        var dotWidth = me.MeasureTextWidth("...") + 1;
                        var keyWidth = me.MeasureTextWidth(key);

                        //如果关键词的长度大于最长限制，只显示关键词
                        if (keyWidth + dotWidth >= me.MaxWidth)
                        {
                            string lastKeyWord = string.Empty;
                            if (lines.Count > 0)
                            {
                                lastKeyWord = (lines[0] as Run).Text;
                            }

                            lines.Clear();
                            // The ellipsis appears only when the first run is not exactly the key,
                            // a comparison that is case-sensitive.
                            if (!lastKeyWord.Equals(key))
                            {
                                lines.Add(new Run("..."));
                            }
                            // Shows the key alone, in the cached brushes if CreateKeyItem built
                            // them, otherwise in brushes converted from the properties or their
                            // defaults.
                            lines.Add(new Run(key)
                            {
                                Foreground = _b == null ? new BrushConverter().ConvertFromString(string.IsNullOrEmpty(me.HighLightBrush) ? "#FF0AB3CB" : me.HighLightBrush) as System.Windows.Media.Brush : _b,
                                Background = _bgb == null ? new BrushConverter().ConvertFromString(string.IsNullOrEmpty(me.HightLightBgBrush) ? "Transparent" : me.HightLightBgBrush) as System.Windows.Media.Brush : _bgb
                            });
                        }
                        else
                        {
                            //关键词左右各预留一个省略号的位置以及空白位
                            var remainWidth = me.MaxWidth - keyWidth;
                            // StartMark is drawn before the first run, so its width also comes out
                            // of that run's room.
                            if (!string.IsNullOrEmpty(me.StartMark))
                            {
                                var startWidth = me.MeasureTextWidth(me.StartMark);
                                remainWidth -= startWidth;
                            }

                            //是否大于预留出来的长度
                            string leftText = (lines[0] as Run).Text.ToString();
                            // Only an over-long leading run is cut. It gives up room for its
                            // leading ellipsis, and for one more ellipsis width when a run follows
                            // the key.
                            if (me.MeasureTextWidth(leftText) > remainWidth)
                            {
                                //在大于remainWidth的情况下再减去dotWidth
                                remainWidth -= dotWidth;

                                //右边有预期词
                                if (lines.Count > 2)
                                {
                                    remainWidth -= dotWidth;
                                }

                                // Cuts characters off the front until the rest fits, then prefixes
                                // StartMark and the ellipsis, and each pass cuts from the already
                                // shortened text. With room for 100, a 40-character run 200 wide
                                // first loses 2 characters (38 left at 190), then (190 - 100) / 5
                                // + 2 = 20 more, leaving 18 at 90, which fits. If a cut count
                                // reaches the remaining length, the loop ends and the run keeps
                                // its full text.
                                for (int i = 2; i < leftText.Length;)
                                {
                                    leftText = leftText.Substring(i);
                                    double wdith = me.MeasureTextWidth(leftText);
                                    if (wdith <= remainWidth)
                                    {
                                        (lines[0] as Run).Text = (me.StartMark ?? string.Empty).ToString() + "..." + leftText;
                                        break;
                                    }
                                    i = (int)(((wdith - remainWidth)/(wdith/leftText.Length)) + 2);
                                }
                            }
                            else if (!string.IsNullOrEmpty(me.StartMark))
                            {
                                (lines[0] as Run).Text = me.StartMark + leftText;
                            }
                        }
                    }

                    // The list's Inline objects themselves are added, which is why
                    // CreateHighLightText builds a new list each time.
                    me.Inlines.AddRange(lines);
                }
            }
        }

        /// <summary>
        /// 计算字符串宽度
        /// </summary>
        private double MeasureTextWidth(string text)
        {
            if (_face == null)
            {
                _face = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            }
            FormattedText ft = new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, _face, this.FontSize, Brushes.Black);
            // Trailing spaces count toward the width, so a cut that leaves a space at the end
            // still measures it.
            return ft.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// 创建高亮文字
        /// </summary>
        private static void CreateHighLightText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // SearchCount change handler: rebuilds from the current DisplayText.
            var me = d as HighlightTextBlock;
            if (me != null)
            {
                me.CreateHighLightText(me, me.DisplayText);
            }
        }

        /// <summary>
        /// 创建高亮文字
        /// </summary>
        private void CreateHighLightText(HighlightTextBlock tb, string text)
        {
            // Empty text builds nothing. A missing key or no case-insensitive match sets plain
            // Text. A SearchCount of 0 or 1 yields highlighted runs, and a higher count yields one
            // run with the number, such as "3".
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                if (string.IsNullOrEmpty(tb.Key) || text.IndexOf(tb.Key, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    tb.Text = text;
                    return;
                }

                var nodes = new List<Inline>();

                if (tb.SearchCount <= 1)
                {
                    CreateKeyItem(this, text, tb.Key, nodes);
                }
                else
                {
                    var item = new Run(string.Format("{0}", tb.SearchCount));
                    nodes.Add(item);
                }

                // The list is new on each call, so TextLine always changes and its callback always
                // runs.
                tb.TextLine = nodes;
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

        /// <summary>
        /// Strips line breaks and tabs, refreshes the shared brushes when the brush strings differ
        /// from those cached, and turns SplitText's pieces into runs. Only matching pieces get the
        /// background, and the foreground only when HighLightBrush is non-empty.
        /// </summary>
        private static void CreateKeyItem(HighlightTextBlock tb, string result, string key, List<Inline> lines)
        {
            result = result.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
            // The first call always converts. Later calls reconvert only when HighLightBrush
            // differs from _bSource, and every instance uses the result.
            if (_b == null || _bSource != tb.HighLightBrush)
            {
                _b = new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HighLightBrush) ? "#FF0AB3CB" : tb.HighLightBrush) as System.Windows.Media.Brush;
                _bSource = tb.HighLightBrush;
            }

            if (_bgb == null || _bgbSource != tb.HightLightBgBrush)
            {
                _bgb = new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HightLightBgBrush) ? "Transparent" : tb.HightLightBgBrush) as System.Windows.Media.Brush;
                _bgbSource = tb.HightLightBgBrush;
            }

            List<string> cols = SplitText(result, key);
            // One piece means no match survives the stripping, for example a key that contains a
            // line break, so the text becomes a single plain run.
            if (cols.Count == 1)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    var item = new Run(result);
                    lines.Add(item);
                }
            }
            else
            {
                foreach (string s in cols)
                {
                    // SplitText yields empty pieces where matches touch each other or the ends,
                    // and these are skipped.
                    if (!string.IsNullOrEmpty(s))
                    {
                        var item = new Run(s);
                        // Pieces alternate between text and match, and this case-insensitive test
                        // picks out the matches.
                        if (s.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(tb.HighLightBrush))
                            {
                                item.Foreground = _b;
                            }

                            item.Background = _bgb;
                        }
                        lines.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 处理关键词
        /// </summary>
        private static List<string> SplitText(string result, string key)
        {
            // Returns an odd-length list that alternates text and match, keeping the text's own
            // case: "abcABCx" with key "abc" gives "", "abc", "", "ABC", "x". Key must be
            // non-empty, since an empty key matches at 0 each time and the loop would never
            // advance.
            List<string> cols = new List<string>();
            int index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);

            //寻找关键词出现的位置
            while (index >= 0)
            {
                string left = result.Substring(0, index);
                cols.Add(left);
                result = result.Substring(left.Length);

                string mid = result.Substring(0, key.Length);
                cols.Add(mid);
                result = result.Substring(mid.Length);

                index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);
            }

            cols.Add(result);
            return cols;
        }
    }
}
