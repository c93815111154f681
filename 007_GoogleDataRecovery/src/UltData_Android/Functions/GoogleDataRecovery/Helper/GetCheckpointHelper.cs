/*
 * Static properties that let one part of the flow leave a country code and a local number for
 * another part to read; values persist until they are overwritten.
 */
namespace UltData_Android.Functions.GoogleDataRecovery.Helper
{
    public class GetCheckpointHelper
    {
        /// <summary>
        /// 国家编码
        /// </summary>
        public static string CountryCode { get; set; }
        /// <summary>
        /// 电话号码不带国家号
        /// </summary>
        public static string PhoneNumber { get; set; }
    }
}
