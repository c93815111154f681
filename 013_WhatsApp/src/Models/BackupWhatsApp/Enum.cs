/*
 * Enumerations for the backup workflow: the overall mode, the stages a backup passes through and
 * each stage's status. They also cover device reboot progress, the filter device connection state
 * and whether a reconnect was notified. The first member of each is 0.
 */
namespace WhatsApp.Models.BackupWhatsApp
{
    public enum BackupWhatsAppMode
    {
        Default,
        Backuping,
        Success,
        Failed,
        Completed
    }

    public enum BackupingStages
    {
        Unknown,
        BackupAndUninstallApp,
        RestallApp,
        BackupAppData,
        ReInstallOriginalApp,
        Decoding
    }

    /// <summary>
    /// 备份过程中状态枚举类
    /// </summary>
    public enum BackupingStageStatus
    {
        Unknown,
        Waitting,
        Execute,
        Successed
    }

    public enum DeviceRebootStatus
    {
        Unknown,
        Rebooting,
        RebootCompleted,
        DeviceRebootStatusMax
    }

    public enum FilterDeviceConnectStatuc
    {
        UnKnown,
        Enable,
        Disable,
        FilterDeviceConnectStatucMax

    }

    public enum NotifyReconnectFlag
    {
        Unknown,
        UnNotify,
        Notified

    }
}
