/*
 * Drives the screen shown once an Android device is connected. Before a backup starts, it checks
 * that the current device is authorized, that the account may use the feature, that WhatsApp is
 * installed, that the device is not limited and that the app version is accepted. It then hands
 * off to a backup way chosen from the manufacturer and OS version. Device events are wired in two
 * steps: the status-change handler is added in OnActivate and the disconnect handler in
 * OnViewLoaded, and OnDeactivate removes both and closes any open warning dialog. Either a
 * disconnect or a switch to MTP mode navigates back.
 */
using AndroidWeChatDataBackup;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TS.UI.Presentations;
using AndroidProc;
using AppService.VVM;
using UltData_Android.GA;
using TS.UI.Controls;
using UltData_Android.ViewModels;
using UltData_Android.Themes.Controls;
using UltData_Android.Helper;
using DeleteDataRecover.Helper;
using AppService.Messenger;
using WhatsApp.Manager;
using WhatsApp.Protocols;
using WhatsApp.ViewModels;
using WhatsApp.Helper;
using WhatsApp.Models.BackupWhatsApp;
using UltData_Android.Dialogs;
using WhatsappAuthKey;

namespace WhatsApp.ViewModels
{
    public class ConnectedViewModel : BaseViewModel
    {

        /// <summary>
        /// Resolved in OnActivate; StartBackupCommand reads its device count, so the command relies
        /// on activation having run first.
        /// </summary>
        private IDeviceManager _deviceManager;
        private string deviceCurrentName = string.Empty;

        /// <summary>
        /// Device details keyed Label1 to Label5, filled in OnActivate and sent as one multi-label
        /// report in OnViewLoaded; the dictionary stays empty if no device was present on
        /// activation.
        /// </summary>
        private Dictionary<string, string> _gaDeviceCurrentInfo = new Dictionary<string, string>();

        /// <summary>
        /// Warning dialog opened when WhatsApp is missing; it is kept so that OnDeactivate can
        /// close it.
        /// </summary>
        private OkMessageDialogCustom _workPopupDlg = null;

        /// <summary>
        /// 设备的名称 处于连接状态显示的名称是 厂商 系统版本
        /// </summary>
        public string DeviceCurrentName
        {
            get
            {
                return deviceCurrentName;
            }
            set
            {
                deviceCurrentName = value;
                this.NotifyOfPropertyChange("DeviceCurrentName");
            }
        }

