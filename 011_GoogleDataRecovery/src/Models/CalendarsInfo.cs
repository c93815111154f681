/*
 * Describes calendar events in two shapes. CalendarsJson and its small nested types (times,
 * attachments, reminders, attendees, calendar info) mirror a raw event record. Calendars is the
 * flat display model, with preformatted strings and string lists, plus a checkable IsChecked flag
 * that notifies bound views. No conversion between the two shapes happens here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GoogleDataRecovery.Models
{
    public class Calendars : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so besides true and false it can hold a third, null state; every instance
        /// starts unchecked.
        /// </summary>
        private Nullable<bool> isChecked = false;
        public Nullable<bool> IsChecked { get { return isChecked; }
            set {
                isChecked = value;
                // Raises PropertyChanged on every assignment, even when the value is unchanged. No
                // other property raises it, so later changes to them are not pushed to bound
                // views.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public string Title { get; set; }
        public string StartTime { get; set; }

        public string DurationTimeStart { get; set; }

        public string DurationTimeEnd { get; set; }

        public string ReTimes { get; set; }

        public List<string> Tips { get; set; }

        public string CalendarsTitle { get; set; }//title

        public string CalendarsTimeZone { get; set; }//日历时区

        public string Url { get; set; }//日历URL

        public string Account { get; set; }//日历账户（邮箱地址，android）

        public string Participant { get; set; }//参加者

        public string Organizer { get; set; }//组织者

        public string Site { get; set; }//网站（iOS)

        public string Location { get; set; }//地点

        public string Status { get; set; }//状态

        public string Memo { get; set; }//备忘

        public string Description { get; set; }//提醒：方式，提前（分钟）


        public List<string> Attachement { get; set; }//附件

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Some member names are lowercase (calendar, reminders, attendees) while the rest are Pascal
    /// case. Renaming them can change how a name-matching JSON serializer maps the incoming keys.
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

    public class AttendeesInfo
    {
        public string email { get; set; }

        public string responseStatus { get; set; }

    }

    public class RemindersInfo
    {
        public string method { get; set; }

        /// <summary>
        /// The reminder lead time is kept as a string, not a number, so arithmetic or sorting on it
        /// needs parsing first.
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

    public class DurationTime
    {
        public TimeInfo Start { get; set; }

        public TimeInfo End { get; set; }
    }

    public class TimeInfo
    {
        /// <summary>
        /// Both the date-time and its zone stay as unparsed strings; callers must parse and combine
        /// them.
        /// </summary>
        public string DateTime { get; set; }
        public string TimeZone { get; set; }
    }
}
