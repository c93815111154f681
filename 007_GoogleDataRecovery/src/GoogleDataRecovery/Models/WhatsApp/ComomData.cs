/*
 * Holds one file entry for display lists: name, suffix, size, local path, creation time and a
 * selection flag. Each setter raises a property-change notification so bound views update. It
 * implements IData, so it can sit in a WhatsAppDataType collection, whose SetSelectState writes
 * IsSelected on every item during bulk selection.
 */
using AppService.Core;
using System;

namespace GoogleDataRecovery.Models.WhatsApp
{
    /// <summary>
    /// 通用的敷衍级
    /// </summary>
    public class ComomData : PropertyChangedBase, IData
    {
        /// <summary>
        /// The second argument is stored as Suffix. CreateTime is not set here and stays at
        /// DateTime's default value until something assigns it.
        /// </summary>
        public ComomData(string name, string stu, float size, string localPath)
        {
            this.Name = name;
            this.Suffix = stu;
            this.Size = size;
            LocalPath = localPath;
        }

        string _name;
        bool _isSelected;
        string _suffix;
        /// <summary>
        /// Stored as a float, and this class fixes no unit for it; the unit is whatever the caller
        /// passes to the constructor or setter.
        /// </summary>
        float _size;
        string _localPath;
        DateTime _createTime;

        /// <summary>
        /// 文件名
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// 文件是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Written by bulk selection as well as by single clicks; the notification lets a
                // bound checkbox follow bulk changes too.
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        /// <summary>
        /// 文件的类型，如:txt,png,mp4等
        /// </summary>
        public string Suffix
        {
            get
            {
                return _suffix;
            }
            set
            {
                _suffix = value;
                NotifyOfPropertyChange(() => Suffix);
            }
        }

        /// <summary>
        /// 文件的大小
        /// </summary>
        public float Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                NotifyOfPropertyChange(() => Size);
            }
        }

        /// <summary>
        /// 文件的本地路径
        /// </summary>
        public string LocalPath
        {
            get
            {
                return _localPath;
            }

            set
            {
                _localPath = value;
                NotifyOfPropertyChange(() => LocalPath);
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return _createTime;
            }

            set
            {
                _createTime = value;
                NotifyOfPropertyChange(() => CreateTime);
            }
        }
    }
}
