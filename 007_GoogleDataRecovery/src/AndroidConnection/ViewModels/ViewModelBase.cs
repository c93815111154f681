/*
 * Base class for the connection view models that ties them to the device manager. OnActivate
 * resolves the device and analytics services from IoC, OnViewLoaded subscribes to the connected,
 * disconnected, status-changed and active-device-changed events, and OnDeactivate removes those
 * subscriptions. Each event handler forwards to an overridable hook; all of them except the
 * active-device handler then send connection analytics through SendConnectErrorGA. A disconnect
 * also reports "1.Unconnected" and browses back to UnConnectedView.
 */
using AndroidProc;
using AppService.Core;
using AppService.VVM;
using System;
using System.Collections.Generic;
using UltData_Android.Helper;

namespace AndroidConnection.ViewModels
{
    public class ViewModelBase : AppService.VVM.ViewModelBase
    {
        protected IDeviceManager _deviceManager;
        /// <summary>
        /// Static, so one AdbService is shared by every instance of every derived view model and is
        /// replaced on each active-device change.
        /// </summary>
        protected static AdbService _adbService;
        protected AppService.Component.IGAManager _gAManager;
        private static readonly object _lock = new object();
        /// <summary>
        /// Static set of serial keys already reported, shared across instances and guarded by
        /// _lock, so the Info_Device event goes out once per key for the life of the process.
        /// </summary>
        private static Dictionary<string, bool> _eachDeviceReported = new Dictionary<string, bool>();



        /// <summary>
        /// Must run before OnViewLoaded, which subscribes through _deviceManager and would throw if
        /// the field were still null.
        /// </summary>
        public override void OnActivate()
        {
            _deviceManager = IoC.Get<IDeviceManager>();
            _gAManager = IoC.Get<AppService.Component.IGAManager>();
            base.OnActivate();
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDeactivate must stay paired; a second load
        /// without a deactivate in between would attach every handler twice.
        /// </summary>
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

        /// <summary>
        /// The shared _adbService is replaced before the hook runs, so overrides already see an
        /// AdbService built from the new device's info.
        /// </summary>
        private void _deviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            _adbService = new AdbService(args.Info);
            OnActiveDeviceChanged(args);
        }

        /// <summary>
        /// The derived hook runs first and the analytics call second, so any navigation the hook
        /// starts happens before the report is sent.
        /// </summary>
        private void _deviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceStatusChanged(args);
            SendConnectErrorGA(args);
        }

        /// <summary>
        /// After the derived hook runs, every disconnect reports and browses back to
        /// UnConnectedView whenever a view is attached, whatever the override did.
        /// </summary>
        private void _deviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceDisconnected(args);
            SendConnectErrorGA(args);
            if (_view != null)
            {
                _gAManager.AsynSendGAReport("Connect", "1.Unconnected", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                AppService.VVM.NavigationHelper.BrowseBack("/UltData_Android;component/Functions/AndroidConnection/Views/UnConnectedView.xaml", _view.NavigationFrame);
            }
        }

        private void _deviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            OnDeviceConnected(args);
            SendConnectErrorGA(args);
        }

        /// <summary>
        /// Sends at most one Info_Device event per lowercased serial key, then a ConnectError event
        /// when the adb error code is not "0" and the status maps to an action name.
        /// </summary>
        private void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {
            logger.Info("adbCode:" + info.Info.AdbErrorCode);
            // The key prefers SerialKey, then the device serial, then an empty string. Lowercasing
            // makes "ABC" and "abc" one key, and all devices with neither value share the empty
            // key.
            string key = info?.SerialKey ?? info?.Info?.Serial ?? "";
            string currKey = key.ToLower();
            // The check and the insert happen under one lock, so two concurrent events for the
            // same key cannot both send the report.
            lock (_lock)
            {
                if (!_eachDeviceReported.ContainsKey(currKey))
                {
                    _eachDeviceReported[currKey] = true;
                    _gAManager.SendMultiLabelGAReportAsyn("User", "Info_Device", new Dictionary<string, string>()
                    {
                        { "Label1", info?.Info?.Manufacture ?? "" },
                        { "Label2", info?.Info?.Model ?? "" },
                        { "Label3", info?.Info?.OSVersion ?? "" },
                        { "Label4", info?.Info?.Status.ToString() ?? "" }
                    });
                }
            }
            // Only codes other than "0" go on to the ConnectError check.
            if (info != null && info.Info.AdbErrorCode != "0")
            {

                string label = info.Info.Manufacture + "/" + info.Info.Model + "/" + info.Info.OSVersion + "/" + info.Info.Vid + "/" + info.Info.Pid + "/" + info.Info.AdbErrorCode;
                string eventAction = string.Empty;
                // ChargeOnlyConnected and Wating leave eventAction empty, so they send no
                // ConnectError event. For example, MtpConnected with code "5" sends action
                // "MtpConnect" with "5" as Label6.
                switch (info.Info.Status)
                {
                    case DeviceStatus.NotConnected://未连接
                        eventAction = "NotConnect";
                        break;
                    case DeviceStatus.MtpConnected:
                        eventAction = "MtpConnect";
                        break;
                    case DeviceStatus.ChargeOnlyConnected:
                        break;
                    case DeviceStatus.UnauthorizedConnected:
                        eventAction = "UnauthoredConnect";
                        break;
                    case DeviceStatus.AuthorizedConnected:
                        eventAction = "AuthoredConnect";
                        break;
                    case DeviceStatus.Wating://正在等待连接用户操作
                        break;
                }

                if (!string.IsNullOrEmpty(eventAction))
                {
                    logger.Info("Connect Error:" + eventAction + "adbCode:" + info.Info.AdbErrorCode);
                    _gAManager.SendMultiLabelGAReportAsyn("ConnectError", eventAction, new Dictionary<string, string>(){
                    { "Label1", info.Info.Manufacture},
                    { "Label2",info.Info.Model},
                    { "Label3",info.Info.OSVersion},
                    { "Label4",info.Info.Vid},
                    { "Label5",info.Info.Pid},
                    { "Label6",info.Info.AdbErrorCode},
                    });

                }
            }
        }
        /// <summary>
        /// 设备状态改变
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
        }

        /// <summary>
        /// These hooks are empty by default, so a derived class that does not override one ignores
        /// that event apart from the base reporting.
        /// </summary>
        protected virtual void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnDeviceConnected(DeviceBaseInfoEventArgs info)
        {
        }

        protected virtual void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {

        }
    }
}
