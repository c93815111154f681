/*
 * Same shape as the contact list holder, for conversations: account text plus one classification
 * whose lists exist from construction and whose instance the read-only property cannot replace.
 */
using System.Collections.Generic;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    public class MessageInfoFilesList 
    {
        public string AccountInfoStr { get; set; }
        public string AccountInfoTitle { get; set; }
  
        private DataFileClassification messageClassList = new DataFileClassification() { DeletedDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), ExistDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), AllDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), }; //会话列表              
        public DataFileClassification MessageClassList
        {
            get { return messageClassList; }
        }
    }
}
