/*
 * Splits items into all, deleted and existing lists. Each count is a separate property rather than
 * being derived from its list, so whoever fills them must keep counts and lists in step.
 */
using System.Collections.Generic;

namespace BusinessDataRecovery.Models
{
    public class DataFileClassification
    {
        public List<BusinessDataInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
        public List<BusinessDataInfo> DeletedDataFileInfos { get; set; }
        public int DeletedDataFileCount { get; set; }
        public List<BusinessDataInfo> ExistDataFileInfos { get; set; }
        public int ExistDataFileCount { get; set; }
    }
}
