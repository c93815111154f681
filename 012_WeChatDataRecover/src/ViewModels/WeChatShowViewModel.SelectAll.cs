/*
 * Handles the check-box commands for six categories: contacts, messages, pictures, videos, audio
 * and documents. Each command takes a Tuple<bool?, string>, whose first item is the requested
 * check state and whose second item is a string key that picks the category. DataSelectedCommand
 * writes the state onto every file of the category's AllDataFileInfos and records it in that
 * category's SelectedState property. ShowAllSelectedCommand writes it onto the category's
 * InfoFiles collection only, then derives a three-way CheckState for the whole category. Both
 * mirror the result into the matching selecteCheckListInfos entry and finish with
 * ChangeAllDataSelected.
 */
using AppService.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region 命令

        #region CheckBox选择
        /// <summary>
        /// Category-wide toggle: every file in the chosen category's AllDataFileInfos receives the
        /// same state, and the InfoFiles collections are not read here.
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                // The getter builds a new RelayCommand on each read. The second lambda is the
                // CanExecute test, which keeps the command disabled until IsScaningComplete is
                // true.
                return new RelayCommand((p) =>
                {
                    try
                    {
                        // The parameter must be a Tuple<bool?, string>. Any other type throws
                        // InvalidCastException, and a null parameter fails at tuple.Item1; both
                        // end in the catch below. A null Item1 is passed through as the
                        // indeterminate state.
                        Tuple<bool?, string> tuple = (Tuple<bool?, string> )p;

                        var isChecked = (bool?)tuple.Item1;
                        var dataType = (string)tuple.Item2;

                        // Keys are compared exactly. A key that matches none of the six branches
                        // changes no file and goes straight to ChangeAllDataSelected.
                        if (dataType == "data_ContactsSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.AllContactsClassification.AllDataFileInfos)
                            {
                                // Nullable<bool>.Equals treats two nulls as equal. A file is
                                // therefore written only when its value differs from the requested
                                // one, and null versus true or false counts as a difference.
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            // The FirstOrDefault result is used directly, so the list must hold an
                            // entry whose DataName is exactly "Contacts". If it does not, the
                            // NullReferenceException skips the state update and
                            // ChangeAllDataSelected and is only logged.
                            this.selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = isChecked;

                            // ContactsSelectedState is a separate property from the
                            // ContactsCheckState that ShowAllSelectedCommand sets; this command
                            // updates only the SelectedState family.
                            ContactsSelectedState = isChecked;
                        }

                        else if (dataType == "data_MessagesSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.AllMessageClassification.AllDataFileInfos)
                            {
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            // The lookup name is the singular "Message", although the key says
                            // "Messages".
                            this.selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = isChecked;

                            MessageSelectedState = isChecked;
                        }

                        else if (dataType == "data_PictureSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.PictureClassification.AllDataFileInfos)
                            {
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            this.selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = isChecked;

                            PictureSelectedState = isChecked;
                        }

                        else if (dataType == "data_VideoSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.VideoClassification.AllDataFileInfos)
                            {
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            this.selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = isChecked;

                            VideoSelectedState = isChecked;
                        }

                        else if (dataType == "data_AudioSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.AudioClassification.AllDataFileInfos)
                            {
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            this.selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = isChecked;

                            AudioSelectedState = isChecked;
                        }

                        else if (dataType == "data_DocumentSelectedAll")
                        {
                            foreach (var weChatFileInfo in this.DocumentClassification.AllDataFileInfos)
                            {
                               
                                if (!weChatFileInfo.IsChecked.Equals(isChecked))
                                {
                                    weChatFileInfo.IsChecked = isChecked;
                                }
                            }

                            this.selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = isChecked;

                            DocumentSelectedState = isChecked;
                        }

                        // Runs after whichever branch matched, and also when none matched, so
                        // ChangeAllDataSelected sees the file, list and state values written
                        // above.
                        ChangeAllDataSelected();
                        
                    }
                    catch(Exception ex)
                    {
                        // Any failure is logged with its full ToString text and otherwise
                        // swallowed. The command returns normally, and any values already written
                        // stay as they are.
                        this.logger.Error("CheckBox Tree Exception===>" + ex.ToString());
                    }

                }, b => IsScaningComplete);
            }
        }

        /// <summary>
        /// Subset toggle: only the files in the category's InfoFiles collection are written, then
        /// the category's CheckState is derived from the whole AllDataFileInfos list. This command
        /// has no try/catch, so a bad parameter or a missing list entry throws out of the command.
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;

                    var isChecked = (bool?)tuple.Item1;
                    var dataType = (string)tuple.Item2;

                    // Pictures and videos have their own ShowAll keys. The audio, document,
                    // contacts and message branches below reuse the SelectedAll keys of
                    // DataSelectedCommand, so which handler runs for those keys depends only on
                    // which command the control is bound to.
                    if (dataType == "data_PictureShowAll")
                    {
                        foreach (var weChatFileInfo in PictureInfoFiles)
                        {

                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        // When PictureInfoFiles holds as many items as the whole category, the
                        // requested state is used directly without scanning; otherwise the whole
                        // list decides. Example: with 10 pictures, 4 in PictureInfoFiles, and a
                        // request of true, the result is null if the other 6 are false, and true
                        // if they were already true.
                        if (PictureInfoFiles.Count == this.PictureClassification.AllDataFileInfos.Count)
                        {
                            this.PictureCheckState = isChecked;
                        }
                        else if (this.PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            // All returns true for an empty sequence, so an empty AllDataFileInfos
                            // gives true whenever the counts differ.
                            this.PictureCheckState = true;
                        }
                        else if (this.PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.PictureCheckState = false;
                        }
                        else
                        {
                            // Null is the indeterminate state: some files are checked and others
                            // are not, or some hold null.
                            this.PictureCheckState = null;
                        }
                        // The list entry mirrors the derived state rather than the requested one,
                        // so it can become null even when a definite true or false was passed.
                        this.selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = this.PictureCheckState;
                    }

                    else if (dataType == "data_VideoShowAll")
                    {
                        foreach (var weChatFileInfo in VideoInfoFiles)
                        {

                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        if (VideoInfoFiles.Count == this.VideoClassification.AllDataFileInfos.Count)
                        {
                            this.VideoCheckState = isChecked;
                        }
                        else if (this.VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.VideoCheckState = true;
                        }
                        else if (this.VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.VideoCheckState = false;
                        }
                        else
                        {
                            this.VideoCheckState = null;
                        }
                        this.selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = this.VideoCheckState;
                    }

                    else if (dataType == "data_AudioSelectedAll")
                    {
                        foreach (var weChatFileInfo in AudioInfoFiles)
                        {

                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        // Same count check and derivation as the picture branch, applied to
                        // AudioInfoFiles and AudioClassification.
                        if (AudioInfoFiles.Count == this.AudioClassification.AllDataFileInfos.Count)
                        {
                            this.AudioCheckState = isChecked;
                        }
                        else if (this.AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.AudioCheckState = true;
                        }
                        else if (this.AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.AudioCheckState = false;
                        }
                        else
                        {
                            this.AudioCheckState = null;
                        }
                        this.selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = this.AudioCheckState;
                    }

                    else if (dataType == "data_DocumentSelectedAll")
                    {
                        foreach (var weChatFileInfo in DocumentInfoFiles)
                        {
                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        if (DocumentInfoFiles.Count == this.DocumentClassification.AllDataFileInfos.Count)
                        {
                            this.DocumentCheckState = isChecked;
                        }
                        else if (this.DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.DocumentCheckState = true;
                        }
                        else if (this.DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.DocumentCheckState = false;
                        }
                        else
                        {
                            this.DocumentCheckState = null;
                        }
                        this.selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = this.DocumentCheckState;
                    }

                    else if (dataType == "data_ContactsSelectedAll")
                    {
                        // Contacts and messages come last here but first in DataSelectedCommand;
                        // the keys are distinct, so branch order does not change which one runs.
                        foreach (var weChatFileInfo in ContactsInfoFiles)
                        {
                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        if (ContactsInfoFiles.Count == this.AllContactsClassification.AllDataFileInfos.Count)
                        {
                            this.ContactsCheckState = isChecked;
                        }
                        else if (this.AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.ContactsCheckState = true;
                        }
                        else if (this.AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.ContactsCheckState = false;
                        }
                        else
                        {
                            this.ContactsCheckState = null;
                        }
                        this.selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = this.ContactsCheckState;
                    }

                    else if (dataType == "data_MessagesSelectedAll")
                    {
                        foreach (var weChatFileInfo in MessageInfoFiles)
                        {
                            if (!weChatFileInfo.IsChecked.Equals(isChecked))
                            {
                                weChatFileInfo.IsChecked = isChecked;
                            }
                        }

                        if (MessageInfoFiles.Count == this.AllMessageClassification.AllDataFileInfos.Count)
                        {
                            this.MessageCheckState = isChecked;
                        }
                        else if (this.AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.MessageCheckState = true;
                        }
                        else if (this.AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.MessageCheckState = false;
                        }
                        else
                        {
                            this.MessageCheckState = null;
                        }
                        // Uses the singular "Message" entry name, the same as DataSelectedCommand,
                        // so both commands update one shared list entry.
                        this.selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = this.MessageCheckState;
                    }


                    // As in DataSelectedCommand, this runs for every parameter, matched or not,
                    // after the CheckState and the list entry are written.
                    ChangeAllDataSelected();
                }, b => IsScaningComplete);
            }
        }
       #endregion
       #endregion
    }
}
