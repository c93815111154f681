namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 选中时信息显示实体
    /// </summary>
    public class SelecteMessageDetail
    {
        /// <summary>
        /// 信息时间
        /// </summary>
        public string MessageTime { get; set; }

        /// <summary>
        /// 信息内容
        /// </summary>
        public string MessageContent { get; set; }

        /// <summary>
        /// 信息类型
        /// </summary>
        public string MessageType { get; set; }
    }
}
