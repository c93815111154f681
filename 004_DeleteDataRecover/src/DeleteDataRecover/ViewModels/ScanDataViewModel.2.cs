/*
 * Holds the scan screen's state for eight data categories (contacts, messages, message
 * attachments, call history, pictures, videos, audio and documents). Each category has a total
 * count, a search-result count, two nullable check flags, an item collection and a classification
 * object. Every settable property stores its backing field and then raises a change notification
 * under its own name. OnActivate clears the path lists, builds and initialises a new CacheDecoder,
 * calls IntiData to reset counters and flags, and reads the device details. OnViewLoaded then
 * starts ChangeProgress on a background task, gated by the isFirstLoad flag that IntiData sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppService;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Models;
using AndroidProc;
using AppService.Message;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// 链接服务
        /// </summary>
        private ConnectionService _conService;
        /// <summary>
        /// 扫描文件等缩略图解析接口
        /// </summary>
        private CacheDecoder decoderThumb;
        /// <summary>
        /// 标记是否点击了停止扫描
        /// </summary>
        private bool isClickStop;
        /// <summary>
        /// 所有缓存文件的总大小
        /// </summary>
        private double totleCacheSize;
        /// <summary>
        /// 获取碎片文件的总大小
        /// </summary>
        private double getCacheSize;
        /// <summary>
        /// 缓存文件数量
        /// </summary>
        private int pullFileCount;
        /// <summary>
        /// 缓存文件总数量（文件信息json 有）
        /// </summary>
        private int totleFilesCount;
        /// <summary>
        /// 数据分析任务
        /// </summary>
        private Task analysisDataTask;
        /// <summary>
        /// 控制数据分析任务中止
        /// </summary>
        private CancellationTokenSource analysisDataCts;
        /// <summary>
        /// Taken from analysisDataCts each time ChangeProgress starts a scan. The analysis task is
        /// started with this token, and OnDeactivate cancels its source so the task returns without
        /// setting the completion flags.
        /// </summary>
        private CancellationToken analysisDataToken;
        /// <summary>
        /// 解析失败的文件
        /// </summary>
        private List<MoreDataFileInfo> failedDataFile;
        /// <summary>
        /// 入库失败的时候，重试
        /// </summary>
        private bool isTryAgain;
        /// <summary>
        /// 解析磁盘碎片文件结果，可视化处理数据
        /// </summary>
        private int visibCount;
        /// <summary>
        /// 停止导出防止报错
        /// </summary>
        private bool stopExport;
        private DataExportDialog dialogNo;
        private DataExportDialog dialog;
        /// <summary>
        /// 标记应用文件是否加载路径，用于加载缩略图
        /// </summary>
        private bool startAnalysisPicture;
        /// <summary>
        /// Reset to false by IntiData. ChangeProgress sets it true at once when audio is not among
        /// the requested types; otherwise it is set only after every path task has finished without
        /// cancellation.
        /// </summary>
        private bool getAudioJson;
        /// <summary>
        /// Follows the same rule as getAudioJson, applied to the document type.
        /// </summary>
        private bool getDocumentJson;
        /// <summary>
        /// Set true as the last step of the analysis task in ChangeProgress, after both JSON flags.
        /// It stays false when that task is cancelled or a subtask throws, and IntiData clears it.
        /// </summary>
        private bool taskIsComplete;
        /// <summary>
        /// These three counters are set to zero by IntiData on every activation.
        /// </summary>
        private int callTitleNumber;
        private int messageTitleNumber;
        private int contactsTitleNumber;

        /// <summary>
        /// 磁盘碎片扫描时间，扫瞄时间最长5分钟
        /// </summary>
        private int scanFinishTime;
        /// <summary>
        /// 从底部状态栏的断开连接切换到选择设备界面
        /// </summary>
        public bool IsCanClickStop
        {
            // Cleared, together with setting isClickStop, when the scan is stopped early by a disk
            // error in ChangeProgress or by a permission state in HandleAuthorizeStatus. IntiData
            // sets it back to true.
            get { return isCanClickStop; }
            set
            {
                isCanClickStop = value;
                // The name passed must match the property name exactly, as in every setter here; a
                // misspelled name raises a notification that no binding listens for, and the view
                // keeps the old value. The notification fires even when the new value equals the
                // old one.
                NotifyOfPropertyChange("IsCanClickStop");
            }
        }

        /// <summary>
        /// OnDeactivate calls UninitDeviceNetServerApp on the server SDK only while this is false,
        /// then sets it back to false. IntiData also resets it.
        /// </summary>
        private bool isUninitDeviceNetServerApp;

        /// <summary>
        /// Nine per-container video counters, all reset to zero by IntiData whenever the view is
        /// activated.
        /// </summary>
        private int aviTempCount;
        private int flvTempCount;
        private int mkvTempCount;
        private int movTempCount;
        private int mp4TempCount;
        private int swfTempCount;
        private int vobTempCount;
        private int webmTempCount;
        private int wmvTempCount;

        /// <summary>
        /// 导出失败是否显示筛选界面
        /// </summary>
        public bool IsShowFilterLater
        {
            get { return isShowFilterLater; }
            set
            {
                isShowFilterLater = value;
                NotifyOfPropertyChange("IsShowFilterLater");
            }
        }
        /// <summary>
        /// 导出
        /// </summary>
        public int DialogExportCount
        {
            get { return dialogExportCount; }
            set { dialogExportCount = value; NotifyOfPropertyChange("DialogExportCount"); }
        }
        public double ExportValue
        {
            get { return exportValue; }
            set { exportValue = value; NotifyOfPropertyChange("ExportValue"); }
        }
        /// <summary>
        /// Counts tab selections rather than holding a type. The CurrentTbSelectedInfoType setter
        /// increments it on every assignment, and OnActivate resets it to 0. Example: after
        /// activation, choosing one tab and then another leaves it at 2.
        /// </summary>
        public int FirstSelectedTbType
        {
            get { return firstSelectedTbTyle; }
            set
            {
                firstSelectedTbTyle = value;
                NotifyOfPropertyChange("FirstSelectedTbType");
            }
        }
        /// <summary>
        /// 搜索确认按钮被点击
        /// </summary>
        public bool IsClickSearch
        {
            get { return isClickSearch; }
            set { isClickSearch = value; NotifyOfPropertyChange("IsClickSearch"); }
        }
        /// <summary>
        /// 是否扫描完成
        /// </summary>
        public bool IsScaningComplete
        {
            get { return isScaningComplete; }
            set { isScaningComplete = value; NotifyOfPropertyChange("IsScaningComplete"); }
        }
        /// <summary>
        /// 搜索中的标识
        /// </summary>
        public bool IsSearchKey
        {
            get { return isSearchKey; }
            set { isSearchKey = value; NotifyOfPropertyChange("IsSearchKey"); }
        }
        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceModel
        {
            // OnActivate first clears this to an empty string and fills it only when a current
            // device exists.
            get { return deviceModel; }
            set { deviceModel = value; NotifyOfPropertyChange("DeviceModel"); }
        }
        /// <summary>
        /// 扫描的进度数据
        /// </summary>
        public double ValueProgress
        {
            get { return valueProgress; }
            set
            {
                // IntiData starts the progress at 0.01 rather than 0.
                valueProgress = value;
                NotifyOfPropertyChange("ValueProgress");
            }
        }

        public int TimeValue
        {
            get { return timeValue; }
            set { timeValue = value; NotifyOfPropertyChange("TimeValue"); }
        }
        /// <summary>
        /// 预计剩余时间
        /// </summary>
        public TimeSpan RemainTime
        {
            // OnActivate sets this to 300 seconds (0:05:00), and ChangeProgress sets it again from
            // countTrueTime, which OnActivate also sets to 300.
            get { return remainTime; }
            set { remainTime = value; NotifyOfPropertyChange("RemainTime"); }
        }

        /// <summary>
        /// 联系人总数量
        /// </summary>
        public int ContactsCountTotal
        {
            get { return contactsCountTotal; }
            set
            {
                contactsCountTotal = value;
                NotifyOfPropertyChange("ContactsCountTotal");
            }
        }

        /// <summary>
        /// 搜索结果联系人数量
        /// </summary>
        public int ContactsSearchCountTotal
        {
            get { return contactsSearchCountTotal; }
            set
            {
                contactsSearchCountTotal = value;
                NotifyOfPropertyChange("ContactsSearchCountTotal");
            }
        }

        /// <summary>
        /// Nullable, so it can hold null as a third state besides true and false. IntiData resets
        /// every check and selected state of every category to false.
        /// </summary>
        public bool? ContactsCheckState
        {
            get { return contactsCheckState; }
            set
            {
                contactsCheckState = value;
                NotifyOfPropertyChange("ContactsCheckState");
            }
        }

        public bool? ContactsSelectedState
        {
            get { return contactsSelectedState; }
            set
            {
                contactsSelectedState = value;
                NotifyOfPropertyChange("ContactsSelectedState");
            }
        }
        /// <summary>
        /// 短信总个数
        /// </summary>
        public int MessageCountTotal
        {
            get { return messageCountTotal; }
            set
            {
                messageCountTotal = value;
                NotifyOfPropertyChange("MessageCountTotal");
            }
        }

        /// <summary>
        /// 搜索短信结果
        /// </summary>
        public int MessageSearchCountTotal
        {
            get { return messageSearchCountTotal; }
            set
            {
                messageSearchCountTotal = value;
                NotifyOfPropertyChange("MessageSearchCountTotal");
            }
        }

        public bool? MessageCheckState
        {
            get { return messageCheckState; }
            set
            {
                messageCheckState = value;
                NotifyOfPropertyChange("MessageCheckState");
            }
        }

        public bool? MessageSelectedState
        {
            get { return messageSelectedState; }
            set
            {
                messageSelectedState = value;
                NotifyOfPropertyChange("MessageSelectedState");
            }
        }

        /// <summary>
        /// 短信附件的总数
        /// </summary>
        public int MessageFileCountTotal
        {
            get { return messageFileCountTotal; }
            set
            {
                messageFileCountTotal = value;
                NotifyOfPropertyChange("MessageFileCountTotal");
            }
        }

        /// <summary>
        /// 短信附件的搜索总数
        /// </summary>
        public int MessageFileSearchCountTotal
        {
            get { return messageFileSearchCountTotal; }
            set
            {
                messageFileSearchCountTotal = value;
                NotifyOfPropertyChange("MessageFileSearchCountTotal");
            }
        }

        public bool? MessageFileCheckState
        {
            get { return messageFileCheckState; }
            set
            {
                messageFileCheckState = value;
                NotifyOfPropertyChange("MessageFileCheckState");
            }
        }

        public bool? MessageFileSelectedState
        {
            get { return messageFileSelectedState; }
            set
            {
                messageFileSelectedState = value;
                NotifyOfPropertyChange("MessageFileSelectedState");
            }
        }

        /// <summary>
        /// 通话记录总数
        /// </summary>
        public int CallHistoryCountTotal
        {
            get { return callHistoryCountTotal; }
            set
            {
                callHistoryCountTotal = value;
                NotifyOfPropertyChange("CallHistoryCountTotal");
            }
        }

        /// <summary>
        /// 搜索通话记录的数量
        /// </summary>
        public int CallHistorySearchCountTotal
        {
            get { return callHistorySearchCountTotal; }
            set
            {
                callHistorySearchCountTotal = value;
                NotifyOfPropertyChange("CallHistorySearchCountTotal");
            }
        }

        public bool? CallHistoryCheckState
        {
            get { return callHistoryCheckState; }
            set
            {
                callHistoryCheckState = value;
                NotifyOfPropertyChange("CallHistoryCheckState");
            }
        }

        public bool? CallHistorySelectedState
        {
            get { return callHistorySelectedState; }
            set
            {
                callHistorySelectedState = value;
                NotifyOfPropertyChange("CallHistorySelectedState");
            }
        }

        /// <summary>
        /// 图片总数
        /// </summary>
        public int PictureCountTotal
        {
            get { return pictureCountTotal; }
            set
            {
                pictureCountTotal = value;
                NotifyOfPropertyChange("PictureCountTotal");
            }
        }

        /// <summary>
        /// 搜索图片的数量
        /// </summary>
        public int PictureSearchCountTotal
        {
            get { return pictureSearchCountTotal; }
            set
            {
                pictureSearchCountTotal = value;
                NotifyOfPropertyChange("PictureSearchCountTotal");
            }
        }

        public bool? PictureCheckState
        {
            get { return pictureCheckState; }
            set
            {
                pictureCheckState = value;
                NotifyOfPropertyChange("PictureCheckState");
            }
        }

        public bool? PictureSelectedState
        {
            get { return pictureSelectedState; }
            set
            {
                pictureSelectedState = value;
                NotifyOfPropertyChange("PictureSelectedState");
            }
        }

        /// <summary>
        /// 视频总数
        /// </summary>
        public int VideoCountTotal
        {
            get { return videoCountTotal; }
            set
            {
                videoCountTotal = value;
                NotifyOfPropertyChange("VideoCountTotal");
            }
        }

        /// <summary>
        /// 搜索视频的数量
        /// </summary>
        public int VideoSearchCountTotal
        {
            get { return videoSearchCountTotal; }
            set
            {
                videoSearchCountTotal = value;
                NotifyOfPropertyChange("VideoSearchCountTotal");
            }
        }

        public bool? VideoCheckState
        {
            get { return videoCheckState; }
            set
            {
                videoCheckState = value;
                NotifyOfPropertyChange("VideoCheckState");
            }
        }

        public bool? VideoSelectedState
        {
            get { return videoSelectedState; }
            set
            {
                videoSelectedState = value;
                NotifyOfPropertyChange("VideoSelectedState");
            }
        }

        /// <summary>
        /// 音频的总数
        /// </summary>
        public int AudioCountTotal
        {
            get { return audioCountTotal; }
            set
            {
                audioCountTotal = value;
                NotifyOfPropertyChange("AudioCountTotal");
            }
        }

        /// <summary>
        /// 搜索音频文件数量
        /// </summary>
        public int AudioSearchCountTotal
        {
            get { return audioSearchCountTotal; }
            set
            {
                audioSearchCountTotal = value;
                NotifyOfPropertyChange("AudioSearchCountTotal");
            }
        }

        public bool? AudioCheckState
        {
            get { return audioCheckState; }
            set
            {
                audioCheckState = value;
                NotifyOfPropertyChange("AudioCheckState");
            }
        }

        public bool? AudioSelectedState
        {
            get { return audioSelectedState; }
            set
            {
                audioSelectedState = value;
                NotifyOfPropertyChange("AudioSelectedState");
            }
        }

        /// <summary>
        /// 文档的总数
        /// </summary>
        public int DocumentCountTotal
        {
            get { return documentCountTotal; }
            set
            {
                documentCountTotal = value;
                NotifyOfPropertyChange("DocumentCountTotal");
            }
        }

        /// <summary>
        /// 搜索文档文件数量
        /// </summary>
        public int DocumentSearchCountTotal
        {
            get { return documentSearchCountTotal; }
            set
            {
                documentSearchCountTotal = value;
                NotifyOfPropertyChange("DocumentSearchCountTotal");
            }
        }

        public bool? DocumentCheckState
        {
            get { return documentCheckState; }
            set
            {
                documentCheckState = value;
                NotifyOfPropertyChange("DocumentCheckState");
            }
        }

        public bool? DocumentSelectedState
        {
            get { return documentSelectedState; }
            set
            {
                documentSelectedState = value;
                NotifyOfPropertyChange("DocumentSelectedState");
            }
        }

        /// <summary>
        /// 所有数据的总数量
        /// </summary>
        public int AllDataCountTotal
        {
            get { return allDataCountTotal; }
            set
            {
                allDataCountTotal = value;
                NotifyOfPropertyChange("AllDataCountTotal");
            }
        }

        public bool? AllDataCheckState
        {
            get { return allDataCheckState; }
            set
            {
                allDataCheckState = value;
                NotifyOfPropertyChange("AllDataCheckState");
            }
        }

        /// <summary>
        /// 记录tb标签current界面（导出和搜索）
        /// </summary>
        public int CurrentTbSelectedInfoType
        {
            get { return currentTbSelectedInfoType; }
            set
            {
                currentTbSelectedInfoType = value;
                // Incremented on every assignment, even when the same tab is assigned again. This
                // runs before this property's own notification, so observers of
                // FirstSelectedTbType are notified first.
                FirstSelectedTbType++;
                NotifyOfPropertyChange("CurrentTbSelectedInfoType");
            }
        }

        public string CurrentComboxType
        {
            get { return currentComboxType; }
            set
            {
                currentComboxType = value;
                NotifyOfPropertyChange("CurrentComboxType");
            }
        }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string SearchKeyword
        {
            get { return searchKeyword; }
            set
            {
                searchKeyword = value;
                NotifyOfPropertyChange("SearchKeyword");
            }
        }

        /// <summary>
        /// 图片信息的集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> PictureInfoFiles
        {
            get { return pictureInfoFiles; }
            set
            {
                // Assigning a new collection replaces the list bound to the view. OnDeactivate
                // relies on this, giving each category a fresh empty collection instead of
                // clearing the old one.
                pictureInfoFiles = value;
                NotifyOfPropertyChange("PictureInfoFiles");
            }
        }

        /// <summary>
        /// Getter-only, so the classification object is never replaced through this property;
        /// DeactivateInti empties its inner lists and zeroes its counts in place. It must be
        /// non-null before deactivation, because DeactivateInti reads its members without a null
        /// check.
        /// </summary>
        public DataFileClassification PictureClassification
        {
            get { return pictureClassification; }
        }

        /// <summary>
        /// 视频文件信息的集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> VideoInfoFiles
        {
            get { return videoInfoFiles; }
            set
            {
                videoInfoFiles = value;
                NotifyOfPropertyChange("VideoInfoFiles");
            }
        }

        public DataFileClassification VideoClassification
        {
            get { return videoClassification; }
        }

        /// <summary>
        /// 音频文件信息的集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> AudioInfoFiles
        {
            get { return audioInfoFiles; }
            set
            {
                audioInfoFiles = value;
                NotifyOfPropertyChange("AudioInfoFiles");
            }
        }

        public DataFileClassification AudioClassification
        {
            get { return audioClassification; }
        }

        /// <summary>
        /// 文档文件信息的集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> DocumentInfoFiles
        {
            get { return documentInfoFiles; }
            set
            {
                documentInfoFiles = value;
                NotifyOfPropertyChange("DocumentInfoFiles");
            }
        }

        public DataFileClassification DocumentClassification
        {
            get { return documentClassification; }
        }

        /// <summary>
        /// 通话记录的数据信息集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> CallHistoryInfoFiles
        {
            get { return callHistoryInfoFiles; }
            set
            {
                callHistoryInfoFiles = value;
                NotifyOfPropertyChange("CallHistoryInfoFiles");
            }
        }

        public DataFileClassification CallHistoryClassification
        {
            get { return callHistoryClassification; }
        }

        /// <summary>
        /// 联系人的数据信息集合
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> ContactsInfoFiles
        {
            get { return contactsInfoFiles; }
            set
            {
                contactsInfoFiles = value;
                NotifyOfPropertyChange("ContactsInfoFiles");
            }
        }

        public DataFileClassification ContactsClassification
        {
            get { return contactsClassification; }
        }

        /// <summary>
        /// 记录联系人选择的文件
        /// </summary>
        public MoreDataFileInfo SelectedContactsInfo
        {
            get { return selectedContactsInfo; }
            set
            {
                selectedContactsInfo = value;
                NotifyOfPropertyChange("SelectedContactsInfo");
            }
        }

        /// <summary>
        /// 短信默认的集合对象
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> MessageInfoFiles
        {
            get { return messageInfoFiles; }
            set
            {
                messageInfoFiles = value;
                NotifyOfPropertyChange("MessageInfoFiles");
            }
        }

        /// <summary>
        /// 短信界面显示对应的数据（发件人和收件人）
        /// </summary>
        public string MessageMemberDetail
        {
            get { return messageMemberDetail; }
            set
            {
                messageMemberDetail = value;
                NotifyOfPropertyChange("MessageMemberDetail");
            }
        }

        /// <summary>
        /// 记录短信选择的文件
        /// </summary>
        public MoreDataFileInfo SelectedMessageInfo
        {
            get { return selectedMessageInfo; }
            set
            {
                selectedMessageInfo = value;
                // Only a non-null item that carries chat detail updates the detail pane. For null,
                // or for an item without detail, MessageMemberDetail and ItemMessage keep the
                // previous conversation, although the selection itself still changes and is
                // announced.
                if (value != null && value.ChatMessageDetail != null)
                {
                    try
                    {
                        this.MessageMemberDetail = value.MessageMember;
                        // MessageMemberDetail is set before ItemMessage, so a failure while
                        // building the collection leaves the new member text paired with a null
                        // conversation.
                        ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>(value.ChatMessageDetail);
                    }
                    catch (Exception)
                    {
                        // On any exception the conversation list is set to null rather than left
                        // showing the previously selected message.
                        ItemMessage = null;
                    }
                }

                NotifyOfPropertyChange("SelectedMessageInfo");
            }
        }

        /// <summary>
        /// 对应短信的详细的对话
        /// </summary>
        public AsyncObservableCollection<SelecteMessageDetail> ItemMessage
        {
            get { return itemMessage; }
            set
            {
                itemMessage = value;
                NotifyOfPropertyChange("ItemMessage");
            }
        }

        public DataFileClassification MessageClassification
        {
            get { return messageClassification; }
        }

        /// <summary>
        /// 短信附件默认的集合对象
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> MessageFileInfoFiles
        {
            get { return messageFileInfoFiles; }
            set
            {
                messageFileInfoFiles = value;
                NotifyOfPropertyChange("MessageFileInfoFiles");
            }
        }

        public DataFileClassification MessageFileClassification
        {
            get { return messageFileClassification; }
        }

        /// <summary>
        /// Unlike the other classifications, this one has a setter that raises a notification, so
        /// it can be swapped for a new object. DeactivateInti clears whichever object it holds at
        /// that time.
        /// </summary>
        public DataFileClassification SearchClassification
        {
            get { return searchClassification; }
            set
            {
                searchClassification = value;
                NotifyOfPropertyChange("SearchClassification");
            }
        }

        /// <summary>
        /// 记录选择的导出筛选控件tb按钮的类型
        /// </summary>
        private int currentTbSelectedInfoType;

        /// <summary>
        /// 记录联系人选择的文件
        /// </summary>
        private MoreDataFileInfo selectedContactsInfo;

        /// <summary>
        /// 记录短信选择的文件
        /// </summary>
        private MoreDataFileInfo selectedMessageInfo;

        /// <summary>
        /// IntiData sets this true on each activation. OnViewLoaded clears it before calling
        /// ChangeProgress, so a later load of the same view does not start another scan until
        /// IntiData sets it again.
        /// </summary>
        private bool isFirstLoad;

        private string trimKeyWord;

        /// <summary>
        /// 扫描失败超时次数
        /// </summary>
        private int failedTimeOut;

        /// <summary>
        /// 上一次完成下载缓存文件的个数
        /// </summary>
        private int oldPullFileNumber;

        /// <summary>
        /// Reset to false by IntiData on each activation.
        /// </summary>
        private bool isUndevice;
        private OkMessageDialogCustom okMessageDialog;
        /// <summary>
        /// These three lists are cleared by OnActivate and OnDeactivate without null checks, so
        /// they must already exist before the view is first activated.
        /// </summary>
        private List<string> localSavePaths;
        private List<CachePathFileInfo> availablePaths;
        private List<string> sdPathList;
        /// <summary>
        /// IntiData sets this true. ChangeProgress clears it just before requesting photo or video
        /// data, so it stays true only when neither type is requested or the device serial is null.
        /// </summary>
        private bool callPicVideoBack;

        /// <summary>
        /// Seconds for the scan countdown: OnActivate sets 300, and ChangeProgress turns it into
        /// RemainTime, giving 0:05:00.
        /// </summary>
        private int countTrueTime;

        /// <summary>
        /// Set from the current device's serial in OnActivate. It keeps the previous device's
        /// serial when no device is present.
        /// </summary>
        private string scanSearilKey;
        private bool isCanClickStop;
        private string deviceModel;

        private bool isShowFilterLater;

        /// <summary>
        /// 导出数据发生的数量
        /// </summary>

        private int dialogExportCount;
        private double exportValue;

        private int firstSelectedTbTyle;
        private bool isClickSearch;
        private bool isScaningComplete;

        private bool isSearchKey;

        private double valueProgress;
        private int timeValue;
        private TimeSpan remainTime;
        private int contactsCountTotal;
        private int contactsSearchCountTotal;

        /// <summary>
        /// 联系人选项的全选状态
        /// </summary>

        private bool? contactsCheckState;
        private bool? contactsSelectedState;

        /// <summary>
        /// 短信总个数
        /// </summary>
        private int messageCountTotal;

        /// <summary>
        /// 搜索短信的总个数
        /// </summary>
        private int messageSearchCountTotal;

        /// <summary>
        /// 短信选项的全选状态
        /// </summary>
        private bool? messageCheckState;

        private bool? messageSelectedState;

        /// <summary>
        /// 短信附件的总个数
        /// </summary>
        private int messageFileCountTotal;

        /// <summary>
        /// 记录短信附件搜索的总个数
        /// </summary>
        private int messageFileSearchCountTotal;

        /// <summary>
        /// 短信附件选项的全选状态
        /// </summary>
        private bool? messageFileCheckState;

        private bool? messageFileSelectedState;

        /// <summary>
        /// 通话记录的总个数
        /// </summary>
        private int callHistoryCountTotal;

        /// <summary>
        /// 通话记录搜索后的总个数
        /// </summary>
        private int callHistorySearchCountTotal;

        /// <summary>
        /// 通话记录的全选状态
        /// </summary>
        private bool? callHistoryCheckState;

        private bool? callHistorySelectedState;

        /// <summary>
        /// 图片的总个数
        /// </summary>
        private int pictureCountTotal;

        /// <summary>
        /// 记录图片搜索后的总个数
        /// </summary>
        private int pictureSearchCountTotal;

        /// <summary>
        /// 图片的全选状态
        /// </summary>
        private bool? pictureCheckState;

        private bool? pictureSelectedState;

        /// <summary>
        /// 视频的总个数
        /// </summary>
        private int videoCountTotal;

        /// <summary>
        /// 视频文件搜索后的标记
        /// </summary>
        private int videoSearchCountTotal;

        /// <summary>
        /// 视频文件的全选状态
        /// </summary>
        private bool? videoCheckState;

        private bool? videoSelectedState;

        /// <summary>
        /// 音频文件的总个数
        /// </summary>
        private int audioCountTotal;

        /// <summary>
        /// 音频文件搜索后的总个数
        /// </summary>
        private int audioSearchCountTotal;

        /// <summary>
        /// 音频文件的全选状态
        /// </summary>
        private bool? audioCheckState;

        private bool? audioSelectedState;

        /// <summary>
        /// 文档文件总个数
        /// </summary>
        private int documentCountTotal;

        /// <summary>
        /// 记录文档文件搜索后的总个数
        /// </summary>
        private int documentSearchCountTotal;

        /// <summary>
        /// 文档文件的全选状态
        /// </summary>
        private bool? documentCheckState;

        private bool? documentSelectedState;

        /// <summary>
        /// 所有数据的总个数
        /// </summary>
        private int allDataCountTotal;

        /// <summary>
        /// 所有项的全选状态
        /// </summary>
        private bool? allDataCheckState;

        /// <summary>
        /// 记录筛选下拉框选中的类型
        /// </summary>
        private string currentComboxType;

        /// <summary>
        /// 搜索关键字
        /// </summary>
        private string searchKeyword;

        /// <summary>
        /// 图片扫描的数据列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> pictureInfoFiles;

        /// <summary>
        /// 记录图片的扫描结果
        /// </summary>
        private DataFileClassification pictureClassification;

        /// <summary>
        /// 视频扫描的数据列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> videoInfoFiles;

        /// <summary>
        /// 记录视频的扫描
        /// </summary>
        private DataFileClassification videoClassification;

        /// <summary>
        /// 记录音频文件扫描的列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> audioInfoFiles;

        /// <summary>
        /// 记录音频扫描
        /// </summary>
        private DataFileClassification audioClassification;

        /// <summary>
        /// 记录文档扫描的列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> documentInfoFiles;

        /// <summary>
        /// 记录文档扫描的结果
        /// </summary>
        private DataFileClassification documentClassification;

        /// <summary>
        /// 记录通话记录的扫描列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> callHistoryInfoFiles;

        /// <summary>
        /// 记录通话记录的扫描
        /// </summary>
        private DataFileClassification callHistoryClassification;

        /// <summary>
        /// 记录联系人扫描的列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> contactsInfoFiles;

        /// <summary>
        /// 记录联系人扫描的结果
        /// </summary>
        private DataFileClassification contactsClassification;

        /// <summary>
        /// 记录短信扫描的列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> messageInfoFiles;

        /// <summary>
        /// 短信详细界面的标题
        /// </summary>
        private string messageMemberDetail;

        /// <summary>
        /// 短信的详细对话信息
        /// </summary>
        private AsyncObservableCollection<SelecteMessageDetail> itemMessage;

        /// <summary>
        /// 记录短信的扫描 结果
        /// </summary>
        private DataFileClassification messageClassification;

        /// <summary>
        /// 短信附件扫描后的数据列表
        /// </summary>
        private AsyncObservableCollection<MoreDataFileInfo> messageFileInfoFiles;

        /// <summary>
        /// 记录短信文件的扫描结果
        /// </summary>
        private DataFileClassification messageFileClassification;

        /// <summary>
        /// 记录扫描的添加后的结果
        /// </summary>
        private DataFileClassification searchClassification;

        /// <summary>
        /// The check runs on a thread-pool task, so ChangeProgress, with its directory work and
        /// blocking device requests, runs off the caller's thread. base.OnViewLoaded is called
        /// without waiting for it.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            Task.Factory.StartNew(() =>
            {
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    this.ChangeProgress();
                }
            });
            
            base.OnViewLoaded(view);
        }


        public override void OnActivate()
        {
            // Broadcasts false under SelectRecoveryType to every subscriber of the default
            // messenger before any state is reset.
            Messenger.Default.Send<bool>(false, CommonMessageType.SelectRecoveryType);
            DeviceModel = string.Empty;
            RemainTime = new TimeSpan(0, 0, 300);
            scanFinishTime = 0;
            totleCacheSize = 0;
            FirstSelectedTbType = 0;
            countTrueTime = 300; //判断扫描文件是否超时
            // Clear throws if any of these lists is null, which would stop activation before the
            // decoder set-up and the data reset below.
            availablePaths.Clear();
            localSavePaths.Clear();
            sdPathList.Clear();
            var fileCount = PictureInfoFiles.Count;

            // A new decoder is created on every activation. AndroidFilePathInit receives the
            // config folder, the logs folder and the config folder again, all under the
            // application's base directory. Its return value is only written to the log, and
            // activation continues whatever it is.
            decoderThumb = new CacheDecoder();
            var temp = decoderThumb.AndroidFilePathInit(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
            logger.Info("AndroidFilePathInit Error===>" + temp.ToString());

            // The thumbnail engine is initialised with the same config and logs folders.
            decoderThumb.InitFFmpegThumbnailer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
            // IntiData runs before base.OnActivate and before the device details are read, so the
            // counters, flags and isFirstLoad are fresh by the time the view loads.
            IntiData();
            base.OnActivate();
            // Without a device manager or a current device, DeviceModel stays empty, and the
            // shared ADB service, the connection service and scanSearilKey keep whatever they held
            // before.
            if (_deviceManager != null && _deviceManager.CurrentDevice != null)
            {
                // Formatted as the manufacturer followed by the model in parentheses. Example:
                // Manufacture "Maker" and Model "X1" give "Maker(X1)".
                DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";

                #region 打印设备信息

                var devinfo = _deviceManager.CurrentDevice;
                // _adbService is reached through the ViewModelBase type, so it is static: the new
                // instance bound to this device replaces the one seen by every view model.
                ViewModelBase._adbService = new AdbService(devinfo);
                _conService = new ConnectionService(_deviceManager);
                if (devinfo != null)
                {
                    logger.Info(devinfo.Status.ToString());
                    logger.Info(devinfo.Serial);
                    logger.Info(devinfo.Model);
                    logger.Info(devinfo.Manufacture);
                    logger.Info(devinfo.OSVersion);
                    logger.Info(devinfo.Name);
                    scanSearilKey = devinfo.Serial;
                }

                #endregion
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void IntiData()
        {
            // Resets all per-scan state to its starting values. OnActivate calls this on every
            // activation, so a new scan never sees the counters, flags or selection states of the
            // last one.
            startAnalysisPicture = false;
            IsScaningComplete = false;
            IsShowFilterLater = false;
            isClickStop = false;
            // Clearing isClickStop and setting IsCanClickStop true reverses what the early-stop
            // paths in ChangeProgress and HandleAuthorizeStatus set.
            IsCanClickStop = true;

            IsSearchKey = false; //搜索不进行关键词
            ValueProgress = 0.01;
            AllDataCheckState = false;

            // Every category's check and selected state starts as false rather than null.
            ContactsCheckState = false;
            MessageCheckState = false;
            MessageFileCheckState = false;
            CallHistoryCheckState = false;
            CallHistorySelectedState = false;
            PictureCheckState = false;
            VideoCheckState = false;
            AudioCheckState = false;
            DocumentCheckState = false;
            PictureSelectedState = false;
            VideoSelectedState = false;
            AudioSelectedState = false;
            DocumentSelectedState = false;
            MessageFileSelectedState = false;
            CallHistorySelectedState = false;
            MessageSelectedState = false;
            ContactsSelectedState = false;

            getAudioJson = false;
            getDocumentJson = false;

            // Each total and its search count are reset together by one chained assignment, so
            // both start at 0.
            ContactsCountTotal = ContactsSearchCountTotal = 0;
            MessageCountTotal = MessageSearchCountTotal = 0;
            MessageFileCountTotal = MessageFileSearchCountTotal = 0;
            CallHistoryCountTotal = CallHistorySearchCountTotal = 0;
            PictureCountTotal = PictureSearchCountTotal = 0;
            VideoCountTotal = VideoSearchCountTotal = 0;
            AudioCountTotal = AudioSearchCountTotal = 0;
            DocumentCountTotal = DocumentSearchCountTotal = 0;

            // ChangeProgress then raises totleFilesCount by one for each device request it makes
            // for contacts, messages or call history.
            pullFileCount = totleFilesCount = 0;
            AllDataCountTotal = 0;
            contactsTitleNumber = 0;
            callTitleNumber = 0;
            messageTitleNumber = 0;
            taskIsComplete = false;
            isUninitDeviceNetServerApp = false;
            isUndevice = false;
            // Arms OnViewLoaded, so the next view load starts ChangeProgress.
            isFirstLoad = true;

            // The per-container video counters go back to zero here, so counts from an earlier
            // scan do not carry over.
            aviTempCount = 0;
            flvTempCount = 0;
            mkvTempCount = 0;
            movTempCount = 0;
            mp4TempCount = 0;
            swfTempCount = 0;
            vobTempCount = 0;
            webmTempCount = 0;
            wmvTempCount = 0;
            // trimKeyWord is emptied, so no keyword from the last scan applies.
            trimKeyWord = string.Empty;
            callPicVideoBack = true;
        }
    }
}
