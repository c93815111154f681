/*
 * Holds the bindable state for a view that scans an Android device's chat data. That state covers
 * chat sessions sorted into deleted, existing and all; media attachment trees under two storage
 * roots; per-category counts for the full scan and for search results; checkbox selections; and
 * scan and export progress. Most setters store the field and raise a change notification so bound
 * controls refresh, and several also update other properties. Assigning a session list or an
 * attachment list copies the matching total into the shown count, and selecting a folder or
 * session rebuilds the file list, member text and message list. A one-second timer drives
 * ScanTimer_Elapsed, which counts down the time estimate, moves progress toward 100, and stops the
 * scan after a long overrun or when backup disk space runs low.
 */
using AndroidProc;
using AppService.Core;
using DeleteDataRecover.Helper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using TS.Common;
using TS.WebP;
using UltData_Android.Themes.Controls;
using VCardReader;
using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Views;
using WhatsApp.Views.Content;
using WhatsAppDataAnalyer;

namespace WhatsApp.ViewModels
{
    public partial class WhatsAppDataViewModel : BaseViewModel
    {
        protected IDeviceManager _deviceManager;

        /// <summary>
        /// This setter raises the notification even when the value is unchanged, unlike the
        /// checkbox-state setters further down.
        /// </summary>
        public String DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                NotifyOfPropertyChange(nameof(DeviceModel));
            }
        }

        /// <summary>
        /// Root node of the media tree for the path under /sdcard/WhatsApp. It is marked as a
        /// folder and starts with an empty child collection, so the tree can be enumerated before
        /// any entries are added.
        /// </summary>
        private AttachmentInfo attachmentRoot = new AttachmentInfo { Title = "Media", Path = "/sdcard/WhatsApp/Media", IsFolder = true, Children = new AsyncObservableCollection<AttachmentInfo>() };

        /// <summary>
        /// Second root with the same shape, for the media location under /sdcard/Android/media. Two
        /// roots exist so media can be collected from either on-device layout.
        /// </summary>
        private AttachmentInfo attachmentRootNew = new AttachmentInfo { Title = "Media", Path = "/sdcard/Android/media/com.whatsapp/WhatsApp/Media", IsFolder = true, Children = new AsyncObservableCollection<AttachmentInfo>() };

        /// <summary>
        /// The 1000 ms interval matches the one-second step that ScanTimer_Elapsed subtracts from
        /// RemainTime on each tick. System.Timers.Timer raises Elapsed on a thread-pool thread,
        /// which is why the handler takes a lock and sends dialogs to the UI thread.
        /// </summary>
        private System.Timers.Timer scanTimer = new(1000);

        private ScanCompleteType _scanCompleteType = ScanCompleteType.Finish;

        private long mediaDirTotalSize = 0;

        /// <summary>
        /// Each token here pairs with one of the CancellationTokenSource fields declared further
        /// down (dbAnalysisCts, attachmentFoldersAnalysisCts, analysisCts).
        /// </summary>
        private CancellationToken dbAnalysisToken;

        private CancellationToken attachmentFoldersAnalysisToken;

        private CancellationToken analysisToken;

        private bool stopPullFile = false;

        private bool stopAnalysisDB = false;

        private bool stopExport = false;

        private bool needCleanBackupFolder = false;

        private long downloadFileSize = 0;

        private long mediaSize = 0;

        private string deviceModel;

        private int sessionNumber;

        private int sessionNumberTotal = 0;

        private long attachmentCount = 0;

        private long attachmentCountTotal = 0;

        private long wallPaperCount = 0;

        private long wallPaperSearchCount = 0;

        private long animatedGifsCount = 0;

        private long animatedGifsSearchCount = 0;

        private long audioCount = 0;

        private long audioSearchCount = 0;

        private long documentsCount = 0;

        private long documentsSearchCount = 0;

        private long imagesCount = 0;

        private long imagesSearchCount = 0;

        private long profilePhotosCount = 0;

        private long profilePhotosSearchCount = 0;

        private long stickersCount = 0;

        private long stickersSearchCount = 0;

        private long videoCount = 0;

        private long videoSearchCount = 0;

        private long voiceNotesCount = 0;

        private long voiceNotesSearchCount = 0;

        private double progressValue;

        /// <summary>
        /// Starts at five minutes. ScanTimer_Elapsed reads this value before it replaces it with an
        /// estimate from GetRemainTime.
        /// </summary>
        private TimeSpan remainTime = new(0, 5, 0);

        private bool scanComplete = false;

        private bool stopping;

        /// <summary>
        /// The nullable bool lets a bound three-state checkbox hold true, false or null, where null
        /// is the indeterminate state. All the checkbox fields below use the same type.
        /// </summary>
        private bool? whatsApp_dbCBState = false;

        private bool? whatsApp_fileCBState = false;

        private bool? whatsApp_WallPaperCBState = false;

        private bool? whatsApp_AnimatedGifsCBState = false;

        private bool? whatsApp_AudioCBState = false;

        private bool? whatsApp_DocumentsCBState = false;

        private bool? whatsApp_ImagesCBState = false;

        private bool? whatsApp_ProfilePhotosCBState = false;

        private bool? whatsApp_StickersCBState = false;

        private bool? whatsApp_VideoCBState = false;

        private bool? whatsApp_VoiceNotesCBState = false;

        private bool? whatsApp_all = false;

        private double exportValue;

        private int currentSelectedInfoType = 0;

        /// <summary>
        /// This is read from BackupManager each time it is used, so it always follows the current
        /// BackupDbFolder and is never cached.
        /// </summary>
        private string bakupPath => BackupManager.BackupDbFolder;

        private ulong originalImageOnlyCount;

        /// <summary>
        /// All three lists are created up front, so code and bindings can enumerate them before any
        /// scan has filled them.
        /// </summary>
        private SessionClassification sessionClassification = new()
        {
            DeletedSessionInfos = new List<SessionInfo>(),
            ExistSessionInfos = new List<SessionInfo>(),
            AllSessionInfos = new List<SessionInfo>()
        };

        /// <summary>
        /// Same shape as sessionClassification but for search results. Unlike that field, the
        /// property can swap in a new instance and raises a notification when it does.
        /// </summary>
        private SessionClassification sessionSearchClassification = new()
        {
            DeletedSessionInfos = new List<SessionInfo>(),
            ExistSessionInfos = new List<SessionInfo>(),
            AllSessionInfos = new List<SessionInfo>()
        };

        private List<AttachmentInfo> selectedFiles = new();

        private List<Chatsession> selectedChatsessions = new();

        private List<SessionInfo> allSessions = new();

        private AsyncObservableCollection<SessionInfo> sessionInfos = new();

        private SessionInfo selectedSessionInfo;

        private string myJid;

        private AsyncObservableCollection<ChatMessage> showMessage;

        private AsyncObservableCollection<AttachmentInfo> attachmentFolder = new();

        private AsyncObservableCollection<AttachmentInfo> attachmentFiles = new();

        private AttachmentInfo selectedAttachmentInfo;

        private string sessionMembers;

        /// <summary>
        /// The task and its cancellation source stay null until an analysis starts, so a null check
        /// here tells whether that work was ever launched. The same holds for the two pairs that
        /// follow.
        /// </summary>
        private Task<WADA_TSDataPackageErrorcode> dbAnalysisTask = null;

        private CancellationTokenSource dbAnalysisCts = null;

        private Task<int> attachmentFoldersAnalysisTask = null;

        private CancellationTokenSource attachmentFoldersAnalysisCts = null;

        private Task analysisTask = null;

        private CancellationTokenSource analysisCts = null;

        /// <summary>
        /// Counts timer ticks that occur while ProgressValue is at or above 100. At one tick per
        /// second, the limit of 300 checked in ScanTimer_Elapsed comes to roughly five minutes.
        /// </summary>
        private int timeOutCount = 0;

        /// <summary>
        /// Because this lock object is static, every instance of this view model shares it. Ticks
        /// are serialised across instances, not only within one.
        /// </summary>
        private static readonly object _timerLocker = new();

        private ProgressDialog dialogNo = null;

        private ProgressDialog dialog = null;

        private WhatsAppSearchContent _whatsAppSearchContent = null;

        private ReInstallOriginalWhatsAppDialog _reInstallOriginaWhatsAppDlg = null;

        private string oldSearchKey = string.Empty;

        private string searchKeyword;

        private string openPath = string.Empty;

        private int exportedCount = -1;

        private int countStr = 1;

        private string comboxStr = "all";

        private string bigStickersPath = string.Empty;

        private List<string> errorList = new();

        private string _chatImagesPath = string.Empty;

        private string getFileDeviceInfo = string.Empty;

        private Dictionary<string, string> _gaKeyValues = new();

        /// <summary>
        /// Despite the name, this field and the eight that follow hold lists of AttachmentInfo
        /// items, one list per media category. They do not hold numbers.
        /// </summary>
        private List<AttachmentInfo> WallpaperSelectCount = new();

        private List<AttachmentInfo> AnimatedgifsSelectCount = new();

        private List<AttachmentInfo> AudioSelectCount = new();

        private List<AttachmentInfo> DocumentsSelectCount = new();

        private List<AttachmentInfo> ImagesSelectCount = new();

        private List<AttachmentInfo> ProfilePhotosSelectCount = new();

        private List<AttachmentInfo> StickerSelectCount = new();

        private List<AttachmentInfo> VideoSelectCount = new();

        private List<AttachmentInfo> VoiceNotesSelectCount = new();

