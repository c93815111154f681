using AndroidProc;
using AndroidWeChatDataBackup;
using AppService.Core;
using AppService.Messenger;
using Newtonsoft.Json;
using NSAndroidWhatsAppBackupAndRestore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AppService.Component;
using WhatsApp.Dialogs;
using WhatsAppDataAnalyer;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;
using WhatsApp.Manager;

namespace WeChatDataRecover.ViewModels
{
    /// <summary>
    /// Downgrade backup page: the app backup library installs the older WeChat and backs WeChat up
    /// from the phone into WeChatBackupDbFolder/&lt;serial&gt; (apps/com.tencent.mm), each step
    /// with its authorize dialog; then each account is decrypted, scanned for deleted messages
    /// and analysed into TempWeChatPath/&lt;serial&gt;/&lt;index&gt; for the show page, which
    /// the start page finds again through _tempBackupingSavePathHelper.
    /// </summary>
    public class DowngradeWechatBackupViewModel : ViewModelBase
    {
        private string deviceNameStr = string.Empty;
        private double scanProgress = 0;
        /// <summary>
        /// Set only by FailedBackup. The steps check it, so a failure from a dialog, a disconnect
        /// or the worker thread ends the run once.
        /// </summary>
        private bool isFailed = false;
        private AndroidWechatAppBackupAndRestore _wechatBackup = null;

        public string DeviceNameStr
        {
            get { return deviceNameStr; }
            set { deviceNameStr = value; NotifyOfPropertyChange("DeviceNameStr"); }
        }

        public double ScanProgress
        {
            get { return scanProgress; }
            set { scanProgress = value; NotifyOfPropertyChange("ScanProgress"); }
        }

        public override void OnActivate()
        {
            // Reset on each visit, so a failure in an earlier run does not block this one.
            isFailed = false;
            ScanProgress = 0;
            base.OnActivate();
            if (rc.CurrentDevice != null)
            {
                DeviceNameStr = rc.CurrentDevice.Manufacture + "(" + rc.CurrentDevice.Model + ")";
            }
        }

        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            // The home button stays disabled while the backup runs.
            Messenger.Default.Send(false, AppService.Message2.CommonMessageType.HomeEnableMessage);
            base.OnViewLoaded(view);
            // Taken on the UI thread and handed on, so a later device change cannot switch devices
            // mid-run.
            DeviceBaseInfo device = rc.CurrentDevice;
            // The backup blocks, so it runs off the UI thread; the dialogs and page changes are
            // sent back to the UI thread.
            Task.Factory.StartNew(() => BackupWeChat(device));
        }

