/*
 * Holds one recovered item for display: its file details, contact details, and chat summary with
 * message detail list. Only the check state raises change notifications, so a bound view sees live
 * updates for that property alone. All other values are plain properties that are set once when
 * the item is filled in.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WeChatDataRecover.Models
{
    public class WeChatFileInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public WeChatFileInfo()
        {
            // Starts at false rather than null, so a new item shows as unchecked instead of in the
            // third, indeterminate state that bool? allows.
            isChecked = false;
            IsDeleteData = false;
        }

        private bool? isChecked;
        public bool? IsChecked
        {
            get { return isChecked; }
            // Raises the event on every assignment, even when the value is unchanged, and the
            // literal name must match the property name for bindings to refresh.
            set
            {
                isChecked = value;
                // With no subscribers the event field is null, so invoking it without this check
                // would throw.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        public long DataSize { get; set; }

        /// <summary>
        /// Set independently of IsDeleteStr, so changing one never updates the other.
        /// </summary>
        public bool IsDeleteData { get; set; }

        public string IsDeleteStr { get; set; }

        public string LocalPath { get; set; }

        public string TitleName { get; set; }

        public string ThumbPath { get; set; }

        public string ExtensionName { get; set; }

        public string CreateTime { get; set; }

        public string TitleParent { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string ContactsName { get; set; }
        /// <summary>
        /// 联系人头像
        /// </summary>
        public string ContactsHeadPic { get; set; }
        /// <summary>
        /// 微信号
        /// </summary>
        public string ContactsWeiXin { get; set; }
        /// <summary>
        /// 微信ID
        /// </summary>
        public string ContactsWeiXinID { get; set; }
        /// <summary>
        /// 备注名
        /// </summary>
        public string ContactsNoteName { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string ContactsNickName { get; set; }
        /// <summary>
        /// 手机归属
        /// </summary>
        public string ContactsRegion { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public List<string> ContactsPhones { get; set; }
        /// <summary>
        /// 标签和所属朋友圈
        /// </summary>
        public List<string> ContactsLabels { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string ContactsDescribe { get; set; }
        /// <summary>
        /// 描述图片
        /// </summary>
        public string ContactsDescribePicPath { get; set; }
        /// <summary>
        /// 二维码
        /// </summary>
        public string ContactsQRcodePath { get; set; }
        public string MessageChatID { get; set; }
        public string MessageHeadPic { get; set; }
        /// <summary>
        /// This and the other list properties are never created by the constructor and stay null
        /// until assigned, so callers must check before adding or enumerating.
        /// </summary>
        public List<string> MessageNumber { get; set; }
        public List<string> MessageName { get; set; }
        public string MessageMemberNoNumber { get; set; }
        public string MessageMember { get; set; }
        public string MessageData { get; set; }
        public string MessageLateContent { get; set; }
        public bool IsGroupMessage { get; set; }
        public string MessageFileType { get; set; }
        /// <summary>
        /// Refreshes no view when reassigned after binding, because it raises no change
        /// notification.
        /// </summary>
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }
    }
}
