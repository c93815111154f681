/*
 * Finishes a device scan and collects the device paths the scan reads from. When the scan ends,
 * ScanCompleteChange reports timing and per-category counts through _gAManager, picks the first
 * result tab to show, re-sorts every result collection and releases the device net server. It then
 * either shows a completion dialog or hands off to GetShowCounts. GetDeviceSdcardPath and
 * GetDeviceCachePath each have a native helper write a JSON array of device paths into the temp
 * folder and then parse it. GetJsonDevicePath pulls each readable cache directory, runs the
 * thumbnail decoder on the local copy and turns the decoded thumbnails into deleted photo entries,
 * keeping availablePaths and localSavePaths index-aligned throughout.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using GalaSoft.MvvmLight.Threading;
using log4net;
using System.Windows.Input;

using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using thumbnaildecoder;
using DeleteDataRecover.EnhanceImage;
using AppService.Core;
using AppService.Messenger;
using AppService.Message2;
using AndroidProc;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// 扫描结束
        /// </summary>
        private void ScanCompleteChange()
        {
            // scanFinishTime is divided by 60 and rounded up, so 61 gives "2" and 120 also gives
            // "2". The reported value is that number prefixed with "s" for a stopped scan or "f"
            // for a finished one.
            string timeTemp = Math.Ceiling(scanFinishTime / 60.0).ToString();
            if (isClickStop)
            {
                _gAManager.AsynSendGAReport("DeviceRecovery", "FinishDR", "StoppedDR");
                _gAManager.AsynSendGAReport("FunctionUseDR", "ScanDRTime", "s" + timeTemp);
            }
            else
            {
                _gAManager.AsynSendGAReport("DeviceRecovery", "FinishDR", "SuccessDR");
                _gAManager.AsynSendGAReport("FunctionUseDR", "ScanDRTime", "f" + timeTemp);
            }

            // A tab is chosen automatically only when FirstSelectedTbType is 1 or lower; otherwise
            // the current selection is kept.
            if (FirstSelectedTbType <= 1)
            {
                //设置TabControl要选中的Tab
                if (CheckListHelper.Count() > 0)
                {
                    // Categories are tried in a fixed order: contacts, messages, attachments, call
                    // history, photos, videos, audio, documents. The first one that was checked
                    // and found at least one item wins; with contacts checked but empty and photos
                    // checked with 5 items, tab 4 is selected. If none match,
                    // CurrentTbSelectedInfoType is left unchanged.
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Contact) && ContactsCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 0;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Message) && MessageCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 1;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment) && MessageFileCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 2;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory) && CallHistoryCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 3;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Photo) && PictureCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 4;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Video) && VideoCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 5;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Audio) && AudioCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 6;
                    }
                    else if (CheckListHelper.Contains(RecoverDeviceDataType.Document) && DocumentCountTotal > 0)
                    {
                        CurrentTbSelectedInfoType = 7;
                    }
                }
            }
            // ScanFinishGA reads only the totals and counts attachment types, so the re-sorting
            // below does not change what it reports.
            ScanFinishGA();
            ErrorThumbGA();
            // Each list is replaced by a new sorted AsyncObservableCollection. Sorting a bool in
            // descending order puts true first, so photos list cache-derived entries first, then
            // deleted ones, each group with the newest CreateTime first.
            PictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(PictureInfoFiles.OrderByDescending(p => p.IsCacheFile).ThenByDescending(q => q.IsDeleted).ThenByDescending(k => k.CreateTime));
            // Videos and audio put deleted items first. Videos then sort by Title ascending, and
            // audio sorts by Size with the largest first.
            VideoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(VideoInfoFiles.OrderByDescending(p => p.IsDeleted).ThenBy(q => q.Title));
            AudioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(AudioInfoFiles.OrderByDescending(p => p.IsDeleted).ThenByDescending(q => q.Size));
            DocumentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(DocumentInfoFiles.OrderByDescending(p => p.Size));
            CallHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(CallHistoryInfoFiles.OrderByDescending(p => p.CallData));
            // Contacts put deleted entries first, then order by ContactsNameNumber and then
            // ContactsName, both ascending.
            ContactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(ContactsInfoFiles.OrderByDescending(p => p.IsDeleted).ThenBy(k => k.ContactsNameNumber).ThenBy(q => q.ContactsName));
            MessageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageInfoFiles.OrderByDescending(p => p.MessageData));
            MessageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>(MessageFileInfoFiles.OrderByDescending(p => p.Title));

            // The first contact after sorting becomes the selection. With no contacts, the total
            // and search total are forced to 0 and the selection is cleared; messages below follow
            // the same rule.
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
            // The command requery and the summary log run on the UI thread. The log reads the
            // counts of the freshly sorted collections together with pullFileCount and
            // totleFilesCount.
            Execute.OnUIThread(() =>
            {
                CommandManager.InvalidateRequerySuggested();                                               //相当于WPF的QuerySuggested（查询建议）,即点击按钮时查询可不可以执行命令
                logger.Info(string.Format("Scan Completed, Progress value:{0};Contacts count:{1} Picture count:{2}; video  count:{3}",
                             ValueProgress, ContactsInfoFiles.Count, PictureInfoFiles.Count, VideoInfoFiles.Count) + string.Format("; Documnent count:{0};CallHistory count:{1};Message count:{2}",
                    DocumentInfoFiles.Count, CallHistoryInfoFiles.Count, MessageInfoFiles.Count) + string.Format("; pullFile count:{0};totleFiles count:{1}", pullFileCount, totleFilesCount));
            });

            //防止出错
            if (!isUninitDeviceNetServerApp)
            {
                // The flag is set only after the call is made, so the server is uninitialised at
                // most once. If _serverSDK is null, nothing happens and the flag stays false,
                // which lets a later completion try again.
                if (_serverSDK != null)
                {
                    logger.Info("start uninit device net server");
                    int nResult = _serverSDK.UninitDeviceNetServerApp();
                    isUninitDeviceNetServerApp = true;
                    logger.Info("end uninit device net server result:" + nResult);
                }
            }

            // Marking the scan complete and re-enabling home happen for both stopped and finished
            // scans, before any dialog is queued.
            IsScaningComplete = true;
            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);

            if (!isClickStop)//如果是点击停止按钮强制扫描，则不显示信息
            {


                Execute.UIThreadBeginInvoke(new Action(() =>
                {
                    string featureMessage;
                    // When CanUseFeatureAccountCenterV3 returns true, ShowBoxCount runs and a
                    // completion tip dialog is shown over the main window. Otherwise GetShowCounts
                    // is called with the "Upgrade_ScanEnd" label, which also sends an "Upgrade"
                    // show-buy event.
                    var isTest = ComRegisterHelper.CanUseFeatureAccountCenterV3(out featureMessage);
                    if (isTest)
                    {
                        ShowBoxCount();

                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_finish_window_tips"), "", _view.GetRDString("btn_ok"),
                          MessageBoxImage.Asterisk, Application.Current.MainWindow);
                    }
                    else
                    {
                        GetShowCounts("Upgrade_ScanEnd");
                    }
                }));
            }
        }
        /// <summary>
        /// Publishes the combined result count and a hardware check result. The eight category
        /// totals are summed into GetCurrentModelHelper.pullCounts, so 10 contacts plus 25 photos
        /// gives 35, and currentModelName is set to "DeviceModel". A non-blank label2 also triggers
        /// LinkHelper.SendShowBuy, while the default empty string skips it. Finally the
        /// CheckHardware result is sent on the "RegisterLimitMessageForRecoverDevice" token.
        /// </summary>
        private void GetShowCounts(string label2 = "")
        {
            DeleteDataRecover.Helper.GetCurrentModelHelper.pullCounts = ContactsCountTotal + MessageCountTotal + MessageFileCountTotal + CallHistoryCountTotal + PictureCountTotal
            + VideoCountTotal + AudioCountTotal + DocumentCountTotal;
            bool boolTemp = EnhancedImageManager.CheckHardware();
            DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "DeviceModel";
            if (!String.IsNullOrWhiteSpace(label2))
            {
                LinkHelper.SendShowBuy("Upgrade", label2);
            }
            Messenger.Default.Send<bool>(boolTemp, "RegisterLimitMessageForRecoverDevice");
        }

        /// <summary>
        /// Sends one scan-result report per category: the count when that category was checked, or
        /// "Null" when it was not. Nothing is sent when the check list is empty. Any exception is
        /// logged and stops the remaining reports.
        /// </summary>
        private void ScanFinishGA()
        {
            try
            {
                if (CheckListHelper.Count() > 0)
                {
                    if (CheckListHelper.Contains(RecoverDeviceDataType.Contact))
                    {
                        // Contacts report deleted versus total as "deleted_total"; 3 deleted out
                        // of 10 gives "3_10".
                        string temp = ContactsClassification.DeletedDataFileInfos.ToList().Count + "_" +
                            ContactsCountTotal.ToString();
                        _gAManager.AsynSendGAReport("ScanResultDR", "ContactsSRDR", temp);
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "ContactsSRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.Message))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MessagesSRDR", MessageCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MessagesSRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.MessageAttactment))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSSRDR", MessageFileCountTotal.ToString());
                        // Attachments are tallied by MessageFileType using exact, case-sensitive
                        // matches. The breakdown string holds photo, video, audio and contact
                        // counts in that order; two photos and one video give "P2/V1/A0/C0".
                        int countImage = 0, countVideo = 0, countMusic = 0, countContact = 0, unknown = 0;
                        foreach (var item in MessageFileInfoFiles)
                        {
                            if (item.MessageFileType == "Contacts")
                            {
                                countContact++;
                            }
                            else if (item.MessageFileType == "Video")
                            {
                                countVideo++;
                            }
                            else if (item.MessageFileType == "Photo")
                            {
                                countImage++;
                            }
                            else if (item.MessageFileType == "Audio")
                            {
                                countMusic++;
                            }
                            else
                            {
                                unknown++;
                            }
                        }
                        string temp = "P" + countImage.ToString() + "/V" + countVideo.ToString() + "/A" + countMusic.ToString() + "/C" + countContact.ToString();
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSAttachments", temp);
                    }
                    else
                    {
                        // When attachments are unchecked, "Null" is sent for both the count and
                        // the breakdown, so the two report fields stay paired.
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSSRDR", "Null");
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSAttachments", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.CallHistory))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "CallHistorySRDR", CallHistoryCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "CallHistorySRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.Photo))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "PhotosSRDR", PictureCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "PhotosSRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.Video))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "VideosSRDR", VideoCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "VideosSRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.Audio))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "AudioSRDR", AudioCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "AudioSRDR", "Null");
                    }

                    if (CheckListHelper.Contains(RecoverDeviceDataType.Document))
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "DocumentsSRDR", DocumentCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "DocumentsSRDR", "Null");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("ScanFinishGA Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Asks the adb service to write the device's SD card paths as a JSON array to
        /// SdPathOut.json in the temp folder, then appends each path to sdPathList.
        /// </summary>
        private void GetDeviceSdcardPath()
        {
            string localOutJsonPath = Path.Combine(TempInfoHelper.TempSavePath, "SdPathOut.json");
            AdbSdkError result = _adbService.AdbSearchSDCardPath(localOutJsonPath);
            // A failed search is only logged; parsing still goes ahead whenever the output file
            // exists.
            if (result != AdbSdkError.SUCCESS)
            {
                logger.Error("AdbSearchSDCardPath SdPath Error result:" + result.ToString());
            }

            if (!File.Exists(localOutJsonPath))
                return;
            // FileShare.ReadWrite lets the file open even while another handle holds it for
            // writing.
            using (FileStream fs = new FileStream(localOutJsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(fs))
                {
                    try
                    {
                        string str = streamReader.ReadToEnd();
                        // The cast expects the top-level JSON value to be an array; any other
                        // shape throws, and the catch below logs it.
                        JArray jsonArray = (JArray)JsonConvert.DeserializeObject(str);
                        if (jsonArray != null)
                        {
                            if (jsonArray.Count > 0)
                            {
                                for (int i = 0; i < jsonArray.Count; ++i)
                                {
                                    // A trailing slash is appended to each entry, so
                                    // "/storage/sdcard1" becomes "/storage/sdcard1/".
                                    var sd = jsonArray[i].ToString() + "/";
                                    sdPathList.Add(sd);
                                }
                            }
                            // When a device is connected and its lower-cased manufacturer string
                            // matches one fixed name, one extra fixed data path is added after the
                            // reported ones. This happens even if the array was empty.
                            if (_deviceManager.CurrentDevice != null && _deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")//Mate30_5G 专属testingpro/data/hw_init/
                            {
                                sdPathList.Add("/data/hw_init/");
                            }
                        }
                        else
                            logger.Warn("GetDeviceSdcardPath path is Null");
                    }
                    catch (Exception ex)
                    {
                        logger.Error("GetDeviceSdcardPath Exception", ex);
                    }
                }
            }
        }
        /// <summary>
        /// The native decoder writes a JSON array of app cache directories to pathOut.json. A
        /// non-zero result is logged and GetJsonDevicePath still runs, returning early if no file
        /// was written.
        /// </summary>
        private void GetDeviceCachePath()
        {
            //首先我们要从本地数据库中读取出其他App的的指定目录
            string localOutJsonPath = Path.Combine(TempInfoHelper.TempSavePath, "pathOut.json");



            //首先我们要获取某个程序的缓存目录，此时需要从设备获取一个缓存目录信息
            ErrorCode result = decoderThumb.ExportAndroidFilePath(0, localOutJsonPath);
            if (result != 0)
            {
                logger.Error("ExportAndroidFilePath TempCachePath Error result:" + result.ToString());
            }
            GetJsonDevicePath(localOutJsonPath);
            logger.Info("ExportAndroidFilePath end");
        }

        /// <summary>
        /// 解析Json文件
        /// </summary>
        /// <param name="outJsonPath">要解析Json文件路径</param>
        private void GetJsonDevicePath(string outJsonPath)
        {
            // Once the path file exists, the work runs in three phases: record readable device
            // directories, pull and decode them locally, then load the decoded thumbnails as
            // deleted photos. Each phase has its own try/catch, so a failure is logged and the
            // next phase still runs on whatever was recorded.
            ErrorCode result;

            //从out.json文件中读取出内部缓存路径
            if (!File.Exists(outJsonPath))
                return;
            using (FileStream fs = new FileStream(outJsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(fs))
                {
                    try
                    {
                        string str = streamReader.ReadToEnd();
                        JArray jsonArray = (JArray)JsonConvert.DeserializeObject(str);
                        if (jsonArray.Count > 0)
                        {
                            for (int i = 0; i < jsonArray.Count; ++i)
                            {
                                string jarr = jsonArray[i].ToString();
                                AndroidDirectoryInfo fileList = null;
                                // Each listed path is looked up on the device, and only a zero
                                // result records it. Any other result is logged with the array
                                // index and the path is skipped.
                                int hr = (int)_adbService.AdbGetTargetDirectoryInfoOld(jarr, true, true, out fileList);
                                //记录能拉取和用于分析恢复的缓存文件信息
                                if (hr == 0)
                                {
                                    // availablePaths and localSavePaths are appended together,
                                    // which keeps them index-aligned for the pull and decode
                                    // loops. The local folder is named after the JSON index, not
                                    // the list position: if entries 0 and 2 succeed, folders "0"
                                    // and "2" sit at list positions 0 and 1.
                                    var cachePathInfo = new CachePathFileInfo();
                                    cachePathInfo.SaveFile = fileList;
                                    cachePathInfo.SavePath = jarr;
                                    availablePaths.Add(cachePathInfo);

                                    // totleCacheSize sums each directory's TotalSize, while
                                    // totleFilesCount goes up by one per directory, not per file.
                                    totleCacheSize += fileList.TotalSize;
                                    totleFilesCount += 1;
                                    //设置要存储到本地路径信息
                                    string localpath = Path.Combine(TempInfoHelper.TempSavePath, i.ToString());
                                    if (!Directory.Exists(localpath))
                                    {
                                        Directory.CreateDirectory(localpath);
                                    }
                                    localSavePaths.Add(localpath);
                                }
                                else
                                {
                                    logger.Info(string.Format("Get item {0} Available Path Key fail result:{1}", i, hr));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("GetJsonDevicePath Exception", ex);
                    }
                }
            }

            try
            {
                // With no readable directory there is nothing to pull or decode, and the method
                // returns here, skipping the out.json loading phase as well.
                if (availablePaths.Count <= 0)
                {
                    return;
                }
                if (_adbService != null)
                {
                    // getCacheSize is reset before pulling. pullFileCount counts pulled
                    // directories, one for each availablePaths entry.
                    getCacheSize = 0;
                    for (int i = 0; i < availablePaths.Count; i++)
                    {
                        PullFilesFromRomateDirectory(availablePaths[i].SaveFile, localSavePaths[i]);
                        pullFileCount++;
                    }
                    // The decoder's log is set up from the "config" and "logs" folders next to the
                    // executable before any decode call. startAnalysisPicture is true only while
                    // the decode loop runs.
                    if (decoderThumb != null)
                    {
                        //此处分析微信缓存的图片信息
                        ErrorCode ret1 = decoderThumb.AndroidThumbnailLogInit(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"),
                   Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
                        logger.Info("AndroidThumbnailLogInit result:" + ret1.ToString());

                        startAnalysisPicture = true;
                        for (int i = 0; i < availablePaths.Count; i++)
                        {
                            string[] allFilePaths = Directory.GetFileSystemEntries(localSavePaths[i]);
                            // The decode source ends up as the last entry listed in the local
                            // folder; if the folder is empty, it falls back to a "cache" subpath
                            // of that folder.
                            string srcNordstPath = Path.Combine(localSavePaths[i], "cache");
                            foreach (string str in allFilePaths)
                            {
                                srcNordstPath = str;
                            }
                            // Decoded images go to a "dester" subfolder, and their list goes to
                            // out.json in the same local folder, which the final phase reads back.
                            if (!Directory.Exists(Path.Combine(localSavePaths[i], "dester")))
                            {
                                Directory.CreateDirectory(Path.Combine(localSavePaths[i], "dester"));
                            }
                            result = decoderThumb.AndroidThumbnailDecoder(srcNordstPath,
                       Path.Combine(localSavePaths[i], "dester"), Path.Combine(localSavePaths[i], "out.json"));
                            // A non-zero decode result is only logged, so the remaining folders
                            // are still decoded.
                            if (result != 0)
                            {
                                logger.Warn("decoder Thumb item " + i + "result:" + result.ToString());
                            }
                        }


                        startAnalysisPicture = false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start Scaning More Data:", ex);
            }

            //读取所有out.json文件获取缩略图信息并转换成MoreDataFileInfo，显示到UI界面上
            try
            {
                // A folder with no out.json is skipped, and later folders are still read.
                for (int i = 0; i < localSavePaths.Count; i++)
                {
                    if (!File.Exists(Path.Combine(localSavePaths[i], "out.json")))
                    {
                        continue;
                    }
                    // A null result from ReadFromJsonFile adds no entries, but the counters below
                    // are still updated with 0.
                    var jsonObj = ReadFromJsonFile(Path.Combine(localSavePaths[i], "out.json"));
                    int total = 0;
                    if (jsonObj != null)
                    {
                        // Each entry in "thumbnails" needs a "path" pointing to a decoded local
                        // file. Its Size is read from disk, so a missing file throws, and that
                        // ends this phase for every remaining folder.
                        var jsArr = jsonObj["thumbnails"];
                        foreach (var item in jsArr)
                        {
                            var item2 = (JObject)item;
                            // Stopping breaks only the inner loop. Entries already added are still
                            // counted below, and each later folder breaks at its first item, so it
                            // adds nothing.
                            if (isClickStop)
                                break;
                            string curFile2 = (string)item2["path"];
                            MoreDataFileInfo moreDataFileInfo = new MoreDataFileInfo();
                            moreDataFileInfo.LocalPath = curFile2;
                            moreDataFileInfo.ThumbPath = curFile2;
                            // Cache-decoded thumbnails are flagged both deleted and cache-derived,
                            // which puts them at the top of the photo sort in ScanCompleteChange.
                            // LocalPath and ThumbPath both point at the decoded file.
                            moreDataFileInfo.IsDeleted = true;
                            moreDataFileInfo.IsCacheFile = true;
                            FileInfo fileInfo = new FileInfo(curFile2.ToString());
                            moreDataFileInfo.Size = fileInfo.Length;
                            moreDataFileInfo.TitleParent = "Photos";
                            // Each entry goes into PictureInfoFiles and into both the all and
                            // deleted lists of the photo classification.
                            PictureInfoFiles.Add(moreDataFileInfo);
                            PictureClassification.AllDataFileInfos.Add(moreDataFileInfo);
                            PictureClassification.DeletedDataFileInfos.Add(moreDataFileInfo);
                            total++;
                        }
                    }
                    // The counters grow by each folder's total; 12 thumbnails add 12 to the photo,
                    // photo search and overall totals.
                    PictureCountTotal += total;
                    PictureSearchCountTotal += total;
                    AllDataCountTotal += total;
                }
            }
            catch (Exception ex)
            {
                // After an exception here, the counters keep whatever the earlier folders added.
                logger.Error("FileStream===>:" + ex.ToString());
            }
        }
    }
}
