/*
 * Holds the state of a chat-data recovery view model and handles its report, close,
 * back-navigation and device-disconnect hooks. Flags such as isClickStop, isStartExport and
 * isDisconnedDevice, together with analysisDataCts, are shared between these hooks and the scan,
 * analysis and export code in the rest of the class. The contacts, messages, pictures, videos,
 * audio and documents categories each get their own set of fields: a total, a search total, a
 * check state, a selected state, a bound collection and a DataFileClassification split into
 * deleted, existing and all lists. StatisticsRecoverCountGA reads each category's selection list
 * and check state and sends one report per category through _gAManager. The two confirmation hooks
 * cancel analysis only after the user answers Yes, and then pass the final decision to the base
 * class.
 */
using AndroidProc;
using AppService.Core;
using ScanCompleteType = DeleteDataRecover.Helper.ScanCompleteType;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;
using UltData_Android.Themes.Controls;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WeChatDataRecover.Views;

namespace WeChatDataRecover.ViewModels
{
    /// <summary>
    /// 显示视图模型
    /// </summary>
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region 字段和属性
        /// <summary>
        /// 用户主动单击停止按钮
        /// </summary>
        private bool isClickStop = false;
        /// <summary>
        /// 开始导出设备
        /// </summary>
        private bool isStartExport = false;
        /// <summary>
        /// adb导出超时或者连接设备失败（三种：俩个超时和一种连接失败
        /// </summary>
        private bool isDisconnedDevice = false;
        /// <summary>
        /// 是否停止
        /// </summary>
        bool stopExport = false;
        /// <summary>
        /// 设备管理
        /// </summary>
        IDeviceManager _deviceManager = null;
        /// <summary>
        /// 扫描完成类型
        /// </summary>
        ScanCompleteType _scanCompleteType = ScanCompleteType.Finish;
        /// <summary>
        /// 缩略图解析
        /// </summary>
        thumbnaildecoder.CacheDecoder decoderThumb = null;
        /// <summary>
        /// 导出图片数量
        /// </summary>
        int exportedCount = -1;
        /// <summary>
        /// 当前图片解密数量
        /// </summary>
        int countStr = 1;
        /// <summary>
        /// 导出照片
        /// </summary>
        ImageExportDialog dialogNo = null;
        /// <summary>
        /// 导出进度窗口
        /// </summary>
        ImageExportDialog dialog = null;
        /// <summary>
        /// 设备信息
        /// </summary>
        string deviceInfo = string.Empty;
        /// <summary>
        ///Task集合
        /// </summary>
        List<Task> listTasks = new List<Task>();
        /// <summary>
        /// 解析数据任务
        /// </summary>
        private Task analysisDataTask = null;
        /// <summary>
        /// 解析数据取消操作
        /// </summary>
        private CancellationTokenSource analysisDataCts = null;
        /// <summary>
        /// 判定是否第一次加载
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// 临时路径
        /// </summary>
        string tempInfoPath = string.Empty;
        /// <summary>
        /// 判定联系人是否完成
        /// </summary>
        bool isContactFinish = false;
        /// <summary>
        /// 判断消息是否完成
        /// </summary>
        bool isMessageFinish = false;
        /// <summary>
        /// 判定图片是否完成
        /// </summary>
        bool isPictureFinish = false;
        /// <summary>
        /// 判定视频是否完成
        /// </summary>
        bool isVideoFinish = false;
        /// <summary>
        /// 判定语音是否完成
        /// </summary>
        bool isAudioFinish = false;
        /// <summary>
        /// 判定文档是否完成
        /// </summary>
        bool isDocumentFinish = false;
        /// <summary>
        /// 点击联系人
        /// </summary>
        bool isContactFirstLick = false;
        /// <summary>
        /// 是否扫描完成
        /// </summary>
        bool isScanComplete = false;
        /// <summary>
        /// 重装微信弹框
        /// </summary>
        ReInstallOriginalWeChatDialog _reInstallOriginalWeChatDialog = null;
        /// <summary>
        /// 定时器  
        /// </summary>
        System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000);
        /// <summary>
        /// 卡死判定
        /// </summary>
        int countTrueTime = 300;
        /// <summary>
        /// 所有的联系人
        /// </summary>
        List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
        /// <summary>
        /// 被选中的数据文件
        /// </summary>
        List<WeChatFileInfo> selectedDataFile = new List<WeChatFileInfo>();
        /// <summary>
        /// 当前设备扫描的数据保存信息
        /// </summary>
        List<SaveDevicePathInfo> scanCurrentDevice = new List<SaveDevicePathInfo>();
        /// <summary>
        /// Starts as an empty string rather than null, so it can be concatenated or compared before
        /// a model value is stored.
        /// </summary>
        string deviceModel = string.Empty;
        /// <summary>
        /// 单个子目录数量和大小计数器
        /// </summary>
        long scanShowCount = 0;
        /// <summary>
        /// Counter that starts at zero and sits beside scanShowCount; both are long rather than
        /// int.
        /// </summary>
        long selectShowCount = 0;
        /// <summary>
        /// 已扫描，仅用于计数
        /// </summary>
        int dialogExportCount = 0;
        /// <summary>
        /// 选择的树状是否变化
        /// </summary>
        bool isSelectTreeChange = false;
        /// <summary>
        /// 是否可停止
        /// </summary>
        private bool isCanClickStop = true;
        /// <summary>
        /// 第一次选中的控件类型
        /// </summary>
        private int firstSelectedTbTyle = 0;
        /// <summary>
        /// 是否是搜索
        /// </summary>
        bool isClickSearch = false;
        /// <summary>
        /// 微信扫描是否完成
        /// </summary>
        bool isScaningComplete = false;
        /// <summary>
        /// 跳转还原使用
        /// </summary>
        private int allDataCountTotal = 0;
        /// <summary>
        /// 联系人/日志/相册/视频/语音/文档全选状态判定
        /// </summary>
        private bool? isAllWeChatCheck = false;
        /// <summary>
        /// 备份记录page判定是否是全选
        /// </summary>
        private bool? isAllImageChatCheck = false;
        /// <summary>
        /// 账户
        /// </summary>
        private AsyncObservableCollection<string> accountList = new AsyncObservableCollection<string>();

        /// <summary>
        /// 存放所有的日志记录
        /// </summary>
        AsyncObservableCollection<MessageInfoFilesList> messageListFiles = new AsyncObservableCollection<MessageInfoFilesList>();
        /// <summary>
        /// 存放所有的联系人记录
        /// </summary>
        AsyncObservableCollection<ContactsInfoFilesList> contactsListFiles = new AsyncObservableCollection<ContactsInfoFilesList>();
        /// <summary>
        /// 存放所有的备份记录的联系人总数
        /// </summary>
        private int contactsCountTotal = 0;
        /// <summary>
        /// 搜索结果的联系人总数
        /// </summary>
        private int contactsSearchCountTotal = 0;
        /// <summary>
        /// 存放联系人是否全选
        /// </summary>
        private bool? contactsCheckState = false;
        /// <summary>
        /// 存放联系人是选中还是未选中
        /// </summary>
        private bool? contactsSelectedState = false;
        /// <summary>
        /// 存放所有的联系人记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> contactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 联系人数据文件分类集合实例
        /// </summary>
        DataFileClassification contactsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// Has the same three empty lists as contactsClassification, but it is a separate instance.
        /// The contacts report in StatisticsRecoverCountGA takes its total from
        /// AllContactsClassification.AllDataFileInfos, not from contactsClassification.
        /// </summary>
        DataFileClassification allContactsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 存放所有的备份记录的日志总数
        /// </summary>
        private int messageCountTotal = 0;
        /// <summary>
        /// 搜索结果的日志总数
        /// </summary>
        private int messageSearchCountTotal = 0;
        /// <summary>
        /// 存放文本是否全选
        /// </summary>
        private bool? messageCheckState = false;
        /// <summary>
        /// 存放日志是选中还是未选中
        /// </summary>
        private bool? messageSelectedState = false;
        /// <summary>
        /// 存放所有的日志记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> messageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 联系人得信息详情
        /// </summary>
        private string messageMemberDetail = string.Empty;
        /// <summary>
        /// Message detail entries, created empty so that anything bound to the collection sees a
        /// non-null instance from the start.
        /// </summary>
        AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
        /// <summary>
        /// 日志数据文件分类集合实例
        /// </summary>
        DataFileClassification messageClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// Message counterpart of allContactsClassification. StatisticsRecoverCountGA uses
        /// AllMessageClassification.AllDataFileInfos.Count as the message total, while pictures,
        /// videos, audio and documents use their plain classification instead.
        /// </summary>
        DataFileClassification allMessageClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 存放所有的图片总数
        /// </summary>
        private int pictureCountTotal = 0;
        /// <summary>
        /// 图片搜索总数
        /// </summary>
        private int pictureSearchCountTotal = 0;
        /// <summary>
        /// 存放图片是否全选
        /// </summary>
        private bool? pictureCheckState = false;
        /// <summary>
        /// 存放图片信息为片是选中还是未选中
        /// </summary>
        private bool? pictureSelectedState = false;
        /// <summary>
        /// 存放所有的图片记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> pictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 图片数据文件分类集合实例
        /// </summary>
        DataFileClassification pictureClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 存放所有的视频总数
        /// </summary>
        private int videoCountTotal = 0;
        /// <summary>
        /// 视频搜索总数
        /// </summary>
        private int videoSearchCountTotal = 0;
        /// <summary>
        /// 存放视频是否全选
        /// </summary>
        private bool? videoCheckState = false;
        /// <summary>
        /// 存放视频信息为片是选中还是未选中
        /// </summary>
        private bool? videoSelectedState = false;
        /// <summary>
        /// 存放所有的视频记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> videoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 视频数据文件分类集合实例
        /// </summary>
        DataFileClassification videoClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 存放所有的语音总数
        /// </summary>
        private int audioCountTotal = 0;
        /// <summary>
        /// 语音搜索总数
        /// </summary>
        private int audioSearchCountTotal = 0;
        /// <summary>
        /// 存放语音是否全选
        /// </summary>
        private bool? audioCheckState = false;
        /// <summary>
        /// 存放语音信息为片是选中还是未选中
        /// </summary>
        private bool? audioSelectedState = false;
        /// <summary>
        /// 存放所有的语音记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> audioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 语音数据文件分类集合实例
        /// </summary>
        DataFileClassification audioClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 存放所有的文档总数
        /// </summary>
        private int documentCountTotal = 0;
        /// <summary>
        /// 文档搜索总数
        /// </summary>
        private int documentSearchCountTotal = 0;
        /// <summary>
        /// 存放文档是否全选
        /// </summary>
        private bool? documentCheckState = false;
        /// <summary>
        /// 存放文档信息为片是选中还是未选中
        /// </summary>
        private bool? documentSelectedState = false;
        /// <summary>
        /// 存放所有的文档记录
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> documentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        /// <summary>
        /// 文档数据文件分类集合实例
        /// </summary>
        DataFileClassification documentClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 搜索数据文件分类集合实例
        /// </summary>
        DataFileClassification searchClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        /// <summary>
        /// 当前选中的信息类型
        /// </summary>
        int currentTbSelectedInfoType = 0;
        /// <summary>
        /// 当前下拉框的信息类型
        /// </summary>
        string currentComboxType = "all";
        /// <summary>
        /// 解析进度的值
        /// </summary>
        private double valueProgress = 0;
        /// <summary>
        /// 搜索关键字
        /// </summary>
        string searchKeyword = string.Empty;
        /// <summary>
        /// 是否在搜索
        /// </summary>
        bool isSearchKey = false;
        /// <summary>
        /// 是否能可用
        /// </summary>
        bool isEnableCombox = true;
        /// <summary>
        /// 底部文件大小进度条显示
        /// </summary>
        Visibility isVisibilityValue = Visibility.Collapsed;

        /// <summary>
        /// 去空格后的联系人名称
        /// </summary>
        private string trimKeyWord = string.Empty;
        /// <summary>
        /// 去空格后的原始名称
        /// </summary>
        private string oldTrimKeyWord = string.Empty;
        /// <summary>
        /// Despite the "Count" suffix these are lists of files. StatisticsRecoverCountGA reads each
        /// list's Count as the number of items selected in that category, so the lists must be
        /// filled before it runs.
        /// </summary>
        List<WeChatFileInfo> ContactsSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> MessagesSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> PictureSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> VideoSelectCount = new List<WeChatFileInfo>();

        /// <summary>
        /// Audio and document selections follow the same pattern as the four lists above. Each
        /// pairs with its category's check state when the report label is built.
        /// </summary>
        List<WeChatFileInfo> AudioSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> DocumentsSelectCount = new List<WeChatFileInfo>();
        /// <summary>
        /// Set through the out parameter of OkMessageDialogCustom.ShowMessage when a disconnect
        /// message is shown. It stays null if no such message has been displayed.
        /// </summary>
        OkMessageDialogCustom okMessageDialog = null;
        #endregion

        /// <summary>
        /// 统计GA
        /// </summary>
        private void StatisticsRecoverCountGA()
        {
            // One string is reused for all six reports; each branch overwrites it before sending,
            // so nothing carries over between categories.
            string infoConunt = string.Empty;
            // The check state is a nullable bool, so only an explicit true takes the "a/" branch,
            // and both false and null take the "n/" branch. For example, 10 contacts all checked
            // gives "a/10". If 3 of 10 are selected and the box is unchecked or indeterminate, the
            // label is "n/3/10".
            if (ContactsCheckState == true)
            {
                // In the all-selected branch only the selected count is sent, because it is taken
                // to equal the total.
                infoConunt = "a/" + ContactsSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "ContactEDWC", infoConunt);
            }
            else
            {
                // In the partial branch the label is "n/", then the selected count, then the total
                // from the "All" classification, separated by slashes.
                infoConunt = "n/" + ContactsSelectCount.Count.ToString() + "/" + AllContactsClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "ContactEDWC", infoConunt);
            }
            // Messages follow the same a/n rule as contacts, also taking the total from the "All"
            // classification.
            if (MessageCheckState == true)
            {
                infoConunt = "a/" + MessagesSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "MessagesEDWC", infoConunt);
            }
            else
            {
                infoConunt = "n/" + MessagesSelectCount.Count.ToString() + "/" + AllMessageClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "MessagesEDWC", infoConunt);
            }
            
            // From here on, the totals come from each category's own classification (pictures,
            // videos, audio, documents) rather than an "All" variant.
            if (PictureCheckState == true)//a：全选；n：非全选
            {

                infoConunt = "a/" + PictureSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "PhotosEDWC", infoConunt);
            }
            else
            {
                // Example: 25 of 120 pictures selected without select-all gives "n/25/120" under
                // the PhotosEDWC action.
                infoConunt = "n/" + PictureSelectCount.Count.ToString() + "/" + PictureClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "PhotosEDWC", infoConunt);
            }

            // Videos use the same a/n rule, with VideoSelectCount as the selected count and
            // VideoClassification for the total.
            if (VideoCheckState == true)//a：全选；n：非全选
            {
                infoConunt = "a/" + VideoSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "VideosEDWC", infoConunt);
            }
            else
            {
                infoConunt = "n/" + VideoSelectCount.Count.ToString() + "/" + VideoClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "VideosEDWC", infoConunt);
            }
            // Audio uses the same rule under the AudioEDWC action.
            if (AudioCheckState == true)//a：全选；n：非全选
            {
                infoConunt = "a/" + AudioSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "AudioEDWC", infoConunt);
            }
            else
            {
                infoConunt = "n/" + AudioSelectCount.Count.ToString() + "/" + AudioClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "AudioEDWC", infoConunt);
            }
            // Documents are the last of the six reports. Each category always sends exactly one
            // report, whichever branch is taken.
            if (DocumentCheckState == true)//a：全选；n：非全选
            {
                infoConunt = "a/" + DocumentsSelectCount.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "DocumentsEDWC", infoConunt);
            }
            else
            {
                infoConunt = "n/" + DocumentsSelectCount.Count.ToString() + "/" + DocumentClassification.AllDataFileInfos.Count.ToString();
                _gAManager.AsynSendGAReport("ExportDataWC", "DocumentsEDWC", infoConunt);
            }

        }

        /// <summary>
        /// The body is empty: every field above gets its starting value from its initializer, and
        /// initializers run before this body.
        /// </summary>
        public WeChatShowViewModel()
        {

        }
        #region 关闭
        /// <summary>
        /// 返回主页
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            // Asks the user to confirm leaving, using resource strings for the text and buttons,
            // and shows the dialog over the main window; the call returns the button chosen.
            TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_finish_sure_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
            // Any result other than Yes, including a dismissed dialog, sets isCancel so the page
            // stays open and analysis keeps running.
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                // The token source is null when no analysis has been started, so Cancel is only
                // called when one exists. Cancel signals the token; the analysis task has to
                // observe it to stop.
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                isCancel = false;
            }
            // The base class is called on both paths and receives the final isCancel value.
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// 重写关闭拦截
        /// </summary>
        /// <param name="isCancel"></param>
        public override void OnClosing(ref bool isCancel)
        {

            // A separate confirmation for closing the window, with its own prompt string.
            // Declining sets isCancel and skips all of the cleanup below.
            TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_closed"),"", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);

            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                // The stop flag is set first, so code that checks isClickStop treats this shutdown
                // as a user-requested stop.
                isClickStop = true;
                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }
                // After cancelling analysis, any running adb command is stopped so no device
                // operation continues while the window closes.
                _adbService.AdbCommandStop();
                // Setting this through the property rather than the field turns off the ability to
                // stop again.
                IsCanClickStop = false;
                isCancel = false;

                // Cached files are deleted only after the user confirms closing, and only after
                // analysis and adb work have been told to stop.
                SavePathHelper.DelectCacheFile();
            }
            base.OnClosing(ref isCancel);
        }
        #endregion

        #region 重写事件
        /// <summary>
        /// 设备断开
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            
            // A disconnect is recorded both as a stop and as a device failure, so later code can
            // tell it apart from a stop where only isClickStop is set.
            isClickStop = true;
            isDisconnedDevice = true;
            // Logs whether the scan had finished when the disconnect arrived.
            logger.Info("OnDeviceDisconnected IsScaningComplete===>"+ IsScaningComplete);
            // Any adb command still running is stopped straight away, whether or not a message is
            // shown below.
            _adbService.AdbCommandStop();

            // The disconnect message is shown only when the device manager reports no current
            // device.
            if (_deviceManager.CurrentDevice == null)
            {
                // While an export is running (isStartExport true) the message is not shown here.
                if (!isStartExport)
                {
                    string tip = string.Empty;
                    // The tip text is resolved before switching threads, so the UI-thread callback
                    // only shows the dialog.
                    tip = _view.GetRDString("wechat_start_backup_disconnected");
                    // The dialog runs on the UI thread, because this event handler may be called
                    // from another thread.
                    Execute.OnUIThread(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, out okMessageDialog, Application.Current.MainWindow);

                    });
                }
            }
            // Base handling runs on every path, whether or not a message was shown.
            base.OnDeviceDisconnected(info);
        }
        #endregion
        /// <summary>
        /// Reports a failure to get files. Code 0 means no error and sends nothing.
        /// </summary>
        private void SendGaWhenGetFilesErrorCode(int code)
        {
            if (code == 0)
            {
                return;
            }
            // The numeric code is turned into a label by GetGaMsbLabel before sending, unlike the
            // export error helper below.
            string codeStr  = GetGaMsbLabel(code);
            _gAManager.AsynSendGAReport("ExportFilesError", "GetFilesErrorCode", codeStr);
        }
        /// <summary>
        /// Reports an export failure; as in the helper above, zero sends nothing.
        /// </summary>
        private void SendGaWhenExportFilesError(int code)
        {
            if (code == 0)
            {
                return;
            }
            // The code is sent as its plain decimal text, for example 5 becomes "5".
            _gAManager.AsynSendGAReport("ExportFilesError", "ExportFilesError", code.ToString());
        }
    }

  
}
