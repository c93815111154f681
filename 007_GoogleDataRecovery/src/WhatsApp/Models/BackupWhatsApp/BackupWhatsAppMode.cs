/*
 * Backup modes: Default 0, Backuping 1, Success 2, Failed 3, Completed 4.
 */
namespace WhatsApp.Models.BackupWhatsApp
{
    public enum BackupWhatsAppMode
    {
        Default,
        Backuping,
        Success,
        Failed,
        Completed,
    }
}
