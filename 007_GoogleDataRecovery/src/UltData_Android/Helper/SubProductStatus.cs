/*
 * Sub-product states: SP_None 0, SP_Installed 1, SP_Started 2.
 */
namespace UltData_Android.Helper
{
    public enum SubProductStatus
    {
        SP_None,
        SP_Installed,
        SP_Started
    }
}
