using System;

namespace GoogleDataRecovery.Helper
{
    public class TimeFormartHelper
    {
        /// <summary>
        /// Seconds as "mm:ss", or "hh:mm:ss" from one hour on; 75 gives "01:15".
        /// </summary>
        public static string TransIntTimeFormart(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
            return time.TotalHours >= 1 ? string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
    }
}
