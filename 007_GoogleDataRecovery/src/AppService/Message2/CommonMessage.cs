namespace AppService.Message2
{
    /// <summary>
    /// 公共消息业务类
    /// </summary>
    public static class CommonMessage
    {
        /// <summary>
        /// 发送Home有效消息
        /// </summary>
        /// <param name="isEnable"></param>
        public static void SendHomeEnableMessage(bool isEnable)
        {
        }

    }
};
