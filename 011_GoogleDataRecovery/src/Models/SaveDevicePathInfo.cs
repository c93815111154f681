/*
 * Four plain string properties grouped for one saved device record, with no logic.
 */
namespace GoogleDataRecovery.Models
{
    public class SaveDevicePathInfo
    {
        public string DeviceKey { get; set; }

        public string DeviceUni { get; set; }

        public string DeviceMd5 { get; set; }

        public string WeChatJson { get; set; }
    }
}
