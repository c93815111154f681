/*
 * Code-behind for the WhatsApp data view. Tab switches are turned into the view model's
 * CurrentSelectedInfoType and an attachment folder selection, and the view records which list the
 * search box should act on. The view also keeps the attachment folder list, its detail pane and
 * the Back button in step with the Recovery button's enabled state. Mouse handlers map a click
 * point to the bound AttachmentInfo by hit-testing, which lets a double-click open a folder and a
 * single click toggle an item's selection. The search title control is found each time by walking
 * the visual tree under PART_WhatsAppTitle.
 */
using AppService.Core;
using System;
using System.Windows.Input;
using WhatsApp.Helper;
using WhatsApp.ViewModels;
using TS.UI.Presentations;
using System.Windows.Media;
using System.Windows;
using WhatsApp.Views.Content;
using WhatsApp.Models;

namespace WhatsApp.Views
{
    /// <summary>
    /// WhatsAppDataView.xaml 的交互逻辑
    /// </summary>
    public partial class WhatsAppDataView : TS.UI.Presentations.BaseView
    {
        /// <summary>
        /// Holds the ItemsSource of the list on the current tab, as set by
        /// TabControl_SelectionChanged. It stays null until the first recognised tab switch.
        /// </summary>
        private object searchData = null;
        public WhatsAppDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the list captured on the last tab switch, so callers search whatever the visible
        /// tab shows.
        /// </summary>
        public object GetSearchData() { return searchData; }

        /// <summary>
        /// Opens the double-clicked folder: its files show in place of the folder list and Back
        /// leads back to the list (PART_Back_Click).
        /// </summary>
        private void AttachementItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click point is mapped to the item under the mouse. Double-clicks on empty space
            // or on attachments that are not folders are ignored.
            AttachmentInfo info = this.GetItemByMousePoint(sender as System.Windows.Controls.ItemsControl, e.GetPosition(sender as System.Windows.Controls.ItemsControl)) as AttachmentInfo;
            if (info == null || !info.IsFolder) return;
            this.PART_Attachements.Visibility = Visibility.Collapsed;
            this.PART_AttachmentDetail.Visibility = Visibility.Visible;
            // Back is enabled here whatever the Recovery state, so the user can always leave the
            // detail pane.
            this.PART_Back.IsEnabled = true;
        }

        private void PART_Back_Click(object sender, RoutedEventArgs e)
        {
            if (this.PART_Attachements.Visibility != Visibility.Visible)
                this.PART_Attachements.Visibility = Visibility.Visible;
            this.PART_AttachmentDetail.Visibility = Visibility.Collapsed;
            // Once the folder list is back, Back follows Recovery again, so on the list it is
            // usable only while Recovery is.
            this.PART_Back.IsEnabled = this.PART_Recovery.IsEnabled;
        }

