/*
 * Payload with an id and a limit flag, sent by Protocols.SendShowRegisterLimitDialogMessage.
 */
namespace WhatsApp.Manager
{
    public class IsLimitMessage
    {
        public string Id { get; set; }
        public bool IsLimit { get; set; }
    }
}
