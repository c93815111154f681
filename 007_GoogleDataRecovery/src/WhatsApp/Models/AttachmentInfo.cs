using AppService.Core;

namespace WhatsApp.Models
{
    /// <summary>
    /// A media folder or file of the phone's WhatsApp media tree, with its local copy.
    /// IsChecked is null while only some children of a folder are selected.
    /// </summary>
    public class AttachmentInfo : PropertyChangedBase
    {
        private bool? isChecked = false;

        public string Title { get; set; }

        /// <summary>Path on the phone.</summary>
        public string Path { get; set; }

        /// <summary>Path of the copy pulled to this computer.</summary>
        public string LocalPath { get; set; }

        public bool IsFolder { get; set; }

        public AsyncObservableCollection<AttachmentInfo> Children { get; set; }

        public AttachmentInfo Parent { get; set; }

        public long Size { get; set; }

        public string CreateTime { get; set; }

        public string ExtensionName { get; set; }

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
