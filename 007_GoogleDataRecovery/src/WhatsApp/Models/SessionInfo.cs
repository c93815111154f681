using AppService.Core;
using WhatsAppDataAnalyer;

namespace WhatsApp.Models
{
    /// <summary>
    /// One chat of the session list: its title, the chat data and the preview of its last message.
    /// </summary>
    public class SessionInfo : PropertyChangedBase
    {
        private bool? isChecked = false;

        public string Title { get; set; }

        public Chatsession Data { get; set; }

        /// <summary>"deleted" when the chat was recovered from deleted records.</summary>
        public string Deleted { get; set; }

        /// <summary>Date of the last message (MM-dd-yyyy).</summary>
        public string Time { get; set; }

        /// <summary>Preview text of the last message.</summary>
        public string Info { get; set; }

        /// <summary>Deleted flag of the last message.</summary>
        public string LastDeleted { get; set; }

        public string ProfileImagePath { get; set; }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                NotifyOfPropertyChange(nameof(IsChecked));
            }
        }
    }
}
