using AppService.VVM;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    /// <summary>
    /// Flat display model for one chat message, with fields for every content type: text, image,
    /// voice, card, video, file, location and money.
    /// </summary>
    public class SelecteMessageDetail 
    {
        /// <summary>
        /// 消息内容类型
        /// </summary>
        public string MessageContentType { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageContentText { get; set; }

        /// <summary>
        /// 消息发送时间
        /// </summary>
        public string MessageTime { get; set; }

      
        /// <summary>
        /// 消息是否我发送的
        /// </summary>
        public string MessageIsFromMe { get; set; }

      
        /// <summary>
        /// 消息方向
        /// </summary>
        public bool MessageIsFromMeBol { get; set; } 

        /// <summary>
        /// 消息发送状态
        /// </summary>
        public string MessageSendStatus { get; set; }

        /// <summary>
        /// 消息发送人id
        /// </summary>
        public string MessageSendID { get; set; }

        /// <summary>
        /// 消息发送人姓名
        /// </summary>
        public string MessageSendName { get; set; }

        /// <summary>
        /// Second sender-name field, kept separately from MessageSendName.
        /// </summary>
        public string MessageSendNameOne { get; set; }

        /// <summary>
        /// 小图片
        /// </summary>
        public string MessageImagePath { get; set; }

        /// <summary>
        /// 大图片路径
        /// </summary>
        public string MessageImageHighPath { get; set; }

        //SourceImagePath

        public string MessageSourceImagePath { get; set; }

        /// <summary>
        /// 语音消息时间
        /// </summary>
        public string MessageDuration { get; set; }

        /// <summary>
        /// 语音路径
        /// </summary>
        public string MessageVoicePath { get; set; }

        /// <summary>
        /// 名片卡片消息名字
        /// </summary>
        public string MessageContactsName { get; set; }

        /// <summary>
        /// 名片卡片消息头像url
        /// </summary>
        public string MessageContactsUrl { get; set; }

        /// <summary>
        /// 名片卡片消息wechaID
        /// </summary>
        public string MessageContactsWid { get; set; }

        //VideoPath
        public string MessageVideoPath { get; set; }

        //ThumbPath
        public string MessageVideoThumbPath { get; set; }

        /// <summary>
        /// Link of an official-account message; pairs with MessagePublicName.
        /// </summary>
        public string MessagePublicUrl { get; set; }

        /// <summary>
        ///公众账号的名称
        /// </summary>
        public string MessagePublicName { get; set; }

        /// <summary>
        /// 表情消息的下载链接
        /// </summary>
        public string MessageExpressionUrl { get; set; }

        /// <summary>
        /// 位置消息详细信息
        /// </summary>
        public string MessageLocationInfo { get; set; }

        /// <summary>
        /// 位置消息标题摘要
        /// </summary>
        public string MessageLocationName { get; set; }

        public string MessageFileName { get; set; }//fileName

        /// <summary>
        /// Kept as a number, unlike most fields here, so sizes can be compared or summed.
        /// </summary>
        public long MessageFileSize { get; set; }//filesize

        public string MessageFileType { get; set; }//filetype

        public string MessageFilePath { get; set; }

        /// <summary>
        /// 聊天记录标题
        /// </summary>
        public string MessageChatTitle { get; set; }

        /// <summary>
        ///聊天记录摘要
        /// </summary>
        public string MessageChatSummary { get; set; }

        /// <summary>
        /// Call state of a voice or video call message, held as text.
        /// </summary>
        public string MessageCallStatus { get; set; }

        public string MessageEmojiPath { get; set; }

        //红包。转账金额

        public string MessageMoney { get; set; }

        //标记是否删除消息

        public string MessageDeleteStr { get; set; }

      
        /// <summary>
        /// Boolean form of MessageDeleteStr. Nothing here keeps the two in step, so whoever fills
        /// one must set the other. The same holds for MessageIsFromMe and MessageIsFromMeBol.
        /// </summary>
        public bool MessageDelete { get; set; }
    }
}
