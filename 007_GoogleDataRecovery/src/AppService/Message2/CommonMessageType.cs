namespace AppService.Message2
{
    /// <summary>
    /// 公共消息枚举类
    /// </summary>
    public enum CommonMessageType
    {
        /// <summary>
        /// 主界面禁用消息
        /// </summary>
        HomeEnableMessage,


    }
}
