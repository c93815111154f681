/*
 * Gives the module's view models shared device handling. OnActivate resolves the device and report
 * managers from IoC, OnViewLoaded subscribes four device events, and OnDeactivate removes them.
 * Each event calls an empty virtual hook that subclasses override. Except for active-device
 * changes, it then sends a ConnectError report when the device carries a non-zero ADB error code.
 * OnActivate must run before OnViewLoaded, because the subscriptions dereference _deviceManager
 * without a null check. The static AdbService is shared by every instance and replaced on each
 * active-device change.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;
using Newtonsoft.Json;

namespace DeleteDataRecover.ViewModels
{
    /// <summary>
    /// 抽象出设备连接的消息回调函数，（不使用直接写在主界面的原因，理由是：有些模块，如备份之类的，当后台结束时，某些界面的返回操作需要相应的重定义）
    /// </summary>
    public class ViewModelBase : AppService.VVM.ViewModelBase, AppService.VVM.Interface.IBackToMain
    {
        /// <summary>
        /// 设备管理
        /// </summary>
        protected IDeviceManager _deviceManager;
        /// <summary>
        /// Resolved in OnActivate and null until then.
        /// </summary>
        protected IGAManager _gAManager;
        /// <summary>
        /// Static, so one instance is shared by every subclass and replaced by whichever subscribed
        /// view model handles an active-device change.
        /// </summary>
        protected static AdbService _adbService;
        protected static DeviceNetServerApp _serverSDK;

        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        /// <summary>
        /// Each call adds one more subscription per event; without the matching OnDeactivate, a
        /// second load would make every handler run twice.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            //注册设备连接回调事件
            _deviceManager.DeviceConnectedEvent += _deviceManager_DeviceConnectedEvent;
            _deviceManager.DeviceDisconnectedEvent += _deviceManager_DeviceDisconnectedEvent;
            _deviceManager.DeviceStatusChangedEvent += _deviceManager_DeviceStatusChangedEvent;
            _deviceManager.ActiveDeviceChangedEvent += _deviceManager_ActiveDeviceChangedEvent;

            base.OnViewLoaded(view);
        }

        public override void OnDeactivate()
        {
            // Removing the handlers stops a deactivated page from reacting to device changes;
            // removing one that was never added does nothing.
            _deviceManager.DeviceConnectedEvent -= _deviceManager_DeviceConnectedEvent;
            _deviceManager.DeviceDisconnectedEvent -= _deviceManager_DeviceDisconnectedEvent;
            _deviceManager.DeviceStatusChangedEvent -= _deviceManager_DeviceStatusChangedEvent;
            _deviceManager.ActiveDeviceChangedEvent -= _deviceManager_ActiveDeviceChangedEvent;
            
            base.OnDeactivate();
        }

        protected void WriteDeviceToLog(DeviceBaseInfo info)
        {
            // Doubled braces are literal braces in string.Format, so the output reads like Device:
            // { Manufacture = M, Model = X, Serial = S, Status = AuthoredConnect}.
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}",
                info.Manufacture, info.Model, info.Serial, info.Status));
        }

        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // Created before the hook, so an override of OnActiveDeviceChanged already sees the
            // new service; no connect-error report is sent for this event.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The subclass hook runs first and the error report second, for status changes,
            // disconnects and connects alike.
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
        ///保证相应设备的接口只有一个处理与之对应的处理函数
        /// </summary>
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
        public virtual void OnBackToMain( ref bool isCancel)
        {
            
        }

        private void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            //只发有错误的
            if (info == null || info.Info.AdbErrorCode == "0") return;
            var dev = info.Info;
            var devicInfo = GetDeviceMsg(info.Info.AdbErrorCode, dev);
            var action = string.Empty;
            // A status outside the four listed leaves action empty, so nothing is logged or sent.
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnect: action = "NotConnect"; break;
                case DeviceStatus.MtpConnect: action = "MtpConnect"; break;
                case DeviceStatus.UnauthoredConnect: action = "UnauthoredConnect"; break;
                case DeviceStatus.AuthoredConnect: action = "AuthoredConnect"; break;
            }
            if (!string.IsNullOrEmpty(action))
            {
                // For example, UnauthoredConnect with code "5" logs "Connect
                // Error:UnauthoredConnectadbCode:5" and sends the GetDeviceMsg text as the report
                // label.
                logger.Info("Connect Error:" + action + "adbCode:" + info.Info.AdbErrorCode);
                _gAManager.AsynSendGAReport("ConnectError", action, devicInfo);
            }
        }

        /// <summary>
        /// 厂商/型号/系统版本/Vid/Pid/code
        /// </summary>
        /// <param name="code"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        protected string GetDeviceMsg(string code, DeviceBaseInfo device)
        {
            var str = "";
            // A null device gives an empty string rather than six empty fields.
            if (device != null) str += device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid + "/" + code;
            return str;
        }
        protected string GetDeviceMsg(int code)
        {
            // Uses the current device and turns the number into text, so 3 becomes "3".
            var device = _deviceManager.CurrentDevice;
            return GetDeviceMsg(code + "", device);
        }
    }
}
