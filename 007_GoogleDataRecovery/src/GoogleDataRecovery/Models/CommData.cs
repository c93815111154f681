/*
 * Holds a bindable record for one file-like item (name, suffix, size, local path and creation
 * time) plus a selection flag. Every setter stores its value and raises a change notification
 * named after the property.
 */
using AppService.Core;
using GoogleDataRecovery.Models.WhatsApp;
using System;

namespace GoogleDataRecovery.Models
{
    public class CommData : PropertyChangedBase, IBaseData
    {
        /// <summary>
        /// The constructor assigns through the public setters, so each property raises a
        /// notification during construction; the stu argument becomes Suffix.
        /// </summary>
        public CommData(string name, string stu, long size, string localPath, DateTime createTime)
        {
            Name = name;
            Suffix = stu;
            Size = size;
            LocalPath = localPath;
            CreateTime = createTime;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyOfPropertyChange("Name");
            }
        }


        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                _isSelected = value;
                NotifyOfPropertyChange("IsSelected");
            }
        }


        private string _suffix;
        public string Suffix
        {
            get { return _suffix; }
            set 
            {
                _suffix = value;
                NotifyOfPropertyChange("Suffix");
            }

		}

        /// <summary>
        /// The size is stored exactly as given, with no unit conversion or formatting here.
        /// </summary>
        private long _size;
        public long Size
        {
            get { return _size; }
            set
            {
                _size = value;
                NotifyOfPropertyChange("Size");
            }
        }


        private string _localPath;
        public string LocalPath
        {
            get { return _localPath; }
            set
            {
                _localPath = value;
                NotifyOfPropertyChange("LocalPath");
            }
        }

        private DateTime _createTime;
        public DateTime CreateTime
        {
            get { return _createTime; }
            set
            {
                _createTime = value;
                NotifyOfPropertyChange("CreateTime");
            }
        }
    }
}
