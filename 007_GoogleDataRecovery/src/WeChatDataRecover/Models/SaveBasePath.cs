using AndroidProc;
using System.Collections.Generic;
using System.ComponentModel;

namespace WeChatDataRecover.Models
{
    /// <summary>
    /// Pairs a resolved local save path with the device-side file it came from.
    /// </summary>
    public class SaveFilePath
    {
        /// <summary>
        /// 保存路径 枚举类型映射出来的具体保存路径
        /// </summary>
        public string SavePath { get; set; }

        /// <summary>
        /// 保存的文件信息
        /// </summary>
        public AndroidDirectoryInfo SaveFile { get; set; }
    }

    /// <summary>
    /// Backup location record for one device. When a finished downgrade backup is reused, DeviceKey
    /// is copied into SavePathHelper.deviceSeril.
    /// </summary>
    public class SaveDevicePathInfo
    {
        ///手机序列号
        public string DeviceKey { get; set; }
        /// 数据库唯一标识
        public string DeviceUni { get; set; }
        /// 手机md5
        public string DeviceMd5 { get; set; }
        /// 微信json
        public string WeChatJson { get; set; }
    }
    /// <summary>
    /// One row in a results list: a message thread, a contact or a file. Only IsChecked raises
    /// PropertyChanged, so changes to other properties after binding do not refresh the view.
    /// </summary>
    public class WeChatFileInfo : INotifyPropertyChanged
    {
        public WeChatFileInfo()
        {
            // Starts as false, not null. Null remains available as a third checked state.
            _isChecked = false;
            IsDeleteData = false;
        }
        /// <summary>
        /// 是否被勾选
        /// </summary>
        private bool? _isChecked;
        /// <summary>
        /// 是否被勾选
        /// </summary>
        public bool? IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                // Raised on every set, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        /// <summary>
        /// 文件大小，备用字段
        /// </summary>
        public long DataSize { get; set; }

        /// <summary>
        /// 是否从数据库恢复出来的数据，还是直接把存在手机上
        /// </summary>
        public bool IsDeleteData { get; set; }
        /// <summary>
        /// 备用
        /// </summary>
        public string IsDeleteStr { get; set; }

        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 页面 title 显示标题名称（用途有二：1.显示文件名称；2.文件类型为加密验证码完整路径-备用字段）
        /// </summary>
        public string TitleName { get; set; }
        /// <summary>
        /// 页面 title下的icon显示，备用字段
        /// </summary>
        public string ThumbPath { get; set; }
        /// <summary>
        /// 文件扩张名称，备用字段
        /// </summary>
        public string ExtensionName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 父类名称（用途有二：1.记录父节点名称，如某一个聊天账号；2.好像是用来做一件删除功能，删除图片：隐藏参数，备用字段；好像记录的是父节点的ID）
        /// </summary>
        public string TitleParent { get; set; }
        /// <summary>
        /// 显示的联系人名称
        /// </summary>
        public string ContactsName { get; set; }
        /// <summary>
        /// 联系人图标路径
        /// </summary>
        public string ContactsHeadPic { get; set; }
        /// <summary>
        /// 联系人weixin号
        /// </summary>
        public string ContactsWeiXin { get; set; }
        /// <summary>
        /// 联系人ID（注：不是微信号，备用字段）
        /// </summary>
        public string ContactsWeiXinID { get; set; }
        /// <summary>
        /// 联系人备注名称（权重最高）
        /// </summary>
        public string ContactsNoteName { get; set; }
        /// <summary>
        /// 联系人昵称（权重其次）
        /// </summary>
        public string ContactsNickName { get; set; }
        /// <summary>
        /// 联系人地域信息（备用字段）
        /// </summary>
        public string ContactsRegion { get; set; }
        /// <summary>
        /// 联系人手机
        /// </summary>
        public List<string> ContactsPhones { get; set; }
        /// <summary>
        /// 联系人标签（备用字段）
        /// </summary>
        public List<string> ContactsLabels { get; set; }
        /// <summary>
        /// 联系人描述
        /// </summary>
        public string ContactsDescribe { get; set; }
        /// <summary>
        /// 联系人描述图片内容 存的价质
        /// </summary>
        public string ContactsDescribePicPath { get; set; }
        /// <summary>
        /// 联系人二维码
        /// </summary>
        public string ContactsQRcodePath { get; set; }

