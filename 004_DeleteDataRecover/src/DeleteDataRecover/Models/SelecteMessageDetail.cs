using DataRecovery.Helper.PhoneDb;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// Time and type are kept as plain strings, not date or enum values.
    /// </summary>
    public class SelecteMessageDetail
    {
        /// <summary>
        /// 短信 时间
        /// </summary>
        public string MessageTime { get; set; }

        /// <summary>
        /// 短信 
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 短信 类型 
        /// </summary>
        public string MessageType { get; set; }
    }
}
