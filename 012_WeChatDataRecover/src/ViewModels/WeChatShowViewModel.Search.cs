/*
 * Implements the search, filter-reset, selection-gathering and stop-export commands of the WeChat
 * data viewer, working on one category tab at a time (0 contacts, 1 messages, 2 pictures, 3
 * videos, 4 audio, 5 documents). A search trims the keyword and filters the current tab's
 * classification through SearchDataFiles, which rebuilds the shared SearchClassification lists and
 * picks all, deleted or existing items by CurrentComboxType. It then replaces that tab's bound
 * collection with a sorted copy. Both search and reset refresh all six counts and the first
 * selected contact and message, and then call ChangeShowDataSelected. The remembered keyword
 * oldTrimKeyWord lets an identical search be skipped, and a reset clears it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using log4net;
using AppService;
using AppService.Core;
using AppService.Component;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Models;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand. The parameter's text becomes the
        /// keyword, which also drives SearchKeyword so the bound search box shows the trimmed form.
        /// </summary>
        public RelayCommand SearchDataCommand => new RelayCommand(p =>
        {
            // Only space characters are trimmed, not tabs or other whitespace. For example, "  cat
            // " becomes "cat".
            trimKeyWord = p.ToString().TrimStart(' ');
            SearchKeyword = trimKeyWord = trimKeyWord.TrimEnd(' '); // Trim消除后面的空格
            // If the keyword equals the last one searched, the lists are left as they are. The
            // null check means the first search, or the first one after a reset, always runs.
            if (oldTrimKeyWord == trimKeyWord && oldTrimKeyWord != null)
                return;

            List<WeChatFileInfo> searchFilesList = null;
            // Only the active tab's collection is replaced. If the value is outside 0 to 5,
            // nothing is filtered, but the counts, selections and remembered keyword below are
            // still updated.
            switch (CurrentTbSelectedInfoType)
            {
                case 2:
                    // The picture tab logs the keyword instead of sending the usage report that
                    // the other tabs send.
                    logger.Info("Search Picture Key===>" + trimKeyWord);
                    // ToList passes a snapshot of the classification to the filter, so the source
                    // collection is not enumerated while SearchClassification is being rebuilt.
                    searchFilesList = SearchDataFiles(PictureClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Pictures and videos are sorted by title descending, and items with equal
                    // titles by newest creation time first.
                    PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderByDescending(m => m.TitleName).ThenByDescending(k => k.CreateTime));
                    break;
                case 3:
                    // The usage report is sent only when IsClickSearch is set, so searches that
                    // did not come from a click are not counted.
                    if ((trimKeyWord != null) && (IsClickSearch))
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Videos");
                    }
                    searchFilesList = SearchDataFiles(VideoClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderByDescending(m => m.TitleName).ThenByDescending(k => k.CreateTime));
                    break;
                case 4:
                    if ((trimKeyWord != null) && (IsClickSearch))
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Audio");
                    }
                    searchFilesList = SearchDataFiles(AudioClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Audio and documents are sorted by title ascending, and items with equal
                    // titles by largest DataSize first.
                    AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderBy(m => m.TitleName).ThenByDescending(q => q.DataSize));
                    break;
                case 5:
                    if ((trimKeyWord != null) && (IsClickSearch))
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Documents");
                    }
                    searchFilesList = SearchDataFiles(DocumentClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderBy(m => m.TitleName).ThenByDescending(q => q.DataSize));
                    break;
                case 1:
                    if ((trimKeyWord != null) && (IsClickSearch))
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Messages");
                    }
                    searchFilesList = SearchDataFiles(MessageClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Message results end up shown in descending MessageData order.
                    MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                    break;
                case 0:
                    if ((trimKeyWord != null) && (IsClickSearch))
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Contacts");
                    }
                    searchFilesList = SearchDataFiles(ContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Contacts are grouped by their IsDeleteStr text, then sorted by name within
                    // each group.
                    ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(searchFilesList
                        .OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                    break;
            }

            // All six totals are recomputed, even though only one collection changed. The others
            // keep whatever they held from earlier searches or resets.
            PictureSearchCountTotal = PictureInfoFiles.Count;
            VideoSearchCountTotal = VideoInfoFiles.Count;
            AudioSearchCountTotal = AudioInfoFiles.Count;
            DocumentSearchCountTotal = DocumentInfoFiles.Count;
            ContactsSearchCountTotal = ContactsInfoFiles.Count;
            MessageSearchCountTotal = MessageInfoFiles.Count;

            // The first item of the freshly sorted list becomes the selection, so the detail pane
            // follows the new result set. An empty result clears the selection rather than keeping
            // an item that is no longer shown.
            if (ContactsInfoFiles.Count > 0)
            {
                SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
            }
            else
            {
                SelectedContactsInfo = null;
            }

            if (MessageInfoFiles.Count > 0)
            {
                SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
            }
            else
            {
                SelectedMessageInfo = null;
            }

            // The keyword is saved only after the lists and selections are updated. The next
            // identical search compares against this value.
            oldTrimKeyWord = trimKeyWord;

            ChangeShowDataSelected();
           
        });

        /// <summary>
        /// Filters searchList by searchKey according to CurrentTbSelectedInfoType and returns a new
        /// list. SearchClassification is shared state: it is cleared here, then refilled with every
        /// match, and each match is also placed in either the deleted or the existing list. An
        /// empty key matches every item whose tested field is not null, because IndexOf and
        /// Contains both treat "" as found. A null searchList gives an empty result.
        /// </summary>
        private List<WeChatFileInfo> SearchDataFiles(List<WeChatFileInfo> searchList, string searchKey)
        {
            // All three lists are cleared first so that matches from a previous search or tab do
            // not carry over into this result.
            SearchClassification.AllDataFileInfos.Clear();
            SearchClassification.DeletedDataFileInfos.Clear();
            SearchClassification.ExistDataFileInfos.Clear();

            if (searchList != null)
            {
                foreach (var item in searchList)
                {
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        bool isFind = false;
                        // For messages, the member, latest-content and MessageData fields are
                        // compared using culture-aware, case-insensitive IndexOf.
                        if ((item.MessageMemberNoNumber.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            || item.MessageLateContent.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0
                            || item.MessageData.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            isFind = true;
                        }

                        // Failing those fields, a message item still matches if any line of its
                        // chat detail contains the key. This comparison lower-cases both sides,
                        // and null detail texts are skipped.
                        foreach (var selected in item.ChatMessageDetail)
                        {
                            if ((selected.MessageContentText != null)
                                && selected.MessageContentText.ToLower().Contains(searchKey.ToLower())
                                && !isFind)
                            {
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            // Each match goes into exactly one of the deleted or existing lists,
                            // according to IsDeleteData.
                            if (item.IsDeleteData)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 0)
                    {
                        // Contacts match only on ContactsName. A contact with no name never
                        // matches, even for an empty key.
                        if ((item.ContactsName != null)
                                && item.ContactsName.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleteData)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Every other tab matches on TitleName, so media and document searches
                        // look only at file titles.
                        if ((item.TitleName != null)
                                && item.TitleName.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleteData)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                }
            }

            // The combo value picks which SearchClassification list is returned. Any value other
            // than "all" or "deleted" falls through to the existing-items list. ToList returns a
            // copy, so the caller does not hold the shared list that the next search will clear.
            if (CurrentComboxType == "all")
            {
                return SearchClassification.AllDataFileInfos.ToList();
            }
            else if (CurrentComboxType == "deleted")
            {
                return SearchClassification.DeletedDataFileInfos.ToList();
            }
            else
            {
                return SearchClassification.ExistDataFileInfos.ToList();
            }
        }

        /// <summary>
        /// Restores the current tab to its full, unfiltered classification and appends that tab's
        /// items to the shared SearchClassification lists, sorted into deleted or existing. Unlike
        /// SearchDataFiles, this does not clear those lists first.
        /// </summary>
        public RelayCommand DataChangeCommand => new RelayCommand(p =>
        {
            if (CurrentTbSelectedInfoType == 0)
            {
                // Contacts, pictures and videos are shown newest first by CreateTime.
                ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(ContactsClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                foreach (var item in ContactsClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }
            } 
            // These are separate if statements rather than else-ifs, but CurrentTbSelectedInfoType
            // holds one value, so at most one block runs.
            if (CurrentTbSelectedInfoType == 1)
            {
                MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(MessageClassification.AllDataFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                foreach (var item in MessageClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }
            }
            if (CurrentTbSelectedInfoType == 2)
            {
                PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(PictureClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                foreach (var item in PictureClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }
            }
            if (CurrentTbSelectedInfoType == 3)
            {
                VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                foreach (var item in VideoClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }  
            }
            if (CurrentTbSelectedInfoType == 4)
            {
                // Audio and documents are shown largest first by DataSize.
                AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                foreach (var item in AudioClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }  
            }
            if (CurrentTbSelectedInfoType == 5)
            {
                DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                foreach (var item in DocumentClassification.AllDataFileInfos)
                {
                    SearchClassification.AllDataFileInfos.Add(item);
                    if (item.IsDeleteData)
                    {
                        SearchClassification.DeletedDataFileInfos.Add(item);
                    }
                    else
                    {
                        SearchClassification.ExistDataFileInfos.Add(item);
                    }
                }
            }

            // As after a search, all six totals are refreshed from the current collections, and
            // the first contact and message are reselected below.
            ContactsSearchCountTotal = ContactsInfoFiles.Count;
            MessageSearchCountTotal = MessageInfoFiles.Count;
            PictureSearchCountTotal = PictureInfoFiles.Count;
            VideoSearchCountTotal = VideoInfoFiles.Count;
            AudioSearchCountTotal = AudioInfoFiles.Count;
            DocumentSearchCountTotal = DocumentInfoFiles.Count;

            if (ContactsInfoFiles.Count > 0)
            {
                SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
            }
            else
            {
                SelectedContactsInfo = null;
            }

            if (MessageInfoFiles.Count > 0)
            {
                SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
            }
            else
            {
                SelectedMessageInfo = null;
            }

            // The lists shown now are unfiltered, so the next search runs even with the same
            // keyword.
            oldTrimKeyWord = null;

            // Called last so that it sees the rebuilt collections and selections.
            ChangeShowDataSelected();
            
        });

        /// <summary>
        /// Recovery itself is handed to RecoveryDataHandle.
        /// </summary>
        public RelayCommand StartRecvoeryCommand => new RelayCommand(RecoveryDataHandle);
        /// <summary>
        /// Rebuilds selectedDataFile and the six per-category lists from the items whose IsChecked
        /// equals true. It scans the full classifications, not the filtered collections on display,
        /// so items that are checked but hidden by a search are still included. Everything is
        /// cleared first, so repeated calls do not accumulate items.
        /// </summary>
        private void GetSelectedInfo()
        {
            selectedDataFile.Clear();

            ContactsSelectCount.Clear();
            MessagesSelectCount.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();

            // Categories are added in a fixed order: contacts, messages, pictures, videos, audio,
            // then documents.
            foreach (var item in ContactsClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    ContactsSelectCount.Add(item);
                }

            }

            foreach (var item in MessageClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    MessagesSelectCount.Add(item);
                }
            }

            foreach (var item in PictureClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    PictureSelectCount.Add(item);
                }
            }

            foreach (var item in VideoClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    VideoSelectCount.Add(item);
                }
            }

            foreach (var item in AudioClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    AudioSelectCount.Add(item);
                }
            }

            foreach (var item in DocumentClassification.AllDataFileInfos)
            {
                if (item.IsChecked == true)
                {
                    selectedDataFile.Add(item);
                    DocumentsSelectCount.Add(item);
                }
            }
        }
        /// <summary>
        /// Handles a stop request during export. Below 99.5 progress the user is asked to confirm,
        /// and a Yes sets stopExport. At or above that threshold, only the exported count is
        /// logged.
        /// </summary>
        public RelayCommand StopRecoveryCommand => new RelayCommand(p =>
        {
            // A threshold of 99.5 rather than 100 means that progress values close to done skip
            // the confirmation prompt.
            if (ExportValue < 99.5)
            {
                if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_cancel"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                {
                    stopExport = true;
                    return;
                }
                else
                {
                    // Checked again after the prompt closes: if ExportValue has reached 100 by
                    // then, no progress dialog is opened.
                    if (ExportValue == 100)
                    {
                        return;
                    }
                    else
                    {
                        // A new progress dialog is built with this view model as its context. Its
                        // stop button is bound back to this same command, so a later stop request
                        // goes through the prompt again.
                        dialogNo = new ImageExportDialog();
                        dialogNo.DataContext = this;
                        dialogNo.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
                        dialogNo.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
                        dialogNo.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
                        dialogNo.Owner = System.Windows.Application.Current.MainWindow;
                        dialogNo.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        // The progress dialog opens through WindowManager.ShowDialog, owned by and
                        // centered on the main window.
                        WindowManager.ShowDialog(dialogNo);
                    }
                  
                }
            }
            else
            {
                logger.Info(string.Format("Export file count {0}", exportedCount));
            }
        });
    }
}
