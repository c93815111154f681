/*
 * Drives the WeChat recovery start page. On load it binds to the connected online device, records
 * its serial in SavePathHelper and sends analytics, and it navigates back whenever the device goes
 * offline or disconnects. The start command runs the feature check and confirms that
 * "com.tencent.mm" is installed. ChooseProgrammeType then writes a backup approach into the
 * wechatProgrammeType field. IsBackupWeChatData looks for earlier backup files under
 * TempWeChatPath/serial, which leads either straight to the results page or into a backup or guide
 * flow. Closing the page deletes the cache folder named by SavePathHelper.deviceSeril.
 */
using AndroidProc;
using AndroidWeChatDataBackup;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.GA;
using UltData_Android.Helper;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.ViewModels
{
    public class WeChatStartViewModel : ViewModelBase
    {

        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; NotifyOfPropertyChange("DeviceName"); }
        }

        /// <summary>
        /// Resolved from the IoC container on each activation; OnViewLoaded, the status handler and
        /// the command read the current device through it.
        /// </summary>
        private AndroidProc.IDeviceManager _deviceManager;
        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            base.OnActivate();
        }

        /// <summary>
        /// Resets the shared programme type to Notsupport first, so anything reading
        /// SavePathHelper.wechatProgrammeType sees Notsupport until the start command picks an
        /// approach.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            SavePathHelper.wechatProgrammeType = Enum.Enum.WechatProgrammeType.Notsupport;
            _gAManager.AsynSendGAReport("WeChatRecovery", "MainWC", "");
            DeviceName = string.Empty;
            base.OnViewLoaded(view);
            // If _deviceManager was never set in OnActivate, none of the device setup below runs.
            if (this._deviceManager != null)
            {
                if (this._deviceManager.CurrentDevice != null)
                {
                    // An offline device sends the user back at once, and device and _adbService
                    // are not assigned on this load.
                    if (_deviceManager.CurrentDevice.Status != DeviceStatus.Online)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        return;
                    }
                    this.device = _deviceManager.CurrentDevice;
                    // _adbService must exist before SendMiuiVersionGa and the start command run,
                    // because both query the phone through it.
                    _adbService = new AdbService(this.device);
                    if (this.device.Model != null)
                    {
                        // For example, Manufacture "A" and Model "B" display as "A(B)"; with no
                        // model the name stays empty.
                        DeviceName = this.device.Manufacture + "(" + this.device.Model + ")";
                    }

                    SendMiuiVersionGa();


                    // This serial is shared state: OnClosing deletes the cache folder named after
                    // it, and IsBackupWeChatData may overwrite it with a saved DeviceKey.
                    SavePathHelper.deviceSeril = this.device.Serial;// 初始化
                    logger.Info("WeChatStartViewModel Serialkey====>" + SavePathHelper.deviceSeril);
                    WriteDeviceToLog(this.device);
                    CommonGA.SendRoot(Function.WeChat, device);// 统计root

                }
                else
                {
                    NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                }
            }
        }

        /// <summary>
        /// Runs only when the manufacturer equals "xiaomi", ignoring case. The version comes back
        /// through the ref argument and is reported as is, which is empty if the query leaves it
        /// unchanged.
        /// </summary>
        private void SendMiuiVersionGa()
        {
            if (device.Manufacture.ToLower() == "xiaomi")
            {
                string miuiVersion = string.Empty;
                _adbService.AdbGetMiuiVersion(ref miuiVersion);
                _gAManager.AsynSendGAReport("UseWC", "MiuiVersion", miuiVersion);
                logger.Info("MiuiVersion " + miuiVersion);
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        /// <summary>
        /// Asks SavePathHelper to delete the cache folder TempWeChatPath/deviceSeril before base
        /// closing runs.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            string savePath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
            SavePathHelper.DelectCacheFile(savePath);
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// Any disconnect event returns to the previous page, because the event argument is not
        /// checked.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            logger.Info("_view.NavigationFrame：" + _view.NavigationFrame.ToString());
            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            base.OnDeviceDisconnected(info);
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Checks the manager's current device rather than the device in the event argument.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.Online)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// Set only in OnViewLoaded for an online device; ChooseProgrammeType and
        /// IsBackupWeChatData read it.
        /// </summary>
        private DeviceBaseInfo device = null;
        /// <summary>
        /// Keeps its value across command runs. Branches of ChooseProgrammeType that fail to read a
        /// version or region leave it unchanged, so such a run reuses the last choice or the
        /// initial Notsupport.
        /// </summary>
        private Enum.Enum.WechatProgrammeType wechatProgrammeType = Enum.Enum.WechatProgrammeType.Notsupport;
        /// <summary>
        /// Each read builds a new RelayCommand, but all of them share this instance's fields.
        /// </summary>
        public RelayCommand StartScanCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    DiscountHelper.Instance.RecordClickFunction();//记录购买点击流程
                    // "1" is kept when the query does not fill the ref argument;
                    // ChooseProgrammeType parses the version only when versionResult is 0.
                    string androidVersion = "1";
                    int versionResult = (int)_adbService.AdbGetPhoneSoftVersion(ref androidVersion);
                    _gAManager.AsynSendGAReport("WeChatRecovery", "StartWC", _deviceManager.CurrentDevice.Manufacture + "/" + _deviceManager.CurrentDevice.Model + "/" + androidVersion);

                    // When the feature check fails, the user is sent to the purchase flow and
                    // RegisterLimitMessage is broadcast, and no device checks run.
                    string limitMsg = "";
                    // 注册
                    if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out limitMsg))
                    {
                        // 注册
                        DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "WeChatModel";

                        LinkHelper.SendShowBuy("Upgrade", "Upgrade_Start_Func");
                        Messenger.Default.Send(true, "RegisterLimitMessage");
                    }
                    else
                    {
                        // 注册可用
                        bool isLocked = true;
                        _adbService.AdbCheckLockedState(ref isLocked);

                        //检测手机是否安装微信
                        bool bnotexit = false;
                        // A nonzero result is only logged. The branch below relies solely on
                        // bnotexit, which must come back true for the flow to continue.
                        int result = (int)_adbService.AdbCheckPackageApkExist("com.tencent.mm", ref bnotexit);
                        if (result != 0)
                        {
                            logger.Info("AdbCheckPackageApkExist result===>" + result.ToString());
                        }
                        if (!bnotexit)
                        {
                            TS.UI.Controls.MessageBoxResult messageResult = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_app"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                            return;
                        }
                        else
                        {
                            // A false result stops here with the not-supported message, as for the
                            // "oppo r11" model or for major Android version 12 or more in the
                            // "samsung" branch.
                            bool bFlag = ChooseProgrammeType(androidVersion, versionResult);
                            if (!bFlag)
                            {
                                TS.UI.Controls.MessageBoxResult messageResult = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_support"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                                return;
                            }
                            else
                            {
                                // The WeChat helper object is created on the first run and reused
                                // on later runs.
                                if (_weChatClass == null)
                                {
                                    _weChatClass = new AndroidWeChatClass();
                                }
                                // Publishes the chosen approach to SavePathHelper and
                                // DisProgramTypeHelper before the backup check, so whichever page
                                // opens next can read it.
                                SavePathHelper.wechatProgrammeType = wechatProgrammeType;
                                DisProgramTypeHelper.RecordProgramType(wechatProgrammeType);
                                // When backup files for this approach already exist, the backup
                                // step is skipped and the results page opens directly.
                                if (IsBackupWeChatData())
                                {
                                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatShowView.xaml", _view.NavigationFrame);
                                }
                                else
                                {
                                    switch (wechatProgrammeType)
                                    {
                                        case Enum.Enum.WechatProgrammeType.Downgrade:
                                            // On the "ch" or "sytalor" sites the downgrade route
                                            // is not offered: an analytics event is sent and the
                                            // not-supported message shows instead.
                                            if (TSApplication.appConfig.Site.ToLower() == "ch" || TSApplication.appConfig.Site.ToLower() == "sytalor")
                                            {
                                                _gAManager.SendCoreFuncMultiLabelGAReportAsyn("WeChat", "Trigger_DowngradeBackup", new Dictionary<string, string>(), "");
                                                TS.UI.Controls.MessageBoxResult messageResultOneClick = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_support"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                                                break;

                                            }

                                            _gAManager.AsynSendGAReport("WeChatRecoveryPlanB", "StartPlanB", null);
                                            // ShowDialog blocks until the guide dialog closes, and
                                            // the event is set after it returns, so this thread
                                            // waits here until the user has dismissed the guide.
                                            ManualResetEvent waitEvent = new ManualResetEvent(false);
                                            Execute.OnUIThread(() => { WindowManager.ShowDialog<WechatManualBackupGuideDialog>(); waitEvent.Set(); });
                                            waitEvent.WaitOne();

                                            // Goes to the downgrade backup page only when
                                            // JudamentHelp._isClickCloseButt is set and at least
                                            // one device is still connected; otherwise the start
                                            // page is reloaded.
                                            if (JudamentHelp._isClickCloseButt && _deviceManager.Devices.Count != 0)
                                            {
                                                NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/DowngradeWechatBackupView.xaml", _view.NavigationFrame);
                                            }
                                            else
                                            {
                                                NavigationHelper.GoToPage("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", _view.NavigationFrame);
                                            }
                                            break;
                                        case Enum.Enum.WechatProgrammeType.Old:
                                            _gAManager.AsynSendGAReport("WeChatRecovery", "StartPlanA", null);
                                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatBackupView.xaml", _view.NavigationFrame);
                                            break;
                                        // Notsupport lands here, and nothing further happens.
                                        default:
                                            break;
                                    }
                                }
                            }

                        }
                    }



                });
            }

        }

        /// <summary>
        /// Picks the backup approach by maker and Android version into wechatProgrammeType.
        /// </summary>
        private bool ChooseProgrammeType(string androidVersion, int versionResult)
        {
            // Starts true, so when device is null the method returns true with wechatProgrammeType
            // unchanged.
            bool bFlag = true;
            if (device != null)
            {
                if (device.Manufacture.ToLower() == "samsung")
                {
                    if (versionResult == 0)
                    {
                        string versionStr = string.Empty;
                        int getVersonResult;
                        // Keeps only the major version: "11.0" yields "11", "10" also goes through
                        // Split and yields "10", and a single character such as "9" is used whole.
                        // A non-numeric major part makes Convert.ToInt32 throw FormatException.
                        if (androidVersion.Length > 1)
                        {
                            string[] arrSplit = androidVersion.Split('.');
                            versionStr = arrSplit[0];
                        }
                        else
                        {
                            versionStr = androidVersion;
                        }

                        getVersonResult = Convert.ToInt32(versionStr);
                        // 安卓12及以上的三星手机不支持
                        if (getVersonResult >= 12)
                        {
                            bFlag = false;
                            wechatProgrammeType = Enum.Enum.WechatProgrammeType.Notsupport;
                        }
                        wechatProgrammeType = Enum.Enum.WechatProgrammeType.Downgrade;
                    }
                    else
                    {
                        // A failed version query is only logged; bFlag stays true and the approach
                        // is not updated.
                        logger.Info("ImageCacheStartDevice.Manufacture:" + device.Manufacture.ToLower() + "version" + versionResult);
                    }
                }
                else if (device.Manufacture.ToLower() == "oppo" && device.Model.ToLower() == "oppo r11")
                {
                    bFlag = false;
                }
                else if (device.Manufacture.ToLower() == "huawei")
                {
                    bool bIsHarmony = false;
                    // A Harmony result skips the version test and always takes Downgrade.
                    _adbService.AdbCheckIsHarmony(ref bIsHarmony);
                    if (bIsHarmony)
                    {
                        wechatProgrammeType = Enum.Enum.WechatProgrammeType.Downgrade;
                    }
                    else
                    {
                        if (versionResult == 0)
                        {
                            string versionStr = string.Empty;
                            int getVersonResult;
                            if (androidVersion.Length > 1)
                            {
                                string[] arrSplit = androidVersion.Split('.');
                                versionStr = arrSplit[0];
                            }
                            else
                            {
                                versionStr = androidVersion;
                            }

                            getVersonResult = Convert.ToInt32(versionStr);

                            // Above 10 means Downgrade: "11" gives 11 and Downgrade, while "10.0"
                            // gives 10 and Old.
                            if (getVersonResult > 10)
                            {
                                wechatProgrammeType = Enum.Enum.WechatProgrammeType.Downgrade;
                            }
                            else
                            {
                                wechatProgrammeType = Enum.Enum.WechatProgrammeType.Old;
                            }
                        }
                        else
                        {
                            logger.Info("AdbGetAppVersion error=======>" + versionResult);
                        }
                    }
                }
                else if (device.Manufacture.ToLower() == "xiaomi")
                {
                    string strPG1_miuiRegin = "zh";
                    // The region starts as "zh" in case the call leaves it untouched; "zh" is not
                    // "cn", so it leads to Downgrade.
                    int result = (int)_adbService.AdbGetMiuiBuildRegin(ref strPG1_miuiRegin);
                    if (result == 0)
                    {
                        // An empty region is treated as "cn", which chooses Old.
                        if (string.IsNullOrEmpty(strPG1_miuiRegin))
                        {
                            strPG1_miuiRegin = "cn";
                        }

                        if (strPG1_miuiRegin.ToLower() != "cn")
                        {
                            wechatProgrammeType = Enum.Enum.WechatProgrammeType.Downgrade;
                        }
                        else
                        {
                            wechatProgrammeType = Enum.Enum.WechatProgrammeType.Old;
                        }
                    }
                    else
                    {
                        logger.Info("AdbGetAppVersion error=======>" + result);
                    }
                }
                else
                {

                    // Every other manufacturer is treated as supported through Downgrade.
                    bFlag = true;
                    wechatProgrammeType = Enum.Enum.WechatProgrammeType.Downgrade;
                }
            }
            return bFlag;
        }

        /// <summary>
        /// Reports whether backup files for the current approach already exist under
        /// TempWeChatPath/serial. For Downgrade it also reloads the saved path list.
        /// </summary>
        private bool IsBackupWeChatData()
        {
            bool isBackuped = false;

            if (wechatProgrammeType == Enum.Enum.WechatProgrammeType.Downgrade)
            {
                // Downgrade needs 0.json, the folder 0 and 0/EnMicroMsg_decrypt.db all present;
                // for serial S the database is TempWeChatPath/S/0/EnMicroMsg_decrypt.db.
                string jsonPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0.json");
                string parentPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0");
                string micromsgPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0", "EnMicroMsg_decrypt.db");
                if (device == null)
                {
                    logger.Info("IsBackupWeChatData device is null===>");
                    return isBackuped;
                }
                if (File.Exists(micromsgPath) && File.Exists(jsonPath) && Directory.Exists(parentPath))
                {
                    isBackuped = true;
                    // Copies the saved entries for the current serial out of
                    // DispatcherHelper._tempBackupingSavePathHelper, then replaces
                    // SavePathHelper.saveBasePathInfo with them. deviceSeril ends as the last
                    // entry's DeviceKey, or stays unchanged when the list is empty.
                    List<SaveDevicePathInfo> TempBackupingDevicePathHelper = new List<SaveDevicePathInfo>();
                    TempBackupingDevicePathHelper.AddRange(DispatcherHelper._tempBackupingSavePathHelper[_deviceManager.CurrentDevice.Serial]);
                    SavePathHelper.saveBasePathInfo.Clear();
                    logger.Info(string.Format("_tempBackupingSavePathHelper ===>{0}", DispatcherHelper._tempBackupingSavePathHelper[_deviceManager.CurrentDevice.Serial]));
                    for (int i = 0; i < TempBackupingDevicePathHelper.Count; i++)
                    {
                        SavePathHelper.saveBasePathInfo.Add(TempBackupingDevicePathHelper[i]);//为了解决降级备份完后，切换路径，在次点击，重新备份的问题
                        SavePathHelper.deviceSeril = TempBackupingDevicePathHelper[i].DeviceKey;
                    }
                }
            }
            else
            {
                if (device == null)
                {
                    logger.Info("IsBackupWeChatData device is null===>");
                    return isBackuped;
                }
                // Old and the remaining approaches need the serial folder, the folder 0, 0.json
                // and a manufacturer-specific database file all present.
                string backupWechatTempPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial);
                string dbPath = string.Empty;
                string parentPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0");
                string jsonPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "0.json");

                // Only "huawei" and "xiaomi" get a database name. For other makers dbPath stays
                // empty, File.Exists returns false for it, and no backup is ever reported.
                if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")
                {
                    dbPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "com.tencent.mm.db");
                }
                else if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "xiaomi")
                {
                    dbPath = Path.Combine(SavePathHelper.TempWeChatPath, device.Serial, "(com.tencent.mm).bak");
                }
                if (Directory.Exists(backupWechatTempPath) && File.Exists(dbPath) && Directory.Exists(parentPath) && File.Exists(jsonPath))
                {
                    isBackuped = true;
                }
            }

            return isBackuped;
        }
    }
}
