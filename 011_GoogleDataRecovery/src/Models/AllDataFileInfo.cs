/*
 * Groups each of five recovered data categories (Wi-Fi, calls, contacts, messages and calendars)
 * as a list of item models plus a separate count. The count is a plain property set on its own, so
 * nothing here keeps it equal to the list's length.
 */
using AppService.Messenger;
using System.Collections.Generic;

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
}
