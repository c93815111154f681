/*
 * Filters the scanned item lists for the view by the search box or filter key, sends per-category
 * export counts through the report manager, copies a device directory tree to the PC over adb, and
 * handles leaving, closing and losing the device. A search clears the shared SearchClassification
 * buckets, refills them for the selected tab, and returns a copy of the bucket picked by
 * CurrentComboxType. The stop flags are shared between the two kinds of code. The device-loss
 * handlers set isClickStop, stopExport and call AdbCommandStop, and the recursive pull checks
 * isClickStop before each file. isUndevice links the disconnect handler and the status-change
 * handler so that one device loss shows one warning dialog.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService;
using AppService.Core;
using DeleteDataRecover.LanguageResource.Resources;
using DeleteDataRecover.Models;
using DeleteDataRecover.Service;
using DeleteDataRecover.Services;
using DeleteDataRecover.Views;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using RegisterAndLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using thumbnaildecoder;
using TS.UI.Controls;
using UltData_Android.Themes.Controls;
using UltData_Android.Themes.ls;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace DeleteDataRecover.ViewModels
{
    /// <summary>
    /// ScanDataView的数据类
    /// </summary>
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// 依据输入框中的关键字过滤需要在界面显示的文件信息
        /// </summary>
        /// <param name="searchList"></param>
        /// <param name="searchKey"></param>
        /// <returns></returns>
        private List<MoreDataFileInfo> SearchDataFiles(List<MoreDataFileInfo> searchList, string searchKey)
        {
            // Each call rebuilds all three buckets from scratch. The caller gets a new list from
            // ToList, so a later search does not change a list that was already returned.
            SearchClassification.AllDataFileInfos.Clear();
            SearchClassification.DeletedDataFileInfos.Clear();
            SearchClassification.ExistDataFileInfos.Clear();
            // On tab 4 the key is a dash-separated filter. Part 0 is the source category, parts 1
            // and 2 are the time bounds (part 2 also selects the time mode), and parts 3 and 4 are
            // the size bounds (part 4 also selects the size mode). A non-empty key with fewer than
            // five parts makes the indexing below throw.
            if (currentTbSelectedInfoType == 4)
            {
                if (string.IsNullOrEmpty(searchKey))
                {
                    // An empty key on tab 4 means no filter is active, and every item is listed
                    // further down.
                    IsShowFilterLater = false;
                }
                else
                {
                    string[] arrSear = searchKey.Split('-');
                    if (!string.IsNullOrEmpty(arrSear[0]))
                    {
                        // The filter counts as inactive only when the category, time selector and
                        // size selector are all "All". Any other value in one of them shows the
                        // filter as applied.
                        if (arrSear[0] == "All" && arrSear[2] == "All" && arrSear[4] == "All")
                        {
                            IsShowFilterLater = false;
                        }
                        else
                        {
                            IsShowFilterLater = true;
                        }
                    }
                    else
                    {
                        IsShowFilterLater = false;
                    }
                }
            }
            // A null list skips the loop, so the method returns an empty copy of the chosen
            // bucket.
            if (searchList != null)
            {
                foreach (var item in searchList)
                {
                    // On tab 3 a case-insensitive match on the call name or phone adds the item
                    // only to AllDataFileInfos. The Deleted and Exist buckets stay empty for this
                    // tab, so only the "all" combo type returns matches. The Contains check keeps
                    // an item from being added twice when the source list repeats it.
                    if (CurrentTbSelectedInfoType == 3)
                    {
                        if ((item.CallName != null && item.CallName.ToLower().Contains(searchKey.ToLower())) || (item.CallPhone != null && item.CallPhone.ToLower().Contains(searchKey.ToLower())))
                        {
                            if (!SearchClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 1)
                    {
                        // On tab 1 an item matches if its member text or any one of its chat
                        // messages contains the key. Message content is compared with
                        // current-culture ignore-case, and the member text through ToLower.
                        // ChatMessageDetail must not be null. As with tab 3, only AllDataFileInfos
                        // is filled.
                        bool isInclud = false;
                        if (item.MessageMember != null && item.MessageMember.ToLower().Contains(searchKey.ToLower()))
                        {
                            isInclud = true;
                        }
                        foreach (var chatMessage in item.ChatMessageDetail)
                        {
                            if ((chatMessage.MessageContent != null
                                && chatMessage.MessageContent.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                && !isInclud)
                            {
                                isInclud = true;
                                break;
                            }
                        }
                        if (isInclud)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 0)
                    {
                        // On tab 0 contacts match by name, and each match is also sorted into the
                        // deleted or existing bucket by IsDeleted.
                        if (item.ContactsName != null && item.ContactsName.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                    else if (currentTbSelectedInfoType == 4)
                    {
                        // A non-empty key on tab 4 keeps an item only when the category, time and
                        // size checks all pass.
                        if (!string.IsNullOrEmpty(searchKey))
                        {
                            string[] arrSear = searchKey.Split('-');
                            bool isInclud = false;
                            bool isTime = false;
                            bool isSize = false;
                            // Every category check matches a lower-cased substring of LocalPath,
                            // so LocalPath must not be null. A path matches when any of its
                            // segments ends with the listed marker.
                            if (arrSear[0] == "All")
                            {
                                isInclud = true;
                            }
                            else
                            {
                                if (arrSear[0] == "Album")
                                {
                                    if (item.LocalPath.ToLower().Contains("dcim/") || item.IsCacheFile)
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "Viber")
                                {
                                    if (item.LocalPath.ToLower().Contains("com.viber.voip/") || item.LocalPath.ToLower().Contains("viber/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "Line")
                                {
                                    if (item.LocalPath.ToLower().Contains("jp.naver.line.android/") || item.LocalPath.ToLower().Contains("line/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "Messenger")
                                {
                                    if (item.LocalPath.ToLower().Contains("messenger/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "WeChat")
                                {
                                    if (item.LocalPath.ToLower().Contains("com.tencent.mm/") || item.LocalPath.ToLower().Contains("micromsg/") || item.LocalPath.ToLower().Contains("wechat/") || item.LocalPath.ToLower().Contains("weixin/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "Facebook")
                                {
                                    if (item.LocalPath.ToLower().Contains("facebook/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (arrSear[0] == "Twitter")
                                {
                                    if (item.LocalPath.ToLower().Contains("com.twitter.android/") || item.LocalPath.ToLower().Contains("twitter/"))
                                    {
                                        isInclud = true;
                                    }
                                }
                                else if (!(item.LocalPath.ToLower().Contains("com.twitter.android/") || item.LocalPath.ToLower().Contains("twitter/") || item.LocalPath.ToLower().Contains("facebook/") || item.LocalPath.ToLower().Contains("com.tencent.mm/") || item.LocalPath.ToLower().Contains("micromsg/") || item.LocalPath.ToLower().Contains("messenger/") || item.LocalPath.ToLower().Contains("jp.naver.line.android/") || item.LocalPath.ToLower().Contains("line/") || item.LocalPath.ToLower().Contains("com.viber.voip/") || item.LocalPath.ToLower().Contains("viber/") || item.LocalPath.ToLower().Contains("dcim/") || item.IsCacheFile))
                                {
                                    // This branch is reached for any category other than the named
                                    // ones. It accepts only items whose path carries none of the
                                    // app markers above and that are not cache files, which makes
                                    // it the remainder bucket.
                                    isInclud = true;
                                }
                            }
                            // The current time is read once per item and is used by both the
                            // "other" and the numeric-range time checks.
                            DateTime now = DateTime.Now.ToLocalTime();
                            if (arrSear[2] == "All")
                            {
                                isTime = true;
                            }
                            else
                            {
                                // "other" accepts items more than 90 days from now. TimeSpan.Days
                                // counts whole days, so 90 days and 23 hours fails and at least 91
                                // days is needed. Duration makes the difference absolute, so a
                                // creation time over 90 days in the future also passes. An empty
                                // or unparseable CreateTime fails this check.
                                if (arrSear[2] == "other")//90天前
                                {
                                    DateTime klaterTime;
                                    if (!string.IsNullOrEmpty(item.CreateTime) && DateTime.TryParse(item.CreateTime, out klaterTime))
                                    {
                                        TimeSpan timeSpan = now.Subtract(klaterTime);
                                        TimeSpan tsPositive = timeSpan.Duration();
                                        if (tsPositive.Days > 90)
                                        {
                                            isTime = true;
                                        }
                                    }
                                }
                                else if (arrSear[2] == "NoTime")
                                {
                                    // "NoTime" accepts only items with no creation time at all.
                                    if (string.IsNullOrEmpty(item.CreateTime))
                                    {
                                        isTime = true;
                                    }

                                }
                                else
                                {

                                    // In the numeric range an item without a creation time fails.
                                    // A failure to convert the item's time or either bound lands
                                    // in the catch below, which accepts the item.
                                    if (!string.IsNullOrEmpty(item.CreateTime))
                                    {
                                        try
                                        {
                                            DateTime klaterTime = Convert.ToDateTime(item.CreateTime);
                                            TimeSpan timeSpan = now.Subtract(klaterTime);
                                            TimeSpan tsPositive = timeSpan.Duration();
                                            int time = tsPositive.Days;

                                            // The bounds are whole days of age and may come in
                                            // either order. With i=7 and j=30, an item 10 days old
                                            // passes the first branch. With i=30 and j=7 the last
                                            // branch accepts the same item. With i=j=0 only items
                                            // under one day old pass. The "All" test on part 2 is
                                            // always true here, because "All" was handled above,
                                            // so j is always parsed.
                                            long i = Convert.ToInt64(arrSear[1]);
                                            long j = 0;
                                            if (arrSear[2] != "All")
                                            {
                                                j = Convert.ToInt64(arrSear[2]);
                                            }

                                            if (i < j)
                                            {
                                                if (time >= i && time <= j)
                                                {
                                                    isTime = true;
                                                }

                                            }
                                            else if (i == j)
                                            {
                                                if (time == i)
                                                {
                                                    isTime = true;
                                                }

                                            }
                                            else if (time >= j && time <= i)
                                            {
                                                isTime = true;
                                            }

                                        }
                                        catch
                                        {
                                            // The time check is not allowed to exclude an item
                                            // whose date or bounds cannot be converted.
                                            isTime = true;
                                        }
                                    }

                                }
                            }
                            // The size check is keyed on part 4 in the same way the time check is
                            // keyed on part 2.
                            if (arrSear[4] == "All")
                            {
                                isSize = true;
                            }
                            else
                            {
                                if (arrSear[4] == "other")
                                {
                                    // "other" means larger than 10 * 1024 * 1024 = 10,485,760
                                    // units of Size. Equal to that value fails.
                                    if (item.Size > 10 * 1024 * 1024)
                                    {
                                        isSize = true;
                                    }


                                }
                                else
                                {

                                    try
                                    {
                                        // The bounds are multiplied by 1024 before comparing. For
                                        // example, bounds 100 and 500 accept Size from 102,400
                                        // through 512,000 inclusive, in either order. Equal bounds
                                        // need an exact match. A bound that fails to convert
                                        // accepts the item.
                                        long size = Convert.ToInt64(arrSear[3]);
                                        long size1 = 0;
                                        if (arrSear[4] != "All")
                                        {
                                            size1 = Convert.ToInt64(arrSear[4]);
                                        }
                                        if (size < size1)
                                        {
                                            if (item.Size >= size * 1024 && item.Size <= size1 * 1024)
                                            {
                                                isSize = true;
                                            }

                                        }
                                        else if (size == size1)
                                        {
                                            if (item.Size == size1 * 1024)
                                            {
                                                isSize = true;
                                            }

                                        }
                                        else if (item.Size >= size1 * 1024 && item.Size <= size * 1024)
                                        {
                                            isSize = true;
                                        }

                                    }
                                    catch
                                    {
                                        isSize = true;
                                    }


                                }

                            }

                            // Only an item that passes all three checks goes into
                            // AllDataFileInfos, and it is also sorted into the deleted or existing
                            // bucket.
                            if (isInclud && isTime && isSize)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleted)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }

                        }
                        else
                        {
                            // Tab 4 with an empty key lists every item, sorted by its deleted
                            // state.
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }


                    }
                    else
                    {

                        // Every tab not handled above matches on Title, case-insensitively.
                        if (item.Title != null && item.Title.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleted)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                }
            }

            // The combo type picks which bucket is returned. Any value other than "all" or
            // "deleted" returns the existing-items bucket.
            if (CurrentComboxType == "all")
            {
                return SearchClassification.AllDataFileInfos.ToList();
            }
            else if (CurrentComboxType == "deleted")
            {
                return SearchClassification.DeletedDataFileInfos.ToList();
            }
            else
            {
                return SearchClassification.ExistDataFileInfos.ToList();
            }
        }

        /// <summary>
        /// 导出数据统计
        /// </summary>
        private void ExportDataCountGA()
        {
            #region
            // Each category sends one report under "ExportDataDR". Each value is the selected
            // count, prefixed by a letter that tells whether the whole category was selected.
            string countInfo = string.Empty;
            int contactsPictureCount = 0;
            int messageVideoCount = 0;
            int messagePictureCount = 0;
            int messageAuturlCount = 0;
            int messageOtherCount = 0;
            // The overall total is sent only when the select-all check is exactly true. A null or
            // false state skips it.
            if (AllDataCheckState == true)
            {
                _gAManager.AsynSendGAReport("ExportDataDR", "AllExportEDDR", AllDataCountTotal.ToString());
            }
            //联系人
            countInfo = string.Empty;
            // The value is "a" plus the count when every item of the category is selected and
            // there is at least one. Otherwise it is "n" plus the count. For example, 12 of 12
            // gives "a12", 5 of 12 gives "n5", and an empty category gives "n0".
            if (ContactsCountTotal == ContactsSelectCount.Count && ContactsSelectCount.Count > 0)
            {
                countInfo = "a" + ContactsSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + ContactsSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "ContactsEDDR", countInfo);
            //聊天信息
            if (MessageCountTotal == MessagesSelectCount.Count && MessagesSelectCount.Count > 0)
            {
                countInfo = "a" + MessagesSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + MessagesSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "MessagesEDDR", countInfo);
            //彩信文件
            foreach (MoreDataFileInfo item in MessageFileSelectCount)
            {
                // The selected message attachments are tallied by MessageFileType. Any type not
                // listed falls into the other counter, which is counted but not written into the
                // attachment report.
                if (item.MessageFileType == "Contacts")
                {
                    contactsPictureCount++;
                }
                else if (item.MessageFileType == "Video")
                {
                    messageVideoCount++;
                }
                else if (item.MessageFileType == "Photo")
                {
                    messagePictureCount++;
                }
                else if (item.MessageFileType == "Audio")
                {
                    messageAuturlCount++;
                }
                else
                {
                    messageOtherCount++;
                }
            }
            string messageFileCountAttachment = string.Empty;
            if (MessageFileCountTotal == MessageFileSelectCount.Count && MessageFileSelectCount.Count > 0)
            {
                countInfo = "a" + MessageFileSelectCount.Count.ToString();
                // For example, 3 photos, 1 video, no audio and 2 contact files, all selected,
                // produce "aP3/V1/A0/C2".
                messageFileCountAttachment = "aP" + messagePictureCount.ToString() + "/V" + messageVideoCount.ToString() + "/A" + messageAuturlCount.ToString() + "/C" + contactsPictureCount.ToString();
            }
            else
            {
                countInfo = "n" + MessageFileSelectCount.Count.ToString();
                messageFileCountAttachment = "nP" + messagePictureCount.ToString() + "/V" + messageVideoCount.ToString() + "/A" + messageAuturlCount.ToString() + "/C" + contactsPictureCount.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "MMSEDDR", countInfo);
            _gAManager.AsynSendGAReport("ExportDataDR", "MMSAttachmentsEDDR", messageFileCountAttachment);
            //通话记录
            if (CallHistoryCountTotal == CallHistorySelectCount.Count && CallHistorySelectCount.Count > 0)
            {
                countInfo = "a" + CallHistorySelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + CallHistorySelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "CallHistoryEDDR", countInfo);
            //照片
            if (PictureCountTotal == PictureSelectCount.Count && PictureSelectCount.Count > 0)
            {
                countInfo = "a" + PictureSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + PictureSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "PhotosEDDR", countInfo);
            //视频
            if (VideoCountTotal == VideoSelectCount.Count && VideoSelectCount.Count > 0)
            {
                countInfo = "a" + VideoSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + VideoSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "VideosEDDR", countInfo);
            //音频
            if (AudioCountTotal == AudioSelectCount.Count && AudioSelectCount.Count > 0)
            {
                countInfo = "a" + AudioSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + AudioSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "AudioEDDR", countInfo);
            //文档
            if (DocumentCountTotal == DocumentsSelectCount.Count && DocumentsSelectCount.Count > 0)
            {
                countInfo = "a" + DocumentsSelectCount.Count.ToString();
            }
            else
            {
                countInfo = "n" + DocumentsSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "DocumentsEDDR", countInfo);
            #endregion
        }
        /// <summary>
        /// pull 小文件数据信息
        /// </summary>
        /// <param name="androidDirectoryInfo"></param>
        /// <param name="local_path"></param>
        /// <returns></returns>
        private int PullFilesFromRomateDirectory(AndroidDirectoryInfo androidDirectoryInfo, string local_path)
        {
            // result is never changed, so every path returns 0. Whether a pull failed can be seen
            // only from the log, not from the return value.
            int result = 0;
            if (androidDirectoryInfo != null)
            {
                string fileName = androidDirectoryInfo.Name;
                string name = string.Empty;
                // The local folder name is the text after the last '/'. For example,
                // "/sdcard/DCIM" becomes local_path\DCIM. A name with no '/' or one ending in '/'
                // is skipped without pulling anything.
                int posiNo = fileName.LastIndexOf('/');
                if (-1 == posiNo)
                {
                    return result;
                }
                if (posiNo + 1 < fileName.Length)
                {
                    name = fileName.Substring(posiNo + 1);
                }
                if (string.IsNullOrEmpty(name))
                {
                    return result;
                }
                string fullPath = Path.Combine(local_path, name);
                // The local mirror directory is created before any pull. This happens outside the
                // try, so an exception here reaches the caller's catch instead of this one.
                if (!Directory.Exists(fullPath))
                {
                    Directory.CreateDirectory(fullPath);
                }

                try
                {
                    #region directory child file
                    if (androidDirectoryInfo.ChildFiles != null)
                    {
                        foreach (var item in androidDirectoryInfo.ChildFiles)
                        {
                            // A stop request or a device loss halts pulling between files.
                            // Recursive calls still create their local directories, but their file
                            // loops break at once.
                            if (isClickStop)
                            {
                                break;
                            }
                            // The size is added before the pull and whatever its result, so failed
                            // files are counted as well.
                            getCacheSize = getCacheSize + item.Size;
                            int res = -1; string pullResult = string.Empty;
                            // The timeout passed depends on size. Above 1,610,612,736 bytes (1.5
                            // GiB) it is 360000. Above 1 GiB up to that it is 180000. From 512 MiB
                            // up to 1 GiB it is 90000. Below 6,164,480 it is 5000, with retries.
                            // Sizes in between use AdbDownloadFileFromDevice, which takes no
                            // timeout argument.
                            if (item.Size > 1610612736)
                            {
                                res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 360000);
                            }
                            else if (1610612736 >= item.Size && item.Size > 1073741824)
                            {
                                res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 180000);
                            }
                            else if (1073741824 >= item.Size && item.Size >= 536870912)
                            {
                                res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 90000);
                            }
                            else if (item.Size < 6164480)
                            {
                                res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 5000);
                                // A result of 2 here causes a 3-second wait and another 5000 pull,
                                // up to three times. After a success the remaining iterations do
                                // nothing.
                                for (int i = 0; i < 3; i++)
                                {
                                    if (res == 2)
                                    {
                                        System.Threading.Thread.Sleep(3000);
                                        res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 5000);
                                        logger.Info("More Data AdbPullFileWithTimeOut Small File Failed Value===>" + res + ";try again time:" + i);
                                    }
                                }

                            }
                            else
                            {
                                res = (int)_adbService.AdbDownloadFileFromDevice(item.Name, fullPath);
                            }
                            // Whichever branch ran, a result still equal to 2 gets one last pull
                            // with 30000 after a 3-second wait. Other non-zero results are not
                            // retried.
                            if (res == 2)//AndroidServiceCommandInfoResult.AdbCommandTimeout
                            {
                                System.Threading.Thread.Sleep(3000);
                                res = (int)_adbService.AdbPullFileWithTimeOut(item.Name, fullPath, 30000);
                                logger.Info("More Data AdbPullFileWithTimeOut Small File Failed try again===>" + res);
                            }




                        }
                    }
                    #endregion

                    #region directory child directories

                    // Each subdirectory is pulled into the folder just created, which mirrors the
                    // device tree. Each recursive call catches its own exceptions, so one failing
                    // subtree does not stop its siblings. The exception is the directory-creation
                    // step, which is outside that try.
                    if (androidDirectoryInfo.ChildDirectories != null)
                    {
                        foreach (var item in androidDirectoryInfo.ChildDirectories)
                        {
                            PullFilesFromRomateDirectory(item, fullPath);
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception ends the remaining files and subdirectories of this directory.
                    // It is logged, and the method still returns 0.
                    logger.Error("More Data PullFilesFromRomateDirectory Exception===>" + ex.ToString(), ex);
                }
            }
            return result;
        }


        #region OnMessageBoxEvent方法
        /// <summary>
        /// Answering No sets isCancel to stop the navigation. Yes stops the progress timer and
        /// cancels the analysis token before the base handler runs. The base handler is called in
        /// both cases with the chosen flag.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {


            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_main"), string.Empty, _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                if (scanProgressTimer.Enabled)
                {
                    scanProgressTimer.Enabled = false;
                    scanProgressTimer.Stop();
                }
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }
        /// <summary>
        /// Closing asks for confirmation the same way as leaving. Confirming also stops the
        /// connection service and kills the adb service before stopping the timer and cancelling
        /// analysis.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {

            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), string.Empty, _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {

                isCancel = true;
            }
            else
            {
                if (_conService != null)
                {
                    _conService.Stop();
                }

                if (_adbService != null)
                {
                    // The initial error value is overwritten by the kill call and serves only as a
                    // default for the log line.
                    AdbSdkError ret = AdbSdkError.AdbCommandError;
                    ret = _adbService.AdbKillService();
                    logger.Info("more data closing kill adb result====>" + ret.ToString());
                }


                if (scanProgressTimer.Enabled)
                {
                    scanProgressTimer.Enabled = false;
                    scanProgressTimer.Stop();
                }
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                isCancel = false;
            }
            base.OnClosing(ref isCancel);


        }
        #endregion

        #region 设备状态改变影响
        /// <summary>
        /// 当设备被删除时扫描中断
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {

            // The handler reacts only when no device is current or the current serial differs from
            // the one recorded in scanSearilKey. A different device being removed leaves the scan
            // alone.
            if (_deviceManager.CurrentDevice == null || scanSearilKey != _deviceManager.CurrentDevice.Serial)
            {
                // isUndevice alternates. The first handler that reports a loss sets it and shows
                // the dialog. The next one clears it and returns, so the disconnect and
                // status-change events for one loss produce a single warning.
                if (isUndevice)
                {
                    isUndevice = false;
                    return;
                }
                isUndevice = true;
                // isClickStop halts the pull loop between files, AdbCommandStop stops the running
                // adb command, and stopExport stops exporting. The thumbnail decoder is stopped
                // only if picture analysis was started.
                isClickStop = true;
                _adbService.AdbCommandStop();
                IsCanClickStop = false;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                if (!stopExport)
                    stopExport = true;
                string tip = string.Empty;
                // The warning text depends on whether scanning had finished, so it fits both
                // export and scan interruptions.
                if (IsScaningComplete)
                {
                    tip = _view.GetRDString("sacn_export_undevice_tips");
                }
                else
                {
                    tip = _view.GetRDString("inst_app_undevice_tips");
                }

                // The dialog is created through Execute.OnUIThread so the WPF window is built on
                // the UI thread, whatever thread raised the event. The out parameter keeps the
                // dialog in okMessageDialog.
                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(tip, string.Empty, _view.GetRDString("btn_ok"), MessageBoxImage.Warning, out okMessageDialog, Application.Current.MainWindow);
                });
            }

            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// 设备状态发生改变有可能会导致设备丢失
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // CurrentDevice is dereferenced without a null check here. Any status other than
            // Device stops all running work.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.Device)
            {
                logger.Info("Scan OnDeviceStatusChanged Device Status Change===>" + _deviceManager.CurrentDevice.Status.ToString());
                isClickStop = true;
                _adbService.AdbCommandStop();
                IsCanClickStop = false;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                if (!stopExport)
                    stopExport = true;
                // Only a status of Disconnected goes on to show the warning. Other non-Device
                // states stop the work without a dialog.
                if (_deviceManager.CurrentDevice.Status != DeviceStatus.Disconnected)
                    return;
                if (isUndevice)
                {
                    isUndevice = false;
                    return;
                }
                isUndevice = true;
                
                string tip = string.Empty;
                if (IsScaningComplete)
                {
                    tip = _view.GetRDString("sacn_export_undevice_tips");
                }
                else
                {
                    tip = _view.GetRDString("inst_app_undevice_tips");
                }

                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(tip, string.Empty, _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                });
            }
            else
            {
                // When the device returns to a normal status, the flag is cleared so that the next
                // loss shows its warning again.
                isUndevice = false;
            }
            base.OnDeviceStatusChanged(info);
        }
        #endregion


    }
}
