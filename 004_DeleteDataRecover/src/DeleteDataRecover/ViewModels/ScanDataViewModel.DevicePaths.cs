/*
 * Collects and reports what a device scan found, and drives the scan view's buttons. SD card roots
 * are read first, from a JSON file the ADB service writes, into sdPathList; the audio and document
 * searches then walk those roots by file suffix, pull each match into a local temp folder and add
 * it to the per-category lists and counters. Cache directories take a separate route: device
 * folders that answer are pulled into numbered local folders and run through the thumbnail
 * decoder, and its out.json is parsed into deleted photo entries. The isClickStop flag set by the
 * stop command is checked inside these loops, and startAnalysisPicture lets that command halt the
 * decoder only while it runs. The other commands confirm leaving the view, gather every checked
 * item for recovery, and confirm or resume a running export, while ScanFinishGA sends analytics
 * reports per category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using thumbnaildecoder;

using AndroidProc;
using AppService.Component;
using AppService.VVM;
using DeleteDataRecover.AD;
using DeleteDataRecover.Common;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Templates;
using DeleteDataRecover.Views;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RegisterAndLog;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region ScanFinishGA
        /// <summary>
        /// 扫描结束之后的GA统计数据
        /// </summary>
        private void ScanFinishGA()
        {
            // Checklist slots 0 to 7 map in order to contacts, messages, MMS, call history,
            // photos, videos, audio and documents. A slot holding 0 sends that category's count,
            // and any other value sends the string Null. An exception part way through is logged
            // and stops the remaining reports, but those already sent stay sent.
            try
            {
                if (DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Count > 0)
                {
                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[0] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "ContactsSRDR", ContactsCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "ContactsSRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[1] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MessagesSRDR", MessageCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MessagesSRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[2] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSSRDR", MessageFileCountTotal.ToString());

                        // MMS attachments are tallied by their MessageFileType string, and only
                        // the exact names Contacts, Video, Photo and Audio are matched.
                        int contactSel = 0;
                        int videoSel = 0;
                        int imageSel = 0;
                        int audioSel = 0;
                        int otherSel = 0;
                        foreach (MoreDataFileInfo data in MessageFileInfoFiles)
                        {
                            if (data.MessageFileType == "Contacts") contactSel++;
                            else if (data.MessageFileType == "Video") videoSel++;
                            else if (data.MessageFileType == "Photo") imageSel++;
                            else if (data.MessageFileType == "Audio") audioSel++;
                            else otherSel++;
                        }
                        // The order in the string is photo, video, audio, contact. For example, 3
                        // photos, 1 video, 0 audio and 2 contacts give P3/V1/A0/C2.
                        string mesFile = "P" + imageSel.ToString() + "/V" + videoSel.ToString() + "/A" + audioSel.ToString() + "/C" + contactSel.ToString();
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSAttachments", mesFile);
                    }
                    else
                    {
                        // When MMS was not part of the scan, both the count report and the
                        // attachment report send Null, so the two events always arrive as a pair.
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSSRDR", "Null");
                        _gAManager.AsynSendGAReport("ScanResultDR", "MMSAttachments", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[3] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "CallHistorySRDR", CallHistoryCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "CallHistorySRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[4] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "PhotosSRDR", PictureCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "PhotosSRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[5] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "VideosSRDR", VideoCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "VideosSRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[6] == 0)
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "AudioSRDR", AudioCountTotal.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("ScanResultDR", "AudioSRDR", "Null");
                    }

                    if ((byte)DeleteDataRecover.Helper.CheckListHelper.saveCheckList[7] == 0)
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
        #endregion

        #region GetDeviceSdcardPath
        /// <summary>
        /// 获取手机SD卡的sd目录，用于查找Audio和Documents文件
        /// </summary>
        private void GetDeviceSdcardPath()
        {
            // The ADB service returns its result through this JSON file rather than a return
            // value, so this file path ties the search call to the parsing below.
            string sdOutJson = System.IO.Path.Combine(TempInfoHelper.TempSavePath, "SdPathOut.json");

            AdbSdkError sdErr = _adbService.AdbSearchSDCardPath(sdOutJson);

            // The error code is only logged. Whether parsing goes on depends solely on whether the
            // output file exists.
            logger.Error("AdbSearchSDCardPath SdPath Error====>" + sdErr.ToString());

            if (!System.IO.File.Exists(sdOutJson))
            {
                return;
            }

            using (FileStream fs = new FileStream(sdOutJson, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    //获取jsonx信息
                    try
                    {
                        // The file must hold a JSON array. Any other JSON fails the cast and lands
                        // in the catch, which leaves sdPathList unchanged.
                        JArray jArray = (JArray)JsonConvert.DeserializeObject(sr.ReadToEnd());

                        if (jArray != null)
                        {
                            if (jArray.Count > 0)
                            {
                                for (int i = 0; i < jArray.Count; i++)
                                {
                                    // A trailing slash is appended to each root, so an entry
                                    // /storage/emulated/0 is stored as /storage/emulated/0/ before
                                    // the suffix search uses it as a directory.
                                    string path = jArray[i].ToString() + "/";
                                    // sdPathList is only appended to here, never cleared, so a
                                    // second call adds the same roots again. GetAudioFilePath and
                                    // GetDocumentFilePath each search every entry, so this method
                                    // must run before them.
                                    sdPathList.Add(path);
                                }
                            }

                            // Devices whose lower-cased manufacturer is huawei get one fixed extra
                            // search root. This happens whenever the JSON parsed to an array, even
                            // an empty one, so such a device can end up with only this root.
                            if (_deviceManager.CurrentDevice != null && _deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")
                            {
                                //数据恢复内容处理
                                string fileSystemPath = "/data/hw_init/";
                                sdPathList.Add(fileSystemPath);
                            }
                        }
                        else
                        {
                            logger.Info("GetDeviceSdcardPath jArray is Null！！！===>");
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("GetDeviceSdcardPath Exception===>" + ex.ToString());
                        return;
                    }
                }
            }
        }
        #endregion

        #region GetDeviceCachePath
        /// <summary>
        /// 获取手机缓存文件路径
        /// </summary>
        private void GetDeviceCachePath()
        {
            //获取可用BrowserCache缓存Path
            string tmpPath = System.IO.Path.Combine(TempInfoHelper.TempSavePath, "pathOut.json");
            //获取Cache路径
            ErrorCode err = (ErrorCode)decoderThumb.ExportAndroidFilePath(0, tmpPath);
            // The decoder's export result is only logged. GetJsonDevicePath runs either way and
            // returns at once if no file was written.
            logger.Error("ExportAndroidFilePath TempCachePath Error====>" + err.ToString());

            GetJsonDevicePath(tmpPath);

        }

        //Json文件获取路径
        private void GetJsonDevicePath(string outJsonPath)
        {
            // This holds the result of the last decoder call in the loop below and is used only
            // for logging.
            ErrorCode error = ErrorCode.DE_NOERROR;

            if (!System.IO.File.Exists(outJsonPath))
            {
                return;
            }

            using (FileStream fs = new FileStream(outJsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    //获取jsonx信息
                    try
                    {
                        // The file is expected to be a JSON array of device directory paths to try
                        // as cache sources.
                        JArray jArray = (JArray)JsonConvert.DeserializeObject(sr.ReadToEnd());

                        if (jArray.Count > 0)
                        {
                            for (int i = 0; i < jArray.Count; i++)
                            {
                                string path = jArray[i].ToString();

                                AndroidDirectoryInfo fileInfo = null;

                                // Each candidate directory is queried on the device, and only
                                // those answering SUCCESS are kept. The local folder is named by
                                // the JSON index i, not by the list position. For example, if
                                // entries 0 and 2 succeed, folders 0 and 2 are created and stored
                                // at list positions 0 and 1.
                                AdbSdkError aErr = _adbService.AdbGetTargetDirectoryInfoOld(path, true, true, out fileInfo);

                                if (aErr == AdbSdkError.SUCCESS)
                                {
                                    logger.Error("Available Path Key ====>:Path" + i);

                                    CachePathFileInfo cachePathFileInfo = new CachePathFileInfo();
                                    cachePathFileInfo.SaveFile = fileInfo;
                                    cachePathFileInfo.SavePath = path;
                                    availablePaths.Add(cachePathFileInfo);

                                    // totleCacheSize adds the size the device reports for the
                                    // directory. totleFilesCount grows by one per directory here,
                                    // while the audio and document methods add their listed file
                                    // counts.
                                    totleCacheSize += fileInfo.TotalSize;
                                    totleFilesCount++;

                                    string filePath = TempInfoHelper.TempSavePath;

                                    string tempPath = System.IO.Path.Combine(filePath, i.ToString());
                                    //tempPath：程序路径/out/x

                                    if (!System.IO.Directory.Exists(tempPath))
                                    {
                                        System.IO.Directory.CreateDirectory(tempPath);
                                    }
                                    // The folder is added to localSavePaths whether or not it
                                    // already existed, alongside the availablePaths entry. The
                                    // pull and decode loops below read both lists by the same
                                    // index.
                                    localSavePaths.Add(tempPath);
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        logger.Error("GetJsonDevicePath Exception===>" + ex.ToString());
                    }
                }
            }


            // The second stage works only from availablePaths and localSavePaths. Their entries
            // were added in pairs above, so index i in one list matches index i in the other.
            try
            {
                if (availablePaths.Count > 0)
                {
                    if (_adbService != null)
                    {
                        getCacheSize = 0;

                        // Every kept directory is fully pulled into its local folder before any
                        // decoding starts. pullFileCount grows once per directory here, not once
                        // per file.
                        for (int i = 0; i < availablePaths.Count; i++)
                        {
                            PullFilesFromRomateDirectory(availablePaths[i].SaveFile, localSavePaths[i]);
                            pullFileCount += 1;
                        }

                        // Without a decoder the pulled folders stay undecoded, and the parse stage
                        // below reads only those folders that already contain an out.json.
                        if (decoderThumb != null)
                        {

                            //保存log文件  log放到软件包所在路径  /config  /logs
                            ErrorCode err = decoderThumb.AndroidThumbnailLogInit(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));

                            logger.Info("AndroidThumbnailLogInit result ===>" + err.ToString());

                            // startAnalysisPicture is true only while the decoder loop runs.
                            // StopScanCommand checks it, so it calls decoderThumb.StopScan only
                            // during this window.
                            startAnalysisPicture = true;

                            for (int i = 0; i < availablePaths.Count; i++)
                            {
                                // The decoder input becomes the last entry that
                                // GetFileSystemEntries returns for the folder. The combined cache
                                // path is used only when the folder has no entries at all.
                                string[] entries = System.IO.Directory.GetFileSystemEntries(localSavePaths[i]);
                                string cachePath = System.IO.Path.Combine(localSavePaths[i], "cache");

                                foreach (string entry in entries)
                                {
                                    cachePath = entry;
                                }

                                // The entries were listed before dester is created, so on the
                                // first pass dester itself is not chosen as input. Decoded images
                                // go to dester, and their index goes to out.json in the same
                                // folder, where the parse stage finds it by the same list index.
                                if (System.IO.Directory.Exists(System.IO.Path.Combine(localSavePaths[i], "dester")) == false)
                                {
                                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(localSavePaths[i], "dester"));
                                }

                                error = decoderThumb.AndroidThumbnailDecoder(cachePath, System.IO.Path.Combine(localSavePaths[i], "dester"), System.IO.Path.Combine(localSavePaths[i], "out.json"));
                                logger.Info("Decoder result ===" + i + "==>>" + error);
                            }

                            startAnalysisPicture = false;
                        }
                    }
                }
                else
                {
                    // With no available cache paths the method ends here, so the out.json parsing
                    // below never runs.
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start Scaning More Data:" + ex.ToString());
            }

            /**********Json解析文件与获取文件信息***************/
            try
            {
                for (int i = 0; i < localSavePaths.Count; i++)
                {
                    // The parse stage walks localSavePaths by index, the same order in which the
                    // folders were pulled and decoded.
                    if (!System.IO.File.Exists(System.IO.Path.Combine(localSavePaths[i], "out.json")))
                    {
                        // A folder that has no out.json is skipped, and the folders after it are
                        // still read.
                        continue;
                    }

                    using (FileStream fs = new FileStream(System.IO.Path.Combine(localSavePaths[i], "out.json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                //从文件加载Json信息
                                JsonSerializer se = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                //从jsonreader加载
                                JObject jObject = (JObject)se.Deserialize<JObject>(reader);

                                int ipicCount = 0;
                                if (jObject != null)
                                {
                                    // Each item under thumbnails names a decoded image file on the
                                    // local disk. The loop breaks as soon as a stop is requested,
                                    // keeping the entries already added.
                                    foreach (JToken sobj in jObject["thumbnails"])
                                    {
                                        if (isClickStop)
                                        {
                                            break;
                                        }

                                        JObject obj = (JObject)sobj;
                                        string path = (string)(obj["path"]);

                                        MoreDataFileInfo moreData = new MoreDataFileInfo();
                                        moreData.LocalPath = path;
                                        moreData.ThumbPath = path;
                                        moreData.IsDeleted = true;
                                        moreData.IsCacheFile = true;

                                        // FileInfo.Length throws if the decoded file is missing.
                                        // The catch below then takes the rest of this folder's
                                        // items, and none of this folder's count is added to the
                                        // totals.
                                        FileInfo fi = new System.IO.FileInfo(path);
                                        moreData.Size = fi.Length;
                                        moreData.TitleParent = "Photos";
                                        // Each thumbnail goes into the flat photo list and into
                                        // both the all and the deleted photo groups. It is always
                                        // marked as deleted and as a cache file, whatever state it
                                        // had on the device.
                                        PictureInfoFiles.Add(moreData);

                                        //添加到图片分类中
                                        PictureClassification.AllDataFileInfos.Add(moreData);
                                        PictureClassification.DeletedDataFileInfos.Add(moreData);

                                        ipicCount++;
                                    }
                                    reader.Close();
                                }
                                else
                                {
                                    logger.Error("JsonReader File is Null! ===>" + i);
                                }

                                // The totals grow once per folder, after its loop. After a stop
                                // they still include the thumbnails read before the break.
                                PictureCountTotal += ipicCount;
                                PictureSearchCountTotal += ipicCount;
                                AllDataCountTotal += ipicCount;
                            }
                            catch (Exception ex)
                            {
                                logger.Error("JsonReader===>:" + ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("FileStream===>:" + ex.ToString());
            }

        }
        #endregion

        #region GetAudioFilePath
        /// <summary>
        /// AndroidS1.4.0存在adb命令一次只能打开一个的BUG,所以获取Audio和Documents进行分开，先获取目录，在通过本地获取文件目录
        /// </summary>
        private void GetAudioFilePath()
        {
            // Work is split into two phases. First every SD root is listed by suffix into its own
            // JSON file, and only then is each listed file pulled one at a time.
            try
            {
                string tempPath = System.IO.Path.Combine(TempInfoHelper.TempSavePath, "Audio");

                if (!System.IO.Directory.Exists(tempPath))
                {
                    System.IO.Directory.CreateDirectory(tempPath);
                }

                // These are the semicolon-separated extensions given to AdbGetFilesBySuffix.
                // Matching is done on the device side by the ADB service.
                string outPath = "aa3;aac;ac3;ape;dac;dts;flac;m4a;mp2;mp3;mpa";
                List<string> strfilelist = new List<string>();

                for (int i = 0; i < sdPathList.Count; i++)
                {
                    // Each root gets its own output file, named by its index, for example
                    // Audio/0out.json for the first root and Audio/1out.json for the second.
                    string outJson = System.IO.Path.Combine(tempPath, i.ToString() + "out.json");
                    AdbSdkError err = _adbService.AdbGetFilesBySuffix(outJson, sdPathList[i], outPath);

                    if (err == AdbSdkError.SUCCESS)
                    {
                        //读取JSON信息
                        using (FileStream fs = new FileStream(outJson, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                //获取jsonx信息
                                try
                                {
                                    //从文件加载Json信息
                                    JsonSerializer se = new JsonSerializer();
                                    JsonReader reader = new JsonTextReader(sr);
                                    //从jsonreader加载
                                    JObject jObject = (JObject)se.Deserialize<JObject>(reader);

                                    if (jObject != null)
                                    {
                                        // The reported file_count is added to totleFilesCount in
                                        // full, even if the loop below stops early because of a
                                        // stop request.
                                        string fileCount = jObject["file_count"].ToString();
                                        totleFilesCount += Convert.ToInt32(fileCount);

                                        foreach (JToken sobj in jObject["files"])
                                        {
                                            if (isClickStop)
                                            {
                                                break;
                                            }

                                            JObject obj = (JObject)sobj;
                                            // The file field holds the device path. That same path
                                            // is later used as the pull source.
                                            string path = (string)(obj["file"]);
                                            strfilelist.Add(path);
                                        }
                                    }
                                    else
                                    {
                                        logger.Info("The Audio Json Is Null!");
                                    }
                                    reader.Close();
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("GetPicturePath In Exception===>" + ex.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        logger.Info("AdbGetFilesBySuffix Audio Error===>" + err.ToString());
                    }
                }

                // getAudioJson is set once the listing phase ends, whether or not any root
                // succeeded.
                getAudioJson = true;
                // One counter serves every name clash in this call, so suffixes keep rising across
                // different names. For example, a second song.mp3 becomes song_1.mp3, and a later
                // clash on track.mp3 becomes track_2.mp3.
                int iC = 1;
                foreach (String file in strfilelist)
                {
                    if (isClickStop)
                    {
                        break;
                    }

                    //判断文件名是否存在，重命名名字
                    string fileName = file.TSGetFileName();

                    // Each invalid file-name character is replaced with an underscore, so a device
                    // name that Windows would reject can still be used as a local file name.
                    if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char invalidStr in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Audio file is have InvalidFileNameChars===>" + fileName);
                            fileName = fileName.Replace(invalidStr.ToString(), "_");
                        }
                    }

                    string localPath = Path.Combine(tempPath, fileName);

                    // When the combined path reaches 260 characters, the name is cut so that
                    // folder, separator and name total exactly 260. For example, a 200-character
                    // folder leaves 59 characters of name. The cut can remove the extension.
                    if (localPath.Length >= 260)
                    {
                        logger.Info("Documnet file more path length:" + file);
                        int filelength = 260 - localPath.TSGetDirectoryName().Length - 1;
                        fileName = fileName.Substring(0, filelength);
                        localPath = Path.Combine(tempPath, fileName);
                    }

                    // Only a clash with a file that already exists locally triggers the _n suffix.
                    // The name with the suffix added is used as it stands.
                    if (System.IO.File.Exists(localPath))
                    {
                        string fileNameWithoutExten = System.IO.Path.GetFileNameWithoutExtension(localPath);
                        string extensonName = System.IO.Path.GetExtension(localPath);
                        string newFileName = fileNameWithoutExten + "_" + iC.ToString() + extensonName;
                        string dirName = localPath.TSGetDirectoryName();
                        localPath = System.IO.Path.Combine(dirName, newFileName);
                        iC++;
                    }

                    // The pull result is cast to int, and 0 is taken as success. The file's
                    // presence is then checked again before it is listed.
                    int i = (int)_adbService.AdbPullFileWithTimeOut(file, localPath, 180000);

                    if (i == 0)
                    {
                        if (System.IO.File.Exists(localPath))
                        {
                            MoreDataFileInfo moreData = new MoreDataFileInfo();
                            moreData.LocalPath = localPath;
                            moreData.ExtensionName = System.IO.Path.GetExtension(localPath);
                            moreData.Title = localPath.TSGetFileName();
                            moreData.TitleParent = "Audio";

                            FileInfo fi = new System.IO.FileInfo(localPath);
                            moreData.Size = fi.Length;
                            moreData.CreateTime = fi.LastWriteTime.ToShortDateString();

                            // A device path containing /audio/ or /music/, in any letter case,
                            // counts as existing and is marked B; any other path counts as deleted
                            // and is marked A. For example, /sdcard/Music/a.mp3 is existing and
                            // /sdcard/Download/a.mp3 is deleted.
                            if (!file.ToLower().Contains("/audio/") && !file.ToLower().Contains("/music/"))
                            {
                                moreData.IsDeleted = true;
                                moreData.DeletedStr = "A";
                                audioClassification.DeletedDataFileInfos.Add(moreData);
                            }
                            else
                            {
                                moreData.IsDeleted = false;
                                moreData.DeletedStr = "B";
                                audioClassification.ExistDataFileInfos.Add(moreData);
                            }

                            AudioInfoFiles.Add(moreData);
                            AudioClassification.AllDataFileInfos.Add(moreData);

                            AudioCountTotal++;
                            // The search count is reset to the running total after each successful
                            // pull, so the two stay equal during this method.
                            AudioSearchCountTotal = AudioCountTotal;
                        }
                        else
                        {
                            logger.Info("GetAudioFilePath Path is Not Found");
                        }
                    }
                    else
                    {
                        logger.Info("AdbPullFileWithTimeOut Audio Error===>" + i.ToString());
                    }
                    // pullFileCount grows with every attempted pull, whether it succeeded or not.
                    pullFileCount += 1;
                }

                // AllDataCountTotal receives the audio total once, after the loop. An exception
                // before this point leaves the grand total without this method's audio files.
                AllDataCountTotal += AudioCountTotal;
            }
            catch (Exception ex)
            {
                logger.Error("GetAudioPath Out Exception===>" + ex.ToString());
            }
        }
        #endregion

        #region GetDocumentFilePath
        /// <summary>
        /// 获取Document文档文件路径信息
        /// </summary>
        private void GetDocumentFilePath()
        {
            // These hold the file currently being pulled, so that the outer catch can log which
            // device and local path were involved when an exception ended the loop.
            string errorFilePath = string.Empty;
            string errorLocalPath = string.Empty;

            try
            {
                string tempPath = System.IO.Path.Combine(TempInfoHelper.TempSavePath, "Document");

                if (!System.IO.Directory.Exists(tempPath))
                {
                    System.IO.Directory.CreateDirectory(tempPath);
                }

                // Besides office and text formats, this list also matches archives and apk
                // packages.
                string inPath = "csv;doc;docx;epub;pdf;ppt;pptx;rtf;txt;vcf;vsd;xls;xlsx;xml;7z;7zip;apk;rar;zip";
                List<string> strfilelist = new List<string>();

                for (int i = 0; i < sdPathList.Count; i++)
                {
                    string outJson = System.IO.Path.Combine(tempPath, i.ToString() + "out.json");
                    AdbSdkError err = _adbService.AdbGetFilesBySuffix(outJson, sdPathList[i], inPath);

                    if (err == AdbSdkError.SUCCESS)
                    {
                        //读取JSON信息
                        using (FileStream fs = new FileStream(outJson, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                //获取jsonx信息
                                try
                                {
                                    //从文件加载Json信息
                                    JsonSerializer se = new JsonSerializer();
                                    JsonReader reader = new JsonTextReader(sr);
                                    //从jsonreader加载
                                    JObject jObject = (JObject)se.Deserialize<JObject>(reader);

                                    if (jObject != null)
                                    {
                                        string fileCount = jObject["file_count"].ToString();
                                        totleFilesCount += Convert.ToInt32(fileCount);

                                        // Here the stop check comes after the cast, so an item
                                        // that is not an object throws before a stop request can
                                        // end the loop.
                                        foreach (JToken sobj in jObject["files"])
                                        {
                                            JObject obj = (JObject)sobj;

                                            if (isClickStop)
                                            {
                                                break;
                                            }

                                            string path = (string)(obj["file"]);

                                            strfilelist.Add(path);
                                        }
                                    }
                                    else
                                    {
                                        logger.Info("Document Json Is Null!");
                                    }
                                    reader.Close();
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("GetPicturePath In Exception===>" + ex.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        logger.Info("AdbGetFilesBySuffix Documnet Error===>" + err.ToString());
                    }
                }

                // getDocumentJson is set once every root has been listed, whatever their results.
                getDocumentJson = true;
                int iC = 1;
                foreach (String file in strfilelist)
                {
                    if (isClickStop)
                    {
                        break;
                    }

                    //判断文件名是否存在，重命名名字
                    string fileName = file.TSGetFileName();

                    if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char invalidStr in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Documnet file is have InvalidFileNameChars===>" + fileName);
                            fileName = fileName.Replace(invalidStr.ToString(), "_");
                        }
                    }

                    string localPath = Path.Combine(tempPath, fileName);


                    // Here the cut applies only above 260 characters, so a path of exactly 260 is
                    // kept as it is. The name is trimmed to the same 260 total as in the audio
                    // method.
                    if (localPath.Length > 260)
                    {
                        logger.Info("Documnet file more path length:" + file);
                        int filelength = 260 - localPath.TSGetDirectoryName().Length - 1;
                        fileName = fileName.Substring(0, filelength);
                        localPath = Path.Combine(tempPath, fileName);

                    }

                    if (System.IO.File.Exists(localPath))
                    {
                        string fileNameWithoutExten = System.IO.Path.GetFileNameWithoutExtension(localPath);
                        string extensonName = System.IO.Path.GetExtension(localPath);
                        string newFileName = fileNameWithoutExten + "_" + iC.ToString() + extensonName;
                        string dirName = localPath.TSGetDirectoryName();
                        localPath = System.IO.Path.Combine(dirName, newFileName);
                        iC++;
                    }

                    // The paths are recorded just before the pull, so after an exception the log
                    // shows the last file that was attempted.
                    errorFilePath = file;
                    errorLocalPath = localPath;

                    int i = (int)_adbService.AdbPullFileWithTimeOut(file, localPath, 180000);

                    if (i == 0)
                    {
                        if (System.IO.File.Exists(localPath))
                        {
                            MoreDataFileInfo moreData = new MoreDataFileInfo();
                            moreData.LocalPath = localPath;
                            moreData.ExtensionName = System.IO.Path.GetExtension(localPath);
                            moreData.Title = localPath.TSGetFileName();
                            moreData.TitleParent = "Documents";

                            FileInfo fi = new System.IO.FileInfo(localPath);
                            moreData.Size = fi.Length;
                            moreData.CreateTime = fi.LastWriteTime.ToShortDateString();
                            // Every pulled document is marked deleted. Unlike audio, documents are
                            // not split by device folder.
                            moreData.IsDeleted = true;

                            documentClassification.DeletedDataFileInfos.Add(moreData);

                            DocumentInfoFiles.Add(moreData);
                            DocumentClassification.AllDataFileInfos.Add(moreData);

                            DocumentCountTotal++;
                            DocumentSearchCountTotal = DocumentCountTotal;
                        }
                        else
                        {
                            logger.Info("GetDocumentFilePath Path is Not Found");
                        }
                    }
                    else
                    {
                        logger.Info("AdbPullFileWithTimeOut Documnet Error===>" + i.ToString());
                    }
                    pullFileCount += 1;
                }

                // As with audio, the category total is added to the grand total only once the loop
                // finishes without an exception.
                AllDataCountTotal += DocumentCountTotal;
            }
            catch (Exception ex)
            {
                logger.Error("GetDocumentPath Out Exception===>" + ex.ToString());
                logger.Error("GetDocumentPath Out Exception errorFilePath===>" + errorFilePath);
                logger.Error("GetDocumentPath Out Exception errorLocalPath===>" + errorLocalPath);
            }
        }
        #endregion

        /// <summary>
        /// Each read builds a new RelayCommand. Only a Yes answer in the confirmation dialog
        /// navigates the frame back to the data selection view.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_one"), "",
                    _view.GetRDString("btn_back"), _view.GetRDString("btn_cancel"), System.Windows.MessageBoxImage.Question, Application.Current.MainWindow);

                    if (result == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        logger.Info("BackCommand view ===>");
                        NavigationHelper.BrowseBack( "/DeleteDataRecover;component/Views/SelectDataStartView.xaml", _view.NavigationFrame);
                    }
                });
            }
        }

        public RelayCommand StopScanCommand
        {
            get
            {
                // A Yes answer stops the running ADB command and sets isClickStop, which the
                // listing, pull and thumbnail loops all check. It also disables the stop button.
                // The decoder is stopped only if it is currently running.
                return new RelayCommand((p) =>
                {
                    //取消扫描
                    var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("stop_scan_sure_title"), "",
                     _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, Application.Current.MainWindow);

                    if (result == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        //停止扫描
                        _adbService.AdbCommandStop();

                        isClickStop = true;

                        //停止扫描后不能点击
                        IsCanClickStop = false;

                        if (startAnalysisPicture)
                        {
                            decoderThumb.StopScan();
                        }
                    }
                });
            }
        }


        /// <summary>
        /// 恢复命令－寻找选中元素，添加到数据恢复栈中
        /// </summary>
        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                // The selection is rebuilt from the current check boxes first, then the recovery
                // event is reported, and the gathered list is handed to StartRecoveryFun.
                return new RelayCommand((p) =>
                {
                    GetExportInfo();
                    _gAManager.AsynSendGAReport("DeviceRecovery", "RecoveryDR", "");
                    logger.Info("selectedDataFile count===>" + selectedDataFile.Count);
                    StartRecoveryFun(selectedDataFile);
                });
            }
        }

        //获取导出信息
        private void GetExportInfo()
        {
            // Clearing first means repeated clicks rebuild the selection from scratch instead of
            // adding the same items again.
            selectedDataFile.Clear();

            ContactsSelectCount.Clear();
            MessagesSelectCount.Clear();
            MessageFileSelectCount.Clear();
            CallHistorySelectCount.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();

            int selectCount = 0;

            // The categories are walked in a fixed order, so selectedDataFile lists checked
            // contacts first and documents last. Each per-category list receives only its own
            // checked items.
            foreach (MoreDataFileInfo file in ContactsClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    ContactsSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in MessageClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    MessagesSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in MessageFileClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    MessageFileSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in CallHistoryClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    CallHistorySelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in PictureClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    PictureSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in VideoClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    VideoSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in AudioClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    AudioSelectCount.Add(file);
                    selectCount++;
                }
            }

            foreach (MoreDataFileInfo file in DocumentClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    DocumentsSelectCount.Add(file);
                    selectCount++;
                }
            }
        }
        public RelayCommand StopRecoveryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Below 99.5 progress the user is asked to confirm the cancel. At or above it,
                    // the click only logs how many files have been exported.
                    if (ExportValue < 99.5)
                    {

                        //暂停提示信息
                        var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_cancel"), "",
                        _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, Application.Current.MainWindow);

                        if (result == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // stopExport is set before the ADB command is stopped, so the export
                            // code can see the flag once the current command returns.
                            stopExport = true;

                            _adbService.AdbCommandStop();
                        }
                        else
                        {
                            // Answering No reopens the progress dialog unless progress is exactly
                            // 100. The dialog is bound to this view model, and its stop button is
                            // bound back to this same command, so cancelling can be asked again.
                            if (ExportValue != 100)
                            {
                                dialogNo = new DataExportDialog();

                                dialogNo.DataContext = this;
                                dialogNo.SetBinding(DataExportDialog.ProgressValueProperty, "ExportValue");
                                dialogNo.SetBinding(DataExportDialog.StopCommandProperty, "StopRecoveryCommand");
                                dialogNo.SetBinding(DataExportDialog.ExportValueProperty, "DialogExportCount");
                                dialogNo.Owner = Application.Current.MainWindow;
                                dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(dialogNo);
                            }
                        }
                    }
                    else
                    {
                        logger.Info(string.Format("More Data Export file count {0}", exportedCount));
                    }
                });
            }
        }
    }
}
