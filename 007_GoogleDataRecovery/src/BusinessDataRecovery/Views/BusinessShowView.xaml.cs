/*
 * Code-behind for the scan results screen: a strip of data-type tabs, a data grid and a search
 * box, all forwarding user actions to a BusinessShowViewModel through its commands and flags. The
 * view model is only picked up in View_Loaded, so handlers that use it check for null and do
 * nothing before then. Search runs from Enter or the button; emptying the box re-runs it with
 * IsSearchKey false. Changing tab clears the search, reloads data and sends an analytics event.
 * Row clicks toggle a row's check state, and ModelTemplateSelector switches between scanning and
 * scan-complete templates.
 */
using AppService;
using AppService.Core;
using AppService.VVM.Interface;
using AppService.Component;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TS.UI.Presentations;
using BusinessDataRecovery.ViewModels;
using AppService.VVM;
using TS.UI;

namespace BusinessDataRecovery.Views
{
    public partial class BusinessShowView : BaseView
    {
        /// <summary>
        /// Stays null until View_Loaded assigns it from the base ViewModel.
        /// </summary>
        private BusinessShowViewModel businessViewModel = null;
        private IGAManager _gAManager; 
        /// <summary>
        /// Last tab index seen by Tb_tree_SelectionChanged. It starts at -1 so the first real
        /// selection differs, and it suppresses reloads for events that repeat the same index.
        /// </summary>
        int oldSelectedState = -1;
        public BusinessShowView()
        {
            InitializeComponent();

            _gAManager = IoC.Get<IGAManager>();
            
        }
        /// <summary>
        /// Enter runs the same sequence as the search button. IsClickSearch is raised only around
        /// the Execute call and reset straight after.
        /// </summary>
        private void Tb_searchKey_KeyDown(object sender,KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (businessViewModel != null)
                {
                    businessViewModel.IsClickSearch = true;
                    businessViewModel.IsSearchKey = true;
                    businessViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
                    businessViewModel.IsClickSearch = false;
                }
            }
        }
        /// <summary>
        /// Only an emptied box starts a search, with an empty key and IsSearchKey false. Typing
        /// other text does nothing here until Enter or the button.
        /// </summary>
        private void Tb_searchKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tb_searchKey.Text == "")
            {
                if (businessViewModel != null)
                {
                    businessViewModel.IsSearchKey = false;
                    businessViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
                }
            }
        }
        private void Tb_searchKey_LostFocus(object sender, RoutedEventArgs e)
        {
            // Attaches a one-shot PreviewMouseUp handler, so the next mouse-up in the box after
            // focus loss puts the caret at the end of the text with no selection.
            tb_searchKey.PreviewMouseUp += new MouseButtonEventHandler(Tb_searchKey_PreviewMouseDown);
        }
        private void Tb_searchKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBox;
            tb.SelectionStart = tb.Text.Length;
            tb.SelectionLength = 0;

            // Removing by a freshly built delegate works because delegates compare equal by target
            // and method, which makes the handler detach itself after one run.
            tb_searchKey.PreviewMouseUp -= new MouseButtonEventHandler(Tb_searchKey_PreviewMouseDown);
        }
        /// <summary>
        /// Arrow and Backspace keys are swallowed for the tabs and their lists; the search box re-enables
        /// Backspace in its own preview handler.
        /// </summary>
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Back)
            {
                e.Handled = true;
            }
        }
        private void Tb_searchKey_PreviewKeyDown(object sender,KeyEventArgs e)
        {
            // Preview events tunnel from the view down to the box, so View_PreviewKeyDown has
            // already set Handled for Backspace by now; resetting it lets the key reach the text
            // box.
            if (e.Key == Key.Back)
            {
                e.Handled = false;
            }
        }
        private void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            if (businessViewModel != null)
            {
                businessViewModel.IsClickSearch = true;
                businessViewModel.IsSearchKey = true;
                businessViewModel.SearchDataCommand.Execute(tb_searchKey.Text);
                businessViewModel.IsClickSearch = false;
            }
        }
        /// <summary>
        /// Each tab's visibility comes from a category flag in
        /// CheckDataListHelper.selectedDataList. Index 0 drives wallpapers, gifs, images, profile
        /// photos and stickers; 1 drives video; 2 drives audio and voice notes; 3 drives documents.
        /// </summary>
        private void TabControl_Loaded(object sender,RoutedEventArgs e)
        {
            tab_WallPaper.Visibility = CheckDataListHelper.selectedDataList[0];//WallPapers
            tab_AnimatedGifs.Visibility = CheckDataListHelper.selectedDataList[0];//Aniamted gifs
            tab_item_audio.Visibility = CheckDataListHelper.selectedDataList[2];//Audio
            tab_item_file.Visibility = CheckDataListHelper.selectedDataList[3];//Documents
            tab_Images.Visibility = CheckDataListHelper.selectedDataList[0];//Images
            tab_ProfilePhotos.Visibility = CheckDataListHelper.selectedDataList[0];//Profile Photos
            // Quick-reply attachments can hold either kind of media, so the tab shows when
            // category 0 or 1 is visible.
            if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible || CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
            {
                tab_ReplyAttachments.Visibility = Visibility.Visible;//Quick Reply Attachments
            }
            else
            {
                tab_ReplyAttachments.Visibility = Visibility.Collapsed;
            }
            tab_Stickers.Visibility = CheckDataListHelper.selectedDataList[0];//Stickers
            tab_Video.Visibility = CheckDataListHelper.selectedDataList[1];//Video
            tab_VoiceNotes.Visibility = CheckDataListHelper.selectedDataList[2];//Voice Notes
            // Chooses the starting info type from the first visible category, checked in the order
            // 0, 2, 3, 1; category 1 maps to type 6. For example, with only video selected,
            // CurrentTbSelectedInfoType becomes 6. If no category is visible, or the view model is
            // not yet set, the value is left unchanged.
            if (businessViewModel != null)
            {
                if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible)
                    businessViewModel.CurrentTbSelectedInfoType = 0;
                else if (CheckDataListHelper.selectedDataList[2] == Visibility.Visible)
                    businessViewModel.CurrentTbSelectedInfoType = 2;
                else if (CheckDataListHelper.selectedDataList[3] == Visibility.Visible)
                    businessViewModel.CurrentTbSelectedInfoType = 3;
                else if (CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                    businessViewModel.CurrentTbSelectedInfoType = 6;
            }
        }
        private void Tb_tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (businessViewModel != null)
                {
                    // Reloads only after scanning is complete and the index really changed. If the
                    // box held text, clearing it also fires Tb_searchKey_TextChanged, which runs
                    // an empty search before DataChangeCommand.
                    if (businessViewModel.IsScaningComplete)
                    {
                        if (oldSelectedState != tb_tree.SelectedIndex)
                        {
                            tb_searchKey.Text = "";
                            businessViewModel.DataChangeCommand.Execute(null);
                        }
                    }
                }               
                // Recorded even while scanning, so a tab switched to during a scan counts as the
                // baseline once scanning ends.
                oldSelectedState = tb_tree.SelectedIndex;
                if (businessViewModel != null)
                {
                    // Labels map to tab positions 0–9. Collapsed tabs keep their place in the tab
                    // control's items, so a position always names the same type, whichever tabs
                    // are shown.
                    if (tb_tree.SelectedIndex == 0)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "WallPaper");
                    }
                    else if (tb_tree.SelectedIndex == 1)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Animated Gifs");
                    }
                    else if (tb_tree.SelectedIndex == 2)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Audio");
                    }
                    else if (tb_tree.SelectedIndex == 3)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Documents");
                    }
                    else if (tb_tree.SelectedIndex == 4)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Images");
                    }
                    else if (tb_tree.SelectedIndex == 5)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Profile Photos");
                    }
                    else if (tb_tree.SelectedIndex == 6)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Quick Reply Attachments");
                    }
                    else if (tb_tree.SelectedIndex == 7)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Stickers");
                    }
                    else if (tb_tree.SelectedIndex == 8)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Video");
                    }
                    else if (tb_tree.SelectedIndex == 9)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ClickDataType", "Voice Notes");
                    }
                }
                
            }
            catch (Exception error)
            {
                // Failures in the handler or the commands it runs are logged instead of being
                // raised.
                logger.Error("Tb_tree_SelectionChanged Exception===>" + error.ToString());
            }
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the grid's bubbling SelectionChanged as handled, so ancestor handlers, such as
            // a containing tab control's, do not treat row selection as a tab change.
            e.Handled = true;
        }
        /// <summary>
        /// Clicking anywhere on a row toggles its check state once scanning is complete. Clicks
        /// that land on the CheckBox itself are skipped because it toggles itself and would
        /// otherwise flip twice. OneDataSelectedCommand then receives the row's data item.
        /// </summary>
        private void DataGrid_PreiviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (businessViewModel != null)
            {
                if (businessViewModel.IsScaningComplete == false)
                    return;
                var dataItem = GetElementFromPoint((ItemsControl)sender, e.GetPosition((ItemsControl)sender)) as BusinessDataInfo;
                if (dataItem == null)
                    return;
                if (e.OriginalSource is CheckBox)
                    return;
                if (dataItem.IsChecked == true)
                {
                    dataItem.IsChecked = false;
                }
                else if (dataItem.IsChecked == false)
                {
                    dataItem.IsChecked = true;
                }
                businessViewModel.OneDataSelectedCommand.Execute(dataItem);
            }
        }
        /// <summary>
        /// Hit-tests the point and walks up the visual tree until an ancestor is recognised by the
        /// ItemContainerGenerator as an item container, then returns that container's data item. It
        /// returns null if the walk reaches the ItemsControl, runs out of parents, or throws.
        /// </summary>
        public object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            try
            {
                UIElement element = null;
                DependencyObject obj = itemsControl.InputHitTest(point) as DependencyObject;
                // A Run is text content rather than a UIElement, so its logical parent is used as
                // the starting element.
                if (obj is Run)
                {
                    element = System.Windows.LogicalTreeHelper.GetParent(obj) as UIElement;
                }
                else
                {
                    element = itemsControl.InputHitTest(point) as UIElement;
                }
                while (element != null)
                {
                    // Reaching the ItemsControl itself means the point was not inside any row, for
                    // example on a header or empty space.
                    if (element == itemsControl)
                        return null;
                    var result = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                    // ItemFromContainer returns DependencyProperty.UnsetValue for elements that
                    // are not containers, so the loop keeps climbing.
                    if (!result.Equals(DependencyProperty.UnsetValue))
                        return result;

                    element = VisualTreeHelper.GetParent(element) as UIElement;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The HwndSource hosts the whole window, so software-only rendering applies to
            // everything in it, not just this view.
            var source = (HwndSource)PresentationSource.FromVisual(this);
            var target = source.CompositionTarget;
            target.RenderMode = RenderMode.SoftwareOnly;
            tb_searchKey.Text = "";
            // From here on, handlers see the view model; before this, their null checks make them
            // no-ops.
            businessViewModel = this.ViewModel as BusinessShowViewModel;
        }
    }
    /// <summary>
    /// Picks a row template from resources found on the enclosing BusinessShowView. A bound value
    /// equal to true gives ScanCompleteTemplate; any other value gives ScaningTemplate. The base
    /// template is returned when item or container is null or no BusinessShowView lies above the
    /// container.
    /// </summary>
    public class ModelTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var template = base.SelectTemplate(item, container);
            if (item == null || container == null) return template;
            BusinessShowView obj = VisualTreeHelperEx.GetParentObject<BusinessShowView>(container);
            if (obj == null)
                return template;
            try
            {
                if (item.Equals(true))
                    template = (DataTemplate)obj.TryFindResource("ScanCompleteTemplate");
                else
                    template = (DataTemplate)obj.TryFindResource("ScaningTemplate");
            }
            catch
            {
                // If the lookup or the cast throws, the scan-complete template is tried instead.
                template = (DataTemplate)obj.TryFindResource("ScanCompleteTemplate");
            }
            return template;
        }
    }
}
