/*
 * A TextBlock that shows DisplayText with each case-insensitive match of Key in highlight colours,
 * or shows the SearchCount number instead when that is above one. Changes to DisplayText (through
 * its coerce callback), Key or SearchCount rebuild a list of Run inlines and assign it to
 * TextLine. The TextLine change handler then shortens long leading text with "..." so the key
 * stays within MaxWidth, and copies the runs into Inlines.
 */
namespace BusinessDataRecovery.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;

	public class HighlightTextBlock : TextBlock
	{
		public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key",
			typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(null, OnKeyPropertyChanged));

		/// <summary>
		/// 设置高亮字符串(且目标不区分大小写)。
		/// </summary>
		public string Key
		{
			get { return (string)GetValue(KeyProperty); }
			set { SetValue(KeyProperty, value); }
		}

		public static readonly DependencyProperty StartMarkProperty = DependencyProperty.Register("StartMark",
			 typeof(string), typeof(HighlightTextBlock));

		/// <summary>
		/// This property uses a coerce callback, so the new value reaches ValueCalledBack before
		/// the property holds it. That is why the value is passed to CreateHighLightText explicitly
		/// instead of reading DisplayText.
		/// </summary>
		public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText",
			typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(null, null, ValueCalledBack));

		private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighlightTextBlock htb = d as HighlightTextBlock;
			// Rebuilds from the current DisplayText; a null or empty text simply clears Text.
			htb.CreateHighLightText(htb, htb.DisplayText);
		}

		/// <summary>
		/// Gives every Run in the list the fixed #f3f6f9 foreground and a transparent background.
		/// Other inline kinds are skipped, and a null or empty list is left alone.
		/// </summary>
		private void SetDefault(List<Inline> lines)
		{
			var brushConverter = new BrushConverter();
			Brush brush = (Brush)brushConverter.ConvertFromString("#f3f6f9");
			Brush brushb = (Brush)brushConverter.ConvertFromString("Transparent");
			if (lines?.Count > 0)
			{
				foreach (var item in lines)
				{
					if (item is Run)
					{
						item.Foreground = brush;
						item.Background = brushb;
					}
				}
			}
		}

		public string StartMark
		{
			get { return (string)GetValue(StartMarkProperty); }
			set { SetValue(StartMarkProperty, value); }
		}

		public string DisplayText
		{
			get { return (string)GetValue(DisplayTextProperty); }
			set { SetValue(DisplayTextProperty, value); }
		}

		private static object ValueCalledBack(DependencyObject d, object value)
		{
			// A null value returns before any rebuild, so the previously built content stays on
			// screen.
			if (value == null) return value;
			string v = value.ToString();
			HighlightTextBlock htb = d as HighlightTextBlock;
			if (htb == null)
			{
				return value;
			}
			htb.CreateHighLightText(htb, v);
			return value;
		}

		public string HighLightBrush
		{
			get { return (string)GetValue(HighLightBrushProperty); }
			set { SetValue(HighLightBrushProperty, value); }
		}

		public string HightLightBgBrush
		{
			get { return (string)GetValue(HightLightBgBrushProperty); }
			set { SetValue(HightLightBgBrushProperty, value); }
		}

		public int SearchCount
		{
			get { return (int)GetValue(SearchCountProperty); }
			set { SetValue(SearchCountProperty, value); }
		}

		public List<Inline> TextLine
		{
			get { return (List<Inline>)GetValue(TextLineProperty); }
			set { SetValue(TextLineProperty, value); }
		}

		public bool IsLongText
		{
			get { return (bool)GetValue(IsLongTextProperty); }
			set { SetValue(IsLongTextProperty, value); }
		}

		public static readonly DependencyProperty HighLightBrushProperty = DependencyProperty.Register("HighLightBrush",
			 typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty HightLightBgBrushProperty = DependencyProperty.Register("HightLightBgBrush",
			 typeof(string), typeof(HighlightTextBlock), new PropertyMetadata(string.Empty));

		/// <summary>
		/// A SearchCount change rebuilds the content through the static CreateHighLightText
		/// overload.
		/// </summary>
		public static readonly DependencyProperty SearchCountProperty = DependencyProperty.Register("SearchCount",
			 typeof(int), typeof(HighlightTextBlock), new PropertyMetadata(0, CreateHighLightText));

		public static readonly DependencyProperty IsLongTextProperty = DependencyProperty.Register("IsLongText",
			 typeof(bool), typeof(HighlightTextBlock), new PropertyMetadata(false));

		/// <summary>
		/// Assigning TextLine is what replaces the visible inlines, through
		/// OnTextLinesPropertychangedchanged.
		/// </summary>
		public static readonly DependencyProperty TextLineProperty = DependencyProperty.Register("TextLine",
			 typeof(List<Inline>), typeof(HighlightTextBlock), new PropertyMetadata(null, OnTextLinesPropertychangedchanged));

		/// <summary>
		/// These fields are static, so the cached highlight brushes are shared by every instance;
		/// they are rebuilt when a control builds runs with a different HighLightBrush or
		/// HightLightBgBrush than they came from.
		/// </summary>
		private static string lastDisplaText = string.Empty;
		private static string lastKey = string.Empty;
		private static Brush _b = null;
		private static Brush _bgb = null;
		private static string _bSource = null;
		private static string _bgbSource = null;

		/// <summary>
		/// Clears Inlines and then adds the new runs. When the list has at least two entries
		/// (leading text followed by a match), the list is first fitted into MaxWidth.
		/// </summary>
		private static void OnTextLinesPropertychangedchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighlightTextBlock htb = d as HighlightTextBlock;
			if (htb != null)
			{
				htb.Inlines.Clear();
				var lines = e.NewValue as List<Inline>;
				if (lines != null)
				{
					var key = htb.Key;
					//需要判断是否在开头。
					if (lines.Count >= 2 && !lines[0].Equals(key))
					{
						var appendTxt = "...";
						var appendTxtWidth = htb.MeasureTextWidth(appendTxt) + 1;
						double keyWidth = htb.MeasureTextWidth(key);
						// If the key plus "..." cannot fit, the list is reduced to an optional
						// "..." and one highlighted key run. For example, with MaxWidth 100, a key
						// width of 95 and a "..." width of 10, 105 >= 100 triggers this path. The
						// "..." is omitted when the first run's text equals the key.
						if (keyWidth + appendTxtWidth >= htb.MaxWidth)
						{
							string txt = string.Empty;
							if (lines.Count > 0)
							{
								txt = (lines[0] as Run).Text;
							}
							lines.Clear();
							if (!txt.Equals(key))
							{
								lines.Add(new Run("..."));
							}
							lines.Add(new Run(key)
							{
								Foreground = _b == null ? (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(htb.HighLightBrush) ? "#FF0AB3CB" : htb.HighLightBrush) : _b,
								Background = _bgb == null ? (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(htb.HightLightBgBrush) ? "Transparent" : htb.HightLightBgBrush) : _bgb
							});
						}
						else
						{
							// Width left for the leading text is MaxWidth minus the key width, and
							// minus the StartMark width when a StartMark is set.
							var txtpWidth = htb.MaxWidth - keyWidth;
							if (!string.IsNullOrEmpty(htb.StartMark))
							{
								double a = htb.MeasureTextWidth(htb.StartMark);
								txtpWidth -= a;
							}
							string txt = (lines[0] as Run).Text.ToString();
							double txtWidth = htb.MeasureTextWidth(txt);
							if (txtWidth > txtpWidth)
							{
								// When the leading text is too wide, room is reserved for one
								// "..." and reserved again when the list has more than two runs.
								txtpWidth -= appendTxtWidth;
								if (lines.Count > 2)
								{
									txtpWidth -= appendTxtWidth;
								}
								// Cuts leading characters, estimating the next cut from the
								// average character width. For example, a 40-character text of
								// width 200 with 120 available first loses 2 characters; if the
								// rest measures 190, the next index is (190-120)/(190/38)+2 = 16.
								// If the index reaches the remaining length first, the run keeps
								// its original text.
								for (int i = 2; i < txt.Length; i = (int)(((txtWidth - txtpWidth) / (txtWidth / txt.Length)) + 2))
								{
									txt = txt.Substring(i);
									txtWidth = htb.MeasureTextWidth(txt);
									if (txtWidth <= txtpWidth)
									{
										(lines[0] as Run).Text = (htb.StartMark ?? string.Empty).ToString() + "..." + txt;
										break;
									}
								}
							}
							else if (!string.IsNullOrEmpty(htb.StartMark))
							{
								(lines[0] as Run).Text = htb.StartMark + txt;
							}
						}
					}
					htb.Inlines.AddRange(lines);
				}
			}
		}
		private Typeface _face;

		/// <summary>
		/// Measures text width in this control's font, including trailing spaces. The Typeface is
		/// built on first use and kept, so later font property changes do not affect measurements.
		/// </summary>
		private double MeasureTextWidth(string text)
		{
			if (_face == null)
			{
				_face = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
			}
			FormattedText formatted = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, _face, FontSize, Brushes.Black);
			return formatted.WidthIncludingTrailingWhitespace;
		}

		/// <summary>
		/// Static overload used as the SearchCount change callback; it rebuilds from the current
		/// DisplayText.
		/// </summary>
		private static void CreateHighLightText(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HighlightTextBlock htb = d as HighlightTextBlock;

			if (htb != null)
			{
				htb.CreateHighLightText(htb, htb.DisplayText);
			}

		}

		private void CreateHighLightText(HighlightTextBlock tb, string text)
		{
			try
			{
				if (string.IsNullOrEmpty(text))
				{
					tb.Text = string.Empty;
					return;
				}

				// With no key, or no match under the current culture ignoring case, plain Text is
				// set and no runs are built.
				if (string.IsNullOrEmpty(tb.Key) || text.IndexOf(tb.Key, StringComparison.CurrentCultureIgnoreCase) < 0)
				{
					tb.Text = text;
					return;
				}

				var lines = new List<Inline>();

				// A count of zero or one builds highlighted segments. A larger count replaces the
				// content with just that number; for example, SearchCount 3 shows "3".
				if (tb.SearchCount <= 1)
				{
					CreateKeyItem(this, text, tb.Key, lines);
				}
				else
				{
					var t = new Run(string.Format("{0}", tb.SearchCount));
					lines.Add(t);
				}

				// A new list is assigned each time, so the TextLine change handler runs and
				// displays the runs.
				tb.TextLine = lines;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// The shared static fields record the last text and key even after an early return
				// or an exception.
				lastDisplaText = tb.DisplayText;
				lastKey = tb.Key;
			}
		}

		private static void CreateKeyItem(HighlightTextBlock tb, string result, string key, List<Inline> lines)
		{
			// 将换行符、制表符等去掉，防止处理的时候进入死循环；
			result = result.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);

			// Empty brush strings fall back to #FF0AB3CB for the foreground and Transparent for
			// the background.
			if (_b == null || _bSource != tb.HighLightBrush) { _b = (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HighLightBrush) ? "#FF0AB3CB" : tb.HighLightBrush); _bSource = tb.HighLightBrush; }
			if (_bgb == null || _bgbSource != tb.HightLightBgBrush) { _bgb = (Brush)new BrushConverter().ConvertFromString(string.IsNullOrEmpty(tb.HightLightBgBrush) ? "Transparent" : tb.HightLightBgBrush); _bgbSource = tb.HightLightBgBrush; }
			List<string> resultList = SplitText(result, key);

			// A single part means no match remains after line breaks and tabs are stripped. For
			// example, text "ab\ncd" with key "b\nc" passes the earlier check, but "abcd" has no
			// match, so the whole text becomes one plain run.
			if (resultList.Count == 1)
			{
				if (!string.IsNullOrEmpty(result))
				{
					var t = new Run(result);
					lines.Add(t);
				}
				return;
			}

			foreach (string item in resultList)
			{
				var s = item;
				if (!string.IsNullOrEmpty(s))
				{
					var r = new Run(s);
					// Parts equal to the key, ignoring case, are the matches. They always get the
					// cached background, but get the highlight foreground only when HighLightBrush
					// is set; otherwise they keep the inherited foreground.
					if (s.Equals(key, StringComparison.CurrentCultureIgnoreCase))
					{
						if (!string.IsNullOrEmpty(tb.HighLightBrush)) r.Foreground = _b;
						r.Background = _bgb;
					}
					lines.Add(r);
				}
			}
		}

		/// <summary>
		/// Splits the text into alternating parts: text before a match, the match in its original
		/// casing, and so on, ending with the remainder; parts may be empty. For example, "abXcx"
		/// with key "x" gives "ab", "X", "c", "x", "". The key is non-empty here because callers
		/// check it first.
		/// </summary>
		private static List<string> SplitText(string result, string key)
		{
			var textParts = new List<string>();
			var index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);
			while (index >= 0)
			{
				var first = result.Substring(0, index);
				textParts.Add(first);
				result = result.Substring(first.Length);

				var second = result.Substring(0, key.Length);
				textParts.Add(second);
				result = result.Substring(second.Length);
				index = result.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);
			}
			textParts.Add(result);
			return textParts;
		}
	}
}
