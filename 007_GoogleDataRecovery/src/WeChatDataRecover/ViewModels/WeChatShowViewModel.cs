/*
 * Scans a connected Android device for chat data in six categories (contacts, messages, pictures,
 * videos, audio and documents) and exposes counts, check states and item collections for the views
 * to bind to. OnActivate resets all state, collects the save-path records for the current device
 * serial and sets up the thumbnail decoder. OnViewLoaded then starts AnalysisDataProgress once, on
 * a background task. AnalysisDataProgress launches six scan methods that share one cancellation
 * token and starts a timer. Each tick of that timer moves a countdown and a progress value, calls
 * ScanCompleteStatu when all six finish flags are set, and halts scanning when free disk space
 * runs low. OnDeactivate stops the timer, unhooks its handler and empties the collections and
 * classifications so the next activation starts from nothing.
 */
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using ScanCompleteType = DeleteDataRecover.Helper.ScanCompleteType;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using UltData_Android.Themes.Controls;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WeChatDataRecover.ViewModels;
using WeChatDataRecover.Views;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region private
        /// <summary>
        /// Taken from analysisDataCts in AnalysisDataProgress and passed to all six scan methods,
        /// so one cancel on that source reaches every scan started in the same run.
        /// </summary>
        private CancellationToken analysisDataToken;

        /// <summary>
        /// Backing field for SelectedContactsInfo; unlike the message selection, setting it fills
        /// no detail collection.
        /// </summary>
        private WeChatFileInfo selectedContactsInfo;
        /// <summary>
        /// Backing field for SelectedMessageInfo, whose setter also refreshes MessageMemberDetail
        /// and ItemMessage.
        /// </summary>
        private WeChatFileInfo selectedMessageInfo;

        /// <summary>
        /// Countdown shown during the scan. AnalysisDataProgress sets it from countTrueTime
        /// seconds, and each timer tick sets it to one second less than countTrueTime.
        /// </summary>
        private TimeSpan remainTime;

        private double exportValue;
        #endregion

        #region public

        public string DeviceModel
        {
            // OnActivate sets this to the manufacturer followed by the model in parentheses; for
            // example, manufacturer "X" and model "Y" give "X(Y)".
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                NotifyOfPropertyChange("DeviceModel");
            }
        }
        public long ScanShowCount
        {
            // Zeroed by OnActivate at the start of each activation.
            get { return scanShowCount; }
            set
            {
                scanShowCount = value;
                NotifyOfPropertyChange("ScanShowCount");
            }
        }
        public long SelectShowCount
        {
            // Zeroed by OnActivate together with ScanShowCount.
            get { return selectShowCount; }
            set
            {
                selectShowCount = value;
                NotifyOfPropertyChange("SelectShowCount");
            }
        }
        public int DialogExportCount
        {
            get { return dialogExportCount; }
            set
            {
                dialogExportCount = value;
                NotifyOfPropertyChange("DialogExportCount");
            }
        }
        public bool IsSelectTreeChange
        {
            get { return isSelectTreeChange; }
            set
            {
                isSelectTreeChange = value;
                NotifyOfPropertyChange("IsSelectTreeChange");
            }
        }

        //扫描界面上的取消按钮是否显示
        public bool IsCanClickStop
        {
            // Set true by IntiData. The timer's low-disk branch sets it false after stopping the
            // scan, so the stop control goes away once scanning has been halted for lack of space.
            get { return isCanClickStop; }
            set
            {
                isCanClickStop = value;
                NotifyOfPropertyChange("IsCanClickStop");
            }
        }

        //主界面一进来点击的tb类型
        public int FirstSelectedTbType
        {
            // The backing field keeps its spelling firstSelectedTbTyle. OnActivate resets it to 0,
            // and every set of CurrentTbSelectedInfoType increments it, so after activation it
            // counts tab selections rather than holding a tab type.
            get { return firstSelectedTbTyle; }
            set
            {
                firstSelectedTbTyle = value;
                NotifyOfPropertyChange("FirstSelectedTbType");
            }
        }
        //点击搜索按钮，停止扫描
        public bool IsClickSearch
        {
            get { return isClickSearch; }
            set
            {
                isClickSearch = value;
                NotifyOfPropertyChange("IsClickSearch");
            }
        }

        //是否扫描完成
        public bool IsScaningComplete
        {
            // IntiData sets this false at activation. The timer reads it to decide whether to
            // refill the countdown and whether to check disk space.
            get { return isScaningComplete; }
            set { isScaningComplete = value; NotifyOfPropertyChange("IsScaningComplete"); }
        }

        //总共数据五种数据的总条数
        public int AllDataCountTotal
        {
            // Zeroed by IntiData with the per-category totals.
            get { return allDataCountTotal; }
            set { allDataCountTotal = value; NotifyOfPropertyChange("AllDataCountTotal"); }
        }

        #region 全选数据的三种状态
        /// <summary>
        /// Nullable, so a select-all box can show a third, mixed state besides checked and
        /// unchecked. OnActivate and IntiData both set it false.
        /// </summary>
        public bool? IsAllWeChatCheck
        {
            get { return isAllWeChatCheck; }
            set { isAllWeChatCheck = value; NotifyOfPropertyChange("IsAllWeChatCheck"); }
        }

        public bool? IsAllImageChatCheck
        {
            get { return isAllImageChatCheck; }
            set { isAllImageChatCheck = value; NotifyOfPropertyChange("IsAllImageChatCheck"); }
        }
        #endregion

        #region 账户列表数据
        /// <summary>
        /// 微信账户用到的数据源
        /// </summary>
        public AsyncObservableCollection<string> AccountList
        {
            // OnDeactivate empties this collection in place rather than replacing it, so views
            // bound to the instance keep the same object.
            get { return accountList; }
            set
            {
                accountList = value;
                NotifyOfPropertyChange("AccountList");
            }
        }

        /// <summary>
        /// 微信消息的文件集合
        /// </summary>
        public AsyncObservableCollection<MessageInfoFilesList> MessageListFiles
        {
            // Like AccountList, this is cleared in place by OnDeactivate, with no property-change
            // notice.
            get
            {
                return messageListFiles;
            }
            set
            {
                messageListFiles = value;
                NotifyOfPropertyChange("MessageListFiles");
            }
        }

        /// <summary>
        /// 微信联系人的文件集合
        /// </summary>
        public AsyncObservableCollection<ContactsInfoFilesList> ContactsListFiles
        {
            // Cleared in place by OnDeactivate, like MessageListFiles.
            get
            {
                return contactsListFiles;
            }
            set
            {
                contactsListFiles = value;
                NotifyOfPropertyChange("ContactsListFiles");
            }
        }
        #endregion

        #region 联系人数据属性
        //显示的总的联系人数据条数
        public int ContactsCountTotal
        {
            // IntiData zeroes this and ContactsSearchCountTotal in one chained assignment with the
            // other categories' totals.
            get { return contactsCountTotal; }
            set { contactsCountTotal = value; NotifyOfPropertyChange("ContactsCountTotal"); }
        }

        //在联系人tb中查看的数据条数
        public int ContactsSearchCountTotal
        {
            get { return contactsSearchCountTotal; }
            set { contactsSearchCountTotal = value; NotifyOfPropertyChange("ContactsSearchCountTotal"); }
        }


        /// <summary>
        /// IntiData sets the CheckState and SelectedState pairs of all six categories to false,
        /// never null, at each activation.
        /// </summary>
        public bool? ContactsCheckState
        {
            get { return contactsCheckState; }
            set { contactsCheckState = value; NotifyOfPropertyChange("ContactsCheckState"); }
        }

        public bool? ContactsSelectedState
        {
            get { return contactsSelectedState; }
            set { contactsSelectedState = value; NotifyOfPropertyChange("ContactsSelectedState"); }
        }

        //Item显示联系人集合
        public AsyncObservableCollection<WeChatFileInfo> ContactsInfoFiles
        {
            // OnDeactivate replaces this with a new empty collection. The setter's notification
            // then makes bound views pick up the new instance.
            get { return contactsInfoFiles; }
            set
            {
                contactsInfoFiles = value;
                NotifyOfPropertyChange("ContactsInfoFiles");
            }
        }

        /// <summary>
        /// Getter only: the object is never replaced here. DeactivateInti instead clears its All,
        /// Exist and Deleted lists and zeroes their counts.
        /// </summary>
        public DataFileClassification ContactsClassification
        {
            get { return contactsClassification; }
        }

        /// <summary>
        /// Cleared by DeactivateInti separately from ContactsClassification, so both objects are
        /// emptied on deactivation.
        /// </summary>
        public DataFileClassification AllContactsClassification
        {
            get
            {
                return allContactsClassification;
            }
        }

        public WeChatFileInfo SelectedContactsInfo
        {
            get { return selectedContactsInfo; }
            set
            {
                selectedContactsInfo = value;
                NotifyOfPropertyChange("SelectedContactsInfo");
            }
        }
        #endregion

        #region 微信聊天消息属性
        public int MessageCountTotal
        {
            // Zeroed with every other category total in IntiData.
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

        public bool? MessageSelectedState
        {
            get { return messageSelectedState; }
            set { messageSelectedState = value; NotifyOfPropertyChange("MessageSelectedState"); }
        }

        //聊天的消息记录
        public AsyncObservableCollection<WeChatFileInfo> MessageInfoFiles
        {
            // Replaced with an empty collection by OnDeactivate, as are the other five category
            // collections.
            get { return messageInfoFiles; }
            set
            {
                messageInfoFiles = value;
                NotifyOfPropertyChange("MessageInfoFiles");
            }
        }

        public string MessageMemberDetail
        {
            // Filled from the chosen item's MessageMember when SelectedMessageInfo is set with
            // chat detail present.
            get { return messageMemberDetail; }
            set
            {
                messageMemberDetail = value;
                NotifyOfPropertyChange("MessageMemberDetail");
            }
        }

        /// <summary>
        /// return chooseitem information
        /// </summary>
        public WeChatFileInfo SelectedMessageInfo
        {
            get { return selectedMessageInfo; }
            set
            {
                // The backing field is stored first, so the getter returns the new item even if
                // building the detail collection below fails.
                selectedMessageInfo = value;
                // When the value is null or has no ChatMessageDetail, MessageMemberDetail and
                // ItemMessage keep whatever the previous selection put there.
                if (value != null && value.ChatMessageDetail != null)
                {
                    try
                    {
                        MessageMemberDetail = value.MessageMember;
                        // Copies the detail items into a new collection. The ItemMessage setter
                        // notifies, so the bound grid switches to the copy.
                        ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>(value.ChatMessageDetail);
                    }
                    catch (Exception)
                    {
                        // On any exception the grid source is cleared. MessageMemberDetail may
                        // already hold the new member value set just above.
                        ItemMessage = null;
                    }
                }
                // Raised last, so listeners of SelectedMessageInfo see ItemMessage and
                // MessageMemberDetail already updated.
                NotifyOfPropertyChange("SelectedMessageInfo");
            }
        }

        /// <summary>
        /// return datagrid information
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
            // Emptied by DeactivateInti, together with AllMessageClassification.
            get { return messageClassification; }
        }

        public DataFileClassification AllMessageClassification
        {
            // DeactivateInti clears its three lists and zeroes their counts, skipping any list
            // that is null.
            get { return allMessageClassification; }
        }
        #endregion

        #region 图片属性
        public int PictureCountTotal
        {
            // Zeroed by IntiData, like the search total below.
            get { return pictureCountTotal; }
            set { pictureCountTotal = value; NotifyOfPropertyChange("PictureCountTotal"); }
        }

        public int PictureSearchCountTotal
        {
            get { return pictureSearchCountTotal; }
            set { pictureSearchCountTotal = value; NotifyOfPropertyChange("PictureSearchCountTotal"); }
        }


        /// <summary>
        /// Reset to false by IntiData at each activation.
        /// </summary>
        public bool? PictureCheckState
        {
            get { return pictureCheckState; }
            set
            {
                pictureCheckState = value;
                NotifyOfPropertyChange("PictureCheckState");
            }
        }

        /// <summary>
        /// return checkbox state
        /// </summary>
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
        /// Replaced by a fresh empty collection in OnDeactivate.
        /// </summary>
        public AsyncObservableCollection<WeChatFileInfo> PictureInfoFiles
        {
            get { return pictureInfoFiles; }
            set
            {
                pictureInfoFiles = value;
                NotifyOfPropertyChange("PictureInfoFiles");
            }
        }

        public DataFileClassification PictureClassification
        {
            // Getter only; DeactivateInti empties its lists but keeps the object.
            get { return pictureClassification; }
        }

        #endregion

        #region 视频属性
        public int VideoCountTotal
        {
            // Zeroed by IntiData with the other totals.
            get { return videoCountTotal; }
            set { videoCountTotal = value; NotifyOfPropertyChange("VideoCountTotal"); }
        }

        public int VideoSearchCountTotal
        {
            get { return videoSearchCountTotal; }
            set { videoSearchCountTotal = value; NotifyOfPropertyChange("VideoSearchCountTotal"); }
        }


        /// <summary>
        /// Reset to false by IntiData.
        /// </summary>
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
        /// Replaced by an empty collection in OnDeactivate.
        /// </summary>
        public AsyncObservableCollection<WeChatFileInfo> VideoInfoFiles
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
            // Emptied by DeactivateInti without being replaced.
            get { return videoClassification; }
        }
        #endregion

        #region 音频属性
        public int AudioCountTotal
        {
            // Zeroed by IntiData with the other totals.
            get { return audioCountTotal; }
            set { audioCountTotal = value; NotifyOfPropertyChange("AudioCountTotal"); }
        }

        public int AudioSearchCountTotal
        {
            get { return audioSearchCountTotal; }
            set { audioSearchCountTotal = value; NotifyOfPropertyChange("AudioSearchCountTotal"); }
        }


        /// <summary>
        /// Reset to false by IntiData.
        /// </summary>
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

        public AsyncObservableCollection<WeChatFileInfo> AudioInfoFiles
        {
            // Replaced by an empty collection in OnDeactivate.
            get { return audioInfoFiles; }
            set
            {
                audioInfoFiles = value;
                NotifyOfPropertyChange("AudioInfoFiles");
            }
        }

        public DataFileClassification AudioClassification
        {
            get
            {
                // Emptied by DeactivateInti without being replaced.
                return audioClassification;
            }
        }
        #endregion

        #region 文档属性
        public int DocumentCountTotal
        {
            // Zeroed by IntiData with the other totals.
            get { return documentCountTotal; }
            set { documentCountTotal = value; NotifyOfPropertyChange("DocumentCountTotal"); }
        }

        public int DocumentSearchCountTotal
        {
            get { return documentSearchCountTotal; }
            set { documentSearchCountTotal = value; NotifyOfPropertyChange("DocumentSearchCountTotal"); }
        }


        /// <summary>
        /// Reset to false by IntiData.
        /// </summary>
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

        public AsyncObservableCollection<WeChatFileInfo> DocumentInfoFiles
        {
            // Replaced by an empty collection in OnDeactivate.
            get { return documentInfoFiles; }
            set
            {
                documentInfoFiles = value;
                NotifyOfPropertyChange("DocumentInfoFiles");
            }
        }

        public DataFileClassification DocumentClassification
        {
            // Emptied by DeactivateInti without being replaced.
            get { return documentClassification; }
        }
        #endregion
        #region 搜索添加属性

        public DataFileClassification SearchClassification
        {
            // The only classification here with a public setter. DeactivateInti still clears
            // whatever instance it currently holds.
            get
            {
                return searchClassification;
            }
            set
            {
                searchClassification = value;
                NotifyOfPropertyChange("SearchClassification");
            }
        }

        public int CurrentTbSelectedInfoType
        {
            // Each set also increments FirstSelectedTbType, even when the value does not change.
            // For example, setting 2 twice after activation moves FirstSelectedTbType from 0 to 1
            // to 2.
            get { return currentTbSelectedInfoType; }
            set
            {
                currentTbSelectedInfoType = value;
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

        public string SearchKeyword
        {
            get { return searchKeyword; }
            set
            {
                searchKeyword = value;
                NotifyOfPropertyChange("SearchKeyword");
            }
        }

        public bool IsSearchKey
        {
            // IntiData sets this false; its comment there ties the flag to the next-step button.
            get { return isSearchKey; }
            set
            {
                isSearchKey = value;
                NotifyOfPropertyChange("IsSearchKey");
            }
        }

        public bool IsEnableCombox
        {
            get
            {
                return isEnableCombox;
            }
            set
            {
                isEnableCombox = value;
                NotifyOfPropertyChange("IsEnableCombox");
            }
        }
        public TimeSpan RemainTime
        {
            get { return remainTime; }
            set { remainTime = value; NotifyOfPropertyChange("RemainTime"); }
        }
        public double ValueProgress
        {
            // Starts at 1.01 from IntiData. Each timer tick adds 0.02, rounded to two decimals,
            // while the value is at most 99.9.
            get { return valueProgress; }
            set { valueProgress = value; NotifyOfPropertyChange("ValueProgress"); }
        }
        public double ExportValue
        {
            get { return exportValue; }
            set { exportValue = value; NotifyOfPropertyChange("ExportValue"); }
        }

        public Visibility IsVisibilityValue
        {
            // OnActivate sets this to Collapsed at each activation.
            get { return isVisibilityValue; }
            set { isVisibilityValue = value; NotifyOfPropertyChange("IsVisibilityValue"); }
        }
        #endregion

        #endregion
        #region override

        public override void OnViewLoaded(IView view)
        {
            // isFirstLoad is set true by OnActivate and cleared here, so AnalysisDataProgress runs
            // on the first view load after an activation and not on later loads. The check runs on
            // a pool thread, so the scan starts before the device check below.
            Task.Factory.StartNew(() =>
            {
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    AnalysisDataProgress();
                }

            });
            base.OnViewLoaded(view);
            logger.Info("WeChatShowViewModel Start View");
            // A null device is only logged here. The status access inside the try then throws, and
            // the catch logs that exception.
            if (_deviceManager.CurrentDevice == null)
            {
                logger.Error("IOC Get_deviceManager is Null1！！");
            }

            try
            {
                // For a device in the BackupDevice state, navigation switches to the backup-failed
                // page on the UI thread and the method returns.
                if (_deviceManager.CurrentDevice.Status == DeviceStatus.BackupDevice)
                {
                    Execute.UIThreadBeginInvoke(new Action(() =>
                    {
                        // Going back to the start view first means the failed page is then pushed
                        // on top of it rather than on top of this view.
                        NavigationHelper.BrowseBack("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", _view.NavigationFrame);
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatBackupFailedView.xaml", _view.NavigationFrame);
                    }));
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetdeviceManager:", ex);
            }
        }

        public override void OnActivate()
        {
            // Makes the next OnViewLoaded start a scan.
            isFirstLoad = true;
            // Keeps only the save-path records whose DeviceKey equals the current serial. The
            // matches are added to scanCurrentDevice, the list every scan method receives.
            // OnDeactivate clears that list, so repeated activations do not pile up duplicates.
            foreach (SaveDevicePathInfo item in SavePathHelper.saveBasePathInfo)
            {
                if (item.DeviceKey == SavePathHelper.deviceSeril)
                {
                    scanCurrentDevice.Add(item);
                }

            }

            // The per-device temp folder is the temp chat path joined with the serial; a serial
            // "ABC" gives a subfolder "ABC" under TempWeChatPath.
            tempInfoPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
            IsAllWeChatCheck = false;
            ScanShowCount = 0;
            IsVisibilityValue = Visibility.Collapsed;
            SelectShowCount = 0;
            FirstSelectedTbType = 0;
            // Broadcasts false on the HomeEnableMessage channel.
            Messenger.Default.Send(false, CommonMessageType.HomeEnableMessage);
            //初始化缩略图解码器
            decoderThumb = new thumbnaildecoder.CacheDecoder();
            //获取对象
            try
            {
                // If resolving from IoC throws, the failure is logged and _deviceManager keeps its
                // earlier value, which the null checks below then guard against.
                _deviceManager = IoC.Get<IDeviceManager>();

            }
            catch (Exception ex)
            {
                logger.Error("GetdeviceManager:", ex);
            }
            // The thumbnailer is initialised with the "config" and "logs" folders under the
            // application base directory.
            decoderThumb.InitFFmpegThumbnailer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
            // Adds six entries, one per category, all unselected, in the fixed order Contacts,
            // Message, Picture, Video, Audio, Document. OnDeactivate clears the list, so each
            // activation starts with exactly these six.
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Contacts", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Message", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Picture", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Video", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Audio", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo() { DataName = "Document", IsSelected = false });
            // Resets flags, states and totals before base.OnActivate runs.
            IntiData();

            base.OnActivate();

            // DeviceModel is set only when a current device exists. Without one, deviceInfo
            // becomes "unknow" and DeviceModel keeps its previous text. With no device manager at
            // all, neither value is touched.
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    deviceInfo = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")"; //设备的Model
                }
                else
                {
                    deviceInfo = "unknow";
                }

            }
        }
        /// <summary>
        /// 数据初始化
        /// </summary>
        private void IntiData()
        {
            // Clears the six per-category finish flags along with the export and disconnect flags.
            // The timer treats the scan as complete only once all six finish flags are set again.
            isStartExport = false;
            isDisconnedDevice = false;
            isContactFinish = false;
            isAudioFinish = false;
            isDocumentFinish = false;
            isMessageFinish = false;
            isPictureFinish = false;
            isVideoFinish = false;
            IsScaningComplete = false;
            isScanComplete = false;
            // The stop control starts out available and isClickStop starts false, so timer ticks
            // take the scanning branch.
            IsCanClickStop = true;
            isClickStop = false;
            IsSearchKey = false;//可以点击下一步按钮
            // Progress starts at 1.01 rather than 0; after 10 ticks it reads 1.21.
            ValueProgress = 1.01;
            IsAllWeChatCheck = false;
            ContactsCheckState = false;
            MessageCheckState = false;
            PictureCheckState = false;
            VideoCheckState = false;
            AudioCheckState = false;
            DocumentCheckState = false;
            PictureSelectedState = false;
            VideoSelectedState = false;
            AudioSelectedState = false;
            DocumentSelectedState = false;
            MessageSelectedState = false;
            ContactsSelectedState = false;
            // The chained assignment zeroes all twelve count and search-count properties; each
            // setter raises its own change notification.
            ContactsSearchCountTotal = ContactsCountTotal = MessageSearchCountTotal = MessageCountTotal
                = PictureSearchCountTotal = PictureCountTotal = VideoSearchCountTotal = VideoCountTotal
                = AudioSearchCountTotal = AudioCountTotal = DocumentSearchCountTotal = DocumentCountTotal
                = 0;
            AllDataCountTotal = 0;
            trimKeyWord = string.Empty;
            // The completion type defaults to Finish at each activation.
            _scanCompleteType = ScanCompleteType.Finish;
        }
        public override void OnDeactivate()
        {
            // The timer is disabled and its handler removed, so a ticking timer cannot touch the
            // state cleared below.
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            // Removing the handler pairs with the -=/+= in AnalysisDataProgress, which keeps the
            // handler attached at most once per scan.
            scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;
            scanCurrentDevice.Clear();
            // Emptying listTasks means the next scan's WaitAll waits only on the tasks of that
            // scan.
            listTasks.Clear();
            selectedDataFile.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();
            MessagesSelectCount.Clear();
            ContactsSelectCount.Clear();
            selecteCheckListInfos.Clear();
            // The account and file-list collections are cleared in place, while the six item
            // collections below are replaced with new empty instances.
            ContactsListFiles.Clear();
            MessageListFiles.Clear();
            AccountList.Clear();
            PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();

            // Classification contents are emptied after the collections and before base
            // deactivation.
            DeactivateInti();
            base.OnDeactivate();
        }

        /// <summary>
        /// Clears the All, Exist and Deleted lists of nine classifications (AllContacts,
        /// AllMessage, Picture, Video, Audio, Document, Message, Contacts, Search) and zeroes the
        /// matching counts. It skips any list that is null and keeps each classification object, so
        /// bindings to them stay valid.
        /// </summary>
        private void DeactivateInti()
        {
            if (AllContactsClassification.AllDataFileInfos != null)
            {
                AllContactsClassification.AllDataFileInfos.Clear();
                AllContactsClassification.AllDataFileCount = 0;
            }

            if (AllContactsClassification.ExistDataFileInfos != null)
            {
                AllContactsClassification.ExistDataFileInfos.Clear();
                AllContactsClassification.ExistDataFileCount = 0;
            }

            if (AllContactsClassification.DeletedDataFileInfos != null)
            {
                AllContactsClassification.DeletedDataFileInfos.Clear();
                AllContactsClassification.DeletedDataFileCount = 0;
            }

            if (AllMessageClassification.AllDataFileInfos != null)
            {
                AllMessageClassification.AllDataFileInfos.Clear();
                AllMessageClassification.AllDataFileCount = 0;
            }

            if (AllMessageClassification.ExistDataFileInfos != null)
            {
                AllMessageClassification.ExistDataFileInfos.Clear();
                AllMessageClassification.ExistDataFileCount = 0;
            }

            if (AllMessageClassification.DeletedDataFileInfos != null)
            {
                AllMessageClassification.DeletedDataFileInfos.Clear();
                AllMessageClassification.DeletedDataFileCount = 0;
            }
            // For the media categories the Deleted count is zeroed before its list is cleared; the
            // end state is the same in either order.
            if (PictureClassification.AllDataFileInfos != null)
            {
                PictureClassification.AllDataFileInfos.Clear();
                PictureClassification.AllDataFileCount = 0;
            }

            if (PictureClassification.DeletedDataFileInfos != null)
            {
                PictureClassification.DeletedDataFileCount = 0;
                PictureClassification.DeletedDataFileInfos.Clear();
            }

            if (PictureClassification.ExistDataFileInfos != null)
            {
                PictureClassification.ExistDataFileInfos.Clear();
                PictureClassification.ExistDataFileCount = 0;
            }

            if (VideoClassification.AllDataFileInfos != null)
            {
                VideoClassification.AllDataFileInfos.Clear();
                VideoClassification.AllDataFileCount = 0;
            }


            if (VideoClassification.DeletedDataFileInfos != null)
            {
                VideoClassification.DeletedDataFileCount = 0;
                VideoClassification.DeletedDataFileInfos.Clear();
            }

            if (VideoClassification.ExistDataFileInfos != null)
            {
                VideoClassification.ExistDataFileInfos.Clear();
                VideoClassification.ExistDataFileCount = 0;
            }

            if (AudioClassification.AllDataFileInfos != null)
            {
                AudioClassification.AllDataFileInfos.Clear();
                AudioClassification.AllDataFileCount = 0;
            }


            if (AudioClassification.DeletedDataFileInfos != null)
            {
                AudioClassification.DeletedDataFileCount = 0;
                AudioClassification.DeletedDataFileInfos.Clear();
            }

            if (AudioClassification.ExistDataFileInfos != null)
            {
                AudioClassification.ExistDataFileInfos.Clear();
                AudioClassification.ExistDataFileCount = 0;
            }
            if (DocumentClassification.AllDataFileInfos != null)
            {
                DocumentClassification.AllDataFileInfos.Clear();
                DocumentClassification.AllDataFileCount = 0;
            }

            if (DocumentClassification.DeletedDataFileInfos != null)
            {
                DocumentClassification.DeletedDataFileCount = 0;
                DocumentClassification.DeletedDataFileInfos.Clear();
            }

            if (DocumentClassification.ExistDataFileInfos != null)
            {
                DocumentClassification.ExistDataFileInfos.Clear();
                DocumentClassification.ExistDataFileCount = 0;
            }
            if (MessageClassification.AllDataFileInfos != null)
            {
                MessageClassification.AllDataFileInfos.Clear();
                MessageClassification.AllDataFileCount = 0;
            }

            if (MessageClassification.DeletedDataFileInfos != null)
            {
                MessageClassification.DeletedDataFileCount = 0;
                MessageClassification.DeletedDataFileInfos.Clear();
            }

            if (MessageClassification.ExistDataFileInfos != null)
            {
                MessageClassification.ExistDataFileInfos.Clear();
                MessageClassification.ExistDataFileCount = 0;
            }
            if (ContactsClassification.AllDataFileInfos != null)
            {
                ContactsClassification.AllDataFileInfos.Clear();
                ContactsClassification.AllDataFileCount = 0;
            }

            if (ContactsClassification.DeletedDataFileInfos != null)
            {
                ContactsClassification.DeletedDataFileCount = 0;
                ContactsClassification.DeletedDataFileInfos.Clear();
            }

            if (ContactsClassification.ExistDataFileInfos != null)
            {
                ContactsClassification.ExistDataFileInfos.Clear();
                ContactsClassification.ExistDataFileCount = 0;
            }

            // The search classification is emptied last, after all category classifications.
            if (SearchClassification.AllDataFileInfos != null)
            {
                SearchClassification.AllDataFileInfos.Clear();
                SearchClassification.AllDataFileCount = 0;
            }

            if (SearchClassification.DeletedDataFileInfos != null)
            {
                SearchClassification.DeletedDataFileCount = 0;
                SearchClassification.DeletedDataFileInfos.Clear();
            }

            if (SearchClassification.ExistDataFileInfos != null)
            {
                SearchClassification.ExistDataFileInfos.Clear();
                SearchClassification.ExistDataFileCount = 0;
            }
        }

        #endregion
        #region funcitons

        /// <summary>
        /// 微信信息分析
        /// </summary>
        private void AnalysisDataProgress()
        {
            // Removing before adding leaves exactly one subscription even when a scan is started
            // again without deactivation.
            scanProgressTimer.Elapsed -= ScanProgressTimer_Elapsed;
            scanProgressTimer.Elapsed += ScanProgressTimer_Elapsed;
            scanProgressTimer.Enabled = true;
            scanProgressTimer.Start();
            // The countdown shows the current countTrueTime in seconds before the first tick.
            RemainTime = new TimeSpan(0, 0, countTrueTime);
            // The previous run's token source is disposed before a new one is made, and every scan
            // in this run gets the new token.
            if (analysisDataCts != null)
                analysisDataCts.Dispose();
            analysisDataCts = new CancellationTokenSource();
            analysisDataToken = analysisDataCts.Token;

            // The message and contact scans are not added to listTasks. Their completion is seen
            // only through the finish flags the timer polls.
            Task.Factory.StartNew(() => { GetMessageFile(scanCurrentDevice, analysisDataToken); });
            Task.Factory.StartNew(() => { GetContactsFile(scanCurrentDevice, analysisDataToken); });
            // analysisDataTask covers only the four media scans, each also added to listTasks.
            analysisDataTask = Task.Factory.StartNew(() =>
            {
                Task taskPicture = Task.Factory.StartNew(() => { GetChatPictureFile(scanCurrentDevice, analysisDataToken); });
                listTasks.Add(taskPicture);

                Task taskVideo = Task.Factory.StartNew(() => { GetChatVideoFile(scanCurrentDevice, analysisDataToken); });
                listTasks.Add(taskVideo);

                Task taskAudio = Task.Factory.StartNew(() => { GetChatAudioFile(scanCurrentDevice, analysisDataToken); });
                listTasks.Add(taskAudio);

                Task taskDocument = Task.Factory.StartNew(() => { GetChatDocumentFile(scanCurrentDevice, analysisDataToken); });
                listTasks.Add(taskDocument);

                // Blocks this pool thread until all four media tasks end. An exception in any of
                // them surfaces as an AggregateException inside analysisDataTask.
                Task.WaitAll(listTasks.ToArray());
            });

        }
        /// <summary>
        /// 扫描进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // While no stop has been requested, a tick checks for completion, advances the
            // countdown and progress, and watches disk space. After a stop, the else branch only
            // checks for completion.
            if (!isClickStop)
            {
                // Completion requires all six per-category finish flags; the scan methods run in
                // parallel and may finish in any order.
                if (isContactFinish && isMessageFinish && isPictureFinish
                    && isVideoFinish && isAudioFinish && isDocumentFinish)
                    ScanCompleteStatu();
                // When ten seconds or less remain and the scan is not complete, the countdown is
                // refilled to 300 seconds, so the display loops instead of reaching zero. For
                // example, at 10 it jumps back to 300 and shows 299.
                if (countTrueTime <= 10)
                {
                    if (!IsScaningComplete)
                        countTrueTime = 300;//滚动的最大时间5分钟
                }

                // The displayed value is one second below countTrueTime, which is then
                // decremented. At 300 the display shows 299 and countTrueTime becomes 299.
                RemainTime = new TimeSpan(0, 0, countTrueTime) - new TimeSpan(0, 0, 1);
                countTrueTime = countTrueTime - 1;
                // Starting from 1.01 and adding 0.02 while at most 99.9, progress tops out at
                // 99.91 after 4945 ticks and stays there.
                if (ValueProgress <= 99.9)
                {
                    ValueProgress = Math.Round(ValueProgress + 0.02, 2);
                }

                if (!IsScaningComplete)
                {
                    // Free space is read for the location of the temp chat folder. The limit 5 *
                    // 1048576 is 5,242,880 bytes.
                    long diskSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(SavePathHelper.TempWeChatPath);
                    if (diskSpace < 5 * 1048576)
                    {
                        // Setting isClickStop sends later ticks to the else branch. The adb
                        // command is stopped, the stop control is disabled, and a warning naming
                        // the drive root, for example "C:\", is shown on the UI thread.
                        isClickStop = true;
                        _adbService.AdbCommandStop();
                        IsCanClickStop = false;
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            string strTips = string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(SavePathHelper.TempWeChatPath));
                            OkMessageDialogCustom.ShowMessage(strTips, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        });
                    }
                }
            }
            else
            {

                // Even after a stop, ticks keep checking the six finish flags, so
                // ScanCompleteStatu runs once the scans report finished.
                if (isContactFinish && isMessageFinish && isPictureFinish
                    && isVideoFinish && isAudioFinish && isDocumentFinish)
                    ScanCompleteStatu();
            }
        }



        #endregion
    }
}
