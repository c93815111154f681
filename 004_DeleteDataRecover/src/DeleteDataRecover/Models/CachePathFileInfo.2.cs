using AndroidProc;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// Cache中保存的数据信息
    /// </summary>
    public class CachePathFileInfo
    {
        /// <summary>
        /// 缓存文件路径
        /// </summary>
        public string SavePath { get; set; }

        /// <summary>
        /// 缓存文件中文件信息
        /// </summary>
        public AndroidDirectoryInfo SaveFile { get; set; }
    }
}
