/*
 * Keeps one shared connection manager that wraps the device manager taken from the IoC container
 * and caches its current device and status. Each time that manager reports a connect, a status
 * change or a change of active device, the cache is refreshed from its CurrentDevice. Connect,
 * status-change and disconnect notifications are then passed on to this class's own subscribers
 * without waiting for them. Callers read the cached device, build an AdbService from it, or ask
 * adb for the size of the WhatsApp media or database folder in bytes, with 10 MB as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using AndroidProc;
using AppService.Core;
using WhatsApp.Helper;

namespace WhatsApp.Manager
{
    public class ConnectManager
    {
        /// <summary>
        /// Desktop-side folders under the application base directory; the adb folder sits inside
        /// the TS_Android resource folder.
        /// </summary>
        public static readonly string AdbFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");
        public static readonly string ConfigFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
        public static readonly string ResourceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android");
        /// <summary>
        /// Paths on the phone's shared storage, passed to the adb directory-size query by the two
        /// size methods.
        /// </summary>
        public static readonly string WhatsappMedia = "/sdcard/WhatsApp/Media";
        public static readonly string WhatsappDb = "/sdcard/WhatsApp/Databases";

        /// <summary>
        /// Set by the private constructor; if the container returns null, no handlers are attached
        /// and the cache stays empty.
        /// </summary>
        static IDeviceManager deviceManager = null;
        static readonly object _lock = new object();
        public static bool isRestart = false;
        /// <summary>
        /// Created lazily by GetInstance and kept for the life of the process.
        /// </summary>
        private static ConnectManager Instance;
        /// <summary>
        /// Overwritten with deviceManager.CurrentDevice by the connect, status and active-device
        /// handlers, or replaced directly through SetDeviceInfo.
        /// </summary>
        private DeviceBaseInfo deviceInfo;
        /// <summary>
        /// Fallback status that GetCurrentState returns only while deviceInfo is null.
        /// </summary>
        private DeviceStatus deviceStatus;

        //注册事件，主要用于监控adb连接状态。

        //连接中
        public event DeviceConnectedEventHandler DeviceConnectedEvent;
        //断开连接
        public event DeviceDisconnectedEventHandler DeviceDisconnectEvent;
        //连接状态改变
        public event DeviceStatusChangedEventHandler DeviceStateChangeEvent;

        /// <summary>
        /// Gives Manufacture followed by Model in parentheses, e.g. "ABC(M1)", or an empty string
        /// when no device is cached.
        /// </summary>
        public string DisplayDevice
        {
            get
            {
                if (deviceInfo != null)
                {
                    return deviceInfo.Manufacture + "(" + deviceInfo.Model + ")";
                }
                return string.Empty;
            }
        }

        private string strSerialKey = string.Empty;

        /// <summary>
        /// Private so that GetInstance is the only way in; the four device-manager events are
        /// hooked here once, for the single instance.
        /// </summary>
        private ConnectManager()
        {
            deviceManager = AppService.Core.IoC.Get<IDeviceManager>();
            if (deviceManager != null)
            {
                deviceInfo = deviceManager.CurrentDevice;
                deviceManager.DeviceConnectedEvent += DeviceManager_DeviceConnectedEvent;
                deviceManager.DeviceStatusChangedEvent += DeviceManager_DeviceStatusChangedEvent;
                deviceManager.ActiveDeviceChangedEvent += DeviceManager_ActiveDeviceChangedEvent;
                deviceManager.DeviceDisconnectedEvent += DeviceManager_DeviceDisconnectedEvent;
            }
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two racing threads from each building an instance and subscribing
        /// twice.
        /// </summary>
        public static ConnectManager GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null)
                    {
                        Instance = new ConnectManager();
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// The value set here stays only until the next connect, status or active-device event
        /// replaces it with deviceManager.CurrentDevice.
        /// </summary>
        public void SetDeviceInfo(DeviceBaseInfo info)
        {
            deviceInfo = info;
        }
        /// <summary>
        /// Logs both the event's device and the manager's current device, then caches the current
        /// one rather than args.Info before passing the event on.
        /// </summary>
        private void DeviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            string status = String.Format("StartConnect {0}", args.Info.Status);
            LogHelper.WriteLog("", "DeviceManager_DeviceConnectedEvent.args.Info.Status===>:" + args.Info.Status + ";Manufacture===>" + args.Info.Manufacture);
            LogHelper.WriteLog("", "DeviceManager_DeviceConnectedEvent.deviceManager.CurrentDevice.Status===>:" + deviceManager.CurrentDevice.Status + ";Manufacture===>" + deviceManager.CurrentDevice.Manufacture);
            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;
            if (DeviceConnectedEvent != null)
            {
                // BeginInvoke runs the handler on a thread-pool thread without waiting, so
                // handlers touching WPF controls must use the dispatcher. BeginInvoke accepts only
                // a single-subscriber delegate, so each subscriber is started on its own.
                foreach (DeviceConnectedEventHandler handler in DeviceConnectedEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, args, null, null);
                }
            }
            else
            {
                status = String.Format("not raise {0}", deviceStatus.ToString());
                LogHelper.WriteLog("ConnectManager.DeviceConnectedEvent", "ConnectManager.DeviceConnectedEvent===>:" + status);
            }
        }

        /// <summary>
        /// Only refreshes the cache; nothing is passed on to subscribers for this event.
        /// </summary>
        private void DeviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            LogHelper.WriteLog("", "DeviceManager_ActiveDeviceChangedEvent.args.Info.Status===>:" + args.Info.Status + ";Manufacture===>" + args.Info.Manufacture);
            LogHelper.WriteLog("", "DeviceManager_ActiveDeviceChangedEvent.deviceManager.CurrentDevice.Status===>:" + deviceManager.CurrentDevice.Status + ";Manufacture===>" + deviceManager.CurrentDevice.Manufacture);
            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;
        }

        /// <summary>
        /// Follows the same order as the connect handler: log, refresh the cache from
        /// CurrentDevice, then start each subscriber asynchronously or log that nobody listens.
        /// </summary>
        private void DeviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            string status = String.Format("ConnectStatusChange {0}", args.Info.Status);
            LogHelper.WriteLog("", "ConnectManager.DeviceStatusChangedEvent.args.Info.Status===>:" + status + ";Manufacture===>" + args.Info.Manufacture);
            LogHelper.WriteLog("", "DeviceStatusChangedEvent.deviceManager.CurrentDevice.Status===>:" + deviceManager.CurrentDevice.Status + ";Manufacture===>" + deviceManager.CurrentDevice.Manufacture);
            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;

            // BeginInvoke needs a single-target delegate, so each subscriber in the invocation
            // list is started separately on the thread pool.
            if (DeviceStateChangeEvent != null)
            {
                foreach (DeviceStatusChangedEventHandler handler in DeviceStateChangeEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, args, null, null);
                }
            }
            else
            {
                status = String.Format("not raise {0}", deviceStatus.ToString());
                LogHelper.WriteLog("ConnectManager.DeviceStatusChangedEvent", "ConnectManager.DeviceStatusChangedEvent===>" + status);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one does not refresh deviceInfo or deviceStatus, so both
        /// keep the last values seen and the log shows the earlier status.
        /// </summary>
        private void DeviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            string status = String.Format("DeviceDisconnected {0}", args.Info.Status);
            LogHelper.WriteLog("ConnectManager.DeviceDisconnectedEvent", "ConnectManager.DeviceDisconnectedEvent===>:" + status + ";Manufacture===>" + args.Info.Manufacture);
            if (DeviceDisconnectEvent != null)
            {
                foreach (DeviceDisconnectedEventHandler handler in DeviceDisconnectEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, args, null, null);
                }
            }
            else
            {
                status = String.Format("not raise {0}", deviceStatus.ToString());
                LogHelper.WriteLog("ConnectManager.DeviceDisconnectedEvent", "ConnectManager.DeviceDisconnectedEvent===>" + status);
            }
        }

        //获取当前链接手机的信息
        public DeviceBaseInfo GetCurrentInfo()
        {
            return deviceInfo;
        }

        //获取当前手机的链接状态
        public DeviceStatus GetCurrentState()
        {
            // Both fields are filled from the same CurrentDevice, so they agree unless
            // SetDeviceInfo has replaced deviceInfo.
            return deviceInfo != null ? deviceInfo.Status : deviceStatus;
        }

        //获取当前手机的adb服务
        public AdbService GetCurrentAdbService()
        {
            // Returns null while no device is cached, so callers must check before using the
            // service.
            if (deviceInfo != null)
            {
                return new AdbService(deviceInfo);
            }
            return null;
        }
        /// <summary>
        /// Returns the media folder size in bytes, or 10 MB (10485760) when no device is cached,
        /// adb fails, the output is empty, no unit is found or parsing fails.
        /// </summary>
        public long GetCurrentWhatsAppMediaSize()
        {
            long size = 10 * 1024 * 1024;
            if (deviceInfo != null)
            {
                AdbService service = new AdbService(deviceInfo);
                string sdwhatsapp = ConnectManager.WhatsappMedia;
                string filesize = string.Empty;
                var errcode = service.AdbGetTargetDirectorySize(sdwhatsapp, out filesize);
                if (errcode == AdbSdkError.ADB_SDK_SUCCESS && !String.IsNullOrEmpty(filesize))//安卓设备
                {
                    // Units are tested in the order G, K, M; text from the last unit letter onward
                    // is cut off before parsing. For example "1.5G" becomes 1.5 and 1.5 *
                    // 1073741824 = 1610612736.
                    if (filesize.Contains("G"))
                    {
                        filesize = filesize.Remove(filesize.LastIndexOf("G"));
                        double filesize1 = 0.0;
                        // double.TryParse here uses the current culture's number format; on
                        // failure the 10 MB default stays.
                        if (double.TryParse(filesize, out filesize1))
                        {
                            size = Convert.ToInt64(filesize1 * 1024 * 1024 * 1024);
                        }
                    }
                    else if (filesize.Contains("K"))
                    {
                        filesize = filesize.Remove(filesize.LastIndexOf("K"));
                        double filesize2 = 0.0;
                        if (double.TryParse(filesize, out filesize2))
                        {
                            // For example "512K" gives 512 * 1024 = 524288 bytes.
                            size = Convert.ToInt64(filesize2 * 1024);
                        }
                    }
                    else if (filesize.Contains("M"))
                    {
                        filesize = filesize.Remove(filesize.LastIndexOf("M"));
                        double filesize3 = 0.0;
                        if (double.TryParse(filesize, out filesize3))
                        {
                            size = Convert.ToInt64(filesize3 * 1024 * 1024);
                        }
                    }
                }
            }
            return size;
        }
        /// <summary>
        /// Same size parsing as the media method, applied to the database folder, but with no check
        /// that a device is cached.
        /// </summary>
        public long GetCurrentWhatsAppDbSize()
        {
            long size = 10 * 1024 * 1024;
            AdbService service = new AdbService(deviceInfo);
            string sdwhatsapp = ConnectManager.WhatsappDb;
            string filesize = string.Empty;
            var errcode = service.AdbGetTargetDirectorySize(sdwhatsapp, out filesize);
            if (errcode == AdbSdkError.ADB_SDK_SUCCESS && !String.IsNullOrEmpty(filesize))//安卓设备
            {
                if (filesize.Contains("G"))
                {
                    filesize = filesize.Remove(filesize.LastIndexOf("G"));
                    double filesize1 = 0.0;
                    if (double.TryParse(filesize, out filesize1))
                    {
                        size = Convert.ToInt64(filesize1 * 1024 * 1024 * 1024);
                    }
                }
                else if (filesize.Contains("K"))
                {
                    filesize = filesize.Remove(filesize.LastIndexOf("K"));
                    double filesize2 = 0.0;
                    if (double.TryParse(filesize, out filesize2))
                    {
                        size = Convert.ToInt64(filesize2 * 1024);
                    }
                }
                else if (filesize.Contains("M"))
                {
                    filesize = filesize.Remove(filesize.LastIndexOf("M"));
                    double filesize3 = 0.0;
                    if (double.TryParse(filesize, out filesize3))
                    {
                        // For example "4.0M" gives 4 * 1048576 = 4194304 bytes.
                        size = Convert.ToInt64(filesize3 * 1024 * 1024);
                    }
                }
                else
                {
                    // Successful output with no G, K or M gives 0 here, whereas the media method
                    // keeps the 10 MB default in that case.
                    size = Convert.ToInt64(0);
                }
            }
            return size;
        }
    }
}
