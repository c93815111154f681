/*
 * Declares the kinds of selectable information, each with a fixed integer value from -1 to 5.
 */
using System.Windows;
using System.Windows.Controls;
using TS.GlobalTempFolder;
using WeChatDataRecover.Datas.Data;

namespace WeChatDataRecover.Views
{
    public enum SelectedInfoType
    {
        /// <summary>
        /// Set to -1 so it falls outside the 0–5 range of real kinds.
        /// </summary>
        UnknownInfoType = -1,
        ContactsInfoType = 0,
        MessagesInfoType = 1,
        PictureInfoType = 2,
        VideoInfoType = 3,
        AudioInfoType = 4,
        DocumentsInfoType = 5,
    }
}
