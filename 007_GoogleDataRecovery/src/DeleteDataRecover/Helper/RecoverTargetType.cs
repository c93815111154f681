/*
 * Recovery destination, explicitly int-backed, so PC is 0 and Device is 1.
 */
namespace DeleteDataRecover.Helper
{
    public enum RecoverTargetType : int
    {
        PC,
        Device
    }
}
