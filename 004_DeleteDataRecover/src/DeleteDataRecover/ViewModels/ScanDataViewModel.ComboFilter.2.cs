/*
 * Rebuilds the file list shown in the selected data-type tab when the user picks a filter value
 * from the combo box. The command parameter chooses between all, deleted and existing items.
 * CurrentTbSelectedInfoType chooses which classification supplies the items and which bound
 * collection is replaced. While a keyword search is active, SearchClassification is read instead
 * of the tab's own classification, so the filter narrows the search results. After the new
 * collection is assigned, the picture, video, audio and document totals are refreshed and
 * ChangeShowDataSelected runs.
 */
using AppService;
using AppService.Core;
using DeleteDataRecover.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TS.Google.AD;
using TS.SystemHelper.Command;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {

        #region 搜索文本框
        /// <summary>
        /// Each read of this property builds a new RelayCommand, so two reads give two distinct
        /// command objects. They behave the same because every piece of state they touch lives on
        /// the view model.
        /// </summary>
        public RelayCommand ComboxChangeDataCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // The parameter goes through ToString, so a null parameter throws here. Any
                    // value other than "all" or "deleted", including differently cased text, falls
                    // through to the existing-items branch.
                    string commandPara = p.ToString();

                    // Stays null when the selected tab has no matching branch below. It is only
                    // read inside the branch that assigned it.
                    List<MoreDataFileInfo> list = null;

                    // The filter choice is stored before any list is built, so it is recorded even
                    // when the selected tab gets no new collection.
                    this.CurrentComboxType = commandPara;
                    if (commandPara == "all")
                    {
                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Picture)
                        {
                            // Search results are used only when the trimmed keyword is non-empty
                            // and equal to oldTrimKeyWord. For example, keyword "cat" with
                            // oldTrimKeyWord "cat" reads SearchClassification, while "cat" with
                            // "dog" reads PictureClassification. The same test repeats in every
                            // tab below.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                // ToList copies the source sequence into a new list before it is
                                // sorted and wrapped.
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.AllDataFileInfos.ToList();
                            }

                            // Booleans sort false before true, so descending order puts cache
                            // files first, then deleted files within each group, then the newest
                            // CreateTime first. The whole collection is replaced rather than
                            // edited in place.
                            this.PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Video)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.AllDataFileInfos.ToList();
                            }

                            // Deleted videos come first, and each group is then ordered by Title
                            // ascending.
                            this.VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.IsDeleted).ThenBy(k => k.Title));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Audio)
                        {

                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.AllDataFileInfos.ToList();
                            }

                            // Deleted audio files come first, and each group is then ordered with
                            // the largest Size first.
                            this.AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));
                        }
                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Document)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = DocumentClassification.AllDataFileInfos.ToList();
                            }

                            // Documents use the same order as audio: deleted first, then the
                            // largest Size first.
                            this.DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.IsDeleted).ThenByDescending(q => q.Size));

                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Contacts)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = ContactsClassification.AllDataFileInfos.ToList();
                            }

                            // Contacts are ordered by ContactsNameNumber and then ContactsName,
                            // both ascending. Unlike the media tabs, deleted status plays no part
                            // in this order.
                            this.ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderBy(m => m.ContactsNameNumber).ThenBy(q => q.ContactsName));

                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Messages)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = MessageClassification.AllDataFileInfos.ToList();
                            }

                            // Messages are ordered only by MessageData, highest first.
                            this.MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.MessageData));

                        }

                        if(CurrentTbSelectedInfoType == (int)DataTypeEnum.CallHistory)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = CallHistoryClassification.AllDataFileInfos.ToList();
                            }

                            // Call history is ordered only by CallData, highest first.
                            this.CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.CallData));

                        }

                        // Attachments are taken from MessageFileClassification and are then sorted
                        // by title descending.
                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.AttachmentFile)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                list = MessageFileClassification.AllDataFileInfos.ToList();
                            }

                            this.MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.Title));

                        }
                    }
                    else if (commandPara == "deleted")
                    {

                        // The deleted filter covers only the picture, video and audio tabs. With
                        // any other tab selected, no collection is rebuilt and the previous
                        // contents stay visible.
                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Picture)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.DeletedDataFileInfos.ToList();
                            }
                            // Only IsCacheFile orders deleted pictures. Because OrderByDescending
                            // is a stable sort, items inside the cache and non-cache groups keep
                            // their source order.
                            this.PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.IsCacheFile));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Video)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.DeletedDataFileInfos.ToList();
                            }
                            // Deleted videos are ordered by Title ascending, with no secondary
                            // key.
                            this.VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderBy(m => m.Title));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Audio)
                        {

                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                list = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.DeletedDataFileInfos.ToList();
                            }
                            // Deleted audio files are ordered with the largest Size first.
                            this.AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.Size));
                        }
                    }
                    else //exist
                    {
                        // Existing items come from each source's ExistDataFileInfos. As in the
                        // deleted branch, only the picture, video and audio tabs are handled. The
                        // keyword test is written in the reverse order but gives the same result.
                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Picture)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = PictureClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing pictures are ordered newest CreateTime first. IsCacheFile
                            // is not part of this order.
                            this.PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.CreateTime));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Video)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = VideoClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing videos are ordered by Title ascending, the same as deleted
                            // videos.
                            this.VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderBy(m => m.Title));
                        }

                        if (CurrentTbSelectedInfoType == (int)DataTypeEnum.Audio)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && trimKeyWord == oldTrimKeyWord)
                            {
                                list = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                list = AudioClassification.ExistDataFileInfos.ToList();
                            }
                            // Existing audio files are ordered with the largest Size first, the
                            // same as deleted audio.
                            this.AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(list.OrderByDescending(m => m.Size));
                        }
                    }
                    // All four totals are read from the bound collections whichever tab changed,
                    // so tabs left untouched report their current counts. This requires all four
                    // collections to be non-null before the command runs. Contacts, message, call
                    // history and attachment counts are not updated here.
                    this.PictureSearchCountTotal = PictureInfoFiles.Count;
                    this.VideoSearchCountTotal = VideoInfoFiles.Count;
                    this.AudioSearchCountTotal = AudioInfoFiles.Count;
                    this.DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    // Called only after every assignment above, so anything it reads from these
                    // collections and totals reflects the new filter.
                    this.ChangeShowDataSelected();
                });
            }
        }
        
        #endregion
    }
}
