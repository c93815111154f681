/*
 * Runs the scan stage of this view model. ChangeProgress prepares a hidden cache folder on a local
 * drive, reads the selected media folders from the device through _adbService, and then either
 * warns about low disk space or starts one background analysis task per non-empty folder. A
 * System.Timers.Timer drives ScanProgressTimer_Elapsed, which turns the shared counters
 * pullFileCount and totleFilesCount into ValueProgress and a RemainTime countdown. Until
 * ChangeProgress sets getSelectDataSize, the timer only moves the bar slowly toward 5; it calls
 * ScanCompleteChange once the counts match or isClickStop is set. OnDeactivate stops the timer and
 * empties every per-scan list, collection and classification.
 */
using Microsoft.Win32;
using Norbevia.Ed.Android.Business.Recovery.Models;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.Views;
using AndroidProc;
using UltData_Android.Themes.Controls;
using log4net;
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Interop;
using AppService.Core;
using thumbnail_decoder;

namespace BusinessDataRecovery.ViewModels
{
    /*
     * UI展示数据
     * */
    public partial class BusinessShowViewModel : ViewModelBase
    {
        #region private methods

        /// <summary>
        /// 进度条变化
        /// </summary>
        private void ChangeProgress()
        {
            // Starts a scan: it starts the progress timer, prepares the hidden cache folder, reads
            // the selected media folders from the device, and checks that the cache drive can hold
            // them. If it can, the folders are analysed on background tasks. Any exception that
            // escapes is logged and stops the scan. An index error on selectedDataList is logged
            // together with the list's count, because the checks below read indexes 0 to 3.
            try
            {
                // Detaching before attaching keeps exactly one ScanProgressTimer_Elapsed
                // subscription when a scan is started again on the same instance. Attaching alone
                // would add another handler per scan, so each tick would advance the progress
                // several times.
                scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;
                scanProgressTimer.Elapsed += ScanProgressTimer_Elapsed;
                scanProgressTimer.Enabled = true;
                scanProgressTimer.Start();
                // RemainTime starts at countTrueTime seconds. Each tick then shows one second less
                // and decrements the field.
                RemainTime = new TimeSpan(0, 0, countTrueTime);

                // Any cache left at the current TempSavePath is deleted first, before the path may
                // be moved to another drive below.
                if (Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    TempInfoHelper.DelectCacheFile();
                }

                //缓存临时位置
                try
                {
                    // The cache follows the drive with the most free space. When that drive's root
                    // differs from the root of the current TempSavePath, TempSavePath and
                    // AppTempPath are rebuilt under an UltData_Android folder on that drive, and a
                    // leftover cache found there is deleted as well.
                    var oldPath = Path.GetPathRoot(TempInfoHelper.TempSavePath);
                    var hardPath = DiskHelper.GetHardDiskLargestFreeSpace();

                    if (oldPath != hardPath)
                    {
                        // GetHardDiskLargestFreeSpace is called again for each path, so these
                        // paths line up only if it returns the same drive on every call.
                        TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                        if (Directory.Exists(TempInfoHelper.TempSavePath))
                        {
                            logger.Info("DelectCacheFile Two Time===>");
                            TempInfoHelper.DelectCacheFile();
                        }

                        TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");
                        if (!Directory.Exists(TempInfoHelper.AppTempPath))
                        {
                            Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                        }
                        logger.Info("TempInfoHelper.TempSavePath===>" + TempInfoHelper.TempSavePath);
                    }
                    // Only a folder created here is marked hidden; a folder that already existed
                    // keeps its attributes. When the drive did not change, AppTempPath has not
                    // been checked yet, so this is where it gets created.
                    if (!Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                        //隐藏文件夹
                        File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                    }

                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    }
                    logger.Info("");
                }
                catch (DirectoryNotFoundException ex)
                {
                    // On DirectoryNotFoundException both paths are rebuilt on the drive with the
                    // most free space and created without a guard. If creating them throws again,
                    // the exception reaches the outer catch, which logs it and marks the scan
                    // stopped.
                    logger.Error("CreateDirectory TempCachePath Failed====> Path = " + TempInfoHelper.TempSavePath + "=>" + ex.ToString());
                    TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                    TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(),"UltData_Android", "Temp");
                    Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                    Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    //隐藏文件夹
                    File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                }

