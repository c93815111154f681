namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// 设备重启状态
    /// </summary>
    public enum DeviceRebootStatus 
    {
        /// <summary>
        /// 设备重启: 不明状态
        /// </summary>
        Unknown,
        
        /// <summary>
        /// 设备重启: 重启中
        /// </summary>
        Rebooting,

        /// <summary>
        /// 设备重启: 重启完成
        /// </summary>
        RebootCompleted,

        /// <summary>
        /// Max is a count marker after the real states.
        /// </summary>
        DeviceRebootStatusMax,
    }
}
