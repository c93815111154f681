/*
 * Static flags and events that let separate parts of the recovery flow signal each other without
 * holding references: each method raises its event with a null sender and the given bool. With no
 * subscriber a call does nothing, and because the events are static, handlers stay attached until
 * they are removed.
 */
using System;

namespace UltData_Android.Functions.DeleteDataRecover.Helper
{
    public class LookBuyDialogHelper
    {
        public static bool isFinishRecoveryToDevice = false;

        public static bool IsRecovering = false;

        //是否在拉起来google登录的时候，让用户取消
        public static bool isGetBackCallFlag = false;

        /// <summary>
        /// 手机影响购买弹框出现时间事件
        /// </summary>
        public static event EventHandler<bool> ShowBuyChangedEvent;

        public static void GetRegiestState(bool _isRegiest)
        {
            ShowBuyChangedEvent?.Invoke(null, _isRegiest);
        }

        /// <summary>
        /// 修改手机关闭弹框状态
        /// </summary>
        public static event EventHandler<bool> CloseDevDialogEvent;

        public static void GetCloseState(bool _isClose)
        {
            CloseDevDialogEvent?.Invoke(null, _isClose);
        }

        /// <summary>
        /// 停止到手机恢复
        /// </summary>
        public static event EventHandler<bool> StoptoRecoveryEvent;

        public static void StopToDev(bool _isClose)
        {
            StoptoRecoveryEvent?.Invoke(null, _isClose);
        }


    }
}
