/*
 * Nested enums name the active recovery function and the WeChat backup approach chosen per device.
 */
namespace WeChatDataRecover.Enum
{
    public class Enum
    {
        public enum CurrentFunction
        {
            WeChat,
            WhatsApp,
            None,
        }

        public enum WechatProgrammeType
        {
            Old,
            Downgrade,
            Notsupport,
        }
    }
}
