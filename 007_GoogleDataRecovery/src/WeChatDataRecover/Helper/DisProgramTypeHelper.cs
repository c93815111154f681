/*
 * Keeps one process-wide static flag that records whether the last programme type passed in was
 * Downgrade, so other code can query it later without holding the type itself.
 */
using System;
using WeChatDataRecover.Enum;

namespace WeChatDataRecover.Helper
{
    public class DisProgramTypeHelper
    {
        private Enum.Enum.WechatProgrammeType wechatProgrammeType = WeChatDataRecover.Enum.Enum.WechatProgrammeType.Notsupport;
        
        private static bool isRemark = false;

        /// <summary>
        /// 记录方案方式
        /// </summary>
        /// <param name="wechatProType"></param>
        public static void RecordProgramType(Enum.Enum.WechatProgrammeType wechatProType)
        {
            // Only Downgrade sets the flag. Every other value, Notsupport included, clears it, so
            // the latest call wins.
            if (wechatProType == Enum.Enum.WechatProgrammeType.Downgrade)
            {
                isRemark = true;
            }
            else
                isRemark = false;
        }
        public static bool IsGetProgrammeType()
        {
            return isRemark;
        }
    }
}
