/*
 * Base for this module's view models. It resolves the device and analytics managers from the IoC
 * container on activation and subscribes to the device manager's four events when the view loads.
 * It unsubscribes on deactivation and turns each event into a virtual hook for subclasses.
 * OnActivate must run before OnViewLoaded and OnDeactivate, because both use the device manager it
 * sets.
 */
using AndroidProc;
using AppService.Component;
using AppService.VVM;
using AppService.VVM.Interface;

namespace BusinessDataRecovery.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase,IBackToMain
    {
        protected IDeviceManager _deviceManager;
        protected IGAManager _gAManager;
        /// <summary>
        /// Static, so one ADB service is shared by every view model in this module; replacing it
        /// anywhere replaces it for all of them.
        /// </summary>
        protected static AdbService _adbService;

        public override void OnActivate()
        {
            _deviceManager = AppService.Core.IoC.Get<IDeviceManager>();
            _gAManager = AppService.Core.IoC.Get<IGAManager>();
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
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
            logger.Info(string.Format("Device: {{ Manufacture = {0}, Model = {1}, Serial = {2}, Status = {3}}}", info.Manufacture, info.Model, info.Serial, info.Status));
        }

        #region Device Event Handle
        void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // The shared service is rebuilt for the newly active device before the hook runs, so
            // overrides already see the new service.
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceStatusChanged(args);
        }

        void _deviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceDisconnected(args);
        }

        void _deviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceConnected(args);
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

        protected virtual void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info) { }

        #endregion

        public virtual void OnBackToMain(ref bool isCancel)
        {
        }
    }
}
