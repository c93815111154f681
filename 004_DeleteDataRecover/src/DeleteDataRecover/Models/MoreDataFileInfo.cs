using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppService.Core;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 获取扫描文件属性信息
    /// </summary>
    public class MoreDataFileInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Only IsChecked raises this event. The other properties do not notify, so bindings will
        /// not see changes made to them after binding.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nullable, so a third, undetermined state can be held besides checked and unchecked.
        /// </summary>
        private bool? isChecked = false;

        public bool? IsChecked
        {
            set
            {
                // Notifies on every set, including when the value is unchanged.
                isChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
            get
            {
                return isChecked;
            }
        }

        public bool IsCacheFile { get; set; }
        /// <summary>
        /// 是否被删除
        /// </summary>
        public bool IsDeleted { get; set; }
   
        public string DeletedStr { get; set; }
        /// <summary>
        /// 文件标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string ThumbPath { get; set; }
        /// <summary>
        /// 后缀名
        /// </summary>
        public string ExtensionName { get; set; }

        public string TitleParent { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 排序时间
        /// </summary>
        public DateTime CreateTimeSort { get; set; }
        /// <summary>
        /// 是否是文件夹
        /// </summary>
        public bool IsFolder { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        public MoreDataFileInfo Parent { get; set; }
        /// <summary>
        /// 当前分类下的文件夹
        /// </summary>
        public AsyncObservableCollection<MoreDataFileInfo> Children { get; set; }

  
        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string CallName { get; set; }
        /// <summary>
        /// 联系人号码
        /// </summary>
        public string CallPhone { get; set; }
        /// <summary>
        /// 当前通话第一天时间统计
        /// </summary>
        public string CallData { get; set; }
        /// <summary>
        /// 类型（打入、转出、未接）
        /// </summary>
        public string CallType { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string CallTime { get; set; }
        /// <summary>
        /// 返回前显示属地信息
        /// </summary>
        public string CallLocal { get; set; }

        /// <summary>
        /// 联系人名称
        /// </summary>
        public string ContactsName { get; set; }

        /// <summary>
        /// URL信息
        /// </summary>
        public List<string> ContactsUrl { get; set; }
        /// <summary>
        /// 生日信息
        /// </summary>
        public string ContactsBirthday { get; set; }

        /// <summary>
        /// 生日数据
        /// </summary>
        public List<string> ContactsBirthdayDay { get; set; }
        /// <summary>
        /// 周年纪念日数据
        /// </summary>
        public List<string> ContactsAnniversaryDay { get; set; }
        /// <summary>
        /// 其他日期数据
        /// </summary>
        public List<string> ContactsOtherDay { get; set; }

        /// <summary>
        /// 备注内容
        /// </summary>
        public string ContactsNotes { get; set; }
        /// <summary>
        /// 公司组织
        /// </summary>
        public string ContactsOrganization { get; set; }

        /// <summary>
        /// 分组信息
        /// </summary>
        public string ContactsGroup { get; set; }

        /// <summary>
        /// 联系人头像
        /// </summary>
        public string ContactsHeadPic { get; set; }

        public string ContactsDepartment { get; set; }

        public string ContactsJob { get; set; }

        /// <summary>
        /// 姓名是不是空，即判断导出时显示姓名还是号码
        /// </summary>
        public bool ContactsNameNumber { get; set; }
        #region 邮箱地址
        /// <summary>
        /// 联系人邮箱信息
        /// </summary>
        public List<string> ContactsHomeEmail { get; set; }

        public List<string> ContactsCompanyEmail { get; set; }

        public List<string> ContactsOtherEmail { get; set; }
        #endregion

        #region 地址信息
        /// <summary>
        /// 联系人地址信息
        /// </summary>
        public List<string> ContactsHomeAddress { get; set; }

        public List<string> ContactsCompanyAddress { get; set; }

        public List<string> ContactsOtherAddress { get; set; }

        #endregion


        #region 号码
        /// <summary>
        /// 手机
        /// </summary>
        public List<string> ContactsMobileNumber { get; set; }
        /// <summary>
        /// 住宅电话
        /// </summary>
        public List<string> ContactsHomeNumber { get; set; }
        /// <summary>
        /// 工作电话
        /// </summary>
        public List<string> ContactsCompanyNumber { get; set; }

        /// <summary>
        /// 工作传真
        /// </summary>
        public List<string> ContactsWorkFaxNumber { get; set; }
        /// <summary>
        /// 住宅传真
        /// </summary>
        public List<string> ContactsHomeFaxNumber { get; set; }
        /// <summary>
        /// 寻呼电话
        /// </summary>
        public List<string> ContactsPagerNumber { get; set; }

        /// <summary>
        /// 公司主线
        /// </summary>
        public List<string> ContactsCallBackNumber { get; set; }

        /// <summary>
        /// 其它电话
        /// </summary>
        public List<string> ContactsOtherNumber { get; set; }
        #endregion

        #region 关系（like关系、序号、地址、指向联系人info.type、info.label、info.data）
        /// <summary>
        /// 父母关系
        /// </summary>
        public List<string> ContactsParentRelation { get; set; }
       

        /// <summary>
        /// 母亲关系
        /// </summary>
        public List<string> ContactsMotherRelation { get; set; }

        /// <summary>
        /// 父亲关系
        /// </summary>
        public List<string> ContactsFatherRelation { get; set; }

        /// <summary>
        /// 兄弟关系
        /// </summary>
        public List<string> ContactsBrotherRelation { get; set; }

        /// <summary>
        /// 姐妹关系
        /// </summary>
        public List<string> ContactsSisterRelation { get; set; }

        /// <summary>
        /// 配偶关系
        /// </summary>
        public List<string> ContactsSpouseRelation { get; set; }

        /// <summary>
        /// 小孩关系
        /// </summary>
        public List<string> ContactsChildRelation { get; set; }

        /// <summary>
        /// 朋友关系
        /// </summary>
        public List<string> ContactsFriendRelation { get; set; }

        /// <summary>
        /// 亲戚关系
        /// </summary>
        public List<string> ContactsRelativeRelation { get; set; }

        /// <summary>
        /// 国内伙伴关系
        /// </summary>
        public List<string> ContactsDomesticRelation { get; set; }
        /// <summary>
        /// 伙伴关系
        /// </summary>
        public List<string> ContactsPartnerRelation { get; set; }
        /// <summary>
        /// 经理关系
        /// </summary>
        public List<string> ContactsManagerRelation { get; set; }
        /// <summary>
        /// 助理关系
        /// </summary>
        public List<string> ContactsAssistantRelation { get; set; }

        /// <summary>
        /// 联系人引用关系
        /// </summary>
        public List<string> ContactsRefrenceRelation { get; set; }

        /// <summary>
        /// 其他关系
        /// </summary>
        public List<string> ContactsOtherRelation { get; set; }

        #endregion


        #region 账户
        /// <summary>
        /// WhatsApp账户
        /// </summary>
        public List<string> ContactsWhatsAppAccount { get; set; }

        /// <summary>
        /// Hangouts账户
        /// </summary>
        public List<string> ContactsHangoutsAccount { get; set; }

        /// <summary>
        /// QQ账户
        /// </summary>
        public List<string> ContactsQQAccount { get; set; }

        /// <summary>
        /// Skype账户
        /// </summary>
        public List<string> ContactsSkypeAccount { get; set; }

        /// <summary>
        /// Yahoo账户
        /// </summary>
        public List<string> ContactsYahooAccount { get; set; }

        /// <summary>
        /// AIM账户
        /// </summary>
        public List<string> ContactsAimAccount { get; set; }

        /// <summary>
        /// ICQ账户
        /// </summary>
        public List<string> ContactsIcqAccount { get; set; }

        /// <summary>
        /// Jabber账户
        /// </summary>
        public List<string> ContactsJabberAccount { get; set; }

        /// <summary>
        /// windows账户
        /// </summary>
        public List<string> ContactsWindowsAccount { get; set; }
        /// <summary>
        /// 其它账户
        /// </summary>
        public List<string> ContactsOtherAccount { get; set; }

        #endregion

        

        #region 聊天记录信息

       
        public List<string> MessageNumber { get; set; }

        public List<string> MessageName { get; set; }

        /// <summary>
        /// 对方手机号
        /// </summary>
        public string MessageMemberNoNumber { get; set; }

        /// <summary>
        /// 聊天联系人
        /// </summary>
        public string MessageMember { get; set; }

        /// <summary>
        /// 时间排序
        /// </summary>
        public string MessageData { get; set; }

        /// <summary>
        /// 最后一条聊天内容
        /// </summary>
        public string MessageLateContent { get; set; }

        /// <summary>
        /// Null until assigned, because the constructor does not create it.
        /// </summary>
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }


        /// <summary>
        /// 是否是群组聊天
        /// </summary>
        public bool IsGroupMessage { get; set; }

        /// <summary>
        /// 信息文件类型
        /// </summary>
        public string MessageFileType { get; set; }
        #endregion


        /// <summary>
        /// Sets only three flags, which are already false by default. Every list property, Children
        /// and Parent stay null until a caller assigns them, so readers must check for null. Adding
        /// an item to Children does not set that item's Parent.
        /// </summary>
        public MoreDataFileInfo()
        {
            IsDeleted = false;
            IsGroupMessage = false;
            ContactsNameNumber = false;

        }

    }
}
