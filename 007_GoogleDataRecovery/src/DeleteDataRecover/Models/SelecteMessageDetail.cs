namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 消息详情
    /// </summary>
    public class SelecteMessageDetail
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string MessageTime { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 类型：1.文本 2.语音 3.图片 4.视频 5.文件....
        /// </summary>
        public string MessageType { get; set; }
    }
}