#pragma warning disable IDE1006
        public int SessionNumber
#pragma warning restore IDE1006
        {
            get { return sessionNumber; }
            set
            {
                sessionNumber = value;
                NotifyOfPropertyChange(nameof(SessionNumber));
            }
        }

#pragma warning disable IDE1006
        public int SessionNumberTotal
#pragma warning restore IDE1006
        {
            get { return sessionNumberTotal; }
            set
            {
                sessionNumberTotal = value;
                NotifyOfPropertyChange(nameof(SessionNumberTotal));
            }
        }
        public long AttachmentCount
        {
            get { return attachmentCount; }
            set
            {
                attachmentCount = value;
                NotifyOfPropertyChange(nameof(AttachmentCount));
            }
        }

        public long AttachmentCountTotal
        {
            get { return attachmentCountTotal; }
            set
            {
                attachmentCountTotal = value;
                NotifyOfPropertyChange(nameof(AttachmentCountTotal));
            }
        }

        public long WallPaperCount
        {
            get { return wallPaperCount; }
            set
            {
                wallPaperCount = value;
                NotifyOfPropertyChange(nameof(WallPaperCount));
            }
        }

        public long WallPaperSearchCount
        {
            get { return wallPaperSearchCount; }
            set
            {
                wallPaperSearchCount = value;
                NotifyOfPropertyChange(nameof(WallPaperSearchCount));
            }
        }

        public long AnimatedGifsCount
        {
            get { return animatedGifsCount; }
            set
            {
                animatedGifsCount = value;
                NotifyOfPropertyChange(nameof(AnimatedGifsCount));
            }
        }

        public long AnimatedGifsSearchCount
        {
            get { return animatedGifsSearchCount; }
            set
            {
                animatedGifsSearchCount = value;
                NotifyOfPropertyChange(nameof(AnimatedGifsSearchCount));
            }
        }

        public long AudioCount
        {
            get { return audioCount; }
            set
            {
                audioCount = value;
                NotifyOfPropertyChange(nameof(AudioCount));
            }
        }

        public long AudioSearchCount
        {
            get { return audioSearchCount; }
            set
            {
                audioSearchCount = value;
                NotifyOfPropertyChange(nameof(AudioSearchCount));
            }
        }

        public long DocumentsCount
        {
            get { return documentsCount; }
            set
            {
                documentsCount = value;
                NotifyOfPropertyChange(nameof(DocumentsCount));
            }
        }

        public long DocumentsSearchCount
        {
            get { return documentsSearchCount; }
            set
            {
                documentsSearchCount = value;
                NotifyOfPropertyChange(nameof(DocumentsSearchCount));
            }
        }

        public long ImagesCount
        {
            get { return imagesCount; }
            set
            {
                imagesCount = value;
                NotifyOfPropertyChange(nameof(ImagesCount));
            }
        }

        public long ImagesSearchCount
        {
            get { return imagesSearchCount; }
            set
            {
                imagesSearchCount = value;
                NotifyOfPropertyChange(nameof(ImagesSearchCount));
            }
        }

        public long ProfilePhotosCount
        {
            get { return profilePhotosCount; }
            set
            {
                profilePhotosCount = value;
                NotifyOfPropertyChange(nameof(ProfilePhotosCount));
            }
        }

        public long ProfilePhotosSearchCount
        {
            get { return profilePhotosSearchCount; }
            set
            {
                profilePhotosSearchCount = value;
                NotifyOfPropertyChange(nameof(ProfilePhotosSearchCount));
            }
        }

        public long StickersCount
        {
            get { return stickersCount; }
            set
            {
                stickersCount = value;
                NotifyOfPropertyChange(nameof(StickersCount));
            }
        }

        public long StickersSearchCount
        {
            get { return stickersSearchCount; }
            set
            {
                stickersSearchCount = value;
                NotifyOfPropertyChange(nameof(StickersSearchCount));
            }
        }

        public long VideoCount
        {
            get { return videoCount; }
            set
            {
                videoCount = value;
                NotifyOfPropertyChange(nameof(VideoCount));
            }
        }

        public long VideoSearchCount
        {
            get { return videoSearchCount; }
            set
            {
                videoSearchCount = value;
                NotifyOfPropertyChange(nameof(VideoSearchCount));
            }
        }

        public long VoiceNotesCount
        {
            get { return voiceNotesCount; }
            set
            {
                voiceNotesCount = value;
                NotifyOfPropertyChange(nameof(VoiceNotesCount));
            }
        }

        public long VoiceNotesSearchCount
        {
            get { return voiceNotesSearchCount; }
            set
            {
                voiceNotesSearchCount = value;
                NotifyOfPropertyChange(nameof(VoiceNotesSearchCount));
            }
        }

        public double ProgressValue
        {
            get { return progressValue; }
            set
            {
                progressValue = value;
                NotifyOfPropertyChange(nameof(ProgressValue));
            }
        }

