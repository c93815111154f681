using System;
using System.Collections.Generic;
using System.Linq;
using WhatsApp.Models;
using WhatsAppDataAnalyer;
using Xunit;

namespace Tests.WhatsApp
{
    public class SessionComparerTests
    {
        /// <summary>
        /// Each day is one message's send date within one month; no days gives an empty chat.
        /// </summary>
        private static SessionInfo Session(string title, params int[] days)
        {
            var messages = days.Select(d => new ChatMessage { SendDate = new DateTime(2024, 1, d) }).ToList();
            return new SessionInfo { Title = title, Data = new Chatsession { ChatMessages = messages } };
        }

        [Fact]
        public void ChatListIsNewestLastMessageFirstAndEmptyChatsLast()
        {
            var list = new List<SessionInfo> { Session("empty"), Session("old", 1, 3), Session("new", 2, 5), Session("mid", 4) };

            // Ordered by each chat's latest message: new (day 5), mid (4), old (3); the empty chat
            // goes last.
            list.Sort(new SessionComparer());

            Assert.Equal(new[] { "new", "mid", "old", "empty" }, list.Select(s => s.Title));
        }
    }
}
