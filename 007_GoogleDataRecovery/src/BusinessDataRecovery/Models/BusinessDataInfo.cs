/*
 * Describes one data item as a tree node with a parent and a child collection. Only IsChecked
 * raises PropertyChanged, so a bound view refreshes on selection changes but not when other
 * properties are assigned later. A new item starts unchecked and not marked as deleted.
 */
using AppService.Core;
using System.ComponentModel;
namespace BusinessDataRecovery.Models
{
    public class BusinessDataInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// This is nullable so a parent node can show an indeterminate state. The setter raises the
        /// event even when the value is unchanged.
        /// </summary>
        private bool? isChecked;
        public BusinessDataInfo()
        {
            isChecked = false;
            IsDeleteData = false;
        }
        /// <summary>
        /// 选中标记
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        /// <summary>
        /// 数据大小
        /// </summary>
        public long DataSize { get; set; }

        /// <summary>
        /// 是否已删除的数据
        /// </summary>
        public bool IsDeleteData { get; set; }
        /// <summary>
        /// 文件是否保存
        /// </summary>
        public string IsDeleteStr { get; set; }
        /// <summary>
        /// 文件LocalPath
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string TitleName { get; set; }
        /// <summary>
        ///缩略图路径
        /// </summary>
        public string ThumbPath { get; set; }
        /// <summary>
        /// 文件后缀
        /// </summary>
        public string ExtensionName { get; set; }
        /// <summary>
        /// 文件创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 上一级文件夹名字
        /// </summary>
        public string TitleParent { get; set; }

        public bool IsReplyVideo { get; set; }

        public BusinessDataInfo Parent { get; set; }
        /// <summary>
        /// The constructor does not create Children, so it stays null until assigned.
        /// </summary>
        public AsyncObservableCollection<BusinessDataInfo> Children { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
