/*
 * Scans a connected Android device's chat backup and exports what the user picks. OnActivate
 * starts a long-running task that runs DbAnalysis beside AttachmentFoldersAnalysis. DbAnalysis
 * decrypts and parses the message database into SessionInfo lists. AttachmentFoldersAnalysis pulls
 * the device media folder over adb into a local AttachmentInfo tree kept largest first. A
 * one-second timer moves progress meanwhile, and the worker loops poll stopAnalysisDB and
 * stopPullFile. After ScanComplete the commands search, filter and tick items, keeping the
 * tri-state checkboxes consistent up to WhatsApp_All. RecoveryCommand runs ExportTask, which
 * writes ticked chats as HTML before copying ticked files, and OnDeactivate resets everything.
 */
using AndroidProc;
using AppService.Core;
using AppService.VVM;
using TS.UI;
using TS.UI.Presentations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using UltData_Android.Themes.Controls;
using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsApp.Models;

using WhatsAppDataAnalyer;
using WhatsApp.Views;
using WhatsApp.Views.Content;
using TS.UI.Converters;
using Timer = System.Timers.Timer;

namespace WhatsApp.ViewModels
{
    /// <summary>
    /// Holds all scan, selection and export state for one device at a time. FindFiles tasks and the
    /// analysis task write its properties from pool threads during a scan, and the view reads them
    /// through change notification.
    /// </summary>
    public class WhatsAppDataViewModel : BaseViewModel
    {

        /// <summary>
        /// Static, so one lock object is shared by every instance. It keeps ScanTimer_Elapsed
        /// bodies from overlapping, because a System.Timers.Timer can raise Elapsed again on
        /// another pool thread while the previous handler is still running.
        /// </summary>
        private static readonly object _timerLocker = new object();

        #region Fields
        /// <summary>
        /// Directory tree of the device media folder, filled through the out argument in
        /// AttachmentFoldersAnalysis. GetRemainTime reads its TotalSize when the cached mediaSize
        /// is smaller than what has already been pulled.
        /// </summary>
        private AndroidDirectoryInfo mediaDirInfo;
        /// <summary>
        /// Set by StopScanFun and by a device disconnect. AttachmentFoldersAnalysis, FindFiles and
        /// BinaryInsertSort poll it, so no new folders are listed, no files pulled and no files
        /// inserted after a stop. WhatsAppDataAnalysis clears it at the start of each scan.
        /// </summary>
        private bool stopPullFile = false;
        /// <summary>
        /// Set by StopScanFun. JsonAnalysis checks it before each session and each message, and
        /// GetFileFromDevice checks it before each pull attempt. It is cleared at the start of
        /// WhatsAppDataAnalysis.
        /// </summary>
        private bool stopAnalysisDB = false;
        /// <summary>
        /// Passed by ref to ChatSessionSerializer.ItemSessionToHtml and checked before each file
        /// copy in ExportTask. RecoveryCommand clears it. StopExportCommand and the IO-error
        /// handlers in the export path set it.
        /// </summary>
        private bool stopExport = false;
        /// <summary>
        /// Marks a scan whose local Media copy may be incomplete. It is set when the media listing
        /// fails, when a pull attempt fails or when a file throws in FindFiles. BackCommand deletes
        /// the device's local Media folder when it is set, and WhatsAppDataAnalysis clears it at
        /// scan start.
        /// </summary>
        private bool needCleanBackupFolder = false;
        /// <summary>
        /// Running total, in bytes, of the files FindFiles has pulled, taken from the local file
        /// length rather than the device listing. GetRemainTime subtracts it from the media size to
        /// estimate what is left.
        /// </summary>
        private long downloadFileSize = 0;
        /// <summary>
        /// Device media size in bytes. GetRemainTime fetches it once while it is still zero and
        /// then keeps it for the life of the instance.
        /// </summary>
        private long mediaSize = 0;
        /// <summary>
        /// Handle for the parsing task from DbAnalysis. WhatsAppDataAnalysis waits on it together
        /// with attachmentFoldersAnalysisTask.
        /// </summary>
        private Task<WADA_TSDataPackageErrorcode> dbAnalysisTask;
        /// <summary>
        /// Each source and token pair is created fresh by its starting method. OnClosing cancels
        /// the sources, which runs the registered callback and keeps a task that has not started
        /// yet from starting. The running bodies do not poll these tokens.
        /// </summary>
        private CancellationTokenSource dbAnalysisCts;
        private CancellationToken dbAnalysisToken;

        /// <summary>
        /// GetRemainTime returns a flat five minutes once this task has completed and RemainTime
        /// has dropped to a minute or less, so the countdown starts over instead of estimating from
        /// bytes.
        /// </summary>
        private Task<int> attachmentFoldersAnalysisTask;
        private CancellationTokenSource attachmentFoldersAnalysisCts;
        private CancellationToken attachmentFoldersAnalysisToken;

        /// <summary>
        /// Outer long-running task created in OnActivate. StopScanFun asks DataAnalyerManager to
        /// stop only while this task has not completed. Its token is checked after
        /// WhatsAppDataAnalysis returns, so the finishing UI work is skipped once OnClosing has
        /// cancelled it.
        /// </summary>
        private Task analysisTask;
        private CancellationTokenSource analysisCts;
        private CancellationToken analysisToken;

        /// <summary>
        /// Second progress dialog, opened by StopExportCommand when the user declines to cancel.
        /// The export continuation and the IO-error handlers close it together with dialog.
        /// </summary>
        private ProgressDialog dialogNo;
        private ProgressDialog dialog;    //This is export data dialog
        /// <summary>
        /// Search box control taken from the view one second after the scan ends. OnActivate hooks
        /// ClearUpSearchedDataEventHander to it, and OnDeactivate unhooks it.
        /// </summary>
        private WhatsAppSearchContent _whatsAppSearchContent;

        /// <summary>
        /// Holds the modal reinstall dialog only while it is open; it is set back to null once
        /// ShowDialog returns.
        /// </summary>
        private ReInstallOriginalWhatsAppDialog _reInstallOriginaWhatsAppDlg;


        /// <summary>
        /// Root backup folder. WhatsAppDataAnalysis expects a subfolder named after the device
        /// serial under it, and JsonToObject builds its work folders there.
        /// </summary>
        private string bakupPath
        {
            get
            {
                return BackupManager.BackupDbFolder;
            }
        }

        /// <summary>
        /// Taken from the connected device's Model in WhatsAppDataAnalysis and passed to the HTML
        /// serializer during export.
        /// </summary>
        private string deviceModel;

