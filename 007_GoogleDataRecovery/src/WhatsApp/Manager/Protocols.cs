/*
 * Sends an IsLimitMessage through the default Messenger under the "DeviceLimitDialog" token, to
 * recipients registered for that token.
 */
using AppService.Messenger;
namespace WhatsApp.Manager
{
    public class Protocols
    {
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            Messenger.Default.Send(limite, "DeviceLimitDialog");
        }
    }
}
