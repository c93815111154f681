/*
 * Enumerates common message types; HomeEnableMessage is the only member.
 */
namespace AppService.Message
{
    public enum CommonMessageType
    {
        HomeEnableMessage
    }
}
