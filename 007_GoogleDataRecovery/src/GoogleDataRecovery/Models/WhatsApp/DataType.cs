/*
 * WhatsApp data kinds: Message at 0, then nine media kinds.
 */
namespace GoogleDataRecovery.Models.WhatsApp
{
    public enum DataType
    {
        Message,
        WallPaper,
        Gif,
        Audio,
        Doc,
        Image,
        ProfilePhoto,
        Stiker,
        Video,
        VoiceNote,
    }
}
