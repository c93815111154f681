/*
 * Code-behind for the scan result view. It sends search box input, the all/deleted/existing filter
 * combo, tab switches and list clicks to commands on ScanDataViewModel, and sends usage reports
 * through an IGAManager. The view model is cached only in the Loaded handler, so handlers that use
 * it either skip their work or fall back until then. Tab visibility and the default tab come from
 * CheckListHelper. A tab change resets the filter combo, and a flag keeps that reset from being
 * reported. The rest sizes message text, opens a full-text dialog and copies button content to the
 * clipboard.
 */
using AppService.Component;
using DeleteDataRecover.Controls;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.ViewModels;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Interop;
using TS.UI.Presentations;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using AppService.Core;
using AppService;

namespace DeleteDataRecover.Views
{
    /// <summary>
    /// ScanDataView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanDataView : BaseView
    {
        public ScanDataView()
        {
            isFirstLaodCombox = false;
            this.InitializeComponent();
            // Resolved from the IoC container; the combo and tab handlers send their reports
            // through it.
            _gAManager = IoC.Get<IGAManager>();
            
        }
        IGAManager _gAManager;


        /// <summary>
        /// Stays null until BaseView_Loaded casts ViewModel. Every handler checks it first.
        /// </summary>
        ScanDataViewModel scanDataViewModel = null;

        #region 搜索事件
        private void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            if (scanDataViewModel == null)
                return;
            // IsClickSearch is raised only while the command runs. IsSearchKey marks this as a
            // keyword search, unlike the cleared-box search in Tb_searchKey_TextChanged.
            scanDataViewModel.IsClickSearch = true;
            scanDataViewModel.IsSearchKey = true;
            scanDataViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
            scanDataViewModel.IsClickSearch = false;
        }
        private void Tb_searchKey_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter searches; it runs the same sequence as the search button.
            if (e.Key != Key.Return)
                return;
            if (scanDataViewModel == null)
                return;
            scanDataViewModel.IsClickSearch = true;
            scanDataViewModel.IsSearchKey = true;
            scanDataViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
            scanDataViewModel.IsClickSearch = false;
        }

        #region 文本改变事件
        private void Tb_searchKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Acts only when the box becomes empty. That covers the user clearing it and the code
            // clearing it in BaseView_Loaded and Tb_tree_SelectionChanged. SearchDataCommand then
            // runs with empty text and IsSearchKey false.
            if (tb_searchKey.Text != "")
                return;
            if (scanDataViewModel == null)
                return;
            scanDataViewModel.IsSearchKey = false;
            scanDataViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
        }
        #endregion

        private void Tb_searchKey_LostFocus(object sender, RoutedEventArgs e)
        {
            // Hooks the caret-to-end handler for the next mouse-up after focus leaves. The handler
            // unhooks itself, so it runs once per subscription.
            tb_searchKey.PreviewMouseUp += Tb_searchKey_PreviewMouseDown;
        }

        #region 搜索框光标置于文本末尾
        private void Tb_searchKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            // Puts the caret after the last character with nothing selected, e.g. at index 5 for
            // "hello".
            tb.SelectionStart = tb.Text.Length;
            tb.SelectionLength = 0;
            tb_searchKey.PreviewMouseUp -= Tb_searchKey_PreviewMouseDown;
        }
        #endregion
        #endregion

        #region TransparentEnabled透明化

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies software-only rendering to the window target hosting this view.
            HwndSource src = (HwndSource)PresentationSource.FromVisual(this);
            HwndTarget dxTarget = src.CompositionTarget;
            // 设置软件渲染模式
            dxTarget.RenderMode = RenderMode.SoftwareOnly;
            // These run before scanDataViewModel is assigned. On first load, the SelectionChanged
            // and TextChanged handlers they raise therefore find a null view model and change no
            // data.
            this.cb_change.SelectedIndex = 0;
            this.tb_searchKey.Text = "";
            scanDataViewModel = this.ViewModel as ScanDataViewModel;
        }
        #endregion

        #region 加载试图
        /// <summary>
        /// 加载视图Tabcontorl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            //联系人
            this.tab_item_contacts.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Contact);
            //短信
            this.tab_item_message.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Message);
            //短信附件
            this.tab_item_message_file.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.MessageAttactment);
            //通话记录
            this.tab_item_callrecord.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.CallHistory);
            //照片
            this.tab_item_picture.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Photo);
            //视频
            this.tab_item_video.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Video);
            //音频
            this.tab_item_audio.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Audio);
            //文档
            this.tab_item_file.Visibility = CheckListHelper.ConverToVisibility(RecoverDeviceDataType.Document);
            // Tab visibility is set before this check, so tabs reflect CheckListHelper even when
            // there is no view model.
            if (scanDataViewModel == null)
                return;
            //设置默认选中
            if (CheckListHelper.Contains(RecoverDeviceDataType.Contact))
                scanDataViewModel.CurrentTbSelectedInfoType = 0;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.Message))
                scanDataViewModel.CurrentTbSelectedInfoType = 1;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment))
                scanDataViewModel.CurrentTbSelectedInfoType = 2;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory))
                scanDataViewModel.CurrentTbSelectedInfoType = 3;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                scanDataViewModel.CurrentTbSelectedInfoType = 4;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.Video))
                scanDataViewModel.CurrentTbSelectedInfoType = 5;
            else if (CheckListHelper.Contains(RecoverDeviceDataType.Audio))
                scanDataViewModel.CurrentTbSelectedInfoType = 6;
            else
                scanDataViewModel.CurrentTbSelectedInfoType = 7;
        }
        #endregion

        #region 下拉框的改变事件
        private void Cb_change_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (scanDataViewModel == null)
                return;
            // Combo index 0, 1 and anything else map to the "all", "deleted" and "exist"
            // arguments.
            if (cb_change.SelectedIndex == 0)
            {
                this.scanDataViewModel.ComboxChangeDataCommand?.Execute("all");
                // The report is skipped while Tb_tree_SelectionChanged is resetting the combo, so
                // only user changes are counted.
                if (isFirstLaodCombox == false)
                {
                    // Only tabs 4, 5 and 6 send a report; by TabControl_Loaded's mapping these are
                    // photo, video and audio. Other tabs just run the command.
                    if (scanDataViewModel.CurrentTbSelectedInfoType == 4)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRP", "AllData");
                    else if(scanDataViewModel.CurrentTbSelectedInfoType == 5)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRV", "AllData");
                    else if(scanDataViewModel.CurrentTbSelectedInfoType == 6)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRA", "AllData");
                }

            }
            else if (cb_change.SelectedIndex == 1)
            {
                this.scanDataViewModel.ComboxChangeDataCommand?.Execute("deleted");
                if (isFirstLaodCombox == false)
                {
                    if (scanDataViewModel.CurrentTbSelectedInfoType == 4)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRP", "DeletedData");
                    else if (scanDataViewModel.CurrentTbSelectedInfoType == 5)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRV", "DeletedData");
                    else if (scanDataViewModel.CurrentTbSelectedInfoType == 6)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRA", "DeletedData");
                }
            }
            else
            {
                this.scanDataViewModel.ComboxChangeDataCommand?.Execute("exist");
                if (isFirstLaodCombox == false)
                {
                    if (scanDataViewModel.CurrentTbSelectedInfoType == 4)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRP", "ExistingData");
                    else if (scanDataViewModel.CurrentTbSelectedInfoType == 5)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRV", "ExistingData");
                    else if (scanDataViewModel.CurrentTbSelectedInfoType == 6)
                        _gAManager.AsynSendGAReport("FunctionUseDR", "DroplistDRA", "ExistingData");
                }
            }
            // Always cleared, so a suppressed report affects only the one change made during a tab
            // switch.
            isFirstLaodCombox = false;
        }
        /// <summary>
        /// Raised only around the programmatic combo reset in Tb_tree_SelectionChanged.
        /// </summary>
        bool isFirstLaodCombox = false;
        #endregion

        #region 选项卡切换事件
        /// <summary>
        /// Starting at -1 makes the first tab selection count as a change, so the combo is reset on
        /// it.
        /// </summary>
        private int oldSelectedState = -1;
        private void Tb_tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // 已删，现有下拉框
                if (tb_tree.SelectedIndex > 4 && tb_tree.SelectedIndex < 7 || tb_tree.SelectedIndex == 0)
                {
                    cb_change.Visibility = Visibility.Visible;
                    b_search.Visibility = Visibility.Visible;
                    btn_Filter.Visibility = Visibility.Collapsed;
                }
                else if (tb_tree.SelectedIndex == 4)
                {
                    cb_change.Visibility = Visibility.Visible;
                    b_search.Visibility = Visibility.Collapsed;
                    btn_Filter.Visibility = Visibility.Visible;
                }
                else
                {
                    cb_change.Visibility = Visibility.Collapsed;
                    b_search.Visibility = Visibility.Visible;
                    btn_Filter.Visibility = Visibility.Collapsed;
                }

                // Setting SelectedIndex raises Cb_change_SelectionChanged synchronously, which
                // runs ComboxChangeDataCommand("all") but sends no report. If the combo is already
                // at 0, nothing is raised.
                isFirstLaodCombox = true;
                if (oldSelectedState != tb_tree.SelectedIndex)
                {
                    cb_change.SelectedIndex = 0;
                }
                isFirstLaodCombox = false;

                // Only after scanning completes and the tab really changed. Clearing a non-empty
                // search box first fires Tb_searchKey_TextChanged, which runs SearchDataCommand
                // with empty text; DataChangeCommand runs after that.
                if (scanDataViewModel != null && scanDataViewModel.IsScaningComplete == true)
                {
                    if (oldSelectedState != tb_tree.SelectedIndex)
                    {
                        tb_searchKey.Text = "";
                        scanDataViewModel.DataChangeCommand.Execute(null);
                    }

                }
                oldSelectedState = tb_tree.SelectedIndex;

                //GMODULE 统计选项卡切换
                NewAuthorHelper.selectedTag = tb_tree.SelectedIndex;
                logger.Info($"FunctionUseDR ViewType { NewAuthorHelper.GetClickName(tb_tree.SelectedIndex)}");
                _gAManager.AsynSendGAReport("FunctionUseDR", "ViewType", NewAuthorHelper.GetClickName(tb_tree.SelectedIndex));
            }
            catch (Exception ex)
            {
                logger.Error("Tb_tree_SelectionChanged Exception===>" + ex.ToString());
            }

        }
        #endregion

        #region DataGrid单击事件
        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (scanDataViewModel != null)
            {
                // Clicks are ignored until scanning completes.
                if (scanDataViewModel.IsScaningComplete == false)
                    return;
                // The hit test is done at the click position on the sender, so whatever child was
                // clicked resolves to its MoreDataFileInfo row.
                MoreDataFileInfo selctedItem = this.GetElementFromPoint(sender as ItemsControl, e.GetPosition(sender as ItemsControl)) as MoreDataFileInfo;
                if (selctedItem == null)
                    return;
                //勾选框点击事件
                if (e.OriginalSource is CheckBox)
                    return;
                // Flips the row's check state; OneDataSelectedCommand then receives the updated
                // item.
                if (selctedItem.IsChecked == true)
                {
                    selctedItem.IsChecked = false;
                }
                else if (selctedItem.IsChecked == false)
                {
                    selctedItem.IsChecked = true;
                }
                this.scanDataViewModel.OneDataSelectedCommand.Execute(selctedItem);
            }
        }

        #region 获取当前鼠标选中的列表框item
        public object GetElementFromPoint(ItemsControl itemsControl, System.Windows.Point point)
        {
            UIElement element = null;
            // A Run is a content element rather than a UIElement, so its logical parent (the text
            // element holding it) is used to start the walk.
            DependencyObject dependencyObject = itemsControl.InputHitTest(point) as DependencyObject;
            if (dependencyObject is Run)
            {
                element = LogicalTreeHelper.GetParent(dependencyObject) as UIElement;
            }
            else
            {
                element = itemsControl.InputHitTest(point) as UIElement;
            }
            // Walks up visual parents until one is an item container. It stops with null on
            // reaching the ItemsControl itself or a parent that is not a UIElement.
            while (element != null)
            {
                if (element == itemsControl) return null;
                var item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers, so any other value is the data item.
                if (!item.Equals(DependencyProperty.UnsetValue)) return item;
                var parent = VisualTreeHelper.GetParent(element);
                if (!(parent is UIElement))
                {
                    return null;
                }
                element = parent as UIElement;
            }
            return null;
        }
        #endregion

        #region 禁止预览项被选中
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the routed event handled keeps this list's selection changes from reaching
            // SelectionChanged handlers on ancestor elements.
            e.Handled = true;
        }
        #endregion

        #region 禁止键盘上下左右
        private void Cb_change_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocking arrow keys means the filter, and with it ComboxChangeDataCommand, changes
            // only by mouse.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }
        }
        #endregion
        #endregion

        #region 联系人
        private void Lv_db_Loaded(object sender, RoutedEventArgs e)
        {
            // The variable holds the contacts list's ScrollViewer, not a count. It is reset to the
            // top, and the first contact is selected.
            var count = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_contacts);
            if (count != null)
                count.ScrollToTop();
            if (lv_contacts != null)
                lv_contacts.SelectedIndex = 0;
        }
        private void Lv_db_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        #region 短信
        private void Lv_sms_Loaded(object sender, RoutedEventArgs e)
        {
            var count = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_ItemMessage);
            if (count != null)
                count.ScrollToTop();
            if (lv_sms != null)
            {
                // Going through -1 forces a SelectionChanged even when index 0 was already
                // selected. Lv_sms_SelectionChanged then scrolls the message details to the
                // bottom, after the scroll-to-top above.
                lv_sms.SelectedIndex = -1;
                lv_sms.SelectedIndex = 0;
            }  
        }
        private void Lv_sms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each conversation selection scrolls the lv_ItemMessage viewer to its bottom.
            var itemCollection = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_ItemMessage);
            if (itemCollection != null)
                itemCollection.ScrollToBottom();
        }
        #endregion

        #region 短信详情
        private void Tb_content_Initialized(object sender, System.EventArgs e)
        {
            HighlightTextBlock viewContent = sender as HighlightTextBlock;
            if (viewContent != null)
            {
                // Line height is derived from GDI+ font metrics. Convert.ToInt64 rounds the size
                // to whole pixels with ties to even, e.g. 13.5 → 14.
                System.Drawing.FontFamily fp = new System.Drawing.FontFamily(viewContent.FontFamily.ToString());
                var sFont = new Font(fp, Convert.ToInt64(viewContent.FontSize), System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
                var iAsc = fp.GetCellAscent(System.Drawing.FontStyle.Regular);
                // Ascent in pixels is size × cell ascent / em height. For example, 14 × 1854 /
                // 2048 ≈ 12.67, floored to 12, plus 8 gives a 20 px line and a 240 px cap.
                var sAsc = sFont.Size * iAsc / fp.GetEmHeight(System.Drawing.FontStyle.Regular);
                viewContent.LineHeight = Math.Floor(sAsc) + 8;
                // The text is capped at 12 lines; Tb_content_Loaded compares against the same cap.
                viewContent.MaxHeight = viewContent.LineHeight * 12;
            }
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock viewContent = sender as HighlightTextBlock;
            // Because MaxHeight caps the height at 12 lines, reaching that height marks text that
            // fills or overflows the cap. IsLongText is set for it.
            if (viewContent.ActualHeight >= viewContent.LineHeight * 12)
                viewContent.IsLongText = true;
            else
                viewContent.IsLongText = false;
        }
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            string strtitle = string.Empty;
            Hyperlink link = sender as Hyperlink;
            if (link != null)
            {
                // The hyperlink's TargetName becomes the dialog title; without a Hyperlink sender
                // the title is empty.
                strtitle = link.TargetName;
            }
            MoreTextDetailDialog dialog1 = new MoreTextDetailDialog(strtitle);
            // Shows the view model's ItemMessage, or this view's DataContext when there is no view
            // model.
            if (scanDataViewModel != null)
                dialog1.DataContext = scanDataViewModel.ItemMessage;
            else
                dialog1.DataContext = DataContext;
            // The search keyword rides in Tag and is null when there is no view model.
            dialog1.Tag = scanDataViewModel?.SearchKeyword;
            // Modal, centred over the application's main window.
            dialog1.Owner = Application.Current.MainWindow;
            dialog1.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowManager.ShowDialog(dialog1);
        }

        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            Button openbtn = sender as Button;
            if (openbtn != null)
            {
                // Puts the button's Content on the clipboard via SetDataObject.
                System.Windows.Clipboard.SetDataObject(openbtn.Content);
            }
        }
        #endregion

    }
}