        public string DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                NotifyOfPropertyChange("DeviceModel");
            }
        }

        /// <summary>
        /// Running count of messages handled by JsonAnalysis, raised once per message. The
        /// SessionInfos setter resets it to SessionNumberTotal when the new list has entries and to
        /// 0 when it is empty.
        /// </summary>
        private int sessionNumber;
        public int SessionNumber
        {
            get { return sessionNumber; }
            set
            {
                sessionNumber = value;
                NotifyOfPropertyChange("SessionNumber");
            }
        }

        /// <summary>
        /// Holds SessionClassification.AllMessageCount, which is a message count rather than a
        /// session count, taken after empty text messages are removed. GetScanFinishGA reports it
        /// as the message total.
        /// </summary>
        private int sessionNumberTotal;
        public int SessionNumberTotal
        {
            get
            {
                return sessionNumberTotal;
            }
            set
            {
                sessionNumberTotal = value;
                NotifyOfPropertyChange("SessionNumberTotal");
            }
        }

        /// <summary>
        /// AttachmentCount is raised once per pulled file in FindFiles, and AttachmentCountTotal is
        /// set to match it. The AttachmentFolder and AttachmentFiles setters copy the total back
        /// into AttachmentCount when the new list has entries, or set it to 0 when the list is
        /// empty.
        /// </summary>
        private long attachmentCount;
        private long attachmentCountTotal;
        public long AttachmentCount
        {
            get
            {
                return attachmentCount;
            }
            set
            {
                attachmentCount = value;
                NotifyOfPropertyChange("AttachmentCount");
            }
        }

        public long AttachmentCountTotal
        {
            get
            {
                return attachmentCountTotal;
            }
            set
            {
                attachmentCountTotal = value;
                NotifyOfPropertyChange("AttachmentCountTotal");
            }
        }

        /// <summary>
        /// Category counters come in pairs. The Count property is raised by FindFiles for each file
        /// pulled into that category. The SearchCount property starts equal to it and is
        /// overwritten by SearchCommand with the number of files the current search shows.
        /// OnDeactivate zeroes both.
        /// </summary>
        private long wallPaperCount;
        public long WallPaperCount
        {
            get
            {
                return wallPaperCount;
            }
            set
            {
                wallPaperCount = value;
                NotifyOfPropertyChange("WallPaperCount");
            }
        }

        private long wallPaperSearchCount;
        public long WallPaperSearchCount
        {
            get
            {
                return wallPaperSearchCount;
            }
            set
            {
                wallPaperSearchCount = value;
                NotifyOfPropertyChange("WallPaperSearchCount");
            }
        }

        private long animatedGifsCount;
        public long AnimatedGifsCount
        {
            get
            {
                return animatedGifsCount;
            }
            set
            {
                animatedGifsCount = value;
                NotifyOfPropertyChange("AnimatedGifsCount");
            }
        }

        private long animatedGifsSearchCount;
        public long AnimatedGifsSearchCount
        {
            get
            {
                return animatedGifsSearchCount;
            }
            set
            {
                animatedGifsSearchCount = value;
                NotifyOfPropertyChange("AnimatedGifsSearchCount");
            }
        }

        private long audioCount;
        public long AudioCount
        {
            get
            {
                return audioCount;
            }
            set
            {
                audioCount = value;
                NotifyOfPropertyChange("AudioCount");
            }
        }

        private long audioSearchCount;
        public long AudioSearchCount
        {
            get
            {
                return audioSearchCount;
            }
            set
            {
                audioSearchCount = value;
                NotifyOfPropertyChange("AudioSearchCount");
            }
        }

        private long documentsCount;
        public long DocumentsCount
        {
            get
            {
                return documentsCount;
            }
            set
            {
                documentsCount = value;
                NotifyOfPropertyChange("DocumentsCount");
            }
        }

        private long documentsSearchCount;
        public long DocumentsSearchCount
        {
            get
            {
                return documentsSearchCount;
            }
            set
            {
                documentsSearchCount = value;
                NotifyOfPropertyChange("DocumentsSearchCount");
            }
        }

        private long imagesCount;
        public long ImagesCount
        {
            get
            {
                return imagesCount;
            }
            set
            {
                imagesCount = value;
                NotifyOfPropertyChange("ImagesCount");
            }
        }

        private long imagesSearchCount;
        public long ImagesSearchCount
        {
            get
            {
                return imagesSearchCount;
            }
            set
            {
                imagesSearchCount = value;
                NotifyOfPropertyChange("ImagesSearchCount");
            }
        }

        private long profilePhotosCount;
        public long ProfilePhotosCount
        {
            get
            {
                return profilePhotosCount;
            }
            set
            {
                profilePhotosCount = value;
                NotifyOfPropertyChange("ProfilePhotosCount");
            }
        }

        private long profilePhotosSearchCount;
        public long ProfilePhotosSearchCount
        {
            get
            {
                return profilePhotosSearchCount;
            }
            set
            {
                profilePhotosSearchCount = value;
                NotifyOfPropertyChange("ProfilePhotosSearchCount");
            }
        }

        private long stickersCount;
        public long StickersCount
        {
            get
            {
                return stickersCount;
            }
            set
            {
                stickersCount = value;
                NotifyOfPropertyChange("StickersCount");
            }
        }

        private long stickersSearchCount;
        public long StickersSearchCount
        {
            get
            {
                return stickersSearchCount;
            }
            set
            {
                stickersSearchCount = value;
                NotifyOfPropertyChange("StickersSearchCount");
            }
        }

        private long videoCount;
        public long VideoCount
        {
            get
            {
                return videoCount;
            }
            set
            {
                videoCount = value;
                NotifyOfPropertyChange("VideoCount");
            }
        }

        private long videoSearchCount;
        public long VideoSearchCount
        {
            get
            {
                return videoSearchCount;
            }
            set
            {
                videoSearchCount = value;
                NotifyOfPropertyChange("VideoSearchCount");
            }
        }

        private long voiceNotesCount;
        public long VoiceNotesCount
        {
            get
            {
                return voiceNotesCount;
            }
            set
            {
                voiceNotesCount = value;
                NotifyOfPropertyChange("VoiceNotesCount");
            }
        }

        private long voiceNotesSearchCount;
        public long VoiceNotesSearchCount
        {
            get
            {
                return voiceNotesSearchCount;
            }
            set
            {
                voiceNotesSearchCount = value;
                NotifyOfPropertyChange("VoiceNotesSearchCount");
            }
        }

        /// <summary>
        /// Scan progress from 0 to 100. ScanTimer_Elapsed moves it by a fraction of the remaining
        /// gap each second, and the analysis task sets it to 100 when the scan finishes.
        /// </summary>
        private double progressValue;
        public double ProgressValue
        {
            get
            {
                return progressValue;
            }
            set
            {
                progressValue = value;
                NotifyOfPropertyChange("ProgressValue");
            }
        }

        /// <summary>
        /// Starts at five minutes. While the value is above one minute, GetRemainTime hands it back
        /// unchanged, so the timer counts down one second per tick until then.
        /// </summary>
        private TimeSpan remainTime = new TimeSpan(0, 5, 0);
        public TimeSpan RemainTime
        {
            get
            {
                return remainTime;
            }
            set
            {
                remainTime = value;
                NotifyOfPropertyChange("RemainTime");
            }
        }

        /// <summary>
        /// Every selection command reads this in its CanExecute, and the AttachmentFiles getter
        /// switches to sorted copies once it is true. The HomeConfirmReq handler and BackCommand
        /// write the field directly, which raises no change notification.
        /// </summary>
        private bool scanComplete;
        public bool ScanComplete
        {
            get
            {
                return scanComplete;
            }
            set
            {
                scanComplete = value;
                NotifyOfPropertyChange("ScanComplete");
            }
        }

        /// <summary>
        /// Each checkbox state is tri-state: true when every item of that group is ticked, false
        /// when none is, and null when some are. The setters skip the notification when the value
        /// does not change, so repeated writes from the selection commands stay quiet.
        /// </summary>
        private bool? whatsApp_dbCBState = false;
        public bool? WhatsApp_dbCBState
        {
            get
            {
                return whatsApp_dbCBState;
            }
            set
            {
                if (whatsApp_dbCBState != value)
                {
                    whatsApp_dbCBState = value;
                    NotifyOfPropertyChange("WhatsApp_dbCBState");
                }
            }
        }

        private bool stopping;
        public bool Stopping
        {
            get
            {
                return stopping;
            }
            set
            {
                stopping = value;
                NotifyOfPropertyChange("Stopping");
            }
        }

        /// <summary>
        /// Set only by BubbleCheck when it reaches attachmentRoot. Unlike the ten category and
        /// message states, it is not part of the WhatsApp_All aggregate built in ChangeAllCheck.
        /// </summary>
        private bool? whatsApp_fileCBState = false;
        public bool? WhatsApp_FileCBState
        {
            get
            {
                return whatsApp_fileCBState;
            }
            set
            {
                if (whatsApp_fileCBState != value)
                {
                    whatsApp_fileCBState = value;
                    NotifyOfPropertyChange("WhatsApp_FileCBState");
                }
            }
        }

        private bool? whatsApp_WallPaperCBState = false;
        public bool? WhatsApp_WallPaperCBState
        {
            get
            {
                return whatsApp_WallPaperCBState;
            }
            set
            {
                if (whatsApp_WallPaperCBState != value)
                {
                    whatsApp_WallPaperCBState = value;
                    NotifyOfPropertyChange("WhatsApp_WallPaperCBState");
                }
            }
        }

        private bool? whatsApp_AnimatedGifsCBState = false;
        public bool? WhatsApp_AnimatedGifsCBState
        {
            get
            {
                return whatsApp_AnimatedGifsCBState;
            }
            set
            {
                if (whatsApp_AnimatedGifsCBState != value)
                {
                    whatsApp_AnimatedGifsCBState = value;
                    NotifyOfPropertyChange("WhatsApp_AnimatedGifsCBState");
                }
            }
        }

        private bool? whatsApp_AudioCBState = false;
        public bool? WhatsApp_AudioCBState
        {
            get
            {
                return whatsApp_AudioCBState;
            }
            set
            {
                if (whatsApp_AudioCBState != value)
                {
                    whatsApp_AudioCBState = value;
                    NotifyOfPropertyChange("WhatsApp_AudioCBState");
                }
            }
        }

        private bool? whatsApp_DocumentsCBState = false;
        public bool? WhatsApp_DocumentsCBState
        {
            get
            {
                return whatsApp_DocumentsCBState;
            }
            set
            {
                if (whatsApp_DocumentsCBState != value)
                {
                    whatsApp_DocumentsCBState = value;
                    NotifyOfPropertyChange("WhatsApp_DocumentsCBState");
                }
            }
        }

        private bool? whatsApp_ImagesCBState = false;
        public bool? WhatsApp_ImagesCBState
        {
            get
            {
                return whatsApp_ImagesCBState;
            }
            set
            {
                if (whatsApp_ImagesCBState != value)
                {
                    whatsApp_ImagesCBState = value;
                    NotifyOfPropertyChange("WhatsApp_ImagesCBState");
                }
            }
        }

        private bool? whatsApp_ProfilePhotosCBState = false;
        public bool? WhatsApp_ProfilePhotosCBState
        {
            get
            {
                return whatsApp_ProfilePhotosCBState;
            }
            set
            {
                if (whatsApp_ProfilePhotosCBState != value)
                {
                    whatsApp_ProfilePhotosCBState = value;
                    NotifyOfPropertyChange("WhatsApp_ProfilePhotosCBState");
                }
            }
        }

        private bool? whatsApp_StickersCBState = false;
        public bool? WhatsApp_StickersCBState
        {
            get
            {
                return whatsApp_StickersCBState;
            }
            set
            {
                if (whatsApp_StickersCBState != value)
                {
                    whatsApp_StickersCBState = value;
                    NotifyOfPropertyChange("WhatsApp_StickersCBState");
                }
            }
        }

        private bool? whatsApp_VideoCBState = false;
        public bool? WhatsApp_VideoCBState
        {
            get
            {
                return whatsApp_VideoCBState;
            }
            set
            {
                if (whatsApp_VideoCBState != value)
                {
                    whatsApp_VideoCBState = value;
                    NotifyOfPropertyChange("WhatsApp_VideoCBState");
                }
            }
        }

        private bool? whatsApp_VoiceNotesCBState = false;
        public bool? WhatsApp_VoiceNotesCBState
        {
            get
            {
                return whatsApp_VoiceNotesCBState;
            }
            set
            {
                if (whatsApp_VoiceNotesCBState != value)
                {
                    whatsApp_VoiceNotesCBState = value;
                    NotifyOfPropertyChange("WhatsApp_VoiceNotesCBState");
                }
            }
        }

        /// <summary>
        /// Aggregate of WhatsApp_dbCBState and the nine category states, computed by
        /// ChangeAllCheck. GetExportGA sends the all-items report only when it is true.
        /// </summary>
        private bool? whatsApp_all = false;
        public bool? WhatsApp_All
        {
            get
            {
                return whatsApp_all;
            }
            set
            {
                if (whatsApp_all != value)
                {
                    whatsApp_all = value;
                    NotifyOfPropertyChange("WhatsApp_All");
                }
            }
        }

        /// <summary>
        /// Export progress from 0 to 100. When chats and files are both exported, the HTML part
        /// fills 0 to 50 and the file copies fill 50 to 100. StopExportCommand asks for
        /// confirmation only while the value is below 99.5.
        /// </summary>
        private double exportValue;
        public double ExportValue
        {
            get
            {
                return exportValue;
            }
            set
            {
                exportValue = value;
                NotifyOfPropertyChange("ExportValue");
            }
        }

        /// <summary>
        /// Which list the view shows, as SearchCommand and ClearUpSearchedDataEventHander read it.
        /// 0 is the chat sessions. 1 to 9 are the single-category file lists in this order:
        /// wallpaper, animated gifs, audio, documents, images, profile photos, stickers, video,
        /// voice notes. 10 is the folder list, and 11 is handled only by
        /// ClearUpSearchedDataEventHander.
        /// </summary>
        private int currentSelectedInfoType = 0;
        public int CurrentSelectedInfoType
        {
            get
            {
                return currentSelectedInfoType;
            }
            set
            {
                currentSelectedInfoType = value;
                NotifyOfPropertyChange("CurrentSelectedInfoType");
            }
        }

        /// <summary>
        /// Master classification built by JsonAnalysis. AllSessionInfos holds every session once. A
        /// session with both deleted and surviving messages goes into both DeletedSessionInfos and
        /// ExistSessionInfos. The object itself is never replaced; OnDeactivate only clears its
        /// lists.
        /// </summary>
        private SessionClassification _sessionClassification = new SessionClassification()
        {
            DeletedSessionInfos = new List<SessionInfo>(),
            ExistSessionInfos = new List<SessionInfo>(),
            AllSessionInfos = new List<SessionInfo>()
        };
        public SessionClassification SessionClassification
        {
            get
            {
                return _sessionClassification;
            }
        }

        /// <summary>
        /// Filtered copy of the classification, rebuilt by each non-empty session search.
        /// ChangeFilterDataCommand reads it only while SearchKeyword still equals the key of the
        /// last executed search.
        /// </summary>
        SessionClassification sessionSearchClassification = new SessionClassification()
        {
            DeletedSessionInfos = new List<SessionInfo>(),
            ExistSessionInfos = new List<SessionInfo>(),
            AllSessionInfos = new List<SessionInfo>()
        };
        public SessionClassification SessionSearchClassification
        {
            get { return sessionSearchClassification; }
            set
            {
                sessionSearchClassification = value;
                NotifyOfPropertyChange("SessionSearchClassification");
            }
        }

        /// <summary>
        /// Setting a session that has Data builds the "To:" header and fills ShowMessage from its
        /// ChatMessages. A null session, or one without Data, only changes the selection and raises
        /// the notification.
        /// </summary>
        private SessionInfo selectedSessionInfo;
        public SessionInfo SelectedSessionInfo
        {
            get
            {
                return selectedSessionInfo;
            }
            set
            {
                selectedSessionInfo = value;
                if (value != null && value.Data != null)
                {
                    try
                    {
                        SessionMembers = GetSessionMembersWithNumber(value.Data);

                        // With exactly one session, ShowMessage is first set to an empty
                        // collection, so the view gets a change with no messages before the real
                        // list is assigned.
                        if (SessionInfos.Count == 1)
                        {
                            ShowMessage = new AsyncObservableCollection<ChatMessage>();
                        }
                        (_view as WhatsAppDataView).ChangeSelectMessage();
                        ShowMessage = new AsyncObservableCollection<ChatMessage>(value.Data.ChatMessages);
                    }
                    catch (Exception e)
                    {
                        // Any failure while building the header or the message list clears the
                        // message pane instead of throwing out of the setter. That includes _view
                        // not being a WhatsAppDataView.
                        ShowMessage = null;
                    }
                }
                NotifyOfPropertyChange("SelectedSessionInfo");
            }
        }

        /// <summary>
        /// Account id taken from ChatData.MyJid. It is passed to NotifyMsgStrHelper for the session
        /// previews and to ChatSessionSerializer for export.
        /// </summary>
        private string myJid;
        public string MyJid
        {
            get
            {
                return myJid;
            }
            set
            {
                myJid = value;
                NotifyOfPropertyChange("MyJid");
            }
        }

        private AsyncObservableCollection<ChatMessage> showMessage;
        public AsyncObservableCollection<ChatMessage> ShowMessage
        {
            get
            {
                return showMessage;
            }
            set
            {
                showMessage = value;
                NotifyOfPropertyChange("ShowMessage");
            }
        }

        /// <summary>
        /// The list the session pane shows. SearchCommand and ChangeFilterDataCommand replace it
        /// with filtered or sorted copies, while the master lists stay in SessionClassification.
        /// </summary>
        private AsyncObservableCollection<SessionInfo> sessionInfos = new AsyncObservableCollection<SessionInfo>();
        public AsyncObservableCollection<SessionInfo> SessionInfos
        {
            get
            {
                return sessionInfos;
            }
            set
            {
                sessionInfos = value;
                if (value != null && value.Count > 0)
                {
                    SessionNumber = SessionNumberTotal;
                }
                else
                {
                    SessionNumber = 0;

                }
                NotifyOfPropertyChange("SessionInfos");
            }
        }

        /// <summary>
        /// Root of the attachment tree. Its Children get one folder node per device media
        /// subfolder, and each node holds that folder's files. It is never placed in
        /// AttachmentFolder itself, and BubbleCheck stops at it. Path is the device folder that
        /// AttachmentFoldersAnalysis lists.
        /// </summary>
        private AttachmentInfo attachmentRoot = new AttachmentInfo()
        {
            Title = "Media",
            Path = "/sdcard/WhatsApp/Media",
            IsFolder = true,
            Children = new AsyncObservableCollection<AttachmentInfo>()
        };

        /// <summary>
        /// Folder nodes the folder list shows. FindFiles adds a folder the first time it meets a
        /// directory level with files. Searches and clear-ups replace the collection with filtered
        /// copies taken from attachmentRoot.
        /// </summary>
        private AsyncObservableCollection<AttachmentInfo> attachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
        public AsyncObservableCollection<AttachmentInfo> AttachmentFolder
        {
            get
            {
                return attachmentFolder;
            }
            set
            {
                attachmentFolder = value;
                if (value != null && value.Count > 0)
                {
                    AttachmentCount = AttachmentCountTotal;
                }
                else
                {
                    AttachmentCount = 0;
                }
                NotifyOfPropertyChange("AttachmentFolder");
            }
        }

        private AsyncObservableCollection<AttachmentInfo> attachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
        public AsyncObservableCollection<AttachmentInfo> AttachmentFiles
        {
            get
            {
                // Once the scan is complete, every read returns a new collection ordered by Size,
                // largest first, so changes made to a returned collection never reach the field.
                // During the scan the stored collection itself is returned.
                if (ScanComplete)
                {
                    return new AsyncObservableCollection<AttachmentInfo>(attachmentFiles.OrderByDescending(p => p.Size));
                }
                else
                {
                    return attachmentFiles;
                }
            }
            set
            {
                attachmentFiles = value;
                if (value != null && value.Count > 0)
                {
                    AttachmentCount = AttachmentCountTotal;
                }
                else
                {
                    AttachmentCount = 0;
                }
                NotifyOfPropertyChange("AttachmentFiles");
            }
        }

        /// <summary>
        /// Selecting a folder makes AttachmentFiles the folder's own Children collection, so the
        /// file list follows insertions into that folder. Setting null leaves AttachmentFiles as it
        /// was.
        /// </summary>
        private AttachmentInfo selectedAttachmentInfo;
        public AttachmentInfo SelectedAttachmentInfo
        {
            get
            {
                return selectedAttachmentInfo;
            }
            set
            {
                selectedAttachmentInfo = value;
                if (SelectedAttachmentInfo != null)
                {
                    AttachmentFiles = SelectedAttachmentInfo.Children;
                }
                NotifyOfPropertyChange("SelectedAttachmentInfo");
            }
        }

        /// <summary>
        /// Header text built by GetSessionMembersWithNumber for the selected session.
        /// </summary>
        string sessionMembers;
        public string SessionMembers
        {
            get
            {
                return sessionMembers;
            }
            set
            {
                sessionMembers = value;
                NotifyOfPropertyChange("SessionMembers");
            }
        }

        /// <summary>
        /// Trimmed text of the last search or highlight request. ChangeFilterDataCommand compares
        /// it with oldSearchKey to decide whether the search results still apply.
        /// </summary>
        string searchKeyword;
        public string SearchKeyword
        {
            get
            {
                return searchKeyword;
            }
            set
            {
                searchKeyword = value;
                NotifyOfPropertyChange("SearchKeyword");
            }
        }

        /// <summary>
        /// Fires every 1000 ms while a scan runs. OnActivate attaches ScanTimer_Elapsed and
        /// OnDeactivate detaches it, so activation and deactivation must stay paired to avoid a
        /// doubled handler.
        /// </summary>
        Timer scanTimer = new Timer(1000);

        /// <summary>
        /// Files whose checkbox is ticked. RecoveryCommand sums their local sizes for the
        /// free-space check, and ExportTask copies each entry in list order.
        /// </summary>
        List<AttachmentInfo> selectedFiles = new List<AttachmentInfo>();
        /// <summary>
        /// Sessions ticked for export, stored as the Chatsession data rather than the SessionInfo
        /// wrapper. ExportHtml writes them and GetExportGA counts them.
        /// </summary>
        List<Chatsession> selectedChatsessions = new List<Chatsession>();
        List<SessionInfo> allSessions = new List<SessionInfo>();

        /// <summary>
        /// Export target folder. The export continuation opens it through the shell when it still
        /// exists.
        /// </summary>
        private string openPath = string.Empty;
        /// <summary>
        /// Number of files copied by the last export. -1 means no export has run yet, and
        /// ExportTask's closing message treats it the same as 0.
        /// </summary>
        private int exportedCount = -1;
        private int exportedMessageCount = -1;
        /// <summary>
        /// Shared suffix for renaming on name clashes, used both when pulling files in
        /// GetFileFromDevice and when copying in ExportTask. It only grows during a scan and is
        /// reset to 1 at the start of each export, so suffix numbers are not counted per file name.
        /// </summary>
        private int countStr = 1;
        /// <summary>
        /// Key of the last executed search. ChangeFilterDataCommand uses the search lists only
        /// while SearchKeyword still equals it, and OnDeactivate clears it.
        /// </summary>
        string oldSearchKey = string.Empty;
        /// <summary>
        /// Current session filter from ChangeFilterDataCommand. "all" and "deleted" name those
        /// lists, and any other value means the sessions with surviving messages. SearchSession
        /// searches inside the list this names.
        /// </summary>
        string comboxStr = "all";
        /// <summary>
        /// Pull error codes already reported in this activation. GetFileFromDevice sends one report
        /// per distinct code, and OnActivate clears the list.
        /// </summary>
        List<string> errorList = new List<string>();
        /// <summary>
        /// Local folder for sticker images under BackupManager.BackupMediaPath. JsonAnalysis pulls
        /// stickers into it and points Thumb_path at the copy.
        /// </summary>
        string bigStickersPath = string.Empty;
        /// <summary>
        /// The device's Manufacture, Model, OSVersion, Vid and Pid joined with slashes.
        /// GetFileFromDevice appends the error code to it in its failure report.
        /// </summary>
        string getFileDeviceInfo = string.Empty;

        /// <summary>
        /// Per-category lists of ticked files, kept by ChangeSelectedAllCount and
        /// ChangeSelectedOneCount. GetExportGA only reads their counts.
        /// </summary>
        List<AttachmentInfo> WallpaperSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> AnimatedgifsSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> AudioSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> DocumentsSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> ImagesSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> ProfilePhotosSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> StickerSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> VideoSelectCount = new List<AttachmentInfo>();
        List<AttachmentInfo> VoiceNotesSelectCount = new List<AttachmentInfo>();

        /// <summary>
        /// Counts image and sticker messages whose media file exists on the device while their
        /// thumbnail path has no local file. It is reported once after the scan when it is above
        /// zero.
        /// </summary>
        ulong originalImageOnlyCount = 0;
        #endregion

        public WhatsAppDataViewModel()
        {
        }

        /// <summary>
        /// Countdown and progress step, run once per second under _timerLocker. RemainTime is
        /// pinned at one second once another tick would take it below a second. Otherwise it
        /// becomes GetRemainTime() minus a second. While RemainTime is over a minute that is a
        /// plain one-second countdown; below a minute it is a fresh byte-based estimate.
        /// </summary>
        private void ScanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLocker)
            {
                var tempTime = RemainTime - (new TimeSpan(0, 0, 1));
                if (tempTime.TotalSeconds < 1)
                {
                    RemainTime = new TimeSpan(0, 0, 1);
                }
                else
                {
                    RemainTime = GetRemainTime() - (new TimeSpan(0, 0, 1));
                }

                // Progress closes a tenth of the gap to 100, scaled by one second over the
                // remaining time, using RemainTime after the update above. With RemainTime 10 s
                // and ProgressValue 50: 1000 / 10000 * 0.1 * 50 = 0.5, giving 50.5. With 300 s
                // left, the same gap closes by only about 0.017 per tick.
                ProgressValue = ProgressValue + 1000.0 / RemainTime.TotalMilliseconds * 0.1 * (100 - ProgressValue);
                // Once progress has reached 100 while the scan still runs, each tick adds to
                // timeOutCount. On the 301st such tick, about five minutes at one tick per second,
                // StopScanFun stops the scan and it is marked complete.
                if (ProgressValue >= 100)
                {
                    timeOutCount++;
                    if (timeOutCount > 300)
                    {
                        StopScanFun();
                        ScanComplete = true;
                    }
                }
            }
        }
        /// <summary>
        /// Ticks spent at 100 percent; OnActivate resets it.
        /// </summary>
        int timeOutCount = 0;
        /// <summary>
        /// Resets per-scan state, hooks the home-confirmation message, the device-disconnect event
        /// and the timer, then starts the long-running analysis task and the timer. The task does
        /// all device and file work; this method only sets things up. Any exception here is logged,
        /// and base.OnActivate still runs.
        /// </summary>
        public override void OnActivate()
        {
            try
            {
                errorList.Clear();
                originalImageOnlyCount = 0;

                // View 0 is the session list, so each activation starts there with progress and
                // completion cleared.
                CurrentSelectedInfoType = 0;
                ScanComplete = false;
                ProgressValue = 0;

                AppService.Messenger.Messenger.Default.Send<bool>(false, AppService.Message.CommonMessageType.MessageWindowStautsChanged);

                bigStickersPath = System.IO.Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Stickers");

                // Answers the home-button request only after the scan is complete. A Yes clears
                // scanComplete and passes true to the callback; a No keeps it set and passes
                // false. During a scan the callback is never invoked. The field is written
                // directly, so no change notification is raised.
                Protocols.Messenger.Messenger.Default.Register<System.Action<bool>>(this, "HomeConfirmReq",
                    delegate (Action<bool> action)
                    {
                        if (scanComplete)
                        {
                            if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("scaning_data_show_return"), "",
                                     GetLanguageString("btn_yes"), GetLanguageString("btn_no"), System.Windows.MessageBoxImage.Question,
                                     System.Windows.Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                scanComplete = false;
                                if (action != null)
                                {
                                    action(true);
                                }
                            }
                            else
                            {
                                scanComplete = true;

                                if (action != null)
                                {
                                    action(false);
                                }
                            }
                        }
                    }
                    );

                downloadFileSize = 0;
                // Navigation away stays disabled for the scan; only BackCommand sets CanNavigate
                // back to true.
                CanNavigate = false;

                // Subscribed here and removed in OnDeactivate. A disconnect during the scan stops
                // file pulling and warns the user.
                ConnectManager.GetInstance().DeviceDisconnectEvent += WhatsAppDataViewModel_DeviceDisconnectEvent;

                // The home button stays disabled until the analysis task finishes and turns it
                // back on.
                Protocols.Protocols.SendChangeHomeButtonEnableMessage(false);
                scanTimer.Elapsed += ScanTimer_Elapsed;
                LogHelper.WriteLog(WhatsAppLog, "OnActive===>Start analysisTask.");
                timeOutCount = 0;
                // A new token source is made for each activation, and only OnClosing cancels it.
                analysisCts = new CancellationTokenSource();
                analysisToken = analysisCts.Token;
                analysisToken.Register(() =>
                {
                    LogHelper.WriteLog(WhatsAppLog, "analysisTask===>analysisTask is Cancelled.");
                });
                // LongRunning because the body blocks for the whole scan in WhatsAppDataAnalysis,
                // with a Sleep loop and Task.WaitAll. The token only keeps the task from starting
                // if it is already cancelled, so cancellation is checked again once the analysis
                // returns.
                analysisTask = Task.Factory.StartNew(() =>
                {
                    LogHelper.WriteLog(WhatsAppLog, "OnActive===>Start parsing the Whatsapp data.");
                    ReportWhatsAppDataBaseSize();
                    WhatsAppDataAnalysis();

                    // After OnClosing has cancelled the scan the window is closing, so none of the
                    // finishing UI updates below run.
                    if (analysisToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Stopping the timer first ends the countdown and the timeout counting before
                    // progress is set to 100.
                    if (scanTimer.Enabled)
                    {
                        scanTimer.Enabled = false;
                        scanTimer.Stop();
                    }

                    ProgressValue = 100;
                    ScanComplete = true;

                    Protocols.Protocols.SendChangeHomeButtonEnableMessage(true);
                    LogHelper.WriteLog(WhatsAppLog, "OnActive===>Finish parsing the Whatsapp data.");

                    GetScanFinishGA();

                    // With a single session, the message list is published here as an empty
                    // collection and then refilled from that session's messages, the same way the
                    // SelectedSessionInfo setter does it.
                    if (SessionInfos.Count == 1)
                    {
                        ShowMessage = new AsyncObservableCollection<ChatMessage>();
                        ShowMessage = new AsyncObservableCollection<ChatMessage>(SessionInfos[0].Data.ChatMessages);
                    }
                    (_view as WhatsAppDataView).ChangeSelectMessage();

                    // The selection commands read ScanComplete in their CanExecute, so a requery
                    // is forced on the UI thread to enable them now that the scan is done.
                    Execute.OnUIThread(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                    // One-shot timer. A second after the scan ends, on the UI thread, it takes the
                    // search control from the view and hooks its clear-up event to
                    // ClearUpSearchedDataEventHander. The timer stops itself after that one run.
                    Timer clearupSearchTimer = new Timer(1000) { AutoReset = false };
                    clearupSearchTimer.Elapsed += (object s, ElapsedEventArgs arg) =>
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {

                            _whatsAppSearchContent = (_view as WhatsAppDataView).GetWhatsAppSearchContent();
                            if (_whatsAppSearchContent != null)
                            {
                                _whatsAppSearchContent.clearUpSearchedDataEventHandler += ClearUpSearchedDataEventHander;
                            }
                        });
                        clearupSearchTimer.Stop();
                    };
                    clearupSearchTimer.Start();

                    string msg = string.Format("RestallWhatsAppSucceed = {0}", BackupManager.RestallWhatsAppSucceed);
                    LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataViewModel.OnActive===>" + msg);
                    // The flag is set back to true before the dialog is queued, so this activation
                    // shows the reinstall dialog once, and later activations show it only if the
                    // flag is cleared again.
                    if (!BackupManager.RestallWhatsAppSucceed)
                    {
                        BackupManager.RestallWhatsAppSucceed = true;
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            _reInstallOriginaWhatsAppDlg = new ReInstallOriginalWhatsAppDialog();
                            var owner = Application.Current.MainWindow;
                            _reInstallOriginaWhatsAppDlg.Owner = owner;
                            _reInstallOriginaWhatsAppDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            _reInstallOriginaWhatsAppDlg.ShowDialog();
                            _reInstallOriginaWhatsAppDlg = null;
                        });
                    }

                }, analysisToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);

                // The timer is enabled after the task is created. ScanTimer_Elapsed keeps running
                // on pool threads until the task or StopScanFun disables it.
                scanTimer.Enabled = true;
                LogHelper.WriteLog(WhatsAppLog, "OnActive===>Start timer.");
                scanTimer.Start();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(WhatsAppLog, "OnActive Exception===>" + ex.Message);
            }
            base.OnActivate();
        }

        /// <summary>
        /// Undoes OnActivate. It unhooks the disconnect event and the timer handler, then empties
        /// every selection list, classification, counter and checkbox so the next activation starts
        /// from nothing. Running analysis tasks are not cancelled here.
        /// </summary>
        public override void OnDeactivate()
        {
            ConnectManager.GetInstance().DeviceDisconnectEvent -= WhatsAppDataViewModel_DeviceDisconnectEvent;

            if (scanTimer.Enabled)
            {
                scanTimer.Enabled = false;
                scanTimer.Stop();
            }
            scanTimer.Elapsed -= ScanTimer_Elapsed;

            selectedFiles.Clear();
            WallpaperSelectCount.Clear();
            AnimatedgifsSelectCount.Clear();
            DocumentsSelectCount.Clear();
            AudioSelectCount.Clear();
            ImagesSelectCount.Clear();
            ProfilePhotosSelectCount.Clear();
            StickerSelectCount.Clear();
            VideoSelectCount.Clear();
            VoiceNotesSelectCount.Clear();

            selectedChatsessions.Clear();

            // Only the lists inside SessionClassification are cleared. The object itself stays,
            // since the SessionClassification property has no setter.
            if (SessionClassification.AllSessionInfos != null)
            {
                SessionClassification.AllSessionInfos.Clear();
                SessionClassification.AllMessageCount = 0;
            }

            if (SessionClassification.DeletedSessionInfos != null)
            {
                SessionClassification.DeletedMessageCount = 0;
                SessionClassification.DeletedSessionInfos.Clear();
            }

            if (SessionClassification.ExistSessionInfos != null)
            {
                SessionClassification.ExistSessionInfos.Clear();
                SessionClassification.ExistMessageCount = 0;
            }
            downloadFileSize = 0;
            // The shown folder list is cleared and then replaced, and attachmentRoot gets new
            // Children, so the next scan builds a fresh tree.
            AttachmentFolder.Clear();
            AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
            attachmentRoot.Children = new AsyncObservableCollection<AttachmentInfo>();
            SessionNumberTotal = 0;
            SessionInfos = new AsyncObservableCollection<SessionInfo>();
            SelectedAttachmentInfo = null;
            WallPaperCount = 0;
            AnimatedGifsCount = 0;
            AudioCount = 0;
            DocumentsCount = 0;
            ImagesCount = 0;
            ProfilePhotosCount = 0;
            StickersCount = 0;
            VideoCount = 0;
            VoiceNotesCount = 0;

            WallPaperSearchCount = 0;
            AnimatedGifsSearchCount = 0;
            AudioSearchCount = 0;
            DocumentsSearchCount = 0;
            ImagesSearchCount = 0;
            ProfilePhotosSearchCount = 0;
            StickersSearchCount = 0;
            VideoSearchCount = 0;
            VoiceNotesSearchCount = 0;
            // These fields are written directly, so no change notification is raised for them.
            attachmentCount = 0;
            attachmentCountTotal = 0;
            comboxStr = "all";
            oldSearchKey = string.Empty;
            originalImageOnlyCount = 0;

            // All ten states are set to false before ChangeAllCheck, which then sets WhatsApp_All
            // to false.
            WhatsApp_dbCBState = false;
            WhatsApp_WallPaperCBState = false;
            WhatsApp_AnimatedGifsCBState = false;
            WhatsApp_AudioCBState = false;
            WhatsApp_DocumentsCBState = false;
            WhatsApp_ImagesCBState = false;
            WhatsApp_ProfilePhotosCBState = false;
            WhatsApp_StickersCBState = false;
            WhatsApp_VideoCBState = false;
            WhatsApp_VoiceNotesCBState = false;

            ChangeAllCheck();

            try
            {
                if (_whatsAppSearchContent != null)
                {
                    _whatsAppSearchContent.clearUpSearchedDataEventHandler -= ClearUpSearchedDataEventHander;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataViewModel.OnDeactive Exception===>" + ex.Message);
            }
            base.OnDeactivate();
        }

        /// <summary>
        /// Going back to the main view is allowed only when the user answers Yes; any other answer
        /// leaves isCancel true.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scaning_data_show_return"), "", _view.GetRDString("btn_yes"),
                _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, Application.Current.MainWindow);
            isCancel = true;
            if (result == TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Closing the window asks for confirmation. On Yes the scan is stopped through the flags
        /// and the timer, and all three token sources are cancelled. Those cancellations skip the
        /// analysis task's finishing work but do not by themselves interrupt a parse or pull that
        /// is already running.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            string msgBoxText = string.Empty;
            string caption = GetLanguageString("scaning_data_show_close_to_exit");
            TS.UI.Controls.MessageBoxResult result = TS.UI.Controls.MessageBoxResult.None;

            result = YesNoMessageDialogCustom.ShowMessage(caption, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);

            if (TS.UI.Controls.MessageBoxResult.Yes == result)
            {
                StopScanFun();

                if (dbAnalysisCts != null)
                {
                    dbAnalysisCts.Cancel();
                }

                if (attachmentFoldersAnalysisCts != null)
                {
                    attachmentFoldersAnalysisCts.Cancel();
                }

                if (analysisCts != null)
                {
                    analysisCts.Cancel();
                }

                isCancel = false;
            }
            else
            {
                isCancel = true;
            }

            base.OnClosing(ref isCancel);
        }

        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Ignored once the scan is complete. During a scan it stops only file pulling, not the
        /// database parse, and warns the user on the UI thread.
        /// </summary>
        private void WhatsAppDataViewModel_DeviceDisconnectEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataViewModel_DeviceDisconnectEvent ScanComplete===>Device disconnected" + ScanComplete.ToString());
            if (ScanComplete)
            {
                return;
            }
            stopPullFile = true;
            string tips = GetLanguageString("scaning_failed_unconnected_tip");
            Execute.OnUIThread(() =>
            {
                OkMessageDialogCustom.ShowMessage(tips, "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);

            });
        }
        /// <summary>
        /// Registers every member with a non-null Jid in ChatUserManager. The name is MemberName
        /// when present, otherwise Util.SendId2Name of the Jid. A session without ChatMembers adds
        /// nothing.
        /// </summary>
        private void GenerateUserDic(Chatsession session)
        {
            if (session.ChatMembers != null)
            {
                session.ChatMembers.ForEach((item) =>
                {

                    if (item.Jid != null)
                    {
                        if (!string.IsNullOrEmpty(item.MemberName))
                        {
                            ChatUserManager.GetInstance().AddUser(item.Jid, item.MemberName);
                        }
                        else
                        {
                            ChatUserManager.GetInstance().AddUser(item.Jid, Util.SendId2Name(item.Jid));
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Turns the ChatData from JsonToObject into SessionInfo entries: titles, last-message
        /// previews, date-sorted and reformatted messages, media sizes, sticker copies and the
        /// deleted or existing classification. It then sorts the shown list and selects its first
        /// session. Any exception is logged and swallowed, so the lists keep whatever was added
        /// before it.
        /// </summary>
        public void JsonAnalysis(string jsonPath)
        {
            try
            {
                ChatData chatData = JsonToObject();
                // Null data or a zero Size leaves every list empty and selects nothing.
                if (chatData != null && chatData.Size > 0)
                {
                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>" + string.Format("DbAnalysis task start, data size is {0}.", chatData.Size));
                    LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>" + string.Format("The session count is {0}", chatData.Size));
                    MyJid = chatData.MyJid;
                    // When Chatsessions is null, MyJid is already set but the shown list is
                    // neither sorted nor given a selection.
                    if (chatData.Chatsessions == null)
                    {
                        return;
                    }

                    foreach (var session in chatData.Chatsessions)
                    {
                        // After a stop the loop ends, but the sessions added so far are still
                        // sorted and shown below.
                        if (stopAnalysisDB)
                        {
                            LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>Stop analysis sessions!");
                            break;
                        }

                        if (session.ChatMessages != null)
                        {
                            LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>" + string.Format("The message count is {0}", session.ChatMessages.Count));

                            GenerateUserDic(session);
                            SessionInfo sessionInfo = new SessionInfo()
                            {
                                Title = session.Subject,
                                Data = session,
                                Deleted = session.Deleted,
                            };
                            sessionInfo.IsChecked = false;

                            // Groups and broadcast lists without a subject are titled with their
                            // joined member names from GetSessionMembers.
                            if (session.SessionType == WhatsAppSessionType.GroupChat || session.SessionType == WhatsAppSessionType.BroadcastList)
                            {
                                if (string.IsNullOrEmpty(sessionInfo.Title))
                                {
                                    sessionInfo.Title = GetSessionMembers(session);
                                }
                            }
                            else
                            {
                                // Other chats without a subject are titled with the Jid up to its
                                // '@', so a Jid of "123@x" becomes "123". A Jid with no '@' makes
                                // Substring throw, and the method's catch then ends the whole
                                // analysis.
                                if (string.IsNullOrEmpty(session.Subject) && session.Jid != null)
                                {
                                    sessionInfo.Title = session.Jid.Substring(0, session.Jid.IndexOf("@"));
                                }
                            }

                            // The title is written back into session.Subject, which
                            // GetSessionMembersWithNumber shows for non-group chats.
                            session.Subject = sessionInfo.Title;

                            //session sessionInfo data
                            SessionClassification.AllSessionInfos.Add(sessionInfo);
                            // Counted before the empty text messages are removed further down; the
                            // removal loop subtracts them again. For 10 messages of which 2 are
                            // empty text, the total rises by 10 and then falls by 2.
                            SessionClassification.AllMessageCount += sessionInfo.Data.ChatMessages.Count;
                            SessionNumberTotal = SessionClassification.AllMessageCount;

                            //UI data
                            SessionInfos.Add(sessionInfo);

                            //Search data
                            allSessions.Add(sessionInfo);

                            // The preview uses the last message in the order the data arrived,
                            // because the date sort happens only further down.
                            if (session.ChatMessages != null && session.ChatMessages.Count > 0)
                            {
                                var lastMessage = session.ChatMessages.LastOrDefault();
                                if (lastMessage != null)
                                {
                                    DateTime dt = DateTime.Now;
                                    // The session date is parsed with en-US rules and shown as
                                    // MM-dd-yyyy. A parse failure leaves Time unset and is only
                                    // logged.
                                    if (DateTime.TryParse(lastMessage.Send_date, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
                                    {
                                        sessionInfo.Time = dt.ToString("MM-dd-yyyy");
                                    }
                                    else
                                    {
                                        LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>" + "Parse " + lastMessage.Type.ToString() + " failed, and the time string is " + lastMessage.Send_date);
                                    }

                                    sessionInfo.ProfileImagePath = session.ProfileImagePath;

                                    // Text messages preview their content and pass their own
                                    // deleted mark to LastDeleted. Other types start with the enum
                                    // name as the preview, and the switch replaces it with a
                                    // localized label for the types it lists.
                                    if (lastMessage.Type == ChatMsgType.Text)
                                    {
                                        sessionInfo.Info = lastMessage.Content;
                                        sessionInfo.LastDeleted = lastMessage.Deleted;
                                    }
                                    else
                                    {
                                        sessionInfo.Info = lastMessage.Type.ToString();
                                        switch (lastMessage.Type)
                                        {
                                            case ChatMsgType.System:
                                                break;
                                            case ChatMsgType.Text:
                                                break;
                                            case ChatMsgType.Image:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_photo");
                                                break;
                                            case ChatMsgType.Audio:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_audio");
                                                break;
                                            case ChatMsgType.Video:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_video");
                                                break;
                                            case ChatMsgType.DocAttach:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.Location:
                                                break;
                                            case ChatMsgType.VCard:
                                                break;
                                            case ChatMsgType.AppLink:
                                                break;
                                            case ChatMsgType.QuotedText:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_photo");
                                                break;
                                            case ChatMsgType.Deleted:
                                                break;
                                            case ChatMsgType.ChangeSubject:
                                                break;
                                            case ChatMsgType.PhotoChanged:
                                                break;
                                            case ChatMsgType.Others:
                                                break;
                                            case ChatMsgType.Sticker:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.QuotedSticker:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.ImageContent:
                                                sessionInfo.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.PrivateChat:
                                                break;
                                            // Join, leave, call, member-change, invite, broadcast
                                            // and event messages get a sentence built by
                                            // NotifyMsgStrHelper from the message and MyJid.
                                            case ChatMsgType.JoinChat:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.LeaveChat:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.MissedVoiceCall:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.AddMember:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.NewChangeNumber:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.DelMember:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;

                                            case ChatMsgType.InviteCode:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.AddParticipant:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.BroadcastList:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            case ChatMsgType.Event:
                                                sessionInfo.Info = NotifyMsgStrHelper.GetMsgString(lastMessage, MyJid, _view);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                            }

                            //set media path and file size
                            List<ChatMessage> temp = new List<ChatMessage>();

                            // Null when no device is connected; media sizes are then left as they
                            // are.
                            AdbService adbservice = ConnectManager.GetInstance().GetCurrentAdbService();

                            // Sorted by date using en-US rules. A Send_date that is missing or
                            // does not parse sorts first.
                            session.ChatMessages = session.ChatMessages.OrderBy(p =>
                            {
                                DateTime sortDate;
                                return DateTime.TryParse(p.Send_date, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out sortDate) ? sortDate : DateTime.MinValue;
                            }).ToList();

                            foreach (var msgItem in session.ChatMessages)
                            {
                                if (stopAnalysisDB)
                                {
                                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>Stop analysis message!");
                                    break;
                                }

                                // Each non-empty send date is parsed with en-US rules and
                                // rewritten as yyyy-MM-dd HH:mm:ss. A date that does not parse
                                // becomes the all-zero placeholder string. Null or empty dates are
                                // left untouched.
                                if (!string.IsNullOrEmpty(msgItem.Send_date))
                                {
                                    DateTime dt = DateTime.Now;
                                    if (DateTime.TryParse(msgItem.Send_date, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
                                    {
                                        msgItem.Send_date = dt.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        msgItem.Send_date = "0000-00-00 00:00:00";
                                        LogHelper.WriteLog(WhatsAppLog, "msgItem.Send_date===>:Now Time is " + msgItem.Send_date);
                                    }
                                }

                                // Text messages with null content are queued for removal.
                                if (msgItem.Type == ChatMsgType.Text && msgItem.Content == null)
                                {
                                    temp.Add(msgItem);
                                }

                                // A session-level deleted mark is copied onto messages that carry
                                // none, so the classification below counts them the same way.
                                if (session.Deleted != null)
                                {
                                    if (msgItem.Deleted == null)
                                    {
                                        msgItem.Deleted = session.Deleted;
                                    }
                                }

                                switch (msgItem.Type)
                                {
                                    case ChatMsgType.Audio:
                                    case ChatMsgType.Video:
                                    case ChatMsgType.DocAttach:
                                        // Audio, video and document sizes. A missing Media_size is
                                        // requested from the device for the path built from
                                        // Media_name, and becomes "0 byte" if that fails. A
                                        // numeric Media_size is turned into display text by
                                        // StorageConverter. Nothing is done without an adb
                                        // service.
                                        if (adbservice != null)
                                        {
                                            if (msgItem.Media_size == null)
                                            {
                                                string driect_size = "";
                                                string media_Path = @"/sdcard/WhatsApp/" + msgItem.Media_name;
                                                var adbResult = adbservice.AdbGetTargetDirectorySize(media_Path, out driect_size);
                                                if (adbResult == AdbSdkError.ADB_SDK_RESULT_SUCCESS)
                                                {
                                                    msgItem.Media_size = driect_size;
                                                    LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>Set " + media_Path + " file size " + driect_size);
                                                }
                                                else
                                                {
                                                    msgItem.Media_size = "0 byte";

                                                    LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>Get " + media_Path + " size failed, the size is " + driect_size + ", and result s " + adbResult.ToString());
                                                }
                                            }
                                            else
                                            {
                                                long fileSize = 0;
                                                // A Media_size that is not a whole number stays as
                                                // it is.
                                                if (Int64.TryParse(msgItem.Media_size, out fileSize))
                                                {
                                                    StorageConverter tsc = new StorageConverter();
                                                    msgItem.Media_size = (tsc.Convert(fileSize, null, null, null)).ToString();
                                                }
                                            }
                                        }

                                        // An audio duration in whole seconds becomes mm:ss, so 125
                                        // becomes "02:05". The format has no hours field, so 3725
                                        // seconds also shows "02:05". A non-numeric duration stays
                                        // unchanged.
                                        if (msgItem.Type == ChatMsgType.Audio)
                                        {
                                            int mediaDuartion = 0;
                                            if (Int32.TryParse(msgItem.Media_Duration, out mediaDuartion))
                                            {
                                                TimeSpan ts = new TimeSpan(0, 0, mediaDuartion);
                                                msgItem.Media_Duration = ts.ToString(@"mm\:ss");
                                            }
                                        }
                                        break;
                                    // Stickers are shown from a local copy, named after the device
                                    // file, inside bigStickersPath. A missing copy is pulled from
                                    // the device. If it still does not exist, defaultSticker.webp
                                    // under the application's config\icons folder is used.
                                    // Thumb_path then points at that local file.
                                    case ChatMsgType.Sticker:
                                        {
                                            string bigStickerPath = string.Empty;
                                            string bigStickerSource = string.Empty;
                                            if (msgItem.Media_path != null)
                                            {
                                                bigStickerPath = System.IO.Path.Combine(bigStickersPath, PathExtension.TSGetFileName(msgItem.Media_path));
                                                bigStickerSource = msgItem.Media_path;

                                                if (!System.IO.File.Exists(bigStickerPath))
                                                {
                                                    var ret = GetFileFromDevice(bigStickerSource, ref bigStickerPath);
                                                    logger.Info("GetFileFromDevice result error===>" + ret.ToString());
                                                }

                                                if (!System.IO.File.Exists(bigStickerPath))
                                                {
                                                    bigStickerPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp");
                                                }
                                                msgItem.Thumb_path = bigStickerPath;
                                            }

                                            // A message counts toward originalImageOnlyCount when
                                            // the device confirms its media file exists while
                                            // Thumb_path has no local file. Each such check costs
                                            // one device query per message with a Media_path.
                                            bool isFileExistMedia = false;
                                            bool isFileExistThumb = false;
                                            if (!string.IsNullOrEmpty(msgItem.Thumb_path))
                                            {
                                                isFileExistThumb = System.IO.File.Exists(msgItem.Thumb_path);
                                            }
                                            if (msgItem.Media_path != null && adbservice != null && adbservice.AdbCheckFileExisted(msgItem.Media_path, ref isFileExistMedia) == AdbSdkError.ADB_SDK_RESULT_SUCCESS && isFileExistMedia && !isFileExistThumb)
                                            {
                                                ++originalImageOnlyCount;
                                            }

                                        }
                                        break;
                                    case ChatMsgType.Image:
                                        {
                                            // Images use the same count as stickers: media present
                                            // on the device and no local thumbnail.
                                            bool isFileExistMedia = false;
                                            bool isFileExistThumb = false;
                                            if (!string.IsNullOrEmpty(msgItem.Thumb_path))
                                            {
                                                isFileExistThumb = System.IO.File.Exists(msgItem.Thumb_path);
                                            }
                                            if (msgItem.Media_path != null && adbservice != null && adbservice.AdbCheckFileExisted(msgItem.Media_path, ref isFileExistMedia) == AdbSdkError.ADB_SDK_RESULT_SUCCESS && isFileExistMedia && !isFileExistThumb)
                                            {
                                                ++originalImageOnlyCount;
                                            }
                                        }

                                        break;
                                    default:
                                        break;
                                }

                                // Raised for every message handled, including the empty text
                                // messages removed just below.
                                SessionNumber++;
                            }

                            // Removing the queued empty text messages lowers the message total
                            // again and keeps SessionNumberTotal equal to it.
                            foreach (ChatMessage chatMessage in temp)
                            {
                                session.ChatMessages.Remove(chatMessage);
                                SessionClassification.AllMessageCount--;
                                SessionNumberTotal = SessionClassification.AllMessageCount;
                            }

                            // A session marked "deleted" goes to the deleted list, with all its
                            // messages counted as deleted, and is not added to the existing list.
                            if (session.Deleted == "deleted")
                            {
                                SessionClassification.DeletedSessionInfos.Add(sessionInfo);
                                SessionClassification.DeletedMessageCount += session.ChatMessages.Count;
                                LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>Find1 deleted data " + sessionInfo.Title);
                            }
                            else
                            {
                                // Otherwise, messages marked "deleted" and messages with no mark
                                // are counted separately, and a session with both goes into both
                                // lists. Messages carrying some other non-null mark count in
                                // neither.
                                var deletedMessages = session.ChatMessages.FindAll(p => (p.Deleted != null && p.Deleted == "deleted"));
                                var existMessages = session.ChatMessages.FindAll(p => (p.Deleted == null));

                                if (deletedMessages != null && deletedMessages.Count > 0)
                                {
                                    // A session that has deleted messages is itself marked deleted
                                    // on its data.
                                    sessionInfo.Data.Deleted = "deleted";
                                    SessionClassification.DeletedSessionInfos.Add(sessionInfo);
                                    SessionClassification.DeletedMessageCount += deletedMessages.Count;
                                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>Find2 deleted data " + sessionInfo.Title);
                                }

                                if (existMessages != null && existMessages.Count > 0)
                                {
                                    SessionClassification.ExistSessionInfos.Add(sessionInfo);
                                    SessionClassification.ExistMessageCount += existMessages.Count();
                                }
                            }
                        }
                    }

                    // The shown list is copied and sorted with SessionComparer, then replaced.
                    // Through the setter, that replacement also resets SessionNumber to
                    // SessionNumberTotal.
                    List<SessionInfo> sortedSessionInfos = sessionInfos.ToList();
                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>" + "DbAnalysis task, start Sort");
                    sortedSessionInfos.Sort(new SessionComparer());
                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>" + "DbAnalysis task, end Sort");
                    SessionInfos = new AsyncObservableCollection<SessionInfo>(sortedSessionInfos);

                    if (SessionInfos.Count > 0)
                    {
                        // Selecting through the property builds the header and the message list
                        // for the first session.
                        SelectedSessionInfo = SessionInfos.FirstOrDefault();
                    }
                    else
                    {
                        SelectedSessionInfo = null;
                    }
                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>" + string.Format("DbAnalysis task complete, data size is {0}.", chatData.Size));
                }
            }
            catch (Exception ex)
            {
                // The inner exception, when there is one, is logged in place of the wrapper.
                if (ex.InnerException != null)
                {
                    LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>Analysis InnerException", ex.InnerException);
                }
                else
                {
                    LogHelper.WriteLog(WhatsAppLog, "JsonAnalysis===>Analysis exception", ex);
                }
            }
        }

        /// <summary>
        /// Starts the parse on a pool task. JsonAnalysis runs only when the per-device backup
        /// folder exists. The task returns WADA_EC_SUCCESS unless an exception escapes inside this
        /// lambda, which gives WADA_WhatappStatus_Parse_Data_Faild; errors JsonAnalysis catches
        /// itself do not change the result.
        /// </summary>
        public Task<WADA_TSDataPackageErrorcode> DbAnalysis(string dbPath)
        {
            LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>Start DbAnalysis task.");
            dbAnalysisCts = new CancellationTokenSource();
            dbAnalysisToken = dbAnalysisCts.Token;
            dbAnalysisToken.Register(() =>
            {
                LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>DbAnalysis task is Canclled.");
            });

            return Task<WADA_TSDataPackageErrorcode>.Factory.StartNew(() =>
            {

                try
                {
                    WADA_TSDataPackageErrorcode result = WADA_TSDataPackageErrorcode.WADA_EC_SUCCESS;
                    if (Directory.Exists(dbPath))
                    {
                        JsonAnalysis(dbPath);
                    }

                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>" + "DbAnalysis task complete.");
                    return result;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(WhatsAppLog, "DbAnalysis===>DbAnalysis task complete with error", ex);
                    return WADA_TSDataPackageErrorcode.WADA_WhatappStatus_Parse_Data_Faild;
                }
            }, dbAnalysisToken);
        }

        /// <summary>
        /// Lists the device media folder and creates one folder node under attachmentRoot for each
        /// subfolder that has files or subfolders. It starts FindFiles for each and keeps about
        /// five running at once, then waits for all of them and records the local media size. It
        /// returns the adb listing result as an int. A failed listing marks the backup folder for
        /// cleaning, but any directory info returned is still processed.
        /// </summary>
        public Task<int> AttachmentFoldersAnalysis(DeviceBaseInfo device)
        {
            LogHelper.WriteLog(WhatsAppLog, "AttachmentFoldersAnalysis===>" + "Start attachment analysis task.");
            attachmentFoldersAnalysisCts = new CancellationTokenSource();
            attachmentFoldersAnalysisToken = attachmentFoldersAnalysisCts.Token;
            attachmentFoldersAnalysisToken.Register(() =>
            {
            });

            return Task<int>.Factory.StartNew(() =>
            {
                // A new adb service is built for the given device and shared by every FindFiles
                // task started below.
                AdbService adbService = new AdbService(device);

                var result = adbService.AdbGetTargetDirectoryInfoOld(attachmentRoot.Path, false, true, out mediaDirInfo);
                MeasurementRangeG(ConnectManager.GetInstance().GetCurrentWhatsAppMediaSize());

                if (result != AdbSdkError.ADB_SDK_RESULT_SUCCESS)
                {
                    needCleanBackupFolder = true;
                    LogHelper.WriteLog(WhatsAppLog, "AttachmentFoldersAnalysis===>Get " + attachmentRoot.Path + " directory info failed, and the result is " + result.ToString());
                }

                // Nothing is pulled when the listing produced no tree or no subfolders; the task
                // still returns the listing result.
                if (mediaDirInfo != null && mediaDirInfo.ChildDirectories != null)
                {
                    List<Task> tasks = new List<Task>();

                    foreach (AndroidDirectoryInfo dirInfo in mediaDirInfo.ChildDirectories)
                    {
                        if (stopPullFile)
                        {
                            LogHelper.WriteLog(WhatsAppLog, "AttachmentFoldersAnalysis===>Stop analysis attachment folders!");
                            break;
                        }

                        // Subfolders with neither files nor subfolders get no node.
                        if (dirInfo.ChildDirectories != null || dirInfo.ChildFiles != null)
                        {
                            AttachmentInfo folderAttachmentInfo = new AttachmentInfo();
                            folderAttachmentInfo.Parent = attachmentRoot;
                            folderAttachmentInfo.Path = dirInfo.Name;
                            folderAttachmentInfo.IsFolder = true;
                            folderAttachmentInfo.Title = PathExtension.TSGetFileName(dirInfo.Name);

                            // Each folder's local copy goes under <backup>/<serial>/Media/<folder
                            // title>.
                            string mediaPath = GetLocalMediaPath();
                            folderAttachmentInfo.LocalPath = System.IO.Path.Combine(mediaPath, folderAttachmentInfo.Title);

                            // Children is created through the UI dispatcher, which may run after
                            // this worker thread moves on, so FindFiles can start before Children
                            // exists. FindFiles creates Children itself when it is still null.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                folderAttachmentInfo.Children = new AsyncObservableCollection<AttachmentInfo>();
                            });

                            // The folder node joins attachmentRoot before its files are pulled.
                            // Folders that end up without files stay in the tree, but
                            // SearchCommand and ClearUpSearchedDataEventHander leave them out of
                            // the shown list.
                            attachmentRoot.Children.Add(folderAttachmentInfo);
                            Task findTask = FindFiles(adbService, folderAttachmentInfo, dirInfo, folderAttachmentInfo.LocalPath);
                            tasks.Add(findTask);

                            // When more than four FindFiles tasks are pending, the loop waits for
                            // any one to end and drops those that ran to completion. A faulted or
                            // cancelled task stays in the list until WaitAll. With nine folders,
                            // the fifth folder's task is the first that makes the loop wait.
                            if (tasks.Count > 4)
                            {
                                Task.WaitAny(tasks.ToArray());
                                tasks.RemoveAll((t) => t.Status == TaskStatus.RanToCompletion);
                                LogHelper.WriteLog(WhatsAppLog, "AttachmentFoldersAnalysis===>" + string.Format("Remove completion task, and the query task count is {0}", tasks.Count));
                            }
                        }
                    }
                    // Every folder task must end before the media size report runs. An exception
                    // from any of them surfaces here as AggregateException and ends this task.
                    Task.WaitAll(tasks.ToArray());
                    ReportWhatsAppAttachementsSize();

                    LogHelper.WriteLog(WhatsAppLog, "AttachmentFoldersAnalysis===>" + "Attachment analysis task complete.");
                }

                return (int)result;

            }, attachmentFoldersAnalysisToken);

        }

        /// <summary>
        /// Creates the local folder at once, then returns a task that walks the device directory
        /// breadth-first. It pulls every file of the whole subtree into that single local folder
        /// and hangs each one as a child of parentInfo. Children stay in descending size order, and
        /// the per-category counters rise for every file kept.
        /// </summary>
        private Task FindFiles(AdbService adb, AttachmentInfo parentInfo, AndroidDirectoryInfo dirInfo, string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            LogHelper.WriteLog(WhatsAppLog, "FindFiles===>" + "*****Start get " + parentInfo.Title + " child files task.*****");
            return Task.Factory.StartNew(() =>
            {
                Queue<AndroidDirectoryInfo> queue = new Queue<AndroidDirectoryInfo>();
                queue.Enqueue(dirInfo);
                while (queue.Count > 0)
                {
                    AndroidDirectoryInfo tempInfo = queue.Dequeue();

                    if (tempInfo.ChildDirectories != null)
                    {
                        foreach (AndroidDirectoryInfo chilDirInfo in tempInfo.ChildDirectories)
                        {
                            if (stopPullFile)
                            {
                                break;
                            }
                            // stopPullFile stops only the queuing of subfolders here; the file
                            // loop below checks it again.
                            queue.Enqueue(chilDirInfo);
                        }
                    }

                    if (tempInfo.ChildFiles != null && tempInfo.ChildFiles.Count > 0)
                    {
                        // The folder joins the shown folder list the first time any directory
                        // level under it has files.
                        if (!AttachmentFolder.Contains(parentInfo))
                        {
                            AttachmentFolder.Add(parentInfo);
                        }

                        foreach (var item in tempInfo.ChildFiles)
                        {
                            try
                            {
                                if (stopPullFile)
                                {
                                    LogHelper.WriteLog(WhatsAppLog, "FindFiles===>Stop pull file!");
                                    break;
                                }
                                string localPath = Path.Combine(path, PathExtension.TSGetFileName(item.Name));

                                // Empty .nomedia marker files are skipped.
                                if (item.Size <= 0 && item.Name.ToLower().Contains(".nomedia"))
                                {
                                    continue;
                                }

                                // A device path already among the folder's children is not pulled
                                // a second time.
                                if (parentInfo.Children != null && parentInfo.Children.Count > 0 && parentInfo.Children.FirstOrDefault((p) => p.Path == item.Name) != null)
                                {
                                    continue;
                                }

                                // Local paths of 260 characters or more are shortened. The file
                                // name keeps its first ten characters plus "_renamed" and its
                                // extension, so "abcdefghijklmnop.jpg" becomes
                                // "abcdefghij_renamed.jpg".
                                if (localPath.Length >= 260)
                                {
                                    string path_new = System.IO.Path.GetFileName(localPath);
                                    path_new = path_new.Remove(10) + "_renamed" + System.IO.Path.GetExtension(localPath);
                                    localPath = System.IO.Path.Combine(path, path_new);
                                    LogHelper.WriteLog(WhatsAppLog, "FindFiles===>The file name is longer than 260 characters and rename to " + localPath);
                                }

                                // The pull may rename localPath when a file of that name already
                                // exists. Its return code is ignored; only whether the file exists
                                // afterwards decides whether the entry is kept.
                                GetFileFromDevice(item.Name, ref localPath);

                                if (!File.Exists(localPath))
                                {
                                    continue;
                                }

                                AttachmentInfo fileAttachmentInfo = new AttachmentInfo();
                                fileAttachmentInfo.Parent = parentInfo;
                                fileAttachmentInfo.Path = item.Name;
                                fileAttachmentInfo.Title = PathExtension.TSGetFileName(item.Name);
                                fileAttachmentInfo.IsFolder = false;
                                fileAttachmentInfo.CreateTime = item.Time;
                                fileAttachmentInfo.LocalPath = localPath;
                                // Size comes from the local copy, so it reflects what was actually
                                // pulled.
                                fileAttachmentInfo.Size = new FileInfo(fileAttachmentInfo.LocalPath).Length;
                                fileAttachmentInfo.ExtensionName = Path.GetExtension(localPath).Trim(new char[] { '.' });

                                // After a stop, the file is not added to the tree but still counts
                                // toward the totals below.
                                if (!stopPullFile)
                                {
                                    if (parentInfo.Children == null)
                                    {
                                        parentInfo.Children = new AsyncObservableCollection<AttachmentInfo>();
                                    }

                                    // Keeps Children largest first. An empty list takes the file
                                    // as is. With a single child, the file goes before it when at
                                    // least as large and after it otherwise. Longer lists go
                                    // through BinaryInsertSort.
                                    if (parentInfo.Children.Count > 1)
                                    {
                                        BinaryInsertSort(fileAttachmentInfo, parentInfo);
                                    }
                                    else if (parentInfo.Children.Count > 0)
                                    {
                                        if (parentInfo.Children[0].Size <= fileAttachmentInfo.Size)
                                        {
                                            parentInfo.Children.Insert(0, fileAttachmentInfo);
                                        }
                                        else
                                        {
                                            parentInfo.Children.Add(fileAttachmentInfo);
                                        }
                                    }
                                    else if (parentInfo.Children.Count == 0)
                                    {
                                        parentInfo.Children.Add(fileAttachmentInfo);
                                    }
                                }

                                // The category is chosen from the local folder path, by the first
                                // matching folder name in this order, so each file raises exactly
                                // one category counter or none.
                                downloadFileSize += fileAttachmentInfo.Size;
                                ++AttachmentCount;
                                AttachmentCountTotal = AttachmentCount;

                                if (path.Contains("WallPaper"))
                                {
                                    ++WallPaperCount;
                                    WallPaperSearchCount = WallPaperCount;
                                }
                                else if (path.Contains("WhatsApp Animated Gifs"))
                                {

                                    ++AnimatedGifsCount;
                                    AnimatedGifsSearchCount = AnimatedGifsCount;
                                }
                                else if (path.Contains("WhatsApp Audio"))
                                {
                                    ++AudioCount;
                                    AudioSearchCount = AudioCount;
                                }
                                else if (path.Contains("WhatsApp Documents"))
                                {
                                    ++DocumentsCount;
                                    DocumentsSearchCount = DocumentsCount;
                                }
                                else if (path.Contains("WhatsApp Images"))
                                {
                                    ++ImagesCount;
                                    ImagesSearchCount = ImagesCount;

                                }
                                else if (path.Contains("WhatsApp Profile Photos"))
                                {
                                    ++ProfilePhotosCount;
                                    ProfilePhotosSearchCount = ProfilePhotosCount;

                                }
                                else if (path.Contains("WhatsApp Stickers"))
                                {
                                    ++StickersCount;
                                    StickersSearchCount = StickersCount;
                                }
                                else if (path.Contains("WhatsApp Video"))
                                {
                                    ++VideoCount;
                                    VideoSearchCount = VideoCount;
                                }
                                else if (path.Contains("WhatsApp Voice Notes"))
                                {
                                    ++VoiceNotesCount;
                                    VoiceNotesSearchCount = VoiceNotesCount;

                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure for one file marks the backup folder for cleaning
                                // and moves on to the next file.
                                needCleanBackupFolder = true;
                                LogHelper.WriteLog(WhatsAppLog, "FindFiles===>error" + ex.Message, ex);
                            }
                        }
                    }
                }
                LogHelper.WriteLog(WhatsAppLog, "FindFiles===>" + "*****End get " + parentInfo.Title + " child files task.*****");
            });
        }
        /// <summary>
        /// Inserts a file into Children, which is kept in descending Size order, by narrowing low
        /// and high with an upper-middle midpoint. It is called only with at least two children.
        /// Equal sizes place the new file before the existing ones. If stopPullFile is set during
        /// the search, the file is not inserted at all.
        /// </summary>
        private void BinaryInsertSort(AttachmentInfo fileAttachmentInfo, AttachmentInfo parentInfo)
        {
            int count = parentInfo.Children.Count;
            int high = count > 0 ? count - 1 : 0;
            int low = 0;
            int mid = 0;
            int index = -1;
            while (low < high)
            {
                if (stopPullFile)
                {
                    LogHelper.WriteLog(WhatsAppLog, "BinaryInsertSort===>Stop Sort file!");
                    break;
                }
                // Example with sizes [90, 50, 20] and a new 60: mid = 0 + (2 + 1) / 2 = 1, and 60
                // >= 50 moves high to 1. Then high - low is 1 and 60 >= 50 at high gives index 1,
                // so the list becomes [90, 60, 50, 20].
                mid = low + (high - low + 1) / 2;

                // A file at least as large as the middle one belongs at or before it, so high
                // moves down. A smaller one belongs after it, so low moves up.
                if (fileAttachmentInfo.Size >= parentInfo.Children[mid].Size)
                {
                    high = mid;
                }

                if (fileAttachmentInfo.Size < parentInfo.Children[mid].Size)
                {
                    low = mid;
                }

                // When both ends hold the same size, the range is uniform. The file goes before it
                // if at least that size, right after high if it is smaller and more children
                // follow, and at the end when high is the last index.
                if (parentInfo.Children[low].Size == parentInfo.Children[high].Size)
                {
                    if (fileAttachmentInfo.Size >= parentInfo.Children[low].Size)
                    {
                        index = low;
                        break;
                    }
                    else if (fileAttachmentInfo.Size >= parentInfo.Children[high].Size)
                    {
                        break;
                    }
                    else if (high + 1 <= count - 1)
                    {
                        index = high + 1;
                        break;
                    }
                    else
                    {
                        index = -1;
                        parentInfo.Children.Add(fileAttachmentInfo);
                        break;
                    }
                }

                // Once low and high are adjacent, the slot is decided: at low, at high, just after
                // high, or at the end when high is the last child. A new 10 in [90, 50, 20]
                // reaches low 1 and high 2 and is appended.
                if ((high - low) <= 1)
                {
                    if (fileAttachmentInfo.Size >= parentInfo.Children[low].Size)
                    {
                        index = low;
                        break;
                    }
                    else if (fileAttachmentInfo.Size >= parentInfo.Children[high].Size)
                    {
                        index = high;
                        break;
                    }
                    else if (fileAttachmentInfo.Size >= parentInfo.Children[high].Size)
                    {
                        break;
                    }
                    else if (high + 1 <= count - 1)
                    {
                        index = high + 1;
                        break;
                    }
                    else
                    {
                        index = -1;
                        parentInfo.Children.Add(fileAttachmentInfo);
                        break;
                    }
                }
            }

            // Appends happen inside the loop and leave index at -1, so only found positions are
            // inserted here.
            if (index != -1)
            {
                parentInfo.Children.Insert(index, fileAttachmentInfo);
            }
        }

        /// <summary>
        /// Runs the whole scan on the analysis task. It resets the stop flags, waits for a device
        /// and checks the backup folders. Then it runs DbAnalysis and AttachmentFoldersAnalysis
        /// side by side and waits for both. It returns false when a backup folder is missing and
        /// true otherwise, including after cancellation.
        /// </summary>
        private bool WhatsAppDataAnalysis()
        {
            Stopping = false;
            needCleanBackupFolder = false;
            stopAnalysisDB = false;
            stopPullFile = false;

            // Polls every 100 ms, with no limit, until the connection manager reports a device.
            while (ConnectManager.GetInstance().GetCurrentInfo() == null)
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>Wait for device reconnected");
                System.Threading.Thread.Sleep(100);
            }

            DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
            if (info != null)
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>Get device state " + info.Status.ToString());
            }

            // The model and the joined device description are refreshed only when a model is
            // reported; otherwise the previous values stay.
            if (ConnectManager.GetInstance().GetCurrentInfo() != null && ConnectManager.GetInstance().GetCurrentInfo().Model != null)
            {
                DeviceModel = ConnectManager.GetInstance().GetCurrentInfo().Model;
                getFileDeviceInfo = ConnectManager.GetInstance().GetCurrentInfo().Manufacture + "/" + ConnectManager.GetInstance().GetCurrentInfo().Model + "/" + ConnectManager.GetInstance().GetCurrentInfo().OSVersion + "/" + ConnectManager.GetInstance().GetCurrentInfo().Vid + "/" + ConnectManager.GetInstance().GetCurrentInfo().Pid;
            }

            // Without the backup root or the per-serial folder nothing is parsed or pulled, and
            // the caller still marks the scan complete.
            if (!Directory.Exists(bakupPath))
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>Not find backup path " + bakupPath);
                return false;
            }

            RemainTime = GetRemainTime();
            LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>" + string.Format("Get remain time {0}s", RemainTime.TotalSeconds));

            string serialDir = System.IO.Path.Combine(bakupPath, info.Serial);
            // The serial folder is looked up by exact string comparison against the full paths
            // that Directory.GetDirectories returns.
            if (!Directory.GetDirectories(bakupPath).Contains(serialDir))
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>Not find backup device path " + serialDir);
                return false;
            }

            // The parse reads from the serial folder while the media task pulls into its Media
            // subfolder.
            dbAnalysisTask = DbAnalysis(serialDir);
            attachmentFoldersAnalysisTask = AttachmentFoldersAnalysis(info);

            // Both tasks run at once. An exception escaping either task is rethrown here as
            // AggregateException, which ends the analysis task before ScanComplete is set.
            Task.WaitAll(new Task[] { dbAnalysisTask, attachmentFoldersAnalysisTask });
            LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataAnalysis===>" + "All task complete.");

            // After OnClosing has cancelled the scan, completion is not announced.
            if (analysisToken.IsCancellationRequested)
            {
                return true;
            }

            ScanComplete = true;
            Stopping = false;

            // Sends true on the message-window status channel; OnActivate sent false when the scan
            // began.
            AppService.Messenger.Messenger.Default.Send<bool>(true, AppService.Message.CommonMessageType.MessageWindowStautsChanged);

            if (originalImageOnlyCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUse", "OriginalImageOnly", originalImageOnlyCount.ToString());
            }
            return true;
        }

        /// <summary>
        /// Estimates the remaining scan time. A value above one minute is returned unchanged. Once
        /// the media task has completed, the estimate resets to five minutes. Otherwise the bytes
        /// still to pull are divided by 10 MiB, and results under 60 are multiplied by ten to give
        /// seconds. 300 MiB left gives 30 and then 300 s. 590 MiB gives 590 s, while 600 MiB gives
        /// 60 and only 60 s.
        /// </summary>
        private TimeSpan GetRemainTime()
        {
            if (RemainTime > new TimeSpan(0, 1, 0))
            {
                return RemainTime;
            }

            if (attachmentFoldersAnalysisTask != null && attachmentFoldersAnalysisTask.IsCompleted)
            {
                return new TimeSpan(0, 5, 0);
            }

            // The device's media size is fetched once and cached.
            if (mediaSize == 0)
            {
                mediaSize = ConnectManager.GetInstance().GetCurrentWhatsAppMediaSize();
            }

            // When more has already been pulled than the cached size, the listed tree's TotalSize
            // is used instead.
            if (mediaSize < downloadFileSize)
            {
                mediaSize = mediaDirInfo.TotalSize;
            }

            long avg_picture_size = 10 * 1024 * 1024;
            // A negative difference is clamped to zero, which gives a zero-second estimate.
            long count = (mediaSize - downloadFileSize) > 0 ? mediaSize - downloadFileSize : 0;
            count = count / avg_picture_size;

            if (count < 60)
            {
                count = count * 10;
            }
            return new TimeSpan(0, 0, Convert.ToInt32(count));
        }

        /// <summary>
        /// Local Media folder of the connected device. It is the same folder BackCommand deletes
        /// when needCleanBackupFolder is set.
        /// </summary>
        private string GetLocalMediaPath()
        {
            DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
            return System.IO.Path.Combine(BackupManager.BackupDbFolder, info.Serial, "Media");
        }

        /// <summary>
        /// Stops the scan cooperatively. It asks DataAnalyerManager to stop while the analysis task
        /// is still running, raises both stop flags and stops the timer. The analysis task still
        /// runs to its end and marks the scan complete once its loops see the flags.
        /// </summary>
        private void StopScanFun()
        {
            if (analysisTask != null && !analysisTask.IsCompleted)
            {
                DataAnalyerManager.ManagerInstance().Stop();
            }
            stopAnalysisDB = true;
            stopPullFile = true;
            Stopping = true;
            if (scanTimer.Enabled)
            {
                scanTimer.Enabled = false;
                scanTimer.Stop();
            }
        }
        /// <summary>
        /// Each read builds a new command. Declining the confirmation clears Stopping and leaves
        /// the scan running; confirming calls StopScanFun.
        /// </summary>
        public RelayCommand StopCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("scaning_data_show_stop_tip"), "",
                            GetLanguageString("btn_yes"), GetLanguageString("btn_no"), System.Windows.MessageBoxImage.Question, null)
                        != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        Stopping = false;
                        return;
                    }

                    LogHelper.WriteLog(WhatsAppLog, "StopCommand===>Stop analysis");
                    StopScanFun();
                });
            }
        }

        /// <summary>
        /// Ticks or clears everything at once with the checkbox value in p. It sets the ten group
        /// states first, then all shown sessions, then each of the nine media categories through
        /// WallPaperSelectedAllCommand with its tag string.
        /// </summary>
        public RelayCommand SelectedAllCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    WhatsApp_dbCBState = (bool?)p;
                    WhatsApp_WallPaperCBState = (bool?)p;
                    WhatsApp_AnimatedGifsCBState = (bool?)p;
                    WhatsApp_AudioCBState = (bool?)p;
                    WhatsApp_DocumentsCBState = (bool?)p;
                    WhatsApp_ImagesCBState = (bool?)p;
                    WhatsApp_ProfilePhotosCBState = (bool?)p;
                    WhatsApp_StickersCBState = (bool?)p;
                    WhatsApp_VideoCBState = (bool?)p;
                    WhatsApp_VoiceNotesCBState = (bool?)p;
                    SessionsSelectedAllCommand.Execute((bool?)p);
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_WallPaperSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_AnimatedGifsSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_audioSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_documentsSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_imagesSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_profilePhotosSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_stickersSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_videoSelectedAll"));
                    WallPaperSelectedAllCommand.Execute(new Tuple<bool?, string>((bool?)p, "WhatsApp_voiceNotesSelectedAll"));
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Applies p to every session in the shown SessionInfos, which may be filtered, and adds or
        /// removes its Chatsession in selectedChatsessions. Sessions hidden by a filter or search
        /// keep their state.
        /// </summary>
        public RelayCommand SessionsSelectedAllCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    foreach (var item in SessionInfos)
                    {
                        if (item.IsChecked != (bool?)p)
                        {
                            item.IsChecked = (bool?)p;
                        }
                        if ((bool?)p == true)
                        {
                            if (!selectedChatsessions.Contains(item.Data))
                            {
                                selectedChatsessions.Add(item.Data);
                            }
                        }
                        else
                        {
                            selectedChatsessions.Remove(item.Data);
                        }
                    }

                    ChangeAllCheck();
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Handles one session whose IsChecked has already changed. It adds or removes the
        /// session's data, then derives WhatsApp_dbCBState from all sessions, not only the shown
        /// ones. With three sessions of which two are ticked, the state is null. An empty
        /// AllSessionInfos makes All() true, so the state becomes true.
        /// </summary>
        public RelayCommand SessionsSelectedCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    SessionInfo item = p as SessionInfo;
                    if (item.IsChecked == true)
                    {
                        selectedChatsessions.Add(item.Data);
                    }
                    else
                    {
                        selectedChatsessions.Remove(item.Data);
                    }

                    if (SessionClassification.AllSessionInfos.All(item2 => item2.IsChecked == true))
                    {
                        WhatsApp_dbCBState = true;
                    }
                    else if (SessionClassification.AllSessionInfos.All(item2 => item2.IsChecked == false))
                    {
                        WhatsApp_dbCBState = false;
                    }
                    else
                    {
                        WhatsApp_dbCBState = null;
                    }

                    ChangeAllCheck();
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Applies p to every shown folder and lets AttachmentFolderSelectedAllCommand push it down
        /// to the files.
        /// </summary>
        public RelayCommand AttachmentsSelectedAllCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    foreach (var item in AttachmentFolder)
                    {
                        if (item.IsChecked != (bool?)p)
                        {
                            item.IsChecked = (bool?)p;
                        }
                        AttachmentFolderSelectedAllCommand.Execute(item);
                    }
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Pushes a folder's IsChecked to each child whose value differs. Newly ticked files are
        /// added to selectedFiles and unticked ones removed; children that already match are left
        /// alone. A null folder state pushes null, which removes the children from selectedFiles.
        /// Afterwards the category list, the category checkbox and WhatsApp_All are refreshed.
        /// </summary>
        public RelayCommand AttachmentFolderSelectedAllCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    AttachmentInfo attachmentInfo = p as AttachmentInfo;
                    if (attachmentInfo != null)
                    {
                        foreach (var item in attachmentInfo.Children)
                        {
                            if (item.IsChecked != attachmentInfo.IsChecked)
                            {
                                item.IsChecked = attachmentInfo.IsChecked;

                                if (item.IsChecked == true)
                                {
                                    selectedFiles.Add(item);
                                }
                                else
                                {
                                    if (selectedFiles.Contains(item))
                                    {
                                        selectedFiles.Remove(item);
                                    }
                                }
                            }
                        }

                        ChangeSelectedAllCount(attachmentInfo);
                        SetCategoryCheckState(attachmentInfo.Title, attachmentInfo.IsChecked);
                        ChangeAllCheck();
                    }
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Handles one file whose IsChecked has already changed. It updates selectedFiles and the
        /// file's category list, then BubbleCheck recomputes the folder, category and file-root
        /// states.
        /// </summary>
        public RelayCommand AttachmentFileSelectedCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    AttachmentInfo item = p as AttachmentInfo;
                    if (item != null)
                    {
                        if (item.IsChecked == true)
                        {
                            selectedFiles.Add(item);
                        }
                        else
                        {
                            if (selectedFiles.Contains(item))
                            {
                                selectedFiles.Remove(item);
                            }
                        }

                        ChangeSelectedOneCount(item);
                        BubbleCheck(item, item.IsChecked);
                    }
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Handles every one of the nine media categories, not only wallpaper. The tag string in
        /// the tuple picks the folder title, and an unknown tag does nothing. A matching shown
        /// folder takes the value and pushes it to its files. The category checkbox is set even
        /// when that folder is not shown.
        /// </summary>
        public RelayCommand WallPaperSelectedAllCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    var tuple = (Tuple<bool?, string>)p;
                    var Ischecked = tuple.Item1;
                    var titleName = tuple.Item2;
                    string titleStrName = string.Empty;
                    if (titleName == "WhatsApp_WallPaperSelectedAll")
                    {
                        titleStrName = "WallPaper";
                    }
                    else if (titleName == "WhatsApp_AnimatedGifsSelectedAll")
                    {
                        titleStrName = "WhatsApp Animated Gifs";
                    }
                    else if (titleName == "WhatsApp_audioSelectedAll")
                    {
                        titleStrName = "WhatsApp Audio";
                    }
                    else if (titleName == "WhatsApp_documentsSelectedAll")
                    {
                        titleStrName = "WhatsApp Documents";
                    }
                    else if (titleName == "WhatsApp_imagesSelectedAll")
                    {
                        titleStrName = "WhatsApp Images";
                    }
                    else if (titleName == "WhatsApp_profilePhotosSelectedAll")
                    {
                        titleStrName = "WhatsApp Profile Photos";
                    }
                    else if (titleName == "WhatsApp_stickersSelectedAll")
                    {
                        titleStrName = "WhatsApp Stickers";
                    }
                    else if (titleName == "WhatsApp_videoSelectedAll")
                    {
                        titleStrName = "WhatsApp Video";
                    }
                    else if (titleName == "WhatsApp_voiceNotesSelectedAll")
                    {
                        titleStrName = "WhatsApp Voice Notes";
                    }
                    else
                    {
                        return;
                    }
                    // With no folders shown, only the checkbox state changes.
                    if (AttachmentFolder.Count <= 0)
                    {
                        SetCategoryCheckState(titleStrName, Ischecked);
                        ChangeAllCheck();
                    }
                    foreach (var item in AttachmentFolder)
                    {
                        if (item.Title == titleStrName)
                        {
                            if (item.IsChecked != Ischecked)
                            {
                                item.IsChecked = Ischecked;
                            }
                            AttachmentFolderSelectedAllCommand.Execute(item);
                        }
                        else
                        {
                            // Each non-matching folder sets the category state again; the repeated
                            // writes are silent because the setter skips unchanged values.
                            SetCategoryCheckState(titleStrName, Ischecked);
                            ChangeAllCheck();
                        }
                    }
                }, (b) => { return ScanComplete; });
            }
        }

        /// <summary>
        /// Below 99.5 percent the user is asked to confirm. Yes raises stopExport, which the HTML
        /// writer and the copy loop observe. No opens a second modal progress dialog bound to the
        /// same properties. At 99.5 or above the command only logs.
        /// </summary>
        public RelayCommand StopExportCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    LogHelper.WriteLog(WhatsAppLog, "StopExportCommand==>ExportValue:" + ExportValue.ToString());
                    if (ExportValue < 99.5)
                    {
                        if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_sure_cancel"), "", GetLanguageString("btn_yes"),
                            GetLanguageString("btn_no"), System.Windows.MessageBoxImage.Question)
                            == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            stopExport = true;
                        }
                        else
                        {
                            // The new dialog is a fresh modal window bound to the same properties.
                            // It blocks here until the export continuation or an error handler
                            // closes it.
                            dialogNo = new ProgressDialog();
                            dialogNo.DataContext = this;
                            dialogNo.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                            dialogNo.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                            dialogNo.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");

                            var owner = Application.Current.MainWindow;
                            dialogNo.Owner = owner;
                            dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            dialogNo.ShowDialog();
                        }
                        return;
                    }

                    LogHelper.WriteLog(WhatsAppLog, "ExportTask===>" + string.Format("Export file cout {0}", exportedCount));
                });
            }
        }

        /// <summary>
        /// Count shown in the progress dialog. ExportTask zeroes it, the HTML writer's callback
        /// sets it to the exported message count, and each copied file adds one. If the callback
        /// last reports 40 and 3 files are copied, it ends at 43.
        /// </summary>
        public int DialogExportCount
        {
            set
            {
                this.dialogExportCount = value;
                NotifyOfPropertyChange("DialogExportCount");
            }
            get
            {
                return this.dialogExportCount;
            }
        }

        private int dialogExportCount;

        /// <summary>
        /// Runs an export. It needs at least one ticked file or session, asks for a base folder and
        /// builds &lt;base&gt;/&lt;softwareName&gt;/&lt;timestamp&gt;. It checks free space,
        /// creates the folder, then starts ExportTask and shows a modal progress dialog. The
        /// continuation closes the dialogs and opens the export folder through the dispatcher,
        /// which the modal dialog's loop keeps serving.
        /// </summary>
        public RelayCommand RecoveryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    stopExport = false;
                    if (selectedFiles.Count == 0 && selectedChatsessions.Count == 0)
                    {
                        OkMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_selected_data"), "", GetLanguageString("btn_ok"),
                            System.Windows.MessageBoxImage.Exclamation, null);
                        return;
                    }
                    // The export report is sent before the folder dialog, so it goes out even when
                    // the user cancels the dialog.
                    GetExportGA();
                    // The timestamp uses hyphens instead of colons because colons are not allowed
                    // in Windows file names. The suggested folder sits on the drive of the backup
                    // folder.
                    string defaultPath = Path.Combine(Path.GetPathRoot(BackupManager.BackupDbFolder), softwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                    System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                    folderDialog.SelectedPath = defaultPath;

                    string targetPath = string.Empty;
                    string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    string filePathString = string.Empty;

                    try
                    {
                        if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }

                        targetPath = folderDialog.SelectedPath;

                        // The export folder is <chosen>/<softwareName>/<timestamp>, using the
                        // timestamp taken before the dialog opened.
                        filePathString = System.IO.Path.Combine(targetPath, softwareName, timestamp);

                        // 248 characters is the directory-length limit this code applies. At or
                        // above it, the user may continue with new softwareName and timestamp
                        // folders at the root of the chosen drive. That root is taken as the first
                        // three characters, such as "C:\". Declining ends the export.
                        if (filePathString.Length >= 248)
                        {
                            string title = GetLanguageString("recover_data_title_change_path");
                            string tip = GetLanguageString("scan_export_path_long");
                            System.Windows.MessageBoxImage msgBoxImage = System.Windows.MessageBoxImage.Exclamation;
                            if (YesNoMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_continue"),
                                GetLanguageString("btn_cancel"), System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow)
                                == TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                filePathString = System.IO.Path.Combine(filePathString.Substring(0, 3), softwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    catch (PathTooLongException ex)
                    {
                        // A too-long path raised while choosing the folder always ends the export;
                        // a failure message is shown only if the user picks Continue.
                        string title = GetLanguageString("recover_data_title_change_path");
                        string tip = GetLanguageString("scan_export_path_long");
                        System.Windows.MessageBoxImage msgBoxImage = System.Windows.MessageBoxImage.Exclamation;
                        if (YesNoMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"),
                            System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow)
                            == TS.UI.Controls.MessageBoxResult.Yes)
                        {

                            string tip2 = string.Empty;
                            System.Windows.MessageBoxImage msgBoxImage2 = System.Windows.MessageBoxImage.None;
                            tip2 = GetLanguageString("recover_data_title_failed");
                            msgBoxImage2 = System.Windows.MessageBoxImage.Exclamation;
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                OkMessageDialogCustom.ShowMessage(tip2, "", GetLanguageString("btn_ok"), msgBoxImage2, null);
                            });
                        }
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask PathTooLongException===>" + ex.ToString());
                        return;
                    }

                    catch (Exception exp)
                    {
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask Exception1===>" + exp.ToString());
                        return;
                    }

                    try
                    {
                        long allFileLength = 0;
                        // Only files whose local copy still exists add to the total.
                        for (int i = 0; i < selectedFiles.Count; i++)
                        {
                            if (File.Exists(selectedFiles[i].LocalPath))
                            {
                                FileInfo fileInfo = new FileInfo(selectedFiles[i].LocalPath);
                                allFileLength = allFileLength + fileInfo.Length;
                            }
                        }
                        long availableSpace = DiskHelper.GetHardDiskFreeSpace(Directory.GetDirectoryRoot(targetPath));

                        // Only attachment files are counted here; the chat HTML is not. The 10 MiB
                        // must stay free, so with 100 MiB free, 90 MiB of files passes and 91 MiB
                        // is refused. A root that is not a drive, such as a network folder, reads
                        // 0 free and keeps 10 MiB as the limit.
                        if (allFileLength > (availableSpace > 0 ? availableSpace - 10 * 1024 * 1024 : 10 * 1024 * 1024))
                        {
                            LogHelper.WriteLog(WhatsAppLog, "ExportTask===>Export failed , Insufficient target disk space.");
                            OkMessageDialogCustom.ShowMessage(string.Format(GetLanguageString("recover_data_title_clean_space"),
                                targetPath.Substring(0, 1)), "", GetLanguageString("btn_ok"), System.Windows.MessageBoxImage.Exclamation);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask Exception2===>:" + ex.ToString());
                        return;
                    }

                    try
                    {
                        if (!Directory.Exists(filePathString))
                        {
                            Directory.CreateDirectory(filePathString);
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // A folder the user may not write to ends the export with a message asking
                        // for another path. Other errors are only logged.
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask UnauthorizedAccessException===>:" + ex.ToString());
                        OkMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_change_path"),
                            "", GetLanguageString("btn_ok"), System.Windows.MessageBoxImage.Exclamation);
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask Exception3===>:" + ex.ToString());
                        return;
                    }

                    // The dialog is bound to this view model: ExportValue drives the bar,
                    // StopExportCommand the stop button and DialogExportCount the count.
                    ExportValue = 0;
                    dialog = new ProgressDialog();
                    dialog.DataContext = this;
                    dialog.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                    dialog.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                    dialog.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");

                    var owner = Application.Current.MainWindow;
                    dialog.Owner = owner;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // Remembered so the continuation opens the folder that was written.
                    openPath = filePathString;

                    // When the export task ends, the dialogs are closed on the UI thread and the
                    // export folder is opened if it exists. Nothing happens if dialog is already
                    // null.
                    ExportTask(filePathString).ContinueWith(t =>
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            if (dialog != null)
                            {
                                dialog.Close();
                                if (dialogNo != null)
                                {
                                    dialogNo.Close();
                                }
                                if (Directory.Exists(openPath))
                                {
                                    System.Diagnostics.Process.Start(Path.Combine(openPath));
                                }
                            }
                        });
                    });
                    // Shown after the task has started. ShowDialog blocks here until the
                    // continuation or an error handler closes the dialog.
                    dialog.ShowDialog();
                }, (b) => { return true; });
            }
        }

        /// <summary>
        /// Trims surrounding spaces from the query and filters the current view. View 0 searches
        /// sessions, 10 filters folders by title, and 1 to 9 filter the selected folder's files and
        /// refresh that category's search count. An empty query restores the unfiltered list for
        /// folders and files; for sessions it keeps SessionInfos and resets the view filter.
        /// </summary>
        public RelayCommand SearchCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Only space characters are trimmed; tabs and other whitespace stay part of
                    // the query.
                    string search_key = p.ToString().TrimStart(' ');
                    search_key = search_key.TrimEnd(' ');
                    SearchKeyword = search_key;

                    (_view as WhatsAppDataView).ResetSearchFilter();
                    if (currentSelectedInfoType == 0)
                    {
                        if (!string.IsNullOrEmpty(search_key))
                        {
                            // Matching ignores case: the key is lowered here, and SearchSession
                            // lowers each field it compares.
                            AsyncObservableCollection<SessionInfo> sessionInfos = SearchSession(search_key.ToLower());

                            if (sessionInfos != null)
                            {
                                SessionInfos = new AsyncObservableCollection<SessionInfo>(sessionInfos);
                            }
                            else
                            {
                                SessionInfos = new AsyncObservableCollection<SessionInfo>();
                            }
                        }
                        else
                        {
                            (_view as WhatsAppDataView).ResetSearchFilter();
                        }

                        if (SessionInfos.Count > 0)
                        {
                            SelectedSessionInfo = SessionInfos.FirstOrDefault();
                        }
                        else
                        {
                            SelectedSessionInfo = null;
                        }
                    }
                    else if (currentSelectedInfoType == 10)
                    {
                        if (!string.IsNullOrEmpty(search_key))
                        {
                            AsyncObservableCollection<AttachmentInfo> attachmentFolders = SearchAttachmentFolders(search_key.ToLower());
                            if (attachmentFolders != null)
                            {
                                AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(attachmentFolders);
                            }
                            else
                            {
                                AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
                            }
                        }
                        else
                        {
                            // An empty query shows every folder that has at least one file.
                            List<AttachmentInfo> attachmentFolders = attachmentRoot.Children.ToList().FindAll(q => q.Children != null && q.Children.Count > 0);
                            if (attachmentFolders != null)
                            {
                                AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(attachmentFolders);
                            }
                            else
                            {
                                AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
                            }
                        }
                    }
                    else if (currentSelectedInfoType == 1 || currentSelectedInfoType == 2 || currentSelectedInfoType == 3 || currentSelectedInfoType == 4 || currentSelectedInfoType == 5 || currentSelectedInfoType == 6 || currentSelectedInfoType == 7 || currentSelectedInfoType == 8 || currentSelectedInfoType == 9)
                    {
                        if (!string.IsNullOrEmpty(search_key))
                        {
                            AsyncObservableCollection<AttachmentInfo> attachmentFiles = SearchAttachmentFiles(search_key.ToLower());
                            if (attachmentFiles != null)
                            {
                                AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(attachmentFiles);
                            }
                            else
                            {
                                AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                            }
                        }
                        else
                        {
                            if (SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                            {
                                AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                            }
                            else
                            {
                                AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                            }
                        }

                        if (currentSelectedInfoType == 1)
                        {
                            // AttachmentFiles.Count() reads the getter, which after the scan
                            // builds a sorted copy, and takes its size.
                            WallPaperSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 2)
                        {
                            AnimatedGifsSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 3)
                        {
                            AudioSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 4)
                        {
                            DocumentsSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 5)
                        {
                            ImagesSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 6)
                        {
                            ProfilePhotosSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 7)
                        {
                            StickersSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 8)
                        {
                            VideoSearchCount = AttachmentFiles.Count();
                        }
                        else if (currentSelectedInfoType == 9)
                        {
                            VoiceNotesSearchCount = AttachmentFiles.Count();
                        }
                    }

                    // Recorded so ChangeFilterDataCommand can tell whether SearchKeyword still
                    // matches the results shown, and for view 0 the message checkbox state is then
                    // recomputed.
                    oldSearchKey = SearchKeyword;
                    if (CurrentSelectedInfoType == 0)
                    {
                        MessageCheckStateChange();
                    }
                });
            }
        }

        /// <summary>
        /// Only clears SearchKeyword when the trimmed text is empty. A non-empty text waits for
        /// SearchCommand to apply it.
        /// </summary>
        public RelayCommand HightLightCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    string search_key = p.ToString().TrimStart(' ');
                    search_key = search_key.TrimEnd(' ');

                    if (string.IsNullOrEmpty(search_key))
                    {
                        SearchKeyword = search_key;
                    }
                });
            }
        }

        /// <summary>
        /// Switches the session filter to "all", "deleted", or any other value for sessions with
        /// surviving messages. The search lists are used when SearchKeyword is non-empty and equals
        /// the last executed key; otherwise the full classification lists are used. The chosen list
        /// is sorted with SessionComparer and shown, and its first session is selected.
        /// </summary>
        public RelayCommand ChangeFilterDataCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    var pStr = p.ToString();
                    List<SessionInfo> sessionInfos = null;
                    comboxStr = pStr;
                    if (pStr == "all")
                    {
                        if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                        {
                            sessionInfos = SessionSearchClassification.AllSessionInfos.ToList();
                        }
                        else
                        {
                            sessionInfos = SessionClassification.AllSessionInfos.ToList();
                        }

                    }
                    else if (pStr == "deleted")
                    {
                        if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                        {
                            sessionInfos = SessionSearchClassification.DeletedSessionInfos.ToList();
                        }
                        else
                        {
                            // Unlike the "all" branch, this takes the stored list itself rather
                            // than a copy, so the Sort below reorders
                            // SessionClassification.DeletedSessionInfos in place. The
                            // existing-sessions branch does the same with ExistSessionInfos.
                            sessionInfos = SessionClassification.DeletedSessionInfos;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                        {
                            sessionInfos = SessionSearchClassification.ExistSessionInfos.ToList();
                        }
                        else
                        {
                            sessionInfos = SessionClassification.ExistSessionInfos;
                        }
                    }
                    // The message checkbox state is recomputed before the list is swapped, from
                    // SessionInfos as it is at this moment.
                    MessageCheckStateChange();

                    sessionInfos.Sort(new SessionComparer());
                    SessionInfos = new AsyncObservableCollection<SessionInfo>(sessionInfos);

                    if (SessionInfos.Count > 0)
                    {
                        SelectedSessionInfo = SessionInfos.FirstOrDefault();
                    }
                    else
                    {
                        SelectedSessionInfo = null;
                    }
                });
            }
        }

        /// <summary>
        /// Confirms leaving, clears scanComplete without notification, allows navigation and
        /// returns to the connected view. When the scan marked the local media copy as unreliable,
        /// the device's local Media folder is deleted recursively. A failure is logged, and the
        /// flag is cleared only while a device is still reported.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("scaning_data_show_return"), "", GetLanguageString("btn_yes"),
           GetLanguageString("btn_no"), System.Windows.MessageBoxImage.Question) != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                    scanComplete = false;
                    CanNavigate = true;
                    NavigationHelper.BrowseBack(@"/WhatsApp;component/Views/ConnectedView.xaml", _view.NavigationFrame);
                    if (needCleanBackupFolder)
                    {
                        DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
                        if (info != null)
                        {
                            try
                            {
                                var backupMediaDirPath = System.IO.Path.Combine(BackupManager.BackupDbFolder, info.Serial, "Media");
                                if (Directory.Exists(backupMediaDirPath))
                                {
                                    Directory.Delete(backupMediaDirPath, true);
                                }
                            }
                            catch (Exception exp)
                            {
                                LogHelper.WriteLog(WhatsAppLog, "BackCommand===>Delete file failed.", exp);
                            }
                            needCleanBackupFolder = false;
                        }
                    }
                }, (b) => true);
            }
        }

        /// <summary>
        /// Maps a folder title to its category checkbox. Titles are the device folder names, and an
        /// unknown title changes nothing.
        /// </summary>
        private void SetCategoryCheckState(string titleName, bool? isChecked)
        {
            if (titleName == "WallPaper")
            {
                WhatsApp_WallPaperCBState = isChecked;
            }
            else if (titleName == "WhatsApp Animated Gifs")
            {
                WhatsApp_AnimatedGifsCBState = isChecked;
            }
            else if (titleName == "WhatsApp Audio")
            {
                WhatsApp_AudioCBState = isChecked;
            }
            else if (titleName == "WhatsApp Documents")
            {
                WhatsApp_DocumentsCBState = isChecked;
            }
            else if (titleName == "WhatsApp Images")
            {
                WhatsApp_ImagesCBState = isChecked;
            }
            else if (titleName == "WhatsApp Profile Photos")
            {
                WhatsApp_ProfilePhotosCBState = isChecked;
            }
            else if (titleName == "WhatsApp Stickers")
            {
                WhatsApp_StickersCBState = isChecked;
            }
            else if (titleName == "WhatsApp Video")
            {
                WhatsApp_VideoCBState = isChecked;
            }
            else if (titleName == "WhatsApp Voice Notes")
            {
                WhatsApp_VoiceNotesCBState = isChecked;
            }
        }

        /// <summary>
        /// Walks from an item up to attachmentRoot, setting each parent from its children: all
        /// ticked gives true, all unticked gives false, and any mix gives null. For a category
        /// folder it sets the folder's IsChecked and the matching category checkbox. At
        /// attachmentRoot it sets WhatsApp_FileCBState and refreshes WhatsApp_All, and the climb
        /// ends there because its Parent is null.
        /// </summary>
        private void BubbleCheck(AttachmentInfo info, bool? isChecked)
        {
            if (info.Parent == null)
            {
                return;
            }

            // All() on an empty child list is true, so a parent without children counts as fully
            // ticked. A folder with three files, two of them ticked, becomes null.
            if (info.Parent.Children.All(item => item.IsChecked == true))
            {
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = true;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, true);
                    info.Parent.IsChecked = true;
                }
            }
            else if (info.Parent.Children.All(item => item.IsChecked == false))
            {
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = false;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, false);
                    info.Parent.IsChecked = false;
                }
            }
            else
            {
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = null;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, null);
                    info.Parent.IsChecked = null;
                }
            }
            BubbleCheck(info.Parent, isChecked);
        }

        /// <summary>
        /// WhatsApp_All is true only when all ten states are true and false only when all ten are
        /// false. Any mix gives null, including a single null state.
        /// </summary>
        private void ChangeAllCheck()
        {
            if (WhatsApp_dbCBState == true
                && WhatsApp_WallPaperCBState == true
                && WhatsApp_AnimatedGifsCBState == true
                && WhatsApp_AudioCBState == true
                && WhatsApp_DocumentsCBState == true
                && WhatsApp_ImagesCBState == true
                && WhatsApp_ProfilePhotosCBState == true
                && WhatsApp_StickersCBState == true
                && WhatsApp_VideoCBState == true
                && WhatsApp_VoiceNotesCBState == true)
            {
                WhatsApp_All = true;
            }
            else if (WhatsApp_dbCBState == false
                && WhatsApp_WallPaperCBState == false
                && WhatsApp_AnimatedGifsCBState == false
                && WhatsApp_AudioCBState == false
                && WhatsApp_DocumentsCBState == false
                && WhatsApp_ImagesCBState == false
                && WhatsApp_ProfilePhotosCBState == false
                && WhatsApp_StickersCBState == false
                && WhatsApp_VideoCBState == false
                && WhatsApp_VoiceNotesCBState == false)
            {
                WhatsApp_All = false;
            }
            else
            {
                WhatsApp_All = null;
            }
        }

        /// <summary>
        /// Recomputes WhatsApp_dbCBState from every session, shown or not, but only while the shown
        /// list has entries. WhatsApp_All is refreshed either way.
        /// </summary>
        private void MessageCheckStateChange()
        {
            if (SessionInfos.Count > 0)
            {
                if (SessionClassification.AllSessionInfos.All(item2 => item2.IsChecked == true))
                {
                    WhatsApp_dbCBState = true;
                }
                else if (SessionClassification.AllSessionInfos.All(item2 => item2.IsChecked == false))
                {
                    WhatsApp_dbCBState = false;
                }
                else
                {
                    WhatsApp_dbCBState = null;
                }
            }

            ChangeAllCheck();
        }

        /// <summary>
        /// Writes the given sessions as HTML into the folder of htmlPath, creating it when needed;
        /// the file name part of htmlPath only appears in the log. stopExport is passed by ref so a
        /// stop request reaches the writer. A null or empty list writes nothing.
        /// </summary>
        public void ExportHtml(string htmlPath, List<Chatsession> datas)
        {

            try
            {
                try
                {
                    if (datas != null && datas.Count > 0)
                    {
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask===>Set export htmlPath = " + htmlPath);

                        string directoryPath = System.IO.Path.GetDirectoryName(htmlPath);
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }

                        try
                        {
                            ChatSessionSerializer.MyJid = MyJid;
                            // Progress from the writer goes straight to ExportValue, capped at
                            // 100, when no files follow. With files it is halved, so 80 becomes 40
                            // and the copy loop fills the upper half. The second callback reports
                            // the exported message count for the dialog.
                            ChatSessionSerializer.ItemSessionToHtml(directoryPath, datas, DeviceModel, ref stopExport, GetLanguageString, _view, (progress) =>
                            {
                                if (selectedFiles.Count == 0)//No attachments, only the message
                                {
                                    if (progress <= 100)
                                    {
                                        ExportValue = progress;
                                    }
                                    else
                                    {
                                        ExportValue = 100;
                                    }
                                }
                                else//There are attachments, with message.
                                {
                                    ExportValue = progress / 2;
                                }
                            }
                            , new Action<int>((countexport) =>
                            {
                                exportedMessageCount = countexport;

                                DialogExportCount = exportedMessageCount;

                            })

                            );
                        }
                        catch (DirectoryNotFoundException ex)
                        {
                            // A vanished target folder closes the dialogs on the UI thread, tells
                            // the user the path was lost and raises stopExport, so no files are
                            // copied after it.
                            Execute.OnUIThread(() =>
                            {
                                ExportValue = 100;
                                if (dialog != null)
                                {
                                    dialog.Close();
                                }
                                if (dialogNo != null)
                                {
                                    dialogNo.Close();
                                }
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"),
                                    System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                                stopExport = true;
                                return;
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(WhatsAppLog, "ExportTask exception===>Generate html failed.", ex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(WhatsAppLog, "ExportTask Export failed exception===>" + ex.Message, ex);

            }
            finally
            {
                LogHelper.WriteLog(WhatsAppLog, "ExportTask===>" + string.Format("Export file cout2 {0}", exportedCount));
                LogHelper.WriteLog(WhatsAppLog, "ExportValue===>" + ExportValue.ToString());
                LogHelper.WriteLog(WhatsAppLog, "ExportTask===>" + string.Format("selectedFiles.Count {0}", selectedFiles.Count));

            }

        }

        public Task ExportTask(string path)
        {
            return Task.Factory.StartNew(() =>
            {
                DialogExportCount = 0;
                try
                {
                    //import message
                    try
                    {
                        exportedMessageCount = 0;

                        string dateTimeNow = DateTime.Now.ToString("yyyy-MM-dd HH");
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask===>Set export mediaPath = " + path);
                        string tempPath = System.IO.Path.Combine(path, "WhatsApp Messages", "WhatsApp.html");
                        // The HTML goes into its own messages subfolder of path. Its failures are
                        // logged, and the file copies still run.
                        ExportHtml(tempPath, selectedChatsessions);

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(WhatsAppLog, "ExportTask===>Generate html failed.", ex);
                    }

                    // exportedCount starts at 0 for this run and countStr restarts at 1, so clash
                    // suffixes count from 1 in each export.
                    exportedCount = 0;
                    countStr = 1;
                    for (int i = 0; i < selectedFiles.Count; i++)
                    {
                        if (stopExport)
                        {
                            break;
                        }
                        string fileName = PathExtension.TSGetFileName(selectedFiles[i].LocalPath);
                        // The target folder is named after the file's local parent folder, so
                        // files keep their category folder.
                        string dirName = PathExtension.TSGetFileName(PathExtension.TSGetDirectoryName(selectedFiles[i].LocalPath));
                        string targetFile = System.IO.Path.Combine(path, dirName, fileName);

                        if (!Directory.Exists(System.IO.Path.Combine(path, dirName)))
                        {
                            Directory.CreateDirectory(System.IO.Path.Combine(path, dirName));
                        }

                        if (File.Exists(selectedFiles[i].LocalPath))
                        {
                            var fileAbsoutePath = PathExtension.TSGetFileName(targetFile);
                            var FileNameCount = PathExtension.TSGetFileName(targetFile).Length;

                            try
                            {
                                // A clash with a file already in the target is resolved by adding
                                // _<countStr> before the extension. With countStr 1, a second
                                // "a.jpg" becomes "a_1.jpg". The counter is shared by all files,
                                // so the next clash of any name gets _2.
                                if (File.Exists(targetFile))
                                {
                                    string strName = System.IO.Path.GetFileNameWithoutExtension(targetFile);
                                    string strExpandName = System.IO.Path.GetExtension(targetFile);
                                    string strCombine = strName + "_" + countStr.ToString() + strExpandName;
                                    targetFile = System.IO.Path.Combine(path, dirName, strCombine);

                                    countStr++;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog(WhatsAppLog, "Rename Exception===>:ExceptionMessage ===" + ex.ToString());
                            }

                            try
                            {
                                // The copy runs only when the full target is under 260 characters
                                // and its folder under 248, and it overwrites any file already
                                // there. A longer path is logged, not copied and not counted,
                                // which leaves the run reported as partial or failed.
                                if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
                                {
                                    File.Copy(selectedFiles[i].LocalPath, targetFile, true);
                                    exportedCount++;

                                    DialogExportCount++;
                                }
                                else
                                {
                                    LogHelper.WriteLog(WhatsAppLog, "targetFile.Length===>:" + string.Format("{0} length is {1}", targetFile, targetFile.Length));
                                }

                            }
                            catch (IOException ex)
                            {
                                // An IOException closes the dialogs on the UI thread, shows the
                                // path-lost message and raises stopExport, so the loop ends at the
                                // next file.
                                Execute.OnUIThread(() =>
                                {
                                    ExportValue = 100;
                                    if (dialog != null)
                                    {
                                        dialog.Close();
                                    }
                                    if (dialogNo != null)
                                    {
                                        dialogNo.Close();
                                    }
                                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"),
                                        System.Windows.MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                                    stopExport = true;
                                    return;
                                });
                            }
                            catch (Exception ex)
                            {
                                // Other per-file errors are logged and the file is skipped;
                                // continue also skips the progress update for that file.
                                LogHelper.WriteLog(WhatsAppLog, "ExportTask Export Exception===>:Export " + targetFile + " failed", ex);
                                continue;
                            }
                        }
                        else
                        {
                            LogHelper.WriteLog(WhatsAppLog, "ExportTask selectedFiles===>" + selectedFiles[i].LocalPath + " not exist!");
                        }

                        // Progress per file: files alone fill 0 to 100, and after the HTML part
                        // they fill 50 to 100. With sessions and 4 files, the second file gives 2
                        // / 4 * 100 / 2 + 50 = 75.
                        if (selectedChatsessions != null && selectedChatsessions.Count == 0)
                        {
                            ExportValue = Convert.ToDouble(i + 1) / Convert.ToDouble(selectedFiles.Count) * 100;
                        }
                        else
                        {
                            ExportValue = (Convert.ToDouble(i + 1) / Convert.ToDouble(selectedFiles.Count) * 100 / 2) + 50;
                        }
                    }

                    // Set to 100 at the end, even when the loop was stopped early.
                    ExportValue = 100;//chat data completed...

                    return;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(WhatsAppLog, "ExportTask Export failed Exception===>" + ex.Message);

                }
                finally
                {
                    LogHelper.WriteLog(WhatsAppLog, "ExportTask===>" + string.Format("Export file cout1 {0}", exportedCount));
                    LogHelper.WriteLog(WhatsAppLog, "ExportValue===>:" + ExportValue.ToString());
                    LogHelper.WriteLog(WhatsAppLog, "ExportTask===>" + string.Format("selectedFiles.Count {0}", selectedFiles.Count));


                    string tip = string.Empty;
                    MessageBoxImage msgBoxImage = MessageBoxImage.None;
                    // Picks the closing message. Every selected file copied means success, which
                    // includes a messages-only export with no files, since 0 equals 0. No file
                    // copied, or no export counted, means failure, and anything in between is
                    // reported as complete. Chats are not counted here.
                    if (exportedCount == selectedFiles.Count)
                    {
                        tip = GetLanguageString("recover_data_title_succeed");
                        msgBoxImage = MessageBoxImage.Asterisk;
                    }
                    else if ((exportedCount == 0) || (exportedCount == -1))
                    {
                        ExportValue = 100;
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        tip = GetLanguageString("recover_data_title_complete");
                        msgBoxImage = MessageBoxImage.Asterisk;
                    }
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage);
                    });
                }
            });
        }

        /// <summary>
        /// Rebuilds the search classification and returns the sessions matching searchKey, which
        /// the caller has lowered. The source is the classification list named by comboxStr, read
        /// only while SessionInfos has entries; otherwise null is returned. Title, then preview
        /// text, then the MM-dd-yyyy date are checked. Sessions matching none of these are searched
        /// message by message afterwards.
        /// </summary>
        private AsyncObservableCollection<SessionInfo> SearchSession(string searchKey)
        {
            sessionSearchClassification.AllSessionInfos.Clear();
            sessionSearchClassification.DeletedSessionInfos.Clear();
            sessionSearchClassification.ExistSessionInfos.Clear();

            List<SessionInfo> data = null;
            if (SessionInfos != null && SessionInfos.Count() > 0)
            {
                if (comboxStr == "all")
                {
                    data = SessionClassification.AllSessionInfos;
                }
                else if (comboxStr == "deleted")
                {
                    data = SessionClassification.DeletedSessionInfos;
                }
                else
                {
                    data = SessionClassification.ExistSessionInfos;
                }
            }

            AsyncObservableCollection<SessionInfo> list = null;

            if (data != null && data.Count > 0)
            {
                list = new AsyncObservableCollection<SessionInfo>();
                // Sessions that did not match on their own fields wait here for the
                // message-content pass. HashSet enumeration order is not defined, so those matches
                // are appended in no fixed order.
                HashSet<SessionInfo> sessionHashSets = new HashSet<SessionInfo>();

                foreach (var item in data)
                {
                    if (!string.IsNullOrEmpty(item.Title) && item.Title.ToLower().Contains(searchKey))
                    {
                        list.Add(item);
                        sessionSearchClassification.AllSessionInfos.Add(item);
                        // The deleted or existing split reads SessionInfo.Deleted as it was set
                        // when the session was created.
                        if (item.Deleted == "deleted")
                        {
                            sessionSearchClassification.DeletedSessionInfos.Add(item);
                        }
                        else
                        {
                            sessionSearchClassification.ExistSessionInfos.Add(item);
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.Info) && item.Info.ToLower().Contains(searchKey))
                    {
                        list.Add(item);
                        sessionSearchClassification.AllSessionInfos.Add(item);
                        if (item.Deleted == "deleted")
                        {
                            sessionSearchClassification.DeletedSessionInfos.Add(item);
                        }
                        else
                        {
                            sessionSearchClassification.ExistSessionInfos.Add(item);
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.Time) && item.Time.ToLower().Contains(searchKey))
                    {
                        list.Add(item);
                        sessionSearchClassification.AllSessionInfos.Add(item);
                        if (item.Deleted == "deleted")
                        {
                            sessionSearchClassification.DeletedSessionInfos.Add(item);
                        }
                        else
                        {
                            sessionSearchClassification.ExistSessionInfos.Add(item);
                        }
                    }
                    else
                    {
                        sessionHashSets.Add(item);
                    }
                }

                if (sessionHashSets.Count > 0)
                {
                    foreach (var item1 in sessionHashSets)
                    {
                        // The first message whose content contains the key adds the session once
                        // and ends the search of that session.
                        foreach (var item in item1.Data.ChatMessages)
                        {
                            if (!string.IsNullOrEmpty(item.Content) && item.Content.ToLower().Contains(searchKey))
                            {
                                list.Add(item1);
                                sessionSearchClassification.AllSessionInfos.Add(item1);
                                if (item1.Deleted == "deleted")
                                {
                                    sessionSearchClassification.DeletedSessionInfos.Add(item1);
                                    break;
                                }
                                else
                                {
                                    sessionSearchClassification.ExistSessionInfos.Add(item1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the folders under attachmentRoot that have files and whose title contains the
        /// lowered key. The result is an empty collection, not null, when none match.
        /// </summary>
        private AsyncObservableCollection<AttachmentInfo> SearchAttachmentFolders(string searchKey)
        {
            AsyncObservableCollection<AttachmentInfo> list = null;
            AsyncObservableCollection<AttachmentInfo> data = attachmentRoot.Children;

            if (data != null)
            {
                list = new AsyncObservableCollection<AttachmentInfo>();
                foreach (var item in data)
                {
                    if (item.Children != null && item.Children.Count > 0 && item.Title.ToLower().Contains(searchKey))
                    {
                        list.Add(item);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the selected folder's files whose title contains the lowered key, or null when
        /// no folder is selected.
        /// </summary>
        private AsyncObservableCollection<AttachmentInfo> SearchAttachmentFiles(string searchKey)
        {
            AsyncObservableCollection<AttachmentInfo> list = null;
            if (SelectedAttachmentInfo == null)
            {
                return list;
            }

            AsyncObservableCollection<AttachmentInfo> data = SelectedAttachmentInfo.Children;

            if (data != null)
            {
                list = new AsyncObservableCollection<AttachmentInfo>();
                foreach (var item in data)
                {
                    if (item.Title.ToLower().Contains(searchKey))
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a display title. Groups and broadcast lists get their members joined with ", ",
        /// each shown as MemberName or else Util.SendId2Name of the Jid. Other chats get the
        /// Subject, or else Util.SendId2Name of the Jid. Members X and Y give "X, Y", and no
        /// members give an empty string.
        /// </summary>
        private string GetSessionMembers(Chatsession info)
        {
            StringBuilder sb = new StringBuilder();

            if (info != null)
            {
                if (info.SessionType == WhatsAppSessionType.GroupChat || info.SessionType == WhatsAppSessionType.BroadcastList)
                {
                    if (info.ChatMembers != null)
                    {
                        info.ChatMembers.ForEach((item) =>
                        {
                            string nameStr = Util.SendId2Name(item.Jid);
                            if (!string.IsNullOrEmpty(item.MemberName))
                            {
                                nameStr = item.MemberName;
                            }

                            sb.Append(nameStr);
                            sb.Append(", ");
                        });
                        // The trailing separator is removed only when something was appended.
                        if (sb.Length >= 2)
                        {
                            sb.Remove(sb.Length - 2, 2);
                        }
                    }
                }
                else
                {
                    string sjid = info.Subject;
                    if (string.IsNullOrEmpty(info.Subject))
                    {
                        sjid = Util.SendId2Name(info.Jid);
                    }
                    sb.Append(sjid);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works like GetSessionMembers, but the text starts with "To: " and named members appear
        /// as MemberName followed by the number text in parentheses. The last two characters are
        /// removed whenever ChatMembers is not null, so an empty member list turns "To: " into
        /// "To".
        /// </summary>
        private string GetSessionMembersWithNumber(Chatsession info)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("To: ");
            if (info != null)
            {
                if (info.SessionType == WhatsAppSessionType.GroupChat || info.SessionType == WhatsAppSessionType.BroadcastList)
                {
                    if (info.ChatMembers != null)
                    {
                        info.ChatMembers.ForEach((item) =>
                        {
                            string nameStr = string.Empty;
                            if (!string.IsNullOrEmpty(item.MemberName))
                            {
                                nameStr = item.MemberName + "(" + Util.SendId2Name(item.Jid) + ")";
                            }
                            else
                            {
                                nameStr = Util.SendId2Name(item.Jid);
                            }

                            sb.Append(nameStr);
                            sb.Append(", ");
                        });
                        sb.Remove(sb.Length - 2, 2);
                    }
                }
                else
                {
                    string sjid = info.Subject;
                    if (string.IsNullOrEmpty(info.Subject))
                    {
                        sjid = Util.SendId2Name(info.Jid);
                    }
                    sb.Append(sjid);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Restores the unfiltered list for the current view after the search box is cleared. View
        /// 0 resets the view filter and selects the first shown session. View 10 shows every folder
        /// with files. Views 11 and 1 show the selected folder's files. Views 2 to 9 are left as
        /// they are.
        /// </summary>
        public void ClearUpSearchedDataEventHander(object sender, ClearUpSearchedDataEventArgs args)
        {

            if (currentSelectedInfoType == 0)
            {
                (_view as WhatsAppDataView).ResetSearchFilter();
                if (SessionInfos.Count > 0)
                {
                    SelectedSessionInfo = SessionInfos.FirstOrDefault();
                }
                else
                {
                    SelectedSessionInfo = null;
                }
            }
            else if (10 == currentSelectedInfoType)
            {
                List<AttachmentInfo> attachmentFolders = attachmentRoot.Children.ToList().FindAll(q => q.Children != null && q.Children.Count > 0);
                if (attachmentFolders != null)
                {
                    AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(attachmentFolders);
                }
                else
                {
                    AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
                }
            }
            else if (11 == currentSelectedInfoType)
            {
                if (SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                }
                else
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                }
            }
            else if (currentSelectedInfoType == 1)
            {
                if (SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                }
                else
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                }
            }
        }

        /// <summary>
        /// Pulls one device file to local and updates local through ref when it is renamed. It
        /// returns -1 without an adb service or when stopped before the first attempt, and
        /// otherwise the last pull result, where 0 means success.
        /// </summary>
        private int GetFileFromDevice(string remote, ref string local)
        {
            AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();
            if (adbService == null)
            {
                return -1;
            }
            int iRet = -1;
            // local is rebuilt from its own folder and file name parts before the clash check.
            local = System.IO.Path.Combine(PathExtension.TSGetDirectoryName(local), PathExtension.TSGetFileName(local));
            try
            {
                // An existing local file is not overwritten. The name gets _<countStr> before the
                // extension, so "x.jpg" becomes "x_3.jpg" when countStr is 3, and the shared
                // counter moves on.
                if (File.Exists(local))
                {
                    string strName = System.IO.Path.GetFileNameWithoutExtension(local);
                    string strExpandName = System.IO.Path.GetExtension(local);
                    string strCombine = strName + "_" + countStr.ToString() + strExpandName;
                    LogHelper.WriteLog(WhatsAppLog, "strCombine===>strCombine name " + strCombine);
                    local = System.IO.Path.Combine(PathExtension.TSGetDirectoryName(local), strCombine);
                    LogHelper.WriteLog(WhatsAppLog, "Rename targetFile===>:Rename targetFile " + local);
                    countStr++;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(WhatsAppLog, "RenameExceptionMessage===>:ExceptionMessage ===" + ex.ToString());
            }
            try
            {
                // Up to three attempts, each with a timeout value of 60000. A stop request between
                // attempts ends the retries.
                for (int i = 0; i < 3; i++)
                {
                    if (stopAnalysisDB)
                    {
                        break;
                    }
                    iRet = (int)adbService.AdbPullFileWithTimeOut(remote, local, 60000);
                    if (iRet == 0)
                    {
                        break;
                    }
                    // Each failed attempt marks the backup folder for cleaning. Its error code is
                    // reported with the device description only the first time that code appears
                    // in this activation.
                    string errorStr = getFileDeviceInfo + "/" + iRet.ToString();
                    if (errorList != null && errorList.Count > 0)
                    {
                        if (!errorList.Exists(p => p == iRet.ToString()))
                        {
                            errorList.Add(iRet.ToString());
                            _gAManager.AsynSendGAReport("WhatsAppErrorCode", "7.GetFiles", errorStr);
                        }
                    }
                    else
                    {
                        errorList.Add(iRet.ToString());
                        _gAManager.AsynSendGAReport("WhatsAppErrorCode", "7.GetFiles", errorStr);
                    }

                    needCleanBackupFolder = true;
                    LogHelper.WriteLog(WhatsAppLog, "GetFileFromDevice===>Pull " + remote + " from device to " + local + " failed, and result is " + iRet.ToString());
                }
            }
            catch (Exception ex)//Broke the connection.
            {
                // An exception ends the retries, and the last result code is returned.
                logger.Error("AdbPullFileWithTimeOut Exception getFile===>" + ex.ToString());
            }
            return iRet;
        }
        /// <summary>
        /// Returns the localized string for key from the view's resources, or the key itself when
        /// there is no view.
        /// </summary>
        private string GetLanguageString(string key)
        {
            string recoveryPath = key;
            if (_view != null)
            {
                recoveryPath = _view.GetRDString(key);
            }
            return recoveryPath;
        }

        /// <summary>
        /// Finds the stored record for the connected serial. If the record is missing or
        /// WhatsAppDataBaseSizeReported is false, it sizes msgstore.db under the first stored
        /// backup folder, marks the flag and writes the record back, so later calls for that serial
        /// skip the work. Without a device nothing is done, and errors are only logged.
        /// </summary>
        private void ReportWhatsAppDataBaseSize()
        {
            RecordOnceInfo recordOnceInfo = null;
            List<RecordOnceInfo> lst = new List<RecordOnceInfo>();
            RecordOnceSerializer.RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadRecordOnceFileInfos(ref lst);
            DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
            if (info == null)
            {
                return;
            }

            foreach (RecordOnceInfo tempinfo in lst)
            {
                if (tempinfo.SerialNumber.Equals(info.Serial))
                {
                    recordOnceInfo = tempinfo;
                    break;
                }
            }

            try
            {
                if ((recordOnceInfo != null && !recordOnceInfo.WhatsAppDataBaseSizeReported) || recordOnceInfo == null)
                {
                    List<BackupFileInfo> BackupFoldPathInfo = null;
                    BackupFileInfoSerializer.BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadBackupFileInfos(ref BackupFoldPathInfo);
                    string BackupFoldPath = string.Empty;
                    string FileSizeStr = string.Empty;
                    // Only the first stored backup folder is used.
                    if (BackupFoldPathInfo.Count > 0)
                    {
                        foreach (BackupFileInfo infoo in BackupFoldPathInfo)
                        {
                            BackupFoldPath = infoo.Path;
                            break;
                        }
                        BackupFoldPath = System.IO.Path.Combine(BackupFoldPath, info.Serial, "apps", "com.whatsapp", "db");
                        GetFileLength(BackupFoldPath, "msgstore.db");
                    }

                    if (recordOnceInfo == null)
                    {
                        recordOnceInfo = new RecordOnceInfo();
                        recordOnceInfo.SerialNumber = info.Serial;
                    }

                    recordOnceInfo.WhatsAppDataBaseSizeReported = true;
                    if (recordOnceInfo != null)
                    {
                        RecordOnceSerializer.RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().WriteRecordOnceFileInfo(recordOnceInfo);
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataViewModel.ReportWhatsAppDataBaseSize Exception===>" + exp.Message);
            }
        }

        /// <summary>
        /// Follows the same once-per-serial pattern as ReportWhatsAppDataBaseSize, but sizes the
        /// local Media folder and marks WhatsAppAttachementsSizeReported.
        /// </summary>
        private void ReportWhatsAppAttachementsSize()
        {
            RecordOnceInfo recordOnceInfo = null;
            List<RecordOnceInfo> lst = new List<RecordOnceInfo>();
            RecordOnceSerializer.RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadRecordOnceFileInfos(ref lst);
            DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
            if (info == null)
            {
                return;
            }

            foreach (RecordOnceInfo tempinfo in lst)
            {
                if (tempinfo.SerialNumber.Equals(info.Serial))
                {
                    recordOnceInfo = tempinfo;
                    break;
                }
            }

            try
            {
                if ((recordOnceInfo != null && !recordOnceInfo.WhatsAppAttachementsSizeReported) || recordOnceInfo == null)
                {
                    List<BackupFileInfo> BackupFoldPathInfo = null;
                    BackupFileInfoSerializer.BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadBackupFileInfos(ref BackupFoldPathInfo);
                    string BackupFoldPath = string.Empty;
                    string FileSizeStr = string.Empty;
                    if (BackupFoldPathInfo.Count > 0)
                    {
                        foreach (BackupFileInfo infoo in BackupFoldPathInfo)
                        {
                            BackupFoldPath = infoo.Path;
                            break;
                        }
                        BackupFoldPath = System.IO.Path.Combine(BackupFoldPath, info.Serial, "Media");
                        GetDirectorytSize(BackupFoldPath);
                    }

                    if (recordOnceInfo == null)
                    {
                        recordOnceInfo = new RecordOnceInfo();
                        recordOnceInfo.SerialNumber = info.Serial;
                    }

                    recordOnceInfo.WhatsAppAttachementsSizeReported = true;
                    if (recordOnceInfo != null)
                    {
                        RecordOnceSerializer.RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().WriteRecordOnceFileInfo(recordOnceInfo);
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.WriteLog(WhatsAppLog, "WhatsAppDataViewModel.ReportWhatsAppAttachementsSize Exception===>" + exp.Message);
            }
        }

        /// <summary>
        /// Returns the file's size bucket from MeasurementRangeM, an empty string when reading
        /// fails, or a not-exist message when the folder or the file is missing.
        /// </summary>
        private string GetFileLength(string dbDirPath, string fileName)
        {
            string FileSizeStr = string.Empty;
            string dataBaseFilePath = System.IO.Path.Combine(dbDirPath, fileName);
            if (Directory.Exists(dbDirPath) && File.Exists(dataBaseFilePath))
            {
                try
                {
                    FileInfo spFile = new FileInfo(dataBaseFilePath);
                    long FileLength = spFile.Length;
                    FileSizeStr = MeasurementRangeM(FileLength);
                }
                catch (Exception exp)
                {
                    LogHelper.WriteLog(WhatsAppLog, "GetFileLength.Exception1===>" + exp.Message);
                }
            }
            else
            {
                FileSizeStr = string.Format("The {0} is not Exist.", dataBaseFilePath);
            }

            return FileSizeStr;
        }

        /// <summary>
        /// Returns the folder's size bucket from MeasurementRangeG, an empty string when reading
        /// fails, or a not-exist message when the folder is missing.
        /// </summary>
        private string GetDirectorytSize(string attachmentDirPath)
        {
            string FileSizeStr = string.Empty;
            if (Directory.Exists(attachmentDirPath))
            {
                try
                {
                    long dirSize = DiskHelper.GetFolderSize(attachmentDirPath);

                    FileSizeStr = MeasurementRangeG(dirSize);
                }
                catch (Exception exp)
                {
                    LogHelper.WriteLog(WhatsAppLog, "GetDirectorytSize.Exception1===>" + exp.Message);
                }
            }
            else
            {
                FileSizeStr = string.Format("The {0} is not Exist.", attachmentDirPath);
            }
            return FileSizeStr;
        }

        /// <summary>
        /// Rounds a byte count up to a 200 MiB bucket label. 350 MiB gives "400M", exactly 200 MiB
        /// gives "200M", anything over 1000 MiB gives "1G", and zero or negative gives an empty
        /// string. The largest product, 1000 * 1024 * 1024, still fits in an int.
        /// </summary>
        private string MeasurementRangeM(long FileLength)
        {
            string result = string.Empty;
            if (FileLength > 0 && FileLength <= 200 * 1024 * 1024)
            {
                result = "200M";
            }
            else if (FileLength > 200 * 1024 * 1024 && FileLength <= 400 * 1024 * 1024)
            {
                result = "400M";
            }
            else if (FileLength > 400 * 1024 * 1024 && FileLength <= 600 * 1024 * 1024)
            {
                result = "600M";
            }
            else if (FileLength > 600 * 1024 * 1024 && FileLength <= 800 * 1024 * 1024)
            {
                result = "800M";
            }
            else if (FileLength > 800 * 1024 * 1024 && FileLength <= 1000 * 1024 * 1024)
            {
                result = "1000M";
            }
            else if (FileLength > 1000 * 1024 * 1024)
            {
                result = "1G";
            }

            return result;
        }

        /// <summary>
        /// Maps a byte count to a coarse label. Up to 1 GiB is "1G". Above that, the whole GiB
        /// count, rounded down, falls into the 5, 20, 25, 40, 65, 80 or 95 bucket. 1.5 GiB counts
        /// as 1 and gives "5G", and 6.2 GiB counts as 6 and gives "20G". 96 GiB or more gives an
        /// empty string, as does zero or negative input.
        /// </summary>
        private string MeasurementRangeG(long FileLength)
        {
            string result = string.Empty;
            // 1024 * 1024 * 1024 is 1,073,741,824, which fits in an int before it is widened to
            // long.
            long gSize = 1024 * 1024 * 1024;
            if (FileLength > 0 && FileLength <= gSize)
            {
                result = "1G";
            }
            else if (FileLength > gSize)
            {
                Int64 gLength = FileLength / gSize;
                if (gLength <= 5)
                {
                    result = "5G";
                }
                else if (gLength > 5 && gLength <= 20)
                {
                    result = "20G";
                }
                else if (gLength > 20 && gLength <= 25)
                {
                    result = "25G";
                }
                else if (gLength > 25 && gLength <= 40)
                {
                    result = "40G";
                }
                else if (gLength > 40 && gLength <= 65)
                {
                    result = "65G";
                }
                else if (gLength > 65 && gLength <= 80)
                {
                    result = "80G";
                }
                else if (gLength > 80 && gLength <= 95)
                {
                    result = "95G";
                }
            }
            return result;
        }

        /// <summary>
        /// Logs each decrypted file name the decrypter reports.
        /// </summary>
        private void DecryptCompleteEventHandlerCall(object sender, List<String> decryptLstFileName)
        {
            foreach (string itemString in decryptLstFileName)
            {
                LogHelper.WriteLog(WhatsAppLog, "DecryptCompleteEventHandlerCall===>" + itemString);
            }
        }

        /// <summary>
        /// A decrypt failure is logged and reported under "DecryptBackupError" with its code.
        /// </summary>
        private void DecryptFailedEventHandlerCall(object sender, int iErrorCode)
        {
            LogHelper.WriteLog(WhatsAppLog, "DecryptFailedEventHandlerCall iErrorCode===>" + iErrorCode.ToString());
            string iErrorStr = "ErrorCode" + iErrorCode;
            _gAManager.AsynSendGAReport("FunctionUse", "DecryptBackupError", iErrorStr);
        }

        /// <summary>
        /// The remaining SDK callbacks only log.
        /// </summary>
        private void TSSqliteCompleteEventHandlerCall(object sender, string source_db_path, string dest_db_path)
        {
            LogHelper.WriteLog(WhatsAppLog, "TSSqliteCompleteEventHandlerCall===>" + source_db_path);
        }

        private void TSSqliteFailedEventHandlerCall(object sender, string source_db_path)
        {
            LogHelper.WriteLog(WhatsAppLog, "TSSqliteFailedEventHandlerCall===>" + source_db_path);
        }

        private void DataPackageCompleteEventHandlerCall(object sender)
        {
            LogHelper.WriteLog(WhatsAppLog, "DataPackageCompleteEventHandlerCall===>");

        }

        private void DataPackageFailedEventHandlerCall(object sender, int iErrorCode)
        {
            LogHelper.WriteLog(WhatsAppLog, "DataPackageCompleteEventHandlerCall iErrorCode===>" + iErrorCode.ToString());
        }

        #region JsonToObject
        /// <summary>
        /// Prepares the per-device work folders, decrypts the backed-up database, and scans
        /// msgstore.db twice, for existing and deleted ranges, into separate files. It then merges
        /// them with wa.db through the data-package SDK and returns that SDK's static chatData.
        /// Scan and merge failures are logged and chatData is returned anyway; an exception from
        /// the decrypt step reaches the caller.
        /// </summary>
        public ChatData JsonToObject()
        {
            #region Temp_Json Info
            string str_path = Path.Combine(bakupPath,ConnectManager.GetInstance().GetCurrentInfo().Serial);
            string strDBPath = "UltDataforAndroidPro";
            // Three work folders under <backup>/<serial>/<strDBPath>: dataTemp for the merge,
            // dbSqlited for the scan output and dbTemp for scan scratch files.
            string TempDir = Path.Combine(str_path, strDBPath, "dataTemp");
            string DBDir = Path.Combine(str_path, strDBPath, "dbSqlited");
            string DBTempDir = Path.Combine(str_path, strDBPath, "dbTemp");

            FileInfo[] mFileInfo = null;

            try
            {
                // Each folder is created when missing; otherwise its top-level files are deleted
                // and subfolders stay. Emptying dbSqlited matters because every file in it is
                // merged below. Any error here is logged and the run continues.
                if (!Directory.Exists(DBTempDir))
                {
                    Directory.CreateDirectory(DBTempDir);
                }
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(DBTempDir);
                    mFileInfo = dir.GetFiles();
                    for (int i = 0; i < mFileInfo.Count(); i++)
                    {
                        File.Delete(mFileInfo[i].FullName);
                    }
                }
                if (!Directory.Exists(DBDir))
                {
                    Directory.CreateDirectory(DBDir);
                }
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(DBDir);
                    mFileInfo = dir.GetFiles();
                    for (int i = 0; i < mFileInfo.Count(); i++)
                    {
                        File.Delete(mFileInfo[i].FullName);
                    }
                }
                if (!Directory.Exists(TempDir))
                {
                    Directory.CreateDirectory(TempDir);
                }
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(TempDir);
                    mFileInfo = dir.GetFiles();
                    for (int i = 0; i < mFileInfo.Count(); i++)
                    {
                        File.Delete(mFileInfo[i].FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(WhatsAppLog, "JsonToObject() Exception===>" + ex.ToString());
            }
            var strRes = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"config\");
            var strLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Logs\");
            var strPathDB = Path.Combine(str_path);
            #endregion

            #region Decrypt WhatsApp's msgstore.db and wa.db
            CAndroidPackageDataSdkWapper wadaDecrypter = DataAnalyerManager.ManagerInstance().GetAndroidPackageData();
            // strLog and strRes point at the application's Logs and config folders and are passed
            // to each SDK's init.
            wadaDecrypter.InitAndroidPackageData(ref strLog, ref strRes);
            var tempDatDBPath1 = Path.Combine(strPathDB, "Databases");
            // The decrypter reads from the device's backup folder and its Databases subfolder and
            // writes into DBDir, so its output joins the files merged below.
            var tempDestDir1 = DBDir;
            var tempIuputDir1 = strPathDB;

            // Handlers are removed before being added, so repeated scans keep a single
            // subscription from this instance on the SDK object.
            wadaDecrypter.DecryptCompleteEvent -= DecryptCompleteEventHandlerCall;
            wadaDecrypter.DecryptFailedEvent -= DecryptFailedEventHandlerCall;

            wadaDecrypter.DecryptCompleteEvent += DecryptCompleteEventHandlerCall;
            wadaDecrypter.DecryptFailedEvent += DecryptFailedEventHandlerCall;

            wadaDecrypter.DecryptingWhatsAppCrypt12(ref tempDatDBPath1, ref tempDestDir1, ref tempIuputDir1);
            #endregion


            #region Parse WhatsApp's msgstore.db
            try
            {
                CTSSqliteSDKWapper wadaSqlite = DataAnalyerManager.ManagerInstance().GetSqlite();
                wadaSqlite.InitSqlite(ref strLog, ref strRes);

                wadaSqlite.TSSqliteCompleteEvent -= TSSqliteCompleteEventHandlerCall;
                wadaSqlite.TSSqliteFailedEvent -= TSSqliteFailedEventHandlerCall;

                wadaSqlite.TSSqliteCompleteEvent += TSSqliteCompleteEventHandlerCall;
                wadaSqlite.TSSqliteFailedEvent += TSSqliteFailedEventHandlerCall;

                DirectoryInfo dir = new DirectoryInfo(DBTempDir);
                mFileInfo = dir.GetFiles();

                List<ScanParam> ScanParams = new List<ScanParam>();
                ScanParam TempScnaParam = null;

                string tempFile = "msgstore.db";
                #region Existed Message
                // The first pass scans msgstore.db for existing rows into exist_msgstore.db in
                // DBDir. The second pass below scans it for deleted rows into deleted_msgstore.db.
                TempScnaParam = new ScanParam();
                TempScnaParam.system_type = WADA_SYSTEM_TYPE.WADA_SYSTEM_TYPE_ANDROID;
                TempScnaParam.data_type = WADA_DATA_TYPE.WADA_DATA_WHATSAPP;
                TempScnaParam.system_version = 9;
                TempScnaParam.temp_folder = DBTempDir;
                TempScnaParam.source_db_path = Path.Combine(str_path, @"apps\com.whatsapp\db", tempFile);
                TempScnaParam.scan_range = WADA_SCAN_RANGE.WADA_SCAN_EXIST_TABLE_RANGE;
                string existed_temp_file = "exist_" + tempFile;
                TempScnaParam.dest_db_path = Path.Combine(DBDir, existed_temp_file);
                ScanParams.Add(TempScnaParam);
                #endregion

                #region Delete Message
                TempScnaParam = new ScanParam();
                TempScnaParam.system_type = WADA_SYSTEM_TYPE.WADA_SYSTEM_TYPE_ANDROID;
                TempScnaParam.data_type = WADA_DATA_TYPE.WADA_DATA_WHATSAPP;
                TempScnaParam.system_version = 9;
                TempScnaParam.temp_folder = DBTempDir;
                TempScnaParam.source_db_path = Path.Combine(str_path, @"apps\com.whatsapp\db", tempFile);
                TempScnaParam.scan_range = WADA_SCAN_RANGE.WADA_SCAN_DELETED_TABLE_RANGE;
                string deleted_temp_file = "deleted_" + tempFile;
                TempScnaParam.dest_db_path = Path.Combine(DBDir, deleted_temp_file);
                ScanParams.Add(TempScnaParam);
                #endregion

                // Both passes run in one call, and the SDK is released right after.
                wadaSqlite.ScanMethod(ref ScanParams);
                wadaSqlite.UninitSqlite();

                try
                {
                    //Copy file
                    string tempName = Path.Combine(str_path, @"apps\com.whatsapp\db\wa.db-wal");
                    // A wa.db-wal next to the backed-up wa.db is copied into the merge temp
                    // folder, overwriting an older copy; a failure is only logged.
                    if (File.Exists(tempName))
                    {
                        string targetName = Path.Combine(TempDir, "wa.db-wal");
                        File.Copy(tempName, targetName, true);
                    }
                }
                catch (Exception exp)
                {
                    LogHelper.WriteLog(WhatsAppLog, "JsonToObject() Copy file Exception===>" + exp.ToString());
                }

                #endregion

                #region Merge wa.db and Sqlite db files to conclusion file
                try
                {
                    // The result lives in a static on CTSDataPackageSDKWrapper, so sessions left
                    // from an earlier run are cleared and Size zeroed before merging.
                    if (CTSDataPackageSDKWrapper.chatData != null && CTSDataPackageSDKWrapper.chatData.Size > 0)
                    {
                        CTSDataPackageSDKWrapper.chatData.Chatsessions.Clear();
                        CTSDataPackageSDKWrapper.chatData.Size = 0;
                    }

                    CTSDataPackageSDKWrapper wadaDataPackage = DataAnalyerManager.ManagerInstance().GetDataPackage();
                    wadaDataPackage.InitDataPackage(ref strLog, ref strRes);

                    wadaDataPackage.DataPackageCompleteEvent -= DataPackageCompleteEventHandlerCall;
                    wadaDataPackage.DataPackageFailedEvent -= DataPackageFailedEventHandlerCall;

                    wadaDataPackage.DataPackageCompleteEvent += DataPackageCompleteEventHandlerCall;
                    wadaDataPackage.DataPackageFailedEvent += DataPackageFailedEventHandlerCall;

                    var tempDatDBPath2 = Path.Combine(str_path, @"apps\com.whatsapp\db\wa.db");
                    DirectoryInfo dirInfo = new DirectoryInfo(DBDir);
                    mFileInfo = dirInfo.GetFiles();

                    DateFilterParam Param2 = new DateFilterParam();
                    Param2.dataPackageType = WADA_TSDataPackageType.WADA_WHATSAPP_REPAIR_RECOVERY;
                    Param2.temp_folder = TempDir;
                    Param2.backupPath = str_path;
                    List<string> lstStr = new List<string>();
                    List<string> lstWaStr = new List<string>();

                    // exist_msgstore.db becomes the primary message file, paired with wa.db. Every
                    // other file in DBDir, including deleted_msgstore.db and whatever the
                    // decrypter wrote there, is passed as a secondary message file.
                    for (int i = 0; i < mFileInfo.Count(); i++)
                    {
                        tempFile = mFileInfo[i].Name;
                        if (tempFile.Equals(existed_temp_file))
                        {
                            Param2.primary_msg_file_path = Path.Combine(DBDir, existed_temp_file);
                            Param2.primary_wa_file_path = tempDatDBPath2;
                        }
                        else
                        {
                            lstStr.Add(Path.Combine(DBDir, tempFile));
                        }
                    }

                    if (lstStr.Count > 0)
                    {
                        Param2.second_lst_msg_file_path = lstStr;
                    }

                    if (lstWaStr.Count > 0)
                    {
                        Param2.second_lst_wa_file_path = lstWaStr;
                    }

                    // CTSDataPackageSDKWrapper.chatData is read at the end of the method, after
                    // these two calls return.
                    wadaDataPackage.DataFilter(Param2);
                    wadaDataPackage.SetCallback();
                }
                catch (Exception ex)
                {
                    logger.Error("WhatsApp CTSDataPackageSDKWrapper Exception===>" + ex.ToString());
                }
                #endregion
            }
            catch (Exception ex)
            {
                logger.Error("WhatsApp CTSSqliteSDKWapper Exception===>" + ex.Message);
            }

            return CTSDataPackageSDKWrapper.chatData;

        }
        #endregion
        #region SelectAttachmentInfo
        /// <summary>
        /// Selects the shown folder whose title equals titile, or none. The selection is cleared
        /// first, so a title that is not shown leaves SelectedAttachmentInfo null while
        /// AttachmentFiles keeps its last list.
        /// </summary>
        public void SelectAttachmentInfo(string titile)
        {
            SelectedAttachmentInfo = null;
            foreach (var item in AttachmentFolder)
            {
                if (item.Title.Equals(titile))
                {
                    SelectedAttachmentInfo = item;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends the scan totals: SessionNumberTotal as the message count and the nine category
        /// counters as pulled-file counts.
        /// </summary>
        private void GetScanFinishGA()
        {
            _gAManager.AsynSendGAReport("ScanResult", "MessagesResult", SessionNumberTotal.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "WallpaperResult", WallPaperCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "AnimatedGifsResult", AnimatedGifsCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "AudioResult", AudioCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "DocumentsResult", DocumentsCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "ImagesResult", ImagesCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "ProfilePhotosResult", ProfilePhotosCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "StickerResult", StickersCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "VideoResult", VideoCount.ToString());
            _gAManager.AsynSendGAReport("ScanResult", "VoiceNotesResult", VoiceNotesCount.ToString());
        }

        /// <summary>
        /// Syncs one category's ticked-file list with its folder's children: ticked children are
        /// added and the others removed if present. The list is chosen by the folder title, and
        /// other titles change nothing.
        /// </summary>
        private void ChangeSelectedAllCount(AttachmentInfo data)
        {
            if (data.Title == "WallPaper")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        WallpaperSelectCount.Add(item);
                    }
                    else
                    {
                        if (WallpaperSelectCount.Contains(item))
                        {
                            WallpaperSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Animated Gifs")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        AnimatedgifsSelectCount.Add(item);
                    }
                    else
                    {
                        if (AnimatedgifsSelectCount.Contains(item))
                        {
                            AnimatedgifsSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Audio")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        AudioSelectCount.Add(item);
                    }
                    else
                    {
                        if (AudioSelectCount.Contains(item))
                        {
                            AudioSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Documents")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        DocumentsSelectCount.Add(item);
                    }
                    else
                    {
                        if (DocumentsSelectCount.Contains(item))
                        {
                            DocumentsSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Images")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        ImagesSelectCount.Add(item);
                    }
                    else
                    {
                        if (ImagesSelectCount.Contains(item))
                        {
                            ImagesSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Profile Photos")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        ProfilePhotosSelectCount.Add(item);
                    }
                    else
                    {
                        if (ProfilePhotosSelectCount.Contains(item))
                        {
                            ProfilePhotosSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Stickers")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        StickerSelectCount.Add(item);
                    }
                    else
                    {
                        if (StickerSelectCount.Contains(item))
                        {
                            StickerSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Video")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        VideoSelectCount.Add(item);
                    }
                    else
                    {
                        if (VideoSelectCount.Contains(item))
                        {
                            VideoSelectCount.Remove(item);
                        }
                    }
                }
            }
            else if (data.Title == "WhatsApp Voice Notes")
            {
                foreach (var item in data.Children)
                {
                    if (item.IsChecked == true)
                    {
                        VoiceNotesSelectCount.Add(item);
                    }
                    else
                    {
                        if (VoiceNotesSelectCount.Contains(item))
                        {
                            VoiceNotesSelectCount.Remove(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as ChangeSelectedAllCount for a single file, choosing the list by its
        /// parent folder's title.
        /// </summary>
        private void ChangeSelectedOneCount(AttachmentInfo itemOne)
        {
            if (itemOne.Parent.Title == "WallPaper")
            {
                if (itemOne.IsChecked == true)
                {
                    WallpaperSelectCount.Add(itemOne);
                }
                else
                {
                    if (WallpaperSelectCount.Contains(itemOne))
                    {
                        WallpaperSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Animated Gifs")
            {
                if (itemOne.IsChecked == true)
                {
                    AnimatedgifsSelectCount.Add(itemOne);
                }
                else
                {
                    if (AnimatedgifsSelectCount.Contains(itemOne))
                    {
                        AnimatedgifsSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Audio")
            {
                if (itemOne.IsChecked == true)
                {
                    AudioSelectCount.Add(itemOne);
                }
                else
                {
                    if (AudioSelectCount.Contains(itemOne))
                    {
                        AudioSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Documents")
            {
                if (itemOne.IsChecked == true)
                {
                    DocumentsSelectCount.Add(itemOne);
                }
                else
                {
                    if (DocumentsSelectCount.Contains(itemOne))
                    {
                        DocumentsSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Images")
            {
                if (itemOne.IsChecked == true)
                {
                    ImagesSelectCount.Add(itemOne);
                }
                else
                {
                    if (ImagesSelectCount.Contains(itemOne))
                    {
                        ImagesSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Profile Photos")
            {
                if (itemOne.IsChecked == true)
                {
                    ProfilePhotosSelectCount.Add(itemOne);
                }
                else
                {
                    if (ProfilePhotosSelectCount.Contains(itemOne))
                    {
                        ProfilePhotosSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Stickers")
            {
                if (itemOne.IsChecked == true)
                {
                    StickerSelectCount.Add(itemOne);
                }
                else
                {
                    if (StickerSelectCount.Contains(itemOne))
                    {
                        StickerSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Video")
            {
                if (itemOne.IsChecked == true)
                {
                    VideoSelectCount.Add(itemOne);
                }
                else
                {
                    if (VideoSelectCount.Contains(itemOne))
                    {
                        VideoSelectCount.Remove(itemOne);
                    }
                }
            }
            else if (itemOne.Parent.Title == "WhatsApp Voice Notes")
            {
                if (itemOne.IsChecked == true)
                {
                    VoiceNotesSelectCount.Add(itemOne);
                }
                else
                {
                    if (VoiceNotesSelectCount.Contains(itemOne))
                    {
                        VoiceNotesSelectCount.Remove(itemOne);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one export report per group that has any ticked item. The value is the count,
        /// prefixed with "a" when the group checkbox is fully true, so 12 wallpapers with the
        /// category fully ticked send "a12". When WhatsApp_All is true, the total of ticked files
        /// and sessions is sent as well.
        /// </summary>
        private void GetExportGA()
        {
            if (selectedChatsessions.Count > 0)
            {
                if (WhatsApp_dbCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessagesExport", "a" + selectedChatsessions.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessagesExport", selectedChatsessions.Count.ToString());
                }
            }

            if (WallpaperSelectCount.Count > 0)
            {
                if (WhatsApp_WallPaperCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "WallpaperExport", "a" + WallpaperSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "WallpaperExport", WallpaperSelectCount.Count.ToString());
                }
            }

            if (AnimatedgifsSelectCount.Count > 0)
            {
                if (WhatsApp_AnimatedGifsCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "AnimatedgifsExport", "a" + AnimatedgifsSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "AnimatedgifsExport", AnimatedgifsSelectCount.Count.ToString());
                }
            }

            if (AudioSelectCount.Count > 0)
            {
                if (WhatsApp_AudioCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "AudioExport", "a" + AudioSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "AudioExport", AudioSelectCount.Count.ToString());
                }
            }

            if (DocumentsSelectCount.Count > 0)
            {
                if (WhatsApp_DocumentsCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "DocumentsExport", "a" + DocumentsSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "DocumentsExport", DocumentsSelectCount.Count.ToString());
                }
            }

            if (ImagesSelectCount.Count > 0)
            {
                if (WhatsApp_ImagesCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "ImagesExport", "a" + ImagesSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "ImagesExport", ImagesSelectCount.Count.ToString());
                }
            }

            if (ProfilePhotosSelectCount.Count > 0)
            {
                if (WhatsApp_ProfilePhotosCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "ProfilePhotosExport", "a" + ProfilePhotosSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "ProfilePhotosExport", ProfilePhotosSelectCount.Count.ToString());
                }
            }

            if (StickerSelectCount.Count > 0)
            {
                if (WhatsApp_StickersCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "StickerExport", "a" + StickerSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "StickerExport", StickerSelectCount.Count.ToString());
                }
            }

            if (VideoSelectCount.Count > 0)
            {
                if (WhatsApp_VideoCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "VideoExport", "a" + VideoSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "VideoExport", VideoSelectCount.Count.ToString());
                }
            }

            if (VoiceNotesSelectCount.Count > 0)
            {
                if (WhatsApp_VoiceNotesCBState == true)
                {
                    _gAManager.AsynSendGAReport("ExportData", "VoiceNotesExport", "a" + VoiceNotesSelectCount.Count.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("ExportData", "VoiceNotesExport", VoiceNotesSelectCount.Count.ToString());
                }
            }

            if (WhatsApp_All == true)
            {
                int allSelectedCount = selectedFiles.Count + selectedChatsessions.Count;
                if (allSelectedCount > 0)
                {
                    _gAManager.AsynSendGAReport("ExportData", "AllExport", allSelectedCount.ToString());
                }
            }
        }
    }
}