        private void BackupWeChat(DeviceBaseInfo device)
        {
            try
            {
                if (device == null)
                {
                    FailedBackup();
                    return;
                }
                // FailedBackup and OnClosing build the cache path from this serial.
                SavePathHelper.deviceSeril = device.Serial;
                // WeChat on the phone is downgraded now, so the scan offers the reinstall again.
                BackupManager.RestallWhatsAppSucceed = false;
                string backupFolder = Path.Combine(BackupManager.WeChatBackupDbFolder, device.Serial);
                Directory.CreateDirectory(backupFolder);
                // One instance for both steps, so the dialogs ask the phone again on the running one.
                _wechatBackup = new AndroidWechatAppBackupAndRestore();
                int result = RunWithDialog(() => new AuthorizeAndroidDeviceInstallApkDlg(device, _wechatBackup), () => _wechatBackup.InstallApk(device.Serial));
                // isFailed is already set if the user closed the install dialog or the device was
                // disconnected.
                if (result == 0 && !isFailed)
                {
                    result = RunWithDialog(() => new AuthorizeAndroidDeviceBackupDialog(_wechatBackup), () => _wechatBackup.Backup(device.Serial, backupFolder));
                }
                if (result != 0 || isFailed)
                {
                    logger.Info("Downgrade backup result===>" + result);
                    FailedBackup();
                    return;
                }
                ScanProgress = 50;
                string appFolder = Path.Combine(backupFolder, "apps", "com.tencent.mm");
                // A backup holding only the r and f folders has no chat database.
                DispatcherHelper.isOlnyExitR_F = !Directory.Exists(Path.Combine(appFolder, "db"));

                string outPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial);
                string decryptPath = Path.Combine(outPath, "ChatData");
                Directory.CreateDirectory(decryptPath);
                if (_weChatClass == null)
                {
                    _weChatClass = new AndroidWeChatClass();
                }
                _weChatClass.InitAndroidWechatDecrypt();
                string weChatUin = string.Empty;
                // "1" only matters when the query fails, and IsAndroidTenOrAbove then ignores it.
                string phoneSoftVersion = "1";
                int versionResult = (int)_adbService.AdbGetPhoneSoftVersion(ref phoneSoftVersion);
                // The same backup type is stored later in each account's JSON.
                result = _weChatClass.DecryptAndroidWechatDB((int)BuackupType.OTHER, IsAndroidTenOrAbove(phoneSoftVersion, versionResult), backupFolder, decryptPath, ref weChatUin);
                if (result != 0)
                {
                    logger.Info("Downgrade DecryptAndroidWechatDB result===>" + result);
                    FailedBackup();
                    return;
                }
                ScanProgress = 80;
                // Emptied first, so the lists copied below hold only this device's accounts.
                SavePathHelper.saveBasePathInfo.Clear();
                SavePathHelper.outJsonList.Clear();
                _weChatClass.InitAndroidDBAnalysis(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
                // weChatUin: "uin,md5" per account, separated by ';'.
                string[] accounts = weChatUin.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int index = 0; index < accounts.Length; index++)
                {
                    // ids[0] is the uin; ids[1] is the md5 when present.
                    string[] ids = accounts[index].Split(',');
                    // Folders are numbered by position in weChatUin, matching <index>.json.
                    string accountPath = Path.Combine(outPath, index.ToString());
                    Directory.CreateDirectory(accountPath);
                    string dbPath = Path.Combine(accountPath, "EnMicroMsg_decrypt.db");
                    string decryptedDb = Path.Combine(decryptPath, ids[0], "EnMicroMsg_decrypt.db");
                    // Without a decrypted database dbPath is not created, but the scan and the
                    // analysis still run.
                    if (File.Exists(decryptedDb))
                    {
                        File.Copy(decryptedDb, dbPath, true);
                    }
                    // Deleted messages, as in the vanilla flow: scanned out of the decrypted
                    // database into ChatTemp/deleted_Chat.db.
                    string logPath_F = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                    string config_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
                    var service = DataAnalyerManager.ManagerInstance().GetSqlite();
                    // Set up and torn down for each account around one scan.
                    service.InitSqlite(ref logPath_F, ref config_path);
                    string strTempDelected = Path.Combine(decryptPath, ids[0], "ChatTemp");
                    Directory.CreateDirectory(strTempDelected);
                    List<ScanParam> paramList = new List<ScanParam>
                    {
                        new ScanParam
                        {
                            system_type = WADA_SYSTEM_TYPE.WADA_SYSTEM_ANDROID,
                            data_type = WADA_DATA_TYPE.WADA_DATA_IM,
                            system_version = 13,
                            temp_folder = strTempDelected,
                            source_db_path = decryptedDb,
                            scan_range = WADA_SCAN_RANGE.WADA_SCAN_RANGE_DELETED,
                            dest_db_path = Path.Combine(strTempDelected, "deleted_Chat.db")
                        }
                    };
                    logger.Info("Downgrade ScanMethod delete chat res===>" + service.ScanMethod(ref paramList));
                    service.UninitSqlite();
                    // outPath.json beside the exe is the template. It is read again for each
                    // account, so no field from the previous account carries over.
                    dynamic weChatObj = JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outPath.json")));
                    weChatObj["backup_folder"] = backupFolder;
                    if (File.Exists(Path.Combine(strTempDelected, "deleted_Chat.db")))
                    {
                        weChatObj["msg_db_del_path"] = Path.Combine(strTempDelected, "deleted_Chat.db");
                    }
                    weChatObj["backup_type"] = (int)BuackupType.OTHER;
                    weChatObj["msg_db_path"] = dbPath;
                    weChatObj["temp_folder"] = accountPath;
                    weChatObj["uin"] = ids[0];
                    string json = JsonConvert.SerializeObject(weChatObj, Formatting.Indented);
                    // A failed analysis is only logged; the account is still listed for the show
                    // page.
                    int analysis = _weChatClass.AnalyzeDataBase(json, Path.Combine(outPath, index + ".json"));
                    if (analysis != 0)
                    {
                        logger.Info("Downgrade AnalyzeDataBase result===>" + analysis);
                    }
                    SavePathHelper.outJsonList.Add(accountPath);
                    SavePathHelper.saveBasePathInfo.Add(new SaveDevicePathInfo
                    {
                        DeviceKey = device.Serial,
                        DeviceUni = ids[0],
                        DeviceMd5 = ids.Length > 1 ? ids[1] : string.Empty,
                        WeChatJson = accountPath
                    });
                }
                // A copy, so clearing saveBasePathInfo later leaves this device's entry intact.
                DispatcherHelper._tempBackupingSavePathHelper[device.Serial] = new List<SaveDevicePathInfo>(SavePathHelper.saveBasePathInfo);
                ScanProgress = 100;
                // A disconnect during the analysis has already shown the failed page.
                if (!isFailed)
                {
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatShowView.xaml", _view.NavigationFrame);
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an unreadable version in IsAndroidTenOrAbove, ends on
                // the failed page.
                logger.Error("Downgrade backup Exception===>" + ex);
                FailedBackup();
            }
        }

