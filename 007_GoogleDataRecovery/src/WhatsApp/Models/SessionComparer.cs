using System;
using System.Collections.Generic;
using System.Linq;

namespace WhatsApp.Models
{
    /// <summary>
    /// Orders the chat list newest first, by the send time of each chat's latest message; chats
    /// without messages come last.
    /// </summary>
    public class SessionComparer : IComparer<SessionInfo>
    {
        public int Compare(SessionInfo x, SessionInfo y)
        {
            return LastSendDate(y).CompareTo(LastSendDate(x));
        }

        private static DateTime LastSendDate(SessionInfo info)
        {
            var messages = info?.Data?.ChatMessages;
            return messages != null && messages.Count > 0 ? messages.Max(m => m.SendDate) : DateTime.MinValue;
        }
    }
}
