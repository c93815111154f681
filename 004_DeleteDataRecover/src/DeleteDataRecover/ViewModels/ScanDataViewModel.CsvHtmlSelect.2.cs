/*
 * Handles the check-all selection of scanned data categories and writes two kinds of export: call
 * history as a CSV file and messages as HTML. AllDataSelectedCommand fans out to
 * DataSelectedCommand once per eligible category, and each call updates the category's items, its
 * entry in selecteCheckListInfos and its SelectedState, then calls ChangeAllDataSelected. The
 * export methods share state with the rest of the view model: stopExport is read to end a run
 * early, failedDataFile loses each item that gets written, and DialogExportCount, exportedCount
 * and ExportValue carry counts and progress.
 */
using AndAPIServer;
using AppService;
using AppService.Core;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Interface;
using DeleteDataRecover.Models;
using DeleteDataRecover.Views;
using DeleteDataRecover.Windows;
using log4net;
using RegisterAndLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using TS.UI.Presentations;
using UltData_Android.Themes;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region Command
        /// <summary>
        /// Sets or clears every eligible category at once; the command parameter is the bool? check
        /// value and is applied unchanged to each category.
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand, so no state is kept between
                // invocations; the command can run only while IsScaningComplete is true.
                return new RelayCommand(p =>
                {
                    try
                    {
                        // A category takes part only when its saveCheckList slot holds
                        // CheckableEnd and it has at least one item, so a category with a zero
                        // total keeps its current check state.
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Contacts] == (int)DataCheckState.CheckableEnd && ContactsCountTotal > 0)
                        {
                            // The category's own CheckState is set before its items are pushed, so
                            // the header checkbox and its rows receive the same value.
                            ContactsCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ContactsSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Messages] == (int)DataCheckState.CheckableEnd && MessageCountTotal > 0)
                        {
                            MessageCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_MessagesSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.MessageFile] == (int)DataCheckState.CheckableEnd && MessageFileCountTotal > 0)
                        {
                            MessageFileCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_MessageFileSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.CallHistory] == (int)DataCheckState.CheckableEnd && CallHistoryCountTotal > 0)
                        {
                            CallHistoryCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_CallHistorySelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Pictures] == (int)DataCheckState.CheckableEnd && PictureCountTotal > 0)
                        {
                            PictureCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_PictureSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Videos] == (int)DataCheckState.CheckableEnd && VideoCountTotal > 0)
                        {
                            VideoCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VideoSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Audios] == (int)DataCheckState.CheckableEnd && AudioCountTotal > 0)
                        {
                            AudioCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_AudioSelectedAll"));
                        }
                        if (CheckListHelper.saveCheckList[(int)DataCheckState.Documents] == (int)DataCheckState.CheckableEnd && DocumentCountTotal > 0)
                        {
                            DocumentCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_DocumentSelectedAll"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parameter that is neither a bool nor null fails the bool? cast, lands
                        // here and is only logged; categories handled before the failure keep
                        // their new state.
                        logger.Error("AllDataSelectedCommand Exception===>" + ex.ToString());
                    }
                }, b => IsScaningComplete);
            }
        }

        /// <summary>
        /// Applies one check value to a single category, chosen by the tag string in Item2;
        /// AllDataSelectedCommand sends one tag per category, and the view can send them too.
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {
                        // The parameter must be a Tuple<bool?, string>; any other type throws
                        // here, is caught below, and nothing is changed.
                        Tuple<bool?, string> tag = (Tuple<bool?, string>)p;
                        Boolean? isChecked = tag.Item1;
                        string fileType = tag.Item2;
                        switch (fileType)
                        {
                            case "data_ContactsSelectedAll":
                                {
                                    // Only items whose IsChecked differs are written, so items
                                    // that already hold the target value are left untouched.
                                    foreach (var item in ContactsClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    // The summary entry is found by DataName and must exist; if it
                                    // does not, FirstOrDefault returns null, the property access
                                    // throws, and the catch logs it, skipping the SelectedState
                                    // update and ChangeAllDataSelected.
                                    selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = isChecked;
                                    ContactsSelectedState = isChecked;
                                    break;
                                }
                            case "data_MessagesSelectedAll":
                                {
                                    foreach (var item in MessageClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    // The DataName values do not follow the tag names ("Message"
                                    // here, "Messages" in the tag), so each lookup string must
                                    // match whatever selecteCheckListInfos was filled with.
                                    selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = isChecked;
                                    MessageSelectedState = isChecked;
                                    break;
                                }
                            case "data_MessageFileSelectedAll":
                                {
                                    foreach (var item in MessageFileClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault().IsSelected = isChecked;
                                    MessageFileSelectedState = isChecked;
                                    break;
                                }
                            case "data_CallHistorySelectedAll":
                                {
                                    foreach (var item in CallHistoryClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault().IsSelected = isChecked;
                                    CallHistorySelectedState = isChecked;
                                    break;
                                }
                            case "data_PictureSelectedAll":
                                {
                                    foreach (var item in PictureClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = isChecked;
                                    PictureSelectedState = isChecked;
                                    break;
                                }
                            case "data_VideoSelectedAll":
                                {
                                    foreach (var item in VideoClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = isChecked;
                                    VideoSelectedState = isChecked;
                                    break;
                                }
                            case "data_AudioSelectedAll":
                                {
                                    foreach (var item in AudioClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = isChecked;
                                    AudioSelectedState = isChecked;
                                    break;
                                }
                            case "data_DocumentSelectedAll":
                                {
                                    foreach (var item in DocumentClassification.AllDataFileInfos)
                                    {
                                        if (item.IsChecked != isChecked)
                                        {
                                            item.IsChecked = isChecked;
                                        }
                                    }
                                    selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = isChecked;
                                    DocumentSelectedState = isChecked;
                                    break;
                                }
                        }
                        // Runs after every handled case and also when the tag matches no case, so
                        // an unknown tag still recomputes the overall selection without changing
                        // any category.
                        ChangeAllDataSelected();
                    }
                    catch (Exception ex)
                    {
                        logger.Error("CheckBox Tree Exception===>" + ex.ToString());
                    }

                }, b => IsScaningComplete);
            }
        }
        #endregion

        #region Function Method
        #region Export Method
        /// <summary>
        /// Writes the given call records to CallHistory.csv inside a CallHistory subfolder of
        /// exportPath, one row per record, until the list ends or stopExport is set.
        /// </summary>
        private void CallExportToCSV(string exportPath, List<MoreDataFileInfo> CallHistoryList)
        {
            // CreateDirectory also builds any missing parent folders, so exportPath itself need
            // not exist yet.
            string folderPath = Path.Combine(exportPath, "CallHistory");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            FileStream fs = null;
            StreamWriter sw = null;
            StringBuilder dataRow = null;
            try
            {
                // FileMode.Create truncates an existing CallHistory.csv, so a second export into
                // the same path replaces the earlier file instead of appending to it.
                fs = new FileStream(folderPath + "\\CallHistory.csv", FileMode.Create, FileAccess.Write, FileShare.None);
                // Encoding.UTF8 makes the writer emit a byte-order mark at the start of the new
                // file.
                sw = new StreamWriter(fs, Encoding.UTF8);
                dataRow = new StringBuilder();

                // The header and every row end with a trailing comma, giving five named columns
                // followed by an empty sixth one; rows must keep the same field order as this
                // header.
                dataRow.Append("Name");
                dataRow.Append(",");
                dataRow.Append("Phone Number");
                dataRow.Append(",");
                dataRow.Append("Date Time");
                dataRow.Append(",");
                dataRow.Append("Type");
                dataRow.Append(",");
                dataRow.Append("Duration");
                dataRow.Append(",");
                sw.WriteLine(dataRow.ToString());

                for (int i = 0; i < CallHistoryList.Count; i++)
                {
                    // stopExport is checked before each row, so a stop request ends the loop after
                    // the current row; rows already written stay in the file and the streams are
                    // still disposed below.
                    if (stopExport == true)
                    {
                        break;
                    }

                    dataRow = new StringBuilder();
                    // A null or empty field adds nothing, but its separating comma is still
                    // appended so the later columns stay aligned; non-empty values go through
                    // TempInfoHelper.WriteCellToCSV first.
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallName))
                    {
                        dataRow.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallName));
                    }
                    dataRow.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallPhone))
                    {
                        dataRow.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallPhone));
                    }
                    dataRow.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallData))
                    {
                        dataRow.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallData));
                    }
                    dataRow.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallType))
                    {
                        dataRow.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallType));
                    }
                    dataRow.Append(",");
                    if (!string.IsNullOrEmpty(CallHistoryList[i].CallTime))
                    {
                        dataRow.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].CallTime));
                    }
                    // For example, a record with name A, no phone, date D, type T and duration 30
                    // produces the row "A,,D,T,30," once each value has passed through
                    // WriteCellToCSV.
                    dataRow.Append(",");
                    // A failed write is only logged and the loop moves on, so that record is
                    // neither counted nor removed from failedDataFile.
                    try
                    {
                        sw.WriteLine(dataRow.ToString());
                        DialogExportCount++;
                        exportedCount++;
                        // Removal happens only after the row is written, so whatever is left in
                        // failedDataFile afterwards is exactly the records that never reached the
                        // file.
                        failedDataFile.Remove(CallHistoryList[i]);

                    }
                    catch (Exception e)
                    {
                        logger.Error("Failed to Export CallHistory to CSV===>" + e.Message);
                    }
                }
                // Disposing the writer flushes its buffered rows to the file before the underlying
                // stream is released.
                if (sw != null)
                {
                    sw.Dispose();
                }
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
            catch (Exception e)
            {
                logger.Error("Export CallHistory Exception====>" + e.ToString());

            }
        }

        /// <summary>
        /// Hands the message list to ChatSessionSerializer.ItemSessionToHtml, which writes into a
        /// Messages subfolder, then maps its progress onto ExportValue and adds its final item
        /// count to the export totals.
        /// </summary>
        private void MessageExportToHtlm(string exportPath, List<MoreDataFileInfo> MessageList)
        {
            try
            {
                string folderPath = Path.Combine(exportPath, "Messages");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                // The callback stores counts in these locals, and they are added to the shared
                // totals only after the serializer returns, so a run that throws adds nothing.
                int tempDialogExportCount = 0;
                int tempexportedCount = 0;
                // failedDataFile and stopExport are passed by ref, so the serializer works on the
                // same fields this view model uses, and GetLanguageString supplies localized text
                // even when _view is null.
                ChatSessionSerializer.ItemSessionToHtml(folderPath, MessageList, ref failedDataFile, DeviceModel, ref stopExport, GetLanguageString, _view, (progress) =>
                {
                    // When the messages make up the whole selection, the serializer's progress
                    // drives ExportValue directly, capped at 100; a reported 120 shows as 100.
                    if (selectedDataFile.Count - MessageList.Count == 0)
                    {
                        if (progress <= 100)
                        {
                            ExportValue = progress;
                        }
                        else
                        {
                            ExportValue = 100;
                        }
                    }
                    else
                    {
                        // When other data is also being exported, messages take only a twentieth
                        // of the bar: progress 100 gives 5, and 60 gives 3.
                        ExportValue = progress / 20;
                    }
                }, (countexport) =>
                {
                    // Each report overwrites the locals instead of adding to them, so the last
                    // count reported wins; reports of 3 and then 7 raise both totals by 7.
                    tempDialogExportCount = countexport;
                    tempexportedCount = countexport;
                });
                DialogExportCount += tempDialogExportCount;
                exportedCount += tempexportedCount;

            }
            catch (DirectoryNotFoundException e)
            {
                // Only DirectoryNotFoundException is handled here; any other exception from the
                // serializer passes to the caller.
                logger.Error("MessageExportToHtlm DirectoryNotFoundException===>" + e.ToString());
                // Dialog and message-box work has to run on the UI thread, so the cleanup is
                // queued there; the finished bar, closed dialogs and warning tell the user the
                // export path is gone.
                Execute.OnUIThread(() =>
                {
                    ExportValue = 100;

                    if (dialog != null)
                    {
                        dialog.Close();
                    }
                    if (dialogNo != null)
                    {
                        dialogNo.Close();
                    }
                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    // Setting stopExport here makes any later export step that checks the flag
                    // stop, and AdbCommandStop ends the device command that is still running.
                    stopExport = true;
                    _adbService.AdbCommandStop();
                });
            }
        }
        #endregion


        /// <summary>
        /// Looks up localized text through _view and falls back to the key itself when there is no
        /// view, so callers always get a non-null string back for a non-null key.
        /// </summary>
        private string GetLanguageString(string key)
        {
            string getString = key;
            if (_view != null)
            {
                getString = _view.GetRDString(key);
            }
            return getString;
        }
        #endregion
    }
}
