/*
 * Caps long text in a HighlightTextBlock at MaxLineCount lines. A Loaded handler measures one
 * line's height with a GDI font built from the block's font family. When the rendered height holds
 * more lines than that, it shortens Height and sets IsLongText. MaxLineCount and MaxWidth are
 * plain stored settings.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Media;
using WhatsApp.Controls;
using DeleteDataRecover.Controls;
using System.Drawing;
using Font = System.Drawing.Font;
using FontFamily = System.Drawing.FontFamily;
namespace WhatsApp.Behaviors
{
    public class LongTextBehavior : Behavior<FrameworkElement>
    {
        private int maxLineCount;
        private double maxWidth;

        public int MaxLineCount
        {
            get
            {
                return maxLineCount;
            }
            set
            {
                this.maxLineCount = value;
            }
        }

        public double MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                this.maxWidth = value;
            }
        }

        protected override void OnAttached()
        {
            FrameworkElement tb = this.AssociatedObject;
            base.OnAttached();

        }



        private void Tb_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            string text = tb.DisplayText;
             
            // Null, empty and under-256-character text is left alone, so only long text is
            // measured.
            if (string.IsNullOrEmpty(text)) { return; }

            if (text.Length<256)
            {
                return;
            }

            FontFamily ff = new FontFamily(tb.FontFamily.ToString());
            Font fontGDI = new Font(ff, 16, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
            int cellHeight = ff.GetCellAscent(System.Drawing.FontStyle.Regular);
            // Line height is 16 px scaled by cell ascent over em height, e.g. 16 × 1854 / 2048 ≈
            // 14.5 px.
            var realLineHeight = fontGDI.Size * cellHeight / ff.GetEmHeight(System.Drawing.FontStyle.Regular);


            // At 14.5 px per line and MaxLineCount 3, a 60 px block counts about 4.1 lines, so
            // Height becomes 43.5 px.
            if ((tb.ActualHeight / realLineHeight) > MaxLineCount) //第一阶段判断最好用高度判断
            {
                tb.Height = realLineHeight * MaxLineCount;
                tb.IsLongText = true;
            }

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();


        }

    }
}
