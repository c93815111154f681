/*
 * Defines chat display shapes: a header with a name and member, and message rows whose type is
 * "text" unless set.
 */
namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// Only a container; the nested classes carry all the data.
    /// </summary>
    public class MessagesContent
    {
        public class MessageContentHead
        {
            public string name { get; set; }
            public string member { get; set; }
        }

        public class MessageDetailInfo
        {
            public string avatar { get; set; }
            public string position { get; set; }
            public string time { get; set; }
            public string type { get; set; } = "text";
            public string localPath { get; set; }
            public string thumbPath { get; set; }
            public string msg { get; set; }
        }

    }
}
