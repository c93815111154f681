/*
 * Selectable info categories: UnknownInfoType is -1, then Contacts at 0 through Documents at 5.
 */
namespace WeChatDataRecover.Views
{
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        ContactsInfoType = 0,
        MessagesInfoType,
        PictureInfoType,
        VideoInfoType,
        AudioInfoType,
        DocumentsInfoType,
    }
}
