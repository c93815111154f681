/*
 * Exports recovered call history and contacts to CSV files and messages to HTML, each in its own
 * subfolder of the chosen export path, and provides the select-all checkbox commands for the scan
 * results. The two CSV exporters check the shared stopExport flag before each item. After each row
 * they write, they raise DialogExportCount and exportedCount and remove that item from
 * failedDataFile. Message export hands the work to ChatSessionSerializer, passing failedDataFile
 * and stopExport by reference, and maps the serializer's progress onto ExportValue.
 * AllDataSelectedCommand sends one checkbox state to every scanned data type through
 * DataSelectedCommand. DataSelectedCommand updates that type's items, its check-list entry and its
 * selected state, then calls ChangeAllDataSelected, and both commands are enabled only once
 * IsScaningComplete is true.
 */
using AppService;
using AppService.Core;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Writes CallHistory\CallHistory.csv under exportPath, replacing any file already there.
        /// It writes a header row and then one row per entry of CallHistoryList, in list order, and
        /// stops early once stopExport is set.
        /// </summary>
        private void CallExportToCSV(String exportPath,List<MoreDataFileInfo> CallHistoryList)
        {

            // The folder is created before the try, so an exception from Path.Combine or
            // CreateDirectory leaves this method instead of reaching the logging catch below.
            string filePath = System.IO.Path.Combine(exportPath, "CallHistory");

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            System.IO.FileStream csvFileStream = null;
            System.IO.StreamWriter sw = null;
            StringBuilder itemInfo = null;
            try
            {
                // FileMode.Create truncates an existing CallHistory.csv, and FileShare.None keeps
                // other opens of the file out until the stream is disposed.
                csvFileStream = new System.IO.FileStream(filePath + @"\" + "CallHistory.csv", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                sw = new System.IO.StreamWriter(csvFileStream, System.Text.Encoding.UTF8);
                // The header ends with a trailing comma, and every data row below does too, so
                // each line carries an empty sixth field and the columns stay aligned.
                itemInfo = new StringBuilder();
                itemInfo.Append("Name");
                itemInfo.Append(",");
                itemInfo.Append("Phone Number");
                itemInfo.Append(",");
                itemInfo.Append("Date Time");
                itemInfo.Append(",");
                itemInfo.Append("Type");
                itemInfo.Append(",");
                itemInfo.Append("Duration");
                itemInfo.Append(",");
                sw.WriteLine(itemInfo.ToString());

                // stopExport is checked before each row, so a stop request keeps the rows already
                // written and skips the rest.
                for (int i = 0; i < CallHistoryList.Count; i++)
                {
                    if (stopExport)
                        break;
                    MoreDataFileInfo callData = CallHistoryList[i];
                    itemInfo = new StringBuilder();

                    // Each of the five fields is escaped through WriteCellToCSV only when it is
                    // non-empty. A null or empty value leaves the cell blank, but its comma is
                    // still appended, so the columns never shift; for example, an entry with no
                    // name gives a row that starts with a comma.
                    if (!String.IsNullOrEmpty(callData.CallName))
                    {
                        string contactNameValue = TempInfoHelper.WriteCellToCSV(callData.CallName);
                        itemInfo.Append(contactNameValue);
                    }
                    itemInfo.Append(",");
                    if (!String.IsNullOrEmpty(callData.CallPhone))
                    {
                        string contactNumberValue = TempInfoHelper.WriteCellToCSV(callData.CallPhone);
                        itemInfo.Append(contactNumberValue);
                    }

                    itemInfo.Append(",");
                    // The fields follow the header order: CallData fills "Date Time", CallType
                    // fills "Type" and CallTime fills "Duration".
                    if (!String.IsNullOrEmpty(callData.CallData))
                    {
                        string itemTypeValue = TempInfoHelper.WriteCellToCSV(callData.CallData);
                        itemInfo.Append(itemTypeValue);
                    }
                    itemInfo.Append(",");
                    if (!String.IsNullOrEmpty(callData.CallType))
                    {
                        string itemDetailValue = TempInfoHelper.WriteCellToCSV(callData.CallType);
                        itemInfo.Append(itemDetailValue);
                    }
                    itemInfo.Append(",");
                    if (!String.IsNullOrEmpty(callData.CallTime))
                    {
                        string itemDetailValue = TempInfoHelper.WriteCellToCSV(callData.CallTime);
                        itemInfo.Append(itemDetailValue);
                    }
                    itemInfo.Append(",");
                    // A failed write is logged and the loop moves on. The counters and
                    // failedDataFile change only after WriteLine returns, so an entry whose row
                    // failed stays in failedDataFile.
                    try
                    {
                        sw.WriteLine(itemInfo.ToString());
                        DialogExportCount++;
                        exportedCount++;
                        failedDataFile.Remove(callData);

                    }
                    catch (Exception e)
                    {
                        logger.Error("Failed to Export CallHistory to CSV===>" + e.Message);
                    }

                }
                // The writer is disposed before the stream, so buffered text reaches the file
                // before the stream is closed.
                if (sw != null)
                    sw.Dispose();
                if (csvFileStream != null)
                    csvFileStream.Dispose();
            }
            catch (Exception e)
            {
                // An exception from opening the file or writing the header ends the call-history
                // export with only a log entry.
                logger.Error("Export CallHistory Exception====>" + e.ToString());
            }


        }
        /// <summary>
        /// Writes one CSV row per contact to Contacts\Contacts.csv under exportPath, replacing any
        /// file already there, in the same way as CallExportToCSV: each written row raises both
        /// export counters and removes that contact from failedDataFile. A column with several
        /// values lists them separated by ";".
        /// </summary>
        private void ContactsExportToCSV(String exportPath, List<MoreDataFileInfo> ContactsList)
        {
            // As with call history, folder creation sits outside the try, so its exceptions reach
            // the caller rather than the logger.
            string filePath = System.IO.Path.Combine(exportPath, "Contacts");
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            try
            {
                // The using blocks dispose the writer and then the stream even when a row throws.
                // There is no per-row try here, so any exception ends the whole contacts export at
                // the outer catch, and the contacts not yet written remain in failedDataFile.
                using (var csvFileStream = new System.IO.FileStream(System.IO.Path.Combine(filePath, "Contacts.csv"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                using (var sw = new System.IO.StreamWriter(csvFileStream, System.Text.Encoding.UTF8))
                {
                    // The header has eleven named columns plus a trailing comma, and the cells
                    // array below must keep the same count and order.
                    sw.WriteLine("Name,Mobile,Home,Work,Other Number,Email,Address,Organization,Job,Group,Notes,");
                    foreach (MoreDataFileInfo contact in ContactsList)
                    {
                        if (stopExport)
                            break;
                        // "Other Number" gathers work fax, home fax, pager, call-back and other
                        // numbers in that order. Email and Address each merge the home, company
                        // and other lists, in that order.
                        var cells = new[]
                        {
                            contact.ContactsName,
                            JoinContactValues(contact.ContactsMobileNumber),
                            JoinContactValues(contact.ContactsHomeNumber),
                            JoinContactValues(contact.ContactsCompanyNumber),
                            JoinContactValues(contact.ContactsWorkFaxNumber, contact.ContactsHomeFaxNumber, contact.ContactsPagerNumber, contact.ContactsCallBackNumber, contact.ContactsOtherNumber),
                            JoinContactValues(contact.ContactsHomeEmail, contact.ContactsCompanyEmail, contact.ContactsOtherEmail),
                            JoinContactValues(contact.ContactsHomeAddress, contact.ContactsCompanyAddress, contact.ContactsOtherAddress),
                            contact.ContactsOrganization,
                            contact.ContactsJob,
                            contact.ContactsGroup,
                            contact.ContactsNotes,
                        };
                        StringBuilder itemInfo = new StringBuilder();
                        // Every cell, empty or not, is passed through WriteCellToCSV and followed
                        // by a comma, which matches the header's trailing comma.
                        foreach (var cell in cells)
                        {
                            itemInfo.Append(TempInfoHelper.WriteCellToCSV(cell));
                            itemInfo.Append(",");
                        }
                        sw.WriteLine(itemInfo.ToString());
                        DialogExportCount++;
                        exportedCount++;
                        failedDataFile.Remove(contact);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Export Contacts Exception====>" + e.ToString());
            }
        }

        /// <summary>
        /// Flattens any number of string lists into one ";"-separated string, skipping lists that
        /// are null and keeping list and item order. For example, (["111","222"], null, ["333"])
        /// gives "111;222;333", and lists that are all null or empty give "". Duplicates are kept
        /// as they are.
        /// </summary>
        private static string JoinContactValues(params List<string>[] lists)
        {
            return string.Join(";", lists.Where(list => list != null).SelectMany(list => list));
        }

        /// <summary>
        /// Exports the messages as HTML into a Messages subfolder of exportPath through
        /// ChatSessionSerializer.ItemSessionToHtml. It then adds the count that the serializer last
        /// reported to both export counters.
        /// </summary>
        private void MessageExportToHtlm(String exportPath, List<MoreDataFileInfo> MessageList)
        {
            try
            {

                // Unlike the CSV exporters, folder creation is inside the try, so a
                // DirectoryNotFoundException raised here also reaches the handler below.
                string messagePath = System.IO.Path.Combine(exportPath,"Messages");

                logger.Info("ExportTask===>Set export exportPath = " + exportPath);

                if (!Directory.Exists(messagePath))
                {
                    Directory.CreateDirectory(messagePath);
                }
                int tempDialogExportCount = 0;
                int tempexportedCount = 0;
                // failedDataFile and stopExport are passed by ref, so the serializer reads and
                // updates this view model's own fields. GetLanguageString supplies its localized
                // text, and two callbacks report progress and the exported count.
                Helper.ChatSessionSerializer.ItemSessionToHtml(messagePath, MessageList, ref failedDataFile, DeviceModel, ref stopExport, s => GetLanguageString(s), _view, (double progress) =>
                {
                    // When the selected item count equals the message count, the serializer's
                    // progress drives ExportValue directly, capped at 100. Otherwise progress is
                    // divided by 20; for example, 60 becomes 3 and 100 becomes 5.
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
                        ExportValue = progress / 20;
                    }

                }, countexport =>
                {
                    // Each report overwrites the temporary counts rather than adding to them, so
                    // only the last value reported is added to the counters.
                    tempDialogExportCount = countexport;
                    tempexportedCount = countexport;
                });
                // The counters are raised once, after the serializer returns; an exception thrown
                // by the serializer skips this step.
                DialogExportCount += tempDialogExportCount;
                exportedCount += tempexportedCount;
            }
            catch (Exception e) when (e is DirectoryNotFoundException)
            {
                // Only DirectoryNotFoundException is handled here, and any other exception from
                // the message export propagates to the caller.
                logger.Error("MessageExportToHtlm DirectoryNotFoundException===>" + e.ToString());

                // The recovery runs on the UI thread. It sets ExportValue to 100, closes whichever
                // of the two export dialogs exists and shows a warning owned by the main window.
                // stopExport is set only after ShowMessage returns, which lets exporters that
                // check the flag break out.
                Execute.OnUIThread(
                () =>
                {
                    ExportValue = 100;
                    if (dialog != null)
                        dialog.Close();
                    if (dialogNo != null)
                        dialogNo.Close();
                    TS.UI.Controls.MessageBoxResult result;
                    result = OkMessageDialogCustom.ShowMessage(_view.GetRDString
                        ("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"),
                        MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                    stopExport = true;

                    //任何一个导出失败立马调用停止功能，避免一次弹出几个异常信息
                    StopEnchaceImage();
                    StopAdbConnect();
                    return;
                });


            }
        }

        /// <summary>
        /// Looks up a localized string through _view and falls back to the key itself when no view
        /// is attached. A missing view therefore never yields null here, only the key.
        /// </summary>
        private string GetLanguageString(string key)
        {
            string errorString = key;
            if (_view != null)
            {
                errorString = _view.GetRDString(key);
            }
            return errorString;
        }

        /// <summary>
        /// The getter builds a new RelayCommand on every access. The parameter is cast to bool?, so
        /// null passes through as a third state, and a non-bool value throws and is only logged.
        /// Only data types listed in CheckListHelper with at least one found item change state; the
        /// others keep their current state.
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        try
                        {

                            // Each block first sets the type's own CheckState and then sends the
                            // same state to its items through DataSelectedCommand. The eight keys
                            // used here must match the branches in DataSelectedCommand exactly.
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Contact))
                            {
                                if (ContactsCountTotal > 0)
                                {
                                    ContactsCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_ContactsSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Message))
                            {
                                if (MessageCountTotal > 0)
                                {
                                    MessageCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_MessagesSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment))
                            {
                                if (MessageFileCountTotal > 0)
                                {
                                    MessageFileCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_MessageFileSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory))
                            {
                                if (CallHistoryCountTotal > 0)
                                {
                                    CallHistoryCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_CallHistorySelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                            {
                                if (PictureCountTotal > 0)
                                {
                                    PictureCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_PictureSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Video))
                            {
                                if (VideoCountTotal > 0)
                                {
                                    VideoCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_VideoSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Audio))
                            {
                                if (AudioCountTotal > 0)
                                {
                                    AudioCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_AudioSelectedAll"));
                                }
                            }
                            if (CheckListHelper.Contains(RecoverDeviceDataType.Document))
                            {
                                if (DocumentCountTotal > 0)
                                {
                                    DocumentCheckState = (bool?)p;
                                    DataSelectedCommand.Execute(new Tuple<bool?, String>((bool?)p, "data_DocumentSelectedAll"));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("AllDataSelectedCommand Exception===>" + e.ToString());
                        }

                    }, b =>
                    {
                        // The command is enabled only once scanning has completed.
                        return IsScaningComplete == true;
                    });

            }
        }
        public RelayCommand DataSelectedCommand
        {
            get
            {
                // For the matching key, the command sets every item in that type's classification,
                // marks the type's check-list entry and sets the type's SelectedState. An unknown
                // key changes nothing, but ChangeAllDataSelected is still called afterwards.
                return new RelayCommand(
                    /* parameter:Tuple<DataSelectedState,DataName> */
                    p =>
                    {
                        try
                        {
                            // A parameter that is not a Tuple<bool?, string> throws on this cast,
                            // and the failure is only logged.
                            var parameter = (Tuple<bool?, string>)p;
                            var dataCheckState = parameter.Item1;
                            var dataName = parameter.Item2;
                            if (dataName == "data_ContactsSelectedAll")
                            {
                                foreach (var item in ContactsClassification.AllDataFileInfos)
                                {
                                    // Only items whose value differs are assigned, so items
                                    // already in the target state are not set again.
                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                // Check-list entries are found by DataName. If no entry matches,
                                // FirstOrDefault returns null and the next line throws. The catch
                                // then logs it, SelectedState and ChangeAllDataSelected are
                                // skipped, and the items already changed keep their new state.
                                var contactsInfo = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                                contactsInfo.IsSelected = dataCheckState;
                                ContactsSelectedState = dataCheckState;

                            }
                            else if (dataName == "data_MessagesSelectedAll")
                            {
                                foreach (var item in MessageClassification.AllDataFileInfos)
                                {
                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }
                                // The key "data_MessagesSelectedAll" maps to the singular DataName
                                // "Message", so the two names are not derived from each other.
                                var messagesInfo = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                                messagesInfo.IsSelected = dataCheckState;
                                MessageSelectedState = dataCheckState;

                            }
                            else if (dataName == "data_MessageFileSelectedAll")
                            {
                                foreach (var item in MessageFileClassification.AllDataFileInfos)
                                {
                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                // Attachment entries use the DataName "MessageFile", which differs
                                // from the enum name MessageAttactment used in
                                // AllDataSelectedCommand.
                                var messageFileInfo = selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault();
                                messageFileInfo.IsSelected = dataCheckState;
                                MessageFileSelectedState = dataCheckState;

                            }
                            else if (dataName == "data_CallHistorySelectedAll")
                            {
                                foreach (var item in CallHistoryClassification.AllDataFileInfos)
                                {

                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                var callHistoryInfo = selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault();
                                callHistoryInfo.IsSelected = dataCheckState;
                                CallHistorySelectedState = dataCheckState;

                            }
                            else if (dataName == "data_PictureSelectedAll")
                            {
                                foreach (var item in PictureClassification.AllDataFileInfos)
                                {

                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                // Photos use the DataName "Picture" here, while
                                // AllDataSelectedCommand checks RecoverDeviceDataType.Photo.
                                var pictureInfo = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                                pictureInfo.IsSelected = dataCheckState;
                                PictureSelectedState = dataCheckState;

                            }
                            else if (dataName == "data_VideoSelectedAll")
                            {
                                foreach (var item in VideoClassification.AllDataFileInfos)
                                {
                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                var videoInfo = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                                videoInfo.IsSelected = dataCheckState;
                                VideoSelectedState = dataCheckState;


                            }
                            else if (dataName == "data_AudioSelectedAll")
                            {
                                foreach (var item in AudioClassification.AllDataFileInfos)
                                {

                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                var audioInfo = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                                audioInfo.IsSelected = dataCheckState;
                                AudioSelectedState = dataCheckState;

                            }
                            else if (dataName == "data_DocumentSelectedAll")
                            {
                                foreach (var item in DocumentClassification.AllDataFileInfos)
                                {
                                    if (item.IsChecked != dataCheckState)
                                    {
                                        item.IsChecked = dataCheckState;
                                    }
                                }

                                var docInfo = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                                docInfo.IsSelected = dataCheckState;
                                DocumentSelectedState = dataCheckState;

                            }

                            // ChangeAllDataSelected runs after every handled key and after unknown
                            // keys alike, once the type's items and states have been updated.
                            ChangeAllDataSelected();
                        }
                        catch (Exception e)
                        {
                            // Cast failures and missing check-list entries end here with a single
                            // log line, and nothing done before the exception is undone.
                            logger.Error("CheckBox Tree Exception===>" + e.ToString());
                        }

                    },
                    b =>
                         IsScaningComplete == true);
            }
        }
    }
}
