/*
 * Turns exported JSON records for calls, Wi-Fi networks, calendar events and text messages into
 * the display objects the view binds to, and spreads check-box state across those data categories.
 * Each Get...List method reads one file through ObjSerializer.GetJsonList and maps every record,
 * formatting dates, durations, recurrence rules and reminders with the converter helpers. Calls
 * and messages resolve phone numbers to names and avatars by scanning CurrentContactsList, so
 * contacts must already be loaded for names to appear. AllDataSelectedCommand fans out to
 * DataSelectedCommand once per category, which updates the items, the matching
 * selecteCheckListInfos entry, and then calls ChangeAllDataSelected. The code relies on
 * class-level state: logger, dataExportBase, _view, freePath and the image counter i.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;

using AgentSupportCLR;
using Microsoft.Win32;
using Newtonsoft.Json;

using TS.Common.Common;
using AppService.Component;
using GoogleDataRecovery.Models;
using TS.UI.Presentations;
using GoogleDataRecovery.Controllers.RecoveryController;
using TS.Common.Helper;
using GoogleDataRecovery.Views;
using System.ComponentModel;
using System.Windows.Threading;
using GoogleDataRecovery.Common;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        #region 获取Calls列表
        /// <summary>
        /// The try wraps the whole loop, so the first record that throws ends the mapping and only
        /// the calls mapped before it are returned.
        /// </summary>
        private List<CallsInfo> GetCallsList(string fileName)
        {
            List<CallsInfo> callsInfos = new List<CallsInfo>();
            //先根据电话号码获取头像，再获取名字，数量为0就直接用电话号码作为名字

            List<CallsInfo> callsInfoJsons = ObjSerializer.GetJsonList<CallsInfo>(fileName);
            try
            {
                foreach (var item in callsInfoJsons)
                {
                    CallsInfo temp = new CallsInfo();

                    // CallsType must be set before Duration, because ConvertDuration reads it to
                    // decide whether a zero-length call shows as unknown.
                    temp.CallsType = ConvertCallsType(item.Type);
                    // The numeric timestamp is passed to dataExportBase.GetDateTime as text and
                    // shown to the minute, e.g. "2018/05/04 09:30".
                    temp.Date = dataExportBase.GetDateTime(item.Timestamp.ToString()).ToString("yyyy/MM/dd HH:mm");
                    temp.DeviceName = item.DeviceName;
                    // Duration is stored as text in the JSON; a value that is not a whole number
                    // makes Int64.Parse throw, which stops the loop.
                    temp.Duration = ConvertDuration(Int64.Parse(item.Duration), temp.CallsType);
                    temp.HeadImg = ConvertFromPhoneNumToHead(item.Number);

                    // The lookup returns null when no contact has this number, and the raw number
                    // is then used as the display name.
                    if (ConvertFromPhoneNumToName(item.Number) == null)
                    {
                        temp.Name = item.Number;
                    }
                    else
                    {
                        temp.Name = ConvertFromPhoneNumToName(item.Number);
                    }
                    temp.Number = item.Number;
                    callsInfos.Add(temp);
                }
            }
            catch(Exception e)
            {
                logger.Error("GetCallsList Exception===>" + e.ToString());
            }
            return callsInfos;
        }


        #endregion
        #region 获取Wifi信息列表
        /// <summary>
        /// No mapping is done for Wi-Fi; the deserialized records are returned as they are,
        /// replacing the empty list made first.
        /// </summary>
        private List<WifiInfo> GetWifiInfoList(string fileName)
        {
            List<WifiInfo> wifiInfos = new List<WifiInfo>();

            wifiInfos = ObjSerializer.GetJsonList<WifiInfo>(fileName);
            return wifiInfos;
        }

        #endregion
        #region 获取Calendars列表
        private List<Calendars> GetCalendarsList(string fileName)
        {
            List<Calendars> calendarsList = new List<Calendars>();
            Calendars calendars;
            List<CalendarsJson> calendarsJsons = ObjSerializer.GetJsonList<CalendarsJson>(fileName);
            foreach (var item in calendarsJsons)
            {
                // The try sits inside the loop, so an event that throws, for example one with no
                // calendar object, is logged and skipped while later events are still read.
                try
                {
                    calendars = new Calendars();
                    calendars.Account = item.Shared;
                    //附件文件处理后的列表
                    List<string> AttachmentsList = new List<string>();
                    if (item.Attachments != null)
                    {
                        foreach (var attachmentsInfo in item.Attachments)
                        {
                            // Only the file URL of each attachment is kept; with no attachments
                            // the list stays empty rather than null.
                            AttachmentsList.Add(attachmentsInfo.fileUrl);
                        }
                    }
                    calendars.Attachement = AttachmentsList;
                    // item.calendar is read without a null check; an event without it throws here
                    // and is skipped by the catch.
                    calendars.CalendarsTimeZone = item.calendar.timeZone;
                    calendars.CalendarsTitle = item.calendar.summary;
                    calendars.Description = item.Description;
                    // Start fields are shown without the zone offset. The end field is the end
                    // time followed by the start's zone label, e.g. start
                    // "2018-05-04T09:00:00+08:00" and end "2018-05-04T10:00:00+08:00" give
                    // "2018/05/04 10:00:00(UTC+8)".
                    if (item.Time != null)
                    {
                        //显示时间处理
                        calendars.DurationTimeStart = ConvertUTCTimeToDurationTime(item.Time.Start.DateTime, false);
                        calendars.StartTime = ConvertUTCTimeToDurationTime(item.Time.Start.DateTime, false);
                        calendars.DurationTimeEnd = ConvertUTCTimeToDurationTime(item.Time.End.DateTime, false) + ConvertUTCTimeToDurationTime(item.Time.Start.DateTime, true);
                    }

                    calendars.Location = item.Location;
                    calendars.Memo = item.Comment;
                    calendars.Organizer = item.Organizer;
                    if (item.attendees != null)
                    {
                        foreach (var attendeesInfo in item.attendees)
                        {
                            calendars.Participant = calendars.Participant + attendeesInfo.email + ";";
                        }
                    }
                    calendars.ReTimes = ConvertRecurrenceToString(item.Recurrence);
                    calendars.Site = item.Map;
                    calendars.Status = item.Status;
                    //处理Reminder数据
                    string ReminderString = null;
                    List<string> reminderList = new List<string>();
                    if (item.reminders != null)
                    {
                        foreach (var remindersInfo in item.reminders)
                        {
                            //时间处理
                            remindersInfo.minutes = ConvertMinutes(Int64.Parse(remindersInfo.minutes));
                            // minutes was just overwritten in place with "HH:mm" text. "popup"
                            // picks the advance-reminder template and every other method picks the
                            // email template, each formatted with that text.
                            if (remindersInfo.method == "popup")
                            {
                                ReminderString = string.Format(_view.GetRDString("add_remind_advance2"), remindersInfo.minutes);
                            }
                            else
                            {
                                ReminderString = string.Format(_view.GetRDString("add_remind_email2"), remindersInfo.minutes);
                            }
                            reminderList.Add(ReminderString);
                        }
                    }
                    // Events with no reminders get an empty list, never null.
                    calendars.Tips = reminderList;
                    calendars.Title = item.Title;
                    calendars.Url = item.HtmlLink;

                    calendarsList.Add(calendars);
                }
                catch(Exception e)
                {
                    logger.Error("GetCalendarsList Exception===>" + e.ToString());
                }
            }
            return calendarsList;
        }

        #endregion
        #region 获取Messages列表
        private List<Messages> GetMessagesList(string fileName)
        {

            List<Messages> messagesList = new List<Messages>();
            Messages messages;
            // There is no try block here, unlike the other loaders. A bad date in any record
            // makes the exception reach the caller.
            List<MessageInfoJson> messageInfoJsonList = ObjSerializer.GetJsonList<MessageInfoJson>(fileName); ;


            foreach (var item in messageInfoJsonList)
            {
                messages = new Messages();
                //处理头像和消息发送人的名字
                if (item.Recipients != null)
                {
                    // With exactly one recipient the avatar comes from the contact list and
                    // ToMember reads "Name(number)" when a contact name is found, or just the
                    // number otherwise.
                    if (item.Recipients.Count == 1)
                    {
                        foreach (var item2 in item.Recipients)
                        {
                            messages.avatar = ConvertFromPhoneNumToHead(item2.ToString());
                            //判断名字是否为null
                            if (ConvertFromPhoneNumToName(item2.ToString()) == null)
                            {
                                messages.Name = item2.ToString();
                                messages.ToMember = item2.ToString();
                            }
                            else
                            {
                                messages.Name = ConvertFromPhoneNumToName(item2.ToString());
                                messages.ToMember = messages.Name + "(" + item2.ToString() + ")";
                            }

                        }
                    }
                    else
                    {
                        // Several recipients share a fixed group icon and their names are joined
                        // with "、". Recipients "111" (contact Ann) and "222" (no contact) give
                        // Name "Ann、222" and ToMember "Ann(111)、222".
                        messages.avatar = "/GoogleDataRecovery;component/Themes/Images/nav_peoples@2x.png";
                        foreach (var item2 in item.Recipients)
                        {
                            if (!string.IsNullOrEmpty(messages.Name))
                            {
                                messages.Name = messages.Name + "、";
                            }
                            // Both separators test Name, which is non-empty once the first
                            // recipient has been added, so the two strings gain a separator on the
                            // same turns.
                            if (!string.IsNullOrEmpty(messages.Name))
                            {
                                messages.ToMember = messages.ToMember + "、";
                            }
                            //判断名字是否为null
                            if (ConvertFromPhoneNumToName(item2.ToString()) == null)
                            {
                                messages.Name = messages.Name + item2.ToString();
                                messages.ToMember = messages.ToMember + item2.ToString();
                            }
                            else
                            {
                                messages.Name = messages.Name + ConvertFromPhoneNumToName(item2.ToString());
                                messages.ToMember = messages.ToMember + ConvertFromPhoneNumToName(item2.ToString()) + "(" + item2.ToString() + ")";
                            }
                        }
                    }
                }
                if (item.Msg != null)
                {
                    List<SelecteMessageDetail> ChatMessageDetail = new List<SelecteMessageDetail>();
                    // LastMsg and time are overwritten on each pass, so after the loop they hold
                    // the values of the final entry in list order, with newlines removed from the
                    // text.
                    foreach (var item2 in item.Msg)
                    {
                        SelecteMessageDetail temp = new SelecteMessageDetail();
                        messages.LastMsg = item2.Message == null ? null : item2.Message.Replace("\n", "");
                        messages.time = dataExportBase.GetDateTime(item2.Date).ToString("yyyy/MM/dd");
                        // Null or empty text is kept as is; otherwise only trailing newlines are
                        // trimmed, so inner line breaks stay in the bubble.
                        if (string.IsNullOrEmpty(item2.Message))
                        {
                            temp.MessageContentText = item2.Message;
                        }
                        else
                        {
                            temp.MessageContentText = item2.Message.TrimEnd('\n');
                        }

                        temp.MessageContentType = item2.Status;
                        temp.MessageTime = dataExportBase.GetDateTime(item2.Date).ToString("yyyy/MM/dd HH:mm:ss");
                        // Status "1" marks a received message; any other status, including null,
                        // is shown as sent by the user.
                        if (item2.Status == "1")
                        {
                            temp.MessageIsFromMeBol = false;
                        }
                        else
                        {
                            temp.MessageIsFromMeBol = true;
                        }
                        ChatMessageDetail.Add(temp);
                    }
                    // The raw message list is kept next to the mapped details.
                    messages.Msg = item.Msg;
                    messages.ChatMessageDetail = ChatMessageDetail;
                }
                messagesList.Add(messages);
            }
            return messagesList;
        }

        #endregion
        #region 数据显示处理函数
        /// <summary>
        /// isUtc picks between the zone label such as "(UTC+8)" and the date-time text with dashes
        /// turned into slashes.
        /// </summary>
        string ConvertUTCTimeToDurationTime(string str, bool isUtc)
        {

            // A "+" sign, or a "-" six characters from the end followed later by ":", marks a zone
            // offset here. Strings without one, such as "...Z", go to the else branch and are
            // labelled plain "(UTC)".
            if (str.Contains("+") || (str.Length >= 6 && str[str.Length - 6] == '-' && str[str.Length - 3] == ':'))
            {
                string replaceStr = str.Replace("T", " ");
                // The last six characters are taken as the offset, e.g. "+08:00"; the sign, two
                // hour digits and two minute digits are read from fixed positions.
                string duraionTimezoon = replaceStr.Substring(replaceStr.Length - 6);
                string s = duraionTimezoon.Substring(0, 1);
                string h = duraionTimezoon.Substring(1, 2);
                string m = duraionTimezoon.Substring(duraionTimezoon.Length - 2);
                TimeSpan timespan = new TimeSpan(Convert.ToInt32(h), Convert.ToInt32(m), 0);
                // Builds a label such as "(UTC+8)" from the sign character and the offset in
                // hours. For "+05:30" the span is 5h30m, so TotalHours gives "(UTC+5.5)". An
                // offset such as "-05:00" gives "(UTC-5)".
                string timeString = "(UTC" + s + timespan.TotalHours + ")";
                if (isUtc)
                {
                    return timeString;
                }
                else
                {
                    // The offset is removed before dashes become slashes so a negative offset is
                    // not altered: "2018-05-04T09:00:00-05:00" gives "2018/05/04 09:00:00".
                    return replaceStr.Replace(duraionTimezoon, "").Replace("-", "/");
                }
            }
            else
            {
                // "2018-02-28T08:00:00.000Z" gives "2018/02/28 08:00:00.000", with "(UTC)"
                // appended when the label is wanted.
                string seplaceStr = str.Replace("T", " ").Replace("Z", "").Replace("-", "/");
                if (isUtc)
                {
                    return seplaceStr + "(UTC)";
                }
                else
                {
                    return seplaceStr;
                }
            }

        }
        /// <summary>
        /// Keeps only the date part, so "2018-02-28T08:00:00.000Z" gives "2018/02/28"; the input
        /// needs at least ten characters.
        /// </summary>
        string ConvertUTCTimeToUpdate(string str)
        {
            //2018-02-28T08:00:00.000Z
            return str.Substring(0, 10).Replace("-", "/");
        }
        string ConvertDuration(long duration, int type)
        {
            // Seconds become "HH:mm:ss": 3725 gives "01:02:05" and 65 gives "00:01:05".
            // Convert.ToInt32 throws OverflowException for values outside int range.
            TimeSpan timeSpan = new TimeSpan(0, 0, Convert.ToInt32(duration));
            string str = "";
            if (timeSpan.Hours > 0)
            {
                str = string.Format("{0:00}", timeSpan.Hours) + ":" + string.Format("{0:00}", timeSpan.Minutes) + ":" + string.Format("{0:00}", timeSpan.Seconds);
            }
            if (timeSpan.Hours == 0 && timeSpan.Minutes > 0)
            {
                str = "00:" + string.Format("{0:00}", timeSpan.Minutes) + ":" + string.Format("{0:00}", timeSpan.Seconds);
            }
            if (timeSpan.Hours == 0 && timeSpan.Minutes == 0)
            {
                str = "00:00:" + string.Format("{0:00}", timeSpan.Seconds);
            }
            //需求特殊要求
            if (str == "00:00:00" && type == 0)//打电话是未接电话显示未知
            {
                return _view.GetRDString("google_drive_show_unknown");
            }
            return str;

        }
        string ConvertMinutes(long duration)
        {
            // The result is "HH:mm", e.g. 90 gives "01:30". A value of 0 gives an empty string.
            // Whole days count as hours, so 1440 minutes (one day) gives "24:00".
            TimeSpan timeSpan = new TimeSpan(0, Convert.ToInt32(duration), 0);
            string str = "";
            if ((int)timeSpan.TotalHours > 0)
            {
                // Hours come from TotalHours cast to int, so minutes past a full day are counted
                // as hours rather than lost.
                str = string.Format("{0:00}", (int)timeSpan.TotalHours) + ":" + string.Format("{0:00}", timeSpan.Minutes);
            }
            if ((int)timeSpan.TotalHours == 0 && timeSpan.Minutes > 0)
            {
                str = "00:" + string.Format("{0:00}", timeSpan.Minutes);
            }
            return str;
        }
        /// <summary>
        /// Maps a relation keyword to its localized label; any keyword not listed, and null, gives
        /// null.
        /// </summary>
        string ConvertRelationKind(string str)
        {
            string result = null;
            switch (str)
            {
                case "spouse":
                    result = _view.GetRDString("add_spouse");
                    break;
                case "child":
                    result = _view.GetRDString("add_child");
                    break;
                case "mother":
                    result = _view.GetRDString("add_mother");
                    break;
                case "father":
                    result = _view.GetRDString("add_father");
                    break;
                case "parent":
                    result = _view.GetRDString("add_parent");
                    break;
                case "brother":
                    result = _view.GetRDString("add_brother");
                    break;
                case "sister":
                    result = _view.GetRDString("add_sister");
                    break;
                case "friend":
                    result = _view.GetRDString("add_friends");
                    break;
                case "relative":
                    result = _view.GetRDString("add_relative");
                    break;
                case "manager":
                    result = _view.GetRDString("add_manager");
                    break;
                case "referred-by":
                    result = _view.GetRDString("add_reference");
                    break;
                case "assistant":
                    result = _view.GetRDString("add_assistant_manager");
                    break;
                case "partner":
                    result = _view.GetRDString("add_partner");
                    break;
                case "domestic-partner":
                    result = _view.GetRDString("add_common_people");
                    break;
            }
            return result;
        }
        string ConvertBase64ToImage(string str)
        {
            string pushHeadImgPath = null;
            try
            {
                // Empty input returns null without touching the disk. Text that is not valid
                // Base64 makes FromBase64String throw before a path is set, so the error is logged
                // and null is returned.
                if (!string.IsNullOrEmpty(str))
                {
                    byte[] bytes = Convert.FromBase64String(str);
                    string headPath = Path.Combine(freePath, "Contacts", "Head");
                    DiskHelper.CreateFolder(headPath);
                    // The shared counter i names the files 0.jpg, 1.jpg and so on under
                    // freePath\Contacts\Head, and moves on only after the write, so each saved
                    // avatar gets its own name.
                    pushHeadImgPath = Path.Combine(headPath, string.Format("{0}.jpg", i));
                    System.IO.File.WriteAllBytes(pushHeadImgPath, bytes);
                    i++;
                }
            }
            catch (Exception e)
            {
                logger.Error("Error:ConvertBase64ToImage convert to fail====>>" + str + "===>" + e.ToString());
            }
            return pushHeadImgPath;
        }
        //转换通话记录类型
        int ConvertCallsType(int type)
        {
            // Values 1 and 2 are kept; every other type, including negatives, becomes 0.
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
        //根据联系人头像链接下载头像到本地目录并返回绝对地址
        string DownLoadPicUrl(string picUrl, string picPath, string picName)
        {
            // Avatars are cached by name under picPath\Head: if picName.jpg already exists its
            // path is returned and nothing is downloaded.
            string headPath = Path.Combine(picPath, "Head");
            if (!Directory.Exists(headPath))
            {
                Directory.CreateDirectory(headPath);
            }
            string downLoadHeadPath = Path.Combine(headPath, picName + ".jpg");
            //判断头像是否已存在
            if (File.Exists(downLoadHeadPath))
            {
                return downLoadHeadPath;
            }
            // An empty URL gives an empty string. A download error is logged and the built path is
            // still returned.
            if (!string.IsNullOrEmpty(picUrl))
            {
                try
                {
                    // DownloadFile blocks until the file is written to the target path.
                    WebClient webClient = new WebClient();
                    //构造保存地址 下载头像到本地
                    webClient.DownloadFile(picUrl, downLoadHeadPath);
                }
                catch (Exception e)
                {
                    logger.Error("DownloadFile Exception===>" + e.ToString());
                }

            }
            else
            {
                downLoadHeadPath = string.Empty;
            }
            return downLoadHeadPath;
        }
        string ConvertRecurrenceToString(string str)
        {
            if (str == null) { return null; }
            // After "RRULE:" is removed, splitting on '=' and ';' gives keys and values in turn:
            // "FREQ=DAILY;COUNT=10" becomes [FREQ, DAILY, COUNT, 10], so index 1 is the frequency
            // and index 3 the second value.
            string repeat = str.Replace("RRULE:", "");
            string[] replaceRepeat = repeat.Split('=', ';');
            if (repeat.Contains("INTERVAL"))
            {//格式：FREQ=YEARLY;INTERVAL=2;BYMONTH=2;BYDAY=TU （每年2月份的第三周的星期二）
                // "FREQ=YEARLY;INTERVAL=2;..." gives the localized every-other text, then "2",
                // then "YEAR", the frequency with "LY" removed.
                return Components.LanSer.GetString("add_every_other_tip") + replaceRepeat[3] + replaceRepeat[1].Replace("LY", "");
            }
            //重复直到某个指定日期:FREQ=DAILY;UNTIL=20180504T155959Z
            if (repeat.Contains("UNTIL"))
            {
                // Takes the date from the value after the UNTIL key, and adds the value at index 7
                // when the rule has that many parts. A plain "FREQ=DAILY;UNTIL=..." gives only the
                // frequency and the date.
                int untilIndex = Array.IndexOf(replaceRepeat, "UNTIL");
                return ConvertFerq(replaceRepeat[1]) + (replaceRepeat.Length > 7 ? replaceRepeat[7] : "") + " UNTIL:" + ConvertUntilTime(replaceRepeat[untilIndex + 1]);
            }
            //重复一定的次数：FREQ=DAILY;COUNT=10
            if (repeat.Contains("COUNT"))
            {
                // "FREQ=DAILY;COUNT=10" gives the daily label followed by the count template
                // filled with "10".
                return ConvertFerq(replaceRepeat[1]) + string.Format(Components.LanSer.GetString("add_try_count"), replaceRepeat[3]);
            }
            if (replaceRepeat.Count() > 2)
            {
                // Other rules append the second value to the frequency label, e.g.
                // "FREQ=WEEKLY;BYDAY=MO" gives the weekly label plus "MO".
                if (replaceRepeat[3] != null)
                {
                    return ConvertFerq(replaceRepeat[1]) + replaceRepeat[3];
                }
            }
            else
            {
                // A rule with only a frequency, such as "FREQ=WEEKLY", gives just the frequency
                // label.
                return ConvertFerq(replaceRepeat[1]);
            }
            return ConvertFerq(replaceRepeat[1]);
        }
        string ConvertUntilTime(string v)
        {
            //20180518T025959Z
            string replaceString = v.Replace("T", "").Replace("Z", "");
            // After "T" and "Z" are removed the digits are read from fixed positions:
            // "20180518T025959Z" gives 2018-05-18 02:59:59. The text needs all 14 digits, and the
            // result is formatted in the current culture.
            int year = int.Parse(replaceString.Substring(0, 4));
            int month = int.Parse(replaceString.Substring(4, 2));
            int day = int.Parse(replaceString.Substring(6, 2));
            int hour = int.Parse(replaceString.Substring(8, 2));
            int min = int.Parse(replaceString.Substring(10, 2));
            int second = int.Parse(replaceString.Substring(12, 2));
            //创建DateTime时间
            DateTime dateTime = new DateTime(year, month, day, hour, min, second);
            return dateTime.ToString();
        }
        string ConvertFerq(string str)
        {
            // Frequencies other than the four listed give an empty string, so the caller's text
            // begins with whatever follows.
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
        string ConvertFromPhoneNumToHead(string phone)
        {
            string head = null;
            // Every number of every contact is scanned without stopping, so when several contacts
            // share the number, the last one's avatar wins. Only spaces are ignored in this match.
            foreach (var item in CurrentContactsList)
            {
                if (item.PhoneNum != null)
                {
                    foreach (var item2 in item.PhoneNum)
                    {
                        if (item2.Replace(" ", "") == phone.Replace(" ", ""))
                        {
                            head = item.HeadImg;
                        }
                    }
                }

            }
            return head;
        }
        /// <summary>
        /// Spaces and hyphens are ignored, so "138-0000 0000" matches "13800000000". The last
        /// matching contact wins, a matching contact with an empty name gives the phone number, and
        /// no match gives null.
        /// </summary>
        string ConvertFromPhoneNumToName(string phone)
        {
            string name = null;
            foreach (var item in CurrentContactsList)
            {
                if (item.PhoneNum != null)
                {
                    foreach (var item2 in item.PhoneNum)
                    {
                        //判断号码和通讯录里的号码是否一致
                        if (item2.Replace(" ", "").Replace("-", "") == phone.Replace(" ", "").Replace("-", ""))
                        {
                            //填入相应的内容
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
        #endregion
        #region 选中处理数据
        /// <summary>
        /// Each read builds a new command. p must be a bool?; the value is applied to every
        /// category in turn, and any exception is logged, leaving the categories already handled
        /// changed.
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {
                        if (ContactsCountTotal >= 0)
                        {
                            // A category's check-all box is set only when it has records, yet
                            // DataSelectedCommand still runs for it so its items and list entry
                            // stay in step.
                            if (ContactsCountTotal != 0)
                                ContactsCheckAll = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "ContactsSelectedAll"));
                        }
                        if (MessagesCountTotal >= 0)
                        {
                            if (MessagesCountTotal != 0)
                                MessagesCheckAll = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "MessagesSelectedAll"));
                        }
                        if (CallsCountTotal >= 0)
                        {
                            if (CallsCountTotal != 0)
                                CallsCheckAll = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "CallsSelectedAll"));
                        }
                        if (CalendarsCountTotal >= 0)
                        {
                            if (CalendarsCountTotal != 0)
                                CalendarsCheckAll = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "CalendarsSelectedAll"));
                        }
                        if (WifiCountTotal >= 0)
                        {
                            if (WifiCountTotal != 0)
                                WifiCheckAll = (bool?)p;

                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "WifiSelectedAll"));
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error("AllDataSelectedCommand Exception===>"+e.ToString());
                    }
                });
            }
        }
        /// <summary>
        /// The parameter is a Tuple of the check state and a category key such as
        /// "CallsSelectedAll"; the view location is set from that key before any items change.
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Tuple<bool?, string> pt = (Tuple<bool?, string>)p;
                    bool? bol = pt.Item1;
                    string datafilename = pt.Item2;

                    MainWindow.CurrDataTypeLocation = ConverViewType(datafilename);

                    if (datafilename == "WifiSelectedAll")
                    {
                        // Only items whose state differs are assigned, which avoids change
                        // notifications for items that already match.
                        foreach (var item in AllWifiClassification.AllDataFileInfos)
                        {
                            if (item.IsChecked != bol)
                            {
                                item.IsChecked = bol;
                            }
                        }
                        // selecteCheckListInfos must hold an entry with this DataName, otherwise
                        // FirstOrDefault returns null and the assignment throws out of the
                        // command.
                        selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault().IsSelected = bol;
                        //判断是否给全选框进行选中
                        this.WifiViewCheckAll = bol;
                    }
                    else if (datafilename == "CallsSelectedAll")
                    {
                        foreach (var item in AllCallsClassification.AllDataFileInfos)
                        {
                            if (item.IsChecked != bol)
                            {
                                item.IsChecked = bol;
                            }
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault().IsSelected = bol;
                        //判断是否给全选框进行选中
                        this.CallsViewCheckAll = bol;
                    }
                    else if (datafilename == "ContactsSelectedAll")
                    {
                        foreach (var item in AllContactsClassification.AllDataFileInfos)
                        {
                            if (item.IsChecked != bol)
                            {
                                item.IsChecked = bol;
                            }
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected =bol;
                    }
                    else if (datafilename == "MessagesSelectedAll")
                    {
                        foreach (var item in AllMessagesClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != bol)
                                {
                                    item.IsChecked = bol;
                                }
                            }
                        selecteCheckListInfos.Where(c => c.DataName == "Messages").FirstOrDefault().IsSelected = bol;
                    }
                    else if (datafilename == "CalendarsSelectedAll")
                    {
                        foreach (var item in AllCalendarsClassification.AllDataFileInfos)
                        {
                            if (item.IsChecked != bol)
                            {
                                item.IsChecked = bol;
                            }
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Calendars").FirstOrDefault().IsSelected = bol;
                    }
                    // This runs after every branch, including when the key matches none, so the
                    // overall selection state is always recomputed.
                    ChangeAllDataSelected();
                });
            }
        }
        #endregion
    }
}