        /// <summary>
        /// 聊天ID，可能是随机产生的值，群与人登陆帐号不一样，两者互为关联字段
        /// </summary>
        public string MessageChatID { get; set; }

        /// <summary>
        /// 聊天账户的头像
        /// </summary>
        public string MessageHeadPic { get; set; }
        /// <summary>
        /// 聊天帐户内的手机
        /// </summary>
        public List<string> MessageNumber { get; set; }
        /// <summary>
        /// 聊天帐户对应的备注名称
        /// </summary>
        public List<string> MessageName { get; set; }
        /// <summary>
        /// 群人数
        /// </summary>
        public string MessageMemberNoNumber { get; set; }

        /// <summary>
        /// 群成员，备用字段
        /// </summary>
        public string MessageMember { get; set; }
        /// <summary>
        /// 消息时间，备用字段
        /// </summary>
        public string MessageData { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        public string MessageLateContent { get; set; }
        /// <summary>
        /// 是群聊天吗，备用字段
        /// </summary>
        public bool IsGroupMessage { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        public string MessageFileType { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One chat message. MessageContentType holds the numeric type code as a string, and which
    /// path, name and size fields are filled depends on that code. The string and bool "from me"
    /// properties are separate, and setting one does not update the other.
    /// </summary>
    public class SelecteMessageDetail
    {
        /// <summary>
        /// 消息类型 * 1 文本 * 3 图片 * 34 语音 * 42 个人名片 * 43 视频 * 48 地理位置 * 49 链接,文件 * 50 手机通话记录 *10000 系统通知
        /// </summary>
        public string MessageContentType { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageContentText { get; set; }
        /// <summary>
        /// 消息时间
        /// </summary>
        public string MessageTime { get; set; }
        /// <summary>
        /// 消息是否自己发送，true 自己，false 为对方
        /// </summary>
        public string MessageIsFromMe { get; set; }
        /// <summary>
        /// 消息是否自己发送，true 自己，false 为对方
        /// </summary>
        public bool MessageIsFromMeBol { get; set; }
        /// <summary>
        /// 备用
        /// </summary>
        public string MessageSendStatus { get; set; }
        /// <summary>
        /// 消息发送者(普通消息发送id，50是拨打时间，10000系统通知，放入内容字段，其他消息备用)
        /// </summary>
        public string MessageSendID { get; set; }
        /// <summary>
        /// 消息发送者(普通消息发送id，50是拨打时间，10000系统通知，放入内容字段，其他消息备用)
        /// </summary>
        public string MessageSendName { get; set; }
        /// <summary>
        /// 消息发送者(普通消息是某个人，备用)
        /// </summary>
        public string MessageSendNameOne { get; set; }

        /// <summary>
        /// 图片消息图片路径(不为空，消息是图片，路径实际地址)
        /// </summary>
        public string MessageImagePath { get; set; }   //ImageMessageModel

        /// <summary>
        /// 图片消息原图路径(不为空，消息是图片，路径实际地址)
        /// </summary>
        public string MessageImageHighPath { get; set; }   //ImageMessageModel
        public string MessageSourceImagePath { get; set; }   //ImageMessageModel
        /// <summary>
        /// 语音消息时长(不为空，消息是语音，且备用)
        /// </summary>
        public string MessageDuration { get; set; }     //ImageMessageModel

        ///// <summary>
        ///// 语音 mp3 路径(不为空，消息是语音，路径实际地址)
        ///// </summary>
        public string MessageVoicePath { get; set; } //VoiceMessageModel
        ///// <summary>
        ///// 名片 分享人名称(不为空，消息是分享名片，名片名称)
        ///// </summary>
        public string MessageContactsName { get; set; }  //ContactMessageModel        
        /// <summary>
        /// 名片 分享人的头像(不为空，消息是分享名片，名片图片名称，实际需要加上图片父路径)
        /// </summary>
        public string MessageContactsUrl { get; set; }  //ContactMessageModel
        /// <summary>
        /// 名片 分享人的备注名称(不为空，消息是分享名片，聊天账户的备注名称)
        /// </summary>
        public string MessageContactsWid { get; set; }  //ContactMessageModel

        /// <summary>
        /// 视频 视频路径(不为空，消息是视频，视频文件路径)
        /// </summary>
        public string MessageVideoPath { get; set; }    //VideoMessageModel
        /// <summary>
        /// 视频 视频截图路径(不为空，消息是视频，视频文件的截图路径，实际需要加上图片父路径)
        /// </summary>
        public string MessageVideoThumbPath { get; set; } // VideoMessageModel

        public string MessagePublicUrl { get; set; } //公众号
        public string MessagePublicName { get; set; }
        public string MessageExpressionUrl { get; set; }//表情
        public string MessageLocationInfo { get; set; } //位置
        public string MessageLocationName { get; set; }
        /// <summary>
        /// 链接，文件 文件名称
        /// </summary>
        public string MessageFileName { get; set; }//FileMessageModel
        /// <summary>
        /// 链接，文件 文件大小
        /// </summary>
        public long MessageFileSize { get; set; }//FileMessageModel
        /// <summary>
        /// 链接，文件 文件类型
        /// </summary>
        public string MessageFileType { get; set; }//FileMessageModel
        /// <summary>
        /// 链接，文件 文件路径
        /// </summary>
        public string MessageFilePath { get; set; }//FileMessageModel
        /// <summary>
        /// 链接，标题
        /// </summary>
        public string MessageChatTitle { get; set; }
        /// <summary>
        /// 链接，文本信息
        /// </summary>
        public string MessageChatSummary { get; set; }
        /// <summary>
        /// 手机通话状态
        /// </summary>
        public string MessageCallStatus { get; set; }
        /// <summary>
        /// 聊天中使用emoji路径
        /// </summary>
        public string MessageEmojiPath { get; set; }
        /// <summary>
        /// 微信红包
        /// </summary>
        public string MessageMoney { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string MessageDeleteStr { get; set; }
        /// <summary>
        /// Bool counterpart of MessageDeleteStr. The two are independent properties.
        /// </summary>
        public bool MessageDelete { get; set; }
    }

    /// <summary>
    /// 按全部、已删除、现存分类的数据列表及数量
    /// </summary>
    public class DataFileClassification
    {
        /// <summary>
        /// Each count is set apart from its list, and nothing here keeps a count equal to its
        /// list's size.
        /// </summary>
        public List<WeChatFileInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
        public List<WeChatFileInfo> DeletedDataFileInfos { get; set; }
        public int DeletedDataFileCount { get; set; }
        public List<WeChatFileInfo> ExistDataFileInfos { get; set; }
        public int ExistDataFileCount { get; set; }
    }

    /// <summary>
    /// 储存消息和联系人的列表信息
    /// </summary>
    public class MessageInfoFilesList
    {
        /// <summary>
        /// 显示在UI账户标题栏上的账户数目和记录数目标识
        /// </summary>
        public string AccountInfoStr { get; set; }
        /// <summary>
        /// 显示在UI账户标题上，信息是账户名称SendID
        /// </summary>
        public string AccountInfoTitle { get; set; }

        /// <summary>
        /// All three lists exist from construction and the property has no setter. Callers fill
        /// these lists instead of replacing them and never get a null list.
        /// </summary>
        private DataFileClassification messageClassList = new DataFileClassification
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        public DataFileClassification MessageClassList
        {
            get { return messageClassList; }
        }
    }
    /// <summary>
    /// 储存消息和联系人的列表信息
    /// </summary>
    public class ContactsInfoFilesList
    {
        /// <summary>
        /// 显示在UI账户标题栏上的账户数目和记录数目标识
        /// </summary>
        public string AccountInfoStr { get; set; }
        /// <summary>
        /// 显示在UI账户标题上，信息是记录数量相关信息
        /// </summary>
        public string AccountInfoTitle { get; set; }

        /// <summary>
        /// Built the same way as MessageInfoFilesList, so none of the three lists is ever null.
        /// </summary>
        private DataFileClassification contactsClassList = new DataFileClassification
        {
            DeletedDataFileInfos = new List<WeChatFileInfo>(),
            ExistDataFileInfos = new List<WeChatFileInfo>(),
            AllDataFileInfos = new List<WeChatFileInfo>()
        };
        public DataFileClassification ContactsClassList
        {
            get { return contactsClassList; }
        }
    }

    public class SelecteCheckListInfo
    {
        /// <summary>
        /// Nullable so that a partly selected state can be held besides true and false.
        /// </summary>
        public bool? IsSelected { get; set; }
        public string DataName { get; set; }
    }

    public class ContactInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// 设备类型：0微信，1手机通讯录
        /// </summary>
        public string TypeString { get; set; }
    }
}
