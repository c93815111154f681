/*
 * Holds path, size, time and source keys, all kept as strings rather than parsed values.
 */
namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 数据库大小路径Key值
    /// </summary>
    public class SizeStringPathKey
    {
        public string KeyPath { get; set; }
        public string KeySize { get; set; }
        public string KeyTime { get; set; }
        public string KeySource { get; set; }
    }
}