        private void Cb_dbItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// On each tab switch, points searchData at that tab's list, shows the search filter only
        /// on the Database tab, and sets CurrentSelectedInfoType: 0 for Database, 1 to 9 for the
        /// attachment tabs in tab order, 10 for the Attachments tab, which also resets its list and
        /// detail visibility.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first added item is examined. It is compared by reference with each tab
                // item, so an added item that is not a tab leaves isExec false and changes
                // nothing.
                if (e != null && e.AddedItems != null && e.AddedItems.Count > 0)
                {
                    WhatsAppDataViewModel model = base.ViewModel as WhatsAppDataViewModel;
                    bool isExec = false;
                    object info = e.AddedItems[0];
                    if (this.tab_item_database == info)
                    {
                        searchData = this.lv_db.ItemsSource;
                        this.SearchFilterProc(true);
                        LanguageHelper.IsShowCombox = true;

                        model.CurrentSelectedInfoType = 0;
                        isExec = true;
                    }
                    else if (this.tab_item_attachments == info)
                    {
                        searchData = this.PART_Attachements.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        // Selecting the Attachments tab always reopens it on the folder list, even
                        // if a folder's detail pane was open before.
                        this.PART_Attachements.Visibility = Visibility.Visible;
                        this.PART_AttachmentDetail.Visibility = Visibility.Collapsed;
                        this.PART_Back.IsEnabled = true;

                        model.CurrentSelectedInfoType = 10;
                        isExec = true;
                    }
                    else if (this.tab_item_wallpaper == info)
                    {
                        searchData = this.PART_WallPaper.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 1;
                        // The name passed here is the folder title; "WallPaper", "WhatsApp Images"
                        // and "WhatsApp Profile Photos" are also the titles
                        // AttachmentContentTemplateSelector shows with the image template.
                        model.SelectAttachmentInfo("WallPaper");
                        isExec = true;
                    }
                    else if (this.tab_item_animatedgifs == info)
                    {
                        searchData = this.PART_AnimatedGifs.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 2;
                        model.SelectAttachmentInfo("WhatsApp Animated Gifs");
                        isExec = true;
                    }
                    else if (this.tab_item_audio == info)
                    {
                        searchData = this.PART_Audio.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 3;
                        model.SelectAttachmentInfo("WhatsApp Audio");
                        isExec = true;
                    }
                    else if (this.tab_item_documents == info)
                    {
                        searchData = this.PART_Documents.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 4;
                        model.SelectAttachmentInfo("WhatsApp Documents");
                        isExec = true;
                    }
                    else if (this.tab_item_images == info)
                    {
                        searchData = this.PART_Images.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 5;
                        model.SelectAttachmentInfo("WhatsApp Images");
                        isExec = true;
                    }
                    else if (this.tab_item_profilephotos == info)
                    {
                        searchData = this.PART_ProfilePhotos.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 6;
                        model.SelectAttachmentInfo("WhatsApp Profile Photos");
                        isExec = true;
                    }
                    else if (this.tab_item_stickers == info)
                    {
                        searchData = this.PART_Stickers.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 7;
                        model.SelectAttachmentInfo("WhatsApp Stickers");
                        isExec = true;
                    }
                    else if (this.tab_item_video == info)
                    {
                        searchData = this.PART_Video.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 8;
                        model.SelectAttachmentInfo("WhatsApp Video");
                        isExec = true;
                    }
                    else if (this.tab_item_voicenotes == info)
                    {
                        searchData = this.PART_VoiceNotes.ItemsSource;
                        this.SearchFilterProc(false);
                        LanguageHelper.IsShowCombox = false;

                        model.CurrentSelectedInfoType = 9;
                        model.SelectAttachmentInfo("WhatsApp Voice Notes");
                        isExec = true;
                    }
                    // After a recognised tab switch, and only once the scan is complete, the
                    // search key box is cleared so an old search term does not carry over to the
                    // new tab's list.
                    if (isExec)
                    {
                        if (model != null && model.ScanComplete)
                        {
                            WhatsAppSearchContent wasc = VisualTreeHelperEx.GetChildObject<WhatsAppSearchContent>(this.PART_WhatsAppTitle);
                            if (wasc != null)
                            {
                                wasc.Tb_searchKey_CleanUp();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the switch is written to the log and swallowed, so a tab change
                // never raises an exception to the caller.
                LogHelper.WriteLog(string.Empty, "TabControl_SelectionChanged Exception===>" + ex.Message);
            }
        }

        /// <summary>
        /// Shows or hides the search filter; this does nothing if the search content is not yet in
        /// the visual tree under the title.
        /// </summary>
        private void SearchFilterProc(bool isShow)
        {
            WhatsAppSearchContent wasc = VisualTreeHelperEx.GetChildObject<WhatsAppSearchContent>(this.PART_WhatsAppTitle);
            if (wasc != null)
            {
                wasc.ShowFilter = isShow;
            }
        }

        /// <summary>
        /// Finds the search content under the title and resets its selection.
        /// </summary>
        public void ResetSearchFilter()
        {
            WhatsAppSearchContent waselection = VisualTreeHelperEx.GetChildObject<WhatsAppSearchContent>(PART_WhatsAppTitle);
            waselection.Cb_change_ResetSelection();
        }

        public WhatsAppSearchContent GetWhatsAppSearchContent()
        {
            // The control is looked up again on each call, so it can be null before the title's
            // visual tree is built.
            WhatsAppSearchContent waselection = VisualTreeHelperEx.GetChildObject<WhatsAppSearchContent>(PART_WhatsAppTitle);
            return waselection;
        }


        public override void OnClosing(ref bool isCancel)
        {
            // Closing is handed to the view model, which gets isCancel by reference and may set it
            // to stop the close; with no matching DataContext nothing changes.
            WhatsAppDataViewModel viewmodel = this.DataContext as WhatsAppDataViewModel;
            viewmodel?.OnClosing(ref isCancel);
        }

        private void PART_Back_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, Back is enabled while a folder's detail pane is showing; otherwise it
            // mirrors Recovery.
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
            // Only a change to enabled is copied to Back; when Recovery turns off, Back keeps its
            // current state.
            if ((bool)e.NewValue)
            {
                this.PART_Back.IsEnabled = (bool)e.NewValue;
            }
        }

        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing until the scan has completed.
            if (!(base.DataContext as WhatsAppDataViewModel).ScanComplete) return;
            AttachmentInfo info = this.GetItemByMousePoint(sender as System.Windows.Controls.ItemsControl, e.GetPosition(sender as System.Windows.Controls.ItemsControl)) as AttachmentInfo;
            if (info == null) return;
            // A click that lands inside a CheckBox is left to that CheckBox, so its own toggle is
            // not reversed here.
            if (IsWithinCheckBox(e.OriginalSource))
            {

            }
            else
            {
                // A click elsewhere on the row flips IsChecked; a value that is neither true nor
                // false is left unchanged, but the selection command still runs with the item.
                if (info.IsChecked == true)
                {
                    info.IsChecked = false;
                }
                else if (info.IsChecked == false)
                {
                    info.IsChecked = true;
                }
                (base.DataContext as WhatsAppDataViewModel).AttachmentFileSelectedCommand.Execute(info);
            }
        }

