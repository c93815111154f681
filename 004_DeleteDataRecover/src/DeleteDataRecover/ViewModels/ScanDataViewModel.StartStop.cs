/*
 * Starts and tears down a device scan. ChangeProgress restarts the countdown timer, prepares temp
 * folders on the drive with the most free space, subscribes to the server SDK's data event, and
 * for each requested category adds a checklist entry and asks the device for its data. It then
 * starts a long-running task that runs the cache, audio and document path lookups and marks the
 * scan complete unless cancelled. OnDeactivate reverses this and empties every list and
 * classification. HandleAuthorizeStatus stops the scan when status.json holds any permission state
 * other than "1".
 */
using AndroidDataNetServer;
using AppService;
using AppService.Core;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Any exception not caught by the two inner handlers is logged and swallowed here. The
        /// caller sees no error, and steps already done, such as the started timer and attached
        /// handlers, stay in effect.
        /// </summary>
        private void ChangeProgress()
        {
            try
            {
                // Removing before adding keeps exactly one timer subscription even if
                // ChangeProgress runs again. The new delegate matches the old one because
                // delegates compare by target and method, and removing one that was never attached
                // does nothing.
                scanProgressTimer.Elapsed -= new ElapsedEventHandler(ScanProgressTimer_Elapsed);
                scanProgressTimer.Elapsed += new ElapsedEventHandler(ScanProgressTimer_Elapsed);
                scanProgressTimer.Enabled = true;
                scanProgressTimer.Start();
                // The countdown restarts from countTrueTime, which OnActivate sets to 300 seconds,
                // i.e. 0:05:00.
                RemainTime = new TimeSpan(0, 0, countTrueTime);

                // Leftover cache from an earlier scan is deleted before the temp location may move
                // to another drive.
                if (Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    logger.Info("DelectCacheFile One Time");
                    TempInfoHelper.DelectCacheFile();
                }
                // visibCount is taken from CheckListHelper before the categories are handled;
                // OnDeactivate sets it back to 0.
                visibCount = CheckListHelper.Count();
                try
                {
                    string tempOpenDirPath = Path.GetPathRoot(TempInfoHelper.TempSavePath);
                    string newTempOpenDirPath = DiskHelper.GetHardDiskLargestFreeSpace();

                    // Moves the temp folders when the drive root of the current TempSavePath
                    // differs from the drive DiskHelper reports. Example: TempSavePath on C:\ with
                    // the largest free space on D:\ gives a TempSavePath directly under D:\ with a
                    // fixed folder name. Any old cache there is deleted, and AppTempPath becomes
                    // its Temp subfolder.
                    if (tempOpenDirPath != newTempOpenDirPath)
                    {
                        //获取系统安装盘符 剩余空间最大的盘符   
                        TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                        if (Directory.Exists(TempInfoHelper.TempSavePath))
                        {
                            logger.Info("DelectCacheFile Two Time");
                            TempInfoHelper.DelectCacheFile();
                        }
                        TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");

                        if (!Directory.Exists(TempInfoHelper.AppTempPath))
                        {
                            Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                        }

                        logger.Info("TempInfoHelper.TempSavePath===>" + TempInfoHelper.TempSavePath);
                    }

                    // Whether or not the folders moved, both are created if missing. Only the
                    // cache folder is marked hidden, and only when it is created here.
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
                catch (DirectoryNotFoundException ex1)
                {
                    // Only a missing directory is handled here; any other exception from the
                    // folder setup skips every device request below and reaches the outer handler.
                    // The fallback uses a numbered subfolder of a second fixed folder on the
                    // largest-free drive. Example: TempPathCount 0 gives ...\0 and ...\0\Temp,
                    // then the counter becomes 1 so the next fallback uses a new number.
                    logger.Error("CreateDirectory TempCachePath Failed====> Path = " + TempInfoHelper.TempSavePath + "=>" + ex1.ToString());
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

                    string deletePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
                    // Both the numbered cache folder and its parent are marked hidden; the parent
                    // exists by now, since the child was just created under it.
                    File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                    File.SetAttributes(deletePath, FileAttributes.Hidden);
                }
                //临时文件夹 结束


                try
                {
                    // Its IOException handler stops the scan and warns about disk space. It covers
                    // the requests below and the start of the analysis task, but not exceptions
                    // raised later inside that task.
                    logger.Info("recover data type:" + string.Join(",", CheckListHelper.RecoverDeviceDataTypeList()));

                    GetDeviceSdcardPath();

                    // Detaching and then attaching keeps DataInfoChangedHandler to one run per
                    // event, even after repeated calls. OnDeactivate detaches it again.
                    _serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
                    _serverSDK.DataInfoChangedEvent += DataInfoChangedHandler;

                    // Each category follows the same pattern. Its checklist entry is added even
                    // when the serial is null, and the request is made only when a serial exists.
                    // An exception is logged so the remaining categories still run.
                    // totleFilesCount grows by one once the call returns, whatever code it gives,
                    // for contacts, messages and call history only.
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Contact))
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Contacts", IsSelected = false });
                        try
                        {
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                int code = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 8); //获取系统中可用的联系人信息
                                logger.Info("request contact profile path result:" + code);
                                totleFilesCount++;
                                // The returned code goes to SendGetDeviceDataFailedGa; the log
                                // line above records it either way.
                                SendGetDeviceDataFailedGa(code);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("GetDeviceDataApp Contacts Exception===>" + e.ToString());
                        }
                    }
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Message))
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Message", IsSelected = false });
                        try
                        {
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                int code = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 32); //获取系统中可用的短信信息
                                logger.Info("request sms result:" + code);
                                totleFilesCount++;
                                SendGetDeviceDataFailedGa(code);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("GetDeviceDataApp Message Exception===>" + e.ToString());
                        }


                    }
                    // Message attachments get a checklist entry but no device request of their own
                    // here.
                    if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment))
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "MessageFile", IsSelected = false });
                    }
                    if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory))
                    {
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "CallHistory", IsSelected = false });
                        try
                        {
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                int code = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 64); //获取系统中可用的通话记录信息
                                logger.Info("request call history result:" + code);
                                totleFilesCount++;
                                SendGetDeviceDataFailedGa(code);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("GetDeviceDataApp CallHistory Exception===>" + e.ToString());
                        }

                    }
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                    {
                        #region Picture
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Picture", IsSelected = false });
                        try
                        {
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                // Cleared before the request, so it is already false even if the
                                // request then throws.
                                callPicVideoBack = false;
                                int code = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 256); //获取系统中可用的相册信息
                                logger.Info("request photo result:" + code);
                                SendGetDeviceDataFailedGa(code);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("GetDeviceDataApp Picture Exception===>" + e.ToString());
                        }
                        #endregion
                    }
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Video))
                    {
                        #region Video
                        selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Video", IsSelected = false });
                        try
                        {
                            if (_deviceManager.CurrentDevice.Serial != null)
                            {
                                callPicVideoBack = false;
                                int code = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 128);  //获取系统中可用的视频信息
                                logger.Info("request video result:" + code);
                                SendGetDeviceDataFailedGa(code);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error("GetDeviceDataApp Video Exception===>" + e.ToString());
                        }
                        #endregion
                    }

                    // A new source and token are created for each run. scanToken is a local copy
                    // captured by the task, so the task keeps checking this run's token even if a
                    // later call replaces analysisDataToken.
                    analysisDataCts = new CancellationTokenSource();
                    analysisDataToken = analysisDataCts.Token;
                    CancellationToken scanToken = analysisDataToken;
                    // The registered callback only logs; it runs when OnDeactivate calls Cancel.
                    analysisDataToken.Register(() =>
                    {
                        logger.Info("analysisDataTask is Cancelled.");
                    });
                    // Passing the token to StartNew means a cancel issued before the task begins
                    // keeps it from running. LongRunning suits a task that blocks in WaitAll.
                    analysisDataTask = Task.Factory.StartNew(() =>
                    {
                        // Only photos start the cache path lookup. The audio and document
                        // checklist entries are added from this background task, so they follow
                        // the entries added above.
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                        {
                            Task getCacheTask = Task.Factory.StartNew(() =>
                            {
                                GetDeviceCachePath();
                            });
                            listTasks.Add(getCacheTask);
                        }
                        if (CheckListHelper.Contains(RecoverDeviceDataType.Audio))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Audio", IsSelected = false });
                            //Audio
                            Task getFilePathTask = Task.Factory.StartNew(() =>
                            {
                                GetAudioFilePath();
                            });
                            listTasks.Add(getFilePathTask);
                        }
                        else
                        {
                            // When audio is not requested, its flag is set at once instead of
                            // after the wait.
                            getAudioJson = true;
                        }

                        if (CheckListHelper.Contains(RecoverDeviceDataType.Document))
                        {
                            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Document", IsSelected = false });
                            //Document
                            Task getFilePathTask = Task.Factory.StartNew(() =>
                            {
                                GetDocumentFilePath();
                            });
                            listTasks.Add(getFilePathTask);
                        }
                        else
                        {
                            getDocumentJson = true;
                        }

                        // Waits on every task in the shared listTasks, including any added
                        // elsewhere. If a subtask throws, WaitAll throws an AggregateException
                        // that ends this task and leaves the three flags false.
                        Task.WaitAll(listTasks.ToArray()); // wait all thread complete

                        // After a cancel during the wait, the task returns early and leaves the
                        // completion flags as they were.
                        if (scanToken.IsCancellationRequested)
                        {
                            return;
                        }


                        // waiting all deal with ended
                        getAudioJson = true;
                        getDocumentJson = true;
                        // Set after both JSON flags, as the final signal that path collection has
                        // ended.
                        taskIsComplete = true;
                    }, analysisDataToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }
                catch (IOException e)
                {
                    logger.Error("ChangeProgress IOException===>" + e.ToString());
                    // Stops the scan the same way HandleAuthorizeStatus does, except that no ADB
                    // stop command is sent. The timer is turned off and the stop flags are set.
                    // Thumbnail decoding is stopped only if picture analysis had started. A
                    // warning then names the temp drive root, e.g. D:\.
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    isClickStop = true;
                    IsCanClickStop = false;
                    if (startAnalysisPicture)
                    {
                        decoderThumb.StopScan();
                    }
                    OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }

            }
            catch (Exception ex)
            {
                logger.Error("ChangeProgress out exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// The timer is stopped and unhooked first, so no tick runs mid-teardown. The data event is
        /// unhooked before the server app is shut down, and the analysis task is cancelled before
        /// listTasks is cleared. Cancel does not wait for that task to end.
        /// </summary>
        public override void OnDeactivate()
        {
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            scanProgressTimer.Elapsed -= new ElapsedEventHandler(ScanProgressTimer_Elapsed);
            _serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;

            if (!isUninitDeviceNetServerApp)
            {
                _serverSDK.UninitDeviceNetServerApp();
            }

            if (analysisDataCts != null)
            {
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
            // Collections are replaced with new empty ones through their setters, each raising a
            // change notification.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();

            picturePathKeys.Clear();
            videoPathKeys.Clear();
            mmsPathKeys.Clear();
            contactPathKeys.Clear();
            isUninitDeviceNetServerApp = false;
            // DeactivateInti empties the classifications, whose properties have no setter and so
            // cannot be replaced like the collections above.
            DeactivateInti();
            base.OnDeactivate();
            // isActivate is cleared last, after the base deactivation.
            isActivate = false;
        }

        /// <summary>
        /// Clears the nine classifications in place. For each of the all, deleted and existing
        /// lists, the list is cleared and its count zeroed only when the list is non-null; a null
        /// list leaves its count unchanged. A null classification object would throw here.
        /// </summary>
        void DeactivateInti()
        {
            if (PictureClassification.AllDataFileInfos != null)
            {
                PictureClassification.AllDataFileInfos.Clear();
                PictureClassification.AllDataFileCount = 0;
            }
            if (PictureClassification.DeletedDataFileInfos != null)
            {
                PictureClassification.DeletedDataFileCount = 0;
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

            if (CallHistoryClassification.AllDataFileInfos != null)
            {
                CallHistoryClassification.AllDataFileInfos.Clear();
                CallHistoryClassification.AllDataFileCount = 0;
            }
            if (CallHistoryClassification.DeletedDataFileInfos != null)
            {
                CallHistoryClassification.DeletedDataFileCount = 0;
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
                MessageClassification.AllDataFileCount = 0;
            }
            if (MessageClassification.DeletedDataFileInfos != null)
            {
                MessageClassification.DeletedDataFileCount = 0;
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
                ContactsClassification.DeletedDataFileCount = 0;
                ContactsClassification.DeletedDataFileInfos.Clear();
            }
            if (ContactsClassification.ExistDataFileInfos != null)
            {
                ContactsClassification.ExistDataFileInfos.Clear();
                ContactsClassification.ExistDataFileCount = 0;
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
        /// <summary>
        /// Reads status.json from AppTempPath and stops the scan unless every entry of its
        /// permission array has state "1". Example: states "1" and "0" stop it. An empty array
        /// passes, since All is true for no items. An entry without a state gives null and stops
        /// it.
        /// </summary>
        private void HandleAuthorizeStatus()
        {
            string statusPath = Path.Combine(TempInfoHelper.AppTempPath, "status.json");
            try
            {
                JObject jsonStatus = ReadFromJsonFile(statusPath);
                // A null result from ReadFromJsonFile leaves the scan running.
                if (jsonStatus != null)
                {
                    JToken perMission = jsonStatus["permission"];
                    List<string> status = new List<string>();
                    // A missing permission key gives null here and the loop throws. That case,
                    // like a non-object entry, ends in the catch below with the scan left running.
                    foreach (JObject root in perMission)
                    {
                        string item = (string)root["state"];
                        status.Add(item);
                    }
                    bool isCanOtherTraversal = status.All(item => item == "1");
                    if (!isCanOtherTraversal)
                    {
                        isClickStop = true;
                        IsCanClickStop = false;
                        // AdbCommandStop is sent here but not in the disk-error path of
                        // ChangeProgress.
                        _adbService.AdbCommandStop();
                        if (startAnalysisPicture)
                        {
                            decoderThumb.StopScan();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Read or parse failures are written to the console, not the logger, and the scan
                // continues.
                Console.WriteLine("status.json read===>" + ex.ToString());
            }
        }


        #endregion
    }
}
