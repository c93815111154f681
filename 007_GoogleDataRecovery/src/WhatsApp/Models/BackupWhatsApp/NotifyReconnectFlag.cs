namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// 备份过程中, 通知中的重连错误标记
    /// </summary>
    public enum NotifyReconnectFlag
    {
        /// <summary>
        /// 备份过程: 重连失败提示未知状态
        /// </summary>
        Unknown,

        /// <summary>
        /// 备份过程: 未提示重连失败
        /// </summary>
        UnNotify,

        /// <summary>
        /// 备份过程: 已提示重连失败
        /// </summary>
        Notified,
    }
}
