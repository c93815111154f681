/*
 * Runs the keyword search and the reset of the scanned-data lists for one category tab at a time,
 * chosen by CurrentTbSelectedInfoType from 0 to 7. A search trims the keyword and runs
 * ComboxChangeDataCommand. It then filters that category's AllDataFileInfos through
 * SearchDataFiles and replaces the tab's bound collection with a sorted copy. DataChangeCommand
 * rebuilds the same collection unfiltered, with the same sort. Both commands then recompute all
 * eight count totals, reselect the first contact and message, store the keyword in oldTrimKeyWord
 * and call ChangeShowDataSelected. FilterSearchCommand opens a modal dialog whose FilterCommand is
 * bound to SearchDataCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeleteDataRecover.Models;
using AppService.Core;
using TS.UI.Presentations;
using DeleteDataRecover.UserServices;
using log4net;
using DeleteDataRecover.Dialogs;
using System.Windows;
using AppService.Component;
using System.Windows.Controls;
using AppService;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand, so callers and bindings hold
        /// separate instances that all act on this view model's shared state.
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get { return new RelayCommand(p => {
                
                // The parameter must be non-null, since ToString is called on it directly. Only
                // space characters are trimmed: "  cat " becomes "cat", while a leading tab would
                // stay.
                this.trimKeyWord = p.ToString().TrimStart(' ');
                // SearchKeyword and trimKeyWord receive the same trimmed text. trimKeyWord is the
                // value used by the filter below and copied to oldTrimKeyWord.
                SearchKeyword=this.trimKeyWord = this.trimKeyWord.TrimEnd(' ');
                List<MoreDataFileInfo> searchRestltDataFileInfos = null;
                // Executed first, with CurrentComboxType, so its effects are in place before the
                // filtering below.
                ComboxChangeDataCommand.Execute(this.CurrentComboxType);

                // Only the branch matching the selected tab runs. Types 0 to 7 map to contacts,
                // messages, message files, call history, pictures, videos, audio and documents,
                // and the other tabs' collections keep their previous contents.
                if (CurrentTbSelectedInfoType == 4)
                {
                    // Unlike the other tabs, pictures log the keyword and send no usage report.
                    logger.Info("Search Picture Key===>" + trimKeyWord);
                    searchRestltDataFileInfos = SearchDataFiles(PictureClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Descending order on booleans puts true first, so cache files come first,
                    // then deleted files, then the newest CreateTime. DataChangeCommand uses the
                    // same order, so a reset and a search list items alike.
                    PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
                        searchRestltDataFileInfos.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
                }
                if (CurrentTbSelectedInfoType == 5)
                {
                    // The usage report is sent only when IsClickSearch is set and the keyword is
                    // non-null.
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Videos");
                    }

                    searchRestltDataFileInfos = SearchDataFiles(VideoClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Deleted videos come first, then videos by Title ascending.
                    VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));
                }
                
                if (CurrentTbSelectedInfoType == 6)
                {
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Audio");
                    }

                    searchRestltDataFileInfos = SearchDataFiles(AudioClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Deleted audio comes first, then the largest Size first. Documents below use
                    // the same order.
                    AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                }

                if (CurrentTbSelectedInfoType == 7)
                {
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Documents");
                    }

                    searchRestltDataFileInfos = SearchDataFiles(DocumentClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                }

                if (CurrentTbSelectedInfoType == 3)
                {

                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "CallHistory");
                    }
                    searchRestltDataFileInfos = SearchDataFiles(CallHistoryClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Call history and messages are ordered only by their date fields, newest
                    // first, with no deleted-first grouping.
                    CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.CallData));
                }

                if (CurrentTbSelectedInfoType == 1)
                {
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Messages");
                    }
                    searchRestltDataFileInfos = SearchDataFiles(MessageClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    MessageInfoFiles =
                        new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.MessageData));
                }
                if (CurrentTbSelectedInfoType == 2)
                {
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "MessagesFile");
                    }

                    searchRestltDataFileInfos = SearchDataFiles(MessageFileClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Message files are ordered by Title descending, so Z comes before A.
                    MessageFileInfoFiles =
                        new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderByDescending(m => m.Title));
                }

                if (CurrentTbSelectedInfoType == 0)
                {
                    if (IsClickSearch && this.trimKeyWord != null)
                    {
                        _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Contacts");
                    }

                    searchRestltDataFileInfos = SearchDataFiles(ContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    // Contacts sort ascending by ContactsNameNumber, then by ContactsName.
                    ContactsInfoFiles =
                        new AsyncObservableCollection<MoreDataFileInfo>(searchRestltDataFileInfos.OrderBy(m => m.ContactsNameNumber).ThenBy(n => n.ContactsName));
                }

                // All eight totals are refreshed from the collections, including tabs this call
                // did not touch, so each total matches its list's current count.
                PictureSearchCountTotal = PictureInfoFiles.Count;
                VideoSearchCountTotal = VideoInfoFiles.Count;
                AudioSearchCountTotal = AudioInfoFiles.Count;
                DocumentSearchCountTotal = DocumentInfoFiles.Count;
                CallHistorySearchCountTotal = CallHistoryInfoFiles.Count;
                ContactsSearchCountTotal = ContactsInfoFiles.Count;
                MessageSearchCountTotal = MessageInfoFiles.Count;

                MessageFileSearchCountTotal = MessageFileInfoFiles.Count;

                // Selecting the first contact and first message keeps each selection within the
                // new lists. An empty list clears that selection to null.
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

                // Set after the lists are rebuilt, so oldTrimKeyWord holds the keyword the current
                // lists were filtered with.
                oldTrimKeyWord = trimKeyWord;
                // Called last so that it sees the rebuilt collections and selections.
                ChangeShowDataSelected();
                
              
            }); }
        }


        /// <summary>
        /// Restores the selected tab's list to every scanned item with no keyword filter, using the
        /// same sort orders as SearchDataCommand. The command parameter is not used.
        /// </summary>
        public RelayCommand DataChangeCommand
        {
            get
            {
                return new RelayCommand(p => {

                    if (CurrentTbSelectedInfoType == 0)
                    {
                        ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(ContactsClassification.AllDataFileInfos.OrderBy(m => m.ContactsNameNumber).ThenBy(n=>n.ContactsName));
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
                        PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(PictureClassification.AllDataFileInfos.
                            OrderByDescending(m => m.IsCacheFile ).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));

                        //add picture infos
                        foreach (MoreDataFileInfo info in PictureClassification.AllDataFileInfos)
                        {
                            // For pictures, videos and audio, each entry is also added to
                            // SearchClassification. It always goes into AllDataFileInfos, and into
                            // exactly one of DeletedDataFileInfos or ExistDataFileInfos, according
                            // to IsDeleted.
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
                        VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m=>m.IsDeleted).ThenBy(k => k.Title));

                        //add vedio info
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
                        AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m=>m.IsDeleted).ThenByDescending(q => q.Size));

                        // The audio tab copies the audio entries, as the picture and video tabs
                        // copy theirs.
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
                    // Documents, like contacts, messages, message files and call history, are only
                    // re-sorted here and add nothing to SearchClassification.
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));

                    }

                    // As in the search, every total is recomputed, not only the one for the
                    // selected tab.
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

                    // oldTrimKeyWord takes the current trimKeyWord even though this command
                    // applied no filter.
                    oldTrimKeyWord = trimKeyWord;

                    ChangeShowDataSelected();
                });
            }
        }

        public RelayCommand FilterSearchCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // The dialog starts with the current trimmed keyword.
                    FilterDialog filterDialog = new FilterDialog(this.trimKeyWord);
                    filterDialog.DataContext = this;
                    // With DataContext set to this view model, the binding resolves the
                    // SearchDataCommand property, so the dialog's FilterCommand runs the search
                    // above.
                    filterDialog.SetBinding(FilterDialog.FilterCommandProperty, "SearchDataCommand");
                    // Making the main window the owner lets CenterOwner place the dialog over that
                    // window.
                    filterDialog.Owner = Application.Current.MainWindow;
                    filterDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // The dialog is shown modally through WindowManager.
                    WindowManager.ShowDialog(filterDialog);
                });
            }
        }
    }
}
