/*
 * Groups file entries into all, deleted and existing lists. Each list has its own count, which is
 * a separately settable value rather than one derived from the list; the lists stay null unless
 * whoever creates the object sets them.
 */
using DataEngineTs;
using System.Collections.Generic;

namespace WeChatDataRecover.Models
{
    public class DataFileClassification 
    {
      
        public List<WeChatFileInfo> AllDataFileInfos { get; set; }
        public int AllDataFileCount { get; set; }
        public List<WeChatFileInfo> DeletedDataFileInfos { get; set; }
        public int DeletedDataFileCount { get; set; }
        public List<WeChatFileInfo> ExistDataFileInfos { get; set; }
        public int ExistDataFileCount { get; set; }
        
    }
}
