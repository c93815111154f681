/*
 * Static helpers and shared flags: the account text is kept in config/account.txt beside the
 * application, and single values are escaped for CSV cells.
 */
using System;
using System.IO;
using System.Text;

namespace GoogleDataRecovery.Helper
{
    public class TempInfoHelper
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("SavePathHelper");
        /// <summary>
        /// The config folder is created when writing if it is absent.
        /// </summary>
        public static string TxtPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "account.txt"); // save account info

        public static string ReadTxtToAccount()
        {
            try
            {
                string account = string.Empty;
                // A missing file reads as an empty string, while a read error returns null after
                // logging, so callers can get either empty value.
                if(File.Exists(TxtPath))
                {
                    account = File.ReadAllText(TxtPath, Encoding.UTF8);
                }

                return account;
            }
            catch(Exception ex)
            {
                logger.Error("ReadTxtToAccount Exception===>" + ex.ToString());

                return null;
            }
        }

        public static void WriteTxtToAccount(string content)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TxtPath));
                if (!File.Exists(TxtPath))
                {
                    File.Create(TxtPath).Close();
                }

                File.WriteAllText(TxtPath, content, Encoding.UTF8);
            }
            catch(Exception ex)
            {
                logger.Error("WriteTxtToAccount Exception===>" + ex.ToString());
                // The retry runs outside any try, so a second failure propagates to the caller.
                File.WriteAllText(TxtPath, content, Encoding.UTF8);
            }            
        }

        /// <summary>
        /// Returns null for null or empty input. A value containing a quote has its quotes doubled
        /// and is wrapped, e.g. a"b becomes "a""b"; a value with a comma or newline is only
        /// wrapped, e.g. a,b becomes "a,b".
        /// </summary>
        public static string WriteCellToCSV(string src)
        {
            string target = null;
            if (!string.IsNullOrEmpty(src))
            {
                if (src.Contains("\""))
                {
                    target = string.Format("\"{0}\"", src.Replace("\"", "\"\""));
                }
                else if (src.Contains(",") || src.Contains("\n"))
                {
                    target = string.Format("\"{0}\"", src);
                }
                else
                {
                    target = src;
                }
            }

            return target;
        }

        public static string accountKey = string.Empty;

        public static bool isHistoryGoPage = false;
        public static bool isBackPageHis = false;
    }
}
