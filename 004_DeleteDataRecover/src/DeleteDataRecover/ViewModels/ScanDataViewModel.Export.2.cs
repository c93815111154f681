/*
 * Exports the recovered items a user picked to a folder on the PC and reports the outcome.
 * StartRecoveryFun first checks, in order, that the selection is not empty, that the app is
 * registered, that no limit message applies, that the scanned device is still attached, that a
 * folder was chosen, that there is enough disk space and that the path is short enough. It then
 * starts ExportTaskNew on a background task and shows a modal progress dialog bound to this view
 * model. The task writes call history, contacts and messages through separate exporters and copies
 * every other item by category, either with adb pulls or with ProcessCopyAFile. The loop and the
 * copy routine share stopExport, ExportValue, exportedCount and failedDataFile, and a partial
 * result can restart StartRecoveryFun with only the failed items.
 */
using AndroidProc;
using AppService;
using AppService.Commands;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.Storage;
using AppService.Storage.Json;
using AppService.TSApplication;
using AppService.TSApplication.Languages;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Manager;
using DeleteDataRecover.Models;
using GoogleAnalytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TS.UI.Controls;
using UltData_Android.Themes.Controls;
using WindowsHelper;
using Application = System.Windows.Application;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel:ViewModelBase
    {
        private void StartRecoveryFun(List<MoreDataFileInfo> recoveryDataFile)
        {
            // Clear any stop request left over from an earlier export so that a new run or a retry
            // is not cancelled at once.
            stopExport = false;
            if (recoveryDataFile.Count <= 0)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_data_start_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;

            }

            // The analytics count is sent before the registration and device checks, so it is
            // recorded even when the export is then refused.
            ExportDataCountGA();
            string limitTips = string.Empty;

            if (!DllWrapper.Weblog.WeblogRegister.Instance().IsRegsitered())
            {

                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            // The message object is read again after it is sent, so a receiver can set IsLimit on
            // this same instance; a true value ends the export without a dialog from this method.
            IsLimitMessage isLimitMessage = new IsLimitMessage() { Id = TempInfoHelper.deviceSeril, IsLimit = false };
            logger.Info("More Data DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
            Protocols.SendShowRegisterLimitDialogMessage(isLimitMessage);

            if (isLimitMessage.IsLimit)
            {
                return;
            }

            if (_deviceManager.CurrentDevice == null)
            {
                logger.Info("_deviceManager.CurrentDevice == null===>");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.Attached)
            {
                logger.Info("_deviceManager.CurrentDevice.Status error===>");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            // The device must be the one that was scanned, compared case-insensitively; a
            // different phone plugged in since the scan gets the same "no device" tip as a missing
            // one.
            if (scanSearilKey.ToLower() != _deviceManager.CurrentDevice.Serial.ToLower())
            {
                logger.Info("_deviceManager.CurrentDevice.scanSearilKey error===>");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            FolderBrowserDialog browerDialog = new FolderBrowserDialog();
            if (browerDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Each export goes into its own time-stamped folder, for example <chosen>\<app
            // name>\2020-01-31 14-05-09\Device Data, so repeated exports never mix; hyphens
            // replace colons because colons are not allowed in Windows paths.
            string exportTime = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            string exportPath = System.IO.Path.Combine(browerDialog.SelectedPath, AppService.TSApplication.appConfig.Name, exportTime);
            string savePath = System.IO.Path.Combine(exportPath, "Device Data");
            long fileTotleSize = 0;
            try
            {

                // Sum the sizes of all selected items to compare against the free space of the
                // target drive.
                for (int i = 0; i < recoveryDataFile.Count; i++)
                {
                    fileTotleSize += recoveryDataFile[i].Size;
                }
                logger.Info("More Data SelectedTotleSize:" + fileTotleSize);
                long diskTotleSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                logger.Info("More Data SelectedDiskSize:" + diskTotleSize);
                // A 10 MB margin is kept free: with 500 MB selected and 505 MB free, 500 > 495, so
                // the export is refused and the tip names the drive root.
                if (fileTotleSize > diskTotleSize-10 * 1024 * 1024)
                {
                    OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), System.IO.Path.GetPathRoot(savePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return;
                }

            }
            catch (Exception ex)
            {
                // A failure while measuring sizes or space is only logged; the export then goes on
                // without the space check.
                logger.Error("More Data Start Recover Before:" + ex.ToString());
            }

            try
            {
                // 260 and 248 match the classic Windows limits for a full path and for a directory
                // path; the output folder is created only when both fit.
                if (savePath.Length < 260&& PathExtension.TSGetDirectoryName(savePath).Length<248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);                  
                    }                  

                }
                else
                {
                    // An over-long folder is reported through an analytics event and a dialog, and
                    // nothing is written.
                    _gAManager.AsynSendGAReport("FunctionUseDR", "ExportPathLong", "");
                    logger.Error("More Data SelectedPath too long");

                    YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_long"), "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return;
                }
            }
            catch(Exception ex)
            {
                logger.Error("More Data SavePath:"+savePath+"===>"+ex.ToString());
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            

            // The dialog shows ExportValue as its progress and DialogExportCount as its item
            // count, and its stop button runs StopRecoveryCommand, so all progress reaches the UI
            // only through these bindings.
            dialog = new DataExportDialog();
            dialog.DataContext = this;
            dialog.SetBinding(DataExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(DataExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(DataExportDialog.StopCommandProperty, "StopRecoveryCommand");
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _gAManager.AsynSendGAReport("DeviceRecovery", "StartRecoveryDR", "");
           // The task starts before the modal dialog opens, so the copying runs while ShowDialog
           // blocks this thread.
           var taskRecovery= ExportTaskNew(savePath, fileTotleSize, recoveryDataFile).ContinueWith(t => 
            {
                // After the export ends, wait one second, then open the export folder in Explorer
                // unless a retry of the failed items was chosen.
                Thread.Sleep(1000);

                if (Directory.Exists(savePath)&&!isTryAgain)
                {
                    Process.Start(exportPath);
                }
            });

            try
            {
                // ShowDialog returns when the dialog is closed, either by the task's finally block
                // or by the user.
                WindowManager.ShowDialog(dialog);
                if (!taskRecovery.IsCompleted)
                {
                    // If the user closed the dialog while items were still exporting, request a
                    // stop and block until the task has ended; any error from the wait is ignored.
                    StopRecoveryForm("");
                    try
                    {
                        taskRecovery.Wait();
                    }
                    catch(Exception ex)
                    {

                    }

                }
            }
            catch (Exception ex)
            {
                logger.Error("More Data recoverDataDialog Exception:" + ex.ToString());
            }
           
            
        }

        /// <summary>
        /// Runs the export on a thread-pool task and returns it. exportPath is the "Device Data"
        /// folder, and each category gets a subfolder named after its TitleParent.
        /// </summary>
        public Task ExportTaskNew(string exportPath, long fileTotleSize, List<MoreDataFileInfo> exportDataFile)
        {
            logger.Info("exportDataFile count===>" + exportDataFile.Count.ToString());
           
            // failedDataFile starts as a copy of every selected item, and each successful item is
            // removed from it, so at the end it holds what was not removed. A fresh list is built
            // so that the list passed in, which on a retry is the old failedDataFile, is not
            // changed while it is iterated.
            failedDataFile = new List<MoreDataFileInfo>();
            foreach (var item in exportDataFile)
            {
                failedDataFile.Add(item);
            }

            var exportMediaPath = exportPath;
            isTryAgain = false;
            return Task.Factory.StartNew(() =>
            {

                try
                {

                    // Reset the shared progress and counters on the worker thread. countStr starts
                    // at 1 and is shared by all rename loops in this run.
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;
                    List<MoreDataFileInfo> callData = new List<MoreDataFileInfo>();
                    List<MoreDataFileInfo> contactsData = new List<MoreDataFileInfo>();
                    List<MoreDataFileInfo> messgeData = new List<MoreDataFileInfo>();
                    // Split off the three categories that are written as whole documents rather
                    // than copied file by file.
                    foreach (var item in exportDataFile)
                    {
                        if (item.TitleParent == "CallHistory")
                        {
                            callData.Add(item);
                        }
                        else if (item.TitleParent == "Contacts")
                        {
                            contactsData.Add(item);
                        }
                        else if (item.TitleParent == "Messages")
                        {
                            messgeData.Add(item);
                        }
                    }

                    if (callData.Count > 0)
                    {
                        CallExportToCSV(exportPath, callData);
                    }

                    if (contactsData.Count > 0)
                    {
                        // Contacts are sorted by ContactsNameNumber and then by ContactsName
                        // before they are written.
                        contactsData = contactsData.OrderBy(p => p.ContactsNameNumber).ThenBy(q => q.ContactsName).ToList();
                        ContactsExportToCSV(exportPath, contactsData);
                    }

                    if (messgeData.Count > 0)
                    {
                        MessageExportToHtlm(exportPath, messgeData);
                    }
                    logger.Info("Start More Data ExportTask! ");
                    // The loop checks stopExport before each item, so a stop from the dialog or
                    // the IOException handler ends it at the next item; any item being copied by
                    // ProcessCopyAFile is abandoned mid-copy.
                    for (int i = 0; i < exportDataFile.Count && !stopExport; i++)
                    {
                        // These items were already handled by the document exporters above.
                        if (exportDataFile[i].TitleParent == "Contacts"||exportDataFile[i].TitleParent == "CallHistory"||exportDataFile[i].TitleParent=="Messages")
                        {
                            continue;
                        }

                        string fileName = exportDataFile[i].LocalPath.TSGetFileName();
                        // Replace each character that Windows forbids in file names with an
                        // underscore before the name is used for a path.
                        if (fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > 0)//文件或文件夹名中包含非法字符
                        {
                            foreach (char item in System.IO.Path.GetInvalidFileNameChars())
                            {
                                fileName = fileName.Replace(item.ToString(), "_");
                            }
                        }

                        string fileClass = exportDataFile[i].TitleParent;
                        string targetFile = Path.Combine(exportMediaPath, fileClass, fileName);

                        if (!Directory.Exists(Path.Combine(exportMediaPath, fileClass)))
                        {
                            Directory.CreateDirectory(Path.Combine(exportMediaPath, fileClass));
                        }

                        try
                        {

                            string tempName = Path.GetFileNameWithoutExtension(targetFile);

                            string extension = Path.GetExtension(targetFile);
                            // Each renamed path is tested again until a free name is found.
                            while (File.Exists(targetFile))
                            {
                                // For example, if Photos\a.jpg exists and countStr is 3, the next
                                // name tried is a_3_1234567890.jpg; countStr keeps rising across
                                // items, so the numbers are not per file.
                                string newName = tempName + "_" + countStr.ToString() + "_" + "1234567890" + extension;

                                targetFile = Path.Combine(exportMediaPath, fileClass, newName);
                                countStr++;
                            }
                        }
                        catch (Exception ex)
                        {

                            logger.Error("More Data Rename====>" + ex.ToString());
                        }

                        try
                        {
                            // Shorten an over-long target: with a 200-character directory, length
                            // is 260 - 200 - 10 = 50, so the name from TSGetFileName is cut to 50
                            // characters and the extension is appended again.
                            if (targetFile.Length >= 260)
                            {
                                string tempName = targetFile.TSGetFileName();
                                string extension = Path.GetExtension(targetFile);
                                logger.Info("Documnet file more path length:" + targetFile);
                                int length = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;
                                tempName = tempName.Substring(0, length);

                                targetFile = Path.Combine(PathExtension.TSGetDirectoryName(targetFile), tempName + extension);

                            }

                            // Items whose path still breaks the Windows limits after shortening
                            // are skipped, not counted, and only logged.
                            if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length<248)
                            {

                                if (exportDataFile[i].TitleParent == "Photos")
                                {
                                    if (exportDataFile[i].IsCacheFile)
                                    {
                                        // Cached photos with a ".0" extension get
                                        // "_<exportedCount>.jpg" added, for example x.0 becoming
                                        // x.0_3.jpg, so they open as images and each gets a
                                        // different name.
                                        if (Path.GetExtension(targetFile) == ".0")
                                        {
                                            targetFile = targetFile + "_" + exportedCount + ".jpg";
                                            if (File.Exists(targetFile))
                                            {
                                                logger.Info("targetFile is existe===>" + targetFile);
                                            }
                                            // Success for a local copy is judged by whether the
                                            // target file exists afterwards, not by any return
                                            // value.
                                            ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);
                                            if (!File.Exists(targetFile))
                                            {
                                                logger.Info("ProcessCopyAFile failed===>");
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
                                                logger.Info("ProcessCopyAFile failed===>");
                                            }
                                            else
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                            }
                                        }

                                        // DialogExportCount counts cached photos that were
                                        // attempted, whether or not the copy succeeded, while
                                        // exportedCount counts only successes.
                                        DialogExportCount++;
                                    }
                                    else
                                    {
                                        if (File.Exists(targetFile))
                                        {
                                            logger.Info("Recovery targetFile Photo is exist===>" + targetFile);
                                        }
                                        // Non-cached photos are pulled from the device over adb
                                        // with a 180000 ms (three-minute) limit; a result of 0
                                        // means success.
                                        var result = (int)_adbService.AdbPullFileWithTimeOut(exportDataFile[i].LocalPath, targetFile, 180000);
                                        if (result == 0)
                                        {
                                            failedDataFile.Remove(exportDataFile[i]);
                                            exportedCount++;
                                            DialogExportCount++;
                                        }
                                        else
                                        {
                                            logger.Info("exportDataFile[i].LocalPath===>" + exportDataFile[i].LocalPath);
                                            logger.Info("Recovery Photo Scard Error===>" + result);
                                            // On failure the pull is tried once more with the
                                            // "storage/emulated/0" part of the device path
                                            // rewritten to "/mnt/shell/emulated/0".
                                            string newStr = exportDataFile[i].LocalPath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");
                                           
                                            var replaceResutl = (int)_adbService.AdbPullFileWithTimeOut(newStr, targetFile, 180000);
                                            if (replaceResutl==0)
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                                DialogExportCount++;
                                            }
                                            else {
                                                logger.Info("newPath.LocalPath===>" + newStr);
                                                logger.Info("Recovery Replace Photo Scard Error===>" + replaceResutl);
                                            }
                                        }
                                    }
                                }
                                else if (exportDataFile[i].TitleParent == "Video")
                                {
                                    // Videos are first pulled with the Ex variant of the adb pull,
                                    // and on failure retried with the plain variant on the
                                    // rewritten path.
                                    var result = (int)_adbService.AdbPullFileWithTimeOutEx(exportDataFile[i].LocalPath, targetFile, 180000);
                                    if (result == 0)
                                    {
                                        failedDataFile.Remove(exportDataFile[i]);
                                        exportedCount++;
                                        DialogExportCount++;

                                    }
                                    else
                                    {

                                        string newStr = exportDataFile[i].LocalPath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");
                                        if (_adbService.AdbPullFileWithTimeOut(newStr, targetFile, 180000) == 0)
                                        {
                                            failedDataFile.Remove(exportDataFile[i]);
                                            exportedCount++;
                                            DialogExportCount++;
                                        }
                                        else
                                        {
                                            logger.Info("Recovery Replace Video Scard Error===>" + result);
                                        }

                                        // The first failure is logged whether or not the retry
                                        // worked; both log lines show the first result.
                                        logger.Info("Recovery Video Scard Error===>" + result);
                                    }
                                }
                                else if (exportDataFile[i].TitleParent == "Documents" || exportDataFile[i].TitleParent == "Audio")
                                {
                                    // Documents and audio are copied locally and counted as
                                    // exported once ProcessCopyAFile returns without throwing.
                                    ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);

                                    failedDataFile.Remove(exportDataFile[i]);
                                    exportedCount++;
                                    DialogExportCount++;
                                }
                                else if (exportDataFile[i].TitleParent == "Messages attachments")
                                {
                                    // Attachments are saved under their Title rather than the
                                    // local file name. An existing file of that name gets its own
                                    // numbered suffix.
                                    var directory = Path.GetDirectoryName(targetFile);
                                    // An attachment is saved under the file-name part of its
                                    // Title; the name built above from LocalPath only supplies the
                                    // directory here.
                                    targetFile = Path.Combine(directory, Path.GetFileName(exportDataFile[i].Title));
                                    // The same shared countStr numbering as the earlier rename
                                    // loop is used, so an existing note.txt leads to
                                    // note_<countStr>_1234567890.txt.
                                    while (File.Exists(targetFile))
                                    {
                                        targetFile = Path.Combine(directory, Path.GetFileNameWithoutExtension(exportDataFile[i].Title) + "_" + countStr.ToString() + "_1234567890" + Path.GetExtension(exportDataFile[i].Title));
                                        countStr++;
                                    }
                                    // Overwriting is allowed, but the loop above has already
                                    // chosen a name that did not exist.
                                    File.Copy(exportDataFile[i].LocalPath,targetFile,true);
                                    if (!File.Exists(targetFile))
                                    {
                                        logger.Info("ProcessCopyAFile failed===>");
                                    }
                                    else
                                    {
                                        failedDataFile.Remove(exportDataFile[i]);
                                        exportedCount++;
                                    }

                                    DialogExportCount++;
                                }
                            }
                            else {
                                // The too-long case only writes two log lines, posted to the UI
                                // thread.
                                AppService.Core.Execute.UIThreadBeginInvoke(new System.Action(() => 
                                {
                                    logger.Info("More Data RecoveryPath too long");
                                    logger.Info("More Data targetFile.Length:" + targetFile +" length is "+ targetFile.Length);
                                }));
                                
                            }
                          
                        }
                        catch (IOException ex)
                        {

                            logger.Error("More Data IOException failed:" + ex.ToString(), ex);
                            // An IO error on one item ends the whole export: the progress is set
                            // to 100, the dialogs are closed, a lost-path message is shown,
                            // stopExport stops the loop, and any running adb command is stopped.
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

                                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                                    stopExport = true;
                                    _adbService.AdbCommandStop();
                                    return;

                                });
                        }
                        catch (Exception ex)
                        {
                            logger.Error("More Data Export " + targetFile + " failed", ex);
                            // Any other error skips this item, and its progress step below is not
                            // taken.
                            continue;
                        }
                        // Progress after item i is (i+1)/count * 99.99; with 4 items, after the
                        // second it becomes 2/4 * 99.99 = 49.995. The value only rises here,
                        // because ProcessCopyAFile may already have moved it past this step.
                        if (ExportValue < (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 99.99)
                        {
                            if ((Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 99.99 < 100)
                            {
                                ExportValue = (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 99.99;
                            }
                            else
                            {
                                logger.Info("More Data Export count i ===>" + i.ToString()+";exportDataFile count===>"+exportDataFile.Count.ToString());
                            }
                        }
                        else if (ExportValue > 99.99)
                        {
                            // Hold the bar under 100 until the export has really ended.
                            ExportValue = 99.99;
                        }

                    }

                    // ExportValue reaches 100 only after the loop, and the finally block sets it
                    // again on every exit path.
                    ExportValue = 100;

                }
                catch (System.IO.DirectoryNotFoundException Ioex)
                {
                    logger.Error("ExportTaskNew DirectoryNotFoundException===>" + Ioex.ToString());
                    Execute.OnUIThread(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            return;
                        });

                }
                catch (System.IO.IOException Ioex)
                {
                    logger.Error("ExportTaskNew System.IO.IOException===>" + Ioex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        return;
                    });

                }
                catch (Exception ex)
                {
                    logger.Error("More Data Export failed===>" + ex.ToString());

                }
                finally
                {
                    // The finally block runs on success, stop and error alike: it closes any open
                    // OK dialog, fixes the progress at 100 and picks the result message from
                    // exportedCount.
                    AppService.Core.Execute.UIThreadBeginInvoke(new System.Action(() =>
                    {
                        if (okMessageDialog != null)
                        {
                            okMessageDialog.Close();
                            okMessageDialog = null;
                        }
                    }));


                    string tip = string.Empty;
                    ExportValue = 100;

                     MessageBoxImage messageBox = MessageBoxImage.Exclamation;
                     bool partSuccess = false;
                     logger.Info("exportedCount count===>" + exportedCount.ToString());
                    // All items counted as exported means full success, or, if a stop was
                    // requested, the "complete" tip.
                    if (exportedCount == exportDataFile.Count)
                    {


                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                            tip = _view.GetRDString("scan_export_complete");
                            messageBox = MessageBoxImage.Exclamation;
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "SuccessRecoveryDR");
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Asterisk;
                        }

                    }
                    else if (exportedCount == 0||exportedCount==-1)
                    {
                        _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "FailRecoveryDR");
                        tip = _view.GetRDString("scan_export_failed");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        // Any other count is a partial result, which offers a retry of the items
                        // left in failedDataFile.
                        partSuccess = true;
                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                        }
                        else 
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "PartRecoveryDR");
                        }
                       
                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Exclamation;
                    }

                    // Closing the progress dialog here is what lets ShowDialog in StartRecoveryFun
                    // return.
                    AppService.Core.Execute.UIThreadBeginInvoke(new System.Action(() =>
                    {
                        if (dialog != null)
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                        }

                        if (partSuccess)
                        {
                            // The partial message is formatted with the number of items exported
                            // and the number left in failedDataFile.
                            string strPart1 = string.Format(_view.GetRDString("export_part_data_tip1"), exportedCount, failedDataFile.Count);
                            string strPart2 = "\n" + _view.GetRDString("export_part_data_tip2");
                            tip = strPart1 + strPart2;
                            if (YesNoMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("export_part_data_try_again"), _view.GetRDString("export_part_data_finish"), messageBox, System.Windows.Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                // isTryAgain keeps the earlier task's continuation from opening
                                // the folder, and StartRecoveryFun runs every check again,
                                // including the folder choice, for the failed items only.
                                isTryAgain = true;
                                StartRecoveryFun(failedDataFile);
                            }
                            return;
                        }

                        OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox, System.Windows.Application.Current.MainWindow);
                        return;
                    }));


                }
            });
        }

        /// <summary>
        /// Copies a local file through a 12 MB buffer and adds its share to ExportValue as it goes;
        /// it returns early, leaving the target partly written, when stopExport is set.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile, long Size)
        {
            // The target is opened with FileMode.Create, so an existing file of that name is
            // truncated and overwritten.
            using (FileStream oSource = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream oTarget = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
                {

                    byte[] buffer = new byte[12 * 1024 * 1024];
                    int Length = oSource.Read(buffer, 0, buffer.Length);
                    double tempPositon = 0;
               
                    while (Length > 0)
                    {
                        if (stopExport)
                        {
                            logger.Info("stopExport ExportValue===>" + ExportValue.ToString());
                            return;
                        }
                        oTarget.Write(buffer, 0, Length);
                        // tempRead is the number of bytes written by this pass: the target
                        // position now minus where it was after the previous pass.
                        double tempRead = oTarget.Position - tempPositon;
                        // Each chunk adds 98 * chunk/source length / selectedDataFile.Count,
                        // rounded to four places; a 24 MB file with 4 selected items adds 98 * 0.5
                        // / 4 = 12.25 per 12 MB chunk. A step that would reach 99.99 is skipped.
                        if ((ExportValue + Math.Round((((double)98 * (tempRead / oSource.Length))) / selectedDataFile.Count, 4)) < 99.99)
                        {
                            ExportValue = ExportValue + Math.Round((((double)98 * (tempRead / oSource.Length))) / selectedDataFile.Count, 4);
                        }
                        tempPositon = oTarget.Position;
                        Length = oSource.Read(buffer, 0, buffer.Length);
                    }
                }
            }
        }
    }
}
