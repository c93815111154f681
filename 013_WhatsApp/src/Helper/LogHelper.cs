/*
 * Writes log entries in two ways. One is through a LogManager logger named by location, at Info
 * level, or at Error level with an exception. The other appends a timestamped line to one UTF-16
 * file per day under the application's base directory.
 */
using System;
using System.IO;
using System.Text;

using AppService.Component;

namespace WhatsApp.Helper
{
    public class LogHelper
    {
        public static Action<string, string> WriteLogAction;
        public static Action<string, string, Exception> WriteLogWithExceptionAction;

        public static void WriteLog(string location, string info)
        {
            LogManager.GetLog4logger(location).Info(info);
        }

        public static void WriteLog(string location, string info, Exception ex)
        {
            LogManager.GetLog4logger(location).Error(info, ex);
        }

        public static void WriteLogLine(string logMessage)
        {
            string s_path = String.Empty;

            try
            {
                // With one argument, Path.Combine returns the concatenated string as is, so the
                // folder is BaseDirectory followed directly by SofewareLog.
                s_path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory + @"SofewareLog");
            }
            catch (Exception)
            {
                s_path = @"c:\temp";
            }

            if (string.IsNullOrEmpty(s_path))
            {
                s_path = @"c:\temp";
            }


            try
            {
                if (!Directory.Exists(s_path))
                {
                    Directory.CreateDirectory(s_path);
                }

                // The file name comes from the current local date in year_month_day form, so each
                // day gets its own file.
                string filepath = s_path + @"\" + DateTime.Now.ToString("yyyy_MM_dd") + ".log";

                StringBuilder sb = new StringBuilder();
                sb.AppendLine(logMessage);
                // The file opens in append mode, so repeated calls on one day add to the same
                // file.
                StreamWriter sw = new StreamWriter(filepath, true, Encoding.Unicode);
                sw.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + " " + sb.ToString());
                sw.Flush();
                sw.Close();
            }
            catch(Exception)
            {
            }
        }
    }
}
