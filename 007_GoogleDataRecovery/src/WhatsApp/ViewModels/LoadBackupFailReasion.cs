namespace WhatsApp.ViewModels
{
    public enum LoadBackupFailReasion
    {
        /// <summary>
        /// None is 0, the default when the reason is unknown.
        /// </summary>
        None,//未知原因
        NoDatabase,//没有数据库
        NotEnoughDisk,//磁盘空间不足
        DeviceDisconnect//设备断开
    }
}
