/*
 * Contract for chat items that produce an Element.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public interface IChatElement
    {
        Element GetElement();
    }
}
