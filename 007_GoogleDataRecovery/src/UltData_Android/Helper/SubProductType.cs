/*
 * Sub-product kinds: SP_NONE at 0 and one other kind at 1.
 */
namespace UltData_Android.Helper
{
    public enum SubProductType
    {
        SP_NONE,
        SP_4DDIG
    }
}
