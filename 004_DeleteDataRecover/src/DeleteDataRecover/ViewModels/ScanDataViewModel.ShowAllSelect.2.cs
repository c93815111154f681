/*
 * Sets the checked state of every visible file in one data category when that category's "show
 * all" or "select all" box changes. It then works out a three-state check value for the whole
 * category and copies it into that category's entry in selecteCheckListInfos. The command
 * parameter is a pair: the requested check value and a caller name that picks the category. After
 * any branch, including when no name matches, ChangeAllDataSelected runs. The command can only run
 * once IsScaningComplete is true.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
           /// <summary>
          /// 图片、视频、音频、文档显示全部
          /// </summary>
          public RelayCommand ShowAllSelectedCommand
          {
            // Each read of the property builds a new RelayCommand, so two reads never return the
            // same instance.
            get
            {
                return new RelayCommand(
                    (p) =>
                    {
                        // A parameter that is not a Tuple<bool?, string> throws
                        // InvalidCastException here. A null parameter casts to null and then
                        // throws NullReferenceException on the next line.
                        Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;
                        // The requested value can itself be null; it is copied as is onto every
                        // visible item.
                        bool? isChecked = tuple.Item1;
                        string callerName = tuple.Item2;

                        // Caller names are compared exactly. The names mix "ShowAll" and
                        // "SelectedAll", so the view must send exactly these strings; any other
                        // name skips every branch.
                        if (callerName == "data_PictureShowAll")
                        {
                            // Only items in the visible list change. Items in
                            // PictureClassification.AllDataFileInfos that are not shown keep their
                            // own state. The inequality check skips the assignment when the item
                            // already holds the requested value.
                            foreach (var item in PictureInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // Equal counts are taken to mean every item is shown, so the category
                            // takes the requested value directly. Otherwise the whole set is
                            // scanned. For example, with 10 files and 4 shown, checking true gives
                            // true only if the 6 hidden files are also true. Unchecking gives
                            // false only if those 6 are false. Any mix gives null.
                            if (PictureInfoFiles.Count == PictureClassification.AllDataFileInfos.Count)//判断全选
                                PictureCheckState = isChecked;
                            else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))//再次判断除去无法显示项是否全选
                                PictureCheckState = true;
                            else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                PictureCheckState = false;
                            else
                                PictureCheckState = null;

                            // FirstOrDefault returns null when no entry has DataName "Picture",
                            // and setting IsSelected on it then throws.
                            selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = PictureCheckState;
                        }

                        else if (callerName == "data_VideoShowAll")
                        {
                            // Same steps as the picture branch, for the visible video files.
                            foreach (var item in VideoInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // Same tri-state rule, measured against
                            // VideoClassification.AllDataFileInfos.
                            if (VideoInfoFiles.Count == VideoClassification.AllDataFileInfos.Count)
                                VideoCheckState = isChecked;
                            else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                VideoCheckState = true;
                            else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                VideoCheckState = false;
                            else
                                VideoCheckState = null;

                            // The selection-list key here is "Video", which differs from the
                            // caller name "data_VideoShowAll".
                            selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = VideoCheckState;
                        }

                        else if (callerName == "data_AudioSelectedAll")
                        {
                            // The audio branch is reached by a "SelectedAll" caller name but
                            // changes the visible audio files the same way.
                            foreach (var item in AudioInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // Counts match only when every audio file is shown; otherwise the
                            // state comes from scanning all audio files.
                            if (AudioInfoFiles.Count == AudioClassification.AllDataFileInfos.Count)
                                AudioCheckState = isChecked;
                            else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                AudioCheckState = true;
                            else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                AudioCheckState = false;
                            else
                                AudioCheckState = null;
                            // This throws if the selection list has no "Audio" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = AudioCheckState;
                        }

                        else if (callerName == "data_DocumentSelectedAll")
                        {
                            // Only the visible documents are set; hidden documents keep their
                            // current state.
                            foreach (var item in DocumentInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // With mixed states among hidden and shown documents,
                            // DocumentCheckState becomes null, the indeterminate value.
                            if (DocumentInfoFiles.Count == DocumentClassification.AllDataFileInfos.Count)
                                DocumentCheckState = isChecked;
                            else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                DocumentCheckState = true;
                            else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                DocumentCheckState = false;
                            else
                                DocumentCheckState = null;
                            // This mirrors the document state into the "Document" entry of the
                            // selection list.
                            selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = DocumentCheckState;
                        }

                         else if (callerName == "data_CallHistorySelectedAll")
                        {
                            // Call history records follow the same pattern as the file categories.
                            foreach (var item in CallHistoryInfoFiles)  
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // If both lists are empty, the counts are equal at zero and the
                            // requested value is used as is.
                            if (CallHistoryInfoFiles.Count == CallHistoryClassification.AllDataFileInfos.Count)
                                CallHistoryCheckState = isChecked;
                            else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                CallHistoryCheckState = true;
                            else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                CallHistoryCheckState = false;
                            else
                                CallHistoryCheckState = null;
                            // The key is "CallHistory"; a missing entry throws here.
                            selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault().IsSelected = CallHistoryCheckState;
                        }

                          else if (callerName == "data_ContactsSelectedAll")
                        {
                            // Contacts use the caller name "data_ContactsSelectedAll".
                            foreach (var item in ContactsInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // This takes the same three-way decision as the other categories,
                            // based on ContactsClassification.
                            if (ContactsInfoFiles.Count == ContactsClassification.AllDataFileInfos.Count)
                                ContactsCheckState = isChecked;
                            else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                ContactsCheckState = true;
                            else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                ContactsCheckState = false;
                            else
                                ContactsCheckState = null;
                            // The key is "Contacts", plural, matching the collection names.
                            selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = ContactsCheckState;
                        }

                         else if (callerName == "data_MessagesSelectedAll")
                        {
                            // Messages come from MessageInfoFiles, while the caller name uses the
                            // plural "Messages".
                            foreach (var item in MessageInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // The count comparison and scan use MessageClassification, which is
                            // separate from MessageFileClassification below.
                            if (MessageInfoFiles.Count == MessageClassification.AllDataFileInfos.Count)
                                MessageCheckState = isChecked;
                            else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                MessageCheckState = true;
                            else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                MessageCheckState = false;
                            else
                                MessageCheckState = null;
                            // The key "Message" is singular, unlike the caller name.
                            selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = MessageCheckState;
                        }
                        else if (callerName == "data_MessageFileShowAll")
                        {
                            // Message attachments have their own visible list and their own
                            // "ShowAll" caller name.
                            foreach (var item in MessageFileInfoFiles)
                            {
                                if (item.IsChecked != isChecked)
                                    item.IsChecked = isChecked;
                            }

                            // The result is the same as elsewhere: the requested value, true,
                            // false, or null for a mix.
                            if (MessageFileInfoFiles.Count == MessageFileClassification.AllDataFileInfos.Count)
                                MessageFileCheckState = isChecked;
                            else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                MessageFileCheckState = true;
                            else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                MessageFileCheckState = false;
                            else
                                MessageFileCheckState = null;
                            // This writes the state to the "MessageFile" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault().IsSelected = MessageFileCheckState;
                        }
                        // This runs after every branch, and even when no caller name matched, so
                        // the overall selection updates from the per-category states just written.
                        ChangeAllDataSelected();
                    },
                    (b) =>
                    {
                        // The command stays disabled until the scan has finished.
                        return IsScaningComplete;
                    });
            }
          }
    }
}
