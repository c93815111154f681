/*
 * Declares an empty class with no members.
 */
using AndroidProc;
using DataEngineTs;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Manager
{
    public class WeChatTypeManager
    {
    }
}
