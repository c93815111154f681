/*
 * Holds the bindable state of a scan screen: per-category totals and search-result totals,
 * nullable check and selection flags, item collections, and detail text for the selected contact
 * or message, all raising change notifications. OnActivate resets the screen. It sends false on
 * the home-enable message, resets the timer and the path and name lists, creates a fresh
 * CacheDecoder with folders under the app's base directory, and calls IntiData. If a current
 * device exists, it then builds ADB and connection services for that device and records its
 * serial. OnViewLoaded starts ChangeProgress on a background task, but only while isFirstLoad is
 * true, a flag IntiData sets back to true on each activation. Registration state drives
 * ShowBuyIcon, IsRegistered and IsUnRegistered together, first from the account check in IntiData
 * and later from ShowBuyChangedEvent through ChageBuyIcon.
 */
using AppService;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.EnhanceImage;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using thumbnaildecoder;
using AndroidProc;
using UltData_Android.ViewModels;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {

        private int failContactCounts { get; set; }

        private int successContactCounts { get; set; }

        private bool isStopToDevice { get; set; }

        private bool isFinishToDevice { get; set; }

        private bool finishCount { get; set; }

        /// <summary>
        /// Rebuilt from _deviceManager whenever a current device is present on activation.
        /// </summary>
        private ConnectionService _conService;
        private CancellationToken analysisDataToken;

        private RecoveryToDeviceDialog deviceingDialog;

        private bool _isShow;

        /// <summary>
        /// IntiData sets this back to true on every activation, so the stop control starts enabled
        /// for each new scan.
        /// </summary>
        public bool IsCanClickStop
        {
            get { return isCanClickStop; }
            set { isCanClickStop = value; NotifyOfPropertyChange("IsCanClickStop"); }
        }
        /// <summary>
        /// Backed by isLookBuyDoalog. ChageBuyIcon and IntiData always set it to the same value as
        /// IsUnRegistered and the opposite of IsRegistered.
        /// </summary>
        public bool ShowBuyIcon
        {
            get { return isLookBuyDoalog; }
            set
            {
                isLookBuyDoalog = value;
                NotifyOfPropertyChange("ShowBuyIcon");
            }
        }

        /// <summary>
        /// Handler for LookBuyDialogHelper.ShowBuyChangedEvent, attached in OnActivate. With e =
        /// true the buy icon shows, IsRegistered becomes false and IsUnRegistered becomes true.
        /// With e = false all three flip. This keeps the rule ShowBuyIcon == IsUnRegistered ==
        /// !IsRegistered.
        /// </summary>
        void ChageBuyIcon(object sender, bool e)
        {
            ShowBuyIcon = e;
            IsRegistered = !e;
            IsUnRegistered = e;
        }

        /// <summary>
        /// Unlike most properties here, it raises its change through
        /// RaisePropertyChangedEventImmediately instead of NotifyOfPropertyChange.
        /// </summary>
        public bool IsRegistered
        {
            get { return _isRegistered; }
            set
            {
                _isRegistered = value;
                RaisePropertyChangedEventImmediately("IsRegistered");
            }
        }

        /// <summary>
        /// Backed by the isShowContact field, so code reading that field sees this flag. It raises
        /// its change through RaisePropertyChangedEventImmediately, like IsRegistered.
        /// </summary>
        public bool IsUnRegistered
        {
            get { return isShowContact; }
            set
            {
                isShowContact = value;
                RaisePropertyChangedEventImmediately("IsUnRegistered");
            }
        }

        public bool IsShowFilterLater
        {
            get { return isShowFilterLater; }
            set { isShowFilterLater = value; NotifyOfPropertyChange("IsShowFilterLater"); }
        }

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

        private double exportValue;

        private bool isOpenEnhancedImage;

        private EnhancedImageManager enhancedImageManager;

        /// <summary>
        /// Counts how many times CurrentTbSelectedInfoType has been assigned since the last
        /// activation, because OnActivate resets it to 0. For example, three tab assignments after
        /// activation leave it at 3.
        /// </summary>
        public int FirstSelectedTbType
        {
            get { return firstSelectedTbTyle; }
            set { firstSelectedTbTyle = value; NotifyOfPropertyChange("FirstSelectedTbType"); }
        }

        public bool IsClickSearch
        {
            get { return isClickSearch; }
            set { isClickSearch = value; NotifyOfPropertyChange("IsClickSearch"); }
        }

        /// <summary>
        /// IntiData sets this to false at each activation.
        /// </summary>
        public bool IsScaningComplete
        {
            get { return isScaningComplete; }
            set
            {
                isScaningComplete = value;
                NotifyOfPropertyChange("IsScaningComplete");
            }
        }

        /// <summary>
        /// 是否搜索
        /// </summary>
        public bool IsSearchKey
        {
            get { return isSearchKey; }
            set { isSearchKey = value; NotifyOfPropertyChange("IsSearchKey"); }
        }
        public string DeviceModel
        {
            get { return deviceModel; }
            set { deviceModel = value; NotifyOfPropertyChange("DeviceModel"); }
        }
        /// <summary>
        /// IntiData starts it at 0.01, not at 0.
        /// </summary>
        public double ValueProgress
        {
            get { return valueProgress; }
            set
            {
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
        /// OnActivate sets this to 300 seconds, the same value it gives countTrueTime.
        /// </summary>
        public TimeSpan RemainTime
        {
            get { return remainTime; }
            set { remainTime = value; NotifyOfPropertyChange("RemainTime"); }
        }
        private TimeSpan remainTime;
        public int CurrentCountTotal
        {
            get { return currentCountTotal; }
            set
            {
                currentCountTotal = value;
                NotifyOfPropertyChange("CurrentCountTotal");
            }
        }


        /// <summary>
        /// 已删除的总数
        /// </summary>
        public int DeletedCountTotal
        {
            get { return deletedCountTotal; }
            set { deletedCountTotal = value; NotifyOfPropertyChange("DeletedCountTotal"); }
        }

        /// <summary>
        /// 现有的总数
        /// </summary>
        public int ExitCountTotal
        {
            get { return exitCountTotal; }
            set { exitCountTotal = value; NotifyOfPropertyChange("ExitCountTotal"); }
        }

        /// <summary>
        /// Each category has a total and a separate search total. IntiData zeroes both in one
        /// chained assignment, and each setter raises its own notification.
        /// </summary>
        public int ContactsCountTotal
        {
            get { return contactsCountTotal; }
            set { contactsCountTotal = value; NotifyOfPropertyChange("ContactsCountTotal"); }
        }
        public int ContactsSearchCountTotal
        {
            get { return contactsSearchCountTotal; }
            set { contactsSearchCountTotal = value; NotifyOfPropertyChange("ContactsSearchCountTotal"); }
        }
        /// <summary>
        /// Nullable, so it can hold a third state besides true and false. IntiData resets it to
        /// false, like every other category check and selection state.
        /// </summary>
        public bool? ContactsCheckState
        {
            get { return contactsCheckState; }
            set { contactsCheckState = value; NotifyOfPropertyChange("ContactsCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? ContactsSelectedState
        {
            get { return contactsSelectedState; }
            set { contactsSelectedState = value; NotifyOfPropertyChange("ContactsSelectedState"); }
        }


        public int MessageCountTotal
        {
            get { return messageCountTotal; }
            set { messageCountTotal = value; NotifyOfPropertyChange("MessageCountTotal"); }
        }
        public int MessageSearchCountTotal
        {
            get { return messageSearchCountTotal; }
            set { messageSearchCountTotal = value; NotifyOfPropertyChange("MessageSearchCountTotal"); }
        }
        public bool? MessageCheckState
        {
            get { return messageCheckState; }
            set { messageCheckState = value; NotifyOfPropertyChange("MessageCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? MessageSelectedState
        {
            get { return messageSelectedState; }
            set { messageSelectedState = value; NotifyOfPropertyChange("MessageSelectedState"); }
        }


        public int MessageFileCountTotal
        {
            get { return messageFileCountTotal; }
            set { messageFileCountTotal = value; NotifyOfPropertyChange("MessageFileCountTotal"); }
        }
        public int MessageFileSearchCountTotal
        {
            get { return messageFileSearchCountTotal; }
            set { messageFileSearchCountTotal = value; NotifyOfPropertyChange("MessageFileSearchCountTotal"); }
        }
        public bool? MessageFileCheckState
        {
            get { return messageFileCheckState; }
            set { messageFileCheckState = value; NotifyOfPropertyChange("MessageFileCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? MessageFileSelectedState
        {
            get { return messageFileSelectedState; }
            set { messageFileSelectedState = value; NotifyOfPropertyChange("MessageFileSelectedState"); }
        }

        public int CallHistoryCountTotal
        {
            get { return callHistoryCountTotal; }
            set { callHistoryCountTotal = value; NotifyOfPropertyChange("CallHistoryCountTotal"); }
        }
        public int CallHistorySearchCountTotal
        {
            get { return callHistorySearchCountTotal; }
            set { callHistorySearchCountTotal = value; NotifyOfPropertyChange("CallHistorySearchCountTotal"); }
        }
        public bool? CallHistoryCheckState
        {
            get { return callHistoryCheckState; }
            set { callHistoryCheckState = value; NotifyOfPropertyChange("CallHistoryCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? CallHistorySelectedState
        {
            get { return callHistorySelectedState; }
            set { callHistorySelectedState = value; NotifyOfPropertyChange("CallHistorySelectedState"); }
        }

        public int PictureCountTotal
        {
            get { return pictureCountTotal; }
            set { pictureCountTotal = value; NotifyOfPropertyChange("PictureCountTotal"); }
        }
        public int PictureSearchCountTotal
        {
            get { return pictureSearchCountTotal; }
            set { pictureSearchCountTotal = value; NotifyOfPropertyChange("PictureSearchCountTotal"); }
        }
        public bool? PictureCheckState
        {
            get { return pictureCheckState; }
            set { pictureCheckState = value; NotifyOfPropertyChange("PictureCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? PictureSelectedState
        {
            get { return pictureSelectedState; }
            set { pictureSelectedState = value; NotifyOfPropertyChange("PictureSelectedState"); }
        }

        public int VideoCountTotal
        {
            get { return videoCountTotal; }
            set { videoCountTotal = value; NotifyOfPropertyChange("VideoCountTotal"); }
        }
        public int VideoSearchCountTotal
        {
            get { return videoSearchCountTotal; }
            set { videoSearchCountTotal = value; NotifyOfPropertyChange("VideoSearchCountTotal"); }
        }
        public bool? VideoCheckState
        {
            get { return videoCheckState; }
            set { videoCheckState = value; NotifyOfPropertyChange("VideoCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? VideoSelectedState
        {
            get { return videoSelectedState; }
            set { videoSelectedState = value; NotifyOfPropertyChange("VideoSelectedState"); }
        }

        public int AudioCountTotal
        {
            get { return audioCountTotal; }
            set { audioCountTotal = value; NotifyOfPropertyChange("AudioCountTotal"); }
        }
        public int AudioSearchCountTotal
        {
            get { return audioSearchCountTotal; }
            set { audioSearchCountTotal = value; NotifyOfPropertyChange("AudioSearchCountTotal"); }
        }
        public bool? AudioCheckState
        {
            get { return audioCheckState; }
            set { audioCheckState = value; NotifyOfPropertyChange("AudioCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? AudioSelectedState
        {
            get { return audioSelectedState; }
            set { audioSelectedState = value; NotifyOfPropertyChange("AudioSelectedState"); }
        }

        public int DocumentCountTotal
        {
            get { return documentCountTotal; }
            set { documentCountTotal = value; NotifyOfPropertyChange("DocumentCountTotal"); }
        }
        public int DocumentSearchCountTotal
        {
            get { return documentSearchCountTotal; }
            set { documentSearchCountTotal = value; NotifyOfPropertyChange("DocumentSearchCountTotal"); }
        }
        public bool? DocumentCheckState
        {
            get { return documentCheckState; }
            set { documentCheckState = value; NotifyOfPropertyChange("DocumentCheckState"); }
        }
        /// <summary>
        /// 被选择的状态
        /// </summary>
        public bool? DocumentSelectedState
        {
            get { return documentSelectedState; }
            set { documentSelectedState = value; NotifyOfPropertyChange("DocumentSelectedState"); }
        }

        /// <summary>
        /// IntiData zeroes this along with the per-category totals.
        /// </summary>
        public int AllDataCountTotal
        {
            get { return allDataCountTotal; }
            set { allDataCountTotal = value; NotifyOfPropertyChange("AllDataCountTotal"); }
        }

        /// <summary>
        /// Nullable like the per-category check states. IntiData resets it to false.
        /// </summary>
        public bool? AllDataCheckState
        {
            get { return allDataCheckState; }
            set { allDataCheckState = value; NotifyOfPropertyChange("AllDataCheckState"); }
        }

        /// <summary>
        /// Every assignment, even one repeating the current value, increments FirstSelectedTbType.
        /// That raises FirstSelectedTbType's notification before this property's own.
        /// </summary>
        public int CurrentTbSelectedInfoType
        {
            get { return currentTbSelectedInfoType; }
            set
            {
                currentTbSelectedInfoType = value;
                // The increment goes through the FirstSelectedTbType setter, so listeners of that
                // property are notified on each tab assignment.
                FirstSelectedTbType += 1;
                NotifyOfPropertyChange("CurrentTbSelectedInfoType");
            }
        }


        /// <summary>
        /// 选中的 comboBox
        /// </summary>
        public string CurrentComboxType
        {
            // No validation here. The setter stores whatever string is assigned and notifies.
            get { return currentComboxType; }
            set
            {
                currentComboxType = value;
                NotifyOfPropertyChange("CurrentComboxType");
            }
        }

        /// <summary>
        /// 输入的搜索关键字
        /// </summary>
        public string SearchKeyword
        {
            // The setter only stores and notifies; it does not change any collection by itself.
            get { return searchKeyword; }
            set { searchKeyword = value; NotifyOfPropertyChange("SearchKeyword"); }
        }

        /// <summary>
        /// Replacing the whole collection raises PictureInfoFiles. The matching
        /// PictureClassification is getter-only and raises nothing, so a reassigned backing field
        /// is not announced to bindings.
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> PictureInfoFiles
        {
            get { return pictureInfoFiles; }
            set
            {
                pictureInfoFiles = value;
                NotifyOfPropertyChange("PictureInfoFiles");
            }
        }

        /// <summary>
        /// Getter-only with no notification. Bindings read it once unless another property change
        /// causes them to refresh.
        /// </summary>
        public DataFileClassification PictureClassification
        {
            get { return pictureClassification; }
        }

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
        /// Setting this rebuilds ContactsDetail first, so the ContactsDetail notification fires
        /// before SelectedContactsInfo's.
        /// </summary>
        public MoreDataFileInfo SelectedContactsInfo
        {
            get { return selectedContactsInfo; }
            set
            {
                // The detail joins every entry of the non-null lists, in a fixed order: eight
                // number lists, then three e-mail lists, then three address lists. Lists that are
                // null are dropped before flattening. For example, a mobile list with two numbers
                // plus a home e-mail list with one address gives "n1; n2; e1". A null selection
                // gives an empty string.
                selectedContactsInfo = value;
                // The detail pane shows the contact's numbers, e-mails and addresses.
                ContactsDetail = value == null ? string.Empty : string.Join("; ", new[]
                {
                    value.ContactsMobileNumber, value.ContactsHomeNumber, value.ContactsCompanyNumber, value.ContactsWorkFaxNumber,
                    value.ContactsHomeFaxNumber, value.ContactsPagerNumber, value.ContactsCallBackNumber, value.ContactsOtherNumber,
                    value.ContactsHomeEmail, value.ContactsCompanyEmail, value.ContactsOtherEmail,
                    value.ContactsHomeAddress, value.ContactsCompanyAddress, value.ContactsOtherAddress
                }.Where(list => list != null).SelectMany(list => list));
                NotifyOfPropertyChange("SelectedContactsInfo");
            }
        }
        private MoreDataFileInfo selectedContactsInfo;

        public string ContactsDetail
        {
            get { return contactsDetail; }
            set
            {
                contactsDetail = value;
                NotifyOfPropertyChange("ContactsDetail");
            }
        }
        private string contactsDetail;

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
        /// Only SelectedMessageInfo assigns this in the shown code, copying MessageMember from the
        /// chosen item.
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
        /// When value is null or has no ChatMessageDetail, MessageMemberDetail and ItemMessage keep
        /// their previous contents, and only the selection itself changes.
        /// </summary>
        public MoreDataFileInfo SelectedMessageInfo
        {
            get { return selectedMessageInfo; }
            set
            {
                selectedMessageInfo = value;
                if (value != null && value.ChatMessageDetail != null)
                {
                    // MessageMemberDetail is assigned before the collection is built. If building
                    // ItemMessage throws, the member text stays updated while ItemMessage becomes
                    // null.
                    try
                    {
                        MessageMemberDetail = value.MessageMember;
                        ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>(value.ChatMessageDetail);
                    }
                    catch (Exception)
                    {
                        ItemMessage = null;
                    }
                }
                NotifyOfPropertyChange("SelectedMessageInfo");
            }
        }
        private MoreDataFileInfo selectedMessageInfo;

        /// <summary>
        /// Filled from the selected message's ChatMessageDetail as a new collection. It is null
        /// after a failed copy in SelectedMessageInfo.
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
        /// The only classification property here with a setter and a change notification.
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
        /// The isFirstLoad check and reset run inside the background task, so base.OnViewLoaded can
        /// return before ChangeProgress begins. The task is not awaited here.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            Task.Factory.StartNew(() =>
            {
                // IntiData sets isFirstLoad to true on each activation. Clearing it here lets
                // ChangeProgress start once per activation.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    ChangeProgress();
                }
            });
            base.OnViewLoaded(view);
        }

        public override void OnActivate()
        {
            // Broadcasts false to every receiver registered for HomeEnableMessage before any other
            // reset is done.
            Messenger.Default.Send<bool>(false, AppService.Message2.CommonMessageType.HomeEnableMessage);
            DeviceModel = string.Empty;
            // 300 seconds is five minutes, the same starting value given to countTrueTime.
            RemainTime = new TimeSpan(0, 0, 300);
            scanFinishTime = 0;
            totleCacheSize = 0;
            FirstSelectedTbType = 0;
            countTrueTime = 300;
            // Clears the path lists and contact name list kept from any earlier scan, so results
            // of a previous activation are not reused.
            availablePaths.Clear();
            localSavePaths.Clear();
            sdPathList.Clear();
            contactExitName.Clear();
            // A new decoder replaces the previous one on every activation. Both init calls below
            // must run on this new instance.
            decoderThumb = new CacheDecoder();
            // The config folder is passed as both the first and the third argument, and logs as
            // the second, all under the app's base directory. The result is only logged, so a
            // failing code does not stop activation.
            ErrorCode initAndroidFilePath= decoderThumb.AndroidFilePathInit(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
            logger.Info("AndroidFilePathInit result===>" + initAndroidFilePath.ToString());
            // Uses the same config and logs folders. No result of this call is checked here.
            decoderThumb.InitFFmpegThumbnailer(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
            // Counters, flags and registration state are reset before base.OnActivate runs.
            IntiData();
           
            base.OnActivate();
            // If _deviceManager or its CurrentDevice is null, DeviceModel stays empty. In that case
            // _adbService, _conService and scanSearilKey are not replaced and keep their previous
            // values.
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    // The shown name is the manufacturer followed by the model in parentheses. For
                    // example, manufacturer "Maker" and model "A1" give "Maker(A1)".
                    this.DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    DeviceBaseInfo current = _deviceManager.CurrentDevice;
                    // New ADB and connection services are built for this device on each activation
                    // that finds a current device.
                    _adbService = new AdbService(current);
                    _conService = new ConnectionService(_deviceManager);
                    if (current != null)
                    {
                        logger.Info(string.Format("device info status:{0} serial:{1} model:{2} Manufacture:{3} OSVer:{4} name:{5}",
                      current.Status, current.Serial, current.Model, current.Manufacture, current.OSVersion, current.Name));
                        // The device serial becomes the key this scan is stored under in
                        // scanSearilKey.
                        scanSearilKey = current.Serial;
                    }
                }
            }

            // Each handler is removed before it is added again. Repeated activations therefore
            // leave one subscription per handler instead of stacking them. Removing a handler that
            // was never attached does nothing.
            UltData_Android.Functions.DeleteDataRecover.Helper.LookBuyDialogHelper.ShowBuyChangedEvent -= ChageBuyIcon;
            UltData_Android.Functions.DeleteDataRecover.Helper.LookBuyDialogHelper.StoptoRecoveryEvent -= StopToDevice;
            UltData_Android.Functions.DeleteDataRecover.Helper.LookBuyDialogHelper.ShowBuyChangedEvent += ChageBuyIcon;
            UltData_Android.Functions.DeleteDataRecover.Helper.LookBuyDialogHelper.StoptoRecoveryEvent += StopToDevice;

            // Set last, after the device, decoder and event setup is done.
            isActivate = true;
        }

        /// <summary>
        /// Resets the per-scan state to its starting values: flags, progress, every category's
        /// check, selection and count values, per-format counters and registration state.
        /// OnActivate calls it before base.OnActivate.
        /// </summary>
        private void IntiData()
        {
            startAnalysisPicture = false;
            IsScaningComplete = false;
            IsShowFilterLater = false;
            contractCallback = true;
            isClickStop = false;
            IsCanClickStop = true;
            IsSearchKey = false;
            // Progress starts at 0.01 rather than 0.
            ValueProgress = 0.01;
            AllDataCheckState = false;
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
            CurrentCountTotal = 0;
            DeletedCountTotal = 0;
            ExitCountTotal = 0;
            // Assignment runs right to left. The total is set to 0, then the search total is set
            // to that result, and each setter raises its own notification.
            ContactsSearchCountTotal = ContactsCountTotal = 0;
            MessageSearchCountTotal = MessageCountTotal = 0;
            MessageFileSearchCountTotal = MessageFileCountTotal = 0;
            CallHistorySearchCountTotal = CallHistoryCountTotal = 0;
            PictureSearchCountTotal = PictureCountTotal = 0;
            VideoSearchCountTotal = VideoCountTotal = 0;
            AudioSearchCountTotal = AudioCountTotal = 0;
            DocumentSearchCountTotal = DocumentCountTotal = 0;
            // Both file counters are zeroed in one chained assignment.
            totleFilesCount = pullFileCount = 0;
            AllDataCountTotal = 0;
            contactsTitleNumber = callTitleNumber = messageTitleNumber = 0;
            taskIsComplete = false;
            isUninitDeviceNetServerApp = false;
            isUndevice = false;
            // Re-arms OnViewLoaded so the next view load starts ChangeProgress again.
            isFirstLoad = true;
            // Nine per-format temporary counters are zeroed in one chained assignment.
            aviTempCount = flvTempCount = mkvTempCount = movTempCount = mp4TempCount = swfTempCount = vobTempCount = wmvTempCount = webmTempCount = 0;
            _hasSendTimeOutGa = 0;
            unBugStartToDeviceCount = unBugClickToDeviceCount = 0;
            // Both strings become empty in one chained assignment.
            newContactisClick1 = newContactisClick = string.Empty;
            trimKeyWord = string.Empty;
            callPicVideoBack = true;
            _isOverVideo = true;
            _isOverPhoto = true;
            _isOverSms = true;
            string currentUserInfo;
            // Only the boolean result is used; currentUserInfo is not read here. A true result
            // means registered: the buy icon is hidden, IsRegistered is true and IsUnRegistered is
            // false. This matches ChageBuyIcon called with e = !result.
            bool isRegOrLocateOrUsevalid = UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out currentUserInfo);
            ShowBuyIcon = !isRegOrLocateOrUsevalid;
            IsRegistered = isRegOrLocateOrUsevalid;
            IsUnRegistered = !isRegOrLocateOrUsevalid;
            _isDisconnectDevice = false;
            // Each new scan starts with ScanCompleteType.Finish as its completion type.
            _scanCompleteType = ScanCompleteType.Finish;
        }
    }
}
