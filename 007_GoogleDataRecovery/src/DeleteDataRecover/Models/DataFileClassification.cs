/*
 * Splits MoreDataFileInfo items into all, deleted and existing lists, each with its own count
 * property that is set separately from its list.
 */
using System.Collections.Generic;

namespace DeleteDataRecover.Models
{
    public class DataFileClassification
    {
        public List<MoreDataFileInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }

        public List<MoreDataFileInfo> DeletedDataFileInfos { get; set; }
        public int DeletedDataFileCount { get; set; }

        public List<MoreDataFileInfo> ExistDataFileInfos { get; set; }
        public int ExistDataFileCount { get; set; }
    }
}