                //获取设备文件夹信息
                try
                {
                    tempBigPath = TempInfoHelper.TempSavePath;
                    bool isHaveNoBusinessData = false;
                    // The newer media location under Android/media is tried first. If it lists
                    // child files, builedPath stays on it and isHaveNoBusinessData becomes true.
                    // Otherwise builedPath falls back to the older location at the storage root.
                    string builedPath = @"/sdcard/Android/media/com.whatsapp.w4b/WhatsApp Business/Media/";

                    AndroidDirectoryInfo SystemNewPathDirectoryInfo = null;
                    _ = _adbService.AdbGetTargetDirectoryInfo(builedPath, false, true, ref SystemNewPathDirectoryInfo);
                    if (SystemNewPathDirectoryInfo != null && SystemNewPathDirectoryInfo.ChildFiles != null)
                    {
                        isHaveNoBusinessData = true;
                    }
                    else
                    {
                        builedPath = @"/sdcard/WhatsApp Business/Media/";

                        // The result code of the older-location read is only logged. Whether that
                        // location holds anything shows up later, through the null checks on each
                        // category folder.
                        int iSystemOldPathDirectoryInfo = (int)_adbService.AdbGetTargetDirectoryInfo(builedPath, false, true, ref SystemNewPathDirectoryInfo);
                        logger.Info("Get SystemOldPathDirectoryInfo result===>" + iSystemOldPathDirectoryInfo.ToString());
                    }
                    // When the newer location had files, the older one is probed too. If it also
                    // has files, a log line and the TwoPathHaveData report through _gAManager
                    // record that data sits in both places. Only the newer location is scanned in
                    // that case.
                    if (isHaveNoBusinessData)
                    {
                        AndroidDirectoryInfo SystemOldPathDirectoryInfo = null;
                        string SystemOldPath = "/sdcard/WhatsApp Business/Media/";
                        _ = _adbService.AdbGetTargetDirectoryInfo(SystemOldPath, false, true, ref SystemOldPathDirectoryInfo);
                        if (SystemOldPathDirectoryInfo != null && SystemOldPathDirectoryInfo.ChildFiles != null)
                        {
                            logger.Info("TwoPathHaveData Business===>");
                            this._gAManager.AsynSendGAReport("WABScanResult", "TwoPathHaveData", "");
                        }
                    }

                    // availableSpace is read for the final cache folder, so the space check below
                    // compares against the drive the cache was placed on.
                    long totalFileSize = 0;
                    long availableSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(TempInfoHelper.TempSavePath);

                    // Each entry of CheckDataListHelper.selectedDataList that equals 0 brings in a
                    // group of folders: index 0 covers wallpaper, animated GIFs, images, profile
                    // photos and stickers; 1 covers video; 2 covers voice notes and audio; 3
                    // covers documents. For each folder in a chosen group, the code adds an
                    // unselected SelecteCheckListInfo. When the folder lists child files, its
                    // TotalSize is added to totalFileSize and its file count to totleFilesCount.
                    if (CheckDataListHelper.selectedDataList[0] == 0)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "WallPaper", IsSelected = false });
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "AnimatedGifs", IsSelected = false });
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Images", IsSelected = false });
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "ProfilePhotos", IsSelected = false });                  
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Stickers", IsSelected = false });

                        string wallPaperPath = builedPath + "WallPaper";
                        // The ref argument stores the listing in a field, which the analysis tasks
                        // below read again. The return code is discarded, so a failed read is
                        // noticed only through the null and ChildFiles checks.
                        _ = _adbService.AdbGetTargetDirectoryInfo(wallPaperPath, false, true, ref WallPaperDirectoryInfo);
                        if (WallPaperDirectoryInfo != null && WallPaperDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += WallPaperDirectoryInfo.TotalSize;
                            // totleFilesCount is a field that is added to and not reset here. The
                            // timer divides pullFileCount by it to size the progress bar.
                            totleFilesCount += WallPaperDirectoryInfo.ChildFiles.Count;
                        }

                        string animatedGifsPath = builedPath + "WhatsApp Business Animated Gifs";
                        _ = _adbService.AdbGetTargetDirectoryInfo(animatedGifsPath, false, true, ref AnimatedGifsDirectoryInfo);
                        if (AnimatedGifsDirectoryInfo != null && AnimatedGifsDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += AnimatedGifsDirectoryInfo.TotalSize;
                            totleFilesCount += AnimatedGifsDirectoryInfo.ChildFiles.Count;
                        }

                        string imagesPath = builedPath + "WhatsApp Business Images";
                        _ = _adbService.AdbGetTargetDirectoryInfo(imagesPath, false, true, ref ImagesDirectoryInfo);
                        if (ImagesDirectoryInfo != null && ImagesDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += ImagesDirectoryInfo.TotalSize;
                            totleFilesCount += ImagesDirectoryInfo.ChildFiles.Count;
                        }

                        string profilePhotosPath = builedPath + "WhatsApp Business Profile Photos";
                        _ = _adbService.AdbGetTargetDirectoryInfo(profilePhotosPath, false, true, ref ProfilePhotosDirectoryInfo);
                        if (ProfilePhotosDirectoryInfo != null && ProfilePhotosDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += ProfilePhotosDirectoryInfo.TotalSize;
                            totleFilesCount += ProfilePhotosDirectoryInfo.ChildFiles.Count;
                        }                     

                        string stickersPath = builedPath + "WhatsApp Business Stickers";
                        _ = _adbService.AdbGetTargetDirectoryInfo(stickersPath, false, true, ref StickersDirectoryInfo);
                        if (StickersDirectoryInfo != null && StickersDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += StickersDirectoryInfo.TotalSize;
                            totleFilesCount += StickersDirectoryInfo.ChildFiles.Count;
                        }
                    }

                    if (CheckDataListHelper.selectedDataList[1] == 0)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Video", IsSelected = false });
                        string videoPath = builedPath + "WhatsApp Business Video";
                        _ = _adbService.AdbGetTargetDirectoryInfo(videoPath, false, true, ref VideoDirectoryInfo);
                        if (VideoDirectoryInfo != null && VideoDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += VideoDirectoryInfo.TotalSize;
                            totleFilesCount += VideoDirectoryInfo.ChildFiles.Count;
                        }
                    }
                    if (CheckDataListHelper.selectedDataList[2] == 0)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "VoiceNotes", IsSelected = false });
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Audio", IsSelected = false });

                        string voiceNotesPath = builedPath + "WhatsApp Business Voice Notes";
                        _ = _adbService.AdbGetTargetDirectoryInfo(voiceNotesPath, false, true, ref VoiceNotesDirectoryInfo);
                        if (VoiceNotesDirectoryInfo != null && VoiceNotesDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += VoiceNotesDirectoryInfo.TotalSize;
                            totleFilesCount += VoiceNotesDirectoryInfo.ChildFiles.Count;
                        }

                        string audioPath = builedPath + "WhatsApp Business Audio";
                        _ = _adbService.AdbGetTargetDirectoryInfo(audioPath, false, true, ref AudioDirectoryInfo);
                        if (AudioDirectoryInfo != null && AudioDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += AudioDirectoryInfo.TotalSize;
                            totleFilesCount += AudioDirectoryInfo.ChildFiles.Count;
                        }
                    }
                    if (CheckDataListHelper.selectedDataList[3] == 0)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Document", IsSelected = false });
                        string documentPath = builedPath + "WhatsApp Business Documents";
                        _ = _adbService.AdbGetTargetDirectoryInfo(documentPath, false, true, ref DocumentDirectoryInfo);
                        if (DocumentDirectoryInfo != null && DocumentDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += DocumentDirectoryInfo.TotalSize;
                            totleFilesCount += DocumentDirectoryInfo.ChildFiles.Count;
                        }
                    }
                    // Quick reply attachments are read when either the index 0 or the index 1
                    // group is chosen, and they are counted once even if both are.
                    if (CheckDataListHelper.selectedDataList[0] == 0 || CheckDataListHelper.selectedDataList[1] == 0)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "ReplyAttachments", IsSelected = false });
                        string replyAttachmentsPath = builedPath + "WhatsApp Business Quick Reply Attachments";
                        _ = _adbService.AdbGetTargetDirectoryInfo(replyAttachmentsPath, false, true, ref ReplyAttachmentsDirectoryInfo);
                        if (ReplyAttachmentsDirectoryInfo != null && ReplyAttachmentsDirectoryInfo.ChildFiles != null)
                        {
                            totalFileSize += ReplyAttachmentsDirectoryInfo.TotalSize;
                            totleFilesCount += ReplyAttachmentsDirectoryInfo.ChildFiles.Count;
                        }
                    }

                    // The warning fires when the selection does not fit in free space less a 5
                    // MiB (5,242,880 bytes) reserve. For example, with 100 MiB free, 94 MiB proceeds
                    // and 96 MiB warns.
                    if (availableSpace - 5*1024*1024 < totalFileSize)
                    {
                        // Not enough room: the timer stops, isClickStop is set and
                        // decoderThumb.StopScan is called. A warning built from the
                        // scan_export_desk_little resource, naming the cache drive root, is then
                        // shown. No analysis task starts, and getSelectDataSize keeps its previous
                        // value.
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop();
                        }
                        isClickStop = true;
                        IsCanClickStop = false;
                        var tmpHelper = decoderThumb;
                        tmpHelper.StopScan();
                        OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    }
                    else
                    {
                        // Setting getSelectDataSize lets the timer leave its slow climb below 5
                        // and jump to 5.01. From there the bar follows the ratio of pulled files.
                        getSelectDataSize = true;

                        // Each scan gets a fresh CancellationTokenSource. Cancelling it logs a
                        // line through the registered callback and, if the outer task has not
                        // started yet, stops it from running.
                        analysisDataCts = new CancellationTokenSource();
                        analysisDataToken = analysisDataCts.Token;
                        analysisDataToken.Register(() =>
                        {
                            logger.Info("analysisDataTask===>analysisDataTask is Cancelled.");
                        });

                        // LongRunning asks for a dedicated thread, because this task blocks in
                        // WaitAny and WaitAll until every folder has been analysed. It repeats the
                        // selection indexes and null checks of the size pass, so tasks start only
                        // for folders that were counted.
                        analysisDataTask = Task.Factory.StartNew(() =>
                        {
                            if (CheckDataListHelper.selectedDataList[0] == 0)
                            {
                                if (WallPaperDirectoryInfo != null && WallPaperDirectoryInfo.ChildFiles != null)
                                {
                                    // Each non-empty folder gets its own inner task, which runs
                                    // that category's analysis method on the stored listing. The
                                    // inner tasks are started without analysisDataToken, so
                                    // cancellation does not stop them.
                                    var analysisWallPaperTask = Task.Factory.StartNew(() =>
                                    {
                                        GetWallPaperInfoData(WallPaperDirectoryInfo);
                                    });
                                    listTasks.Add(analysisWallPaperTask);
                                }

                                if (AnimatedGifsDirectoryInfo != null && AnimatedGifsDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisAnimatedGifsTask = Task.Factory.StartNew(() =>
                                    {
                                        GetAnimatedGifsInfoData(AnimatedGifsDirectoryInfo);
                                    });
                                    listTasks.Add(analysisAnimatedGifsTask);
                                }

                                if (ImagesDirectoryInfo != null && ImagesDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisImagesTask = Task.Factory.StartNew(() =>
                                    {
                                        GetImagesInfoData(ImagesDirectoryInfo);
                                    });
                                    listTasks.Add(analysisImagesTask);
                                }

                                if (ProfilePhotosDirectoryInfo != null && ProfilePhotosDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisProfilePhotosTask = Task.Factory.StartNew(() =>
                                    {
                                        GetProfilePhotosInfoData(ProfilePhotosDirectoryInfo);
                                    });
                                    listTasks.Add(analysisProfilePhotosTask);
                                }
                                                         
                                if (StickersDirectoryInfo != null && StickersDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisStickersTask = Task.Factory.StartNew(() =>
                                    {
                                        GetStickersInfoData(StickersDirectoryInfo);
                                    });
                                    listTasks.Add(analysisStickersTask);
                                }
                            }

                            if (CheckDataListHelper.selectedDataList[1] == 0)
                            {
                                if (VideoDirectoryInfo != null && VideoDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisVideoTask = Task.Factory.StartNew(() =>
                                    {
                                        GetVideoInfoData(VideoDirectoryInfo);
                                    });
                                    listTasks.Add(analysisVideoTask);
                                }
                            }
                            if (CheckDataListHelper.selectedDataList[2] == 0)
                            {
                                if (VoiceNotesDirectoryInfo != null && VoiceNotesDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisVoiceNotesTask = Task.Factory.StartNew(() =>
                                    {
                                        GetVoiceNotesInfoData(VoiceNotesDirectoryInfo);
                                    });
                                    listTasks.Add(analysisVoiceNotesTask);
                                }

                                if (AudioDirectoryInfo != null && AudioDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisAudioTask = Task.Factory.StartNew(() =>
                                    {
                                        GetAudioInfoData(AudioDirectoryInfo);
                                    });
                                    listTasks.Add(analysisAudioTask);
                                }
                            }
                            if (CheckDataListHelper.selectedDataList[3] == 0)
                            {
                                if (DocumentDirectoryInfo != null && DocumentDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisDocumentTask = Task.Factory.StartNew(() =>
                                    {
                                        GetDocumentInfoData(DocumentDirectoryInfo);
                                    });
                                    listTasks.Add(analysisDocumentTask);
                                }
                            }
                            if (CheckDataListHelper.selectedDataList[0] == 0 || CheckDataListHelper.selectedDataList[1] == 0)
                            {
                                if (ReplyAttachmentsDirectoryInfo != null && ReplyAttachmentsDirectoryInfo.ChildFiles != null)
                                {
                                    var analysisReplyAttachmentsTask = Task.Factory.StartNew(() =>
                                    {
                                        GetReplyAttachmentsInfoData(ReplyAttachmentsDirectoryInfo);
                                    });
                                    listTasks.Add(analysisReplyAttachmentsTask);
                                }
                            }

                            // Up to ten inner tasks can be queued. With more than four, the code
                            // first waits for any one to end and removes those that ran to
                            // completion. Tasks that faulted or were cancelled stay in listTasks.
                            if (listTasks.Count > 4)
                            {
                                Task.WaitAny(listTasks.ToArray());
                                listTasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
                            }

                            // WaitAll blocks until every remaining inner task ends, and it throws
                            // an AggregateException if any of them faulted. That exception faults
                            // analysisDataTask; the catch blocks of ChangeProgress do not see it,
                            // because ChangeProgress has already returned.
                            Task.WaitAll(listTasks.ToArray());
                            // After the wait, a requested cancellation ends the task at once.
                            // Otherwise the task pauses one second before finishing.
                            if (analysisDataToken.IsCancellationRequested)
                            {
                                return;
                            }
                            Thread.Sleep(1000);                            
                        }, analysisDataToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                    }
                }
                catch (IOException ex)
                {
                    // An IOException raised while reading the device folders or checking space
                    // ends the scan the same way as the low-space case and shows the same warning.
                    logger.Error("ChangeProgress IOException===>" + ex.ToString());
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    isClickStop = true;
                    IsCanClickStop = false;
                    decoderThumb.StopScan();
                    OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                }

            }
            catch (Exception ex)
            {
                logger.Error("ChangeProgress out exception===>" + ex.ToString());
                logger.Error("ChangeProgress out count===>" + CheckDataListHelper.selectedDataList.Count.ToString());
                // The timer is not stopped here. If it is still running, its next tick sees
                // isClickStop and finishes the scan through ScanCompleteChange.
                isClickStop = true;
                IsCanClickStop = false;
            }
        }

        /// <summary>
        /// Stops the timer, detaches its handler and empties all per-scan state before the base
        /// deactivation runs. CheckDataListHelper.selectedDataList is cleared as well, so it must
        /// be filled again before the next ChangeProgress. Otherwise reading index 0 throws, and
        /// the outer catch there ends the scan.
        /// </summary>
        public override void OnDeactivate()
        {
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;

            // listTasks is emptied so that the next scan's WaitAny and WaitAll see only that
            // scan's tasks.
            listTasks.Clear();
            selectedDataFile.Clear();
            selecteCheckListInfos.Clear();
            CheckDataListHelper.selectedDataList.Clear();
            WallPaperSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();
            AnimatedGifsSelectCount.Clear();
            ImagesSelectCount.Clear();
            ProfilePhotosSelectCount.Clear();
            ReplyAttachmentsSelectCount.Clear();
            StickersSelectCount.Clear();
            VoiceNotesSelectCount.Clear();
            visibCount = 0;

            // The display collections are replaced with new, empty instances rather than cleared,
            // so any code still holding the old instances keeps their contents.
            WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();          
            ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();         
            VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

            DeactivateInti();
            base.OnDeactivate();
        }
        /// <summary>
        /// Resets eleven classification objects, the ten media categories plus
        /// SearchClassification, by clearing their all, deleted and existing file lists and zeroing
        /// the matching counts. A count is zeroed only when its list is non-null, so a null list
        /// leaves its count unchanged. Each classification object is read without a null check, so
        /// none of them may be null.
        /// </summary>
        private void DeactivateInti()
        {
            if (WallPaperClassification.AllDataFileInfos != null)
            {
                // The lists are cleared in place rather than replaced, so anything holding a
                // reference to them sees them empty.
                WallPaperClassification.AllDataFileInfos.Clear();
                WallPaperClassification.AllDataFileCount = 0;
            }
            if (WallPaperClassification.DeletedDataFileInfos != null)
            {
                WallPaperClassification.DeletedDataFileCount = 0;
                WallPaperClassification.DeletedDataFileInfos.Clear();
            }
            if (WallPaperClassification.ExistDataFileInfos != null)
            {
                WallPaperClassification.ExistDataFileInfos.Clear();
                WallPaperClassification.ExistDataFileCount = 0;
            }

            if (AnimatedGifsClassification.AllDataFileInfos != null)
            {
                AnimatedGifsClassification.AllDataFileInfos.Clear();
                AnimatedGifsClassification.AllDataFileCount = 0;
            }
            if (AnimatedGifsClassification.DeletedDataFileInfos != null)
            {
                AnimatedGifsClassification.DeletedDataFileCount = 0;
                AnimatedGifsClassification.DeletedDataFileInfos.Clear();
            }
            if (AnimatedGifsClassification.ExistDataFileInfos != null)
            {
                AnimatedGifsClassification.ExistDataFileInfos.Clear();
                AnimatedGifsClassification.ExistDataFileCount = 0;
            }

            if (ImagesClassification.AllDataFileInfos != null)
            {
                ImagesClassification.AllDataFileInfos.Clear();
                ImagesClassification.AllDataFileCount = 0;
            }
            if (ImagesClassification.DeletedDataFileInfos != null)
            {
                ImagesClassification.DeletedDataFileCount = 0;
                ImagesClassification.DeletedDataFileInfos.Clear();
            }
            if (ImagesClassification.ExistDataFileInfos != null)
            {
                ImagesClassification.ExistDataFileInfos.Clear();
                ImagesClassification.ExistDataFileCount = 0;
            }


            if (ProfilePhotosClassification.AllDataFileInfos != null)
            {
                ProfilePhotosClassification.AllDataFileInfos.Clear();
                ProfilePhotosClassification.AllDataFileCount = 0;
            }
            if (ProfilePhotosClassification.DeletedDataFileInfos != null)
            {
                ProfilePhotosClassification.DeletedDataFileCount = 0;
                ProfilePhotosClassification.DeletedDataFileInfos.Clear();
            }
            if (ProfilePhotosClassification.ExistDataFileInfos != null)
            {
                ProfilePhotosClassification.ExistDataFileInfos.Clear();
                ProfilePhotosClassification.ExistDataFileCount = 0;
            }


            if (ReplyAttachmentsClassification.AllDataFileInfos != null)
            {
                ReplyAttachmentsClassification.AllDataFileInfos.Clear();
                ReplyAttachmentsClassification.AllDataFileCount = 0;
            }
            if (ReplyAttachmentsClassification.DeletedDataFileInfos != null)
            {
                ReplyAttachmentsClassification.DeletedDataFileCount = 0;
                ReplyAttachmentsClassification.DeletedDataFileInfos.Clear();
            }
            if (ReplyAttachmentsClassification.ExistDataFileInfos != null)
            {
                ReplyAttachmentsClassification.ExistDataFileInfos.Clear();
                ReplyAttachmentsClassification.ExistDataFileCount = 0;
            }


            if (StickersClassification.AllDataFileInfos != null)
            {
                StickersClassification.AllDataFileInfos.Clear();
                StickersClassification.AllDataFileCount = 0;
            }
            if (StickersClassification.DeletedDataFileInfos != null)
            {
                StickersClassification.DeletedDataFileCount = 0;
                StickersClassification.DeletedDataFileInfos.Clear();
            }
            if (StickersClassification.ExistDataFileInfos != null)
            {
                StickersClassification.ExistDataFileInfos.Clear();
                StickersClassification.ExistDataFileCount = 0;
            }


            if (VoiceNotesClassification.AllDataFileInfos != null)
            {
                VoiceNotesClassification.AllDataFileInfos.Clear();
                VoiceNotesClassification.AllDataFileCount = 0;
            }
            if (VoiceNotesClassification.DeletedDataFileInfos != null)
            {
                VoiceNotesClassification.DeletedDataFileCount = 0;
                VoiceNotesClassification.DeletedDataFileInfos.Clear();
            }
            if (VoiceNotesClassification.ExistDataFileInfos != null)
            {
                VoiceNotesClassification.ExistDataFileInfos.Clear();
                VoiceNotesClassification.ExistDataFileCount = 0;
            }


            if (VideoClassification.AllDataFileInfos != null)
            {
                VideoClassification.AllDataFileInfos.Clear();
                VideoClassification.AllDataFileCount = 0;
            }
            if (VideoClassification.DeletedDataFileInfos != null)
            {
                VideoClassification.DeletedDataFileCount = 0;
                VideoClassification.DeletedDataFileInfos.Clear();
            }
            if (VideoClassification.ExistDataFileInfos != null)
            {
                VideoClassification.ExistDataFileInfos.Clear();
                VideoClassification.ExistDataFileCount = 0;
            }


            if (AudioClassification.AllDataFileInfos != null)
            {
                AudioClassification.AllDataFileInfos.Clear();
                AudioClassification.AllDataFileCount = 0;
            }
            if (AudioClassification.DeletedDataFileInfos != null)
            {
                AudioClassification.DeletedDataFileCount = 0;
                AudioClassification.DeletedDataFileInfos.Clear();
            }
            if (AudioClassification.ExistDataFileInfos != null)
            {
                AudioClassification.ExistDataFileInfos.Clear();
                AudioClassification.ExistDataFileCount = 0;
            }


            if (DocumentClassification.AllDataFileInfos != null)
            {
                DocumentClassification.AllDataFileInfos.Clear();
                DocumentClassification.AllDataFileCount = 0;
            }
            if (DocumentClassification.DeletedDataFileInfos != null)
            {
                DocumentClassification.DeletedDataFileCount = 0;
                DocumentClassification.DeletedDataFileInfos.Clear();
            }
            if (DocumentClassification.ExistDataFileInfos != null)
            {
                DocumentClassification.ExistDataFileInfos.Clear();
                DocumentClassification.ExistDataFileCount = 0;
            }

            // SearchClassification is reset in the same way as the media categories.
            if (SearchClassification.AllDataFileInfos != null)
            {
                SearchClassification.AllDataFileInfos.Clear();
                SearchClassification.AllDataFileCount = 0;
            }
            if (SearchClassification.DeletedDataFileInfos != null)
            {
                SearchClassification.DeletedDataFileCount = 0;
                SearchClassification.DeletedDataFileInfos.Clear();
            }
            if (SearchClassification.ExistDataFileInfos != null)
            {
                SearchClassification.ExistDataFileInfos.Clear();
                SearchClassification.ExistDataFileCount = 0;
            }

        }

        /// <summary>
        /// Scans the progress timer elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void ScanProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {            
            // System.Timers.Timer raises Elapsed on pool threads, and ticks can overlap, so the
            // lock runs one tick at a time. scanTimeCount counts every tick, whether or not a stop
            // was flagged.
            lock (_timerLocker)
            {
                scanTimeCount++;
                if (!isClickStop)
                {

                    // Before the folder sizes are known, the bar creeps up 0.01 per tick and would
                    // need 500 ticks to reach 5 on its own. Rounding to two places keeps
                    // floating-point drift out of the repeated sum. Once getSelectDataSize is set,
                    // the bar jumps to 5.01.
                    if (ValueProgress < 5)
                    {
                        ValueProgress = Math.Round(ValueProgress+0.01, 2);
                        if (getSelectDataSize)
                        {
                            ValueProgress = 5.01;
                        }
                    }
                    else
                    {
                        // At 5 or above, while the sizes are still unknown, the bar is held at
                        // 5.01.
                        if (!getSelectDataSize)
                        {
                            ValueProgress = 5.01;
                        }
                        else
                        {
                            // The remaining 94.99 points follow the share of files pulled. With 50
                            // of 200 pulled: 50 * 94.99 / 200 = 23.7475, rounded to 23.75, plus 5
                            // gives 28.75. The bar only moves forward and stays below 100; with
                            // all 200 pulled it reaches 99.99. Formatting with #0.00 and parsing
                            // back keeps two decimals.
                            if (pullFileCount != 0 && totleFilesCount != 0)
                            {
                                if (ValueProgress < 100)
                                {
                                    if(ValueProgress < Convert.ToDouble((Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5).ToString("#0.00")) && Convert.ToDouble(Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5) < 100)
                                    {
                                        ValueProgress = Convert.ToDouble((Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5).ToString("#0.00"));
                                    }
                                }
                            }
                            else
                            {
                                // While no file has been pulled yet, or when no files were found,
                                // the bar sits at 5.01.
                                ValueProgress = 5.01;
                            }

                            // The scan completes when the pulled count equals the total. With no
                            // files at all, both counts are 0, so a following tick completes the
                            // scan as soon as the sizes are known.
                            if (totleFilesCount == pullFileCount && !IsScaningComplete)
                            {
                                ScanCompleteChange();
                            }
                        }
                    }

                    // The countdown never runs out while scanning: once countTrueTime is 10 or
                    // less, it is reset to 300. For example, a tick with countTrueTime at 11 shows
                    // 10 seconds and leaves 10; the next tick resets it to 300 and shows 299.
                    if (countTrueTime <= 10 && !IsScaningComplete)
                    {
                        countTrueTime = 300;
                    }

                    RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0,1);

                    countTrueTime--;

                    oldPullFileNumber = pullFileCount;

                    // On completion the timer stops, and the final progress and both counts are
                    // logged.
                    if (IsScaningComplete)
                    {
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop(); 
                        }
                        logger.Info("ValueProgress Values===>" + ValueProgress.ToString()+ ";pullFileCount:" + pullFileCount.ToString() + ";totleFilesCount:" + totleFilesCount.ToString());

                        return;
                    }
                }
                else
                {
                    // After a stop is flagged, the first tick that runs stops the timer. It then
                    // finishes the scan through ScanCompleteChange, unless the scan is already
                    // complete.
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    if (!IsScaningComplete)
                    {
                        ScanCompleteChange();
                    }
                }

            }
        }
        #endregion
    }
}
