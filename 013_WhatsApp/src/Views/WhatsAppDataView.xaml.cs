/*
 * Code-behind for the WhatsApp data view. Selecting a tab records that tab's list as the current
 * search data and shows the search filter only for the database tab. It also tells the view model
 * which info type and attachment category are selected. The attachment list, the detail pane and
 * the Back button are kept consistent with the Recovery button's enabled state. Clicking a row
 * after the scan toggles that item's check and runs the view model's selection command. The file
 * also defines template selectors for attachments, the title area and the empty-data states, plus
 * a converter that enables scrolling for large counts.
 */
using AppService.Windowless.Interface;
using DrWPF.Windows.Menu;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using TS.UI.Controls;
using WhatsApp.ViewModels;
using WhatsApp.Views.Content;
using DrWPF.Windows.Titlebar;
using System.ComponentModel.Composition;
using System.Windows.Media;
using AppService;
using WhatsApp.Modules;
using WhatsApp.Controls;
using WhatsApp.Models;
using AppService.Windowless.Pattern;
using System.Windows.Data;
using WhatsApp.Helper;
using AppService.Core;
using System.Windows.Automation;
using System.Windows.Media.Animation;
using TS.UI.Presentations;

namespace WhatsApp.Views
{
    public partial class WhatsAppDataView : BaseView
    {
        /// <summary>
        /// Holds the ItemsSource of the list behind the current tab. It is set only in
        /// TabControl_SelectionChanged and stays null until a tab is first selected.
        /// </summary>
        private object searchData;
        public WhatsAppDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the same collection reference that the active list is bound to.
        /// </summary>
        public object GetSearchData()
        {
            return searchData;
        }

        /// <summary>
        /// 双击连接项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttachementItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 点击返回按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Back_Click(object sender, RoutedEventArgs e)
        {
            // Back leaves the attachment detail pane and shows the list again. Its enabled state
            // then follows PART_Recovery.
            if (PART_Attachements.Visibility != Visibility.Visible)
            {
                PART_Attachements.Visibility = Visibility.Visible;
            }
            PART_AttachmentDetail.Visibility = Visibility.Hidden;
            PART_Back.IsEnabled = PART_Recovery.IsEnabled;
        }
       
        private void Cb_dbItem_Click(object sender, RoutedEventArgs e)
        {
            
        }

