/*
 * Exports recovered call history to a CSV file and messages to HTML, each in its own subfolder of
 * the export path, and provides the select-all and per-category check commands for the scan
 * results. The export methods update counters (DialogExportCount, exportedCount), the
 * failedDataFile collection and the stopExport flag, which the rest of the class also uses.
 * AllDataSelectedCommand sets each category's check state and passes it to DataSelectedCommand,
 * which updates every item in that category and the matching check-list entry, then calls
 * ChangeAllDataSelected. Both commands are enabled only when IsScaningComplete is true.
 */
using AgentSupportCLR;
using AndroidDataNetServer.Contract;
using AndroidDataNetServer.Implementation;
using AndroidDataNetServer.Model;
using AppService.Core;
using Commons;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Views;
using OfficeConverter;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using ThumbnailDecoder;
using DeleteDataRecover.Dialogs.NewDataToPc;
using TS.WebP;
using AndroidDataNetServer.Helper;
using AndroidProc.Request;
using AndroidProc;

namespace DeleteDataRecover.ViewModels {
    public partial class ScanDataViewModel : ViewModelBase {
        #region || void CallExportToCSV(exportPath, CallHistoryList)
        /// <summary>
        /// Writes exportPath\CallHistory\CallHistory.csv with one header row and one row per item.
        /// Columns are Name, Phone Number, Date Time, Type and Duration, filled from CallName,
        /// CallPhone, CallData, CallType and CallTime in that order.
        /// </summary>
        private void CallExportToCSV(string exportPath, List<MoreDataFileInfo> CallHistoryList) {
            string partPath = Path.Combine(exportPath, "CallHistory");
            if (!Directory.Exists(partPath)) {
                Directory.CreateDirectory(partPath);
            }

            FileStream file = null;
            StreamWriter writer = null;
            StringBuilder stringBuilder = null;
            try {
                // FileMode.Create truncates an existing CallHistory.csv, so each export replaces
                // the previous file. FileShare.None keeps other handles from opening it until it
                // is disposed.
                file = new System.IO.FileStream(partPath + "\\CallHistory.csv",
                            System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                writer = new System.IO.StreamWriter(file, Encoding.UTF8);
                stringBuilder = new StringBuilder();
                // Both the header and every data row end with a trailing comma, so they have the
                // same number of separators.
                stringBuilder.Append("Name");
                stringBuilder.Append(",");
                stringBuilder.Append("Phone Number");
                stringBuilder.Append(",");
                stringBuilder.Append("Date Time");
                stringBuilder.Append(",");
                stringBuilder.Append("Type");
                stringBuilder.Append(",");
                stringBuilder.Append("Duration");
                stringBuilder.Append(",");
                writer.WriteLine(stringBuilder.ToString());

                // stopExport is checked before each row, so a cancel keeps the rows already
                // written and still reaches the dispose calls below.
                for (int i = 0; i < CallHistoryList.Count; i++) {
                    if (stopExport) break;
                    stringBuilder = new StringBuilder();
                    // A null or empty value leaves its cell blank, but the comma is still appended
                    // so later columns stay aligned. For example, a call with no name starts its
                    // row with ",".
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallName)) {
                        stringBuilder.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallName));
                    }
                    stringBuilder.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallPhone)) {
                        stringBuilder.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallPhone));
                    }
                    stringBuilder.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallData)) {
                        stringBuilder.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallData));
                    }
                    stringBuilder.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallType)) {
                        stringBuilder.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallType));
                    }
                    stringBuilder.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallTime)) {
                        stringBuilder.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallTime));
                    }
                    stringBuilder.Append(",");
                    // Each row has its own try, so one failed write is logged and skipped without
                    // ending the loop. The counters are incremented, and the item removed from
                    // failedDataFile, only after WriteLine returns, so a failed item stays listed
                    // as failed.
                    try {
                        writer.WriteLine(stringBuilder.ToString());
                        DialogExportCount++;
                        exportedCount++;
                        failedDataFile.Remove(CallHistoryList[i]);
                    } catch (System.Exception ex) {
                        logger.Error("Failed to Export CallHistory to CSV===>" + ex.Message);
                        continue;
                    }
                }

                // Disposing the StreamWriter flushes its buffered text and closes the underlying
                // FileStream. The FileStream is disposed after it.
                if (writer != null) {
                    writer.Dispose();
                }
                if (file != null) {
                    file.Dispose();
                }

            } catch (System.Exception e) {
                // Errors from opening the file or writing the header are logged here and not
                // rethrown. The directory creation above is outside this try, so exceptions from
                // it reach the caller.
                logger.Error("Export CallHistory Exception====>" + e.ToString());
            }
        }
        #endregion

        #region || void MessageExportToHtlm(exportPath, MessageList)
        /// <summary>
        /// Hands the whole list to ChatSessionSerializer.ItemSessionToHtml with output going to
        /// exportPath\Messages. failedDataFile and stopExport are passed by ref, and callbacks are
        /// supplied for progress, counts and localized strings.
        /// </summary>
        private void MessageExportToHtlm(string exportPath, List<MoreDataFileInfo> MessageList) {
            try {
                string partPath = Path.Combine(exportPath, "Messages");
                if (!Directory.Exists(partPath)) {
                    Directory.CreateDirectory(partPath);
                }
                // The count callback overwrites these locals rather than adding to them, so only
                // the last reported value is added to the totals once the serializer returns. For
                // example, reports of 3 and then 7 add 7.
                int tempDialogExportCount = 0;
                int tempexportedCount = 0;
                ChatSessionSerializer.ItemSessionToHtml(partPath, MessageList, ref failedDataFile, DeviceModel, ref stopExport, GetLanguageString, _view, (progress) => {
                    // If messages are the only selected data (selectedDataFile.Count equals
                    // MessageList.Count), progress is shown as reported and capped at 100, so 130
                    // shows as 100. Otherwise it is scaled down by 20, so a reported 60 shows as
                    // 3.
                    if (selectedDataFile.Count - MessageList.Count == 0) {
                        if (progress <= 100) {
                            ExportValue = progress;
                        } else {
                            ExportValue = 100;
                        }
                    } else {
                        ExportValue = progress / 20;
                    }
                }, (countexport) => {
                    tempDialogExportCount = countexport;
                    tempexportedCount = countexport;
                });
                this.DialogExportCount += tempDialogExportCount;
                exportedCount += tempexportedCount;
            } catch (DirectoryNotFoundException ex) {
                logger.Error("MessageExportToHtlm DirectoryNotFoundException===>" + ex.ToString());
                // Runs on the UI thread because it closes dialogs and shows a message box. Setting
                // stopExport makes the export loops that check it, such as the one in
                // CallExportToCSV, stop at their next item.
                Execute.OnUIThread(() => {
                    ExportValue = 100;
                    dialog?.Close();
                    dialogNo?.Close();
                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    stopExport = true;//cancel export
                    StopEnchaceImage();
                    _adbService.AdbCommandStop();
                });
            }
        }
        #endregion

        #region ||Multi-language|| internal to obatain strings by key
        /// <summary>
        /// Returns the localized text for a key, or the key itself when no view is attached. It is
        /// passed to the serializer as its string lookup.
        /// </summary>
        private string GetLanguageString(string key) {
            var v = key;
            if (_view != null) {
                v = _view.GetRDString(key);
            }
            return v;
        }
        #endregion

        #region || ||ICommand|| AllDataSelectedCommand ||
        /// <summary>
        /// Each read builds a new command. p is read as bool?, so any other argument type becomes
        /// null. A category is updated only if it is in CheckListHelper and its total count is
        /// above zero. Missing or empty categories keep their current state.
        /// </summary>
        public RelayCommand AllDataSelectedCommand {
            get {
                return new RelayCommand(p => {
                    try {
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Contact) && ContactsCountTotal > 0) {
                            this.ContactsCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_ContactsSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Message) && MessageCountTotal > 0) {
                            this.MessageCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_MessagesSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment) && MessageFileCountTotal > 0) {
                            this.MessageFileCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_MessageFileSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory) && CallHistoryCountTotal > 0) {
                            this.CallHistoryCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_CallHistorySelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Photo) && PictureCountTotal > 0) {
                            this.PictureCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_PictureSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Video) && VideoCountTotal > 0) {
                            this.VideoCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_VideoSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Audio) && AudioCountTotal > 0) {
                            this.AudioCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_AudioSelectedAll"));
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Document) && DocumentCountTotal > 0) {
                            DocumentCheckState = p as bool?;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>(p as bool?, "data_DocumentSelectedAll"));
                        }
                    } catch (System.Exception e) {
                        logger.Error("AllDataSelectedCommand Exception===>" + e.ToString());
                    }
                }, p => {
                    // Disabled until the scan has finished.
                    return IsScaningComplete;
                });
            }
        }
        #endregion

        #region || ||ICommand|| DataSelectedCommand ||
        /// <summary>
        /// p must be a Tuple&lt;bool?, string&gt;. Any other type throws on the cast, and that
        /// exception is logged below. The string selects the category. An unrecognized key changes
        /// no items, but ChangeAllDataSelected still runs.
        /// </summary>
        public RelayCommand DataSelectedCommand {
            get {
                return new RelayCommand(p => {
                    try {
                        //CheckBox Tree
                        var item = (Tuple<bool?, string>)p;
                        bool? Selected = item.Item1;
                        string ViewmodelName = item.Item2;
                        if (ViewmodelName == "data_ContactsSelectedAll") {
                            foreach (var file in ContactsClassification.AllDataFileInfos) {
                                // Only items whose IsChecked differs from the requested value are
                                // assigned.
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // The check-list entry is found by DataName, whose text differs from
                            // the command key ("Contacts" here). If no entry matches,
                            // FirstOrDefault returns null and the assignment throws. In that case
                            // the items above have already changed, but ContactsSelectedState and
                            // ChangeAllDataSelected are skipped.
                            selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = Selected;
                            this.ContactsSelectedState = Selected;
                        } else if (ViewmodelName == "data_MessagesSelectedAll") {
                            foreach (var file in MessageClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for messages: items first, then the "Message" entry,
                            // then MessageSelectedState.
                            selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = Selected;
                            this.MessageSelectedState = Selected;
                        } else if (ViewmodelName == "data_MessageFileSelectedAll") {
                            foreach (var file in MessageFileClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for message attachments, using the "MessageFile" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault().IsSelected = Selected;
                            this.MessageFileSelectedState = Selected;
                        } else if (ViewmodelName == "data_CallHistorySelectedAll") {
                            foreach (var file in CallHistoryClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for call history, using the "CallHistory" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault().IsSelected = Selected;
                            this.CallHistorySelectedState = Selected;
                        } else if (ViewmodelName == "data_PictureSelectedAll") {
                            foreach (var file in PictureClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for pictures, using the "Picture" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = Selected;
                            this.PictureSelectedState = Selected;
                        } else if (ViewmodelName == "data_VideoSelectedAll") {
                            foreach (var file in VideoClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for videos, using the "Video" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = Selected;
                            this.VideoSelectedState = Selected;
                        } else if (ViewmodelName == "data_AudioSelectedAll") {
                            foreach (var file in AudioClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for audio, using the "Audio" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = Selected;
                            this.AudioSelectedState = Selected;
                        } else if (ViewmodelName == "data_DocumentSelectedAll") {
                            foreach (var file in DocumentClassification.AllDataFileInfos) {
                                if (file.IsChecked != Selected)
                                    file.IsChecked = Selected;
                            }
                            // Same pattern for documents, using the "Document" entry.
                            selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = Selected;
                            DocumentSelectedState = Selected;
                        }
                        // Runs after whichever branch was taken, so the overall selection is
                        // refreshed after every category change.
                        this.ChangeAllDataSelected();
                    } catch (System.Exception e)
                    {
                        // Failures are logged and not rethrown, so the command never raises to the
                        // caller.
                        logger.Error("CheckBox Tree Exception===>" + e.ToString());
                    }

                }, p => {
                    // Uses the same gate as AllDataSelectedCommand: disabled until the scan has
                    // finished.
                    return IsScaningComplete;
                });
            }
        }
        #endregion
    }
}