        /// <summary>
        /// DecryptAndroidWechatDB's second argument, as in the vanilla flow: true when the phone's
        /// major Android version is 10 or higher ("11.0.1" gives 11; a one-character value such as
        /// "9" is used as it is); false when the version query failed.
        /// </summary>
        private bool IsAndroidTenOrAbove(string phoneSoftVersion, int versionResult)
        {
            if (versionResult != 0)
            {
                return false;
            }
            string valueS = phoneSoftVersion.Length > 1 ? phoneSoftVersion.Split('.')[0] : phoneSoftVersion;
            // A major version that is empty or not a number throws here.
            return Convert.ToInt32(valueS) >= 10;
        }

        /// <summary>
        /// Shows the authorize dialog while the library's step runs on this thread, and closes it
        /// when the step returns. Closing it by hand (confirmed) ends on the failed page.
        /// </summary>
        private int RunWithDialog(Func<BaseDialogEx> newDialog, Func<int> step)
        {
            BaseDialogEx dialog = null;
            // BeginInvoke does not wait, so the step starts while the dialog opens.
            Execute.UIThreadBeginInvoke(() =>
            {
                dialog = newDialog();
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                WindowManager.ShowDialog(dialog);
                // CanClose is still false if the user closed the dialog before the step ended.
                if (!dialog.CanClose)
                {
                    FailedBackup();
                }
            });
            int result = step();
            // Queued after the invoke that opened the dialog, so it runs inside the dialog's modal
            // loop.
            Execute.UIThreadBeginInvoke(() =>
            {
                // IsVisible is false when the user has already closed the dialog.
                if (dialog != null && dialog.IsVisible)
                {
                    // Marks the step as ended, so the close below is not taken as the user's
                    // cancel.
                    dialog.SetCanClose();
                    // While its stop question is open the window is closing already; the answer closes it.
                    if (dialog.MessageDlgClosed)
                    {
                        dialog.Close();
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Clears this device's cache and shows the failed page, once.
        /// </summary>
        private void FailedBackup()
        {
            // Several paths can fail the same run: a dialog, a disconnect, a step result or an
            // exception. Only the first clears the cache and navigates.
            if (isFailed)
            {
                return;
            }
            isFailed = true;
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            Execute.UIThreadBeginInvoke(() =>
            {
                NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatBackupFailedView.xaml", _view.NavigationFrame);
            });
        }

        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            // A running adb command is stopped before the failed page.
            _adbService?.AdbCommandStop();
            FailedBackup();
            base.OnDeviceDisconnected(info);
        }

        public override void OnClosing(ref bool isCancel)
        {
            // The device's temporary output is removed when the page closes.
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            base.OnClosing(ref isCancel);
        }
    }
}
