/*
 * How a scan ended: Finish is 0, Stop is 1, Error is 2.
 */
namespace DeleteDataRecover.Helper
{
    public enum ScanCompleteType
    {
        Finish,
        Stop,
        Error
    }
}
