/*
 * Drives the scan-progress page for a Google account's recovered data. It holds bindable state for
 * user info, contacts, messages, calls, calendars and Wi-Fi lists, with their counts and
 * selection, and animates a progress bar while a scan runs. OnActivate resets everything through
 * InitData and starts _Timer, which lifts progress to 70 and then enables _Timer2, which creeps on
 * to 90. _CompleteTimer, once enabled, carries progress to 100. All three handlers poll
 * IsScaningComplete; on completion they stop and detach all three timers and, when IsComplete is
 * set, no cancel is flagged and m is 1, show the finish prompt or the upgrade path. OnViewLoaded
 * runs ScanStart on a background task.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Helper;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using GoogleDriveCLR;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using TempInfoHelper = GoogleDataRecovery.Helper.TempInfoHelper;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        #region field
        /// <summary>
        /// Fast progress timer, started in OnActivate. Each tick updates the elapsed time, and it
        /// adds 1.08 to progress until progress reaches 70.
        /// </summary>
        private System.Timers.Timer _Timer;
        /// <summary>
        /// Slow progress timer. It is created disabled, and _Timer_Elapsed enables it once progress
        /// reaches 70, so from there the bar creeps by 0.06 per tick toward 90.
        /// </summary>
        private System.Timers.Timer _Timer2;
        private DataExportBase dataExportBase;
        private GoogleDataExportDialog exportDialog;

        /// <summary>
        /// Tick count taken when OnActivate runs; _Timer_Elapsed measures the elapsed time from it.
        /// </summary>
        TimeSpan startTime;
        /// <summary>
        /// Tick count from the latest _Timer tick; subtracting startTime from it gives the elapsed
        /// span.
        /// </summary>
        TimeSpan endTime;
        ///下载是否取消
        private bool _isCancelled;
        private string exportpath = null;
        private int exportListCount = 0;

        //账号名
        private string googleAccount = null;
        //总条数
        private int allDataCountTotal = 0;

        //就是tblist中选中的当前项
        private ContactsDetailInfo selectedContactsInfo;
        private Messages selectedMessagesInfo;
        private Calendars selectedCalendarsInfo;

        private string headImage;
        private string userName;
        private string userSurName;
        private string userBirthday;
        private string userID;
        private List<string> userEmail;
        private string userUrl;
        private string userWebsite;
        private string userFullName;
        private bool userInfoHaveData;
        private string defaultFloder;
        #endregion

        #region property
        public string GoogleAccount
        {
            get { return googleAccount; }
            set { googleAccount = value; NotifyOfPropertyChange("GoogleAccount"); }
        }
        public int AllDataCountTotal
        {
            get { return allDataCountTotal; }
            set { allDataCountTotal = value; NotifyOfPropertyChange("AllDataCountTotal"); }
        }
        /// <summary>
        /// Bar position from 0.01 to 100. The timer handlers write it from their own threads, and
        /// each change raises a notification for the view.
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
        /// <summary>
        /// Backing field for RemainTime. _Timer_Elapsed fills it with the time elapsed since
        /// startTime, not with a countdown.
        /// </summary>
        TimeSpan remainTime;
        public int CurrentTbSelectedInfoType
        {
            get { return currentTbSelectedInfoType; }
            set { currentTbSelectedInfoType = value; NotifyOfPropertyChange("CurrentTbSelectedInfoType"); }
        }
        /// <summary>
        /// All three timer handlers poll this flag. Once it is true, the next tick of any of them
        /// sets progress to 100 and shuts every timer down.
        /// </summary>
        public bool IsScaningComplete
        {
            get { return isScaningComplete; }
            set { isScaningComplete = value; NotifyOfPropertyChange("IsScaningComplete"); }
        }
        /// <summary>
        /// Second gate for the finish prompt. Even after the scan completes, the handlers show the
        /// prompt or the upgrade path only while this is true.
        /// </summary>
        public bool IsComplete
        {
            get { return isComplete; }
            set { isComplete = value; NotifyOfPropertyChange("IsComplete"); }
        }
        public bool IsRegister
        {
            get { return isRegister; }
            set { isRegister = value; NotifyOfPropertyChange("IsRegister"); }
        }
        public bool IsClickSearch
        {
            get { return isClickSearch; }
            set { isClickSearch = value; NotifyOfPropertyChange("IsClickSearch"); }
        }
        public bool IsSearchKey
        {
            get { return isSearchKey; }
            set { isSearchKey = value; NotifyOfPropertyChange("IsSearchKey"); }
        }
        public string SearchKeyword
        {
            get { return searchKeyword; }
            set { searchKeyword = value; NotifyOfPropertyChange("SearchKeyword"); }
        }
        ///所有数据的选择状态
        public bool? IsAllDataCheck
        {
            get { return isAllDataCheck; }
            set { isAllDataCheck = value; NotifyOfPropertyChange("IsAllDataCheck"); }
        }
        ///联系人的选择状态
        public bool? ContactsCheckAll
        {
            get { return contactsCheckAll; }
            set { contactsCheckAll = value; NotifyOfPropertyChange("ContactsCheckAll"); }
        }
        ///联系人总条数
        public int ContactsCountTotal
        {
            get { return contactsCountTotal; }
            set { contactsCountTotal = value; NotifyOfPropertyChange("ContactsCountTotal"); }
        }
        ///联系人详细信息列表
        public AsyncObservableCollection<ContactsDetailInfo> ContactsInfoLists
        {
            get { return contactsInfoLists; }
            set { contactsInfoLists = value; NotifyOfPropertyChange("ContactsInfoLists"); }
        }
        ///所有联系人文件列表
        public ContactsDataFileClassification AllContactsClassification
        {
            get
            {
                return allContactsClassification;
            }
        }
        ///tblist当前选中项
        public ContactsDetailInfo SelectedContactsInfo
        {
            get { return selectedContactsInfo; }
            set { selectedContactsInfo = value; NotifyOfPropertyChange("SelectedContactsInfo"); }
        }
        ///联系人搜索结果文件列表
        public ContactsDataFileClassification SearchConatactsClassification
        {
            get { return searchConatactsClassification; }
            set { searchConatactsClassification = value; NotifyOfPropertyChange("SearchConatactsClassification"); }
        }
        ///消息的选择状态
        public bool? MessagesCheckAll
        {
            get { return messagesCheckAll; }
            set { messagesCheckAll = value; NotifyOfPropertyChange("MessagesCheckAll"); }
        }
        ///消息总条数
        public int MessagesCountTotal
        {
            get { return messagesCountTotal; }
            set { messagesCountTotal = value; NotifyOfPropertyChange("MessagesCountTotal"); }
        }
        ///消息详细信息列表
        public AsyncObservableCollection<Messages> MessagesInfosLists
        {
            get { return messagesInfosLists; }
            set { messagesInfosLists = value; NotifyOfPropertyChange("MessagesInfosLists"); }
        }
        ///所有消息文件列表
        public MessagesDataFileClassification AllMessagesClassification
        {
            get
            {
                return allMessagesClassification;
            }
        }
        ///tblist当前选中项
        public Messages SelectedMessagesInfo
        {
            get { return selectedMessagesInfo; }
            set
            {
                selectedMessagesInfo = value;
                // ItemMessage is rebuilt only when the new item has chat details. With null, or
                // with no details, the previous ItemMessage stays as it was.
                if (value != null && value.ChatMessageDetail != null)
                {
                    try
                    {
                        ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>(value.ChatMessageDetail);
                    }
                    catch (Exception)
                    {
                        // If copying the details throws, the view gets no message list rather than
                        // a partial one.
                        ItemMessage = null;
                    }
                }
                NotifyOfPropertyChange("SelectedMessagesInfo");
            }
        }


        /// <summary>
        /// 用于显示选中的聊天信息
        /// </summary>
        public AsyncObservableCollection<SelecteMessageDetail> ItemMessage
        {
            get { return itemMessage; }
            set
            {
                itemMessage = value;

                // Selects the last entry so the newest message is shown. An empty list gives an
                // index of -1.
                if (ItemMessage != null)
                {
                    MessagesSelectIndex = ItemMessage.Count() - 1;
                }
                NotifyOfPropertyChange("ItemMessage");
            }
        }


        public int MessagesSelectIndex
        {
            get { return messagesSelectIndex; }
            set
            {
                messagesSelectIndex = value;
                NotifyOfPropertyChange("MessagesSelectIndex");
            }
        }


        ///消息搜索结果文件列表
        public MessagesDataFileClassification SearchMessagesClassification
        {
            get { return searchMessagesClassification; }
            set { searchMessagesClassification = value; NotifyOfPropertyChange("SearchMessagesClassification"); }
        }
        ///表情包的选择状态
        public bool MessageAttachmentsCheckAll
        {
            get { return messageAttachmentsCheckAll; }
            set { messageAttachmentsCheckAll = value; NotifyOfPropertyChange("MessageAttachmentsCheckAll"); }
        }
        ///表情包总条数
        public int MessageAttachmentsCountTotal
        {
            get { return messageAttachmentsCountTotal; }
            set { messageAttachmentsCountTotal = value; NotifyOfPropertyChange("MessageAttachmentsCountTotal"); }
        }

        ///通话记录的选择状态
        public bool? CallsCheckAll
        {
            get { return callsCheckAll; }
            set { callsCheckAll = value; NotifyOfPropertyChange("CallsCheckAll"); }
        }
        ///通话记录总条数
        public int CallsCountTotal
        {
            get { return callsCountTotal; }
            set { callsCountTotal = value; NotifyOfPropertyChange("CallsCountTotal"); }
        }

        public bool? CallsViewCheckAll
        {
            get { return callsViewCheckAll; }
            set { callsViewCheckAll = value; NotifyOfPropertyChange("CallsViewCheckAll"); }
        }



        ///通话记录详细信息列表
        public AsyncObservableCollection<CallsInfo> CallsInfosLists
        {
            get { return callsInfosLists; }
            set { callsInfosLists = value; NotifyOfPropertyChange("CallsInfosLists"); }
        }
        ///通话记录文件列表
        public CallsDataFileClassification AllCallsClassification
        {
            get
            {
                return allCallsClassification;
            }
        }
        ///通话记录搜索结果文件列表
        public CallsDataFileClassification SearchCallsClassification
        {
            get { return searchCallsClassification; }
            set { searchCallsClassification = value; NotifyOfPropertyChange("SearchCallsClassification"); }
        }
        ///日历的选择状态
        public bool? CalendarsCheckAll
        {
            get { return calendarsCheckAll; }
            set { calendarsCheckAll = value; NotifyOfPropertyChange("CalendarsCheckAll"); }
        }
        ///日历总条数
        public int CalendarsCountTotal
        {
            get { return calendarsCountTotal; }
            set { calendarsCountTotal = value; NotifyOfPropertyChange("CalendarsCountTotal"); }
        }
        ///日历信息列表
        public AsyncObservableCollection<Calendars> CalendarsInfoLists
        {
            get { return calendarsInfoLists; }
            set { calendarsInfoLists = value; NotifyOfPropertyChange("CalendarsInfoLists"); }
        }
        ///所有日历文件列表
        public CalendarsDataFileClassification AllCalendarsClassification
        {
            get
            {
                return allCalendarsClassification;
            }
        }
        ///tblist当前选中项
        public Calendars SelectedCalendarsInfo
        {
            get { return selectedCalendarsInfo; }
            set { selectedCalendarsInfo = value; NotifyOfPropertyChange("SelectedCalendarsInfo"); }
        }
        ///日历信息搜索结果文件列表
        public CalendarsDataFileClassification SearchCalendarsClassification
        {
            get { return searchCalendarsClassification; }
            set { searchCalendarsClassification = value; NotifyOfPropertyChange("SearchCalendarsClassification"); }
        }
        ///附件的选择状态
        public bool CalendarsAttachmentsCheckAll
        {
            get { return calendarsAttachmentsCheckAll; }
            set { calendarsAttachmentsCheckAll = value; NotifyOfPropertyChange("CalendarsAttachmentsCheckAll"); }
        }
        ///附件总条数
        public int CalendarsAttachmentsCountTotal
        {
            get { return calendarsAttachmentsCountTotal; }
            set { calendarsAttachmentsCountTotal = value; NotifyOfPropertyChange("CalendarsAttachmentsCountTotal"); }
        }

        ///Wifi的选择状态
        public bool? WifiCheckAll
        {
            get { return wifiCheckAll; }
            set { wifiCheckAll = value; NotifyOfPropertyChange("WifiCheckAll"); }
        }

        public bool? WifiViewCheckAll
        {
            get { return wifiViewCheckAll; }
            set { wifiViewCheckAll = value; NotifyOfPropertyChange("WifiViewCheckAll"); }
        }
        ///Wifi总条数
        public int WifiCountTotal
        {
            get { return wifiCountTotal; }
            set { wifiCountTotal = value; NotifyOfPropertyChange("WifiCountTotal"); }
        }
        ///Wifi详细信息列表
        public AsyncObservableCollection<WifiInfo> WifiInfosLists
        {
            get { return wifiInfosLists; }
            set { wifiInfosLists = value; NotifyOfPropertyChange("WifiInfosLists"); }
        }
        ///Wifi文件列表
        public WifiDataFileClassification AllWifiClassification
        {
            get
            {
                return allWifiClassification;
            }
        }
        ///Wifi搜索结果文件列表
        public WifiDataFileClassification SearchWifiClassification
        {
            get { return searchWifiClassification; }
            set { searchWifiClassification = value; NotifyOfPropertyChange("SearchWifiClassification"); }
        }

        public bool IsUserinfoSuccess
        {
            get { return isUserinfoSuccess; }
            set { isUserinfoSuccess = value; NotifyOfPropertyChange("IsUserinfoSuccess"); }
        }
        public bool IsContactsSuccess
        {
            get { return isContactsSuccess; }
            set { isContactsSuccess = value; NotifyOfPropertyChange("IsContactsSuccess"); }
        }
        public bool IsMessagesSuccess
        {
            get { return isMessagesSuccess; }
            set { isMessagesSuccess = value; NotifyOfPropertyChange("IsMessagesSuccess"); }
        }
        public bool IsCalendarsSuccess
        {
            get { return isCalendarsSuccess; }
            set { isCalendarsSuccess = value; NotifyOfPropertyChange("IsCalendarsSuccess"); }
        }
        public bool IsCallsSuccess
        {
            get { return isCallsSuccess; }
            set { isCallsSuccess = value; NotifyOfPropertyChange("IsCallsSuccess"); }
        }
        public bool IsWifisSuccess
        {
            get { return isWifisSuccess; }
            set { isWifisSuccess = value; NotifyOfPropertyChange("IsWifisSuccess"); }
        }

        /// <summary>
        /// Bound to the elapsed-time display. _Timer_Elapsed truncates the value to hours, minutes
        /// and seconds.
        /// </summary>
        public TimeSpan RemainTime
        {
            get { return remainTime; }
            set { remainTime = value; NotifyOfPropertyChange("RemainTime"); }
        }
        /// <summary>
        /// Set to true in InitData, so the stop control starts out usable on every activation.
        /// </summary>
        public bool IsCanClickStop
        {
            get { return isCanClickStop; }
            set
            {
                isCanClickStop = value;
                NotifyOfPropertyChange("IsCanClickStop");
            }
        }
        public string HeadImage
        {
            get { return headImage; }
            set { headImage = value; NotifyOfPropertyChange("HeadImage"); }
        }
        public string UserName
        {
            get { return userName; }
            set { userName = value; NotifyOfPropertyChange("UserName"); }
        }
        public string UserSurName
        {
            get { return userSurName; }
            set { userSurName = value; NotifyOfPropertyChange("UserSurName"); }
        }
        public string UserAccountType
        {
            get { return userAccountType; }
            set { userAccountType = value; NotifyOfPropertyChange("UserAccountType"); }
        }
        public string UserBirthday
        {
            get { return userBirthday; }
            set { userBirthday = value; NotifyOfPropertyChange("UserBirthday"); }
        }
        public string UserID
        {
            get { return userID; }
            set { userID = value; NotifyOfPropertyChange("UserID"); }
        }
        public List<string> UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; NotifyOfPropertyChange("UserEmail"); }
        }
        public string UserUrl
        {
            get { return userUrl; }
            set { userUrl = value; NotifyOfPropertyChange("UserUrl"); }
        }
        public string UserWebsite
        {
            get { return userWebsite; }
            set { userWebsite = value; NotifyOfPropertyChange("UserWebsite"); }
        }
        public string UserFullName
        {
            get { return userFullName; }
            set { userFullName = value; NotifyOfPropertyChange("UserFullName"); }
        }
        /// <summary>
        /// The notification string must match this property name letter for letter, including its
        /// spelling, or bindings on it will not update.
        /// </summary>
        public bool UserInfoHavaData
        {
            get { return userInfoHaveData; }
            set { userInfoHaveData = value; NotifyOfPropertyChange("UserInfoHavaData"); }
        }
        #endregion

        #region 通用方法

        /// <summary>
        /// 初始化数据
        /// </summary>
        public override void OnActivate()
        {
            // The LogEvent handler is removed before it is added. This keeps one subscription when
            // the page is activated again, so each native log line is written once.
            base.OnActivate();
            _googleClass.LogEvent -= _googleClass_LogEvent;
            _googleClass.LogEvent += _googleClass_LogEvent;
            // InitData runs first because it replaces selecteCheckListInfos and clears
            // GoogleAccount. The steps after it refill those and would be wiped if the order were
            // reversed.
            InitData();
            // Overrides the one-second value that InitData put in the backing field, so the
            // display starts from zero.
            RemainTime = new TimeSpan(0);
            CheckRegisterStatus();
            // The account key comes from shared state set before this page opened.
            GoogleAccount = TempInfoHelper.accountKey;
            //添加，选中方式
            selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Wifi", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Calls", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Contacts", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Messages", IsSelected = false });
            selecteCheckListInfos.Add(new SelecteCheckListInfo { DataName = "Calendars", IsSelected = false });


            // Taken after the reset so the elapsed time counts from this activation.
            startTime = new TimeSpan(DateTime.Now.Ticks);
            ///创建timer
            if (!TempInfoHelper.isHistoryGoPage)
            {
                // At 300 ms per tick and 1.08 per step from 0.01, progress passes 70 after 65
                // ticks (0.01 + 65 × 1.08 = 70.21), about 19.5 seconds.
                _Timer = new System.Timers.Timer(300); //300

                //这里单独创建一个timer，目的是为了延长扫描时间
                _Timer2 = new System.Timers.Timer(300); //300
            }
            else
            {
                // When the page is reached from history the intervals are short. 65 ticks of 10 ms
                // reach 70 in about 0.65 s, and 330 ticks of 30 ms take _Timer2 from 70.21 to
                // 90.01 in about 10 s.
                _Timer = new System.Timers.Timer(10);
                _Timer2 = new System.Timers.Timer(30);
            }
            // Handlers are attached on every activation. Both the completion paths and
            // OnDeactivate detach them, so a later activation does not stack them.
            _Timer.Elapsed += _Timer_Elapsed;
            _Timer.Enabled = true;
            _Timer.Start();

            // _Timer2 is wired but left disabled. _Timer_Elapsed turns it on once progress has
            // reached 70.
            _Timer2.Elapsed += _Timer2_Elapsed;
            _Timer2.Enabled = false;

            // _CompleteTimer is also left disabled here. It drives progress only after something
            // enables it, and its handler then runs progress up to 100.
            _CompleteTimer.Elapsed += _CompleteTimer_Elapsed;
            _CompleteTimer.Enabled = false;
        }

        /// <summary>
        /// Forwards log lines from _googleClass to the log4net logger named "googleclr".
        /// </summary>
        private void _googleClass_LogEvent(LogLevel logLevel, string lpBuf)
        {
            ILog log = log4net.LogManager.GetLogger("googleclr");
            // Level d is written as Info and level e as Error. Any other level is dropped.
            switch (logLevel)
            {
                case LogLevel.d:
                    log.Info(lpBuf);
                    break;
                case LogLevel.e:
                    log.Error(lpBuf);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 离开页面停止Timer
        /// </summary>
        public override void OnDeactivate()
        {
            // Only detaches the handlers. The timers keep their state, but their ticks no longer
            // reach this view model.
            _Timer.Elapsed -= _Timer_Elapsed;
            _Timer2.Elapsed -= _Timer2_Elapsed;
            _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;
            _googleClass.LogEvent -= _googleClass_LogEvent;
        }

        /// <summary>
        /// Timer时的剩余时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ///计算剩余时间
            endTime = new TimeSpan(DateTime.Now.Ticks);
            // Duration makes the span positive even if the clock has gone back past startTime.
            TimeSpan span = endTime.Subtract(startTime).Duration();
            // Days are dropped. For example, a span of 75.6 seconds shows as 00:01:15.
            RemainTime = new TimeSpan(span.Hours, span.Minutes, span.Seconds);
            // Completion path: progress is forced to 100, and all three timers are stopped and
            // their handlers removed, so no further tick can move the bar or repeat the prompt.
            if (IsScaningComplete)
            {
                ValueProgress = 100;
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Elapsed -= _Timer_Elapsed;
                _Timer2.Enabled = false;
                _Timer2.Stop();
                _Timer2.Elapsed -= _Timer2_Elapsed;
                _CompleteTimer.Enabled = false;
                _CompleteTimer.Stop();
                _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;

                // A cancelled download skips the prompt entirely.
                if (!isCancelDownload)
                {
                    // m starts at 1 in InitData and is raised right after the check, so later
                    // completion passes in this or the other handlers skip the prompt.
                    if (m == 1 && IsComplete)
                    {
                        m = m + 1;
                        // Elapsed runs on a timer thread, so the report and the dialog are handed
                        // to Execute.UIThreadBeginInvoke.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            _gAManager.AsynSendGAReport("GoogleDrive", "ScanComplete", "SuccessGD");
                            string featureInfo;
                            // When this feature check passes, the user sees the finish dialog.
                            // Otherwise a buy link is sent and RegisterLimitMessage is broadcast
                            // for other listeners.
                            if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out featureInfo))
                            {
                                TS.UI.Controls.MessageBoxResult message2 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("googledatarecovery_scan_finish_window_tips"), "", Components.LanSer.GetString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
                            }
                            else
                            {
                                LinkHelper.SendShowBuy("Upgrade","Upgrade_ScanEnd");
                                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                            }
                        });

                    }
                }
            }
            else
            {
                // Below 70 this timer drives the bar itself. At 70 or more it hands over to
                // _Timer2 and calls Enabled and Start again on each later tick.
                if (valueProgress < 70)
                {
                    // Rounding to two decimals keeps the running sum exact at these steps. For
                    // example, 0.01 goes to 1.09, then 2.17.
                    ValueProgress = Math.Round(valueProgress + 1.08, 2);
                }
                else
                {
                    // _Timer keeps ticking after this point to keep the elapsed time current.
                    _Timer2.Enabled = true;
                    _Timer2.Start();
                }
            }
        }
        /// <summary>
        /// 设置为300ms，用于对扫描延时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _Timer2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Same completion path as in _Timer_Elapsed, so whichever timer ticks first after the
            // scan finishes does the shutdown.
            if (IsScaningComplete)
            {
                ValueProgress = 100;
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Elapsed -= _Timer_Elapsed;
                _Timer2.Enabled = false;
                _Timer2.Stop();
                _Timer2.Elapsed -= _Timer2_Elapsed;
                _CompleteTimer.Enabled = false;
                _CompleteTimer.Stop();
                _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;

                // The m, IsComplete and cancel checks are combined into one condition here, with
                // the same effect as the nested checks in _Timer_Elapsed.
                if (m == 1 && IsComplete && !isCancelDownload)
                {
                    m = m + 1;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        _gAManager.AsynSendGAReport("GoogleDrive", "ScanComplete", "SuccessGD");
                        string featureInfo;
                        if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out featureInfo))
                        {
                            TS.UI.Controls.MessageBoxResult message2 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("googledatarecovery_scan_finish_window_tips"), "", Components.LanSer.GetString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
                        }
                        else
                        {
                            LinkHelper.SendShowBuy("Upgrade","Upgrade_ScanEnd"); 
                            Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                        }
                    });
                }
            }
            else
            {
                // From 70.21 at 0.06 per tick, progress reaches 90.01 after 330 ticks, about 99 s
                // at 300 ms. Below 90 it keeps creeping.
                if (valueProgress < 90)
                {
                    ValueProgress = Math.Round(valueProgress + 0.06, 2);
                }
                else
                {
                    // _Timer_Elapsed keeps enabling this timer on each of its ticks. Each
                    // resulting tick lands here and stops it again, so the bar holds near 90 until
                    // the scan completes.
                    _Timer2.Enabled = false;
                    _Timer2.Stop();
                }
            }
        }

        /// <summary>
        /// Returns every piece of page state to its starting value for a fresh scan. It is called
        /// at the start of OnActivate.
        /// </summary>
        private void InitData()
        {
            // These are the characters replaced in the output path. A colon is not in the list, so
            // the drive separator is kept.
            char[] invalidFileNameChars = new char[] { '*', '?', '<', '>', '|', '\"' };
            // The folder is built under local application data from fixed folder names, the
            // account key and a timestamp such as 20240101123000 (format yyyyMMddHHmmss). Each
            // activation therefore gets its own folder, to the second.
            freePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldabex", "UltDataforAndroid", GoogleDataRecovery.Helper.TempInfoHelper.accountKey,
                DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The replacement runs over the whole path. For example, an account key "a|b" becomes
            // "a_b".
            foreach (char c in invalidFileNameChars)
            {
                freePath = freePath.Replace(c, '_');
            }
            // Arms the one-time gate on the finish prompt for this scan.
            m = 1;

            HeadImage = null;
            UserName = null;
            UserSurName = null;
            UserFullName = null;
            UserID = null;
            UserEmail = null;
            UserInfoHavaData = false;
            isContactsVisib = false;

            IsUserinfoSuccess = false;
            IsContactsSuccess = false;
            IsMessagesSuccess = false;
            IsCalendarsSuccess = false;
            IsCallsSuccess = false;
            IsWifisSuccess = false;

            // The list is replaced rather than cleared. OnActivate refills it right after this
            // call.
            selecteCheckListInfos = new List<SelecteCheckListInfo>();
            CurrentContactsList = new List<ContactsDetailInfo>();
            CurrentTbSelectedInfoType = 0;

            GoogleAccount = null;
            AllDataCountTotal = 0;
            ContactsCountTotal = 0;
            MessagesCountTotal = 0;
            // Progress starts at 0.01, not 0, so the first _Timer tick gives 1.09.
            ValueProgress = 0.01;
            IsScaningComplete = false;

            IsAllDataCheck = false;

            ContactsCheckAll = false;
            ContactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>();
            SelectedContactsInfo = null;

            MessagesCheckAll = false;
            MessagesInfosLists = new AsyncObservableCollection<Messages>();
            SelectedContactsInfo = null;
            SelectedMessagesInfo = null;
            // Setting an empty list makes the ItemMessage setter put the index at -1. The next
            // line sets it to 1 afterwards.
            ItemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
            MessagesSelectIndex = 1;

            CallsCheckAll = false;
            CallsCountTotal = 0;
            CallsViewCheckAll = false;
            CallsInfosLists = new AsyncObservableCollection<CallsInfo>();

            // The calls, messages, calendars, contacts and Wi-Fi classification objects get new
            // empty lists here, so no data from an earlier scan is kept.
            AllCallsClassification.AllDataFileInfos = new List<CallsInfo>();
            AllMessagesClassification.AllDataFileInfos = new List<Messages>();
            AllCalendarsClassification.AllDataFileInfos = new List<Calendars>();
            AllContactsClassification.AllDataFileInfos = new List<ContactsDetailInfo>();

            CalendarsCheckAll = false;
            CalendarsCountTotal = 0;
            CalendarsInfoLists = new AsyncObservableCollection<Calendars>();
            SelectedCalendarsInfo = null;

            WifiCheckAll = false;
            WifiViewCheckAll = false;
            WifiCountTotal = 0;
            WifiInfosLists = new AsyncObservableCollection<WifiInfo>();

            AllWifiClassification.AllDataFileInfos = new List<WifiInfo>();
            // Writes the backing field directly, so no change notice is raised. OnActivate then
            // sets RemainTime to zero.
            remainTime = new TimeSpan(0, 0, 1);
            IsCanClickStop = true;
            UserName = null;
            UserSurName = null;
            UserID = null;
            UserEmail = null;
            UserFullName = null;
            // A new export helper each time, so no export state carries over between activations.
            dataExportBase = new DataExportBase();
            isCancelDownload = false;
            IsComplete = false;
            // The completion type starts at Finish for each new scan.
            _scanCompleteType = ScanCompleteType.Finish;
        }
        #endregion

        /// <summary>
        /// 扫描完成回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _CompleteTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The completion branch matches the other two handlers. It stops and detaches all
            // three timers, then shows the prompt once, under the same gates.
            if (IsScaningComplete)
            {
                ValueProgress = 100;
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Elapsed -= _Timer_Elapsed;
                _Timer2.Enabled = false;
                _Timer2.Stop();
                _Timer2.Elapsed -= _Timer2_Elapsed;
                _CompleteTimer.Enabled = false;
                _CompleteTimer.Stop();
                _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;
                //扫描完成弹框
                if (m == 1 && IsComplete && !isCancelDownload)
                {
                    m = m + 1;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        _gAManager.AsynSendGAReport("GoogleDrive", "ScanComplete", "SuccessGD");
                        string featureInfo;
                        if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out featureInfo))
                        {
                            TS.UI.Controls.MessageBoxResult message = OkMessageDialogCustom.ShowMessage(_view.GetRDString("googledatarecovery_scan_finish_window_tips"), "", Components.LanSer.GetString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
                        }
                        else
                        {
                            LinkHelper.SendShowBuy("Upgrade","Upgrade_ScanEnd"); 
                            Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                        }
                    });
                }
            }
            else
            {
                // 98.92 is the highest value from which one more 1.08 step stays at or below 100
                // (98.92 + 1.08 = 100). For example, 90.01 reaches 99.73 after nine ticks, and the
                // next tick sets 100.
                if (ValueProgress < 98.92)
                {
                    // Uses the same step and rounding as _Timer, so the bar moves at that rate
                    // until it nears the end.
                    ValueProgress = Math.Round(valueProgress + 1.08, 2);
                }
                else
                {
                    // Reaching 100 without the scan-complete flag still ends the animation. It
                    // detaches this handler and stops _Timer if _Timer is still running.
                    ValueProgress = 100;
                    _CompleteTimer.AutoReset = true;
                    _CompleteTimer.Enabled = false;
                    _CompleteTimer.Stop();
                    _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;
                    // _Timer2 is not touched here. It stops itself whenever it sees progress at 90
                    // or more.
                    if (_Timer.Enabled)
                    {
                        _Timer.Enabled = false;
                        _Timer.Stop();
                    }
                    // The prompt here is gated only by the cancel flag, m and IsComplete. Unlike
                    // the other paths, it does not require IsScaningComplete.
                    if (!isCancelDownload && m == 1 && IsComplete)
                    {
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            _gAManager.AsynSendGAReport("GoogleDrive", "ScanComplete", "SuccessGD");
                            string featureInfo;
                            if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out featureInfo))
                            {
                                TS.UI.Controls.MessageBoxResult message3 = OkMessageDialogCustom.ShowMessage(_view.GetRDString("googledatarecovery_scan_finish_window_tips"), "", Components.LanSer.GetString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
                            }
                            else
                            {
                                LinkHelper.SendShowBuy("Upgrade","Upgrade_ScanEnd"); 
                                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                            }
                        });
                    }
                    // m is raised whether or not the prompt was shown, so a later completion pass
                    // will not show it.
                    m = m + 1;
                    // Every time this branch reaches 100, a navigation message is broadcast for
                    // listeners registered under "GoToUserInfoView".
                    Messenger.Default.Send<string>("", "GoToUserInfoView");
                }
            }
        }

        /// <summary>
        /// 加载界面时执行扫描
        /// </summary>
        /// <param name="view"></param>
        public override void OnViewLoaded(IView view)
        {
            // The base load handling runs first, then the scan is started off the loading thread
            // so the page can render while the timers animate progress.
            base.OnViewLoaded(view);
            // The "Scanning" report is sent before ScanStart, on the same background task.
            Task.Factory.StartNew(() =>
            {
                _gAManager.AsynSendGAReport("GoogleDrive", "Scanning", "");
                ScanStart();
            });
        }
    }
}
