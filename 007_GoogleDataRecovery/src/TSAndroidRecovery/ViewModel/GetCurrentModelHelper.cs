/*
 * Static values any code can read or set: a pull count and model name.
 */
namespace DeleteDataRecover.Helper
{
    public static class GetCurrentModelHelper
    {
        public static int pullCounts { get; set; }

        public static string currentModelName="DeviceModel";
    }
}
