/*
 * Starts and tears down one scan session. ChangeProgress attaches the progress timer handler and
 * clears the temporary cache folders, moving them to the drive root from DiskHelper if that
 * differs. It counts the categories the saved check list marks Visible and sends one
 * GetDeviceDataApp request over _serverSDK for several of them. It then launches a long-running
 * task that runs the cache, audio and document path lookups in parallel and sets taskIsComplete
 * when they finish. OnDeactivate undoes this: it stops the timer, detaches both handlers, cancels
 * the analysis task and clears or replaces the per-scan collections and counters, and
 * DeactivateInti empties the Classification lists. Because handlers are removed before being
 * added, ChangeProgress can run again after OnDeactivate without duplicate subscriptions.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService;
using AppService.Core;
using Newtonsoft.Json;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using TS.UI.Services;
using UltData_Android.Themes.Controls;
using DataHandler;
using System;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Threading.Tasks;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        //提示时间逐渐减少
        private void ChangeProgress()
        {
            // The outer try only logs what the inner blocks do not handle, so a failure part-way
            // leaves earlier steps (timer running, folders created) in effect.
            try
            {
                // A delegate built from the same instance method compares equal, so this -=
                // removes any earlier subscription and exactly one remains; without it every
                // repeat call would make ScanProgressTimer_Elapsed run once more per tick.
                scanProgressTimer.Elapsed -= new System.Timers.ElapsedEventHandler(ScanProgressTimer_Elapsed);
                scanProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(ScanProgressTimer_Elapsed);
                // On System.Timers.Timer, setting Enabled to true and calling Start() have the
                // same effect, so doing both is harmless.
                scanProgressTimer.Enabled = true;
                scanProgressTimer.Start();

                // The starting value shown is countTrueTime seconds; for example countTrueTime 90
                // gives 00:01:30.
                RemainTime = new TimeSpan(0, 0, countTrueTime);

                //初始化TEMP地址     -- 删除缓存文件
                if (Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    // Stale cache at the current location is removed before the drive check below,
                    // so leftovers are cleared even when the path then moves.
                    logger.Info("DelectCacheFile One Time===>");
                    TempInfoHelper.DelectCacheFile();                   
                }

                //分析图片需要用的
                foreach (Visibility eachV in CheckListHelper.saveCheckList)
                {
                    // visibCount is only reset to 0 in OnDeactivate, so the count assumes
                    // ChangeProgress runs once per activation.
                    if (eachV == Visibility.Visible)
                    {
                        visibCount++;
                    }
                }

                #region 处理临时路径
                // Keeps the temp folders on the drive root returned by
                // DiskHelper.GetHardDiskLargestFreeSpace and makes sure both folders exist before
                // any data arrives.
                try
                {
                    // This is a plain string compare of roots such as "C:\" and "D:\", so any
                    // textual difference in the returned root counts as a different drive and
                    // triggers the move.
                    string oldFront = Path.GetPathRoot(TempInfoHelper.TempSavePath);
                    string newFront = DiskHelper.GetHardDiskLargestFreeSpace();

                    if (oldFront != newFront)
                    {
                        // For root "D:\" the new layout is "D:\UltData_Android" for saved data and
                        // "D:\UltData_Android\Temp" for parsing; DiskHelper is called again for
                        // each path and must return the same root each time.
                        TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                        //存储根目录
                        if (Directory.Exists(TempInfoHelper.TempSavePath))
                        {
                            // Old cache already sitting at the new location is deleted as well.
                            logger.Info("DelectCacheFile Two Time===>");
                            TempInfoHelper.DelectCacheFile();
                        }
                        //最终解析路径
                        TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");
                        if (!Directory.Exists(TempInfoHelper.AppTempPath))
                        {
                            Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                        }
                        logger.Info("TempInfoHelper.TempSavePath===>" + TempInfoHelper.TempSavePath);
                    }

                    // This runs whether or not the drive changed, so a missing folder on the
                    // unchanged drive is recreated; File.SetAttributes accepts a directory path
                    // and hides only this top folder.
                    if (!Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                        File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                    }

                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // A DirectoryNotFoundException switches to a numbered folder under
                    // UltData_Android_new, using TempPathCount and then incrementing it: count 0
                    // gives "<root>\UltData_Android_new\0" and a later fallback
                    // "<root>\UltData_Android_new\1". Other exceptions from this block reach the
                    // outer catch, which skips all server requests.
                    logger.Error("CreateDirectory TempCachePath Failed====> Path = " + TempInfoHelper.TempSavePath + "=>" + ex.ToString());
                    TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempInfoHelper.TempPathCount.ToString());
                    TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempInfoHelper.TempPathCount.ToString(), "Temp");
                    TempInfoHelper.TempPathCount++;
                    if (!Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                    }
                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    }
                    string parentPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
                    // Both the numbered folder and its parent are hidden; an exception thrown
                    // inside this catch is not handled here and ends ChangeProgress at the outer
                    // catch.
                    File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                    File.SetAttributes(parentPath, FileAttributes.Hidden);
                }
                #endregion
                // An IOException from the requests or from starting the task stops the timer and
                // the scan and shows the scan_export_desk_little warning with the temp drive root.
                try
                {
                    GetDeviceSdcardPath();

                    // Same remove-then-add pattern as the timer, keeping a single
                    // DataInfoChangedHandler subscription; OnDeactivate removes it.
                    _serverSDK.DataInfoChangedEvent -= new DataInfoChangedEventHandler(DataInfoChangedHandler);
                    _serverSDK.DataInfoChangedEvent += new DataInfoChangedEventHandler(DataInfoChangedHandler);

                    // saveCheckList positions map to categories: 0 Contacts, 1 Message, 2
                    // MessageFile, 3 CallHistory, 4 Picture, 5 Video, 6 Audio, 7 Document. The
                    // list must hold at least 8 entries; indexing past its end throws, and the
                    // outer catch only logs it.
                    if (CheckListHelper.saveCheckList[0] == Visibility.Visible)
                    {
                        // The category entry is added before the request, so it exists even when
                        // the request is skipped for a null serial or fails.
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Contacts", IsSelected = false });
                        try
                        {
                            // SERVER CALL
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                // The returned int is only logged; totleFilesCount rises after any
                                // return value, not just a particular one, and a null
                                // CurrentDevice throws here and is caught by the local catch.
                                int getSuccess = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)Command_RecoverFlag.PROFILE_PATH);
                                logger.Info("GetDeviceDataApp Result PROFILE_PATH===>" + getSuccess.ToString());
                                totleFilesCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetDeviceDataApp Contacts Exception===>" + ex.ToString());
                        }
                    }

                    if (CheckListHelper.saveCheckList[1] == Visibility.Visible)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Message", IsSelected = false });
                        try
                        {
                            // SERVER CALL
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                // Same pattern as contacts: entry added, request sent when a
                                // serial exists, and totleFilesCount incremented on any return.
                                int getSuccess = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)Command_RecoverFlag.REQUEST_SMS);
                                logger.Info("GetDeviceDataApp Result REQUEST_SMS===>" + getSuccess.ToString());
                                totleFilesCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetDeviceDataApp Message Exception===>" + ex.ToString());
                        }
                    }

                    #region MMS Logic
                    if (CheckListHelper.saveCheckList[2] == Visibility.Visible)
                    {
                        // MessageFile only gets an entry here; no device request is sent for it in
                        // this method.
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "MessageFile", IsSelected = false });
                    }
                    #endregion

                    if (CheckListHelper.saveCheckList[3] == Visibility.Visible)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "CallHistory", IsSelected = false });
                        try
                        {
                            // SERVER CALL
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                int getSuccess = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)Command_RecoverFlag.REQUEST_CALL);
                                logger.Info("GetDeviceDataApp Result REQUEST_CALL===>" + getSuccess.ToString());
                                totleFilesCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetDeviceDataApp CallHistory Exception===>" + ex.ToString());
                        }
                    }

                    if (CheckListHelper.saveCheckList[4] == Visibility.Visible)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Picture", IsSelected = false });
                        try
                        {
                            // SERVER CALL
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                // Picture and Video clear callPicVideoBack before their request
                                // and, unlike contacts, messages and call history, do not
                                // increment totleFilesCount.
                                callPicVideoBack = false;
                                int getSuccess = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)Command_RecoverFlag.PHOTO_LIST);
                                logger.Info("GetDeviceDataApp Result PHOTO_LIST===>" + getSuccess.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetDeviceDataApp Picture Exception===>" + ex.ToString());
                        }
                    }

                    if (CheckListHelper.saveCheckList[5] == Visibility.Visible)
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Video", IsSelected = false });
                        try
                        {
                            // SERVER CALL
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                callPicVideoBack = false;
                                int getSuccess = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)Command_RecoverFlag.VIDEO_LIST);
                                logger.Info("GetDeviceDataApp Result VIDEO_LIST===>" + getSuccess.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetDeviceDataApp Video Exception===>" + ex.ToString());
                        }
                    }

                    // A new source per call; OnDeactivate cancels the current one through
                    // analysisDataCts.
                    analysisDataCts = new System.Threading.CancellationTokenSource();
                    analysisDataToken = analysisDataCts.Token;
                    // The lambda captures this local copy, so its check after WaitAll uses this
                    // run's token even if a later call replaces analysisDataToken.
                    System.Threading.CancellationToken scanToken = analysisDataToken;
                    // The callback runs once when cancellation is requested and only writes a log
                    // line.
                    analysisDataToken.Register(() => { logger.Info("analysisDataTask===>analysisDataTask is Cancelled."); });
                    // Passing the token to StartNew only keeps the task from starting if it is
                    // already cancelled; once running, cancellation is seen solely at the check
                    // after WaitAll. LongRunning suits a body that blocks in WaitAll.
                    analysisDataTask = Task.Factory.StartNew(() =>
                    {
                        if (CheckListHelper.saveCheckList[4] == Visibility.Visible)
                        {
                            // Picture selection adds a parallel lookup of the device cache path,
                            // which is awaited with the others.
                            Task getCachepath = Task.Factory.StartNew(() => { GetDeviceCachePath(); });
                            listTasks.Add(getCachepath);
                        }
                        if (CheckListHelper.saveCheckList[6] == Visibility.Visible)
                        {
                            // Audio and Document entries are added from this background thread,
                            // while the other categories are added on the calling thread.
                            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Audio", IsSelected = false });
                            Task recordFiles = Task.Factory.StartNew(() => { GetAudioFilePath(); });
                            listTasks.Add(recordFiles);
                        }
                        else
                        {
                            // With audio not selected no lookup runs, so its done flag is set
                            // right away.
                            getAudioJson = true;
                        }
                        if (CheckListHelper.saveCheckList[7] == Visibility.Visible)
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Document", IsSelected = false });
                            Task documentFiles = Task.Factory.StartNew(() => { GetDocumentFilePath(); });
                            listTasks.Add(documentFiles);
                        }
                        else
                        {
                            getDocumentJson = true;
                        }

                        // listTasks is a field cleared only in OnDeactivate, so tasks from an
                        // earlier call are waited on too; an empty array returns at once. If any
                        // lookup throws, WaitAll throws an AggregateException, the flags below
                        // stay unset and the exception is held in analysisDataTask.
                        Task.WaitAll(listTasks.ToArray());
                        if (scanToken.IsCancellationRequested)
                        {
                            // After cancellation the task ends without setting the done flags or
                            // taskIsComplete.
                            return;
                        }
                        // Both flags are set true once the lookups end, whether or not they were
                        // selected, and taskIsComplete then marks the whole phase finished.
                        getAudioJson = true;
                        getDocumentJson = true;

                        taskIsComplete = true;
                    }, analysisDataToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }
                catch (IOException ex)
                {
                    logger.Error("ChangeProgress IOException===>" + ex.ToString());
                    // Stops the timer so the progress handler no longer runs after the failure.
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    // isClickStop marks the scan as stopped and IsCanClickStop false stops the
                    // stop action from being offered again.
                    isClickStop = true;
                    IsCanClickStop = false;
                    if (startAnalysisPicture)
                    {
                        // decoderThumb is stopped only when picture analysis had started.
                        decoderThumb.StopScan();
                    }

                    // The message names the root of TempSavePath and is owned by the main window.
                    OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                }
            }
            catch (Exception ex)
            {
                logger.Error("ChangeProgress out exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Detaches the timer and data handlers and cancels the background work before the
        /// collections are cleared, then resets counters and flags so the next activation starts
        /// from zero.
        /// </summary>
        public override void OnDeactivate()
        {
            //第二次进界面时计时器还在运行，导致多次累加time，扫描数据加长,资源消耗
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            scanProgressTimer.Elapsed -= new System.Timers.ElapsedEventHandler(ScanProgressTimer_Elapsed);
            //退出清空DataInfo
            _serverSDK.DataInfoChangedEvent -= new DataInfoChangedEventHandler(DataInfoChangedHandler);

            // When isUninitDeviceNetServerApp is true the uninitialize call is skipped; the flag
            // is set back to false below, so the next deactivation calls it again.
            if (!isUninitDeviceNetServerApp)
            {
                _serverSDK.UninitDeviceNetServerApp();
            }

            if (analysisDataCts != null)
            {
                // Cancel only signals; a running analysis task may still be in WaitAll and returns
                // at its token check. WaitAll works on the ToArray copy, so clearing listTasks
                // next does not disturb it.
                analysisDataCts.Cancel();
            }
            listTasks.Clear();
            localSavePaths.Clear();
            availablePaths.Clear();
            selectedDataFile.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();
            CallHistorySelectCount.Clear();
            MessagesSelectCount.Clear();
            MessageFileSelectCount.Clear();
            ContactsSelectCount.Clear();
            selecteCheckListInfos.Clear();
            sdPathList.Clear();
            visibCount = 0;
            failedTimeOut = 0;
            oldPullFileNumber = 0;
            // These collections are replaced with new empty instances rather than cleared, unlike
            // the selection counts above.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();

            // The path-key collections are cleared in place.
            picturePathKeys.Clear();
            videoPathKeys.Clear();
            mmsPathKeys.Clear();
            contactPathKeys.Clear();

            // Reset here so the skip above applies to one deactivation only.
            isUninitDeviceNetServerApp = false;

            // Static Classification lists are reset before base.OnDeactivate runs.
            DeactivateInti();

            base.OnDeactivate();
        }

        /// <summary>
        /// For nine Classification holders (Picture, Video, Audio, Document, CallHistory, Message,
        /// Contacts, Search, MessageFile) it clears the All, Deleted and Exist lists and zeroes the
        /// matching counts. A null list is skipped, and its count then keeps its previous value.
        /// </summary>
        private void DeactivateInti()
        {
            if (PictureClassification.AllDataFileInfos != null)
            {
                PictureClassification.AllDataFileInfos.Clear();
                PictureClassification.AllDataFileCount =0;
            }
            if (PictureClassification.DeletedDataFileInfos != null)
            {            
                // Zeroing the count before clearing gives the same end state as the reverse order
                // used for the All and Exist lists.
                PictureClassification.DeletedDataFileCount =0;
                PictureClassification.DeletedDataFileInfos.Clear();

            }
            if (PictureClassification.ExistDataFileInfos != null)
            {
                PictureClassification.ExistDataFileInfos.Clear();
                PictureClassification.ExistDataFileCount = 0;
            }

            if (VideoClassification.AllDataFileInfos != null)
            {
                VideoClassification.AllDataFileInfos.Clear();
                VideoClassification.AllDataFileCount =0;
            }
            if (VideoClassification.DeletedDataFileInfos != null)
            {
                VideoClassification.DeletedDataFileCount =0;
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
                AudioClassification.AllDataFileCount =0;
            }
            if (AudioClassification.DeletedDataFileInfos != null)
            {
                AudioClassification.DeletedDataFileCount =0;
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
                DocumentClassification.AllDataFileCount =0;
            }
            if (DocumentClassification.DeletedDataFileInfos != null)
            {
                DocumentClassification.DeletedDataFileCount =0;
                DocumentClassification.DeletedDataFileInfos.Clear();
            }
            if (DocumentClassification.ExistDataFileInfos != null)
            {
                DocumentClassification.ExistDataFileInfos.Clear();
                DocumentClassification.ExistDataFileCount = 0;
            }

            if (CallHistoryClassification.AllDataFileInfos != null)
            {
                CallHistoryClassification.AllDataFileInfos.Clear();
                CallHistoryClassification.AllDataFileCount =0;
            }
            if (CallHistoryClassification.DeletedDataFileInfos != null)
            {
                CallHistoryClassification.DeletedDataFileCount =0;
                CallHistoryClassification.DeletedDataFileInfos.Clear();
            }
            if (CallHistoryClassification.ExistDataFileInfos != null)
            {
                CallHistoryClassification.ExistDataFileInfos.Clear();
                CallHistoryClassification.ExistDataFileCount = 0;
            }

            if (MessageClassification.AllDataFileInfos != null)
            {
                MessageClassification.AllDataFileInfos.Clear();
                MessageClassification.AllDataFileCount =0;
            }
            if (MessageClassification.DeletedDataFileInfos != null)
            {
                MessageClassification.DeletedDataFileCount =0;
                MessageClassification.DeletedDataFileInfos.Clear();
            }
            if (MessageClassification.ExistDataFileInfos != null)
            {
                MessageClassification.ExistDataFileInfos.Clear();
                MessageClassification.ExistDataFileCount = 0;
            }
            if (ContactsClassification.AllDataFileInfos != null)
            {
                ContactsClassification.AllDataFileInfos.Clear();
                ContactsClassification.AllDataFileCount = 0;
            }
            if (ContactsClassification.DeletedDataFileInfos != null)
            {
                ContactsClassification.DeletedDataFileCount =0;
                ContactsClassification.DeletedDataFileInfos.Clear();
            }
            if (ContactsClassification.ExistDataFileInfos != null)
            {
                ContactsClassification.ExistDataFileInfos.Clear();
                ContactsClassification.ExistDataFileCount = 0;
            }

            // SearchClassification is reset here as well, although ChangeProgress adds nothing to
            // it.
            if (SearchClassification.AllDataFileInfos != null)
            {
                SearchClassification.AllDataFileInfos.Clear();
                SearchClassification.AllDataFileCount = 0;
            }
            if (SearchClassification.DeletedDataFileInfos != null)
            {
                SearchClassification.DeletedDataFileCount =0;
                SearchClassification.DeletedDataFileInfos.Clear();
            }
            if (SearchClassification.ExistDataFileInfos != null)
            {
                SearchClassification.ExistDataFileInfos.Clear();
                SearchClassification.ExistDataFileCount = 0;
            }

            // MessageFile lists are reset last, completing the nine holders.
            if (MessageFileClassification.AllDataFileInfos != null)
            {
                MessageFileClassification.AllDataFileInfos.Clear();
                MessageFileClassification.AllDataFileCount = 0;
            }
            if (MessageFileClassification.DeletedDataFileInfos != null)
            {
                MessageFileClassification.DeletedDataFileCount = 0;
                MessageFileClassification.DeletedDataFileInfos.Clear();
            }
            if (MessageFileClassification.ExistDataFileInfos != null)
            {
                MessageFileClassification.ExistDataFileInfos.Clear();
                MessageFileClassification.ExistDataFileCount = 0;
            }
        }
    }
}