#pragma warning disable IDE1006
        public TimeSpan RemainTime
#pragma warning restore IDE1006
        {
            get { return remainTime; }
            set
            {
                remainTime = value;
                NotifyOfPropertyChange(nameof(RemainTime));
            }
        }

        public bool ScanComplete
        {
            get { return scanComplete; }
            set
            {
                scanComplete = value;
                NotifyOfPropertyChange(nameof(ScanComplete));
            }
        }

        /// <summary>
        /// The equality guard returns early, so setting the same value again raises no
        /// notification. This keeps re-entrant checkbox bindings from cascading, and every
        /// checkbox-state property below uses the same guard.
        /// </summary>
        public bool? WhatsApp_dbCBState
        {
            get => whatsApp_dbCBState;
            set
            {
                if (whatsApp_dbCBState == value) { return; }
                whatsApp_dbCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_dbCBState));
            }
        }

        public bool Stopping
        {
            get { return stopping; }
            set
            {
                stopping = value;
                NotifyOfPropertyChange(nameof(Stopping));
            }
        }

        public bool? WhatsApp_FileCBState
        {
            get => whatsApp_fileCBState;
            set
            {
                if (whatsApp_fileCBState == value) { return; }
                whatsApp_fileCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_FileCBState));
            }
        }

        public bool? WhatsApp_WallPaperCBState
        {
            get => whatsApp_WallPaperCBState;
            set
            {
                if (whatsApp_WallPaperCBState == value) { return; }
                whatsApp_WallPaperCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_WallPaperCBState));
            }
        }

        public bool? WhatsApp_AnimatedGifsCBState
        {
            get => whatsApp_AnimatedGifsCBState;
            set
            {
                if (whatsApp_AnimatedGifsCBState == value) { return; }
                whatsApp_AnimatedGifsCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_AnimatedGifsCBState));
            }
        }

        public bool? WhatsApp_AudioCBState
        {
            get => whatsApp_AudioCBState;
            set
            {
                if (whatsApp_AudioCBState == value) { return; }
                whatsApp_AudioCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_AudioCBState));
            }
        }

        public bool? WhatsApp_DocumentsCBState
        {
            get => whatsApp_DocumentsCBState;
            set
            {
                if (whatsApp_DocumentsCBState == value) { return; }
                whatsApp_DocumentsCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_DocumentsCBState));
            }
        }

        public bool? WhatsApp_ImagesCBState
        {
            get => whatsApp_ImagesCBState;
            set
            {
                if (whatsApp_ImagesCBState == value) { return; }
                whatsApp_ImagesCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_ImagesCBState));
            }
        }

        public bool? WhatsApp_ProfilePhotosCBState
        {
            get => whatsApp_ProfilePhotosCBState;
            set
            {
                if (whatsApp_ProfilePhotosCBState == value) { return; }
                whatsApp_ProfilePhotosCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_ProfilePhotosCBState));
            }
        }
        public bool? WhatsApp_StickersCBState
        {
            get => whatsApp_StickersCBState;
            set
            {
                if (whatsApp_StickersCBState == value) { return; }
                whatsApp_StickersCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_StickersCBState));
            }
        }

        public bool? WhatsApp_VideoCBState
        {
            get => whatsApp_VideoCBState;
            set
            {
                if (whatsApp_VideoCBState == value) { return; }
                whatsApp_VideoCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_VideoCBState));
            }
        }

        public bool? WhatsApp_VoiceNotesCBState
        {
            get => whatsApp_VoiceNotesCBState;
            set
            {
                if (whatsApp_VoiceNotesCBState == value) { return; }
                whatsApp_VoiceNotesCBState = value;
                NotifyOfPropertyChange(nameof(WhatsApp_VoiceNotesCBState));
            }
        }

        /// <summary>
        /// Follows the same guard pattern as the category states. A null value can show a partial
        /// selection.
        /// </summary>
        public bool? WhatsApp_All
        {
            get => whatsApp_all;
            set
            {
                if (whatsApp_all == value) { return; }
                whatsApp_all = value;
                NotifyOfPropertyChange(nameof(WhatsApp_All));
            }
        }

        public double ExportValue
        {
            get { return exportValue; }
            set
            {
                exportValue = value;
                NotifyOfPropertyChange(nameof(ExportValue));
            }
        }

