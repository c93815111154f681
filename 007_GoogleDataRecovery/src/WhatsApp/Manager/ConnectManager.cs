/*
 * Wraps the IDeviceManager from the IoC container in a lazily created singleton. The constructor
 * caches the current device and subscribes to four device events. The connect, status-change and
 * active-device handlers refresh the cached device and status from deviceManager.CurrentDevice.
 * Connect, status-change and disconnect are then raised again to this class's own subscribers,
 * with the same args. Callers read the cached device through GetCurrentInfo, GetCurrentState and
 * DisplayDevice, get a new AdbService per call, and query WhatsApp media and database sizes. These
 * sizes are parsed from the size text that AdbGetTargetDirectorySize returns. SetDeviceInfo
 * replaces the cached device until the next event that refreshes it.
 */
using AndroidProc;
using AppService.Core;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using WhatsApp.Helper;
using WhatsApp.Models;

namespace WhatsApp.Manager
{
    public class ConnectManager
    {
        private static ConnectManager Instance;
        private ILog _logger;
        #region Singleton Pattern
        private ConnectManager()
        {
            // deviceManager is a static field but is assigned in the instance constructor.
            // GetInstance creates one instance, so it is set once.
            deviceManager = IoC.Get<IDeviceManager>();
            _logger = log4net.LogManager.GetLogger("");

            // If the container returns no device manager, no events are hooked. deviceInfo then
            // stays null until SetDeviceInfo is called.
            if (deviceManager != null)
            {
                deviceInfo = deviceManager.CurrentDevice;

                deviceManager.DeviceConnectedEvent += DeviceManager_DeviceConnectedEvent;
                deviceManager.DeviceStatusChangedEvent += DeviceManager_DeviceStatusChangedEvent;
                deviceManager.ActiveDeviceChangedEvent += DeviceManager_ActiveDeviceChangedEvent;
                deviceManager.DeviceDisconnectedEvent += DeviceManager_DeviceDisconnectedEvent;
            }
        }

        private static readonly object _lock = new object();
        /// <summary>
        /// These folders are resolved once against the application base directory.
        /// </summary>
        public static readonly string AdbFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");
        public static readonly string ConfigFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
        public static readonly string ResourceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android");

        /// <summary>
        /// Device-side paths passed to ADB. The two media folders are measured separately and
        /// summed by GetCurrentWhatsAppMediaSize.
        /// </summary>
        public static readonly string WhatsappMedia = "/sdcard/WhatsApp/Media";
        public static readonly string WhatsappNewMedia = "/sdcard/Android/media/com.whatsapp/WhatsApp/Media";
        public static readonly string WhatsappDb = "/sdcard/WhatsApp/Databases";
        private static IDeviceManager deviceManager = null;
        public static bool isRestart = false;

        public static ConnectManager GetInstance()
        {
            // Double-checked locking: the lock is taken only while no instance exists, and the
            // second check stops two threads racing past the first check from each creating an
            // instance.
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
        #endregion

        /// <summary>
        /// Overrides the cached device. The next connect, status-change or active-device event
        /// replaces it again with deviceManager.CurrentDevice.
        /// </summary>
        public void SetDeviceInfo(DeviceBaseInfo info)
        {
            deviceInfo = info;
        }

        #region Attributes


        private DeviceBaseInfo deviceInfo = null;

        /// <summary>
        /// Returned by GetCurrentState only while deviceInfo is null.
        /// </summary>
        private DeviceStatus deviceStatus = DeviceStatus.Unknown;

        private string strSerialKey = string.Empty;

        #endregion

        #region Events

        /// <summary>
        /// The three events are raised from the device manager handlers below, with this object as
        /// sender and the original args.
        /// </summary>
        public event DeviceConnectedEventHandler DeviceConnectedEvent;

        public event DeviceDisconnectedEventHandler DeviceDisconnectEvent;

        public event DeviceStatusChangedEventHandler DeviceStateChangeEvent;
        #endregion

        #region Private Methods

        private void DeviceManager_DeviceConnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // Reads deviceManager.CurrentDevice rather than args.Info, so the cache follows the
            // manager's current device.
            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;
            _logger.Info(string.Format("Device Connected {0}_{1}_{2}_{3}", deviceInfo.Manufacture, deviceInfo.Model, deviceInfo.OSVersion, deviceInfo.Status));
            if (DeviceConnectedEvent != null)
            {
                DeviceConnectedEvent(this,args);
            }
        }

