using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using NSAndroidWhatsAppBackupAndRestore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TS.UI.Converters;
using TS.UI.Presentations;
using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Helper.BackupFileInfoSerializer;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Models.BackupWhatsApp;

namespace WhatsApp.ViewModels
{
    /// <summary>
    /// Downgrade backup page: the backup library backs WhatsApp up from the phone into
    /// BackupDbFolder/&lt;serial&gt; (apps/com.whatsapp/db and f), stage by stage. A backup with
    /// valid database files marks today's backup complete and opens WhatsAppDataView; any other
    /// end shows its reason.
    /// </summary>
    public class BackupWhatsAppDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Steps of the backup below the stages: the phone waits for the user to allow the backup,
        /// or the install.
        /// </summary>
        private const int WaitBackupAllowed = -1, WaitInstallAllowed = -2;

        private readonly BackupingStageStatus[] _stageStatus = new BackupingStageStatus[(int)BackupingStages.Decoding + 1];
        private BackupWhatsAppMode _backupMode = BackupWhatsAppMode.Default;
        private LoadBackupFail _loadBackupFail;
        private DeviceBaseInfo _device;
        private AndroidWhatsAppBackupAndRestore _backupSdk;

        /// <summary>
        /// The dialog that waits for the user on the phone; the next step of the backup closes it.
        /// </summary>
        private BaseDialogEx _waitDialog;

        public string DeviceName => ConnectManager.GetInstance().DisplayDevice;

        public BackupingStageStatus BackupAndUninstallAppStatus => _stageStatus[(int)BackupingStages.BackupAndUninstallApp];
        public BackupingStageStatus RestallAppStatus => _stageStatus[(int)BackupingStages.RestallApp];
        public BackupingStageStatus BackupAppDataStatus => _stageStatus[(int)BackupingStages.BackupAppData];
        public BackupingStageStatus ReInstallOriginalAppStatus => _stageStatus[(int)BackupingStages.ReInstallOriginalApp];
        public BackupingStageStatus DecodingStatus => _stageStatus[(int)BackupingStages.Decoding];

        public BackupWhatsAppMode BackupMode
        {
            get { return _backupMode; }
            set
            {
                _backupMode = value;
                NotifyOfPropertyChange("BackupMode");
                NotifyOfPropertyChange("IsFailed");
            }
        }

        public bool IsFailed => BackupMode == BackupWhatsAppMode.Failed;

        /// <summary>
        /// Why the backup failed, as LoadBackupFailReasionConverter words it.
        /// </summary>
        public LoadBackupFail LoadBackupFail
        {
            get { return _loadBackupFail; }
            set
            {
                _loadBackupFail = value;
                NotifyOfPropertyChange("LoadBackupFail");
            }
        }

        /// <summary>
        /// Back to the connected page, whose start button runs the checks and the backup again.
        /// </summary>
        public RelayCommand BackCommand => new RelayCommand(p => NavigationHelper.BrowseBack(null, _view.NavigationFrame));

        public override void OnActivate()
        {
            BackupMode = BackupWhatsAppMode.Default;
            LoadBackupFail = null;
            for (var stage = BackupingStages.BackupAndUninstallApp; stage <= BackupingStages.Decoding; stage++)
            {
                SetStage(stage, BackupingStageStatus.Waitting);
            }
            NotifyOfPropertyChange("DeviceName");
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
            _device = ConnectManager.GetInstance().GetCurrentInfo();
            BackupMode = BackupWhatsAppMode.Backuping;
            WhatsApp.Protocols.Protocols.SendChangeHomeButtonEnableMessage(false);
            Task.Factory.StartNew(Backup);
        }