        #region Event
        /// <summary>
        /// 点击TabItem的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Failures are logged and swallowed, so a faulty tab switch does not crash the UI.
            try
            {
                // SelectionChanged bubbles up from inner selectors such as lv_db. Only an added
                // item that is one of the tab items below sets isSelectionChanged; other sources
                // fall through without effect.
                if (e != null && e.AddedItems != null && e.AddedItems.Count > 0)
                {
                    WhatsAppDataViewModel model = base.ViewModel as WhatsAppDataViewModel;
                    bool isSelectionChanged = false;
                    // Only the first added item is checked.
                    var tab = e.AddedItems[0];
                    if (tab_item_database == tab)
                    {
                        // The database tab is the only one that shows the search filter and combo
                        // box, and it selects info type 0.
                        searchData = lv_db.ItemsSource;
                        SearchFilterProc(true);
                        LanguageHelper.IsShowCombox = true;
                        model.CurrentSelectedInfoType = 0;
                        isSelectionChanged = true;

                    }
                    else if (tab_item_attachments == tab)
                    {
                        // The attachments tab does not change CurrentSelectedInfoType or call
                        // SelectAttachmentInfo. It only resets to the list pane and enables Back.
                        searchData = PART_Attachements.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        PART_Attachements.Visibility = Visibility.Visible;
                        PART_AttachmentDetail.Visibility = Visibility.Hidden;
                        PART_Back.IsEnabled = true;
                        isSelectionChanged = true;
                    }
                    else if (tab_item_wallpaper == tab)
                    {
                        // Tabs map to info types 1 to 9. Each one passes a category title to
                        // SelectAttachmentInfo; for example, wallpaper gives type 1 and
                        // "WallPaper". These titles are the ones AttachmentContentTemplateSelector
                        // compares.
                        searchData = PART_WallPaper.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 1;
                        model.SelectAttachmentInfo("WallPaper");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_animatedgifs == tab)
                    {
                        searchData = PART_AnimatedGifs.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 2;
                        model.SelectAttachmentInfo("WhatsApp Animated Gifs");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_audio == tab)
                    {
                        searchData = PART_Audio.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 3;
                        model.SelectAttachmentInfo("WhatsApp Audio");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_documents == tab)
                    {
                        searchData = PART_Documents.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 4;
                        model.SelectAttachmentInfo("WhatsApp Documents");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_images == tab)
                    {
                        searchData = PART_Images.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 5;
                        model.SelectAttachmentInfo("WhatsApp Images");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_profilephotos == tab)
                    {
                        searchData = PART_ProfilePhotos.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 6;
                        model.SelectAttachmentInfo("WhatsApp Profile Photos");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_stickers == tab)
                    {
                        searchData = PART_Stickers.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 7;
                        model.SelectAttachmentInfo("WhatsApp Stickers");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_video == tab)
                    {
                        searchData = PART_Video.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 8;
                        model.SelectAttachmentInfo("WhatsApp Video");
                        isSelectionChanged = true;
                    }
                    else if (tab_item_voicenotes == tab)
                    {
                        searchData = PART_VoiceNotes.ItemsSource;
                        SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;
                        model.CurrentSelectedInfoType = 9;
                        model.SelectAttachmentInfo("WhatsApp Voice Notes");
                        isSelectionChanged = true;
                    }

                    // The search box is cleared only once the scan has finished. While scanning,
                    // the typed key is kept.
                    if (isSelectionChanged)
                    {
                        if (model != null && model.ScanComplete)
                        {
                            WhatsAppSearchContent whatsAppSearch = PART_WhatsAppTitle.GetChildObject<WhatsAppSearchContent>();
                            if (whatsAppSearch != null)
                            {
                                whatsAppSearch.Tb_searchKey_CleanUp();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("", "TabControl_SelectionChanged Exception===>" + ex.Message);
            }

        }


        /// <summary>
        /// 是否显示search过滤框
        /// </summary>
        /// <param name="isShow"></param>
        private void SearchFilterProc(bool isShow)
        {
            // A missing search content is tolerated here.
            WhatsAppSearchContent whatsAppSearch = PART_WhatsAppTitle.GetChildObject<WhatsAppSearchContent>();
            if (whatsAppSearch != null)
            {
                whatsAppSearch.ShowFilter = isShow;
            }
        }

        public void ResetSearchFilter()
        {
            // Unlike SearchFilterProc, this calls the search content without a null check.
            PART_WhatsAppTitle.GetChildObject<WhatsAppSearchContent>().Cb_change_ResetSelection();
        }

        public WhatsAppSearchContent GetWhatsAppSearchContent()
        {
            return PART_WhatsAppTitle.GetChildObject<WhatsAppSearchContent>();
        }

        #endregion

        #region 接口实现

        /// <summary>
        /// Delegates to the view model found through DataContext and does not call the base
        /// OnClosing.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            WhatsAppDataViewModel model = base.DataContext as WhatsAppDataViewModel;
            if (model != null)
            {
                model.OnClosing(ref isCancel);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Back_Loaded(object sender, RoutedEventArgs e)
        {
            // While the detail pane is visible, Back is always enabled. Otherwise it mirrors
            // Recovery.
            if (this.PART_AttachmentDetail.Visibility == Visibility.Visible)
            {
                this.PART_Back.IsEnabled = true;
            }
            else
            {
                this.PART_Back.IsEnabled = this.PART_Recovery.IsEnabled;
            }
        }

        private void PART_Recovery_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true is copied, so Recovery becoming disabled never disables Back
            // here.
            if ((bool)e.NewValue)
            {
                this.PART_Back.IsEnabled = (bool)e.NewValue;
            }
        }

        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks are ignored until the scan is complete.
            if (!(base.DataContext as WhatsAppDataViewModel).ScanComplete)
            {
                return;
            }

            AttachmentInfo info = GetItemByMousePoint((ItemsControl)sender, e.GetPosition((ItemsControl)sender)) as AttachmentInfo;
            
            if (info == null)
            {
                return;
            }

            // A click on the row's own CheckBox already toggles the item through that CheckBox.
            // Skipping it here avoids a second toggle that would undo the first.
            if (IsWithinCheckBox(e.OriginalSource))
            {
                return;
            }

            // The item is toggled first, so the command receives the item in its new checked
            // state.
            info.IsChecked = !info.IsChecked;

            (base.DataContext as WhatsAppDataViewModel).AttachmentFileSelectedCommand.Execute(info);
        }

        private static bool IsWithinCheckBox(object source)
        {
            DependencyObject d = source as DependencyObject;
            // Walks up visual parents to find a CheckBox. A source that is not a Visual, such as
            // text content, ends the loop and gives false.
            while (d is Visual)
            {
                if (d is CheckBox)
                    return true;
                d = VisualTreeHelper.GetParent(d);
            }
            return false;
        }

        /// <summary>
        /// 取得当前鼠标所在的Item
        /// </summary>
        /// <param name="ic">ListBox</param>
        /// <param name="p">鼠标座标</param>
        /// <returns></returns>
        private object GetItemByMousePoint(ItemsControl ic, Point p)
        {
            try
            {
                // Hit-tests at the point, then climbs the visual tree until it reaches an item
                // container. It returns null on reaching the control itself or running out of
                // parents.
                var ui = ic.InputHitTest(p) as UIElement;
                while (ui != null)
                {
                    if (ui == ic)
                        return null;
                    // ItemFromContainer returns DependencyProperty.UnsetValue for elements that
                    // are not item containers, so the loop keeps climbing.
                    var o = ic.ItemContainerGenerator.ItemFromContainer(ui);
                    if (!o.Equals(DependencyProperty.UnsetValue))
                        return o;
                    ui = System.Windows.Media.VisualTreeHelper.GetParent(ui) as UIElement;
                }
            }
            catch (Exception)
            {
                // Any hit-test or tree failure is treated as no item under the mouse.
                return null;
            }
            return null;
        }

        private void Lv_db_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Each change of conversation scrolls the message list to its newest, bottom entry.
            ScrollViewer itemScrollviewer = lv_ItemMessage.GetChildObject<ScrollViewer>();
            if (itemScrollviewer != null)
            {
                itemScrollviewer.ScrollToBottom();
            }
        }

        public void ChangeSelectMessage()
        {
            // Marshalled to the UI thread, so the method may be called from background work.
            Execute.OnUIThread(new Action(() =>
                {
                    if (lv_db != null)
                    {
                        // With one session, only a scroll is done. When the first row is already
                        // selected, setting the index to 1 and back to 0 forces SelectionChanged
                        // to fire again, which refreshes the shown messages.
                        if ((base.DataContext as WhatsAppDataViewModel).SessionInfos.Count == 1)
                        {
                            Lv_db_SelectionChanged(null, null);
                        }
                        else if (lv_db.SelectedIndex == 0)
                        {
                            lv_db.SelectedIndex = 1;
                            lv_db.SelectedIndex = 0;
                        }
                    }
                    
                }));
        }

        private void Lv_db_Loaded(object sender, RoutedEventArgs e)
        {
            // The first conversation is selected when the list loads.
            if (lv_db != null)
                lv_db.SelectedIndex = 0;
        }

        #endregion
    }

