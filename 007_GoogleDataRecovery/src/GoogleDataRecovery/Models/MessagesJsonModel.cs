/*
 * Defines records for SMS messages, calls and calendar events. MessageInfoJson, MsgInfo and
 * CalendarsJson follow the raw input. Messages, CallsInfo and Calendars are flattened display
 * records with a checkable IsChecked flag, and they fill the classification containers in
 * DataFlieInfoModel.cs. SelecteMessageDetail and MessagesList hold per-message details and
 * list-row summaries. Times and dates are strings throughout, except CallsInfo.Timestamp, which is
 * a long.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppService.Component;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// Msg and Recipients are independent lists; nothing here pairs a message with a recipient.
    /// </summary>
    public class MessageInfoJson
    {
        public List<MsgInfo> Msg { get; set; }
        public List<string> Recipients { get; set; }
    }
    public class MsgInfo
    {
        public string Date { get; set; }
        public string Date_sent { get; set; }
        public string Message { get; set; }
        public string Number { get; set; }
        public string Status { get; set; }
    }
    public class SelecteMessageDetail
    {
        public string MessageContentType { get; set; }
        public string MessageContentText { get; set; }
        public string MessageTime { get; set; }
        public string MessageIsFromMe { get; set; }//是否是自己发送的消息
        /// <summary>
        /// The string and bool forms of this flag are separate properties, so setting one does not
        /// change the other.
        /// </summary>
        public bool MessageIsFromMeBol { get; set; }//是否是自己发送的消息
        public string MessageSendStatus { get; set; }
        public string MessageSendName { get; set; }
        public string MessageSendNameOne { get; set; }
    }

    /// <summary>
    /// Holds both the raw Msg list and the ChatMessageDetail list built for display. Neither has an
    /// initializer, so both are null until assigned.
    /// </summary>
    public class Messages : INotifyPropertyChanged
    {
        public string avatar { get; set; }
        public string time { get; set; }
        public List<MsgInfo> Msg { get; set; }
        public string Name { get; set; }
        public string LastMsg { get; set; }
        public string ToMember { get; set; }
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nullable, so it can also be indeterminate; it starts false, and the setter notifies on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        private bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
    }

    /// <summary>
    /// A list-row summary with no change notification; only id and total are numbers.
    /// </summary>
    public class MessagesList
    {
        public int id { get; set; }
        public string avatar { get; set; }
        public string time { get; set; }
        public string msg { get; set; }
        public string type { get; set; }
        public int total { get; set; }
        public string name { get; set; }
    }
    
    public class CallsInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private bool? isChecked = false;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public string HeadImg { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Type and CallsType are separate ints set independently; nothing here links them, or Date
        /// to Timestamp.
        /// </summary>
        public int Type { get; set; }
        public long Timestamp { get; set; }
        public string Date { get; set; }
        public int CallsType { get; set; }
        public string Duration { get; set; }
        public string DeviceName { get; set; }
    }

    public class Calendars : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private bool? isChecked = false;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        public string Title { get; set; }
        public string StartTime { get; set; }
        public string DurationTimeStart { get; set; }
        public string DurationTimeEnd { get; set; }
        public string ReTimes { get; set; }
        /// <summary>
        /// Tips and Attachement are lists of strings, while CalendarsJson carries the same kind of
        /// data as reminders and Attachments objects.
        /// </summary>
        public List<string> Tips { get; set; }
        public string CalendarsTitle { get; set; }
        public string CalendarsTimeZone { get; set; }
        public string Url { get; set; }
        public string Account { get; set; }
        public string Participant { get; set; }
        public string Organizer { get; set; }
        public string Site { get; set; }
        public string Location { get; set; }
        public string Status { get; set; }
        public string Memo { get; set; }
        public string Description { get; set; }
        public List<string> Attachement { get; set; }

    }
    /// <summary>
    /// Raw calendar event. Time holds Start and End TimeInfo parts, and Recurrence and Shared are
    /// single strings.
    /// </summary>
    public class CalendarsJson
    {
        public string Title { get; set; }
        public DurationTime Time { get; set; }
        public List<AttachmentsInfo> Attachments { get; set; }
        public CalendarInfo calendar { get; set; }
        public string Description { get; set; }
        public string HtmlLink { get; set; }
        public string Map { get; set; }
        public string Organizer { get; set; }
        public string Location { get; set; }
        public string Status { get; set; }
        public List<RemindersInfo> reminders { get; set; }
        public List<AttendeesInfo> attendees { get; set; }
        public string Recurrence { get; set; }
        public string Shared { get; set; }
        public string Comment { get; set; }
    }
}
