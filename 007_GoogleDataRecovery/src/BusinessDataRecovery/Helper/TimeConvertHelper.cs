/*
 * Static formatting helpers for durations and timestamps. One turns a count of seconds into
 * HH:mm:ss text. The others turn a numeric timestamp string into local date-time text.
 * TimeStampToDateTime adds a fixed offset in seconds to its input and then reuses the string-based
 * path.
 */
using System;
using System.Linq;
using System.Windows;

namespace BusinessDataRecovery.Helper
{
    public class TimeConvertHelper
    {
        public static string NumberToDuration(int iDuration)
        {
            string Result = "";
            // Only the hours, minutes and seconds components are printed, so days drop out: 3725
            // gives "01:02:05" but 90000 gives "01:00:00".
            TimeSpan ts = new TimeSpan(0, 0, iDuration);
            if (ts.Hours > 0)
            {
                Result = string.Format("{0:00}", ts.Hours) + ":" + string.Format("{0:00}", ts.Minutes) + ":" + string.Format("{0:00}", ts.Seconds);
            }

            if (ts.Hours == 0 && ts.Minutes > 0)
            {
                Result = "00" + ":" + string.Format("{0:00}", ts.Minutes) + ":" + string.Format("{0:00}", ts.Seconds);
            }

            if (ts.Hours == 0 && ts.Minutes == 0)
            {
                Result = "00:00:" + string.Format("{0:00}", ts.Seconds);
            }

            return Result;
        }

        public static String TimeStampToDateTime(int iTimeStamp)
        {
            // The offset is added in int arithmetic, and the resulting text then follows the
            // ten-digit rule below.
            return TimeStampToDatetimeStr((iTimeStamp + 978307200).ToString());
        }

        public static String TimeStampToDatetimeStr(string strTimeStamp)
        {
            try
            {
                // The fractional part is cut off, so "1600000000.75" becomes "1600000000".
                if (strTimeStamp.Contains("."))
                {
                    var timestamparr = strTimeStamp.Split('.');
                    strTimeStamp = timestamparr[0];
                }
                // A ten-digit value is read as seconds and scaled to milliseconds; a value of any
                // other length is read as milliseconds already.
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp += "000";
                }
                double TimeStampForDouble = Convert.ToDouble(strTimeStamp);
                DateTime datetimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The epoch is UTC, and the result is converted to the machine's local time zone.
                DateTime dt = datetimeStart.AddMilliseconds(TimeStampForDouble).ToLocalTime();
                return dt.ToString("yyyy/MM/dd HH:mm");
            }
            catch (Exception)
            {
                // Failures such as null input or non-numeric text reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Same steps as TimeStampToDatetimeStr, but the output also includes seconds.
        /// </summary>
        public static String TimeStampToDatetimeStrEx(string strTimeStamp)
        {
            try
            {
                if (strTimeStamp.Contains("."))
                {
                    var timestamparr = strTimeStamp.Split('.');
                    strTimeStamp = timestamparr[0];
                }
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp += "000";
                }
                double TimeStampForDouble = Convert.ToDouble(strTimeStamp);
                DateTime datetimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dt = datetimeStart.AddMilliseconds(TimeStampForDouble).ToLocalTime();
                return dt.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
