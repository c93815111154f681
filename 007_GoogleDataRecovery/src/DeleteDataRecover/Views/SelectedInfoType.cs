/*
 * Selectable info categories. UnknownInfoType is -1, outside the 0-based run that ends at
 * DocumentsInfoType = 7.
 */
namespace DeleteDataRecover.Views
{
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        ContactsInfoType = 0,
        MessagesInfoType,
        MessagesAttachType,
        CallHistoryInfoType,
        PictureInfoType,
        VideoInfoType,
        AudioInfoType,
        DocumentsInfoType,
    }
}
