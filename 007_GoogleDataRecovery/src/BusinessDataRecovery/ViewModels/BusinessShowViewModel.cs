/*
 * Holds the screen state for recovering WhatsApp Business media from an Android device. It keeps
 * the same set of bindable values for each of ten media categories (a total, a search total, a
 * check state, a selected state, an item collection and a classification), and resets all of them
 * each time the screen is activated. OnActivate runs first: it sends false on the
 * HomeEnableMessage channel, creates and initializes the thumbnail decoder on the calling thread,
 * and calls IntiData to clear every counter and flag and register the on-device source folders. It
 * then builds AdbService and ConnectionService from the current device. OnViewLoaded later starts
 * ChangeProgress once per activation on a background task, guarded by the isFirstLoad flag that
 * IntiData sets. Helper methods place the local temp folders on the disk with the most free space,
 * refuse work that would leave less than 5 MB free, and report when both the new and old media
 * roots hold files.
 */
#region Using
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using DeleteDataRecover.Helper;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using UltData_Android.Themes.Controls;
using TSADB = AndroidProc.AdbService;
using TempInfoHelper = BusinessDataRecovery.Helper.TempInfoHelper;
using DiskHelper = BusinessDataRecovery.Helper.DiskHelper;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
#endregion
namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Newer media root inside the package's Android/media folder. Each source registered in
        /// InitAttachSource gets one subfolder here, and HasMediaOnTwoPath lists this root before
        /// the old one.
        /// </summary>
        private const string NEW_PATH = "/sdcard/Android/media/com.whatsapp.w4b/WhatsApp Business/Media/";
        /// <summary>
        /// Older media root at the top of shared storage. Every source in InitAttachSource lists
        /// its folder under this root second, after the NEW_PATH folder.
        /// </summary>
        private const string OLD_PATH = "/sdcard/WhatsApp Business/Media/";
        /// <summary>
        /// Recreated from _deviceManager on each activation that finds a current device. When there
        /// is no device it keeps whatever value it already had.
        /// </summary>
        private ConnectionService _conService;
        #region 私有变量
        private CancellationToken analysisDataToken;
        #endregion

        #region 属性

        /// <summary>
        /// Cleared by HasEnoughDisk when space runs short, so the stop control is disabled once a
        /// scan has been halted for lack of disk. IntiData sets it back to true.
        /// </summary>
        public bool IsCanClickStop
        {
            get
            {
                return isCanClickStop;
            }
            set
            {
                isCanClickStop = value;
                NotifyOfPropertyChange(() => IsCanClickStop);
            }
        }

        /// <summary>
        /// Like every property here, the setter raises NotifyOfPropertyChange on each assignment,
        /// even when the value does not change.
        /// </summary>
        public int DialogExportCount
        {
            get
            {
                return dialogExportCount;
            }
            set
            {
                dialogExportCount = value;
                NotifyOfPropertyChange(() => DialogExportCount);
            }
        }
        /// <summary>
        /// Backing field for ExportValue. Nothing in these members sets it, so it keeps the default
        /// 0.0 until other code assigns it.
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
                NotifyOfPropertyChange(() => ExportValue);
            }
        }

        /// <summary>
        /// Acts as a counter, not a type. OnActivate resets it to 0, and every assignment to
        /// CurrentTbSelectedInfoType adds one to it.
        /// </summary>
        public int FirstSelectedTbType
        {
            get
            {
                return firstSelectedTbTyle;
            }
            set
            {
                firstSelectedTbTyle = value;
                NotifyOfPropertyChange(() => FirstSelectedTbType);
            }
        }

        /// <summary>
        /// Nothing in these members sets it. Its value comes only from bindings or other members of
        /// the partial class.
        /// </summary>
        public bool IsClickSearch
        {
            get
            {
                return isClickSearch;
            }
            set
            {
                isClickSearch = value;
                NotifyOfPropertyChange(() => IsClickSearch);
            }
        }

        /// <summary>
        /// IntiData sets it to false at each activation, so a previous scan's finished state does
        /// not carry over to the next device.
        /// </summary>
        public bool IsScaningComplete
        {
            get
            {
                return isScaningComplete;
            }
            set
            {
                isScaningComplete = value;
                NotifyOfPropertyChange(() => IsScaningComplete);
            }

        }

        /// <summary>
        /// Reset to false by IntiData together with the other per-scan flags.
        /// </summary>
        public bool IsSearchKey
        {
            get { return isSearchKey; }
            set
            {
                isSearchKey = value;
                NotifyOfPropertyChange(() => IsSearchKey);
            }
        }
        /// <summary>
        /// OnActivate first clears it and then sets it to "Manufacture(Model)" from the current
        /// device. For example, a device reporting manufacturer Acme and model X1 shows "Acme(X1)".
        /// With no device it stays empty.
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
                NotifyOfPropertyChange(() => DeviceModel);
            }
        }
        /// <summary>
        /// IntiData starts it at 1 rather than 0.
        /// </summary>
        public double ValueProgress
        {
            get
            {
                return valueProgress;
            }
            set
            {
                valueProgress = value;
                NotifyOfPropertyChange(() => ValueProgress);
            }
        }
        /// <summary>
        /// Nothing in these members assigns it.
        /// </summary>
        public int TimeValue
        {
            get
            {
                return timeValue;
            }
            set
            {
                timeValue = value;
                NotifyOfPropertyChange(() => TimeValue);
            }
        }
        /// <summary>
        /// OnActivate sets it to a 300-second span (five minutes). The countTrueTime field gets the
        /// same 300 as a plain integer.
        /// </summary>
        private TimeSpan remainTime;
        public TimeSpan RemainTime
        {
            get
            {
                return remainTime;
            }
            set
            {
                remainTime = value;
                NotifyOfPropertyChange(() => RemainTime);
            }
        }


        /********************** 壁纸总数 ******/
        public int WallPaperCountTotal
        {
            // The wallpaper group below sets the pattern for every category: a total, a search
            // total, a check state and a selected state, all cleared by IntiData.
            get
            {
                return wallPaperCountTotal;
            }
            set
            {
                wallPaperCountTotal = value;
                NotifyOfPropertyChange(() => WallPaperCountTotal);
            }
        }

        /// <summary>
        /// IntiData clears it in the same chained assignment as WallPaperCountTotal, so the two
        /// totals always restart together.
        /// </summary>
        public int WallPaperSearchCountTotal
        {
            get
            {
                return wallPaperSearchCountTotal;
            }
            set
            {
                wallPaperSearchCountTotal = value;
                NotifyOfPropertyChange(() => WallPaperSearchCountTotal);
            }
        }
        /// <summary>
        /// Nullable so a three-state checkbox can bind to it. IntiData resets it to false, never to
        /// null.
        /// </summary>
        public bool? WallPaperCheckState
        {
            get
            {
                return wallPaperCheckState;
            }
            set
            {
                wallPaperCheckState = value;
                NotifyOfPropertyChange(() => WallPaperCheckState);
            }
        }
        /// <summary>
        /// Kept separate from WallPaperCheckState. IntiData resets both to false independently.
        /// </summary>
        public bool? WallPaperSelectedState
        {
            get
            {
                return wallPaperSelectedState;
            }
            set
            {
                wallPaperSelectedState = value;
                NotifyOfPropertyChange(() => WallPaperSelectedState);
            }
        }

        /*********************** 动图 ***************/

        public int AnimatedGifsCountTotal
        {
            get
            {
                return animatedGifsCountTotal;
            }
            set
            {
                animatedGifsCountTotal = value;
                NotifyOfPropertyChange(() => AnimatedGifsCountTotal);
            }
        }

        /// <summary>
        /// Same pattern as the wallpaper search total. It is zeroed in the same chained assignment
        /// as AnimatedGifsCountTotal.
        /// </summary>
        public int AnimatedGifsSearchCountTotal
        {
            get
            {
                return animatedGifsSearchCountTotal;
            }
            set
            {
                animatedGifsSearchCountTotal = value;
                NotifyOfPropertyChange(() => AnimatedGifsSearchCountTotal);
            }
        }
        /// <summary>
        /// Nullable check state for the animated GIF category. IntiData resets it to false.
        /// </summary>
        public bool? AnimatedGifsCheckState
        {
            get
            {
                return animatedGifsCheckState;
            }
            set
            {
                animatedGifsCheckState = value;
                NotifyOfPropertyChange(() => AnimatedGifsCheckState);
            }
        }
        /// <summary>
        /// Selected state for animated GIFs. IntiData resets it to false alongside the other
        /// categories.
        /// </summary>
        public bool? AnimatedGifsSelectedState
        {
            get
            {
                return animatedGifsSelectedState;
            }
            set
            {
                animatedGifsSelectedState = value;
                NotifyOfPropertyChange(() => AnimatedGifsSelectedState);
            }
        }

        /************************** 相片 ****************************/
        public int ImagesCountTotal
        {
            get
            {
                return imagesCountTotal;
            }
            set
            {
                imagesCountTotal = value;
                NotifyOfPropertyChange(() => ImagesCountTotal);
            }
        }

        /// <summary>
        /// Search total for images. It is cleared together with ImagesCountTotal.
        /// </summary>
        public int ImagesSearchCountTotal
        {
            get
            {
                return imagesSearchCountTotal;
            }
            set
            {
                imagesSearchCountTotal = value;
                NotifyOfPropertyChange(() => ImagesSearchCountTotal);
            }
        }
        /// <summary>
        /// Three-state check value for images. It starts false after IntiData.
        /// </summary>
        public bool? ImagesCheckState
        {
            get
            {
                return imagesCheckState;
            }
            set
            {
                imagesCheckState = value;
                NotifyOfPropertyChange(() => ImagesCheckState);
            }
        }
        /// <summary>
        /// Selected state for images. It starts false after IntiData.
        /// </summary>
        public bool? ImagesSelectedState
        {
            get
            {
                return imagesSelectedState;
            }
            set
            {
                imagesSelectedState = value;
                NotifyOfPropertyChange(() => ImagesSelectedState);
            }
        }

        /******************** 头像 ************/
        public int ProfilePhotosCountTotal
        {
            get
            {
                return profilePhotosCountTotal;
            }
            set
            {
                profilePhotosCountTotal = value;
                NotifyOfPropertyChange(() => ProfilePhotosCountTotal);
            }
        }

        /// <summary>
        /// Search total for profile photos. It is reset together with the main total.
        /// </summary>
        public int ProfilePhotosSearchCountTotal
        {
            get
            {
                return profilePhotosSearchCountTotal;
            }
            set
            {
                profilePhotosSearchCountTotal = value;
                NotifyOfPropertyChange(() => ProfilePhotosSearchCountTotal);
            }
        }

        /// <summary>
        /// Check state for profile photos. IntiData resets it to false.
        /// </summary>
        public bool? ProfilePhotosCheckState
        {
            get
            {
                return profilePhotosCheckState;
            }
            set
            {
                profilePhotosCheckState = value;
                NotifyOfPropertyChange(() => ProfilePhotosCheckState);
            }
        }
        /// <summary>
        /// Selected state for profile photos. IntiData resets it to false.
        /// </summary>
        public bool? ProfilePhotosSelectedState
        {
            get
            {
                return profilePhotosSelectedState;
            }
            set
            {
                profilePhotosSelectedState = value;
                NotifyOfPropertyChange(() => ProfilePhotosSelectedState);
            }
        }

        /**************  WABQuickReplyAttachments ******************/

        public int ReplyAttachmentsCountTotal
        {
            get
            {
                return replyAttachmentsCountTotal;
            }
            set
            {
                replyAttachmentsCountTotal = value;
                NotifyOfPropertyChange(() => ReplyAttachmentsCountTotal);
            }
        }


        /// <summary>
        /// Search total for quick reply attachments. It is reset together with
        /// ReplyAttachmentsCountTotal.
        /// </summary>
        public int ReplyAttachmentsSearchCountTotal
        {
            get
            {
                return replyAttachmentsSearchCountTotal;
            }
            set
            {
                replyAttachmentsSearchCountTotal = value;
                NotifyOfPropertyChange(() => ReplyAttachmentsSearchCountTotal);
            }
        }

        /// <summary>
        /// Check state for the quick reply attachment category. It is false after IntiData.
        /// </summary>
        public bool? ReplyAttachmentsCheckState
        {
            get
            {
                return replyAttachmentsCheckState;
            }
            set
            {
                replyAttachmentsCheckState = value;
                NotifyOfPropertyChange(() => ReplyAttachmentsCheckState);
            }
        }
        /// <summary>
        /// Selected state for quick reply attachments. It is false after IntiData.
        /// </summary>
        public bool? ReplyAttachmentsSelectedState
        {
            get
            {
                return replyAttachmentsSelectedState;
            }
            set
            {
                replyAttachmentsSelectedState = value;
                NotifyOfPropertyChange(() => ReplyAttachmentsSelectedState);
            }
        }

        /***************** WABVideo ******************************/

        public int VideoCountTotal
        {
            get
            {
                return videoCountTotal;
            }
            set
            {
                videoCountTotal = value;
                NotifyOfPropertyChange(() => VideoCountTotal);
            }
        }

        /// <summary>
        /// Search total for video. It is cleared together with VideoCountTotal.
        /// </summary>
        public int VideoSearchCountTotal
        {
            get
            {
                return videoSearchCountTotal;
            }
            set
            {
                videoSearchCountTotal = value;
                NotifyOfPropertyChange(() => VideoSearchCountTotal);
            }
        }
        /// <summary>
        /// Check state for video. It is false after IntiData.
        /// </summary>
        public bool? VideoCheckState
        {
            get
            {
                return videoCheckState;
            }
            set
            {
                videoCheckState = value;
                NotifyOfPropertyChange(() => VideoCheckState);
            }
        }
        /// <summary>
        /// Selected state for video. It is false after IntiData.
        /// </summary>
        public bool? VideoSelectedState
        {
            get
            {
                return videoSelectedState;
            }
            set
            {
                videoSelectedState = value;
                NotifyOfPropertyChange(() => VideoSelectedState);
            }
        }


        /***********  WABAudio ********************/

        public int AudioCountTotal
        {
            get
            {
                return audioCountTotal;
            }
            set
            {
                audioCountTotal = value;
                NotifyOfPropertyChange(() => AudioCountTotal);
            }
        }

        /// <summary>
        /// Search total for audio. It is cleared together with AudioCountTotal.
        /// </summary>
        public int AudioSearchCountTotal
        {
            get
            {
                return audioSearchCountTotal;
            }
            set
            {
                audioSearchCountTotal = value;
                NotifyOfPropertyChange(() => AudioSearchCountTotal);
            }
        }
        /// <summary>
        /// Check state for audio. It is false after IntiData.
        /// </summary>
        public bool? AudioCheckState
        {
            get
            {
                return audioCheckState;
            }
            set
            {
                audioCheckState = value;
                NotifyOfPropertyChange(() => AudioCheckState);
            }
        }
        /// <summary>
        /// Selected state for audio. It is false after IntiData.
        /// </summary>
        public bool? AudioSelectedState
        {
            get
            {
                return audioSelectedState;
            }
            set
            {
                audioSelectedState = value;
                NotifyOfPropertyChange(() => AudioSelectedState);
            }
        }


        /************  WABDocument ****************/

        public int DocumentCountTotal
        {
            get
            {
                return documentCountTotal;
            }
            set
            {
                documentCountTotal = value;
                NotifyOfPropertyChange(() => DocumentCountTotal);
            }
        }

        /// <summary>
        /// Search total for documents. It is cleared together with DocumentCountTotal.
        /// </summary>
        public int DocumentSearchCountTotal
        {
            get
            {
                return documentSearchCountTotal;
            }
            set
            {
                documentSearchCountTotal = value;
                NotifyOfPropertyChange(() => DocumentSearchCountTotal);
            }
        }
        /// <summary>
        /// Check state for documents. It is false after IntiData.
        /// </summary>
        public bool? DocumentCheckState
        {
            get
            {
                return documentCheckState;
            }
            set
            {
                documentCheckState = value;
                NotifyOfPropertyChange(() => DocumentCheckState);
            }
        }
        /// <summary>
        /// Selected state for documents. It is false after IntiData.
        /// </summary>
        public bool? DocumentSelectedState
        {
            get
            {
                return documentSelectedState;
            }
            set
            {
                documentSelectedState = value;
                NotifyOfPropertyChange(() => DocumentSelectedState);
            }
        }

        /******************  贴纸 ******************/

        public int StickersCountTotal
        {
            get
            {
                return stickersCountTotal;
            }
            set
            {
                stickersCountTotal = value;
                NotifyOfPropertyChange(() => StickersCountTotal);
            }
        }
        /// <summary>
        /// Search total for stickers. It is cleared together with StickersCountTotal.
        /// </summary>
        public int StickersSearchCountTotal
        {
            get
            {
                return stickersSearchCountTotal;
            }
            set
            {
                stickersSearchCountTotal = value;
                NotifyOfPropertyChange(() => StickersSearchCountTotal);
            }
        }

        /// <summary>
        /// Check state for stickers. It is false after IntiData.
        /// </summary>
        public bool? StickersCheckState
        {
            get
            {
                return stickersCheckState;
            }
            set
            {
                stickersCheckState = value;
                NotifyOfPropertyChange(() => StickersCheckState);
            }
        }

        /// <summary>
        /// Selected state for stickers. It is false after IntiData.
        /// </summary>
        public bool? StickersSelectedState
        {
            get
            {
                return stickersSelectedState;
            }
            set
            {
                stickersSelectedState = value;
                NotifyOfPropertyChange(() => StickersSelectedState);
            }
        }

        /**********************  语音 ******************/

        public int VoiceNotesCountTotal
        {
            get
            {
                return voiceNotesCountTotal;
            }
            set
            {
                voiceNotesCountTotal = value;
                NotifyOfPropertyChange(() => VoiceNotesCountTotal);
            }
        }
        /// <summary>
        /// Search total for voice notes. It is cleared together with VoiceNotesCountTotal.
        /// </summary>
        public int VoiceNotesSearchCountTotal
        {
            get
            {
                return voiceNotesSearchCountTotal;
            }
            set
            {
                voiceNotesSearchCountTotal = value;
                NotifyOfPropertyChange(() => VoiceNotesSearchCountTotal);
            }
        }

        /// <summary>
        /// Check state for voice notes. It is false after IntiData.
        /// </summary>
        public bool? VoiceNotesCheckState
        {
            get
            {
                return voiceNotesCheckState;
            }
            set
            {
                voiceNotesCheckState = value;
                NotifyOfPropertyChange(() => VoiceNotesCheckState);
            }
        }

        /// <summary>
        /// Selected state for voice notes. It is false after IntiData.
        /// </summary>
        public bool? VoiceNotesSelectedState
        {
            get
            {
                return voiceNotesSelectedState;
            }
            set
            {
                voiceNotesSelectedState = value;
                NotifyOfPropertyChange(() => VoiceNotesSelectedState);
            }
        }

        /***************数据全选 *******************/

        public int AllDataCountTotal
        {
            // Unlike the categories, the all-data group has no search total. IntiData zeroes this
            // value on its own, after the per-category totals.
            get
            {
                return allDataCountTotal;
            }
            set
            {
                allDataCountTotal = value;
                NotifyOfPropertyChange(() => AllDataCountTotal);
            }
        }

        /// <summary>
        /// Nullable "select all" state. IntiData sets it to false before it resets the ten category
        /// check states.
        /// </summary>
        public bool? AllDataCheckState
        {
            get
            {
                return allDataCheckState;
            }
            set
            {
                allDataCheckState = value;
                NotifyOfPropertyChange(() => AllDataCheckState);
            }
        }

        /// <summary>
        /// Setting this has a side effect: it also increments FirstSelectedTbType.
        /// </summary>
        public int CurrentTbSelectedInfoType
        {
            get
            {
                return currentTbSelectedInfoType;
            }
            set
            {
                currentTbSelectedInfoType = value;
                // Runs on every set, including a set to the same value. For example, after
                // OnActivate resets the counter to 0, two tab selections leave FirstSelectedTbType
                // at 2.
                FirstSelectedTbType++;                
                NotifyOfPropertyChange(() => CurrentTbSelectedInfoType);
            }
        }

        /// <summary>
        /// Nothing in these members assigns it.
        /// </summary>
        public string CurrentComboxType
        {
            get
            {
                return currentComboxType;
            }
            set
            {
                currentComboxType = value;
                NotifyOfPropertyChange(() => CurrentComboxType);
            }
        }

        /// <summary>
        /// Holds the search keyword that bindings write. These members never read it.
        /// </summary>
        public string SearchKeyword
        {
            get
            {
                return searchKeyword;
            }
            set
            {
                searchKeyword = value;
                NotifyOfPropertyChange(() => SearchKeyword);
            }
        }
        #endregion

        /******************** wallpaper ***********************/
        public AsyncObservableCollection<BusinessDataInfo> WallPaperInfoFiles
        {
            get
            {
                return wallPaperInfoFiles;
            }
            // Replaces the whole collection and notifies, so views bound to the old instance
            // rebind to the new one.
            set
            {
                wallPaperInfoFiles = value;
                NotifyOfPropertyChange(() => WallPaperInfoFiles);
            }
        }

        /// <summary>
        /// Get-only and raises no notification. A binding sees the field as it was when the binding
        /// read it, so replacing the field later would not refresh the view.
        /// </summary>
        public DataFileClassification WallPaperClassification
        {
            get
            {
                return wallPaperClassification;
            }
        }

        /******************* video begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> VideoInfoFiles
        {
            get
            {
                return videoInfoFiles;
            }
            // Replacing the video collection notifies bindings. The classification below does not.
            set
            {
                videoInfoFiles = value;
                NotifyOfPropertyChange(() => VideoInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for video, with the same no-notification rule as the wallpaper
        /// classification.
        /// </summary>
        public DataFileClassification VideoClassification
        {
            get
            {
                return videoClassification;
            }
        }
        /******************** end video **************/

        /******************* audio begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> AudioInfoFiles
        {
            get
            {
                return audioInfoFiles;
            }
            // Setter swaps in a new audio collection and notifies bindings.
            set
            {
                audioInfoFiles = value;
                NotifyOfPropertyChange(() => AudioInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for audio, with no change notification.
        /// </summary>
        public DataFileClassification AudioClassification
        {
            get
            {
                return audioClassification;
            }
        }

        /******************** end audio **************/

        /******************* document begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> DocumentInfoFiles
        {
            get
            {
                return documentInfoFiles;
            }
            // Setter swaps in a new document collection and notifies bindings.
            set
            {
                documentInfoFiles = value;
                NotifyOfPropertyChange(() => DocumentInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for documents, with no change notification.
        /// </summary>
        public DataFileClassification DocumentClassification
        {
            get
            {
                return documentClassification;
            }
        }

        /******************** end document **************/

        /****************** BOARD TAB BEGIN ********************/

        /******************* animatedGifs begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> AnimatedGifsInfoFiles
        {
            get
            {
                return animatedGifsInfoFiles;
            }
            // Setter swaps in a new animated GIF collection and notifies bindings.
            set
            {
                animatedGifsInfoFiles = value;
                NotifyOfPropertyChange(() => AnimatedGifsInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for animated GIFs, with no change notification.
        /// </summary>
        public DataFileClassification AnimatedGifsClassification
        {
            get
            {
                return animatedGifsClassification;
            }
        }


        /******************** images begin **************/
        public AsyncObservableCollection<BusinessDataInfo> ImagesInfoFiles
        {
            get
            {
                return imagesInfoFiles;
            }
            // Setter swaps in a new image collection and notifies bindings.
            set
            {
                imagesInfoFiles = value;
                NotifyOfPropertyChange(() => ImagesInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for images, with no change notification.
        /// </summary>
        public DataFileClassification ImagesClassification
        {
            get
            {
                return imagesClassification;
            }
        }

        /******************* ProfilePhotos begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> ProfilePhotosInfoFiles
        {
            get
            {
                return profilePhotosInfoFiles;
            }
            // Setter swaps in a new profile photo collection and notifies bindings.
            set
            {
                profilePhotosInfoFiles = value;
                NotifyOfPropertyChange(() => ProfilePhotosInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for profile photos, with no change notification.
        /// </summary>
        public DataFileClassification ProfilePhotosClassification
        {
            get
            {
                return profilePhotosClassification;
            }
        }

        /**************** wab quickReply ***********************/
        public AsyncObservableCollection<BusinessDataInfo> ReplyAttachmentsInfoFiles
        {
            get
            {
                return replyAttachmentsInfoFiles;
            }
            // Setter swaps in a new quick reply attachment collection and notifies bindings.
            set
            {
                replyAttachmentsInfoFiles = value;
                NotifyOfPropertyChange(() => ReplyAttachmentsInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for quick reply attachments, with no change notification.
        /// </summary>
        public DataFileClassification ReplyAttachmentsClassification
        {
            get
            {
                return replyAttachmentsClassification;
            }
        }

        /****************** wab quickReply end ***************************/

        /******************* Stickers begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> StickersInfoFiles
        {
            get
            {
                return stickersInfoFiles;
            }
            // Setter swaps in a new sticker collection and notifies bindings.
            set
            {
                stickersInfoFiles = value;
                NotifyOfPropertyChange(() => StickersInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for stickers, with no change notification.
        /// </summary>
        public DataFileClassification StickersClassification
        {
            get
            {
                return stickersClassification;
            }
        }

        /******************* voiceNotes begin **************************/
        public AsyncObservableCollection<BusinessDataInfo> VoiceNotesInfoFiles
        {
            get
            {
                return voiceNotesInfoFiles;
            }
            // Setter swaps in a new voice note collection and notifies bindings.
            set
            {
                voiceNotesInfoFiles = value;
                NotifyOfPropertyChange(() => VoiceNotesInfoFiles);
            }
        }

        /// <summary>
        /// Read-only classification for voice notes, with no change notification.
        /// </summary>
        public DataFileClassification VoiceNotesClassification
        {
            get
            {
                return voiceNotesClassification;
            }
        }

        /********************  TAB END *******************/

        /************************** 搜索 ***********************/

        public DataFileClassification SearchClassification
        {
            // Unlike the per-category classifications, this one can be replaced, and the setter
            // notifies bindings when it is.
            get
            {
                return searchClassification;
            }
            set
            {
                searchClassification = value;
                NotifyOfPropertyChange(() => SearchClassification);
            }
        }

        #region 页面加载
        /// <summary>
        /// Queues ChangeProgress on a background task only when isFirstLoad is still true. A later
        /// load of the same view does nothing until the next IntiData call sets the flag again.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            Task.Factory.StartNew(() =>
            {
                if (isFirstLoad)
                {
                    // The flag is cleared before ChangeProgress runs, so a load that arrives after
                    // this point skips the call.
                    isFirstLoad = false;
                    ChangeProgress();
                }
            });
            // Runs straight away on the calling thread. It does not wait for the task queued
            // above.
            base.OnViewLoaded(view);
        }

        #endregion

        public override void OnActivate()
        {
            //设置home可用性
            Messenger.Default.Send(false, AppService.Message2.CommonMessageType.HomeEnableMessage);

            // Cleared first, so the view shows an empty model when no current device is found
            // below.
            DeviceModel = string.Empty;
            // Countdown start of 300 seconds. countTrueTime mirrors it as an integer, and
            // scanTimeCount starts from 0.
            RemainTime = new TimeSpan(0, 0, 300);
            FirstSelectedTbType = 0;
            countTrueTime = 300;
            scanTimeCount = 0;

            //DecoderThumb 文件存储路径、AndroidFilePathInit 不能放到线程外执行（异步），不然Crash
            decoderThumb = new thumbnaildecoder.CacheDecoder();
            // The config folder is passed in the first and third positions and the logs folder in
            // the second. The returned code is only logged, so a failed init does not stop
            // activation.
            thumbnaildecoder.ErrorCode initResult = decoderThumb.AndroidFilePathInit(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
            logger.Info(string.Format("Business AndroidFilePathInit  resrult:{0}", initResult));
            // Gives the FFmpeg thumbnailer the same config and logs folders, under the
            // application's base directory.
            decoderThumb.InitFFmpegThumbnailer(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));

            // Runs before base.OnActivate and before the device lookup, so every counter and flag
            // is already reset by the time services are created.
            IntiData();
            base.OnActivate();
            // Both checks guard the device setup. With no manager or no current device,
            // _adbService and _conService keep their previous values and scanSearilKey is not
            // updated.
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    DeviceBaseInfo deviceModel = _deviceManager.CurrentDevice;
                    // The ADB service is bound to this specific device. HasMediaOnTwoPath uses it
                    // for its remote directory listings.
                    _adbService = new AdbService(deviceModel);
                    _conService = new ConnectionService(_deviceManager);
                    if (deviceModel != null)
                    {
                        logger.Info(string.Format("Serial:{0} Status:{1} Model:{2} Manufacture:{3} OSVersion:{4} Name:{5} ", deviceModel.Serial, deviceModel.Status, deviceModel.Model, deviceModel.Manufacture, deviceModel.OSVersion, deviceModel.Name));
                        // The device serial is kept as the key for this scan.
                        scanSearilKey = deviceModel.Serial;
                    }
                }
            }
        }

        #region 界面数据初始化
        /// <summary>
        /// Puts the screen back to a fresh-scan state. It registers source folders, sets the flags,
        /// clears all ten categories' check states, selected states and totals, and finally sets
        /// isFirstLoad so OnViewLoaded will start progress again.
        /// </summary>
        private void IntiData()
        {
            // InitAttachSource appends to wabSoures each time it runs. Nothing here clears the
            // list first.
            InitAttachSource();
            IsScaningComplete = false;
            isClickStop = false;
            IsCanClickStop = true;
            IsSearchKey = false;
            ValueProgress = 1d;
            // The completion type starts at Finish for every new scan.
            _scanCompleteType = ScanCompleteType.Finish;

            //checkbox状态、选择文件个数、总数等
            AllDataCheckState = false;

            WallPaperCheckState = false;
            AnimatedGifsCheckState = false;
            ImagesCheckState = false;
            ProfilePhotosCheckState = false;
            ReplyAttachmentsCheckState = false;
            StickersCheckState = false;
            VideoCheckState = false;
            AudioCheckState = false;
            DocumentCheckState = false;
            VoiceNotesCheckState = false;

            WallPaperSelectedState = false;
            AnimatedGifsSelectedState = false;
            ImagesSelectedState = false;
            ProfilePhotosSelectedState = false;
            ReplyAttachmentsSelectedState = false;
            StickersSelectedState = false;
            VoiceNotesSelectedState = false;
            VideoSelectedState = false;
            AudioSelectedState = false;
            DocumentSelectedState = false;
            // Chained assignment: the search total is set to 0 first, then the main total receives
            // that 0. Each setter raises its own notification.
            WallPaperCountTotal = WallPaperSearchCountTotal = 0;
            AnimatedGifsCountTotal = AnimatedGifsSearchCountTotal = 0;
            ImagesCountTotal = ImagesSearchCountTotal = 0;
            ProfilePhotosCountTotal = ProfilePhotosSearchCountTotal = 0;
            ReplyAttachmentsCountTotal = ReplyAttachmentsSearchCountTotal = 0;
            StickersCountTotal = StickersSearchCountTotal = 0;
            VoiceNotesCountTotal = VoiceNotesSearchCountTotal = 0;
            VideoCountTotal = VideoSearchCountTotal = 0;
            AudioCountTotal = AudioSearchCountTotal = 0;
            DocumentCountTotal = DocumentSearchCountTotal = 0;

            // Per-scan transfer counters are zeroed, and the selected-size flag is cleared.
            getSelectDataSize = false;
            pullFileCount = totleFilesCount = 0;
            AllDataCountTotal = 0;
            // Set last, so OnViewLoaded triggers ChangeProgress only after every other value has
            // been reset.
            isFirstLoad = true;
        }
        #endregion

        #region 文件格式定义参照
        /// <summary>
        /// Registers ten sources. Each one pairs a data type with two device folders, the NEW_PATH
        /// folder first. For example, Images maps to NEW_PATH + "WhatsApp Business Images" and
        /// OLD_PATH + "WhatsApp Business Images". The wallpaper folder is the only one named
        /// without the "WhatsApp Business" prefix.
        /// </summary>
        private void InitAttachSource()
        {
            wabSoures.Add(new WABSoure(WABDataType.WallPaper, new List<string>
            { NEW_PATH+ "WallPaper", OLD_PATH + "WallPaper" }));//Wallpaper
            wabSoures.Add(new WABSoure(WABDataType.AnimatedGifs, new List<string>
            { NEW_PATH+ "WhatsApp Business Animated Gifs", OLD_PATH + "WhatsApp Business Animated Gifs" }));//Animated Gifs
            wabSoures.Add(new WABSoure(WABDataType.Images, new List<string>
            { NEW_PATH+ "WhatsApp Business Images", OLD_PATH + "WhatsApp Business Images" }));//Images
            wabSoures.Add(new WABSoure(WABDataType.ProfilePhotos, new List<string>
            { NEW_PATH+ "WhatsApp Business Profile Photos", OLD_PATH + "WhatsApp Business Profile Photos" }));//Profile Photos
            wabSoures.Add(new WABSoure(WABDataType.Stickers, new List<string>
            { NEW_PATH+ "WhatsApp Business Stickers", OLD_PATH + "WhatsApp Business Stickers" }));//Stickers
            wabSoures.Add(new WABSoure(WABDataType.QuickReplyAttachments, new List<string>
            { NEW_PATH+ "WhatsApp Business Quick Reply Attachments", OLD_PATH + "WhatsApp Business Quick Reply Attachments" }));//Quick Reply Attachments
            wabSoures.Add(new WABSoure(WABDataType.Documents, new List<string>
            { NEW_PATH+ "WhatsApp Business Documents", OLD_PATH + "WhatsApp Business Documents" }));//Documents
            wabSoures.Add(new WABSoure(WABDataType.Audio, new List<string>
            { NEW_PATH+ "WhatsApp Business Audio", OLD_PATH + "WhatsApp Business Audio" }));//Audio
            wabSoures.Add(new WABSoure(WABDataType.VoiceNotes, new List<string>
            { NEW_PATH+ "WhatsApp Business Voice Notes", OLD_PATH + "WhatsApp Business Voice Notes" }));//Voice Notes
            wabSoures.Add(new WABSoure(WABDataType.Video, new List<string>
            { NEW_PATH+ "WhatsApp Business Video", OLD_PATH + "WhatsApp Business Video" }));//Video
        }
        #endregion
        /// <summary>
        /// Gets the local temp folders ready before a scan. It removes the old cache, moves
        /// TempSavePath and AppTempPath under an UltData_Android folder on the path that
        /// GetHardDiskLargestFreeSpace returns when the current root differs, and then makes sure
        /// both folders exist.
        /// </summary>
        private void CheckOrCreateDirectory()
        {
            //在进入扫描界面的时候 创建文件夹 备份界面手机导出位置选择即保存文件，不在此删除，会影响备份恢复时相应数据使用
            if (Directory.Exists(TempInfoHelper.TempSavePath))
            {
                // Cached files are removed at the current location first. If the path then moves
                // to another disk, the new location is cleaned again below.
                TempInfoHelper.DelectCacheFile();
            }
            try
            {
                // The root of the current save path is compared as a string with the helper's
                // result. Any difference, even just in format, triggers the move.
                string partitionRoot = Path.GetPathRoot(TempInfoHelper.TempSavePath);
                string maxFreeSizePath = DiskHelper.GetHardDiskLargestFreeSpace();
                if (partitionRoot != maxFreeSizePath)
                {
                    // The new save path is <largest free path>\UltData_Android. The helper is
                    // called again here rather than reusing maxFreeSizePath.
                    TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                    if (Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        logger.Info("DelectCacheFile Two Time");
                        TempInfoHelper.DelectCacheFile();
                    }
                    // The app temp folder becomes <largest free path>\UltData_Android\Temp, and it
                    // is created right away if it is missing.
                    TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");
                    if (!Directory.Exists(TempInfoHelper.AppTempPath))
                        Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                    logger.Info("TempInfoHelper.TempSavePath is " + TempInfoHelper.TempSavePath);

                }

                // The save folder is created hidden only when it does not already exist, so an
                // existing folder keeps its attributes.
                if (!Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                    File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
                }
                // Covers the case where no move happened but the app temp folder is missing.
                if (!Directory.Exists(TempInfoHelper.AppTempPath))
                {
                    Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                // Only DirectoryNotFoundException is caught here. Any other I/O or access error
                // leaves the method unhandled.
                logger.Error("CreateDirectory TempCachePath Failed , Path :: " + TempInfoHelper.TempSavePath, ex);
                // Fallback: both paths are rebuilt under the largest free path, and both folders
                // are created without an existence check. Directory.CreateDirectory does not fail
                // when the folder already exists.
                TempInfoHelper.TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
                TempInfoHelper.AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");
                Directory.CreateDirectory(TempInfoHelper.TempSavePath);
                Directory.CreateDirectory(TempInfoHelper.AppTempPath);
                // The save folder is hidden again on this path as well.
                File.SetAttributes(TempInfoHelper.TempSavePath, FileAttributes.Hidden);
            }
        }
        /// <param name="dataTotleSize">已选择文件的总大小</param>
        private bool HasEnoughDisk(long dataTotleSize)
        {
            // Free space is measured for the volume that holds TempSavePath. That is why
            // CheckOrCreateDirectory should already have placed the path.
            string diskPartitionPath = TempInfoHelper.TempSavePath;
            long leftSpaceSize = DiskHelper.GetSpecifyDirectoryFreeSpace(diskPartitionPath);
            logger.Info(string.Format("check disk free space. dataTotleSize:{0} spaceSize：{1}", dataTotleSize, leftSpaceSize));
            // 5242880 bytes is 5 MB kept in reserve. Example: with 100 MB selected and 106 MB free,
            // 106 - 5 = 101 MB is not below 100 MB, so the check passes. With 104 MB free, 99 MB is
            // below 100 MB, so it fails.
            if (leftSpaceSize - 5242880L < dataTotleSize) //剩余5M内存保留
            {
                // On failure the scan is halted. isClickStop is set, the stop control is disabled,
                // and the decoder is told to stop scanning before the warning is shown.
                isClickStop = true;
                IsCanClickStop = false;
                decoderThumb.StopScan();
                // The warning is marshalled to the UI thread and names the root of the save path.
                // For example, with the save path on drive D the text is filled in with D's root.
                Execute.OnUIThread(() =>
                {
                    string errStr = string.Format(_view.GetRDString("businessdatarecovery_businessdatarecovery_scan_export_desk_little"), Path.GetPathRoot(TempInfoHelper.TempSavePath));
                    OkMessageDialogCustom.ShowMessage(errStr, "", _view.GetRDString("businessdatarecovery_btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                });
                // The caller gets false after the warning has been queued. Execute.OnUIThread
                // decides whether that happens before or after the dialog closes.
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only reports, changes no state. It lists NEW_PATH on the device, and only if that
        /// listing has non-null ChildFiles does it list OLD_PATH. When both do, it sends the
        /// WABScanResult / TwoPathHaveData event.
        /// </summary>
        private void HasMediaOnTwoPath()
        {
            bool hasMediaOnNewPath = false;
            AndroidDirectoryInfo newPathinfo = null;
            // The returned ADBOpResult is not inspected. The decision rests only on whether the
            // out info and its ChildFiles are non-null.
            TSADB.ADBOpResult  newPathMediaFilesRes= _adbService.AdbGetTargetDirectoryInfo(NEW_PATH, false, true, out newPathinfo);
            // A non-null ChildFiles counts as having media even when the list is empty.
            if (newPathinfo != null && newPathinfo.ChildFiles != null)
            {
                hasMediaOnNewPath = true;
            }
            if (hasMediaOnNewPath)
            {
                AndroidDirectoryInfo oldPathinfo = null;
                // The old root is listed only after the new root passed, so a device with only the
                // old layout makes just one ADB listing call.
                TSADB.ADBOpResult  oldPathMediaFilesRes=_adbService.AdbGetTargetDirectoryInfo(OLD_PATH, false, true, out oldPathinfo);
                if (oldPathinfo != null && oldPathinfo.ChildFiles != null)
                {
                    // The event carries no label, and it is queued through the asynchronous send.
                    _gAManager.AsynSendGAReport("WABScanResult", "TwoPathHaveData", "");
                }
            }
        }
    }
}
