namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 数据源信息存储结构
    /// </summary>
    public class SizeStringPathKey
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string KeyPath { get; set; }

        /// <summary>
        /// 数据大小
        /// </summary>
        public string KeySize { get; set; }

        /// <summary>
        /// 文件创建时间
        /// </summary>
        public string KeyTime { get; set; }

        /// <summary>
        /// 数据源
        /// </summary>
        public string KeySource { get; set; }
    }
}
