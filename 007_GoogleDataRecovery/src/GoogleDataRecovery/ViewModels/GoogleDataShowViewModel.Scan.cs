/*
 * Loads account data into the view model's display collections, either by downloading fresh JSON
 * files into freePath or by reading JSON files saved earlier. ScanStart walks
 * CheckDataListModel.CheckDataList in order: in history mode (TempInfoHelper.isHistoryGoPage) it
 * reads each item's JsonPath, otherwise it checks the network and token, has _googleClass write a
 * file into freePath, and reads that file back. Each Show...ToView method parses one file, appends
 * the records to the bound list and its classification list, and adds to a running count. After
 * the loop ScanStart marks every category finished and starts _CompleteTimer. Outside history mode
 * it also writes placeholder and record files, then sums and reports the totals.
 */
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using log4net;
using Newtonsoft.Json.Linq;
using AppService;
using AppService.Core;
using AppService.Messenger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using TS.Common.Helper;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs the whole scan in one pass and returns only after every listed item is handled or
        /// the loop is left early. Work done after the loop, such as re-enabling the home controls
        /// and setting the completion flags, runs on every early exit. The exception is a failure
        /// to create the folder, which propagates out first.
        /// </summary>
        private void ScanStart()
        {
            // Disables the home controls for the duration of the scan; the matching true message
            // near the end re-enables them.
            Messenger.Default.Send<bool>(false, AppService.Message2.CommonMessageType.HomeEnableMessage);
            // Only a fresh download writes into freePath. History mode reads files whose paths are
            // already stored on each item, so it needs no folder.
            if (TempInfoHelper.isHistoryGoPage == false)
            {
                if (!Directory.Exists(freePath))//如果不存在就创建文件夹  
                {
                    try
                    {
                        TS.Common.Helper.DiskHelper.CreateFolder(freePath);
                    }
                    catch (Exception e)
                    {
                        logger.Error(" ScanStart CreateFolder Exception,dirpath: " + freePath, e);
                        // Rethrowing aborts the scan here, before the loop and before the home
                        // controls are re-enabled.
                        throw e;
                    }
                    // The hidden attribute is applied only when the folder is first created; an
                    // existing folder keeps whatever attributes it has.
                    File.SetAttributes(freePath, FileAttributes.Hidden);
                }
            }

            // The event starts signaled, so the WaitOne at the bottom of the loop passes straight
            // through unless something resets the event while the scan runs.
            this._autoResetEvent = new ManualResetEvent(true);

            // Items are handled in list order. Messages and Call items can load contacts
            // themselves when none are held yet, so order affects when contacts first appear.
            foreach (var items in CheckDataListModel.CheckDataList)
            {
                int CheckGoogleTokenResult = 0;
                // Cancellation is checked once per item, before that item starts, so a download
                // already running is not interrupted. Unhooking the handler stops _Timer_Elapsed
                // from firing again; the completion code after the loop still runs.
                if (this.isCancelDownload)
                {
                    this._Timer.Enabled = false;
                    this._Timer.Stop();
                    this._Timer.Elapsed -= this._Timer_Elapsed;
                    break;
                }
                // Unlike the other categories, user info sends no reporting events.
                if (items.TypeName == FunType.UserInfo)
                {
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowUserInfoToView(items.JsonPath);
                        }

                    }
                    else
                    {
                        // A failed network or token check ends the whole loop, not just this item,
                        // so the remaining categories are skipped.
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            _googleClass.CheckGoogleToken();
                            // A return of 0 means success. The result is then read from
                            // UserInfo.json in freePath; any other code is only logged and the
                            // loop moves on.
                            int UserInfoDataResult = _googleClass.QueryUserInfoData(freePath);
                            if (UserInfoDataResult == 0)
                            {
                                ShowUserInfoToView(Path.Combine(freePath, "UserInfo.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryUserInfoData failed===>{0}", UserInfoDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("UserInfo Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                else if (items.TypeName == FunType.Contacts)
                {
                    // The flag is only ever set to true here and is later passed to
                    // AddHistoryJson. It is never cleared in this method.
                    if (items.CheckVisibi == Visibility.Visible)
                    {
                        isContactsVisib = true;
                    }
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowContactsInfoToView(items.JsonPath);
                        }

                    }
                    else
                    {
                        // Three events mark progress: ApplyDown before the checks, DownStart once
                        // they pass, and DownSuccess only when the query returns 0.
                        _gAManager.AsynSendGAReport("DownGD", "Contacts","ApplyDown_Contacts");
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            _gAManager.AsynSendGAReport("DownGD", "Contacts", "DownStart_Contacts");
                            // QueryContactsData takes no path, but its output is read from
                            // Contacts.json in freePath, so both must agree on that location.
                            int ContactsDataResult = _googleClass.QueryContactsData();
                            if (ContactsDataResult == 0)
                            {
                                _gAManager.AsynSendGAReport("DownGD", "Contacts", "DownSuccess_Contacts");
                                ShowContactsInfoToView(Path.Combine(freePath, "Contacts.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryContactsData failed===>{0}", ContactsDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("Contacts Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                else if (items.TypeName == FunType.Messages)
                {
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowMessagesInfoToView(items.JsonPath);
                        }

                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("DownGD", "Messages", "ApplyDown_Messages");
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            // When no contacts are held yet they are fetched first. A non-zero
                            // result from that fetch is ignored and messages still download. The
                            // null test comes first so Count() is never called on null.
                            if (CurrentContactsList == null||CurrentContactsList.Count() == 0)
                            {
                                int ContactsDataResult = _googleClass.QueryContactsData();
                                if (ContactsDataResult == 0)
                                {
                                    ShowContactsInfoToView(Path.Combine(freePath, "Contacts.json"));
                                }
                            }
                            _gAManager.AsynSendGAReport("DownGD", "Messages", "DownStart_Messages");
                            int MessageDataResult = _googleClass.QueryMessageData();
                            if (MessageDataResult == 0)
                            {
                                _gAManager.AsynSendGAReport("DownGD", "Messages", "DownSuccess_Messages");
                                ShowMessagesInfoToView(Path.Combine(freePath, "Message.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryMessageData failed===>{0}", MessageDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("Messages Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                else if (items.TypeName == FunType.Call)
                {
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowCallsInfoToView(items.JsonPath);
                        }

                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("DownGD", "Calls", "ApplyDown_Calls");
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            // Same contacts pre-load as for messages: it runs only when
                            // CurrentContactsList is null or empty, and its failure does not stop
                            // the call download.
                            if (CurrentContactsList == null|| CurrentContactsList.Count() == 0)
                            {
                                int ContactsDataResult = _googleClass.QueryContactsData();
                                if (ContactsDataResult == 0)
                                {
                                    ShowContactsInfoToView(Path.Combine(freePath, "Contacts.json"));
                                }
                            }
                            _gAManager.AsynSendGAReport("DownGD", "Calls", "DownStart_Calls");
                            int QueryCallDataResult = _googleClass.QueryCallData();
                            if (QueryCallDataResult == 0)
                            {
                                _gAManager.AsynSendGAReport("DownGD", "Calls", "DownSuccess_Calls");
                                ShowCallsInfoToView(Path.Combine(freePath, "Call.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryCallData failed===>{0}", QueryCallDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("Call Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                else if (items.TypeName == FunType.Calendars)
                {
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowCalendarsInfoToView(items.JsonPath);
                        }
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("DownGD", "Calendars", "ApplyDown_Calendars");
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            _gAManager.AsynSendGAReport("DownGD", "Calendars", "DownStart_Calendars");
                            // Calendar data lands in Calendar.json, singular, which must match the
                            // name used by CreateJsonFile after the loop.
                            int CalendarDataResult = _googleClass.QueryCalendarData();
                            if (CalendarDataResult == 0)
                            {
                                _gAManager.AsynSendGAReport("DownGD", "Calendars", "DownSuccess_Calendars");
                                ShowCalendarsInfoToView(Path.Combine(freePath, "Calendar.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryCalendarData failed,return {0}", CalendarDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("Calendars Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                else if (items.TypeName == FunType.Wifi)
                {
                    if (TempInfoHelper.isHistoryGoPage)
                    {
                        if (items.JsonPath != null)
                        {
                            ShowWifiInfoToView(items.JsonPath);
                        }
                    }
                    else
                    {
                        // Wi-Fi events use the label "Wi-Fi" while the file is Wifi.json; the
                        // report strings and file names are independent.
                        _gAManager.AsynSendGAReport("DownGD", "Wi-Fi", "ApplyDown_Wi-Fi");
                        CheckGoogleTokenResult = _googleClass.CheckGoogleToken();
                        try
                        {
                            if (!CheckNetStatus() || !CheckTokenStatus(CheckGoogleTokenResult))
                            {
                                break;
                            }
                            _gAManager.AsynSendGAReport("DownGD", "Wi-Fi", "DownStart_Wi-Fi");
                            int WifiDataResult = _googleClass.QueryWifiData();
                            if (WifiDataResult == 0)
                            {
                                _gAManager.AsynSendGAReport("DownGD", "Wi-Fi", "DownSuccess_Wi-Fi");
                                ShowWifiInfoToView(Path.Combine(freePath, "Wifi.json"));
                            }
                            else
                            {
                                logger.Error(string.Format("QueryWifiData failed===>{0}", WifiDataResult));
                            }
                        }
                        catch (IOException ex)
                        {
                            logger.Error("Wifi Download No EnoughSpace===>" + ex.ToString());
                            break; ;
                        }
                    }
                }
                // Blocks while the event is reset and returns at once while it is signaled,
                // holding the next item until something sets the event again.
                _autoResetEvent.WaitOne();
            }
            // Reached after a full pass, a break on a network, token or disk failure, or a cancel,
            // so these flags do not mean every download succeeded.
            IsComplete = true;
            IsScaningComplete = true;
            Messenger.Default.Send<bool>(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
            Messenger.Default.Send<string>("", "GoToUserInfoView");
            // The six success flags are set true unconditionally, overriding whatever the Show
            // methods left them at.
            IsUserinfoSuccess = true;
            IsContactsSuccess = true;
            IsMessagesSuccess = true;
            IsCalendarsSuccess = true;
            IsCallsSuccess = true;
            IsWifisSuccess = true;
            _CompleteTimer.Enabled = true;
            _CompleteTimer.Start();
            if (TempInfoHelper.isHistoryGoPage == false)
            {
                try
                {
                    // Gives every listed category a file in freePath, empty when its download
                    // failed or never ran. Files that already exist are left as they are.
                    foreach (var items in CheckDataListModel.CheckDataList)
                    {
                        if (items.TypeName == FunType.UserInfo)
                        {
                            CreateJsonFile(freePath, "UserInfo.json");
                        }else if (items.TypeName == FunType.Contacts)
                        {
                            CreateJsonFile(freePath, "Contacts.json");
                        } else if (items.TypeName == FunType.Messages)
                        {
                            CreateJsonFile(freePath, "Message.json");
                        } else if (items.TypeName == FunType.Call)
                        {
                            CreateJsonFile(freePath, "Call.json");
                        } else if (items.TypeName == FunType.Calendars)
                        {
                            CreateJsonFile(freePath, "Calendar.json");
                        } else if (items.TypeName == FunType.Wifi)
                        {
                            CreateJsonFile(freePath, "Wifi.json");
                        }
                    }
                    // AddSelectedJson runs before AddHistoryJson. The second call is handed the
                    // path of selectedInfo.json in freePath along with the account and the
                    // contacts visibility flag.
                    JsonDataHelp.AddSelectedJson(freePath);
                    JsonDataHelp.AddHistoryJson(freePath, Path.Combine(freePath, "selectedInfo.json"), GoogleAccount, isContactsVisib);
                }
                catch (System.Exception e)
                {
                    logger.Error("isHistoryGoPage Exception===>" + e.ToString());
                }

            }
            // User info has no count and is not included. For example, 10 contacts, 5 messages, 3
            // calls, 2 calendars and 1 Wi-Fi entry give 21. The counters are not reset here, so
            // they include every record added since they were last cleared.
            AllDataCountTotal = ContactsCountTotal
                + MessagesCountTotal
                + CallsCountTotal
                + CalendarsCountTotal
                + WifiCountTotal;
            // Each category's count is sent as the label of its own report event.
            _gAManager.AsynSendGAReport("ScanResultGD", "Contacts", ContactsCountTotal.ToString());
            _gAManager.AsynSendGAReport("ScanResultGD", "Messages", MessagesCountTotal.ToString());
            _gAManager.AsynSendGAReport("ScanResultGD", "Calls", CallsCountTotal.ToString());
            _gAManager.AsynSendGAReport("ScanResultGD", "Wi-Fi", WifiCountTotal.ToString());
            _gAManager.AsynSendGAReport("ScanResultGD", "Calendars", CalendarsCountTotal.ToString());
        }

        /// <summary>
        /// Creates a zero-length file only when none exists. Disposing the stream at once releases
        /// the handle, so later code can open the file.
        /// </summary>
        private void CreateJsonFile(string dir,string fileName)
        {
            string filePath = Path.Combine(dir, fileName);
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Dispose();
            }
        }

        /// <summary>
        /// Copies each non-null field onto the bound properties; null fields leave the previous
        /// values in place. UserFullName joins name and surname with no separator, so "A" and "B"
        /// give "AB".
        /// </summary>
        private void ShowUserInfoToView(string filename)
        {
            UserInfo userinfo = GetUserInfo(filename);
            if (userinfo != null)
            {
                if (userinfo.Name != null)
                {
                    UserName = userinfo.Name;
                }

                if (userinfo.Surname != null)
                {
                    UserSurName = userinfo.Surname;
                }
                if (userinfo.Id != null)
                {
                    UserID = userinfo.Id;
                }
                if (userinfo.Email != null)
                {
                    UserEmail = userinfo.Email;
                }
                if(userinfo.HeadImg != null)
                {
                    HeadImage = userinfo.HeadImg;
                }
                // True whenever the file exists, even if it lacked the expected keys, because
                // GetUserInfo then returns an empty object rather than null.
                UserInfoHavaData = true;
            }else
            {
                // A missing file leaves the old name parts in place, so UserFullName below is
                // rebuilt from them.
                UserInfoHavaData = false;
            }
            UserFullName = UserName + UserSurName;
            IsUserinfoSuccess = true;
        }
        /// <summary>
        /// Contacts with a name come first, sorted by name. Unnamed ones follow, newest LastDate
        /// first: names B, null (date 2), A, null (date 5) come out as A, B, null-5, null-2.
        /// Records are appended without clearing, so each call adds to earlier ones.
        /// </summary>
        private void ShowContactsInfoToView(string filename)
        {
            var dataCollection = GetContactsList(filename).OrderBy(m=>m.Name);
            var validDatas = dataCollection.Where(p => p.Name != null).OrderBy(p =>p.Name);
            var nullDatas = dataCollection.Where(n => n.Name == null).OrderByDescending(n => n.LastDate);

            foreach (var item in validDatas)
            {
                ContactsInfoLists.Add(item);
                CurrentContactsList.Add(item);
                AllContactsClassification.AllDataFileInfos.Add(item);
                ContactsCountTotal += 1;
                // Only named contacts set the success flag; a file holding only unnamed contacts
                // leaves it unchanged.
                IsContactsSuccess = true;
            }

            foreach (var item in nullDatas)
            {
                ContactsInfoLists.Add(item);
                CurrentContactsList.Add(item);
                AllContactsClassification.AllDataFileInfos.Add(item);
                ContactsCountTotal += 1;
            }
            // Selects the first entry of the whole list, which includes entries added by earlier
            // calls, not just this file's first contact.
            if (ContactsInfoLists != null && ContactsInfoLists.Count != 0)
            {
                SelectedContactsInfo = ContactsInfoLists.First();
            }
        }
        /// <summary>
        /// Appends the file's networks in SSID order. The combined list is then sorted again into a
        /// new collection, so entries from several calls end up merged by SSID. Code still holding
        /// the old collection keeps the unsorted one.
        /// </summary>
        private void ShowWifiInfoToView(string filename)
        {
         
                var dataCollection = GetWifiInfoList(filename).OrderBy(m => m.SSID);
                foreach (var item in dataCollection)
                {
                    WifiInfosLists.Add(item);
                    AllWifiClassification.AllDataFileInfos.Add(item);
                    WifiCountTotal += 1;
                    IsWifisSuccess = true;
                }
                if (WifiInfosLists != null && WifiInfosLists.Count != 0)
                {
                    WifiInfosLists = new AsyncObservableCollection<WifiInfo>(WifiInfosLists.OrderBy(m => m.SSID));
                }
        }
        /// <summary>
        /// Appends calendar entries newest StartTime first, then rebuilds the collection sorted the
        /// same way across everything held.
        /// </summary>
        private void ShowCalendarsInfoToView(string filename)
        {
            var validDatas = GetCalendarsList(filename).OrderByDescending(m => m.StartTime);

            foreach (var item in validDatas)
            {
                CalendarsInfoLists.Add(item);
                AllCalendarsClassification.AllDataFileInfos.Add(item);
                CalendarsCountTotal += 1;
                IsCalendarsSuccess = true;
            }
            if (CalendarsInfoLists != null && CalendarsInfoLists.Count() != 0)
            {
                // The selection is taken before the re-sort, so it is the first item as the list
                // stood after appending, which may differ from the first item after sorting.
                SelectedCalendarsInfo = CalendarsInfoLists.First();
                CalendarsInfoLists = new AsyncObservableCollection<Calendars>(CalendarsInfoLists.OrderByDescending(m => m.StartTime));
            }
        }

        /// <summary>
        /// Calls are appended newest Date first and the whole list is re-sorted into a new
        /// collection. No selected call is set here.
        /// </summary>
        private void ShowCallsInfoToView(string filename)
        {
            var dataCollection = GetCallsList(filename).OrderByDescending(m => m.Date);

            foreach (var item in dataCollection)
            {
                CallsInfosLists.Add(item);
                AllCallsClassification.AllDataFileInfos.Add(item);
                CallsCountTotal += 1;
                IsCallsSuccess = true;
            }
            if (CallsInfosLists != null && CallsInfosLists.Count() != 0)
            {
                CallsInfosLists = new AsyncObservableCollection<CallsInfo>(CallsInfosLists.OrderByDescending(m=>m.Date));
            }
        }

        /// <summary>
        /// Same pattern as calendars, ordered by time descending. The selected message is again
        /// taken before the re-sort replaces the collection.
        /// </summary>
        private void ShowMessagesInfoToView(string filename)
        {
                var validDatas = GetMessagesList(filename).OrderByDescending(m=>m.time);

                foreach (var item in validDatas)
                {
                    MessagesInfosLists.Add(item);
                    AllMessagesClassification.AllDataFileInfos.Add(item);
                    MessagesCountTotal += 1;
                    IsMessagesSuccess = true;
                }
                if (MessagesInfosLists != null && MessagesInfosLists.Count() != 0)
                {
                    SelectedMessagesInfo = MessagesInfosLists.First();
                    MessagesInfosLists = new AsyncObservableCollection<Messages>(MessagesInfosLists.OrderByDescending(m => m.time));
                }
        }

        /// <summary>
        /// Returns null only when the file is missing. It expects "V1" with name.givenName,
        /// name.familyName, id and an emails array of type/value pairs, and optionally "V2" with
        /// picture. A missing key throws inside the try, and the catch returns whatever was filled
        /// so far.
        /// </summary>
        private UserInfo GetUserInfo(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            UserInfo userinfo = new UserInfo();
            UserInfoEmail email;
            List<String> emailList = new List<String>();
            try
            {
                JObject jsonValue = ObjSerializer.JsonFileToObject<JObject>(fileName);
                if (jsonValue != null)
                {
                    if (jsonValue["V1"]!= null)
                    {
                        List<String> EmailInfoList = new List<String>();
                        var jsonV1 = jsonValue["V1"];
                        var Name = jsonV1["name"]["givenName"];
                        var LastName = jsonV1["name"]["familyName"];
                        var id = jsonV1["id"];
                        var emails = jsonV1["emails"];
                        // Only each email's value is kept in the list; the type is read but not
                        // stored on the result.
                        foreach (var file in emails)
                        {
                            email = new UserInfoEmail();
                            email.Type = file["type"].ToString();
                            email.EmailValue = file["value"].ToString();
                            emailList.Add(email.EmailValue);
                        }

                        // These fields are assigned only after the email loop, so an error reading
                        // emails leaves the name, id and surname null.
                        userinfo.Name = Name.ToString();
                        userinfo.Id = id.ToString();
                        userinfo.Email = emailList;
                        userinfo.Surname = LastName.ToString();

                        if (jsonValue["V2"] != null)
                        {
                            var jsonV2 = jsonValue["V2"];
                            var birthday = jsonV2["birthday"];
                            var url = jsonV2["url"];
                            var Website = jsonV2["Website"];
                            var nickname = jsonV2["nickname"];
                            var picture = jsonV2["picture"];
                            if (picture != null)
                            {
                                // Downloads the picture URL into the Contacts subfolder of
                                // freePath under the name userHead and stores DownLoadPicUrl's
                                // return value as the head image.
                                userinfo.HeadImg = DownLoadPicUrl(picture.ToString(), Path.Combine(freePath, "Contacts"), "userHead");
                            }else
                            {
                                // Without a picture in V2, a built-in image resource path is used
                                // instead.
                                userinfo.HeadImg = "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/nav_Profile pic02@2x.png";
                            }
                        }
                        else
                        {
                            // Without V2 the head image stays null, so ShowUserInfoToView keeps
                            // the previous HeadImage.
                            userinfo.HeadImg = null;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                logger.Error("GetUserInfo Exception===>" + e.ToString());
            }

            return userinfo;
        }
    }
}
