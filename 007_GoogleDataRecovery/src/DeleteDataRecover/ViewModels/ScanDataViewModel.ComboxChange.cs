/*
 * Rebuilds the list shown on the current data tab when the combo box filter changes. The command
 * parameter picks the filter: "all", "deleted", or any other value, which shows existing items
 * only. CurrentTbSelectedInfoType picks the tab, and only that tab's collection is replaced, with
 * a sort order set per tab and per filter. Items come from SearchClassification while a keyword
 * search is still in effect, and otherwise from the tab's own classification. After the rebuild,
 * five per-tab totals are refreshed from the collections, and then ShowBoxCount and
 * ChangeShowDataSelected run, in that order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DeleteDataRecover.Models;
using TS.UI.Presentations;
using AppService.Core;
namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand around the same handler, so no
        /// state is kept in the command itself; all state lives on the view model.
        /// </summary>
        public RelayCommand ComboxChangeDataCommand
        {
            get
            {
                return new RelayCommand((Action<object>)delegate (object p)
                {
                    // The parameter must be non-null, because ToString is called on it directly.
                    // Its text is compared exactly against "all" and "deleted", so any other
                    // string, including a differently cased one, takes the existing-only branch.
                    string text = p.ToString();
                    // The list stays null unless one of the tab checks below matches, and it is
                    // only read inside the branch that assigned it.
                    List<MoreDataFileInfo> list = null;
                    // The filter is recorded before any branch runs, so it changes even when no
                    // tab matches the branch, for example "deleted" on tab 1.
                    CurrentComboxType = text;
                    // The "all" filter is the only one that handles all eight tab values, 0 to 7.
                    // The checks are separate ifs, but a single tab value can match only one of
                    // them.
                    if (text == "all")
                    {
                        if (CurrentTbSelectedInfoType == 4)
                        {
                            // A search counts as active only when the keyword is non-null,
                            // non-empty and equal to oldTrimKeyWord. For example, trimKeyWord
                            // "abc" with oldTrimKeyWord "abc" uses the search results, while
                            // oldTrimKeyWord "ab" falls back to the full picture set. ToList takes
                            // a snapshot, so the collection built below does not change when the
                            // source does.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.AllDataFileInfos.ToList();
                            }
                            // Pictures are ordered by three keys. Cache files come first, because
                            // descending on a bool puts true before false. Deleted items come
                            // next, and within each group the newest CreateTime is first.
                            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                               orderby m.IsCacheFile descending, m.IsDeleted descending, m.CreateTime descending
                                                                                               select m);
                        }
                        // Videos use the same search-or-classification choice as pictures, drawing
                        // from VideoClassification when no search is active.
                        if (CurrentTbSelectedInfoType == 5)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.AllDataFileInfos.ToList();
                            }
                            // Deleted videos come first, then items are ordered by Title
                            // ascending.
                            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                             orderby m.IsDeleted descending, m.Title
                                                                                             select m);
                        }
                        if (CurrentTbSelectedInfoType == 6)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.AllDataFileInfos.ToList();
                            }
                            // Audio is ordered deleted first, then largest Size first.
                            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                             orderby m.IsDeleted descending, m.Size descending
                                                                                             select m);
                        }
                        if (CurrentTbSelectedInfoType == 7)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = DocumentClassification.AllDataFileInfos.ToList();
                            }
                            // Documents use the same keys as audio: deleted first, then largest
                            // Size first.
                            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                orderby m.IsDeleted descending, m.Size descending
                                                                                                select m);
                        }
                        // Tab value 0 is the contacts tab, since its branch replaces
                        // ContactsInfoFiles.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = ContactsClassification.AllDataFileInfos.ToList();
                            }
                            // Contacts are ordered deleted first, then by ContactsNameNumber, then
                            // by ContactsName, both ascending.
                            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                orderby m.IsDeleted descending, m.ContactsNameNumber, m.ContactsName
                                                                                                select m);
                        }
                        if (CurrentTbSelectedInfoType == 1)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = MessageClassification.AllDataFileInfos.ToList();
                            }
                            // Messages are ordered only by MessageData, newest or largest first.
                            // Unlike the other tabs, deleted items are not grouped ahead of
                            // existing ones.
                            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                               orderby m.MessageData descending
                                                                                               select m);
                        }
                        if (CurrentTbSelectedInfoType == 3)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = CallHistoryClassification.AllDataFileInfos.ToList();
                            }
                            // Call history is ordered only by CallData descending, with no
                            // deleted-first grouping.
                            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                   orderby m.CallData descending
                                                                                                   select m);
                        }
                        if (CurrentTbSelectedInfoType == 2)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = MessageFileClassification.AllDataFileInfos.ToList();
                            }
                            // Message files are ordered by Title descending, the reverse of the
                            // ascending title order used for videos.
                            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                   orderby m.Title descending
                                                                                                   select m);
                        }
                    }
                    else if (text == "deleted")
                    {
                        // The deleted filter reads DeletedDataFileInfos and handles only tabs 0,
                        // 4, 5 and 6. On tabs 1, 2, 3 and 7 the collections are left as they were,
                        // and only CurrentComboxType changes.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                // When a search is active, deleted contacts come from the deleted
                                // subset of the search results, not from ContactsClassification.
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = ContactsClassification.DeletedDataFileInfos.ToList();
                            }
                            // Every item here is deleted, so the deleted-first key is dropped and
                            // contacts are ordered by name only.
                            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                orderby m.ContactsName
                                                                                                select m);
                        }
                        else if (CurrentTbSelectedInfoType == 4)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.DeletedDataFileInfos.ToList();
                            }
                            // Only cache files first is kept as a key. Items within each group
                            // keep their source order, because LINQ ordering is stable.
                            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                               orderby m.IsCacheFile descending
                                                                                               select m);
                        }
                        else if (CurrentTbSelectedInfoType == 5)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.DeletedDataFileInfos.ToList();
                            }
                            // Deleted videos are ordered by Title ascending only.
                            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                             orderby m.Title
                                                                                             select m);
                        }
                        else if (CurrentTbSelectedInfoType == 6)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.DeletedDataFileInfos.ToList();
                            }
                            // Deleted audio is ordered by Size, largest first.
                            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                             orderby m.Size descending
                                                                                             select m);
                        }
                    }
                    else
                    {
                        // Any filter text other than "all" or "deleted" lands here and reads
                        // ExistDataFileInfos. As with the deleted filter, only tabs 0, 4, 5 and 6
                        // are rebuilt.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = ContactsClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing contacts are ordered by name only, matching the
                            // deleted-filter order.
                            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                                orderby m.ContactsName
                                                                                                select m);
                        }
                        if (CurrentTbSelectedInfoType == 4)
                        {
                            // The operands are in the opposite order from the other branches, but
                            // the test is the same: a non-empty keyword equal to the previously
                            // applied one.
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing pictures are ordered newest CreateTime first, with no
                            // cache-file grouping, unlike the other two picture orders.
                            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                               orderby m.CreateTime descending
                                                                                               select m);
                        }
                        if (CurrentTbSelectedInfoType == 5)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing videos are ordered by Title ascending.
                            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                            orderby m.Title
                                                                                            select m);
                        }
                        if (CurrentTbSelectedInfoType == 6)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing audio is ordered by Size, largest first.
                            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(from m in list
                                                                                             orderby m.Size descending
                                                                                             select m);
                        }
                    }
                    // All five totals are read from their collections, not just the tab that was
                    // rebuilt. So ContactsInfoFiles, PictureInfoFiles, VideoInfoFiles,
                    // AudioInfoFiles and DocumentInfoFiles must already be non-null when the
                    // command runs. Messages, message files and call history get no total here.
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    // The counts are refreshed only after the totals above are set, and the
                    // selection state is updated last.
                    ShowBoxCount();
                    ChangeShowDataSelected();
                }, null);
            }
        }
    }
}
