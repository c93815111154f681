/*
 * Selectable WhatsApp info categories: UnknownInfoType is -1 and SessionInfoType is 0, then
 * attachment kinds and folders count up to AttachmentChildrenInfo at 11.
 */
namespace WhatsApp.Views
{
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        SessionInfoType = 0,
        WallPaperInfoType,
        AnimatedGifsInfoType,
        AudioInfoType,
        DocumentsInfoType,
        ImagesInfoType,
        ProfilePhotosInfoType,
        StickersInfoType,
        VideoInfoType,
        VoiceNotesInfoType,
        AttachmentFolderInfoType,
        AttachmentChildrenInfo
    }
}