        private void Backup()
        {
            try
            {
                if (_device == null)
                {
                    Fail(LoadBackupFailReasion.DeviceDisconnect, string.Empty);
                    return;
                }
                long needed = ConnectManager.GetInstance().GetCurrentWhatsAppDbSize();
                if (DiskHelper.GetSpecifyDirectoryFreeSpace(BackupManager.BackupDbFolder) < needed)
                {
                    Fail(LoadBackupFailReasion.NotEnoughDisk, Path.GetPathRoot(BackupManager.BackupDbFolder), new StorageConverter().Convert(needed, null, null, null).ToString());
                    return;
                }
                string backupFolder = Path.Combine(BackupManager.BackupDbFolder, _device.Serial);
                Directory.CreateDirectory(backupFolder);
                BackupManager.RecordBackupFolder();
                // WhatsApp on the phone is downgraded now, so the scan offers the reinstall again.
                BackupManager.RestallWhatsAppSucceed = false;

                _backupSdk = new AndroidWhatsAppBackupAndRestore();
                _backupSdk.BackupProgress += OnBackupProgress;
                int result = _backupSdk.Backup(_device.Serial, backupFolder);
                logger.Info("BackupWhatsAppDataViewModel.Backup result===>" + result);
                Execute.OnUIThread(CloseWaitDialog);
                // Stopped by the user meanwhile.
                if (BackupMode != BackupWhatsAppMode.Backuping)
                {
                    return;
                }
                if (result == AndroidWhatsAppBackupAndRestore.NoDevice)
                {
                    Execute.OnUIThread(() =>
                    {
                        var dialog = new AndroidDeviceNotDetectedDialog();
                        dialog.SetCanClose();
                        ShowOverMainWindow(dialog);
                    });
                    Fail(LoadBackupFailReasion.DeviceDisconnect, ConnectManager.GetInstance().DisplayDevice);
                    return;
                }
                if (result != 0 || !BackupManager.IsHaveValidDbFiles(BackupManager.BackupDbFolder, _device.Serial, true))
                {
                    Fail(LoadBackupFailReasion.NoDatabase, "msgstore.db", result.ToString());
                    return;
                }

                for (var stage = BackupingStages.BackupAndUninstallApp; stage <= BackupingStages.Decoding; stage++)
                {
                    SetStage(stage, BackupingStageStatus.Successed);
                }
                BackupManager.CompleteEveryDayDbFlag = true;
                BackupMode = BackupWhatsAppMode.Success;
                Execute.UIThreadBeginInvoke(() =>
                {
                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WhatsApp/Views/WhatsAppDataView.xaml", _view.NavigationFrame);
                });
            }
            catch (Exception ex)
            {
                logger.Error("BackupWhatsAppDataViewModel.Backup Exception", ex);
                Fail(LoadBackupFailReasion.None);
            }
        }

        /// <summary>
        /// Runs on the library's thread: a stage marks the earlier ones done; a wait shows the
        /// dialog that asks the user to act on the phone.
        /// </summary>
        private void OnBackupProgress(int step)
        {
            Execute.UIThreadBeginInvoke(() =>
            {
                if (BackupMode != BackupWhatsAppMode.Backuping)
                {
                    return;
                }
                CloseWaitDialog();
                if (step == WaitBackupAllowed)
                {
                    ShowWaitDialog(new AuthorizeAndroidDeviceBackupDialog(_backupSdk));
                }
                else if (step == WaitInstallAllowed)
                {
                    ShowWaitDialog(new AuthorizeAndroidDeviceInstallApkDlg(_device, _backupSdk));
                }
                else if (Enum.IsDefined(typeof(BackupingStages), step))
                {
                    for (var stage = BackupingStages.BackupAndUninstallApp; stage <= (BackupingStages)step; stage++)
                    {
                        SetStage(stage, stage == (BackupingStages)step ? BackupingStageStatus.Execute : BackupingStageStatus.Successed);
                    }
                }
            });
        }

        /// <summary>
        /// Shows the dialog until the backup goes on; a user who closes it (and confirms) stops
        /// the backup.
        /// </summary>
        private void ShowWaitDialog(BaseDialogEx dialog)
        {
            _waitDialog = dialog;
            ShowOverMainWindow(dialog);
            if (!dialog.CanClose)
            {
                _waitDialog = null;
                ConnectManager.GetInstance().GetCurrentAdbService()?.AdbCommandStop();
                Fail(LoadBackupFailReasion.None);
            }
        }

        private void CloseWaitDialog()
        {
            if (_waitDialog != null)
            {
                _waitDialog.SetCanClose();
                _waitDialog.Close();
                _waitDialog = null;
            }
        }

        private static void ShowOverMainWindow(Window dialog)
        {
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowManager.ShowDialog(dialog);
        }

        private void SetStage(BackupingStages stage, BackupingStageStatus status)
        {
            _stageStatus[(int)stage] = status;
            NotifyOfPropertyChange(stage + "Status");
        }

        /// <summary>
        /// Shows the reason; a stage left running loses its icon.
        /// </summary>
        private void Fail(LoadBackupFailReasion reason, params string[] data)
        {
            logger.Info("BackupWhatsAppDataViewModel.Fail===>" + reason);
            for (var stage = BackupingStages.BackupAndUninstallApp; stage <= BackupingStages.Decoding; stage++)
            {
                if (_stageStatus[(int)stage] == BackupingStageStatus.Execute)
                {
                    SetStage(stage, BackupingStageStatus.Unknown);
                }
            }
            LoadBackupFail = new LoadBackupFail { LoadBackupFailReasion = reason, Data = data };
            BackupMode = BackupWhatsAppMode.Failed;
            WhatsApp.Protocols.Protocols.SendChangeHomeButtonEnableMessage(true);
        }
    }
}
