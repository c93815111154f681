/*
 * Groups file records into all, deleted and existing lists, each with its own count property.
 */
using System.Collections.Generic;

namespace DeleteDataRecover.Models
{
    public class DataFileClassification
    {
        public List<MoreDataFileInfo> AllDataFileInfos { get; set; }   //所有数据
        /// <summary>
        /// The count is a separate property, not computed from AllDataFileInfos.
        /// </summary>
        public int AllDataFileCount { get; set; }
        public List<MoreDataFileInfo> DeletedDataFileInfos { get; set; }   //已删除数据
        public int DeletedDataFileCount { get; set; }
        public List<MoreDataFileInfo> ExistDataFileInfos { get; set; }   //已存在数据
        public int ExistDataFileCount { get; set; }
    }
}
