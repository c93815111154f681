/*
 * Selection codes with explicit values, -1 for unknown. Their order differs from WABDataType
 * (Audio is 2 here but 7 there), so values cannot be cast between the two enums.
 */
namespace BusinessDataRecovery.Views
{
    /// <summary>
    /// SelectedInfoType
    /// </summary>
    public enum SelectedInfoType
    {
        UnknownInfoType = -1,
        WallPaperInfoType = 0,
        AnimatedGifsInfoType = 1,
        AudioInfoType = 2,
        DocumentsInfoType = 3,
        ImagesInfoType = 4,
        ProfilePhotosInfoType = 5,
        ReplyAttachmentsInfoType = 6,
        StickersInfoType = 7,
        VideoInfoType = 8,
        VoiceNotesInfoType = 9,
    }
}
