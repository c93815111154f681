/*
 * Broadcasts an IsLimitMessage on the default messenger under the "DeviceLimitDialog" token, for
 * listeners registered on that token.
 */
using AppService.Messenger;

namespace GoogleDataRecovery.Manager
{
    public class Protocols
    {
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send(limite, "DeviceLimitDialog");
        }
    }
}
