/*
 * A WPF panel that realizes list item containers one page at a time, with pages counted back from
 * the newest item, and handles its own vertical scrolling through IScrollInfo. Setting ChildCount
 * sizes the page cache and points at the last page. MeasureOverride then generates that page's
 * containers, measures them at natural height and calls UpdateScrollInfo, which sums the cached
 * heights into the extent and moves the offset by any growth. SetVerticalOffset steps back one
 * page when scrolled past the top and invalidates measure, so earlier pages are inserted above
 * those already shown. ArrangeOverride stacks every realized child and shifts it up by
 * VerticalOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace WeChatDataRecover.Controls
{
    public class CustomVirtualizingStackPanel:VirtualizingPanel, IScrollInfo
    {
        #region 成员变量
        private ScrollViewer _scrollOwner;
        /// <summary>
        /// Item count copied from ChildCount by its callback; GetVisibleRange counts pages back
        /// from this value.
        /// </summary>
        private int totalCount=0;
        /// <summary>
        /// Page that the next measure realizes. Page 0 is the earliest, and _pageCount - 1 holds
        /// the newest items. ChildCount resets it to the last page, and SetVerticalOffset lowers it
        /// by one when scrolled past the top.
        /// </summary>
        private int _pageIndex = 0;
        /// <summary>
        /// Page count rounded up, so a partial page counts as one; it is recomputed only when
        /// ChildCount changes.
        /// </summary>
        private int _pageCount = 0;
        #endregion

        /// <summary>
        /// Realized containers indexed by [item index / PageSize, item index % PageSize]; it is
        /// reallocated whenever ChildCount changes.
        /// </summary>
        private UIElement[,] childs = null;

        #region 默认构造
        public CustomVirtualizingStackPanel()
        {
            PageSize = 5;
        }
        #endregion

        

        #region 实现IScrollInfo相关属性
        /// <summary>
        /// These scroll members are plain auto-properties. The panel writes the extent, viewport
        /// and offset in UpdateScrollInfo and SetVerticalOffset, and the ScrollViewer reads them
        /// after InvalidateScrollInfo.
        /// </summary>
        public bool CanVerticallyScroll { get; set; }

        public bool CanHorizontallyScroll { get; set; }

        public double ExtentWidth { get; set; }

        public double ExtentHeight { get; set; }

        public double ViewportWidth { get; set; }

        public double ViewportHeight { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        /// <summary>
        /// PageSize must be positive and set before ChildCount, because the ChildCount callback
        /// divides by it and sizes the childs cache from it.
        /// </summary>
        public int PageSize { get; set; }

        public ScrollViewer ScrollOwner { get => _scrollOwner; set => _scrollOwner = value; }
        #endregion


        #region 依赖属性
        /// <summary>
        /// Setting ChildCount recomputes the page count, jumps to the last page and resets the
        /// extent unless items were added.
        /// </summary>
        public static readonly DependencyProperty ChildCountProperty =
            DependencyProperty.Register("ChildCount", typeof(int), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(0, new PropertyChangedCallback(ChildCountPropertyChangedCallback)));

        public int ChildCount
        {
            get { return (int)GetValue(ChildCountProperty); }
            set { SetValue(ChildCountProperty, value); }
        }

        public static readonly DependencyProperty ChangeSelectProperty =
            DependencyProperty.Register("ChangeSelect", typeof(bool?), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(null, new PropertyChangedCallback(ChangeSelectPropertyChangedCallback)));

        public bool? ChangeSelect
        {
            get { return (bool?)GetValue(ChangeSelectProperty); }
            set { SetValue(ChangeSelectProperty, value); }
        }

        private static void ChangeSelectPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomVirtualizingStackPanel customPanel = d as CustomVirtualizingStackPanel;
            bool? isSel = (bool?)e.NewValue;
        }

        
        public static readonly DependencyProperty IsFinishedProperty =
            DependencyProperty.Register("IsFinished", typeof(bool), typeof(CustomVirtualizingStackPanel), new UIPropertyMetadata(false, new PropertyChangedCallback(IsFinishedPropertyChangedCallback)));

        private static void IsFinishedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool isFinished = (bool)e.NewValue;
        }

        public bool IsFinished
        {
            get { return (bool)GetValue(IsFinishedProperty); }
            set { SetValue(IsFinishedProperty, value); }
        }

        private static void ChildCountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomVirtualizingStackPanel customPanel = d as CustomVirtualizingStackPanel;
            int childCount = (int)e.NewValue;

            //计算总页数
            if (childCount % customPanel.PageSize == 0)
            {
                // Ceiling division with PageSize 5: a count of 12 gives 3 pages and _pageIndex 2,
                // 10 gives 2 pages and _pageIndex 1, and 0 gives 0 pages and _pageIndex 0.
                customPanel._pageCount = childCount / customPanel.PageSize;
            }
            else
            {
                customPanel._pageCount = childCount / customPanel.PageSize + 1;
            }
            customPanel.totalCount = childCount;

            //_pageIndex始终指向最后一页
            customPanel._pageIndex = (customPanel._pageCount == 0) ? 0 : customPanel._pageCount - 1;

            // When items are added to a list whose containers are still realized, the cached
            // containers and the extent carry over; otherwise (a reset list has no children left)
            // the cache is dropped and extent heights rebuild from scratch after the change.
            UIElement[,] oldChilds = customPanel.childs;
            double oldExtentHeight = customPanel.ExtentHeight;
            double oldVerticalOffset = customPanel.VerticalOffset;
            // The cache holds one row per page and PageSize slots per row, so 12 items with
            // PageSize 5 get 3 x 5 slots, with the last three unused.
            customPanel.childs = new UIElement[customPanel._pageCount, customPanel.PageSize];
            // The offset is reset here because SetVerticalOffset returns early while ExtentHeight
            // is zero, so the call below leaves the offset unchanged.
            customPanel.VerticalOffset = 0;
            customPanel.ExtentHeight = 0;
            customPanel.SetVerticalOffset(0);
            // SetVerticalOffset returns at once on the zero extent, so the measure that rebuilds
            // the extent is asked for here.
            customPanel.InvalidateMeasure();
            if (oldChilds != null && childCount > (int)e.OldValue && customPanel.VisualChildrenCount > 0)
            {
                // The copy is bounded by both arrays in each dimension, so rows or slots beyond
                // either size are skipped.
                for (int i = 0; i < oldChilds.GetLength(0) && i < customPanel._pageCount; i++)
                {
                    for (int j = 0; j < oldChilds.GetLength(1) && j < customPanel.PageSize; j++)
                    {
                        customPanel.childs[i, j] = oldChilds[i, j];
                    }
                }
                // Restoring the old extent makes the next UpdateScrollInfo see only the newly
                // measured heights as growth, and it moves the offset down by that amount when its
                // threshold test passes.
                customPanel.ExtentHeight = oldExtentHeight;
                customPanel.VerticalOffset = oldVerticalOffset;
            }
        }

#endregion

#region 重写布局方法
        /// <summary>
        /// Measures the child elements of the current page in anticipation of arranging them during the <see cref="M:System.Windows.FrameworkElement.ArrangeOverride(System.Windows.Size)" />
        /// pass.
        /// </summary>
        /// <param name="constraint">The size that was assigned to the panel.</param>
        /// <returns>A <see cref="T:System.Windows.Size" /> that represents the size is required to arrange child content.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            int firstIndex = 0;
            int lastIndex = 0;
            // The range is inclusive and can run one past the last item. GenerateNext then returns
            // null and the loop stops. A page's last index equals the next page's first, so that
            // item comes back already realized.
            GetVisibleRange(out firstIndex, out lastIndex);


            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            GeneratorPosition position = generator.GeneratorPositionFromIndex(firstIndex);
            // Offset 0 means the position is the realized container at Index. Otherwise it lies
            // after that container, so new children go one slot further.
            int childIndex = (position.Offset == 0) ? position.Index : position.Index + 1;
            using (generator.StartAt(position, GeneratorDirection.Forward, true))
            {
                // Only this page's range is generated. Containers realized for other pages stay as
                // children, so moving to an earlier page grows the list above the current items.
                for (int itemIndex = firstIndex; itemIndex < lastIndex + 1; ++itemIndex)
                {
                    bool newlyRealized = false;
                    UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                    if (child == null)
                    {
                        break;
                    }

                    if (newlyRealized)
                    {
                        // New containers go in at childIndex so the visual children keep item
                        // order, and an earlier page lands before later pages already shown.
                        if (childIndex >= children.Count)
                        {
                            this.AddInternalChild(child);
                        }
                        else
                        {
                            this.InsertInternalChild(childIndex, child);
                        }
                        // Each item has its own slot, which stays the same when items are
                        // appended, so each realized container counts once.
                        childs[itemIndex / PageSize, itemIndex % PageSize] = child;
                        generator.PrepareItemContainer(child);
                    }
                    else
                    {
                        childs[itemIndex / PageSize, itemIndex % PageSize] = child;
                        if (childIndex < children.Count && children[childIndex] != child)
                        {
                            this.RemoveInternalChildRange(childIndex, 1);
                        }
                    }

                    // The unbounded height makes DesiredSize the item's natural height, which
                    // UpdateScrollInfo sums into the extent and ArrangeOverride uses for stacking.
                    child.Measure(new Size(constraint.Width, double.PositiveInfinity));
                    ++childIndex;
                }
            }
            this.UpdateScrollInfo(constraint);
            // The panel asks for exactly the constraint, with 0 for an unbounded side, because its
            // content height is reported through the extent instead.
            return new Size(double.IsInfinity(constraint.Width) ? 0.0 : constraint.Width,
                double.IsInfinity(constraint.Height) ? 0.0 : constraint.Height);
        }


        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            double curY = 0;
            //排列子元素
            for (int i = 0; i < this.Children.Count; i++)
            {
                UIElement child = this.Children[i];
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                // When a child has no item index, arranging stops and the children after it are
                // not arranged in this pass.
                if (itemIndex < 0)
                {
                    return finalSize;
                }
                // Example: a child whose running top is 300, with offset 280, is placed at y 20.
                Rect childRect = new Rect(0, curY - VerticalOffset, finalSize.Width, child.DesiredSize.Height);
                curY += child.DesiredSize.Height;

                child.Arrange(childRect);
            }
            return finalSize;
        }


        /// <summary>
        /// 清理对象
        /// </summary>
        /// <param name="pageIndex"></param>
        private void CleanUpItems(int pageIndex)
        {
            // Removes PageSize containers, taking the first realized one at generator position (0,
            // 0) each time; pageIndex only sets where the loop counter starts, not which items go.
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            ///清除缓存
            for (int i = pageIndex; i < pageIndex + PageSize; i++)
            {
                GeneratorPosition p = new GeneratorPosition(0, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(p);
                generator.Remove(p, 1);
                RemoveInternalChildRange(itemIndex, 1);

            }

            UpdateScrollInfo(this.DesiredSize);
        }


        private void GetVisibleRange(out int firstVisibleItemIndex,
                out int lastVisibleItemIndex)
        {
            // With 12 items, PageSize 5 and 3 pages, page 2 gives 7..12, page 1 gives 2..7, and
            // page 0 gives -3, clamped to 0, through 2. So the earliest page holds the remainder.
            firstVisibleItemIndex = totalCount - (_pageCount - _pageIndex) * PageSize;
            if (firstVisibleItemIndex < 0)
            {
                firstVisibleItemIndex = 0;
            }
            lastVisibleItemIndex = totalCount - (_pageCount - _pageIndex - 1) * PageSize;
        }


        /// <summary>
        /// Extent height is the sum of the desired heights of the cached containers on all pages,
        /// so items that are not yet realized count as zero.
        /// </summary>
        private void UpdateScrollInfo(Size availableSize)
        {
            ExtentWidth = availableSize.Width;
            if (childs == null)
            {
                // With no cache yet, the available height becomes the previous extent for the
                // comparison below, and the new extent ends at 0.
                ExtentHeight = availableSize.Height;
            }
            double tempExtentHeight = 0;

            for (int i = 0; i < _pageCount; i++)
            {
                double tempHeight = 0;
                for (int j = 0; j < PageSize; j++)
                {
                    if(childs!=null && childs[i,j]!=null)
                    {
                        tempHeight += childs[i, j].DesiredSize.Height;
                    }                   
                }
                tempExtentHeight += tempHeight;

            }

            double dif =tempExtentHeight - ExtentHeight;
            // Moving the offset by the height change keeps the same items on screen when content
            // is added above: an extent going from 400 to 700 at offset 0 moves the offset to 300.
            // The test limits this to the listed page count, item count and heights.
            if (_pageCount > 1 || ChildCount > 4 || ExtentHeight > 450 || tempExtentHeight > 500)
            {
                VerticalOffset += dif;
            }
            ExtentHeight = tempExtentHeight;

            ViewportWidth = availableSize.Width;
            ViewportHeight = availableSize.Height;

            // Unlike SetVerticalOffset, this call expects ScrollOwner to be set.
            ScrollOwner.InvalidateScrollInfo();
            
        }

        public void SetVerticalOffset(double offset)
        {
            ///如果高度为0，直接返回
            if (ExtentHeight == 0)
            {
                return;
            }
            ///如果小于0
            if (offset <= 0 || ViewportHeight >= ExtentHeight)
            {
                // Scrolling to or above the top, or content no taller than the viewport, loads the
                // previous page instead of clamping, unless already on page 0. The offset is kept,
                // possibly negative, and the next UpdateScrollInfo adds the new page's height: 10
                // minus a wheel step of 30 gives -20, and a page 300 high brings it to 280.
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
                // This keeps the viewport bottom at the extent bottom; an extent of 1000 and a
                // viewport of 400 cap the offset at 600.
                offset = ExtentHeight - ViewportHeight;
            }
            

            VerticalOffset = offset;

            if (ScrollOwner != null)

                ScrollOwner.InvalidateScrollInfo();

            // The new measure realizes any page chosen above and runs UpdateScrollInfo again.
            InvalidateMeasure();
        }


      

        
        /// <summary>
        /// 向上滚动
        /// </summary>
        public void MouseWheelUp()
        {
                // Steps are fixed pixel amounts: 30 per wheel notch, and 480 for PageUp and
                // PageDown.
                SetVerticalOffset(VerticalOffset - 30);
        }

        /// <summary>
        /// 向下滚动
        /// </summary>
        public void MouseWheelDown()
        {
                SetVerticalOffset(VerticalOffset + 30);
        }

        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - 480);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + 480);
        }
     
#endregion
        /// <summary>
        /// Returns an empty rectangle and leaves the offset unchanged, so a request to bring a
        /// child into view does not scroll this panel.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        /// <summary>
        /// Line and horizontal requests do nothing; vertical movement comes only through
        /// SetVerticalOffset and the wheel and page methods.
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
    }


}
