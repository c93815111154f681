namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// 备份过程中, 每个阶段的执行状态
    /// </summary>
    public enum BackupingStageStatus
    {
        /// <summary>
        /// 备份过程节点: 不明状态
        /// </summary>
        Unknown,

        /// <summary>
        /// 备份过程节点: 正在等待执行
        /// </summary>
        Waitting,

        /// <summary>
        /// 备份过程节点: 正在执行
        /// </summary>
        Execute,

        /// <summary>
        /// 备份过程节点: 执行成功
        /// </summary>
        Successed,
    }
}
