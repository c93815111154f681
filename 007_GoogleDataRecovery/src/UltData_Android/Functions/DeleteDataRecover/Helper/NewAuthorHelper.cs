/*
 * Holds process-wide static state for the deleted-data recovery flow and maps a category tag to
 * the name used when logging a click.
 */
using DeleteDataRecover.Enums;
using System;

namespace UltData_Android.Functions.DeleteDataRecover.Helper
{
    public class NewAuthorHelper
    {
        public static bool isSuthor_3 { get; set; } = false;
        public static EventHandler<SkipStatus> _eventHandler ;
        public static AndroidVersion _androidVersionu {get;set;}

        /// <summary>
        /// Tags 1 and 2 both give "Messages"; any tag outside 0 to 7, such as 8 or -1, returns
        /// null.
        /// </summary>
        public static string GetClickName(int tag)
        {
            string logName = null;
            switch (tag)
            {
                case 0:
                    logName = "Contacts";
                    break;
                case 1:
                case 2:
                    logName = "Messages";
                    break;
                case 3:
                    logName = "CallHistory";
                    break;
                case 4:
                    logName = "Photos";
                    break;
                case 5:
                    logName = "Videos";
                    break;
                case 6:
                    logName = "Audio";
                    break;
                case 7:
                    logName = "Documents";
                    break;
                default:
                    break;
            }
            return logName;
        }
        /// <summary>
        /// Static, so one selected tag is shared by every caller.
        /// </summary>
        public static int selectedTag { get; set; }
    }
}
