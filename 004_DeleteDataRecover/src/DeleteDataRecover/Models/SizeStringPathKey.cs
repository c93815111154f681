/*
 * Bundles path, size, time and source values, all stored as plain strings.
 */
namespace DeleteDataRecover.Models
{
    public class SizeStringPathKey
    {
        /// <summary>
        /// 需要添加在文本中, 形成关键字.
        /// </summary>
        public string KeyPath { get; set; }
        public string KeySize { get; set; }
        public string KeyTime { get; set; }
        public string KeySource { get; set; }
    }
}
