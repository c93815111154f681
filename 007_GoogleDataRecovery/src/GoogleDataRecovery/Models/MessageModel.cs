/*
 * Wraps one WhatsApp chat message for display. It copies the message's type and content, keeps the
 * original object, and adds an IsChecked flag that notifies bindings. ConvertToLocalPath points
 * the media path at a local folder.
 */
using System;
using WhatsAppDataAnalyer;
using AppService.Component;
using AppService.Core;
namespace GoogleDataRecovery.Models
{
    public class MessageModel :PropertyChangedBase
    {
        /// <summary>
        /// MsgType and Content are copied once here; later changes to ChatMessage do not update
        /// them.
        /// </summary>
        public MessageModel(ChatMessage chatMessage)
        {
            MsgType = chatMessage.Type;
            Content = chatMessage.Content;
            ChatMessage = chatMessage;
        }

        public ChatMessage ChatMessage { get; set; }
        public string Content { get; set; }
        public ChatMsgType MsgType { get; set; } 

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyOfPropertyChange("IsChecked");
            }
        }

        /// <summary>
        /// 这个函数用于 搜索文本 时替换掉数据库中的图片语音路径
        /// </summary>
        /// <param name="newDir"></param>
        public void ConvertToLocalPath(string newDir)
        {
            var oldPath = ChatMessage.Media_path;
            if (string.IsNullOrEmpty(oldPath)) return;

            // Replaces every occurrence of the prefix, case-sensitively, on the shared ChatMessage
            // object. A second call finds no prefix and changes nothing.
            ChatMessage.Media_path = oldPath.Replace(@"/sdcard/WhatsApp", newDir);
        }
    }

}
