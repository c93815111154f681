// Stand-in for the outside library TS.MvvmLight: a TextBlock whose occurrences of Keyword in its
// Text are links; clicking one raises KeywordClick with that keyword.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TS.MvvmLight.Common.Controls
{
    public delegate void KeywordRoutedEventHandler(object sender, KeywordRoutedEventArgs e);

    public class KeywordRoutedEventArgs : RoutedEventArgs
    {
        public KeywordRoutedEventArgs(RoutedEvent routedEvent, object source, string keyword)
            : base(routedEvent, source)
        {
            Keyword = keyword;
        }

        public string Keyword { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((KeywordRoutedEventHandler)genericHandler)(genericTarget, this);
        }
    }

    public class KeywordTextBlock : TextBlock
    {
        public static readonly DependencyProperty KeywordProperty =
            DependencyProperty.Register("Keyword", typeof(string), typeof(KeywordTextBlock), new PropertyMetadata(null, OnTextOrKeywordChanged));

        public static readonly RoutedEvent KeywordClickEvent =
            EventManager.RegisterRoutedEvent("KeywordClick", RoutingStrategy.Bubble, typeof(KeywordRoutedEventHandler), typeof(KeywordTextBlock));

        private bool building;

        static KeywordTextBlock()
        {
            TextProperty.OverrideMetadata(typeof(KeywordTextBlock), new FrameworkPropertyMetadata(string.Empty, OnTextOrKeywordChanged));
        }

        public string Keyword
        {
            get { return (string)GetValue(KeywordProperty); }
            set { SetValue(KeywordProperty, value); }
        }

        public event KeywordRoutedEventHandler KeywordClick
        {
            add { AddHandler(KeywordClickEvent, value); }
            remove { RemoveHandler(KeywordClickEvent, value); }
        }

        private static void OnTextOrKeywordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((KeywordTextBlock)d).BuildInlines();
        }

        private void BuildInlines()
        {
            string text = Text;
            string keyword = Keyword;
            if (building || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(keyword) || !text.Contains(keyword))
                return;
            building = true;
            try
            {
                Inlines.Clear();
                int start = 0, index;
                while ((index = text.IndexOf(keyword, start, StringComparison.Ordinal)) >= 0)
                {
                    if (index > start)
                        Inlines.Add(new Run(text.Substring(start, index - start)));
                    Hyperlink link = new Hyperlink(new Run(keyword));
                    link.Click += (s, e) => RaiseEvent(new KeywordRoutedEventArgs(KeywordClickEvent, this, keyword));
                    Inlines.Add(link);
                    start = index + keyword.Length;
                }
                if (start < text.Length)
                    Inlines.Add(new Run(text.Substring(start)));
            }
            finally
            {
                building = false;
            }
        }
    }
}
