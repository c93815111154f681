/*
 * Outcomes of a key check, with OK first at 0 and Other last at 10.
 */
namespace GoogleDataRecovery.Auth
{
    public enum CheckKeyStatus
    {
        OK,
        ReSendVerifyCode,
        FormatWrong,
        TooLongOrShort,
        Blocked,
        Mismatch,
        TooManyGuesses,
        GuessedTooFast,
        ResetTooSoon,
        Stale,
        Other
    }
}
