using AppService.Core;
using System.Collections.Generic;
using System.ComponentModel;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// One row in the recovered-data views. The same type carries file, call log, contact and
    /// message fields. Only those for the item's kind are filled; the rest stay null or false.
    /// Parent and Children form a tree, but nothing here links one to the other, so whoever builds
    /// the tree sets both sides.
    /// </summary>
    public class MoreDataFileInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so three states are possible: checked, unchecked and null.
        /// </summary>
        private bool? isChecked = false;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged. IsChecked
                // is the only property that notifies; a view bound to any other property will not
                // see later changes to it.
                isChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        public bool IsCacheFile { get; set; }

        /// <summary>
        /// IsDeleted and DeletedStr are set independently; nothing here keeps the text in step with
        /// the flag.
        /// </summary>
        public bool IsDeleted { get; set; } //判断文件是否被删除过

        public string DeletedStr { get; set; } //提示文件是否被删除过

        /// <summary>
        /// 文件显示名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 文件本地路径
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string ThumbPath { get; set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string ExtensionName { get; set; }

        /// <summary>
        /// 父节点标题
        /// </summary>
        public string TitleParent { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 文件创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 是否为文件夹
        /// </summary>
        public bool IsFolder { get; set; }

        /// <summary>
        /// 父级文件
        /// </summary>
        public MoreDataFileInfo Parent { get; set; }

        /// <summary>
        /// 子级文件
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> Children { get; set; }


        #region 通话记录的字段

        /// <summary>
        /// 呼叫人的名字
        /// </summary>
        public string CallName { get; set; }

        /// <summary>
        /// 呼叫人的手机
        /// </summary>
        public string CallPhone { get; set; }

        /// <summary>
        /// 呼叫事件
        /// </summary>
        public string CallData { get; set; }

        /// <summary>
        /// 呼叫类型
        /// </summary>
        public string CallType { get; set; }

        /// <summary>
        /// 呼叫时间:分钟
        /// </summary>
        public string CallTime { get; set; }

        /// <summary>
        /// 呼叫区域
        /// </summary>
        public string CallLocal { get; set; }

        #endregion

        #region 联系人的字段

        /// <summary>
        /// 联系人的名字
        /// </summary>
        public string ContactsName { get; set; }

        /// <summary>
        /// 网址
        /// </summary>
        public List<string> ContactsUrl { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public string ContactsBirthday { get; set; }

        /// <summary>
        /// 特殊日子，生日
        /// </summary>
        public List<string> ContactsBirthdayDay { get; set; }

        /// <summary>
        /// 特殊日子，纪念日
        /// </summary>
        public List<string> ContactsAnniversaryDay { get; set; }

        /// <summary>
        /// 特殊日子，其他
        /// </summary>
        public List<string> ContactsOtherDay { get; set; }
        /// <summary>
        /// 备注名
        /// </summary>
        public string ContactsNotes { get; set; }

        /// <summary>
        /// 公司
        /// </summary>
        public string ContactsOrganization { get; set; }

        /// <summary>
        /// 群组
        /// </summary>
        public string ContactsGroup { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string ContactsHeadPic { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string ContactsDepartment { get; set; }

        /// <summary>
        /// 职位
        /// </summary>
        public string ContactsJob { get; set; }

        /// <summary>
        /// 显示名字中姓在前
        /// </summary>
        public bool ContactsNameNumber { get; set; }

        /// <summary>
        /// 家庭邮箱
        /// </summary>
        public List<string> ContactsHomeEmail { get; set; }

        /// <summary>
        /// 公司邮箱
        /// </summary>
        public List<string> ContactsCompanyEmail { get; set; }

        /// <summary>
        /// 其他邮箱
        /// </summary>
        public List<string> ContactsOtherEmail { get; set; }

        /// <summary>
        /// 家庭地址
        /// </summary>
        public List<string> ContactsHomeAddress { get; set; }

        /// <summary>
        /// 公司地址
        /// </summary>
        public List<string> ContactsCompanyAddress { get; set; }

        /// <summary>
        /// 其他地址
        /// </summary>
        public List<string> ContactsOtherAddress { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public List<string> ContactsMobileNumber { get; set; }

        /// <summary>
        /// 家庭电话
        /// </summary>
        public List<string> ContactsHomeNumber { get; set; }

        /// <summary>
        /// 公司电话
        /// </summary>
        public List<string> ContactsCompanyNumber { get; set; }

        /// <summary>
        /// 公司传真
        /// </summary>
        public List<string> ContactsWorkFaxNumber { get; set; }

        /// <summary>
        /// 家庭传真
        /// </summary>
        public List<string> ContactsHomeFaxNumber { get; set; }

        /// <summary>
        /// 传呼机
        /// </summary>
        public List<string> ContactsPagerNumber { get; set; }

        /// <summary>
        /// 回拨
        /// </summary>
        public List<string> ContactsCallBackNumber { get; set; }

        /// <summary>
        /// 其他
        /// </summary>
        public List<string> ContactsOtherNumber { get; set; }

        /// <summary>
        /// 父母本人关系
        /// </summary>
        public List<string> ContactsParentRelation { get; set; }

        /// <summary>
        /// 母亲本人关系
        /// </summary>
        public List<string> ContactsMotherRelation { get; set; }

        /// <summary>
        /// 父亲本人关系
        /// </summary>
        public List<string> ContactsFatherRelation { get; set; }

        /// <summary>
        /// 兄弟本人关系
        /// </summary>
        public List<string> ContactsBrotherRelation { get; set; }

        /// <summary>
        /// 姐妹本人关系
        /// </summary>
        public List<string> ContactsSisterRelation { get; set; }

        /// <summary>
        /// 配偶本人关系
        /// </summary>
        public List<string> ContactsSpouseRelation { get; set; }

        /// <summary>
        /// 小孩本人关系
        /// </summary>
        public List<string> ContactsChildRelation { get; set; }

        /// <summary>
        /// 朋友本人关系
        /// </summary>
        public List<string> ContactsFriendRelation { get; set; }

        /// <summary>
        /// 亲戚本人关系
        /// </summary>
        public List<string> ContactsRelativeRelation { get; set; }

        /// <summary>
        /// 家政服务本人关系
        /// </summary>
        public List<string> ContactsDomesticRelation { get; set; }

        /// <summary>
        /// 合作伙伴本人关系
        /// </summary>
        public List<string> ContactsPartnerRelation { get; set; }

        /// <summary>
        /// 经理本人关系
        /// </summary>
        public List<string> ContactsManagerRelation { get; set; }

        /// <summary>
        /// 助理本人关系
        /// </summary>
        public List<string> ContactsAssistantRelation { get; set; }

        /// <summary>
        /// 引荐本人关系
        /// </summary>
        public List<string> ContactsRefrenceRelation { get; set; }

        /// <summary>
        /// 其他本人关系
        /// </summary>
        public List<string> ContactsOtherRelation { get; set; }

        /// <summary>
        /// WhatsApp账号
        /// </summary>
        public List<string> ContactsWhatsAppAccount { get; set; }

        /// <summary>
        /// Hangouts账号
        /// </summary>
        public List<string> ContactsHangoutsAccount { get; set; }

        /// <summary>
        /// QQ账号
        /// </summary>
        public List<string> ContactsQQAccount { get; set; }

        /// <summary>
        /// Skype账号
        /// </summary>
        public List<string> ContactsSkypeAccount { get; set; }

        /// <summary>
        /// Yahoo账号
        /// </summary>
        public List<string> ContactsYahooAccount { get; set; }

        /// <summary>
        /// AIM账号
        /// </summary>
        public List<string> ContactsAimAccount { get; set; }

        /// <summary>
        /// ICQ账号
        /// </summary>
        public List<string> ContactsIcqAccount { get; set; }

        /// <summary>
        /// Jabber账号
        /// </summary>
        public List<string> ContactsJabberAccount { get; set; }

        /// <summary>
        /// Windows账号
        /// </summary>
        public List<string> ContactsWindowsAccount { get; set; }

        /// <summary>
        /// 其他账号
        /// </summary>
        public List<string> ContactsOtherAccount { get; set; }

		#endregion

		#region 短信字段

        /// <summary>
        /// 短信可能涉及对方号码
        /// </summary>
        public List<string> MessageNumber { get; set; }

        /// <summary>
        /// 短信可能涉及对方昵称
        /// </summary>
        public List<string> MessageName { get; set; }

        /// <summary>
        /// 群发短信有号码
        /// </summary>
        public string MessageMemberNoNumber { get; set; }

        /// <summary>
        /// 群发短信,成员
        /// </summary>
        public string MessageMember { get; set; }

        /// <summary>
        /// 短信的时间
        /// </summary>
        public string MessageData { get; set; }

        /// <summary>
        /// 短信最后内容
        /// </summary>
        public string MessageLateContent { get; set; }

        /// <summary>
        /// 短信详情
        /// </summary>
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }

        /// <summary>
        /// 是否为群发短信
        /// </summary>
        public bool IsGroupMessage { get; set; }

        /// <summary>
        /// 根据不同的类型所需不同的数据大小
        /// </summary>
        public string MessageFileType { get; set; }    //无论是短信还是群发短信

        #endregion
        /// <summary>
        /// The constructor creates no collections. Children, ChatMessageDetail and every
        /// List&lt;string&gt; field stay null until assigned, so code that reads them must allow
        /// for null.
        /// </summary>
        public MoreDataFileInfo()
        {
            // A new item always starts unchecked, not deleted, not a group message and with
            // ContactsNameNumber false; these match the defaults the fields would have anyway.
            isChecked = false;
            IsDeleted = false;
            IsGroupMessage = false;
            ContactsNameNumber = false;
        }

        /// <summary>
        /// Handlers run synchronously on whatever thread sets IsChecked.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