    #region 模板编辑器

    /// <summary>
    /// Chooses the attachment item template by its Title. Image categories use ImageTemplate and
    /// all other AttachmentInfo items use ListTemplate.
    /// </summary>
    public class AttachmentContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is AttachmentInfo)
            {
                var emp = item as AttachmentInfo;

                ContentPresenter presenter = container as ContentPresenter;
                // For example, "WallPaper" gets ImageTemplate, while "WhatsApp Audio" gets
                // ListTemplate.
                if (emp.Title == "WhatsApp Images" || emp.Title == "WallPaper" || emp.Title == "WhatsApp Profile Photos")
                {
                    return (DataTemplate)presenter.FindResource("ImageTemplate");
                }

                return (DataTemplate)presenter.FindResource("ListTemplate");

            }

            // Items that are not AttachmentInfo fall back to the default selection.
            return base.SelectTemplate(item, container);
        }
    }

    public class TitleContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The content is a bool: true selects SearchTemplate and false selects ScanningTemplate.
        /// Any other content uses the base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is bool)
            {
                var emp = (bool)item;
                ContentPresenter presenter = container as ContentPresenter;

                if (emp)
                {
                    return (DataTemplate)presenter.FindResource("SearchTemplate");
                }

                return (DataTemplate)presenter.FindResource("ScanningTemplate");
            }
            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// 异常的模板选择器
    /// </summary>
    public class AbnormalDataContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// For bool content, true selects noDataTemplate and false selects waitDataTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is bool)
            {
                var emp = (bool)item;

                ContentPresenter presenter = container as ContentPresenter;

                if (emp)
                {
                    return (DataTemplate)presenter.FindResource("noDataTemplate");
                }
                else
                {
                    return (DataTemplate)presenter.FindResource("waitDataTemplate");
                }
            }
            return base.SelectTemplate(item, container);
        }
    }

    #region 数据转换
    /// <summary>
    /// Returns true only when an int or long count exceeds 200. For example, 201 gives true and 200
    /// gives false; null or any other type also gives false.
    /// </summary>
    public class ItemCount2ScrollingEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;

            if (value is int)
                return ((int)value) > 200;

            if (value is long)
                return ((long)value > 200);
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotSupportedException();
        }
    }

    #endregion
    #endregion

}
