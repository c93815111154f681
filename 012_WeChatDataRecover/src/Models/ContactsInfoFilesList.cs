/*
 * Pairs account text with one contact classification whose three lists are created along with the
 * object, so callers can add to them without null checks.
 */
using System.Collections.Generic;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.Models
{
    public class ContactsInfoFilesList 
    {
        public string AccountInfoStr { get; set; }
        public string AccountInfoTitle { get; set; }
        /// <summary>
        /// 联系人列表        
        /// </summary>
        private DataFileClassification contactsClassList = new DataFileClassification() { DeletedDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), ExistDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), AllDataFileInfos = new List<DataEngineTs.WeChatFileInfo>(), };

        /// <summary>
        /// Getter only: the classification cannot be replaced, only filled, and its count
        /// properties are set separately from the lists.
        /// </summary>
        public DataFileClassification ContactsClassList
        {
            get { return contactsClassList; }
        }
    }
}
