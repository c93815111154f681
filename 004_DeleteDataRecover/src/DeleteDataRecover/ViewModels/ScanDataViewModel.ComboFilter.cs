/*
 * Rebuilds the sorted list for the selected data tab when the user picks a filter in a combo box:
 * all, deleted or existing records. The command reads the filter from its parameter and copies
 * either the active search results or the tab's own category. It sorts that copy by a rule set for
 * each tab and replaces the matching observable collection. It then refreshes four media counts
 * and calls ChangeShowDataSelected. Search results are used instead of the category only while the
 * trimmed keyword is non-empty and still equals oldTrimKeyWord.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System.Collections.Generic;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Expression-bodied property: each read builds a new RelayCommand around the same lambda,
        /// so the command keeps no state of its own and all state lives in the view model members
        /// it reads and writes.
        /// </summary>
        public RelayCommand ComboxChangeDataCommand => new RelayCommand((p) =>
        {
            // The parameter's text is compared with the literals "all" and "deleted"; any other
            // string falls through to the final branch, which reads the Exist lists.
            var currentType = p.ToString();
            List<MoreDataFileInfo> clone = null;
            // Stored before any list is rebuilt, so members that read CurrentComboxType, including
            // anything ChangeShowDataSelected does, see the new filter.
            CurrentComboxType = currentType;
            // Only the "all" filter covers tab values 0 to 7; the other two filters rebuild lists
            // only when CurrentTbSelectedInfoType is 4, 5 or 6, and other tabs' collections keep
            // their previous contents.
            if (currentType == "all")
            {
                if (CurrentTbSelectedInfoType == 4)
                {
                    // Search results replace the category only when a keyword exists and matches
                    // oldTrimKeyWord; for example trimKeyWord "abc" with oldTrimKeyWord "abc"
                    // reads SearchClassification, while "abc" against "ab", or an empty keyword,
                    // reads PictureClassification.
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        // ToList builds a new list, so the sorting below works on a copy and not
                        // on the classification's own collection.
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = PictureClassification.AllDataFileInfos.ToList();
                    }

                    // Descending order on booleans puts true first: cache files lead, then deleted
                    // files, then the newest CreateTime; a non-cache deleted file therefore comes
                    // before a non-cache existing file, whatever their dates.
                    PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone
                        .OrderByDescending(m => m.IsCacheFile)
                        .ThenByDescending(q => q.IsDeleted)
                        .ThenByDescending(k => k.CreateTime));
                }

                if (CurrentTbSelectedInfoType == 5)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = VideoClassification.AllDataFileInfos.ToList();
                    }

                    // Deleted videos come first, then entries are sorted alphabetically by Title
                    // within each group.
                    VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone
                        .OrderByDescending(m => m.IsDeleted)
                        .ThenBy(k => k.Title));
                }

                if (CurrentTbSelectedInfoType == 6)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = AudioClassification.AllDataFileInfos.ToList();
                    }

                    // Deleted audio files come first, then the largest Size within each group.
                    AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone
                        .OrderByDescending(m => m.IsDeleted)
                        .ThenByDescending(q => q.Size));
                }

                if (CurrentTbSelectedInfoType == 7)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = DocumentClassification.AllDataFileInfos.ToList();
                    }

                    // Documents follow the same rule as audio: deleted first, then largest Size.
                    DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone
                        .OrderByDescending(m => m.IsDeleted)
                        .ThenByDescending(q => q.Size));
                }

                if (CurrentTbSelectedInfoType == 0)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = ContactsClassification.AllDataFileInfos.ToList();
                    }

                    // Contacts are the only list sorted ascending on both keys:
                    // ContactsNameNumber, then ContactsName.
                    ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone
                        .OrderBy(m => m.ContactsNameNumber)
                        .ThenBy(q => q.ContactsName));
                }

                if (CurrentTbSelectedInfoType == 1)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = MessageClassification.AllDataFileInfos.ToList();
                    }

                    // Sorted descending by MessageData alone, with no deleted-first grouping.
                    MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.MessageData));
                }

                if (CurrentTbSelectedInfoType == 3)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = CallHistoryClassification.AllDataFileInfos.ToList();
                    }

                    // Sorted descending by CallData alone, with no deleted-first grouping.
                    CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.CallData));
                }

                if (CurrentTbSelectedInfoType == 2)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.AllDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = MessageFileClassification.AllDataFileInfos.ToList();
                    }

                    // Sorted by Title in descending order, so later titles in alphabetical order
                    // come first.
                    MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.Title));
                }
            }
            else if (currentType == "deleted")
            {
                if (CurrentTbSelectedInfoType == 4)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.DeletedDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = PictureClassification.DeletedDataFileInfos.ToList();
                    }

                    // Every entry here is already deleted, so only the cache-file flag orders the
                    // list, cache files first; the CreateTime tiebreak from the all filter is not
                    // applied.
                    PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.IsCacheFile));
                }

                if (CurrentTbSelectedInfoType == 5)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.DeletedDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = VideoClassification.DeletedDataFileInfos.ToList();
                    }

                    // With the deleted-first key gone, only the Title order from the all filter
                    // remains.
                    VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderBy(m => m.Title));
                }

                if (CurrentTbSelectedInfoType == 6)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                    {
                        clone = SearchClassification.DeletedDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = AudioClassification.DeletedDataFileInfos.ToList();
                    }

                    // Largest Size first; the deleted flag is no longer a key because every entry
                    // shares it.
                    AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.Size));
                }
            }
            else
            {
                if (CurrentTbSelectedInfoType == 4)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                    {
                        clone = SearchClassification.ExistDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = PictureClassification.ExistDataFileInfos.ToList();
                    }

                    // Existing pictures are sorted newest first by CreateTime, with no cache-file
                    // grouping.
                    PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.CreateTime));
                }

                if (CurrentTbSelectedInfoType == 5)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                    {
                        clone = SearchClassification.ExistDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = VideoClassification.ExistDataFileInfos.ToList();
                    }

                    // Existing videos are sorted alphabetically by Title.
                    VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderBy(m => m.Title));
                }

                if (CurrentTbSelectedInfoType == 6)
                {
                    if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                    {
                        clone = SearchClassification.ExistDataFileInfos.ToList();
                    }
                    else
                    {
                        clone = AudioClassification.ExistDataFileInfos.ToList();
                    }

                    // Existing audio files are sorted largest Size first.
                    AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(clone.OrderByDescending(m => m.Size));
                }
            }

            // Each count reads whatever its collection holds now, so a tab that was not rebuilt
            // above keeps reporting its earlier count; no count is updated here for contacts,
            // messages, message files or call history.
            PictureSearchCountTotal = PictureInfoFiles.Count;
            VideoSearchCountTotal = VideoInfoFiles.Count;
            AudioSearchCountTotal = AudioInfoFiles.Count;
            DocumentSearchCountTotal = DocumentInfoFiles.Count;

            // Runs last, so it sees the replaced collections and the updated counts.
            ChangeShowDataSelected();
        });
    }
}
