/*
 * Models text conversations. MessageInfoJson is the raw shape: a list of MsgInfo records plus
 * recipient strings. Messages is the display model for one conversation and reuses the same
 * MsgInfo list, adding summary fields (name, avatar, time, last message, member count) and a
 * separate list of SelecteMessageDetail rows. MessagesList is a flat list-row shape. Only
 * Messages.IsChecked notifies bound views.
 */
using AppService.Messenger;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// 对应json格式结构体
    /// </summary>
    public class MessageInfoJson
    {
        public List<MsgInfo> Msg { get; set; }

        public List<string> Recipients { get; set; }
    }

    public class MsgInfo
    {
        /// <summary>
        /// Date and Date_sent are raw strings; any ordering or formatting needs parsing first.
        /// </summary>
        public string Date { get; set; }

        public string Date_sent { get; set; }

        public string Message { get; set; }

        public string Number { get; set; }

        public string Status { get; set; }//1发出2接收
    }











    public class SelecteMessageDetail {

        public string MessageContentType { get; set; }
        public string MessageContentText { get; set; }
        public string MessageTime { get; set; }
        /// <summary>
        /// The string and bool forms are two independent properties; nothing here keeps them in
        /// step.
        /// </summary>
        public string MessageIsFromMe { get; set; }
        public bool MessageIsFromMeBol { get; set; }
        public string MessageSendStatus { get; set; }
        public string MessageSendName { get; set; }
        public string MessageSendNameOne { get; set; }
    }
    /// <summary>
    /// 树形递进2、消息中人员 + 聊天记录详情
    /// </summary>
    public class Messages:INotifyPropertyChanged
    {
        private Nullable<bool> isChecked = false;
        public Nullable<bool> IsChecked {
            get { return isChecked; }
            set {
                isChecked = value;
                // Fires on every set, even when the value is unchanged; no other member of
                // Messages notifies.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        //头像=the head image ios,android,ios : imageAssetstream and the number of people
        public string avatar { get; set; }
        //when the message produced the time ios,android,ios : is created the time
        public string time { get; set; }
        /// <summary>
        /// Holds the raw MsgInfo records, while ChatMessageDetail holds display rows; the two lists
        /// are filled separately and are not linked.
        /// </summary>
        public List<MsgInfo> Msg { get; set; }
        public string Name { get; set; }
        //记录集合中最后一条消息内容
        public string LastMsg { get; set; }
        /// <summary>
        /// 联系人数量 = 私聊：1（个体人或组织），群聊：群人数
        /// </summary>
        public string ToMember { get; set; }

        public List<SelecteMessageDetail> ChatMessageDetail { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// 格式1：for the message list to show 
    /// </summary>
    public class MessagesList
    {
        //id
        public int id { get; set; }
        public string avatar { get; set; }
        public string time { get; set; }
        public string msg { get; set; }
        public string type { get; set; }
        /// <summary>
        /// An int here, while the matching Messages.ToMember is a string, so conversion needs
        /// parsing.
        /// </summary>
        public int total { get; set; }
        public string name { get; set; }
    }
}
