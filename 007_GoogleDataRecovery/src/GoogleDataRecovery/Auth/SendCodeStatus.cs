/*
 * Send-code outcomes, SendoK at 0 through Other at 14; SendStatus repeats these names in order, so
 * the values match.
 */
namespace GoogleDataRecovery.Auth
{
    public enum SendCodeStatus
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
