/*
 * Copies attachment files from the connected Android device into local folders, keeps each
 * category's file list ordered by size, runs the backup analysis and serves the selection and stop
 * commands of the results view. FindFiles walks a device directory tree breadth first and hands
 * each copied file to BinaryInsertSort, which keeps the parent's Children in descending size
 * order. The downloadFileSize that FindFiles grows feeds the estimate in GetRemainTime.
 * WhatsAppDataAnalysis clears the stop flags, waits for a device, then runs the database and
 * attachment-folder tasks side by side and blocks until both end. StopScanFun raises stopPullFile,
 * which the copy and sort loops poll. The selection commands push checkbox state from the whole
 * view down to categories, folders and files, keeping selectedChatsessions and selectedFiles in
 * step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using AndroidProc;
using AppService.Core;
using AppService.Messenger;
using TS.UI.Controls;
using TS.UI.Presentations;
using WhatsApp.Helper;
using WhatsApp.Dialogs;
using WhatsApp.Manager;
using WhatsApp.Models;
using DeleteDataRecover.Helper;
using AppService.Message2;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace WhatsApp.ViewModels
{
    public partial class WhatsAppDataViewModel : BaseViewModel
    {
        #region 查找文件
        /// <summary>
        /// Copies every file under dirInfo into the local folder path and lists each one under
        /// parentInfo on a background task, updating the per-category counters as it goes.
        /// Directories are visited breadth first through a queue. Each file is skipped if it is a
        /// .nomedia marker, if its device path is already listed, or if no local copy exists after
        /// the transfer.
        /// </summary>
        private Task FindFiles(AdbService adb, AttachmentInfo parentInfo, AndroidDirectoryInfo dirInfo, string path)
        {
            // The folder is created synchronously, before the task starts, so every local path
            // built inside the task has an existing parent.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The returned task is the only handle the caller has for waiting on this walk; the
            // method itself returns before any file is copied.
            return Task.Factory.StartNew(() =>
            {
                logger.Info("Find Files get " + parentInfo.Title + " child files task Start.");
                // The breadth-first queue starts with the root directory; each pass takes one
                // directory, queues its subdirectories and then processes its files.
                Queue<AndroidDirectoryInfo> queue = new Queue<AndroidDirectoryInfo>();
                queue.Enqueue(dirInfo);
                while (queue.Count > 0)
                {
                    // stopPullFile is checked at three depths (per directory, while queuing
                    // subdirectories and per file), so a stop request ends the walk without
                    // waiting for the current directory to finish.
                    if (stopPullFile)
                    {
                        logger.Info("FindFiles===>Stop pull file!");
                        break;
                    }
                    AndroidDirectoryInfo tmp = queue.Dequeue();
                    
                    if (tmp.ChildDirectories != null)
                    {
                        foreach (var child in tmp.ChildDirectories)
                        {
                            if (!stopPullFile)
                            {
                                queue.Enqueue(child);
                            }
                            else 
                            {
                                break;
                            }
                        }
                    }

                    // A directory with no files adds nothing, so a category folder that holds only
                    // empty subdirectories never reaches AttachmentFolder.
                    if (tmp.ChildFiles != null && tmp.ChildFiles.Count > 0)
                    {
                        // The category node is added once, on its first directory that has files,
                        // and before any file is copied, so it appears even if every file is later
                        // skipped.
                        if (!AttachmentFolder.Contains(parentInfo))
                        {
                            AttachmentFolder.Add(parentInfo);
                        }

                        foreach (var item in tmp.ChildFiles)
                        {
                            try
                            {
                                if (stopPullFile)
                                {
                                    logger.Info("FindFiles===>Stop pull file!");
                                    break;
                                }
                                // The local name keeps only the file name from the device path, so
                                // same-named files from different device subdirectories map to the
                                // same local path.
                                var localPath = Path.Combine(path, Helper.PathExtension.TSGetFileName(item.Name));
                                // The test is on the lowercased name, so ".NoMedia" is skipped as
                                // well; the file is never copied.
                                if (item.Name.ToLower().Contains(".nomedia"))
                                {
                                    continue;
                                }
                                //去重
                                if (parentInfo.Children!=null&&parentInfo.Children.Count>0)
                                {
                                    // Duplicates are found by device path (Path holds item.Name),
                                    // not by local name, so a file met twice in the walk is copied
                                    // and counted only once.
                                    var fileRepeat = parentInfo.Children.FirstOrDefault(p => p.Path == item.Name);
                                    if (fileRepeat!=null)
                                    {
                                        continue;
                                    }
                                }
                                //若路径长度大于260时，将文件更名为较短名称，防止后续删除时报错
                                if (localPath.Length >= 260)
                                {
                                    // Only the file name is shortened; the folder part of the path
                                    // stays as it is.
                                    string fileName = Path.GetFileName(localPath);
                                    // The first ten characters are kept and "_renamed" plus the
                                    // original extension is added, for example
                                    // "abcdefghijklmnop.jpg" becomes "abcdefghij_renamed.jpg".
                                    fileName = fileName.Remove(10) + "_renamed" + Path.GetExtension(localPath);
                                    localPath = Path.Combine(path, fileName);
                                    logger.Info("FindFiles===>The file name is longer than 260 characters and rename to " + localPath);
                                }
                                // localPath is passed by ref, so the path recorded below is
                                // whatever GetFileFromDevice leaves in it, not always the one
                                // built above.
                                GetFileFromDevice(item.Name, ref localPath);
                                // A file that could not be copied is left out of the list and out
                                // of the counters.
                                if (!File.Exists(localPath))
                                {
                                    continue;
                                }
                                // Size is read from the local copy and ExtensionName is the local
                                // extension without its dot, for example ".jpg" gives "jpg".
                                AttachmentInfo info = new AttachmentInfo
                                {
                                    Parent = parentInfo,
                                    Path = item.Name,
                                    Title = Helper.PathExtension.TSGetFileName(item.Name),
                                    IsFolder = false,
                                    CreateTime = item.Time,
                                    LocalPath = localPath,
                                    Size = new FileInfo(localPath).Length,
                                    ExtensionName = Path.GetExtension(localPath).Trim(new char[] { '.' })
                                };

                                // Children is kept in descending order of Size; larger files come
                                // first.
                                if (!stopPullFile)
                                {
                                    if (parentInfo.Children == null)
                                    {
                                        parentInfo.Children = new AsyncObservableCollection<AttachmentInfo>();
                                    }
                                    // With two or more existing entries the binary search is used;
                                    // the one- and zero-entry cases are handled directly below.
                                    if (parentInfo.Children.Count > 1)
                                    {
                                        BinaryInsertSort(info, parentInfo);
                                    }
                                    else if (parentInfo.Children.Count > 0)
                                    {
                                        // With a single entry, an equal or larger file goes in
                                        // front of it, for example existing 40 and new 40 gives
                                        // [40(new), 40].
                                        if (parentInfo.Children[0].Size <= info.Size)
                                        {
                                            parentInfo.Children.Insert(0, info);
                                        }
                                        else
                                        {
                                            parentInfo.Children.Add(info);
                                        }
                                    }
                                    else if (parentInfo.Children.Count == 0)
                                    {
                                        parentInfo.Children.Add(info);
                                    }
                                }

                                // downloadFileSize is the running total of bytes copied;
                                // GetRemainTime subtracts it from the media size to estimate what
                                // is left.
                                downloadFileSize += info.Size;
                                #region 查找文件统计
                                // AttachmentCountTotal mirrors AttachmentCount after every file,
                                // so both always hold the same number.
                                AttachmentCount++;
                                AttachmentCountTotal = AttachmentCount;
                                // The category is chosen by substring tests on the local folder
                                // path in this order, so the first category name found in the path
                                // wins and a path that matches none changes only the total.
                                if (path.Contains("WallPaper"))
                                {
                                    WallPaperCount++;
                                    WallPaperSearchCount = WallPaperCount;
                                }
                                else if (path.Contains("WhatsApp Animated Gifs"))
                                {
                                    AnimatedGifsCount++;
                                    AnimatedGifsSearchCount = AnimatedGifsCount;
                                }
                                else if (path.Contains("WhatsApp Audio"))
                                {
                                    AudioCount++;
                                    AudioSearchCount = AudioCount;
                                }
                                else if (path.Contains("WhatsApp Documents"))
                                {
                                    DocumentsCount++;
                                    DocumentsSearchCount = DocumentsCount;
                                }
                                else if (path.Contains("WhatsApp Images"))
                                {
                                    ImagesCount++;
                                    ImagesSearchCount = ImagesCount;
                                }
                                else if (path.Contains("WhatsApp Profile Photos"))
                                {
                                    ProfilePhotosCount++;
                                    ProfilePhotosSearchCount = ProfilePhotosCount;
                                }
                                else if (path.Contains("WhatsApp Stickers"))
                                {
                                    StickersCount++;
                                    StickersSearchCount = StickersCount;
                                }
                                else if (path.Contains("WhatsApp Video"))
                                {
                                    VideoCount++;
                                    VideoSearchCount = VideoCount;
                                }
                                else if (path.Contains("WhatsApp Voice Notes"))
                                {
                                    VoiceNotesCount++;
                                    VoiceNotesSearchCount = VoiceNotesCount;
                                }
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                // A failure on one file is logged, marks the backup folder for
                                // cleaning, and lets the loop move on to the next file.
                                needCleanBackupFolder = true;
                                logger.Error("FindFiles exception", ex);
                            }
                        }
                    }
                }
                logger.Info("Find Files get " + parentInfo.Title + " child files task End.");
            });
        }

        /// <summary>
        /// 二分插入分叠排序
        /// </summary>
        /// <param name="fileAttachmentInfo"></param>
        /// <param name="parentInfo"></param>
        private void BinaryInsertSort(AttachmentInfo fileAttachmentInfo, AttachmentInfo parentInfo)
        {
            //二分插入分叠排序
            //先确定排序
            int maxIndex = parentInfo.Children.Count;
            // The search window is [tmpStartIndex, startIndex] over the descending list; it starts
            // as the whole list, for example [0, 2] for three children.
            int startIndex = maxIndex > 1 ? (maxIndex - 1) : 0;
            // midIndex rounds up, so it always lands strictly inside the window's upper part and
            // the window shrinks on every pass.
            int tmpStartIndex = 0, midIndex = 0;
            // -1 means nothing to insert: either the item was already appended to the end, or the
            // loop was stopped before a position was found.
            int targetIndex = -1;
            // Worked example with sizes [50, 30, 10] and a new size 20: mid = 0 + (2 - 0 + 1) / 2
            // = 1; 20 is less than 30 so tmpStartIndex becomes 1; the window [1, 2] now spans one
            // step, 20 is at least 10, and the target is index 2, giving [50, 30, 20, 10].
            while (tmpStartIndex < startIndex)
            {
                // When stopping, the method leaves with targetIndex still -1, so the file is not
                // placed in Children.
                if (stopPullFile)
                {
                    logger.Info("BinaryInsertSort===>Stop Sort file!");
                    break;
                }

                // The window is [tmpStartIndex, startIndex], and with rounding up, [0, 1] gives
                // mid 1 and [0, 2] also gives mid 1.
                midIndex = tmpStartIndex + (startIndex - tmpStartIndex + 1) / 2;//二分下逼近用

                // An item at least as large as the middle entry belongs at or before it, so the
                // upper bound moves down to mid.
                if (fileAttachmentInfo.Size >= parentInfo.Children[midIndex].Size)
                {
                    startIndex = midIndex;
                }

                if (fileAttachmentInfo.Size < parentInfo.Children[midIndex].Size)
                {
                    tmpStartIndex = midIndex;
                }

                // When both ends of the window hold the same size, the window holds only equal
                // sizes and the search can finish at once: an item at least that size goes to the
                // front of the run, and a smaller one goes after it.
                if (parentInfo.Children[tmpStartIndex].Size == parentInfo.Children[startIndex].Size)
                {
                    if (fileAttachmentInfo.Size >= parentInfo.Children[tmpStartIndex].Size)
                    {
                        targetIndex = tmpStartIndex;
                    }
                    else if (fileAttachmentInfo.Size < parentInfo.Children[startIndex].Size)
                    {
                        // If the run reaches the last index, the smaller item is appended to the
                        // end instead of inserted, for example sizes [30, 30] with a new 10 gives
                        // [30, 30, 10].
                        if (startIndex + 1 > (maxIndex - 1))
                        {
                            targetIndex = -1;
                            parentInfo.Children.Add(fileAttachmentInfo);
                        }
                        else
                        {
                            targetIndex = startIndex + 1;
                        }

                    }
                    break;
                }

                //证明tmpStartIndex和startIndex相差为1，此时目标值一定会处于这两个值之间，则可以直接计算为插入值
                if ((startIndex - tmpStartIndex) <= 1)
                {
                    // Adjacent bounds: an item at least the size of the upper entry goes before
                    // it; otherwise an item at least the lower entry's size takes the lower
                    // entry's slot; otherwise it goes after the lower entry.
                    if (fileAttachmentInfo.Size >= parentInfo.Children[tmpStartIndex].Size)
                    {
                        targetIndex = tmpStartIndex;
                    }
                    else if (fileAttachmentInfo.Size >= parentInfo.Children[startIndex].Size)
                    {
                        targetIndex = startIndex;
                    }
                    else if (fileAttachmentInfo.Size < parentInfo.Children[startIndex].Size)//针对顺序排序时，需要将数据添加到最后一位
                    {
                        // For sizes [50, 30, 10] and a new 5, the window ends at [1, 2], 5 is
                        // below 10, and since index 3 is past the last index the item is appended.
                        if (startIndex + 1 > (maxIndex - 1))
                        {
                            targetIndex = -1;
                            parentInfo.Children.Add(fileAttachmentInfo);
                        }
                        else
                        {
                            targetIndex = startIndex + 1;
                        }

                    }

                    break;
                }
            }
            // A found position shifts the entry there and all later ones down by one, which keeps
            // the list in descending order.
            if (targetIndex != -1)
            {
                parentInfo.Children.Insert(targetIndex, fileAttachmentInfo);
            }
        }

        #endregion

        #region 分析备份文件


        #region 备份分析====>top
        /// <summary>
        /// Runs the whole analysis on the calling thread and returns false only when the backup
        /// folder or the device's subfolder is missing. A cancelled run returns true without
        /// sending reports or setting ScanComplete.
        /// </summary>
        private bool WhatsAppDataAnalysis()
        {
            // All four flags are cleared first so that a stop left over from an earlier run does
            // not end this one at once.
            Stopping = false;
            needCleanBackupFolder = false;
            stopAnalysisDB = false;
            stopPullFile = false;

            //分析前，先检测设备是否为连接状态
            while (ConnectManager.GetInstance().GetCurrentInfo() == null)
            {
                // The loop has no time limit; it blocks here, checking every 100 ms, until a
                // device is connected.
                logger.Info("WhatsAppDataAnalysis===>Wait for device reconnected");
                Thread.Sleep(100);
            }
            var info = ConnectManager.GetInstance().GetCurrentInfo();
            if (info != null)
            {
                logger.Info("WhatsAppDataAnalysis===>Get device state " + info.Status.ToString());
            }
            if (info?.Model != null)
            {
                DeviceModel = info.Model;
                // The device details are joined with slashes in the order
                // Manufacture/Model/OSVersion/Vid/Pid.
                getFileDeviceInfo = $"{info.Manufacture}/{info.Model}/{info.OSVersion}/{info.Vid}/{info.Pid}";

                // The same five values are stored as Label1 to Label5, in the same order as
                // getFileDeviceInfo.
                _gaKeyValues = new Dictionary<string, string>
                {
                    ["Label1"] = info.Manufacture,
                    ["Label2"] = info.Model,
                    ["Label3"] = info.OSVersion,
                    ["Label4"] = info.Vid,
                    ["Label5"] = info.Pid
                };

            }


            if (!Directory.Exists(bakupPath))
            {
                logger.Warn("WhatsAppDataAnalysis===>Not find backup path " + bakupPath);
                return false;
            }

            // The estimate is taken before the analysis tasks start, while downloadFileSize holds
            // whatever is left from earlier copying.
            RemainTime = GetRemainTime();
            logger.Info(string.Format("WhatsAppDataAnalysis===>Get remain time {0}s", RemainTime.TotalSeconds));
            var deviceBakupPath = Path.Combine(bakupPath, info?.Serial);
            // Directory.GetDirectories returns paths that start with bakupPath, so an exact string
            // match against the combined path tells whether the device's serial folder exists.
            if (!Directory.GetDirectories(bakupPath).Contains(deviceBakupPath))
            {
                logger.Warn("WhatsAppDataAnalysis===>Not find backup device path " + deviceBakupPath);
                return false;
            }

            // Both tasks are started before waiting, so the database analysis and the
            // attachment-folder analysis run at the same time.
            dbAnalysisTask = DbAnalysis(deviceBakupPath);
            attachmentFoldersAnalysisTask = AttachmentFoldersAnalysis(info);

            // Blocks until both tasks end, whether they ran to the end or were stopped through the
            // flags cleared above.
            Task.WaitAll(dbAnalysisTask, attachmentFoldersAnalysisTask);
            logger.Info("WhatsAppDataAnalysis===>All task complete.");
            if (analysisToken.IsCancellationRequested)
                return true;

            // Which report is sent depends on how the backup was obtained and, for backups from
            // the app itself, on how the crypt15 file was decrypted; other backup ways send no
            // report.
            if (BackupSourceHelper.GetBackupWay() == BackupWay.Downgrade)
            {
                _gAManager.AsynSendGAReport("WhatsAppRecover", "ScanSucc", "N");
            }
            if (BackupSourceHelper.GetBackupWay() == BackupWay.WhatsappBackup)
            {
                var type = BackupSourceHelper.GetCrypt15DecryptWay();
                if (type == Crypt15DecryptWay.Key)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 4", "3-2.ScanSucc", "N");
                }
                else if (type == Crypt15DecryptWay.Password)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 3", "5-2.ScanSucc", "N");
                }
                else
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 2", "3-2.ScanSucc", "N");
                }
            }
            // ScanComplete is what every selection command's CanExecute returns, so the result
            // commands are enabled only from this point on.
            ScanComplete = true;
            Stopping = false;
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            // The extra report is sent only when originalImageOnlyCount is non-zero.
            if (originalImageOnlyCount != 0)
            {
                _gAManager.AsynSendGAReport("FunctionUse", "OriginalImageOnly", originalImageOnlyCount.ToString());
            }
            return true;
          
        }

        #region 获取剩余时间
        /// <summary>
        /// Three cases: an estimate above one minute is kept; a finished attachment task gives a
        /// flat five minutes; otherwise the remaining bytes are divided by 10 MiB per second.
        /// </summary>
        private TimeSpan GetRemainTime()
        {
            // Returning an estimate above a minute unchanged keeps it from being recomputed while
            // it is still large.
            if (RemainTime > TimeSpan.FromMinutes(1))
            {
                return RemainTime;
            }
            else if (attachmentFoldersAnalysisTask != null && attachmentFoldersAnalysisTask.IsCompleted)
            {
                return TimeSpan.FromMinutes(5);
            }
            else
            {
                // The media size is fetched from the device only once; a non-zero value is reused
                // on later calls.
                if (mediaSize == 0)
                {
                    mediaSize = ConnectManager.GetInstance().GetCurrentWhatsAppMediaSize();
                }

                // If more has been copied than the reported media size, mediaDirTotalSize is used
                // as the total instead.
                if (mediaSize < downloadFileSize)
                {
                    mediaSize = mediaDirTotalSize;
                }

                var average = 10 * 1024 * 1024;
                // Remaining bytes below zero are treated as zero, for example 1 GiB left gives
                // 1024 / 10 = 102 seconds.
                var time = (mediaSize > downloadFileSize ? mediaSize - downloadFileSize : 0) / average;
                if (time < 60)
                {
                    // Small results are scaled up tenfold, for example 200 MiB left gives 20,
                    // which is under 60 and becomes 200 seconds.
                    time *= 10;
                }
                return TimeSpan.FromSeconds(Convert.ToInt32(time));
            }
        }
        #endregion
        #region  获取手机媒体相关文件夹的本地路径
        /// <summary>
        /// The local media folder is BackupDbFolder, then the current device's serial, then
        /// "Media".
        /// </summary>
        private string GetLocalMediaPath()
        {
            DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();

            return Path.Combine(BackupManager.BackupDbFolder, info.Serial, "Media");
        }
        #endregion

        #endregion

        #endregion

        #region 绑定命令

        #region 关闭===》top
        /// <summary>
        /// Stops a scan in progress and, if the scan timer was still running, also marks the scan
        /// complete and re-enables the home view.
        /// </summary>
        private void StopScanFun()
        {
            logger.Info("Stop Scan start");
            // The data analyser is told to stop only while analysisTask is still running.
            if (analysisTask != null && !analysisTask.IsCompleted)
            {
                logger.Warn("stop Data Analyer start");
                WhatsAppDataAnalyer.DataAnalyerManager.ManagerInstance().Stop();
                logger.Warn("stop Data Analyer end");
            }
            stopAnalysisDB = true;
            // stopPullFile is the flag the FindFiles and BinaryInsertSort loops poll, so setting
            // it ends the file copying and sorting early.
            stopPullFile = true;
            Stopping = true;
            // ScanComplete and the home-enable message are set here only when the timer was
            // running; when it was not, they are left for the analysis path to set.
            if (scanTimer.Enabled)
            {
                scanTimer.Enabled = false;
                scanTimer.Stop();
                ScanComplete = true;
                Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            }

            logger.Info("Stop Scan end");
        }
        #endregion
        #region 关闭
        /// <summary>
        /// 关闭
        /// </summary>
        public RelayCommand StopCommand
        {
            get
            {
                // The getter builds a new RelayCommand on every access, so this and the other
                // commands below hold no state of their own between uses.
                return new RelayCommand(p =>
                {
                    string tip = GetLanguageString("scaning_data_show_stop_tip");
                    MessageBoxResult dr = MessageBoxResult.None;
                    dr = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_yes"),
                        GetLanguageString("btn_no"), MessageBoxImage.Question);
                    // Any answer but Yes cancels the stop and sets Stopping back to false.
                    if (dr != MessageBoxResult.Yes)
                    {  
                        Stopping = false;
                        return;
                    }

                    logger.Warn("StopCommand===> Stop analysis");
                    // The stop type is recorded before StopScanFun runs.
                    _scanCompleteType = ScanCompleteType.Stop;
                    StopScanFun();
                });
            }
        }
        #endregion

        #region 全选
        /// <summary>
        /// 全选/全不选
        /// </summary>
        public RelayCommand SelectedAllCommand
        {
            get
            {
                // The parameter is read as bool?, so a parameter that is not a bool sets every
                // checkbox to the unknown (null) state.
                return new RelayCommand(p =>
                {
                    WhatsApp_dbCBState = p as bool?;
                    WhatsApp_WallPaperCBState = p as bool?;
                    WhatsApp_AnimatedGifsCBState = p as bool?;
                    WhatsApp_AudioCBState = p as bool?;
                    WhatsApp_DocumentsCBState = p as bool?;
                    WhatsApp_ImagesCBState = p as bool?;
                    WhatsApp_ProfilePhotosCBState = p as bool?;
                    WhatsApp_StickersCBState = p as bool?;
                    WhatsApp_VideoCBState = p as bool?;
                    WhatsApp_VoiceNotesCBState = p as bool?;
                    // The per-category updates all go through WallPaperSelectedAllCommand, which
                    // picks the category from the name in the tuple's second item.
                    SessionsSelectedAllCommand.Execute(p as bool?);
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_WallPaperSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_AnimatedGifsSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_audioSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_documentsSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_imagesSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_profilePhotosSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_stickersSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_videoSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>(p as bool?, "WhatsApp_voiceNotesSelectedAll"));
                },
                  b => ScanComplete);
            }
        }


        #endregion
        #region SessionsSelectedAllCommand

        /// <summary>
        /// 聊天会话组别全选
        /// </summary>
        public RelayCommand SessionsSelectedAllCommand
        {
            get
            {
                // Each checked session adds its Data to selectedChatsessions and each unchecked
                // one removes it, followed by ChangeAllCheck.
                return new RelayCommand(p =>
                {
                    foreach (SessionInfo item in SessionInfos)
                    {
                        // Only sessions whose state actually changes touch selectedChatsessions,
                        // which keeps a session from being added twice.
                        if (item.IsChecked != (p as bool?))
                        {
                            item.IsChecked = p as bool?;
                            if ((p as bool?) == true)
                            {
                                selectedChatsessions.Add(item.Data);
                            }
                            else
                            {
                                selectedChatsessions.Remove(item.Data);
                            }
                        }
                    }
                    ChangeAllCheck();
                }, b => ScanComplete);
            }

        }
        #endregion
        #region SessionsSelectedCommand

        /// <summary>
        /// 双击单选
        /// </summary>
        public RelayCommand SessionsSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {

                    // Sessions are read from the parameter after their IsChecked has already been
                    // set; this command only brings selectedChatsessions and the session checkbox
                    // into step.
                    SessionInfo curData = p as SessionInfo;
                    if (curData.IsChecked == true)
                    {
                        selectedChatsessions.Add(curData.Data);
                    }
                    else
                    {
                        selectedChatsessions.Remove(curData.Data);
                    }
                    // The session checkbox is true when every session is checked, false when none
                    // are, and null when they are mixed; an empty AllSessionInfos counts as all
                    // checked and gives true.
                    if (SessionClassification.AllSessionInfos.All(item => item.IsChecked == true))
                    {
                        WhatsApp_dbCBState = true;
                    }
                    else if (SessionClassification.AllSessionInfos.All(item => item.IsChecked == false))
                    {
                        WhatsApp_dbCBState = false;
                    }
                    else
                        WhatsApp_dbCBState = null;
                    ChangeAllCheck();
                },
                b => ScanComplete);
            }
        }
        #endregion

        #region AttachmentsSelectedAllCommand
        /// <summary>
        /// 附件文件组全选
        /// </summary>
        public RelayCommand AttachmentsSelectedAllCommand
        {
            get
            {
                // Each folder first takes the new state; then the folder command copies that state
                // down to the folder's files and updates the selection.
                return new RelayCommand(p =>
                {
                    // The folder command runs for every folder, including those whose state did
                    // not change.
                    foreach (var item in AttachmentFolder)
                    {
                        if (item.IsChecked != (p as bool?))
                        {
                            item.IsChecked = p as bool?;
                        }

                        AttachmentFolderSelectedAllCommand.Execute(item);
                    }
                },
                b => ScanComplete);
            }
        }
        #endregion
        #region AttachmentFolderSelectedAllCommand


        /// <summary>
        /// 附件文件夹内文件全选
        /// </summary>
        public RelayCommand AttachmentFolderSelectedAllCommand
        {
            get
            {
                // Copies the folder's IsChecked to every child file and updates selectedFiles only
                // for children whose state changes, so no file is added twice.
                return new RelayCommand(p =>
                {
                    var data = p as AttachmentInfo;
                    if (data != null)
                    {
                        foreach (var item in data.Children)
                        {
                            if (item.IsChecked != data.IsChecked)
                            {
                                item.IsChecked = data.IsChecked;
                                // A null folder state also reaches the children: they become null
                                // and are treated as unchecked, so they leave selectedFiles.
                                if (item.IsChecked == true)
                                {
                                    selectedFiles.Add(item);
                                }
                                else
                                {
                                    // Removal is guarded by Contains, so unchecking a file that
                                    // was never selected does nothing.
                                    if (selectedFiles.Contains(item))
                                    {
                                        selectedFiles.Remove(item);
                                    }
                                }
                            }
                        }

                        // The counts, the category checkbox, found by the folder's Title, and the
                        // overall checkbox are updated in that order after the children change.
                        ChangeSelectedAllCount(data);

                        SetCategoryCheckState(data.Title, data.IsChecked);

                        ChangeAllCheck();
                    }
                },
                  b => ScanComplete);
            }
        }


        #endregion
        #region AttachmentFileSelectedCommand

        /// <summary>
        /// 附件文件档选中
        /// </summary>
        public RelayCommand AttachmentFileSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // A single file's own state has already been set; this command updates
                    // selectedFiles, the counts, and then passes the file and its state to
                    // BubbleCheck for the upper levels.
                    var data = p as AttachmentInfo;
                    if (data != null)
                    {
                        if (data.IsChecked == true)
                        {
                            selectedFiles.Add(data);
                        }
                        else
                        {
                            if (selectedFiles.Contains(data))
                            {
                                selectedFiles.Remove(data);
                            }
                        }

                        ChangeSelectedOneCount(data);

                        BubbleCheck(data, data.IsChecked);
                    }
                },
                 b => ScanComplete);
            }
        }

        #endregion
        #region WallPaperSelectedAllCommand


        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand WallPaperSelectedAllCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The parameter must be a Tuple of bool? and command name; the cast throws for
                    // any other type.
                    var result = (Tuple<bool?, string>)p;
                    var isChecked = result.Item1;
                    var commandName = result.Item2;
                    string languageCategory = string.Empty;
                    // Each command name is mapped to the folder Title used in FindFiles's path
                    // tests, for example "WhatsApp_imagesSelectedAll" to "WhatsApp Images".
                    if (commandName == "WhatsApp_WallPaperSelectedAll")
                    {
                        languageCategory = "WallPaper";
                    }
                    else if (commandName == "WhatsApp_AnimatedGifsSelectedAll")
                    {
                        languageCategory = "WhatsApp Animated Gifs";
                    }
                    else if (commandName == "WhatsApp_audioSelectedAll")
                    {
                        languageCategory = "WhatsApp Audio";
                    }
                    else if (commandName == "WhatsApp_documentsSelectedAll")
                    {
                        languageCategory = "WhatsApp Documents";
                    }
                    else if (commandName == "WhatsApp_imagesSelectedAll")
                    {
                        languageCategory = "WhatsApp Images";
                    }
                    else if (commandName == "WhatsApp_profilePhotosSelectedAll")
                    {
                        languageCategory = "WhatsApp Profile Photos";
                    }
                    else if (commandName == "WhatsApp_stickersSelectedAll")
                    {
                        languageCategory = "WhatsApp Stickers";
                    }
                    else if (commandName == "WhatsApp_videoSelectedAll")
                    {
                        languageCategory = "WhatsApp Video";
                    }
                    else if (commandName == "WhatsApp_voiceNotesSelectedAll")
                    {
                        languageCategory = "WhatsApp Voice Notes";
                    }
                    else
                    {
                        // An unknown command name changes nothing.
                        return;
                    }
                    // With no folders found, only the category checkbox and the overall checkbox
                    // are set.
                    if (AttachmentFolder.Count <= 0)
                    {
                        SetCategoryCheckState(languageCategory, isChecked);
                        ChangeAllCheck();
                    }
                    foreach (var item in AttachmentFolder)
                    {
                        // The matching folder takes the new state and cascades it to its files
                        // through the folder command.
                        if (item.Title == languageCategory)
                        {
                            if (item.IsChecked != (isChecked))
                            {
                                item.IsChecked = isChecked;
                            }

                            AttachmentFolderSelectedAllCommand.Execute(item);
                        }
                        else
                        {
                            // Every folder that does not match sets this category's checkbox
                            // again, so the checkbox is set even when folders exist but none has
                            // this category.
                            SetCategoryCheckState(languageCategory, isChecked);
                            ChangeAllCheck();
                        }
                    }
                },
                 b => ScanComplete);
            }
        }


        #endregion

        #region 停止导出
        /// <summary>
        /// 停止导出
        /// </summary>
        public RelayCommand StopExportCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    logger.Info("StopExportCommand==>ExportValue:" + ExportValue);
                    // The confirm dialog is shown only below 99.5 percent; at that point or later
                    // the request is only logged with the exported count.
                    if (ExportValue < 99.5)
                    {
                        string tip = GetLanguageString("recover_data_title_sure_cancel");
                        MessageBoxResult dr = MessageBoxResult.None;
                        dr = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_yes"), GetLanguageString("btn_no"), MessageBoxImage.Question);
                        if (dr == MessageBoxResult.Yes)
                        {
                            // Answering Yes only raises stopExport; whatever reads that flag ends
                            // the export.
                            stopExport = true;
                        }
                        else
                        {
                            // Answering No opens a new modal ProgressDialog bound to ExportValue,
                            // DialogExportCount and this same command, so its stop button leads
                            // back here.
                            dialogNo = new ProgressDialog();
                            dialogNo.DataContext = this;
                            dialogNo.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                            dialogNo.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                            dialogNo.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");
                            dialogNo.Owner = Application.Current.MainWindow;
                            dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // ShowDialog blocks this handler until the new dialog closes.
                            dialogNo.ShowDialog();
                        }
                    }
                    else
                    {
                        logger.Info(string.Format("ExportTask===>Export file cout {0}", exportedCount));
                    }
                });
            }
        }
        #endregion
        #endregion
    }
}
