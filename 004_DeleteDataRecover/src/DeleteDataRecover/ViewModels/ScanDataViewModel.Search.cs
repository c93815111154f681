/*
 * Rebuilds the category result lists that the scan view binds to, one category per tab index (0
 * contacts, 1 messages, 2 message files, 3 call history, 4 pictures, 5 video, 6 audio, 7
 * documents). The search command trims the keyword, filters the active category's full list
 * through SearchDataFiles, sorts it in a per-category order and replaces that category's
 * collection. The data-change command rebuilds the same collection from the unfiltered list. Both
 * then refresh all eight count properties and the first contact and message selections, save the
 * keyword in oldTrimKeyWord and call ChangeShowDataSelected. The filter command opens a dialog
 * whose filter command is bound to SearchDataCommand on this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AppService.Core;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Models;
using DeleteDataRecover.Properties;
using DeleteDataRecover.Tools;
using TS.UI.Presentations;
using AppService.Component;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region search按钮

        /// <summary>
        /// Each get builds a new RelayCommand. The parameter is the raw keyword and must be
        /// non-null, because ToString is called on it before anything else.
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Only space characters are trimmed, from both ends; tabs and other whitespace
                    // stay. For example "  cat  " becomes "cat", and that value is stored in both
                    // SearchKeyword and trimKeyWord.
                    trimKeyWord = p.ToString().TrimStart(' ');
                    SearchKeyword = trimKeyWord = trimKeyWord.TrimEnd(' ');


                    List<MoreDataFileInfo> showDataFiles = null;
                    // ComboxChangeDataCommand runs with the current combo type before the filter
                    // below reads the category's AllDataFileInfos.
                    ComboxChangeDataCommand.Execute(CurrentComboxType);
                    // At most one branch matches, the one for the active tab, so only that
                    // category's collection is replaced. The picture branch logs the keyword and
                    // sends no usage report, unlike the other branches.
                    if (CurrentTbSelectedInfoType == 4)
                    {
                        logger.Info("Search Picture Key" + "===>" + trimKeyWord);
                        // ToList copies the full picture list into a new list, and that copy is
                        // what gets filtered.
                        showDataFiles = SearchDataFiles(PictureClassification.AllDataFileInfos.ToList(), trimKeyWord);

                        // Cache files come first, then deleted files, then newest CreateTime.
                        // Among two non-cache deleted pictures, the one created later is listed
                        // first.
                        PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == 5)
                    {
                        // The usage report is sent only when the keyword is non-null and
                        // IsClickSearch is set. The last argument names the category.
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Videos");
                        }
                        showDataFiles = SearchDataFiles(VideoClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Deleted videos come first, then titles ascending, so a deleted "b.mp4"
                        // sorts above an existing "a.mp4".
                        VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));
                    }
                    if (CurrentTbSelectedInfoType == 6)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Audio");
                        }
                        showDataFiles = SearchDataFiles(AudioClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Audio and documents use the same order: deleted first, then the largest
                        // Size first.
                        AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                    }
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Documents");
                        }
                        showDataFiles = SearchDataFiles(DocumentClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                    }
                    if (CurrentTbSelectedInfoType == 3)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "CallHistory");
                        }
                        showDataFiles = SearchDataFiles(CallHistoryClassification.AllDataFileInfos.ToList(), trimKeyWord);                  
                        // Call records are ordered by CallData descending, so the highest value is
                        // listed first.
                        CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.CallData));
                    }
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Messages");
                        }
                        showDataFiles = SearchDataFiles(MessageClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.MessageData));
                    }
                    if (CurrentTbSelectedInfoType == 2)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "MessagesFile");
                        }
                        showDataFiles = SearchDataFiles(MessageFileClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Message files are ordered by Title descending, so "z" comes before "a".
                        MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderByDescending(m => m.Title));
                    }
                    if (CurrentTbSelectedInfoType == 0)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Contacts");
                        }
                        showDataFiles = SearchDataFiles(ContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Contacts are the one list sorted ascending, first by ContactsNameNumber
                        // and then by ContactsName as the tie-breaker.
                        ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(showDataFiles.OrderBy(m => m.ContactsNameNumber).ThenBy(n => n.ContactsName));
                    }
                    // All eight counts are read back, not just the one rebuilt above, so every
                    // collection must already be non-null. Categories that were not searched keep
                    // their earlier count.
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    CallHistorySearchCountTotal = CallHistoryInfoFiles.Count;
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;
                    MessageFileSearchCountTotal = MessageFileInfoFiles.Count;

                    // The contact selection is reset to the first item of the current contact
                    // list, or to null when the list is empty. This happens even when another tab
                    // was searched.
                    if (ContactsInfoFiles.Count > 0)
                    {
                        SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedContactsInfo = null;
                    }

                    // The same first-item-or-null rule applies to the message selection.
                    if (MessageInfoFiles.Count > 0)
                    {
                        SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedMessageInfo = null;
                    }

                    // The keyword just applied is saved before ChangeShowDataSelected runs.
                    oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();
                });
            }
        }
        #endregion
        #region Data menu
        /// <summary>
        /// The command parameter is ignored. The active tab's collection is rebuilt from its full,
        /// unfiltered list, using the same sort order as SearchDataCommand.
        /// </summary>
        public RelayCommand DataChangeCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (CurrentTbSelectedInfoType == 0)
                    {
                        ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(ContactsClassification.AllDataFileInfos.OrderBy(m => m.ContactsNameNumber).ThenBy(n => n.ContactsName));

                    }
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
                        CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(CallHistoryClassification.AllDataFileInfos.OrderByDescending(m => m.CallData));
                    }
                    if (CurrentTbSelectedInfoType == 4)
                    {
                        // The picture order matches the search branch: cache files first, then
                        // deleted files, then newest first.
                        PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(PictureClassification.AllDataFileInfos.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));

                        // Every picture is appended to SearchClassification.AllDataFileInfos and
                        // to exactly one of its DeletedDataFileInfos or ExistDataFileInfos lists,
                        // split by IsDeleted. Only the picture, video and audio branches do this;
                        // the other categories leave SearchClassification untouched.
                        foreach (MoreDataFileInfo info in PictureClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(info);
                            if (info.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(info);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(info);
                            }
                        }
                    }
                    if (CurrentTbSelectedInfoType == 5)
                    {
                        VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));
                        // Video items are split into SearchClassification in the same way as
                        // pictures, in the unsorted order of VideoClassification.AllDataFileInfos.
                        foreach (MoreDataFileInfo info in VideoClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(info);
                            if (info.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(info);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(info);
                            }
                        }
                    }
                    if (CurrentTbSelectedInfoType == 6)
                    {
                        AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));

                        // Audio items are added to SearchClassification following the same
                        // IsDeleted rule.
                        foreach (MoreDataFileInfo info in AudioClassification.AllDataFileInfos)
                        {
                            SearchClassification.AllDataFileInfos.Add(info);
                            if (info.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(info);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(info);
                            }
                        }
                    }
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        // The document branch rebuilds only the bound collection and adds nothing
                        // to SearchClassification.
                        DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));

                    }
                    // The count and selection refresh repeats the search command's steps, so the
                    // totals match the collections just rebuilt.
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    CallHistorySearchCountTotal = CallHistoryInfoFiles.Count;
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;
                    MessageFileSearchCountTotal = MessageFileInfoFiles.Count;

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

                    // trimKeyWord is not changed by this command, so oldTrimKeyWord receives the
                    // keyword from the last search.
                    oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();

                });
            }
        }
        #endregion
        #region  filter command
        /// <summary>
        /// The dialog is created with the current trimmed keyword. Its DataContext is set to this
        /// view model so that the binding path "SearchDataCommand" resolves to the search command
        /// above. It is owned by, and centered on, the application's main window, and then shown
        /// through WindowManager.ShowDialog.
        /// </summary>
        public RelayCommand FilterSearchCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    FilterDialog dialog = new FilterDialog(trimKeyWord);
                    dialog.DataContext = this;
                    dialog.SetBinding(FilterDialog.FilterCommandProperty, "SearchDataCommand");
                    dialog.Owner = Application.Current.MainWindow;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    WindowManager.ShowDialog(dialog);

                });
            }
        }

        #endregion
    }
}
