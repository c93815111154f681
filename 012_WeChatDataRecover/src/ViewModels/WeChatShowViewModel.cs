/*
 * Scans WeChat data from the current Android device into six categories (contacts, messages,
 * pictures, videos, audio, documents) and keeps the totals, check states and file collections that
 * the screen binds to. OnActivate picks the save-path entries that match the current device
 * serial, resets per-scan state through IntiData and sets up a thumbnail decoder. OnViewLoaded
 * then calls AnalysisDataProgress once, on a background task. That method starts one task per
 * category and starts scanProgressTimer. The timer handler advances a progress value and a
 * countdown, watches free disk space, and calls ScanCompleteStatu once all six finish flags are
 * true. OnDeactivate stops and unhooks the timer and empties the lists and classifications, so the
 * next activation starts from nothing.
 */
using AppService;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;
using AndroidWeChatDataBackup;
using WeChatDataRecover.custom;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WeChatDataRecover.Pages;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Set when the scan is halted, which in the code shown happens in the low-disk check.
        /// While it is true, each timer tick skips the countdown, progress and disk checks and only
        /// polls the six finish flags. IntiData sets it back to false.
        /// </summary>
        private bool isClickStop;
        /// <summary>
        /// IntiData resets this and isDisconnedDevice to false on every activation.
        /// </summary>
        private bool isStartExport;
        private bool isDisconnedDevice;
        private bool stopExport;
        /// <summary>
        /// Created anew in each OnActivate and initialised with the application's config and logs
        /// folders before any scan starts.
        /// </summary>
        private CacheDecoder decoderThumb;
        private ImageExportDialog dialogNo;
        private ImageExportDialog dialog;
        /// <summary>
        /// Outer long-running task from AnalysisDataProgress that waits for the picture, video,
        /// audio and document scans. Each call to AnalysisDataProgress creates a new
        /// analysisDataCts and analysisDataToken along with it.
        /// </summary>
        private Task analysisDataTask;
        private CancellationTokenSource analysisDataCts;
        private CancellationToken analysisDataToken;
        /// <summary>
        /// One completion flag per category. The timer treats the scan as complete only when all
        /// six are true, and IntiData sets all six to false at the start of each activation.
        /// </summary>
        private bool isContactFinish;
        private bool isMessageFinish;
        private bool isPictureFinish;
        private bool isVideoFinish;
        private bool isAudioFinish;
        private bool isDocumentFinish;
        /// <summary>
        /// Reset to 0 in OnActivate. Unlike the per-category totals, this count is a long.
        /// </summary>
        private long scanShowCount;
        private long selectShowCount;
        private int dialogExportCount;
        private bool isSelectTreeChange;
        /// <summary>
        /// Backs FirstSelectedTbType. It is zeroed in OnActivate and incremented on every
        /// assignment to CurrentTbSelectedInfoType, so it counts tab-type assignments since
        /// activation.
        /// </summary>
        private int firstSelectedTbTyle;
        private bool isClickSearch;
        private bool isScaningComplete;
        private int allDataCountTotal;
        private int contactsCountTotal;
        private int contactsSearchCountTotal;
        private WeChatFileInfo selectedContactsInfo;
        private int messageCountTotal;
        private int messageSearchCountTotal;
        private WeChatFileInfo selectedMessageInfo;
        private int pictureCountTotal;
        private int pictureSearchCountTotal;
        private int videoCountTotal;
        private int videoSearchCountTotal;
        private int audioCountTotal;
        private int audioSearchCountTotal;
        private int documentCountTotal;
        private int documentSearchCountTotal;
        private int currentTbSelectedInfoType;
        private bool isSearchKey;
        /// <summary>
        /// Countdown exposed through RemainTime. It is derived from countTrueTime at scan start and
        /// on every timer tick.
        /// </summary>
        private TimeSpan remainTime;
        /// <summary>
        /// Progress value exposed through ValueProgress. IntiData starts it at 1.01 and only the
        /// timer handler advances it.
        /// </summary>
        private double valueProgress;
        private double exportValue;
        private OkMessageDialogCustom okMessageDialog;

        /// <summary>
        /// Every setter in this class follows the same pattern: store the field, then call
        /// NotifyOfPropertyChange with the property's own name as a literal string. That string
        /// must match the property name exactly, or bound views will not refresh. OnActivate writes
        /// this property in the form Manufacture(Model).
        /// </summary>
        public string DeviceModel
        {
            get
            {
                return this.deviceModel;
            }
            set
            {
                this.deviceModel = value;
                base.NotifyOfPropertyChange("DeviceModel");
            }
        }
        /// <summary>
        /// Reset to 0 on each activation together with SelectShowCount.
        /// </summary>
        public long ScanShowCount
        {
            get
            {
                return this.scanShowCount;
            }
            set
            {
                this.scanShowCount = value;
                base.NotifyOfPropertyChange("ScanShowCount");
            }
        }
        public long SelectShowCount
        {
            get
            {
                return this.selectShowCount;
            }
            set
            {
                this.selectShowCount = value;
                base.NotifyOfPropertyChange("SelectShowCount");
            }
        }
        public int DialogExportCount
        {
            get
            {
                return this.dialogExportCount;
            }
            set
            {
                this.dialogExportCount = value;
                base.NotifyOfPropertyChange("DialogExportCount");
            }
        }
        public bool IsSelectTreeChange
        {
            get
            {
                return this.isSelectTreeChange;
            }
            set
            {
                this.isSelectTreeChange = value;
                base.NotifyOfPropertyChange("IsSelectTreeChange");
            }
        }
        /// <summary>
        /// IntiData sets this to true. The timer sets it to false once the low-disk check stops the
        /// scan, so the stop button is not offered again until the next activation.
        /// </summary>
        public bool IsCanClickStop
        {
            get
            {
                return this.isCanClickStop;
            }
            set
            {
                this.isCanClickStop = value;
                base.NotifyOfPropertyChange("IsCanClickStop");
            }
        }

        /// <summary>
        /// Counts assignments to CurrentTbSelectedInfoType rather than holding a tab type.
        /// OnActivate resets it to 0.
        /// </summary>
        public int FirstSelectedTbType
        {
            get
            {
                return this.firstSelectedTbTyle;
            }
            set
            {
                this.firstSelectedTbTyle = value;
                base.NotifyOfPropertyChange("FirstSelectedTbType");
            }
        }

        public bool IsClickSearch
        {
            get
            {
                return this.isClickSearch;
            }
            set
            {
                this.isClickSearch = value;
                base.NotifyOfPropertyChange("IsClickSearch");
            }
        }
        
        /// <summary>
        /// IntiData resets this to false. While it stays false, the timer keeps the countdown from
        /// running out and keeps running the free-space check.
        /// </summary>
        public bool IsScaningComplete
        {
            get
            {
                return this.isScaningComplete;
            }
            set
            {
                this.isScaningComplete = value;
                base.NotifyOfPropertyChange("IsScaningComplete");
            }
        }
        

        public int AllDataCountTotal
        {
            get { return this.allDataCountTotal; }
            set
            {
                this.allDataCountTotal = value;
                base.NotifyOfPropertyChange("AllDataCountTotal");
            }
        }
        
        /// <summary>
        /// Nullable, so besides true and false it can hold null. Both OnActivate and IntiData set
        /// it to false.
        /// </summary>
        public bool? IsAllWeChatCheck
        {
            get
            {
                return this.isAllWeChatCheck;
            }
            set
            {
                this.isAllWeChatCheck = value;
                base.NotifyOfPropertyChange("IsAllWeChatCheck");
            }
        }
       
        public bool? IsAllImageChatCheck
        {
            get
            {
                return this.isAllImageChatCheck;
            }
            set
            {
                this.isAllImageChatCheck = value;
                base.NotifyOfPropertyChange("IsAllImageChatCheck");
            }
        }

        /// <summary>
        /// OnDeactivate empties this collection in place rather than replacing it, so bindings keep
        /// the same instance.
        /// </summary>
        public AsyncObservableCollection<string> AccountList
        {
            get
            {
                return this.accountList;
            }
            set
            {
                this.accountList = value;
                base.NotifyOfPropertyChange("AccountList");
            }
        }

        public AsyncObservableCollection<MessageInfoFilesList> MessageListFiles
        {
            get
            {
                return this.messageListFiles;
            }
            set
            {
                this.messageListFiles = value;
                base.NotifyOfPropertyChange("MessageListFiles");
            }
        }

        public AsyncObservableCollection<ContactsInfoFilesList> ContactsListFiles
        {
            get
            {
                return this.contactsListFiles;
            }
            set
            {
                this.contactsListFiles = value;
                base.NotifyOfPropertyChange("ContactsListFiles");
            }
        }

        public int ContactsCountTotal
        {
            get
            {
                return this.contactsCountTotal;
            }
            set
            {
                this.contactsCountTotal = value;
                base.NotifyOfPropertyChange("ContactsCountTotal");
            }
        }

        public int ContactsSearchCountTotal
        {
            get
            {
                return this.contactsSearchCountTotal;
            }
            set
            {
                this.contactsSearchCountTotal = value;
                base.NotifyOfPropertyChange("ContactsSearchCountTotal");
            }
        }

        /// <summary>
        /// The Check and Selected states of every category are separate nullable flags. IntiData
        /// resets all twelve to false.
        /// </summary>
        public bool? ContactsCheckState
        {
            get
            {
                return this.contactsCheckState;
            }
            set
            {
                this.contactsCheckState = value;
                base.NotifyOfPropertyChange("ContactsCheckState");
            }
        }

        public bool? ContactsSelectedState
        {
            get
            {
                return this.contactsSelectedState;
            }
            set
            {
                this.contactsSelectedState = value;
                base.NotifyOfPropertyChange("ContactsSelectedState");
            }
        }

        /// <summary>
        /// OnDeactivate replaces this and the other five InfoFiles collections with new empty
        /// instances instead of clearing them. The replacement goes through the setter, so a change
        /// notification is raised and bindings pick up the new object.
        /// </summary>
        public AsyncObservableCollection<WeChatFileInfo> ContactsInfoFiles
        {
            get
            {
                return this.contactsInfoFiles;
            }
            set
            {
                this.contactsInfoFiles = value;
                base.NotifyOfPropertyChange("ContactsInfoFiles");
            }
        }

        /// <summary>
        /// Read-only. The classification object itself is never replaced here; DeactivateInti only
        /// empties its lists and zeroes its counts.
        /// </summary>
        public DataFileClassification ContactsClassification
        {
            get
            {
                return this.contactsClassification;
            }
        }

        public DataFileClassification AllContactsClassification
        {
            get
            {
                return this.allContactsClassification;
            }
        }

        public WeChatFileInfo SelectedContactsInfo
        {
            get
            {
                return this.selectedContactsInfo;
            }
            set
            {
                this.selectedContactsInfo = value;
                base.NotifyOfPropertyChange("SelectedContactsInfo");
            }
        }

        public int MessageCountTotal
        {
            get
            {
                return this.messageCountTotal;
            }
            set
            {
                this.messageCountTotal = value;
                base.NotifyOfPropertyChange("MessageCountTotal");
            }
        }

        public int MessageSearchCountTotal
        {
            get
            {
                return this.messageSearchCountTotal;
            }
            set
            {
                this.messageSearchCountTotal = value;
                base.NotifyOfPropertyChange("MessageSearchCountTotal");
            }
        }

        public bool? MessageCheckState
        {
            get
            {
                return this.messageCheckState;
            }
            set
            {
                this.messageCheckState = value;
                base.NotifyOfPropertyChange("MessageCheckState");
            }
        }

        public bool? MessageSelectedState
        {
            get
            {
                return this.messageSelectedState;
            }
            set
            {
                this.messageSelectedState = value;
                base.NotifyOfPropertyChange("MessageSelectedState");
            }
        }

        public AsyncObservableCollection<WeChatFileInfo> MessageInfoFiles
        {
            get
            {
                return this.messageInfoFiles;
            }
            set
            {
                this.messageInfoFiles = value;
                base.NotifyOfPropertyChange("MessageInfoFiles");
            }
        }

        public string MessageMemberDetail
        {
            get
            {
                return this.messageMemberDetail;
            }
            set
            {
                this.messageMemberDetail = value;
                base.NotifyOfPropertyChange("MessageMemberDetail");
            }
        }

        /// <summary>
        /// Assigning an item whose ChatMessageDetail is not null also copies its MessageMember into
        /// MessageMemberDetail and builds a fresh ItemMessage collection from the details. A null
        /// item, or one without details, leaves both previous values in place. If building the
        /// collection throws, ItemMessage becomes null. The SelectedMessageInfo notification is
        /// raised last, after ItemMessage has already changed.
        /// </summary>
        public WeChatFileInfo SelectedMessageInfo
        {
            get
            {
                return this.selectedMessageInfo;
            }
            set
            {
                this.selectedMessageInfo = value;
                if (value != null && value.ChatMessageDetail != null)
                {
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

                base.NotifyOfPropertyChange("SelectedMessageInfo");
            }
        }

        /// <summary>
        /// Rebuilt as a new collection each time a message with details is selected, so the view
        /// always gets a new instance rather than an edited one.
        /// </summary>
        public AsyncObservableCollection<SelecteMessageDetail> ItemMessage
        {
            get { return itemMessage; }
            set
            {
                this.itemMessage = value;
                base.NotifyOfPropertyChange("ItemMessage");
            }
        }

        public DataFileClassification MessageClassification
        {
            get
            {
                return this.messageClassification;
            }
        }

        public DataFileClassification AllMessageClassification
        {
            get
            {
                return this.allMessageClassification;
            }
        }

        public int PictureCountTotal
        {
            get
            {
                return this.pictureCountTotal;
            }
            set
            {
                this.pictureCountTotal = value;
                base.NotifyOfPropertyChange("PictureCountTotal");
            }
        }

        public int PictureSearchCountTotal
        {
            get
            {
                return this.pictureSearchCountTotal;
            }
            set
            {
                this.pictureSearchCountTotal = value;
                base.NotifyOfPropertyChange("PictureSearchCountTotal");
            }
        }

        public bool? PictureCheckState
        {
            get
            {
                return this.pictureCheckState;
            }
            set
            {
                this.pictureCheckState = value;
                base.NotifyOfPropertyChange("PictureCheckState");
            }
        }

        public bool? PictureSelectedState
        {
            get
            {
                return this.pictureSelectedState;
            }
            set
            {
                this.pictureSelectedState = value;
                base.NotifyOfPropertyChange("PictureSelectedState");
            }
        }

        public AsyncObservableCollection<WeChatFileInfo> PictureInfoFiles
        {
            get
            {
                return this.pictureInfoFiles;
            }
            set
            {
                this.pictureInfoFiles = value;
                base.NotifyOfPropertyChange("PictureInfoFiles");
            }
        }

        public DataFileClassification PictureClassification
        {
            get
            {
                return this.pictureClassification;
            }
        }

        public int VideoCountTotal
        {
            get
            {
                return this.videoCountTotal;
            }
            set
            {
                this.videoCountTotal = value;
                base.NotifyOfPropertyChange("VideoCountTotal");
            }
        }

        public int VideoSearchCountTotal
        {
            get
            {
                return this.videoSearchCountTotal;
            }
            set
            {
                this.videoSearchCountTotal = value;
                base.NotifyOfPropertyChange("VideoSearchCountTotal");
            }
        }

        public bool? VideoCheckState
        {
            get
            {
                return this.videoCheckState;
            }
            set
            {
                this.videoCheckState = value;
                base.NotifyOfPropertyChange("VideoCheckState");
            }
        }

        public bool? VideoSelectedState
        {
            get
            {
                return this.videoSelectedState;
            }
            set
            {
                this.videoSelectedState = value;
                base.NotifyOfPropertyChange("VideoSelectedState");
            }
        }

        public AsyncObservableCollection<WeChatFileInfo> VideoInfoFiles
        {
            get
            {
                return this.videoInfoFiles;
            }
            set
            {
                this.videoInfoFiles = value;
                base.NotifyOfPropertyChange("VideoInfoFiles");
            }
        }

        public DataFileClassification VideoClassification
        {
            get
            {
                return this.videoClassification;
            }
        }

        public int AudioCountTotal
        {
            get
            {
                return this.audioCountTotal;
            }
            set
            {
                this.audioCountTotal = value;
                base.NotifyOfPropertyChange("AudioCountTotal");
            }
        }

        public int AudioSearchCountTotal
        {
            get
            {
                return this.audioSearchCountTotal;
            }
            set
            {
                this.audioSearchCountTotal = value;
                base.NotifyOfPropertyChange("AudioSearchCountTotal");
            }
        }

        public bool? AudioCheckState
        {
            get
            {
                return this.audioCheckState;
            }
            set
            {
                this.audioCheckState = value;
                base.NotifyOfPropertyChange("AudioCheckState");
            }
        }

        public bool? AudioSelectedState
        {
            get
            {
                return this.audioSelectedState;
            }
            set
            {
                this.audioSelectedState = value;
                base.NotifyOfPropertyChange("AudioSelectedState");
            }
        }

        public AsyncObservableCollection<WeChatFileInfo> AudioInfoFiles
        {
            get
            {
                return this.audioInfoFiles;
            }
            set
            {
                this.audioInfoFiles = value;
                base.NotifyOfPropertyChange("AudioInfoFiles");
            }
        }

        public DataFileClassification AudioClassification
        {
            get
            {
                return this.audioClassification;
            }
        }

        public int DocumentCountTotal
        {
            get
            {
                return this.documentCountTotal;
            }
            set
            {
                this.documentCountTotal = value;
                base.NotifyOfPropertyChange("DocumentCountTotal");
            }
        }

        public int DocumentSearchCountTotal
        {
            get
            {
                return this.documentSearchCountTotal;
            }
            set
            {
                this.documentSearchCountTotal = value;
                base.NotifyOfPropertyChange("DocumentSearchCountTotal");
            }
        }

        public bool? DocumentCheckState
        {
            get
            {
                return this.documentCheckState;
            }
            set
            {
                this.documentCheckState = value;
                base.NotifyOfPropertyChange("DocumentCheckState");
            }
        }

        public bool? DocumentSelectedState
        {
            get
            {
                return this.documentSelectedState;
            }
            set
            {
                this.documentSelectedState = value;
                base.NotifyOfPropertyChange("DocumentSelectedState");
            }
        }

        public AsyncObservableCollection<WeChatFileInfo> DocumentInfoFiles
        {
            get
            {
                return this.documentInfoFiles;
            }
            set
            {
                this.documentInfoFiles = value;
                base.NotifyOfPropertyChange("DocumentInfoFiles");
            }
        }

        public DataFileClassification DocumentClassification
        {
            get
            {
                return this.documentClassification;
            }
        }

        /// <summary>
        /// Unlike the other classifications this one has a setter. DeactivateInti clears whatever
        /// instance is assigned at the time.
        /// </summary>
        public DataFileClassification SearchClassification
        {
            get
            {
                return this.searchClassification;
            }
            set
            {
                this.searchClassification = value;
                base.NotifyOfPropertyChange("SearchClassification");
            }
        }


        /// <summary>
        /// Every assignment, even with an unchanged value, adds one to FirstSelectedTbType before
        /// this property's own notification is raised. For example, after activation the counter is
        /// 0, and three tab assignments leave it at 3.
        /// </summary>
        public int CurrentTbSelectedInfoType
        {
            get
            {
                return this.currentTbSelectedInfoType;
            }
            set
            {
                this.currentTbSelectedInfoType = value;
                this.FirstSelectedTbType++;
                base.NotifyOfPropertyChange("CurrentTbSelectedInfoType");
            }
        }

        public string CurrentComboxType
        {
            get
            {
                return this.currentComboxType;
            }
            set
            {
                this.currentComboxType = value;
                base.NotifyOfPropertyChange("CurrentComboxType");
            }
        }

        public string SearchKeyword
        {
            get
            {
                return this.searchKeyword;
            }
            set
            {
                this.searchKeyword = value;
                base.NotifyOfPropertyChange("SearchKeyword");
            }
        }

        public bool IsSearchKey
        {
            get
            {
                return this.isSearchKey;
            }
            set
            {
                this.isSearchKey = value;
                base.NotifyOfPropertyChange("IsSearchKey");
            }
        }

        public bool IsEnableCombox
        {
            get
            {
                return this.isEnableCombox;
            }
            set
            {
                this.isEnableCombox = value;
                base.NotifyOfPropertyChange("IsEnableCombox");
            }
        }

        /// <summary>
        /// Set to countTrueTime seconds at scan start. On each timer tick it becomes countTrueTime
        /// minus one second.
        /// </summary>
        public TimeSpan RemainTime
        {
            get
            {
                return this.remainTime;
            }
            set
            {
                this.remainTime = value;
                base.NotifyOfPropertyChange("RemainTime");
            }
        }

        /// <summary>
        /// Percentage advanced only by the timer, in steps of 0.02 starting from 1.01.
        /// </summary>
        public double ValueProgress
        {
            get
            {
                return this.valueProgress;
            }
            set
            {
                this.valueProgress = value;
                base.NotifyOfPropertyChange("ValueProgress");
            }
        }

        public double ExportValue
        {
            get
            {
                return this.exportValue;
            }
            set
            {
                this.exportValue = value;
                base.NotifyOfPropertyChange("ExportValue");
            }
        }

        /// <summary>
        /// Collapsed in OnActivate before any scan begins.
        /// </summary>
        public Visibility IsVisibilityValue
        {
            get
            {
                return this.isVisibilityValue;
            }
            set
            {
                this.isVisibilityValue = value;
                base.NotifyOfPropertyChange("IsVisibilityValue");
            }
        }
        /// <summary>
        /// Runs the first-load check on a thread-pool task so the view is not blocked. OnActivate
        /// sets isFirstLoad to true, and this code clears it before starting the scan, so one
        /// activation starts AnalysisDataProgress once even if the view loads again.
        /// base.OnViewLoaded runs immediately and does not wait for the task.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            System.Threading.Tasks.Task.Factory.StartNew(delegate ()
            {
                if (this.isFirstLoad)
                {
                    this.isFirstLoad = false;
                    this.AnalysisDataProgress();
                }
            });
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Prepares a fresh scan session, in this order: pick the device's save-path entries, set
        /// the temp path, reset the header values, start the thumbnailer, build the category check
        /// list, call IntiData, call the base activation, and finally read the device description.
        /// </summary>
        public override void OnActivate()
        {
            this.isFirstLoad = true;
            // Keeps only the save-path entries whose DeviceKey equals the current device serial.
            // scanCurrentDevice is the list passed to all six scan methods. OnDeactivate clears
            // it, so entries do not pile up across activations.
            foreach (var item in SavePathHelper.saveBasePathInfo)
            {
                if (item.DeviceKey == SavePathHelper.deviceSeril)
                {
                    scanCurrentDevice.Add(item);
                }
            }
            // Per-device temporary folder, built as the temp WeChat folder plus the device serial
            // as a subfolder.
            tempInfoPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
            this.IsAllWeChatCheck = false;
            this.ScanShowCount = 0L;
            this.IsVisibilityValue = Visibility.Collapsed;
            this.SelectShowCount = 0L;
            this.FirstSelectedTbType = 0;
            // Broadcasts false to subscribers of bool messages under the default
            // CommonMessageType.
            Messenger.Default.Send<bool>(false, default(CommonMessageType));
            decoderThumb = new CacheDecoder();
            // Both folders resolve under the application's base directory: BaseDirectory\config
            // and BaseDirectory\logs.
            decoderThumb.InitFFmpegThumbnailer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
            // Six entries are appended on every activation, in the order Contacts, Message,
            // Picture, Video, Audio, Document. The list does not hold duplicates across sessions
            // only because OnDeactivate clears it.
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Contacts",
                IsSelected = false
            });
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Message",
                IsSelected = false
            });
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Picture",
                IsSelected = false
            });
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Video",
                IsSelected = false
            });
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Audio",
                IsSelected = false
            });
            selecteCheckListInfos.Add(new SelecteCheckListInfo
            {
                DataName = "Document",
                IsSelected = false
            });
            // IntiData runs before base.OnActivate, so the flags, counts and progress are already
            // reset when the base activation runs.
            IntiData();
            base.OnActivate();
            // If _deviceManager is null, neither DeviceModel nor deviceInfo changes. If there is
            // no current device, only deviceInfo becomes "unknow" and DeviceModel keeps its
            // previous text. For example, Manufacture "M" and Model "X1" give "M(X1)".
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    deviceInfo = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                }
                else
                {
                    deviceInfo = "unknow";
                }
            }

        }
        /// <summary>
        /// Resets all per-scan state through the property setters, so every bound value raises a
        /// change notification even when it is already at its reset value.
        /// </summary>
        private void IntiData()
        {
            this.isStartExport = false;
            this.isDisconnedDevice = false;
            this.isContactFinish = false;
            this.isAudioFinish = false;
            this.isDocumentFinish = false;
            this.isMessageFinish = false;
            this.isPictureFinish = false;
            this.isVideoFinish = false;
            this.IsScaningComplete = false;
            this.IsCanClickStop = true;

            this.isClickStop = false;
            this.IsSearchKey = false;

            // The progress starts at 1.01 rather than 0. The timer adds 0.02 per tick while the
            // value is at most 99.9. After 4944 ticks the value is 99.89, the next tick lifts it
            // to 99.91, and it then stays there.
            this.ValueProgress = 1.01;
            this.IsAllWeChatCheck = false;
            this.ContactsCheckState = false;
            this.MessageCheckState = false;
            this.PictureCheckState = false;
            this.VideoCheckState = false;
            this.AudioCheckState = false;
            this.DocumentCheckState = false;
            this.PictureSelectedState = false;
            this.VideoSelectedState = false;
            this.AudioSelectedState = false;
            this.DocumentSelectedState = false;
            this.MessageSelectedState = false;
            this.ContactsSelectedState = false;

            // Each chained assignment sets the search total to 0 first and then assigns that
            // result to the total, so both properties raise notifications.
            this.ContactsCountTotal = this.ContactsSearchCountTotal = 0;
            this.MessageCountTotal = this.MessageSearchCountTotal = 0;
            this.PictureCountTotal = this.PictureSearchCountTotal = 0;
            this.VideoCountTotal = this.VideoSearchCountTotal = 0;
            this.AudioCountTotal = this.AudioSearchCountTotal = 0;
            this.DocumentCountTotal = this.DocumentSearchCountTotal = 0;
            this.AllDataCountTotal = 0;
            // Cleared so no keyword from an earlier session carries over.
            trimKeyWord = string.Empty;
        }

        /// <summary>
        /// Tears the session down. It stops and unhooks the timer, empties the device list, task
        /// list, selection lists and bound collections, then resets the classifications through
        /// DeactivateInti before the base deactivation runs.
        /// </summary>
        public override void OnDeactivate()
        {
            // Stopping the timer before removing the handler means no further ticks reach this
            // view model until AnalysisDataProgress hooks the handler up again.
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }

            scanProgressTimer.Elapsed -= new ElapsedEventHandler(ScanProgressTimer_Elapsed);
            scanCurrentDevice.Clear();

            // Clearing listTasks only drops the task references. It neither cancels nor waits for
            // scans that are still running.
            listTasks.Clear();
            selectedDataFile.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();
            MessagesSelectCount.Clear();
            ContactsSelectCount.Clear();
            selecteCheckListInfos.Clear();
            ContactsListFiles.Clear();
            MessageListFiles.Clear();
            AccountList.Clear();
            // New instances are assigned through the setters rather than calling Clear, so the
            // views rebind to empty collections.
            PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            // Runs after the collections above are reset, so the classification lists are emptied
            // last.
            DeactivateInti();

            base.OnDeactivate();
        }
        /// <summary>
        /// Empties the All, Exist and Deleted lists of nine classification objects and zeroes the
        /// matching counts. Each list is handled only when it is not null; a null list leaves its
        /// count unchanged. Within a pair, the order of zeroing the count and clearing the list
        /// makes no difference to the result.
        /// </summary>
        private void DeactivateInti()
        {
            if (this.AllContactsClassification.AllDataFileInfos != null)
            {
                this.AllContactsClassification.AllDataFileInfos.Clear();
                this.AllContactsClassification.AllDataFileCount = 0;
            }
            if (this.AllContactsClassification.ExistDataFileInfos != null)
            {
                this.AllContactsClassification.ExistDataFileInfos.Clear();
                this.AllContactsClassification.ExistDataFileCount = 0;
            }
            if (this.AllContactsClassification.DeletedDataFileInfos != null)
            {
                this.AllContactsClassification.DeletedDataFileInfos.Clear();
                this.AllContactsClassification.DeletedDataFileCount = 0;
            }

            if (this.AllMessageClassification.AllDataFileInfos != null)
            {
                this.AllMessageClassification.AllDataFileInfos.Clear();
                this.AllMessageClassification.AllDataFileCount = 0;
            }
            if (this.AllMessageClassification.ExistDataFileInfos != null)
            {
                this.AllMessageClassification.ExistDataFileInfos.Clear();
                this.AllMessageClassification.ExistDataFileCount = 0;
            }
            if (this.AllMessageClassification.DeletedDataFileInfos != null)
            {
                this.AllMessageClassification.DeletedDataFileInfos.Clear();
                this.AllMessageClassification.DeletedDataFileCount = 0;
            }
            // Picture, Video, Audio, Document, Message and Contacts follow the same pattern as the
            // two All classifications above.
            if (this.PictureClassification.AllDataFileInfos != null)
            {
                this.PictureClassification.AllDataFileInfos.Clear();
                this.PictureClassification.AllDataFileCount = 0;
            }
            if (this.PictureClassification.DeletedDataFileInfos != null)
            {
                this.PictureClassification.DeletedDataFileCount = 0;
                this.PictureClassification.DeletedDataFileInfos.Clear();
            }
            if (this.PictureClassification.ExistDataFileInfos != null)
            {
                this.PictureClassification.ExistDataFileInfos.Clear();
                this.PictureClassification.ExistDataFileCount = 0;
            }
            if (this.VideoClassification.AllDataFileInfos != null)
            {
                this.VideoClassification.AllDataFileInfos.Clear();
                this.VideoClassification.AllDataFileCount = 0;
            }
            if (this.VideoClassification.DeletedDataFileInfos != null)
            {
                this.VideoClassification.DeletedDataFileCount = 0;
                this.VideoClassification.DeletedDataFileInfos.Clear();
            }
            if (this.VideoClassification.ExistDataFileInfos != null)
            {
                this.VideoClassification.ExistDataFileInfos.Clear();
                this.VideoClassification.ExistDataFileCount = 0;
            }
            if (this.AudioClassification.AllDataFileInfos != null)
            {
                this.AudioClassification.AllDataFileInfos.Clear();
                this.AudioClassification.AllDataFileCount = 0;
            }
            if (this.AudioClassification.DeletedDataFileInfos != null)
            {
                this.AudioClassification.DeletedDataFileCount = 0;
                this.AudioClassification.DeletedDataFileInfos.Clear();
            }
            if (this.AudioClassification.ExistDataFileInfos != null)
            {
                this.AudioClassification.ExistDataFileInfos.Clear();
                this.AudioClassification.ExistDataFileCount = 0;
            }
            if (this.DocumentClassification.AllDataFileInfos != null)
            {
                this.DocumentClassification.AllDataFileInfos.Clear();
                this.DocumentClassification.AllDataFileCount = 0;
            }
            if (this.DocumentClassification.DeletedDataFileInfos != null)
            {
                this.DocumentClassification.DeletedDataFileCount = 0;
                this.DocumentClassification.DeletedDataFileInfos.Clear();
            }
            if (this.DocumentClassification.ExistDataFileInfos != null)
            {
                this.DocumentClassification.ExistDataFileInfos.Clear();
                this.DocumentClassification.ExistDataFileCount = 0;
            }
            if (this.MessageClassification.AllDataFileInfos != null)
            {
                this.MessageClassification.AllDataFileInfos.Clear();
                this.MessageClassification.AllDataFileCount = 0;
            }
            if (this.MessageClassification.DeletedDataFileInfos != null)
            {
                this.MessageClassification.DeletedDataFileCount = 0;
                this.MessageClassification.DeletedDataFileInfos.Clear();
            }
            if (this.MessageClassification.ExistDataFileInfos != null)
            {
                this.MessageClassification.ExistDataFileInfos.Clear();
                this.MessageClassification.ExistDataFileCount = 0;
            }
            if (this.ContactsClassification.AllDataFileInfos != null)
            {
                this.ContactsClassification.AllDataFileInfos.Clear();
                this.ContactsClassification.AllDataFileCount = 0;
            }
            if (this.ContactsClassification.DeletedDataFileInfos != null)
            {
                this.ContactsClassification.DeletedDataFileCount = 0;
                this.ContactsClassification.DeletedDataFileInfos.Clear();
            }

            if (this.ContactsClassification.ExistDataFileInfos != null)
            {
                this.ContactsClassification.ExistDataFileInfos.Clear();
                this.ContactsClassification.ExistDataFileCount = 0;
            }
            // SearchClassification is read through its getter, so this clears whatever instance
            // was last assigned to it.
            if (this.SearchClassification.AllDataFileInfos != null)
            {
                this.SearchClassification.AllDataFileInfos.Clear();
                this.SearchClassification.AllDataFileCount = 0;
            }
            if (this.SearchClassification.DeletedDataFileInfos != null)
            {
                this.SearchClassification.DeletedDataFileCount = 0;
                this.SearchClassification.DeletedDataFileInfos.Clear();
            }
            if (this.SearchClassification.ExistDataFileInfos != null)
            {
                this.SearchClassification.ExistDataFileInfos.Clear();
                this.SearchClassification.ExistDataFileCount = 0;
            }
        }

        //开始扫描
        private void AnalysisDataProgress()
        {
            // Removing the handler before adding it guarantees exactly one subscription, even when
            // this runs again in a later activation. Removing a handler that is not attached does
            // nothing.
            this.scanProgressTimer.Elapsed -= new ElapsedEventHandler(this.ScanProgressTimer_Elapsed);
            this.scanProgressTimer.Elapsed += new ElapsedEventHandler(this.ScanProgressTimer_Elapsed);
            // For a System.Timers.Timer, setting Enabled to true and calling Start do the same
            // thing; either one starts the ticks.
            this.scanProgressTimer.Enabled = true;
            this.scanProgressTimer.Start();
            // Shows the initial countdown before the first tick arrives.
            this.RemainTime = new TimeSpan(0, 0, this.countTrueTime);

            // The message and contacts scans run as their own tasks, outside listTasks and outside
            // the cancellable outer task, so nothing here waits for them. The timer tracks
            // progress only through the finish flags, not through these tasks.
            Task.Factory.StartNew(new Action(() => { this.GetMessageFile(scanCurrentDevice); }));
            Task.Factory.StartNew(new Action(() => { this.GetContactsFile(scanCurrentDevice); }));
            // The token is passed to StartNew, which only prevents the outer task from starting if
            // cancellation comes first. The token is not passed to the inner scan tasks, so
            // cancelling does not stop scans that are already running. The registered callback
            // only logs the cancellation.
            analysisDataCts = new CancellationTokenSource();
            analysisDataToken = analysisDataCts.Token;
            analysisDataToken.Register(new Action(() =>
             {
                 logger.Info("analysisDataTask===>analysisDataTask is Cancelled.");

             }));
            // Marked LongRunning because this task blocks in Task.WaitAll for as long as the four
            // media scans take.
            analysisDataTask = Task.Factory.StartNew(delegate ()
            {
                Task t = Task.Factory.StartNew(new Action(() => { this.GetChatPictureFile(scanCurrentDevice); }));
                listTasks.Add(t);
                Task t1 =Task.Factory.StartNew(new Action(() => { this.GetChatVideoFile(scanCurrentDevice); }));
                listTasks.Add(t1);
                Task t2 =Task.Factory.StartNew(new Action(() => { this.GetChatAudioFile(scanCurrentDevice); }));
                listTasks.Add(t2);
                Task t3= Task.Factory.StartNew(new Action(() => { this.GetChatDocumentFile(scanCurrentDevice); }));
                listTasks.Add(t3);
                // Task.WaitAll throws an AggregateException if any of the four tasks faults, and
                // that exception faults the outer task.
                Task.WaitAll(listTasks.ToArray());
            }, analysisDataToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Timer tick handler. Before a stop it checks for completion, advances the countdown and
        /// progress, and watches free disk space. After a stop it only checks for completion.
        /// </summary>
        private void ScanProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!this.isClickStop)
            {
                // Completion is recognised only when all six category flags are true. The
                // countdown and progress below still run on the same tick.
                if (this.isContactFinish && this.isMessageFinish && this.isPictureFinish && this.isVideoFinish
                    && this.isAudioFinish && this.isDocumentFinish)
                {
                    this.ScanCompleteStatu();
                }
                // Keeps the countdown from reaching zero while the scan is still running. For
                // example, a tick with countTrueTime 11 shows 10 seconds. On the next tick
                // countTrueTime is 10, so it is reset to 300 and RemainTime shows 299 seconds.
                if (this.countTrueTime <= 10 && !this.IsScaningComplete)
                {
                    countTrueTime = 300;
                }
                this.RemainTime = new TimeSpan(0, 0, this.countTrueTime) - new TimeSpan(0, 0, 1);
                this.countTrueTime--;
                // Math.Round to two decimals keeps repeated 0.02 additions from drifting. Once the
                // value passes 99.9 it stops at 99.91.
                if (ValueProgress <= 99.9)
                {
                    this.ValueProgress = Math.Round((this.ValueProgress + 0.02), 2);
                }
                // Runs only while the scan is not complete. The stop triggers when the free space
                // reported for the temp WeChat folder drops below 5 * (1 << 20), which is
                // 5,242,880.
                if (!IsScaningComplete && DiskHelper.GetSpecifyDirectoryFreeSpace(SavePathHelper.TempWeChatPath) < 5 * (1 << 20))
                {
                    // isClickStop is set first so that later ticks go to the completion-only
                    // branch. Then the ADB command is stopped and the stop button is disabled.
                    isClickStop = true;
                    _adbService.AdbCommandStop();
                    IsCanClickStop = false;
                    // The dialog is queued to the UI thread with BeginInvoke, so the tick does not
                    // wait for the user. The message is filled with the root of the temp path, for
                    // example C:\.
                    Execute.UIThreadBeginInvoke(new Action(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(SavePathHelper.TempWeChatPath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    }));
                }
            }
            else
            {
                // After a stop, the tick only keeps checking the six finish flags, so
                // ScanCompleteStatu can still run once every category reports finished.
                if (this.isContactFinish && this.isMessageFinish && this.isPictureFinish && this.isVideoFinish
                    && this.isAudioFinish && this.isDocumentFinish)
                {
                    this.ScanCompleteStatu();
                }

            }
        }

    }
}
