/*
 * Applies a check or uncheck to every listed item of one scanned data category, then recomputes
 * that category's tri-state check value. The command receives a Tuple<bool?, string>: the string
 * picks the category and the bool? is the state to apply. Each case writes IsChecked on the
 * category's listed items and derives the category CheckState from them or from all of its
 * AllDataFileInfos. It then copies that state to the selecteCheckListInfos entry whose DataName
 * matches the category. ChangeAllDataSelected runs last for every parameter, and the command can
 * execute only while IsScaningComplete is true.
 */
using DeleteDataRecover.Models;
using DeleteDataRecover.ViewModels;
using DeleteDataRecover.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 分页的数据筛选类型操作命令
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            // Every read of the property builds a new RelayCommand, so the command holds no state
            // of its own between executions.
            get
            {
                // The second delegate is the can-execute check: while IsScaningComplete is false
                // the command reports it cannot run.
                return new RelayCommand((p) =>
                {
                    // The parameter must be a Tuple<bool?, string>. Item1 is the state to apply
                    // (true, false or null) and Item2 is the key that selects the category.
                    var tuple = (Tuple<bool?, string>)p;
                    var par1 = tuple.Item1;
                    var par2 = tuple.Item2;
                    SelecteCheckListInfo checkListItem;
                    // Keys are compared as exact, case-sensitive strings. A key matching no case
                    // goes to default, which changes no item, and only ChangeAllDataSelected runs.
                    switch (par2)
                    {
                        case "data_PictureShowAll":
                            foreach (var item in PictureInfoFiles)
                            {
                                // Only items whose state differs from the requested one are
                                // assigned, so items already in that state are left untouched.
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // When the listed items number as many as the whole classification,
                            // every item now carries par1, so the category state is par1 itself.
                            // For example, with 20 listed of 20 and par1 true, PictureCheckState
                            // becomes true.
                            if (PictureInfoFiles.Count == PictureClassification.AllDataFileInfos.Count)
                            {
                                PictureCheckState = par1;
                            }
                            else
                            {
                                // With only part of the classification listed, the state is
                                // aggregated over all items. For example, 10 listed items set to
                                // true while 15 unlisted ones stay false gives null, the
                                // indeterminate state; all 25 true gives true. All returns true
                                // for an empty sequence, so the true test wins when
                                // AllDataFileInfos is empty.
                                if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    PictureCheckState = true;
                                else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    PictureCheckState = false;
                                else
                                    PictureCheckState = null;
                            }

                            // selecteCheckListInfos must hold an entry with DataName "Picture".
                            // FirstOrDefault yields null otherwise, and the next line dereferences
                            // the result.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                            // The summary entry mirrors the category state, including null for a
                            // mixed selection.
                            checkListItem.IsSelected = PictureCheckState;
                            break;
                        // The video case follows the same steps as the picture case: apply to the
                        // listed items, derive VideoCheckState, then mirror it to the "Video"
                        // entry.
                        case "data_VideoShowAll":
                            foreach (var item in VideoInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            if (VideoInfoFiles.Count == VideoClassification.AllDataFileInfos.Count)
                            {
                                VideoCheckState = par1;
                            }
                            else
                            {
                                if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    VideoCheckState = true;
                                else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    VideoCheckState = false;
                                else
                                    VideoCheckState = null;
                            }

                            // An entry with DataName "Video" must exist in selecteCheckListInfos
                            // for the next line to succeed.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                            checkListItem.IsSelected = VideoCheckState;
                            break;
                        // This key ends in "SelectedAll" rather than "ShowAll", and the sender
                        // must pass it exactly as written.
                        case "data_AudioSelectedAll"://录音文件全选
                            foreach (var item in AudioInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // Equal counts mean every audio item was just set to par1; otherwise
                            // the loop below inspects all of them.
                            if (AudioInfoFiles.Count == AudioClassification.AllDataFileInfos.Count)
                            {
                                AudioCheckState = par1;
                            }
                            else
                            {
                                if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    AudioCheckState = true;
                                else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    AudioCheckState = false;
                                else
                                    AudioCheckState = null;
                            }

                            // The audio summary entry is found by DataName "Audio" and takes the
                            // derived AudioCheckState.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                            checkListItem.IsSelected = AudioCheckState;
                            break;
                        // The document case repeats the same sequence against the document lists
                        // and the "Document" entry.
                        case "data_DocumentSelectedAll":
                            foreach (var item in DocumentInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // Equal counts mean every document item now carries par1. Otherwise
                            // only some were listed, and all items are checked below.
                            if (DocumentInfoFiles.Count == DocumentClassification.AllDataFileInfos.Count)
                            {
                                DocumentCheckState = par1;
                            }
                            else
                            {
                                if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    DocumentCheckState = true;
                                else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    DocumentCheckState = false;
                                else
                                    DocumentCheckState = null;
                            }

                            // An entry with DataName "Document" must exist, since its IsSelected
                            // is set without a null check.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                            checkListItem.IsSelected = DocumentCheckState;
                            break;
                        // The call-history case applies par1 to CallHistoryInfoFiles and mirrors
                        // the result to the "CallHistory" entry.
                        case "data_CallHistorySelectedAll":
                            foreach (var item in CallHistoryInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // With 5 listed of 8 call-history items and par1 false, the result is
                            // false only if the 3 unlisted items are already false; otherwise it
                            // is null.
                            if (CallHistoryInfoFiles.Count == CallHistoryClassification.AllDataFileInfos.Count)
                            {
                                CallHistoryCheckState = par1;
                            }
                            else
                            {
                                if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    CallHistoryCheckState = true;
                                else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    CallHistoryCheckState = false;
                                else
                                    CallHistoryCheckState = null;
                            }

                            // The summary entry is found by DataName "CallHistory"; FirstOrDefault
                            // gives null if it is absent.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault();
                            checkListItem.IsSelected = CallHistoryCheckState;
                            break;
                        // The contacts case repeats the pattern for ContactsInfoFiles and the
                        // "Contacts" entry.
                        case "data_ContactsSelectedAll":
                            foreach (var item in ContactsInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // Equal counts let par1 stand as the contacts state directly, with no
                            // scan of AllDataFileInfos.
                            if (ContactsInfoFiles.Count == ContactsClassification.AllDataFileInfos.Count)
                            {
                                ContactsCheckState = par1;
                            }
                            else
                            {
                                if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    ContactsCheckState = true;
                                else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    ContactsCheckState = false;
                                else
                                    ContactsCheckState = null;
                            }

                            // An entry with DataName "Contacts" must exist in
                            // selecteCheckListInfos.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                            checkListItem.IsSelected = ContactsCheckState;
                            break;
                        // This key selects MessageInfoFiles and MessageClassification. The summary
                        // entry for it is named "Message", not "Messages".
                        case "data_MessagesSelectedAll":
                            foreach (var item in MessageInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // The state is par1 when every message item is listed; otherwise it is
                            // aggregated over all message items.
                            if (MessageInfoFiles.Count == MessageClassification.AllDataFileInfos.Count)
                            {
                                MessageCheckState = par1;
                            }
                            else
                            {
                                if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    MessageCheckState = true;
                                else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    MessageCheckState = false;
                                else
                                    MessageCheckState = null;
                            }

                            // The lookup uses the exact DataName "Message".
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                            checkListItem.IsSelected = MessageCheckState;
                            break;
                        // Message files are a category separate from messages, with their own
                        // lists, state and "MessageFile" summary entry.
                        case "data_MessageFileShowAll":
                            foreach (var item in MessageFileInfoFiles)
                            {
                                if (item.IsChecked != par1)
                                    item.IsChecked = par1;
                            }
                            // Equal counts mean all message files were just set to par1; otherwise
                            // all are inspected below.
                            if (MessageFileInfoFiles.Count == MessageFileClassification.AllDataFileInfos.Count)
                            {
                                MessageFileCheckState = par1;
                            }
                            else
                            {
                                if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                    MessageFileCheckState = true;
                                else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                    MessageFileCheckState = false;
                                else
                                    MessageFileCheckState = null;
                            }

                            // An entry with DataName "MessageFile" must exist for the next line to
                            // succeed.
                            checkListItem = selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault();
                            checkListItem.IsSelected = MessageFileCheckState;
                            break;
                        // An unmatched key leaves every item and category state as it was.
                        default:
                            break;
                    }

                    // ChangeAllDataSelected runs after the switch for every parameter, including
                    // keys that match no case, so it sees any category state just written above.
                    ChangeAllDataSelected();
                }, (b) => IsScaningComplete);
            }
        }
        #endregion
    }
}
