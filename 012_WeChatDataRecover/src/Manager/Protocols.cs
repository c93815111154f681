/*
 * Broadcasts an IsLimitMessage through the default messenger under the "DeviceLimitDialog" token,
 * which reaches only receivers registered with that token.
 */
using AppService.Messenger;

namespace WeChatDataRecover.Manager
{
    public class Protocols
    {
       public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send<IsLimitMessage>(limite, "DeviceLimitDialog");
        }
    }
}
