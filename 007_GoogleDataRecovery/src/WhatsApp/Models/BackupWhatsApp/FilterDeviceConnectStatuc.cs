namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// 环境检测可用状态
    /// </summary>
    public enum FilterDeviceConnectStatuc
    {
        /// <summary>
        /// 环境检测: 未知状态
        /// </summary>
        UnKnown,
        
        /// <summary>
        /// 环境检测: 可用
        /// </summary>
        Enable,

        /// <summary>
        /// 环境检测: 不可用
        /// </summary>
        Disable,

        /// <summary>
        /// Max is a count marker after the real states.
        /// </summary>
        FilterDeviceConnectStatucMax,
    }
}
