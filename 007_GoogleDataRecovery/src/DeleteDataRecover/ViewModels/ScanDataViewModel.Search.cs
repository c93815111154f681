/*
 * Implements searching and tab switching for the scan results view. CurrentTbSelectedInfoType
 * picks which category is acted on: 0 contacts, 1 messages, 2 message files, 3 call history, 4
 * pictures, 5 videos, 6 audio, 7 documents. SearchDataCommand filters that category's full list by
 * a trimmed keyword and reassigns its display collection. DataChangeCommand rebuilds the display
 * collection unfiltered and, for some categories, mirrors the items into SearchClassification.
 * FilterSearchCommand opens a dialog whose filter command is bound back to SearchDataCommand. Both
 * list commands then refresh the per-category counts, the first-item selections, the remembered
 * keyword, the box counts and the selection state, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using AppService.Core;
using AppService.Component;
using TS.UI.Presentations;

using DeleteDataRecover.Models;
using DeleteDataRecover.Dialogs;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of the property builds a new RelayCommand. The parameter is the raw keyword
        /// and must be non-null, because ToString is called on it directly.
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Only space characters are stripped from both ends, not tabs or newlines; for
                    // example "  cat " becomes "cat". The trimmed value is kept in the field so
                    // the filter dialog can reopen with it.
                    trimKeyWord = p.ToString().TrimStart(' ');
                    trimKeyWord = trimKeyWord.TrimEnd(' ');
                    SearchKeyword = trimKeyWord;

                    List<MoreDataFileInfo> searchResult = null;
                    // Runs the combo-box command with the current combo type before the active
                    // category is searched. The searched collection assigned below then replaces
                    // whatever the active tab was showing.
                    this.ComboxChangeDataCommand.Execute(CurrentComboxType);
                    // Pictures only log the keyword; this branch sends no usage report.
                    if (CurrentTbSelectedInfoType == 4)
                    {
                        logger.Info("Search Picture Key===>" + trimKeyWord);
                        // SearchDataFiles gets a ToList snapshot of the category, so the
                        // classification collection itself is not altered by the filtering.
                        searchResult = SearchDataFiles(PictureClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Order: cache files first, then deleted items, then newest CreateTime. A
                        // deleted non-cache picture therefore still sorts after any cache file.
                        PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == 5)
                    {
                        // The usage report is sent only when IsClickSearch is set, so searches
                        // started some other way filter silently.
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Videos");
                        }
                        searchResult = SearchDataFiles(VideoClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Deleted videos come first, then titles in ascending order.
                        VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));
                    }
                    if (CurrentTbSelectedInfoType == 6)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Audio");
                        }
                        searchResult = SearchDataFiles(AudioClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Deleted audio comes first, then the largest files.
                        AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                    }
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Documents");
                        }
                        searchResult = SearchDataFiles(DocumentClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Documents use the same order as audio: deleted first, then by descending
                        // Size.
                        DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                    }

                    if (CurrentTbSelectedInfoType == 3)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "CallHistory");
                        }
                        searchResult = SearchDataFiles(CallHistoryClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Call history is ordered only by CallData, descending, with no
                        // deleted-first grouping.
                        CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.CallData));
                    }

                    if (CurrentTbSelectedInfoType == 1)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Messages");
                        }
                        searchResult = SearchDataFiles(MessageClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Messages are ordered only by MessageData, descending.
                        MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.MessageData));
                    }
                    if (CurrentTbSelectedInfoType == 2)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "MessagesFile");
                        }
                        searchResult = SearchDataFiles(MessageFileClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Message files are ordered by Title descending, the reverse of the video
                        // title order.
                        MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.Title));
                    }


                    if (CurrentTbSelectedInfoType == 0)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Contacts");
                        }
                        searchResult = SearchDataFiles(ContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Contacts list deleted entries first, then ascend by ContactsNameNumber
                        // and break ties by ContactsName.
                        ContactsInfoFiles =
                            new AsyncObservableCollection<MoreDataFileInfo>(searchResult.OrderByDescending(m => m.IsDeleted).ThenBy(q => q.ContactsNameNumber).ThenBy(k => k.ContactsName));
                    }

                    // All eight counters are read from the current collections, not just the
                    // searched one. Tabs that were not searched report whatever their collection
                    // held before.
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    CallHistorySearchCountTotal = CallHistoryInfoFiles.Count;
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;
                    MessageFileSearchCountTotal = MessageFileInfoFiles.Count;

                    // The first contact after sorting becomes selected, or the selection is
                    // cleared when the list is empty. This happens even when the search targeted
                    // another category.
                    if (ContactsInfoFiles.Count > 0)
                    {
                        SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedContactsInfo = null;
                    }

                    // Same rule for messages: select the first sorted item, or null when nothing
                    // matched.
                    if (MessageInfoFiles.Count > 0)
                    {
                        SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedMessageInfo = null;
                    }

                    // Remembers which keyword the displayed lists reflect; DataChangeCommand
                    // resets this to empty.
                    oldTrimKeyWord = trimKeyWord;
                    // Box counts are set before ChangeShowDataSelected runs, so it sees the
                    // updated totals.
                    ShowBoxCount();
                    ChangeShowDataSelected();
                });
            }
        }

        /// <summary>
        /// Sets the three header counters for contacts, pictures, videos and audio only. For types
        /// 1, 2, 3 and 7 they keep their previous values. CurrentCountTotal comes from the
        /// category's stored total. The deleted and existing counts are taken from the
        /// classification's own lists, not from the filtered results. For example, a search that
        /// shows 2 of 10 pictures still reports the classification's full deleted and existing
        /// sizes.
        /// </summary>
        private void ShowBoxCount()
        {
            if (CurrentTbSelectedInfoType == 0)
            {
                CurrentCountTotal = ContactsCountTotal;
                DeletedCountTotal = ContactsClassification.DeletedDataFileInfos.ToList().Count;
                ExitCountTotal = ContactsClassification.ExistDataFileInfos.ToList().Count;
            }
            else if (CurrentTbSelectedInfoType == 4)
            {
                CurrentCountTotal = PictureCountTotal;
                DeletedCountTotal = PictureClassification.DeletedDataFileInfos.ToList().Count;
                ExitCountTotal = PictureClassification.ExistDataFileInfos.ToList().Count;
            }
            else if (CurrentTbSelectedInfoType == 5)
            {
                CurrentCountTotal = VideoCountTotal;
                DeletedCountTotal = VideoClassification.DeletedDataFileInfos.ToList().Count;
                ExitCountTotal = VideoClassification.ExistDataFileInfos.ToList().Count;
            }
            else if (CurrentTbSelectedInfoType == 6)
            {
                CurrentCountTotal = AudioCountTotal;
                DeletedCountTotal = AudioClassification.DeletedDataFileInfos.ToList().Count;
                ExitCountTotal = AudioClassification.ExistDataFileInfos.ToList().Count;
            }
        }

        /// <summary>
        /// The parameter is ignored. The active category's display collection is rebuilt from its
        /// complete classification list, undoing any keyword filter.
        /// </summary>
        public RelayCommand DataChangeCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // SearchClassification is refilled afresh from the current tab's own category.
                    SearchClassification.AllDataFileInfos.Clear();
                    SearchClassification.DeletedDataFileInfos.Clear();
                    SearchClassification.ExistDataFileInfos.Clear();
                    // Messages, message files and call history are re-sorted but not copied into
                    // SearchClassification, so it stays empty for those tabs.
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageClassification.AllDataFileInfos.OrderByDescending(m => m.MessageData));
                    }
                    if (CurrentTbSelectedInfoType == 2)
                    {
                        MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageFileClassification.AllDataFileInfos.OrderByDescending(m => m.Title));
                    }

                    if (CurrentTbSelectedInfoType == 3)
                    {
                        CallHistoryInfoFiles =
                            new AsyncObservableCollection<MoreDataFileInfo>(CallHistoryClassification.AllDataFileInfos.OrderByDescending(m => m.CallData));
                    }

                    // Uses the same ordering as the contacts branch of SearchDataCommand, so
                    // switching back and forth keeps a consistent order.
                    if (CurrentTbSelectedInfoType == 0)
                    {
                        ContactsInfoFiles =
                          new AsyncObservableCollection<MoreDataFileInfo>(ContactsClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenBy(q => q.ContactsNameNumber).ThenBy(k => k.ContactsName));

                        // Every contact is added to SearchClassification.AllDataFileInfos and to
                        // exactly one of its deleted or existing lists, chosen by IsDeleted. For
                        // example, 5 contacts with 2 deleted give All 5, Deleted 2 and Exist 3.
                        // The iteration follows the classification's stored order, not the sorted
                        // display order.
                        foreach (var item in ContactsClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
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
                        // Pictures keep the cache-first, deleted-next, newest-first order used by
                        // the search.
                        PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(PictureClassification.AllDataFileInfos.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));

                        // Mirrors pictures into SearchClassification with the same IsDeleted split
                        // as contacts.
                        foreach (var item in PictureClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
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
                        VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));

                        // Videos are mirrored the same way; the display order stays deleted first,
                        // then by title.
                        foreach (var item in VideoClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }

                    if (CurrentTbSelectedInfoType == 6)
                    {
                        AudioInfoFiles =
                           new AsyncObservableCollection<MoreDataFileInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                        // Audio is mirrored with the same IsDeleted split after its display list
                        // is built.
                        foreach (var item in AudioClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                    // Documents are re-sorted but not mirrored, so SearchClassification remains
                    // empty on this tab.
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
                           DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                    }

                    // Refreshes every category's counter from its current collection, as
                    // SearchDataCommand does.
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    CallHistorySearchCountTotal = CallHistoryInfoFiles.Count;
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;
                    MessageFileSearchCountTotal = MessageFileInfoFiles.Count;

                    // Resets the contact selection to the first sorted entry, or null when there
                    // are no contacts.
                    if (ContactsInfoFiles.Count > 0)
                    {
                        SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedContactsInfo = null;
                    }

                    // Resets the message selection the same way.
                    if (MessageInfoFiles.Count > 0)
                    {
                        SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedMessageInfo = null;
                    }
                    // The lists here are unfiltered, so no keyword counts as applied.
                    oldTrimKeyWord = string.Empty;
                    // Recomputes header counts for the active tab, then updates what is shown as
                    // selected.
                    ShowBoxCount();
                    ChangeShowDataSelected();
                });
            }
        }

        /// <summary>
        /// Opens the filter dialog prefilled with the last trimmed keyword. The dialog invokes this
        /// view model's SearchDataCommand through a binding, so filtering follows the same path as
        /// a direct search.
        /// </summary>
        public RelayCommand FilterSearchCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var filterDialog = new FilterDialog(trimKeyWord);
                    // With the DataContext set to this view model, the binding path below resolves
                    // to this class's SearchDataCommand property.
                    filterDialog.DataContext = this;
                    // Binds the dialog's FilterCommandProperty by name; a rename of
                    // SearchDataCommand would break this link silently, since the path is a
                    // string.
                    filterDialog.SetBinding(FilterDialog.FilterCommandProperty, "SearchDataCommand");
                    // Owning the dialog to the main window keeps it above that window and lets
                    // CenterOwner position it over the window.
                    filterDialog.Owner = Application.Current.MainWindow;
                    filterDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // The dialog is shown through WindowManager rather than by calling ShowDialog
                    // on the window directly.
                    WindowManager.ShowDialog(filterDialog);
                });
            }
        }
    }
}
