using System.Collections.Generic;

namespace WhatsApp.Models
{
    /// <summary>
    /// The chats split by the filter (all, deleted, existing) with their message counts.
    /// </summary>
    public class SessionClassification
    {
        public List<SessionInfo> AllSessionInfos { get; set; }

        public List<SessionInfo> DeletedSessionInfos { get; set; }

        public List<SessionInfo> ExistSessionInfos { get; set; }

        public int AllMessageCount { get; set; }

        public int DeletedMessageCount { get; set; }

        public int ExistMessageCount { get; set; }
    }
}
