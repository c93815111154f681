/*
 * Selects every scanned category at once, and copies the chosen recovered items from their local
 * paths into a folder the user picks, reporting progress and the outcome. StartRecoveryFun runs
 * the checks, builds a progress dialog bound to this view model, starts ExportTaskNew on a
 * background task and then shows the dialog. ExportTaskNew copies each item through
 * ProcessCopyAFile, and the three share the fields stopExport, ExportValue, exportedCount,
 * DialogExportCount, countStr and dialog. stopExport is cleared when an export starts and is read
 * by both copy loops, so setting it ends the current chunk loop and the item loop.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using BusinessDataRecovery.Dialogs;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Manager;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using TS.UI;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        //全选
        public RelayCommand AllDataSelectedCommand
        {
            // The getter builds a new RelayCommand on each read. Parameter p is cast to bool? and
            // applied to every group whose slot in CheckDataListHelper.selectedDataList is
            // Visible: slot 0 covers wallpapers, GIFs, images, profile photos and stickers, slot 1
            // video, slot 2 audio and voice notes, and slot 3 documents. Categories with a zero
            // total are skipped, so their check state is left alone. The command is enabled only
            // while IsScaningComplete is true.
            get => new RelayCommand(p =>
            {
                try
                {
                    if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible)
                    {
                        if (WallPaperCountTotal > 0)
                        {
                            // The group's check state is set first, then DataSelectedCommand gets
                            // the same value with the matching "SelectedAll" key.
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

                    if (CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                    {
                        if (VideoCountTotal > 0)
                        {
                            VideoCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VideoSelectedAll"));
                        }
                    }
                    if (CheckDataListHelper.selectedDataList[2] == Visibility.Visible)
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
                    if (CheckDataListHelper.selectedDataList[3] == Visibility.Visible)
                    {
                        if (DocumentCountTotal > 0)
                        {
                            DocumentCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_DocumentSelectedAll"));
                        }
                    }
                    // Reply attachments belong to both slot 0 and slot 1, so they are toggled when
                    // either slot is visible, and only once when both are.
                    if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible || CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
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
                    // A failure is only logged, for example an index error when selectedDataList
                    // has fewer than four entries. Groups toggled before the failure stay toggled.
                    logger.Error("Business AllDataSelectedCommand Exception===>" + ex.ToString());
                }
            }, b => IsScaningComplete);
        }

        /// <summary>
        /// Shows modal dialogs, so it is expected to run on the UI thread. The checks run in this
        /// order: empty list, registration, usage limit, folder choice, free space and path length.
        /// Each early return leaves nothing copied.
        /// </summary>
        private void StartRecoveryFun(List<BusinessDataInfo> recoveryDataFile)
        {
            string savePath;

            SendExportCountGA();
            // Cleared before anything else so that a stop left over from an earlier export does
            // not end this one at its first item.
            stopExport = false;

            // An empty selection sends "Null" and shows a warning; any other selection sends
            // "HAVE" and goes on.
            if (recoveryDataFile.Count <= 0)
            {
                _gAManager.AsynSendGAReport("WAB", "RecoveryWAB", "Null");
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_businessdatarecovery_businessdatarecovery_businessdatarecovery_businessdatarecovery_businessdatarecovery_scan_data_start_tip"), "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                      System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                return;
            }
            _gAManager.AsynSendGAReport("WAB", "RecoveryWAB", "HAVE");
            string deviceSerial = string.Empty;


            #region 注册是否允许使用限制
            //注册是否允许使用限制
            if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out deviceSerial))
            {
                //购买页面时不会导致卡死
                DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "BusinessModel";
                //此功能会员独有，如果未注册或者时间到了，则弹出下面提示
                UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_Recover_Scan");
                //弹出注册窗口
                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            #endregion

            // The message goes out with IsLimit false, and the export goes on only if the flag is
            // still false after the send returns.
            IsLimitMessage isLimitMessage = new IsLimitMessage { Id = TempInfoHelper.deviceSeril, IsLimit = false };
            logger.Info("More Data DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
            Protocols.SendShowRegisterLimitDialogMessage(isLimitMessage);
            if (isLimitMessage.IsLimit)
            {
                return;
            }
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            DialogResult dialogResult = folderBrowserDialog.ShowDialog();
            // Cancelling the folder picker ends the export without any message.
            if (dialogResult != DialogResult.OK)
                return;
            // The time uses hyphens because colons are not allowed in Windows file names. Each
            // export gets its own time-stamped folder under the chosen folder and the application
            // name, ending in "WA Business".
            var nameStr = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            var filePath = folderBrowserDialog.SelectedPath;
            savePath = Path.Combine(filePath, TSApplication.appConfig.Name, nameStr, "WA Business");

            long selectedDataTotalSize = 0;
            try
            {
                for (int i = 0; i < recoveryDataFile.Count; i++)
                {
                    selectedDataTotalSize += recoveryDataFile[i].DataSize;
                }
                logger.Info("More Data SelectedTotleSize:" + selectedDataTotalSize);

                //获取所选硬盘的剩余空间
                long diskFreeSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);

                logger.Info("More Data SelectedDiskSize:" + diskFreeSpace);

                // The selection plus a 10 MiB margin (10,485,760 bytes) must fit in the free
                // space. With 500,000,000 bytes free the limit is 489,514,240, so a
                // 490,000,000-byte selection is refused.
                if (selectedDataTotalSize > diskFreeSpace - 10 * 1024 * 1024)
                {
                    string exportDeskLittle = string.Format(_view.GetRDString("businessdatarecovery_businessdatarecovery_scan_export_desk_little"), Path.GetPathRoot(savePath));
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(exportDeskLittle, "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                      System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure while summing sizes or reading free space is only logged. The export
                // then goes on without the space check.
                logger.Error("More Data Start Recover Before:" + ex.ToString());
            }
            try
            {
                // Follows the classic Windows limits: the full path must be under 260 characters
                // and its directory under 248. Only in that case is the folder created here.
                if (savePath.Length < 260 && PathExtension.TSGetDirectoryName(savePath).Length < 248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                }
                else
                {
                    logger.Error("More Data SelectedPath too long");
                    // With Yes the export goes on without creating the folder here.
                    // ExportTaskNew's per-category Directory.CreateDirectory later builds every
                    // missing parent level.
                    TS.UI.Controls.MessageBoxResult yesOrNo = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_scan_export_path_long"), "", _view.GetRDString("businessdatarecovery_btn_ok"), _view.GetRDString("btn_cancel"),
                                                                System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                    if (yesOrNo != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // If creating the folder throws, the export ends with an invalid-location warning.
                logger.Error("More Data SavePath:" + savePath + "===>" + ex.ToString());
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                      System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                return;
            }

            //开始恢复操作,弹出进度条弹窗，进度控制
            dialog = new BusinessExportDialog();
            // ExportValue drives the dialog's progress, DialogExportCount (bound by name) drives
            // its count, and StopRecoveryCommand drives its stop action.
            dialog.DataContext = this;
            dialog.SetBinding(BusinessExportDialog.ProgressValueProperty, nameof(ExportValue));
            dialog.SetBinding(BusinessExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(BusinessExportDialog.StopCommandProperty, nameof(StopRecoveryCommand));
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            _gAManager.AsynSendGAReport("WAB", "StartRecoveryWAB", "");
            // The task starts before the dialog is shown, so copying runs while the dialog is
            // open, and ExportTaskNew's finally block closes the dialog. The continuation runs
            // whatever the outcome and opens the export folder in the shell if that folder exists.
            var task = ExportTaskNew(savePath, selectedDataTotalSize, recoveryDataFile);
            task.ContinueWith(t =>
            {
                if (Directory.Exists(savePath))
                {
                    Process.Start(savePath);
                }
            });
            WindowManager.ShowDialog(dialog);
        }
        /// <summary>
        /// Does all the copying on a background task and returns that task. The shared counters are
        /// reset first; countStr starts at 1 and is not reset per item, so rename numbers keep
        /// rising across the whole export. The loop ends early once stopExport is set by the stop
        /// command or by the IOException handler below.
        /// </summary>
        public Task ExportTaskNew(string exportPath, long fileTotleSize, List<BusinessDataInfo> exportDataFile)
        {
            logger.Info("exportDataFile count===>" + exportDataFile.Count.ToString());
            string exportMediaPath = exportPath;

            return Task.Factory.StartNew(() =>
            {
                try
                {
                    ExportValue = 0;
                    exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;
                    logger.Info("Start More Data ExportTask! ");
                    for (int i = 0; i < exportDataFile.Count && !stopExport; i++)
                    {
                        string Name = exportDataFile[i].LocalPath.TSGetFileName();
                        // When the check finds an invalid file-name character, every invalid
                        // character in the name is replaced by "_".
                        if (Name.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (char c in Path.GetInvalidFileNameChars())
                            {
                                Name = Name.Replace(c.ToString(), "_");
                            }
                        }
                        // Each item goes into a subfolder named after its TitleParent, which is
                        // created the first time it is needed.
                        string typeTitleParent = exportDataFile[i].TitleParent;
                        string targetFile = System.IO.Path.Combine(exportMediaPath, $@"{typeTitleParent}", $"{Name}");
                        if (!Directory.Exists(System.IO.Path.Combine(exportMediaPath, $@"{typeTitleParent}")))
                        {
                            Directory.CreateDirectory(System.IO.Path.Combine(exportMediaPath, $@"{typeTitleParent}"));
                        }
                        try
                        {
                            //路径中已有文件
                            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(targetFile);
                            var extension = Path.GetExtension(targetFile);
                            // Existing files are never overwritten; the name gets a suffix
                            // instead. With countStr at 1 and photo.jpg present, the target
                            // becomes photo_1_1234567890.jpg. If that also exists, it becomes
                            // photo_2_1234567890.jpg.
                            while (File.Exists(targetFile))
                            {
                                var pjName = fileNameWithoutExtension + "_" + countStr.ToString() + "_1234567890" + extension;
                                targetFile = System.IO.Path.Combine(exportMediaPath, $@"{typeTitleParent}", $"{pjName}");

                                countStr++;
                            }
                        }
                        catch (Exception e_message)
                        {
                            logger.Error("Business More Data Rename====>" + e_message.ToString());
                        }
                        try
                        {
                            // The name is shortened so that the whole path stays under 260
                            // characters. With a 200-character directory, the name keeps its first
                            // 260 − 200 − 10 = 50 characters and the extension is appended.
                            if (targetFile.Length >= 260)
                            {
                                string newFileName = targetFile.TSGetFileName();
                                string newFileExtension = Path.GetExtension(targetFile);

                                logger.Info("Business file more path length:" + targetFile);

                                int length = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;//路径的长度数(注：磁盘上的路径长度不能超过260) 

                                //新的文件名
                                newFileName = newFileName.Substring(0, length);

                                targetFile = System.IO.Path.Combine(PathExtension.TSGetDirectoryName(targetFile), newFileName + newFileExtension);
                            }
                            // A path that is still too long is only logged from the UI thread, and
                            // the item is counted by neither counter.
                            if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
                            {
                                if (File.Exists(targetFile))
                                {
                                    logger.Info("Business else targetFile is existe===>" + targetFile);
                                }
                                // exportedCount rises only if the target exists after the copy,
                                // while DialogExportCount counts every attempt that passed the
                                // length check.
                                ProcessCopyAFile(exportDataFile[i].LocalPath, targetFile, fileTotleSize);
                                if (!File.Exists(targetFile))
                                {
                                    logger.Info("Business ProcessCopyAFile failed===>");
                                }
                                else
                                {
                                    exportedCount++;
                                }
                                DialogExportCount++;
                            }
                            else
                            {
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    logger.Info("Business More Data RecoveryPath too long");
                                    logger.Info($"Business More Data targetFile.Length:{targetFile} length is {targetFile.Length}");
                                });
                            }
                        }
                        catch (IOException e_message)
                        {
                            //不支持磁盘
                            logger.Error("Business More Data IOException failed:" + e_message.ToString(), e_message);
                            // On an I/O failure such as a removed disk, the export stops for good:
                            // the progress is shown as full, the dialogs close, a warning appears,
                            // stopExport is set and the ADB command is stopped.
                            Execute.OnUIThread(new Action(() =>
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
                                TS.UI.Controls.MessageBoxResult messageBoxResult = OkMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_scan_export_path_lost"), "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                              System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                                stopExport = true;
                                _adbService.AdbCommandStop();
                            }));
                        }
                        catch (Exception e_message)
                        {
                            // Any other failure skips the item, for example Substring getting a
                            // negative length when the directory alone is 250 characters or more.
                            // The continue also skips the progress update below.
                            logger.Error($"Business More Data Export {targetFile} failed", e_message);
                            continue;
                        }
                        // The progress only moves forward to (i + 1) / count × 100, and the final
                        // 100 is left for after the loop. With 4 items and ExportValue at 40 after
                        // item 2, it becomes 50. If the chunk progress has already passed that
                        // mark, the value is capped at 95.
                        if (ExportValue < Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 100)
                        {
                            if (Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 100 < 100)
                            {
                                ExportValue = Convert.ToDouble(i + 1) / Convert.ToDouble(exportDataFile.Count) * 100;
                            }
                            else
                            {
                                logger.Info("Business More Data Export count i ===>" + i.ToString() + ";exportDataFile count===>" + exportDataFile.Count.ToString());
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
                    // Setting 100 here and again in finally makes sure the bar completes on every
                    // path.
                    ExportValue = 100;

                }
                catch (DirectoryNotFoundException e_message)
                {
                    // This handler is listed before IOException, from which
                    // DirectoryNotFoundException derives, so a missing target folder reaches this
                    // handler.
                    logger.Error("Business ExportTaskNew DirectoryNotFoundException===>" + e_message.ToString());
                    Execute.OnUIThread(new Action(() =>
                    {
                        TS.UI.Controls.MessageBoxResult messageBoxResult = OkMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_scan_export_path_lost"), "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                              System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                    }));

                }
                catch (IOException e_message)
                {
                    logger.Error("Business ExportTaskNew IOException===>" + e_message.ToString());
                    Execute.OnUIThread(new Action(() =>
                    {
                        TS.UI.Controls.MessageBoxResult messageBoxResult = OkMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_scan_export_path_lost"), "", _view.GetRDString("businessdatarecovery_btn_ok"),
                                              System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                    }));
                }
                catch (Exception e_message)
                {
                    logger.Error("Business More Data Export failed===>" + e_message.ToString());
                }
                finally
                {
                    // Runs on the background thread whatever the outcome, and posts its UI work
                    // through Execute.
                    Execute.UIThreadBeginInvoke(new Action(() =>
                    {
                        if (okMessageDialog != null)
                        {
                            okMessageDialog.Close();
                            okMessageDialog = null;
                        }
                    }));
                    string tip = string.Empty;
                    ExportValue = 100;
                    var messageBox = System.Windows.MessageBoxImage.Warning;
                    logger.Info("Business exportedCount count===>" + this.exportedCount.ToString());
                    // All items copied means success, unless a stop was requested, in which case
                    // the result is reported as partial. None copied means failure, and any other
                    // count is partial. An empty list counts as full success because both values
                    // are 0.
                    if (this.exportedCount == exportDataFile.Count)
                    {
                        if (stopExport)
                        {
                            _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "PartRecoveryWC");
                            tip = _view.GetRDString("scan_export_complete");
                            messageBox = System.Windows.MessageBoxImage.Warning;
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "SuccessRecoveryWC");
                            tip = _view.GetRDString("scan_export_succeed");
                            messageBox = System.Windows.MessageBoxImage.Information;
                        }

                    }
                    else if (this.exportedCount == 0 || this.exportedCount == -1)
                    {
                        _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "FailRecoveryWC");
                        tip = _view.GetRDString("scan_export_failed");
                        messageBox = System.Windows.MessageBoxImage.Warning;
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WAB", "FinishRecoveryWAB", "PartRecoveryWC");
                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = System.Windows.MessageBoxImage.Warning;
                    }

                    // The progress dialog is closed before the result message so that the message
                    // is not hidden behind it.
                    Execute.UIThreadBeginInvoke(new Action(() =>
                    {
                        if (dialog != null)
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                        }
                        OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("businessdatarecovery_btn_ok"),
                               messageBox, System.Windows.Application.Current.MainWindow);
                    }));

                }
            });
        }

        //拷贝文件
        private void ProcessCopyAFile(string SourceFile, string TargetFile, long Size)
        {
            // Copies in chunks through a 12 MiB buffer. FileMode.Create replaces any file already
            // at the target. A zero-length source returns 0 on its first read, so the loop body
            // never runs and no division by the file length takes place.
            using (FileStream FileReader = new FileStream(SourceFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (FileStream FileWriter = new FileStream(TargetFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    byte[] fileLengthBuffer = new byte[12 * 1024 * 1024];
                    int fileLength = FileReader.Read(fileLengthBuffer, 0, fileLengthBuffer.Length);
                    double writeFileLenth = 0;
                    while (fileLength > 0)
                    {
                        // Checked before each write, so a stop takes effect within one chunk.
                        if (stopExport)
                        {
                            logger.Info("Business stopExport ExportValue===>" + ExportValue.ToString());
                            break;
                        }
                        FileWriter.Write(fileLengthBuffer, 0, fileLength);
                        //写入文件的大小
                        double increaseLength = FileWriter.Position - writeFileLenth;
                        // Each chunk adds its share of 98 points, split across
                        // selectedDataFile.Count items and rounded to 4 decimals. For a 24 MiB
                        // file with a count of 4, each 12 MiB chunk adds 98 × 0.5 / 4 = 12.25.
                        ExportValue += Math.Round(98 * (increaseLength / FileReader.Length) / selectedDataFile.Count, 4);
                        writeFileLenth = FileWriter.Position;
                        fileLength = FileReader.Read(fileLengthBuffer, 0, fileLengthBuffer.Length);
                    }
                }
            }
        }
    }
}
