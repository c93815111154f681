/*
 * Handles results that the phone pushes back during a scan, and runs the timer tick that advances
 * scan progress and decides when the scan ends. DataInfoChangedHandler routes each callback by its
 * type code to a per-category handler; HandleSmsAttachment is one such handler and turns one
 * pulled message attachment into a list entry. The handlers and the timer share pullFileCount,
 * which the tick compares with totleFilesCount to detect completion and with its previous value to
 * detect a stall. GetErrorThumbInfo counts empty video thumbnails by extension, and ErrorThumbGA
 * reports those counts.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService.Core;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using thumbnaildecoder;
using ErrorCode = thumbnaildecoder.ErrorCode;
using UltData_Android.Themes.Controls;
using System.Timers;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Expects JSON whose "dest" is the attachment file already on this machine and whose "src"
        /// is the key that identifies it in mmsPathKeys. The early returns for empty JSON, a
        /// missing field or a missing file leave pullFileCount unchanged; only a success or an
        /// exception increments it.
        /// </summary>
        private void HandleSmsAttachment(string json)
        {
            logger.Info("HandleSmsAttachment call cack info");
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    // Deserializing without a target type yields a JSON token, and indexing a
                    // missing property gives null, so an absent "dest" or "src" ends up as a null
                    // string.
                    dynamic jsonObject = JsonConvert.DeserializeObject(json);
                    if (jsonObject != null)
                    {
                        string thumbName = jsonObject["dest"];
                        string pathKey = jsonObject["src"];
                        if (thumbName == null || pathKey == null)
                        {
                            return;
                        }

                        // The file must exist because its length becomes Size and its path becomes
                        // the entry's LocalPath.
                        if (!File.Exists(thumbName))
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                            return;
                        }

                        MoreDataFileInfo folderMessageFileInfo = new MoreDataFileInfo();
                        folderMessageFileInfo.TitleParent = "Messages attachments";
                        folderMessageFileInfo.IsDeleted = false;
                        FileInfo fi = new FileInfo(thumbName);
                        folderMessageFileInfo.Size = fi.Length;
                        // Maps the device key back to its source name. The first matching KeyPath
                        // wins and the loop stops there.
                        foreach (var item in this.mmsPathKeys)
                        {
                            if (item.KeyPath == pathKey)
                            {
                                folderMessageFileInfo.LocalPath = item.KeySource;
                                break;
                            }
                        }

                        // The category comes from the source name's extension, not from the dest
                        // file. Matching uses Contains on the lowercased extension, and the
                        // branches are tried in order: contacts, video, photo, audio, then a
                        // generic file. For example, ".MOV" lowercases to ".mov" and takes the
                        // video branch, while ".amr" falls through to audio.
                        string ext = Path.GetExtension(folderMessageFileInfo.LocalPath);
                        if (ext.ToLower().Contains(".vcf"))
                        {
                            folderMessageFileInfo.MessageFileType = "Contacts";
                            folderMessageFileInfo.ThumbPath = "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/Contacts@2x.png";
                        }
                        else if (ext.ToLower().Contains(".avi")
                         || ext.ToLower().Contains(".flv")
                         || ext.ToLower().Contains(".mkv")
                         || ext.ToLower().Contains(".mov")
                         || ext.ToLower().Contains(".mp4")
                         || ext.ToLower().Contains(".swf")
                         || ext.ToLower().Contains(".vob")
                         || ext.ToLower().Contains(".webm")
                         || ext.ToLower().Contains(".wmv"))
                        {
                            folderMessageFileInfo.MessageFileType = "Video";
                            // The thumbnail is written beside the dest file. For a dest of
                            // C:\tmp\a.mp4 the thumbnail becomes C:\tmp\a_thumb.jpg.
                            string videoFile = Path.Combine(Path.GetDirectoryName(thumbName), Path.GetFileNameWithoutExtension(thumbName) + "_thumb.jpg");
                            logger.Info("thumbName pathDest===>" + thumbName);
                            logger.Info("folderMessageFileInfo.LocalPath" + folderMessageFileInfo.LocalPath);
                            logger.Info("thumbName pathDevice===>" + pathKey);
                            logger.Info("thumbName thumbName===>" + videoFile);
                            ErrorCode valueC = decoderThumb.FFmpegThumbnailerGenerate(thumbName, videoFile);
                            if (valueC == ErrorCode.Success)
                            {
                                folderMessageFileInfo.ThumbPath = videoFile;
                            }
                            else
                            {
                                logger.Error(string.Format("FFmpegThumbnailerGenerate return {0}", valueC));
                                // If the thumbnail cannot be generated, the video file itself is
                                // used as the thumbnail path so the entry still shows.
                                folderMessageFileInfo.ThumbPath = thumbName;
                            }
                        }
                        else if (ext.ToLower().Contains(".bmp")
                         || ext.ToLower().Contains(".gif")
                         || ext.ToLower().Contains(".jpeg")
                         || ext.ToLower().Contains(".jpg")
                         || ext.ToLower().Contains(".jpg2")
                         || ext.ToLower().Contains(".png")
                         || ext.ToLower().Contains(".psd")
                         || ext.ToLower().Contains(".srw")
                         || ext.ToLower().Contains(".svg")
                         || ext.ToLower().Contains(".svgz")
                         || ext.ToLower().Contains(".tif")
                         || ext.ToLower().Contains(".tiff")
                         || ext.ToLower().Contains(".webp"))
                        {
                            folderMessageFileInfo.MessageFileType = "Photo";
                            folderMessageFileInfo.ThumbPath = thumbName;
                        }
                        else if (ext.ToLower().Contains(".aa3")
                         || ext.ToLower().Contains(".aac")
                         || ext.ToLower().Contains(".ac3")
                         || ext.ToLower().Contains(".ape")
                         || ext.ToLower().Contains(".dac")
                         || ext.ToLower().Contains(".dts")
                         || ext.ToLower().Contains(".flac")
                         || ext.ToLower().Contains(".m4a")
                         || ext.ToLower().Contains(".mp2")
                         || ext.ToLower().Contains(".mp3")
                         || ext.ToLower().Contains(".mpa")
                         || ext.ToLower().Contains(".amr")
                         || ext.ToLower().Contains(".midi"))
                        {
                            folderMessageFileInfo.MessageFileType = "Audio";
                            folderMessageFileInfo.ThumbPath = "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/audio@2x.png";
                        }
                        else
                        {
                            folderMessageFileInfo.MessageFileType = "MessageFile";
                            folderMessageFileInfo.ThumbPath = "/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/Data/MessageFile@2x.png";
                        }

                        // The title must be taken from the source name before LocalPath is
                        // overwritten with the local dest path; with the two lines swapped, the
                        // entry would be titled with the dest file name.
                        folderMessageFileInfo.Title = Path.GetFileName(folderMessageFileInfo.LocalPath);
                        folderMessageFileInfo.LocalPath = thumbName;
                        // The same object goes into the flat attachment list and into both the
                        // existing and the all lists of the message classification, since it is
                        // marked not deleted.
                        MessageFileInfoFiles.Add(folderMessageFileInfo);

                        this.MessageFileClassification.ExistDataFileInfos.Add(folderMessageFileInfo);
                        this.MessageFileClassification.AllDataFileInfos.Add(folderMessageFileInfo);

                        // The search total simply mirrors the attachment total here, and
                        // pullFileCount records this attachment as processed so the timer's
                        // completion check can be met.
                        MessageFileCountTotal = MessageFileCountTotal + 1;
                        MessageFileSearchCountTotal = MessageFileCountTotal;
                        AllDataCountTotal = AllDataCountTotal + 1;

                        pullFileCount++;
                    }
                }
                catch (Exception ex)
                {
                    // A failed attachment still counts as pulled, so a single bad item does not
                    // keep pullFileCount below totleFilesCount.
                    logger.Error("Add Video Info Exception===>" + ex.ToString());
                    pullFileCount++;
                }
            }
        }

        // 手机推送传回结果
        private void DataInfoChangedHandler(object sender, int typeCount, String json, int errorCode)
        {
            // Only some codes carry JSON. Code 1 uses errorCode, code 4 only counts a pulled file,
            // codes 11 and 12 share the photo thumbnail handler, code 19 is only logged, and any
            // unlisted code is ignored.
            switch (typeCount)
            {
                case 1:
                    HandleAuthorizeStatus(errorCode);
                    break;
                case 2:
                    HandleContact();
                    break;
                case 3:
                    HandleContactProfilePath();
                    break;
                case 4:
                    pullFileCount++;
                    break;
                case 5:
                    GetSms(json);
                    break;
                case 6:
                    HandleCallHistory();
                    break;
                case 7:
                    GetVideo(json);
                    break;
                case 8:
                    GetPhoto(json);
                    break;
                case 11:
                case 12:
                    HandlePhotoThumbnail(json);
                    break;
                case 13:
                    HandleVideoThumbnail(json);
                    break;
                case 14:
                    HandleContactProfile(json);
                    break;
                case 15:
                    HandleSmsAttachment(json);
                    break;
                case 19:
                    logger.Warn("Call Back Type Error");
                    break;
                case 20:
                    GetRecoveryToDeviceResult(json);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Counts a thumbnail only when its file is empty, bucketing it by the extension of
        /// exterPath. Unlike the attachment classification, this compares extensions for exact
        /// equality, so ".mp4" is counted but ".mp4x" is not. Empty thumbnails for non-video
        /// extensions are not counted. The file must exist, because FileInfo.Length throws
        /// FileNotFoundException otherwise.
        /// </summary>
        private void GetErrorThumbInfo(string thumbPath, string exterPath)
        {
            FileInfo fi = new FileInfo(thumbPath);
            if (fi.Length <= 0)
            {
                string ext = PathExtension.TSGetExtension(exterPath);
                if (ext.ToLower() == ".avi")
                {
                    aviTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".flv")
                {
                    flvTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".mkv")
                {
                    mkvTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".mov")
                {
                    movTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".mp4")
                {
                    mp4TempCount++;
                    return;
                }
                else if (ext.ToLower() == ".swf")
                {
                    swfTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".vob")
                {
                    vobTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".webm")
                {
                    webmTempCount++;
                    return;
                }
                else if (ext.ToLower() == ".wmv")
                {
                    wmvTempCount++;
                    return;
                }
            }
        }

        /// <summary>
        /// Sends one report per video extension whose empty-thumbnail count is above zero, labelled
        /// as the extension and the count; three empty mp4 thumbnails give "MP4/3". The counters
        /// are not reset here, so a second call re-sends the same totals.
        /// </summary>
        private void ErrorThumbGA()
        {
            if (aviTempCount > 0)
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

        private void ScanProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The tick body runs under _timerLocker, so overlapping timer callbacks are serialized
            // and cannot interleave their updates to the shared counters and flags.
            lock (_timerLocker)
            {
                // Stop path. Nothing more happens until the running task reports completion; until
                // then each tick just returns. Once it has, the callback is unsubscribed before
                // the device server is torn down, so no further results arrive during teardown.
                // The three source flags are then marked done, the timer is stopped and the scan
                // is finalized.
                if (isClickStop)
                {
                    if (taskIsComplete)
                    {
                        if (!isUninitDeviceNetServerApp)
                        {
                            if (_serverSDK != null)
                            {
                                _serverSDK.DataInfoChangedEvent -= this.DataInfoChangedHandler;
                                logger.Info("Stop start uninit device net server");
                                int valueB = _serverSDK.UninitDeviceNetServerApp();
                                logger.Info("end uninit device net server result:" + valueB);
                            }

                            _isOverPhoto = true;
                            _isOverVideo = true;
                            _isOverSms = true;

                            if (scanProgressTimer.Enabled)
                            {
                                scanProgressTimer.Enabled = false;
                                scanProgressTimer.Stop();
                            }

                            this.ScanCompleteChange();
                            ReStartService();
                        }
                    }

                    return;
                }

                // Each poll is started on the thread pool and then waited on at once, so photo,
                // video and SMS polling run one after another and the lock is held for all three.
                if (!_isOverPhoto)
                {
                    Task task1 = Task.Run(() => { GetInfoPhoto(); });
                    Task.WaitAll(task1);
                }

                if (!_isOverVideo)
                {
                    Task task2 = Task.Run(() => { GetInfoVideo(); });
                    Task.WaitAll(task2);
                }

                if (!_isOverSms)
                {
                    Task task3 = Task.Run(() => { GetInfoSms(); });
                    Task.WaitAll(task3);
                }

                // In the early phase progress creeps up by 0.01 per tick, for example from 0.37 to
                // 0.38. Rounding to two places keeps floating-point error from building up over
                // many ticks.
                if (ValueProgress < 0.50 && !isClickStop)
                {
                    ValueProgress = Math.Round(ValueProgress + 0.01, 2);
                }
                else
                {
                    // The scan finishes only when every condition holds: all expected files are
                    // pulled, the task is complete, the picture and video callback has arrived,
                    // and all three sources are done. The service is restarted only when contacts
                    // were found.
                    if (pullFileCount >= totleFilesCount && taskIsComplete && callPicVideoBack && _isOverVideo && _isOverPhoto && _isOverSms)
                    {
                        if (scanProgressTimer.Enabled)
                        {
                            scanProgressTimer.Enabled = false;
                            scanProgressTimer.Stop();
                        }

                        this.ScanCompleteChange();
                        if (ContactsCountTotal > 0)
                        {
                            ReStartService();
                        }

                        logger.Info("ScanCompleteChange Finished");
                    }
                    else
                    {
                        // When the scan is not yet finished and either counter is zero, progress
                        // jumps to 99.8. While some source is still pending it steps by 1 up to 99
                        // and then holds at 99.8; for example, 98.5 becomes 99.5 on one tick and
                        // 99.8 on the next.
                        if (pullFileCount == 0 || totleFilesCount == 0)
                        {
                            ValueProgress = 99.8;
                        }
                        else if (getAudioJson || getDocumentJson || !contractCallback || !_isOverVideo || !_isOverPhoto || !_isOverSms)
                        {
                            if (ValueProgress < 99)
                            {
                                ValueProgress = Math.Round(ValueProgress + 1, 2);
                            }
                            else
                            {
                                ValueProgress = 99.8;
                            }
                        }
                        else
                        {
                            ValueProgress = 99.8;
                        }
                    }
                }

                // countTrueTime drives the remaining-time display and drops by one each tick. When
                // it falls to 10 or below during a scan it is reset to 300, so the display never
                // reaches zero while the scan is still running.
                if (countTrueTime <= 10)
                {
                    if (!IsScaningComplete)
                    {
                        countTrueTime = 300;
                    }
                }

                // Shows one second less than the counter, so a counter of 300 displays 4:59.
                RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0, 1);
                countTrueTime--;

                scanFinishTime++;

                // failedTimeOut counts consecutive ticks in which pullFileCount did not change,
                // and any change resets it to 0. Once it reaches 360, the timeout handling below
                // runs on every tick until files start arriving again.
                if (oldPullFileNumber == pullFileCount)
                {
                    failedTimeOut++;
                    if (failedTimeOut >= 360)
                    {
                        if (_deviceManager.CurrentDevice.Serial != null)
                        {
                            try
                            {
                                // The flag goes from 0 to 1 the first time, so the Timeout_Start
                                // report is sent only once while the flag stays non-zero.
                                if (_hasSendTimeOutGa == 0)
                                {
                                    Interlocked.Increment(ref _hasSendTimeOutGa);
                                    _gAManager.AsynSendGAReport("Dev_Scan", "Timeout_Start", "");
                                }

                                // Asks the phone app again for the authorization status. A
                                // non-zero return is only logged, and the checks below still run.
                                int value = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_AUTHORIZATION_STATUS);
                                if (value != 0)
                                { //设置了但是失败
                                    logger.Warn(string.Format("time out GetDeviceDataApp return {0}", value));
                                }
                            }
                            catch (Exception exceptApp)
                            { //设置手机端app异常
                                logger.Error("GetDeviceDataApp Status TimeOut Exception===>" + exceptApp.ToString());
                            }
                        }

                        // Checks whether the phone-side app package is still installed. If it is
                        // gone, the scan is stopped: isClickStop sends the next tick down the stop
                        // path, the adb connection is closed, the stop button is disabled, and the
                        // thumbnail decoder is halted if picture analysis had started.
                        bool isExistPackage = false;
                        _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref isExistPackage);
                        if (!isExistPackage)
                        {
                            logger.Error(string.Format("ttime out GetDeviceDataApp return {0}", isExistPackage));
                            isClickStop = true;
                            StopAdbConnect();
                            IsCanClickStop = false;
                            if (startAnalysisPicture)
                            {
                                decoderThumb.StopScan();
                            }
                        }
                        else
                        {
                            // With the app still present, a stall after progress has passed 99 is
                            // treated as finished. The scan is stopped the same way, except the
                            // adb connection stays open. Below that point the tick only logs the
                            // pending flags.
                            if (ValueProgress > 99)
                            {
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
                                logger.Info("getAudioJson==>" + getAudioJson.ToString() + ";getDocumentJson==>" + getDocumentJson.ToString() + ";callPicVideoBack==>" + callPicVideoBack.ToString());
                            }
                        }
                    }
                }
                else
                {
                    failedTimeOut = 0;
                }
                // Saves the current count so the next tick can tell whether any file arrived in
                // between.
                oldPullFileNumber = pullFileCount;

                // Checked on every tick while scanning. When free space under the temp save path
                // drops below the threshold, the scan stops as above. The warning, which names the
                // drive root of that path, is queued to the UI thread without waiting, so the tick
                // does not block on the dialog while holding the lock.
                if (!IsScaningComplete)
                {
                    long freeSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(TempInfoHelper.TempSavePath);
                    if (freeSpace < 5242880)
                    {
                        this.isClickStop = true;
                        StopAdbConnect();
                        IsCanClickStop = false;
                        if (startAnalysisPicture)
                        {
                            decoderThumb.StopScan();
                        }

                        Action uiAction = () =>
                        {
                            string tmpStr = string.Format(_view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath));
                            OkMessageDialogCustom.ShowMessage(tmpStr, "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        };
                        Execute.UIThreadBeginInvoke(uiAction);
                    }
                }

                // Once the scan is flagged complete, the timer is stopped and the final progress
                // and counts are logged; this happens independently of the completion branch
                // above.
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
    }
}
