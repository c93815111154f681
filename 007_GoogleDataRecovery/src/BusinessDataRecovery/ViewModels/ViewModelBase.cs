/*
 * Base view model for these screens. On activation it fetches the device and analytics managers
 * from the IoC container, on view load it subscribes to four device events, and on deactivation it
 * unsubscribes them. Each event handler forwards to a virtual hook that subclasses override and
 * then reports connection errors to analytics. An active-device change instead rebuilds the shared
 * static ADB service first. OnActivate must run before OnViewLoaded and OnDeactivate, since both
 * use _deviceManager.
 */
using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;

namespace BusinessDataRecovery.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase, IBackToMain
    {
        protected IDeviceManager _deviceManager;
        protected IGAManager _gAManager;
        /// <summary>
        /// This is static, so one ADB service is shared by every subclass instance. It is replaced
        /// whenever the active device changes or a page rebuilds it.
        /// </summary>
        protected static AdbService _adbService;
        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
            // Each load adds one subscription per event and each deactivate removes one. Loads and
            // deactivates must pair up, or the handlers run more than once.
            _deviceManager.DeviceConnectedEvent += _deviceManager_DeviceConnectedEvent;
            _deviceManager.DeviceDisconnectedEvent += _deviceManager_DeviceDisconnectedEvent;
            _deviceManager.DeviceStatusChangedEvent += _deviceManager_DeviceStatusChangedEvent;
            _deviceManager.ActiveDeviceChangedEvent += _deviceManager_ActiveDeviceChangedEvent;
            base.OnViewLoaded(view);
        }

        public override void OnDeactivate()
        {
            _deviceManager.DeviceConnectedEvent -= _deviceManager_DeviceConnectedEvent;
            _deviceManager.DeviceDisconnectedEvent -= _deviceManager_DeviceDisconnectedEvent;
            _deviceManager.DeviceStatusChangedEvent -= _deviceManager_DeviceStatusChangedEvent;
            _deviceManager.ActiveDeviceChangedEvent -= _deviceManager_ActiveDeviceChangedEvent;
            base.OnDeactivate();
        }



        protected void WriteDeviceToLog(DeviceBaseInfo info)
        {
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}"
                , info.Manufacture, info.Model, info.Serial, info.Status));
        }
        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The new service is built before the hook runs, so an override already sees it.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceStatusChanged(args);
            SendConnectErrorGA(args);
        }

        private void _deviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceDisconnected(args);
            SendConnectErrorGA(args);
        }

        private void _deviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceConnected(args);
            SendConnectErrorGA(args);
        }

        protected virtual void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {  
        }

        protected virtual void OnDeviceConnected(DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {
  
        }

        public virtual void OnBackToMain(ref bool isCancel)
        {
      
        }
        /// <summary>
        /// Reporting is skipped when the ADB error code is "0". Otherwise the status is mapped to a
        /// label and sent with a device string. MassStorage, MassStorageIOS9 and unlisted statuses
        /// have no label, so they send nothing.
        /// </summary>
        private void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            logger.Info("adbCode:" + info.Info.AdbErrorCode);
            if (info == null || info.Info.AdbErrorCode == "0")
            {
                return;
            }
            string device = GetDeviceMsgForLabel(info.Info.AdbErrorCode, info.Info);
            string connectstatus = string.Empty;
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnected:
                    connectstatus = "NotConnect";
                    break;
                case DeviceStatus.MassStoragePhotoTransfer:
                    connectstatus = "MtpConnect";
                    break;
                case DeviceStatus.MassStorage:
                    break;
                case DeviceStatus.UnauthorizedConnected:
                    connectstatus = "UnauthoredConnect";
                    break;
                case DeviceStatus.AuthorizedConnected:
                    connectstatus = "AuthoredConnect";
                    break;
                case DeviceStatus.MassStorageIOS9:
                    break;
            }

            if (!string.IsNullOrEmpty(connectstatus))
            {
                logger.Info("Connect Error:" + connectstatus + "adbCode:" + info.Info.AdbErrorCode);
                _gAManager.AsynSendGAReport("ConnectError", connectstatus, device);
            }
        }

        /// <summary>
        /// Joins manufacture, model, OS version, Vid, Pid and the code with slashes, as in
        /// "Maker/Model/OS/vid/pid/7". A null device gives an empty string.
        /// </summary>
        protected string GetDeviceMsgForLabel(string code, DeviceBaseInfo device)
        {
            if (device == null)
            {
                return string.Empty;
            }
            return device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid + "/"
                                + code;
        }

        /// <summary>
        /// Integer codes are converted to text and routed through the string overload.
        /// </summary>
        protected string GetDeviceMsgForLabel(int code, DeviceBaseInfo device)
        {
            return GetDeviceMsgForLabel(code.ToString(), device);
        }
    }
}
