/*
 * Verification states: Normal 0, IsVerify 1, VerifyFailed 2, VerifySuccess 3.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum VerifyState
    {
        Normal,
        IsVerify,
        VerifyFailed,
        VerifySuccess
    }
}
