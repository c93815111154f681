/*
 * A shared base for this module's view models that connects them to the device manager and
 * forwards its events to overridable hooks. OnActivate resolves the device and analytics managers
 * from the IoC container, OnViewLoaded subscribes to four device events and OnDeactivate removes
 * those subscriptions, so OnActivate must run before OnViewLoaded. Each event handler calls a
 * matching empty virtual method for subclasses to override. An active-device change also replaces
 * the static AdbService that all instances share.
 */
using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;

namespace DeleteDataRecover.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase, IBackToMain
    {
        protected IDeviceManager _deviceManager = null;//设备管理对象
        protected IGAManager _gAManager = null;//GA报告对象
        /// <summary>
        /// Static, so one instance is shared by all view models; it is replaced on each
        /// active-device change.
        /// </summary>
        protected static AdbService _adbService;//adb服务对象
        protected static AndroidDataNetServer.DeviceNetServerApp _serverSDK = null;

        #region 重载的父类方法

        /// <summary>
        /// 当ViewModel被创建的时调用此方法
        /// </summary>
        public override void OnActivate()
        {
            // 获取设备管理对象
            _deviceManager = IoC.Get<IDeviceManager>();
            // 获取GA的服务对象
            _gAManager = IoC.Get<IGAManager>();
            base.OnActivate();
        }

        /// <summary>
        /// 当view被加载的时调用此方法
        /// </summary>
        /// <param name="view"></param>
        public override void OnViewLoaded(IView view)
        {
            // Needs the _deviceManager set in OnActivate; if this runs first, the field is null
            // and this line throws NullReferenceException.
            _deviceManager.DeviceConnectedEvent += new DeviceConnectedEventHandler(_deviceManager_DeviceConnectedEvent);
            _deviceManager.DeviceDisconnectedEvent += new DeviceDisconnectedEventHandler(_deviceManager_DeviceDisconnectedEvent);
            _deviceManager.DeviceStatusChangedEvent += new DeviceStatusChangedEventHandler(_deviceManager_DeviceStatusChangedEvent);
            _deviceManager.ActiveDeviceChangedEvent += new ActiveDeviceChangedEventHandler(_deviceManager_ActiveDeviceChangedEvent);
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// 当这个ViewModel不呈现的时候调用
        /// </summary>
        public override void OnDeactivate()
        {
            // 移除设备的事件
            _deviceManager.DeviceConnectedEvent -= new DeviceConnectedEventHandler(_deviceManager_DeviceConnectedEvent);
            // Removal with a freshly created delegate still works, because delegates for the same
            // instance method on the same object compare equal.
            _deviceManager.DeviceDisconnectedEvent -= new DeviceDisconnectedEventHandler(_deviceManager_DeviceDisconnectedEvent);
            _deviceManager.DeviceStatusChangedEvent -= new DeviceStatusChangedEventHandler(_deviceManager_DeviceStatusChangedEvent);
            _deviceManager.ActiveDeviceChangedEvent -= new ActiveDeviceChangedEventHandler(_deviceManager_ActiveDeviceChangedEvent);
            base.OnDeactivate();

        }
        #endregion

        /// <summary>
        /// 将设备信息写入日志
        /// </summary>
        /// <param name="info"></param>
        protected void WriteDeviceToLog(DeviceBaseInfo info)
        {
            // The doubled braces are string.Format escapes that print literal { and } around the
            // fields.
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}",
                info.Manufacture, info.Model, info.Serial, info.Status));
        }
        #region 处理设备管理器的事件

        /// <summary>
        /// 处理设备管理器的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // Replaced before the hook runs, so an override of OnActiveDeviceChanged already sees
            // the AdbService built from the new device's info.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceStatusChanged(args);
        }
        private void _deviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceDisconnected(args);
        }
        private void _deviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceConnected(args);
        }
        #endregion

        #region 调用扩展事件
        /// <summary>
        /// Empty by default; subclasses override only the device events they handle.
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
        #endregion

        #region 实现IBackToMain接口
        /// <summary>
        /// Empty by default. Because isCancel is passed by reference, an override can change the
        /// caller's variable.
        /// </summary>
        public virtual void OnBackToMain(ref bool isCancel)
        {

        }
        #endregion
    }
}
