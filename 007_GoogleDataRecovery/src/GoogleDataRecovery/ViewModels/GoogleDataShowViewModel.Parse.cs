/*
 * Turns exported JSON files into display models for contacts, calls, calendar events, messages and
 * Wi-Fi networks, and drives the bulk check-box selection across those categories. Each Get*List
 * method reads one file through ObjSerializer.GetJsonList and maps every record to a view model,
 * using the private converters below for timestamps, durations, recurrence rules and base64
 * avatars. Calls and messages resolve names and avatars by matching phone numbers against
 * CurrentContactsList, so those lookups only find what that list holds when they run. Labels come
 * from _view.GetRDString, and the French culture gets a space before colons and after some labels.
 * AllDataSelectedCommand hands each category to DataSelectedCommand, which updates item check
 * flags and the matching selection entry and then calls ChangeAllDataSelected.
 */
using System.Windows;

namespace GoogleDataRecovery.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
	using System.Net;
	using System.Text;
    using GoogleDataRecovery.Models;
    using System.Windows.Forms;
    using TS.Common;
    using TS.Common.Helper;
    using TS.UI.Presentations;
    using Application = System.Windows.Forms.Application;

    /// <summary>
    ///     GoogleDataShowVM
    /// </summary>
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// 获取联系人列表
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<ContactsDetailInfo> GetContactsList(string fileName)
        {
            ContactsDetailInfo contactsDetail;
            List<ContactsDetailInfo> contactsInfoList = new List<ContactsDetailInfo>();
            // The language service is resolved once, and its culture name is compared with "fr-FR"
            // at several points below to switch to French spacing.
            var LanguageServicec = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
            List<ContactsInfoJson> list = TS.Common.Helper.ObjSerializer.GetJsonList<ContactsInfoJson>(fileName);
            // Each record has its own try block, so a record that throws is logged and skipped
            // while the rest still load.
            foreach (var contacts in list)
            {
                try
                {
                    contactsDetail = new ContactsDetailInfo();
                    // Writes the decoded avatar to disk and stores the file path, or null when the
                    // record has no image or it cannot be decoded.
                    contactsDetail.HeadImg = ConvertBase64ToImage(contacts.Image);

                    if (contacts.Address != null)
                    {
                        // Address labels are numbered from 1. With two addresses the labels become
                        // label+"1:" and label+"2:", but a single address gets label+":" with no
                        // number. Under fr-FR the colon is written as " :".
                        int Multiple = 1;
                        foreach (var item in contacts.Address)
                        {
                            string AddNumber = _view.GetRDString("google_drive_show_address");
                            string PostCodeNumber = _view.GetRDString("add_postal_code");
                            if (contacts.Address.Count > 1)
                            {
                                if (LanguageServicec.CurrentInfo.Culture.ToString() == "fr-FR")
                                {
                                    AddNumber = AddNumber + Multiple.ToString() + " :";
                                    PostCodeNumber = PostCodeNumber + Multiple.ToString() + " :";
                                }
                                else
                                {
                                    AddNumber = AddNumber + Multiple.ToString() + ":";
                                    PostCodeNumber = PostCodeNumber + Multiple.ToString() + ":";
                                }

                            }
                            else
                            {
                                if (LanguageServicec.CurrentInfo.Culture.ToString() == "fr-FR")
                                {
                                    AddNumber = AddNumber + " :";
                                    PostCodeNumber = PostCodeNumber + " :";
                                }
                                else
                                {
                                    AddNumber = AddNumber + ":";
                                    PostCodeNumber = PostCodeNumber + ":";
                                }

                            }
                            // The postcode is removed from formattedAddress so it is not shown
                            // twice. When postcode is set and formattedAddress is null, Contains
                            // throws, and the catch below drops the whole contact.
                            if (item.postcode != null)
                            {
                                if (item.formattedAddress.Contains(item.postcode))
                                {
                                    item.formattedAddress = item.formattedAddress.Replace(item.postcode, "");
                                }
                            }
                            // The labels are written onto the deserialized address items
                            // themselves, and the same list objects become contactsDetail.Address.
                            item.AddNumber = AddNumber;
                            item.PostCodeNumber = PostCodeNumber;
                            Multiple += 1;
                        }

                        contactsDetail.Address = contacts.Address;
                    }

                    contactsDetail.BirthDay = contacts.Birthday;

                    if (contacts.Organization != null)
                    {
                        // Each list keeps only the non-null values from its own field. Index i in
                        // Company therefore need not belong to the same organization as index i in
                        // JobName or Department.
                        List<string> Company = new List<string>();
                        List<string> JobName = new List<string>();
                        List<string> Department = new List<string>();
                        foreach (var item in contacts.Organization)
                        {
                            if (item.orgName != null)
                            {
                                Company.Add(item.orgName);
                            }
                            if (item.orgTitle != null)
                            {
                                JobName.Add(item.orgTitle);
                            }
                            if (item.orgDepartment != null)
                            {
                                Department.Add(item.orgDepartment);
                            }
                        }
                        contactsDetail.Company = Company;
                        contactsDetail.JobName = JobName;
                        contactsDetail.Department = Department;
                    }

                    if (contacts.Email != null)
                    {
                        // Every email entry is added, including one whose address is null.
                        List<string> Email = new List<string>();
                        foreach (var item in contacts.Email)
                        {
                            Email.Add(item.address);
                        }

                        contactsDetail.Email = Email;
                    }

                    contactsDetail.SortingName = contacts.FileAs;
                    contactsDetail.Group = contacts.group;
                    // Under fr-FR a trailing space is added to each IM protocol on the
                    // deserialized items, which are then assigned to contactsDetail.IM as they
                    // are.
                    if (LanguageServicec.CurrentInfo.Culture.ToString() == "fr-FR")
                    {
                        if (contacts.IM != null)
                        {
                            foreach (var item in contacts.IM)
                            {
                                item.Protocol = item.Protocol + " ";
                            }
                        }
                    }

                    contactsDetail.IM = contacts.IM;
                    // Updated is read as epoch seconds. A value that is not numeric, or is
                    // missing, is shown as "--".
                    contactsDetail.LastDate = ConvertUTCTimeToUpdate(contacts.Updated);
                    if (contacts.Name == null)
                    {
                        contactsDetail.Name = null;
                    }
                    else
                    {
                        contactsDetail.Name = contacts.Name.fullName;
                    }
                    contactsDetail.NickName = contacts.Nickname;
                    if (contacts.PhoneNumber != null)
                    {
                        // These numbers are what ConvertFromPhoneNumToName and
                        // ConvertFromPhoneNumToHead search once the contact is part of
                        // CurrentContactsList.
                        List<string> PhoneNumbel = new List<string>();
                        foreach (var item in contacts.PhoneNumber)
                        {
                            PhoneNumbel.Add(item.text);
                        }

                        contactsDetail.PhoneNum = PhoneNumbel;
                    }
                    if (contacts.Relation != null)
                    {
                        // A custom Label replaces Kind when it is present. Under fr-FR a space is
                        // then appended to Kind.
                        foreach (var item in contacts.Relation)
                        {
                            if (item.Label != null)
                            {
                                item.Kind = item.Label;
                            }
                            if (LanguageServicec.CurrentInfo.Culture.ToString() == "fr-FR")
                            {
                                item.Kind = item.Kind + " ";
                            }
                        }
                    }
                   
                    contactsDetail.Relation = contacts.Relation;
                    if (contacts.Event != null)
                    {
                        List<EventsTimeInfo> CustomeTime = new List<EventsTimeInfo>();

                        // Anniversary and "other" events fill single fields, so if several events
                        // share one of these kinds the last one wins. Their dashes become slashes,
                        // for example "2019-06-13" becomes "2019/06/13". Every other kind goes to
                        // CustomeTime.
                        foreach (var item in contacts.Event)
                        {
                            if (item.Kind == "anniversary")
                            {
                                contactsDetail.Anniversary = item.StartTime.Replace("-", "/");
                            }
                            else if (item.Kind == "other")
                            {
                                contactsDetail.OtherTime = item.StartTime.Replace("-", "/");
                            }
                            else
                            {
                                if (LanguageServicec.CurrentInfo.Culture.ToString() == "fr-FR")
                                {
                                    item.Label = item.Label + " ";
                                }
                                // StartTime is read as epoch milliseconds here (isSecond false),
                                // so a date string such as "2019-06-13" is not numeric and becomes
                                // "--".
                                item.StartTime = ConvertUTCTimeToUpdate(item.StartTime, false);
                                CustomeTime.Add(item);
                            }
                        }

                        contactsDetail.CustomeTime = CustomeTime;
                    }
                    contactsDetail.Remark = contacts.Content;
                    if (contacts.Website != null)
                    {
                        List<string> WebSite = new List<string>();
                        foreach (var item in contacts.Website)
                        {
                            WebSite.Add(item.url);
                        }

                        contactsDetail.Website = WebSite;
                    }
                    contactsInfoList.Add(contactsDetail);
                }
                catch (Exception e)
                {
                    logger.Error("GetContactsList Exception", e);
                }
            }
            return contactsInfoList;
        }

        /// <summary>
        /// 获取通话记录列表
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<CallsInfo> GetCallsList(string fileName)
        {

            CallsInfo callsDetail;
            List<CallsInfo> callsInfoList = new List<CallsInfo>();
            List<CallsInfo> list = TS.Common.Helper.ObjSerializer.GetJsonList<CallsInfo>(fileName);

            // One try block covers the whole loop, so the first record that throws ends the
            // processing. Records added before it are still returned.
            try
            {

                foreach (var calls in list)
                {
                    callsDetail = new CallsInfo();
                    // Types 1 and 2 are kept and every other value becomes 0. ConvertDuration
                    // relies on this value to show zero-length calls of type 0 as unknown.
                    callsDetail.CallsType = ConvertCallsType(calls.Type);
                    // The timestamp is turned into a DateTime by dataExportBase.GetDateTime and
                    // shown down to the minute.
                    callsDetail.Date = dataExportBase.GetDateTime(calls.Timestamp.ToString()).ToString("yyyy/MM/dd HH:mm");
                    callsDetail.DeviceName = calls.DeviceName;
                    // A Duration that is not numeric throws here, which ends the loop as described
                    // above.
                    callsDetail.Duration = ConvertDuration(long.Parse(calls.Duration), callsDetail.CallsType);
                    callsDetail.HeadImg = ConvertFromPhoneNumToHead(calls.Number);
                    // When no contact matches the number, the raw number is used as the display
                    // name.
                    if (ConvertFromPhoneNumToName(calls.Number) == null)
                    {
                        callsDetail.Name = calls.Number;
                    }
                    else
                    {
                        callsDetail.Name = ConvertFromPhoneNumToName(calls.Number);
                    }
                    callsDetail.Number = calls.Number;
                    callsInfoList.Add(callsDetail);
                }

            }
            catch (Exception e)
            {

                logger.Error("GetCallsList Exception===>" + e);
            }

            return callsInfoList;
        }

        /// <summary>
        /// 获取Wifi列表
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<WifiInfo> GetWifiInfoList(string fileName)
        {
            List<WifiInfo> wifiInfoList = new List<WifiInfo>();
            // The deserialized list is returned as it is, with no per-record mapping. The list
            // created just above is replaced by it.
            List<WifiInfo> list = TS.Common.Helper.ObjSerializer.GetJsonList<WifiInfo>(fileName);
            wifiInfoList = list;
            return wifiInfoList;
        }

        /// <summary>
        /// 获取行事历列表
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<Calendars> GetCalendarsList(string fileName)
        {
            List<Calendars> calendarsInfoList = new List<Calendars>();

            Calendars calendarsDetail;
            List<CalendarsJson> list = TS.Common.Helper.ObjSerializer.GetJsonList<CalendarsJson>(fileName);
            foreach (var calendars in list)
            {
                // Each event has its own try block. Missing data such as a null calendar object
                // throws, and only that event is logged and dropped.
                try
                {
                    calendarsDetail = new Calendars();
                    calendarsDetail.Account = calendars.Shared;
                    List<string> Attachement = new List<string>();
                    if (calendars.Attachments != null)
                    {
                        foreach (var item in calendars.Attachments)
                        {
                            Attachement.Add(item.fileUrl);
                        }
                    }
                    calendarsDetail.Attachement = Attachement;
                    calendarsDetail.CalendarsTimeZone = calendars.calendar.timeZone;
                    calendarsDetail.CalendarsTitle = calendars.calendar.summary;
                    calendarsDetail.Description = calendars.Description;
                    // The start is shown without its offset. The end text is joined with the
                    // start's offset label. Example: start "2019-06-13T10:00:00+08:00" and end
                    // "2019-06-13T11:00:00+08:00" give DurationTimeEnd "2019/06/13
                    // 11:00:00(UTC+8)".
                    if (calendars.Time != null)
                    {
                        calendarsDetail.DurationTimeStart = ConvertUTCTimeToDurationTime(calendars.Time.Start.DateTime, false);
                        calendarsDetail.StartTime= ConvertUTCTimeToDurationTime(calendars.Time.Start.DateTime, false);
                        calendarsDetail.DurationTimeEnd = ConvertUTCTimeToDurationTime(calendars.Time.End.DateTime, false) + ConvertUTCTimeToDurationTime(calendars.Time.Start.DateTime, true);
                    }

                    calendarsDetail.Location = calendars.Location;
                    calendarsDetail.Memo = calendars.Comment;
                    calendarsDetail.Organizer = calendars.Organizer;
                    if (calendars.attendees != null)
                    {
                        // Participant is built by appending each attendee's email followed by ";".
                        // Two attendees A and B give "A;B;". The initial null becomes empty when
                        // concatenated.
                        foreach (var item in calendars.attendees)
                        {
                            calendarsDetail.Participant = calendarsDetail.Participant + item.email + ";";
                        }
                    }

                    calendarsDetail.ReTimes = ConvertRecurrenceToString(calendars.Recurrence);
                    calendarsDetail.Site = calendars.Map;
                    calendarsDetail.Status = calendars.Status;
                    String remindContent = null;
                    List<string> Tips = new List<string>();
                    if (calendars.reminders != null)
                    {
                        // Each reminder's minutes string is parsed and replaced on the
                        // deserialized item with "hh:mm" text, for example "90" becomes "01:30".
                        // Popup reminders use one format string and every other method uses the
                        // email one, both with that text as {0}. Minutes that are not numeric
                        // throw and drop the event.
                        foreach (var item in calendars.reminders)
                        {
                            item.minutes = ConvertMinutes(long.Parse(item.minutes));
                            if (item.method == "popup")
                            {
                                remindContent = string.Format(_view.GetRDString("add_remind_advance2"), item.minutes);
                            }
                            else
                            {
                                remindContent = string.Format(_view.GetRDString("add_remind_email2"), item.minutes);
                            }
                            Tips.Add(remindContent);
                        }
                    }
                    calendarsDetail.Tips = Tips;
                    calendarsDetail.Title = calendars.Title;
                    calendarsDetail.Url = calendars.HtmlLink;
                    calendarsInfoList.Add(calendarsDetail);
                }
                catch (Exception e)
                {
                    logger.Error("GetCalendarsList Exception===>" + e);
                }
            }
            return calendarsInfoList;
        }

        /// <summary>
        /// 获取短信列表
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private List<Messages> GetMessagesList(string fileName)
        {

            List<Messages> messagesInfoList = new List<Messages>();
            Messages messages;
            List<MessageInfoJson> list = TS.Common.Helper.ObjSerializer.GetJsonList<MessageInfoJson>(fileName);
            // This loop has no try block, so any exception while mapping a message leaves the
            // method and reaches the caller.
            foreach (var messageInfo in list)
            {
                messages = new Messages();
                if (messageInfo.Recipients != null)
                {
                    // With exactly one recipient, the avatar and name come from the contact
                    // lookup. ToMember becomes "Name(number)" when a contact matches and the bare
                    // number when none does. An empty list gives neither branch any work, so Name
                    // and ToMember stay unset.
                    if (messageInfo.Recipients.Count == 1)
                    {
                        foreach (string item in messageInfo.Recipients)
                        {
                            messages.avatar = ConvertFromPhoneNumToHead(item.ToString());
                            if (ConvertFromPhoneNumToName(item.ToString()) == null)
                            {
                                messages.Name = item.ToString();
                                messages.ToMember = item.ToString();
                            }
                            else
                            {
                                messages.Name = ConvertFromPhoneNumToName(item.ToString());
                                messages.ToMember = messages.Name + "(" + item.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // Several recipients get a fixed group-icon resource as the avatar.
                        messages.avatar = "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Images/nav_peoples@2x.png";
                        foreach (string item in messageInfo.Recipients)
                        {
                            // Both separator checks test Name, so "、" is put before every
                            // recipient after the first in both strings. Example: "111" with no
                            // match and "222" matching contact A give Name "111、A" and ToMember
                            // "111、A(222)".
                            if (!string.IsNullOrEmpty(messages.Name))
                            {
                                messages.Name = messages.Name + "、";
                            }
                            if (!string.IsNullOrEmpty(messages.Name))
                            {
                                messages.ToMember = messages.ToMember + "、";
                            }
                            if (ConvertFromPhoneNumToName(item.ToString()) == null)
                            {
                                messages.Name = messages.Name + item.ToString();
                                messages.ToMember = messages.ToMember + item.ToString();
                            }
                            else
                            {
                                messages.Name = messages.Name + ConvertFromPhoneNumToName(item.ToString());
                                messages.ToMember = messages.ToMember + ConvertFromPhoneNumToName(item.ToString()) + "(" + item.ToString() + ")";
                            }
                        }
                    }
                }

                if (messageInfo.Msg != null)
                {
                    List<SelecteMessageDetail> selectedMessageDetailList = new List<SelecteMessageDetail>();
                    SelecteMessageDetail selecteMessageDetail;
                    foreach (var item in messageInfo.Msg)
                    {
                        selecteMessageDetail = new SelecteMessageDetail();
                        // LastMsg and time are overwritten on every pass, so they end up holding
                        // the last entry in the list's order. Newlines are stripped from LastMsg.
                        messages.LastMsg = item.Message?.Replace("\n", "");
                        messages.time = dataExportBase.GetDateTime(item.Date).ToString("yyyy/MM/dd");

                        // 相册消息此处处理容错
                        if (string.IsNullOrEmpty(item.Message))
                        {
                            // A null or empty message is passed through unchanged. Other text only
                            // loses trailing newlines, and inner newlines are kept.
                            selecteMessageDetail.MessageContentText = item.Message;
                        }
                        else
                        {
                            selecteMessageDetail.MessageContentText = item.Message.TrimEnd('\n');
                        }

                        selecteMessageDetail.MessageContentType = item.Status;
                        selecteMessageDetail.MessageTime = dataExportBase.GetDateTime(item.Date).ToString("yyyy/MM/dd HH:mm:ss");
                        // Status "1" marks a received message. Any other value, including null, is
                        // treated as sent by the user.
                        if (item.Status == "1")
                        {
                            selecteMessageDetail.MessageIsFromMeBol = false;
                        }
                        else
                        {
                            selecteMessageDetail.MessageIsFromMeBol = true;
                        }
                        selectedMessageDetailList.Add(selecteMessageDetail);
                    }
                    // The raw message list is kept next to the mapped details.
                    messages.Msg = messageInfo.Msg;
                    messages.ChatMessageDetail = selectedMessageDetailList;
                }
                messagesInfoList.Add(messages);
            }

            return messagesInfoList;
        }

        /// <summary>
        /// UTC时间转换为11:04:48(UTC+8)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ConvertUTCTimeToDurationTime(string str, bool isUtc)
        {

            // An offset suffix is detected by a '+' anywhere or a '-' six characters from the end,
            // as in "+08:00" or "-05:00". Other strings take the "Z" branch. A null str throws
            // here.
            if (str.Contains("+") || (str.Length > 6 && str[str.Length - 6] == '-'))
            {             
                string time = str.Replace("T", " ");
                string type = time.Substring(time.Length - 6);
                string symbol = type.Substring(0, 1);      //代表+ -  
                string hour = type.Substring(1, 2);
                string minute = type.Substring(type.Length - 2);
               
                // The sign is held apart, so the hours and minutes parse as a positive span and
                // TotalHours gives the label. "-05:00" gives "(UTC-5)", and "+05:30" gives
                // "(UTC+5.5)" with the current culture's decimal separator.
                TimeSpan sp = new TimeSpan(Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
                string time1 ="(UTC"+ symbol + sp.TotalHours.ToString() + ")";
                if (isUtc)
                {
                    return time1;
                }
                else
                {
                    // Removes the offset text and turns dashes into slashes: "2019-06-13
                    // 11:00:00+08:00" becomes "2019/06/13 11:00:00".
                    return time.Replace(type, "").Replace("-","/");
                }
               
            }
            else
            {
                // "2019-06-13T10:00:00Z" becomes "2019/06/13 10:00:00", with "(UTC)" appended when
                // isUtc is true.
                var time = str.Replace("T", " ").Replace("Z", "").Replace("-", "/");
                if (isUtc)
                {
                    return time + "(UTC)";
                }
                else
                {
                    return time;
                }
            }
        }
        /// <summary>
        /// 获取更新时间
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isSecond"></param>
        /// <returns></returns>
        private string ConvertUTCTimeToUpdate(string str,bool isSecond =true)
        {
            // Only a string that parses as a long is converted; null or any other text gives "--".
            // Example: "60" is one minute past the epoch, shown in local time. A value far outside
            // the DateTime range makes AddSeconds or AddMilliseconds throw.
            if (long.TryParse(str, out var ticks))
            {
                // The epoch is taken in UTC, and the result is converted to local time and
                // formatted with the current culture.
                DateTime converter = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return isSecond?converter.AddSeconds(ticks).ToLocalTime().ToString():converter.AddMilliseconds(ticks).ToLocalTime().ToString();
            }
            else
            {
                return "--";
            }
        }

        /// <summary>
        /// 将秒转换为时分秒
        /// </summary>
        /// <param name="duration"></param>
        /// <param name="type">通话类型</param>
        /// <returns></returns>
        private string ConvertDuration(long duration,int type)
        {
            // The duration is in seconds and always comes out as "hh:mm:ss": 3725 gives "01:02:05"
            // and 65 gives "00:01:05". Values above int.MaxValue make Convert.ToInt32 throw
            // OverflowException.
            TimeSpan sp = new TimeSpan(0, 0, Convert.ToInt32(duration));
            string str = "";
            if (sp.Hours > 0)
            {
                str = string.Format("{0:00}", sp.Hours) + ":" + string.Format("{0:00}", sp.Minutes) + ":" + string.Format("{0:00}", sp.Seconds);
            }
            if (sp.Hours == 0 && sp.Minutes > 0)
            {
                str = "00:" + string.Format("{0:00}", sp.Minutes) + ":" + string.Format("{0:00}", sp.Seconds);
            }
            if (sp.Hours == 0 && sp.Minutes == 0)
            {
                str = "00:00:" + string.Format("{0:00}", sp.Seconds);
            }
            // A zero-length call of type 0 shows the localized "unknown" text, while types 1 and 2
            // keep "00:00:00".
            if (str== "00:00:00"&&type==0)
            {
                return  _view.GetRDString("google_drive_show_unknown");
            }
            return str;
        }

        /// <summary>
        /// 转换为分钟
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private string ConvertMinutes(long duration)
        {
            // Reminder minutes become "hh:mm": 90 gives "01:30", 5 gives "00:05"; zero gives an
            // empty string. Whole days count as hours, so 1440 (one day) gives "24:00".
            TimeSpan sp = new TimeSpan(0, Convert.ToInt32(duration),0);
            string str = "";
            if ((int)sp.TotalHours > 0)
            {
                str = string.Format("{0:00}", (int)sp.TotalHours) + ":" + string.Format("{0:00}", sp.Minutes);
            }
            if ((int)sp.TotalHours == 0 && sp.Minutes > 0)
            {
                str = "00:" + string.Format("{0:00}", sp.Minutes);
            }
            return str;
        }

        /// <summary>
        /// 转换联系人与用户关联
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ConvertRelationKind(string str)
        {
            // Relation keywords map to localized labels. Any other keyword, including null, gives
            // null.
            switch (str)
            {
                case "spouse":
                    return _view.GetRDString("add_spouse");
                case "child":
                    return _view.GetRDString("add_child");
                case "mother":
                    return _view.GetRDString("add_mother");
                case "father":
                    return _view.GetRDString("add_father");
                case "parent":
                    return _view.GetRDString("add_parent");
                case "brother":
                    return _view.GetRDString("add_brother");
                case "sister":
                    return _view.GetRDString("add_sister");
                case "friend":
                    return _view.GetRDString("add_friends");
                case "relative":
                    return _view.GetRDString("add_relative");
                case "manager":
                    return _view.GetRDString("add_manager");
                case "referred-by":
                    return _view.GetRDString("add_reference");
                case "assistant":
                    return _view.GetRDString("add_assistant_manager");
                case "partner":
                    return _view.GetRDString("add_partner");
                case "domestic-partner":
                    return _view.GetRDString("add_common_people");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decodes the base64 avatar into freePath/Contacts/Head, naming files from the shared
        /// counter i, which goes up only after a successful write. Each call therefore gets the
        /// next number, and the .jpg name does not depend on the bytes. Invalid base64 throws
        /// before the path is set, so the result stays null and the error is logged.
        /// </summary>
        private string ConvertBase64ToImage(string str)
        {
            string fileSaveUrl=null;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    byte[] arr = Convert.FromBase64String(str);//把我们的字符串转换为Byte数组 
                    string savePath = Path.Combine(freePath, "Contacts", "Head");
                    DiskHelper.CreateFolder(savePath);
                    fileSaveUrl = Path.Combine(savePath, string.Format("{0}.jpg", i));
                    System.IO.File.WriteAllBytes(fileSaveUrl, arr);
                    i++;
                }
            }
            catch (Exception e)
            {
                logger.Error("Error:ConvertBase64ToImage convert to fail====>>" + str + "===>" + e);
            }
            
            return fileSaveUrl;
        }
        /// <summary>
        /// Keeps call types 1 and 2 and folds every other value into 0.
        /// </summary>
        private int ConvertCallsType(int type)
        {
            switch (type)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Files are cached by picName under picPath/Head. An existing file is returned without
        /// downloading. An empty or null URL gives string.Empty. A failed download is only logged.
        /// </summary>
        private string DownLoadPicUrl(string picUrl, string picPath, string picName)
        {
            string savePath = Path.Combine(picPath, "Head");
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            var fileSaveUrl = Path.Combine(savePath, picName + ".jpg");

            if (File.Exists(fileSaveUrl))
            {
                return fileSaveUrl;
            }

            if (!string.IsNullOrEmpty(picUrl))
            {
                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.DownloadFile(picUrl, fileSaveUrl);
                    }
                }
                catch (Exception e)
                {
                    logger.Error("DownloadFile Exception===>" + e);
                }


            }
            else
            {
                fileSaveUrl = string.Empty;
            }

            return fileSaveUrl;

        }

        /// <summary>
        /// 日程重复规则Recurrence转换为字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ConvertRecurrenceToString(string str)
        {
            if (str == null)
            {
                return null;
            }
            string time = "";
            string time1 = str.Replace("RRULE:", "");
            // Splitting on '=' and ';' alternates keys and values: "FREQ=DAILY;COUNT=20" becomes
            // ["FREQ","DAILY","COUNT","20"]. The index-based reads below depend on FREQ coming
            // first.
            string[] time2 = time1.Split('=', ';');
            // INTERVAL is checked before UNTIL and COUNT, so a rule that has both takes this
            // branch.
            if (time1.Contains("INTERVAL"))
            {
                // Reads the interval from index 3 and appends the frequency without "LY":
                // "FREQ=WEEKLY;INTERVAL=2" gives the tip text followed by "2WEEK".
                return time = AppService.Component.Components.LanSer.GetString("add_every_other_tip")+ time2[3] +time2[1].Replace("LY","");
            }
            //FREQ=DAILY;UNTIL=20190613T160000Z;WKST=SU
            if (time1.Contains("UNTIL"))
            {
                // The UNTIL value is found by its key. The value at index 7 is added when the rule
                // has that many parts: "FREQ=WEEKLY;WKST=SU;UNTIL=20190613T160000Z;BYDAY=MO" adds
                // "MO", while "FREQ=DAILY;UNTIL=20190613T160000Z;WKST=SU" adds nothing.
                int untilIndex = Array.IndexOf(time2, "UNTIL");
                return ConvertFerq(time2[1]) + (time2.Length > 7 ? time2[7] : "") + " UNTIL:" + ConvertUntilTime(time2[untilIndex + 1]);
            }
            //FREQ=DAILY;COUNT=20
            if (time1.Contains("COUNT"))
            {
                // The count at index 3 fills the {0} of the localized count text, placed after the
                // frequency label.
                return ConvertFerq(time2[1]) + string.Format(AppService.Component.Components.LanSer.GetString("add_try_count"), time2[3]);
            }
            //FREQ=DAILY
            if (time2.Count() > 2)
            {
                if (time2[3] != null)
                {
                    return ConvertFerq(time2[1]) + time2[3];
                }
            }
            else
            {
                return ConvertFerq(time2[1]);
            }
            
            return ConvertFerq(time2[1]);
        }

        private string ConvertUntilTime(string v)
        {
            // "20190613T160000Z" becomes "20190613160000", which is read as fixed-width year,
            // month, day, hour, minute and second. The DateTime has an unspecified kind with no
            // UTC conversion and is printed in the current culture.
            string time = v.Replace("T", "").Replace("Z", "");
            int year = int.Parse(time.Substring(0, 4));
            int month = int.Parse(time.Substring(4, 2));
            int day = int.Parse(time.Substring(6, 2));
            int hour = int.Parse(time.Substring(8, 2));
            int minute = int.Parse(time.Substring(10, 2));
            int second = int.Parse(time.Substring(12, 2));
            DateTime time2 = new DateTime(year, month, day, hour, minute, second);
            return time2.ToString();
        }

        /// <summary>
        /// 转换日程重复规则类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ConvertFerq(string str)
        {
            // Unknown frequencies give an empty string, so callers only concatenate text.
            switch (str)
            {
                case "DAILY":
                    return _view.GetRDString("add_per_day");
                case "WEEKLY":
                    return _view.GetRDString("add_per_week");
                case "MONTHLY":
                    return _view.GetRDString("add_pre_month");
                case "YEARLY":
                    return _view.GetRDString("add_pre_year");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Numbers are compared with spaces removed, and the last matching contact wins. Null is
        /// returned when nothing matches. Dashes are not removed here, unlike in the name lookup,
        /// so "555-1234" finds a name but no avatar for "5551234".
        /// </summary>
        private string ConvertFromPhoneNumToHead(string phone)
        {
            string pic=null;
            foreach (var item in CurrentContactsList)
            {
                if (item.PhoneNum != null)
                {
                    foreach (string str in item.PhoneNum)
                    {
                        if (str.Replace(" ", "") == phone.Replace(" ", ""))
                        {
                            pic = item.HeadImg;
                        }
                    }
                }
            }
            return pic;
        }

        /// <summary>
        /// Numbers are compared with spaces and dashes removed, and the last match wins. A matching
        /// contact with an empty name yields the phone number itself. Null means no contact
        /// matched, which callers use to fall back to the raw number.
        /// </summary>
        private string ConvertFromPhoneNumToName(string phone)
        {
            string name = null;
            foreach (var item in CurrentContactsList)
            {
                if (item.PhoneNum != null)
                {
                    foreach (string str in item.PhoneNum)
                    {
                        if (str.Replace(" ","").Replace("-","") == phone.Replace(" ", "").Replace("-", ""))
                        {
                            name = item.Name;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = phone;
                            }
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Selecting all File 
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            // Each read of the property builds a new command.
            get
            {
                // The categories are processed in a fixed order, and since DataSelectedCommand
                // ends with ChangeAllDataSelected, that runs once per category. An exception in
                // one category stops the later ones and is logged.
                return new RelayCommand((object p) =>
                {
                    try
                    {
                        // A non-negative total always passes. The category's CheckAll flag is set
                        // only when it has items, but the selection command runs even for a count
                        // of zero.
                        if (0 <= ContactsCountTotal)
                        {
                            if (ContactsCountTotal != 0)
                            {
                                ContactsCheckAll = (bool?)p;
                            }
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "ContactsSelectedAll"));
                        }
                        if (0 <= MessagesCountTotal)
                        {
                            if (MessagesCountTotal != 0)
                            {
                                MessagesCheckAll = (bool?)p;
                            }
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "MessagesSelectedAll"));
                        }
                        if (0 <= CallsCountTotal)
                        {
                            if (CallsCountTotal != 0)
                            {
                                CallsCheckAll = (bool?)p;
                            }
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "CallsSelectedAll"));
                        }

                        if (0 <= CalendarsCountTotal)
                        {
                            if (CalendarsCountTotal != 0)
                            {
                                CalendarsCheckAll = (bool?)p;
                            }
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "CalendarsSelectedAll"));
                        }
                        
                        if (0 <= WifiCountTotal)
                        {
                            if (WifiCountTotal != 0)
                            {
                                WifiCheckAll = (bool?)p;
                            }
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "WifiSelectedAll"));
                        }


                    }
                    catch (Exception e)
                    {
                        logger.Error("AllDataSelectedCommand Exception===>" + e);
                    }
                });
            }
        }

        /// <summary>
        /// Set the selected Flag to view
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                // The parameter must be a Tuple of a nullable bool and a category key. Any other
                // type makes the cast throw, which is caught only when called from
                // AllDataSelectedCommand.
                return new RelayCommand((object p) =>
                    {
                        Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;
                        bool? isSelected = tuple.Item1;

                        string viewType = tuple.Item2;
                        // The current data-type location is set from the key before any branch,
                        // even for a key that matches none of them.
                        MainWindow.CurrDataTypeLocation = ConverViewType(viewType);
                        if (viewType == "WifiSelectedAll")
                        {
                            foreach (var item in AllWifiClassification.AllDataFileInfos)
                            {
                                // Only items whose flag differs are reassigned.
                                if (item.IsChecked != isSelected)
                                {
                                    item.IsChecked = isSelected;
                                }
                            }

                            // The matching selection entry is looked up by DataName. If it is
                            // missing, FirstOrDefault returns null and the next line throws.
                            SelecteCheckListInfo temp = selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault();
                            temp.IsSelected = isSelected;
                            // Only the Wifi and Calls branches also update a view-level check-all
                            // flag.
                            WifiViewCheckAll = isSelected;

                        }
                        else if (viewType == "CallsSelectedAll")
                        {
                            foreach (var item in AllCallsClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != isSelected)
                                {
                                    item.IsChecked = isSelected;
                                }
                            }

                            SelecteCheckListInfo temp = selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault();
                            temp.IsSelected = isSelected;
                            CallsViewCheckAll = isSelected;
                        }
                        else if (viewType == "ContactsSelectedAll")
                        {
                            foreach (var item in AllContactsClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != isSelected)
                                {
                                    item.IsChecked = isSelected;
                                }
                            }

                            SelecteCheckListInfo temp = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                            temp.IsSelected = isSelected;
                        }
                        else if (viewType == "MessagesSelectedAll")
                        {
                            foreach (var item in AllMessagesClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != isSelected)
                                {
                                    item.IsChecked = isSelected;
                                }
                            }

                            SelecteCheckListInfo temp = selecteCheckListInfos.Where(c => c.DataName == "Messages").FirstOrDefault();
                            temp.IsSelected = isSelected;
                        }
                        else if (viewType == "CalendarsSelectedAll")
                        {
                            foreach (var item in AllCalendarsClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != isSelected)
                                {
                                    item.IsChecked = isSelected;
                                }
                            }

                            SelecteCheckListInfo temp = selecteCheckListInfos.Where(c => c.DataName == "Calendars").FirstOrDefault();
                            temp.IsSelected = isSelected;
                        }
                    // Runs after every call, whatever the category key.
                    ChangeAllDataSelected();
                });
            }
        }
    }
}
