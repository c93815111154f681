/*
 * A virtualizing panel that shows a list page by page, counting pages back from the end of the
 * list. A change to ChildCount sets the page count, starts on the last page and resizes a
 * page-by-slot grid of cached containers. MeasureOverride realizes only the current page's items
 * and records them in that grid, and UpdateScrollInfo sums the cached heights into the scroll
 * extent. Scrolling to the top through SetVerticalOffset steps back one page and re-measures, so
 * the earlier page is realized above the shown rows and the offset moves down by its height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
namespace DeleteDataRecover.Controls
{
    public class CustomVirtualizingStackPanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// totalCount, and with it the visible range and page count, comes only from this value,
        /// not from the items themselves.
        /// </summary>
        public static readonly DependencyProperty ChildCountProperty = DependencyProperty.Register("ChildCount",
                typeof(int),
                typeof(CustomVirtualizingStackPanel),
                new UIPropertyMetadata(0, ChildCountPropertyChangedCallback));
        private ScrollViewer _scrollOwner = null;
        private int totalCount = 0;
        /// <summary>
        /// Starts at the last page and only decreases, one step each time SetVerticalOffset is
        /// asked to go to or above the top.
        /// </summary>
        private int _pageIndex = 0;  //当前页数
        private int _pageCount = 0;   //总页数
        /// <summary>
        /// Cached containers by [row, slot], where row = item index / PageSize and slot = item
        /// index % PageSize. UpdateScrollInfo sums these heights into ExtentHeight, so a container
        /// missing here adds nothing to the extent.
        /// </summary>
        private UIElement[,] childs = null;
        public CustomVirtualizingStackPanel()
        {
            // The page count and grid are sized from the PageSize in force when ChildCount
            // changes, and it is a divisor there, so it must stay above zero.
            PageSize = 5;
        }
        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double ExtentWidth { get; set; }
        public double ExtentHeight { get; set; }
        public double ViewportWidth { get; set; }
        public double ViewportHeight { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        public int PageSize { get; set; }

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

        public int ChildCount
        {
            get { return (int)GetValue(ChildCountProperty); }
            set { SetValue(ChildCountProperty, value); }
        }

        private static void ChildCountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomVirtualizingStackPanel panel = d as CustomVirtualizingStackPanel;
            int newChildCount = (int)e.NewValue;
            // The page count is the ceiling of items / PageSize. With PageSize 5, 12 items give 12
            // % 5 = 2, so 12 / 5 + 1 = 3 pages; 10 items give exactly 2.
            if (newChildCount % panel.PageSize == 0)
            {
                panel._pageCount = newChildCount / panel.PageSize;
            }
            else
            {
                panel._pageCount = newChildCount / panel.PageSize + 1;
            }
            panel.totalCount = newChildCount;
            // Display starts on the last page, the one holding the final items; with no items the
            // index is 0.
            panel._pageIndex = (panel._pageCount == 0) ? 0 : panel._pageCount - 1;
            // Items added to a list whose containers are still realized keep the cached child
            // heights, the extent and the offset; any other change rebuilds the grid, and the
            // extent is summed from scratch.
            UIElement[,] oldChilds = panel.childs;
            double oldExtentHeight = panel.ExtentHeight;
            double oldVerticalOffset = panel.VerticalOffset;
            panel.childs = new UIElement[panel._pageCount, panel.PageSize];
            // The offset is reset here because SetVerticalOffset returns early while ExtentHeight
            // is zero, so the call below leaves the offset unchanged.
            panel.VerticalOffset = 0;
            panel.ExtentHeight = 0;
            panel.SetVerticalOffset(0);
            // SetVerticalOffset returns at once on the zero extent, so the measure that rebuilds
            // the extent is asked for here.
            panel.InvalidateMeasure();
            if (oldChilds != null && newChildCount > (int)e.OldValue && panel.VisualChildrenCount > 0)
            {
                // Array.Copy treats both grids as flat row-major arrays. Since the PageSize
                // columns are unchanged, each cached container lands in the same [row, slot], and
                // the added rows stay empty.
                Array.Copy(oldChilds, panel.childs, oldChilds.Length);
                panel.ExtentHeight = oldExtentHeight;
                panel.VerticalOffset = oldVerticalOffset;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            int startIndex = 0;
            int endIndex = 0;
            GetVisibleRange(out startIndex, out endIndex);
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;
            GeneratorPosition position = generator.GeneratorPositionFromIndex(startIndex);
            // Offset 0 means the item at startIndex already has a container at
            // children[position.Index]. Otherwise the position names the realized item before it,
            // so a new container goes one slot after it.
            int childIndex = (position.Offset == 0) ? position.Index : position.Index + 1;
            using (generator.StartAt(position, GeneratorDirection.Forward, true))
            {
                // The end index is inclusive and can reach one past the last item: with 12 items,
                // the last page runs 7 to 12. GenerateNext then returns null and the loop stops.
                for (int i = startIndex; i <= endIndex; i++, childIndex++)
                {
                    bool newlyRealized = false;
                    UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                    if (child == null)
                    {
                        break;
                    }
                    if (newlyRealized)
                    {
                        if (childIndex >= children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            // Inserting at childIndex keeps the children in item order, which
                            // ArrangeOverride relies on when it stacks them.
                            InsertInternalChild(childIndex, child);
                        }
                        // Each item has its own slot (row i / PageSize), and UpdateScrollInfo later
                        // sums slot heights, so each realized child counts once.
                        childs[i / PageSize, i % PageSize] = child;
                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        childs[i / PageSize, i % PageSize] = child;
                        if (childIndex < children.Count && children[childIndex] != child)
                        {
                            RemoveInternalChildRange(childIndex, 1);
                        }
                    }

                    // Infinite height lets each child report its full natural height, which
                    // becomes its row height and its share of the extent.
                    child.Measure(new Size(constraint.Width, double.PositiveInfinity));
                }
            }
            UpdateScrollInfo(constraint);
            // A panel cannot return an infinite size, so an unbounded dimension is reported as 0;
            // otherwise the whole constraint is taken.
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = ItemContainerGenerator;
            double offset = 0;
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                if (itemIndex < 0)
                {
                    return finalSize;
                }
                // Children are stacked in order from y = 0 and moved up by VerticalOffset. For
                // example, heights 80 and 120 with offset 50 place them at -50 and 30.
                Rect childRect = new Rect(0, offset - VerticalOffset, finalSize.Width, child.DesiredSize.Height);
                offset += child.DesiredSize.Height;
                child.Arrange(childRect);
            }
            return finalSize;
        }

        private void CleanUpItems(int pageIndex)
        {
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;

            // pageIndex only bounds the loop, so exactly PageSize containers are removed, each
            // time the one at generator position (0,0), which is the first realized container.
            for (int i = pageIndex; i < pageIndex + PageSize; i++)
            {
                GeneratorPosition generatorPosition = new GeneratorPosition(0, 0);

                int itemIndex = generator.IndexFromGeneratorPosition(generatorPosition);
                generator.Remove(generatorPosition, 1);
                RemoveInternalChildRange(itemIndex, 1);
            }
            UpdateScrollInfo(DesiredSize);
        }

        /// <summary>
        /// The range is measured from the end of the list. With 12 items, PageSize 5 and 3 pages,
        /// page 2 gives 7..12, page 1 gives 2..7, and page 0 gives 0..2 after its start is clamped
        /// from -3, so page 0 holds the short remainder.
        /// </summary>
        private void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {

            //总数量-（总页数-当前页数）*每页数=上一页最后索引数，表示开始索引
            firstVisibleItemIndex = totalCount - (_pageCount - _pageIndex) * PageSize;
            if (firstVisibleItemIndex < 0)
            {
                firstVisibleItemIndex = 0;
            }

            //总数量-（总页数-当前页数-1）*每页数=当前页的索引数，表示结束索引
            lastVisibleItemIndex = totalCount - (_pageCount - _pageIndex - 1) * PageSize;
        }
        private void UpdateScrollInfo(Size availableSize)
        {
            ExtentWidth = availableSize.Width;

            // Before the first ChildCount change there is no grid, so the extent starts as the
            // available height, and the difference below is taken from that.
            if (childs == null)
            {
                ExtentHeight = availableSize.Height;
            }
            double newHeight = 0.0;

            // Every cached slot on every page is summed, not just the visible page, so earlier
            // pages that were realized keep counting toward the extent.
            for (int i = 0; i < _pageCount; i++)
            {

                double pageheight = 0;
                for (int j = 0; j < PageSize; j++)
                {
                    if (childs != null && childs[i, j] != null)
                    {
                        pageheight += childs[i, j].DesiredSize.Height;
                    }
                }

                newHeight += pageheight;
            }

            // The offset moves by the change in extent, so rows realized above the shown ones push
            // the offset down by their height and the shown rows stay put. For example, an extent
            // growing from 600 to 900 turns offset 100 into 400.
            double newExtentHeight = newHeight - ExtentHeight;
            // The shift is skipped only when there is at most one page, at most four items, an old
            // extent of at most 450 and a new one of at most 500.
            if (!(_pageCount <= 1 && ChildCount <= 4 && !(ExtentHeight > 450)) || newHeight > 500)
            {
                VerticalOffset += newExtentHeight;
            }
            ExtentHeight = newHeight;
            ViewportWidth = availableSize.Width;
            ViewportHeight = availableSize.Height;

            // ScrollOwner must already be set when this runs; invalidating makes the ScrollViewer
            // re-read the extent, viewport and offset.
            ScrollOwner.InvalidateScrollInfo();
        }
        public void SetVerticalOffset(double offset)
        {
            // With no extent yet there is nothing to scroll, and the offset stays as it is.
            if (ExtentHeight == 0)
            {
                return;
            }
            // Reaching the top, or content that fits the viewport, loads the previous page instead
            // of clamping. The page index drops and the requested offset is kept; the next measure
            // realizes that page above, and UpdateScrollInfo adds its height. For example, -30
            // plus a 250-high page gives 220.
            if (offset <= 0 || ViewportHeight >= ExtentHeight)
            {
                if (_pageIndex == 0)
                {
                    offset = 0;
                }
                else
                {
                    _pageIndex--;//向上翻一页 
                }
            }
            else if (offset + ViewportHeight >= ExtentHeight)
            {
                // Past the bottom the offset is clamped: extent 1000 and viewport 400 turn a
                // request for 700 into 600.
                offset = ExtentHeight - ViewportHeight;
            }
            VerticalOffset = offset;
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
            InvalidateMeasure();
        }

        public void MouseWheelUp()
        {
            // The ScrollViewer calls these for wheel input. Each notch moves 30 units through
            // SetVerticalOffset, so a wheel-up at the top also turns back a page.
            SetVerticalOffset(VerticalOffset - 30);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + 30);
        }

        #region 未使用的

        /// <summary>
        /// The remaining IScrollInfo members do nothing, so line and page keys and horizontal
        /// scrolling leave the view unchanged, and MakeVisible returns an empty rectangle without
        /// scrolling.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect(0, 0, 0, 0);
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

        public void PageUp()
        {
        }

        public void PageDown()
        {
        }
        #endregion 未使用的
    }
}
