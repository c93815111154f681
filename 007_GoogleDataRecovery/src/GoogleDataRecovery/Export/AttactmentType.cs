/*
 * Exported attachment kinds: None at 0, then nine media kinds.
 */
namespace GoogleDataRecovery.Export
{
    public enum AttactmentType
    {
        None,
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
