using AppService.Core;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// A filter of the WhatsApp chat list (all, deleted or existing chats) with its count.
    /// </summary>
    public class ShowWhatsAppData : PropertyChangedBase
    {
        public FilterCondition FilterCondition { get; set; }

        private int _count;
        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                NotifyOfPropertyChange("Count");
            }
        }
    }
}
