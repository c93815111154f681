/*
 * Defines a message carrying a sender id and a limit flag. It is sent through the default
 * messenger under the "DeviceLimitDialog" token, so any listener registered for that token
 * receives it.
 */
using AppService.Messenger;

namespace BusinessDataRecovery.Manager
{
    public class IsLimitMessage
    {
        /// <summary>
        /// SenderId
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// try to restore times Unlimited
        /// </summary>
        public bool IsLimit { get; set; }
    }
    public class Protocols
    {
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            AppService.Messenger.Messenger.Default.Send(limite, "DeviceLimitDialog");
        }
    }

}
