/*
 * Skip outcomes: Cancel 0, Skip 1, StopScan 2, with None last at 3.
 */
namespace UltData_Android.Functions.DeleteDataRecover.Helper
{
    public enum SkipStatus
    {
        Cancel,
        Skip,
        StopScan,
        None
    }
}
