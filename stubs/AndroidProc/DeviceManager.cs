// Stands in for the Android device SDK (AndroidProc): the device manager, the device info it hands
// out and its events. This stand-in has no phone attached: no current device, no device list.
using System;
using System.Collections.Generic;

namespace AndroidProc
{
    public delegate void DeviceConnectedEventHandler(object sender, DeviceBaseInfoEventArgs args);
    public delegate void DeviceDisconnectedEventHandler(object sender, DeviceBaseInfoEventArgs args);
    public delegate void DeviceStatusChangedEventHandler(object sender, DeviceBaseInfoEventArgs args);
    public delegate void ActiveDeviceChangedEventHandler(object sender, DeviceBaseInfoEventArgs args);

    public interface IDeviceManager
    {
        DeviceBaseInfo CurrentDevice { get; }
        List<DeviceBaseInfo> Devices { get; }
        event DeviceConnectedEventHandler DeviceConnectedEvent;
        event DeviceDisconnectedEventHandler DeviceDisconnectedEvent;
        event DeviceStatusChangedEventHandler DeviceStatusChangedEvent;
        event ActiveDeviceChangedEventHandler ActiveDeviceChangedEvent;
    }

    /// <summary>The device manager the App registers as IDeviceManager; no phone is ever attached.</summary>
    public class DeviceManager : IDeviceManager
    {
        public DeviceBaseInfo CurrentDevice => null;
        public List<DeviceBaseInfo> Devices { get; } = new List<DeviceBaseInfo>();
        public event DeviceConnectedEventHandler DeviceConnectedEvent;
        public event DeviceDisconnectedEventHandler DeviceDisconnectedEvent;
        public event DeviceStatusChangedEventHandler DeviceStatusChangedEvent;
        public event ActiveDeviceChangedEventHandler ActiveDeviceChangedEvent;
    }

    public class DeviceBaseInfo
    {
        public string Serial { get; set; }
        public string Name { get; set; }
        public string Manufacture { get; set; }
        public string Model { get; set; }
        public string OSVersion { get; set; }
        public string Vid { get; set; }
        public string Pid { get; set; }
        public string AdbErrorCode { get; set; }
        public DeviceStatus Status { get; set; }
    }

    public class DeviceBaseInfoEventArgs : EventArgs
    {
        public DeviceBaseInfoEventArgs(DeviceBaseInfo info)
        {
            Info = info;
            SerialKey = info?.Serial;
        }

        public DeviceBaseInfo Info { get; }
        public string SerialKey { get; }
    }

    /// <summary>The callers use several naming schemes; names for the same state share one value.</summary>
    public enum DeviceStatus
    {
        NotConnected = 0, NotConnect = 0, Disconnected = 0, DeviceDisconnected = 0, OffLine = 0,
        MtpConnected = 1, MtpConnect = 1,
        ChargeOnlyConnected = 2,
        UnauthorizedConnected = 3, UnauthoredConnect = 3, Authorize = 3,
        AuthorizedConnected = 4, AuthoredConnect = 4, Online = 4, DeviceConnected = 4, Device = 4, Ready = 4,
        Wating = 5,
        Connected = 6,
        NeedInstall = 7,
        NoAdbDriver = 8,
        Unknown = 9, UnKnown = 9, UnknownConnect = 9,
        SmicroOldConnect = 10,
        BackupDevice = 11,
        Recovery = 12,
        MassStorage = 13,
        MassStoragePhotoTransfer = 14,
        MassStorageIOS9 = 15,
    }
}
