/*
 * Groups item lists into all, deleted and existing sets, each paired with a count. The counts are
 * plain settable values and do not follow the lists automatically, so whoever fills a list must
 * also set its count.
 */
using System.Collections.Generic;

namespace BusinessDataRecovery.Models
{
    public class DataFileClassification
    {

        public List<BusinessDataInfo> AllDataFileInfos { get; set; }

        /// <summary>
        /// AllDataFileInfos的大小
        /// </summary>
        public int AllDataFileCount { get; set; }

        /// <summary>
        /// 删除存储下来的数据
        /// </summary>
        public List<BusinessDataInfo> DeletedDataFileInfos { get; set; }

        /// <summary>
        /// DeletedDataFileInfos的大小
        /// </summary>
        public int DeletedDataFileCount { get; set; }
        /// <summary>
        ///  存在的数据
        /// </summary>
        public List<BusinessDataInfo> ExistDataFileInfos { get; set; }

        /// <summary>
        /// ExistDataFileInfos的大小
        /// </summary>
        public int ExistDataFileCount { get; set; }
    }
}
