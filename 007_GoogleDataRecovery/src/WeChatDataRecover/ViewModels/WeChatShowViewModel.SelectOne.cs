/*
 * Keeps the tri-state check boxes of the WeChat view model in step after a single item is checked
 * or unchecked. The command reads the active category tab (0 contacts, 1 messages, 2 pictures, 3
 * videos, 4 audio, 5 documents). It recomputes that category's state over its whole data set and
 * over its shown list, copies the whole-set state into the matching entry of
 * selecteCheckListInfos, and then rolls all those entries up into IsAllWeChatCheck.
 * ChangeShowDataSelected redoes only the shown-list state for the active tab. Each state is true
 * when every item is checked, false when none is, and null for a mix.
 */
using AppService;
using System.Linq;
using WeChatDataRecover.Models;
using TS.UI.Presentations;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        //一级全选
        public RelayCommand OneDataSelectedCommand
        {
            // Each read of the property builds a new RelayCommand; the command holds no state of
            // its own and works only on the view model's fields.
            get
            {
                // The execute body acts only when the parameter is a WeChatFileInfo; the parameter
                // is used only as that gate and is not read further. Can-execute returns
                // IsScaningComplete, so the command stays disabled until scanning has finished.
                return new RelayCommand((p) =>
                {
                    if (p is WeChatFileInfo fileInfo)
                    {
                        // The tab index picks one of six parallel branches, and each computes the
                        // same two tri-state values from that category's collections. An index
                        // outside 0–5 matches no branch, so only the roll-up at the end runs.
                        if (CurrentTbSelectedInfoType == 2)
                        {
                            // CheckState covers the category's full AllDataFileInfos set. Example:
                            // items checked true, true, false fail both All tests and give null.
                            // An empty set passes the first test, because All is true on no items,
                            // so it gives true.
                            if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                PictureCheckState = true;
                            }
                            else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                PictureCheckState = false;
                            }
                            else
                            {
                                PictureCheckState = null;
                            }
                            // SelectedState is worked out the same way but over PictureInfoFiles,
                            // the list shown for the tab, which can differ from the full set. An
                            // empty shown list here also yields true.
                            if (PictureInfoFiles.All(item => item.IsChecked == true))
                            {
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

                            // The first entry named "Picture" in selecteCheckListInfos receives
                            // the whole-set state, not the shown-list state. ChangeAllDataSelected
                            // reads these entries afterwards, so this must be set before it runs.
                            // The code expects such an entry to exist.
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                            type.IsSelected = PictureCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 3)
                        {
                            // Videos, tab 3, follow the picture steps: the whole-set state from
                            // VideoClassification first, then the shown-list state from
                            // VideoInfoFiles.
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
                            // The entry is found by the literal "Video", so the literals used in
                            // these branches must match the DataName values stored in
                            // selecteCheckListInfos.
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                            type.IsSelected = VideoCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 4)
                        {
                            // Audio, tab 4, repeats the same two tri-state computations over
                            // AudioClassification and AudioInfoFiles.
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
                            // Only AudioCheckState, the whole-set value, is copied to the "Audio"
                            // entry; AudioSelectedState affects just the shown list's header box.
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                            type.IsSelected = AudioCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 5)
                        {
                            // Documents, tab 5, repeat the same steps over DocumentClassification
                            // and DocumentInfoFiles.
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
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                            type.IsSelected = DocumentCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 1)
                        {
                            // Messages, tab 1, use AllMessageClassification for the whole set and
                            // MessageInfoFiles for the shown list. As in the other branches, an
                            // empty collection yields true, not false.
                            if (AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                MessageCheckState = true;
                            }
                            else if (AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                MessageCheckState = false;
                            }
                            else
                            {
                                MessageCheckState = null;
                            }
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
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                            type.IsSelected = MessageCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 0)
                        {
                            // Contacts, tab 0, use AllContactsClassification and ContactsInfoFiles
                            // in the same way.
                            if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                ContactsCheckState = true;
                            }
                            else if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                ContactsCheckState = false;
                            }
                            else
                            {
                                ContactsCheckState = null;
                            }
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
                            var type = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                            type.IsSelected = ContactsCheckState;
                        }
                        // This runs after whichever branch matched, and also when none did, so the
                        // overall box is recomputed from the current per-category entries on every
                        // execution.
                        ChangeAllDataSelected();
                    }
                },
                (b) => { return IsScaningComplete; }
                );
            }
        }

        /// <summary>
        /// 更改所有数据的选中状态
        /// </summary>
        private void ChangeAllDataSelected()
        {
            // False is tested before true, so an empty selecteCheckListInfos gives false rather
            // than true. Example: entries true, true, true give true, while true, false, null give
            // null. Any entry holding null fails both tests, which makes the result null.
            if (selecteCheckListInfos.All(item => item.IsSelected == false))
            {
                IsAllWeChatCheck = false;
            }
            else if (selecteCheckListInfos.All(item => item.IsSelected == true))
            {
                IsAllWeChatCheck = true;
            }
            else
            {
                IsAllWeChatCheck = null;
            }
        }

        /// <summary>
        /// 更改当前显示的数据的选中状态
        /// </summary>
        private void ChangeShowDataSelected()
        {
            // Unlike the command, each category here is guarded by Count > 0, so an empty shown
            // list leaves its SelectedState as it was instead of setting it to true. Only the
            // SelectedState of the active tab changes; CheckState values, selecteCheckListInfos
            // and IsAllWeChatCheck are not touched.
            if (CurrentTbSelectedInfoType == 0)
            {
                if (ContactsInfoFiles.Count > 0)
                {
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
                }
            }
            // The tab checks are separate ifs rather than else-ifs, but CurrentTbSelectedInfoType
            // holds one value at a time, so at most one block runs.
            if (CurrentTbSelectedInfoType == 1)
            {
                if (MessageInfoFiles.Count > 0)
                {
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
                }
            }
            // Pictures, tab 2: the same guarded tri-state computation over PictureInfoFiles.
            // Example: two items, one checked, give null.
            if (CurrentTbSelectedInfoType == 2)
            {
                if (PictureInfoFiles.Count > 0)
                {
                    if (PictureInfoFiles.All(item => item.IsChecked == true))
                    {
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
                }
            }
            // Videos, tab 3, are recomputed over VideoInfoFiles only when that list has items.
            if (CurrentTbSelectedInfoType == 3)
            {
                if (VideoInfoFiles.Count > 0)
                {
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
                }
            }
            // Audio, tab 4, is recomputed over AudioInfoFiles only when that list has items.
            if (CurrentTbSelectedInfoType == 4)
            {
                if (AudioInfoFiles.Count > 0)
                {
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
                }
            }
            // Documents, tab 5, are the last case. Any other index leaves every SelectedState
            // unchanged.
            if (CurrentTbSelectedInfoType == 5)
            {
                if (DocumentInfoFiles.Count > 0)
                {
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
                }
            }
        }
    }
}
