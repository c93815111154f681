/*
 * Writes the signed-in user's profile and the call history to UTF-8 CSV files under per-category
 * folders, and keeps each data tab's tri-state "check all" flag in step with its item checkboxes.
 * It also restores or filters the shown lists by a search key and handles network, token,
 * registration and disk-space failures. The export methods share currentIndex with the export
 * dialog's progress. CallExportToCSV also obeys the pause gate _autoExportResetEvent and the
 * _isCancelled flag. Each search method clears and refills a shared Search*Classification list and
 * returns that same list object, so a later search changes what an earlier caller holds. Tab codes
 * 1, 2, 4, 5 and 7 stand for contacts, messages, calls, calendars and WiFi throughout.
 */
using CommonRegister.Helpers;
using CommonRegister.ViewModels;
using DllWrapper.Register;
using AppService;
using AppService.Component;
using AppService.Core;
using GoogleDataRecovery.Dialogs;
using TS.Common.Helper;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using static AppService.Component.Components;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        //导出CSV格式文件
        #region ExportToCSVFile
        /// <summary>
        /// 当前用户信息csv
        /// </summary>
        /// <param name="exportPath"></param>
        private void UserInfoExportToCSV(string exportPath)
        {
            // The profile goes into its own "UserInfo" subfolder of the export path, and
            // dataExportBase creates that folder only when it does not exist yet.
            string exportPathUserInfo = Path.Combine(exportPath, "UserInfo");

            if (!Directory.Exists(exportPathUserInfo))
            {
                dataExportBase.CreateExportFloders(exportPathUserInfo);
            }

            FileStream fc = null;
            StreamWriter sw = null;
            StringBuilder sb = null;
            // FileMode.Create replaces any UserInfo.csv left by an earlier export, and
            // FileShare.None keeps other handles off the file while it is written. The path is
            // joined with a literal backslash, so it follows the Windows separator.
            fc = new FileStream(exportPathUserInfo + "\\UserInfo.csv", FileMode.Create, FileAccess.Write, FileShare.None);
            sw = new StreamWriter(fc, Encoding.UTF8);
            sb = new StringBuilder();
            // Header row: a column is written only when its value is non-empty, so the set of
            // columns differs from user to user. Every name is followed by a comma, so the row
            // ends with a trailing comma.
            if (!string.IsNullOrEmpty(UserName))
            {
                sb.Append("FirstNname");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserSurName))
            {
                sb.Append("LastName");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserAccountType))
            {
                sb.Append("AccountType");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserBirthday))
            {
                sb.Append("Birthday");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserID))
            {
                sb.Append("UserID");
                sb.Append(",");
            }
            //邮箱可能存在多个
            for (int i = 0; i < UserEmail.Count; i++)
            {
                // One header column per address in UserEmail. For example, two addresses give
                // "E-mail 1,E-mail 2,", because the D format with no precision prints the plain
                // number.
                sb.Append($"E-mail {i + 1:D}");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserUrl))
            {
                sb.Append("URL");
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserWebsite))
            {
                sb.Append("WebSite");
                sb.Append(",");
            }
            sw.WriteLine(sb.ToString());

            // Value row: the fields are tested with the same conditions and in the same order as
            // the header, and each value passes through TempInfoHelper.WriteCellToCSV before its
            // comma.
            sb = new StringBuilder();
            if (!string.IsNullOrEmpty(UserName))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserName));
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserSurName))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserSurName));
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserAccountType))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserAccountType));
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserBirthday))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserBirthday));
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserID))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserID));
                sb.Append(",");
            }
            for (int i = 0; i < UserEmail.Count; i++)
            {
                if (!string.IsNullOrEmpty(UserEmail[i]))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(UserEmail[i]));
                    sb.Append(",");
                }
            }
            if (!string.IsNullOrEmpty(UserUrl))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserUrl));
                sb.Append(",");
            }
            if (!string.IsNullOrEmpty(UserWebsite))
            {
                sb.Append(TempInfoHelper.WriteCellToCSV(UserWebsite));
                sb.Append(",");
            }
            try
            {
                // Only the value row is written inside the try. currentIndex rises by one for the
                // whole profile, so the profile counts as a single exported item in the progress.
                sw.WriteLine(sb.ToString());
                currentIndex++;
            }
            catch (Exception ex)
            {
                logger.Error("Failed to Export WifiInfo to CSV===>" + ex.Message);
            }
            // Disposing the StreamWriter flushes the buffered text into the FileStream and closes
            // it. The later FileStream.Dispose then has nothing left to do.
            if (sw != null)
            {
                sw.Dispose();
            }
            if (fc != null)
            {
                fc.Dispose();
            }
        }

        /// <summary>
        /// 通话记录
        /// </summary>
        /// <param name="exportPath"></param>
        /// <param name="CallHistoryList"></param>
        private void CallExportToCSV(string exportPath, List<CallsInfo> CallHistoryList)
        {
            // Call history goes to a "Calls" subfolder, which is created on demand in the same way
            // as the profile folder.
            string exportPathCall = System.IO.Path.Combine(exportPath, "Calls");

            if (!System.IO.Directory.Exists(exportPathCall))
            {
                dataExportBase.CreateExportFloders(exportPathCall);
            }

            FileStream fc = null;
            StreamWriter sw = null;
            StringBuilder sb = null;
            // Calls.csv is overwritten on each export and locked against other handles until both
            // disposals below.
            fc = new FileStream(exportPathCall + "\\Calls.csv", FileMode.Create, FileAccess.Write, FileShare.None);
            sw = new StreamWriter(fc, Encoding.UTF8);
            sb = new StringBuilder();
            // The header has six fixed columns, each followed by a comma, whatever the content of
            // the list.
            sb.Append("Name");
            sb.Append(",");
            sb.Append("Phone Number");
            sb.Append(",");
            sb.Append("Date Time");
            sb.Append(",");
            sb.Append("Type");
            sb.Append(",");
            sb.Append("Duration");
            sb.Append(",");
            sb.Append("Deivces");
            sb.Append(",");
            sw.WriteLine(sb.ToString());
            // One row is written per call, in list order. Each pass through the loop is one unit
            // of progress.
            for (int i = 0; i < CallHistoryList.Count; i++)
            {
                // WaitOne blocks for as long as the reset event is unset, which pauses the export
                // between rows. Once it is released, _isCancelled ends the loop early, and the
                // rows written so far stay in the file because the disposals below still run.
                _autoExportResetEvent.WaitOne();
                if (_isCancelled) break;

                sb = new StringBuilder();
                // Unlike the profile export, the comma is appended whether or not the field is
                // empty. Every row therefore keeps all six column positions; a call with no name
                // starts with ",".
                if (!string.IsNullOrEmpty(CallHistoryList[i].Name))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Name));
                }
                sb.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].Number))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Number));
                }
                sb.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].Date))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Date));
                }
                sb.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].CallsType.ToString()))
                {
                    string type = string.Empty;
                    // The call type is turned into text: 0 gives the missed-call string, 1 the
                    // incoming string, and any other value the outgoing string, each read from
                    // _view.GetRDString by key. For example, a CallsType of 2 is written as the
                    // outgoing text.
                    if (CallHistoryList[i].CallsType == 0)
                    {
                        type = _view.GetRDString("google_drive_show_missed_call");
                    }
                    else if (CallHistoryList[i].CallsType == 1)
                    {
                        type = _view.GetRDString("google_drive_show_call_in");
                    }
                    else
                    {
                        type = _view.GetRDString("google_drive_show_call_out");
                    }
                    sb.Append(TempInfoHelper.WriteCellToCSV(type));
                }
                sb.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].Duration))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Duration));
                }

                sb.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].DeviceName))
                {
                    sb.Append(TempInfoHelper.WriteCellToCSV(CallHistoryList[i].DeviceName));
                }
                sb.Append(",");
                // A failed write is logged and that row is skipped. currentIndex counts only rows
                // actually written, while the dialog progress is refreshed after every row either
                // way.
                try
                {
                    sw.WriteLine(sb.ToString());
                    currentIndex++;
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to Export CallHistory to CSV===>" + ex.Message);
                }
                UpdateExportDialogProgress();
            }
            if (sw != null)
            {
                sw.Dispose();
            }
            if (fc != null)
            {
                fc.Dispose();
            }
        }
        #endregion

        #region ShowDataSelected
        /// <summary>
        /// Recomputes the "check all" flag of the tab named by CurrentTbSelectedInfoType only. The
        /// flag becomes true when every item is checked, false when none is, and null when they are
        /// mixed. For example, three contacts with two checked set ContactsCheckAll to null.
        /// </summary>
        private void ChangeShowDataSelected()
        {
            //Check whether the item is selected in real time
            //联系人
            if (CurrentTbSelectedInfoType == 1)
            {
                // The count guard matters because All() returns true on an empty sequence. Without
                // it an empty tab would flip to true; with it an empty list leaves the flag as it
                // was.
                if (AllContactsClassification.AllDataFileInfos.Count > 0)
                {
                    if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                    {
                        ContactsCheckAll = true;
                    }
                    else if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                    {
                        ContactsCheckAll = false;
                    }
                    else
                    {
                        ContactsCheckAll = null;
                    }
                }
            }
            //短信
            if (CurrentTbSelectedInfoType == 2)
            {
                if (AllMessagesClassification.AllDataFileInfos.Count > 0)
                {
                    if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                    {
                        MessagesCheckAll = true;
                    }
                    else if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                    {
                        MessagesCheckAll = false;
                    }
                    else
                    {
                        MessagesCheckAll = null;
                    }
                }
            }
            //通话记录
            if (CurrentTbSelectedInfoType == 4)
            {
                if (AllCallsClassification.AllDataFileInfos.Count > 0)
                {
                    if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                    {
                        CallsViewCheckAll = true;
                    }
                    else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                    {
                        CallsViewCheckAll = false;
                    }
                    else
                    {
                        CallsViewCheckAll = null;
                    }
                }
            }
            //日历
            if (CurrentTbSelectedInfoType == 5)
            {
                if (AllCalendarsClassification.AllDataFileInfos.Count > 0)
                {
                    if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                    {
                        CalendarsCheckAll = true;
                    }
                    else if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                    {
                        CalendarsCheckAll = false;
                    }
                    else
                    {
                        CalendarsCheckAll = null;
                    }
                }
            }
            //WiFi
            if (CurrentTbSelectedInfoType == 7)
            {
                if (AllWifiClassification.AllDataFileInfos.Count > 0)
                {
                    if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                    {
                        WifiViewCheckAll = true;
                    }
                    else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                    {
                        WifiViewCheckAll = false;
                    }
                    else
                    {
                        WifiViewCheckAll = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Show All DataFiles
        /// </summary>
        /// <param name="item"></param>
        public void RecoverOldData(int item)
        {
            // Rebuilds the shown collection for tab code item from the full classification list,
            // for example after a search has narrowed it, and resets that tab's total count. Codes
            // other than 1, 2, 4, 5 and 7 change no list, but the check-all flags are still
            // refreshed afterwards.
            switch (item)
            {
                case 1:
                    ContactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>(AllContactsClassification.AllDataFileInfos);
                    ContactsCountTotal = ContactsInfoLists.Count();
                    break;
                case 2:
                    MessagesInfosLists = new AsyncObservableCollection<Messages>(AllMessagesClassification.AllDataFileInfos);
                    MessagesCountTotal = MessagesInfosLists.Count();
                    break;
                case 4:
                    CallsInfosLists = new AsyncObservableCollection<CallsInfo>(AllCallsClassification.AllDataFileInfos);
                    CallsCountTotal = CallsInfosLists.Count();
                    break;
                case 5:
                    CalendarsInfoLists = new AsyncObservableCollection<Calendars>(AllCalendarsClassification.AllDataFileInfos);
                    CalendarsCountTotal = CalendarsInfoLists.Count();
                    break;
                case 7:
                    WifiInfosLists = new AsyncObservableCollection<WifiInfo>(AllWifiClassification.AllDataFileInfos);
                    WifiCountTotal = WifiInfosLists.Count();
                    break;
            }
            // This runs after the list swap so that the tri-state flag reflects the items now on
            // show.
            ChangeShowDataSelected();
        }

        #region SearchDataFiles
        /// <summary>
        /// 查找wifi
        /// </summary>
        private List<WifiInfo> SearchWifiDataFiles(List<WifiInfo> list, string searchKey)
        {
            // The shared result list is emptied before it is refilled, so results never pile up
            // across searches. The list that is returned is this same object.
            if (SearchWifiClassification.AllDataFileInfos != null)
            {
                SearchWifiClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                // An item matches when its SSID, Key or DeviceName contains searchKey, ignoring
                // case by lowering both sides. Null fields are skipped. For example, "home"
                // matches the SSID "MyHome". An empty key matches every item that has at least one
                // non-null field.
                foreach (WifiInfo item in list)
                {
                    if (item.SSID != null)
                    {

                        if (item.SSID.ToLower().Contains(searchKey.ToLower()))
                        {
                            // Several fields of one network can match. The Contains check keeps
                            // such an item from being added twice; for example, an SSID and a
                            // DeviceName that both hold "office" still yield one entry.
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Key != null)
                    {
                        if (item.Key.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.DeviceName != null)
                    {
                        if (item.DeviceName.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                }
            }
            return SearchWifiClassification.AllDataFileInfos;
        }

        /// <summary>
        /// 查找日历
        /// </summary>
        private List<Calendars> SearchCalendarsDataFiles(List<Calendars> list, string searchKey)
        {
            // Calendar search uses the same clear-then-fill pattern over nine text fields: Title,
            // Url, Memo, Description, DurationTimeStart, DurationTimeEnd, Site, Organizer and
            // Participant.
            if (SearchCalendarsClassification.AllDataFileInfos != null)
            {
                SearchCalendarsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (Calendars item in list)
                {
                    if (item.Title != null)
                    {
                        if (item.Title.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Url != null)
                    {
                        if (item.Url.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Memo != null)
                    {
                        if (item.Memo.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Description != null)
                    {
                        if (item.Description.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    // The start and end times are matched as plain text, so a fragment such as
                    // "10:" finds every event whose time string contains it.
                    if (item.DurationTimeStart != null)
                    {
                        if (item.DurationTimeStart.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.DurationTimeEnd != null)
                    {
                        if (item.DurationTimeEnd.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Site != null)
                    {
                        if (item.Site.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Organizer != null)
                    {
                        if (item.Organizer.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                    if (item.Participant != null)
                    {
                        if (item.Participant.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                }
            }
            return SearchCalendarsClassification.AllDataFileInfos;
        }

        /// <summary>
        /// 查找通话记录
        /// </summary>
        private List<CallsInfo> SearchCallsDataFiles(List<CallsInfo> list, string searchKey)
        {
            // Call search compares Name and Number only, and a hit in either one adds the record.
            // For example, "555" finds a call whose Number holds that digit run even when Name is
            // null.
            if (SearchCallsClassification.AllDataFileInfos != null)
            {
                SearchCallsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (CallsInfo item in list)
                {
                    if (item.Name != null || item.Number != null)
                    {
                        // The null tests inside the condition are needed because the outer check
                        // passes when only one of the two fields is set.
                        if ((item.Name != null && item.Name.ToLower().Contains(searchKey.ToLower())) || (item.Number != null && item.Number.ToLower().Contains(searchKey.ToLower())))
                        {
                            if (!SearchCallsClassification.AllDataFileInfos.Contains(item))
                            {
                                SearchCallsClassification.AllDataFileInfos.Add(item);
                            }
                        }
                    }
                }
            }
            return SearchCallsClassification.AllDataFileInfos;
        }

        /// <summary>
        /// 查找短信
        /// </summary>
        private List<Messages> SearchMessagesDataFiles(List<Messages> list, string searchKey)
        {
            // Message search fills the shared message result list, cleared first like the other
            // searches.
            if (SearchMessagesClassification.AllDataFileInfos != null)
            {
                SearchMessagesClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (Messages item in list)
                {
                    // The flag turns true at the first message body containing the key, and the
                    // break then ends the scan of that conversation. IndexOf returns 0 for an
                    // empty key, so an empty search matches every conversation with at least one
                    // non-null body.
                    bool BothCarId = false;
                    // Only the message body text is compared, case-insensitively in the current
                    // culture. Name is not searched. The block is entered only when the
                    // ChatMessageDetail collection exists.
                    if (item.ChatMessageDetail != null)
                    {
                        foreach (SelecteMessageDetail itemMsg in item.ChatMessageDetail)
                        {
                            if (itemMsg.MessageContentText != null)
                            {
                                if (!(itemMsg.MessageContentText.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) < 0))
                                {
                                    if (!BothCarId)
                                    {
                                        BothCarId = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Each conversation in the list is visited once here, so no Contains check
                        // is needed before the Add.
                        if (BothCarId)
                        {
                            SearchMessagesClassification.AllDataFileInfos.Add(item);
                        }
                    }
                }
            }
            return SearchMessagesClassification.AllDataFileInfos;
        }

        /// <summary>
        /// 查找联系人
        /// </summary>
        private List<ContactsDetailInfo> SearchContactsDataFiles(List<ContactsDetailInfo> list, string searchKey)
        {
            // Contacts are matched on Name alone, ignoring case by lowering both sides. Entries
            // with a null Name never match.
            if (SearchConatactsClassification.AllDataFileInfos != null)
            {
                SearchConatactsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (ContactsDetailInfo item in list)
                {
                    if (item.Name != null)
                    {
                        if (item.Name.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchConatactsClassification.AllDataFileInfos.Add(item);
                        }
                    }
                }
            }
            return SearchConatactsClassification.AllDataFileInfos;
        }
        #endregion

        /// <summary>
        /// 检查网络状态
        /// </summary>
        private bool CheckNetStatus()
        {
            // A return value of -1 from ChcekAppNetWork is taken as no network. Any other value
            // returns true with no side effects.
            bool isCheckStatus = true;
            if (_googleClass.ChcekAppNetWork() == -1)
            {
                // On a network loss, the download is flagged as cancelled and the three timers are
                // stopped. Their Elapsed handlers are also removed, so code that starts a timer
                // again must reattach its handler.
                isCancelDownload = true;
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Elapsed -= _Timer_Elapsed;

                _Timer2.Enabled = false;
                _Timer2.Stop();
                _Timer2.Elapsed -= _Timer2_Elapsed;

                _CompleteTimer.Enabled = false;
                _CompleteTimer.Stop();
                _CompleteTimer.Elapsed -= _CompleteTimer_Elapsed;
                // Scanning is marked complete before the message is shown, so the page leaves its
                // scanning state even while the dialog is open.
                IsScaningComplete = true;
                // The message box is a WPF window, so it is created through Execute.OnUIThread and
                // owned by the main window.
                Execute.OnUIThread(() =>
                {
                    var result = OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), string.Empty, LanSer.GetString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                });
                isCheckStatus = false;
            }
            return isCheckStatus;
        }

        /// <summary>
        /// A failed token check (the network being up) stops the download and opens the re-login
        /// dialog, modal; it returns false then, and the caller stops its work as after
        /// CheckNetStatus. Closing the dialog leaves the data downloaded so far on this page; a
        /// sign-in in it goes on to SelectFunctionView.
        /// </summary>
        private bool CheckTokenStatus(int checkGoogleTokenResult)
        {
            // 0 is the only result taken as a valid token. Every other code is written to the log
            // before the download is stopped.
            if (checkGoogleTokenResult == 0)
            {
                return true;
            }
            logger.Error("CheckGoogleToken failed===>" + checkGoogleTokenResult);
            isCancelDownload = true;
            IsScaningComplete = true;
            Execute.OnUIThread(() =>
            {
                TokenFailureLogin tokenFailureLogin = new TokenFailureLogin();
                tokenFailureLogin.Owner = Application.Current.MainWindow;
                WindowManager.ShowDialog(tokenFailureLogin);
            });
            return false;
        }

        /// <summary>
        /// Adds a handler to CommonUrlAction.RegisterStateChangedAction, so each call adds one more
        /// subscription. A later Success result sets IsRegister to true and any other result sets
        /// it to false, always on the UI thread.
        /// </summary>
        private void CheckRegisterStatus()
        {
            CommonUrlAction.RegisterStateChangedAction += (result, registerInfoModel) =>
            {
                Execute.OnUIThread(() =>
                {
                    switch (result)
                    {
                        case RegisterResult.Success:
                            IsRegister = true;
                            break;
                        default:
                            {
                                IsRegister = false;
                            }
                            break;
                    }
                });
            };

            // The current state is also read at once through ComRegisterHelper, so IsRegister is
            // correct before any change event arrives.
            IsRegister = ComRegisterHelper.CanUseFeatureAccountCenterV3(out _)? true : false;
            // The registry report takes 3 when registered and 2 otherwise, passed with an empty
            // second argument.
            int registerStateReport = IsRegister ? 3 : 2;
            UninstallerHelper.UpdateUserRegistryStatus(registerStateReport, "");
        }

        /// <summary>
        /// Called when the export target runs out of space. The export dialog is closed with
        /// IsCancel set to false before the warning is shown.
        /// </summary>
        public void NoEnoughSpaceException(string path)
        {
            Execute.OnUIThread(() =>
            {
                if (exportDialog != null)
                {
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }
                // An empty path only closes the dialog. Otherwise the first character is taken as
                // the drive letter, so "D:\Export" gives "D", which is formatted into the
                // localized warning.
                if (path != string.Empty)
                {
                    string diskname = path.ToString().Substring(0, 1);
                    string msg = string.Format(LanSer.GetString("googledatarecovery_googledatarecovery_scan_export_desk_little"), diskname);
                    var result = OkMessageDialogCustom.ShowMessage(msg, string.Empty, LanSer.GetString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                }
            });
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        private BackupAnalysisType ConverViewType(string type)
        {
            // Maps a "select all" control name to its BackupAnalysisType by exact, case-sensitive
            // string comparison. For example, "CallsSelectedAll" gives Calls, and the two
            // attachment names map to their own attachment types. Any unknown name, including a
            // different casing, gives None.
            if (type == "ContactsSelectedAll")
            {
                return BackupAnalysisType.Contacts;
            }
            else if (type == "MessagesSelectedAll")
            {
                return BackupAnalysisType.Message;
            }
            else if (type == "MessageAttachmentsSelectedAll")
            {
                return BackupAnalysisType.MessageAttachments;
            }
            else if (type == "CallsSelectedAll")
            {
                return BackupAnalysisType.Calls;
            }
            else if (type == "CalendarsSelectedAll")
            {
                return BackupAnalysisType.Calendars;
            }
            else if (type == "CalendarsAttachmentsSelectedAll")
            {
                return BackupAnalysisType.CalendarsAttachments;
            }
            else if (type == "WifiSelectedAll")
            {
                return BackupAnalysisType.Wifi;
            }
            else
            {
                return BackupAnalysisType.None;
            }
        }
    }
}
