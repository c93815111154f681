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
using System.Windows.Input;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;
using WhatsApp.Manager;

namespace WeChatDataRecover.ViewModels
{
    /// <summary>
    /// Downgrade backup page: the app backup library backs WeChat up from the phone into
    /// WeChatBackupDbFolder/&lt;serial&gt; (apps/com.tencent.mm), then each account is decrypted
    /// and analysed into TempWeChatPath/&lt;serial&gt;/&lt;index&gt; for the show page, which
    /// the start page finds again through _tempBackupingSavePathHelper.
    /// </summary>
    public class DowngradeWechatBackupViewModel : ViewModelBase
    {
        private string deviceNameStr = string.Empty;
        private double scanProgress = 0;
        private bool isFailed = false;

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
            Messenger.Default.Send(false, AppService.Message2.CommonMessageType.HomeEnableMessage);
            base.OnViewLoaded(view);
            DeviceBaseInfo device = rc.CurrentDevice;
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
                SavePathHelper.deviceSeril = device.Serial;
                // WeChat on the phone is downgraded now, so the scan offers the reinstall again.
                BackupManager.RestallWhatsAppSucceed = false;
                string backupFolder = Path.Combine(BackupManager.WeChatBackupDbFolder, device.Serial);
                Directory.CreateDirectory(backupFolder);
                int result = new AndroidWechatAppBackupAndRestore().Backup(device.Serial, backupFolder);
                if (result != 0)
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
                result = _weChatClass.DecryptAndroidWechatDB((int)BuackupType.OTHER, true, appFolder, decryptPath, ref weChatUin);
                if (result != 0)
                {
                    logger.Info("Downgrade DecryptAndroidWechatDB result===>" + result);
                    FailedBackup();
                    return;
                }
                ScanProgress = 80;
                SavePathHelper.saveBasePathInfo.Clear();
                SavePathHelper.outJsonList.Clear();
                _weChatClass.InitAndroidDBAnalysis(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
                // weChatUin: "uin,md5" per account, separated by ';'.
                string[] accounts = weChatUin.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int index = 0; index < accounts.Length; index++)
                {
                    string[] ids = accounts[index].Split(',');
                    string accountPath = Path.Combine(outPath, index.ToString());
                    Directory.CreateDirectory(accountPath);
                    string dbPath = Path.Combine(accountPath, "EnMicroMsg_decrypt.db");
                    string decryptedDb = Path.Combine(decryptPath, ids[0], "EnMicroMsg_decrypt.db");
                    if (File.Exists(decryptedDb))
                    {
                        File.Copy(decryptedDb, dbPath, true);
                    }
                    dynamic weChatObj = JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outPath.json")));
                    weChatObj["backup_folder"] = appFolder;
                    weChatObj["backup_type"] = (int)BuackupType.OTHER;
                    weChatObj["msg_db_path"] = dbPath;
                    weChatObj["temp_folder"] = accountPath;
                    weChatObj["uin"] = ids[0];
                    string json = JsonConvert.SerializeObject(weChatObj, Formatting.Indented);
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
                DispatcherHelper._tempBackupingSavePathHelper[device.Serial] = new List<SaveDevicePathInfo>(SavePathHelper.saveBasePathInfo);
                ScanProgress = 100;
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
                logger.Error("Downgrade backup Exception===>" + ex);
                FailedBackup();
            }
        }

        /// <summary>
        /// Clears this device's cache and shows the failed page, once.
        /// </summary>
        private void FailedBackup()
        {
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
            _adbService?.AdbCommandStop();
            FailedBackup();
            base.OnDeviceDisconnected(info);
        }

        public override void OnClosing(ref bool isCancel)
        {
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            base.OnClosing(ref isCancel);
        }
    }
}
