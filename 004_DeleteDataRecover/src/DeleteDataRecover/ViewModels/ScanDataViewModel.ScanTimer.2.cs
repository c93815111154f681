/*
 * Runs the last stage of a device scan. A timer tick moves a progress value, counts down a
 * remaining-time display, watches for a stalled file pull or low disk space, and decides when the
 * scan is finished or stopped. ScanCompleteChange then sends analytics reports through _gAManager,
 * picks a category tab, re-sorts every result collection, shuts down the device server and
 * broadcasts a ScanComplete message. GetErrorThumbInfo counts, per video extension, files whose
 * thumbnail is empty, and ErrorThumbGA reports those counts. The isUninitDeviceNetServerApp flag
 * keeps UninitDeviceNetServerApp from being called a second time from either path.
 */
using AndroidDataNetServer;
using AppService.Core;
using AppService.DataRecovery;
using AppService.Message;
using AppService.Messenger;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Properties;
using DeleteDataRecover.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Deal with the damaged thumbnail
        /// </summary>
        /// <param name="thumbPath"></param>
        /// <param name="exterPath"></param>
        private void GetErrorThumbInfo(string thumbPath,string exterPath)
        {
            // Only a zero-length thumbnail counts as damaged. FileInfo.Length throws if the
            // thumbnail file does not exist, so callers must pass a path that exists.
            FileInfo fi = new FileInfo(thumbPath.ToString());
            if (fi.Length <= 0)
            {
                // The extension comes from exterPath, not from the thumbnail path. Each comparison
                // lowercases it first, so ".MP4" matches ".mp4". An extension outside these nine
                // is not counted at all.
                string exterType = PathExtension.TSGetExtension(exterPath);
                if (exterType.ToLower() == ".avi")
                {
                    aviTempCount += 1;
                }
                if (exterType.ToLower() == ".flv")
                {
                    flvTempCount += 1;
                }
                if (exterType.ToLower() == ".mkv")
                {
                    mkvTempCount += 1;
                }
                if (exterType.ToLower() == ".mov")
                {
                    movTempCount += 1;
                }
                if (exterType.ToLower() == ".mp4")
                {
                    mp4TempCount += 1;
                }
                if (exterType.ToLower() == ".swf")
                {
                    swfTempCount += 1;
                }
                if (exterType.ToLower() == ".vob")
                {
                    vobTempCount += 1;
                }
                if (exterType.ToLower() == ".webm")
                {
                    webmTempCount += 1;
                }
                if (exterType.ToLower() == ".wmv")
                {
                    wmvTempCount += 1;
                }
            }
        }
        /// <summary>
        /// GA
        /// </summary>
        private void ErrorThumbGA()
        {
            // Each counter above zero sends one report, labelled with the upper-case extension, a
            // slash and the count. For example, three damaged mp4 thumbnails give "MP4/3". Zero
            // counters send nothing, and the counters are not reset here.
            if (aviTempCount >0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "AVI/" + aviTempCount.ToString());
            }
            if (flvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "FLV/" + flvTempCount.ToString());
            }
            if (mkvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MKV/" + mkvTempCount.ToString());
            }
            if (movTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MOV/" + movTempCount.ToString());
            }
            if (mp4TempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MP4/" + mp4TempCount.ToString());
            }
            if (swfTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "SWF/" + swfTempCount.ToString());
            }
            if (vobTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "VOB/" + vobTempCount.ToString());
            }
            if (webmTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "WEBM/" + webmTempCount.ToString());
            }
            if (wmvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "WMV/" + wmvTempCount.ToString());
            }
        }

        /// <summary>
        /// scan progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScanProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on pool threads, so a slow tick can overlap the
            // next one. The lock runs ticks one at a time, which matters because every shared flag
            // and counter below is read and written in the same tick.
            lock (_timerLocker)
            {
                // After a stop is requested, a tick does nothing but wait for taskIsComplete. Once
                // it is set, the tick tears down the server, stops the timer and finishes the
                // scan. Later ticks return here without doing anything.
                if (isClickStop)
                {
                    if (taskIsComplete && !isUninitDeviceNetServerApp)
                    {
                        // The handler is detached before the uninit call, so it receives no data
                        // events during or after the teardown.
                        _serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
                        int resultCode = _serverSDK.UninitDeviceNetServerApp();
                        isUninitDeviceNetServerApp = true;
                        logger.Info("Stop UninitDeviceNetServerApp result===>" + resultCode);
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop();
                        }
                        ScanCompleteChange();
                    }
                    return;
                }
                // Below 1 the bar creeps up by 0.01 per tick, so it takes 100 ticks to go from 0
                // to 1. Rounding to two places keeps repeated additions from drifting, as in
                // 0.30000000000000004.
                if (ValueProgress < 1 && !isClickStop)
                {
                    ValueProgress = Math.Round(ValueProgress + 0.01, 2);
                }
                else if (((pullFileCount >= totleFilesCount && taskIsComplete)) && callPicVideoBack)
                {
                    // This is reached once progress is at least 1, every counted file has been
                    // pulled, the task has finished and the picture and video callback has
                    // arrived.
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    ScanCompleteChange();
                    logger.Info("ScanCompleteChange Finished===>");
                }
                else if (pullFileCount != 0 && totleFilesCount != 0)
                {
                    // The pulled-file ratio drives the bar only after audio or document JSON has
                    // arrived and the picture and video callback has come. Otherwise the value is
                    // set to 1.01.
                    if (getAudioJson || getDocumentJson)
                    {
                        if (callPicVideoBack)
                        {
                            if (ValueProgress < 100)
                            {
                                // The target is pullFileCount times 98.99 divided by
                                // totleFilesCount, rounded to two places, plus 1. For example, 50
                                // of 200 gives 24.7475, which rounds to 24.75, giving 25.75. With
                                // all files pulled it is 99.99, so this path alone stays below
                                // 100. The bar is only raised, never lowered.
                                if(ValueProgress < Convert.ToDouble(((Math.Round(pullFileCount * 98.99 / totleFilesCount, 2) + 1)).ToString("#0.00")))
                                {
                                    ValueProgress = Convert.ToDouble(((Math.Round(pullFileCount * 98.99 / totleFilesCount, 2) + 1)).ToString("#0.00"));
                                }
                            }
                            else
                            {
                                // This caps the value at exactly 100 once it has reached or passed
                                // it.
                                ValueProgress = 100;
                            }
                        }
                        else
                        {
                            // The value is set to exactly 1.01 even if it was higher before. The
                            // stall check below treats "more than 1.01" as the sign that
                            // ratio-driven progress has begun.
                            ValueProgress = 1.01;
                        }
                    }
                    else
                    {
                        ValueProgress = 1.01;
                    }
                }
                else
                {
                    // This covers the case where no file has been pulled yet or the total is still
                    // 0. It also avoids dividing by totleFilesCount when it is 0.
                    ValueProgress = 1.01;
                }

                // While scanning, the countdown jumps back to 300 whenever it falls to 10 or
                // below, so the displayed remaining time never reaches zero before completion.
                if (countTrueTime <= 10 && !IsScaningComplete)
                {
                    countTrueTime = 300;
                }
                // The display shows the counter minus one second. For example, 300 shows 00:04:59,
                // and the counter then drops to 299.
                RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0, 1);
                countTrueTime -= 1;
                // This counts ticks. ScanCompleteChange divides it by 60 to report the scan time.
                scanFinishTime += 1;                
                //解决tssdk1.9.3 卡在团队禁用问题
                if (oldPullFileNumber == pullFileCount)
                {
                    // failedTimeOut counts consecutive ticks in which pullFileCount did not
                    // change, and it resets whenever a new file is pulled. The recovery check runs
                    // once 360 stalled ticks have passed, and again on every further stalled tick.
                    failedTimeOut += 1;
                    if (failedTimeOut >= 360)
                    {
                        bool isServerStatus = false;
                        // The GetDeviceDataApp call with mode 2 is made only when a serial is
                        // known. Any exception is logged and ignored, so the package check below
                        // still runs.
                        if (_deviceManager.CurrentDevice.Serial != null)
                        {
                            try
                            {
                                _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 2);
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Status TimeOut Exception===>" + ex.ToString());
                            }
                        }
                        // The adb check writes its answer into isServerStatus through ref. The
                        // value stays false if the check never sets it.
                        _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref isServerStatus);
                        // If the package is missing, the scan is stopped as if the user had
                        // clicked stop. adb is halted, the stop button is disabled, and the
                        // thumbnail decoder is stopped if it was started. The next tick then
                        // finishes the scan through the isClickStop branch.
                        if (!isServerStatus)
                        {
                            //解决已解决中兴grand X 4 scan UI显示error问题
                            //施加停止adb，服务端不返回报错
                            isClickStop = true;
                            _adbService.AdbCommandStop();
                            IsCanClickStop = false;
                            if (startAnalysisPicture)
                            {
                                decoderThumb.StopScan();
                            }
                        }//进度大于1也要继续扫描，避免出现UI显示100%扫描不完成的场景
                        else if (ValueProgress > 1.01)
                        {
                            // If the package is present and ratio progress has begun, the scan is
                            // stopped without halting adb. Results already pulled are kept and
                            // finished normally.
                            logger.Info("Time Out pullFileCount:" + pullFileCount.ToString() + ";totleFilesCount:" + totleFilesCount.ToString());
                            isClickStop = true;
                            IsCanClickStop = false;
                            if (startAnalysisPicture)
                            {
                                decoderThumb.StopScan();
                            }
                        }
                        else
                        {
                            // Before ratio progress begins, a stall is only logged. The counter
                            // keeps growing, so this branch repeats on every following tick while
                            // nothing new is pulled.
                            logger.Info("getAudioJson==>" + getAudioJson.ToString() + ";getDocumentJson==>" + getDocumentJson.ToString() + ";callPicVideoBack==>" + callPicVideoBack.ToString());                            
                        }
                    }
                }
                else
                {
                    failedTimeOut = 0;
                }
                // This stores the current count so the next tick can tell whether any file arrived
                // in between.
                oldPullFileNumber = pullFileCount;
                // While scanning, free space below 5 MB (5*1024*1024 bytes) on the temp save drive
                // stops the scan in the same way as a missing package. Because isClickStop makes
                // later ticks return early, the warning is shown only once.
                if(!IsScaningComplete)
                {
                    //修复扫描过久导出只1.98k大文件
                    if (DiskHelper.GetSpecifyDirectoryFreeSpace(TempInfoHelper.TempSavePath) < 5*1024*1024)
                    {
                        isClickStop = true;
                        _adbService.AdbCommandStop();
                        IsCanClickStop = false;
                        if (startAnalysisPicture)
                        {
                            decoderThumb.StopScan();
                        }
                        // The dialog is queued to the UI thread without waiting, so the tick does
                        // not block while it holds the lock. The message is filled in with the
                        // root of the temp save drive.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(String.Format(((ScanDataWindow)_view).GetRDString("scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath)), "", ((ScanDataWindow)_view).GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        });
                    }
                }
                // Once ScanCompleteChange has set IsScaningComplete, the timer is stopped here and
                // the final counts are logged.
                if (IsScaningComplete)
                { 
                    if (scanProgressTimer.Enabled)
                    {
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }
                    logger.Info("ValueProgress Values===>"+ValueProgress.ToString()+";pullFileCount:"+ pullFileCount.ToString()+";totleFilesCount:"+ totleFilesCount.ToString());
                }
            }
        }

        /// <summary>
        /// ScanComplete
        /// </summary>
        void ScanCompleteChange()
        {
            // The scan time is rounded up to whole minutes. For example, a scanFinishTime of 61
            // gives 2, reported as "s2" when stopped and "f2" when finished normally.
            string time = Math.Ceiling(scanFinishTime / 60d).ToString();
            if (isClickStop)
            {
                _gAManager.AsynSendGAReport("DeviceRecovery", "FinishDR", "StoppedDR");
                _gAManager.AsynSendGAReport("FunctionUseDR", "ScanDRTime", "s" + time);
            }
            else
            {
                _gAManager.AsynSendGAReport("DeviceRecovery", "FinishDR", "SuccessDR");
                _gAManager.AsynSendGAReport("FunctionUseDR", "ScanDRTime", "f" + time);
            }
            // This picks the first category, in the order contacts, messages, message files, call
            // history, pictures, videos, audio and documents, whose saved flag byte is 0 and which
            // has items. Count > 0 guards only index 0, so reaching a later index needs that many
            // entries. If no category matches, the current tab is left unchanged.
            if (FirstSelectedTbType <= 1 && CheckListHelper.saveCheckList.Count > 0)
            {
                if ((byte)CheckListHelper.saveCheckList[0] == 0 && ContactsCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 0;
                }
                else if ((byte)CheckListHelper.saveCheckList[1] == 0 && MessageCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 1;
                }
                else if ((byte)CheckListHelper.saveCheckList[2] == 0 && MessageFileCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 2;
                }
                else if ((byte)CheckListHelper.saveCheckList[3] == 0 && CallHistoryCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 3;
                }
                else if ((byte)CheckListHelper.saveCheckList[4] == 0 && PictureCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 4;
                }
                else if ((byte)CheckListHelper.saveCheckList[5] == 0 && VideoCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 5;
                }
                else if ((byte)CheckListHelper.saveCheckList[6] == 0 && AudioCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 6;
                }
                else if ((byte)CheckListHelper.saveCheckList[7] == 0 && DocumentCountTotal > 0)
                {
                    CurrentTbSelectedInfoType = 7;
                }
            }
            //ScanFinishGA里调用了LINQ，此处需要最终的列表数据，如果不等扫描完TS5那边会出现在LINQ迭代列表中返回世界末日，无法出UI
            ScanFinishGA();
            ErrorThumbGA();
            // Each collection is replaced by a new sorted copy built by enumerating the old one.
            // Pictures list cache files first, then deleted files, then the newest. Videos list
            // deleted files first, then sort by title.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
                from p in PictureInfoFiles
                orderby p.IsCacheFile descending, p.IsDeleted descending,p.CreateTime descending
                select p);
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
                from p in VideoInfoFiles
                orderby p.IsDeleted descending, p.Title
                select p);
            // Audio lists deleted files first, then the largest. Documents sort by size alone.
            // Call history and messages put the newest first, and contacts sort by
            // ContactsNameNumber and then by name.
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
                from p in AudioInfoFiles
                orderby p.IsDeleted descending, p.Size descending
                select p);
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
               from p in DocumentInfoFiles
               orderby p.Size descending
               select p);
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
               from p in CallHistoryInfoFiles
               orderby p.CallData descending
               select p);
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
               from p in ContactsInfoFiles
               orderby p.ContactsNameNumber, p.ContactsName
               select p);
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
               from p in MessageInfoFiles
               orderby p.MessageData descending
               select p);
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(
             from p in MessageFileInfoFiles
             orderby p.Title descending
             select p);
            var picturesInfoExist = from p in PictureClassification.AllDataFileInfos orderby p.IsCacheFile descending, p.IsDeleted descending, p.CreateTime descending select p;
            var picturesInfoCache = from p in PictureClassification.DeletedDataFileInfos orderby p.IsCacheFile descending, p.CreateTime descending select p;
            var picturesInfoDeleted = from p in PictureClassification.ExistDataFileInfos orderby p.IsCacheFile descending, p.CreateTime descending select p;

            var videosInfoExist = from p in VideoClassification.AllDataFileInfos orderby p.IsDeleted descending, p.Title select p;
            var videosInfoCache = from p in VideoClassification.DeletedDataFileInfos orderby p.IsDeleted descending, p.Title select p;
            var videosInfoDeleted = from p in VideoClassification.ExistDataFileInfos orderby p.IsDeleted descending, p.Title select p;

            var audiosInfoExist = from p in AudioClassification.AllDataFileInfos orderby p.IsDeleted descending, p.Size descending select p;
            var audiosInfoCache = from p in AudioClassification.DeletedDataFileInfos orderby p.IsDeleted descending, p.Size descending select p;
            var audiosInfoDeleted = from p in AudioClassification.ExistDataFileInfos orderby p.IsDeleted descending, p.Size descending select p;

            var documentsInfoExist = from p in DocumentClassification.AllDataFileInfos orderby p.Size descending select p;
            var documentsInfoCache = from p in DocumentClassification.DeletedDataFileInfos orderby p.Size descending select p;
            var documentsInfoDeleted = from p in DocumentClassification.ExistDataFileInfos orderby p.Size descending select p;

            var callHistorysInfoExist = from p in CallHistoryClassification.AllDataFileInfos orderby p.CallData descending select p;

            var contactsInfoExist = from p in ContactsClassification.AllDataFileInfos orderby p.ContactsNameNumber, p.ContactsName select p;

            var messagesInfoExist = from p in MessageClassification.AllDataFileInfos orderby p.MessageData descending select p;
            var messagesFileInfoExist = from p in MessageFileClassification.AllDataFileInfos orderby p.Title descending select p;
            // The first sorted contact becomes the default selection. An empty list instead zeroes
            // the contact totals and clears the selection, so the view shows no stale entry.
            if (ContactsInfoFiles.Count > 0)
            {
                SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
            }
            else
            {
                ContactsCountTotal = 0;
                ContactsSearchCountTotal = 0;
                SelectedContactsInfo = null; 
            }
            // Messages follow the same rule as contacts. The first one is selected, or, if the
            // list is empty, the totals are zeroed and the selection is cleared.
            if (MessageInfoFiles.Count > 0)
            {
                SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
            }
            else
            {
                MessageCountTotal = 0;
                MessageSearchCountTotal = 0;
                SelectedMessageInfo = null;
            }
            // CommandManager.InvalidateRequerySuggested raises RequerySuggested so that WPF
            // re-evaluates CanExecute on bound commands. The collection counts are logged in the
            // same UI-thread call.
            Execute.OnUIThread(() =>
            {
                //重置下command状态，解决最新TS4C风格自动多选选项禁用  权宜之计 20180315
                //界面目前没有选项自动更改状态，就是非UI线程通知不了界面数据变化为导致，通过此中方式在扫描结束时强制刷新非扫描数据状态与UI一致
                CommandManager.InvalidateRequerySuggested();
                logger.Info("ContactsInfoFiles count ===>" + ContactsInfoFiles.Count.ToString());
                logger.Info("PictureInfoFiles count ===>" + PictureInfoFiles.Count.ToString());
                logger.Info("VideoInfoFiles count ===>" + VideoInfoFiles.Count.ToString());
                logger.Info("DocumentInfoFiles count ===>" + DocumentInfoFiles.Count.ToString());
                logger.Info("CallHistoryInfoFiles count ===>" + CallHistoryInfoFiles.Count.ToString());
                logger.Info("AudioInfoFiles count ===>" + AudioInfoFiles.Count.ToString());
                logger.Info("MessageInfoFiles count ===>" + MessageInfoFiles.Count.ToString());
                logger.Info("ValueProgress Complete Values===>" + ValueProgress.ToString() + ";pullFileCount:" + pullFileCount.ToString() + ";totleFilesCount:" + totleFilesCount.ToString());
            });
            // The server is shut down here only if the stop branch of the timer has not already
            // done it. The flag is set straight after, so a later call skips it.
            if (!isUninitDeviceNetServerApp)
            {
                logger.Info("Command UninitDeviceNetServerApp===>");
                int resultCode = _serverSDK.UninitDeviceNetServerApp();
                isUninitDeviceNetServerApp = true;
                logger.Info("Finish UninitDeviceNetServerApp result===>" + resultCode);
            }
            // Setting this makes the next timer tick stop the timer and stops the remaining-time
            // countdown from being reset. The ScanComplete message then carries true to any
            // subscriber.
            IsScaningComplete = true;
            Messenger.Default.Send(true, CommonMessageType.ScanComplete);
            // The completion dialog appears only when the scan finished without a stop. Stopped
            // scans, including those stopped for low disk space, do not show it.
            if(!isClickStop)
            {
                Execute.UIThreadBeginInvoke(() =>
                {
                    OkMessageDialogCustom.ShowMessage(((ScanDataWindow)_view).GetRDString("scan_finish_window_tips"), "", ((ScanDataWindow)_view).GetRDString("btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                });
            }
        }
    }
}
