/*
 * Part of the data display view model: it exports message conversations to JSON, runs the export
 * dialog's progress, cancel and error prompts, tracks registration state and confirms leaving or
 * closing. ExportItemsInTask walks the conversations in order. It cuts each conversation's
 * converted messages into chunks of at most 100, writes them to its Json folder, and last writes
 * one session list file. Both of its loops pause on _autoExportResetEvent and stop once
 * _isCancelled is set. ClickCancelResult drives that pause: it resets the event while the user is
 * asked, sets _isCancelled on OK, then sets the event again so the loops resume and exit. A
 * cancelled export never writes the session list file.
 */
using AndroidGoogleDataBackup;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using DllWrapper;
using GoogleDataRecovery.Clauses;
using GoogleDataRecovery.Core;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Enums;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Models.MessagesContent;
using GoogleDataRecovery.Views;
using GoogleDataRecovery.Views.DetailView.Calendars;
using GoogleDataRecovery.Views.DetailView.Messages;
using Newtonsoft.Json;
using RegisterAndLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GoogleDataRecovery.Models.MessageDecoder;
using GoogleDataRecovery.Helper.Network;
using UltData_Android.Themes.Controls;
using UltData_Android.Themes.UserControls;
using TSCommon;
using TS.UI.Presentations;
using GoogleDataRecovery.Views.DataExportView;
using AppService.VVM;
using AppService.Core.Extensions;
using GoogleDataRecovery.Helper.Pay;
using AppService.Logic.Contract;
using GoogleDataRecovery.Helper.Tools;
using GoogleDataRecovery.Helper.BackupDataReader;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        private System.Timers.Timer _CompleteTimer = new System.Timers.Timer(10);
        private ManualResetEvent _autoResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Pause gate for ExportItemsInTask. It is created unsignaled, so the export blocks at its
        /// first WaitOne until something calls Set. As a manual-reset event, one Set releases every
        /// wait until the next Reset.
        /// </summary>
        protected ManualResetEvent _autoExportResetEvent = new ManualResetEvent(false);

        #region Setting

        private int m = 1;

        List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();

        #endregion
        #region Contacts 数据

        List<ContactsDetailInfo> CurrentContactsList = new List<ContactsDetailInfo>();

        //搜索关键字
        string searchKeyword = string.Empty;

        bool? isAllDataCheck = false;
        bool? contactsCheckAll = false;

        // ContactsInfoLists
        AsyncObservableCollection<ContactsDetailInfo> contactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>();


        // AllContactsClassification
        ContactsDataFileClassification allContactsClassification = new ContactsDataFileClassification()
        {
            AllDataFileInfos = new List<ContactsDetailInfo>()
        };

        // SearchConatactsClassification
        ContactsDataFileClassification searchConatactsClassification = new ContactsDataFileClassification()
        {
            AllDataFileInfos = new List<ContactsDetailInfo>()
        };


        #endregion
        #region Messages详情
        bool? messagesCheckAll = false;
        // MessagesInfoLists
        AsyncObservableCollection<Messages> messagesInfosLists = new AsyncObservableCollection<Messages>();
        // AllMessagesClassification
        MessagesDataFileClassification allMessagesClassification = new MessagesDataFileClassification()
        {
            AllDataFileInfos = new List<Messages>()
        };

        // MessageDetailInfo
        AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();

        //当前信息下标
        int messagesSelectIndex = 1;

        // Search MessagesClassification
        MessagesDataFileClassification searchMessagesClassification = new MessagesDataFileClassification()
        {
            AllDataFileInfos = new List<Messages>()
        };

        #endregion
        #region Calls详情

        bool? callsCheckAll = false;
        bool? callsViewCheckAll = false;

        // CallsInfoLists
        AsyncObservableCollection<CallsInfo> callsInfosLists = new AsyncObservableCollection<CallsInfo>();
        // AllCallsClassification
        CallsDataFileClassification allCallsClassification = new CallsDataFileClassification()
        {
            AllDataFileInfos = new List<CallsInfo>()
        };

        // Search CallsClassification
        CallsDataFileClassification searchCallsClassification = new CallsDataFileClassification()
        {
            AllDataFileInfos = new List<CallsInfo>()
        };

        #endregion

        #region
        bool? calendarsCheckAll = false;

        // CalendarsInfoLists
        AsyncObservableCollection<Calendars> calendarsInfoLists = new AsyncObservableCollection<Calendars>();
        // AllCalendarsClassification
        CalendarsDataFileClassification allCalendarsClassification = new CalendarsDataFileClassification()
        {
            AllDataFileInfos = new List<Calendars>()
        };

        // Search CalendarsClassification
        CalendarsDataFileClassification searchCalendarsClassification = new CalendarsDataFileClassification()
        {
            AllDataFileInfos = new List<Calendars>()
        };

        #endregion

        #region 
        bool? wifiCheckAll = false;
        bool? wifiViewCheckAll = false;

        // WifiInfoLists
        AsyncObservableCollection<WifiInfo> wifiInfosLists = new AsyncObservableCollection<WifiInfo>();

        WifiDataFileClassification allWifiClassification = new WifiDataFileClassification()
        {
            AllDataFileInfos = new List<WifiInfo>()
        };

        // Search WifiClassification
        WifiDataFileClassification searchWifiClassification = new WifiDataFileClassification()
        {
            AllDataFileInfos = new List<WifiInfo>()
        };
        #endregion
        #region Export

        bool isCanClickStop = true;

        #endregion

        #region trim关键词

        string trimKeyWord = string.Empty;
        string oldTrimKeyWord = string.Empty;
        #endregion
        #region 注册
        /// <summary>
        /// Maps the registration check result onto IsRegister on the UI thread: re_success gives
        /// true, any other result gives false.
        /// </summary>
        private void OnRegisterChecked(object sender, DllWrapper.Register.RegisterResult result)
        {
            Execute.OnUIThread(() =>
            {
                if (result == DllWrapper.Register.RegisterResult.re_success)
                {
                    this.IsRegister = true;
                }
                if (result != DllWrapper.Register.RegisterResult.re_success)
                {
                    this.IsRegister = false;
                }
            });
        }
        #endregion

        #region 导出信息的流程

        /// <summary>
        /// Writes the conversations in msgList under typePath. MediaPath is handed to the
        /// dataExportBase converters, chunked detail JSON goes to the Json folder, and the session
        /// list goes to a .json file written by WriteToMsgListFile. Session ids run from 0 in list
        /// order. exportDialog must be set, because progress is pushed to it after each
        /// conversation that has messages.
        /// </summary>
        public virtual void ExportItemsInTask(string typePath, List<Messages> msgList)
        {
            var waitMsgList = msgList;

            //保存会话
            List<MessagesList> saveMsgList = new List<MessagesList>();
            // Shared buffer of converted messages. It is cleared after every flush, so it is empty
            // again when the next conversation starts unless a loop stopped early.
            List<MessageDetailInfo> detailInfos = new List<MessageDetailInfo>();
            var AllMsgCount = msgList.Count();
            int chatID = 0;
            // Chunk size. With chatID 3, a conversation of 250 converted messages gives buffers of
            // 100, 100 and 50, written as "3-0", "3-1" and "3-2".
            int detailNumber = 100;
            bool isError = false;
            var MediaPath = Path.Combine(typePath, "media");
            var JsonPath = Path.Combine(typePath, "Json");
            foreach (var itemMsg in waitMsgList)
            {
                // Blocks while the gate is reset, for example while the cancel prompt is open,
                // then checks the flag that ClickCancelResult sets. A cancel leaves the loop
                // before any further file is written.
                _autoExportResetEvent.WaitOne();
                if (_isCancelled)
                {
                    break;
                }

                try
                {
                    MessagesList messagesChatSession = dataExportBase.GetChatSessionJsonData(itemMsg, MediaPath);
                    // Every conversation takes its own id, also one without a message list (it
                    // writes no detail file), so detail file names and session ids stay in step.
                    messagesChatSession.id = chatID;
                    saveMsgList.Add(messagesChatSession);
                    string me = "";
                    // A conversation whose avatar equals this image path is marked as a group. Its
                    // ToMember text, wrapped in double quotes, goes into each of its detail
                    // chunks; every other conversation passes an empty string.
                    if (itemMsg.avatar == @"/GoogleDataRecovery;component/Themes/Images/nav_peoples@2x.png")
                    {
                        messagesChatSession.type = "group";
                        string mme = itemMsg.ToMember;
                        me = "\"" + mme + "\"";
                    }
                    // A conversation with a null Msg writes no detail file and pushes no progress,
                    // but it still gets an id and a session entry.
                    if (itemMsg.Msg != null)
                    {
                        List<string> WriteFileList = new List<string>();
                        foreach (var msgInfo in itemMsg.Msg)
                        {
                            _autoExportResetEvent.WaitOne();
                            if (_isCancelled)
                            {                               
                                break;
                            }
                            MessageDetailInfo messagesMsgData = dataExportBase.GetMsgJsonData(msgInfo, MediaPath);
                            // Null results are dropped, so one chunk of 100 may span more than 100
                            // source messages.
                            if (messagesMsgData != null)
                            {
                                detailInfos.Add(messagesMsgData);
                            }
                            // The buffer grows by at most one per pass, so this equality catches
                            // it exactly at 100. The chunk becomes a JSON string now, but it
                            // reaches disk only after the whole conversation has been read.
                            if (detailInfos.Count == detailNumber)
                            {
                                WriteFileList.Add(dataExportBase.DetailToJSON(itemMsg.Name, me, detailInfos));
                                detailInfos.Clear();
                            }
                        }

                        // Leaves before the remainder is flushed or any chunk is written, so a
                        // cancelled conversation leaves no detail file at all.
                        if (isError || _isCancelled)
                        {                           
                            break;
                        }
                        if (detailInfos.Count > 0)
                        {
                            WriteFileList.Add(dataExportBase.DetailToJSON(itemMsg.Name, me, detailInfos));
                            detailInfos.Clear();
                        }


                        //写入文件
                        UpdateExportDialogProgress();
                        // A single chunk is written under the bare id, such as "3". Several chunks
                        // get a "-index" suffix, so both name forms can occur in the Json folder.
                        if (WriteFileList.Count == 1)
                        {
                            dataExportBase.WriteMsgDatailFile(WriteFileList[0], JsonPath, chatID.ToString());
                        }
                        else
                        {
                            for (int l = 0; l < WriteFileList.Count; l++)
                            {
                                dataExportBase.WriteMsgDatailFile(WriteFileList[l], JsonPath, string.Format("{0}-{1}", chatID, l));
                            }
                        }
                    }
                    chatID++;

                    // currentIndex is a field and is not reset here. It is bumped after the
                    // progress update, so the value shown excludes the conversation just written.
                    currentIndex++;

                }
                catch (IOException)
                {
                    logger.Error("Export Message no EnoughSpace" + typePath);
                    isError = true;
                    // Passed on, so the export command reports the failed write and stops.
                    throw;
                }
              
            }


            // Reached on cancellation. Returning here skips the session list, so the detail files
            // already written stay without one.
            if (isError || _isCancelled)
            {                
                return;
            }

            //写入session
            dataExportBase.WriteToMsgListFile(dataExportBase.ListToJSON(saveMsgList), typePath, ".json");


            Thread.Sleep(100);
        }


        private void UpdateExportDialogProgress()
        {
            // Percentage of conversations done. With currentIndex 3 and exportListCount 12, this
            // is 3.0 / 12 * 100 = 25. The cast keeps the division in floating point; integer
            // division would give 0 until the last item.
            double progress = (double)currentIndex / exportListCount * 100;

            exportDialog.UpdateProgress(progress);
        }


        /// <summary>
        /// 没有写入文件权限
        /// </summary>
        private void NoPermissioException()
        {
            // Goes through Execute.OnUIThread, so it can be called from the export task.
            Execute.OnUIThread(() =>
            {
                //关闭导出弹框
                if (exportDialog != null)
                {
                    // Cleared before closing, the same way ClickCancelResult does when the user
                    // confirms a cancel.
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);

            });
        }

        /// <summary>
        /// 导出时候连接断开
        /// </summary>
        private void DisconnectException()
        {
            Execute.OnUIThread(() =>
            {
                //关闭导出弹框
                if (exportDialog != null)
                {
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }
                OkMessageDialogCustom.ShowMessage(AppService.Component.Components.LanSer.GetString("scan_export_path_lost"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            });
        }

        /// <summary>
        /// 点击取消
        /// </summary>
        private void ClickCancel()
        {
            // The bool result is dropped; only the state changes made in ClickCancelResult matter.
            ClickCancelResult();
        }
        /// <summary>
        /// 取消弹窗处理
        /// </summary>
        /// <returns></returns>
        private bool ClickCancelResult()
        {
            bool result = false;
            // Resetting first pauses both export loops at their next WaitOne, so no further item
            // is processed while the prompt is open.
            _autoExportResetEvent.Reset();
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_cancel"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), AppService.Component.Components.LanSer.GetString("btn_cancel"), MessageBoxImage.Exclamation, exportDialog.Owner) == MessageBoxResult.OK)
            {
                exportDialog.IsCancel = false;
                // Set before the gate reopens, so the released loops see it at once and break.
                _isCancelled = true;
                result = true;
            }
            // Reopened whatever the answer, so a declined cancel lets the export go on from where
            // it paused.
            _autoExportResetEvent.Set();
            return result;
        }


        #endregion
        /// <summary>
        /// Declining the prompt cancels the navigation. Confirming disposes the static _googleClass
        /// shared through ViewModelBase; the login view model builds a new one at each sign-in.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow) != MessageBoxResult.OK)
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
        /// Same confirmation for closing the window, but _googleClass is not disposed.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow) != MessageBoxResult.OK)
            {
                isCancel = true;
            }
            else
            {
                isCancel = false;
            }

            base.OnClosing(ref isCancel);
        }
    }
}
