/*
 * Plain data holders: a save path, a device record with four string fields, and ViewShowType,
 * which has no members.
 */
using GoogleDataRecovery.Manager;
using log4net;
using Newtonsoft.Json;
using System.Windows;

namespace GoogleDataRecovery.Models
{
    public class SaveFilePath
    {
        public string SavePath { get; set; }
    }

    public class SaveDevicePathInfo
    {
        public string DeviceKey { get; set; }
        public string DeviceUni { get; set; }
        public string DeviceMd5 { get; set; }
        public string WeChatJson { get; set; }

    }

    public class ViewShowType
    {
    }
}
