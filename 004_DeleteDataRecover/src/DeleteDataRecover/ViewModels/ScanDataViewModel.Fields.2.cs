/*
 * Declares the instance state of the scan view model as field initializers only, so every value
 * here is set before any constructor body of the class runs. The fields fall into groups: a
 * one-second timer and a task list, several string and path lists, nullable check flags paired per
 * data category, and, for each category, a collection of file entries next to a classification
 * whose deleted, existing and all lists start empty. Separate per-category lists hold selected
 * entries, and one static lock object is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;


using AppService;
using AppService.Core;
using DeleteDataRecover.Models;
using System.Timers;
using TSystemCore.Core;
using Microsoft.Win32;
using UltData_Android.UserManager;
using UltData_Android.Properties;
using Recover;
using TSystemCore.Data;
using TSUI_Win32;
using System.Threading.Tasks;
using SDataCloudTrans;
using RTrans.ViewModels;
using TSUI_Win32.Common;
using UltData_Android.Themes;
using LogClass;
using UGitHubUpdater.Core;
namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Fully qualified because both System.Threading and System.Timers are imported and each
        /// declares a Timer type, so the bare name would be ambiguous and fail to compile. The
        /// argument is the interval in milliseconds, so once started, Elapsed fires every second;
        /// by default it repeats and is raised on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000);
        List<Task> listTasks = new List<Task>();

        List<string> localSavePaths = new List<string>();
        List<CachePathFileInfo> availablePaths = new List<CachePathFileInfo>();
       
        List<MoreDataFileInfo> selectedDataFile = new List<MoreDataFileInfo>();

        List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
        List<string> sdPathList = new List<string>();
        /// <summary>
        /// Starts at -1 rather than 0, so a comparison against 0 or any positive count will not
        /// match until a value is assigned.
        /// </summary>
        private int exportedCount = -1;
        private int countStr = 1;
        private bool callPicVideoBack = true;
        private int countTrueTime = 300;
        private string scanSearilKey = String.Empty;
        List<SizeStringPathKey> picturePathKeys = new List<SizeStringPathKey>();
        List<SizeStringPathKey> videoPathKeys = new List<SizeStringPathKey>();
        List<SizeStringPathKey> mmsPathKeys = new List<SizeStringPathKey>();
        List<SizeStringPathKey> contactPathKeys = new List<SizeStringPathKey>();
        /// <summary>
        /// Starts true, so the stop action is allowed before any code clears it.
        /// </summary>
        private bool isCanClickStop = true;

        /// <summary>
        /// Starts empty. The nullable flags below come in pairs per category, one named Check and
        /// one named Selected, all starting false; bool? also admits null, so code reading them
        /// must handle three values, not two.
        /// </summary>
        private string deviceModel = String.Empty;
        // 联系人选中
        private bool? contactsCheckState = false;
        // 联系人选中状态
        private bool? contactsSelectedState = false;
        // 短信选中
        private bool? messageCheckState = false;
        // 短信选中状态
        private bool? messageSelectedState = false;
        // 短信附件选中
        private bool? messageFileCheckState = false;
        // 短信附件状态
        private bool? messageFileSelectedState = false;
        // 通话记录选中
        private bool? callHistoryCheckState = false;
        // 通话记录选中状态
        private bool? callHistorySelectedState = false;
        // 图片选中
        private bool? pictureCheckState = false;
        // 图片选中状态
        private bool? pictureSelectedState = false;
        // 视频选中
        private bool? videoCheckState = false;
        // 视频选中状态
        private bool? videoSelectedState = false;
        // 音频选中
        private bool? audioCheckState = false;
        // 音频选中状态
        private bool? audioSelectedState = false;
        // 文档选中
        private bool? documentCheckState = false;
        // 文档选中状态
        private bool? documentSelectedState = false;
        // 全部数据选中
        private bool? allDataCheckState = false;
        /// <summary>
        /// Starts as the literal "all", and searchKeyword starts empty, so code comparing against
        /// these sees that value and an empty keyword before the user changes either.
        /// </summary>
        private string currentComboxType = "all";
        private string searchKeyword = string.Empty;
         /// <summary>
         /// Static, so one lock object is shared by all ScanDataViewModel instances; anything
         /// locking on it serializes across every instance, not just within one.
         /// </summary>
         private static readonly object _timerLocker = new object();
        #region 数据集合
        /// <summary>
        /// Each category below pairs a collection of entries with a DataFileClassification whose
        /// three lists are created here. The classification and its lists are therefore non-null
        /// from construction, and the first code to add to or read them needs no null check.
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> pictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification pictureClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> videoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification videoClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> audioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification audioClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> documentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification documentClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> callHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification callHistoryClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> contactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification contactsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        /// <summary>
        /// Messages carry two extra fields beyond the shared pattern: a detail string and a
        /// collection of SelecteMessageDetail items, no other category has such fields.
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> messageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private string messageMemberDetail = string.Empty;
        private AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
        private DataFileClassification messageClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };


        private AsyncObservableCollection<MoreDataFileInfo> messageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        private DataFileClassification messageFileClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(), AllDataFileInfos = new List<MoreDataFileInfo>()
        };

        /// <summary>
        /// 搜索数据
        /// </summary>
        private DataFileClassification searchClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        /// <summary>
        /// Starts true and, as a plain field, stays true until some code sets it.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Both keyword fields start empty, so they compare equal until one of them is assigned.
        /// </summary>
        private string trimKeyWord = string.Empty;
        private string oldTrimKeyWord = string.Empty;
        #endregion

        #region 统计选中总数
        /// <summary>
        /// One list per category, kept apart from the classification lists and starting empty. The
        /// region title speaks of totals, but each field holds MoreDataFileInfo entries, so a total
        /// comes from a list's Count.
        /// </summary>
        List<MoreDataFileInfo> ContactsSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> MessagesSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> MessageFileSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> CallHistorySelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> PictureSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> VideoSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> AudioSelectCount = new List<MoreDataFileInfo>();
        List<MoreDataFileInfo> DocumentsSelectCount = new List<MoreDataFileInfo>();
        #endregion
    }

}
