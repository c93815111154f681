/*
 * Nests two chat-rendering shapes in MessagesContent: a header with name and member text, and a
 * per-message record whose type defaults to "text" unless set, with local and thumbnail paths.
 */
using AppService.Messenger;

namespace GoogleDataRecovery.Models {
    public class MessagesContent {

        public class MessageContentHead {
            public string name { get; set; }

            public string member { get; set; }
        }
        public class MessageDetailInfo {
            public string avatar { get; set; }

            public string position { get; set; }

            public string type { get; set; }="text";

            public string time { get; set; }

            public string localPath { get; set; }

            public string thumbPath { get; set; }

            public string msg { get; set; }
        }
    }
}
