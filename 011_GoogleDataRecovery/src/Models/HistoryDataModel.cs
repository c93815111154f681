namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// One stored backup record: account, creation time, size, path and whether it is listed.
    /// </summary>
    public class HistoryDataModel
    {
        /// <summary>
        /// 账户名
        /// </summary>
        public string AccoutName
        {
            get;
            set;
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string BackupTime
        {
            get;
            set;
        }
        /// <summary>
        /// 备份大小
        /// </summary>
        public long BackupSize
        {
            get;
            set;
        }
        /// <summary>
        /// 备份路径
        /// </summary>
        public string BackupPath
        {
            get;
            set;
        }

        /// <summary>
        /// 是否该路径可显示
        /// </summary>
        public bool BackupShow
        {
            get;
            set;
        }
    }
}
