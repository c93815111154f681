/*
 * Exports the user's selected recovered WeChat items to a chosen folder, and handles the page's
 * stop, back, close and device-disconnect events. ExportTaskNew runs on a background task and
 * splits selectedDataFile into three groups. Contacts go to ContactsExportToHtlm, which writes one
 * HTML page plus copied pictures, and messages go to MessageExportToHtlm, which hands them to
 * ChatSessionSerializer. Every other item is copied by ProcessCopyAFile into a subfolder named
 * after its TitleParent. All three paths share stopExport, exportedCount, DialogExportCount and
 * ExportValue, which drive cancellation, the final result dialog and the progress bar, while the
 * lifecycle overrides ask for confirmation, raise stop flags and halt the ADB service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TS.UI.Presentations;
using TS.UI.Controls;
using System.Windows;
using AndroidProc;
using System.IO;
using System.Windows.Threading;
using log4net;
using AppService.Core;
using WeChatDataRecover.Services.DomainService;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Const;
using WeChatDataRecover.Models;
using System.Data;
using UltData_Android.Themes.Controls;
using UltData_Android.Themes.Windows;
using Microsoft.Win32;
using System.Windows.Markup;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper.ChatSessionSerializer;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts the whole export on a thread-pool task and returns that task. Contacts and
        /// messages are written first as HTML, and the remaining items are then copied one by one.
        /// The finally block always closes dialogs and shows a summary built from exportedCount, so
        /// every exit path, including the caught exceptions, ends with a result dialog.
        /// </summary>
        public Task ExportTaskNew(string exportPath)
        {
            logger.Info("exportDataFile count===>" + selectedDataFile.Count.ToString());
            string exportMediaPath = exportPath;
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // Resets the shared progress and counters before any work starts, because the
                    // copy helper, the message callback and the contact loop all add to them.
                    // countStr is the collision suffix counter and is shared by every file in this
                    // run.
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;
                    #region 信息导出在一个文件夹
                    // Contacts and Messages items are gathered separately so that each group is
                    // written as a single HTML export instead of being copied file by file.
                    List<WeChatFileInfo> ContactsWeChatFileInfos = new List<WeChatFileInfo>();
                    List<WeChatFileInfo> MessageWeChatFileInfos = new List<WeChatFileInfo>();

                    foreach (WeChatFileInfo weChatDataFile in selectedDataFile)
                    {
                        if (weChatDataFile.TitleParent == "Contacts")
                        {
                            ContactsWeChatFileInfos.Add(weChatDataFile);
                        }
                        else if (weChatDataFile.TitleParent == "Messages")
                        {
                            MessageWeChatFileInfos.Add(weChatDataFile);
                        }
                    }
                    if (ContactsWeChatFileInfos.Count > 0)
                    {
                        // Sorts contacts by IsDeleteStr and then by ContactsName before building
                        // the HTML, so the page lists them grouped by deletion state in name
                        // order.
                        ContactsWeChatFileInfos = new List<WeChatFileInfo>(ContactsWeChatFileInfos.OrderBy(p => p.IsDeleteStr).ThenBy(q => q.ContactsName));
                        ContactsExportToHtlm(exportPath, ContactsWeChatFileInfos);
                    }
                    if (MessageWeChatFileInfos.Count > 0)
                    {
                        MessageExportToHtlm(exportPath, MessageWeChatFileInfos);
                    }
                    #endregion
                    logger.Info("Start More Data ExportTask! ");
                    #region 其他数据
                    // The loop condition also reads stopExport, so a stop raised by
                    // ProcessCopyAFile, the message export or the IOException handler ends the
                    // loop at the next item.
                    for (int j = 0; j < selectedDataFile.Count && !stopExport; j++)
                    {
                        // These two categories were already exported as HTML above, so they are
                        // skipped here. They still count toward selectedDataFile.Count in the
                        // progress formula below.
                        if (selectedDataFile[j].TitleParent == "Contacts" || selectedDataFile[j].TitleParent == "Messages")
                        {
                            continue;
                        }
                        string targetFileLastName = PathExtension.TSGetFileName(selectedDataFile[j].LocalPath);
                        // Each invalid file-name character is replaced with an underscore, so the
                        // source name can be used as a Windows file name inside the export folder.
                        if (targetFileLastName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (char c in Path.GetInvalidFileNameChars())
                            {
                                targetFileLastName = targetFileLastName.Replace(c.ToString(), "_");
                            }
                        }
                        // TitleParent becomes the subfolder name. For example, an item whose
                        // TitleParent is Pictures is copied to exportPath\Pictures\name.
                        string targetFilePath = selectedDataFile[j].TitleParent;
                        string targetFile =
                            Path.Combine(exportMediaPath, targetFilePath, targetFileLastName);
                        if (!Directory.Exists(Path.Combine(exportMediaPath, targetFilePath)))
                        {
                            Directory.CreateDirectory(Path.Combine(exportMediaPath, targetFilePath));
                        }

                        try
                        {
                            // On a name clash, the counter and a fixed suffix are added before the
                            // extension. For example, with countStr at 1 and a.jpg already
                            // present, the code tries a_1_<suffix>.jpg and then a_2_<suffix>.jpg
                            // until a free name is found. countStr is advanced once more
                            // afterwards, so the next clash starts from a higher number.
                            if (File.Exists(targetFile))
                            {
                                string findFileName = Path.GetFileNameWithoutExtension(targetFile);
                                string retFileName = Path.GetExtension(targetFile);
                                string newTargetFile = findFileName + "_" + countStr.ToString() + "_1234567890" + retFileName;
                                while (File.Exists(Path.Combine(exportMediaPath, targetFilePath, newTargetFile)))
                                {
                                    countStr++;
                                    newTargetFile = findFileName + "_" + countStr.ToString() + "_1234567890" + retFileName;
                                }
                                targetFile = Path.Combine(exportMediaPath, targetFilePath, newTargetFile);
                                countStr++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while choosing a new name is only logged. The copy then
                            // goes ahead with the original targetFile, and FileMode.Create will
                            // overwrite the existing file.
                            logger.Error("WeChat More Data Rename====>" + ex.ToString());
                        }

                        try
                        {
                            // 260 characters is the classic Windows MAX_PATH limit. A longer path
                            // gets its file name cut so that the whole path fits.
                            if (targetFile.Length >= 260)
                            {
                                string findFileNament = PathExtension.TSGetFileName(targetFile);
                                string retFileNamet = Path.GetExtension(targetFile);
                                logger.Info("export file more path length:" + targetFile);
                                // This keeps 10 characters free below 260 for the separator and
                                // the extension. For example, with a 200-character directory the
                                // name is cut to 50 characters and the extension is appended, so a
                                // .jpg file ends at 200 + 1 + 50 + 4 = 255 characters.
                                int needFileNamet = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;
                                //判断路径
                                findFileNament = findFileNament.Substring(0, needFileNamet);
                                targetFile = Path.Combine(PathExtension.TSGetDirectoryName(targetFile), findFileNament + retFileNamet);
                            }

                            // The 248 limit on the directory matches the Windows directory-path
                            // limit. Items that still fail either check are only logged, and they
                            // count toward neither exportedCount nor DialogExportCount.
                            if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
                            {
                                if (File.Exists(targetFile))
                                {
                                    logger.Info("else targetFile is existe===>" + targetFile);
                                }

                                // The copy is counted as exported only when the target file exists
                                // afterwards. DialogExportCount goes up for every copy attempt
                                // that passed the length checks.
                                ProcessCopyAFile(selectedDataFile[j].LocalPath, targetFile);
                                if (!File.Exists(targetFile))
                                {
                                    logger.Info("ProcessCopyAFile failed===>");
                                }
                                else
                                {
                                    exportedCount += 1;
                                }
                                DialogExportCount++;
                            }
                            else
                            {
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    logger.Info("WeChat Data RecoveryPath too long");
                                    logger.Info("WeChat Data targetFile.Length:" + targetFile + " length is " + targetFile.Length);
                                });
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("WeChat Data IOException failed:" + ex.ToString(), ex);
                            // An IOException here is handled as a lost export path. The handler
                            // closes the progress dialogs, shows the path-lost message and sets
                            // stopExport. The return inside the lambda leaves only the UI
                            // callback, and the loop ends when its condition next reads
                            // stopExport.
                            Execute.OnUIThread(() =>
                            {
                                ExportValue = 100;
                                if (dialog != null)
                                {
                                    dialog.Close();
                                    if (dialogNo != null)
                                    {
                                        dialogNo.Close();
                                    }
                                }
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                                stopExport = true;
                                return;

                            });
                        }
                        catch (Exception ex)
                        {
                            // Any other failure skips this item's progress update and goes on to
                            // the next item.
                            logger.Error("WeChat Data Export " + targetFile + " failed", ex);
                            continue;
                        }
                        // After each item, progress is moved up to at least (j + 1) / Count * 100.
                        // For example, with 4 items and j = 1, it becomes 50 if ExportValue was
                        // lower. The final item reaches 100, which is only logged. If the
                        // per-chunk increments from ProcessCopyAFile have already passed the
                        // ratio, the value is capped at 95 so that 100 is only shown at the end.
                        if (ExportValue < Convert.ToDouble(j + 1) / Convert.ToDouble(selectedDataFile.Count) * 100)
                        {
                            if (Convert.ToDouble(j + 1) / Convert.ToDouble(selectedDataFile.Count) * 100 < 100)
                            {
                                ExportValue = Convert.ToDouble(j + 1) / Convert.ToDouble(selectedDataFile.Count) * 100;
                            }
                            else
                            {
                                logger.Info("More Data Export count i ===>" + j.ToString() + ";exportDataFile count===>" + selectedDataFile.Count.ToString());
                            }
                        }
                        else
                        {
                            if (ExportValue > 95)
                            {
                                ExportValue = 95;
                            }
                        }
                    }
                    #endregion
                    // ExportValue reaches 100 only after the loop has finished. The finally block
                    // sets it again for the exception paths.
                    ExportValue = 100;
                    return;
                }
                catch (DirectoryNotFoundException ex)
                {
                    logger.Error("WeChat ExportTaskNew DirectoryNotFoundException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                    });
                    return;
                }
                catch (IOException ex)
                {
                    logger.Error("ExportTaskNew System.IO.IOException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                    });
                    return;
                }
                catch (Exception ex)
                {
                    logger.Error("More Data Export failed===>" + ex.ToString());
                    return;
                }
                finally
                {
                    // Closes the device-disconnected dialog that OnDeviceDisconnected may have
                    // stored in okMessageDialog, so it does not stay on screen behind the result.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (okMessageDialog != null)
                        {
                            okMessageDialog.Close();
                            okMessageDialog = null;
                        }
                    });
                    string tip = string.Empty;

                    ExportValue = 100;
                    MessageBoxImage messageBox = MessageBoxImage.Exclamation;
                    logger.Info("exportedCount count===>" + exportedCount.ToString());
                    // The result is chosen from exportedCount. If it equals the selection count,
                    // the export succeeded; the tip is the completed wording when stopExport was
                    // raised. A count of 0 or -1 is a failure, and anything in between is a
                    // partial export. Each outcome also sends its own GA label.
                    if (exportedCount == selectedDataFile.Count)
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "SuccessRecoveryWC");

                        if (stopExport)
                        {
                            tip = _view.GetRDString("scan_export_complete");
                            messageBox = MessageBoxImage.Exclamation;

                        }
                        else
                        {
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Asterisk;
                        }
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "FailRecoveryWC");
                        tip = _view.GetRDString("scan_export_failed");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "PartRecoveryWC");

                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    // Clears isStartExport before the result dialog is queued.
                    // OnDeviceDisconnected reads this flag to decide whether to show its own
                    // dialog.
                    isStartExport = false;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (dialog != null)
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                        }
                        OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox, System.Windows.Application.Current.MainWindow);
                    });
                }
            });
        }

        /// <summary>
        /// Copies SourceFile to TargetFile in 12 MB chunks and adds each chunk's share of progress
        /// to ExportValue. If stopExport is set, it returns between chunks and leaves a partial
        /// target file behind. Both streams are disposed on every path by the using blocks.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile)
        {
            using (FileStream fs = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream Copyfs = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
                {
                    int copyNumber = 1024 * 1024 * 12;//12M
                    byte[] btFile = new byte[copyNumber];
                    int readLength = fs.Read(btFile, 0, btFile.Length);
                    double copyLast = 0;

                    while (readLength > 0)
                    {
                        if (stopExport)
                        {
                            logger.Info("stopExport ExportValue===>" + ExportValue.ToString());
                            return;
                        }
                        Copyfs.Write(btFile, 0, readLength);

                        // per is the number of bytes written since the last chunk. Each file can
                        // add at most 98 / Count points in total. For example, with 2 items and a
                        // 24 MB file, each 12 MB chunk adds 98 * 0.5 / 2 = 24.5 points.
                        double per = Copyfs.Position - copyLast;
                        ExportValue += Math.Round(98.0 * (per / fs.Length) / selectedDataFile.Count, 4);

                        copyLast = Copyfs.Position;
                        readLength = fs.Read(btFile, 0, btFile.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Writes all selected message sessions as HTML under exportPath\Messages through
        /// ChatSessionSerializer. It passes stopExport by reference so the serializer can see a
        /// stop request. Two callbacks feed the serializer's progress and cumulative export count
        /// back into the shared fields.
        /// </summary>
        void MessageExportToHtlm(string exportPath, List<WeChatFileInfo> MessageList)
        {
            try
            {
                string MessageFilePath = Path.Combine(exportPath, ("Messages"));
                if (!Directory.Exists(MessageFilePath))
                {
                    Directory.CreateDirectory(MessageFilePath);
                }

                #region 输出会话数据
                int tempDialogExportCount = 0;
                int tempexportedCount = 0;
                ChatSessionSerializer.ItemSessionToHtml(MessageFilePath, MessageList, DeviceModel, ref stopExport, GetLanguageString, _view, (data) =>
                {
                    // When messages are the whole selection, the serializer's progress value is
                    // used directly, capped at 100. Otherwise it is scaled down by 20, so 100
                    // reported by the serializer shows as 5 and leaves room for the other items.
                    if (selectedDataFile.Count - MessageList.Count == 0)
                    {
                        if (data <= 100)
                        {
                            ExportValue = data;
                        }
                        else
                        {
                            ExportValue = 100;
                        }

                    }
                    else
                    {
                        ExportValue = data / 20;
                    }
                }, (countexport) =>
                {
                    // countexport is a running total, so only the difference from the last call is
                    // added. For example, totals of 3 and then 7 add 3 and then 4 to both
                    // DialogExportCount and exportedCount.
                    tempDialogExportCount = countexport - tempexportedCount;
                    tempexportedCount = countexport;
                    DialogExportCount += tempDialogExportCount;
                    exportedCount += tempDialogExportCount;

                });
                logger.Info("export message tempexportedCount===>" + tempexportedCount.ToString() + ";" + tempDialogExportCount.ToString());
                #endregion
            }
            catch (DirectoryNotFoundException ex)
            {
                logger.Error("MessageExportToHtlm DirectoryNotFoundException===>" + ex.ToString());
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
                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                    stopExport = true;
                });
            }
        }

        /// <summary>
        /// Looks up a localized string through _view and falls back to the key itself when there is
        /// no view. This lookup is what the chat serializer receives as its GetLanguageString
        /// argument.
        /// </summary>
        private string GetLanguageString(string key)
        {
            string result = key;
            if (_view != null)
            {
                result = _view.GetRDString(key);
            }
            return result;
        }
        /// <summary>
        /// Builds one HTML contacts page, Contacts\Contacts.html, from the sorted contact list, and
        /// copies avatars, description pictures and QR codes into the Head, Photo and QRcode
        /// subfolders. Any exception is only logged, so a failure before the final write leaves no
        /// HTML page.
        /// </summary>
        void ContactsExportToHtlm(string exportPath, List<WeChatFileInfo> RecoveryContactsList)
        {

            try
            {
                string ContactsPath = Path.Combine(exportPath, ("Contacts"));
                if (!Directory.Exists(ContactsPath))
                {
                    Directory.CreateDirectory(ContactsPath);
                }
                string HeadPath = Path.Combine(ContactsPath, "Head");
                string DescribePath = Path.Combine(ContactsPath, "Photo");
                string QRcodePath = Path.Combine(ContactsPath, "QRcode");
                if (!Directory.Exists(HeadPath))
                {
                    Directory.CreateDirectory(HeadPath);
                }
                if (!Directory.Exists(DescribePath))
                {
                    Directory.CreateDirectory(DescribePath);
                }
                if (!Directory.Exists(QRcodePath))
                {
                    Directory.CreateDirectory(QRcodePath);
                }
                // Three lists are built in step for each contact. Strings hold an optional avatar
                // path, then the display name, then label and value pairs. Ints hold one deletion
                // flag (1 or 0) per row, and bools hold one flag per row that is true for rows
                // whose value is a picture path.
                List<List<string>> contactsInfos = new List<List<string>>();
                List<List<int>> contactsInfosDelete = new List<List<int>>();
                List<List<bool>> contactsInfosPicFile = new List<List<bool>>();

                foreach (WeChatFileInfo RecoveryContact in RecoveryContactsList)
                {
                    // A stop request ends the loop early, but the HTML is still written for the
                    // contacts gathered so far.
                    if (stopExport)
                    {
                        break;
                    }
                    List<string> contactsInfo = new List<string>();
                    List<int> contactsInfoDelete = new List<int>();
                    List<bool> contactsPicFIle = new List<bool>();
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsHeadPic))
                    {
                        string contactsHeadPicDefault = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "User_Normal@2x.png");
                        string avatarStr = string.Empty;
                        if (!RecoveryContact.ContactsHeadPic.Contains("Backup/Normal_contact.png"))
                        {                         
                            avatarStr = Path.Combine(HeadPath, Path.GetFileName(RecoveryContact.ContactsHeadPic));
                            // Avatars are copied only when no file with that name exists yet, so
                            // two contacts whose pictures share a file name share the first copy.
                            // A failed copy is logged, and the path is still put on the page.
                            if (!File.Exists(avatarStr))
                            {
                                try
                                {
                                    File.Copy(RecoveryContact.ContactsHeadPic, avatarStr);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("ExportContacts copy avatar failed===>" + ex.ToString());
                                }
                            }
                        }
                        else{
                            avatarStr = Path.Combine(HeadPath,"User_Normal@2x.png");
                            if (!File.Exists(avatarStr))
                            {
                                try
                                {
                                    File.Copy(contactsHeadPicDefault, avatarStr);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("ExportContacts copy default avatar failed===>" + ex.ToString());
                                }
                            }
                        }
                        contactsInfo.Add(avatarStr);
                    }
                    // The display name is the note name when one is set, otherwise the nickname.
                    // It takes the first ints and bools entries.
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsNoteName))
                    {
                        contactsInfo.Add(RecoveryContact.ContactsNoteName);
                    }
                    else
                    {
                        contactsInfo.Add(RecoveryContact.ContactsNickName);
                    }
                    // Every row of a contact gets the same deletion flag, taken from IsDeleteData.
                    // For example, a deleted contact with a WeChat ID and a nickname gets [1, 1,
                    // 1] for its name row and two field rows.
                    if (RecoveryContact.IsDeleteData)
                    {
                        contactsInfoDelete.Add(1);
                    }
                    else
                    {
                        contactsInfoDelete.Add(0);
                    }
                    // The display-name row is never a picture. Each field added below appends one
                    // bool, true only for the description-picture and QR-code rows.
                    contactsPicFIle.Add(false);
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsWeiXin))
                    {
                        contactsInfo.Add("微信号");
                        contactsInfo.Add(RecoveryContact.ContactsWeiXin);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(false);
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsNickName))
                    {
                        contactsInfo.Add("昵称");
                        contactsInfo.Add(RecoveryContact.ContactsNickName);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(false);
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsNoteName))
                    {
                        contactsInfo.Add("备注名");
                        contactsInfo.Add(RecoveryContact.ContactsNoteName);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(false);
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsRegion))
                    {
                        contactsInfo.Add("地区");
                        contactsInfo.Add(RecoveryContact.ContactsRegion);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(false);
                    }
                    // Each phone number and each label becomes its own label and value pair with
                    // its own flags, so a contact with two numbers gets two rows.
                    if (RecoveryContact.ContactsPhones != null && RecoveryContact.ContactsPhones.Count >= 1)
                    {
                        foreach (string phoneStr in RecoveryContact.ContactsPhones)
                        {
                            contactsInfo.Add("电话号码");
                            contactsInfo.Add(phoneStr);
                            if (RecoveryContact.IsDeleteData)
                            {
                                contactsInfoDelete.Add(1);
                            }
                            else
                            {
                                contactsInfoDelete.Add(0);
                            }
                            contactsPicFIle.Add(false);
                        }
                    }
                    if (RecoveryContact.ContactsLabels != null && RecoveryContact.ContactsLabels.Count >= 1)
                    {
                        foreach (string labelStr in RecoveryContact.ContactsLabels)
                        {
                            contactsInfo.Add("标签");
                            contactsInfo.Add(labelStr);
                            if (RecoveryContact.IsDeleteData)
                            {
                                contactsInfoDelete.Add(1);
                            }
                            else
                            {
                                contactsInfoDelete.Add(0);
                            }
                            contactsPicFIle.Add(false);
                        }
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsDescribe))
                    {
                        contactsInfo.Add("描述");
                        contactsInfo.Add(RecoveryContact.ContactsDescribe);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(false);
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsDescribePicPath))
                    {
                        // Description pictures and QR codes follow the same rule as avatars: they
                        // are copied only if the file name is not already in the folder, and a
                        // failed copy is logged but the row still points to the target path.
                        string descripPath = Path.Combine(DescribePath, Path.GetFileName(RecoveryContact.ContactsDescribePicPath));
                        if (!File.Exists(descripPath))
                        {
                            try
                            {
                                File.Copy(RecoveryContact.ContactsDescribePicPath, descripPath);
                            }
                            catch (Exception ex)
                            {
                                logger.Error("ExportContacts copy describe picture failed===>" + ex.ToString());
                            }
                        }
                        contactsInfo.Add("描述图片");
                        contactsInfo.Add(descripPath);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(true);
                    }
                    if (!string.IsNullOrEmpty(RecoveryContact.ContactsQRcodePath))
                    {
                        string QRcodePat = Path.Combine(QRcodePath, Path.GetFileName(RecoveryContact.ContactsQRcodePath));
                        if (!File.Exists(QRcodePat))
                        {
                            try
                            {
                                File.Copy(RecoveryContact.ContactsQRcodePath, QRcodePat);
                            }
                            catch (Exception ex)
                            {
                                logger.Error("ExportContacts copy QR code failed===>" + ex.ToString());
                            }
                        }

                        contactsInfo.Add("二维码");
                        contactsInfo.Add(QRcodePat);
                        if (RecoveryContact.IsDeleteData)
                        {
                            contactsInfoDelete.Add(1);
                        }
                        else
                        {
                            contactsInfoDelete.Add(0);
                        }
                        contactsPicFIle.Add(true);
                    }

                    contactsInfos.Add(contactsInfo);
                    contactsInfosDelete.Add(contactsInfoDelete);
                    contactsInfosPicFile.Add(contactsPicFIle);
                    // Each contact reached by the loop counts as exported here, whether or not its
                    // picture copies succeeded.
                    exportedCount++;
                    DialogExportCount++;
                }

                // All three lists are handed over together, and the search label is localized, to
                // write the page.
                HtmlSerial.ExportHtmlWrapper exportHtml = new HtmlSerial.ExportHtmlWrapper();
                exportHtml.ExportContacts(Path.Combine(ContactsPath, "Contacts.html"), "Contacts", _view.GetRDString("recover_pc_data_title_search"), contactsInfos, contactsInfosDelete, contactsInfosPicFile);
            }
            catch (Exception ex)
            {
                logger.Error("ExportContacts Exception===>" + ex.ToString());
            }
        }
        /// <summary>
        /// Returns a new command on every get. After the user confirms, it sets isClickStop, stops
        /// the running ADB command and disables the stop button.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    //危险操作需要确认
                    if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_data_scanning_stop"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        isClickStop = true;
                        _adbService.AdbCommandStop();
                        IsCanClickStop = false;
                    }
                });
            }
        }
        /// <summary>
        /// Sends one GA event per data category. When a category's check state is true the label is
        /// "a/" plus the selected count. Otherwise it is "n/selected/total"; for example, 3 of 10
        /// contacts selected gives "n/3/10".
        /// </summary>
        private void StatisticsRecoverCountGA()
        {
            string statisticStr = string.Empty;
            if (ContactsCheckState == true)
            {
                statisticStr = "a/" + ContactsSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "ContactEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + ContactsSelectCount.Count.ToString() + "/" + AllContactsClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "ContactEDWC", statisticStr);
            }

            if (MessageCheckState == true)
            {
                statisticStr = "a/" + MessagesSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "MessagesEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + MessagesSelectCount.Count.ToString() + "/" + AllMessageClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "MessagesEDWC", statisticStr);
            }

            if (PictureCheckState == true)
            {
                statisticStr = "a/" + PictureSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "PhotosEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + PictureSelectCount.Count.ToString() + "/" + PictureClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "PhotosEDWC", statisticStr);
            }

            if (VideoCheckState == true)
            {
                statisticStr = "a/" + VideoSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "VideosEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + VideoSelectCount.Count.ToString() + "/" + VideoClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "VideosEDWC", statisticStr);
            }

            if (AudioCheckState == true)
            {
                statisticStr = "a/" + AudioSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "AudioEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + AudioSelectCount.Count.ToString() + "/" + AudioClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "AudioEDWC", statisticStr);
            }

            if (DocumentCheckState == true)
            {
                statisticStr = "a/" + DocumentsSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "DocumentsEDWC", statisticStr);

            }
            else
            {
                statisticStr = "n/" + DocumentsSelectCount.Count.ToString() + "/" + DocumentClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "DocumentsEDWC", statisticStr);
            }
        }

        /// <summary>
        /// Unless the user confirms, the navigation back is cancelled. On confirmation, the
        /// analysis is cancelled through analysisDataCts. In both cases the base handler gets the
        /// final isCancel value.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_finish_sure_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }
        /// <summary>
        /// After the user confirms closing, the scan is stopped in the same way as StopScanCommand,
        /// any analysis is cancelled, and cached files are deleted through SavePathHelper before
        /// the base handler runs.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_closed"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                isClickStop = true;
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                _adbService.AdbCommandStop();
                IsCanClickStop = false;
                isCancel = false;
                SavePathHelper.DelectCacheFile();
            }
            base.OnClosing(ref isCancel);
        }
        /// <summary>
        /// Marks the scan as stopped and the device as disconnected, then halts ADB. A disconnect
        /// message is shown only when no device remains and no export is running. Its dialog is
        /// kept in okMessageDialog so that ExportTaskNew's finally block can close it later.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            isClickStop = true;
            isDisconnedDevice = true;
            logger.Info("OnDeviceDisconnected IsScaningComplete===>"+IsScaningComplete.ToString());
            _adbService.AdbCommandStop();
            if (_deviceManager.CurrentDevice == null && !isStartExport)
            {
                string tip = string.Empty;
                tip = _view.GetRDString("wechat_start_backup_disconnected");
                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, out okMessageDialog, System.Windows.Application.Current.MainWindow);
                });
            }
            base.OnDeviceDisconnected(info);
        }
        /// <summary>
        /// A code of 0 sends nothing. Other codes are mapped to a label by GetGaMsbLabel before
        /// they are reported.
        /// </summary>
        private void SendGaWhenGetFilesErrorCode(int code)
        {
            if (code == 0)
            {
                return;
            }
            string gaorder = GetGaMsbLabel(code);
            _gAManager.AsynSendGAReport("ExportFilesError", "GetFilesErrorCode", gaorder);
        }

        /// <summary>
        /// A code of 0 sends nothing. Other codes are reported as their plain numeric text.
        /// </summary>
        private void SendGaWhenExportFilesError(int code)
        {
            if (code == 0)
            {
                return;
            }
            _gAManager.AsynSendGAReport("ExportFilesError", "ExportFilesError", code.ToString());
        }
    }
}
