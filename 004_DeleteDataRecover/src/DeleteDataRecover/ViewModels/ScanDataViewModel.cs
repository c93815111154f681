/*
 * Holds the state behind the scan results screen for an Android device. For contacts, messages,
 * message attachments, call history, pictures, video, audio and documents it keeps a total count,
 * a search count, a check state, a selected state, a bound item collection and a classification
 * object. Every public setter stores its value and raises a change notification under the
 * property's own name, so bound controls refresh. OnActivate resets this state through IntiData,
 * prepares a fresh thumbnail decoder from the config and logs folders under the application
 * directory, and builds the ADB and connection services when the device manager reports a current
 * device. OnViewLoaded then starts progress tracking on a worker thread the first time the view
 * loads after a reset.
 */
using AndroidProc;
using AppService;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.EnhanceImage;
using DeleteDataRecover.Helpers;
using DeleteDataRecover.Models;
using DeleteDataRecover.Service;
using DeleteDataRecover.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TS.UI;
using TS.WebP;
using UltData_Android.Themes.Controls;
using Microsoft.Win32;
using AppService.Core;
using AppService.VVM;
using UltData_Android.Themes.Dialogs;
using AndroidDataNetServer;
using DeleteDataRecover.Properties;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Built in OnActivate from the device manager when a current device is present; if there
        /// is none, it keeps the value it held before.
        /// </summary>
        private ConnectionService _conService;
        /// <summary>
        /// Null until OnActivate, which creates a new decoder on every activation and runs both of
        /// its init calls before IntiData.
        /// </summary>
        thumbnaildecoder.CacheDecoder decoderThumb = null;
        private bool isClickStop;
        /// <summary>
        /// Reset to zero in OnActivate; the file counters below are reset in IntiData instead.
        /// </summary>
        private double totleCacheSize;
        private double getCacheSize;
        /// <summary>
        /// IntiData zeroes pullFileCount and totleFilesCount together in one chained assignment.
        /// </summary>
        private int pullFileCount;
        private int totleFilesCount;

        private bool stopExport;
        private DataExportDialog dialogNo;
        private DataExportDialog dialog;
        private bool startAnalysisPicture;
        private bool getAudioJson;
        private bool getDocumentJson;
        private bool taskIsComplete;
        /// <summary>
        /// IntiData zeroes all three title numbers in one chained assignment.
        /// </summary>
        private int callTitleNumber;
        private int messageTitleNumber;
        private int contactsTitleNumber;
        /// <summary>
        /// Reset to zero in OnActivate, not in IntiData.
        /// </summary>
        private int scanFinishTime;
        /// <summary>
        /// IntiData clears this to false along with taskIsComplete and isUndevice.
        /// </summary>
        private bool isUninitDeviceNetServerApp;
        /// <summary>
        /// One counter for each of nine video container formats; IntiData zeroes all nine in a
        /// single chained assignment.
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
        private int failedTimeOut;
        private int oldPullFileNumber;
        private bool isUndevice;
        private OkMessageDialogCustom okMessageDialog;

        /// <summary>
        /// The setter raises its notification even when the value is unchanged. IntiData sets this
        /// back to true on each reset.
        /// </summary>
        public bool IsCanClickStop
        {
            get { return isCanClickStop; }
            set
            {
                isCanClickStop = value;
                this.NotifyOfPropertyChange("IsCanClickStop");
            }
        }

        /// <summary>
        /// Starts false, and IntiData sets it back to false on each reset.
        /// </summary>
        private bool isShowFilterLater = false;
        public bool IsShowFilterLater
        {
            get { return isShowFilterLater; }
            set
            {
                isShowFilterLater = value;
                this.NotifyOfPropertyChange("IsShowFilterLater");
            }
        }

        private int dialogExportCount = 0;
        public int DialogExportCount
        {
            get { return dialogExportCount; }
            set
            {
                dialogExportCount = value;
                this.NotifyOfPropertyChange("DialogExportCount");
            }
        }

        private double exportValue;
        public double ExportValue
        {
            get { return exportValue; }
            set
            {
                exportValue = value;
                this.NotifyOfPropertyChange("ExportValue");
            }
        }

        private int firstSelectedTbTyle = 0;
        /// <summary>
        /// Used as a running count. The CurrentTbSelectedInfoType setter adds one on every
        /// assignment, and OnActivate sets it back to zero.
        /// </summary>
        public int FirstSelectedTbType
        {
            get { return firstSelectedTbTyle; }
            set
            {
                firstSelectedTbTyle = value;
                this.NotifyOfPropertyChange("FirstSelectedTbType");
            }
        }

        private bool isClickSearch;
        public bool IsClickSearch
        {
            get
            {
                return isClickSearch;
            }
            set
            {
                isClickSearch = value;
                this.NotifyOfPropertyChange("IsClickSearch");
            }
        }

        /// <summary>
        /// Starts false, and IntiData sets it false again on every reset.
        /// </summary>
        private bool isScaningComplete = false;
        public bool IsScaningComplete
        {
            get
            {
                return isScaningComplete;
            }
            set
            {
                isScaningComplete = value;
                this.NotifyOfPropertyChange("IsScaningComplete");
            }
        }

        private bool isSearchKey;
        public bool IsSearchKey
        {
            get
            {
                return isSearchKey;
            }
            set
            {
                isSearchKey = value;
                this.NotifyOfPropertyChange("IsSearchKey");
            }
        }

        /// <summary>
        /// Starts false. The manager is created once with the view model, and OnActivate does not
        /// replace it.
        /// </summary>
        private bool isOpenEnhancedImage = false;
        private EnhancedImageManager enhancedImageManager = new EnhancedImageManager();

        /// <summary>
        /// Set to true as the last step of OnActivate, after the device services are built.
        /// </summary>
        private bool isActivate = false;

        /// <summary>
        /// Starts empty with the view model; neither OnActivate nor IntiData empties it.
        /// </summary>
        private List<MoreDataFileInfo> failedDataFile = new List<MoreDataFileInfo>();
        private bool isTryAgain = false;
        private int visibCount = 0;

        /// <summary>
        /// OnActivate clears this first and fills it only when a current device exists, in the form
        /// manufacturer(model).
        /// </summary>
        public string DeviceModel
        {
            get
            {
                return deviceModel;
            }
            set
            {
                deviceModel = value;
                NotifyOfPropertyChange("DeviceModel");
            }
        }

        /// <summary>
        /// Starts at 0.01 rather than zero, and IntiData restores that same value on each reset.
        /// </summary>
        double valueProgress = 0.01;
        public double ValueProgress
        {
            get
            {
                return valueProgress;
            }
            set
            {
                valueProgress = value;
                NotifyOfPropertyChange("ValueProgress");
            }
        }

        private int timeValue = 0;
        public int TimeValue
        {
            get { return timeValue; }
            set
            {
                timeValue = value;
                NotifyOfPropertyChange("TimeValue");
            }
        }

        /// <summary>
        /// OnActivate sets this to 300 seconds, the same figure it stores in countTrueTime.
        /// </summary>
        private TimeSpan remainTime;
        public TimeSpan RemainTime
        {
            get { return remainTime; }
            set
            {
                remainTime = value;
                NotifyOfPropertyChange("RemainTime");
            }
        }


        /// <summary>
        /// Each category pairs a CountTotal with a SearchCountTotal. IntiData zeroes both members
        /// of every pair.
        /// </summary>
        int contactsCountTotal = 0;
        public int ContactsCountTotal
        {
            get
            {
                return contactsCountTotal;
            }
            set
            {
                contactsCountTotal = value;
                this.NotifyOfPropertyChange("ContactsCountTotal");
            }
        }

        int contactsSearchCountTotal = 0;
        public int ContactsSearchCountTotal
        {
            get
            {
                return contactsSearchCountTotal;
            }
            set
            {
                contactsSearchCountTotal = value;
                this.NotifyOfPropertyChange("ContactsSearchCountTotal");
            }
        }

        /// <summary>
        /// A Nullable&lt;bool&gt; can hold true, false or null. IntiData resets the check state of
        /// every category, and of all data, to false.
        /// </summary>
        public Nullable<bool> ContactsCheckState
        {
            get
            {
                return contactsCheckState;
            }
            set
            {
                contactsCheckState = value;
                NotifyOfPropertyChange("ContactsCheckState");
            }
        }

        /// <summary>
        /// Selected states are tracked separately from check states. IntiData sets all eight of
        /// them to false.
        /// </summary>
        public Nullable<bool> ContactsSelectedState
        {
            get { return contactsSelectedState; }
            set
            {
                contactsSelectedState = value;
                NotifyOfPropertyChange("ContactsSelectedState");
            }
        }

        int messageCountTotal = 0;
        public int MessageCountTotal
        {
            get
            {
                return messageCountTotal;
            }
            set
            {
                messageCountTotal = value;
                this.NotifyOfPropertyChange("MessageCountTotal");
            }
        }
        int messageSearchCountTotal = 0;
        public int MessageSearchCountTotal
        {
            get
            {
                return messageSearchCountTotal;
            }
            set
            {
                messageSearchCountTotal = value;
                this.NotifyOfPropertyChange("MessageSearchCountTotal");
            }
        }

        public Nullable<bool> MessageCheckState
        {
            get
            {
                return messageCheckState;
            }
            set
            {
                messageCheckState = value;
                NotifyOfPropertyChange("MessageCheckState");
            }
        }

        public Nullable<bool> MessageSelectedState
        {
            get { return messageSelectedState; }
            set
            {
                messageSelectedState = value;
                NotifyOfPropertyChange("MessageSelectedState");
            }
        }

        int messageFileCountTotal = 0;
        public int MessageFileCountTotal
        {
            get
            {
                return messageFileCountTotal;
            }
            set
            {
                messageFileCountTotal = value;
                this.NotifyOfPropertyChange("MessageFileCountTotal");
            }
        }
        int messageFileSearchCountTotal = 0;
        public int MessageFileSearchCountTotal
        {
            get
            {
                return messageFileSearchCountTotal;
            }
            set
            {
                messageFileSearchCountTotal = value;
                this.NotifyOfPropertyChange("MessageFileSearchCountTotal");
            }
        }

        public Nullable<bool> MessageFileCheckState
        {
            get
            {
                return messageFileCheckState;
            }
            set
            {
                messageFileCheckState = value;
                NotifyOfPropertyChange("MessageFileCheckState");
            }
        }

        public Nullable<bool> MessageFileSelectedState
        {
            get { return messageFileSelectedState; }
            set
            {
                messageFileSelectedState = value;
                NotifyOfPropertyChange("MessageFileSelectedState");
            }
        }

        int callHistoryCountTotal = 0;
        public int CallHistoryCountTotal
        {
            get
            {
                return callHistoryCountTotal;
            }
            set
            {
                callHistoryCountTotal = value;
                this.NotifyOfPropertyChange("CallHistoryCountTotal");
            }
        }

        int callHistorySearchCountTotal = 0;
        public int CallHistorySearchCountTotal
        {
            get
            {
                return callHistorySearchCountTotal;
            }
            set
            {
                callHistorySearchCountTotal = value;
                this.NotifyOfPropertyChange("CallHistorySearchCountTotal");
            }
        }

        public Nullable<bool> CallHistoryCheckState
        {
            get
            {
                return callHistoryCheckState;
            }
            set
            {
                callHistoryCheckState = value;
                NotifyOfPropertyChange("CallHistoryCheckState");
            }
        }

        public Nullable<bool> CallHistorySelectedState
        {
            get { return callHistorySelectedState; }
            set
            {
                callHistorySelectedState = value;
                NotifyOfPropertyChange("CallHistorySelectedState");
            }
        }

        int pictureCountTotal = 0;

        public int PictureCountTotal
        {
            get
            {
                return pictureCountTotal;
            }
            set
            {
                pictureCountTotal = value;
                this.NotifyOfPropertyChange("PictureCountTotal");
            }
        }
        int pictureSearchCountTotal = 0;
        public int PictureSearchCountTotal
        {
            get
            {
                return pictureSearchCountTotal;
            }
            set
            {
                pictureSearchCountTotal = value;
                this.NotifyOfPropertyChange("PictureSearchCountTotal");
            }
        }

        public Nullable<bool> PictureCheckState
        {
            get
            {
                return pictureCheckState;
            }
            set
            {
                pictureCheckState = value;
                NotifyOfPropertyChange("PictureCheckState");
            }
        }

        public Nullable<bool> PictureSelectedState
        {
            get { return pictureSelectedState; }
            set
            {
                pictureSelectedState = value;
                NotifyOfPropertyChange("PictureSelectedState");
            }
        }

        int videoCountTotal = 0;

        public int VideoCountTotal
        {
            get
            {
                return videoCountTotal;
            }
            set
            {
                videoCountTotal = value;
                this.NotifyOfPropertyChange("VideoCountTotal");
            }
        }
        int videoSearchCountTotal = 0;
        public int VideoSearchCountTotal
        {
            get
            {
                return videoSearchCountTotal;
            }
            set
            {
                videoSearchCountTotal = value;
                this.NotifyOfPropertyChange("VideoSearchCountTotal");
            }
        }

        public Nullable<bool> VideoCheckState
        {
            get
            {
                return videoCheckState;
            }
            set
            {
                videoCheckState = value;
                NotifyOfPropertyChange("VideoCheckState");
            }
        }

        public Nullable<bool> VideoSelectedState
        {
            get { return videoSelectedState; }
            set
            {
                videoSelectedState = value;
                NotifyOfPropertyChange("VideoSelectedState");
            }
        }

        int audioCountTotal = 0;

        public int AudioCountTotal
        {
            get
            {
                return audioCountTotal;
            }
            set
            {
                audioCountTotal = value;
                this.NotifyOfPropertyChange("AudioCountTotal");
            }
        }
        int audioSearchCountTotal = 0;
        public int AudioSearchCountTotal
        {
            get
            {
                return audioSearchCountTotal;
            }
            set
            {
                audioSearchCountTotal = value;
                this.NotifyOfPropertyChange("AudioSearchCountTotal");
            }
        }

        public Nullable<bool> AudioCheckState
        {
            get
            {
                return audioCheckState;
            }
            set
            {
                audioCheckState = value;
                NotifyOfPropertyChange("AudioCheckState");
            }
        }

        public Nullable<bool> AudioSelectedState
        {
            get { return audioSelectedState; }
            set
            {
                audioSelectedState = value;
                NotifyOfPropertyChange("AudioSelectedState");
            }
        }

        int documentCountTotal = 0;

        public int DocumentCountTotal
        {
            get
            {
                return documentCountTotal;
            }
            set
            {
                documentCountTotal = value;
                this.NotifyOfPropertyChange("DocumentCountTotal");
            }
        }
        int documentSearchCountTotal = 0;
        public int DocumentSearchCountTotal
        {
            get
            {
                return documentSearchCountTotal;
            }
            set
            {
                documentSearchCountTotal = value;
                this.NotifyOfPropertyChange("DocumentSearchCountTotal");
            }
        }

        public Nullable<bool> DocumentCheckState
        {
            get
            {
                return documentCheckState;
            }
            set
            {
                documentCheckState = value;
                NotifyOfPropertyChange("DocumentCheckState");
            }
        }

        public Nullable<bool> DocumentSelectedState
        {
            get { return documentSelectedState; }
            set
            {
                documentSelectedState = value;
                NotifyOfPropertyChange("DocumentSelectedState");
            }
        }

        /// <summary>
        /// IntiData sets this to zero after it zeroes the per-category pairs.
        /// </summary>
        int allDataCountTotal = 0;
        public int AllDataCountTotal
        {
            get
            {
                return allDataCountTotal;
            }
            set
            {
                allDataCountTotal = value;
                NotifyOfPropertyChange("AllDataCountTotal");
            }
        }

        /// <summary>
        /// This is the first check state that IntiData resets.
        /// </summary>
        public Nullable<bool> AllDataCheckState
        {
            get { return allDataCheckState; }
            set
            {
                allDataCheckState = value;
                NotifyOfPropertyChange("AllDataCheckState");
            }
        }

        int currentTbSelectedInfoType;

        /// <summary>
        /// Selecting a tab changes this type and also advances FirstSelectedTbType.
        /// </summary>
        public int CurrentTbSelectedInfoType
        {
            get { return currentTbSelectedInfoType; }
            set
            {
                currentTbSelectedInfoType = value;
                // This runs before this property's own notification, so listeners of
                // FirstSelectedTbType hear first. After OnActivate zeroes the counter, two
                // assignments leave it at 2, even when both assign the same type.
                FirstSelectedTbType = FirstSelectedTbType + 1;
                this.NotifyOfPropertyChange("CurrentTbSelectedInfoType");
            }
        }

        public string CurrentComboxType
        {
            get { return currentComboxType; }
            set
            {
                currentComboxType = value;
                this.NotifyOfPropertyChange("CurrentComboxType");
            }
        }

        public string SearchKeyword
        {
            get { return searchKeyword; }
            set
            {
                searchKeyword = value;
                this.NotifyOfPropertyChange("SearchKeyword");
            }
        }

        /// <summary>
        /// Collection setters replace the whole collection and notify. The matching Classification
        /// properties are read-only.
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> PictureInfoFiles
        {
            get { return pictureInfoFiles; }
            set
            {
                pictureInfoFiles = value;
                this.NotifyOfPropertyChange("PictureInfoFiles");
            }
        }

        /// <summary>
        /// Exposes its field through a getter only, so no change notification is raised for it.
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
                this.NotifyOfPropertyChange("VideoInfoFiles");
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
                this.NotifyOfPropertyChange("AudioInfoFiles");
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
                this.NotifyOfPropertyChange("DocumentInfoFiles");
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
                this.NotifyOfPropertyChange("CallHistoryInfoFiles");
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
                this.NotifyOfPropertyChange("ContactsInfoFiles");
            }
        }

        public DataFileClassification ContactsClassification
        {
            get { return contactsClassification; }
        }

        MoreDataFileInfo selectedContactsInfo;
        public MoreDataFileInfo SelectedContactsInfo
        {
            get { return selectedContactsInfo; }
            set
            {
                selectedContactsInfo = value;
                this.NotifyOfPropertyChange("SelectedContactsInfo");
            }
        }

        public AsyncObservableCollection<MoreDataFileInfo> MessageInfoFiles
        {
            get
            {
                return messageInfoFiles;
            }
            set
            {
                messageInfoFiles = value;
                this.NotifyOfPropertyChange("MessageInfoFiles");
            }
        }

        /// <summary>
        /// The SelectedMessageInfo setter fills this from the selected message's MessageMember.
        /// </summary>
        public string MessageMemberDetail
        {
            get
            {
                return messageMemberDetail;
            }
            set
            {
                messageMemberDetail = value;
                this.NotifyOfPropertyChange("MessageMemberDetail");
            }
        }

        MoreDataFileInfo selectedMessageInfo;
        /// <summary>
        /// Selecting a message also loads its member detail and chat lines for the detail pane.
        /// </summary>
        public MoreDataFileInfo SelectedMessageInfo
        {
            get { return selectedMessageInfo; }
            set
            {
                selectedMessageInfo = value;
                // A null selection, or one with no ChatMessageDetail, leaves MessageMemberDetail
                // and ItemMessage as they were for the previous selection.
                if (value != null)
                {
                    if (value.ChatMessageDetail != null)
                    {
                        try
                        {
                            MessageMemberDetail = value.MessageMember;
                            // Wraps the detail list in a new collection. If this throws, the catch
                            // clears ItemMessage to null, while MessageMemberDetail keeps the
                            // value just assigned.
                            ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>(value.ChatMessageDetail);
                        }
                        catch (Exception)
                        {
                            ItemMessage = null;
                        }
                    }
                }
                // Notifies only after MessageMemberDetail and ItemMessage are updated, so handlers
                // of this property see the new details.
                this.NotifyOfPropertyChange("SelectedMessageInfo");
            }
        }

        /// <summary>
        /// SelectedMessageInfo sets this when it picks a message that has details, or sets it to
        /// null if building the collection throws.
        /// </summary>
        public AsyncObservableCollection<SelecteMessageDetail> ItemMessage
        {
            get { return itemMessage; }
            set
            {
                itemMessage = value;
                this.NotifyOfPropertyChange("ItemMessage");
            }
        }

        public DataFileClassification MessageClassification
        {
            get { return messageClassification; }
        }

        public AsyncObservableCollection<MoreDataFileInfo> MessageFileInfoFiles
        {
            get
            {
                return messageFileInfoFiles;
            }
            set
            {
                messageFileInfoFiles = value;
                this.NotifyOfPropertyChange("MessageFileInfoFiles");
            }
        }

        public DataFileClassification MessageFileClassification
        {
            get { return messageFileClassification; }
        }

        /// <summary>
        /// Unlike the per-category classifications, this one can be replaced and raises a
        /// notification.
        /// </summary>
        public DataFileClassification SearchClassification
        {
            get { return searchClassification; }
            set
            {
                searchClassification = value;
                this.NotifyOfPropertyChange("SearchClassification");
            }
        }

        Task analysisDataTask = null;
        CancellationTokenSource analysisDataCts = null;
        CancellationToken analysisDataToken;

        /// <summary>
        /// Starts progress tracking once after a reset, without holding up the view's load.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            // The check and clear of isFirstLoad and the ChangeProgress call run on a worker
            // thread rather than the caller's thread. base.OnViewLoaded runs without waiting for
            // them.
            Task.Factory.StartNew(() =>
            {
                // IntiData sets isFirstLoad back to true. So after each reset the next load
                // triggers ChangeProgress again, and later loads without a reset skip it.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    this.ChangeProgress();
                }
            });
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Prepares the screen for a new scan: clears timers, paths and counters, sets up thumbnail
        /// decoding, then attaches to the current device.
        /// </summary>
        public override void OnActivate()
        {
            // Broadcasts false on the RefreshDevice message channel before any local state is
            // reset.
            AppService.Messenger.Messenger.Default.Send<bool>(false, AppService.Message2.CommonMessageType.RefreshDevice);
            DeviceModel = string.Empty;
            // Sets both the remaining-time display and countTrueTime to 300 seconds.
            RemainTime = TimeSpan.FromSeconds(300);
            this.scanFinishTime = 0;
            totleCacheSize = 0;

            FirstSelectedTbType = 0;
            this.countTrueTime = 300;
            // The path lists are cleared in place, so any code that holds these same list
            // instances sees them empty.
            availablePaths.Clear();
            localSavePaths.Clear();

            sdPathList.Clear();

            var oldCont = PictureInfoFiles.Count;
            // A new decoder is created on every activation, and both of its init calls run before
            // IntiData.
            decoderThumb = new thumbnaildecoder.CacheDecoder();

            // Passes the config folder, the logs folder and the config folder again, all under the
            // application's base directory. The returned value is written to the log, and
            // activation continues whatever it is.
            var err = decoderThumb.AndroidFilePathInit(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
            logger.Info($"AndroidFilePathInit result===>{err}");

            // Prepares the FFmpeg-based thumbnailer from the same config and logs folders.
            decoderThumb.InitFFmpegThumbnailer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));

            // Resets counters and flags before base.OnActivate runs, so the base class and the
            // bindings start from cleared values.
            IntiData();

            base.OnActivate();

            // With no device manager or no current device, DeviceModel stays empty, and
            // _adbService and _conService keep their earlier values.
            if (_deviceManager != null && _deviceManager.CurrentDevice != null)
            {
                // For manufacturer M and model X this yields "M(X)".
                DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                var device = _deviceManager.CurrentDevice;
                // Both services are rebuilt for the current device on each activation.
                _adbService = new AdbService(device);
                this._conService = new ConnectionService(_deviceManager);
                if (device != null)
                {
                    logger.Info(string.Format("device info status:{0} serial:{1} model:{2} Manufacture:{3} OSVer:{4} name:{5}", device.Status, device.Serial, device.Model, device.Manufacture, device.OSVersion, device.Name));
                    // The device serial is stored as scanSearilKey.
                    this.scanSearilKey = device.Serial;
                }
            }
            // Set even when no current device was found.
            isActivate = true;
        }

        /// <summary>
        /// Returns the screen to its pre-scan state. It clears the progress and stop flags, zeroes
        /// every count, unchecks and deselects every category, and re-arms the first-load step. It
        /// does not empty the item collections or the path lists; OnActivate clears the path lists
        /// itself.
        /// </summary>
        private void IntiData()
        {
            startAnalysisPicture = false;
            this.IsScaningComplete = false;
            IsShowFilterLater = false;
            // Stop counts as not clicked, and the stop control is enabled again.
            this.isClickStop = false;
            IsCanClickStop = true;
            this.IsSearchKey = false;
            // Progress restarts at 0.01, matching the field's initial value.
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
            // In this chained assignment getDocumentJson is set first, then getAudioJson takes the
            // same false.
            this.getAudioJson = this.getDocumentJson = false;

            // Each chained pair assigns the search total first and then the total, so both setters
            // run and raise their notifications.
            ContactsCountTotal = ContactsSearchCountTotal = 0;
            MessageCountTotal = MessageSearchCountTotal = 0;
            MessageFileCountTotal = MessageFileSearchCountTotal = 0;
            CallHistoryCountTotal = CallHistorySearchCountTotal = 0;
            PictureCountTotal = PictureSearchCountTotal = 0;
            VideoCountTotal = VideoSearchCountTotal = 0;
            AudioCountTotal = AudioSearchCountTotal = 0;
            DocumentCountTotal = DocumentSearchCountTotal = 0;
            // The file pull counters restart from zero.
            pullFileCount = totleFilesCount = 0;

            AllDataCountTotal = 0;

            contactsTitleNumber = callTitleNumber = messageTitleNumber = 0;
            this.taskIsComplete = isUninitDeviceNetServerApp = isUndevice = false;

            // Re-arms OnViewLoaded so that the next load calls ChangeProgress again.
            this.isFirstLoad = true;
            // All nine per-format video counters restart at zero.
            aviTempCount = flvTempCount = mkvTempCount = movTempCount = mp4TempCount =
              swfTempCount = vobTempCount = webmTempCount = wmvTempCount = 0;
            // Clears trimKeyWord; SearchKeyword itself is not reset here.
            this.trimKeyWord = string.Empty;
            // Set back to true on each reset.
            callPicVideoBack = true;
        }
    }
}
