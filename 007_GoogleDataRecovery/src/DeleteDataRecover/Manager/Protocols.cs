/*
 * Packs an id and a limit flag into a message and broadcasts it on the default messenger under the
 * DeviceLimitDialog token.
 */
using AndroidProc;

namespace DeleteDataRecover.Manager
{
    public class IsLimitMessage
    {
        public string Id { get; set; }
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
