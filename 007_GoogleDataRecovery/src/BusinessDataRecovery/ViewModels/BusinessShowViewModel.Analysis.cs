/*
 * Holds the state of the Business data page and pulls five categories of files (stickers, voice
 * notes, audio, video, documents) from an Android device over ADB into per-category folders under
 * tempBigPath. Each GetXxxInfoData method walks the ChildFiles of one AndroidDirectoryInfo and
 * picks a free local name for each file. It pulls the file with a three-minute timeout, then wraps
 * each file that reached the disk in a BusinessDataInfo and adds it to that category's
 * classification list and displayed collection, raising the category, search and all-data totals.
 * Every attempted pull, failed or not, advances pullFileCount, and a failed one is logged and
 * reported through SendGAWhenGetFilesErrorCode. The loops read IsCanClickStop and
 * IsScaningComplete so that a stop ends pulling early, and WABSoure groups a data type with its
 * device paths and the directory infos gathered for them.
 */
using AndroidProc;
using AppService.Core;
using BusinessDataRecovery.Dialogs;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using ScanCompleteType = DeleteDataRecover.Helper.ScanCompleteType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        #region Page
        /// <summary>
        /// Thumbnail generator called by GetVideoInfoData. It starts null and that method calls it
        /// without a null check, so it must be assigned before any video directory is pulled;
        /// otherwise the call throws and the catch there ends the whole video pull.
        /// </summary>
        private CacheDecoder decoderThumb = null;
        /// <summary>
        /// Starts as Finish, the ScanCompleteType value aliased in the usings from
        /// DeleteDataRecover.Helper.
        /// </summary>
        private ScanCompleteType _scanCompleteType = ScanCompleteType.Finish;
        /// <summary>
        /// 界面刷新的timer
        /// </summary>
        private System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000.0);
        /// <summary>
        /// Starts as an empty list, while analysisDataTask below starts null. Code that reads
        /// either one must handle the case where no work has been started yet.
        /// </summary>
        private List<Task> listTasks = new List<Task>();
        /// <summary>
        /// Null until a task is assigned, so check it before awaiting or inspecting it.
        /// </summary>
        private Task analysisDataTask = null;

        #endregion

        #region 数据

        /// <summary>
        /// 手动选中的数据项
        /// </summary>
        List<BusinessDataInfo> selectedDataFile = new List<BusinessDataInfo>();
        /// <summary>
        /// 当前Data文件下的checklist
        /// </summary>
        List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
        /// <summary>
        /// 当前展示的个数
        /// </summary>
        int visibCount = 0;
        #endregion

        #region 恢复
        /// <summary>
        /// Export state. stopExport starts false and both dialog references start null.
        /// exportedCount starts at -1 rather than 0, and countStr starts at 1.
        /// </summary>
        bool stopExport = false;
        BusinessExportDialog dialogNo = null;
        BusinessExportDialog dialog = null;
        int exportedCount = -1;
        int countStr = 1;
        #endregion
        #region GetselectData
        /// <summary>
        /// Starts false; pullFileCount and totleFilesCount below both start at 0.
        /// </summary>
        bool getSelectDataSize = false;
        /// <summary>
        /// 已拉取文件的个数
        /// </summary>
        private int pullFileCount = 0;
        /// <summary>
        /// 总文件数
        /// </summary>
        int totleFilesCount = 0;
        /// <summary>
        /// 判定时间次数
        /// </summary>
        private int countTrueTime = 300;
        /// <summary>
        /// Starts at 0, while countTrueTime above starts at 300.
        /// </summary>
        int scanTimeCount = 0;
        #endregion

        #region 分析逻辑

        /// <summary>
        /// 是否已取消
        /// </summary>
        private CancellationTokenSource analysisDataCts = null;
        /// <summary>
        /// 停止按钮
        /// </summary>
        private bool isClickStop = false;

        /// <summary>
        /// 页面跳转搜索设备model
        /// </summary>
        string scanSearilKey = string.Empty;

        /// <summary>
        ///temp文件夹路径
        /// </summary>
        string tempBigPath = string.Empty;
        #endregion

        #region 分析多线程列表
        /// <summary>
        /// 所有的source文件夹
        /// </summary>
        List<WABSoure> wabSoures = new List<WABSoure>();

        /// <summary>
        /// WallPaper
        /// </summary>
        List<BusinessDataInfo> WallPaperSelectCount = new List<BusinessDataInfo>();

        /// <summary>
        /// Animated Gifs
        /// </summary>
        List<BusinessDataInfo> AnimatedGifsSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Images
        /// </summary>
        List<BusinessDataInfo> ImagesSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Profile Photos
        /// </summary>
        List<BusinessDataInfo> ProfilePhotosSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Reply Attachments
        /// </summary>
        List<BusinessDataInfo> ReplyAttachmentsSelectCount = new List<BusinessDataInfo>();

        /// <summary>
        /// Video entries, with the same element type as the other per-category lists in this
        /// region.
        /// </summary>
        List<BusinessDataInfo> VideoSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Audio
        /// </summary>
        List<BusinessDataInfo> AudioSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Documents
        /// </summary>
        List<BusinessDataInfo> DocumentsSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Stickers
        /// </summary>
        List<BusinessDataInfo> StickersSelectCount = new List<BusinessDataInfo>();
        /// <summary>
        /// Voice Notes
        /// </summary>
        List<BusinessDataInfo> VoiceNotesSelectCount = new List<BusinessDataInfo>();
        #endregion

        #region Scan
        /// <summary>
        /// Starts true. Each pull loop below reads IsCanClickStop before every file, and again
        /// after a successful pull, and stops as soon as it reads false.
        /// </summary>
        private bool isCanClickStop = true;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        private int dialogExportCount = 0;
        /// <summary>
        /// 默认选中公用方法的tb Fat32/Exfat没有默认选中，其余文件系统默认选中
        /// </summary>
        private int firstSelectedTbTyle=0;
        /// <summary>
        /// Both this flag and isScaningComplete below start false.
        /// </summary>
        private bool isClickSearch = false;

        /// <summary>
        /// 判断是否扫描完成
        /// </summary>
        private bool isScaningComplete = false;

        /// <summary>
        /// 页面跳转是否搜索了
        /// </summary>
        private bool isSearchKey = false;

        /// <summary>
        /// 设备型号
        /// </summary>
        string deviceModel = string.Empty;

        /// <summary>
        /// 扫描进度
        /// </summary>
        private double valueProgress = 1;

        /// <summary>
        /// Starts at 0, while valueProgress above starts at 1 rather than 0.
        /// </summary>
        private int timeValue = 0;
        #endregion

        #region WallPaper
        /// <summary>
        /// WallPaper Total
        /// </summary>
        private int wallPaperCountTotal = 0;
        /// <summary>
        /// WallPaper Search
        /// </summary>
        private int wallPaperSearchCountTotal = 0;
        /// <summary>
        /// Wall Paper Manager CheckState
        /// </summary>
        private bool? wallPaperCheckState = false;
        /// <summary>
        /// Wall Paper Manager Selected State
        /// </summary>
        private bool? wallPaperSelectedState = false;
        #endregion

        #region Animated Gifs
        /// <summary>
        /// Animated Gifs Total
        /// </summary>
        private int animatedGifsCountTotal = 0;
        /// <summary>
        /// Animated Gifs Search
        /// </summary>
        private int animatedGifsSearchCountTotal = 0;
        /// <summary>
        /// Animated Gifs Manager CheckState
        /// </summary>
        private bool? animatedGifsCheckState = false;
        /// <summary>
        /// Animated Gifs Manager Selected State
        /// </summary>
        private bool? animatedGifsSelectedState = false;
        #endregion

        #region Images
        /// <summary>
        /// Images Total
        /// </summary>
        private int imagesCountTotal = 0;
        /// <summary>
        /// Images Search
        /// </summary>
        private int imagesSearchCountTotal = 0;
        /// <summary>
        /// Images Manager CheckState
        /// </summary>
        private bool? imagesCheckState = false;
        /// <summary>
        /// Images Manager Selected State
        /// </summary>
        private bool? imagesSelectedState = false;

        #endregion

        #region Profile Photos
        /// <summary>
        /// Profile Photos Total
        /// </summary>
        private int profilePhotosCountTotal = 0;
        /// <summary>
        /// Profile Photos Search
        /// </summary>
        private int profilePhotosSearchCountTotal = 0;
        /// <summary>
        /// Profile Photos Manager CheckState
        /// </summary>
        private bool? profilePhotosCheckState = false;
        /// <summary>
        /// Profile Photos Manager Selected State
        /// </summary>
        private bool? profilePhotosSelectedState = false;
        #endregion

        #region Reply Attachments
        /// <summary>
        /// Reply Attachments Total
        /// </summary>
        private int replyAttachmentsCountTotal = 0;
        /// <summary>
        /// Reply Attachments Search
        /// </summary>
        private int replyAttachmentsSearchCountTotal = 0;
        /// <summary>
        /// Reply Attachments Manager CheckState
        /// </summary>
        private bool? replyAttachmentsCheckState = false;
        /// <summary>
        /// Reply Attachments Manager Selected State
        /// </summary>
        private bool? replyAttachmentsSelectedState = false;
        #endregion

        #region Video
        /// <summary>
        /// Video Total
        /// </summary>
        private int videoCountTotal = 0;
        /// <summary>
        /// Video Search
        /// </summary>
        private int videoSearchCountTotal = 0;
        /// <summary>
        /// Video Manager CheckState
        /// </summary>
        private bool? videoCheckState = false;
        /// <summary>
        /// Video Manager Selected State
        /// </summary>
        private bool? videoSelectedState = false;
        #endregion

        #region Audio
        /// <summary>
        /// Audio Total
        /// </summary>
        private int audioCountTotal = 0;
        /// <summary>
        /// Audio Search
        /// </summary>
        private int audioSearchCountTotal = 0;
        /// <summary>
        /// Audio Manager CheckState
        /// </summary>
        private bool? audioCheckState = false;
        /// <summary>
        /// Audio Manager Selected State
        /// </summary>
        private bool? audioSelectedState = false;
        #endregion

        #region Documents
        /// <summary>
        /// document Total
        /// </summary>
        private int documentCountTotal = 0;
        /// <summary>
        /// document Search
        /// </summary>
        private int documentSearchCountTotal = 0;
        /// <summary>
        /// Document Manager CheckState
        /// </summary>
        private bool? documentCheckState = false;
        /// <summary>
        /// Document Manager Selected State
        /// </summary>
        private bool? documentSelectedState = false;
        #endregion

        #region Stickers
        /// <summary>
        /// Stickers Total
        /// </summary>
        private int stickersCountTotal = 0;
        /// <summary>
        /// Stickers Search
        /// </summary>
        private int stickersSearchCountTotal = 0;
        /// <summary>
        /// Stickers Manager CheckState
        /// </summary>
        private bool? stickersCheckState = false;
        /// <summary>
        /// Stickers Manager Selected State
        /// </summary>
        private bool? stickersSelectedState = false;
        #endregion

        #region Voice Notes
        /// <summary>
        /// Voice Notes Total
        /// </summary>
        private int voiceNotesCountTotal = 0;
        /// <summary>
        /// Voice Notes Search
        /// </summary>
        private int voiceNotesSearchCountTotal = 0;
        /// <summary>
        /// Voice Notes Manager CheckState
        /// </summary>
        private bool? voiceNotesCheckState = false;
        /// <summary>
        /// Voice Notes Manager Selected State
        /// </summary>
        private bool? voiceNotesSelectedState = false;
        #endregion

        #region AllData
        /// <summary>
        /// All Data Total
        /// </summary>
        private int allDataCountTotal = 0;
        /// <summary>
        /// All Data Manager CheckState
        /// </summary>
        private bool? allDataCheckState = false;
        #endregion

        #region Global
        /// <summary>
        /// 当前选中类别
        /// </summary>
        private int currentTbSelectedInfoType = 0;
        /// <summary>
        /// 当前筛选条件
        /// </summary>
        private string currentComboxType = "all";
        /// <summary>
        /// 搜索关键词
        /// </summary>
        private string searchKeyword = string.Empty;
        #endregion

        #region 分析展示数据集合
        /// <summary>
        /// Wall Paper 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> wallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Wall Paper Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification wallPaperClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Animated Gifs 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> animatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Animated Gifs Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification animatedGifsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Images 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> imagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Images Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification imagesClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Profile Photos 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> profilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Profile Photos Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification profilePhotosClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };


        /// <summary>
        /// Reply Attachments 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> replyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Reply Attachments Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification replyAttachmentsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };
        /// <summary>
        /// Video 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> videoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Video Files Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification videoClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Audio 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> audioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Audio Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification audioClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };
        /// <summary>
        /// Documents 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> documentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Documents Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification documentClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Stickers 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> stickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// Stickers Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification stickersClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// VoiceNotes 
        /// </summary>
        private AsyncObservableCollection<BusinessDataInfo> voiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();
        /// <summary>
        /// VoiceNotes Classification,标记删除和存在的数据
        /// </summary>
        private DataFileClassification voiceNotesClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };
        /// <summary>
        /// Search
        /// </summary>
        private DataFileClassification searchClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };
        /// <summary>
        /// 是否更改了搜索条件
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// 已拉取视频文件的个数
        /// </summary>
        int oldPullFileNumber = 0;

        /// <summary>
        /// The current trimmed keyword and the previous one both start empty, so they compare equal
        /// before any search has been entered.
        /// </summary>
        private string trimKeyWord = string.Empty;

        private string oldTrimKeyWord = string.Empty;

        /// <summary>
        /// The field initializers above do all the set-up and the constructor adds nothing. Every
        /// list and classification starts empty, all counters start at their listed values, and
        /// decoderThumb starts null.
        /// </summary>
        public BusinessShowViewModel()
        {
        }

        #endregion

        #region 分析逻辑

        /// <summary>
        /// Because the lock object is static, one object is shared by every instance of the view
        /// model, so any section guarded by it is exclusive across all pages, not just within one.
        /// </summary>
        private static readonly object _timerLocker = new object();
        /// <summary>
        /// 按图片拉取数据
        /// </summary>
        /// <param name="stickersDirectory"></param>
        private void GetStickersInfoData(AndroidDirectoryInfo stickersDirectory)
        {
            // Any exception lands in the catch at the end and ends the whole method, leaving the
            // remaining files of the directory unpulled. This includes a FormatException from
            // DateTime.Parse when it cannot read a file's time string.
            try
            {
                // Each category has its own subfolder under tempBigPath, so files of different
                // categories never meet in the name-collision loop below.
                var localRoot = Path.Combine(tempBigPath, "Stickers");
                // Directory.CreateDirectory does nothing if the folder already exists; the check
                // only skips that call.
                if (!Directory.Exists(localRoot))
                {
                    Directory.CreateDirectory(localRoot);
                }
                foreach (var childFile in stickersDirectory.ChildFiles)
                {
                    // Checked before each file. Once IsCanClickStop reads false, no further pull
                    // starts and pullFileCount is not advanced for the files that are skipped.
                    if (!IsCanClickStop)
                        break;
                    // The local name keeps only the file name; when that local path is already
                    // taken, a numeric suffix is added so each pull gets its own local file.
                    var localFilefileName = Path.GetFileName(childFile.Name);
                    var extension = Path.GetExtension(childFile.Name);
                    var localFileName = Path.Combine(localRoot, localFilefileName);
                    var nameIndex = 0;
                    // Example: if Stickers\a.webp already exists, the loop tries a_0.webp, then
                    // a_1.webp, and so on until one is free. The base name always comes from the
                    // device file name, not from the last path tried.
                    while (File.Exists(localFileName))
                    {
                        localFileName = Path.Combine(localRoot, $"{Path.GetFileNameWithoutExtension(childFile.Name)}_{nameIndex++}{extension}");
                    }
                    // The pull has a timeout of 180000 ms, which is three minutes. The result is
                    // cast to int, and only 0 counts as success.
                    var res = (int)_adbService.AdbPullFileWithTimeOut(childFile.Name, localFileName, 180000);
                    if (res == 0)
                    {
                        // A zero code alone is not enough: the local file must also exist before
                        // an entry is made. If it is missing, only a warning is logged, but the
                        // file still counts toward pullFileCount.
                        if (!File.Exists(localFileName))
                        {
                            logger.Warn($"GetStickersFile Path is Not Found,path:{localFileName}");
                        }
                        else
                        {
                            // Re-checked after the pull, because a stop or scan completion can
                            // arrive during a long transfer. Returning here leaves the pulled file
                            // on disk with no entry, and it skips pullFileCount for this file.
                            if (!IsCanClickStop || IsScaningComplete)
                                return;
                            // For stickers the pulled file is also its own thumbnail. CreateTime
                            // is reparsed and re-rendered with a custom format, in which '/'
                            // stands for the current culture's date separator.
                            BusinessDataInfo BusinessDataInfo = new BusinessDataInfo
                            {
                                TitleParent = "Stickers",
                                LocalPath = localFileName,
                                ThumbPath = localFileName,
                                TitleName = localFileName.TSGetFileName(),
                                CreateTime = DateTime.Parse(childFile.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = childFile.Size,
                                ExtensionName = extension,
                                IsDeleteData = false
                            };
                            // AllDataFileInfos keeps the unfiltered list for the category and
                            // StickersInfoFiles is the displayed collection. DeletedDataFileInfos
                            // and ExistDataFileInfos are left untouched, and every entry made here
                            // has IsDeleteData set to false.
                            StickersClassification.AllDataFileInfos.Add(BusinessDataInfo);
                            StickersInfoFiles.Add(BusinessDataInfo);
                            StickersCountTotal += 1;
                            // The search total is reset to the full total on each add, so the two
                            // counts stay equal while pulling runs.
                            StickersSearchCountTotal = StickersCountTotal;
                            // The all-data total is raised by each of the category pull methods in
                            // this file, so it sums the entries across categories.
                            AllDataCountTotal += 1;
                        }
                    }
                    else
                    {
                        // The failure code is reported to analytics before it is logged. Code 0
                        // never reaches this branch.
                        SendGAWhenGetFilesErrorCode(res);

                        logger.Info($"GetStickersFile AdbPullFileWithTimeOut failed===>{res.ToString()};dirOne.Name===>{childFile.Name}");
                    }
                    // Counts every attempt, successful or failed, so it measures progress through
                    // the directory rather than the number of files gained.
                    pullFileCount++;

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller sees a normal return
                // even when pulling stopped part-way.
                logger.Error($"GetStickersInfoData Exception===>{ex.ToString()}");
            }
        }
        /// <summary>
        /// 按声音拉取数据
        /// </summary>
        /// <param name="notesDirectory"></param>
        private void GetVoiceNotesInfoData(AndroidDirectoryInfo notesDirectory)
        {
            // Follows the same flow as GetStickersInfoData, but writes to a VoiceNotes subfolder
            // and uses "Voice Notes" as the entry's parent title. An exception, including a time
            // string DateTime.Parse cannot read, again ends the whole loop.
            try
            {
                var localRoot = Path.Combine(tempBigPath, "VoiceNotes");
                if (!Directory.Exists(localRoot))
                {
                    Directory.CreateDirectory(localRoot);
                }
                foreach (var childFile in notesDirectory.ChildFiles)
                {
                    // A stop request ends the loop before the next pull starts.
                    if (!IsCanClickStop)
                        break;
                    var localFilefileName = Path.GetFileName(childFile.Name);
                    var extension = Path.GetExtension(childFile.Name);
                    var localFileName = Path.Combine(localRoot, localFilefileName);
                    var nameIndex = 0;
                    // Collisions are handled as for stickers: note.opus becomes note_0.opus, then
                    // note_1.opus, and so on.
                    while (File.Exists(localFileName))
                    {
                        localFileName = Path.Combine(localRoot, $"{Path.GetFileNameWithoutExtension(childFile.Name)}_{nameIndex++}{extension}");
                    }
                    // This uses the same three-minute timeout, and only a result of 0 counts as
                    // success.
                    var res = (int)_adbService.AdbPullFileWithTimeOut(childFile.Name, localFileName, 180000);
                    if (res == 0)
                    {
                        // The file must exist on disk in addition to the zero code before an entry
                        // is added.
                        if (!File.Exists(localFileName))
                        {
                            logger.Warn($"GetVoiceNotesFile Path is Not Found,path:{localFileName}");
                        }
                        else
                        {
                            // A stop or scan completion during the transfer returns without making
                            // an entry and without counting this file.
                            if (!IsCanClickStop || IsScaningComplete)
                                return;
                            // As with stickers, the pulled file is also used as the ThumbPath.
                            BusinessDataInfo BusinessDataInfo = new BusinessDataInfo
                            {
                                TitleParent = "Voice Notes",
                                LocalPath = localFileName,
                                ThumbPath = localFileName,
                                TitleName = localFileName.TSGetFileName(),
                                CreateTime = DateTime.Parse(childFile.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = childFile.Size,
                                ExtensionName = extension,
                                IsDeleteData = false
                            };
                            // Only the unfiltered list and the displayed collection receive the
                            // entry; the deleted and exist lists stay as they were.
                            VoiceNotesClassification.AllDataFileInfos.Add(BusinessDataInfo);
                            VoiceNotesInfoFiles.Add(BusinessDataInfo);
                            VoiceNotesCountTotal += 1;
                            // Keeps the search total equal to the full total while pulling runs.
                            VoiceNotesSearchCountTotal = VoiceNotesCountTotal;
                            AllDataCountTotal += 1;
                        }
                    }
                    else
                    {
                        // Analytics receives the nonzero code before it is logged.
                        SendGAWhenGetFilesErrorCode(res);

                        logger.Info($"GetVoiceNotesFile AdbPullFileWithTimeOut failed===>{res.ToString()};dirOne.Name===>{childFile.Name}");
                    }

                    // Counts failed pulls as well, so progress still moves through a directory in
                    // which some pulls fail.
                    pullFileCount++;

                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so the caller cannot tell a partial
                // pull from a complete one.
                logger.Error($"GetVoiceNotesInfoData Exception===>{ex.ToString()}");
            }
        }

        /// <summary>
        /// 按音频拉取数据
        /// </summary>
        /// <param name="audioDirectory"></param>
        private void GetAudioInfoData(AndroidDirectoryInfo audioDirectory)
        {
            // Follows the same pull flow into an Audio subfolder. Unlike stickers and voice notes,
            // ThumbPath is not assigned on the entry.
            try
            {
                var localRoot = Path.Combine(tempBigPath, "Audio");
                if (!Directory.Exists(localRoot))
                {
                    Directory.CreateDirectory(localRoot);
                }
                // Files are pulled one at a time, in the order ChildFiles gives them.
                foreach (var childFile in audioDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                        break;
                    var localFilefileName = Path.GetFileName(childFile.Name);
                    var extension = Path.GetExtension(childFile.Name);
                    var localFileName = Path.Combine(localRoot, localFilefileName);
                    var nameIndex = 0;
                    // Example: if song.mp3 exists locally, the file is pulled as song_0.mp3, then
                    // song_1.mp3 on the next collision.
                    while (File.Exists(localFileName))
                    {
                        localFileName = Path.Combine(localRoot, $"{Path.GetFileNameWithoutExtension(childFile.Name)}_{nameIndex++}{extension}");
                    }
                    // Only a result of 0 counts as success; any other value goes to the reporting
                    // branch below.
                    var res = (int)_adbService.AdbPullFileWithTimeOut(childFile.Name, localFileName, 180000);
                    if (res == 0)
                    {
                        if (!File.Exists(localFileName))
                        {
                            logger.Warn($"GetAudioFile Path is Not Found,path:{localFileName}");
                        }
                        else
                        {
                            // Re-checked after the transfer so that a stop requested mid-pull adds
                            // no entry.
                            if (!IsCanClickStop || IsScaningComplete)
                                return;
                            // No ThumbPath is set here, so the entry keeps whatever default
                            // BusinessDataInfo gives that property.
                            BusinessDataInfo BusinessDataInfo = new BusinessDataInfo
                            {
                                TitleParent = "Audio",
                                LocalPath = localFileName,
                                TitleName = localFileName.TSGetFileName(),
                                CreateTime = DateTime.Parse(childFile.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = childFile.Size,
                                ExtensionName = extension,
                                IsDeleteData = false
                            };
                            // The entry goes into both the unfiltered category list and the
                            // displayed collection.
                            AudioClassification.AllDataFileInfos.Add(BusinessDataInfo);
                            AudioInfoFiles.Add(BusinessDataInfo);
                            AudioCountTotal += 1;
                            AudioSearchCountTotal = AudioCountTotal;
                            // Each new audio entry also adds one to the all-category total.
                            AllDataCountTotal += 1;
                        }
                    }
                    else
                    {
                        // Nonzero codes are sent to analytics and then logged along with the
                        // device path.
                        SendGAWhenGetFilesErrorCode(res);

                        logger.Info($"GetAudioFile Business AdbPullFileWithTimeOut failed===>{res.ToString()};dirOne.Name===>{childFile.Name}");
                    }

                    // Advanced for failures too, so pullFileCount reflects attempts.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"GetAudioInfoData Exception===>{ex.ToString()}");
            }
        }
        /// <summary>
        /// 获取视频类
        /// </summary>
        /// <param name="videoDirectory"></param>
        private void GetVideoInfoData(AndroidDirectoryInfo videoDirectory)
        {
            // Pulls videos the same way as the other categories, then asks decoderThumb to write a
            // JPEG thumbnail into the same folder. If generation does not return OK, the video
            // path itself is used as ThumbPath.
            try
            {
                // index is shared across the whole directory and is not reset for each file. It
                // grows only when a thumbnail name is already taken.
                int index = 0;
                var localRoot = Path.Combine(tempBigPath, "Video");
                if (!Directory.Exists(localRoot))
                {
                    Directory.CreateDirectory(localRoot);
                }
                foreach (var childFile in videoDirectory.ChildFiles)
                {
                    // A stop request ends the loop before the next video transfer starts.
                    if (!IsCanClickStop)
                        break;
                    var localFilefileName = Path.GetFileName(childFile.Name);
                    var extension = Path.GetExtension(childFile.Name);
                    // The device name without its extension is the base of the thumbnail name. A
                    // video stored locally as clip_0.mp4 therefore still gets a thumbnail based on
                    // clip.
                    var localFilefileNameTrim = Path.GetFileNameWithoutExtension(childFile.Name);
                    var localFileName = Path.Combine(localRoot, localFilefileName);
                    var nameIndex = 0;
                    // Example: if clip.mp4 exists locally, the video is pulled as clip_0.mp4, then
                    // clip_1.mp4 on the next collision.
                    while (File.Exists(localFileName))
                    {
                        localFileName = Path.Combine(localRoot, $"{Path.GetFileNameWithoutExtension(childFile.Name)}_{nameIndex++}{extension}");
                    }
                    // Videos get the same three-minute timeout as smaller files.
                    var res = (int)_adbService.AdbPullFileWithTimeOut(childFile.Name, localFileName, 180000);
                    if (res == 0)
                    {
                        if (!File.Exists(localFileName))
                        {
                            logger.Warn($"GetVideoFile Path is Not Found,path:{localFileName}");
                        }
                        else
                        {
                            // Checked before the thumbnail step, so a stop mid-transfer skips both
                            // the decoding and the entry.
                            if (!IsCanClickStop || IsScaningComplete)
                                return;
                            // Example: clip.mp4 gives clip_.jpg. If that file exists, clip_0_.jpg
                            // is used and index becomes 1, so the next collision anywhere in this
                            // directory uses _1_.
                            var thumbPath = Path.Combine(localRoot, $"{localFilefileNameTrim}_.jpg");
                            if (File.Exists(thumbPath))
                            {
                                thumbPath = Path.Combine(localRoot, $"{ localFilefileNameTrim}_{ index}_.jpg");
                                index++;
                            }
                            BusinessDataInfo BusinessDataInfo = new BusinessDataInfo
                            {
                                TitleParent = "Video",
                                LocalPath = localFileName
                            };
                            // The thumbnailer reads the pulled local file, so this step runs only
                            // after the pull succeeded and the file was found on disk.
                            var resThumb = decoderThumb.FFmpegThumbnailerGenerate(localFileName, thumbPath);
                            if (resThumb == thumbnaildecoder.ErrorCode.OK)
                            {
                                BusinessDataInfo.ThumbPath = thumbPath;
                            }
                            else
                            {
                                // Falling back to the video path means every video entry has a
                                // ThumbPath set, even when decoding fails.
                                BusinessDataInfo.ThumbPath = localFileName;
                            }
                            BusinessDataInfo.TitleName = localFileName.TSGetFileName();
                            BusinessDataInfo.CreateTime = DateTime.Parse(childFile.Time).ToString("yyyy/MM/dd HH:mm");
                            BusinessDataInfo.DataSize = childFile.Size;
                            BusinessDataInfo.ExtensionName = extension;
                            BusinessDataInfo.IsDeleteData = false;
                            // As in the other categories, only the unfiltered list and the
                            // displayed collection receive the entry.
                            VideoClassification.AllDataFileInfos.Add(BusinessDataInfo);
                            VideoInfoFiles.Add(BusinessDataInfo);
                            VideoCountTotal += 1;
                            // Keeps the search total equal to the full total while pulling runs.
                            VideoSearchCountTotal = VideoCountTotal;
                            AllDataCountTotal += 1;
                        }
                    }
                    else
                    {
                        // Analytics receives the nonzero code before it is logged.
                        SendGAWhenGetFilesErrorCode(res);

                        logger.Info($"GetVideoFile Business AdbPullFileWithTimeOut failed===>{res.ToString()};dirOne.Name===>{childFile.Name}");
                    }

                    // Failed pulls advance the count as well.
                    pullFileCount++;
                }

            }
            catch (Exception ex)
            {
                // A failure in the thumbnailer, in the date parsing or in file access ends the
                // remaining video pulls here.
                logger.Error($"GetVideoInfoData Exception===>{ex.ToString()}");
            }

        }
        /// <summary>
        /// 拉取Documents
        /// </summary>
        /// <param name="documentDirectory"></param>
        private void GetDocumentInfoData(AndroidDirectoryInfo documentDirectory)
        {
            // Pulls documents into a Documents subfolder with the shared flow. No ThumbPath is
            // set, and ExtensionName is forced to a non-null string.
            try
            {
                var localRoot = Path.Combine(tempBigPath, "Documents");
                if (!Directory.Exists(localRoot))
                {
                    Directory.CreateDirectory(localRoot);
                }
                foreach (var childFile in documentDirectory.ChildFiles)
                {
                    // A stop request ends the loop before the next pull starts.
                    if (!IsCanClickStop)
                        break;
                    var localFilefileName = Path.GetFileName(childFile.Name);
                    var extension = Path.GetExtension(childFile.Name);
                    // When a document of the same file name from another folder already holds
                    // this path, a numeric suffix is added so each pull gets its own local file.
                    var localFilePath = Path.Combine(localRoot, localFilefileName);
                    var nameIndex = 0;
                    // Example: report.pdf from a second folder lands as report_0.pdf, and a third
                    // one lands as report_1.pdf.
                    while (File.Exists(localFilePath))
                    {
                        localFilePath = Path.Combine(localRoot, $"{Path.GetFileNameWithoutExtension(childFile.Name)}_{nameIndex++}{extension}");
                    }
                    // Uses the same three-minute timeout; only a result of 0 counts as success.
                    var res = (int)_adbService.AdbPullFileWithTimeOut(childFile.Name, localFilePath, 180000);
                    if (res == 0)
                    {
                        // A zero code without a local file logs a warning and adds no entry.
                        if (!File.Exists(localFilePath))
                        {
                            logger.Warn($"GetDocumentFile business Path is Not Found,path:{localFilePath}");
                        }
                        else
                        {
                            // A stop or scan completion during the transfer returns without adding
                            // an entry or counting the file.
                            if (!IsCanClickStop || IsScaningComplete)
                                return;
                            BusinessDataInfo BusinessDataInfo = new BusinessDataInfo
                            {
                                TitleParent = "Documents",
                                LocalPath = localFilePath,
                                TitleName = localFilePath.TSGetFileName(),
                                CreateTime = DateTime.Parse(childFile.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = childFile.Size
                            };
                            // Path.GetExtension gives an empty string for a name without an
                            // extension. Both null and empty are stored as "", so a document's
                            // ExtensionName is never null.
                            if (string.IsNullOrEmpty(extension))
                            {
                                BusinessDataInfo.ExtensionName = "";
                            }
                            else
                            {
                                BusinessDataInfo.ExtensionName = extension;
                            }
                            BusinessDataInfo.IsDeleteData = false;
                            // The entry goes into the unfiltered list and the displayed
                            // collection, and it is marked as not deleted.
                            DocumentClassification.AllDataFileInfos.Add(BusinessDataInfo);
                            DocumentInfoFiles.Add(BusinessDataInfo);
                            DocumentCountTotal += 1;
                            // Keeps the search total equal to the full total while pulling runs.
                            DocumentSearchCountTotal = DocumentCountTotal;
                            AllDataCountTotal += 1;
                        }
                    }
                    else
                    {
                        // Any nonzero result is reported, not only timeouts, even though the log
                        // line below speaks of a time-out.
                        SendGAWhenGetFilesErrorCode(res);

                        logger.Info($"Pull Document File time out,res:{res} path:{childFile.Name}");
                    }
                    // Attempts are counted whether or not the pull succeeded.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller returns normally.
                logger.Error($"GetDocumentInfoData Exception===>{ex.ToString()}");
            }
        }

        #endregion
        /// <summary>
        /// Starts null.
        /// </summary>
        OkMessageDialogCustom okMessageDialog = null;

        /// <summary>
        /// Sends one analytics event for a failed file pull, with a label that describes the
        /// current device for the given code.
        /// </summary>
        private void SendGAWhenGetFilesErrorCode(int code)
        {
            // 0 is the success code and is filtered out here, so callers can pass any result
            // without checking it first.
            if (code == 0)
                return;

            // The label is computed from both the code and the current device, so the same code
            // can produce different labels on different devices.
            var labeValue = GetDeviceMsgForLabel(code, _deviceManager.CurrentDevice);

            // The event uses category WABErrorCode and action GetFilesErrorCode. The call is not
            // awaited here, so this method returns without waiting for the send to finish.
            _gAManager.AsynSendGAReport("WABErrorCode", "GetFilesErrorCode", labeValue);
        }
    }

    /// <summary>
    /// Pairs one WABDataType with its list of device paths and collects the AndroidDirectoryInfo
    /// objects gathered for them. The view model's wabSoures list holds instances of this type.
    /// </summary>
    internal class WABSoure
    {
        /// <summary>
        /// The setter is private, but the getter hands out the live list, so items can be added
        /// through it as well as through AddDirectoryInfo. It starts empty.
        /// </summary>
        public List<AndroidDirectoryInfo> DirectoryInfos { get; private set; } = new List<AndroidDirectoryInfo>();

        /// <summary>
        /// The path list is stored as passed, not copied, so later changes to the caller's list
        /// show through Path. A null list is accepted here but makes ToString throw when it reads
        /// Path.Count.
        /// </summary>
        public WABSoure(WABDataType dataType, List<string> path)
        {
            WABDataType = dataType;

            Path = path;
        }

        public WABDataType WABDataType { get; private set; }
        public List<string> Path { get; private set; }


        /// <summary>
        /// Appends the info without checking for duplicates or null.
        /// </summary>
        public void AddDirectoryInfo(AndroidDirectoryInfo info)
        {
            DirectoryInfos.Add(info);
        }

        /// <summary>
        /// Diagnostic summary. For example, two paths and three directories give
        /// "WABDataType:&lt;type&gt; Path cout:2 Dir count:3".
        /// </summary>
        public override string ToString()
        {
            return $"WABDataType:{WABDataType} Path cout:{Path.Count} Dir count:{DirectoryInfos.Count}";
        }
    }
}
