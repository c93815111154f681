/*
 * Starts a device scan and tears it down again. ChangeProgress starts the progress timer and moves
 * the temp folders to the drive that DiskHelper reports as having the most free space. It then
 * sends one server request for each checked data type through the static _serverSDK and starts a
 * long-running task that gathers cache, audio and document paths in parallel and raises the
 * completion flags. OnDeactivate undoes this: it stops the timer, uninitialises the server handle
 * on a background task, cancels the analysis token and empties or replaces the per-scan state, and
 * DeactivateInti clears the classifications. HandleAuthorizeStatus and ReSendTSDev share the
 * isClickStop flag and the _serverSDK handle with both.
 */
using AndroidDataNetServer;
using AppService;
using AppService.Core;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using thumbnaildecoder;
using UltData_Android.Models;
using UltData_Android.Themes.Controls;
using CheckListHelper = DeleteDataRecover.Helper.CheckListHelper;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region Private 方法

        /// <summary>
        /// The steps run in a fixed order: timer, temp folders, data requests, analysis task. Any
        /// exception outside the two inner catches is only logged, so a failure part way through
        /// leaves the earlier steps in effect, such as a running timer.
        /// </summary>
        private void ChangeProgress()
        {
            try
            {
                // The handler is removed before it is added, so it stays subscribed once even when
                // a second scan calls this again. Without that, each scan would add one more
                // handler and every tick would run it several times.
                this.scanProgressTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.ScanProgressTimer_Elapsed);
                this.scanProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ScanProgressTimer_Elapsed);
                this.scanProgressTimer.Enabled = true;
                this.scanProgressTimer.Start();
                // The countdown starts from countTrueTime seconds; for example, 120 gives a
                // RemainTime of 00:02:00.
                this.RemainTime = new TimeSpan(0, 0, countTrueTime);
                // The current temp folder is passed to DelectCacheFile before any path change, but
                // only if it exists.
                if (Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    logger.Info("DelectCacheFile One Time");
                    TempInfoHelper.DelectCacheFile();
                }
                // visibCount takes CheckListHelper.Count() at scan start; OnDeactivate sets it
                // back to 0.
                this.visibCount = CheckListHelper.Count();
                try //查找该盘是否符合创建文件路径的条件
                {
                    // This is a plain string comparison between the root of the current temp
                    // folder and the value from DiskHelper. For example, a root of "C:\" and a
                    // result of "D:\" moves TempSavePath to "D:\UltData_Android".
                    string rootpath = Path.GetPathRoot(TempInfoHelper.TempSavePath);
                    string freeSpacePath = DiskHelper.GetHardDiskLargestFreeSpace();
                    if (rootpath != freeSpacePath)
                    {
                        TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                        // If the new location already holds a folder from an earlier run, it goes
                        // through DelectCacheFile as well before reuse.
                        if (Directory.Exists(TempInfoHelper.TempSavePath))
                        {
                            logger.Info("DelectCacheFile Two Time");
                            TempInfoHelper.DelectCacheFile();
                        }
                        // AppTempPath follows the move and becomes the "Temp" subfolder of the new
                        // save folder, such as "D:\UltData_Android\Temp".
                        TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");

                        if (!Directory.Exists(TempInfoHelper.AppTempPath))
                        {
                            Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                        }
                        logger.Info("TempInfoHelper.TempSavePath===>" + TempInfoHelper.TempSavePath);
                    }

                    // This check runs whether or not the folder moved, so a first run or a deleted
                    // folder still gets one. The folder is hidden only when it is created here.
                    if (!Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                        File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);//隐藏文件夹       
                    }

                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    }

                }
                catch (DirectoryNotFoundException ex)  //为满足更改磁盘之后文件仍可以正常存储条件
                {
                    // Only DirectoryNotFoundException lands here. Other exceptions skip the
                    // request block and go to the outer catch. The fallback uses a numbered folder
                    // that increments after use: if TempPathCount is 2, TempSavePath becomes
                    // <root>\UltData_Android_new\2, AppTempPath becomes ...\2\Temp, and the count
                    // becomes 3, so a later failure picks a fresh folder.
                    logger.Error("CreateDirectory TempCachePath Failed====> Path = " + TempInfoHelper.TempSavePath + "=>" + ex.ToString());//为满足更改磁盘之后文件仍可以正常存储条件
                    TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempInfoHelper.TempPathCount.ToString());
                    TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempInfoHelper.TempPathCount.ToString(), "Temp");
                    TempInfoHelper.TempPathCount = TempInfoHelper.TempPathCount + 1;
                    if (!Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                    }
                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                    {
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    }
                    string tempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
                    // Both the numbered folder and its UltData_Android_new parent are hidden, even
                    // when they already existed.
                    File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                    File.SetAttributes(tempSavePath, FileAttributes.Hidden);
                }

                try
                {
                    logger.Info("recover data type:" + String.Join<RecoverDeviceDataType>(",", CheckListHelper.RecoverDeviceDataTypeList()));
                    this.tips = this._view.GetRDString("sacn_export_undevice_tips");
                    // GetDeviceSdcardPath runs synchronously on this thread before any data
                    // request goes out.
                    this.GetDeviceSdcardPath();
                    // When _serverSDK is null, as it is after OnDeactivate, no requests go out and
                    // these types get no list entries. The analysis task below still starts.
                    if (ViewModelBase._serverSDK != null)
                    {
                        // Remove-then-add keeps DataInfoChangedHandler attached exactly once
                        // across repeated scans.
                        ViewModelBase._serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
                        ViewModelBase._serverSDK.DataInfoChangedEvent += DataInfoChangedHandler;
                        // Each checked type adds an unselected SelecteCheckListInfo entry and then
                        // sends its request. Each request has its own try, so a failure for one
                        // type is logged and the others are still sent.
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Contact))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Contacts",
                                IsSelected = false
                            });
                            try
                            {
                                if (_deviceManager.CurrentDevice.Serial != null)
                                {
                                    // A result of 0 clears contractCallback. Any result code, zero
                                    // or not, is passed to SendGetDeviceDataFailedGa.
                                    int contractCode = ViewModelBase._serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_CONTACT);
                                    logger.Info("request contact profile path result:" + contractCode.ToString());
                                    // totleFilesCount goes up only for contacts, messages and call
                                    // history; the photo and video branches below do not add to
                                    // it.
                                    totleFilesCount++;
                                    if (contractCode == 0)
                                    {
                                        contractCallback = false;
                                    }
                                    SendGetDeviceDataFailedGa(contractCode);
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Contacts Exception===>" + ex.ToString());
                            }
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Message))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Message",
                                IsSelected = false
                            });
                            try
                            {
                                if (_deviceManager.CurrentDevice.Serial != null)
                                {
                                    // _isOverSms is cleared before the request goes out;
                                    // OnDeactivate sets it back to true.
                                    _isOverSms = false;
                                    // Messages go through ReSendTSDev with first_time 1 instead of
                                    // a direct GetDeviceDataApp call. ReSendTSDev returns early if
                                    // isClickStop is already set.
                                    ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_SMS, 1);
                                    totleFilesCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Message Exception===>" + ex.ToString());
                            }
                        }
                        // Message attachments only get a list entry; this branch sends no request.
                        if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "MessageFile",
                                IsSelected = false
                            });
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "CallHistory",
                                IsSelected = false
                            });
                            try
                            {
                                if (_deviceManager.CurrentDevice.Serial != null)
                                {
                                    int callcode = ViewModelBase._serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_CALL);
                                    logger.Info("request call history result:" + callcode);
                                    totleFilesCount++;
                                    SendGetDeviceDataFailedGa(callcode);
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp CallHistory Exception===>" + ex.ToString());
                            }
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Picture",
                                IsSelected = false
                            });
                            try
                            {
                                if (_deviceManager.CurrentDevice.Serial != null)
                                {
                                    // The photo branch and the video branch both clear
                                    // callPicVideoBack, and each clears its own _isOver flag
                                    // before requesting its list.
                                    callPicVideoBack = false;
                                    _isOverPhoto = false;
                                    ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_PHOTO_LIST, 1);
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Picture Exception===>" + ex.ToString());
                            }
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Video))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Video",
                                IsSelected = false
                            });
                            try
                            {
                                if (_deviceManager.CurrentDevice.Serial != null)
                                {
                                    callPicVideoBack = false;
                                    _isOverVideo = false;
                                    ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_VIDEO_LIST, 1);
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Video Exception===>" + ex.ToString());
                            }
                        }
                    }
                    // Each scan gets a new token source, and OnDeactivate cancels it. The token is
                    // copied to scanToken so the task checks this scan's token even if a later
                    // scan replaces the field.
                    this.analysisDataCts = new System.Threading.CancellationTokenSource();
                    this.analysisDataToken = this.analysisDataCts.Token;
                    CancellationToken scanToken = this.analysisDataToken;
                    // The registered callback only logs. The child tasks are not given the token,
                    // so cancelling does not stop work that is already running.
                    this.analysisDataToken.Register(() =>
                    {
                        logger.Info("analysisDataTask is Cancelled.");
                    });
                    // LongRunning on the default scheduler gives this task its own thread, since
                    // it blocks in Task.WaitAll below.
                    this.analysisDataTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Photo adds no list entry here because the request block already added
                        // it. Audio and Document add their entries from this background thread.
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                        {
                            Task tk1 = System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                this.GetDeviceCachePath();
                            });
                            this.listTasks.Add(tk1);
                        }

                        if (CheckListHelper.Contains(RecoverDeviceDataType.Audio))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Audio",
                                IsSelected = false
                            });
                            Task tk1 = System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                this.GetAudioFilePath();
                            });
                            this.listTasks.Add(tk1);
                        }
                        else
                        {
                            // When audio is not checked, getAudioJson is marked done at once
                            // because no task will set it.
                            getAudioJson = true;
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Document))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo()
                            {
                                DataName = "Document",
                                IsSelected = false
                            });
                            Task tk1 = System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                this.GetDocumentFilePath();
                            });
                            this.listTasks.Add(tk1);
                        }
                        else
                        {
                            // Same as audio: an unchecked document type is marked done at once.
                            getDocumentJson = true;
                        }

                        // listTasks is a field that OnDeactivate clears. If any child task throws,
                        // WaitAll throws an AggregateException, this task ends faulted and the
                        // flags below stay unset.
                        Task.WaitAll(listTasks.ToArray());
                        // An uncancelled finish sets all three completion flags. A cancelled scan
                        // leaves them as they were, which is false after OnDeactivate.
                        if (scanToken.IsCancellationRequested)
                        {
                        }
                        else
                        {
                            getAudioJson = true;
                            getDocumentJson = true;
                            taskIsComplete = true;
                        }
                    }, this.analysisDataToken, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);
                }
                catch (IOException ex)
                {
                    // This handles an IOException from the request block, such as one from
                    // GetDeviceSdcardPath. It stops the timer, marks the scan as stopped and
                    // disables the stop button.
                    logger.Error("ChangeProgress IOException===>" + ex.ToString());
                    if (this.scanProgressTimer.Enabled)
                    {
                        this.scanProgressTimer.Enabled = false;
                        this.scanProgressTimer.Stop();
                    }
                    this.isClickStop = true;
                    this.IsCanClickStop = false;
                    // Thumbnail decoding is stopped only if it was started, as recorded in
                    // startAnalysisPicture.
                    if (startAnalysisPicture)
                    {
                        this.decoderThumb.StopScan();
                    }
                    // The message names the root drive of the temp folder, for example "D:\".
                    string tip = string.Format(this._view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath));

                    OkMessageDialogCustom.ShowMessage(tip, "", this._view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("ChangeProgress out exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// This undoes everything ChangeProgress set up and clears the results, so the next scan
        /// starts from empty state.
        /// </summary>
        public override void OnDeactivate()
        {
            var serverSDK = ViewModelBase._serverSDK;
            // The flag guards against uninitialising twice; the task works on the handle taken
            // here, so clearing _serverSDK below does not affect it.
            if (!isUninitDeviceNetServerApp)
            {
                isUninitDeviceNetServerApp = true;
                isOverCall = false;
                // Uninitialising happens on a background task, so this method does not wait for
                // the server to shut down before clearing state.
                Task.Factory.StartNew(() =>
                {
                    if (serverSDK != null)
                    {
                        int uninitCode = serverSDK.UninitDeviceNetServerApp();
                        logger.Info("Close end uninit device net server result:" + uninitCode);
                        serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
                    }
                });
            }
            // Stopping the timer and detaching its handler mirrors the attach in ChangeProgress.
            if (this.scanProgressTimer.Enabled)
            {
                this.scanProgressTimer.Enabled = false;
                this.scanProgressTimer.Stop();
            }
            this.scanProgressTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.ScanProgressTimer_Elapsed);
            if (ViewModelBase._serverSDK != null)
            {
                ViewModelBase._serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
            }
            // Nulling the static handle makes ReSendTSDev and the request block in ChangeProgress
            // do nothing until the handle is assigned again.
            ViewModelBase._serverSDK = null;
            if (this.analysisDataCts != null)
            {
                // The analysis task is cancelled but not awaited, so it may still be running while
                // the collections below are cleared.
                this.analysisDataCts.Cancel();
            }
            // Clearing listTasks keeps the next scan's WaitAll from also waiting on tasks from
            // this one.
            this.listTasks.Clear();
            this.localSavePaths.Clear();
            this.availablePaths.Clear();
            this.selectedDataFile.Clear();
            this.selectedConactDataFile.Clear();
            this.PictureSelectCount.Clear();
            this.VideoSelectCount.Clear();
            this.AudioSelectCount.Clear();
            this.DocumentsSelectCount.Clear();
            this.CallHistorySelectCount.Clear();
            this.MessagesSelectCount.Clear();
            this.MessageFileSelectCount.Clear();
            this.ContactsSelectCount.Clear();
            this.ContactsSelectDeletedCount.Clear();
            selecteCheckListInfos.Clear();
            sdPathList.Clear();
            visibCount = 0;
            failedTimeOut = 0;
            oldPullFileNumber = 0;
            // These collections and queues are replaced with new instances instead of cleared, so
            // anything still holding the old references keeps the old contents.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            _pictureInfo = new ConcurrentQueue<string>();
            _videoInfo = new ConcurrentQueue<string>();
            _mmsInfo = new ConcurrentQueue<string>();
            picturePathKeys.Clear();
            videoPathKeys.Clear();
            mmsPathKeys.Clear();
            contactPathKeys.Clear();
            // Put back to false so the next visit can uninitialise again.
            isUninitDeviceNetServerApp = false;
            // The _isOver flags go back to true here; ChangeProgress sets each one to false only
            // for the types it requests.
            _isOverPhoto = true;
            _isOverVideo = true;
            _isOverSms = true;
            // Both counters go back to 0 so the next scan counts from zero.
            pullFileCount = totleFilesCount = 0;
            getAudioJson = false;
            getDocumentJson = false;
            taskIsComplete = false;
            // Classifications are emptied before base.OnDeactivate runs, and isActivate is set to
            // false last.
            DeactivateInti();
            base.OnDeactivate();
            isActivate = false;
        }

        /// <summary>
        /// This empties the All, Deleted and Exist lists of nine classifications. Each list is
        /// null-checked on its own, and its count is reset only when the list is non-null, so a
        /// null list keeps its old count. The classification objects themselves are used without a
        /// null check.
        /// </summary>
        private void DeactivateInti()
        {
            if (this.PictureClassification.AllDataFileInfos != null)
            {
                this.PictureClassification.AllDataFileInfos.Clear();
                this.PictureClassification.AllDataFileCount = 0;
            }
            if (this.PictureClassification.DeletedDataFileInfos != null)
            {
                this.PictureClassification.DeletedDataFileCount = 0;
                this.PictureClassification.DeletedDataFileInfos.Clear();
            }
            if (this.PictureClassification.ExistDataFileInfos != null)
            {
                this.PictureClassification.ExistDataFileInfos.Clear();
                this.PictureClassification.ExistDataFileCount = 0;
            }
            if (this.VideoClassification.AllDataFileInfos != null)
            {
                this.VideoClassification.AllDataFileInfos.Clear();
                this.VideoClassification.AllDataFileCount = 0;
            }
            if (this.VideoClassification.DeletedDataFileInfos != null)
            {
                this.VideoClassification.DeletedDataFileCount = 0;
                this.VideoClassification.DeletedDataFileInfos.Clear();
            }
            if (this.VideoClassification.ExistDataFileInfos != null)
            {
                this.VideoClassification.ExistDataFileInfos.Clear();
                this.VideoClassification.ExistDataFileCount = 0;
            }
            if (this.AudioClassification.AllDataFileInfos != null)
            {
                this.AudioClassification.AllDataFileInfos.Clear();
                this.AudioClassification.AllDataFileCount = 0;
            }
            if (this.AudioClassification.DeletedDataFileInfos != null)
            {
                this.AudioClassification.DeletedDataFileCount = 0;
                this.AudioClassification.DeletedDataFileInfos.Clear();
            }
            if (this.AudioClassification.ExistDataFileInfos != null)
            {
                this.AudioClassification.ExistDataFileInfos.Clear();
                this.AudioClassification.ExistDataFileCount = 0;
            }
            if (this.DocumentClassification.AllDataFileInfos != null)
            {
                this.DocumentClassification.AllDataFileInfos.Clear();
                this.DocumentClassification.AllDataFileCount = 0;
            }
            if (this.DocumentClassification.DeletedDataFileInfos != null)
            {
                this.DocumentClassification.DeletedDataFileCount = 0;
                this.DocumentClassification.DeletedDataFileInfos.Clear();
            }
            if (this.DocumentClassification.ExistDataFileInfos != null)
            {
                this.DocumentClassification.ExistDataFileInfos.Clear();
                this.DocumentClassification.ExistDataFileCount = 0;
            }
            if (this.CallHistoryClassification.AllDataFileInfos != null)
            {
                this.CallHistoryClassification.AllDataFileInfos.Clear();
                this.CallHistoryClassification.AllDataFileCount = 0;
            }
            if (this.CallHistoryClassification.DeletedDataFileInfos != null)
            {
                this.CallHistoryClassification.DeletedDataFileCount = 0;
                this.CallHistoryClassification.DeletedDataFileInfos.Clear();
            }
            if (this.CallHistoryClassification.ExistDataFileInfos != null)
            {
                this.CallHistoryClassification.ExistDataFileInfos.Clear();
                this.CallHistoryClassification.ExistDataFileCount = 0;
            }
            if (this.MessageClassification.AllDataFileInfos != null)
            {
                this.MessageClassification.AllDataFileInfos.Clear();
                this.MessageClassification.AllDataFileCount = 0;
            }
            if (this.MessageClassification.DeletedDataFileInfos != null)
            {
                this.MessageClassification.DeletedDataFileCount = 0;
                this.MessageClassification.DeletedDataFileInfos.Clear();
            }
            if (this.MessageClassification.ExistDataFileInfos != null)
            {
                this.MessageClassification.ExistDataFileInfos.Clear();
                this.MessageClassification.ExistDataFileCount = 0;
            }
            if (this.ContactsClassification.AllDataFileInfos != null)
            {
                this.ContactsClassification.AllDataFileInfos.Clear();
                this.ContactsClassification.AllDataFileCount = 0;
            }
            if (this.ContactsClassification.DeletedDataFileInfos != null)
            {
                this.ContactsClassification.DeletedDataFileCount = 0;
                this.ContactsClassification.DeletedDataFileInfos.Clear();
            }
            if (this.ContactsClassification.ExistDataFileInfos != null)
            {
                this.ContactsClassification.ExistDataFileInfos.Clear();
                this.ContactsClassification.ExistDataFileCount = 0;
            }
            // The Search classification is emptied too, so search results do not carry over into
            // the next scan.
            if (this.SearchClassification.AllDataFileInfos != null)
            {
                this.SearchClassification.AllDataFileInfos.Clear();
                this.SearchClassification.AllDataFileCount = 0;
            }
            if (this.SearchClassification.DeletedDataFileInfos != null)
            {
                this.SearchClassification.DeletedDataFileCount = 0;
                this.SearchClassification.DeletedDataFileInfos.Clear();
            }
            if (this.SearchClassification.ExistDataFileInfos != null)
            {
                this.SearchClassification.ExistDataFileInfos.Clear();
                this.SearchClassification.ExistDataFileCount = 0;
            }
            if (this.MessageFileClassification.AllDataFileInfos != null)
            {
                this.MessageFileClassification.AllDataFileInfos.Clear();
                this.MessageFileClassification.AllDataFileCount = 0;
            }
            if (this.MessageFileClassification.DeletedDataFileInfos != null)
            {
                this.MessageFileClassification.DeletedDataFileCount = 0;
                this.MessageFileClassification.DeletedDataFileInfos.Clear();
            }
            if (this.MessageFileClassification.ExistDataFileInfos != null)
            {
                this.MessageFileClassification.ExistDataFileInfos.Clear();
                this.MessageFileClassification.ExistDataFileCount = 0;
            }
        }

        /// <summary>
        /// Code 1523 is the only one handled specially. It stops the scan, sends a Timeout_End
        /// report and shows the disconnect message. Every other code leads to reading the
        /// permission file.
        /// </summary>
        private void HandleAuthorizeStatus(int errorCode)
        {
            if (errorCode == 1523)
            {
                logger.Error("request Authorize Status  socket disconected");
                StopScan();
                _gAManager.AsynSendGAReport("Dev_Scan", "Timeout_End", "");
                // The text is fetched before the UI-thread call, and okMessageDialog receives the
                // dialog that is created there.
                var tip = _view.GetRDString("recover_device_connector_disconected");
                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(tip, "", this._view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, out okMessageDialog, System.Windows.Application.Current.MainWindow);
                });

            }
            else
            {
                // The status.json file is read from AppTempPath, which ChangeProgress may have
                // moved to another drive.
                string json = Path.Combine(TempInfoHelper.AppTempPath, "status.json");
                try
                {
                    var permissionInfo = ReadFromJsonFile(json);
                    if (permissionInfo != null)
                    {
                        // "permission" is expected to hold an array of objects, each with a string
                        // "state". A missing key or a non-object item throws, and the catch below
                        // handles it.
                        JToken status1 = permissionInfo["permission"];
                        List<string> lists = new List<string>();
                        foreach (var item in status1)
                        {
                            JObject sf = (JObject)item;
                            var state = (string)sf["state"];
                            lists.Add(state);
                        }
                        // Each state must be "1". For example, states "1","1","0" stop the scan.
                        // An empty array counts as all granted, so nothing is stopped.
                        if (lists.All(item => item == "1"))
                        {
                            //all permissions are all enabled
                        }
                        else
                        {
                            // A refused permission stops the scan the same way as the IOException
                            // path in ChangeProgress, but it also calls StopAdbConnect and shows
                            // no message.
                            isClickStop = true;
                            this.IsCanClickStop = false;
                            StopAdbConnect();
                            if (startAnalysisPicture)
                            {
                                this.decoderThumb.StopScan();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors here go to the console only, not to the log4net logger.
                    Console.WriteLine("status.json read===>" + ex.ToString());
                }
            }
        }


        /// <summary>
        /// ReSend
        /// </summary>
        /// <param name="deviceNetServer"></param>
        /// <param name="status"></param>
        private void ReSendTSDev(DeviceNetServerRequestDataType deviceNetServer, int status)
        {
            if (isClickStop) return;
            if (ViewModelBase._serverSDK == null) return;
            Dictionary<string, int> dic = new Dictionary<string, int>()
            {
                { "first_time", status}
            };
            string ss = JsonConvert.SerializeObject(dic, Newtonsoft.Json.Formatting.Indented);
            int reSendCode = ViewModelBase._serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)deviceNetServer, ss);
            SendGetDeviceDataFailedGa(reSendCode);
        }
        #endregion Private 方法

    }
}
