/*
 * Base view model that tracks Android device events for the pages derived from it. OnActivate
 * resolves the device manager and the report manager from IoC and reads the application name.
 * OnViewLoaded then subscribes four handlers to the manager's events, and OnDeactivate removes
 * them, so OnActivate must run before OnViewLoaded because rc is null until then. Each handler
 * calls an empty virtual hook that subclasses override. The connect, disconnect and status-change
 * handlers then send a ConnectError report, while the active-device handler replaces the
 * AdbService shared by all instances.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using AndroidWeChatDataBackup;

namespace WeChatDataRecover.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase, AppService.VVM.Interface.IBackToMain
    {
        /// <summary>
        /// Null until OnActivate resolves it from IoC; the subscriptions, the unsubscriptions and
        /// the int overload of GetGaMsbLabel all dereference it.
        /// </summary>
        protected AndroidProc.IDeviceManager rc = null;
        /// <summary>
        /// Static, so every view model shares one service, and it is rebuilt each time the active
        /// device changes.
        /// </summary>
        protected static AndroidProc.AdbService _adbService = null;
        protected AppService.Component.IGAManager _gAManager;
        /// <summary>
        /// Static as well, so its value is shared by every derived view model.
        /// </summary>
        protected static AndroidWeChatClass _weChatClass = null;
        protected string softwareName = string.Empty;
        public bool CanNavigate { get; set; }

        #region Overrides of VViewModelBase

        /// <summary>
        /// Occurs when the ViewModel and the View are activated).
        /// Raises the "<see cref="AppService.VVM.ViewModelBase.Activate" />" event.
        /// <para>It's always called before the <see cref="AppService.VVM.ViewModelBase.ViewLoaded" />.</para>
        /// </summary>
        public override void OnActivate()
        {
            // Reset to true on every activation, whatever a derived page set before.
            CanNavigate = true;
            softwareName = TSApplication.appConfig.Name;
            rc = IoC.Get<IDeviceManager>();
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            // Each subscription here is removed in OnDeactivate; if one were missed, loading the
            // view again would add a second handler and that event would run twice.
            rc.DeviceConnectedEvent += _deviceManager_DeviceConnectedEvent;

            rc.DeviceDisconnectedEvent += _deviceManager_DeviceDisconnectedEvent;

            rc.DeviceStatusChangedEvent += _deviceManager_DeviceStatusChangedEvent;

            rc.ActiveDeviceChangedEvent += _deviceManager_ActiveDeviceChangedEvent;
            
            base.OnViewLoaded(view);
        }

        public override void OnDeactivate()
        {
            rc.DeviceConnectedEvent -= _deviceManager_DeviceConnectedEvent;

            rc.DeviceDisconnectedEvent -= _deviceManager_DeviceDisconnectedEvent;

            rc.DeviceStatusChangedEvent -= _deviceManager_DeviceStatusChangedEvent;

            rc.ActiveDeviceChangedEvent -= _deviceManager_ActiveDeviceChangedEvent;
            base.OnDeactivate();
        }
        /// <summary>
        /// 连接失败时发送 GA
        /// </summary>
        /// <param name="info"></param>
        public void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            logger.Info("adbCode:" + info.Info.AdbErrorCode);
            if (info == null)
                return;
            // An error code of "0" means there is nothing to report, so no report is sent.
            if (info.Info.AdbErrorCode == "0")
                return;
            // Label is the device description plus the code, e.g. manufacturer "M", model "X", OS
            // "9", vid "1", pid "2" and code "5" give "M/X/9/1/2/5".
            string label = GetGaMsbLabel(info.Info.AdbErrorCode, info.Info);
            string errType = string.Empty;
            // NoAdbDriver and UnKnown leave errType empty, so no report is sent for them; the
            // other statuses report under their own name.
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnect:
                    errType = "NotConnect";
                    break;
                case DeviceStatus.MtpConnect:
                    errType = "MtpConnect";
                    break;
                case DeviceStatus.NoAdbDriver:
                    break;
                case DeviceStatus.UnauthoredConnect:
                    errType = "UnauthoredConnect";
                    break;
                case DeviceStatus.AuthoredConnect:
                    errType = "AuthoredConnect";
                    break;
                case DeviceStatus.UnKnown:
                    break;
            }
            if (!string.IsNullOrEmpty(errType))
            {
                logger.Info("Connect Error:" + errType + "adbCode:" +info.Info.AdbErrorCode);
                // Sent with category "ConnectError", the status name as action and the device
                // label.
                _gAManager.AsynSendGAReport("ConnectError", errType, label);
            }
        }

        protected void WriteDeviceToLog(AndroidProc.DeviceBaseInfo info)
        {
            //写设备信息日志。
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}",
                            info.Manufacture, info.Model, info.Serial, info.Status));
        }

        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The shared service is replaced before the hook runs, so overrides of
            // OnActiveDeviceChanged already see the new device's service.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The subclass hook runs first, and the error report follows it.
            OnDeviceStatusChanged(args);
            SendConnectErrorGA(args);
        }

        /// <summary>
        /// Handles the DeviceDisconnectedEvent of the _deviceManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="AndroidProc.DeviceBaseInfo"/> instance containing the event data.</param>
        private void _deviceManager_DeviceDisconnectedEvent(object sender, AndroidProc.DeviceBaseInfoEventArgs args)
        {
            OnDeviceDisconnected(args);
            SendConnectErrorGA(args);
        }

        private void _deviceManager_DeviceConnectedEvent(object sender, AndroidProc.DeviceBaseInfoEventArgs args)
        {
            OnDeviceConnected(args);
            SendConnectErrorGA(args);
        }

        protected virtual void OnDeviceStatusChanged(AndroidProc.DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnDeviceDisconnected(AndroidProc.DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnDeviceConnected(AndroidProc.DeviceBaseInfoEventArgs info)
        {
        }
        protected virtual void OnActiveDeviceChanged(AndroidProc.DeviceBaseInfoEventArgs info)
        {
        }
        #endregion

        /// <summary>
        /// Does nothing and leaves isCancel unchanged; derived view models override it to react to
        /// going back to the main page.
        /// </summary>
        public virtual void OnBackToMain(ref bool isCancel)
        {
            
        }

        protected string GetGaMsbLabel(string code, DeviceBaseInfo device)
        {
            return this.GetDeviceMsgForGa(device) + "/" + code;
        }

        protected string GetDeviceMsgForGa(DeviceBaseInfo device)
        {
            // With a null device the description is empty, so the label from GetGaMsbLabel becomes
            // just "/" plus the code.
            if (device != null)
            {
                return device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/"
                       + device.Pid;
            }
            return String.Empty;
        }

        protected string GetGaMsbLabel(int code)
        {
            // Uses the manager's current device, so it needs OnActivate to have run; code 12 ends
            // the label with "/12".
            return this.GetGaMsbLabel(code.ToString(), this.rc.CurrentDevice);
        }
    }
}