        /// <summary>
        /// Walks up the visual parents from the clicked element and reports true if any of them is
        /// a CheckBox. The walk stops at the first element that is not a Visual, including null.
        /// </summary>
        private static bool IsWithinCheckBox(object source)
        {
            DependencyObject d = source as DependencyObject;
            while (d is Visual)
            {
                if (d is System.Windows.Controls.CheckBox)
                    return true;
                d = VisualTreeHelper.GetParent(d);
            }
            return false;
        }

        private object GetItemByMousePoint(System.Windows.Controls.ItemsControl ic, Point p)
        {
            try {
                // From the hit element the loop climbs the visual tree until an element is the
                // container of an item. Reaching the ItemsControl itself means the point is
                // between items, so null is returned.
                for (UIElement element = ic.InputHitTest(p) as UIElement; element != null; element = VisualTreeHelper.GetParent(element) as UIElement)
                {
                    if (element == ic)
                    {
                        return null;
                    }
                    // ItemFromContainer returns DependencyProperty.UnsetValue for an element that
                    // is not an item container, which tells the loop to keep climbing.
                    object obj2 = ic.ItemContainerGenerator.ItemFromContainer(element);
                    if (!obj2.Equals(DependencyProperty.UnsetValue))
                    {
                        return obj2;
                    }
                }
            }catch(Exception){ return null; }
            return null;
        }

        private void Lv_db_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Sender and arguments are not used, so ChangeSelectMessage can call this with nulls.
            // The ScrollViewer inside the message list is scrolled to the bottom to show the last
            // messages.
            System.Windows.Controls.ScrollViewer _scrollViewer = VisualTreeHelperEx.GetChildObject<System.Windows.Controls.ScrollViewer>(this.lv_ItemMessage);
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollToBottom();
            }
        }

        public void ChangeSelectMessage()
        {
            // The work is marshalled to the UI thread because it changes list selection and
            // scrolling.
            Execute.OnUIThread(() =>
            {
                if(lv_db != null)
                {
                    // With a single session the scroll handler is called directly.
                    if((this.DataContext as WhatsAppDataViewModel).SessionInfos.Count == 1)
                    {
                        Lv_db_SelectionChanged(null,null);
                    }
                    else
                    {
                        // With more sessions, moving the selection from 0 to 1 and back raises
                        // SelectionChanged again for the first session. Nothing happens when
                        // another session is selected.
                        if (lv_db.SelectedIndex == 0)
                        {
                            lv_db.SelectedIndex = 1;
                            lv_db.SelectedIndex = 0;
                        }
                    }

                }
            });
        }

        private void Lv_db_Loaded(object sender, RoutedEventArgs e)
        {
            if (lv_db != null)
            {
                // Selecting the first session on load raises SelectionChanged, which scrolls the
                // message list to its end.
                lv_db.SelectedIndex = 0;
            }
        }
    }
}
