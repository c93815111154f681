/*
 * Exports a chosen set of recovered items to a folder on a background task, then reports how it
 * went. Call history, contacts and messages are split off first and handed to their own exporters.
 * Every other item is written under a subfolder named after its TitleParent, either copied from a
 * local path or pulled from the device over adb, with numbered suffixes when names clash. Progress
 * flows through ExportValue and counts through exportedCount and DialogExportCount, while
 * failedDataFile starts as the whole list and loses each item once it is written. A shared
 * stopExport flag ends the item loop and interrupts ProcessCopyAFile, and the finally block picks
 * the result dialog, can start a retry, and sends timing reports.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;

using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Views;



using System.Runtime.InteropServices;


using AppService;
using AppService.Core;
using TS.MvvmLight.Command;
using TS.UI.Controls;



using UltData_Android.Themes;
using UltData_Android.Themes.Controls;

using MessageBoxResult = TS.UI.Controls.MessageBoxResult;



#endregion

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns a task that has already been started. exportDataFile must not be null, because
        /// its Count is read before the task begins. fileTotleSize is only handed on to
        /// ProcessCopyAFile.
        /// </summary>
        public Task ExportTaskNew(string exportPath, long fileTotleSize,  List<MoreDataFileInfo> exportDataFile)
        {
            logger.Info("exportDataFile count===>" + exportDataFile.Count.ToString());

            // failedDataFile is replaced by a fresh copy of the input. Each branch below removes
            // an item once it counts as written, so whatever is left is reported in the
            // partial-result dialog and resent on retry.
            failedDataFile = new List<MoreDataFileInfo>();

            foreach (MoreDataFileInfo item in exportDataFile)
            {
                failedDataFile.Add(item);
            }
            logger.Info("ExportTask===>Set export exportPath1 = " + exportPath);
            
            // Cleared on every run; it becomes true only when the user picks retry in the
            // partial-result dialog.
            isTryAgain = false;//重试
            var exportTask = Task.Factory.StartNew(() =>
            {
        
                // Both stamps start at the same moment. endTimetask is overwritten on the normal
                // path and in each catch, and the difference becomes runningTime for
                // SendEnlargeGA.
                DateTime starTimetask = DateTime.Now;
                DateTime endTimetask = DateTime.Now;
                try
                {
                    // Counters restart on every run, retries included. countStr starts at 1 and
                    // keeps rising across all items in this run, so rename suffixes never repeat
                    // within one export.
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;

                    #region 通话记录、联系人和消息导出

                    // Items are sorted into lists by exact TitleParent match. Items with any other
                    // TitleParent stay for the More Data loop below.
                    var callHistoryFile = new List<MoreDataFileInfo>();
                    var contactsFile = new List<MoreDataFileInfo>();
                    var messagesFile = new List<MoreDataFileInfo>();
                    foreach (MoreDataFileInfo item in exportDataFile)
                    {
                        if (item.TitleParent == "CallHistory")
                        {
                            callHistoryFile.Add(item);
                        }
                        else if (item.TitleParent == "Contacts")
                        {
                            contactsFile.Add(item);
                        }
                        else if (item.TitleParent == "Messages")
                        {
                            messagesFile.Add(item);
                        }
                    }

                    if (callHistoryFile.Count > 0)
                    {
                        CallExportToCSV(exportPath, callHistoryFile);
                    }

                    if (contactsFile.Count > 0)
                    {
                        // Booleans order false before true, so descending IsDeleted puts deleted
                        // contacts first. Ties are then ordered by ContactsNameNumber and then by
                        // ContactsName.
                        contactsFile = contactsFile.OrderByDescending(p => p.IsDeleted).ThenBy(k => k.ContactsNameNumber).ThenBy(q => q.ContactsName).ToList();
                        ContactsExportToCSV(exportPath, contactsFile);
                    }

                    if (messagesFile.Count > 0)
                    {
                        MessageExportToHtlm(exportPath, messagesFile);
                    }
                    #endregion

                    #region More Data 导出
                    logger.Info("Start More Data ExportTask! ");
                    // stopExport is checked before each item, so a stop takes effect between
                    // items. Items already sent to the call, contact and message exporters are
                    // skipped inside the loop.
                    for (int i = 0; i < (exportDataFile.Count) && stopExport == false; i++)
                    {
                        if (exportDataFile[i].TitleParent == "Contacts" || exportDataFile[i].TitleParent == "CallHistory" || exportDataFile[i].TitleParent == "Messages")
                        {
                            continue;
                        }

                        #region

                        string newFilePath = exportDataFile[i].LocalPath;
                        if ((exportDataFile[i].TitleParent == "Photos") || (exportDataFile[i].TitleParent == "Video"))
                        {
                            if (newFilePath.Contains("content://"))
                            {
                                newFilePath = newFilePath.Replace("content://com.android.externalstorage.documents/tree/primary%3AAndroid%2Fdata", "/sdcard");
                                newFilePath = newFilePath.Replace("document/primary%3AAndroid%2Fdata", "Android/data");
                                newFilePath = Uri.UnescapeDataString(newFilePath);
                            }
                        }

                        var fileNameOrigin = PathExtension.TSGetFileName(newFilePath);
                        // Every character Windows rejects in a file name is turned into "_", so
                        // "a:b.jpg" becomes "a_b.jpg".
                        if (fileNameOrigin.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                        {
                            foreach (char item in Path.GetInvalidFileNameChars())
                            {
                                fileNameOrigin = fileNameOrigin.Replace(item.ToString(), "_");
                            }
                        }

                        // The target folder is exportPath plus the category name, for example
                        // exportPath\Photos. It is created on first use.
                        string backupPath = exportDataFile[i].TitleParent;
                        string targetFile = Path.Combine(exportPath, backupPath, fileNameOrigin);

                        if (!Directory.Exists(Path.Combine(exportPath, backupPath)))
                        {
                            Directory.CreateDirectory(Path.Combine(exportPath, backupPath));
                        }

                        //重名文件处理 
                        string exportFileName = PathExtension.TSGetFileName(targetFile);
                        int MaxNameLength = PathExtension.TSGetFileName(targetFile).Length;
                        try
                        {
                            // Each renamed path is tested again until a free name is found.
                            string myFileName = Path.GetFileNameWithoutExtension(targetFile);
                            string myFileExte = Path.GetExtension(targetFile);
                            while (File.Exists(targetFile))
                            {
                                // If "IMG.jpg" exists and countStr is 1, the next try is
                                // "IMG_1_1234567890.jpg", then "IMG_2_1234567890.jpg", and so on.
                                string renameFile = myFileName + "_" + countStr.ToString() + "_1234567890" + myFileExte;
                                targetFile = Path.Combine(exportPath, backupPath, renameFile);
                                countStr++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed rename is only logged; the copy below goes ahead with
                            // whatever targetFile holds at that point.
                            logger.Error("More Data Rename====>" + ex.ToString());
                        }
                        try
                        {
                            // The test is on the source path length, but the trim is applied to
                            // the target name. It keeps 260 minus the target directory length
                            // minus 10 characters, so a 200-character directory leaves 50
                            // characters plus the extension. Substring throws when the name is
                            // shorter than that count or the count is negative, and the general
                            // catch below then skips the item.
                            if (newFilePath.Length >= 260)
                            {
                                string targetFileName = PathExtension.TSGetFileName(targetFile);
                                string extensionFile = Path.GetExtension(targetFile);
                                logger.Info("Documnet file more path length:" + targetFile);
                                int overFileNameLength = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;
                                targetFileName = targetFileName.Substring(0, overFileNameLength);
                                targetFile = Path.Combine(PathExtension.TSGetDirectoryName(targetFile), targetFileName + extensionFile);
                            }

                            // A source path of 260 or more characters, or a source directory of
                            // 248 or more, falls to the else branch. There it is only logged, and
                            // the item stays in failedDataFile.
                            if (newFilePath.Length < 260 && PathExtension.TSGetDirectoryName(newFilePath).Length < 248)
                            {
                                // A TitleParent matching none of the four branches below writes
                                // nothing and stays in failedDataFile, yet progress still advances
                                // for it.
                                if (exportDataFile[i].TitleParent == "Photos")
                                {
                                    // Cache photos are copied from the PC-side LocalPath rather
                                    // than pulled from the device. Success is judged only by
                                    // whether the target file exists afterwards.
                                    if (exportDataFile[i].IsCacheFile == true)
                                    {
                                        var extension = System.IO.Path.GetExtension(targetFile);
                                        if(extension == ".0")
                                        {
                                            // A ".0" cache file gets "_" plus the current
                                            // exportedCount plus ".jpg" appended. With
                                            // exportedCount 3, "thumb.0" becomes "thumb.0_3.jpg".
                                            targetFile = targetFile + "_" + exportedCount + ".jpg";
                                            if(File.Exists(targetFile))
                                            {
                                                logger.Info("targetFile is existe===>" + targetFile);
                                            }

                                            ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);

                                            if (!File.Exists(targetFile))
                                            {
                                                logger.Info("ProcessCopyAFile failed");
                                            }
                                            else
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                            }

                                        }
                                        else
                                        {
                                            if (File.Exists(targetFile))
                                            {
                                                logger.Info("else targetFile is existe===>" + targetFile);
                                            }

                                            ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);

                                            if (!File.Exists(targetFile))
                                            {
                                                logger.Info("ProcessCopyAFile failed");
                                            }
                                            else
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                            }
                                        }

                                        // For cache photos, DialogExportCount counts every
                                        // attempt, success or not. In the other branches it rises
                                        // only on success.
                                        DialogExportCount++;
                                    }
                                    else
                                    {

                                        if (File.Exists(targetFile))
                                        {
                                            logger.Info("Recovery targetFile Photo is exist===>" + targetFile);
                                        }

                                        bool bContinue = false;
                                        // Non-cache photos are first checked for existence on the
                                        // device. Only then is the pull attempted on the original
                                        // path.
                                        _adbService.AdbCheckFileExisted(newFilePath, ref bContinue);

                                        // result stays 25 when the first existence check fails.
                                        // That value is then reported with the fallback's code if
                                        // the fallback pull also fails.
                                        int result = 25;
                                        if (bContinue)
                                        {
                                            // The timeout is 180000 ms, which is 3 minutes. A
                                            // return of 0 is the only value treated as success.
                                            result = (int)_adbService.AdbPullFileWithTimeOut(newFilePath, targetFile, 180000);
                                            if (result == 0)
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                                DialogExportCount++;
                                            }
                                            else
                                            {
                                                logger.Error(string.Format("Pohot AdbPullFileWithTimeOut===>{0}exportDataFile[i].LocalPath:{1}", result, newFilePath));
                                            }
                                        }
                                        else
                                        {
                                            logger.Info("exportDataFile[i].LocalPath===>" + newFilePath);

                                            // The fallback swaps the "storage/emulated/0" part of
                                            // the path for "/mnt/shell/emulated/0" and checks and
                                            // pulls again. If that path is not found either,
                                            // nothing is logged as an error and the item stays
                                            // failed.
                                            String Scard_path = newFilePath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");

                                            bool bContinuess = false;
                                            _adbService.AdbCheckFileExisted(Scard_path, ref bContinuess);


                                            if (bContinuess)
                                            {
                                                int Scard_result = (int)_adbService.AdbPullFileWithTimeOut(Scard_path, targetFile, 180000);
                                                if (Scard_result == 0)
                                                {
                                                    failedDataFile.Remove(exportDataFile[i]);
                                                    exportedCount++;
                                                    DialogExportCount++;
                                                }
                                                else
                                                {
                                                    SendExportFileDataFailedGa(result, Scard_result);
                                                    logger.Info("newPath.LocalPath===>" + Scard_path);
                                                    logger.Info("Recovery Replace Photo Scard Error===>" + Scard_result.ToString());
                                                }
                                            }
                                        }

                                    }
                                    // Runs after every Photos item, cache or not, whether or not
                                    // the file was written.
                                    EnhancedImage(targetFile);
                                }
                                else if (exportDataFile[i].TitleParent == "Video")
                                {
                                    // Video skips the existence check. It tries
                                    // AdbPullFileWithTimeOutEx on the original path, then plain
                                    // AdbPullFileWithTimeOut on the rewritten path, each with a
                                    // 3-minute limit.
                                    int result = (int)_adbService.AdbPullFileWithTimeOutEx(newFilePath, targetFile, 180000);

                                    if (result == 0)
                                    {
                                        failedDataFile.Remove(exportDataFile[i]);
                                        exportedCount++;
                                        DialogExportCount++;
                                    }
                                    else
                                    {
                                        String Scard_path = newFilePath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");
                                        int Scard_result = (int)_adbService.AdbPullFileWithTimeOut(Scard_path, targetFile, 180000);
                                        if (Scard_result == 0)
                                        {
                                            failedDataFile.Remove(exportDataFile[i]);
                                            exportedCount++;
                                            DialogExportCount++;
                                        }
                                        else
                                        {
                                            logger.Info("Recovery Replace Video Scard Error===>" + result.ToString());
                                            SendExportFileDataFailedGa(result, Scard_result);
                                        }
                                        logger.Info("Recovery Video Scard Error===>" + result.ToString());
                                    }
                                }
                                else if (exportDataFile[i].TitleParent == "Documents" || exportDataFile[i].TitleParent == "Audio")
                                {

                                    // Documents and Audio count as exported as soon as the copy
                                    // returns, without checking the target. This includes a copy
                                    // cut short by stopExport. Only an exception skips the
                                    // bookkeeping below.
                                    ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);

                                    failedDataFile.Remove(exportDataFile[i]);
                                    exportedCount++;
                                    DialogExportCount++;
                                }
                                else  if (exportDataFile[i].TitleParent == "Messages attachments")
                                {
                                    // Attachments are named from Title rather than from the local
                                    // file name, in the same folder. Invalid characters become
                                    // "_", and a bare "." or ".." becomes "_" or "__".
                                    string parentPath = Path.GetDirectoryName(targetFile);
                                    string attachmentName = exportDataFile[i].Title;
                                    foreach (char item in Path.GetInvalidFileNameChars())
                                    {
                                        attachmentName = attachmentName.Replace(item.ToString(), "_");
                                    }
                                    if (attachmentName == "." || attachmentName == "..")
                                    {
                                        attachmentName = attachmentName.Replace(".", "_");
                                    }
                                    targetFile = Path.Combine(parentPath, attachmentName);
                                    // The title-based name replaces the rename done earlier, so an
                                    // existing target gets its own numbered suffix here.
                                    while (File.Exists(targetFile))
                                    {
                                        targetFile = Path.Combine(parentPath, Path.GetFileNameWithoutExtension(attachmentName) + "_" + countStr.ToString() + "_1234567890" + Path.GetExtension(attachmentName));
                                        countStr++;
                                    }
                                    // Overwrite is allowed, but the loop above has already picked
                                    // a name that does not exist.
                                    File.Copy(exportDataFile[i].LocalPath, targetFile, true);

                                    if (!File.Exists(targetFile))
                                    {
                                        logger.Info("ProcessCopyAFile failed");
                                    }
                                    else
                                    {
                                        failedDataFile.Remove(exportDataFile[i]);
                                        exportedCount++;
                                    }

                                    DialogExportCount++;
                                }
                             }
                             else
                            {
                                // Over-long paths are logged through an asynchronous UI-thread
                                // call, and the item stays in failedDataFile.
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    logger.Info("More Data RecoveryPath too long");
                                    logger.Info("More Data targetFile.Length:" + targetFile + " length is " + targetFile.Length);
                                });
                            }
                        }
                        catch (IOException ex)
                        {
                            // An IOException while writing, such as a vanished export folder,
                            // closes the progress dialogs and shows the path-lost message. It also
                            // sets stopExport from the UI callback, so the loop stops once that
                            // callback has run.
                            logger.Error("More Data IOException failed:" + ex.ToString(), ex);
                            Execute.OnUIThread(() =>
                            {
                                this.ExportValue = 100;
                                if (dialog != null)
                                {
                                    dialog.Close();
                                    if (dialogNo != null)
                                    {
                                        dialogNo.Close();
                                    }

                                }

                                MessageBoxResult messageBoxResult1 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);

                                stopExport = true;
                                StopEnchaceImage();
                                StopAdbConnect();
                            });
                        }
                        catch (Exception ex)
                        {
                            // Any other failure skips the item and also its progress update below.
                            logger.Error("More Data Export " + targetFile + " failed", ex);
                            continue;
                        }
                        #endregion


                        // Progress is (i+1)/Count*99.99 and only moves upward. The 3rd of 4 items
                        // gives 74.99. A value pushed above 99.99 by ProcessCopyAFile is clamped
                        // back to 99.99.
                        if (this.ExportValue < Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99)
                        {
                            if (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99 < 100)
                            {
                                this.ExportValue = Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99;
                            }
                            else
                            {
                                logger.Info("More Data Export count i ===>" + i.ToString() + ";exportDataFile count===>" + exportDataFile.Count.ToString());
                            }
                        }
                        else if (this.ExportValue > 99.99)
                        {
                            this.ExportValue = 99.99;
                        }
                    }
                    #endregion


                    // Reaches 100 only after the loop and the category exporters finish without an
                    // uncaught exception.
                    this.ExportValue = 100;
                    endTimetask = DateTime.Now;
                }
                catch (DirectoryNotFoundException ex)
                {
                    // These catches only see exceptions from outside the per-item try, such as
                    // those thrown by the call, contact or message exporters. Each sets the end
                    // time so the running time is still reported.
                    endTimetask = DateTime.Now;
                    logger.Error("ExportTaskNew DirectoryNotFoundException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        MessageBoxResult mbr2 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    });
                }
                catch (IOException ex)
                {
                    endTimetask = DateTime.Now;
                    logger.Error("ExportTaskNew System.IO.IOException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                        {
                            MessageBoxResult mbr3 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        });
                }
                catch (Exception ex)
                {
                    endTimetask = DateTime.Now;
                    logger.Error("More Data Export failed===>" + ex.ToString());
                }
                finally
                {
                    #region 导出结果弹窗处理
                    // Any open okMessageDialog is closed asynchronously before the result is
                    // worked out.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (okMessageDialog != null)
                        {
                            okMessageDialog.Close();
                            okMessageDialog = null;
                        }
                    });
                    string tip = string.Empty;
                    this.ExportValue = 100;

                    MessageBoxImage messageBox = MessageBoxImage.Exclamation;
                    bool partSuccess = false;
                    logger.Info("exportedCount count===>" + exportedCount.ToString());

                    string statusStr = "F";

                    // The outcome depends on exportedCount against the full list, which also
                    // includes the call, contact and message items; their exporters add what they
                    // wrote to exportedCount.
                    if (exportedCount == exportDataFile.Count)
                    {
                        // When every item counts as exported but stopExport is set, the stop
                        // report and the "complete" text are used with status "S". A full run
                        // without a stop sends the success report with status "F".
                        if(stopExport == true)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                            tip = _view.GetRDString("scan_export_complete");
                            statusStr = "S";
                            messageBox = MessageBoxImage.Exclamation;
                        }
                        else
                        {
                            statusStr = "F";

                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "SuccessRecoveryDR");
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Asterisk;
                        }
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "FailRecoveryDR");
                        tip = _view.GetRDString("scan_export_failed");
                        statusStr = "E";
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        // Any other count is treated as partial, whether stopped or not. This
                        // choice is what shows the retry dialog below.
                        partSuccess = true;
                        if (stopExport == true)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                            statusStr = "S";
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "PartRecoveryDR");
                            statusStr = "E";
                        }

                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    // The progress dialogs close first. When isActivate is false, no result dialog
                    // is shown at all.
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

                        //弹窗状态改变
                        if (isActivate == false)
                            return;

                        if (partSuccess)
                        {
                            // The partial message is filled with exportedCount and
                            // failedDataFile.Count as they are when this callback runs.
                            string tip1 = string.Format(_view.GetRDString("export_part_data_tip1"), exportedCount, failedDataFile.Count);
                            string tip2 = "\n" + _view.GetRDString("export_part_data_tip2");

                            tip = tip1 + tip2;

                            MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("export_part_data_try_again"), _view.GetRDString("export_part_data_finish"), messageBox, Application.Current.MainWindow);
                            // Choosing Yes marks a retry and passes the leftover failedDataFile to
                            // StartRecoveryFun, which starts a new export of only those items.
                            if (result == MessageBoxResult.Yes)
                            {
                                isTryAgain = true;
                                StartRecoveryFun(failedDataFile);//开始
                            }
                        }
                        else
                        {
                            //弹窗提醒。
                            MessageBoxResult result = OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox, Application.Current.MainWindow);
                        }
                    });
                    // Seconds from task start to end. The photo count covers all Photos items in
                    // the input, exported or not.
                    double runningTime = (endTimetask - starTimetask).TotalSeconds;
                    int exportPhotosFileCount = exportDataFile.Count(o => o.TitleParent == "Photos");
                    SendEnlargeGA(exportPhotosFileCount, runningTime, statusStr);
                    #endregion

                    // The enhancement manager is shut down at the end of every run, whatever the
                    // outcome.
                    if (enhancedImageManager != null)
                        enhancedImageManager.Quit();
                }
            });


            return exportTask;
        }
        /// <summary>
        /// Sends two reports. The enhancement report goes out only when an enhancement manager
        /// exists and photos were exported, formatted like "S/12/10/9/64": status, photo count,
        /// enhanceable count, enhanced count and OS bitness. The time report always goes out, as
        /// "runningtime/enhanceTime", for example "35.2/0" when no enhancement ran.
        /// </summary>
        private void SendEnlargeGA(int exportPhotosFileCount, double runningtime, string status)
        {

            double enhanceTime = 0;

            string timeStr;
            if (enhancedImageManager != null && exportPhotosFileCount > 0)
            {
                var os = EnhanceImage.EnhancedImageManager.Is64BitOS() ? "64" : "32";
                string formatGa = string.Format("{0}/{1}/{2}/{3}/{4}", status, exportPhotosFileCount, enhancedImageManager.GetCanEnhanceImageCount, enhancedImageManager.GetEnhanceSuccessfulCount, os);

                _gAManager.AsynSendGAReport("Enlarge", "EnlargeExport", formatGa);
                enhanceTime = enhancedImageManager.TotalTime;
            }

            timeStr = string.Format("{0}/{1}", runningtime, enhanceTime);
            logger.Info("export end running total time: " + timeStr);
            _gAManager.AsynSendGAReport("Enlarge", "ExportTimeAll", timeStr);
        }
        /// <summary>
        /// Copies in 12 MiB (12,582,912-byte) chunks and overwrites any existing target, since
        /// FileMode.Create is used. When stopExport is set, the loop breaks and leaves a partial
        /// target file. Size is not read.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile, long Size)
        {
            var cb = 1024 * 1024 * 12;
            using (FileStream fs1 = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fs2 = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
                {
                    byte[] bts = new byte[cb];
                    int Read = fs1.Read(bts, 0, bts.Length);
                    double _readLength = 0;
                    while (Read > 0)
                    {
                        if (stopExport == true)
                        {
                            logger.Info("stopExport ExportValue===>" + ExportValue.ToString());
                            break;
                        }
                        fs2.Write(bts, 0, Read);
                        // having is the number of bytes written in this chunk, because _readLength
                        // holds the target position after the previous chunk.
                        double having = fs2.Position - _readLength;
                        // Each chunk adds 98 × (chunk share of the source length) ÷
                        // selectedDataFile.Count, rounded to 4 places, and only while the sum
                        // stays below 99.99. A 12 MiB chunk of a 24 MiB file with 4 selected items
                        // adds 98 × 0.5 ÷ 4 = 12.25.
                        if ((ExportValue + Math.Round((98 * (having / fs1.Length)) / selectedDataFile.Count, 4)) < 99.99)
                        {
                            this.ExportValue = this.ExportValue + Math.Round((98 * (having / fs1.Length)) / selectedDataFile.Count, 4);
                        }
                        _readLength = fs2.Position;

                        Read = fs1.Read(bts, 0, bts.Length);
                    }
                }
            }
        }
    }
}