#pragma warning disable IDE1006
        public int CurrentSelectedInfoType
#pragma warning restore IDE1006
        {
            get { return currentSelectedInfoType; }
            set
            {
                currentSelectedInfoType = value;
                NotifyOfPropertyChange(nameof(CurrentSelectedInfoType));
            }
        }

        /// <summary>
        /// This property is read-only and raises no notification. Adding or removing items in its
        /// lists will not refresh bindings on its own.
        /// </summary>
        public SessionClassification SessionClassification => sessionClassification;

        public SessionClassification SessionSearchClassification
        {
            get { return sessionSearchClassification; }
            set
            {
                sessionSearchClassification = value;
                NotifyOfPropertyChange(nameof(SessionSearchClassification));
            }
        }

#pragma warning disable IDE1006
        /// <summary>
        /// Assigning null only stores the value and notifies; the previous SessionMembers and
        /// ShowMessage are left in place. A non-null session with null Data is handled the same
        /// way.
        /// </summary>
        public SessionInfo SelectedSessionInfo
#pragma warning restore IDE1006
        {
            get { return selectedSessionInfo; }
            set
            {
                selectedSessionInfo = value;
                if (value != null && value.Data != null)
                {
                    try
                    {
                        // The member text is built from the session's data before the message list
                        // is replaced. If building it throws, the catch below sets ShowMessage to
                        // null and leaves the old member text as it was.
                        SessionMembers = GetSessionMembersWithNumber(value.Data);
                        // With only one session in the list, ShowMessage is first set to an empty
                        // collection. ChangeSelectMessage therefore runs while the bound message
                        // list is empty.
                        if (SessionInfos.Count == 1)
                        {
                            ShowMessage = new AsyncObservableCollection<ChatMessage>();
                        }
                        ((WhatsAppDataView)_view).ChangeSelectMessage();
                        // The view hook runs before this line, so the new message collection is
                        // bound after the view has handled the selection change.
                        ShowMessage = new AsyncObservableCollection<ChatMessage>(value.Data.ChatMessages);
                    }
                    catch (Exception)
                    {
                        ShowMessage = null;
                    }
                }
                NotifyOfPropertyChange(nameof(SelectedSessionInfo));
            }
        }

        public string MyJid
        {
            get { return myJid; }
            set
            {
                myJid = value;
                NotifyOfPropertyChange(nameof(MyJid));
            }
        }

        public AsyncObservableCollection<ChatMessage> ShowMessage 
        {
            get { return showMessage; }
            set
            {
                showMessage = value;
                NotifyOfPropertyChange(nameof(ShowMessage));
            }
        }

        /// <summary>
        /// The shown count does not come from the collection's size. A non-empty list sets
        /// SessionNumber to SessionNumberTotal, while null or empty sets 0. For example, with a
        /// total of 42, assigning 5 sessions shows 42 and assigning none shows 0.
        /// SessionNumberTotal must therefore be set before this property for the count to be right.
        /// </summary>
        public AsyncObservableCollection<SessionInfo> SessionInfos
        {
            get { return sessionInfos; }
            set
            {
                sessionInfos = value;
                if (value != null && sessionInfos.Count > 0)
                {
                    SessionNumber = SessionNumberTotal;
                }
                else
                {
                    SessionNumber = 0;
                }
                NotifyOfPropertyChange(nameof(SessionInfos));
            }
        }

        private int exportedMessageCount = -1;
        private int dialogExportCount = 0;

        /// <summary>
        /// Works like SessionInfos, but writes AttachmentCount. AttachmentFiles writes the same
        /// count, so whichever of the two is assigned last decides the shown value.
        /// </summary>
        public AsyncObservableCollection<AttachmentInfo> AttachmentFolder
        {
            get { return attachmentFolder; }
            set
            {
                attachmentFolder = value;
                if (value != null && attachmentFolder.Count > 0)
                {
                    AttachmentCount = AttachmentCountTotal;
                }
                else
                {
                    AttachmentCount = 0;
                }
                NotifyOfPropertyChange(nameof(AttachmentFolder));
            }
        }

        public AsyncObservableCollection<AttachmentInfo> AttachmentFiles
        {
            // Once ScanComplete is true, each read builds a new collection sorted by Size, largest
            // first, so items added to the returned collection are not stored in attachmentFiles.
            // OrderByDescending is a stable sort, so files of equal size keep their original
            // relative order. Each read also repeats the sort.
            get
            {
                //排序只针对显示，attachmentFiles还是要保持原序
                if (ScanComplete)//排序比较耗时，需要扫描完成再排序
                    return new AsyncObservableCollection<AttachmentInfo>(attachmentFiles.OrderByDescending(p => p.Size));
                return attachmentFiles;
            }
            set
            {
                attachmentFiles = value;
                // The count comes from AttachmentCountTotal, not from the size of the assigned
                // list. An empty or null list resets the count to 0.
                if (value != null && attachmentFiles.Count > 0)
                {
                    AttachmentCount = AttachmentCountTotal;
                }
                else
                {
                    AttachmentCount = 0;
                }
                NotifyOfPropertyChange(nameof(AttachmentFiles));
            }
        }

        /// <summary>
        /// Selecting a folder makes its Children the file list, and that also resets
        /// AttachmentCount through the AttachmentFiles setter. Assigning null keeps the previous
        /// file list.
        /// </summary>
        public AttachmentInfo SelectedAttachmentInfo
        {
            get { return selectedAttachmentInfo; }
            set
            {
                selectedAttachmentInfo = value;
                if (SelectedAttachmentInfo != null)
                {
                    AttachmentFiles = SelectedAttachmentInfo.Children;
                }
                NotifyOfPropertyChange(nameof(SelectedAttachmentInfo));
            }
        }

        public string SessionMembers
        {
            get { return sessionMembers; }
            set
            {
                sessionMembers = value;
                NotifyOfPropertyChange(nameof(SessionMembers));
            }
        }
        public string SearchKeyword
        {
            get { return searchKeyword; }
            set
            {
                searchKeyword = value;
                NotifyOfPropertyChange(nameof(SearchKeyword));
            }
        }

        /// <summary>
        /// Runs once per timer tick. It counts down the remaining-time estimate, moves
        /// ProgressValue toward 100, and stops the scan on an overrun or when free space runs low.
        /// </summary>
        private void ScanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer can raise Elapsed again while an earlier handler is still
            // running. The lock makes those ticks run one at a time, so RemainTime, ProgressValue
            // and timeOutCount are not updated concurrently.
            lock (_timerLocker)
            {
                // This branch is taken when RemainTime is under two seconds. For example, 1.5 s
                // minus 1 s leaves 0.5 s, so the time is pinned at 1 s instead of being
                // re-estimated. RemainTime never drops below one second, which keeps the divisor
                // on the progress line above zero.
                if ((RemainTime - new TimeSpan(0, 0, 1)).TotalSeconds < 1)
                {
                    RemainTime = new TimeSpan(0, 0, 1);
                }
                else
                {
                    // In the other case a fresh estimate from GetRemainTime is used, less the
                    // one-second tick. The result is again clamped to at least one second.
                    TimeSpan estimate = GetRemainTime() - new TimeSpan(0, 0, 1);
                    RemainTime = estimate.TotalSeconds < 1 ? new TimeSpan(0, 0, 1) : estimate;
                }
                // Progress closes a share of its gap to 100 that grows as the remaining time
                // shrinks. With 60 s left and progress at 50, the step is 1000/60000 × 0.1 × 50 ≈
                // 0.083, giving 50.083. With 1 s left and progress at 50, the step is 1 × 0.1 × 50
                // = 5, giving 55. The bar slows as it nears 100 rather than jumping straight to
                // it.
                ProgressValue += 1000 / RemainTime.TotalMilliseconds * 0.1 * (100 - ProgressValue);
                // Once progress is at or above 100, every further tick counts toward the limit
                // checked below. A long-running scan is eventually stopped instead of holding a
                // full bar forever.
                if (ProgressValue >= 100)
                {
                    timeOutCount++;
                    if (timeOutCount > 300)
                    {
                        logger.Warn("over max time out cout,auto stop scan");
                        StopScanFun();
                    }
                }
                // Free space is measured on the backup media location, not on the database folder,
                // each tick.
                long freeSpace = Helper.DiskHelper.GetSpecifyDirectoryFreeSpace(BackupManager.BackupMediaPath);
                // 5 * 1024 * 1024 is 5,242,880 in the units the helper returns. While Stopping is
                // true the check is skipped, so a stop already in progress is not triggered again,
                // nor another dialog queued, on later ticks.
                if (!Stopping && freeSpace < 5 * 1024 * 1024)
                {
                    // The log divides the value by 1024 three times using integer division. Any
                    // value under the threshold above therefore prints as 0.
                    logger.Warn(string.Format("not enought freeSpaceSize {0} GB", freeSpace / 1024 / 1024 / 1024));
                    StopScanFun();
                    // BeginInvoke posts the dialog to the UI thread without waiting, so the timer
                    // thread does not touch windows itself and does not hold the lock while the
                    // user reads the message.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        // The message names only the root of the drive that holds the backup media
                        // path.
                        string message = string.Format(_view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(BackupManager.BackupMediaPath));
                        OkMessageDialogCustom.ShowMessage(message, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    });
                }
            }
        }
    }
}
