// Stands in for the native device data server (AndroidDataNetServer.DeviceNetServerApp) that talks
// to the helper app on the phone. No phone is attached: init/uninit succeed without starting
// anything, every request to a device answers NoDevice, and DataInfoChangedEvent never fires.
namespace AndroidDataNetServer
{
    public delegate void DataInfoChangedEventHandler(object sender, int typeCount, string json, int errorCode);

    /// <summary>Log sink handed to the server.</summary>
    public class NetServerLog { }

    public class DeviceNetServerApp
    {
        /// <summary>Answer to every request addressed to a phone.</summary>
        public const int NoDevice = 1;

        public DeviceNetServerApp(NetServerLog log) { }

        public event DataInfoChangedEventHandler DataInfoChangedEvent;

        public int InitDeviceNetServerAppEx(string logPath, string configPath, string resourcePath, string adbPath, string tempPath) => 0;
        public int UninitDeviceNetServerApp() => 0;
        public void PrintServerInfoApp() { }
        public int NotifyDeviceAppEx(string serial) => NoDevice;
        public int GetDeviceDataApp(string serial, int dataType) => NoDevice;
        public int GetDeviceDataWithInfoApp(string serial, int dataType, string json) => NoDevice;
    }
}
