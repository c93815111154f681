/*
 * Holds process-wide static state: the current WeChat recovery function, which starts at None, and
 * Ac3PollTriggered, which starts false; instances carry no state.
 */
using System;
using System.Windows.Controls;

namespace UltData_Android
{
    class GlobaLvariable
    {
        public GlobaLvariable()
        {

        }
        //微信存储页用来区分是恢复选中界面还是自动备份界面的全局变量
        public static WeChatDataRecover.Enum.Enum.CurrentFunction CurrentFunction = WeChatDataRecover.Enum.Enum.CurrentFunction.None;
        public static bool Ac3PollTriggered = false;

    }
}
