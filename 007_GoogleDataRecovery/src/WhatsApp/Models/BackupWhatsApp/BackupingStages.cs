namespace WhatsApp.Models.BackupWhatsApp
{
    /// <summary>
    /// 备份过程中的阶段枚举
    /// </summary>
    public enum BackupingStages 
    {
        /// <summary>
        /// 备份过程阶段: 不明阶段
        /// </summary>
        Unknown,

        /// <summary>
        /// 备份过程阶段: 备份数据与卸载应用
        /// </summary>
        BackupAndUninstallApp,

        /// <summary>
        /// 备份过程阶段: 重新安装Whatsapp
        /// </summary>
        RestallApp,

        /// <summary>
        /// 备份过程阶段: Whatsapp土司备份还原数据
        /// </summary>
        BackupAppData,

        /// <summary>
        /// 备份过程阶段: 重新安装原版Whatsapp
        /// </summary>
        ReInstallOriginalApp,

        /// <summary>
        /// 备份过程阶段: 解密过程
        /// </summary>
        Decoding,
    }
}
