/*
 * Message payload carrying an id and whether that id is limited.
 */
namespace WeChatDataRecover.Manager
{
    public class IsLimitMessage
    {
        public string Id { get; set; }

        public bool IsLimit { get; set; }
    }
}
