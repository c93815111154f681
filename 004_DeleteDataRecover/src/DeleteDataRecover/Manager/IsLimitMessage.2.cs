/*
 * Holds a device's authorization state (an id and a limit flag) and sends it through the default
 * messenger under the "DeviceLimitDialog" token.
 */
using AppService.Messenger;

namespace DeleteDataRecover.Manager
{
    /// <summary>
    /// 设备授权信息
    /// </summary>
    public class IsLimitMessage
    {
        /// <summary>
        /// 设备授权ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 授权信息
        /// </summary>
        public bool IsLimit { get; set; }
    }

    /// <summary>
    /// 协议
    /// </summary>
    public class Protocols
    {
        #region 通用模块

        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            // Delivery is keyed by both the IsLimitMessage type argument and this exact token
            // string.
            Messenger.Default.Send<IsLimitMessage>(limite, "DeviceLimitDialog");
        }

        #endregion
    }
}
