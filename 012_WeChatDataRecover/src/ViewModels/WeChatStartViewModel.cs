/*
 * Drives the start page for WeChat recovery. When the view loads it accepts only an authorised
 * current device, navigating back otherwise, and records that device and its serial for the cache
 * folder. The scan command runs a chain of checks (app version, registration, WeChat installed,
 * maker and version or region) and stops with a message at the first failure. If all checks pass,
 * it opens the results page when a complete local backup for the serial exists and the backup page
 * otherwise; closing the page deletes the device's cache folder.
 */
using System;
using AppService.Messenger;
using System.Windows.Input;
using TS.UI.Presentations;
using AppService.VVM;
using AppService;
using AndroidProc;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using System.IO;
using UltData_Android.Themes.Controls;
using System.Windows;
using log4net;
using WeChatDataRecover.Manager;
using AndroidWeChatDataBackup;

namespace WeChatDataRecover.ViewModels
{
    public class WeChatStartViewModel : ViewModelBase
    {
        private DeviceBaseInfo device;
        private string deviceName;
        public string DeviceName
        {
            set
            {
                deviceName = value;
                // Raises the change notification so the bound label updates.
                this.NotifyOfPropertyChange("DeviceName");
            }
            get
            {
                return deviceName;
            }
        }

        public override void OnActivate()
        {
            // Tells listeners to reset progress before the page becomes active.
            Messenger.Default.Send<bool>(true, Message2.CommonMessageType.ResetProgress);
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
            _gAManager.AsynSendGAReport("WeChatRecovery", "MainWC", "");
            DeviceName = string.Empty;
            base.OnViewLoaded(view);
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    // Anything other than an authorised adb connection sends the user back, since
                    // the scan command talks to the phone through the adb service.
                    if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthoredConnect)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        return;
                    }
                    device = _deviceManager.CurrentDevice;                  
                    // Replaces the shared adb service so later commands target this device.
                    _adbService = new AdbService(device);
                    if (device.Model != null)
                    {
                        // The display name is "Maker(Model)"; with no model the name stays empty.
                        DeviceName = device.Manufacture + "(" + device.Model + ")";
                    }
                    // The serial names the device's cache folder under TempWeChatPath, which
                    // OnClosing and the backup check both use.
                    SavePathHelper.deviceSeril = device.Serial;
                    logger.Info("WeChatStartViewModel Serialkey====>"+SavePathHelper.deviceSeril);
                    WriteDeviceToLog(device);
                }
                else
                {
                    NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                }
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnClosing(ref bool isCancel)
        {
            // If no serial was recorded, Path.Combine with an empty second part returns
            // TempWeChatPath itself, so the whole cache root is deleted.
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            base.OnClosing(ref isCancel);
        }

        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            logger.Info("_view.NavigationFrame：" + _view.NavigationFrame.ToString());
            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            base.OnDeviceDisconnected(info);
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Any status other than authorised sends the page back.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthoredConnect)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }

            base.OnDeviceStatusChanged(info);
        }

        public RelayCommand StartScanCommand
        {
            get
            {
                // A new command is built on every read; with no can-execute check it is always
                // enabled and runs cb.
                return new RelayCommand(new Action<object>(cb), null);
            }
        }

        private bool IsBackupWeChatData()
        {
            bool isBackup = false;
            if (device == null)
            {
                logger.Info("IsBackupWeChatData device is null===>");
                return isBackup;
            }
            string saveWeChatPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial);
            string dbStr = string.Empty;
            string saveWeChatUidPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial,"0");
            string saveWeChatUidJsonPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0.json");
            // The database file name depends on the maker; for any other maker dbStr stays empty,
            // File.Exists fails and the result is false.
            if(_deviceManager.CurrentDevice.Manufacture.ToLower()=="huawei")
            {
                dbStr = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "com.tencent.mm.db");
            }
            else if(_deviceManager.CurrentDevice.Manufacture.ToLower()=="xiaomi")
            {
                dbStr = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "(com.tencent.mm).bak");
            }

            // A backup counts only if the device folder, the database file, the "0" folder and
            // "0.json" all exist.
            if (Directory.Exists(saveWeChatPath) && File.Exists(dbStr) && Directory.Exists(saveWeChatUidPath) && File.Exists(saveWeChatUidJsonPath))
            {
                isBackup = true;
            }
            
            return isBackup;
        }

        private void cb(object p)
        {
            // This default is kept if the version query does not fill it, and it still goes into
            // the analytics report.
            string appVersionStr = "1";
          int rzt=(int)_adbService.AdbGetPhoneSoftVersion(ref appVersionStr);

            _gAManager.AsynSendGAReport("WeChatRecovery", "StartWC", 
                _deviceManager.CurrentDevice.Manufacture + "/" + _deviceManager.CurrentDevice.Model + "/" + appVersionStr);
            // An unregistered copy posts "RegisterLimitMessage" and stops here.
            if (!DllWrapper.Weblog.Weblog.Instance().IsRegsitered())
            {
                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            bool isLocked = true;
            _adbService.AdbCheckLockedState(ref isLocked);

            bool isExit = false;
            // A failed query is only logged; the decision rests on isExit alone.
            int ret= (int)_adbService.AdbCheckPackageApkExist("com.tencent.mm", ref isExit);
            if(ret!=(int)AdbErrorCode.SUCCESS)
            {
                logger.Info("AdbCheckPackageApkExist result===>" + ret.ToString());
            }
            if(!isExit)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_app"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                return;

            }
            bool isSupport = true;   
                if (device != null)
                {
                // Only xiaomi and huawei, compared in lower case, can be supported, and any other
                // maker is refused. With no device recorded, these checks are skipped and
                // isSupport stays true.
                if (device.Manufacture.ToLower() != "xiaomi" && device.Manufacture.ToLower() != "huawei")
                {
                    logger.Info("ImageCacheStartDevice.Manufacture:" + device.Manufacture.ToLower());
                    isSupport = false;
                }

                else if (device.Manufacture.ToLower() == "huawei")
                {
                    // A failed version query leaves the device supported.
                    if (rzt==(int)AdbErrorCode.SUCCESS)
                    {
                        string appver=string.Empty;
                        if(appVersionStr.Length>1)
                        {
                            // The major version is the text before the first dot: "9.1.2" gives 9
                            // and is allowed, while "10.0.1" gives 10 and is refused.
                            appver = appVersionStr.Split('.')[0];
                        }
                        else
                        {
                            appver = appVersionStr;
                        }
                          
                       int ver= Convert.ToInt32(appver);
                        if (ver >= 10)
                        {
                            isSupport = false;
                        }
                    }
                    else
                    {
                        logger.Info("AdbGetAppVersion error=======>" + rzt.ToString());
                    }
                }
                else if (device.Manufacture.ToLower() == "xiaomi")
                {
                    string reginStr = "zh";
                    // The region defaults to "zh" before the query runs.
                    int result= (int)_adbService.AdbGetMiuiBuildRegin(ref reginStr);
                    if(result==(int)AdbErrorCode.SUCCESS)
                    {
                        if(string.IsNullOrEmpty(reginStr))
                        {
                            // An empty region counts as "cn", and any other region, e.g. "global",
                            // makes the device unsupported; a failed query leaves it supported.
                            reginStr = "cn";
                        }
                       if(reginStr.ToLower()!="cn")
                        {
                            isSupport = false;
                        }
                       
                    }
                    else
                    {
                        logger.Info("AdbGetAppVersion error=======>" + result.ToString());
                    }
                }

                else
                {
                    isSupport = true;
                }
                

            }
            if (!isSupport)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_support"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                return;
            }


            if (_weChatClass == null)
            {
                // Created once and kept in the shared static field for the later pages.
                _weChatClass = new AndroidWeChatClass();
            }
            // Skips the backup page when a complete cache for this serial is already on disk.
            if (IsBackupWeChatData())
            {             
                NavigationCommands.GoToPage.Execute("/WeChatDataRecover;component/Views/WeChatShowView.xaml", _view.NavigationFrame);                
            }
            else
            {           
                NavigationCommands.GoToPage.Execute("/WeChatDataRecover;component/Views/WeChatBackupView.xaml", _view.NavigationFrame);              
            }
        }
    }
}
