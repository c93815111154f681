/*
 * Describes one recovered item, using a single shape for files and folders, call log entries,
 * contacts and message threads. Only IsChecked raises PropertyChanged; every other property
 * changes silently, so a bound view will not see later edits to them. Items can form a tree
 * through Parent and Children, but neither link is kept in step with the other here. The
 * constructor sets three flags and leaves every list and reference null.
 */
using AndroidProc;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DeleteDataRecover.Models
{
    public class MoreDataFileInfo : INotifyPropertyChanged
    {
        #region 通用
        /// <summary>
        /// Nullable, so a third, null state can be held beside true and false; it starts as false,
        /// not null.
        /// </summary>
        private bool? isChecked = false;
        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                this.isChecked = value;
                // Raised on every assignment, even when the value is unchanged, with the literal
                // name "IsChecked", so renaming the property means changing this string too.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        /// <summary>
        /// 是否来源于缓存文件中的
        /// </summary>
        public bool IsCacheFile { get; set; }
        /// <summary>
        /// 是否是删除的
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Set independently of IsDeleted; nothing in this class derives one from the other.
        /// </summary>
        public string DeletedStr { get; set; }
        public string Title { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// 本地存储文件路径(用于预览，缩略图)
        /// </summary>
        public string LocalPath { get; set; }
        public string ThumbPath { get; set; }
        public string ExtensionName { get; set; }
        public string TitleParent { get; set; }
        public long Size { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// CreateTime is text and CreateTimeSort a DateTime; neither is computed from the other, so
        /// code that fills one has to fill the other for the two to agree.
        /// </summary>
        public DateTime CreateTimeSort { get; set; }

        public bool IsFolder { get; set; }

        /// <summary>
        /// Parent is not set when an item is added to Children, and Children is null until
        /// assigned, so tree code must set both links itself and check for null.
        /// </summary>
        public MoreDataFileInfo Parent { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public AsyncObservableCollection<MoreDataFileInfo> Children { get; set; }

        /// <summary>
        /// Sets three flags that already default to false; every List property and
        /// ChatMessageDetail stay null until a caller assigns them.
        /// </summary>
        public MoreDataFileInfo()
        {
            IsDeleted = false;
            IsGroupMessage = false;
            ContactsNameNumber = false;
        }

        #endregion

        #region 通话记录
        public string CallName { get; set; }
        public string CallPhone { get; set; }
        public string CallData { get; set; }
        public string CallType { get; set; }
        public string CallTime { get; set; }
        public string CallLocal { get; set; }
        #endregion

        #region 联系人
        public string ContactsName { get; set; }
        /// <summary>
        /// 联系人是否已删除
        /// </summary>
        public bool ContactsIsDelete { get; set; }
        public string ContactsId { get; set; }
        #region 可多项
        /// <summary>
        /// Like every List&lt;string&gt; property below, this is null by default, so readers must
        /// check for null before enumerating.
        /// </summary>
        public List<string> ContactsUrl { get; set; }
        public string ContactsBirthday { get; set; }
        public List<string> ContactsBirthdayDay { get; set; }
        public List<string> ContactsAnniversaryDay { get; set; }

        public List<string> ContactsOtherDay { get; set; }

        public string ContactsNotes { get; set; }
        public string ContactsOrganization { get; set; }
        public string ContactsGroup { get; set; }
        public string ContactsHeadPic { get; set; }
        public string ContactsDepartment { get; set; }
        public string ContactsJob { get; set; }
        /// <summary>
        /// Starts as false from the constructor; nothing in this class sets it otherwise.
        /// </summary>
        public bool ContactsNameNumber { get; set; }
        #region 邮箱(家庭，公司，其他)
        public List<string> ContactsHomeEmail { get; set; }
        public List<string> ContactsCompanyEmail { get; set; }
        public List<string> ContactsOtherEmail { get; set; }
        #endregion
        #region 地址(家庭，公司，其他)
        public List<string> ContactsHomeAddress { get; set; }
        public List<string> ContactsCompanyAddress { get; set; }
        public List<string> ContactsOtherAddress { get; set; }
        #endregion
        #region 电话(手机，家庭，公司，传真(工作)，传真(家庭)，其他,呼叫器，回电)
        public List<string> ContactsMobileNumber { get; set; }
        public List<string> ContactsHomeNumber { get; set; }
        public List<string> ContactsCompanyNumber { get; set; }
        public List<string> ContactsWorkFaxNumber { get; set; }
        public List<string> ContactsHomeFaxNumber { get; set; }
        public List<string> ContactsPagerNumber { get; set; }
        public List<string> ContactsCallBackNumber { get; set; }
        public List<string> ContactsOtherNumber { get; set; }
        #endregion
        #region 关系（父母，母亲，父亲，兄弟，姐妹，配偶，子女，朋友，亲属，伴侣，经理，助理，引荐，自设）
        public List<string> ContactsParentRelation { get; set; }
        public List<string> ContactsMotherRelation { get; set; }
        public List<string> ContactsFatherRelation { get; set; }
        public List<string> ContactsBrotherRelation { get; set; }
        public List<string> ContactsSisterRelation { get; set; }
        public List<string> ContactsSpouseRelation { get; set; }
        public List<string> ContactsChildRelation { get; set; }
        public List<string> ContactsFriendRelation { get; set; }
        public List<string> ContactsRelativeRelation { get; set; }
        public List<string> ContactsDomesticRelation { get; set; }
        public List<string> ContactsPartnerRelation { get; set; }

        public List<string> ContactsManagerRelation { get; set; }
        public List<string> ContactsAssistantRelation { get; set; }
        public List<string> ContactsRefrenceRelation { get; set; }

        public List<string> ContactsOtherRelation { get; set; }
        #endregion
        #region 社交信息账号(WhatsApp,Hangouts,QQ,Skype,Yahoo,AIM，ICQ,Jabber,微软互联网,其他)
        public List<string> ContactsWhatsAppAccount { get; set; }
        public List<string> ContactsHangoutsAccount { get; set; }
        public List<string> ContactsQQAccount { get; set; }
        public List<string> ContactsSkypeAccount { get; set; }
        public List<string> ContactsYahooAccount { get; set; }
        public List<string> ContactsAimAccount { get; set; }
        public List<string> ContactsIcqAccount { get; set; }
        public List<string> ContactsJabberAccount { get; set; }
        public List<string> ContactsWindowsAccount { get; set; }
        public List<string> ContactsOtherAccount { get; set; }
        #endregion
        #endregion

        #endregion

        #region 信息
        /// <summary>
        /// MessageNumber and MessageName are separate lists; this class does not tie their entries
        /// to each other.
        /// </summary>
        public List<string> MessageNumber { get; set; }
        public List<string> MessageName { get; set; }
        /// <summary>
        /// $ 分割 除第一个外，无论如何去掉空号和重复号
        /// </summary>
        public string MessageMemberNoNumber { get; set; }
        /// <summary>
        /// $ 分割 用于存储显示号码(有的无名字的不存号)
        /// </summary>
        public string MessageMember { get; set; }
        public string MessageData { get; set; }
        /// <summary>
        /// 最晚的短信内容
        /// </summary>
        public string MessageLateContent { get; set; }
        /// <summary>
        /// 短信详情
        /// </summary>
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }
        /// <summary>
        /// 是否是群聊
        /// </summary>
        public bool IsGroupMessage { get; set; }
        /// <summary>
        /// 彩信类型线程号下文件类型
        /// </summary>
        public string MessageFileType { get; set; }
        #endregion
    }
}
