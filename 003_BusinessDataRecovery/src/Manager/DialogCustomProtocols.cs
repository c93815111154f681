/*
 * Declares the message sent when a device goes past its free-use limit, plus a helper that
 * broadcasts it on the default messenger under the "DeviceLimitDialog" token. Only receivers
 * registered for that token and type get it.
 */
using AppService.Messenger;
using TS.UI.Presentations;

namespace BusinessDataRecovery.Manager
{
    public class IsLimitMessage//设备超过免费使用是发送的数据类型
    {
        public string Id { get; set; }//id值为GetRDString("device_over_free_use")
        public bool IsLimit { get; set; }
    }

    /// <summary>
    /// 显示对话框类
    /// </summary>
    public class Protocols
    {
        /// <summary>
        /// 白名单提示发送
        /// </summary>
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send<IsLimitMessage>(limite, "DeviceLimitDialog");
        }
    }
}
