/*
 * Holds static state shared across the process: the path of a UTF-8 account text file with read
 * and write helpers, several boolean flags, and four download counters that
 * DownCountsInitialization resets together. It also offers one routine that quotes a value for a
 * CSV cell. All members are static, so every value lasts for the life of the process and is seen
 * by every caller.
 */
using System;
using System.IO;
using System.Text;
using log4net;

namespace GoogleDataRecovery.Helper
{
	public class TempInfoHelper
	{
        /// <summary>
        /// Resolved against the application base directory, not the working directory. The config
        /// folder is created when writing if it is absent.
        /// </summary>
        public static string TxtPath = System.IO.Path.Combine((System.AppDomain.CurrentDomain.BaseDirectory),
                                                   @"config\account.txt");
        public static string accountKey = string.Empty;
        public static bool isHistoryGoPage = false;
        public static bool isBackPageHis = false;

		/// <summary>
		/// Resets only the four download counters. isOverInitialization and the other flags keep
		/// their values.
		/// </summary>
		public static void DownCountsInitialization()
		{
                TempInfoHelper.onLineDownCount = 0;
                TempInfoHelper.onLineDownSuccCount = 0;
                TempInfoHelper.DownEdgeCount = 0;
				TempInfoHelper.DownInstallSuccCount = 0;
		}

		/// <summary>
		/// Returns string.Empty when the file is absent and null when reading throws. Callers must
		/// handle both results.
		/// </summary>
		public static string ReadTxtToAccount()
		{
			try
			{
				string result = string.Empty;
				bool flag = System.IO.File.Exists(TempInfoHelper.TxtPath);
				if (flag)
				{
					result = System.IO.File.ReadAllText(TempInfoHelper.TxtPath, Encoding.UTF8);
				}
				return result;
			}
			catch (Exception ex)
			{
                TempInfoHelper.logger.Error("ReadTxtToAccount Exception===>" + ex.ToString());
				return null;
			}
		}

		public static void WriteTxtToAccount(string content)
		{
			try
			{
				// The config folder is created first so the create and write below work on a fresh
				// install. CreateDirectory does nothing if the folder already exists.
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(TempInfoHelper.TxtPath));
				bool flag = !System.IO.File.Exists(TempInfoHelper.TxtPath);
				if (flag)
				{
					FileStream fileStream = System.IO.File.Create(TempInfoHelper.TxtPath);
					fileStream.Close();
				}
                System.IO.File.WriteAllText(TempInfoHelper.TxtPath, content, Encoding.UTF8);
			}
			catch (Exception ex)
			{
                TempInfoHelper.logger.Error("WriteTxtToAccount Exception===>" + ex.ToString());
                // The catch logs the error and makes one more write attempt. An exception from
                // that attempt is not caught here and reaches the caller.
                System.IO.File.WriteAllText(TempInfoHelper.TxtPath, content, Encoding.UTF8);
			}
		}

		/// <summary>
		/// Returns null, not an empty string, for null or empty input. Text with a quote is wrapped
		/// and its quotes doubled, so a"b becomes "a""b". Text with a comma or newline but no quote
		/// is only wrapped, and anything else is returned as it is.
		/// </summary>
		public static string WriteCellToCSV(string src)
		{
			string result = null;
			bool flag = string.IsNullOrEmpty(src);
			if (!flag)
			{
				bool flag2 = src.Contains("\"");
				if (flag2)
				{
					result = string.Format("\"{0}\"", src.Replace("\"", "\"\""));
				}
				else
				{
					bool flag3 = src.Contains(",") || src.Contains("\n");
					if (flag3)
					{
						result = string.Format("\"{0}\"", src);
					}
					else
					{
						result = src;
					}
				}
			}
			return result;
		}

		private static log4net.ILog logger = LogManager.GetLogger("SavePathHelper");

		public static int onLineDownCount = 0;

		public static int onLineDownSuccCount = 0;

		public static int DownEdgeCount = 0;
		public static int DownInstallSuccCount = 0;
		public static bool isOverInitialization = true;
	}
}
