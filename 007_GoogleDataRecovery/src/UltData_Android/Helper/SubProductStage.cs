/*
 * Sub-product stages, from SP_None at 0 through SP_Error at 4.
 */
namespace UltData_Android.Helper
{
    public enum SubProductStage
    {
        SP_None,
        SP_Init,
        SP_Download,
        SP_Start,
        SP_Error
    }
}
