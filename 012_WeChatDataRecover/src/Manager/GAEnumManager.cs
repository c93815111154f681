/*
 * Holds one timer and a tick counter as static fields shared by the whole process.
 */
using AppService.VVM.Interface;
using System.Timers;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Manager
{
    public class GAEnumManager
    {
        public static Timer GATimerCount;
        public static int TimeCount = 0;
    }
}
