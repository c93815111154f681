/*
 * Per-device record of a key, an identifier, a hash and WeChat JSON text, all kept as plain
 * strings.
 */
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    public class SaveDevicePathInfo 
    {
        public string DeviceKey { get; set; }
        public string DeviceUni { get; set; }
        public string DeviceMd5 { get; set; }
        public string WeChatJson { get; set; }
    }
}
