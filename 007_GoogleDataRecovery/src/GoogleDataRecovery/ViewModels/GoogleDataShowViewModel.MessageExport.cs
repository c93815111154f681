/*
 * Exports chosen message conversations to a folder of HTML resources and JSON files, and handles
 * leaving or closing the scan page. ExportMessages prepares the "Messages" folder, copies the
 * application's Resource folder into it, and runs ExportItemsInTask on its "HTML" subfolder.
 * ExportItemsInTask writes each conversation's messages as numbered JSON detail files, then writes
 * one list file naming every conversation. Before each conversation and each message it waits on
 * _autoExportResetEvent, so ClickCancelResult can pause the export while its confirmation is open
 * and then cancel it. OnBackToMain and OnClosing ask the user before letting the base class go on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using AppService.Core;
using DeleteDataRecover.Helper;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Helper.Network;
using GoogleDataRecovery.Models;
using static GoogleDataRecovery.Models.MessagesContent;
using GoogleDataRecovery.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// 选择功能模块导出功能
    /// </summary>
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        //是否扫描完成
        private System.Timers.Timer _CompleteTimer = new System.Timers.Timer(10d);
        //扫描备份等待
        private ManualResetEvent _autoResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Starts non-signaled, so WaitOne in the export loops blocks until it is Set.
        /// ClickCancelResult resets it while its dialog is open and sets it again afterwards,
        /// whatever the answer.
        /// </summary>
        protected ManualResetEvent _autoExportResetEvent = new ManualResetEvent(false);      // 暂停和继续

        private bool isCancelDownload = false; //是否取消同步
        private bool isContactsVisib = false;  // 联系人列表首次加载完成
        private bool isExportSuccess = false;       // 是否导出完成
        private ScanCompleteType _scanCompleteType = ScanCompleteType.Finish; // 扫描完成完成类型(未完成、完成)
        int m = 1;                                  // 当前扫描的数据类型
        /// <summary>
        /// ExportItemsInTask advances this once per finished conversation, and
        /// UpdateExportDialogProgress reads it. Nothing in this part resets it, so it carries over
        /// between exports.
        /// </summary>
        private int currentIndex = 0;               // 当前导出的项目在item中的索引
        private List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
        private List<ContactsDetailInfo> CurrentContactsList = new List<ContactsDetailInfo>();
        string freePath = null;                     // Free盘符
        double valueProgress = 0;                   // 扫描进度条值
        int currentTbSelectedInfoType = 0;          // 当前选中的模块

        private bool isScaningComplete = false;     // 收索是否完成
        private bool isComplete = false;            // 扫描是否完成
        private bool isRegister = false;            // Register界面是否显示
        private bool isClickSearch = false;         // 是否点击搜索按钮
        private bool isSearchKey = false;           // SearchBar中是否有关键字
        private string searchKeyword = string.Empty;// 在searchbar中的关键字
        private bool? isAllDataCheck = false;

        #region 联系人

        private System.Nullable<Boolean> contactsCheckAll = false;              // contacts Scan all check
        private int contactsCountTotal = 0;                                     // Contacts列表中所有数据的个数
        private AsyncObservableCollection<ContactsDetailInfo> contactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>();   // 已经扫描到的contacts列表
        private ContactsDataFileClassification allContactsClassification =
            new ContactsDataFileClassification { AllDataFileInfos = new List<ContactsDetailInfo>() };             // 联系人数据的所有复选框Models
        /// <summary>
        /// Pairs with allContactsClassification, and the messages, calls, calendars and wifi blocks
        /// below repeat the pattern. Each type keeps one model for all scanned items and one for
        /// search results.
        /// </summary>
        private ContactsDataFileClassification searchConatactsClassification =                                  // Search Models
            new ContactsDataFileClassification { AllDataFileInfos = new List<ContactsDetailInfo>() };

        #endregion

        #region message

        private bool? messagesCheckAll = false;                             // All Check
        private int messagesCountTotal = 0;                                 // Messages 列表中所有数据的个数
        private AsyncObservableCollection<Messages> messagesInfosLists = new AsyncObservableCollection<Messages>();   // 已经扫描到的messages列表
        private MessagesDataFileClassification allMessagesClassification =
            new MessagesDataFileClassification { AllDataFileInfos = new List<Messages>() };             // message 数据的所有复选框Models                         
 
        private AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
        private int messagesSelectIndex = 1;
        private MessagesDataFileClassification searchMessagesClassification =                           // Search Models
            new MessagesDataFileClassification { AllDataFileInfos = new List<Messages>() };

        #endregion

        private bool messageAttachmentsCheckAll = false;    // message attachments check all
        private int messageAttachmentsCountTotal = 0;       // message attachments 列表中所有数据的个数

        #region Calls

        private bool? callsCheckAll = false;                // Calls check all
        private bool? callsViewCheckAll = false;            // Calls View CheckAll
        private int callsCountTotal = 0;                    // Calls列表中所有数据的个数

        private AsyncObservableCollection<CallsInfo> callsInfosLists = new AsyncObservableCollection<CallsInfo>();   // 已经扫描到的Calls列表                
        private CallsDataFileClassification allCallsClassification =
            new CallsDataFileClassification { AllDataFileInfos = new List<CallsInfo>() };             // calls 数据的所有复选框Models 
        private CallsDataFileClassification searchCallsClassification =
            new CallsDataFileClassification { AllDataFileInfos = new List<CallsInfo>() };           // Search Models

        #endregion

        #region Calendars

        private System.Nullable<Boolean> calendarsCheckAll = false;         // calendars scan all check
        private int calendarsCountTotal = 0;                                // calendars 列表中所有数据的个数

        private AsyncObservableCollection<Calendars> calendarsInfoLists = new AsyncObservableCollection<Calendars>();   // 已经扫描到的calendars列表
        private CalendarsDataFileClassification allCalendarsClassification =
            new CalendarsDataFileClassification { AllDataFileInfos = new List<Calendars>() };             // Calendars 数据的所有复选框Models                               
        private CalendarsDataFileClassification searchCalendarsClassification =                                 // Search Models
            new CalendarsDataFileClassification { AllDataFileInfos = new List<Calendars>() };
        private bool calendarsAttachmentsCheckAll = false;  // calendar attachments check all
        private int calendarsAttachmentsCountTotal = 0;     // calendar attachments 列表中所有数据的个数

        #endregion

        #region Wifi

        private bool? wifiCheckAll = false;                // Wifi Check All
        private bool? wifiViewCheckAll = false;            // Wifi View All

        private int wifiCountTotal = 0;                    // Wifi列表中所有数据的个数

        private AsyncObservableCollection<WifiInfo> wifiInfosLists = new AsyncObservableCollection<WifiInfo>();   // 已经扫描到的Wifi列表                       
        private WifiDataFileClassification allWifiClassification =                              // wifi数据的所有复选框Models
            new WifiDataFileClassification { AllDataFileInfos = new List<WifiInfo>() };
        private WifiDataFileClassification searchWifiClassification =
            new WifiDataFileClassification { AllDataFileInfos = new List<WifiInfo>() };         // Search Models

        #endregion

        #region Scaning

        private bool isUserinfoSuccess = false;
        private bool isContactsSuccess = false;
        private bool isMessagesSuccess = false;
        private bool isCalendarsSuccess = false;
        private bool isCallsSuccess = false;
        private bool isWifisSuccess = false;
        private bool isCanClickStop = true;

        #endregion

        #region Export

        string userAccountType = null;          //User account type
        int i = 0;

        #endregion

        string trimKeyWord = string.Empty;
        string oldTrimKeyWord = string.Empty;

        #region Public Method

        /// <summary>
        /// 导出message
        /// </summary>
        public void ExportMessages(string selectPath, List<Messages> msgList)
        {
            string exportPath = "";
            // The chosen folder is kept in defaultFloder before the export subfolder is created.
            this.defaultFloder = selectPath;
            // CreateExportFloders returns null when it cannot make the folder, and the export then
            // stops before anything is copied.
            exportPath = dataExportBase.CreateExportFloders(Path.Combine(selectPath, "Messages"));
            if (exportPath == null)
                return;

            string exeFileResourcePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource");
            // The whole Resource folder beside the executable is copied into the export folder,
            // next to the HTML output written below.
            TS.Common.Helper.DiskHelper.CopyDirectory(exeFileResourcePath, exportPath);
            try
            {
                string typePath = Path.Combine(exportPath, "HTML");
                ExportItemsInTask(typePath, msgList);
            }
            catch (IOException)
            {
                // A failed write goes on to the export command, which reports it as lack of
                // space (or a lost folder) and stops the export.
                throw;
            }
            catch (Exception ex)
            {
                // On any other failure, the dialog is closed before the error is shown so the
                // message box does not appear behind a progress window that no longer moves.
                if (exportDialog != null)
                {
                    exportDialog.Close();
                }
                Execute.OnUIThread(() =>
                {
                    logger.Error("Message ExportItemInTask is  failed");
                    TS.UI.Controls.ModernDialog.ShowMessage(ex.Message, "", TS.UI.Controls.MessageBoxButton.OK, Application.Current.MainWindow);
                });
            }
        }

        /// <summary>
        ///  将消息导出到Html
        /// </summary>
        /// <param name="typePath">导出路径</param>
        public virtual void ExportItemsInTask(string typePath, List<Messages> msgList)
        {
            // The same list is counted for progress and walked for export, so the two always match
            // in size.
            var itemInfos = msgList;

            //Messages list 导出
            var messageList = new List<MessagesList>();
            var msgListJson = new List<MessageDetailInfo>();
            //导出列表的个数
            int exportListCount = Enumerable.Count(msgList);
            //当前所有联系人的个数 用于生成Json
            int msgTotal = 0;
            //分组的个数
            int groupCount = 100;
            bool isSpaceNoEnough = false;

            //媒体文件资源文件夹
            string resPath = Path.Combine(typePath, "media");

            //Json文件夹
            string jsonPath = Path.Combine(typePath, "Json");
            // One pass per conversation. msgTotal gives the file and list id, and currentIndex
            // drives progress.
            foreach (var msg in itemInfos)
            {
                // Blocks while the export is paused, for instance while the cancel confirmation is
                // shown, and only then checks for cancellation.
                _autoExportResetEvent.WaitOne();
                if (_isCancelled)
                {
                    break;
                }
                try
                {
                    //每一页写入道Json中
                    MessagesList messageJson = dataExportBase.GetChatSessionJsonData(msg, resPath);
                    // The id is taken from msgTotal, which every conversation moves on, also
                    // one with a null Msg (it writes no detail file), so no two share an id.
                    messageJson.id = msgTotal;
                    messageList.Add(messageJson);

                    // Stays empty for one-to-one chats. Group chats fill it with the quoted
                    // ToMember text, which goes into every detail chunk of the conversation.
                    string member = "";
                    //如果是组的话
                    if (msg.avatar == "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/nav_peoples@2x.png")
                    {
                        messageJson.type = "group";
                        var memberList = msg.ToMember;
                        member = "\"" + memberList + "\"";
                    }
                    //一个ID
                    if (msg.Msg != null)
                    {
                        List<string> jsonStrs = new List<string>();
                        int index = 0;
                        // msgListJson is declared outside the conversation loop. It is flushed
                        // when a chunk reaches 100 and after each conversation, so chunks never
                        // mix conversations.
                        foreach (var info in msg.Msg)
                        {
                            _autoExportResetEvent.WaitOne();
                            if (_isCancelled)
                            {
                                break;
                            }

                            //遍历当前会话数据
                            MessageDetailInfo sessionJson = dataExportBase.GetMsgJsonData(info, resPath);
                            // Messages for which GetMsgJsonData returns null are skipped and do
                            // not count toward the 100.
                            if (sessionJson != null)
                            {
                                msgListJson.Add(sessionJson);
                            }
                            if (msgListJson.Count == groupCount)//keep 100 per group.
                            {
                                jsonStrs.Add(dataExportBase.DetailToJSON(msg.Name, member, msgListJson));
                                msgListJson.Clear();
                            }

                        }
                        // Leaving the outer loop here also skips the tail write and the progress
                        // update for a conversation cut short by cancellation.
                        if (isSpaceNoEnough || _isCancelled)
                        {
                            break;
                        }

                        if (msgListJson.Count > 0)
                        {
                            jsonStrs.Add(dataExportBase.DetailToJSON(msg.Name, member, msgListJson));
                            msgListJson.Clear();
                        }
                        // Progress is taken before currentIndex is advanced, so it shows
                        // conversations finished before this one. With 12 conversations, the
                        // fourth reports 3/12 = 25%.
                        UpdateExportDialogProgress();
                        // A single chunk is written under the plain id, such as "7". Several
                        // chunks get "7-0", "7-1", and so on. A conversation with no messages
                        // leaves jsonStrs empty, so no detail file is written.
                        if (jsonStrs.Count == 1)
                        {
                            dataExportBase.WriteMsgDatailFile(jsonStrs[0], jsonPath, msgTotal.ToString());
                        }
                        else
                        {
                            for (int ii = 0; ii < jsonStrs.Count; ii++)
                            {
                                dataExportBase.WriteMsgDatailFile(jsonStrs[ii], jsonPath, string.Format("{0}-{1}", msgTotal, ii));
                            }
                        }
                    }
                    msgTotal++;

                    currentIndex++;
                }
                catch (IOException)
                {
                    logger.Error("Export Message no EnoughSpace" + typePath);
                    isSpaceNoEnough = true;
                    // Passed on, so the export command reports the failed write and stops.
                    throw;
                }
            }

            // A cancelled export returns here, so the list file is never written and the detail
            // files written so far are left on disk.
            if (isSpaceNoEnough || _isCancelled)
            {
                return;
            }
            //list file write to file
            dataExportBase.WriteToMsgListFile(dataExportBase.ListToJSON(messageList), typePath, ".json");
            Thread.Sleep(100);

        }

        /// <summary>
        /// Turns the conversation counter into a percentage for the export dialog. For example,
        /// currentIndex 5 over exportListCount 20 gives 25.
        /// </summary>
        private void UpdateExportDialogProgress()
        {
            double progress = (double)currentIndex / exportListCount;
            double percentageComplete = progress * 100;

            exportDialog.UpdateProgress(percentageComplete);
        }

        /// <summary>
        /// Closes the export dialog on the UI thread, clearing IsCancel first, and then warns that
        /// the target disk is invalid. DisconnectException follows the same steps with the
        /// lost-path message.
        /// </summary>
        private void NoPermissioException()
        {
            Execute.OnUIThread(() =>
            {
                if (exportDialog != null)
                {
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(
                    _view.GetRDString("scan_export_desk_invalid"), "",
                    AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning,
                    Application.Current.MainWindow);
            });
        }
        private void DisconnectException()
        {
            Execute.OnUIThread(() =>
            {
                if (exportDialog != null)
                {
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(
                    AppService.Component.Components.LanSer.GetString("scan_export_path_lost"), "",
                    AppService.Component.Components.LanSer.GetString("btn_ok"),
                    MessageBoxImage.Warning, Application.Current.MainWindow);
            });
        }

        /// <summary>
        /// 点击取消按钮或导出取消按钮
        /// </summary>
        private void ClickCancel()
        {
            // The confirmation result is discarded here. Callers that need it use
            // ClickCancelResult.
            ClickCancelResult();
        }
        /// <summary>
        /// cancel result
        /// </summary>
        private bool ClickCancelResult()
        {
            bool isCancelExport = false;
            _autoExportResetEvent.Reset();
            string msg = _view.GetRDString("googledatarecovery_scan_export_cancel");
            // exportDialog.Owner is used as the owner, so an export dialog must exist when this is
            // called.
            var themeMsg = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(msg, "", AppService.Component.Components.LanSer.GetString("btn_ok"), AppService.Component.Components.LanSer.GetString("btn_cancel"), MessageBoxImage.Warning, exportDialog.Owner);
            if (themeMsg == TS.UI.Controls.MessageBoxResult.Yes)
            {
                exportDialog.IsCancel = false;
                _isCancelled = true;
                isCancelExport = true;
            }
            _autoExportResetEvent.Set();
            return isCancelExport;
        }

        /// <summary>
        /// Leaving for the main page happens only after a Yes. That answer also releases the Google
        /// data manager before base.OnBackToMain runs, and any other answer sets isCancel so the
        /// navigation is refused.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            var msgresult = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (msgresult != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                _googleClass.DisposeManage();
                isCancel = false;
            }

            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Same confirmation pattern as OnBackToMain, without releasing the manager.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            var msgresult = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "",
                _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (msgresult != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                isCancel = false;
            }
            base.OnClosing(ref isCancel);
        }

        #endregion
    }
}
