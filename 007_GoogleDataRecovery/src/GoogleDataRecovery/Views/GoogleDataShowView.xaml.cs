/*
 * Code-behind for a WPF view that shows recovered phone data in tabs: the tab strip tb_tree picks
 * which DataTemplate the content presenter cp shows, and one search box filters the current tab
 * through the view model's SearchDataCommand. Controls inside the templates are captured in their
 * Loaded handlers into fields, and the search and tab handlers read those fields later, so each
 * field holds the control of that kind that loaded last. Loaded fetches the view model, sets which
 * tabs are visible and subscribes to a messenger message that re-applies the current tab's
 * template. Message bodies are measured when initialized and again when loaded, so text past the
 * height limit is marked long.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using GoogleDataRecovery.Controls;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TS.UI.Presentations;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// GoogleDataShowView.xaml 的交互逻辑
    /// </summary>
    public partial class GoogleDataShowView : BaseView
    {
        /// <summary>
        /// Set from ViewModel in BaseView_Loaded; handlers that run before that see null, which is
        /// why the search handlers test it first.
        /// </summary>
        GoogleDataShowViewModel _googleDataShowViewModel = null;
        /// <summary>
        /// -1：爬取中  0：爬取完成
        /// </summary>
        private int IsComplete = -1;
        /// <summary>
        /// Index of the tab shown before the current selection change; -1 until the first change,
        /// so nothing is restored on the first switch.
        /// </summary>
        private int oldeTabItemIndex = -1;
        /// <summary>
        /// Filled by the Loaded handlers of list views inside the templates, because template parts
        /// are not generated as named fields; each reload of a template overwrites the reference.
        /// </summary>
        private ListView lvContacts = null;
        private ListView lvMessages = null;
        private ListView lvCalls = null;
        private ListView lvCalendars = null;
        private ListView lvWifis = null;
        /// <summary>
        /// Shared by both search-box Loaded handlers, so it points at whichever template's box
        /// loaded most recently.
        /// </summary>
        private TextBox searchTextBox = null;

        // 字符串转颜色
        BrushConverter brushConverter = new BrushConverter();

        /// <summary>
        /// Last list view to raise Lv_ItemMessage_Loaded or SelectionChanged.
        /// </summary>
        private ListView lv = null;

        /// <summary>
        /// Only looked up once: ?? keeps the first BaseView ancestor found in the visual tree
        /// across later Loaded events.
        /// </summary>
        private BaseView _dataBaseView;

        public GoogleDataShowView()
        {
            InitializeComponent();            
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast yields null if the bound view model is of another type, and every later use
            // checks for that.
            _googleDataShowViewModel = ViewModel as GoogleDataShowViewModel;
            // 数据类型展示
            ShowDataTypeNavigation();
            // 设置爬取状态为进行中
            IsComplete = -1;

            // 导航区增加手机基本信息
            // 设置初始页面为UserInfoView
            tb_tree.SelectedIndex = 0;
            _dataBaseView = _dataBaseView ?? TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<BaseView>(this);
            // Registered with the string token "GoToUserInfoView"; ChangeUserInfoView then
            // re-applies the template of whatever tab is selected.
            Messenger.Default.Register<string>(this, "GoToUserInfoView", ChangeUserInfoView);
            // Because IsComplete was set to -1 just above, the user info template is shown as the
            // starting content.
            if (IsComplete != 0)
                cp.ContentTemplate = TryFindResource("UserInfoTemplate") as DataTemplate;
        }


        #region 数据类型导航

        /// <summary>
        /// 根据手机中的数据类型，进行类型导航显示
        /// </summary>
        private void ShowDataTypeNavigation()
        {
            // All five data tabs start collapsed, so a type with no entry in CheckDataList stays
            // hidden.
            tabContacts.Visibility = Visibility.Collapsed;
            tabMessages.Visibility = Visibility.Collapsed;
            tabCalls.Visibility = Visibility.Collapsed;
            tabCalendars.Visibility = Visibility.Collapsed;
            tabWifi.Visibility = Visibility.Collapsed;

            // Each matching entry copies its CheckVisibi to its tab; if a type appears twice, the
            // last entry wins.
            foreach (CheckDataArray dArray in CheckDataListModel.CheckDataList)
            {
                if (dArray.TypeName == FunType.Contacts)
                {
                    tabContacts.Visibility = dArray.CheckVisibi;
                }
                else if (dArray.TypeName == FunType.Messages)
                {
                    tabMessages.Visibility = dArray.CheckVisibi;
                }
                else if (dArray.TypeName == FunType.Call)
                {
                    tabCalls.Visibility = dArray.CheckVisibi;
                }
                else if (dArray.TypeName == FunType.Calendars)
                {
                    tabCalendars.Visibility = dArray.CheckVisibi;
                }
                else if (dArray.TypeName == FunType.Wifi)
                {
                    tabWifi.Visibility = dArray.CheckVisibi;
                }
            }
        }

        #endregion

        /// <summary>
        /// 手机基本信息界面
        /// </summary>
        /// <param name="obj"></param>
        private void ChangeUserInfoView(string obj)
        {
            IsComplete = 0;
            // The message may be sent from a worker thread, and the template swap touches UI
            // elements, so it is marshalled to the UI thread.
            Execute.OnUIThread(() =>
            {
                ChangeTableItemType(tb_tree.SelectedIndex);
            });
        }

        /// <summary>
        /// 标签切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On leaving a tab that had a search box, clearing the text runs
            // Tb_searchKey_TextChanged with an empty string, and RecoverOldData is then asked to
            // restore the data of the tab being left, by its index.
            if (oldeTabItemIndex != -1 && oldeTabItemIndex != tb_tree.SelectedIndex)
            {
                if (searchTextBox != null)
                {
                    searchTextBox.Text = "";
                    _googleDataShowViewModel.RecoverOldData(oldeTabItemIndex);
                }
            }
            ChangeTableItemType(tb_tree.SelectedIndex);
            // Index 0 is the user info page, where gd_finished is hidden; every other tab shows
            // it.
            if (tb_tree.SelectedIndex == 0)
            {
                // 首页隐藏
                gd_finished.Visibility = Visibility.Collapsed;
            }
            else
            {
                gd_finished.Visibility = Visibility.Visible;
            }
            // Stored last so the next change can compare against the tab that was shown.
            oldeTabItemIndex = tb_tree.SelectedIndex;
        }

        public void ChangeTableItemType(int item)
        {
            // memo：需求变更 预览类：1.手机基本信息(新增) 2.联系人 3.短信 4.本地附件 5.通话记录 6.WIFI 7.应用程序 8.应用程序附件

            // 新增手机基本信息导航
            string viewName = null;
            // Indexes follow the tab order in tb_tree, not the numbered memo above; for example
            // index 5 is Calendars and 7 is WIFI. Cases 3 and 6 set no template name, and any
            // index outside 0 to 7 falls back to the user info template.
            switch (item)
            {
                // 0.预览类：手机基本信息
                case 0:
                    viewName = "UserInfoTemplate";
                    break;
                // 1.联系人
                case 1:
                    viewName = "ContactsTemplate";
                    break;
                // 2.短信
                case 2:
                    viewName = "MessagesTemplate";
                    break;
                // 3.消息附件-链接到Contacts
                case 3:
                    break;
                // 4.通话记录
                case 4:
                    viewName = "CallsTemplate";
                    break;
                // 6.个人数据安全权限、账户信息-链接到Contacts
                case 6:
                    break;
                // 5.日历
                case 5:
                    viewName = "CalendarsTemplate";
                    break;
                // 7.WIFI
                case 7:
                    viewName = "WifiTemplate";
                    break;
                default:
                    viewName = "UserInfoTemplate";
                    break;
            }

            ChangeSubView(viewName);
        }

        /// <summary>
        /// 不同视图的切换显示
        /// </summary>
        /// <param name="view"></param>
        private void ChangeSubView(string view)
        {
            // TryFindResource searches up the element tree and application resources; a missing
            // key gives null, which leaves cp with no template.
            cp.ContentTemplate = TryFindResource(view) as DataTemplate;
        }

        private void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            if (_googleDataShowViewModel != null)
            {
                // IsClickSearch is true only while SearchDataCommand runs below, and it is reset
                // to false right after the command.
                _googleDataShowViewModel.IsClickSearch = true;
                _googleDataShowViewModel.IsSearchKey = true;
                if (tb_tree.SelectedIndex == 1 && _googleDataShowViewModel.ContactsInfoLists != null)
                {
                    // Moves the selection off row 0 before the search runs; the same step follows
                    // for the messages tab and for index 4.
                    if (lvContacts != null && lvContacts.SelectedIndex == 0)
                    {
                        lvContacts.SelectedIndex = 1;
                    }
                }
                else if (tb_tree.SelectedIndex == 2 && _googleDataShowViewModel.MessagesInfosLists != null)
                {
                    if (lvMessages != null && lvMessages.SelectedIndex == 0)
                    {
                        lvMessages.SelectedIndex = 1;
                    }
                }
                else if (tb_tree.SelectedIndex == 4 && _googleDataShowViewModel.CallsInfosLists != null)
                {
                    if (lvMessages != null && lvMessages.SelectedIndex == 0)
                    {
                        lvMessages.SelectedIndex = 1;
                    }
                }

                // Passes the raw box text as the command parameter; unlike the Enter key path, an
                // empty text is searched too.
                _googleDataShowViewModel.SearchDataCommand.Execute(searchTextBox.Text);
                _googleDataShowViewModel.IsClickSearch = false;
            }
        }

        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void View_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// 禁用退格键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_searchKey_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Backspace is left unhandled, so the key still reaches the text box.
            if (e.Key == Key.Back)
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// 编辑框获得焦点后首次点击时，将光标移到文本末尾，可以输入新的搜索内容
        /// </summary>
        private void Tb_searchKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Runs on PreviewMouseUp because that is the event it is attached to; it puts the
            // caret at the end with no selection, then detaches so later clicks place the caret
            // normally.
            textbox.SelectionStart = searchTextBox.Text.Length;
            textbox.SelectionLength = 0;
            searchTextBox.PreviewMouseUp -= Tb_searchKey_PreviewMouseDown;
        }

        /// <summary>
        /// 失去焦点后重新订阅点击事件
        /// </summary>
        private void Tb_searchKey_LostFocus(object sender, RoutedEventArgs e)
        {
            // Re-arms the caret-to-end behaviour for the next time the box gets focus.
            searchTextBox.PreviewMouseUp += Tb_searchKey_PreviewMouseDown;
        }

        /// <summary>
        /// 用户搜索联系人指定字符时，后台会进行数据查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_searchKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an emptied box acts: IsSearchKey goes false and an empty search restores the
            // full data of the tab.
            if (searchTextBox.Text == "")
            {
                if (_googleDataShowViewModel != null)
                {
                    _googleDataShowViewModel.IsSearchKey = false;
                    _googleDataShowViewModel.SearchDataCommand.Execute(searchTextBox.Text);
                    if (tb_tree.SelectedIndex == 1 && _googleDataShowViewModel.ContactsInfoLists != null)
                    {
                        if (lvContacts != null && lvContacts.SelectedIndex == 0)
                        {
                            // Setting 1 and then 0 leaves row 0 selected but raises two selection
                            // changes, so bindings on the selected contact are refreshed for the
                            // first row.
                            lvContacts.SelectedIndex = 1;
                            lvContacts.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回车键执行搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_searchKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter with an empty box does nothing; otherwise the steps match
                // Btn_search_Click, but only the contacts list gets its selection moved.
                if (_googleDataShowViewModel != null && !string.IsNullOrEmpty(searchTextBox.Text))
                {
                    _googleDataShowViewModel.IsClickSearch = true;
                    _googleDataShowViewModel.IsSearchKey = true;

                    if (tb_tree.SelectedIndex == 1 && _googleDataShowViewModel.ContactsInfoLists != null)
                    {
                        if (lvContacts != null && lvContacts.SelectedIndex == 0)
                        {
                            lvContacts.SelectedIndex = 1;
                        }
                    }

                    _googleDataShowViewModel.SearchDataCommand.Execute(searchTextBox.Text);
                    _googleDataShowViewModel.IsClickSearch = false;
                }
            }
        }

        #region 确保选中listview数据区的第一行
        private void Lv_sms_Loaded(object sender, RoutedEventArgs e)
        {
            lvMessages = sender as ListView;
        }

        private void Lv_sms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// A row is ticked by the check box column, which runs OneDataSelectedCommand; a generated
        /// IsChecked column would tick it past the tab boxes.
        /// </summary>
        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Cancels only the column for the property named IsChecked; every other property still
            // gets a generated column.
            e.Cancel = e.PropertyName == "IsChecked";
        }

        /// <summary>
        /// 打开网页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Website_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            try
            {
                // Starts the URI through the shell so its default handler opens it; any failure is
                // caught and the URI is written to the log at Info level.
                System.Diagnostics.Process.Start(link.NavigateUri.ToString());
            }
            catch
            {
                logger.Info($"Website Click===>" + link.NavigateUri);
            }
        }

        private void Lv_ItemMessage_Loaded(object sender, RoutedEventArgs e)
        {
            lv = sender as ListView;
            // SelectedIndex -1 means nothing is selected, so there is nothing to scroll to.
            if (lv.SelectedIndex == -1)
            {

            }
            else
            {
                // Looks up the selected item by index and scrolls it into view, for example after
                // the template reloads with a row still selected.
                object item = lv.Items.GetItemAt(lv.SelectedIndex);
                lv.ScrollIntoView(item);
            }
        }

        private void Lv_ItemMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lv = sender as ListView;
            if (lv.SelectedIndex == -1)
            {

            }
            else
            {
                object item = lv.Items.GetItemAt(lv.SelectedIndex);
                lv.ScrollIntoView(item);
            }
        }

        private void UrlRegister_Click(object sender, RoutedEventArgs e)
        {
            ILanguageService _languageService = IoC.Get<ILanguageService>();
            // Called with an empty string; the language service fetched above is not passed on.
            UltData_Android.Helper.ComRegisterHelper.AccountCenter("");
        }

        #endregion

        private void Lv_contacts_Loaded(object sender, RoutedEventArgs e)
        {
            lvContacts = sender as ListView;
        }

        private void Tb_searchKey_Loaded(object sender, RoutedEventArgs e)
        {
            searchTextBox = sender as TextBox;
        }


        private void Lv_Calendars_Loaded(object sender, RoutedEventArgs e)
        {
            lvCalendars = sender as ListView;
        }

        private void Tb_Contacts_searchKey_Loaded(object sender, RoutedEventArgs e)
        {
            // Same field as Tb_searchKey_Loaded, so search uses the box of the template that
            // loaded last.
            searchTextBox = sender as TextBox;
        }

        /// <summary>
        /// 切换到首页隐藏的时候强制性清除搜索文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_searchKey_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing the text here also fires Tb_searchKey_TextChanged, which resets the search
            // before the box leaves the tree.
            searchTextBox.Text = "";
        }

        /// <summary>
        /// 激活码未激活 部分功能提示关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseRegister_Click(object sender, RoutedEventArgs e)
        {
            unRegisterTip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 激活码未激活 完整显示短信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            string content = string.Empty;
            Hyperlink hyplink = sender as Hyperlink;
            if (hyplink != null)
            {
                // The full message text comes from the hyperlink's TargetName; if the sender is
                // not a Hyperlink the dialog gets an empty string.
                content = hyplink.TargetName;
            }
            SelecteMessageDetail mail = this.DataContext as SelecteMessageDetail;

            // The dialog shares this view's DataContext, takes the text through Tag, and opens
            // modally, centered on the main window.
            LongTextDetailDialog window = new LongTextDetailDialog();
            window.DataContext = this.DataContext;
            window.Tag = content;
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowManager.ShowDialog(window);
        }

        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            // The out value is discarded; only the bool decides between copying and calling
            // AccountCenter.
            if (UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out _))
            {
                Button btnExport = sender as Button;
                if (btnExport != null)
                {
                    // Copies the button's Content object, not a separate export of data, to the
                    // clipboard.
                    Clipboard.SetDataObject(btnExport.Content);
                }
            }
            else
            {
                ILanguageService _languageService = IoC.Get<ILanguageService>();
                UltData_Android.Helper.ComRegisterHelper.AccountCenter("");
            }
        }

        /// <summary>
        /// 数据框高度如果没有限制减小查询会很慢
        /// 所以需要限制数据框高度，看到比较详细（设置Max高度）
        /// 问题是Text里长内容和短内容显示不同，解决方案：进行判断处理
        /// </summary>
        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb_content = sender as HighlightTextBlock;
            // Relies on Tb_content_Initialized having set LineHeight and a MaxHeight of 12 lines;
            // text whose rendered height reaches 11 lines is marked long.
            if (tb_content.ActualHeight >= tb_content.LineHeight * 11)
            {
                tb_content.IsLongText = true;
            }
        }

        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock textBlock = sender as HighlightTextBlock;
            // 根据字体大小计算行高LineHeight  
            if (textBlock != null)
            {
                var ff = new System.Drawing.FontFamily(textBlock.FontFamily.ToString());
                // FontSize is rounded to a whole pixel count by Convert.ToInt64 before the GDI
                // font is built.
                var font = new System.Drawing.Font(ff, Convert.ToInt64(textBlock.FontSize)
                    , System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                int ascent = ff.GetCellAscent(System.Drawing.FontStyle.Regular);
                // Scales the design-unit ascent to pixels; with size 16, a cell ascent of 1900 and
                // an em height of 2048, this gives 16 × 1900 / 2048 ≈ 14.84.
                var ascentPixel = font.Size * ascent /
                                  ff.GetEmHeight(System.Drawing.FontStyle.Regular);
                // Continuing that case: floor 14 plus 8 gives a LineHeight of 22, and MaxHeight
                // becomes 22 × 12 = 264.
                textBlock.LineHeight = Math.Floor(ascentPixel) + 8;
                textBlock.MaxHeight = textBlock.LineHeight * 12;
            }
        }
    }
}
