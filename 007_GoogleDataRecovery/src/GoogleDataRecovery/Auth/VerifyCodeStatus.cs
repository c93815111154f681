/*
 * Verification code outcomes; Success is 0 and SecurityCode is last at 9.
 */
namespace GoogleDataRecovery.Auth
{
    public enum VerifyCodeStatus
    {
        Success,
        Stale,
        GuessedTooFast,
        Mismatch,
        Blocked,
        Missing,
        TooManyGuesses,
        OKNew,
        Other,
        SecurityCode
    }
}
