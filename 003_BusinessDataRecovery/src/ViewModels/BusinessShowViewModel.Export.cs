/*
 * Exports the selected business data files to a folder the user picks, and keeps the per-category
 * check states in sync. StartRecoveryFun checks the selection, registration and usage limit, disk
 * space and path length, then opens a progress dialog bound to this view model's properties. It
 * runs ExportTaskNew in the background and opens the output folder once that task ends.
 * ExportTaskNew copies each file through ProcessCopyAFile; both add to ExportValue and check the
 * shared stopExport flag. AllDataSelectedCommand fans a single check state out to
 * DataSelectedCommand, once per non-empty category, and each call then runs ChangeAllDataSelected.
 */
using BusinessDataRecovery.Dialogs;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Manager;
using BusinessDataRecovery.Models;
using log4net;
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using TS.UI.Presentations;

namespace BusinessDataRecovery.ViewModels
{
    /// <summary>
    /// More Data
    /// </summary>
    public partial class BusinessShowViewModel : ViewModelBase
    {
        
        /// <summary>
        /// Entry point for an export. It returns early, without starting a task, when nothing is
        /// selected, the app is unregistered, the limit check sets IsLimit, the folder dialog is
        /// cancelled, space is short, the path is refused or the folder can't be made.
        /// </summary>
        private void StartRecoveryFun(List<BusinessDataInfo> recoveryDataFile)
        {
            SendExportCountGA();
            // The flag is reset before any early return so that a stop from an earlier run cannot
            // end this one. Both the copy loop and ProcessCopyAFile read it.
            stopExport = false;
            if (recoveryDataFile.Count <= 0)
            {
                _gAManager.AsynSendGAReport("WAB", "RecoveryWAB", "Null");
                TS.UI.Controls.MessageBoxResult resultt = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_data_start_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            _gAManager.AsynSendGAReport("WAB", "RecoveryWAB", "HAVE");
            string tip = string.Empty;
            // An unregistered app only raises the register message and ends here, so it never
            // reaches the folder dialog.
            if (DllWrapper.Weblog.Instance().IsRegsitered() == false)
            {
                AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            // IsLimit is read right after the send returns, so whatever handles the message must
            // set it during that call.
            Manager.IsLimitMessage message = new Manager.IsLimitMessage() { Id = Helper.TempInfoHelper.deviceSeril, IsLimit = false };
            logger.Info("More Data DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
            Manager.Protocols.SendShowRegisterLimitDialogMessage(message);
            if (message.IsLimit)
            {
                return;
            }
            System.Windows.Forms.FolderBrowserDialog m_Dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (m_Dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            string str;
            // The time part uses hyphens instead of colons, which are not allowed in Windows
            // folder names. Each run therefore gets a new folder: selected path, app name,
            // timestamp, then "WA Business".
            str = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            string selPath = m_Dialog.SelectedPath;
            string savePath = Path.Combine(selPath, TSApplication.appConfig.Name, str, "WA Business");
            // totleSize is also passed to ExportTaskNew. If the summing below throws, it keeps the
            // partial sum.
            long totleSize = 0;
            try
            {
                for (int i = 0; i < recoveryDataFile.Count; i++)
                {
                    totleSize += recoveryDataFile[i].DataSize;
                }
                logger.Info("More Data SelectedTotleSize:" + totleSize);
                long reSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                logger.Info("More Data SelectedDiskSize:" + reSize);
                // Keeps a 10 MiB reserve (10 * 1024 * 1024 bytes). For example, with 500 MiB free,
                // a 495 MiB selection is refused because 495 > 490.
                if (totleSize > (reSize - 10 * 1024 * 1024))
                {
                    TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), Path.GetPathRoot(savePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure while sizing or reading free space is only logged, and the export goes
                // on.
                logger.Error("More Data Start Recover Before:" + ex.ToString());
            }
            try
            {
                // 260 and 248 are the classic Windows limits for a full path and for a directory
                // name. The folder is created only when both hold.
                if (savePath.Length < 260 && savePath.TSGetDirectoryName().Length < 248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                }
                else
                {
                    logger.Error("More Data SelectedPath too long");
                    TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_long"), "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    // Answering Yes goes on without creating savePath here. ExportTaskNew later
                    // creates each category subfolder, including any missing parents.
                    if (result != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        //User Stop Recovery
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to create the folder, for example on an invalid drive, ends the run
                // before the dialog or task exists.
                logger.Error("More Data SavePath:" + savePath + "===>" + ex.ToString());
                TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            // dialog is a field because ExportTaskNew closes it from its finally block and from
            // the IOException handler.
            dialog = new BusinessExportDialog();
            dialog.DataContext = this;
            // The progress bar follows ExportValue, the counter follows DialogExportCount, and the
            // stop button runs StopRecoveryCommand. All three are set from the background task.
            dialog.SetBinding(BusinessExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(BusinessExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(BusinessExportDialog.StopCommandProperty, "StopRecoveryCommand");
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _gAManager.AsynSendGAReport("WAB", "StartRecoveryWAB", "");
            // The task is started before the dialog is shown, so copying and progress updates
            // begin while the dialog opens.
            Task autoTask = ExportTaskNew(savePath, totleSize, recoveryDataFile);
            // The continuation runs however the task ends, including after a stop or an error. It
            // opens the folder whenever the folder exists.
            autoTask.ContinueWith((Task t) =>
            {
                if (Directory.Exists(savePath))
                {
                    Process.Start(savePath);
                }
            });
            WindowManager.ShowDialog(dialog);
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        public Task ExportTaskNew(string exportPath, long fileTotleSize, List<BusinessDataInfo> exportDataFile)
        {
            logger.Info("exportDataFile count===>" + exportDataFile.Count);
            // Runs the copy loop on a thread-pool task. It sets the counters that the dialog
            // shows, then reports the outcome in a message box from its finally block.
            string exportMediaPath = exportPath;
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // Counters start from zero on every run. countStr starts at 1 and keeps rising
                    // across all files of the run, so rename numbers are not per file.
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;
                    logger.Info("Start More Data ExportTask! ");
                    // The loop also ends early once stopExport turns true, whether from the stop
                    // command or from the IOException handler below.
                    for (int i = 0; i < exportDataFile.Count && stopExport == false; i++)
                    {
                        // Invalid file name characters are each replaced with an underscore. For
                        // example, "a?b.jpg" becomes "a_b.jpg".
                        string fileName = exportDataFile[i].LocalPath.TSGetFileName();
                        if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (var c in Path.GetInvalidFileNameChars())
                            {
                                fileName = fileName.Replace(c.ToString(), "_");
                            }
                        }
                        // TitleParent names the subfolder the file goes into under the export
                        // path. That subfolder is created on first use.
                        string titleParent = exportDataFile[i].TitleParent;
                        string targetFile = Path.Combine(exportMediaPath, titleParent, fileName);
                        if (!Directory.Exists(Path.Combine(exportMediaPath, titleParent)))
                        {
                            Directory.CreateDirectory(Path.Combine(exportMediaPath, titleParent));
                        }
                        try
                        {
                            // A name clash is renamed until the name is free: photo.jpg becomes
                            // photo_3_1234567890.jpg when countStr is 3.
                            string targetNew = Path.GetFileNameWithoutExtension(targetFile);
                            string targetEXName = Path.GetExtension(targetFile);
                            // Loops until the name is free, bumping the shared countStr each time.
                            // Two clashes in a row therefore try _1_ and then _2_ when countStr
                            // starts at 1.
                            while (File.Exists(targetFile))
                            {
                                string tNameNew = targetNew + "_" + countStr.ToString() + "_1234567890" + targetEXName;
                                targetFile = Path.Combine(exportMediaPath, titleParent, tNameNew);
                                countStr++;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Business More Data Rename====>" + ex.ToString());
                        }
                        try
                        {
                            // Shortens an over-long name. The name is cut to 260 minus the
                            // directory length minus 10, and the extension is then added again.
                            // Example: a 200-character directory and a 70-character name give 271;
                            // the name is cut to 50 characters, and adding ".jpg" gives 255.
                            if (targetFile.Length >= 260)
                            {
                                string targetName = targetFile.TSGetFileName();
                                string targetEME = Path.GetExtension(targetFile);
                                logger.Info("Business file more path length:" + targetFile);
                                int canLengh = 260 - targetFile.TSGetDirectoryName().Length - 10;
                                // If the directory alone is longer than 250 characters, canLengh
                                // is negative and Substring throws. The general catch below then
                                // logs the error and skips this file.
                                targetName = targetName.Substring(0, canLengh);
                                targetFile = Path.Combine(targetFile.TSGetDirectoryName(), targetName + targetEME);
                            }
                            // This second check also catches a directory of 248 characters or
                            // more. Such a file is only logged and is not copied or counted, but
                            // the progress update below still runs for it.
                            if (targetFile.Length < 260 && targetFile.TSGetDirectoryName().Length < 248)
                            {
                                if (File.Exists(targetFile))
                                {
                                    logger.Info("Business else targetFile is existe===>" + targetFile);
                                }
                                // exportedCount counts only files found on disk after the copy,
                                // while DialogExportCount counts every attempt that reached the
                                // copy. The dialog shows attempts, and the final message uses
                                // exportedCount.
                                ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);
                                if (!File.Exists(targetFile))
                                {
                                    logger.Info("Business ProcessCopyAFile failed===>");
                                }
                                else
                                {
                                    exportedCount++;
                                }
                                DialogExportCount = DialogExportCount + 1;
                            }
                            else
                            {
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    logger.Info("Business More Data RecoveryPath too long");
                                    logger.Info("Business More Data targetFile.Length:" + targetFile + " length is " + targetFile.Length);
                                });
                            }
                        }
                        catch (System.IO.IOException ex)
                        {
                            // An I/O error, such as a lost target drive, closes the dialogs and
                            // shows the path-lost message. It sets stopExport, so the loop ends
                            // after this item, and asks the adb service to stop.
                            logger.Error("Business More Data IOException failed:" + ex.ToString(), ex);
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
                                TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                                stopExport = true;
                                _adbService.AdbCommandStop();
                            });
                        }
                        catch (Exception ex)
                        {
                            // Any other per-file error skips the progress update and moves to the
                            // next file.
                            logger.Error("Business More Data Export " + targetFile + " failed", ex);
                            continue;
                        }
                        // After each file, progress is raised to that file's share of the whole.
                        // With 4 files, the values are 25, 50 and 75. The last step, 100, is only
                        // logged, because 100 is set after the loop. If the byte-based increments
                        // have already pushed ExportValue past both that share and 95, it is held
                        // at 95.
                        if (ExportValue < (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 100)
                        {
                            if ((Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 100 < 100)
                            {
                                ExportValue = (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count)) * 100;
                            }
                            else
                            {
                                logger.Info("Business More Data Export count i ===>" + i.ToString() + ";exportDataFile count===>" + exportDataFile.Count.ToString());
                            }
                        }
                        else if (ExportValue > 95)
                        {
                            ExportValue = 95;
                        }
                    }
                    // Reached only when the loop finishes without an exception escaping to the
                    // handlers below.
                    ExportValue = 100;
                }
                catch (System.IO.DirectoryNotFoundException ex)
                {
                    // These outer handlers catch errors raised outside the per-file try blocks,
                    // such as creating the subfolder. They end the whole loop.
                    logger.Error("Business ExportTaskNew DirectoryNotFoundException===>" + ex.ToString());
                    Execute.OnUIThread(() =>
                    {
                        TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    });
                }
                catch (IOException ex)
                {
                    logger.Error("Business ExportTaskNew System.IO.IOException===>" + ex.ToString());
                    //生成一个 IOException，如果有 I/O 错误（如发生指定路径丢失）。
                    Execute.OnUIThread(() =>
                    {
                        TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    });
                }
                catch (Exception ex)
                {
                    logger.Error("Business More Data Export failed===>" + ex.ToString());
                }
                finally
                {
                    // The finally block runs in every case. It closes any open OK message dialog
                    // on the UI thread and then builds the result message.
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
                    logger.Info("Business exportedCount count===>" + exportedCount.ToString());
                    // Equal counts mean success, unless a stop was requested, in which case the
                    // result is reported as partial. An empty list gives 0 == 0 and so also takes
                    // this branch.
                    if (exportedCount == exportDataFile.Count)
                    {
                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "PartRecoveryWC");
                            tip = _view.GetRDString("scan_export_complete");
                            messageBox = MessageBoxImage.Exclamation;
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "SuccessRecoveryWC");
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Asterisk;
                        }
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        // No file copied at all is reported as a failure. Any count between none
                        // and all is reported as partial below.
                        _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "FailRecoveryWC");
                        tip = _view.GetRDString("scan_export_failed");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "PartRecoveryWC");
                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    // Closing the progress dialog and showing the result are queued together on
                    // the UI thread. This lets the message appear after the dialog is gone.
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
                        UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox, Application.Current.MainWindow);
                    });
                }
            });
        }

        /// <summary>
        /// Copies the file in 12 MiB chunks. FileMode.Create overwrites any existing target. A stop
        /// request is checked before each chunk is written, and returning then leaves the partly
        /// written target on disk. An empty source never enters the loop, so it yields an empty
        /// target and no division by its zero length.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile, long Size)
        {
            using (FileStream src = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream targetSr = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[12 * 1024 * 1024];
                    int n = src.Read(buffer, 0, buffer.Length);
                    double before = 0;
                    while (n > 0)
                    {
                        if (stopExport)
                        {
                            logger.Info("Business stopExport ExportValue===>" + ExportValue.ToString());
                            return;
                        }
                        targetSr.Write(buffer, 0, n);
                        // current is the number of bytes written by this chunk, measured from the
                        // stream position rather than from n.
                        var current = targetSr.Position - before;
                        // Each chunk adds its share of 98, split over the selectedDataFile count.
                        // Example: with 4 selected files, copying one whole file adds 98 * 1 / 4 =
                        // 24.5. The value is rounded to 4 decimals on each step.
                        ExportValue += Math.Round(98.0 * (current / src.Length) / selectedDataFile.Count, 4);
                        before = targetSr.Position;
                        n = src.Read(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        #region 导出选中的数据

        #region 批量选中取消

        /// <summary>
        /// All Data Selected Command
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                // Each read of this property builds a new command. It can run only after scanning
                // is complete.
                return new RelayCommand(p =>
                {
                    try
                    {
                        // selectedDataList decides which groups take part. Entry 0 covers
                        // wallpaper, GIFs, images, profile photos and stickers; 1 covers video; 2
                        // covers audio and voice notes; 3 covers documents. Only categories with a
                        // non-zero total are changed.
                        if (CheckDataListHelper.selectedDataList[0] == 0)
                        {
                            if (WallPaperCountTotal > 0)
                            {
                                // The parameter is cast to a nullable bool, so a null parameter
                                // sets an indeterminate state. A non-bool parameter makes the cast
                                // throw, and the catch below logs it.
                                WallPaperCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_WallPaperSelectedAll"));
                            }
                            if (AnimatedGifsCountTotal > 0)
                            {
                                AnimatedGifsCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_AnimatedGifsSelectedAll"));
                            }
                            if (ImagesCountTotal > 0)
                            {
                                ImagesCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ImagesSelectedAll"));
                            }
                            if (ProfilePhotosCountTotal > 0)
                            {
                                ProfilePhotosCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ProfilePhotosSelectedAll"));
                            }
                            if (StickersCountTotal > 0)
                            {
                                StickersCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_StickersSelectedAll"));
                            }
                        }
                        if (CheckDataListHelper.selectedDataList[1] == 0)
                        {
                            if (VideoCountTotal > 0)
                            {
                                VideoCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VideoSelectedAll"));
                            }
                        }
                        if (CheckDataListHelper.selectedDataList[2] == 0)
                        {
                            if (AudioCountTotal > 0)
                            {
                                AudioCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_AudioSelectedAll"));
                            }
                            if (VoiceNotesCountTotal > 0)
                            {
                                VoiceNotesCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VoiceNotesSelectedAll"));
                            }
                        }
                        if (CheckDataListHelper.selectedDataList[3] == 0)
                        {
                            if (DocumentCountTotal > 0)
                            {
                                DocumentCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_DocumentSelectedAll"));
                            }
                        }
                        // Reply attachments follow whenever group 0 or group 1 is in play.
                        if (CheckDataListHelper.selectedDataList[0] == 0 || CheckDataListHelper.selectedDataList[1] == 0)
                        {
                            if (ReplyAttachmentsCountTotal > 0)
                            {
                                ReplyAttachmentsCheckState = (bool?)p;
                                DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ReplyAttachmentsSelectedAll"));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception stops the remaining categories. Categories already set keep
                        // their new state.
                        logger.Error("Business AllDataSelectedCommand Exception===>" + ex.ToString());
                    }
                }, b => IsScaningComplete);
            }
        }

        #endregion

        #region 选中取消数据

        /// <summary>
        /// Data Selected Command
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                // Expects a Tuple of the check state and a category tag. Any other parameter makes
                // the cast throw, and the catch below logs it.
                return new RelayCommand(p =>
                {
                    try
                    {
                        var t = (Tuple<bool?, string>)p;
                        bool? bolChecked = t.Item1;
                        string strTag = t.Item2;
                        // Each tag sets every item of one category, then sets its entry in
                        // selecteCheckListInfos and its SelectedState. An unknown tag changes
                        // nothing but still reaches ChangeAllDataSelected.
                        if (strTag == "data_WallPaperSelectedAll")
                        //相片
                        {
                            foreach (var item in WallPaperClassification.AllDataFileInfos)
                            {
                                // Only items whose state differs are assigned, so items already in
                                // the target state are left untouched.
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            // If no entry has this DataName, FirstOrDefault returns null and the
                            // assignment throws. The catch then logs it and ChangeAllDataSelected
                            // is skipped.
                            selecteCheckListInfos.Where(c => c.DataName == "WallPaper").FirstOrDefault().IsSelected = bolChecked;
                            WallPaperSelectedState = bolChecked;
                        }
                        else if (strTag == "data_AnimatedGifsSelectedAll")
                        //相片
                        {
                            foreach (var item in AnimatedGifsClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "AnimatedGifs").FirstOrDefault().IsSelected = bolChecked;
                            AnimatedGifsSelectedState = bolChecked;
                        }
                        else if (strTag == "data_ImagesSelectedAll")
                        //相片
                        {
                            foreach (var item in ImagesClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "Images").FirstOrDefault().IsSelected = bolChecked;
                            ImagesSelectedState = bolChecked;
                        }
                        else if (strTag == "data_ProfilePhotosSelectedAll")
                        //相片
                        {
                            foreach (var item in ProfilePhotosClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "ProfilePhotos").FirstOrDefault().IsSelected = bolChecked;
                            ProfilePhotosSelectedState = bolChecked;
                        }
                        else if (strTag == "data_ReplyAttachmentsSelectedAll")
                        {
                            foreach (var item in ReplyAttachmentsClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "ReplyAttachments").FirstOrDefault().IsSelected = bolChecked;
                            ReplyAttachmentsSelectedState = bolChecked;
                        }
                        else if (strTag == "data_StickersSelectedAll")
                        {
                            foreach (var item in StickersClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "Stickers").FirstOrDefault().IsSelected = bolChecked;
                            StickersSelectedState = bolChecked;
                        }
                        else if (strTag == "data_VoiceNotesSelectedAll")
                        {
                            foreach (var item in VoiceNotesClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "VoiceNotes").FirstOrDefault().IsSelected = bolChecked;
                            VoiceNotesSelectedState = bolChecked;
                        }
                        else if (strTag == "data_VideoSelectedAll")
                        {
                            foreach (var item in VideoClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = bolChecked;
                            VideoSelectedState = bolChecked;
                        }
                        else if (strTag == "data_AudioSelectedAll")
                        {
                            foreach (var item in AudioClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = bolChecked;
                            AudioSelectedState = bolChecked;
                        }
                        else if (strTag == "data_DocumentSelectedAll")
                        {
                            foreach (var item in DocumentClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bolChecked)
                                {
                                    item.IsChecked = bolChecked;
                                }
                            }
                            selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = bolChecked;
                            DocumentSelectedState = bolChecked;
                        }
                        // Runs after any single category change, so the overall selection reflects
                        // the new state.
                        ChangeAllDataSelected();
                    }
                    catch (Exception ex)
                    {
                        // The item states set before the error stay as they are.
                        logger.Error("Business CheckBox Tree Exception===>" + ex.ToString());
                    }
                }, b => IsScaningComplete);
            }
        }

        #endregion

        #endregion
    }
}
