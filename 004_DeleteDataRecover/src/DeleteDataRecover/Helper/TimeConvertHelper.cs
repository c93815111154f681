/*
 * Formats durations in seconds and epoch timestamps as display strings. TimeStampToDateTime adds a
 * fixed offset of 978307200 seconds to an int, then passes the sum on to TimeStampToDatetimeStr as
 * text.
 */
using System;
using System.Linq;

namespace DeleteDataRecover.Helper
{
    /// <summary>
    /// 时间转换类
    /// </summary>
    public class TimeConvertHelper
    {
        /// <summary>
        /// 将秒转为时分秒。
        /// </summary>
        public static string NumberToDuration(int iDuration)
        {
            string result = "";
            // Worked values: 3725 gives "01:02:05", 65 gives "00:01:05", and 5 gives "00:00:05";
            // exactly one of the three branches applies to non-negative input.
            TimeSpan ts = new TimeSpan(0,0,iDuration);
            if (ts.Hours > 0)
            {
                result = String.Format("{0:00}", ts.Hours) + ":" + String.Format("{0:00}", ts.Minutes) + ":" + String.Format("{0:00}", ts.Seconds);
            }
            if (ts.Hours == 0 && ts.Minutes > 0)
            {
                result = "00:" + String.Format("{0:00}", ts.Minutes) + ":" + String.Format("{0:00}", ts.Seconds);
            }
            if (ts.Hours == 0 && ts.Minutes == 0)
            {
                result = "00:00:" + String.Format("{0:00}", ts.Seconds);
            }
            return result;
        }

        public static string TimeStampToDateTime(int iTimeStamp)
        {
            // The sum uses int arithmetic, so inputs must stay at or below 1169176447 for it to
            // fit.
            return TimeStampToDatetimeStr((iTimeStamp + 978307200).ToString());
        }
        /// <summary>
        /// 按一定的格式将秒显示
        /// </summary>
        public static string TimeStampToDatetimeStr(string strTimeStamp)
        {
            try
            {
                // Any fraction is dropped, so "1600000000.5" becomes "1600000000". A 10-digit
                // value is treated as seconds and gets "000" appended to become milliseconds.
                // Values of any other length are read as milliseconds already, so a 9-digit
                // seconds value would land in January 1970.
                if (strTimeStamp.Contains("."))
                {
                    strTimeStamp = strTimeStamp.Split('.')[0];
                }
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp += "000";
                }
                double dblTimestamp = Convert.ToDouble(strTimeStamp);
                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dt = origin.AddMilliseconds(dblTimestamp).ToLocalTime();
                // The time is shown in local time, and in a .NET custom format "/" is replaced by
                // the current culture's date separator.
                return dt.ToString("yyyy/MM/dd HH:mm");
            }
            catch (Exception)
            {
                // Errors go to the caller unchanged: null input raises NullReferenceException, and
                // non-numeric text raises FormatException.
                throw;
            }
        }
        /// <summary>
        /// Same conversion as TimeStampToDatetimeStr, with seconds added to the output format.
        /// </summary>
        public static string TimeStampToDatetimeStrEx(string strTimeStamp)
        {
            try
            {
                if (strTimeStamp.Contains("."))
                {
                    strTimeStamp = strTimeStamp.Split('.')[0];
                }
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp += "000";
                }
                double dblTimestamp = Convert.ToDouble(strTimeStamp);
                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dt = origin.AddMilliseconds(dblTimestamp).ToLocalTime();
                return dt.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
