/*
 * Groups data file entries into all, deleted and existing lists, each paired with a separate count
 * property.
 */
using System.Collections.Generic;

namespace DeleteDataRecover.Models
{
    /// <summary>
    /// 所有专属数据文件分类
    /// </summary>
    public class DataFileClassification
    {
        public List<MoreDataFileInfo> AllDataFileInfos { get; set; }

        /// <summary>
        /// A plain stored value, not computed from AllDataFileInfos, so whoever fills the list must
        /// set it too.
        /// </summary>
        public int AllDataFileCount { get; set; }

        /// <summary>
        /// 已删除数据
        /// </summary>
        public List<MoreDataFileInfo> DeletedDataFileInfos { get; set; }

        public int DeletedDataFileCount { get; set; }

        /// <summary>
        /// 现存数据
        /// </summary>
        public List<MoreDataFileInfo> ExistDataFileInfos { get; set; }

        public int ExistDataFileCount { get; set; }
    }
}
