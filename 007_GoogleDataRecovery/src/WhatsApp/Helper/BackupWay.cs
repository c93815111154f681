/*
 * Backup methods: None 0, WhatsappBackup 1, Downgrade 2.
 */
namespace WhatsApp.Helper
{
    public enum BackupWay
    {
        None,
        WhatsappBackup,
        Downgrade
    }
}