        /// <summary>
        /// 开始备份命令
        /// </summary>
        public RelayCommand StartBackupCommand
        {
            get
            {
                // A new command object is built on each get. The steps stop at the first check
                // that fails, in this order: device present and authorized, feature allowed,
                // WhatsApp installed, device not limited, version accepted.
                return new RelayCommand((p) =>
                {
                    DiscountHelper.Instance.RecordClickFunction();

                    AndroidProc.DeviceBaseInfo deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
                    if (deviceBaseInfo == null)
                    {
                        return;
                    }
                    if (deviceBaseInfo.Status != DeviceStatus.AuthoredConnect)
                    {
                        LogHelper.WriteLog("", "ConnectedViewModel.StartBackupCommand deviceBaseInfo.Status ===>" + deviceBaseInfo.Status.ToString());
                        return;
                    }

                    this._gAManager.AsynSendGAReport("WhatsAppRecover", "run", null);

                    LogHelper.WriteLog("", "StartBackupCommand===>Response Click button");
                    int deviceCount = _deviceManager.Devices.Count;

                    this._gAManager.AsynSendGAReport("FunctionUse", "Multi-deviceConnection", deviceCount.ToString());

                    string tip;
                    // When the feature is not allowed, the model name is recorded, the buy page is
                    // requested and a RegisterLimitMessage is sent instead of backing up.
                    if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out tip))
                    {
                        DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "WhatsAppModel";
                        LinkHelper.SendShowBuy("Upgrade", "Upgrade_Start_Func");
                        Messenger.Default.Send(true, "RegisterLimitMessage");
                        return;
                    }

                    this._gAManager.AsynSendGAReport("WhatsAppRecover", "Begin", WhatsApp.Manager.ConnectManager.GetInstance().DisplayDevice);

                    // -2 (no device) and -3 (not authorized) end silently; -6 shows its own error
                    // dialog; -1 and -4 fall through to the not-installed warning below.
                    int resultOfInstall = CheckInstallWhatsApp();
                    if (resultOfInstall == -2 || resultOfInstall == -3)
                    {
                        return;
                    }
                    if (resultOfInstall == -6)
                    {
                        SangErrorDialog dlg = new SangErrorDialog();
                        dlg.Owner = Application.Current.MainWindow;
                        dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        SangErrorDialogVM vm = new SangErrorDialogVM();
                        dlg.DataContext = vm;
                        dlg.ShowDialog();
                        return;
                    }

                    if (resultOfInstall != 0)
                    {
                        this._gAManager.AsynSendGAReport("WhatsAppRecover", "HaveApp", "No");
                        string tipString = _view.GetRDString("connected_view_androiddevice_no_install_whatsapp_tip"); // "您的安卓设备未安装WhatsApp，请安装WhatsApp后再使用该功能！";
                        OkMessageDialogCustom.ShowMessage(tipString, string.Empty, _view.GetRDString("btn_ok"), MessageBoxImage.Warning, out _workPopupDlg);
                    }
                    else
                    {
                        this._gAManager.AsynSendGAReport("WhatsAppRecover", "HaveApp", "Yes");

                        // IsLimit starts false and is read back after the message is sent, so the
                        // backup continues unless a receiver sets it for this serial.
                        var cIsLimitMessage1 = new IsLimitMessage
                        {
                            Id = deviceBaseInfo.Serial,
                            IsLimit = false
                        };
                        WhatsApp.Manager.Protocols.SendShowRegisterLimitDialogMessage(cIsLimitMessage1);
                        if (cIsLimitMessage1.IsLimit)
                        {
                            string str1 = string.Format("StartBackupCommand, Current Serial {0} is Limit", deviceBaseInfo.Serial);
                            LogHelper.WriteLog("", str1);
                            return;
                        }

                        string str2 = string.Format("StartBackupCommand, Current Serial {0} is not Limit", deviceBaseInfo.Serial);
                        LogHelper.WriteLog("", str2);

                        bool isContinue = this.IsContinueForSpecifiedVersion();
                        if (!isContinue)
                        {
                            return;
                        }

                        // Example: serial ABC gives BackupDbFolder\ABC\Media as the media path,
                        // stored on BackupManager before the backup way runs.
                        string backupWhatsappPath = Path.Combine(BackupManager.BackupDbFolder, deviceBaseInfo.Serial);
                        BackupManager.BackupMediaPath = Path.Combine(backupWhatsappPath, "Media");
                        IBackupScheme scheme = new BackupSchemeManager();
                        IBackupWay way = scheme.GetBackupWay(deviceBaseInfo.Manufacture, deviceBaseInfo.OSVersion);

                        // 默认
                        BackupSourceHelper.SetCrypt15DecryptWay(Crypt15DecryptWay.None);

                        // When the chosen way reports that it needs a fresh backup, it shows its
                        // backup UI; otherwise it scans the data directly.
                        if (way.IsNeedReBackup())
                        {
                            way.BackupUI(_view);
                        }
                        else
                        {
                            way.ScanData(_view);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 打开视图执行的方法
        /// </summary>
        public override void OnActivate()
        {
            _deviceManager = AppService.Core.IoC.Get<IDeviceManager>();

            AndroidProc.DeviceBaseInfo deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();

            if (deviceBaseInfo != null)
            {
                // A device that is present but not authorized sends the user back before any event
                // is subscribed; if no view is attached yet, setup continues as normal.
                if (deviceBaseInfo.Status != DeviceStatus.AuthoredConnect)
                {
                    if (_view != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        return;
                    }
                }

                this.DeviceCurrentName = ConnectManager.GetInstance().DisplayDevice;

                _gaDeviceCurrentInfo = new Dictionary<string, string>();
                _gaDeviceCurrentInfo["Label1"] = deviceBaseInfo.Manufacture;
                _gaDeviceCurrentInfo["Label2"] = deviceBaseInfo.Model;
                _gaDeviceCurrentInfo["Label3"] = deviceBaseInfo.OSVersion;
                _gaDeviceCurrentInfo["Label4"] = deviceBaseInfo.Vid;
                _gaDeviceCurrentInfo["Label5"] = deviceBaseInfo.Pid;
                CommonGA.SendRoot(Function.WhatsApp, deviceBaseInfo);
            }

            // OnDeactivate removes this handler with a new delegate for the same target and
            // method, which C# treats as equal, so the removal matches.
            ConnectManager.GetInstance().DeviceStateChangeEvent += new DeviceStatusChangedEventHandler(DeviceManager_DeviceStatusChangedEvent);
            Initialize();

            base.OnActivate();
        }

        /// <summary>
        /// 关闭视图执行的方法
        /// </summary>
        public override void OnDeactivate()
        {
            ConnectManager.GetInstance().DeviceStateChangeEvent -= new DeviceStatusChangedEventHandler(DeviceManager_DeviceStatusChangedEvent);
            ConnectManager.GetInstance().DeviceDisconnectEvent -= new DeviceDisconnectedEventHandler(DeviceManager_DeviceDisconnectedEvent);
            if (_workPopupDlg != null)
            {
                _workPopupDlg.Close();
                _workPopupDlg = null;
            }
            base.OnDeactivate();
        }

        /// <summary>
        /// 当前视图已被加载执行的方法
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            // Sends the labels collected in OnActivate, so activation must come before the view
            // loads for them to be filled.
            this._gAManager.SendMultiLabelGAReportAsyn("WhatsAppRecover", "Start", _gaDeviceCurrentInfo);

            base.OnViewLoaded(view);
            ConnectManager.GetInstance().DeviceDisconnectEvent += new DeviceDisconnectedEventHandler(DeviceManager_DeviceDisconnectedEvent);
        }

        private void Initialize()
        {
            BackupManager.SoftwareName = this.softwareName;
        }

        /// <summary>
        /// 设备断开连接处理事件
        /// </summary>
        private void DeviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            LogHelper.WriteLog("", "ConnectedViewModel.DeviceManager_DeviceDisconnectedEvent===>" + args.Info.Status.ToString());

            SendConnectErrorGA(args);

            // SendConnectErrorGA reports only statuses that it maps to a name, but navigation back
            // happens on every disconnect.
            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            return;
        }

        private void DeviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            DeviceStatus prevStatus = args.Info.Status;
            // Only a change to MtpConnect leaves the view; all other status changes are ignored
            // here.
            if (prevStatus == DeviceStatus.MtpConnect)
            {
                logger.Info(string.Format("Device status changed:{0}", prevStatus));
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
        }

        /// <summary>
        /// 检测WhatsApp是否安装
        /// 确定设备连接情况
        /// </summary>
        private int CheckInstallWhatsApp()
        {
            // Return codes: 0 installed, or an exception was caught; -1 not installed; -2 no
            // device; -3 not authorized; -4 empty serial; -6 the package check returned
            // NOT_INSTALLED_BROWSER.
            AdbService adbService = null;

            AndroidProc.DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();

            try
            {
                // 检查连接
                if (info == null)
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>Not connected");
                    return -2;
                }

                if (info.Status != DeviceStatus.AuthoredConnect)
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>UnauthoredConnect");
                    return -3;
                }

                if (string.IsNullOrEmpty(info.Serial))
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>Serial is empty");
                    return -4;
                }

                adbService = new AdbService(info);

                bool boolv = false;
                string rest = "";
                // The package-name lookup is only logged, and reported when non-empty; the install
                // decision comes from AdbCheckPackageApkExist below.
                adbService.AdbGetPackagesNameOfInstalled("com.whatsapp", ref rest);
                logger.Info("AdbGetPackagesNameOfInstalled:" + rest);
                if (!string.IsNullOrEmpty(rest))
                {
                    this._gAManager.AsynSendGAReport("ConnectedWhatsApp", "WhatsAppNames", rest.ToString());
                }

                AdbSdkError pc = adbService.AdbCheckPackageApkExist("com.whatsapp", ref boolv);
                if (!boolv)
                {
                    string temp = string.Format("Whatsapp not exist, AdbCheckPackageApkExist return {0}.", pc);
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>" + temp);

                    if (pc == AdbSdkError.NOT_INSTALLED_BROWSER)
                    {
                        return -6;
                    }

                    return -1;
                }

                string version = string.Empty;
                // A nonzero result code reports the version as "Null", while the log line still
                // writes the raw, possibly empty, version string.
                var vr = (int)adbService.AdbGetAppVersion("com.whatsapp", ref version);
                string v = vr == 0 ? version : "Null";

                this._gAManager.AsynSendGAReport("FunctionUse", "WhatsAppVersion", v);
                LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===> WhatsAppVersion:" + version);

            }
            catch (Exception ex)
            {
                // An exception is only logged, and the method then returns 0 like a successful
                // check.
                LogHelper.WriteLog("", "CheckInstallWhatsApp Exception===>" + ex.Message);
            }

            return 0;
        }

        private bool IsContinueForSpecifiedVersion()
        {
            // Returns true, meaning continue, whenever the ADB service is missing, the version
            // query fails or the version string does not parse.
            AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();
            if (adbService != null)
            {
                string version = string.Empty;
                int me = (int)adbService.AdbGetAppVersion("com.whatsapp", ref version);
                if (me == 0)
                {

                    if (Version.TryParse(version, out Version v) && (v > new Version("2.21.9")) && (v < new Version("2.21.10")))
                    {
                        string tipString = _view.GetRDString("remind_update_latest_whatsApp_tip");
                        string ButtonOK = _view.GetRDString("btn_stop_scan");
                        string ButtonCancel = _view.GetRDString("btn_continue_scan");

                        TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(tipString,
                            string.Empty,
                            ButtonOK,
                            ButtonCancel,
                            MessageBoxImage.Warning,
                            Application.Current.MainWindow);
                        // Only a No result returns true and lets the backup go on; any other
                        // result stops it.
                        return ((result == TS.UI.Controls.MessageBoxResult.No) ? true : false);
                    }
                }
            }

            return true;
        }
    }
}
