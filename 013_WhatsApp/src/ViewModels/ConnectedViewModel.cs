/*
 * Drives the page shown once an Android device is connected: it shows the device name, returns to
 * the previous page on disconnect and runs the start-backup command. Activation reads device info
 * from the ConnectManager singleton and leaves at once if the device is not in the Authored state.
 * View load subscribes to the disconnect event, and deactivation unsubscribes and closes any open
 * notice. The command checks registration, device state, WhatsApp installation and a per-serial
 * limit. It then either opens saved data for the serial or, after a login prompt and a version
 * warning, opens the backup view.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Net.Sockets;
using System.IO;

using TS.UI.Presentations;
using TS.UI.Controls;

using AppService.VVM;
using AppService.Component;
using AppService.Core;
using AppService;
using UltData_Android.Themes.Controls;

using AndroidProc;
using WhatsApp.Manager;
using WhatsApp.Views;
using WhatsAppDataAnalyer;
using WhatsApp.Helper;

namespace WhatsApp.ViewModels
{
    public class ConnectedViewModel : BaseViewModel
    {
        private ConnectManager _connectManagerInstance;
        private IDeviceManager _deviceManager;
        private string deviceCurrentName = string.Empty;
        private string deviceCurrentInfo = string.Empty;
        private bool isRegister;
        /// <summary>
        /// Notice dialog opened when WhatsApp is missing; it is kept so OnDeactivate can close it
        /// if the page is left while the notice is still shown.
        /// </summary>
        private OkMessageDialogCustom _workPopupDlg = null;

        /// <summary>
        /// The setter raises a change notification so bound controls show the new name.
        /// </summary>
        public string DeviceCurrentName
        {
            get { return deviceCurrentName; }
            set
            {
                this.deviceCurrentName = value;
                this.NotifyOfPropertyChange("DeviceCurrentName");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand bound to ExecuteStartBackupCommand.
        /// </summary>
        public RelayCommand StartBackupCommand
        {
            get
            {
                return new RelayCommand(ExecuteStartBackupCommand);
            }
        }

        /// <summary>
        /// If the device is not Authored and a view exists, this browses back and returns before
        /// Initialize and base.OnActivate run. With no device info, the name and info strings keep
        /// their previous values.
        /// </summary>
        public override void OnActivate()
        {
            this._deviceManager = IoC.Get<AndroidProc.IDeviceManager>();
            DeviceBaseInfo deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            if (deviceBaseInfo != null)
            {
                if (deviceBaseInfo.Status != DeviceStatus.Authored
                    && this._view != null)
                {
                    NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
                    return;
                }
                this.DeviceCurrentName = ConnectManager.GetInstance().DisplayDevice;
                // Joins manufacturer, model, OS version, Vid and Pid with slashes; OnViewLoaded
                // sends this string as the GA label.
                this.deviceCurrentInfo = deviceBaseInfo.Manufacture + "/" + deviceBaseInfo.Model + "/" + deviceBaseInfo.OSVersion + "/" + deviceBaseInfo.Vid + "/" + deviceBaseInfo.Pid;
            }

            Initialize();
            base.OnActivate();
        }

        /// <summary>
        /// Removes the handler added in OnViewLoaded so a later disconnect cannot browse back from
        /// a page already left, and closes the missing-WhatsApp notice if it is open.
        /// </summary>
        public override void OnDeactivate()
        {
            ConnectManager.GetInstance().DeviceDisconnectEvent -= DeviceManager_DeviceDisconnectedEvent;
            if(_workPopupDlg!=null)
            {
                _workPopupDlg.Close();
                _workPopupDlg = null;
            }
            base.OnDeactivate();
        }

        public override void OnViewLoaded(IView view)
        {
            // The label is empty if OnActivate found no device info.
            this._gAManager.AsynSendGAReport("WhatsAppRecover", "Start", this.deviceCurrentInfo);
            base.OnViewLoaded(view);
            ConnectManager.GetInstance().DeviceDisconnectEvent += DeviceManager_DeviceDisconnectedEvent;
        }


        private void Initialize()
        {
            // BackupManager.SoftwareName is set through the type, so the value is held by
            // BackupManager rather than by this view model.
            BackupManager.SoftwareName = this.softwareName;
        }

        /// <summary>
        /// Any disconnect of the current device logs the new status and browses back to the
        /// previous page.
        /// </summary>
        private void DeviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            LogHelper.WriteLog("", "ConnectedViewModel.DeviceManager_DeviceDisconnectedEvent===>" + args.Info.Status.ToString());
            NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
        }

        /// <summary>
        /// 检测设备是否安装WhatsApp并记录WhatsApp版本。
        /// </summary>
        /// <returns></returns>
        private int CheckInstallWhatsApp()
        {
            // Return codes: -2 no device, -3 not Authored, -4 empty serial, -5 no ADB service, -1
            // WhatsApp package missing, 0 installed. An exception is only logged, so it also
            // yields 0.
            AdbService adbService = null;
            DeviceBaseInfo deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            try
            {
                if (deviceBaseInfo == null)
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>Not connected");
                    return -2;
                }

                if (deviceBaseInfo.Status != DeviceStatus.Authored)//如果当前设备对象不为空，判断设备对象的状态：如果该对象的状态还处于Unauthored状态，则方法返回-3，界面回到设备断开连接的状态。
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>UnauthoredConnect");
                    return -3;
                }

                if (string.IsNullOrEmpty(deviceBaseInfo.Serial))//如果设备对象的状态已经是Authored状态了，但是该设备对象的订阅序列号是空值
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>Serial is empty");
                    return -4;
                }

                adbService = new AdbService(deviceBaseInfo);
                if (adbService == null)
                {
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>_adbService object is null.");
                    return -5;
                }

                bool exist = false;
                // exist is set through ref; the error code is logged only when the package is not
                // found.
                AdbSdkError error = adbService.AdbCheckPackageApkExist("com.whatsapp", ref exist);
                if (!exist)
                {
                    string strInfo = string.Format("Whatsapp not exist, AdbCheckPackageApkExist return {0}.", (int)error);
                    LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===>" + strInfo);
                    return -1;
                }
                string versionName = string.Empty;
                // The reported version falls back to the text Null when the ADB query fails, while
                // the log line prints the raw versionName, which stays empty in that case.
                string version = adbService.AdbGetAppVersion("com.whatsapp", ref versionName) == AdbSdkError.ADB_SUCCESS ? versionName : "Null";
                this._gAManager.AsynSendGAReport("FunctionUse", "WhatsAppVersion", version);
                LogHelper.WriteLog("", "ConnectedViewModel.CheckInstallWhatsApp===> WhatsAppVersion:" + versionName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("", "CheckInstallWhatsApp Exception===>" + ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns false only when the user stops at the warning shown for one WhatsApp version
        /// range. No ADB service, a failed query or an unparsable version all return true.
        /// </summary>
        private bool IsContinueForSpecifiedVersion()
        {
            AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();
            if(adbService != null)
            {
                string versionString = string.Empty;
                if (adbService.AdbGetAppVersion("com.whatsapp", ref versionString) == AdbSdkError.ADB_SUCCESS)
                {
                    Version appVersion;
                    if(Version.TryParse(versionString, out appVersion))
                    {
                        if (appVersion > new Version(2,21,9) && appVersion < new Version(2,21,10))
                        {
                            string 目前的WhatsApp版本无法GoogleDrive备份tip = _view.GetRDString("remind_update_latest_whatsApp_tip");
                            string btn_ok = _view.GetRDString("btn_stop_scan");
                            string btn_cancel = _view.GetRDString("btn_continue_scan");
                            TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(目前的WhatsApp版本无法GoogleDrive备份tip, "", btn_ok, btn_cancel, MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            // Any result other than No returns false and stops the backup flow.
                            if (result != TS.UI.Controls.MessageBoxResult.No)
                            {
                                return false;
                            }
                            return true;
                        }
                    }          

                }
            }
            return true;
        }
        /// <summary>
        /// 判断当前选中的设备是否已经设置了锁屏密码.
        /// </summary>
        /// <returns></returns>
        private bool IsCheckLocked()
        {
            // Returns the lock state reported by ADB even when the call returns an error, which is
            // only logged. No ADB service or an exception leaves false.
            bool isLocked = false;
            try
            {
                AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();
                if (adbService != null)
                {
                    AdbSdkError error = AdbSdkError.ADB_STATUS_NOT_EXPECT;
                    bool isLockedTemp = false;
                    error = adbService.AdbCheckLockedState(ref isLockedTemp);
                    isLocked = isLockedTemp;

                    if (error != AdbSdkError.ADB_SUCCESS)
                    {
                        string strInfo = string.Format("isLocked is {0}, result is {1}.", isLocked, (int)error);
                        LogHelper.WriteLog("", "UnConnectedViewModel.CheckLockedState===>" + strInfo);
                    }
                }               
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("", "UnConnectedViewModel.CheckLockedState Exception===>" + ex.ToString());
            }
            return isLocked;
        }

        /// <summary>
        /// Works like IsCheckLocked: the reported type is kept even on an ADB error, and no service
        /// or an exception leaves Undefined.
        /// </summary>
        private EncryptType GetEncryptType()
        {
            EncryptType type = EncryptType.Undefined;
          
            try
            {
                AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();
                if (adbService != null)
                {
                    AdbSdkError error = AdbSdkError.ADB_STATUS_NOT_EXPECT;
                    EncryptType tempType = EncryptType.Undefined;
                    error = adbService.AdbGetEncryptType(ref tempType);
                    type = tempType;

                    if (error != AdbSdkError.ADB_SUCCESS)
                    {
                        string strInfo = string.Format("type is {0}, result is {1}.", tempType.ToString(), (int)error);
                        LogHelper.WriteLog("", "UnConnectedViewModel.CheckLockedState===>" + strInfo);
                    }
                }
            }
            catch (Exception ex)
            {
            	LogHelper.WriteLog("", "UnConnectedViewModel.CheckLockedState_Exception===>" + ex.ToString());
            }
            return type;
        }

        /// <summary>
        /// Each gate returns silently or after a notice, so order matters. Registration comes
        /// first, then device presence and state, then the WhatsApp check, then the per-serial
        /// limit. Only after all of them does the code choose between the saved data view and a new
        /// backup.
        /// </summary>
        private void ExecuteStartBackupCommand(object p)
        {           
            LogHelper.WriteLog("", "StartBackupCommand===>Response Click button");
            // Counts every device the device manager holds, not just the current one, for the
            // Multi-deviceConnection report.
            int deviceCount= this._deviceManager.Devices.Count;
            this._gAManager.AsynSendGAReport("FunctionUse", "Multi-deviceConnection", deviceCount.ToString());
            // When IsRegsitered() returns false, a RegisterLimitMessage is sent and nothing else
            // runs.
            if (!DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().IsRegsitered())
            {
                AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            DeviceBaseInfo deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            if (deviceBaseInfo == null)
            {
                return;
            }

            if (deviceBaseInfo.Status != DeviceStatus.Authored)//如果该对象的状态还处于Unauthored状态，则直接返回。
            { 
                LogHelper.WriteLog("", "ConnectedViewModel.StartBackupCommand deviceBaseInfo.Status ===>" + deviceBaseInfo.Status.ToString());
                return;
            }
            this._gAManager.AsynSendGAReport("WhatsAppRecover", "Begin", ConnectManager.GetInstance().DisplayDevice);
            int returncode = CheckInstallWhatsApp();
            // -2 and -3 end silently. -1, -4 and -5 all show the missing-WhatsApp notice, whose
            // dialog is kept in _workPopupDlg.
            if (returncode == -2 || returncode == -3)//当方法返回为-2和-3的时候，继续返回，也就是设备没有连接，界面回到设备断开连接的状态。
            {
                return;
            }
            else if (returncode != 0)
            {
                this._gAManager.AsynSendGAReport("WhatsAppRecover", "HaveApp", "No");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("connected_view_androiddevice_no_install_whatsapp_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, out this._workPopupDlg);
                return;
            }
            else
            {
                this._gAManager.AsynSendGAReport("WhatsAppRecover", "HaveApp", "Yes");
            }
            // IsLimit starts false and is read back after the send, so the decision rests on
            // whatever handles the message changing this same object.
            IsLimitMessage message = new IsLimitMessage() { Id=deviceBaseInfo.Serial, IsLimit = false };
            Protocols.SendShowRegisterLimitDialogMessage(message);
            if (message.IsLimit)
            {
                string str = string.Format("StartBackupCommand, Current Serial {0} is Limit", deviceBaseInfo.Serial);
                LogHelper.WriteLog("", str);
                return;
            }
            else
            {
                string str = string.Format("StartBackupCommand, Current Serial {0} is not Limit", deviceBaseInfo.Serial);
                LogHelper.WriteLog("", str);               
            }

            // Always true here, since every non-zero code has returned above.
            if (returncode == 0)//检测设备安装WhatsApp成功.
            {
                // With the daily flag set and valid database files found for this serial, the
                // existing backup folder is reused and its Media subfolder becomes the media path.
                if (BackupManager.CompleteEveryDayDbFlag 
                    && BackupManager.IsHaveValidDbFiles(BackupManager.BackupDbFolder, deviceBaseInfo.Serial))
                {
                    string backupPath = Path.Combine(BackupManager.BackupDbFolder, deviceBaseInfo.Serial);
                    // If the folder is missing, control falls through to the login prompt below,
                    // just as when no valid files exist.
                    if (Directory.Exists(backupPath))
                    {
                        BackupManager.BackupMediaPath = Path.Combine(backupPath, "Media");
                        NavigationCommands.GoToPage.Execute("/WhatsApp;component/Views/WhatsAppDataView.xaml", _view.NavigationFrame);
                        return;
                    }
                }
               
                {                   
                    LogHelper.WriteLog("", "提示登录WhatsApp账号===>Show LoginMessageDialog");
                    string tips = _view.GetRDString("connected_view_warning_login_whatsapp_tips");
                    string ok = _view.GetRDString("connected_view_warning_login_button_tips");
                    // Cancelling the login prompt ends the command after a CautionLogin report; OK
                    // continues to the version check.
                    TS.UI.Controls.MessageBoxResult result = LoginMessageDialog.ShowMessage(tips, "", ok, MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    if (result != TS.UI.Controls.MessageBoxResult.OK)
                    {
                        this._gAManager.AsynSendGAReport("WhatsAppRecover", "CautionLogin", "Cancel");
                        return;
                    }
                    else
                    {
                        this._gAManager.AsynSendGAReport("WhatsAppRecover", "CautionLogin", "Continue");
                    }
                    if (!IsContinueForSpecifiedVersion())
                    {
                        return;
                    }
                    // Reached only after the user confirmed the login prompt and passed the
                    // version check.
                    NavigationHelper.GoToPage("/WhatsApp;component/Views/BackupWhatsAppDataView.xaml", _view.NavigationFrame);
                }         
            }
        }
    }
}
