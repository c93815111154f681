using AndroidDataNetServer;
using AndroidProc;
using AppService;
using AppService.Core;
using DeleteDataRecover.EnhanceImage;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Manager;
using DeleteDataRecover.Models;
using DeleteDataRecover.Properties;
using DeleteDataRecover.SqliteEngine;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Window = System.Windows.Window;
using Application = System.Windows.Application;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;
using TS.UI.Controls;
using WindowManager = AppService.Component.WindowManager;
using AppService.Messenger;
using DeleteDataRecover.Manager.HandWebService;
using AppService.JSON;
using TS.WebP;
using System.Windows.Forms;
using UltData_Android.Themes.Controls;
using DeleteDataRecover.Dialogs;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Entry point for an export run, and also called with only the failed items when the user
        /// retries. Each gate either shows a warning or sends a message and then returns before
        /// anything is written, so the folder picker only opens once the registration, limit and
        /// device checks have passed.
        /// </summary>
        private void StartRecoveryFun(List<MoreDataFileInfo> recoveryDataFile)
        {
            // Cleared first so that a stop from an earlier run does not end this run's loop or
            // ProcessCopyAFile at once.
            stopExport = false;
            if (recoveryDataFile.Count <= 0)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_deletedatarecover_deletedatarecover_deletedatarecover_deletedatarecover_deletedatarecover_scan_data_start_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }

            // The enhancement manager is only created when at least one item is a photo. Otherwise
            // enhancedImageManager keeps whatever it already held, and ExportTaskNew's finally
            // block calls Quit on it if it is non-null.
            if (recoveryDataFile.Where(o => o.TitleParent == "Photos").Count() > 0)
            {
                enhancedImageManager = new EnhancedImageManager();
                isOpenEnhancedImage = enhancedImageManager.NeedOpenEnhancedImage();
                logger.Info(String.Format("is open enchanted image: {0}", isOpenEnhancedImage));
            }

            ExportDataCountGA();

            #region Register Limit
            // Unregistered copies never reach the device checks: the hardware check result is sent
            // with the register-limit message and the method returns.
            if (!DllWrapper.Weblog.Manager.Instance().IsRegsitered())
            {
                bool isJiTuo = EnhancedImageManager.CheckHardware();
                Messenger.Default.Send<bool>(isJiTuo, "RegisterLimitMessageForRecoverDevice");
                return;
            }
            // IsLimit starts false and is read back after the send, so the export stops only if
            // whatever handles the message has set it to true on this object.
            IsLimitMessage limitModel = new IsLimitMessage() { Id = TempInfoHelper.deviceSeril, IsLimit = false };
            logger.Info("More Data DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
            Protocols.SendShowRegisterLimitDialogMessage(limitModel);
            if (limitModel.IsLimit)
                return;
            #endregion
            // The same warning is shown in three cases: there is no current device, the device is
            // not in the DebugEnable state, or its serial differs from scanSearilKey ignoring
            // case. Exports therefore run only against the device that was scanned.
            if (_deviceManager.CurrentDevice == null)
            {
                logger.Info("_deviceManager.CurrentDevice == null");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.DebugEnable)
            {
                logger.Info("_deviceManager.CurrentDevice.Status error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            if (scanSearilKey.ToLower() != _deviceManager.CurrentDevice.Serial.ToLower())
            {
                logger.Info("_deviceManager.CurrentDevice.scanSearilKey error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            // Cancelling the folder picker ends the run without any message.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            var _result = folderBrowserDialog.ShowDialog();
            if (_result != System.Windows.Forms.DialogResult.OK)
                return;
            // Hyphens replace colons so the timestamp is a valid Windows folder name. Every run, a
            // retry included, gets its own folder under the picked path, the application name and
            // this timestamp.
            string dateNow = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            string scardPath = folderBrowserDialog.SelectedPath;
            string savePath = Path.Combine(scardPath, TSApplication.appConfig.Name, dateNow, "Device Data");
            // The sum of every selected item's Size. It is also passed to ExportTaskNew, which
            // forwards it to ProcessCopyAFile.
            long selectedTotleSize = 0;
            try
            {
                for (int z = 0; z < recoveryDataFile.Count; z++)
                {
                    selectedTotleSize += recoveryDataFile[z].Size;
                }
                logger.Info("More Data SelectedTotleSize:" + selectedTotleSize);
                // Free space is queried for savePath before that folder exists. If anything in
                // this block throws, the catch below only logs it and the export goes on without a
                // space check.
                var selectedDiskSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                logger.Info("More Data SelectedDiskSize:" + selectedDiskSize);
                // 10485760 bytes is 10 MiB kept in reserve: with 500 MiB free, any selection
                // larger than 490 MiB is refused.
                if (selectedTotleSize > (selectedDiskSize - 10485760))
                {
                    string path = string.Format(_view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(savePath));
                    OkMessageDialogCustom.ShowMessage(path, "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("More Data Start Recover Before:" + ex.ToString());
            }
            try
            {
                // 260 and 248 are the classic Windows limits for a full path and a directory name.
                // When the path is within them, the whole folder chain is created up front.
                if (savePath.Length < 260 && PathExtension.TSGetDirectoryName(savePath).Length < 248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }

                }
                else
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "ExportPathLong", "");
                    logger.Error("More Data SelectedPath too long");
                    // Confirming continues with savePath not yet created. Each category folder is
                    // created later in ExportTaskNew, and any file whose path is still too long
                    // falls into its too-long branch and stays in failedDataFile.
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_long"), "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error while checking or creating the folder aborts the run with an
                // invalid-location message.
                logger.Error("More Data SavePath:", ex);
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            // The dialog reads progress and count from this view model through bindings to
            // ExportValue and DialogExportCount, and its stop button runs StopRecoveryCommand. The
            // dialog field is what ExportTaskNew closes when it finishes or hits an IO error.
            dialog = new DataExportDialog();
            dialog.DataContext = this;
            dialog.SetBinding(DataExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(DataExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(DataExportDialog.StopCommandProperty, "StopRecoveryCommand");
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _gAManager.AsynSendGAReport("DeviceRecovery", "StartRecoveryDR", "");
            // The task starts before the modal dialog is shown, so the work runs while the dialog
            // blocks this thread. The continuation runs once the task ends, however it ended, and
            // opens the export folder through the shell unless isTryAgain is set at that moment.
            ExportTaskNew(savePath, selectedTotleSize, recoveryDataFile).ContinueWith(t =>
            {
                if (Directory.Exists(savePath))
                {
                    if (!isTryAgain)
                    {
                        Process.Start(savePath);
                    }
                }
            });
            // Blocks until the dialog is closed, which normally happens in ExportTaskNew's finally
            // block.
            WindowManager.ShowDialog(dialog);
        }
        /// <summary>
        /// Runs the export on a thread-pool task and returns that task. failedDataFile starts as a
        /// new copy of the whole input and items are removed as they succeed, so whatever remains
        /// at the end is what the retry prompt offers. Because the list is new, a previous
        /// failedDataFile passed in for a retry is not changed while this run iterates over it.
        /// </summary>
        public Task ExportTaskNew(string exportPath, long fileTotleSize, List<MoreDataFileInfo> exportDataFile)
        {
            logger.Info("exportDataFile count===>" + exportDataFile.Count);
            failedDataFile = new List<MoreDataFileInfo>();
            foreach (MoreDataFileInfo item in exportDataFile)
            {
                failedDataFile.Add(item);
            }
            string exportMediaPath = exportPath;
            // Reset at the start of each run; it is set again only when the user chooses to try
            // again in the completion prompt.
            isTryAgain = false;
            return Task.Factory.StartNew(() =>
            {
                DateTime startTime = DateTime.Now;
                DateTime endTime = DateTime.Now;
                try
                {
                    // Shared progress state is reset for each run. Because countStr restarts at 1,
                    // clash suffixes begin again from _1_ in every run.
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;

                    // Call history, contacts and messages are exported as whole sets by their own
                    // methods before the per-file loop, which skips these three categories.
                    List<MoreDataFileInfo> CallHistory = new List<MoreDataFileInfo>();
                    List<MoreDataFileInfo> Contacts = new List<MoreDataFileInfo>();
                    List<MoreDataFileInfo> Messages = new List<MoreDataFileInfo>();
                    foreach (MoreDataFileInfo item in exportDataFile)
                    {
                        if (item.TitleParent == "CallHistory")
                        {
                            CallHistory.Add(item);
                        }
                        else if (item.TitleParent == "Contacts")
                        {
                            Contacts.Add(item);
                        }
                        else if (item.TitleParent == "Messages")
                        {
                            Messages.Add(item);
                        }
                    }
                    if (CallHistory.Count > 0)
                    {
                        CallExportToCSV(exportPath, CallHistory);
                    }

                    if (Contacts.Count > 0)
                    {
                        // Contacts are ordered by ContactsNameNumber and then by ContactsName
                        // before they are written.
                        Contacts = Contacts.OrderBy(p => p.ContactsNameNumber).ThenBy(q => q.ContactsName).ToList();
                        ContactsExportToCSV(exportPath, Contacts);
                    }

                    if (Messages.Count > 0)
                    {
                        MessageExportToHtlm(exportPath, Messages);
                    }

                    logger.Info("Start More Data ExportTask! ");
                    // Besides running out of items, the loop ends early once stopExport is set,
                    // either by the stop command or by the IOException handler below.
                    for (int i = 0; i < exportDataFile.Count && !stopExport; i++)
                    {
                        string targetFile;
                        if (exportDataFile[i].TitleParent == "Contacts" || exportDataFile[i].TitleParent == "CallHistory" || exportDataFile[i].TitleParent == "Messages")
                        {
                            continue;
                        }
                        else
                        {
                            // The device file name becomes the local name, with invalid Windows
                            // file-name characters replaced by "_".
                            string fileName = exportDataFile[i].LocalPath.TSGetFileName();

                            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                            {
                                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                                    fileName = fileName.Replace(invalidChar.ToString(), "_");
                            }

                            // Each category gets a subfolder named after TitleParent, for example
                            // "...\Device Data\Video\clip.mp4".
                            string childFolder = exportDataFile[i].TitleParent;
                            targetFile = Path.Combine(exportMediaPath, childFolder, fileName);

                            // This folder creation sits outside the per-file try blocks, so an
                            // exception here ends the whole loop and is handled by the outer
                            // catches.
                            if (!Directory.Exists(Path.Combine(exportMediaPath, childFolder)))
                            {
                                Directory.CreateDirectory(Path.Combine(exportMediaPath, childFolder));
                            }
                            try
                            {
                                // On a name clash, "_<countStr>_1234567890" is inserted before the
                                // extension. countStr is shared by the whole run, so "a.jpg"
                                // becomes "a_1_1234567890.jpg" and the next clash of any file uses
                                // 2. Each renamed path is tested again until a free name is found.
                                string fileNameg = Path.GetFileNameWithoutExtension(targetFile);
                                string extensiong = Path.GetExtension(targetFile);
                                while (File.Exists(targetFile))
                                {
                                    string targetFileg = fileNameg + "_" + countStr + "_1234567890" + extensiong;
                                    targetFile = Path.Combine(exportMediaPath, childFolder, targetFileg);
                                    countStr++;
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("More Data Rename====>" + ex.ToString());
                            }

                            try
                            {
                                // An over-long path gets a shortened name. beginlength is 260
                                // minus the directory length minus 10, and the file name
                                // (extension included) is cut to that many characters before the
                                // extension is added again. With a 200-character directory, the
                                // name keeps 50 characters plus the extension. If the directory
                                // alone is too long, beginlength is negative, Substring throws,
                                // and the generic catch logs the error and skips the file.
                                if (targetFile.Length >= 260)
                                {
                                    string targetFileName1 = targetFile.TSGetFileName();
                                    string extensiong2 = Path.GetExtension(targetFile);
                                    logger.Info("Documnet file more path length:" + targetFile);
                                    int beginlength = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;
                                    targetFileName1 = targetFileName1.Substring(0, beginlength);
                                    targetFile = Path.Combine(PathExtension.TSGetDirectoryName(targetFile), targetFileName1 + extensiong2);
                                }

                                // Paths that still break either limit fall to the else branch,
                                // which only logs them, so the item stays in failedDataFile.
                                if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
                                {
                                    if (exportDataFile[i].TitleParent == "Photos")//照片
                                    {
                                        // Items flagged IsCacheFile are copied from a local
                                        // LocalPath with ProcessCopyAFile; all other photos are
                                        // pulled from the device through adb.
                                        bool isCacheFileExist = exportDataFile[i].IsCacheFile;
                                        if (isCacheFileExist)
                                        {
                                            string picFileName = Path.GetExtension(targetFile);
                                            // Cached files with a ".0" extension get
                                            // "_<exportedCount>.jpg" appended, so "thumb.0"
                                            // becomes "thumb.0_3.jpg" when three files have
                                            // already been exported.
                                            if (picFileName == ".0")
                                            {
                                                targetFile = targetFile + "_" + exportedCount + ".jpg";
                                                if (File.Exists(targetFile))
                                                {
                                                    logger.Info("targetFile is existe===>" + targetFile);
                                                }
                                                ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);

                                                // Success is judged by whether the target file
                                                // exists after the copy. DialogExportCount below
                                                // counts every cached photo handled, whether it was
                                                // exported or not.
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
                                            DialogExportCount += 1;

                                        }
                                        else
                                        {
                                            if (File.Exists(targetFile))
                                            {
                                                logger.Info("Recovery targetFile Photo is exist===>" + targetFile);
                                            }
                                            bool isExisted = false;
                                            // The file is first checked on the device. If it is
                                            // missing there, the same path with
                                            // "storage/emulated/0" replaced by
                                            // "/mnt/shell/emulated/0" is checked and pulled
                                            // instead. A pull result of 0 counts as success.
                                            _adbService.AdbCheckFileExisted(exportDataFile[i].LocalPath, ref isExisted);
                                            int isOk = 25;
                                            if (isExisted)
                                            {
                                                isOk = (int)_adbService.AdbPullFileWithTimeOut(exportDataFile[i].LocalPath, targetFile, 180000);
                                                if (isOk == 0)
                                                {
                                                    failedDataFile.Remove(exportDataFile[i]);
                                                    exportedCount++;
                                                    DialogExportCount += 1;
                                                }
                                            }
                                            else
                                            {
                                                logger.Info("exportDataFile[i].LocalPath===>" + exportDataFile[i].LocalPath);
                                                string oldPath = exportDataFile[i].LocalPath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");
                                                bool isOldPathExisted = false;
                                                _adbService.AdbCheckFileExisted(oldPath, ref isOldPathExisted);
                                                if (isOldPathExisted)
                                                {
                                                    int oldIsOk = (int)_adbService.AdbPullFileWithTimeOut(oldPath, targetFile, 180000);
                                                    if (oldIsOk == 0)
                                                    {
                                                        failedDataFile.Remove(exportDataFile[i]);
                                                        exportedCount++;
                                                        DialogExportCount += 1;
                                                    }
                                                    else
                                                    {
                                                        // The failure report carries both results; isOk
                                                        // still holds its initial value here because the
                                                        // first pull was never attempted.
                                                        SendExportFileDataFailedGa(isOk, oldIsOk);
                                                        logger.Info("newPath.LocalPath===>" + oldPath);
                                                        logger.Info("Recovery Replace Photo Scard Error===>" + oldIsOk);
                                                    }
                                                }

                                            }
                                        }
                                        // Called for every photo after the copy or pull attempt,
                                        // whether or not a file was produced.
                                        EnhancedImage(targetFile);
                                    }
                                    else if (exportDataFile[i].TitleParent == "Video")
                                    {
                                        // Videos are pulled without an existence check, first with
                                        // the Ex variant. On a non-zero result the rewritten
                                        // /mnt/shell path is tried with the plain pull, and if
                                        // that also fails both results are reported.
                                        int isOk = (int)_adbService.AdbPullFileWithTimeOutEx(exportDataFile[i].LocalPath, targetFile, 180000);
                                        if (isOk == 0)
                                        {
                                            failedDataFile.Remove(exportDataFile[i]);
                                            exportedCount++;
                                            DialogExportCount += 1;
                                        }
                                        else
                                        {
                                            string oldPath = exportDataFile[i].LocalPath.Replace("storage/emulated/0", "/mnt/shell/emulated/0");
                                            int oldIsOk = (int)_adbService.AdbPullFileWithTimeOut(oldPath, targetFile, 180000);
                                            if (oldIsOk == 0)
                                            {
                                                failedDataFile.Remove(exportDataFile[i]);
                                                exportedCount++;
                                                DialogExportCount += 1;
                                            }
                                            else
                                            {
                                                logger.Info("Recovery Replace Video Scard Error===>" + isOk);
                                                SendExportFileDataFailedGa(isOk, oldIsOk);
                                            }
                                            logger.Info("Recovery Video Scard Error===>" + isOk);
                                        }
                                    }
                                    else if (exportDataFile[i].TitleParent == "Documents" || exportDataFile[i].TitleParent == "Audio")
                                    {
                                        // Counted as exported as soon as ProcessCopyAFile returns
                                        // without throwing, including when it returned early
                                        // because stopExport was set.
                                        ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);
                                        failedDataFile.Remove(exportDataFile[i]);
                                        exportedCount++;
                                        DialogExportCount += 1;
                                    }
                                    else if (exportDataFile[i].TitleParent == "Messages attachments")
                                    {
                                        // Attachments are saved under their Title instead of the
                                        // device file name, so the clash renaming above does not
                                        // apply. An existing file with the same name gets its own
                                        // numbered suffix here.
                                        string dir = Path.GetDirectoryName(targetFile);
                                        string attachmentName = exportDataFile[i].Title;
                                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                                            attachmentName = attachmentName.Replace(invalidChar.ToString(), "_");
                                        targetFile = Path.Combine(dir, attachmentName);
                                        while (File.Exists(targetFile))
                                        {
                                            targetFile = Path.Combine(dir, Path.GetFileNameWithoutExtension(attachmentName) + "_" + countStr + "_1234567890" + Path.GetExtension(attachmentName));
                                            countStr++;
                                        }
                                        // Success is judged again by whether the file exists after
                                        // the copy, and DialogExportCount is incremented either
                                        // way.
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
                                        DialogExportCount += 1;
                                    }
                                }
                                else
                                {
                                    Execute.UIThreadBeginInvoke(() =>
                                    {
                                        logger.Info("More Data RecoveryPath too long");
                                        logger.Info("More Data targetFile.Length:" + targetFile + " length is " + targetFile.Length);
                                    });
                                }
                            }
                            catch (System.IO.IOException ex)
                            {
                                // An IO error on a single file is treated as the destination being
                                // lost. On the UI thread the dialogs are closed and a message is
                                // shown, stopExport is set so the loop ends, image enhancement is
                                // stopped and the running adb command is stopped. The progress
                                // step for this item still runs after the handler.
                                logger.Error("More Data IOException failed:" + ex.ToString(), ex);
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
                                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                    stopExport = true;
                                    StopEnchaceImage();
                                    _adbService.AdbCommandStop();

                                });
                            }
                            catch (Exception ex)
                            {
                                // Any other failure skips the progress update for this item and
                                // moves on to the next one.
                                logger.Error("More Data Export " + targetFile + " failed", ex);
                                continue;
                            }
                            // Progress after item i is (i + 1) / total × 99.99, where total
                            // includes the skipped categories. ExportValue is only ever raised
                            // here, so increments already added by ProcessCopyAFile are never
                            // lowered. With 4 items, ExportValue is at least 49.995 after the
                            // second one.
                            if (ExportValue < Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99)
                            {
                                if (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99 < 100)
                                {
                                    ExportValue = Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 99.99;
                                }
                                else
                                {
                                    logger.Info("More Data Export count i ===>" + i.ToString() + ";exportDataFile count===>" + exportDataFile.Count);
                                }
                            }
                            else if (ExportValue > 99.99)
                                ExportValue = 99.99;
                        }
                    }
                    // The bar reaches 100 only after the loop ends.
                    ExportValue = 100;
                    endTime = DateTime.Now;

                }
                catch (DirectoryNotFoundException ex)
                {
                    // The outer handlers catch errors from the three category exporters, from
                    // folder creation and from anything else outside the per-file try blocks.
                    // DirectoryNotFoundException derives from IOException, so its handler has to
                    // come first.
                    endTime = DateTime.Now;
                    logger.Error("ExportTaskNew DirectoryNotFoundException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    });

                }
                catch (System.IO.IOException ex)
                {
                    endTime = DateTime.Now;
                    logger.Error("ExportTaskNew System.IO.IOException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    });

                }
                catch (Exception ex)
                {
                    endTime = DateTime.Now;
                    logger.Error("More Data Export failed===>" + ex.ToString());
                }
                finally
                {
                    // The finally block runs on the worker thread, so every UI change is
                    // marshalled through Execute.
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
                    MessageBoxImage messageBox = MessageBoxImage.Warning;
                    bool partSuccess = false;
                    logger.Info("exportedCount count===>" + exportedCount.ToString());
                    string status = "F";
                    // The outcome maps to the status later passed to SendEnlargeGA. If every item
                    // was exported and the run was stopped, the status is "S" with the complete
                    // message; without a stop it is "F" with the success message. If none was
                    // exported (0 or -1) the status is "E". Anything in between is a partial
                    // result, "S" if stopped and "E" otherwise, and brings up the retry prompt.
                    if (exportedCount == exportDataFile.Count)
                    {
                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                            tip = _view.GetRDString("scan_export_complete");
                            status = "S";
                            messageBox = MessageBoxImage.Warning;
                        }
                        else
                        {
                            status = "F";
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "SuccessRecoveryDR");
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Information;
                        }
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "FailRecoveryDR");
                        tip = _view.GetRDString("scan_export_failed");
                        status = "E";
                        messageBox = MessageBoxImage.Warning;
                    }
                    else
                    {
                        partSuccess = true;
                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "StoppedRecoveryDR");
                            status = "S";
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishRecoveryDR", "PartRecoveryDR");
                            status = "E";
                        }
                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Warning;
                    }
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
                        // When isActivate is false the dialogs are still closed, but no result
                        // message is shown and so no retry is offered.
                        if (!isActivate)
                        {
                            return;
                        }
                        if (partSuccess)
                        {
                            // The prompt shows exportedCount and the number of items still in
                            // failedDataFile. Choosing Yes sets isTryAgain and calls
                            // StartRecoveryFun with only those items, which repeats every gate,
                            // the folder pick and the creation of a new timestamped folder.
                            string tip1 = string.Format(_view.GetRDString("export_part_data_tip1"), exportedCount, failedDataFile.Count);
                            string tip2 = "\n" + _view.GetRDString("export_part_data_tip2");
                            tip = tip1 + tip2;
                            MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("export_part_data_try_again"), _view.GetRDString("export_part_data_finish"), messageBox, System.Windows.Application.Current.MainWindow);
                            if (result == MessageBoxResult.Yes)
                            {
                                isTryAgain = true;
                                StartRecoveryFun(failedDataFile);
                            }
                        }
                        else
                        {
                            OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox, System.Windows.Application.Current.MainWindow);
                        }
                    });
                    // endTime is set at the end of the try block or in whichever catch ran, so
                    // this measures the whole run in seconds.
                    double runningTotalTime = (endTime - startTime).TotalSeconds;

                    int exportPhotosFileCount = exportDataFile.Where(o => o.TitleParent == "Photos").Count();
                    SendEnlargeGA(exportPhotosFileCount, runningTotalTime, status);
                    if (enhancedImageManager != null)
                    {
                        // Quit runs only after the report, so SendEnlargeGA can still read the
                        // manager's counts and TotalTime.
                        enhancedImageManager.Quit();
                    }
                }
            });
        }

        /// <summary>
        /// Sends up to two reports. The enhancement report is sent only when a manager exists and
        /// the run included photos; it joins status, photo count, enhanceable count, successful
        /// count and OS bitness with "/", for example "F/3/2/2/64". The timing report is always
        /// sent as "&lt;run seconds&gt;/&lt;manager TotalTime&gt;", using 0 for the second part
        /// when no report was built, for example "12.5/0".
        /// </summary>
        private void SendEnlargeGA(int exportPhotosFileCount, double runningtime, string status)
        {
            double totalEnlargeTime = 0;

            if (enhancedImageManager != null && exportPhotosFileCount > 0)
            {
                string bit = EnhancedImageManager.Is64BitOS() ? "64" : "32";
                string property = string.Format("{0}/{1}/{2}/{3}/{4}", status, exportPhotosFileCount, enhancedImageManager.GetCanEnhanceImageCount, enhancedImageManager.GetEnhanceSuccessfulCount, bit);
                _gAManager.AsynSendGAReport("Enlarge", "EnlargeExport", property);

                totalEnlargeTime = enhancedImageManager.TotalTime;
            }
            string s = string.Format("{0}/{1}", runningtime, totalEnlargeTime);
            logger.Info("export end running total time: " + s);
            _gAManager.AsynSendGAReport("Enlarge", "ExportTimeAll", s);
        }

        /// <summary>
        /// Copies a local file in chunks of 6 × 2048 × 1024 = 12,582,912 bytes, with both streams
        /// closed by the using blocks. Before each write it checks stopExport and, if set, returns
        /// and leaves a partial target file. An empty source writes nothing and leaves an empty
        /// target.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile, long Size)
        {
            using (FileStream fsRead = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fsWrite = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[6 * 2048 * 1024];
                    int hasRead = 0;
                    double oldPosition = 0;
                    hasRead = fsRead.Read(buffer, 0, buffer.Length);

                    while (hasRead > 0)
                    {
                        if (stopExport)
                        {
                            logger.Info("stopExport ExportValue===>" + ExportValue.ToString());
                            return;
                        }
                        fsWrite.Write(buffer, 0, hasRead);
                        // Each chunk adds 98 × (chunk bytes / source length) /
                        // selectedDataFile.Count to ExportValue, rounded to four decimals, unless
                        // the total would reach 99.99. A 24 MiB file with 4 selected items adds
                        // 12.25 for each 12 MiB chunk, 24.5 in all.
                        double eachTimeFileSize = fsWrite.Position - oldPosition;
                        if ((ExportValue + Math.Round(98 * (eachTimeFileSize / fsRead.Length) / selectedDataFile.Count, 4)) < 99.99)
                        {
                            ExportValue += Math.Round(98 * (eachTimeFileSize / fsRead.Length) / selectedDataFile.Count, 4);
                        }

                        oldPosition = fsWrite.Position;
                        hasRead = fsRead.Read(buffer, 0, buffer.Length);
                    }
                }
            }
        }


    }
}
