/*
 * Virtualizes a vertical list page by page. Items are grouped into pages of PageSize counted back
 * from the end, the panel opens on the last page, and scrolling at or above the top steps back one
 * page at a time. Setting ChildCount recomputes the page count, page index and the childs grid,
 * then asks for a measure. MeasureOverride gets the current page's index range from
 * GetVisibleRange, realizes those containers through the ItemContainerGenerator, records them in
 * childs and calls UpdateScrollInfo, which sums their heights into the extent. ArrangeOverride
 * then stacks the realized children downward, shifted up by VerticalOffset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DeleteDataRecover.Controls
{
    public class CustomVirtualizingStackPanel : VirtualizingPanel, IScrollInfo
    {
        public CustomVirtualizingStackPanel()
        {
            // 最多也就是5个了
            PageSize = 5;
        }

        #region IScrollInfo Members

        /// <summary>
        /// Item count last passed in through ChildCount; GetVisibleRange counts page ranges back
        /// from it.
        /// </summary>
        private int totalCount;

        /// <summary>
        /// Current page, from 0 up to _pageCount - 1. The ChildCount callback puts it on the last
        /// page, and SetVerticalOffset steps it down by one for each call at or above the top.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Number of pages: the item count divided by PageSize, rounded up.
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// 设置垂直滚动条的位置
        /// </summary>
        // @param offset 滚动条的坐标, 0表示最顶部
        public void SetVerticalOffset(double offset)
        {
            // ExtentHeight is 0 until a measure pass has run, and is reset to 0 on each count
            // change that does not keep it.
            if (ExtentHeight == 0)
            {
                // 意味着没有数据, 初始化的时候只会进来这里
                return;
            }

            // The offset is at or above the top, or the content is no taller than the viewport. On
            // page 0 the offset is pinned to 0. On any other page the offset is kept and the page
            // index moves back one, so the next measure realizes the earlier page.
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
            else
            {
                // Clamps at the bottom: with extent 800 and viewport 300, a requested offset of
                // 600 becomes 500.
                if (offset + ViewportHeight >= ExtentHeight)
                {
                    // 意味着接近最底部了
                    offset = ExtentHeight - ViewportHeight;
                }
            }

            VerticalOffset = offset;
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
            // Re-measuring applies the new page index and offset. MeasureOverride ends in
            // UpdateScrollInfo, which may shift VerticalOffset again.
            InvalidateMeasure();
        }
        
        /// <summary>
        /// StackPanel.CanVerticallyScroll. 是否可以垂直滚动
        /// </summary>
        public bool CanVerticallyScroll
        {
            get;
            set;
        }

        /// <summary>
        /// StackPanel.CanHorizontallyScroll
        /// </summary>
        public bool CanHorizontallyScroll
        {
            get;
            set;
        }

        public double ExtentWidth
        {
            get;
            set;
        }
        public double ExtentHeight
        {
            get;
            set;
        }
        public double ViewportWidth
        {
            get;
            set;
        }
        public double ViewportHeight
        {
            get;
            set;
        }
        public double HorizontalOffset
        {
            get;
            set;
        }
        public double VerticalOffset
        {
            get;
            set;
        }

        /// <summary>
        /// StackPanen一页最多显示几项, 默认值5
        /// </summary>
        public int PageSize
        {
            get;
            set;
        }

        private ScrollViewer _scrollOwner;
        public ScrollViewer ScrollOwner
        {
            get { return _scrollOwner; }
            set { _scrollOwner = value; }
        }

        /// <summary>
        /// Changing ChildCount rebuilds paging, because its callback runs whenever the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ChildCountProperty =
            DependencyProperty.Register( "ChildCount", typeof (int), typeof (CustomVirtualizingStackPanel), new UIPropertyMetadata(0, ChildCountPropertyChangedCallback));

        /// <summary>
        /// ViewModels的长度
        /// </summary>
        public int ChildCount
        {
            get { return (int) GetValue(ChildCountProperty); }
            set { SetValue(ChildCountProperty, value); }
        }

        /// <summary>
        /// Recomputes paging from the new count, so PageSize must be non-zero here because it is
        /// the divisor. With PageSize 5, a count of 12 gives 3 pages and page index 2, a count of
        /// 10 gives 2 pages, and 0 gives 0 pages with index 0.
        /// </summary>
        static void ChildCountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as CustomVirtualizingStackPanel;
            var newCount = (int)e.NewValue;
            if (newCount % panel.PageSize == 0)
            {
                panel._pageCount = newCount / panel.PageSize;
            }
            else
            {
                panel._pageCount = newCount / panel.PageSize + 1;
            }

            panel.totalCount = newCount;
            panel._pageIndex = panel._pageCount == 0 ? 0 : panel._pageCount - 1;
            // Items added to a list whose containers are still realized keep the cached child
            // heights, the extent and the offset; any other change rebuilds the extent from scratch.
            var oldChilds = panel.childs;
            var oldExtentHeight = panel.ExtentHeight;
            var oldVerticalOffset = panel.VerticalOffset;
            // One row per page and PageSize columns, so the item at index i lives in row i /
            // PageSize, column i % PageSize.
            panel.childs = new UIElement[panel._pageCount, panel.PageSize];

            panel.VerticalOffset = 0;
            panel.ExtentHeight = 0;
            panel.SetVerticalOffset(0);
            // SetVerticalOffset returns at once on the zero extent, so the measure that rebuilds
            // the extent is asked for here.
            panel.InvalidateMeasure();
            if (oldChilds != null && newCount > (int)e.OldValue && panel.VisualChildrenCount > 0)
            {
                // Array.Copy treats both grids as flat row-major arrays. As long as PageSize is
                // unchanged the column counts match, so each old cell lands in the same row and
                // column, and the new rows stay empty.
                Array.Copy(oldChilds, panel.childs, oldChilds.Length);
                panel.ExtentHeight = oldExtentHeight;
                panel.VerticalOffset = oldVerticalOffset;
            }
        }

        private UIElement[,] childs;
        /// <summary>
        /// Realizes only the current page's range and measures each child at the offered width with
        /// unlimited height. Children realized on earlier passes are not removed here.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            int firstVisibleItemIndex;  // 第一个可见项
            int lastVisibleItemIndex;  // 最后一个可见节点
            GetVisibleRange(out firstVisibleItemIndex, out lastVisibleItemIndex);
            var currentIndex = firstVisibleItemIndex;

            // 得到目前的Items
            var children = InternalChildren;
            var generator = ItemContainerGenerator;

            // 首先根据当前可见项的索引初始化生成器的位置
            var position = generator.GeneratorPositionFromIndex(firstVisibleItemIndex);
            // 接着求得到当前可见项的索引
            var childIndex = (position.Offset == 0) ? position.Index : position.Index + 1;

            // 调用ItemContainerGenerator对象的GenerateNext方法取得需要显示的元素，然后把它们加入到Children集合中
            using (generator.StartAt(position, GeneratorDirection.Forward, true))
            {
                // The range is inclusive at both ends. When the last index is past the final item,
                // GenerateNext returns null and the loop stops, so with 12 items the last page
                // realizes indices 7 to 11.
                for (int i = firstVisibleItemIndex; i < lastVisibleItemIndex + 1; ++i, ++currentIndex, ++childIndex)
                {
                    bool newlyRealized = false;

                    // Get or create the child
                    UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                    if (child == null)
                    {
                        break;
                    }
                    if (newlyRealized)
                    {
                        // Figure out if we need to insert the child at the end or somewhere in the middle
                        if (childIndex >= children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(childIndex, child);
                        }
                        // Records the child in its item's own slot (row i / PageSize), so
                        // UpdateScrollInfo adds each realized child's height once.
                        childs[i / PageSize, i % PageSize] = child;
                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        // Already-realized containers are written back into the same slot, so
                        // re-measuring does not count their height twice in the extent.
                        childs[i / PageSize, i % PageSize] = child;

                        // The child has already been created, let's be sure it's in the right spot
                        if (childIndex < children.Count && children[childIndex] != child)
                        {
                            RemoveInternalChildRange(childIndex, 1);
                        }
                    }
                    child.Measure(new Size(constraint.Width,double.PositiveInfinity));
                }
            }

            // 更新Scroll信息
            UpdateScrollInfo(constraint);
            // 返回每个元素需要的Size
            return new Size(double.IsInfinity(constraint.Width) ? 0d : constraint.Width, double.IsInfinity(constraint.Height) ? 0d : constraint.Height);
        }

        /// <summary>
        /// Stacks children in InternalChildren order. x accumulates desired heights, and each child
        /// is placed at that running total minus VerticalOffset, at the full final width.
        /// Arrangement stops at the first child whose position maps to no item.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {

            var generator = ItemContainerGenerator;
            double x = 0;

            // Arrange - nothing special here    
            for (int i = 0; i < this.Children.Count; i++)
            {
                UIElement child = this.Children[i];

                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                if (itemIndex < 0)
                {
                    return finalSize;
                }

                // Arrange the item

                Rect rect = new Rect(0, x - VerticalOffset, finalSize.Width, child.DesiredSize.Height);
                x += child.DesiredSize.Height;  
                child.Arrange(rect);
            }
            return finalSize;
        }

        /// <summary>
        /// Each pass removes the first realized container, at generator position (0,0), together
        /// with its child, PageSize times in all. pageIndex only sets the loop bounds, not which
        /// items go.
        /// </summary>
        private void CleanUpItems(int pageIndex)
        {
            var children = InternalChildren;
            var generator = ItemContainerGenerator;

            for (var i = pageIndex; i < pageIndex+PageSize; ++i)
            {
                var childGeneratorPos = new GeneratorPosition(0, 0);
                var itemIndex = generator.IndexFromGeneratorPosition(childGeneratorPos);
                generator.Remove(childGeneratorPos, 1);
                RemoveInternalChildRange(itemIndex, 1);
            }

            // Recomputes the extent from the childs grid, using the panel's last desired size as
            // the viewport.
            UpdateScrollInfo(DesiredSize);

        }

        /// <summary>
        /// 取得可见的范围
        /// </summary>
        /// <param name="firstVisibleItemIndex">第一个可见项</param>
        /// <param name="lastVisibleItemIndex">最后一个可见节点</param>
        private void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {
            // Pages are counted back from the end, so page 0 may be short. With 12 items, PageSize
            // 5 and 3 pages, page 2 gives 7 to 12 and page 1 gives 2 to 7. Page 0 gives -3,
            // clamped to 0, to 2.
            firstVisibleItemIndex = totalCount - (_pageCount - _pageIndex) * PageSize;
            if (firstVisibleItemIndex < 0)
            {
                firstVisibleItemIndex = 0;
            }
            lastVisibleItemIndex = totalCount - (_pageCount - _pageIndex - 1) * PageSize;
        }

        /// <summary>
        /// Rebuilds the extent as the sum of the desired heights of every cell in childs, and takes
        /// the viewport from the measure constraint.
        /// </summary>
        private void UpdateScrollInfo(Size availableSize)
        {
            ExtentWidth = availableSize.Width;

            // childs stays null only until ChildCount first changes, and _pageCount is 0 until
            // then, so the loop below does not read it.
            if (childs == null)
            {
                ExtentHeight = availableSize.Height;
            }
            double extentHeight = 0;
            for (int i = 0; i < _pageCount; i++)
            {
                double childHeight = 0;
                for (int j = 0; j < PageSize; j++)
                {
                    if (childs[i, j] != null)
                    {
                        childHeight += childs[i, j].DesiredSize.Height;
                    }
                }
                extentHeight += childHeight;
            }
            // When the extent grows, for example because an earlier page was realized above the
            // current content, adding the growth to VerticalOffset keeps the same items in view.
            // With old extent 500, new extent 700 and offset 0, the offset becomes 200. The shift
            // applies only when one of these thresholds holds.
            var chajia = extentHeight - ExtentHeight;
            if (_pageCount > 1 || ChildCount>4 || ExtentHeight>450 || extentHeight>500)
            {
                VerticalOffset += chajia;
            }

            ExtentHeight = extentHeight;
            ViewportWidth = availableSize.Width;
            ViewportHeight = availableSize.Height;
            ScrollOwner.InvalidateScrollInfo();
        }

        //滚动条上滚
        public void MouseWheelUp()
        {
            // Each notch moves 30 units. Scrolling up from an offset of 30 or less passes a value
            // at or below 0, which pages back.
            SetVerticalOffset(VerticalOffset - 30);
        }

        //滚动条下滚
        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + 30);
        }

        /// <summary>
        /// Returns an empty rectangle and changes no offset, so bringing an item into view does not
        /// scroll this panel.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        #endregion

        #region Not implemented virtualization for horisontal scrolling

        /// <summary>
        /// The line, page and horizontal members do nothing. Vertical movement comes only from
        /// SetVerticalOffset and the two vertical wheel methods.
        /// </summary>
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

        #region Not implemented element panning

        public void PageUp()
        {

        }

        public void PageDown()
        {

        }

        #endregion
    }
}
