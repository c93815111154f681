/*
 * Google Drive WhatsApp data kinds: Message at 0, then nine media kinds.
 */
namespace GoogleDataRecovery.Models
{
    public enum GoogleDriveWhatsAppDataType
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
        VoiceNote
    }
}
