/*
 * Describes one recoverable item as a node in a tree linked through Parent and Children. Only
 * IsChecked raises PropertyChanged, so changing any other property after binding does not refresh
 * the view. IsChecked is nullable to allow a third, mixed state. A new item starts unchecked and
 * not deleted, and Children stays null until it is assigned.
 */
using System.ComponentModel;
using AppService.Core;


namespace BusinessDataRecovery.Models
{
    public class BusinessDataInfo:INotifyPropertyChanged
    {
        private bool? isChecked;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
        public long DataSize
        {
            get;
            set;
        }
        public bool IsDeleteData
        {
            get;
            set;
        }
        public string IsDeleteStr
        {
            get;
            set;
        }
        public string LocalPath
        {
            get;
            set;
        }
        public string TitleName
        {
            get;
            set;
        }
        public string ThumbPath
        {
            get;
            set;
        }

        public string ExtensionName { get; set; }
        public string CreateTime { get; set; }
        public string TitleParent { get; set; }
        public bool IsReplyVideo { get; set; }
        public BusinessDataInfo Parent { get; set; }
        public AsyncObservableCollection<BusinessDataInfo> Children { get; set; }
        public BusinessDataInfo()
        {
            isChecked = false;
            IsDeleteData = false;
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
