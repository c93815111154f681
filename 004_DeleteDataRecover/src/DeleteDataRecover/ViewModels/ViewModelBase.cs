/*
 * Base class shared by this module's view models, linking them to the device manager. OnActivate
 * gets the device manager and the reporting manager from IoC. OnViewLoaded subscribes to four
 * device events and OnDeactivate unsubscribes from them, so OnActivate must run first. Each
 * handler calls a virtual hook that subclasses override. The connect, disconnect and status
 * handlers then send a ConnectError report when adb gives a non-zero error code. An active-device
 * change replaces the static _adbService that all instances share.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;

namespace DeleteDataRecover.ViewModels
{
    /// <summary>
    /// 基类
    /// </summary>
    public class ViewModelBase : AppService.VVM.ViewModelBase, AppService.VVM.Interface.IBackToMain
    {
        /// <summary>
        /// 设备管理器
        /// </summary>
        protected IDeviceManager _deviceManager;        
        /// <summary>
        /// ga
        /// </summary>
        protected IGAManager _gAManager;
        /// <summary>
        /// adb服务
        /// </summary>
        protected static AdbService _adbService;

        protected static DeviceNetServerApp _serverSDK;

        /// <summary>
        /// 进入该页面
        /// </summary>
        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();    
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        /// <summary>
        /// View视图装载完成时调用
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            // Each load adds the handlers again, so every view load must be matched by one
            // OnDeactivate, or one event would call a handler more than once.
            _deviceManager.DeviceConnectedEvent +=_deviceManager_DeviceConnectedEvent;
            _deviceManager.DeviceDisconnectedEvent +=_deviceManager_DeviceDisconnectedEvent;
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
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}", info.Manufacture, info.Model, info.Serial, info.Status));
        }

        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // _adbService is static, so the new device's service replaces the one seen by every
            // view model. It is set before the hook runs, so overrides see the new service.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The subclass hook runs before the error report is sent.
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

        /// <summary>
        /// 手机状态变化
        /// </summary>
        protected virtual void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {

        }

        /// <summary>
        /// 手机断开连接
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {

            
        }

        /// <summary>
        /// 有手机连接
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnDeviceConnected(DeviceBaseInfoEventArgs info)
        {

        }
        /// <summary>
        /// 活动设备改变
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {

        }

        /// <summary>
        /// 返回首页
        /// </summary>
        /// <param name="isCancel"></param>
        public virtual void OnBackToMain(ref bool isCancel)
        {

        }

        /// <summary>
        /// Reports only when AdbErrorCode is not "0". The label comes from the device status;
        /// Android and any status not listed leave connectType empty, so no report is sent for
        /// them. The report value is the string built by GetDeviceMsg.
        /// </summary>
        private void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            logger.Info("adbCode:" + info.Info.AdbErrorCode);
            if (info != null && info.Info.AdbErrorCode != "0")
            {
                var device = info.Info;
                var value = GetDeviceMsg(info.Info.AdbErrorCode, device);
                string connectType = string.Empty;
                switch (info.Info.Status)
                {
                    case DeviceStatus.NotConnect:
                        connectType = "NotConnect";
                        break;
                    case DeviceStatus.MTP:
                        connectType = "MtpConnect";
                        break;
                    case DeviceStatus.PermissionDenyADB:
                        connectType = "UnauthoredConnect";
                        break;
                    case DeviceStatus.AndroidMTPtoADB:
                        connectType = "AuthoredConnect";
                        break;
                    case DeviceStatus.Android:
                        break;
                }
                if (!string.IsNullOrEmpty(connectType))
                {
                    logger.Info("Connect Error:" + connectType + "adbCode:" + info.Info.AdbErrorCode);
                    _gAManager.AsynSendGAReport("ConnectError", connectType, value);
                }
            }
        }

        /// <summary>
        /// Joins Manufacture, Model, OSVersion, Vid, Pid and the code with slashes, with the code
        /// last, for example "M/A1/9/V/P/5". A null device gives an empty string.
        /// </summary>
        protected string GetDeviceMsg(string code, DeviceBaseInfo device)
        {
            string deviceMag = "";
            if (device != null)
            {
                deviceMag = device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid + "/" + code;
            }
            return deviceMag;
        }
        /// <summary>
        /// Uses the current device and turns the integer code into a string before calling the
        /// other overload.
        /// </summary>
        protected string GetDeviceMsg(int code)
        {
            var device = _deviceManager.CurrentDevice;
            return GetDeviceMsg(code.ToString(),device);
        }


    }
}
