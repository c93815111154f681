/*
 * Base view model that ties a page to the device manager. It resolves services when activated,
 * listens to device events while its view is loaded, and forwards each event to an empty virtual
 * hook that pages override. Connect, disconnect and status events also send an analytics report
 * when the device carries a nonzero adb error code. The adb service and the WeChat object are
 * static, so every page shares the ones created last, and OnActivate must run before OnViewLoaded
 * because subscribing needs the manager it resolves.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;
using AndroidWeChatDataBackup;

namespace WeChatDataRecover.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase, IBackToMain
    {
        protected IDeviceManager _deviceManager;
        /// <summary>
        /// Static, so it is replaced for all view models at once whenever the active device
        /// changes.
        /// </summary>
        protected static AdbService _adbService;
        protected IGAManager _gAManager ;
        protected static AndroidWeChatClass _weChatClass;

        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
            // Handlers are added on each view load and removed on deactivate; a second load
            // without a deactivate in between would add them twice.
            _deviceManager.DeviceConnectedEvent += new DeviceConnectedEventHandler(_deviceManager_DeviceConnectedEvent);
            _deviceManager.DeviceDisconnectedEvent += new DeviceDisconnectedEventHandler(_deviceManager_DeviceDisconnectedEvent);
            _deviceManager.DeviceStatusChangedEvent += new DeviceStatusChangedEventHandler(_deviceManager_DeviceStatusChangedEvent);
            _deviceManager.ActiveDeviceChangedEvent += new ActiveDeviceChangedEventHandler(_deviceManager_ActiveDeviceChangedEvent);

            base.OnViewLoaded(view);
        }

        public override void OnDeactivate()
        {
            // Removing through new delegate instances works because delegates compare equal when
            // they wrap the same method on the same object.
            _deviceManager.DeviceConnectedEvent -= new DeviceConnectedEventHandler(_deviceManager_DeviceConnectedEvent);
            _deviceManager.DeviceDisconnectedEvent -= new DeviceDisconnectedEventHandler(_deviceManager_DeviceDisconnectedEvent);
            _deviceManager.DeviceStatusChangedEvent -= new DeviceStatusChangedEventHandler(_deviceManager_DeviceStatusChangedEvent);
            _deviceManager.ActiveDeviceChangedEvent -= new ActiveDeviceChangedEventHandler(_deviceManager_ActiveDeviceChangedEvent); 

            base.OnDeactivate();
        }

        private void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            logger.Info("adbCode:" + info.Info.AdbErrorCode);
            // Code "0" means no error, and nothing is sent.
            if (info == null || info.Info.AdbErrorCode == "0")
                return;
            // The label has the form maker/model/os/vid/pid/code and is built by GetGaMsbLabel.
            string label = GetGaMsbLabel(info.Info.AdbErrorCode, info.Info);
            string connectType = string.Empty;
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnect:
                    connectType = "NotConnect";
                    break;
                case DeviceStatus.MTPConnect:
                    connectType = "MtpConnect";
                    break;
                case DeviceStatus.UnAuthoredConnect:
                    connectType = "UnauthoredConnect";
                    break;
                case DeviceStatus.AuthoredConnect:
                    connectType = "AuthoredConnect";
                    break;
                // The Error status, like any status not listed here, leaves connectType empty, so
                // no report is sent.
                case DeviceStatus.Error:
                    {

                        break;
                    }
            }
            if (!string.IsNullOrEmpty(connectType))
            {
                logger.Info("Connect Error:" + connectType + "adbCode:" + info.Info.AdbErrorCode);
                _gAManager.AsynSendGAReport("ConnectError", connectType, label);
            }
        }
        protected void WriteDeviceToLog(DeviceBaseInfo info)
        {
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}"
                , info.Manufacture, info.Model, info.Serial, info.Status));
        }

        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // A new adb service is built for the newly active device before the page hook runs, so
            // the hook already sees it.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceStatusChanged(args);
            // The page hook runs first, then the error report.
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
        /// E.g. a device with manufacturer M, model X and code 5 gives
        /// "M/X/&lt;os&gt;/&lt;vid&gt;/&lt;pid&gt;/5"; a null device gives just "/5".
        /// </summary>
        protected string GetGaMsbLabel(string code, DeviceBaseInfo device)
        {
            return GetDeviceMsgForGa(device) + "/" + code;
        }

        protected string GetDeviceMsgForGa(DeviceBaseInfo device)
        {
            if (device != null)
            {
                return device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid;

            }
            return string.Empty;
        }

        protected string GetGaMsbLabel(int code)
        {
            // Uses the manager's current device; when there is none, the label is "/" followed by
            // the code.
            return GetGaMsbLabel(code.ToString(), _deviceManager.CurrentDevice);
        }
    }
}
