/*
 * Single-value enum whose only member, Close, is 0.
 */
namespace UltData_Android.Functions.GoogleDataRecovery.Helper
{
    public enum CodeCheckpoint
    {
        Close
    }
}
