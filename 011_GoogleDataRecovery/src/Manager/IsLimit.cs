/*
 * Defines a message that carries an Id and an IsLimit flag, and a static helper that sends it
 * through the shared Messenger under the "DeviceLimitDialog" token.
 */
using GoogleDataRecovery.Models;


namespace GoogleDataRecovery.Manager
{
    public class IsLimitMessage {
        //指令 如：提示登陆状态： LoginMessageModel ，取下标时要确认该指令是否有使用到
        public string Id { get; set; }// 声明：如  DeviceLimitDialog
        // 条件：数据备份恢复加载连接反馈码 /“登陆中获取正确的版权码提示”。如 1111  判断为真：表示  注册限制  ，反之为无限制。
        public bool IsLimit { get; set; }
    }

    #region //信息协议
    public class Protocols
    {
        public static void SendShowRegisterLimitDialogMessage(IsLimitMessage limite)
        {
            AppService.Messenger.Messenger.Default.Send<IsLimitMessage>(limite, "DeviceLimitDialog");
        }
    }
    #endregion
}
