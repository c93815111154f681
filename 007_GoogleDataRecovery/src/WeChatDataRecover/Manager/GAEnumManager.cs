/*
 * Shared static timer fields, plus a limit payload that Protocols broadcasts through the messenger
 * under the "DeviceLimitDialog" token.
 */
using AppService.Messenger;

namespace WeChatDataRecover.Manager
{
    public class GAEnumManager
    {
        public static System.Timers.Timer GATimerCount;
        public static int TimeCount = 0;

    }

    public class IsLimitMessage
    {
        public string Id { get; set; }
        public bool IsLimit { get; set; }
    }

    public class Protocols
    {
        /// <summary>
        /// Only receivers registered for IsLimitMessage under that same token get the payload.
        /// </summary>
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send<IsLimitMessage>(limite, "DeviceLimitDialog");
        }
    }

    public class WeChatTypeManager
    {
    }
}
