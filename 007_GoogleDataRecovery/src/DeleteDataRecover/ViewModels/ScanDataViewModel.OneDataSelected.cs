/*
 * Keeps the tri-state check boxes of the scan results in step after a single record is checked or
 * unchecked. The command runs only once scanning is complete and only for a MoreDataFileInfo
 * parameter. It picks a data category from CurrentTbSelectedInfoType, recomputes two states for
 * that category, and writes the overall one into the category's entry in selecteCheckListInfos.
 * The category's CheckState comes from its classification's AllDataFileInfos, and its
 * SelectedState comes from the matching InfoFiles collection. ChangeAllDataSelected then folds
 * every entry of selecteCheckListInfos into AllDataCheckState, so it must run after the entry is
 * updated.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel: ViewModelBase
    {
        /// <summary>
        /// 单条记录选中命令
        /// </summary>
        public RelayCommand OneDataSelectedCommand
        {
            // Each read of the property builds a new RelayCommand; all state the command touches
            // lives in the view model's fields, so no state is lost between instances.
            get
            {
                // The second lambda is the can-execute check: while IsScaningComplete is false the
                // command is disabled, so check states are not recomputed while the scan may still
                // be filling the collections.
                return new RelayCommand(p =>
                {
                    // Any other parameter, null included, does nothing at all, not even the
                    // ChangeAllDataSelected step at the end.
                    if (p is MoreDataFileInfo)
                    {
                        //选中发生改变的数据类型
                        if (CurrentTbSelectedInfoType == 4)//图片
                        {
                            // Tri-state rule shared by every branch: true when every item is
                            // checked, false when every item is unchecked, null for a mix. For
                            // example, items checked as true, false, true match neither All test
                            // and give null. An empty collection satisfies All, so it takes this
                            // first branch and yields true.
                            if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                // Every item in the picture classification is checked, so the
                                // category's overall check box is fully on.
                                PictureCheckState = true;
                            }
                            else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                PictureCheckState = false;
                            }
                            else
                            {
                                // Reached only when the picture classification holds both checked
                                // and unchecked items (or items whose IsChecked equals neither
                                // true nor false).
                                PictureCheckState = null;
                            }

                            //当前可见数据分类中选中状态
                            if (PictureInfoFiles.All(item => item.IsChecked == true))
                            {
                                // This second state is computed the same way, but over
                                // PictureInfoFiles, the collection the code's own comment calls
                                // the currently visible items, so it can differ from
                                // PictureCheckState: all visible items checked and a hidden one
                                // unchecked gives true here and null above.
                                PictureSelectedState = true;
                            }
                            else if (PictureInfoFiles.All(item => item.IsChecked == false))
                            {
                                PictureSelectedState = false;
                            }
                            else
                            {
                                PictureSelectedState = null;
                            }

                            //图片
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                            // selecteCheckListInfos must hold an entry whose DataName is exactly
                            // "Picture"; if it does not, FirstOrDefault returns null and this
                            // assignment throws. The entry receives the overall PictureCheckState,
                            // not the visible-only PictureSelectedState.
                            checkInfo.IsSelected = PictureCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 5)//视频
                        {
                            // Same true / false / null rule as the picture branch, applied to
                            // every video item.
                            if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                VideoCheckState = true;
                            }
                            else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                VideoCheckState = false;
                            }
                            else
                            {
                                VideoCheckState = null;
                            }

                            // Video state over VideoInfoFiles only; an empty collection again
                            // yields true.
                            if (VideoInfoFiles.All(item => item.IsChecked == true))
                            {
                                VideoSelectedState = true;
                            }
                            else if (VideoInfoFiles.All(item => item.IsChecked == false))
                            {
                                VideoSelectedState = false;
                            }
                            else
                            {
                                VideoSelectedState = null;
                            }

                            //视频
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                            // Needs an entry named "Video" in selecteCheckListInfos; it takes the
                            // overall video state.
                            checkInfo.IsSelected = VideoCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 6)//音频
                        {
                            // Same rule applied to every audio item.
                            if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                AudioCheckState = true;
                            }
                            else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                AudioCheckState = false;
                            }
                            else
                            {
                                AudioCheckState = null;
                            }

                            // Audio state over AudioInfoFiles only, set independently of
                            // AudioCheckState.
                            if (AudioInfoFiles.All(item => item.IsChecked == true))
                            {
                                AudioSelectedState = true;
                            }
                            else if (AudioInfoFiles.All(item => item.IsChecked == false))
                            {
                                AudioSelectedState = false;
                            }
                            else
                            {
                                AudioSelectedState = null;
                            }

                            //音频
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                            // Needs an entry named "Audio"; it takes the overall audio state.
                            checkInfo.IsSelected = AudioCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 7)//文档
                        {
                            // Same rule applied to every document item.
                            if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                DocumentCheckState = true;
                            }
                            else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                DocumentCheckState = false;
                            }
                            else
                            {
                                DocumentCheckState = null;
                            }

                            // Document state over DocumentInfoFiles only.
                            if (DocumentInfoFiles.All(item => item.IsChecked == true))
                            {
                                DocumentSelectedState = true;
                            }
                            else if (DocumentInfoFiles.All(item => item.IsChecked == false))
                            {
                                DocumentSelectedState = false;
                            }
                            else
                            {
                                DocumentSelectedState = null;
                            }

                            //文档
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                            // Needs an entry named "Document"; it takes the overall document
                            // state.
                            checkInfo.IsSelected = DocumentCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 3)//通话记录
                        {
                            // Same rule applied to every call history item.
                            if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                CallHistoryCheckState = true;
                            }
                            else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                CallHistoryCheckState = false;
                            }
                            else
                            {
                                CallHistoryCheckState = null;
                            }

                            // Call history state over CallHistoryInfoFiles only.
                            if (CallHistoryInfoFiles.All(item => item.IsChecked == true))
                            {
                                CallHistorySelectedState = true;
                            }
                            else if (CallHistoryInfoFiles.All(item => item.IsChecked == false))
                            {
                                CallHistorySelectedState = false;
                            }
                            else
                            {
                                CallHistorySelectedState = null;
                            }

                            //通话记录
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault();
                            // Needs an entry named "CallHistory"; it takes the overall call
                            // history state.
                            checkInfo.IsSelected = CallHistoryCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 1)//消息
                        {
                            // Same rule applied to every message item.
                            if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                MessageCheckState = true;
                            }
                            else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                MessageCheckState = false;
                            }
                            else
                            {
                                MessageCheckState = null;
                            }

                            // Message state over MessageInfoFiles only.
                            if (MessageInfoFiles.All(item => item.IsChecked == true))
                            {
                                MessageSelectedState = true;
                            }
                            else if (MessageInfoFiles.All(item => item.IsChecked == false))
                            {
                                MessageSelectedState = false;
                            }
                            else
                            {
                                MessageSelectedState = null;
                            }

                            //消息
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                            // Needs an entry named "Message"; it takes the overall message state.
                            checkInfo.IsSelected = MessageCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 0)//联系人
                        {
                            // Same rule applied to every contact item.
                            if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                ContactsCheckState = true;
                            }
                            else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                ContactsCheckState = false;
                            }
                            else
                            {
                                ContactsCheckState = null;
                            }

                            // Contacts state over ContactsInfoFiles only.
                            if (ContactsInfoFiles.All(item => item.IsChecked == true))
                            {
                                ContactsSelectedState = true;
                            }
                            else if (ContactsInfoFiles.All(item => item.IsChecked == false))
                            {
                                ContactsSelectedState = false;
                            }
                            else
                            {
                                ContactsSelectedState = null;
                            }

                            //联系人
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                            // Needs an entry named "Contacts"; it takes the overall contacts
                            // state.
                            checkInfo.IsSelected = ContactsCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 2)//消息附件
                        {
                            // Same rule applied to every message attachment item.
                            if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                MessageFileCheckState = true;
                            }
                            else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                MessageFileCheckState = false;
                            }
                            else
                            {
                                MessageFileCheckState = null;
                            }

                            // Attachment state over MessageFileInfoFiles only.
                            if (MessageFileInfoFiles.All(item => item.IsChecked == true))
                            {
                                MessageFileSelectedState = true;
                            }
                            else if (MessageFileInfoFiles.All(item => item.IsChecked == false))
                            {
                                MessageFileSelectedState = false;
                            }
                            else
                            {
                                MessageFileSelectedState = null;
                            }

                            //消息附件
                            var checkInfo = selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault();
                            // Needs an entry named "MessageFile"; it takes the overall attachment
                            // state.
                            checkInfo.IsSelected = MessageFileCheckState;
                        }

                        // Runs after whichever branch ran, and also when CurrentTbSelectedInfoType
                        // matches none of 0 to 7; then no category changes and only the summary
                        // state is recomputed.
                        ChangeAllDataSelected();
                    }
                }, b => { return IsScaningComplete; });
            }
        }
        /// <summary>
        /// Derives the master check box AllDataCheckState from the IsSelected values of
        /// selecteCheckListInfos, which the command above has just updated for one category.
        /// </summary>
        private void ChangeAllDataSelected()
        {
            //判断当前可见项个数，是否等于总个数
            if (selecteCheckListInfos.Count == visibCount)
            {
                // When the entry count equals visibCount the master box has three states. The
                // false test comes first, so an empty list (count 0 equal to visibCount 0) gives
                // false, not true. Example: 8 entries with visibCount 8, all true, gives true; one
                // entry null gives null.
                if (selecteCheckListInfos.All(item => item.IsSelected == false))
                {
                    // Every entry is unselected, so the master box is cleared.
                    AllDataCheckState = false;
                }
                else if (selecteCheckListInfos.All(item => item.IsSelected == true))
                {
                    AllDataCheckState = true;
                }
                else
                {
                    // Entries are mixed, or some entry is null, so the master box shows the
                    // indeterminate state.
                    AllDataCheckState = null;
                }
            }
            else//只有两种状态，部分选中和非选中状态
            {
                // When the entry count differs from visibCount the master box can never become
                // true. For example, 6 entries against visibCount 8, all selected, still give
                // null; only all-false entries give false.
                if (selecteCheckListInfos.All(item => item.IsSelected == false))
                {
                    AllDataCheckState = false;
                }
                else
                {
                    // Any entry that is not false, whether true or null, makes the master box
                    // partial here.
                    AllDataCheckState = null;
                }
            }
        }
    }
}
