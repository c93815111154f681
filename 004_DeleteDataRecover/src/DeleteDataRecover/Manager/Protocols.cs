/*
 * Broadcasts an IsLimitMessage through the default messenger, tagged with the DeviceLimitDialog
 * token.
 */
using AppService.Messenger;

namespace DeleteDataRecover.Manager
{
    public class Protocols
    {
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send(limite, "DeviceLimitDialog");
        }
    }
}
