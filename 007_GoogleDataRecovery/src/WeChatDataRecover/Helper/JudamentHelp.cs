/*
 * Holds one public static flag shared across the app, false at start.
 */
namespace WeChatDataRecover.Helper
{
    public class JudamentHelp
    {
        public static bool _isClickCloseButt = false;
    }
}
