/*
 * Holds the shared state of the scan view model: scan progress counters and a one-second timer,
 * task and cancellation handles for analysis, per-category result collections, selection lists,
 * check states and dialog references. Eight data categories (pictures, video, audio, documents,
 * call history, contacts, messages and message attachments) repeat one pattern: a display
 * collection, a DataFileClassification with its own deleted, existing and all lists, count totals,
 * and nullable checked and selected states. Picture, video and Mms paths go into ConcurrentQueue
 * instances, so one thread can enqueue while another dequeues without a lock. The three
 * per-instance lock objects, the static timer lock and the static semaphore are the
 * synchronization primitives declared for the class. Field initializers set every value shown here
 * before any constructor body runs.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AppService.Core;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UltData_Android.Functions.DeleteDataRecover.Models;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts null, so any code that reads it before it is assigned must handle the null case.
        /// </summary>
        private thumbnaildecoder.CacheDecoder decoderThumb = null;
        /// <summary>
        /// Starts false; a fresh instance begins with no stop request recorded.
        /// </summary>
        private bool isClickStop = false;
        /// <summary>
        /// Defaults to Finish before any scan has run, so reading it early yields Finish rather
        /// than an unset enum value.
        /// </summary>
        private ScanCompleteType _scanCompleteType = ScanCompleteType.Finish;
        /// <summary>
        /// Declared as double, so sizes keep fractions and any division with getCacheSize avoids
        /// integer truncation.
        /// </summary>
        private double totleCacheSize = 0;
        private double getCacheSize = 0;
        /// <summary>
        /// Both file counters start at zero for every new instance and only change when other code
        /// assigns them.
        /// </summary>
        private int pullFileCount = 0;
        private int totleFilesCount = 0;
        //显示扫描进度计时器
        private System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000);
        /// <summary>
        /// Static, so one lock object is shared by every ScanDataViewModel instance, and locking on
        /// it serializes that code across all of them, not just within one. Readonly keeps the
        /// reference from being swapped while a thread holds the lock.
        /// </summary>
        private static readonly object _timerLocker = new object();
        //分析数据的线程
        private List<Task> listTasks = new List<Task>();
        /// <summary>
        /// Null until an analysis task is started, so any code that waits on it or checks its state
        /// must test for null first.
        /// </summary>
        private Task analysisDataTask = null;
        /// <summary>
        /// Null until created; a CancellationTokenSource that has been cancelled stays cancelled,
        /// so a later run needs a new instance, and the source is IDisposable.
        /// </summary>
        private CancellationTokenSource analysisDataCts = null;
        //是否激活
        private bool isActivate = false;
        //待分析数据的路径列表
        private List<string> localSavePaths = new List<string>();
        //可用的路径列表
        private List<CachePathFileInfo> availablePaths = new List<CachePathFileInfo>();
        // 已选中的数据库文件
        private List<MoreDataFileInfo> selectedDataFile = new List<MoreDataFileInfo>();
        // 已选中的数据库文件
        private List<string> selectedConactDataFile = new List<string>();
        //分析失败的数据，重新分析时使用
        private List<MoreDataFileInfo> failedDataFile = null;
        // 扫描失败是重新尝试
        private bool isTryAgain = false;
        /// <summary>
        /// Static and shared by all instances: initial count 1 lets one caller enter at once, and
        /// maximum 2 caps the count, so a Release that would push it past 2 throws
        /// SemaphoreFullException.
        /// </summary>
        static private Semaphore sema = new Semaphore(1, 2);//允许调用的信号量

        //  检查手机上的数据时需要判断勾选情况
        private List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
        //析获取到的SD卡根路径
        private List<string> sdPathList = new List<string>();
        // Pictures多个路径时的页面数据展示记数，判断已经展示完毕的路径
        private int visibCount = 0;

        // 导出数据是否已被手动停止（手机未正常拔掉的情况会用到这个字段）
        private bool stopExport = false;
        // 导出数据不同意时的对话框
        private DataExportDialog dialogNo = null;
        // 导出数据正在导出的对话框
        private DataExportDialog dialog = null;

        #region 接口形式的导出数据开始
        //导出的文件记数，用数据库数据的导出假进度时，如果没接口，则赋值为-1进行区分；有接口的话定时获取进度即可
        private int exportedCount = -1;
        #endregion

        #region 视频、图片相关
        // 图片路径计数器
        private int countStr = 1;
        // 开始分析相册图片
        private bool startAnalysisPicture = false;
        /// <summary>
        /// These three flags start false while the two below start true, so code that tests them
        /// sees different defaults within the same group.
        /// </summary>
        private bool getAudioJson = false;
        private bool getDocumentJson = false;
        private bool taskIsComplete = false;
        /// <summary>
        /// Starts true, unlike most flags in this region.
        /// </summary>
        private bool callPicVideoBack = true;
        private bool contractCallback = true;
        // 图片路径对象列表
        private List<SizeStringPathKey> picturePathKeys = new List<SizeStringPathKey>();
        // 保存所有图片路径的队列
        private ConcurrentQueue<string> _pictureInfo = new ConcurrentQueue<string>();

        // 视频路径对象列表
        private List<SizeStringPathKey> videoPathKeys = new List<SizeStringPathKey>();
        // 保存所有视频路径的队列
        private ConcurrentQueue<string> _videoInfo = new ConcurrentQueue<string>();

        // Mms路径对象列表
        private List<SizeStringPathKey> mmsPathKeys = new List<SizeStringPathKey>();
        // 保存所有Mms路径的队列
        private ConcurrentQueue<string> _mmsInfo = new ConcurrentQueue<string>();

        // 联系人路径对象列表
        private List<SizeStringPathKey> contactPathKeys = new List<SizeStringPathKey>();

        /// <summary>
        /// An independent list from the contact path keys above; it starts empty.
        /// </summary>
        private List<MoreDataFileInfo> contactExitName = new List<MoreDataFileInfo>();
        // 避免重复复制文件
        private int aviTempCount = 0;
        /// <summary>
        /// Each video container format has its own counter starting at zero, so changing one
        /// format's count leaves the others unchanged.
        /// </summary>
        private int flvTempCount = 0;
        private int mkvTempCount = 0;
        private int movTempCount = 0;
        private int mp4TempCount = 0;
        private int swfTempCount = 0;
        private int vobTempCount = 0;
        private int webmTempCount = 0;
        private int wmvTempCount = 0;
        #endregion
        #region 通话记录、您可能感兴趣内容
        /// <summary>
        /// The three title numbers start at zero and are separate per category.
        /// </summary>
        private int callTitleNumber = 0;
        private int messageTitleNumber = 0;
        /// <summary>
        /// Contacts have their own counter, apart from the call and message counters above.
        /// </summary>
        private int contactsTitleNumber = 0;
        // 通话记录分析超时时间记数
        private int countTrueTime = 300;
        // 记录扫描完成的时间
        private int scanFinishTime = 0;
        /// <summary>
        /// Starts as string.Empty until a scan assigns it.
        /// </summary>
        private string scanSearilKey = string.Empty;
        // 控制通话记录是否执行结束
        private bool isOverCall = true;
        #endregion
        #region adb断开连接
        /// <summary>
        /// The two device counters start at zero and are tracked separately for the click path and
        /// the start path.
        /// </summary>
        private int unBugClickToDeviceCount = 0;
        private int unBugStartToDeviceCount = 0;
        /// <summary>
        /// Both strings start empty and are separate fields, so setting one does not affect the
        /// other.
        /// </summary>
        private string newContactisClick1 = string.Empty;
        private string newContactisClick = string.Empty;
        /// <summary>
        /// Starts empty until assigned.
        /// </summary>
        private string tips = string.Empty;
        /// <summary>
        /// 后台必要控制数据，保证只取一次stop数据执行删除即可
        /// </summary>
        List<AdbStopInfo> _stopDataFile = new List<AdbStopInfo> { new AdbStopInfo("stop", "xxx") };
        /// <summary>
        /// Plain int counter starting at zero.
        /// </summary>
        private int _reConnectSDK = 0;

        /// <summary>
        /// 作为判断adb断开连接后恢复手机中的数据最后数据总量使用
        /// </summary>
        private int recoverySounts = 0;

        /// <summary>
        /// Starts false, so a new instance assumes the device is connected until code sets it.
        /// </summary>
        private bool _isDisconnectDevice = false;
        #endregion

        #region MyRegion
        /// <summary>
        /// HashSet keeps each path once: adding a path that is already present is ignored, and the
        /// default string comparer matches paths ordinally and case-sensitively.
        /// </summary>
        private HashSet<string> tempAudioPath = new HashSet<string>();
        /// <summary>
        /// Separate set from the audio one, so a path added here does not count as present in
        /// tempAudioPath.
        /// </summary>
        private HashSet<string> tempVideoPath = new HashSet<string>();

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool isUninitDeviceNetServerApp = false;
        
        /// <summary>
        /// Instance fields, unlike the static _timerLocker, so these locks only serialize work
        /// within one view model. A separate object per category lets SMS, video and photo sections
        /// be guarded without blocking each other.
        /// </summary>
        private object _lockSms = new object();
        /// <summary>
        /// Video's own lock object, independent of the SMS and photo locks.
        /// </summary>
        private object _lockVideo = new object();
        /// <summary>
        /// Photo's own lock object, independent of the SMS and video locks.
        /// </summary>
        private object _lockPhoto = new object();
        #endregion
        #region --------------常量部分
        // 只是查看升级弹框
        private bool isLookBuyDoalog = true;
        // 是否激活了
        private bool _isRegistered = false;
        // 视频扫描完成否
        private bool _isOverVideo = true;
        // 图片扫描完成否
        private bool _isOverPhoto = true;
        // 短信扫描完成否
        private bool _isOverSms = true;
        // 停止按钮是否可点击
        private bool isCanClickStop = true;
        // 是否显示联系人界面
        private bool isShowContact = true;
        // 过滤功能是否在createpage展示后才出现
        private bool isShowFilterLater = false;
        // 导出的数量
        private int dialogExportCount = 0;
        // 首次选中的类型
        private int firstSelectedTbTyle = 0;
        // 搜索按钮是否点击
        private bool isClickSearch = false;
        // 扫描完成了否
        private bool isScaningComplete = false;
        // 搜索条件改变否
        private bool isSearchKey = false;
        // 读出的设备型号
        private string deviceModel = string.Empty;
        // 发送超时了 发送的次数
        int failedTimeOut;
        // 上一次的文件数量
        int oldPullFileNumber;
        /// <summary>
        /// Like failedTimeOut and oldPullFileNumber above, it has no initializer and so starts at
        /// zero, the default for an int field.
        /// </summary>
        int _hasSendTimeOutGa;
        /// <summary>
        /// Null until a dialog is created, so callers must check before closing or reusing it.
        /// </summary>
        UltData_Android.Themes.Controls.YesNoMessageDialogCustom yesokMessageDialogs = null;
        #endregion


        #region ---------------进度值、滚动条展示ViewModel
        // 扫描数据的进度值
        private double valueProgress = 0;
        // 记录扫描所用时间代码是否继续执行
        private int timeValue = 0;
        #endregion

        #region ---------------总数、已删除、已导出Model
        // 总数
        private int currentCountTotal = 0;
        // 已删除
        private int deletedCountTotal = 0;
        // 已导出
        private int exitCountTotal = 0;
        #endregion

        #region ---------------联系人Model
        // 联系人数据展示
        private int contactsCountTotal = 0;
        // 联系人搜索总数据
        private int contactsSearchCountTotal = 0;
        // 联系人的Checked状态
        private bool? contactsCheckState = false;
        // 联系人选中的状态
        private bool? contactsSelectedState = false;
        // 通过搜索词汇代码模糊搜索号码所需异常模块
        private string trimKeyWord = string.Empty;
        /// <summary>
        /// Starts with the same value as trimKeyWord, so the two compare equal until one of them is
        /// changed.
        /// </summary>
        private string oldTrimKeyWord = string.Empty;
        #endregion

        #region ---------------短信Model
        // 短信数据展示
        private int messageCountTotal = 0;
        // 短信搜索总数据
        private int messageSearchCountTotal = 0;
        // 短信的Checked状态
        private bool? messageCheckState = false;
        // 短信选中的状态
        private bool? messageSelectedState = false;
        #endregion

        #region ---------------短信附件Model
        // 短信附件数据展示
        private int messageFileCountTotal = 0;
        // 短信附件搜索总数据
        private int messageFileSearchCountTotal = 0;
        // 短信附件的Checked状态
        private bool? messageFileCheckState = false;
        // 短信附件选中的状态
        private bool? messageFileSelectedState = false;
        #endregion

        #region ---------------通话记录Model
        // 通话记录数据展示
        private int callHistoryCountTotal = 0;
        // 通话记录搜索总数据
        private int callHistorySearchCountTotal = 0;
        // 通话记录的Checked状态
        private bool? callHistoryCheckState = false;
        // 通话记录选中的状态
        private bool? callHistorySelectedState = false;
        #endregion

        #region ---------------相册Model
        // 相册数据展示
        private int pictureCountTotal = 0;
        // 相册搜索总数据
        private int pictureSearchCountTotal = 0;
        // 相册的Checked状态
        private bool? pictureCheckState = false;
        // 相册选中的状态
        private bool? pictureSelectedState = false;
        #endregion

        #region ---------------视频Model
        // 视频数据展示
        private int videoCountTotal = 0;
        // 视频搜索总数据
        private int videoSearchCountTotal = 0;
        // 视频的Checked状态
        private bool? videoCheckState = false;
        // 视频选中的状态
        private bool? videoSelectedState = false;
        #endregion

        #region ---------------音频Model
        // 音频数据展示
        private int audioCountTotal = 0;
        // 音频搜索总数据
        private int audioSearchCountTotal = 0;
        // 音频的Checked状态
        private bool? audioCheckState = false;
        // 音频选中的状态
        private bool? audioSelectedState = false;
        #endregion

        #region ---------------文档Model
        // 文档数据展示
        private int documentCountTotal = 0;
        // 文档搜索总数据
        private int documentSearchCountTotal = 0;
        // 文档的Checked状态
        private bool? documentCheckState = false;
        // 文档选中的状态
        private bool? documentSelectedState = false;
        #endregion

        #region ---------------全部数据Model
        // 全部数据数据展示
        private int allDataCountTotal = 0;
        // 全部数据的Checked状态
        private bool? allDataCheckState = false;
        #endregion

        // 当前Tab按钮选中的型号，每个按钮对应一个数字型号【用于查看全角数据】
        private int currentTbSelectedInfoType = 0;
        // 过滤条件下拉框选项对应的型号
        private string currentComboxType = "all";
        // 联系人按设备搜索字段
        private string searchKeyword = string.Empty;

        #region ---------------图片列表集合信息
        // 存放图片
        private AsyncObservableCollection<MoreDataFileInfo> pictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// The object initializer gives each classification three new, distinct lists, so the
        /// deleted, existing and all views never share one list instance, and no two classification
        /// fields share lists either.
        /// </summary>
        private DataFileClassification pictureClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------视频列表集合信息
        // 存放视频
        private AsyncObservableCollection<MoreDataFileInfo> videoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Video gets its own three lists, so clearing or filling it never touches the picture
        /// lists.
        /// </summary>
        private DataFileClassification videoClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------音频列表集合信息
        // 存放音频
        private AsyncObservableCollection<MoreDataFileInfo> audioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Audio classification with its own three separate lists.
        /// </summary>
        private DataFileClassification audioClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------文档列表集合信息
        // 存放文档
        private AsyncObservableCollection<MoreDataFileInfo> documentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Document classification, built the same way with three separate lists.
        /// </summary>
        private DataFileClassification documentClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------通话记录列表集合信息
        // 存放通话记录
        private AsyncObservableCollection<MoreDataFileInfo> callHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Call history classification with its own deleted, existing and all lists.
        /// </summary>
        private DataFileClassification callHistoryClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------联系人列表集合信息
        // 存放联系人
        private AsyncObservableCollection<MoreDataFileInfo> contactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Contacts have two classifications, this one and contactsClassificationTemp below, each
        /// with distinct list instances, so changes to one list do not appear in the other.
        /// </summary>
        private DataFileClassification contactsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        // 保存初始化后的数据，作为存放搜索快照使用
        private DataFileClassification contactsClassificationTemp = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------短信列表集合信息
        // 存放短信信息
        private AsyncObservableCollection<MoreDataFileInfo> messageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        // 展示用户的分组情况
        private string messageMemberDetail = string.Empty;
        // 点击短信类型，显示短信详情时的数据源
        private AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
        /// <summary>
        /// Message classification with three separate lists, independent of the message attachment
        /// classification below.
        /// </summary>
        private DataFileClassification messageClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------短信附件列表集合信息
        // 存放短信携带的附件信息
        private AsyncObservableCollection<MoreDataFileInfo> messageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        /// <summary>
        /// Message attachment classification with its own three lists.
        /// </summary>
        private DataFileClassification messageFileClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------搜索有关列表集合信息
        // 存放搜索时的数据
        private DataFileClassification searchClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<MoreDataFileInfo>(),
            ExistDataFileInfos = new List<MoreDataFileInfo>(),
            AllDataFileInfos = new List<MoreDataFileInfo>()
        };
        #endregion

        #region ---------------搜索有关记数区分如联系人被选中的数量
        // 联系人选中列表
        private List<MoreDataFileInfo> ContactsSelectCount = new List<MoreDataFileInfo>();
        // 联系人删除选中列表
        private List<MoreDataFileInfo> ContactsSelectDeletedCount = new List<MoreDataFileInfo>();
        // 短信选中列表
        private List<MoreDataFileInfo> MessagesSelectCount = new List<MoreDataFileInfo>();
        // 附件选中列表
        private List<MoreDataFileInfo> MessageFileSelectCount = new List<MoreDataFileInfo>();
        // 通话记录选中列表
        private List<MoreDataFileInfo> CallHistorySelectCount = new List<MoreDataFileInfo>();
        // 图片选中列表
        private List<MoreDataFileInfo> PictureSelectCount = new List<MoreDataFileInfo>();
        // 视频选中列表
        private List<MoreDataFileInfo> VideoSelectCount = new List<MoreDataFileInfo>();
        // 音频选中列表
        private List<MoreDataFileInfo> AudioSelectCount = new List<MoreDataFileInfo>();
        // 文档选中列表
        private List<MoreDataFileInfo> DocumentsSelectCount = new List<MoreDataFileInfo>();
        #endregion

        //断开连接判断字段
        private bool isUndevice = false;
        /// <summary>
        /// Starts true, unlike the other flags near it, so the first pass through code that tests
        /// it sees true.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Null until an OK dialog is created and assigned.
        /// </summary>
        UltData_Android.Themes.Controls.OkMessageDialogCustom okMessageDialog = null;
    }
}
