/*
 * Runs the scan phase of the view model and resets it on deactivation. ChangeProgress starts the
 * progress timer and lists each selected category's device folders over ADB, adding up their byte
 * size and file count. It then checks free disk space and starts a long-running task that launches
 * one analysis task per category, each working through the directory infos gathered during that
 * listing. ScanProgressTimer_Elapsed runs on every timer tick. It moves ValueProgress slowly up to
 * 5 while sizing, then tracks the ratio of pullFileCount to totleFilesCount, counts down
 * RemainTime, and completes the scan when the counts match or a stop was flagged. OnDeactivate and
 * DeactivateInti clear every collection, counter and classification so the next scan starts empty.
 */
using AndroidProc;
using AppService.Core;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.Views;
using log4net;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;
using UltData_Android;
using BugSplatDotNet;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts a scan. Sizing runs synchronously on the caller's thread, and the analysis runs
        /// on a background task this method does not wait for.
        /// </summary>
        void ChangeProgress()
        {
            // Detaching before attaching keeps exactly one subscription, so calling ChangeProgress
            // again does not make each tick run the handler twice.
            scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;
            scanProgressTimer.Elapsed += ScanProgressTimer_Elapsed;
            scanProgressTimer.Enabled = true;
            scanProgressTimer.Start();
            RemainTime = new TimeSpan(0, 0, countTrueTime);
            CheckOrCreateDirectory();
            try
            {
                tempBigPath = TempInfoHelper.TempSavePath;
                HasMediaOnTwoPath();

                long dataTotleSize = 0;
                // selectedDataList is read by position and needs at least four entries. A shorter
                // list throws ArgumentOutOfRangeException, which lands in the general catch below.
                logger.Info("ChangeProgress selected:" + string.Join(";", CheckDataListHelper.selectedDataList));
                // Index 0 covers five image-like categories, each added unchecked to the list and
                // sized into dataTotleSize.
                if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible)
                {
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "WallPaper", IsSelected = false });
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "AnimatedGifs", IsSelected = false });
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Images", IsSelected = false });
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "ProfilePhotos", IsSelected = false });
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Stickers", IsSelected = false });
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.WallPaper), ref dataTotleSize);
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.AnimatedGifs), ref dataTotleSize);
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.Images), ref dataTotleSize);
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.ProfilePhotos), ref dataTotleSize);
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.Stickers), ref dataTotleSize);

                }
                if (CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                {
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Video", IsSelected = false });
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.Video), ref dataTotleSize);

                }
                if (CheckDataListHelper.selectedDataList[2] == Visibility.Visible)
                {
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "VoiceNotes", IsSelected = false });
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Audio", IsSelected = false });
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.VoiceNotes), ref dataTotleSize);
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.Audio), ref dataTotleSize);
                }

                if (CheckDataListHelper.selectedDataList[3] == Visibility.Visible)
                {
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Document", IsSelected = false });
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.Documents), ref dataTotleSize);
                }
                // Reply attachments are included when either index 0 or index 1 is selected, so
                // they are listed and sized once even if both are selected.
                if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible || CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                {
                    selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "ReplyAttachments", IsSelected = false });
                    AdbGetTargetDirectoryInfo(wabSoures.FirstOrDefault(o => o.WABDataType == WABDataType.QuickReplyAttachments), ref dataTotleSize);
                }

                // If the sizing total does not fit, the method returns before analysis starts and
                // getSelectDataSize keeps its previous value.
                if (!HasEnoughDisk(dataTotleSize)) return;
                // Set only after every folder has been listed, so by the time the timer sees it,
                // totleFilesCount holds its final value and the percentage formula uses a stable
                // denominator.
                getSelectDataSize = true;
                analysisDataCts = new CancellationTokenSource();
                analysisDataToken = analysisDataCts.Token;
                // The callback only logs. The per-category tasks started inside do not take this
                // token, so cancelling does not stop ones already running.
                analysisDataToken.Register(() =>
                {
                    logger.Info("analysisDataTask is Cancelled.");
                });
                // This outer task only starts and waits for the category tasks. If the token is
                // already cancelled when it is scheduled, it never runs.
                analysisDataTask = Task.Factory.StartNew(() =>
                {
                    if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible)
                    {
                        Task task = AnalysisTask(WABDataType.WallPaper, GetWallPaperInfoData);
                        listTasks.Add(task);
                        Task task2 = AnalysisTask(WABDataType.AnimatedGifs, GetAnimatedGifsInfoData);
                        listTasks.Add(task2);
                        Task task3 = AnalysisTask(WABDataType.Images, GetImagesInfoData);
                        listTasks.Add(task3);
                        Task task4 = AnalysisTask(WABDataType.ProfilePhotos, GetProfilePhotosInfoData);
                        listTasks.Add(task4);
                        Task task6 = AnalysisTask(WABDataType.Stickers, GetStickersInfoData);
                        listTasks.Add(task6);
                    }
                    if (CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                    {
                        Task task1 = AnalysisTask(WABDataType.Video, GetVideoInfoData);
                        listTasks.Add(task1);
                    }
                    if (CheckDataListHelper.selectedDataList[2] == Visibility.Visible)
                    {
                        Task task5 = AnalysisTask(WABDataType.VoiceNotes, GetVoiceNotesInfoData);
                        listTasks.Add(task5);
                        Task task51 = AnalysisTask(WABDataType.Audio, GetAudioInfoData);
                        listTasks.Add(task51);
                    }
                    if (CheckDataListHelper.selectedDataList[3] == Visibility.Visible)
                    {
                        Task task7 = AnalysisTask(WABDataType.Documents, GetDocumentInfoData);
                        listTasks.Add(task7);
                    }
                    if (CheckDataListHelper.selectedDataList[0] == Visibility.Visible || CheckDataListHelper.selectedDataList[1] == Visibility.Visible)
                    {
                        Task task8 = AnalysisTask(WABDataType.QuickReplyAttachments, GetReplyAttachmentsInfoData);
                        listTasks.Add(task8);
                    }

                    // With every index selected there are ten tasks. WaitAny returns when the
                    // first finishes, and only tasks that RanToCompletion are removed. WaitAll
                    // then blocks until the rest end, so all tasks are awaited either way.
                    if (listTasks.Count > 4)
                    {
                        Task.WaitAny(listTasks.ToArray());
                        listTasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
                    }
                    // If a category task faulted, WaitAll throws an AggregateException here,
                    // inside this background task, where the catch blocks below cannot catch it.
                    Task.WaitAll(listTasks.ToArray());
                    // Returns early when cancellation was requested while waiting. Otherwise the
                    // task ends one second later.
                    if (analysisDataToken.IsCancellationRequested)
                    {
                        return;
                    }
                    Thread.Sleep(1000);
                }, analysisDataToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);



            }
            catch (IOException e)
            {
                // An IOException during setup, such as while preparing the temp folder, stops
                // everything and tells the user the drive holding the temp path is short of space.
                logger.Error("ChangeProgress IOException", e);

                if (scanProgressTimer.Enabled)
                {
                    scanProgressTimer.Enabled = false;
                    scanProgressTimer.Stop();
                }
                // isClickStop blocks further progress updates. IsCanClickStop disables the stop
                // control, since the scan is already being torn down.
                isClickStop = true;
                IsCanClickStop = false;
                decoderThumb.StopScan();

                // Path.GetPathRoot reduces the temp path to its root, for example "C:\" for a path
                // on drive C, so the message names only the drive.
                var msg = string.Format(_view.GetRDString("businessdatarecovery_businessdatarecovery_scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath));
                // The dialog is shown through Execute.OnUIThread, because this code may be running
                // off the UI thread.
                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(msg, "",
                            _view.GetRDString("businessdatarecovery_btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                });
                return;
            }
            catch (Exception e)
            {
                // Unlike the IOException branch, this does not stop the timer. Setting isClickStop
                // makes the next tick stop the timer and call ScanCompleteChange.
                logger.Error("ChangeProgress Exception", e);
                isClickStop = true;
                IsCanClickStop = false;
            }
        }

        /// <summary>
        /// Starts a task that runs analysisAction once for each directory info collected for
        /// dataType, one after another within that task. It depends on AdbGetTargetDirectoryInfo
        /// having filled soure.DirectoryInfos first, and on wabSoures containing an entry for
        /// dataType.
        /// </summary>
        private Task AnalysisTask(WABDataType dataType, Action<AndroidDirectoryInfo> analysisAction)
        {

            Task task = Task.Factory.StartNew(() =>
            {
                var soure = wabSoures.FirstOrDefault(o => o.WABDataType == dataType);
                soure.DirectoryInfos.ForEach(item =>
                {
                    analysisAction(item);
                });
            });
            return task;
        }

        /// <summary>
        /// Lists every device path of soure over ADB. It adds each listed folder's TotalSize to the
        /// caller's running dataTotleSize and its file count to the totleFilesCount field, and
        /// stores the folder info for later analysis. A null source or path list contributes
        /// nothing.
        /// </summary>
        private void AdbGetTargetDirectoryInfo(WABSoure soure, ref long dataTotleSize)
        {
            if (soure == null || soure.Path == null)
            {
                return;
            }
            logger.Info(string.Format("get {0} type attachment", soure.WABDataType));
            foreach (var item in soure.Path)
            {
                AndroidDirectoryInfo info = null;
                var resultCode = ViewModelBase._adbService.AdbGetTargetDirectoryInfo(item, false, true, out info);
                // A failed code is logged but does not skip the entry. Any info the call still
                // returned is used below.
                if (resultCode != AdbSdkError.SUCCESS)
                {
                    logger.Warn(string.Format("recover WAB get target Dir fail {0},dir:{1} result:{2}", resultCode, item, (int)resultCode));
                }
                // For example, two paths reporting 100 and 50 bytes with 3 and 2 files raise
                // dataTotleSize by 150 and totleFilesCount by 5.
                if (info != null && info.ChildFiles != null)
                {
                    dataTotleSize += info.TotalSize;
                    totleFilesCount += info.ChildFiles.Count;
                    soure.AddDirectoryInfo(info);
                }
                // The result code is reported for every path, success included.
                SendGAWhenGetFilesErrorCode((int)resultCode);
            }
        }
        /// <summary>
        /// Stops the timer before detaching its handler, then empties every collection and counter
        /// shared with the scan. After this, a later ChangeProgress starts from zero.
        /// </summary>
        public override void OnDeactivate()
        {
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            wabSoures.Clear();
            scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;
            listTasks.Clear();
            selectedDataFile.Clear();
            selecteCheckListInfos.Clear();
            // Clearing selectedDataList means the next ChangeProgress needs a newly filled list,
            // or its index checks will throw.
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
            // The per-category file collections are replaced with new empty instances rather than
            // cleared.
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
        /// For each category classification, and the search one, clears the all, deleted and
        /// existing lists and zeroes their counts. A count is reset only when its list is non-null.
        /// </summary>
        private void DeactivateInti()
        {
            if (WallPaperClassification.AllDataFileInfos != null)
            {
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
        /// Timer tick handler. The lock stops overlapping ticks from racing on ValueProgress,
        /// countTrueTime and the completion check.
        /// </summary>
        void ScanProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLocker)
            {
                scanTimeCount++;
                if (!isClickStop)
                {
                    // Before sizing finishes, progress creeps up by 0.01 per tick. Once
                    // getSelectDataSize is true, it jumps straight to 5.01.
                    if (ValueProgress < 5)
                    {
                        ValueProgress = Math.Round(ValueProgress + 0.01, 2);
                        if (getSelectDataSize)
                        {
                            ValueProgress = 5.01;
                        }
                    }
                    else
                    {
                        if (!getSelectDataSize)
                        {
                            ValueProgress = 5.01;
                        }
                        else
                        {
                            // The target is round(pullFileCount * 94.99 / totleFilesCount, 2) + 5.
                            // For example, 10 of 100 files gives 9.499, which rounds to 9.5, for a
                            // target of 14.5. Progress only moves up toward the target, never
                            // down.
                            if (pullFileCount != 0 && totleFilesCount != 0)
                            {
                                if (ValueProgress < 100)
                                {
                                    if (ValueProgress < Convert.ToDouble((Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5).ToString("#0.00")))
                                    {
                                        // A target of 100 or more is skipped. All files pulled
                                        // gives 94.99 + 5 = 99.99, so the bar never shows 100 from
                                        // this formula.
                                        if (Convert.ToDouble(Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5) < 100)
                                        {
                                            ValueProgress = Convert.ToDouble((Math.Round(pullFileCount * 94.99 / totleFilesCount, 2) + 5).ToString("#0.00"));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ValueProgress = 5.01;
                            }
                        }
                        // This also matches when both counts are zero. A scan that finds no files
                        // therefore completes on the first tick after progress passes 5.
                        if (totleFilesCount == pullFileCount)
                        {
                            if (!IsScaningComplete)
                            {
                                ScanCompleteChange();
                            }
                        }
                    }
                    // RemainTime is measured in seconds. While the scan is unfinished, the
                    // countdown is pushed back to 300 whenever it reaches 10 or less, so it never
                    // runs out before completion.
                    if (countTrueTime <= 10)
                    {
                        if (!IsScaningComplete)
                        {
                            countTrueTime = 300;
                        }
                    }

                    // RemainTime shows one second less than countTrueTime before the decrement.
                    // For example, 300 displays as 4:59 and leaves countTrueTime at 299.
                    RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0, 1);
                    countTrueTime--;
                    oldPullFileNumber = pullFileCount;

                    // Completion stops the timer, and the final progress values are logged once.
                    if (IsScaningComplete)
                    {
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop();
                        }
                        logger.Info("ValueProgress Values===>" + ValueProgress.ToString() + ";pullFileCount:" + pullFileCount.ToString() + ";totleFilesCount:" + totleFilesCount.ToString());
                    }
                }
                else
                {
                    // After a stop or a setup failure, the first tick stops the timer and finishes
                    // the scan if it has not already completed.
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
    }
}
