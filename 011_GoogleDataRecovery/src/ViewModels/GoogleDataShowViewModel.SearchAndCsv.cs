/*
 * Handles search, select-all state, restoring the full lists and CSV export in the Google backup
 * viewer. Each category (contacts, messages, calls, calendars, Wi-Fi) has a full list in an
 * All…Classification and a filtered list in a Search…Classification. The search methods refill the
 * filtered list from a source list. RecoverOldData copies the full list back into the displayed
 * collection and then calls ChangeShowDataSelected to recompute the tri-state select-all flag for
 * the current tab. The export methods write one CSV per category under the export folder and add
 * each written row to currentIndex for progress; the calls and Wi-Fi exports also check a pause
 * event and a cancel flag between rows. CheckNetStatus and NoEnoughSpaceException stop work and
 * report errors on the UI thread.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Timers;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// GoogleDataShowViewModel
    /// </summary>
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        #region CheckALL
        //UI更新所有radiobutton的选择状态的次要接口
        private void ChangeShowDataSelected()
        {
            //联系人全选状态判断
            if (CurrentTbSelectedInfoType == ((int)GoogleDataRecovery.Models.BackupAnalysisType.Contacts)
                && AllContactsClassification.AllDataFileInfos.Count > 0)
            {
                // Only the tab named by CurrentTbSelectedInfoType is recomputed, and an empty list
                // leaves its flag as it was. The flag has three states: true when every item is
                // checked, false when none is, null when the list is mixed. For example, 3
                // contacts with 2 checked fail both All tests and give null, the indeterminate
                // state.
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
            //短信全选状态判断
            if (CurrentTbSelectedInfoType == ((int)GoogleDataRecovery.Models.BackupAnalysisType.Message)
                && AllMessagesClassification.AllDataFileInfos.Count > 0)
            {
                // Messages follow the same three-way rule as contacts; calls, calendars and Wi-Fi
                // below repeat it again, each for its own flag.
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
            // 通话记录全选状态判断
            if (CurrentTbSelectedInfoType == ((int)GoogleDataRecovery.Models.BackupAnalysisType.Calls)
                && AllCallsClassification.AllDataFileInfos.Count > 0)
            {
                // Calls write CallsViewCheckAll, and Wi-Fi below writes WifiViewCheckAll;
                // contacts, messages and calendars use the shorter …CheckAll names.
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
            //日历全选状态判断
            if (CurrentTbSelectedInfoType == ((int)GoogleDataRecovery.Models.BackupAnalysisType.Calendars)
                && AllCalendarsClassification.AllDataFileInfos.Count > 0)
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
            //WiFi全选状态判断
            if (CurrentTbSelectedInfoType == ((int)GoogleDataRecovery.Models.BackupAnalysisType.Wifi)
                && AllWifiClassification.AllDataFileInfos.Count > 0)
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
        #endregion
        /// <summary>
        /// Restores the displayed list for one category from its full, unfiltered list. The item
        /// argument is a BackupAnalysisType value cast to int. Each case assigns a new
        /// AsyncObservableCollection built from the full list instead of editing the old one, and
        /// sets the matching count total from that collection. A value outside the five cases
        /// changes no list but still reaches the checkbox refresh at the end.
        /// </summary>
        public void RecoverOldData(int item)
        {
            switch (item)
            {
                case (int)Models.BackupAnalysisType.Contacts:
                    // The new collection is filled from AllDataFileInfos, so any earlier search
                    // filter is dropped; for example, 40 contacts filtered down to 3 show all 40
                    // again and ContactsCountTotal becomes 40.
                    ContactsInfoLists = new AppService.Core.AsyncObservableCollection<GoogleDataRecovery.Models.ContactsDetailInfo>(AllContactsClassification.AllDataFileInfos);
                    ContactsCountTotal = ContactsInfoLists.Count();
                    break;
                case (int)Models.BackupAnalysisType.Message:
                    MessagesInfosLists = new AppService.Core.AsyncObservableCollection<GoogleDataRecovery.Models.Messages>(AllMessagesClassification.AllDataFileInfos);
                    MessagesCountTotal = MessagesInfosLists.Count();
                    break;
                case (int)Models.BackupAnalysisType.Calls:
                    CallsInfosLists = new AppService.Core.AsyncObservableCollection<GoogleDataRecovery.Models.CallsInfo>(AllCallsClassification.AllDataFileInfos);
                    CallsCountTotal = CallsInfosLists.Count();
                    break;
                case (int)Models.BackupAnalysisType.Calendars:
                    CalendarsInfoLists = new AppService.Core.AsyncObservableCollection<GoogleDataRecovery.Models.Calendars>(AllCalendarsClassification.AllDataFileInfos);
                    CalendarsCountTotal = CalendarsInfoLists.Count();
                    break;
                case (int)Models.BackupAnalysisType.Wifi:
                    WifiInfosLists = new AppService.Core.AsyncObservableCollection<GoogleDataRecovery.Models.WifiInfo>(AllWifiClassification.AllDataFileInfos);
                    WifiCountTotal = WifiInfosLists.Count();
                    break;
            }
            //更新当前查看数据文件的鼠标点选状态
            ChangeShowDataSelected();
        }


        #region Searche

        /// <summary>
        /// Refills SearchWifiClassification.AllDataFileInfos with the items from list whose SSID,
        /// Key or DeviceName contains searchKey, ignoring case by lowering both sides. For example,
        /// the key "Home" matches SSID "MyHomeNet" because "myhomenet" contains "home". The
        /// returned list is that shared field itself, so the next Wi-Fi search clears what an
        /// earlier caller received.
        /// </summary>
        private List<GoogleDataRecovery.Models.WifiInfo> SearchWifiDataFiles(List<GoogleDataRecovery.Models.WifiInfo> list, string searchKey)
        {
            // The earlier result is emptied first, so results never build up across searches; a
            // null source list returns the field just after this clear.
            if (SearchWifiClassification.AllDataFileInfos != null)
            {
                SearchWifiClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (var listInfo in list)
                {
                    // Each field is tested on its own and skipped when null, because calling
                    // ToLower on a null string would throw.
                    if (listInfo.SSID != null)
                    {
                        if (listInfo.SSID.ToLower().Contains(searchKey.ToLower()))
                        {
                            // An item that matches on several fields passes this Contains check
                            // only the first time, so it appears once; the same guard repeats for
                            // Key and DeviceName.
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Key != null)
                    {
                        if (listInfo.Key.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.DeviceName != null)
                    {
                        if (listInfo.DeviceName.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchWifiClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchWifiClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                }
            }
            // The shared search list is returned, not a copy.
            return SearchWifiClassification.AllDataFileInfos;
        }

        /// <summary>
        /// Works like the Wi-Fi search over nine calendar text fields: Title, Url, Memo,
        /// Description, the start and end times, Site, Organizer and Participant. A match in any
        /// one field is enough, and the Contains guard before each Add keeps an event that matches
        /// in several fields to a single entry. The result is the shared
        /// SearchCalendarsClassification list, cleared at the start of every call.
        /// </summary>
        private List<GoogleDataRecovery.Models.Calendars> SearchCalendarsDataFiles(List<GoogleDataRecovery.Models.Calendars> list, string searchKey)
        {
            if (SearchCalendarsClassification.AllDataFileInfos != null)
            {
                SearchCalendarsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (var listInfo in list)
                {
                    if (listInfo.Title != null)
                    {
                        if (listInfo.Title.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Url != null)
                    {
                        if (listInfo.Url.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Memo != null)
                    {
                        if (listInfo.Memo.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Description != null)
                    {
                        if (listInfo.Description.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    // The start and end times are searched as their stored text, so the key
                    // matches characters in that string, not a parsed time value.
                    if (listInfo.DurationTimeStart != null)
                    {
                        if (listInfo.DurationTimeStart.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.DurationTimeEnd != null)
                    {
                        if (listInfo.DurationTimeEnd.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Site != null)
                    {
                        if (listInfo.Site.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Organizer != null)
                    {
                        if (listInfo.Organizer.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                    if (listInfo.Participant != null)
                    {
                        if (listInfo.Participant.ToLower().Contains(searchKey.ToLower()))
                        {
                            if (!SearchCalendarsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCalendarsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                }
            }
            // Items keep the order in which they appear in list, since each is added on its first
            // matching field.
            return SearchCalendarsClassification.AllDataFileInfos;
        }

        /// <summary>
        /// Keeps calls whose Name or Number contains searchKey, ignoring case through ToLower. A
        /// call with both fields null is skipped. The result is the shared
        /// SearchCallsClassification list, cleared on entry.
        /// </summary>
        private List<GoogleDataRecovery.Models.CallsInfo> SearchCallsDataFiles(List<GoogleDataRecovery.Models.CallsInfo> list, string searchKey)
        {
            if (SearchCallsClassification.AllDataFileInfos != null)
            {
                SearchCallsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (var listInfo in list)
                {
                    // Both fields go into one condition, so a call is tested once per pass; the
                    // Contains check still stops the same object from being added twice when list
                    // holds it more than once.
                    if (listInfo.Name != null || listInfo.Number != null)
                    {
                        if ((listInfo.Name != null && listInfo.Name.ToLower().Contains(searchKey.ToLower()))
                            || (listInfo.Number != null && listInfo.Number.ToLower().Contains(searchKey.ToLower())))
                        {
                            if (!SearchCallsClassification.AllDataFileInfos.Contains(listInfo))
                            {
                                SearchCallsClassification.AllDataFileInfos.Add(listInfo);
                            }
                        }
                    }
                }
            }
            return SearchCallsClassification.AllDataFileInfos;
        }

        /// <summary>
        /// Keeps conversations in which any ChatMessageDetail entry has MessageContentText
        /// containing searchKey. Unlike the other searches it uses IndexOf with
        /// CurrentCultureIgnoreCase instead of lowering both strings, so matching follows the
        /// current culture's case rules. Conversations with a null detail list are never matched.
        /// </summary>
        private List<GoogleDataRecovery.Models.Messages> SearchMessagesDataFiles(List<GoogleDataRecovery.Models.Messages> list, string searchKey)
        {
            if (SearchMessagesClassification.AllDataFileInfos != null)
            {
                SearchMessagesClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (var listInfo in list)
                {
                    bool isFind = false;
                    if (listInfo.ChatMessageDetail != null)
                    {
                        foreach (var item in listInfo.ChatMessageDetail)
                        {
                            if (item.MessageContentText != null)
                            {
                                // The break ends the scan at the first matching entry, so each
                                // conversation is added once however many of its entries match.
                                if (item.MessageContentText.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0 && !isFind)
                                {
                                    isFind = true;
                                    break;
                                }
                            }
                        }
                        if (isFind)
                        {
                            // The add happens once per conversation, after its details are
                            // scanned.
                            SearchMessagesClassification.AllDataFileInfos.Add(listInfo);
                        }
                    }
                }
            }
            return SearchMessagesClassification.AllDataFileInfos;
        }


        /// <summary>
        /// Matches contacts on Name alone, ignoring case through ToLower; other contact fields are
        /// not searched. The result is the shared SearchConatactsClassification list, cleared on
        /// entry.
        /// </summary>
        private List<GoogleDataRecovery.Models.ContactsDetailInfo> SearchContactsDataFiles(List<GoogleDataRecovery.Models.ContactsDetailInfo> list, string searchKey)
        {

            if (SearchConatactsClassification.AllDataFileInfos != null)
            {
                SearchConatactsClassification.AllDataFileInfos.Clear();
            }
            if (list != null)
            {
                foreach (var listInfo in list)
                {
                    if (listInfo.Name != null)
                    {
                        if (listInfo.Name.ToLower().Contains(searchKey.ToLower()))
                        {
                            SearchConatactsClassification.AllDataFileInfos.Add(listInfo);
                        }
                    }

                }
            }
            // Contacts with a null Name never match, even for an empty key.
            return SearchConatactsClassification.AllDataFileInfos;
        }

        #endregion

        /// <summary>
        /// 测所有窗体关闭事件  仅测试网络异常
        /// </summary>
        /// <returns></returns>
        private bool CheckNetStatus()
        {
            bool result = true;
            // ChcekAppNetWork returning -1 is the only condition treated as a network failure; any
            // other value leaves everything running and returns true. On failure the download is
            // flagged as cancelled, all three timers are stopped and their Elapsed handlers
            // removed, the scan is marked complete, and an error dialog is shown.
            if (_googleClass.ChcekAppNetWork() == -1)
            {
                this.isCancelDownload = true;
                _Timer.Enabled = false;
                _Timer.Stop();
                // Removing a newly created delegate works because delegate removal matches on
                // target and method, so the handler attached earlier is the one removed. After
                // this, restarting the timer would not run it unless it is attached again.
                _Timer.Elapsed -= new System.Timers.ElapsedEventHandler(_Timer_Elapsed);
                _Timer2.Enabled = false;
                _Timer2.Stop();
                _Timer2.Elapsed -= new System.Timers.ElapsedEventHandler(_Timer2_Elapsed);
                _CompleteTimer.Enabled = false;
                _CompleteTimer.Stop();
                _CompleteTimer.Elapsed -= new System.Timers.ElapsedEventHandler(_CompleteTimer_Elapsed);
                this.IsScaningComplete = true;
                // OnUIThread shows the dialog, owned by MainWindow, on the UI thread whichever
                // thread made this check.
                AppService.Core.Execute.OnUIThread(() =>
                {
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(this._view.GetRDString("google_drive_network_error"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                });
                result = false;
            }
            // Callers get false after a network failure, which has already stopped the timers and
            // shown the dialog.
            return result;
        }
        /// <summary>
        /// 判断是否注册成功
        /// </summary>
        private void CheckRegisterStatus()
        {

            // The handler is attached first and the current state is read after it. This sets
            // IsRegister at once from RegisterHelper, and the handler updates it on the UI thread
            // whenever CheckRegisterValidEvent fires. Each call to this method attaches one more
            // handler.
            DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().CheckRegisterValidEvent += (sender, p) => AppService.Core.Execute.OnUIThread(() =>
            {
                if (p == DllWrapper.Register.RegisterResult.RegistSucess)
                {
                    IsRegister = true;
                }
                // Any result other than RegistSucess sets IsRegister to false.
                if (p != DllWrapper.Register.RegisterResult.RegistSucess)
                {
                    IsRegister = false;
                }
            });
            if (CommonRegister.Helpers.RegisterHelper.IsRegsitered()) { IsRegister = true; }else { IsRegister = false; }
        }

        /// <summary>
        /// 如果桌面空间不够关闭导出窗体
        /// </summary>
        /// <param name="path"></param>
        public void NoEnoughSpaceException(string path)
        {

            // Both steps run on the UI thread because they close a window and show a dialog. An
            // open export dialog is closed whether or not a message follows.
            AppService.Core.Execute.OnUIThread(() =>
            {
                if (exportDialog != null)
                {
                    exportDialog.IsCancel = false;
                    exportDialog.Close();
                }

                // An empty path closes the export dialog without any message.
                if (path != "")
                {
                    // The first character of the path goes into the localized message; for
                    // "D:\Exports" that is "D", the drive letter.
                    string str = path.ToString().Substring(0, 1);
                    UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(string.Format(AppService.Component.Components.LanSer.GetString("scan_export_desk_little"), str), "", AppService.Component.Components.LanSer.GetString("btn_ok"),
                       MessageBoxImage.Exclamation, Application.Current.MainWindow);
                }
            });
        }

        /// <summary>
        /// Maps the name of a select-all command to its category. The comparison is exact and
        /// case-sensitive, so "CallsSelectedAll" gives Calls, while "callsselectedall" or any
        /// unknown name gives None. The two attachment names map to MessageAttachments and
        /// CalendarsAttachments, which have no case in the search and restore methods above.
        /// </summary>
        private GoogleDataRecovery.Models.BackupAnalysisType ConverViewType(string type)
        {
            if (type == "ContactsSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.Contacts;
            }
            else if (type == "MessagesSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.Message;
            }
            else if (type == "MessageAttachmentsSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.MessageAttachments;
            }
            else if (type == "CallsSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.Calls;
            }
            else if (type == "CalendarsSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.Calendars;
            }
            else if (type == "CalendarsAttachmentsSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.CalendarsAttachments;
            }
            else if (type == "WifiSelectedAll")
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.Wifi;
            }
            else
            {
                return GoogleDataRecovery.Models.BackupAnalysisType.None;
            }
        }
        //导出USERINFO文件夹内容
        private void UserInfoExportToCSV(string exportPath)
        {
            // Writes the User* profile properties as a two-line CSV at
            // exportPath\UserInfo\UserInfo.csv: a header row and one value row.
            string exportUserInfoPath = System.IO.Path.Combine(exportPath, "UserInfo");
            if (!System.IO.Directory.Exists(exportUserInfoPath))
            {
                // The folder is created through dataExportBase only when it does not exist yet.
                dataExportBase.CreateExportFloders(exportUserInfoPath);
            }
            System.IO.FileStream fs = null;
            System.IO.StreamWriter sw = null;
            StringBuilder lineBuilder = null;
            // FileMode.Create overwrites an earlier export, and FileShare.None stops other
            // processes from opening the file while it is written. A StreamWriter built with
            // Encoding.UTF8 writes a UTF-8 byte-order mark at the start of the file.
            fs = new System.IO.FileStream(exportUserInfoPath + "\\" + "UserInfo.csv", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            sw = new System.IO.StreamWriter(fs, Encoding.UTF8);
            #region 写列名
            lineBuilder = new StringBuilder();
            // A header appears only when its value is non-empty, and the value row below repeats
            // these tests in the same order. Every appended cell is followed by a comma, so each
            // line ends with a trailing comma.
            if (!string.IsNullOrEmpty(UserName))
            {
                lineBuilder.Append("FirstNname");//姓名
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserSurName))
            {
                lineBuilder.Append("LastName");//姓名
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserAccountType))
            {
                lineBuilder.Append("AccountType");
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserBirthday))
            {
                lineBuilder.Append("Birthday");
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserID))
            {
                lineBuilder.Append("UserID");
                lineBuilder.Append(",");
            }
            // There is one header for each entry in UserEmail, numbered from 1; with two addresses
            // the headers are "E-mail 1" and "E-mail 2".
            for (int i = 0; i < this.UserEmail.Count; i++)
            {
                lineBuilder.Append(string.Format("E-mail {0:D}", i + 1));
                lineBuilder.Append(",");

            }
            if (!string.IsNullOrEmpty(UserUrl))
            {
                lineBuilder.Append("URL");
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserWebsite))
            {
                lineBuilder.Append("WebSite");
                lineBuilder.Append(",");
            }

            // The header line is written outside the try below, so a failure here is not caught in
            // this method.
            sw.WriteLine(lineBuilder.ToString());

            #endregion

            #region 写列内容
            lineBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(UserName))
            {
                // Each value passes through WriteCellToCSV before its separating comma is
                // appended.
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserName));
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserSurName))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserSurName));
                lineBuilder.Append(",");
            }

            if (!string.IsNullOrEmpty(UserAccountType))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserAccountType));
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserBirthday))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserBirthday));
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserID))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserID));
                lineBuilder.Append(",");
            }
            for (int i = 0; i < this.UserEmail.Count; i++)
            {
                if (!string.IsNullOrEmpty(UserEmail[i]))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserEmail[i]));
                    lineBuilder.Append(",");
                }
            }

            if (!string.IsNullOrEmpty(UserUrl))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserUrl));
                lineBuilder.Append(",");
            }
            if (!string.IsNullOrEmpty(UserWebsite))
            {
                lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(UserWebsite));
                lineBuilder.Append(",");
            }

            // Only the write of the value line is guarded. A failure is logged, and the writer and
            // stream are still disposed below.
            try
            {
                sw.WriteLine(lineBuilder.ToString());
                // currentIndex counts written rows for progress; this export adds one for its
                // single value row.
                currentIndex += 1;
            }
            catch (Exception ex)
            {
                logger.Error("Failed to Export WifiInfo to CSV===>" + ex.Message);
            }
            #endregion

            // Disposing the writer flushes the buffered text to the file, and the stream is
            // disposed after it.
            if (sw != null) { sw.Dispose(); }
            if (fs != null) { fs.Dispose(); }
        }


        /// <summary>
        /// 通话记录
        /// </summary>
        /// <param name="exportPath"></param>
        private void CallExportToCSV(string exportPath, List<GoogleDataRecovery.Models.CallsInfo> CallHistoryList)
        {
            // Writes one row per call to exportPath\Calls\Calls.csv after a fixed six-column
            // header. The folder is created when missing, and any earlier file is overwritten.
            string exportUserInfoPath = System.IO.Path.Combine(exportPath, "Calls");
            if (!System.IO.Directory.Exists(exportUserInfoPath))
            {
                dataExportBase.CreateExportFloders(exportUserInfoPath);
            }
            System.IO.FileStream fs = null;
            System.IO.StreamWriter sw = null;
            StringBuilder lineBuilder = null;
            fs = new System.IO.FileStream(exportUserInfoPath + "\\" + "Calls.csv", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            sw = new System.IO.StreamWriter(fs, Encoding.UTF8);
            #region 写列名
            // The header has six named cells, each followed by a comma, in the same order as the
            // cells of each row below.
            lineBuilder = new StringBuilder();
            lineBuilder.Append("Name");//姓名
            lineBuilder.Append(",");
            lineBuilder.Append("Phone Number");//电话号码
            lineBuilder.Append(",");
            lineBuilder.Append("Date Time");//时间日期
            lineBuilder.Append(",");
            lineBuilder.Append("Type");//电话类型
            lineBuilder.Append(",");
            lineBuilder.Append("Duration");//持续时间
            lineBuilder.Append(",");
            lineBuilder.Append("Deivces");//设备
            lineBuilder.Append(",");
            sw.WriteLine(lineBuilder.ToString());

            #endregion

            #region 写列内容
            // CallHistoryList is read by index, and Count is read again before each row.
            for (int i = 0; i < CallHistoryList.Count; i++)
            {
                // Before each row the loop waits on _autoExportResetEvent, so it goes on only when
                // that event is signalled. It then stops when _isCancelled is set. Rows written
                // before a cancel stay in the file, and the file is still closed after the loop.
                _autoExportResetEvent.WaitOne();
                if (_isCancelled) { break; }
                lineBuilder = new StringBuilder();
                // Every column gets its comma even when its value is empty, so each row keeps six
                // cells in line with the header.
                if (!string.IsNullOrEmpty(CallHistoryList[i].Name))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Name));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(CallHistoryList[i].Number))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Number));
                }

                lineBuilder.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].Date))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Date));
                }

                lineBuilder.Append(",");
                // A CallsType whose text is empty leaves the cell blank. Otherwise 0 becomes the
                // localized missed-call label, 1 the incoming-call label, and any other value,
                // such as 2, the outgoing-call label.
                if (!string.IsNullOrEmpty(CallHistoryList[i].CallsType.ToString()))
                {
                    string strType = string.Empty;
                    if (CallHistoryList[i].CallsType == 0) { strType = _view.GetRDString("google_drive_show_missed_call"); }
                    else if (CallHistoryList[i].CallsType == 1) { strType = _view.GetRDString("google_drive_show_call_in"); }
                    else { strType = _view.GetRDString("google_drive_show_call_out"); }
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(strType));
                }

                lineBuilder.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].Duration))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(CallHistoryList[i].Duration));
                }

                lineBuilder.Append(",");
                if (!string.IsNullOrEmpty(CallHistoryList[i].DeviceName))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(CallHistoryList[i].DeviceName));
                }
                lineBuilder.Append(",");
                // A failed write is logged and the loop goes on to the next call. currentIndex
                // rises only for rows actually written.
                try
                {
                    sw.WriteLine(lineBuilder.ToString());
                    currentIndex += 1;
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to Export CallHistory to CSV===>" + ex.Message);
                }
                #endregion
                // Progress is refreshed after every call, whether or not its row was written.
                UpdateExportDialogProgress();
            }
            // This is reached after the last row and also after a cancel breaks the loop.
            if (sw != null) { sw.Dispose(); }
            if (fs != null) { fs.Dispose(); }
        }
        //导出Wifi文件夹内容
        private void WifiExportToCSV(string exportPath, List<GoogleDataRecovery.Models.WifiInfo> WifiHistoryList)
        {
            // Follows the calls export, writing seven cells per network to
            // exportPath\Wifi\WiFi.csv, with the same pause, cancel, progress and disposal
            // handling.
            string exportUserInfoPath = System.IO.Path.Combine(exportPath, "Wifi");
            if (!System.IO.Directory.Exists(exportUserInfoPath))
            {
                dataExportBase.CreateExportFloders(exportUserInfoPath);
            }
            System.IO.FileStream fs = null;
            System.IO.StreamWriter sw = null;
            StringBuilder lineBuilder = null;
            // As in the other exports, the path is joined with a backslash and any earlier
            // WiFi.csv is replaced.
            fs = new System.IO.FileStream(exportUserInfoPath + "\\" + "WiFi.csv", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            sw = new System.IO.StreamWriter(fs, Encoding.UTF8);
            #region 写列名
            // The column order is SSID, Wi-Fi password, encryption, account, account password,
            // priority and device, and the row cells below are appended in that order.
            lineBuilder = new StringBuilder();
            lineBuilder.Append("SSID");
            lineBuilder.Append(",");
            lineBuilder.Append("Wi-Fi Password");
            lineBuilder.Append(",");
            lineBuilder.Append("Encryption");
            lineBuilder.Append(",");
            lineBuilder.Append("Account");
            lineBuilder.Append(",");
            lineBuilder.Append("Account Password");
            lineBuilder.Append(",");
            lineBuilder.Append("Priority");
            lineBuilder.Append(",");
            lineBuilder.Append("Deivces");//设备
            lineBuilder.Append(",");
            sw.WriteLine(lineBuilder.ToString());
            #endregion

            #region 写列内容
            for (int i = 0; i < WifiHistoryList.Count; i++)
            {
                // The pause and cancel checks run before each network, so they take effect between
                // rows and never part-way through one.
                _autoExportResetEvent.WaitOne();
                if (_isCancelled) { break; }
                lineBuilder = new StringBuilder();
                // Every cell gets its comma even when empty, so each row keeps seven cells in line
                // with the header.
                if (!string.IsNullOrEmpty(WifiHistoryList[i].SSID))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].SSID));
                }
                lineBuilder.Append(",");

                // Key fills the Wi-Fi Password column, and AccountPassword below fills Account
                // Password.
                if (!string.IsNullOrEmpty(WifiHistoryList[i].Key))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].Key));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(WifiHistoryList[i].Encryption))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].Encryption));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(WifiHistoryList[i].Account))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].Account));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(WifiHistoryList[i].AccountPassword))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].AccountPassword));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(WifiHistoryList[i].Priority))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].Priority));
                }
                lineBuilder.Append(",");

                if (!string.IsNullOrEmpty(WifiHistoryList[i].DeviceName))
                {
                    lineBuilder.Append(GoogleDataRecovery.Helper.TempInfoHelper.WriteCellToCSV(WifiHistoryList[i].DeviceName));
                }
                lineBuilder.Append(",");
                // As in the calls export, a failed line is logged and the loop moves on;
                // currentIndex counts only successful writes.
                try
                {
                    sw.WriteLine(lineBuilder.ToString());
                    currentIndex += 1;
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to Export WifiInfo to CSV===>" + ex.Message);
                }
                #endregion
                // Progress is updated once per network, after its write attempt.
                UpdateExportDialogProgress();
            }
            // The writer is disposed first so its buffer is flushed, then the stream, after the
            // last row or a cancel.
            if (sw != null) { sw.Dispose(); }
            if (fs != null) { fs.Dispose(); }
        }
    }
}
