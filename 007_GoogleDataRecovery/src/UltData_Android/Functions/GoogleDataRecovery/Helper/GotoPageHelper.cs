/*
 * Static record of the current page, which starts at PageType.Null.
 */
using UltData_Android.Functions.GoogleDataRecovery.Enum;

namespace UltData_Android.Functions.GoogleDataRecovery.Helper
{
    public class GotoPageHelper
    {
        public static PageType CurrentpageType = PageType.Null;
    }
}