        /// <summary>
        /// Refreshes the cache and logs, but raises no event of this class.
        /// </summary>
        private void DeviceManager_ActiveDeviceChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;
            _logger.Info(string.Format("Active Device {0}_{1}_{2}_{3}", deviceInfo.Manufacture, deviceInfo.Model, deviceInfo.OSVersion, deviceInfo.Status));
        }

        private void DeviceManager_DeviceStatusChangedEvent(object sender, DeviceBaseInfoEventArgs args)
        {

            deviceInfo = deviceManager.CurrentDevice;
            deviceStatus = deviceManager.CurrentDevice.Status;
            _logger.Info(string.Format("Device Status Changed Device {0}_{1}_{2}_{3}", deviceInfo.Manufacture, deviceInfo.Model, deviceInfo.OSVersion, deviceInfo.Status));
            if (DeviceStateChangeEvent != null)
            {
                DeviceStateChangeEvent(this, args);
            }
        }

        private void DeviceManager_DeviceDisconnectedEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            // Logs the device from args. deviceInfo is not cleared, so GetCurrentInfo still
            // returns the last device after a disconnect.
            DeviceBaseInfo tempInfo = args.Info;
            _logger.Info(string.Format("Device Disconnected {0}_{1}_{2}_{3}", tempInfo.Manufacture, tempInfo.Model, tempInfo.OSVersion, tempInfo.Status));
            if (DeviceDisconnectEvent != null)
            {
                DeviceDisconnectEvent(this, args);
            }
        }
        #endregion

        #region method
        /// <summary>
        /// Formats as manufacturer followed by the model in brackets; manufacturer A and model B
        /// give "A(B)". It is empty when no device is known.
        /// </summary>
        public string DisplayDevice
        {
            get
            {
                if (deviceInfo != null)
                {
                    return deviceInfo.Manufacture + "(" + deviceInfo.Model + ")";
                }
                else return string.Empty;
            }
        }

        public DeviceBaseInfo GetCurrentInfo()
        {
            return deviceInfo;
        }

        public DeviceStatus GetCurrentState()
        {
            // Before any device has been seen, the stored status is returned.
            return deviceInfo != null ? deviceInfo.Status : deviceStatus;
        }

        /// <summary>
        /// 获取当前的AdbService
        /// </summary>
        /// <returns></returns>
        public AdbService GetCurrentAdbService()
        {
            // Builds a new AdbService each call from the cached device. It is null when none is
            // known.
            if (deviceInfo != null)
            {
                AdbService adbService = new AdbService(deviceInfo);
                return adbService;
            }
            else return null;

        }

        //get the .com.whatsapp media's size
        private long GetMediaSize(string mediaPath)
        {
            // Returns 0 when there is no device, the ADB call fails, the text is empty or
            // unparsable, or it has no G, K or M. Units are checked in the order G, K, M, and the
            // text is cut at the last such letter. For example, "1.5G" gives 1.5*1024^3 =
            // 1610612736 and "200M" gives 209715200.
            long whatsappMediaFileSize = 0;


            if (deviceInfo != null)
            {
                AdbService adbService = new AdbService(deviceInfo);
                string whatsappMediaSize = string.Empty;
                AdbSdkError Error1 = adbService.AdbGetTargetDirectorySize(mediaPath, out whatsappMediaSize);
                if (Error1 == AdbSdkError.SUCCESS)
                {
                    if (!string.IsNullOrEmpty(whatsappMediaSize))
                    {
                        if (whatsappMediaSize.Contains("G"))
                        {
                            whatsappMediaSize = whatsappMediaSize.Remove(whatsappMediaSize.LastIndexOf("G"));
                            double aa = 0;
                            if (double.TryParse(whatsappMediaSize, out aa))
                            {
                                whatsappMediaFileSize = Convert.ToInt64(aa * 1024 * 1024 * 1024);
                            }

                        }
                        else if (whatsappMediaSize.Contains("K"))
                        {
                            whatsappMediaSize = whatsappMediaSize.Remove(whatsappMediaSize.LastIndexOf("K"));
                            double bb = 0;
                            if (double.TryParse(whatsappMediaSize, out bb))
                            {
                                whatsappMediaFileSize = Convert.ToInt64(bb * 1024);
                            }
                        }
                        else if (whatsappMediaSize.Contains("M"))
                        {
                            whatsappMediaSize = whatsappMediaSize.Remove(whatsappMediaSize.LastIndexOf("M"));
                            double cc = 0;
                            if (double.TryParse(whatsappMediaSize, out cc))
                            {
                                whatsappMediaFileSize = Convert.ToInt64((cc * 1024 * 1024));
                            }
                        }

                    }
                }
            }

            return whatsappMediaFileSize;
        }

        //get the .com.whatsapp media's size
        public long GetCurrentWhatsAppMediaSize()
        {
            // Both media locations are measured and added, so whichever one holds data gives the
            // total.
            long whatsappMediaFileSize = GetMediaSize(WhatsappMedia) + GetMediaSize(WhatsappNewMedia);
            if (whatsappMediaFileSize == 0)
            {
                // 10485760 is 10*1024*1024 bytes, used when both measurements give 0.
                whatsappMediaFileSize = 10485760;
            }
            return whatsappMediaFileSize;
        }

        //get the .com.whatsapp Db's size
        public long GetCurrentWhatsAppDbSize()
        {
            // Kept when the ADB call fails or returns empty text.
            long mediaFileSize = 10485760; //10MB
            AdbService adbService = new AdbService(deviceInfo);
            string mediaSize = string.Empty;
            // Unlike GetMediaSize, deviceInfo is not checked here; the AdbService is built from
            // whatever it holds.
            AdbSdkError Error1 = adbService.AdbGetTargetDirectorySize(WhatsappDb, out mediaSize);
            if (Error1 == AdbSdkError.SUCCESS)
            {
                if (!string.IsNullOrEmpty(mediaSize))
                {
                    // Same unit parsing as GetMediaSize. For example, "512K" gives 512*1024 =
                    // 524288.
                    if (mediaSize.Contains("G"))
                    {
                        mediaSize = mediaSize.Remove(mediaSize.LastIndexOf("G"));
                        double aa = 0;
                        if (double.TryParse(mediaSize, out aa))
                        {
                            mediaFileSize = Convert.ToInt64(aa * 1024 * 1024 * 1024);
                        }

                    }
                    else if (mediaSize.Contains("K"))
                    {
                        mediaSize = mediaSize.Remove(mediaSize.LastIndexOf("K"));
                        double bb = 0;
                        if (double.TryParse(mediaSize, out bb))
                        {
                            mediaFileSize = Convert.ToInt64(bb * 1024);
                        }
                    }
                    else if (mediaSize.Contains("M"))
                    {
                        mediaSize = mediaSize.Remove(mediaSize.LastIndexOf("M"));
                        double cc = 0;
                        if (double.TryParse(mediaSize, out cc))
                        {
                            mediaFileSize = Convert.ToInt64((cc * 1024 * 1024));
                        }
                    }
                    else
                    {
                        // Text with no G, K or M gives 0 here, not the 10 MB default that a failed
                        // call keeps.
                        mediaFileSize = Convert.ToInt64(0);
                    }
                }
            }
            return mediaFileSize;
        }
        #endregion
    }
}
