/*
 * Advances a scan's progress display on each timer tick and closes the scan down when it ends.
 * Each tick runs under _timerLocker: it first handles a pending stop, then moves ValueProgress,
 * counts down RemainTime and watches for ticks where pullFileCount does not change. It also checks
 * free disk space and stops the timer once IsScaningComplete is set. ScanCompleteChange is called
 * from the tick, either after a stop once taskIsComplete is true or when every file has been
 * pulled; it sends GA reports, picks a result tab and re-sorts the result collections. It then
 * uninitializes the device net server, sets IsScaningComplete and broadcasts ScanDeviceTaskFinish.
 * isUninitDeviceNetServerApp is shared by both methods so the server is uninitialized at most
 * once; the pull counters and the taskIsComplete and callPicVideoBack flags are read here but
 * never assigned.
 */
using AndroidDataNetServer;
using AppService;
using AppService.Core;
using AppService.Dialog;
using AppService.Logs;
using AppService.Message2;
using AppService.Messenger;
using DeleteDataRecover.Extensions;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using thumbnaildecoder;
using UltData_Android.Commands;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so a slow tick can overlap
        /// the next one; the lock makes ticks run one at a time over the shared counters and flags.
        /// </summary>
        private void ScanProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLocker)
            {
                //先做终止判断
                if (isClickStop)
                {
                    // After a stop, each tick waits here until the server task reports completion;
                    // the server is uninitialized only on the first tick that finds taskIsComplete
                    // true.
                    if (taskIsComplete && !isUninitDeviceNetServerApp)
                    {

                        // Unsubscribing before the uninit call keeps DataInfoChangedHandler from
                        // running while the server shuts down.
                        _serverSDK.DataInfoChangedEvent -= new DataInfoChangedEventHandler(DataInfoChangedHandler);

                        logger.Info("start uninit device net server");

                        //卸载App，停止线程
                        int result = _serverSDK.UninitDeviceNetServerApp();

                        // Set right after the call so ScanCompleteChange, invoked below, does not
                        // uninitialize the server a second time.
                        isUninitDeviceNetServerApp = true;

                        logger.Info("end uninit device net server result:" + result);

                        // The timer is stopped before ScanCompleteChange so no further tick
                        // reaches the stop path and repeats the completion work.
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop();
                        }

                        ScanCompleteChange();//You stop in the middle of scanning, the server already stopped, everything is fine
                    }

                    // While stopping, every tick returns here whether or not the task has
                    // completed, so progress, countdown, stall and disk checks no longer run.
                    return;
                }

                //1、开始设置这个值；
                if (ValueProgress < 1 && !isClickStop)
                {
                    // Below 1 the bar creeps up by 0.01 per tick, for example 0.42 to 0.43;
                    // Math.Round keeps floating-point error from building up across ticks.
                    ValueProgress = Math.Round(ValueProgress + 0.01, 2);
                }
                else if (pullFileCount >= totleFilesCount && taskIsComplete && callPicVideoBack)
                {
                    //fai===contact、sms、calllog success===pic、vedio、-success
                    if (scanProgressTimer.Enabled)
                    {
                        // Completion branch: all expected files are pulled, the server task is
                        // complete and the picture/video callback has arrived, so the timer is
                        // stopped and the scan is closed.
                        scanProgressTimer.Enabled = false;
                        scanProgressTimer.Stop();
                    }

                    //Notify to UI
                    ScanCompleteChange();
                    logger.Info("ScanCompleteChange Finished");
                }
                //pullFileCount!=0表示有过扫描
                else if (pullFileCount != 0 && totleFilesCount != 0)
                {
                    //2、只要扫描了文件就会执行这里,要检查===》只要开启了音频扫描
                    if ((getAudioJson || getDocumentJson) && callPicVideoBack)
                    {
                        // Progress is capped at 100 here; the computed value below tops out at
                        // 99.99 when pullFileCount equals totleFilesCount.
                        if (ValueProgress < 100)
                        {
                            // File-based progress maps the pulled share onto 1..99.99 and only
                            // ever raises the value: with 40 of 100 files, 40 * 98.99 / 100 =
                            // 39.596, which rounds to 39.6, and adding 1 gives 40.6.
                            if (ValueProgress < Convert.ToDouble((Math.Round(pullFileCount * 98.99 / totleFilesCount, 2) + 1).ToString("#0.00")))
                            {
                                //pullFileCount等于已完成这一操作的总文件数，totalFileCount为每次命令生成文件的总数
                                ValueProgress = Convert.ToDouble((Math.Round(pullFileCount * 98.99 / totleFilesCount, 2) + 1).ToString("#0.00"));
                            }
                        }
                        else
                        {
                            ValueProgress = 100;
                        }
                    }
                    else
                    {
                        // Files have been pulled but the audio/document JSON or the picture/video
                        // callback is still missing, so the bar is held at 1.01.
                        ValueProgress = 1.01;
                    }
                }
                else
                {
                    // Nothing pulled yet, or no total known, so the bar also holds at 1.01; the
                    // stall check below treats 1.01 as meaning that file-based progress has not
                    // started.
                    ValueProgress = 1.01;
                }

                // The countdown never reaches zero while scanning: once it drops to 10 it jumps
                // back to 300, so the remaining time keeps cycling.
                if (countTrueTime <= 10 && !IsScaningComplete)
                {
                    countTrueTime = 300;
                }

                // RemainTime shows one second less than the counter, for example 300 becomes 4:59.
                RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0, 1);

                // scanFinishTime counts ticks for the whole scan; ScanCompleteChange turns it into
                // the GA scan-time label.
                countTrueTime--;

                //增加扫描时间GA监控分类
                scanFinishTime++;

                //3、关于扫描总时间过长的问题===是否需要考虑用REAL文件个数来判断??
                if (oldPullFileNumber == pullFileCount)
                {
                    // Counts consecutive ticks on which pullFileCount has not changed; it is reset
                    // to 0 as soon as a new file is pulled.
                    failedTimeOut++;

                    //过了一小时还没有完成扫描则结束,后期可以提示
                    if (failedTimeOut >= 360)
                    {
                        //这里就不用判断了，应为这些状态都要执行
                        if (_deviceManager.CurrentDevice.Serial != null)
                        {                        
                            try
                            {
                                // The status result is only logged and does not decide anything;
                                // exceptions are caught so the rest of the tick still runs.
                                int getStatusResult = _serverSDK.GetDeviceDataApp
                                    (_deviceManager.CurrentDevice.Serial, 2);

                                //状态还是正常的，说明任然在扫描
                                if (getStatusResult != 0)
                                {
                                    logger.Warn(string.Format("time out GetDeviceDataApp return {0}", getStatusResult));
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("GetDeviceDataApp Status TimeOut Exception===>" + ex.ToString());
                            }
                        }
                        
                        bool isExistApkPackage = false;
                        // Once the stall reaches 360 ticks, this check repeats on every further
                        // stalled tick. If the package is no longer on the device, the scan is
                        // stopped.
                        _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref isExistApkPackage);
                        
                        if (!isExistApkPackage)
                        {
                            logger.Error(string.Format("ttime out GetDeviceDataApp return {0}", isExistApkPackage));

                            // Setting isClickStop sends the next tick down the stop path, which
                            // closes the scan once taskIsComplete is true.
                            isClickStop = true;
                        
                            //关闭正在推送的线程
                            _adbService.AdbCommandStop();

                            // Disabling the stop button keeps the user from starting a second stop
                            // while this one is in progress.
                            IsCanClickStop = false;

                            if (startAnalysisPicture)
                            {
                                decoderThumb.StopScan();
                            }
                        }
                    
                        //取消超时的主要原因是提示手机已经无响应，你是否终止本次扫描...
                        //过了30分钟GetData信息没有发现变化，取消扫描，感觉Getdata运行异常，由于要加载根目录导致速度较慢设置600s
                        //由于只前推送时是未判断超时的，当前我们给提示
                        else if (ValueProgress > 1.01)
                        {
                            // The package is still present but file-based progress had started and
                            // then stopped moving, so the scan is ended as timed out; unlike the
                            // missing-package case, running adb commands are not stopped here.
                            logger.Warn("Time Out pullFileCount:" + pullFileCount.ToString() + ";totleFilesCount:" + totleFilesCount.ToString());

                            isClickStop = true;

                            IsCanClickStop = false;

                            if (startAnalysisPicture)
                            {
                                decoderThumb.StopScan();
                            }
                        }
                        else
                        {
                            // Progress is still at or below 1.01, so nothing is stopped; the flags
                            // that keep file progress from starting are logged on every such tick.
                            logger.Info("getAudioJson==>" + getAudioJson.ToString() + ";getDocumentJson==>" + getDocumentJson.ToString() + ";callPicVideoBack==>" + callPicVideoBack.ToString());
                        }
                    }
                }
                else
                {
                    failedTimeOut = 0;
                }

                // Saved for the next tick's comparison, which drives the stall counter.
                oldPullFileNumber = pullFileCount;

                //判断空间大小小于5M，停止扫描
                if (!IsScaningComplete && DiskHelper.GetSpecifyDirectoryFreeSpace(TempInfoHelper.TempSavePath) < 5 * 1024 * 1024)
                {
                    // Free space under TempSavePath is below 5 * 1024 * 1024 = 5,242,880 bytes, so
                    // the scan is stopped. Because isClickStop is now set, later ticks return at
                    // the top, so this dialog is shown once.
                    isClickStop = true;
                    //关闭正在推送的线程
                    _adbService.AdbCommandStop();
                    IsCanClickStop = false;
                    //停止扫描缓存图片
                    if (startAnalysisPicture)
                    {
                        decoderThumb.StopScan();
                    }

                    //Desk space is filling up,
                    //Please open safe graded remove some files in order to Scanned

                    Execute.UIThreadBeginInvoke(() =>
                    {
                        // The dialog is shown on the UI thread with the drive root of the temp
                        // path filled into the localized message.
                        OkMessageDialogCustom.ShowMessage(string.Format(_view.
                        GetRDString("deletedatarecover_scan_export_desk_little"),
                        Path.GetPathRoot(TempInfoHelper.TempSavePath)), "",
                                 _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    });
                }

                // IsScaningComplete is set by ScanCompleteChange; this stops the timer on any tick
                // where it is already true, such as after the completion branch earlier in the
                // same tick.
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
        }

        /// <summary>
        /// 改变扫描状态，关闭循环，显示扫描数量
        /// </summary>
        private void ScanCompleteChange()
        {
            //一度变为进度条100%，之前还是未经过比较分析直接改动，本次判断扫描按数据即时转化为进度值、文件总数
            // PullFileCount == TotleFilesCount读文件计数，开停止扫描发送的文件数不一定相同

            string strTime = Math.Ceiling((double)scanFinishTime / 60).ToString(); //向上取整

            // The GA outcome is StoppedDR for any stop, whether user, stall or disk triggered, and
            // SuccessDR otherwise.
            _gAManager.AsynSendGAReport("DeviceRecovery", "FinishDR", isClickStop ? "StoppedDR" : "SuccessDR");
            // The time label is the tick count divided by 60 and rounded up, prefixed with s when
            // stopped and f otherwise: 61 ticks gives ceil(1.02) = 2, so a finished scan reports
            // f2.
            _gAManager.AsynSendGAReport("FunctionUseDR", "ScanDRTime", (isClickStop ? "s" : "f") + strTime);

            // Only when the first selected tab type is Message or lower in the enum: the first
            // checked category with a nonzero count, in the fixed order below, becomes the
            // selected tab; if none matches, the selection is left unchanged.
            if (FirstSelectedTbType <= (int)RecoverDeviceDataType.Message)
            {
                if (CheckListHelper.Count() > 0)
                {
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Contact) && ContactsCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Contact;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Message) && MessageCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Message;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment) && MessageFileCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.MessageAttactment;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory) && CallHistoryCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.CallHistory;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Photo) && PictureCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Photo;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Video) && VideoCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Video;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Audio) && AudioCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Audio;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Document) && DocumentCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = (int)RecoverDeviceDataType.Document;
                    }
                }
            }

            ScanFinishGA();

            //来自于缩略图不支持类型的GA统计【最后一次关闭软件时的统计】
            ErrorThumbGA();

            // Each result list is replaced by a new sorted collection. Pictures list cache files
            // first, then deleted ones, then the newest by CreateTime.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(PictureInfoFiles.
                OrderByDescending(p => p.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
            // Videos, audio and documents follow the same replace-and-sort pattern: deleted first,
            // then by title for video or by size descending for audio; documents by size alone.
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(VideoInfoFiles.
                OrderByDescending(p => p.IsDeleted).ThenBy(q => q.Title));
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(AudioInfoFiles.
                OrderByDescending(p => p.IsDeleted).ThenByDescending(q => q.Size));
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(DocumentInfoFiles.
                OrderByDescending(p => p.Size));
            // Call history and messages are newest first by date, contacts ascend by
            // ContactsNameNumber then name, and message attachments descend by title.
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(CallHistoryInfoFiles.
                OrderByDescending(p => p.CallData));
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(ContactsInfoFiles.
                OrderBy(p => p.ContactsNameNumber).ThenBy(q => q.ContactsName));
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageInfoFiles.
                OrderByDescending(p => p.MessageData));
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageFileInfoFiles.
              OrderByDescending(p => p.Title));

            PictureClassification.AllDataFileInfos.
                OrderByDescending(p => p.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime);
            PictureClassification.DeletedDataFileInfos.
                OrderByDescending(p => p.IsCacheFile).ThenByDescending(k => k.CreateTime);
            PictureClassification.ExistDataFileInfos.
                OrderByDescending(p => p.IsCacheFile).ThenByDescending(k => k.CreateTime);

            VideoClassification.AllDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenBy(q => q.Title);
            VideoClassification.DeletedDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenBy(q => q.Title);
            VideoClassification.ExistDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenBy(q => q.Title);

            AudioClassification.AllDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenByDescending(q => q.Size);
            AudioClassification.DeletedDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenByDescending(q => q.Size);
            AudioClassification.ExistDataFileInfos.
                OrderByDescending(p => p.IsDeleted).ThenByDescending(q => q.Size);

            DocumentClassification.AllDataFileInfos.
                OrderByDescending(p => p.Size);
            DocumentClassification.DeletedDataFileInfos.
                OrderByDescending(p => p.Size);
            DocumentClassification.ExistDataFileInfos.
                OrderByDescending(p => p.Size);

            CallHistoryClassification.AllDataFileInfos.
                OrderByDescending(p => p.CallData);

            ContactsClassification.AllDataFileInfos.
                OrderBy(p => p.ContactsNameNumber).ThenBy(q => q.ContactsName);

            MessageClassification.AllDataFileInfos.
                OrderByDescending(p => p.MessageData);

            MessageFileClassification.AllDataFileInfos.
                OrderByDescending(p => p.Title);

            // The first sorted contact is preselected; an empty list also zeroes the total and
            // search counts so the view shows none.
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

            // Messages follow the same rule as contacts: select the first entry, or reset the
            // counts and selection when empty.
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

            // InvalidateRequerySuggested runs on the UI thread so commands re-evaluate CanExecute
            // now that the scan is over.
            Execute.OnUIThread(() =>
            {
                CommandManager.InvalidateRequerySuggested();

                logger.Info(string.Format("Scan Completed, Progress value:{0};Contacts count:{1} Picture count:{2}; video " +
                    " count:{3}", ValueProgress, ContactsInfoFiles.Count, PictureInfoFiles.Count, VideoInfoFiles.Count) +
                    string.Format("; Documnent count:{0};CallHistory count:{1};Message count:{2}",
                    DocumentInfoFiles.Count, CallHistoryInfoFiles.Count, MessageInfoFiles.Count) +
                    string.Format("; pullFile count:{0};totleFiles count:{1}", pullFileCount, totleFilesCount));
            });

            //uninit应用放在这里，确保数据被异地保存
            //uninit应用
            if (!isUninitDeviceNetServerApp)
            {
                // Reached only when the stop path did not already uninitialize the server, which
                // happens on normal completion; the flag below keeps it to one call.
                logger.Info("start uninit device net server");

                //卸载App，停止线程
                int result = _serverSDK.UninitDeviceNetServerApp();

                isUninitDeviceNetServerApp = true;

                logger.Info("end uninit device net server result:" + result);
            }

            // Set before the finish message so the tick's IsScaningComplete check stops the timer
            // and the disk check no longer fires.
            IsScaningComplete = true;
            Messenger.Default.Send<bool>(true, CommonMessageType.ScanDeviceTaskFinish);//这里只有执行的时候才可以发送，否则一运行就发送了

            // The finish dialog appears only on normal completion; any stop, whether from the
            // user, a stall or low disk space, ends without it.
            if (!isClickStop)
            {
                Execute.UIThreadBeginInvoke(() =>
                {
                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_finish_window_tips"), "",
                             _view.GetRDString("btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                });
            }
        }
    }
}
