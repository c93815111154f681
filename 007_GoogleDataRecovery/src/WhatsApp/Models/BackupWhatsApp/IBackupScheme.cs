/*
 * Internal contract that picks a backup way from man and os strings.
 */
namespace WhatsApp.Models.BackupWhatsApp
{
    interface IBackupScheme
    {
        IBackupWay GetBackupWay(string man, string os);
    }
}
