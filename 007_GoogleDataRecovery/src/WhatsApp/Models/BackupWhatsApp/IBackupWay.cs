/*
 * Backup way contract: a re-backup check, backup UI and a data scan.
 */
using AppService.VVM;

namespace WhatsApp.Models.BackupWhatsApp
{
    interface IBackupWay
    {
        bool IsNeedReBackup();

        void BackupUI(IView _view);

        void ScanData(IView view);
    }
}
