/*
 * Formats durations and Unix timestamps as display strings. NumberToDuration renders a number of
 * seconds as HH:MM:SS. The timestamp methods accept seconds or milliseconds as text, normalize to
 * milliseconds, and convert from UTC to local time; they differ only in whether seconds are shown.
 */
using System;

namespace DeleteDataRecover.Helper
{
    public class TimeConvertHelper
    {
        #region 将Number类型的时间转换成00:00:00
        //将Number类型的时间转换成00:00:00
        public static string NumberToDuration(int iDuration)
        {
            string sRtn = "";

            // Hours above 23 roll into days, which the output leaves out, e.g. 90061 s is 1 day
            // 01:01:01 and gives 01:01:01.
            TimeSpan ts = new TimeSpan(0, 0, iDuration);

            // For non-negative input exactly one branch applies, and all three give zero-padded
            // HH:MM:SS, e.g. 3725 gives 01:02:05 and 125 gives 00:02:05.
            if (ts.Hours > 0)
            {
                sRtn = String.Format("{0:00}", ts.Hours) + ":" +
                    String.Format("{0:00}", ts.Minutes) + ":" +
                    String.Format("{0:00}", ts.Seconds);
            }
            if (ts.Hours == 0 && ts.Minutes > 0)
            {
                sRtn = "00" + ":" +
                    String.Format("{0:00}", ts.Minutes) + ":" +
                    String.Format("{0:00}", ts.Seconds);
            }
            if (ts.Hours == 0 && ts.Minutes == 0)
            {
             
                sRtn = "00:00:" +
                    String.Format("{0:00}", ts.Seconds);
            }
            return sRtn;
        }
        public static string TimeStampToDateTime(int iTimeStamp)
        {
          // Adds a fixed 978307200 to the input, then formats the sum as text through
          // TimeStampToDatetimeStr.
          return  TimeStampToDatetimeStr((iTimeStamp+ 978307200).ToString());
        }
        #endregion

        /// <summary>
        /// 毫秒级
        /// </summary>
        /// <param name="strTimeStamp"></param>
        /// <returns></returns>
        public static string TimeStampToDatetimeStr(string strTimeStamp)
        {
            try
            {
                // Any fraction is dropped, e.g. "123.45" becomes "123".
                if (strTimeStamp.Contains("."))
                {
                    var mstimeArray = strTimeStamp.Split('.');
                    strTimeStamp = mstimeArray[0];
                }
                // Only exactly ten digits are treated as seconds and padded to milliseconds, e.g.
                // "1000000000" becomes "1000000000000". Other lengths are taken as milliseconds
                // already.
                if(strTimeStamp.Length==10)
                {
                    strTimeStamp = strTimeStamp + "000";
                }
                double mstimestamp = Convert.ToDouble(strTimeStamp);
                DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The epoch is UTC, and the result is shifted to the machine's local time zone
                // before formatting.
                DateTime dateTime = dateTimeStart.AddMilliseconds(mstimestamp).ToLocalTime();
                return dateTime.ToString("yyyy/MM/dd HH:mm");
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 精确到秒
        /// </summary>
        /// <param name="strTimeStamp"></param>
        /// <returns></returns>
        public static string TimeStampToDatetimeStrEx(string strTimeStamp)
        {
            try
            {
                if (strTimeStamp.Contains("."))
                {
                    var mstimeArray = strTimeStamp.Split('.');
                    strTimeStamp = mstimeArray[0];
                }
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp = strTimeStamp + "000";
                }
                double mstimestamp = Convert.ToDouble(strTimeStamp);
                DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dateTime = dateTimeStart.AddMilliseconds(mstimestamp).ToLocalTime();
                return dateTime.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception)
            {

                throw;
            }

        }
    }
}
