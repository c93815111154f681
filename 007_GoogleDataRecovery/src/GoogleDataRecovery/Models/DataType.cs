/*
 * Internal data kinds: Backups and Databases at 0 and 1, then nine media kinds.
 */
namespace GoogleDataRecovery.Models
{
    internal enum DataType
    {
        Backups,
        Databases,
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
