/*
 * Holds the per-category result containers for Wi-Fi, calls, contacts, SMS messages and calendars.
 * Each container pairs a list of items with a count. The count is a separate settable value, not
 * derived from the list, so whoever fills a container must keep the two in step. The file also
 * defines the nested calendar parts (attendees, reminders, attachments, start and end times) and
 * the checkable WifiInfo record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GoogleDataRecovery.Models.WhatsApp;

namespace GoogleDataRecovery.Models
{
    public class WifiDataFileClassification
    {
        public List<WifiInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
    }
    public class CallsDataFileClassification
    {
        public List<CallsInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
    }
    public class ContactsDataFileClassification
    {
        public List<ContactsDetailInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
    }
    public class MessagesDataFileClassification
    {
        public List<Messages> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
    }
    public class CalendarsDataFileClassification
    {
        public List<Calendars> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
    }
    /// <summary>
    /// AttendeesInfo, RemindersInfo, CalendarInfo, AttachmentsInfo and DurationTime are the nested
    /// parts that CalendarsJson refers to.
    /// </summary>
    public class AttendeesInfo
    {
        public string email { get; set; }
        public string responseStatus { get; set; }
    }
    public class RemindersInfo
    {
        public string method { get; set; }
        /// <summary>
        /// minutes is text, so it must be parsed before any arithmetic.
        /// </summary>
        public string minutes { get; set; }
    }
    public class CalendarInfo
    {
        public string description { get; set; }
        public string summary { get; set; }
        public string timeZone { get; set; }
    }
    public class AttachmentsInfo
    {
        public string fileUrl { get; set; }
        public string mimeType { get; set; }
        public string title { get; set; }
    }
    /// <summary>
    /// Start and End each hold a DateTime string and a TimeZone name, so no time conversion happens
    /// in these types.
    /// </summary>
    public class DurationTime
    {
        public TimeInfo Start { get; set; }
        public TimeInfo End { get; set; }
    }
    public class TimeInfo
    {
        public string DateTime { get; set; }
        public string TimeZone { get; set; }
    }
    /// <summary>
    /// A plain selection row with no change notification, unlike WifiInfo, so setting IsSelected in
    /// code does not refresh a bound view.
    /// </summary>
    public class SelecteCheckListInfo
    {
        public bool? IsSelected { get; set; }
        public string DataName { get; set; }
    }
    public class WifiInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Follows the same pattern as the other checkable records: it starts false, and the setter
        /// raises PropertyChanged for IsChecked on every assignment.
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

        public string SSID { get; set; }
        public string Key { get; set; }
        public string Encryption { get; set; }
        public string Account { get; set; }
        public string AccountPassword { get; set; }
        public string Priority { get; set; }
        public string DeviceName { get; set; }
    }
}
