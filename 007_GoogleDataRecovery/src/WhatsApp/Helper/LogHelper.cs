/*
 * Writes log messages in two ways. WriteLog hands them to a named logger from LogManager at Info
 * or Error level, while WriteLogLine appends plain lines to a daily file under the application
 * folder.
 */
using AppService.Component;
using System;
using System.IO;
using System.Text;

namespace WhatsApp.Helper
{
    /// <summary>
    /// 日志助手,请用log4net库替换
    /// </summary>
    public class LogHelper
    {
        public static Action<string, string> WriteLogAction;


        public static Action<string, string, Exception> WriteLogWithExceptionAction;

        /// <summary>
        /// 用新的方式替换
        /// </summary>
        /// <param name="location"></param>
        /// <param name="info"></param>
        public static void WriteLog(string location, string info)
        {
            var log = LogManager.GetLog4logger(location);
            log.Info(info);
        }

        /// <summary>
        /// 用法 请用log4net 库替换
        /// </summary>
        /// <param name="location">日志级别 </param>
        /// <param name="info">讯息</param>
        /// <param name="ex">错误</param>
        public static void WriteLog(string location, string info, Exception ex)
        {
            var log = LogManager.GetLog4logger(location);
            // Same logger lookup as the two-argument overload, but it logs at Error level with the
            // exception attached.
            log.Error(info, ex);
        }

        /// <summary>
        /// 写入日志文件至缓存文件夹
        /// </summary>
        /// <param name="logMessage">日志内容</param>
        public static void WriteLogLine(string logMessage)
        {
            string filepath = string.Empty;
            try
            {
                filepath = System.IO.Path.Combine(new string[] { AppDomain.CurrentDomain.BaseDirectory + "SofewareLog" });
            }
            catch (Exception)
            {
                // If building the folder path fails, or the path comes out empty, logs go to
                // c:\temp.
                filepath = @"c:\temp";
            }
            if (string.IsNullOrEmpty(filepath)) filepath = @"c:\temp";


            // Any IO failure below is swallowed, so logging never throws to the caller and that
            // entry is lost.
            try
            {
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                // One file per day, named from the current date as yyyy_MM_dd.log, so all entries
                // from the same day accumulate in it.
                string path = filepath + "\\" + DateTime.Now.ToString("yyyy_MM_dd") + ".log";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(logMessage);
                // Append mode with Encoding.Unicode writes UTF-16; each entry is the timestamp, a
                // space, the message and a line break.
                StreamWriter sr = new StreamWriter(path, true, System.Text.Encoding.Unicode);
                sr.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + " " + sb.ToString());
                sr.Flush();
                sr.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
