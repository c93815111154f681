/*
 * Ten WAB media categories, from wallpaper to video, numbered 0 to 9 in the order they are
 * declared.
 */
namespace BusinessDataRecovery.ViewModels
{
    internal enum WABDataType
    {
        WallPaper,
        AnimatedGifs,
        Images,
        ProfilePhotos,
        Stickers,
        QuickReplyAttachments,
        Documents,
        Audio,
        VoiceNotes,
        Video
    }
}
