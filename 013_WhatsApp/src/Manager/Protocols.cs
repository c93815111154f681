/*
 * Publishes an IsLimitMessage through the default messenger under the "DeviceLimitDialog" token,
 * reaching only receivers registered with that token.
 */
using System;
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
    public class IsLimitMessage
    {
        public string Id { get; set; }
        public Boolean IsLimit { get; set; }
    }
}
