/*
 * Names list types for selection screens, with -1 for an unknown type.
 */
namespace DeleteDataRecover.Views
{
    /// <summary>
    /// 选择界面的列表类型
    /// </summary>
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        ContactsInfoType = 0,
        /// <summary>
        /// Later values count up from zero, so DocumentsInfoType equals 7.
        /// </summary>
        MessagesInfoType,
        MessagesAttachType,
        CallHistoryInfoType,
        PictureInfoType,
        VideoInfoType,
        AudioInfoType,
        DocumentsInfoType
    }
}
