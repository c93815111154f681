/*
 * Repeats SendCodeStatus member for member, so each name has the same value here; for example,
 * Other is 14.
 */
namespace GoogleDataRecovery.Auth
{
    public enum SendStatus
    {


        SendoK,
        SendTooRecent,
        TemporarilyUnavailable,
        Mismatch,
        Blocked,
        NoRoutes,
        NextMethod,
        ProviderUnroutable,
        ProviderTimeout,
        OldVersion,
        TooMany,
        TooManyGuesses,
        SecurityCode,
        CodeCheckpoint,
        Other
    }
}
