/*
 * Filters scanned phone items against a search key, sends analytics events for export selections
 * and device error codes, copies directory trees off the device over ADB, and handles leaving the
 * scan screen, closing the window and losing the device. SearchDataFiles rebuilds the all, deleted
 * and existing lists of SearchClassification on every call and returns a copy of the one named by
 * CurrentComboxType. PullFilesFromRomateDirectory walks a device directory tree depth first,
 * picking a pull method and timeout by file size, and passes each result code to
 * SendGetDeviceDataFailedGa. The back, close and device handlers share state with the scan and
 * export work: isClickStop ends pulling, stopExport guards StopEnchaceImage, scanProgressTimer and
 * analysisDataCts stop analysis, and isUndevice keeps the device-lost dialog from showing twice in
 * a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeleteDataRecover.Models;
using AndroidProc;
using AndroidDataNetServer;
using System.Threading;
using System.Windows.Threading;
using System.Management;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region 查找数据
        /// <summary>
        /// Builds search results for the tab in CurrentTbSelectedInfoType: 3 matches call name or
        /// phone, 1 message member or any chat message text, 0 contact name, 4 a source, age and
        /// size filter, and any other value Title. Text matches are case-insensitive substring
        /// tests. Only tab 0, tab 4 and the Title branch also sort matches into the deleted and
        /// existing lists, so on tabs 3 and 1 a CurrentComboxType other than "all" returns an empty
        /// list. Outside tab 4, searchKey must not be null once there are items to test. A null
        /// searchList leaves all three lists empty.
        /// </summary>
        private List<MoreDataFileInfo> SearchDataFiles(List<MoreDataFileInfo> searchList, string searchKey)
        {
            #region 清除
            // Clearing first makes each call start from nothing. The method returns a copy made by
            // ToList, so a later search that clears these collections does not empty a list an
            // earlier call returned.
            this.SearchClassification.AllDataFileInfos.Clear();
            this.SearchClassification.DeletedDataFileInfos.Clear();
            this.SearchClassification.ExistDataFileInfos.Clear();
            // On tab 4 the key has five dash-separated fields: source, time start, time end, size
            // start, size end. IsShowFilterLater turns on when source, time end or size end is not
            // "All", so "All-0-All-0-All" gives false and "WeChat-0-All-0-All" gives true. The
            // loop below reads conds[2] and conds[4] for every item, so a non-empty key with fewer
            // than five fields throws IndexOutOfRangeException there.
            if (this.currentTbSelectedInfoType == 4)
            {
                if (String.IsNullOrEmpty(searchKey))
                {
                    IsShowFilterLater = false;
                }
                else
                {
                    // StringSplitOptions.None keeps empty fields, so a key such as "-0-All-0-All"
                    // still leaves the time and size fields at their fixed positions; an empty
                    // first field turns the indicator off.
                    string[] conds = searchKey.Split(new string[] { "-" }, StringSplitOptions.None);
                    if (!String.IsNullOrEmpty(conds[0]))
                    {
                        if (conds[0] == "All" && conds[2] == "All" && conds[4] == "All")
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
            #endregion
            if (searchList != null)
            {
                foreach (MoreDataFileInfo moreDataFileInfo in searchList)
                {
                    if (CurrentTbSelectedInfoType == 3)
                    {
                        // Items with neither a name nor a phone are skipped. The Contains check on
                        // AllDataFileInfos stops an item that appears more than once in searchList
                        // from being added twice.
                        if (moreDataFileInfo.CallName != null || moreDataFileInfo.CallPhone != null)
                        {
                            if (((moreDataFileInfo.CallName != null && moreDataFileInfo.CallName.ToLower().Contains(searchKey.ToLower())) || (moreDataFileInfo.CallPhone != null && moreDataFileInfo.CallPhone.ToLower().Contains(searchKey.ToLower()))) && !this.SearchClassification.AllDataFileInfos.Contains(moreDataFileInfo))
                            {
                                this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                            }
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 1)
                    {
                        // hasSelect is set by a member-name match or by the first chat message
                        // whose text contains the key under the current culture, ignoring case.
                        // Once the member has matched, the message loop changes nothing.
                        // ChatMessageDetail is enumerated without a null check, so it must not be
                        // null here.
                        bool hasSelect = false;
                        if (moreDataFileInfo.MessageMember != null)
                        {
                            if (moreDataFileInfo.MessageMember.ToLower().Contains(searchKey.ToLower()))
                            {
                                hasSelect = true;
                            }

                        }
                        foreach (SelecteMessageDetail subDataFileInfo in moreDataFileInfo.ChatMessageDetail)
                        {
                            if (subDataFileInfo.MessageContent != null)
                            {
                                if (subDataFileInfo.MessageContent.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0 && !hasSelect)
                                {
                                    hasSelect = true;
                                    break;
                                }
                            }

                        }
                        if (hasSelect)
                        {
                            this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                        }

                    }
                    else if (CurrentTbSelectedInfoType == 0)
                    {
                        // Contacts are matched on ContactsName alone. Unlike tabs 3 and 1, matches
                        // also go into the deleted or existing list according to IsDeleted.
                        if (moreDataFileInfo.ContactsName != null)
                        {
                            if (moreDataFileInfo.ContactsName.ToLower().Contains(searchKey.ToLower()))
                            {
                                this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                                if (moreDataFileInfo.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(moreDataFileInfo);

                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                                }
                            }

                        }

                    }
                    else if (currentTbSelectedInfoType == 4)
                    {
                        // An empty or null key on this tab accepts every item (the else branch
                        // below). Otherwise an item is kept only if its source, age and size tests
                        // all pass.
                        if (!string.IsNullOrEmpty(searchKey))
                        {
                            string[] conds = searchKey.Split(new string[] { "-" }, StringSplitOptions.None);
                            // Source test: field 0 selects folder names, which are looked for
                            // anywhere in the lowercased LocalPath as plain substrings. "All"
                            // accepts every item, "Album" accepts paths containing "dcim/" and
                            // cache files, and each named app accepts its package or folder names.
                            // LocalPath is read without a null check for every source except
                            // "All".
                            bool isFromApp = false;
                            if (conds[0] == "All")
                            {
                                isFromApp = true;
                            }
                            else if (conds[0] == "Album")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("dcim/") ||
                                    moreDataFileInfo.IsCacheFile)
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "Viber")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("com.viber.voip/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("viber/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "Line")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("jp.naver.line.android/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("line/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "Messenger")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("messenger/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "WeChat")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("com.tencent.mm/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("micromsg/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("wechat/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("weixin/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "Facebook")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("facebook/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else if (conds[0] == "Twitter")
                            {
                                if (moreDataFileInfo.LocalPath.ToLower().Contains("com.twitter.android/") ||
                                    moreDataFileInfo.LocalPath.ToLower().Contains("twitter/"))
                                {
                                    isFromApp = true;
                                }
                            }
                            else
                            {
                                // Any other field 0 value accepts only non-cache files whose path
                                // contains none of the listed app folders and no "dcim/". For
                                // example, "/sdcard/download/a.pdf" passes.
                                if (!moreDataFileInfo.LocalPath.ToLower().Contains("com.twitter.android/") &&
                                !moreDataFileInfo.LocalPath.ToLower().Contains("twitter/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("facebook/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("com.tencent.mm/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("micromsg/")
                                 && !moreDataFileInfo.LocalPath.ToLower().Contains("messenger/")

                                && !moreDataFileInfo.LocalPath.ToLower().Contains("jp.naver.line.android/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("line/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("com.viber.voip/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("viber/")
                                && !moreDataFileInfo.LocalPath.ToLower().Contains("dcim/")
                                &&!moreDataFileInfo.IsCacheFile)
                                {
                                    isFromApp = true;
                                }
                            }



                            // DateTime.Now is already local time, so ToLocalTime returns it
                            // unchanged. The ages below are whole days between now and CreateTime.
                            DateTime dateTimeNow = DateTime.Now.ToLocalTime();
                            bool isRightTime = false;
                            // Age test on fields 1 and 2. "All" in field 2 accepts every item, and
                            // "NoTime" accepts only items with an empty CreateTime. Any other
                            // field 2 value is read as a day count and paired with field 1 to form
                            // a range, in whichever order the two come.
                            if (conds[2] == "All")
                            {
                                isRightTime = true;
                            }
                            else
                            {
                                // "other" in the end field means older than 90 days. Files with no
                                // CreateTime, or one that does not parse, never match it.
                                if (conds[2] == "other")
                                {
                                    DateTime dateTimeSource;
                                    // TryParse is used here, so an empty or unparsable CreateTime
                                    // fails the "other" test, whereas the numeric range below lets
                                    // a conversion failure pass.
                                    if (!string.IsNullOrEmpty(moreDataFileInfo.CreateTime) && DateTime.TryParse(moreDataFileInfo.CreateTime, out dateTimeSource))
                                    {
                                        TimeSpan ts = dateTimeNow.Subtract(dateTimeSource);
                                        TimeSpan dateDiff = ts.Duration();
                                        long dayDiff = dateDiff.Days;
                                        if (dayDiff > 90)
                                        {
                                            isRightTime = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (conds[2] == "NoTime")
                                    {
                                        if (string.IsNullOrEmpty(moreDataFileInfo.CreateTime))
                                        {
                                            isRightTime = true;
                                        }
                                    }
                                    else
                                    {
                                        // For a numeric range, an empty CreateTime fails. Duration
                                        // makes the gap positive, so a future CreateTime counts by
                                        // its distance from now, and Days drops the fraction.
                                        // Example "0-30": a file created 10.5 days ago gives
                                        // dayDiff 10, and 0 <= 10 <= 30 passes. "30-7" is treated
                                        // as 7 to 30, and "7-7" needs exactly 7. A date or bound
                                        // that cannot be converted lands in the catch and passes.
                                        if (!string.IsNullOrEmpty(moreDataFileInfo.CreateTime))
                                        {
                                            try
                                            {
                                                DateTime dateTimeSource = Convert.ToDateTime(moreDataFileInfo.CreateTime);
                                                TimeSpan ts = dateTimeNow.Subtract(dateTimeSource);
                                                TimeSpan dateDiff = ts.Duration();
                                                int dayDiff = dateDiff.Days;
                                                long startPSize = Convert.ToInt64(conds[1]);
                                                long endPSize = 0;
                                                // By this point field 2 is not "All", "other" or
                                                // "NoTime", so the end bound is always parsed from
                                                // it.
                                                if (conds[2] != "All")
                                                {
                                                    endPSize = Convert.ToInt64(conds[2]);
                                                }

                                                if (startPSize < endPSize)
                                                {
                                                    if ((dayDiff >= startPSize && dayDiff <= endPSize))
                                                    {
                                                        isRightTime = true;
                                                    }
                                                }
                                                else if (startPSize == endPSize)
                                                {
                                                    if (dayDiff == startPSize)
                                                    {
                                                        isRightTime = true;
                                                    }
                                                }
                                                else
                                                {
                                                    if ((dayDiff >= endPSize && dayDiff <= startPSize))
                                                    {
                                                        isRightTime = true;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                isRightTime = true;
                                            }
                                        }

                                    }
                                }
                            }
                            // Size test on fields 3 and 4, with bounds counted in units of 1024
                            // bytes. "All" accepts any size, and "other" accepts sizes over 10 *
                            // 1024 * 1024 = 10485760 bytes. Otherwise the bounds form a range in
                            // either order: "0-100" accepts 0 to 102400 bytes, and "100-100" needs
                            // exactly 102400. Non-numeric bounds land in the catch and pass.
                            bool isRightSize = false;
                            if (conds[4] == "All")
                            {
                                isRightSize = true;
                            }
                            else
                            {
                                if (conds[4] == "other")
                                {
                                    if (moreDataFileInfo.Size > 10 * 1024 * 1024)
                                    {
                                        isRightSize = true;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        long startPSize = Convert.ToInt64(conds[3]);
                                        long endPSize = 0;
                                        if (conds[4] != "All")
                                        {
                                            endPSize = Convert.ToInt64(conds[4]);
                                        }

                                        if (startPSize < endPSize)
                                        {
                                            if ((moreDataFileInfo.Size >= startPSize * 1024 && moreDataFileInfo.Size <= endPSize * 1024))
                                            {
                                                isRightSize = true;
                                            }
                                        }
                                        else if (startPSize == endPSize)
                                        {
                                            if (moreDataFileInfo.Size == endPSize * 1024)
                                            {
                                                isRightSize = true;
                                            }
                                        }
                                        else
                                        {
                                            if ((moreDataFileInfo.Size >= endPSize * 1024 && moreDataFileInfo.Size <= startPSize * 1024))
                                            {
                                                isRightSize = true;
                                            }
                                        }

                                    }
                                    catch
                                    {
                                        isRightSize = true;
                                    }
                                }
                            }

                            // Only items passing all three tests are added, and each one also goes
                            // into the deleted or existing list by IsDeleted.
                            if (isFromApp && isRightTime && isRightSize)
                            {
                                this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                                if (moreDataFileInfo.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(moreDataFileInfo);

                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                                }
                            }
                        }
                        else
                        {
                            // With no key, every item is listed and split by IsDeleted.
                            this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                            if (moreDataFileInfo.IsDeleted)
                            {
                                this.SearchClassification.DeletedDataFileInfos.Add(moreDataFileInfo);

                            }
                            else
                            {
                                this.SearchClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                            }

                        }

                    }
                    else
                    {
                        // Any other tab matches on Title and, like tabs 0 and 4, sorts matches by
                        // IsDeleted.
                        if (moreDataFileInfo.Title != null)
                        {
                            if (moreDataFileInfo.Title.ToLower().Contains(searchKey.ToLower()))
                            {
                                this.SearchClassification.AllDataFileInfos.Add(moreDataFileInfo);
                                if (moreDataFileInfo.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(moreDataFileInfo);

                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                                }
                            }

                        }

                    }

                }
            }
            // "all" returns the full list, "deleted" returns the deleted list, and any other
            // value, including null, returns the existing list.
            if (CurrentComboxType == "all")
            {
                return this.SearchClassification.AllDataFileInfos.ToList();
            }
            else if (CurrentComboxType == "deleted")
            {
                return this.SearchClassification.DeletedDataFileInfos.ToList();
            }
            else
            {
                return this.SearchClassification.ExistDataFileInfos.ToList();
            }


        }

        #endregion
        #region 统计导出的数据
        /// <summary>
        /// Sends one "ExportDataDR" event per data category describing the current export
        /// selection. Each label is "a" plus the selected count when every item of the category is
        /// selected and at least one exists, otherwise "n" plus the count. With 12 contacts,
        /// selecting all 12 gives "a12", selecting 5 gives "n5", and an empty category gives "n0".
        /// The AllExportEDDR event is sent only when AllDataCheckState is true. selectCountResult
        /// is overwritten before each send.
        /// </summary>
        private void ExportDataCountGA()
        {
            string selectCountResult = string.Empty;
            if (AllDataCheckState == true)
            {
                this._gAManager.AsynSendGAReport("ExportDataDR", "AllExportEDDR",
                    AllDataCountTotal.ToString());

            }
            if (ContactsCountTotal == ContactsSelectCount.Count && ContactsSelectCount.Count > 0)
            {
                selectCountResult = "a" + ContactsSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + ContactsSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "ContactsEDDR",
                    selectCountResult);

            if (MessageCountTotal == MessagesSelectCount.Count && MessagesSelectCount.Count > 0)
            {
                selectCountResult = "a" + MessagesSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + MessagesSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "MessagesEDDR",
                   selectCountResult);
            // Tallies the selected message attachments by MessageFileType. Any type other than
            // Contacts, Video, Photo or Audio is counted in otherS.
            int contactsS = 0;
            int videoS = 0;
            int photoS = 0;
            int audioS = 0;
            int otherS = 0;
            foreach (MoreDataFileInfo moreData in MessageFileSelectCount)
            {
                if (moreData.MessageFileType == "Contacts")
                {
                    contactsS++;
                }
                else if (moreData.MessageFileType == "Video")
                {
                    videoS++;
                }
                else if (moreData.MessageFileType == "Photo")
                {
                    photoS++;
                }
                else if (moreData.MessageFileType == "Audio")
                {
                    audioS++;
                }
                else
                {
                    otherS++;
                }
            }
            string attachmentsResult = string.Empty;
            // The attachment label carries the same a/n prefix, followed by per-type counts. For
            // example, 3 photos, 1 video and 2 contacts, all selected, give "aP3/V1/A0/C2".
            if (MessageFileCountTotal == MessageFileSelectCount.Count && MessageFileSelectCount.Count > 0)
            {
                selectCountResult = "a" + MessageFileSelectCount.Count.ToString();
                attachmentsResult = "aP" + photoS + "/V" + videoS + "/A" + audioS + "/C" + contactsS;
            }
            else
            {
                selectCountResult = "n" + MessageFileSelectCount.Count.ToString();
                attachmentsResult = "nP" + photoS + "/V" + videoS + "/A" + audioS + "/C" + contactsS;
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "MMSEDDR",
                   selectCountResult);
            this._gAManager.AsynSendGAReport("ExportDataDR", "MMSAttachmentsEDDR",
                   attachmentsResult);
            if (CallHistoryCountTotal == CallHistorySelectCount.Count && CallHistorySelectCount.Count > 0)
            {
                selectCountResult = "a" + CallHistorySelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + CallHistorySelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "CallHistoryEDDR",
                   selectCountResult);
            if (PictureCountTotal == PictureSelectCount.Count && PictureSelectCount.Count > 0)
            {
                selectCountResult = "a" + PictureSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + PictureSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "PhotosEDDR",
                   selectCountResult);
            if (VideoCountTotal == VideoSelectCount.Count && VideoSelectCount.Count > 0)
            {
                selectCountResult = "a" + VideoSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + VideoSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "VideosEDDR",
                   selectCountResult);
            if (AudioCountTotal == AudioSelectCount.Count && AudioSelectCount.Count > 0)
            {
                selectCountResult = "a" + AudioSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + AudioSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "AudioEDDR",
                   selectCountResult);

            if (DocumentCountTotal == DocumentsSelectCount.Count && DocumentsSelectCount.Count > 0)
            {
                selectCountResult = "a" + DocumentsSelectCount.Count.ToString();
            }
            else
            {
                selectCountResult = "n" + DocumentsSelectCount.Count.ToString();
            }
            this._gAManager.AsynSendGAReport("ExportDataDR", "DocumentsEDDR",
                   selectCountResult);
        }

        #endregion
        #region 递归获取设备上面文件函数
        /// <summary>
        /// Copies one device directory into local_path. It creates a local folder named after the
        /// last segment of androidDirectoryInfo.Name, pulls every child file into it, then recurses
        /// into each child directory with that folder as the new parent, mirroring the tree depth
        /// first. It returns 0 on every path. Folder creation sits outside the try, so its errors
        /// reach the caller; in a recursive call that is the parent's catch, which ends the
        /// parent's remaining subdirectories.
        /// </summary>
        private int PullFilesFromRomateDirectory(AndroidDirectoryInfo androidDirectoryInfo, string local_path)
        {
            int result = 0;
            if (androidDirectoryInfo != null)
            {
                string androidPath = androidDirectoryInfo.Name;

                string key_name = string.Empty;
                // The folder name is the text after the last '/', so "/sdcard/DCIM" gives "DCIM".
                // A name with no '/', or one ending in '/', gives nothing to name the folder, and
                // the method returns without creating or pulling anything.
                int indexKey = androidPath.LastIndexOf('/');
                if (-1 == indexKey)
                {
                    return result;
                }
                if (indexKey + 1 < androidPath.Length)
                {
                    key_name = androidPath.Substring(indexKey + 1);
                }

                if (string.IsNullOrEmpty(key_name))
                {
                    return result;
                }
                // An existing local folder is reused, so pulling the same tree again writes into
                // the same folders.
                string rootPath = System.IO.Path.Combine(local_path, key_name);
                if (!System.IO.Directory.Exists(rootPath))
                {
                    System.IO.Directory.CreateDirectory(rootPath);
                }
                try
                {
                    if (androidDirectoryInfo.ChildFiles != null)
                    {
                        foreach (var childFileInfo in androidDirectoryInfo.ChildFiles)
                        {
                            // isClickStop ends this directory's file loop. The subdirectory loop
                            // does not check it, so child directories are still visited and their
                            // folders created, but each stops before its first file.
                            if (isClickStop)
                            {
                                break;
                            }
                            // getCacheSize grows by the file's reported size before the pull,
                            // whether or not the pull then succeeds.
                            getCacheSize += childFileInfo.Size;
                            //下载远端文件
                            int result_pull = -1;
                            #region 根据文件大小去pull文件
                            #region 太大文件
                            //文件大于1.5G
                            if (childFileInfo.Size > 1610612736)
                            {
                                // Large files get longer timeouts: above 1610612736 bytes (1.5
                                // GiB) 360000 ms, above 1 GiB up to 1.5 GiB 180000 ms, and from
                                // 512 MiB to 1 GiB 90000 ms.
                                result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 360000);
                            }
                            else if (1073741824 < (long)childFileInfo.Size && (long)childFileInfo.Size <= 1610612736)
                            {
                                result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 180000);
                            }
                            else if ((long)childFileInfo.Size <= 1073741824 && (long)childFileInfo.Size >= 536870912)
                            {
                                result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 90000);
                            }
                            #endregion
                            else if ((long)childFileInfo.Size < 6164480)
                            {
                                // Files under 6164480 bytes are pulled with a 5000 ms timeout. A
                                // result of 2 triggers up to three more attempts, each after a 3 s
                                // pause. The loop always runs its three passes but does nothing
                                // once the result is no longer 2.
                                result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 5000);
                                for (int i = 0; i < 3; i++)
                                {
                                    if (result_pull == 2)
                                    {
                                        Thread.Sleep(3000);
                                        result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 5000);
                                        logger.Info("More Data AdbPullFileWithTimeOut Small File Failed Value===>" + result_pull + ";try again time:" + i.ToString());
                                    }
                                }
                            }
                            else
                            {
                                // Files from 6164480 bytes up to just under 512 MiB go through
                                // AdbDownloadFileFromDevice, which is given no timeout here.
                                result_pull = (int)_adbService.AdbDownloadFileFromDevice(childFileInfo.Name, rootPath);
                            }
                            // Any file still at result 2, whichever branch pulled it, gets one
                            // last attempt with a 30000 ms timeout, so a small file can be tried
                            // five times in all. The final code is then reported, and 0 sends
                            // nothing.
                            if (result_pull == 2)
                            {
                                Thread.Sleep(3000);
                                result_pull = (int)_adbService.AdbPullFileWithTimeOut(childFileInfo.Name, rootPath, 30000);
                                logger.Info("More Data AdbPullFileWithTimeOut Small File Failed try again===>" + result_pull);
                            }
                            //安卓数据恢复增加GA 统计错误代码
                            SendGetDeviceDataFailedGa(result_pull);
                            #endregion
                        }

                    }
                    if (androidDirectoryInfo.ChildDirectories != null)
                    {
                        foreach (var androidChildDirectoryInfo in androidDirectoryInfo.ChildDirectories)
                        {

                            // The child's return value is ignored. Errors inside a child's own try
                            // are logged by that child and do not stop its siblings.
                            PullFilesFromRomateDirectory(androidChildDirectoryInfo, rootPath);
                        }

                    }
                }
                catch (Exception exc)
                {
                    // Errors are logged and swallowed. This ends the directory's remaining files
                    // and subdirectories, but the method still returns 0.
                    logger.Error("More Data PullFilesFromRomateDirectory Exception===>" + exc.ToString(), exc);

                }

            }
            return result;

        }
        #endregion
        #region 前一界面
        /// <summary>
        /// Asks for confirmation before returning to the main screen. Any answer other than Yes
        /// sets isCancel and leaves the scan running. On Yes, the progress timer is stopped and
        /// analysisDataCts is cancelled before the base class acts, and the base is called with the
        /// chosen isCancel either way.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            var result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage
               (_view.GetRDString("deletedatarecover_scan_finish_sure_back_main"), "",
                    _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                    System.Windows.MessageBoxImage.Question
                    , System.Windows.Application.Current.MainWindow);
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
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
        #endregion
        #region 点击右上角关闭窗口前，提示用户
        /// <summary>
        /// Works like leaving, but a confirmed close also stops _conService and calls
        /// AdbKillService, logging its result, before stopping the timer and cancelling analysis.
        /// Each service step is skipped when that service is null.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            var result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage
                (_view.GetRDString("scan_finish_sure_close"),
                    "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                    System.Windows.MessageBoxImage.Question
                    , System.Windows.Application.Current.MainWindow);
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                if(_conService != null){
                    _conService.Stop();
                }
                if (_adbService != null)
                {
                    var resultKillService = _adbService.AdbKillService();
                    logger.Info("closing kill Service adb result:" + resultKillService.ToString());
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
        /// <summary>
        /// Acts only when no device is current or the current device's serial differs from
        /// scanSearilKey. isUndevice alternates: the first such event sets it, stops work and shows
        /// the dialog, and the next one clears it and returns at once, skipping the base handler as
        /// well.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            if (_deviceManager.CurrentDevice == null || (scanSearilKey != _deviceManager.CurrentDevice.Serial))
            {
                if (isUndevice)
                {
                    isUndevice = false;
                    return;
                }
                else
                {
                    isUndevice = true;
                }
                // Stops work in this order: flag the pull loop, stop the running ADB command, set
                // IsCanClickStop false, stop thumbnail decoding if picture analysis had started,
                // and stop export only once, guarded by stopExport.
                isClickStop = true;
                _adbService.AdbCommandStop();
                IsCanClickStop = false;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                if (!this.stopExport)
                {
                    this.stopExport = true;
                    this.StopEnchaceImage();
                }

                string tip = string.Empty;
                // The message depends on whether scanning had completed. The dialog is created
                // through OnUIThread, and ShowMessage also fills okMessageDialog through its out
                // parameter.
                if (IsScaningComplete)
                {

                    tip = _view.GetRDString("sacn_export_undevice_tips");
                }
                else
                {
                    tip = _view.GetRDString("inst_app_undevice_tips");
                }                
                AppService.Core.Execute.OnUIThread(() => {
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(tip, "",
                    _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, out okMessageDialog, System.Windows.Application.Current.MainWindow);
                });

            }
            base.OnDeviceDisconnected(info);
        }
        /// <summary>
        /// Any status other than Connected stops the same work as a disconnect. Only UnConnected
        /// goes on to the dialog; other statuses return right after stopping and skip the base
        /// handler. A Connected status clears isUndevice, so the next loss is reported again.
        /// </summary>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            if (_deviceManager.CurrentDevice.Status != AndroidProc.DeviceStatus.Connected)
            {
                logger.Info("Scan OnDeviceStatusChanged Device Status Change===>" + _deviceManager.CurrentDevice.Status.ToString());
                isClickStop = true;
                _adbService.AdbCommandStop();
                IsCanClickStop = false;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                if (!this.stopExport)
                {
                    this.stopExport = true;
                    this.StopEnchaceImage();
                }

                if (_deviceManager.CurrentDevice.Status != AndroidProc.DeviceStatus.UnConnected)
                {
                    return;
                }
                // Shares isUndevice with OnDeviceDisconnected, so when this handler and that one
                // run one after the other for a lost device, only the first shows a dialog.
                if (isUndevice)
                {

                    isUndevice = false;
                    return;
                }
                else
                {
                    isUndevice = true;
                }
                string tip = string.Empty;
                if (IsScaningComplete)
                {

                    tip = _view.GetRDString("sacn_export_undevice_tips");
                }
                else
                {
                    tip = _view.GetRDString("inst_app_undevice_tips");
                }
              
                AppService.Core.Execute.OnUIThread(() => {
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(tip, "",
                    _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                });
            }
            else
            {
                isUndevice = false;
            }
            base.OnDeviceStatusChanged(info);
        }
        /// <summary>
        /// A code of 0 counts as success and sends nothing. Any other code is turned into a message
        /// by GetDeviceMsg and sent as a "GetFilesErrorCode" event.
        /// </summary>
        private void SendGetDeviceDataFailedGa(int code)
        {

            if (code == 0)
            {
                return;
            }
            string msg = GetDeviceMsg(code);
            this._gAManager.AsynSendGAReport("ErrorCodeDR", "GetFilesErrorCode", msg);


        }
        /// <summary>
        /// Sends both codes as separate "ExportFilesError" events when they differ, and a single
        /// event when they match. For example, (3, 5) sends "3" and "5", while (4, 4) sends "4".
        /// </summary>
        private void SendExportFileDataFailedGa(int firstErrorCode, int secondErrorCode)
        {
            if (firstErrorCode != secondErrorCode)
            {

                this._gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError",
                           firstErrorCode.ToString());
                this._gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError",
                           secondErrorCode.ToString());

            }
            else
            {

                this._gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError",
                          firstErrorCode.ToString());

            }
        }
        /// <summary>
        /// Sends the code as given, with no check for 0.
        /// </summary>
        private void SendExportFileDataFailedGa(int code)
        {

            this._gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError",
                       code.ToString());

        }
        /// <summary>
        /// Does nothing unless isOpenEnhancedImage is on and enhancedImageManager exists.
        /// </summary>
        private void EnhancedImage(string imagePath)
        {
            if (this.isOpenEnhancedImage && this.enhancedImageManager != null)
            {
                this.enhancedImageManager.EnhancedIamge(imagePath);
            }
        }
    }
}
