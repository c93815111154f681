/*
 * Filters the scan results shown in the result table, reports export selections and failure codes
 * as GA events, copies device folders to the local disk over adb, and handles leaving, closing and
 * device changes for the scan screen. SearchDataFiles rebuilds the shared SearchClassification
 * lists from a source list and returns the part picked by CurrentComboxType.
 * PullFilesFromRomateDirectory walks a device folder tree and reports each failed pull through
 * SendGetDeviceDataFailedGa. The device event handlers and StopScan share isUndevice, isClickStop
 * and stopExport. Together these flags keep the stop work from running twice for one disconnect,
 * and they end the pull loop between files.
 */
using AndroidProc;
using AppService;
using AppService.Core;
using DeleteDataRecover.EnhanceImage;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using thumbnaildecoder;
using TS.Common.Helper;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.Themes;
using UltData_Android.Themes.Controls;
namespace DeleteDataRecover.ViewModels
{
    ///<summary>
    /// 扫描中数据展示viewmodel
    /// </summary>
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        ///  根据过滤器和表格类型，搜索对应文件数据信息
        /// </summary>
        /// <param name="searchList">扫描记录集合</param>
        /// <param name="searchKey">搜索关键字</param>
        /// <returns></returns>
        private List<MoreDataFileInfo> SearchDataFiles(List<MoreDataFileInfo> searchList, string searchKey)
        {
            //清空上一次搜索器当前内容
            this.SearchClassification.AllDataFileInfos.Clear();
            // The three SearchClassification lists are rebuilt from scratch on every call, and the
            // method returns a ToList copy of one of them at the end, so the caller gets a
            // separate list.
            this.SearchClassification.DeletedDataFileInfos.Clear();
            this.SearchClassification.ExistDataFileInfos.Clear();

            //搜索条件变化时，同时修改是否已经符合过滤条件的标记
            if (this.currentTbSelectedInfoType == 4)
            {
                // For type 4 the key is a dash-separated filter: part 0 is the path group, parts 1
                // and 2 are the day range, and parts 3 and 4 are the size range. An empty key
                // means no filter.
                if (string.IsNullOrEmpty(searchKey))
                {
                    IsShowFilterLater = false;
                }
                else
                {
                    // IsShowFilterLater becomes true only when the path part is non-empty and at
                    // least one of path, date end and size end is not "All". A key such as
                    // "All-0-All-0-All" clears it.
                    var arry = searchKey.Split('-');
                    if (!string.IsNullOrEmpty(arry[0]))
                    {
                        // Indexing parts 2 and 4 requires the key to split into at least five
                        // parts whenever part 0 is non-empty.
                        if (arry[0] == "All" && arry[2] == "All" && arry[4] == "All")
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
            //数据插入搜索器
            if (searchList != null)
            {
                foreach (MoreDataFileInfo info in searchList)
                {
                    // Type 3 matches the key against the call name or phone, case-insensitively.
                    // Items with neither value are skipped.
                    if (CurrentTbSelectedInfoType == 3)
                    {
                        if (info.CallName != null || info.CallPhone != null)
                        {
                            //搜索显示项
                            if ((info.CallName != null && info.CallName.ToLower().Contains(searchKey.ToLower())) || (info.CallPhone != null && info.CallPhone.ToLower().Contains(searchKey.ToLower())))
                            {
                                // An item already in the list is not added again, so a source list
                                // holding the same item twice shows it once.
                                if (!this.SearchClassification.AllDataFileInfos.Contains(info))
                                {
                                    //联系人页面重复联系人问题
                                    this.SearchClassification.AllDataFileInfos.Add(info);
                                }
                            }
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 1)
                    {
                        // Type 1 matches when the member text or any chat message contains the
                        // key. The message loop stops at its first hit once the member text had
                        // not matched.
                        bool containFlag = false;
                        if (info.MessageMember != null)
                        {
                            //搜索显示项
                            if (info.MessageMember.ToLower().Contains(searchKey.ToLower()))
                            {
                                containFlag = true;
                            }
                        }
                        foreach (SelecteMessageDetail messageDetailList in info.ChatMessageDetail)
                        {
                            if (messageDetailList.MessageContent != null)
                            {
                                // Message text is compared with a current-culture ignore-case
                                // IndexOf rather than the ToLower/Contains form used for the other
                                // fields.
                                if (messageDetailList.MessageContent.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                {
                                    if (!containFlag)
                                    {
                                        containFlag = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Only the All list is filled for message and call types, so for them a
                        // combo type other than "all" returns an empty list.
                        if (containFlag)
                        {
                            //搜索显示项
                            this.SearchClassification.AllDataFileInfos.Add(info);
                        }

                    }
                    else if (CurrentTbSelectedInfoType == 0)
                    {
                        // Type 0 matches on the contact name and also sorts each hit into the
                        // deleted or existing list by IsDeleted.
                        if (info.ContactsName != null)
                        {
                            //搜索显示项
                            if (info.ContactsName.ToLower().Contains(searchKey.ToLower()))
                            {
                                this.SearchClassification.AllDataFileInfos.Add(info);
                                //已删除数据
                                if (info.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(info);
                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(info);
                                }
                            }
                        }
                    }
                    else if (currentTbSelectedInfoType == 4)
                    {
                        // With an empty key every item passes and is sorted only by IsDeleted.
                        if (!string.IsNullOrEmpty(searchKey))
                        {
                            // Example key "Album-7-30-100-500" keeps items whose path contains
                            // "dcim/" or that are cache files, that are 7 to 30 days old, and
                            // whose size is from 100*1024 to 500*1024 bytes. All three flags must
                            // end true.
                            var arry = searchKey.Split('-');
                            bool seachPathFlag = false;
                            bool seachDateFlag = false;
                            bool seachSizeFlag = false;
                            //搜索路径
                            if (arry[0] == "All")
                            {
                                seachPathFlag = true;
                            }
                            else if (arry[0] == "Album")
                            {
                                // The path checks lower-case LocalPath before looking for the
                                // marker folders, so "DCIM/" also matches.
                                if (info.LocalPath.ToLower().Contains("dcim/") || info.IsCacheFile)
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "Viber")
                            {
                                if (info.LocalPath.ToLower().Contains("com.viber.voip/") || info.LocalPath.ToLower().Contains("viber/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "Line")
                            {
                                if (info.LocalPath.ToLower().Contains("jp.naver.line.android/") || info.LocalPath.ToLower().Contains("line/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "Messenger")
                            {
                                if (info.LocalPath.ToLower().Contains("messenger/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "WeChat")
                            {
                                if (info.LocalPath.ToLower().Contains("com.tencent.mm/") || info.LocalPath.ToLower().Contains("micromsg/")
                                    || info.LocalPath.ToLower().Contains("wechat/") || info.LocalPath.ToLower().Contains("weixin/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "Facebook")
                            {
                                if (info.LocalPath.ToLower().Contains("facebook/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else if (arry[0] == "Twitter")
                            {
                                if (info.LocalPath.ToLower().Contains("com.twitter.android/") || info.LocalPath.ToLower().Contains("twitter/"))
                                {
                                    seachPathFlag = true;
                                }
                            }
                            else
                            {
                                // Any other path value, including an unknown name, keeps only
                                // items whose path has none of the marker folders listed above and
                                // that are not cache files.
                                if (!info.LocalPath.ToLower().Contains("com.twitter.android/") && !info.LocalPath.ToLower().Contains("twitter/") &&
                                    !info.LocalPath.ToLower().Contains("facebook/") && !info.LocalPath.ToLower().Contains("com.tencent.mm/") &&
                                    !info.LocalPath.ToLower().Contains("micromsg/") && !info.LocalPath.ToLower().Contains("messenger/") &&
                                    !info.LocalPath.ToLower().Contains("jp.naver.line.android/") && !info.LocalPath.ToLower().Contains("line/") &&
                                    !info.LocalPath.ToLower().Contains("com.viber.voip/") && !info.LocalPath.ToLower().Contains("viber/") &&
                                    !info.LocalPath.ToLower().Contains("dcim/") && !info.IsCacheFile)
                                {
                                    seachPathFlag = true;
                                }
                            }
                            // Ages below are whole days between now and CreateTime. Duration makes
                            // the gap absolute, so a creation time in the future counts by its
                            // distance too.
                            System.DateTime currentDateTime = DateTime.Now.ToLocalTime();
                            //搜索日期
                            if (arry[2] == "All")
                            {
                                seachDateFlag = true;
                            }
                            else if (arry[2] == "other")
                            {
                                System.DateTime StartTime;
                                // "other" selects items older than 90 days. Day 90 itself does not
                                // match, because the test is strictly greater.
                                if (!string.IsNullOrEmpty(info.CreateTime) && System.DateTime.TryParse(info.CreateTime, out StartTime))
                                {
                                    // An unparsable creation time leaves the item out of this
                                    // age range.
                                    System.TimeSpan ts = currentDateTime.Subtract(StartTime).Duration();
                                    var Day = ts.Days;
                                    //90天以上 的数据
                                    if (Day > 90)
                                    {
                                        seachDateFlag = true;
                                    }
                                }
                            }
                            else if (arry[2] == "NoTime")
                            {
                                // "NoTime" keeps only items with an empty creation time.
                                if (string.IsNullOrEmpty(info.CreateTime))
                                {
                                    seachDateFlag = true;
                                }
                            }
                            else
                            {
                                // Numeric day ranges never match an item with an empty creation
                                // time. A non-empty one that fails to convert lands in the catch
                                // and is kept.
                                if (!string.IsNullOrEmpty(info.CreateTime))
                                {
                                    try
                                    {
                                        
                                        // Example: created 10 days ago with key parts 1="7" and
                                        // 2="30" gives Day 10, which falls in 7..30 and passes.
                                        System.DateTime StartTime = Convert.ToDateTime(info.CreateTime);
                                        System.TimeSpan ts = currentDateTime.Subtract(StartTime).Duration();
                                        var Day = ts.Days;
                                        long suparyStartDate = Convert.ToInt64(arry[1]);
                                        long suparyEndDate = 0;
                                        // "All" was handled in the first date branch, so here the
                                        // end bound is always parsed from part 2. A non-numeric
                                        // part 2 such as an unknown word throws and the catch
                                        // keeps the item.
                                        if (arry[2] != "All")
                                        {
                                            suparyEndDate = Convert.ToInt64(arry[2]);
                                        }
                                        // The bounds may arrive in either order. Start 30 with end
                                        // 7 takes the last branch and still tests 7..30, and equal
                                        // bounds need an exact day count.
                                        if (suparyStartDate < suparyEndDate)
                                        {
                                            if (Day >= suparyStartDate && Day <= suparyEndDate)
                                            {
                                                seachDateFlag = true;
                                            }
                                        }
                                        else if (suparyStartDate == suparyEndDate)
                                        {
                                            if (Day == suparyStartDate)
                                            {
                                                seachDateFlag = true;
                                            }
                                        }
                                        else
                                        {
                                            if (Day >= suparyEndDate && Day <= suparyStartDate)
                                            {
                                                seachDateFlag = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        //文件创建时间是0
                                        seachDateFlag = true;
                                    }
                                }
                            }
                            //搜索文件大小
                            if (arry[4] == "All")
                            {
                                seachSizeFlag = true;
                            }
                            else if (arry[4] == "other")
                            {
                                if (info.Size > 10485760)//10*1024*1024 10m
                                {
                                    seachSizeFlag = true;
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Size bounds are in units of 1024 bytes. Parts 3="100" and
                                    // 4="500" accept sizes 102400 through 512000 inclusive.
                                    long suparyStartSize = Convert.ToInt64(arry[3]);
                                    long suparyEndSize = 0;
                                    if (arry[4] != "All")
                                    {
                                        suparyEndSize = Convert.ToInt64(arry[4]);
                                    }
                                    if (suparyStartSize < suparyEndSize)
                                    {
                                        if (info.Size >= suparyStartSize * 1024 && info.Size <= suparyEndSize * 1024)
                                        {
                                            seachSizeFlag = true;
                                        }
                                    }
                                    else if (suparyStartSize == suparyEndSize)
                                    {
                                        // Equal bounds accept only an item whose size is exactly
                                        // that many times 1024 bytes.
                                        if (info.Size == suparyEndSize * 1024)
                                        {
                                            seachSizeFlag = true;
                                        }
                                    }
                                    else
                                    {
                                        if (info.Size >= suparyEndSize * 1024 && info.Size <= suparyStartSize * 1024)
                                        {
                                            seachSizeFlag = true;
                                        }
                                    }
                                }
                                catch
                                {
                                    // A non-numeric size bound makes the size test pass instead of
                                    // excluding the item.
                                    seachSizeFlag = true;
                                }
                            }

                            // The three flags were computed independently above, so the
                            // non-short-circuit & only combines them; an item must satisfy path,
                            // date and size together.
                            if (seachPathFlag & seachDateFlag & seachSizeFlag)
                            {
                                //搜索显示项
                                this.SearchClassification.AllDataFileInfos.Add(info);
                                //已删除数据
                                if (info.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(info);
                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(info);
                                }
                            }
                        }
                        else
                        {
                            //搜索显示项
                            this.SearchClassification.AllDataFileInfos.Add(info);
                            //已删除数据
                            if (info.IsDeleted)
                            {
                                this.SearchClassification.DeletedDataFileInfos.Add(info);
                            }
                            else
                            {
                                this.SearchClassification.ExistDataFileInfos.Add(info);
                            }
                        }
                    }
                    else
                    {
                        // Every other table type matches on Title and is sorted into the deleted
                        // or existing list.
                        if (info.Title != null)
                        {
                            //搜索显示项
                            if (info.Title.ToLower().Contains(searchKey.ToLower()))
                            {
                                this.SearchClassification.AllDataFileInfos.Add(info);
                                //已删除数据
                                if (info.IsDeleted)
                                {
                                    this.SearchClassification.DeletedDataFileInfos.Add(info);
                                }
                                else
                                {
                                    this.SearchClassification.ExistDataFileInfos.Add(info);
                                }
                            }
                        }
                    }
                }
            }


            //过滤表格内部信息

            if (CurrentComboxType == "all")
            {
                // "all" and "deleted" select their lists, and any other combo value, not just an
                // existing-only value, returns the existing list.
                return this.SearchClassification.AllDataFileInfos.ToList<MoreDataFileInfo>();
            }
            else if (CurrentComboxType == "deleted")
            {
                return this.SearchClassification.DeletedDataFileInfos.ToList<MoreDataFileInfo>();
            }
            else
            {
                return this.SearchClassification.ExistDataFileInfos.ToList<MoreDataFileInfo>();
            }
        }

        /// <summary>
        /// 导出统计GA
        /// </summary>
        private void ExportDataCountGA()
        {
            // Sends one GA event per data category. Each value is the selected count prefixed "a"
            // when every item of that category is selected, or "n" otherwise.
            var value = string.Empty;
            //全部导出的个数
            if (AllDataCheckState == true)
            {
                // The total-export event is sent only when the select-all state is exactly true; a
                // null state counts as not selected.
                _gAManager.AsynSendGAReport("ExportDataDR", "AllExportEDDR", AllDataCountTotal.ToString());
            }
            //联系人导出个数
            value = string.Empty;
            // The contacts event sends newContactisClick1 as it is, without the a/n prefix used
            // for the other categories.
            _gAManager.AsynSendGAReport("ExportDataDR", "ContactsEDDR", newContactisClick1);
            // Example: 12 messages in total with 12 selected sends "a12". Selecting 5 sends "n5",
            // and no messages at all sends "n0", because the count must also be above zero.
            if (MessageCountTotal == MessagesSelectCount.Count && MessagesSelectCount.Count > 0)
            {
                //这里加字符串，GA这报表中间如果是纯数字，会自动转化为迭代器，无法正常统计总数，加上从字符串无法标记，所以人为加上字符标记
                value = "a" + MessagesSelectCount.Count.ToString();
            }
            else
            {
                value = "n" + MessagesSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "MessagesEDDR", value);

            //彩信导出个数
            int Contact = 0;
            int vedio = 0;
            int photos = 0;
            int audio = 0;
            int unknown = 0;
            // Attachments are tallied by type name. Anything other than Contacts, Video, Photo or
            // Audio goes into unknown, which is counted but not included in the report string.
            foreach (var allSMS in MessageFileSelectCount)
            {
                if (allSMS.MessageFileType == "Contacts")
                {
                    Contact++;
                }
                else if (allSMS.MessageFileType == "Video")
                {
                    vedio++;
                }
                else if (allSMS.MessageFileType == "Photo")
                {
                    photos++;
                }
                else if (allSMS.MessageFileType == "Audio")
                {
                    audio++;
                }
                else
                {
                    unknown++;
                }
            }
            var attachmentType = string.Empty;
            if (MessageFileCountTotal == MessageFileSelectCount.Count && MessageFileSelectCount.Count > 0)
            {
                value = "a" + MessageFileSelectCount.Count.ToString();
                // Example: all attachments selected, with 3 photos, 1 video, 0 audio and 2
                // contacts, gives "aP3/V1/A0/C2".
                attachmentType = "aP" + photos.ToString() + "/V" + vedio.ToString() + "/A" + audio.ToString() + "/C" + Contact.ToString();
            }
            else
            {
                value = "n" + MessageFileSelectCount.Count.ToString();
                attachmentType = "nP" + photos.ToString() + "/V" + vedio.ToString() + "/A" + audio.ToString() + "/C" + Contact.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "MMSEDDR", value);
            _gAManager.AsynSendGAReport("ExportDataDR", "MMSAttachmentsEDDR", attachmentType);//彩信附件类型

            //通话记录导出个数
            if (CallHistoryCountTotal == CallHistorySelectCount.Count && CallHistorySelectCount.Count > 0)
            {
                value = "a" + CallHistorySelectCount.Count.ToString();
            }
            else
            {
                value = "n" + CallHistorySelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "CallHistoryEDDR", value);

            //照片导出个数
            if (PictureCountTotal == PictureSelectCount.Count && PictureSelectCount.Count > 0)
            {
                value = "a" + PictureSelectCount.Count.ToString();
            }
            else
            {
                value = "n" + PictureSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "PhotosEDDR", value);

            //视频导出个数
            if (VideoCountTotal == VideoSelectCount.Count && VideoSelectCount.Count > 0)
            {
                value = "a" + VideoSelectCount.Count.ToString();
            }
            else
            {
                value = "n" + VideoSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "VideosEDDR", value);

            //语音导出个数
            if (AudioCountTotal == AudioSelectCount.Count && AudioSelectCount.Count > 0)
            {
                value = "a" + AudioSelectCount.Count.ToString();
            }
            else
            {
                value = "n" + AudioSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "AudioEDDR", value);

            //其他其件导出个数
            if (DocumentCountTotal == DocumentsSelectCount.Count && DocumentsSelectCount.Count > 0)
            {
                value = "a" + DocumentsSelectCount.Count.ToString();
            }
            else
            {
                value = "n" + DocumentsSelectCount.Count.ToString();
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "DocumentsEDDR", value);
        }



        /// <summary>
        /// 从手机上拉取文件到本地
        /// </summary>
        /// <param name="androidDirectoryInfo"></param>
        /// <param name="local_path"></param>
        /// <returns></returns>
        private int PullFilesFromRomateDirectory(AndroidDirectoryInfo androidDirectoryInfo, string local_path)
        {
            // Copies a device folder tree to the local disk. It makes a local folder named after
            // the device folder, pulls each child file with a timeout chosen by size, then
            // recurses into child folders beneath the new local path.
            int num = 0;

            if (androidDirectoryInfo == null)
            {
                return num;
            }

            string contain = androidDirectoryInfo.Name;
            string dirName = string.Empty;
            // The folder name is the text after the last '/'. "/sdcard/DCIM" gives "DCIM", while a
            // name with no slash or one ending in '/' gives nothing, and the folder is skipped.
            int startIndex = contain.LastIndexOf('/');
            if (-1 == startIndex)
            {
                return num;
            }

            if (startIndex + 1 < contain.Length)
            {
                dirName = contain.Substring(startIndex + 1);
            }
            if (string.IsNullOrEmpty(dirName))
            {
                return num;
            }

            // The local folder is created before any pull, so an empty device folder still appears
            // on disk.
            string new_local_path = Path.Combine(local_path, dirName);

            if (!Directory.Exists(new_local_path))
            {
                Directory.CreateDirectory(new_local_path);
            }

            try
            {
                if (androidDirectoryInfo.ChildFiles != null)
                {
                    foreach (AndroidFileInfo file in androidDirectoryInfo.ChildFiles)
                    {
                        // isClickStop is set by the stop handlers. It is checked only between
                        // files, so a pull in progress runs to its own timeout.
                        if (isClickStop)
                        {
                            break;
                        }

                        // The byte total grows by each file's size before the pull, whether or not
                        // the pull then succeeds.
                        this.getCacheSize += (double)file.Size;

                        int code = -1;
                        string timeOut = string.Empty;
                        // Timeouts are tiered by size: above 1.5 GiB allows 360 s, above 1 GiB up
                        // to 1.5 GiB allows 180 s, and 0.5 GiB to 1 GiB allows 90 s. An 800 MiB
                        // file, 838860800 bytes, lands in the 90 s tier.
                        if (file.Size > 1.5 * 1024 * 1024 * 1024)
                        {
                            code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 360000);
                            timeOut = "360s";
                        }
                        else if (1024 * 1024 * 1024 < file.Size && file.Size <= 1.5 * 1024 * 1024 * 1024)
                        {
                            code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 180000);
                            timeOut = "180s";
                        }
                        else if (file.Size <= 1024 * 1024 * 1024 && file.Size >= 0.5 * 1024 * 1024 * 1024)
                        {
                            code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 90000);
                            timeOut = "90s";
                        }
                        else if (file.Size < 6164480) //小于6M 小图片文件;
                        {
                            // Files under 6164480 bytes get a 5 s pull. While the result stays 2,
                            // up to three more 5 s attempts follow, each after a 3 s pause.
                            code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 5000);

                            for (int samllTryCount = 0; samllTryCount < 3; samllTryCount++)
                            {
                                if (code == 2)
                                {
                                    Thread.Sleep(3000);
                                    code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 5000);
                                    logger.Info("More Data AdbPullFileWithTimeOut Small File Failed Value===>" + code + ";try again time:" + samllTryCount.ToString());
                                }
                            }
                            timeOut = "5s";
                        }
                        else
                        {
                            // Files from 6164480 bytes up to just under 0.5 GiB use the plain
                            // download call with no explicit timeout.
                            code = (int)_adbService.AdbDownloadFileFromDevice(file.Name, new_local_path);
                            timeOut = "Default";
                        }
                        // Whichever tier ran, a result still equal to 2 earns one last 30 s pull
                        // after a 3 s pause. A small file can therefore be tried up to five times.
                        if (code == 2)
                        {
                            Thread.Sleep(3000);
                            code = (int)_adbService.AdbPullFileWithTimeOut(file.Name, new_local_path, 30000);
                            logger.Info("More Data AdbPullFileWithTimeOut Small File Failed try again===>" + code);
                        }
                        // Only the final result is reported; intermediate retry codes are just
                        // logged.
                        SendGetDeviceDataFailedGa(code);
                    }
                }
                if (androidDirectoryInfo.ChildDirectories != null)
                {
                    // Each child folder is pulled beneath the folder just created, so the device
                    // layout is kept locally.
                    foreach (AndroidDirectoryInfo child in androidDirectoryInfo.ChildDirectories)
                    {
                        PullFilesFromRomateDirectory(child, new_local_path);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in this folder's files or subfolders is logged and
                // abandons the rest of this folder. The caller's loop then moves on to its next
                // sibling.
                logger.Error("More Data PullFilesFromRomateDirectory Exception===>" + ex.ToString(), ex);
            }
            return num;
        }

        public override void OnBackToMain(ref bool isCancel)
        {
            // A No answer sets isCancel so the base handler keeps the user on this screen. A Yes
            // answer stops the progress timer and cancels the analysis token before leaving.
            var result = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("deletedatarecover_scan_finish_sure_back_main"), "", this._view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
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


            // The base handler runs in both cases and receives the decision through isCancel.
            base.OnBackToMain(ref isCancel);
        }

        public override void OnClosing(ref bool isCancel)
        {
            // On a confirmed close, the connection service is stopped, the adb service is killed,
            // and the scan timer and analysis work are stopped, in that order.
            var result = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_finish_sure_close"), "", this._view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                if (_conService != null)
                {
                    _conService.Stop();
                }


                // 结束Adb
                if (_adbService != null)
                {
                    // The kill result is only logged; closing goes ahead whatever it returns.
                    var killRresult = _adbService.AdbKillService();
                    logger.Info("closing kill Service adb result:" + killRresult.ToString());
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

        /// <summary>
        /// 设备拨出时候，提示过滤组件
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            //确保停止扫描线程
            if (_deviceManager.CurrentDevice == null || scanSearilKey != _deviceManager.CurrentDevice.Serial)
            {
                // Runs only when no device is current or the current one is not the device being
                // scanned, so unplugging another device leaves the scan alone.
                StopScan();
                if (!IsScaningComplete)
                {
                    // An unfinished scan replaces the message with the unplugged-device notice; a
                    // finished scan keeps whatever tips already holds.
                    tips = _view.GetRDString("inst_app_undevice_tips");
                }
                // The dialog is shown on the UI thread because device events can arrive on another
                // thread.
                Execute.OnUIThread(() =>
                {
                    var result = OkMessageDialogCustom.ShowMessage(tips, "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, out okMessageDialog, Application.Current.MainWindow);
                    if (result == TS.UI.Controls.MessageBoxResult.OK || result == TS.UI.Controls.MessageBoxResult.None)
                    {
                        // A disconnect during recovery to the device closes that window, reports
                        // the recovery as failed and tells the user. Otherwise the task is simply
                        // marked complete.
                        if (LookBuyDialogHelper.IsRecovering)
                        {
                            //关闭"恢复到设备"窗口
                            CloseDialog();

                            _gAManager.AsynSendGAReport("FunctionUseDR", "DeviceRecoveryRate", "Fail");
                            OkMessageDialogCustom.ShowMessage(this._view.GetRDString("scaning_data_recoverToDevice_result_fail"), "", this._view.GetRDString("btn_yes"), MessageBoxImage.Hand, Application.Current.MainWindow);
                        }
                        else
                        {
                            taskIsComplete = true;
                        }
                    }
                });
            }

            base.OnDeviceDisconnected(info);
        }

        private void StopScan()
        {
            // isUndevice acts as a one-shot guard. If a status-change handler already stopped the
            // scan for this disconnect, this call only clears the flag, so the stop work and its
            // side effects run once per disconnect.
            if (isUndevice)
            {
                isUndevice = false;
            }
            else
            {
                isUndevice = true;
                isClickStop = true;//点击暂停的时候需要验证线程是否响应了(继续  导出  返回),否则不能退出
                // The scan is marked as ended by error, and the photo, video and message stages
                // are flagged as finished so their loops can exit.
                _scanCompleteType = ScanCompleteType.Error;
                StopAdbConnect();
                IsCanClickStop = false;
                _isOverPhoto = true;
                _isOverVideo = true;
                _isOverSms = true;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                // stopExport ensures the image enhancement is stopped at most once, even when both
                // device handlers reach this point.
                if (!stopExport)
                {
                    stopExport = true;
                    StopEnchaceImage();
                }
            }
        }

        /// <summary>
        /// 设备连接更改时候提示过滤组件
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            //判断设备状态
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.DeviceConnected)
            {
                // Any status other than connected halts pulling, drops the adb connection and
                // restarts the service before deciding whether this is a full disconnect.
                logger.Info("Scan OnDeviceStatusChanged Device Status Change===>" + _deviceManager.CurrentDevice.Status.ToString());
                isClickStop = true;//点击暂停的时候需要验证线程是否响应了(继续  导出  返回),否则不能退出  
                StopAdbConnect();
                ReStartService();
                IsCanClickStop = false;
                if (startAnalysisPicture)
                {
                    decoderThumb.StopScan();
                }
                if (!stopExport)
                {
                    stopExport = true;
                    StopEnchaceImage();
                }
                // Only a real disconnect goes on to stop the scan and warn the user. Other
                // non-connected states end here after the partial stop above.
                if (_deviceManager.CurrentDevice.Status != DeviceStatus.DeviceDisconnected)
                {
                    return;
                }
                // A set flag means the stop for this disconnect already ran, so it is cleared and
                // no second dialog appears.
                if (isUndevice)
                {
                    isUndevice = false;
                    return;
                }
                // StopScan runs its full stop branch and sets the flag; the flag is then kept set
                // so a later disconnect handler call is recognised.
                StopScan();
                isUndevice = true;
                if (!IsScaningComplete)
                {
                    tips = _view.GetRDString("inst_app_undevice_tips");
                }
                Execute.OnUIThread(() =>
                {
                    OkMessageDialogCustom.ShowMessage(tips, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                });
            }
            else
            {
                // A reconnect restarts the service and clears the guard, so the next disconnect is
                // handled from the start.
                ReStartService();
                isUndevice = false;
            }
            base.OnDeviceStatusChanged(info);
        }

        private void SendGetDeviceDataFailedGa(int code)
        {
            // A success code sends nothing. Any other code is turned into a message by
            // GetDeviceMsg and reported.
            if (code == (int)AdbSdkError.RunningSuccess)
            {

            }
            else
            {
                string errorCode = GetDeviceMsg(code);
                _gAManager.AsynSendGAReport("ErrorCodeDR", "GetFilesErrorCode", errorCode);
            }
        }

        private void SendExportFileDataFailedGa(int firstErrorCode, int secondErrorCode)
        {
            // Two different codes give two events and matching codes give one. (5, 7) sends 5 and
            // 7, and (5, 5) sends 5 once.
            if (firstErrorCode != secondErrorCode)
            {
                _gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError", firstErrorCode.ToString());
                _gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError", secondErrorCode.ToString());
            }
            else
            {
                _gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError", firstErrorCode.ToString());
            }
        }

        private void SendExportFileDataFailedGa(int code)
        {
            // Reports a single export failure code as its decimal text.
            _gAManager.AsynSendGAReport("ErrorCodeDR", "ExportFilesError", code.ToString());
        }
        #region 图片增强

        /// <summary>
        /// 如果需要判断图片增强其中的方法再执行
        /// </summary>
        /// <param name="imagePath"></param>
        private void EnhancedImage(string imagePath)
        {
            // Enhancement runs only when the option is on and a manager exists. Otherwise the call
            // does nothing.
            if (isOpenEnhancedImage && enhancedImageManager != null)
            {
                enhancedImageManager.EnhancedIamge(imagePath);
            }
        }
        #endregion
    }
}
