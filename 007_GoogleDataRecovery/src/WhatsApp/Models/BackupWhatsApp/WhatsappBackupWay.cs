/*
 * Backup way for backups made through WhatsApp's own backup. BackupUI and ScanData both set the
 * source to WhatsappBackup before navigating, to the guide page and the data view respectively.
 * IsNeedReBackup passes false, so only msgstore.db and the key file must exist, and
 * CompleteEveryDayDbFlag is not consulted.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.VVM;
using System.Windows.Input;
using WhatsApp.Helper;
using WhatsApp.Manager;

namespace WhatsApp.Models.BackupWhatsApp
{
    class WhatsappBackupWay : IBackupWay
    {
        public void BackupUI(IView view)
        {
            BackupSourceHelper.SetBackupSource(BackupWay.WhatsappBackup);
            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WhatsApp/Views/NewBackupWhatsAppGuideView.xaml", view.NavigationFrame);
        }
        public bool IsNeedReBackup()
        {
            DeviceBaseInfo baseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            return (!BackupManager.IsHaveValidDbFiles(BackupManager.BackupDbFolder, baseInfo.Serial, false));
        }
        public void ScanData(IView view)
        {
            // Unlike the downgrade way, ScanData navigates without checking that a backup folder
            // exists.
            BackupSourceHelper.SetBackupSource(BackupWay.WhatsappBackup);
            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WhatsApp/Views/WhatsAppDataView.xaml", view.NavigationFrame);
        }
    }
}
