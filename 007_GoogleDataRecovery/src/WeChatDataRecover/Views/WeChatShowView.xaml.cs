/*
 * Code-behind for a view that lists recovered contacts and messages in tabs, with an "all /
 * deleted / exist" filter, an account picker and a search box, and it forwards every user action
 * to WeChatShowViewModel commands. The view model is only picked up in BaseView_Loaded, so each
 * handler checks it for null and does nothing before that. Switching tabs resets the filter and
 * clears the search, and the filter labels are rebuilt with counts from the tab's classification.
 * Rows toggle their check state on mouse-up through a hit test that maps the clicked visual back
 * to its data item. ModelTemplateSelector picks a scanning or scan-complete template from a
 * boolean item.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using WeChatDataRecover.Models;
using WeChatDataRecover.ViewModels;

using TS.UI.Presentations;
using WeChatDataRecover.Controls;
using HighlightTextBlock = DeleteDataRecover.Controls.HighlightTextBlock;

namespace WeChatDataRecover.Views
{
    /// <summary>
    /// WeChatShowView.xaml 的交互逻辑
    /// </summary>
    public partial class WeChatShowView : BaseView
    {
        /// <summary>
        /// Resolved lazily in BaseView_Loaded from the visual parent and used only to look up
        /// localized strings by key.
        /// </summary>
        private BaseView _baseView = null;
        /// <summary>
        /// Null until BaseView_Loaded runs; each handler that touches it checks for null first.
        /// </summary>
        private WeChatShowViewModel weChatShowViewModel = null;
        //设置初始值通过记录tab的选择状态判断切换
        private int oldSelectedState = -1;
        public WeChatShowView()
        {
            InitializeComponent();
        }


        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting tab 0 raises Tb_tree_SelectionChanged while oldSelectedState is still -1,
            // so the first selection is not treated as a switch.
            tb_tree.SelectedIndex = 0;
            cb_change.SelectedIndex = 0;
            cb_account.SelectedIndex = 0;
            // -1 clears any conversation selection; Lv_sms_Loaded later selects the first one.
            lv_sms.SelectedIndex = -1;
        }

        //tab切换时重置搜索
        private void Tb_tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Exceptions are logged and swallowed, so one failing UI update does not escape the
            // selection event.
            try
            {
                //两个动态显示控件
                if (tb_tree.SelectedIndex < 2)
                {
                    // Tabs 0 and 1 are the contacts and messages tabs, the only ones with a filter
                    // and account picker.
                    cb_change.Visibility = Visibility.Visible;
                    cb_account.Visibility = Visibility.Visible;
                    b_search.Visibility = Visibility.Visible;
                    if (weChatShowViewModel != null)
                    {
                        if (tb_tree.SelectedIndex == 0)
                        {
                            // Each label is the localized text plus the count in brackets, e.g.
                            // AllDataFileCount 12 gives "<text>(12)".
                            cbItem_all.Content = this._baseView.GetRDString("wechat_data_all_data") + "(" + weChatShowViewModel.ContactsClassification.AllDataFileCount + ")";
                            cbItem_delete.Content = this._baseView.GetRDString("wechat_data_deleted_data") + "(" + weChatShowViewModel.ContactsClassification.DeletedDataFileCount + ")";
                            cbItem_exist.Content = this._baseView.GetRDString("wechat_data_exist_data") + "(" + weChatShowViewModel.ContactsClassification.ExistDataFileCount + ")";
                        }
                        else if (tb_tree.SelectedIndex == 1)
                        {
                            cbItem_all.Content = this._baseView.GetRDString("wechat_data_all_data") + "(" + weChatShowViewModel.MessageClassification.AllDataFileCount + ")";
                            cbItem_delete.Content = this._baseView.GetRDString("wechat_data_deleted_data") + "(" + weChatShowViewModel.MessageClassification.DeletedDataFileCount + ")";
                            cbItem_exist.Content = this._baseView.GetRDString("wechat_data_exist_data") + "(" + weChatShowViewModel.MessageClassification.ExistDataFileCount + ")";
                        }
                    }
                }
                else
                {
                    // Tabs 2 and up hide the filter and account picker, but the search button
                    // stays visible.
                    cb_change.Visibility = Visibility.Collapsed;
                    cb_account.Visibility = Visibility.Collapsed;
                    b_search.Visibility = Visibility.Visible;
                }

                //判断状态是否一致，不一致判断为切换
                if (oldSelectedState != -1 && oldSelectedState != tb_tree.SelectedIndex)
                {
                    //1.重置下拉框
                    oldSelectedState = cb_change.SelectedIndex = 0;
                    //切换的时候清除中间内容
                    if (tb_tree.SelectedIndex != 1)
                    {
                        if (weChatShowViewModel != null)
                        {
                            // The message detail pane is kept only when the messages tab (index 1)
                            // is the one being entered.
                            weChatShowViewModel.ItemMessage = null;
                        }
                    }
                    //2.切换界面，清除之前搜索框
                    tb_searchKey.Text = "";
                    if (weChatShowViewModel != null)
                    {
                        weChatShowViewModel.IsSearchKey = false;
                        // Re-runs the data load for the new tab with the search flag already
                        // cleared.
                        weChatShowViewModel.DataChangeCommand?.Execute(null);
                        // Tells the view model whether this selection came from a real tab switch;
                        // a reselection of the same tab sets it false below.
                        weChatShowViewModel.IsSelectTreeChange = true;
                    }
                }
                else
                {
                    if (weChatShowViewModel != null)
                    {
                        weChatShowViewModel.IsSelectTreeChange = false;
                    }
                }
                // Recorded after the checks so the next event compares against this tab; it also
                // overwrites the 0 assigned from the filter reset.
                oldSelectedState = tb_tree.SelectedIndex;
            }
            catch (Exception ex)
            {
                logger.Error("Tb_tree_SelectionChanged Exception===>" + ex.ToString());
            }

        }

        //下拉框键盘事件
        private void Cb_change_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys cannot move the filter selection, so the filter only changes by mouse.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                // Handling the event in the preview phase keeps it from reaching the ComboBox.
                e.Handled = true;
            }
        }

        private void Cb_change_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (weChatShowViewModel != null)
            {
                // Filter indices map to the command arguments: 0 "all", 1 "deleted", anything else
                // "exist".
                if (cb_change.SelectedIndex == 0)
                {
                    weChatShowViewModel.ComboxChangeDataCommand?.Execute("all");
                }
                else if (cb_change.SelectedIndex == 1)
                {
                    weChatShowViewModel.ComboxChangeDataCommand?.Execute("deleted");
                }
                else
                {
                    weChatShowViewModel.ComboxChangeDataCommand?.Execute("exist");
                }
            }
        }
        private void Tb_searchKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter with an empty box does nothing; clearing the box is handled by
                // Tb_searchKey_TextChanged instead.
                if (weChatShowViewModel != null && !string.IsNullOrEmpty(tb_searchKey.Text))
                {
                    // IsClickSearch is true only while the search command runs and is reset
                    // straight after it returns.
                    weChatShowViewModel.IsClickSearch = true;
                    weChatShowViewModel.IsSearchKey = true;
                    if (tb_tree.SelectedIndex == 1)
                    {
                        if (weChatShowViewModel.MessageInfoFiles != null)
                        {
                            if (lv_sms != null)
                            {
                                // On the messages tab, moving the conversation selection off index
                                // 0 guarantees a SelectionChanged before the search narrows the
                                // list.
                                if (lv_sms.SelectedIndex == 0)
                                {
                                    lv_sms.SelectedIndex = 1;
                                }
                            }
                        }
                    }
                    weChatShowViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
                    weChatShowViewModel.IsClickSearch = false;
                }
            }
        }
        private void Tb_searchKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs only when the box becomes empty, restoring the unfiltered list with an empty
            // key.
            if (tb_searchKey.Text == "")
            {
                if (weChatShowViewModel != null)
                {
                    weChatShowViewModel.IsSearchKey = false;
                    weChatShowViewModel.SearchDataCommand.Execute(tb_searchKey.Text);

                    if (tb_tree.SelectedIndex == 1)
                    {
                        if (weChatShowViewModel.MessageInfoFiles != null)
                        {
                            if (lv_sms != null)
                            {
                                if (lv_sms.SelectedIndex == 0)
                                {
                                    // Setting 1 then 0 raises two SelectionChanged events and ends
                                    // back on the first conversation, so Lv_sms_SelectionChanged
                                    // scrolls the message pane again.
                                    lv_sms.SelectedIndex = 1;
                                    lv_sms.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Tb_searchKey_LostFocus(object sender, RoutedEventArgs e)
        {
            // After focus leaves the box, the next mouse-up inside it is caught once to reposition
            // the caret.
            tb_searchKey.PreviewMouseUp += Tb_searchKey_PreviewMouseDown;
        }
        private void Tb_searchKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Puts the caret at the end with nothing selected, so clicking back in does not select
            // or split the existing text.
            textBox.SelectionStart = textBox.Text.Length;
            textBox.SelectionLength = 0;
            // Unsubscribes itself, so only the first click after losing focus is intercepted.
            tb_searchKey.PreviewMouseUp -= Tb_searchKey_PreviewMouseDown;
        }

        private void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the Enter key path, the button also searches with an empty key.
            if (weChatShowViewModel != null)
            {
                weChatShowViewModel.IsClickSearch = true;
                weChatShowViewModel.IsSearchKey = true;
                if (tb_tree.SelectedIndex == 1)
                {
                    if (weChatShowViewModel.MessageInfoFiles != null)
                    {
                        if (lv_sms != null)
                        {
                            if (lv_sms.SelectedIndex == 0)
                            {
                                lv_sms.SelectedIndex = 1;
                            }
                        }
                    }
                }
                weChatShowViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
                weChatShowViewModel.IsClickSearch = false;
            }
        }

        private void Lv_db_Loaded(object sender, RoutedEventArgs e)
        {
            //ListView首次本地数据源加载的时候强制默认选择top最上一个的item
            ScrollViewer scrollViewer = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_contacts);
            // The ScrollViewer is null if the ListView's template has not produced one yet.
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
            if (lv_contacts != null)
            {
                lv_contacts.SelectedIndex = 0;
            }
        }

        private void Lv_sms_Loaded(object sender, RoutedEventArgs e)
        {
            // The message pane is scrolled to its bottom end whenever the conversation list loads
            // or its selection changes.
            ScrollViewer scrollViewer = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_ItemMessage);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToBottom();
            }
            if (lv_sms != null)
            {
                // Selecting the first conversation raises Lv_sms_SelectionChanged, which repeats
                // the scroll.
                lv_sms.SelectedIndex = 0;
            }
        }

        private void Lv_sms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScrollViewer scrollViewer = VisualTreeHelperEx.GetChildObject<ScrollViewer>(lv_ItemMessage);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToBottom();
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //UI-1187 取消单击行的选中状态转跳
            e.Handled = true;
        }

        //选中item
        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (weChatShowViewModel != null)
            {
                // Rows cannot be checked while the scan is still running.
                if (!weChatShowViewModel.IsScaningComplete)
                {
                    return;
                }
                // Maps the click position to the row's bound data object; clicks outside any row
                // give null.
                WeChatFileInfo fileInfo = GetElementFromPoint((ItemsControl)sender, e.GetPosition((ItemsControl)sender)) as WeChatFileInfo;
                if (fileInfo == null)
                {
                    return;
                }

                //如果是checkbox不进来
                if (e.OriginalSource is CheckBox)
                {
                    return;
                }
                // IsChecked is compared with == true and == false, so a null value matches neither
                // branch and stays null.
                if (fileInfo.IsChecked == true)
                {
                    fileInfo.IsChecked = false;
                }
                else if (fileInfo.IsChecked == false)
                {
                    fileInfo.IsChecked = true;
                }
                // The view model is notified after the flip, so it sees the new check state.
                weChatShowViewModel.OneDataSelectedCommand.Execute(fileInfo);
            }
        }
        public object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            UIElement element = null;
            // InputHitTest returns the deepest hit input element, which may be a text Run rather
            // than a UIElement.
            DependencyObject hitVisual = itemsControl.InputHitTest(point) as DependencyObject;
            //Document.Run 是tb_content.Text可能返回的属性，获取父级别的rich
            if (hitVisual is System.Windows.Documents.Run)
            {
                // A Run is not a UIElement and has no visual parent, so the walk starts from its
                // logical parent instead.
                element = System.Windows.LogicalTreeHelper.GetParent(hitVisual) as UIElement;
            }
            else
            {
                element = itemsControl.InputHitTest(point) as UIElement;
            }

            // Walks up visual parents until an element is recognised as an item container of this
            // control.
            while (element != null)
            {
                // Reaching the ItemsControl itself means the point was on the control but not on
                // any item.
                if (element == itemsControl)
                    return null;
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers.
                if (!item.Equals(DependencyProperty.UnsetValue)) return item;
                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            return null;
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_baseView == null)
            {
                _baseView = this.GetParentObject<BaseView>();
            }

            //菊花启动导致软件界面卡死
            var parentHandle = System.Windows.Interop.HwndSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            System.Windows.Interop.HwndTarget ht = parentHandle.CompositionTarget;
            // Rendering for the whole hosting window is switched to software, not only for this
            // view.
            ht.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            //清除掉搜索框缓存
            tb_searchKey.Text = "";
            // Assigned last, after the search box is emptied, so the TextChanged raised by that
            // reset finds no view model and runs no search.
            weChatShowViewModel = this.ViewModel as WeChatShowViewModel;
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            // MaxHeight is twelve lines (set in Tb_content_Initialized), so a height at that cap
            // marks text that fills or overflows the box.
            if (tb.ActualHeight >= (tb.LineHeight * 12))
            {
                tb.IsLongText = true;
            }
            else
            {
                tb.IsLongText = false;
            }
        }

        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            if (tb != null)
            {
                // System.Drawing font metrics are used to derive the pixel ascent of the WPF font.
                System.Drawing.FontFamily family = new System.Drawing.FontFamily(tb.FontFamily.ToString());
                // Convert.ToInt64 rounds the font size to a whole number of pixels before building
                // the font.
                System.Drawing.Font fontdraw = new System.Drawing.Font(family, Convert.ToInt64(tb.FontSize),
                    System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                int cellAscent = family.GetCellAscent(System.Drawing.FontStyle.Regular);
                // Ascent in pixels is size × cell ascent ÷ em height; e.g. size 14 with ascent
                // 1800 of 2048 em units gives about 12.3.
                float fSize = fontdraw.Size * cellAscent / family.GetEmHeight(System.Drawing.FontStyle.Regular);
                // Continuing the example, floor(12.3) + 8 gives a line height of 20, and MaxHeight
                // becomes 240.
                tb.LineHeight = Math.Floor(fSize) + 8;
                tb.MaxHeight = tb.LineHeight * 12;
            }
        }

        private void Cb_account_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (weChatShowViewModel != null && cb_account != null)
            {
                //先处理账号选择
                object account = cb_account.SelectedValue;
                // An empty or null account value skips the account command but still clears the
                // search and refreshes labels.
                if (account != null && !string.IsNullOrEmpty(account.ToString()))
                {
                    weChatShowViewModel.ComboxChangeAccountCommand?.Execute(account.ToString());
                }
                //再处理items选择
                SearchTextChange();
                // Label counts are rebuilt because they depend on the newly selected account's
                // classification.
                if (tb_tree.SelectedIndex == 0)
                {
                    cbItem_all.Content = this._baseView.GetRDString("wechat_data_all_data") + "(" + weChatShowViewModel.ContactsClassification.AllDataFileCount + ")";
                    cbItem_delete.Content = this._baseView.GetRDString("wechat_data_deleted_data") + "(" + weChatShowViewModel.ContactsClassification.DeletedDataFileCount + ")";
                    cbItem_exist.Content = this._baseView.GetRDString("wechat_data_exist_data") + "(" + weChatShowViewModel.ContactsClassification.ExistDataFileCount + ")";
                }
                else if (tb_tree.SelectedIndex == 1)
                {
                    cbItem_all.Content = this._baseView.GetRDString("wechat_data_all_data") + "(" + weChatShowViewModel.MessageClassification.AllDataFileCount + ")";
                    cbItem_delete.Content = this._baseView.GetRDString("wechat_data_deleted_data") + "(" + weChatShowViewModel.MessageClassification.DeletedDataFileCount + ")";
                    cbItem_exist.Content = this._baseView.GetRDString("wechat_data_exist_data") + "(" + weChatShowViewModel.MessageClassification.ExistDataFileCount + ")";
                }
            }
        }
        private void SearchTextChange()
        {
            // An already empty box is left alone, so no extra search runs.
            if (!string.IsNullOrEmpty(tb_searchKey.Text))
            {
                // Clearing the text also raises Tb_searchKey_TextChanged before the two lines
                // below run.
                tb_searchKey.Text = "";
                weChatShowViewModel.IsSearchKey = false;
                weChatShowViewModel.SearchDataCommand.Execute("");
            }
        }
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow and Backspace keys are blocked for the whole view except the search box, where
            // they edit the text and move the caret.
            if ((e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Back) && !tb_searchKey.IsKeyboardFocusWithin)
            {
                e.Handled = true;
            }
        }

        private void Tb_searchKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Backspace is marked unhandled so the search box can still delete characters.
            if (e.Key == Key.Back)
            {
                e.Handled = false;
            }
        }
    }
    /// <summary>
    /// Chooses between two named templates from a view resource, based on whether the bound item
    /// equals true.
    /// </summary>
    public class ModelTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The base selection is the fallback when there is no item, no container or no
            // enclosing WeChatShowView.
            DataTemplate template = base.SelectTemplate(item, container);
            if (item == null || container == null)
            {
                return template;
            }
            WeChatShowView window = container.GetParentObject<WeChatShowView>();
            if (window == null)
            {
                return template;
            }
            try
            {
                // Any item other than a boxed true, including false or a non-bool, selects the
                // scanning template.
                if (item.Equals(true))
                {
                    template = window.TryFindResource("ScanCompleteTemplate") as DataTemplate;
                }
                else
                {
                    template = window.TryFindResource("ScaningTemplate") as DataTemplate;
                }
            }
            catch
            {
                // Any exception while looking up the templates falls back to the scan-complete
                // template.
                template = window.TryFindResource("ScanCompleteTemplate") as DataTemplate;
            }
            return template;
        }
    }
}
