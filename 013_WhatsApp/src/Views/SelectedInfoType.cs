/*
 * Numbers the kinds of selectable info, from sessions to attachment children. UnknownInfoType is
 * -1, so default(SelectedInfoType), 0, is SessionInfoType, not unknown.
 */
namespace WhatsApp.Views
{
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        SessionInfoType = 0,
        WallPaperInfoType = 1,
        AnimatedGifsInfoType = 2,
        AudioInfoType = 3,
        DocumentsInfoType = 4,
        ImagesInfoType = 5,
        ProfilePhotosInfoType = 6,
        StickersInfoType = 7,
        VideoInfoType = 8,
        VoiceNotesInfoType = 9,
        AttachmentFolderInfoType = 10,
        AttachmentChildrenInfo = 11
    }
}
