/*
 * Stacks item containers vertically and realizes them page by page, starting from the end of the
 * item list and moving back as the view scrolls up. Setting ChildCount splits the items into pages
 * of PageSize and selects the last page. MeasureOverride then generates that page's containers,
 * records each one in the childs table and calls UpdateScrollInfo. UpdateScrollInfo sums the
 * recorded heights into ExtentHeight and moves VerticalOffset by any growth. SetVerticalOffset
 * clamps scroll requests; a request at the top steps back one page and asks for a new measure.
 * ArrangeOverride lays the realized children out top to bottom, shifted up by VerticalOffset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GoogleDataRecovery.Controls
{
    public class CustomVirtualizingStackPanel : VirtualizingPanel, IScrollInfo
    {
        public CustomVirtualizingStackPanel()
        {
            // The ChildCount callback divides by PageSize, so it must be nonzero before ChildCount
            // is first set.
            this.PageSize = 5;
        }

        #region 属性
        /// <summary>
        /// Setting ChildCount resets paging: the page count, the current page (the last one) and
        /// the container table, which keeps its entries only when items were added.
        /// </summary>
        public static readonly DependencyProperty ChildCountProperty = DependencyProperty.Register("ChildCount", typeof(int), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(0, ChildCountPropertyChangedCallback));

        public static readonly DependencyProperty ChangeSelectProperty = DependencyProperty.Register("ChangeSelect", typeof(bool?), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(null, ChangeSelectPropertyChangedCallback));

        public static readonly DependencyProperty IsFinishedProperty = DependencyProperty.Register("IsFinished", typeof(bool), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(false, IsFinishedPropertyChangedCallback));


        /// <summary>
        /// ChildCountProperty
        /// </summary>
        int totalCount = 0;

        /// <summary>
        /// The page whose items GetVisibleRange yields. The last page holds the items at the end of
        /// the list and page 0 the first ones. SetVerticalOffset only ever lowers it.
        /// </summary>
        int _pageIndex = 0;

        /// <summary>
        /// The ceiling of ChildCount / PageSize, which is also the row count of childs.
        /// </summary>
        int _pageCount = 0;


        /// <summary>
        /// Child
        /// </summary>
        System.Windows.UIElement[,] childs;

        /// <summary>
        /// CanVerticallyScroll
        /// </summary>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// CanHorizontallyScroll
        /// </summary>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// ExtentWidth
        /// </summary>
        public double ExtentWidth { get; set; }

        /// <summary>
        /// ExtentHeight
        /// </summary>
        public double ExtentHeight { get; set; }

        /// <summary>
        /// ViewportWidth
        /// </summary>
        public double ViewportWidth { get; set; }

        /// <summary>
        /// ViewportHeight
        /// </summary>
        public double ViewportHeight { get; set; }

        /// <summary>
        /// HorizontalOffset
        /// </summary>
        public double HorizontalOffset { get; set; }

        /// <summary>
        /// VerticalOffset
        /// </summary>
        public double VerticalOffset { get; set; }

        /// <summary>
        /// PageSize
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// _scrollOwner
        /// </summary>
        private ScrollViewer _scrollOwner;

        /// <summary>
        /// ScrollOwner
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get
            {
                return _scrollOwner;
            }
            set
            {
                _scrollOwner = value;
            }
        }

        /// <summary>
        /// ChildCount
        /// </summary>
        public int ChildCount
        {
            get
            {
                return (int)GetValue(ChildCountProperty);
            }
            set
            {
                SetValue(ChildCountProperty, value);
            }
        }

        public bool? ChangeSelect
        {
            get
            {
                return (bool?)GetValue(ChangeSelectProperty);
            }
            set
            {
                SetValue(ChangeSelectProperty, value);
            }
        }

        private static void ChangeSelectPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool? value = (bool?)e.NewValue;
        }

        private static void IsFinishedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool value = (bool)e.NewValue;
        }

        public bool IsFinished
        {
            get
            {
                return (bool)GetValue(IsFinishedProperty);
            }
            set
            {
                SetValue(IsFinishedProperty, value);
            }
        }

        private static void ChildCountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomVirtualizingStackPanel vsp = d as CustomVirtualizingStackPanel;
            int childCount = (int)e.NewValue;
            // Ceiling division: 12 items with PageSize 5 give 12 / 5 + 1 = 3 pages, while 10 items
            // give exactly 2.
            if (childCount % vsp.PageSize == 0)
            {
                vsp._pageCount = childCount / vsp.PageSize;
            }
            else
            {
                vsp._pageCount = (childCount / vsp.PageSize) + 1;
            }

            vsp.totalCount = childCount;
            // Starting at the last page makes the first measure realize the items at the end of
            // the list; with 12 items that is page 2.
            vsp._pageIndex = vsp._pageCount == 0 ? 0 : vsp._pageCount - 1;
            // One slot per item, PageSize to a row. UpdateScrollInfo sums the heights held here.
            // Items added to a list whose containers are still realized keep the held entries,
            // the extent and the offset.
            UIElement[,] oldChilds = vsp.childs;
            double oldExtentHeight = vsp.ExtentHeight;
            double oldVerticalOffset = vsp.VerticalOffset;
            vsp.childs = new UIElement[vsp._pageCount, vsp.PageSize];

            // Unless kept below, the extent is zero, so the next UpdateScrollInfo treats the whole
            // realized height as newly added.
            vsp.VerticalOffset = 0;
            vsp.ExtentHeight = 0;
            vsp.SetVerticalOffset(0);
            // SetVerticalOffset returns at once on the zero extent, so the measure that rebuilds
            // the extent is asked for here.
            vsp.InvalidateMeasure();
            // InvalidateMeasure only queues a layout pass, so restoring the values here still
            // happens before the measure runs.
            if (oldChilds != null && childCount > (int)e.OldValue && vsp.VisualChildrenCount > 0)
            {
                // Array.Copy walks both rectangular arrays in row-major order. While PageSize is
                // unchanged, each old [page, slot] therefore lands at the same [page, slot]; for
                // example, [1, 3] is element 8 in both.
                Array.Copy(oldChilds, vsp.childs, oldChilds.Length);
                vsp.ExtentHeight = oldExtentHeight;
                vsp.VerticalOffset = oldVerticalOffset;
            }
        }
        #endregion

        #region 重构
        /// <summary>
        /// Realizes containers for the range from GetVisibleRange and inserts each new one into
        /// InternalChildren in item order. Each is measured at the available width with unbounded
        /// height so it reports its full height, and then the scroll data is refreshed. Containers
        /// outside the range are not removed here, so their heights stay in the extent.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            int firstVisibleItemIndex = 0, lastVisibleItemIndex = 0;
            GetVisibleRange(out firstVisibleItemIndex, out lastVisibleItemIndex);

            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            GeneratorPosition startPos = generator.GeneratorPositionFromIndex(firstVisibleItemIndex);
            // An Offset of 0 means a realized container sits at Index. Otherwise the item lies
            // just after the realized container at Index, so its new container goes at Index + 1.
            int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;
            using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                for (int itemIndex = firstVisibleItemIndex; itemIndex <= lastVisibleItemIndex; ++itemIndex, ++childIndex)
                {
                    bool newlyRealized;

                    UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                    // GenerateNext returns null past the last item; the range's upper bound can be
                    // one past the end, for example 12 with 12 items.
                    if (child == null)
                        break;

                    if (newlyRealized)
                    {
                        if (childIndex >= children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(childIndex, child);
                        }
                        // Records the container in its item's own slot so its height counts once
                        // toward the extent.
                        childs[itemIndex / this.PageSize, itemIndex % this.PageSize] = child;
                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        // The child has already been created, let's be sure it's in the right spot
                        if (childIndex < children.Count && children[childIndex] != child)
                        {
                            RemoveInternalChildRange(childIndex, 1);
                        }
                        childs[itemIndex / this.PageSize, itemIndex % this.PageSize] = child;
                    }

                    child.Measure(new Size(constraint.Width, double.PositiveInfinity));
                }
            }

            UpdateScrollInfo(constraint);
            // The panel asks for the whole constraint and reports 0 for an unbounded dimension,
            // because a desired size cannot be infinite.
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        /// <summary>
        /// Stacks children in InternalChildren order at full width and desired height, with the
        /// first one's top at minus VerticalOffset. With an offset of 200, a child whose stack top
        /// is 250 is placed at 50.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator iig = this.ItemContainerGenerator;
            double offset = 0;
            for (int i = 0; i < this.Children.Count; i++)
            {
                var child = this.Children[i];
                int itemIndex = iig.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                // A child the generator cannot map to an item ends arrangement, leaving it and any
                // later children unarranged.
                if (itemIndex < 0) return finalSize;
                var rectangle = new Rect(0, offset - VerticalOffset, finalSize.Width, child.DesiredSize.Height);
                offset += child.DesiredSize.Height;
                child.Arrange(rectangle);
            }
            return finalSize;
        }


        /// <summary>
        /// Sets the extent and viewport from the available size and the childs table, then tells
        /// ScrollOwner to refresh, so ScrollOwner must be set before the first measure.
        /// </summary>
        private void UpdateScrollInfo(Size availableSize)
        {
            ExtentWidth = availableSize.Width;
            if (childs == null)
            {
                // This value only feeds the offset adjustment below, since the loop runs zero
                // times and ExtentHeight is then overwritten with 0.
                ExtentHeight = availableSize.Height;
            }
            double subExtentHeight = 0;
            for (int i = 0; i < _pageCount; i++)
            {
                double temp = 0;
                for (int j = 0; j < PageSize; j++)
                {
                    if (childs[i, j] != null)
                    {
                        temp += childs[i, j].DesiredSize.Height;
                    }
                }
                subExtentHeight += temp;
            }

            // This is the growth in total height since the last update, and when the condition
            // holds it is added to VerticalOffset. Content realized above the current children
            // then leaves those children in place: an extent growing from 300 to 420 moves an
            // offset of 50 to 170. With one page, at most four items, an extent of at most 450 and
            // a sum of at most 500, the offset is left alone.
            double val = subExtentHeight - ExtentHeight;
            if (_pageCount > 1 || ChildCount > 4 || (ExtentHeight > 450 || subExtentHeight > 500))
            {
                VerticalOffset += val;
            }
            ExtentHeight = subExtentHeight;

            ViewportWidth = availableSize.Width;
            ViewportHeight = availableSize.Height;

            ScrollOwner.InvalidateScrollInfo();
        }

        #endregion


        /// <summary>
        /// Clamps the request into the extent and asks for a new measure; nothing happens while
        /// ExtentHeight is 0.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (ExtentHeight == 0)
                return;

            // At or above the top, or when all content fits the viewport, page 0 pins the offset
            // to 0. Any later page instead steps back one page and keeps the offset as given, so
            // the next measure adds the earlier items' height. From page 2, a wheel step to -30
            // becomes page 1, and 250 of new height then gives an offset of 220.
            if (offset <= 0 || ViewportHeight >= ExtentHeight)
            {
                if (_pageIndex == 0)
                {
                    offset = 0;
                }
                else
                {
                    _pageIndex--;
                }
            }
            else if (offset + ViewportHeight >= ExtentHeight)
            {
                offset = ExtentHeight - ViewportHeight;
            }
            VerticalOffset = offset;

            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// CleanUpItems
        /// </summary>
        private void CleanUpItems(int pageIndex)
        {
            var children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            for (int i = pageIndex; i < pageIndex + PageSize; i++)
            {
                GeneratorPosition childGeneratorPos = new GeneratorPosition(0, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(childGeneratorPos);
                generator.Remove(childGeneratorPos, 1);
                RemoveInternalChildRange(itemIndex, 1);
            }

            UpdateScrollInfo(this.DesiredSize);
        }

        /// <summary>
        /// Counts pages back from the end of the list, so page 0 is the partial one. With 12 items
        /// and 3 pages, page 2 gives 7 to 12, page 1 gives 2 to 7, and page 0 gives -3 (raised to
        /// 0) to 2. The upper bound is inclusive and can equal totalCount.
        /// </summary>
        private void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {
            //一开始可见的取最下面一项，（_pageCount - _pageIndex）每项的数量，(_pageCount - _pageIndex - 1)，倒数第二项后面空余的位置
            firstVisibleItemIndex = totalCount - (_pageCount - _pageIndex) * this.PageSize;
            if (firstVisibleItemIndex < 0)
            {
                firstVisibleItemIndex = 0;
            }

            lastVisibleItemIndex = totalCount - (_pageCount - _pageIndex - 1) * this.PageSize;
        }

        #region IScrollInfo
        /// <summary>
        /// Wheel and page steps move the offset by fixed amounts of 30 and 480 through
        /// SetVerticalOffset, so at the top they page back.
        /// </summary>
        public void MouseWheelUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - 30);
        }

        public void MouseWheelDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + 30);
        }

        public void PageUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - 480);
        }

        public void PageDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + 480);
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        public void LineUp()
        {
        }

        public void LineDown()
        {
        }

        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }
        #endregion
    }
}
