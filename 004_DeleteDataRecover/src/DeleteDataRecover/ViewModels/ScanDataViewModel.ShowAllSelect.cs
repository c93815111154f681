/*
 * Sets the check state of every file in one data category at once, then recomputes that category's
 * three-way check state from all of its items. The command parameter carries the wanted value and
 * an event string naming the category. The branch for that category updates the category's listed
 * items and its CheckState property, then copies the state into the matching selecteCheckListInfos
 * entry. ChangeAllDataSelected then runs once at the end. The command can execute only while
 * IsScaningComplete is true.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels {
    public partial class ScanDataViewModel {
        /// <summary>
        /// Each read of this property builds a new RelayCommand, so bindings get a fresh instance
        /// rather than a cached one.
        /// </summary>
        public RelayCommand ShowAllSelectedCommand {
            get {
                return new RelayCommand(p => {
                    // The parameter must be a non-null Tuple<bool?, string>; any other type makes
                    // this cast throw, and null fails on the next line.
                    var tuple = ((Tuple<bool?, string>)p);
                    // The value may be null, in which case every item in the chosen list gets
                    // IsChecked set to null.
                    var hasSelected = tuple.Item1;
                    var strEvent = tuple.Item2;
                    // Event strings are matched exactly and case-sensitively, and the naming
                    // differs between categories ("ShowAll" versus "SelectedAll"); a string
                    // matching no branch changes nothing and falls through to
                    // ChangeAllDataSelected.
                    if (strEvent == "data_PictureShowAll") {
                        foreach (var item in PictureInfoFiles) {
                            // An item is written only when its value differs, so items already in
                            // the target state are left untouched.
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        // When the shown list has as many items as the whole classification, every
                        // item has just been set to hasSelected, so no scan is needed; with 0 and
                        // 0 items the state simply becomes hasSelected.
                        if (PictureInfoFiles.Count == PictureClassification.AllDataFileInfos.Count) {
                            PictureCheckState = hasSelected;
                        }
                        else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            PictureCheckState = true;
                        } else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            PictureCheckState = false;
                        } else {
                            // Null marks a mixed category: for example, with 4 of 10 items shown
                            // and checked and the other 6 unchecked, neither All test passes.
                            PictureCheckState = null;
                        }
                        // FirstOrDefault returns null if no entry has DataName "Picture", and
                        // setting IsSelected would then throw, so that entry must exist before the
                        // command runs.
                        selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = PictureCheckState;
                    }
                    else if (strEvent == "data_VideoShowAll") {
                        // The Video branch uses the same steps, with VideoInfoFiles checked
                        // against VideoClassification.
                        foreach (var item in VideoInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        // When the counts differ, the state comes from scanning all of
                        // VideoClassification's items, so unshown items also affect it.
                        if (VideoInfoFiles.Count == VideoClassification.AllDataFileInfos.Count) {
                            VideoCheckState = hasSelected;
                        }
                        else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            VideoCheckState = true;
                        } else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            VideoCheckState = false;
                        } else {
                            VideoCheckState = null;
                        }
                        // Requires an entry with DataName "Video".
                        selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = VideoCheckState;

                    } else if (strEvent == "data_AudioSelectedAll") {
                        // The Audio branch, triggered by "data_AudioSelectedAll", follows the same
                        // pattern.
                        foreach (var item in AudioInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (AudioInfoFiles.Count == AudioClassification.AllDataFileInfos.Count) {
                            AudioCheckState = hasSelected;
                        }
                        else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            AudioCheckState = true;
                        } else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            AudioCheckState = false;
                        } else {
                            AudioCheckState = null;
                        }
                        // Requires an entry with DataName "Audio".
                        selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = AudioCheckState;

                    } else if (strEvent == "data_DocumentSelectedAll") {
                        // The Document branch follows the same pattern for DocumentInfoFiles.
                        foreach (var item in DocumentInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (DocumentInfoFiles.Count == DocumentClassification.AllDataFileInfos.Count) {
                            DocumentCheckState = hasSelected;
                        }
                        else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            DocumentCheckState = true;
                        } else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            DocumentCheckState = false;
                        } else {
                            DocumentCheckState = null;
                        }
                        // Requires an entry with DataName "Document".
                        selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = DocumentCheckState;

                    } else if (strEvent == "data_CallHistorySelectedAll") {
                        // The CallHistory branch follows the same pattern.
                        foreach (var item in CallHistoryInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (CallHistoryInfoFiles.Count == CallHistoryClassification.AllDataFileInfos.Count) {
                            CallHistoryCheckState = hasSelected;
                        }
                        else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            CallHistoryCheckState = true;
                        } else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            CallHistoryCheckState = false;
                        } else {
                            CallHistoryCheckState = null;
                        }
                        // Requires an entry with DataName "CallHistory".
                        selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault().IsSelected = CallHistoryCheckState;

                    }
                    else if (strEvent == "data_ContactsSelectedAll") {
                        // The Contacts branch follows the same pattern.
                        foreach (var item in ContactsInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (ContactsInfoFiles.Count == ContactsClassification.AllDataFileInfos.Count) {
                            ContactsCheckState = hasSelected;
                        }
                        else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            ContactsCheckState = true;
                        } else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            ContactsCheckState = false;
                        } else {
                            ContactsCheckState = null;
                        }
                        // Requires an entry with DataName "Contacts".
                        selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = ContactsCheckState;

                    }
                    else if (strEvent == "data_MessagesSelectedAll") {
                        // The Messages event drives MessageInfoFiles and MessageClassification;
                        // its list entry is named "Message", singular.
                        foreach (var item in MessageInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (MessageInfoFiles.Count == MessageClassification.AllDataFileInfos.Count) {
                            MessageCheckState = hasSelected;
                        }
                        else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            MessageCheckState = true;
                        } else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            MessageCheckState = false;
                        } else {
                            MessageCheckState = null;
                        }
                        // Requires an entry with DataName "Message", not "Messages".
                        selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = MessageCheckState;

                    }
                    else if (strEvent == "data_MessageFileShowAll") {
                        // The MessageFile branch follows the same pattern for
                        // MessageFileInfoFiles.
                        foreach (var item in MessageFileInfoFiles) {
                            if (item.IsChecked != hasSelected) {
                                item.IsChecked = hasSelected;
                            }
                        }
                        if (MessageFileInfoFiles.Count == MessageFileClassification.AllDataFileInfos.Count) {
                            MessageFileCheckState = hasSelected;
                        }
                        else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == true)) {
                            MessageFileCheckState = true;
                        } else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == false)) {
                            MessageFileCheckState = false;
                        } else {
                            MessageFileCheckState = null;
                        }
                        // Requires an entry with DataName "MessageFile".
                        selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault().IsSelected = MessageFileCheckState;
                    }
                    // Runs after every branch, including an unmatched event, so the overall
                    // selection is refreshed from the per-category states set above.
                    ChangeAllDataSelected();
                },
                b => IsScaningComplete);
            }
        }
    }
}
