/*
 * Sub-product error kinds: none, network, disk space and other, valued 0 to 3.
 */
namespace UltData_Android.Helper
{
    public enum SubProductErrorType
    {
        SPET_None,
        SPET_Network,
        SPET_Diskspace,
        SPET_Other
    }
}
