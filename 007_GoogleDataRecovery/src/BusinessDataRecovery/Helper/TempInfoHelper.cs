/*
 * Manages the app's working folder on the fixed drive with the most free space, deletes folders
 * through the command shell, and escapes text for CSV cells. The two path fields are computed
 * once, when the class is first used. DelectCacheFile may repoint them to a "_new" folder if
 * cleanup throws, so values read before cleanup can differ from those read after. deviceSeril is
 * shared state that the start view model compares to decide whether to rebuild its ADB service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TS.UI;

namespace BusinessDataRecovery.Helper
{
    public class TempInfoHelper
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("SavePathHelper");

        /// <summary>
        /// If no fixed drive qualifies, GetHardDiskLargestFreeSpace returns an empty string and
        /// these become relative paths.
        /// </summary>
        public static string TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business");
        public static string AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business", "Temp");
        public static string deviceSeril = string.Empty;

        /// <summary>
        /// Deletes the folder, then deletes any leftover "_new" folder. If the folder survived, it
        /// is moved to "_new" and deleted there. If anything throws, both path fields switch to the
        /// "_new" folder and any existing one is deleted, so later work uses that location.
        /// </summary>
        public static void DelectCacheFile()
        {
            try
            {
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error(" gDelectCacheFile===>1Delect");
                    CmdDelDir(TempSavePath);
                }
                string newPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new");
                if (Directory.Exists(newPath))
                {
                    logger.Error("DelectCacheFile===>2Delect");
                    CmdDelDir(newPath);
                }
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>3Move");
                    Directory.Move(TempSavePath, newPath);
                }
                if (Directory.Exists(newPath))
                {
                    logger.Error("DelectCacheFile===>4Delect");
                    CmdDelDir(newPath);
                }
            }
            catch (Exception ex)
            {
                TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new");
                AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new", "Temp");

                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>5catch");
                    CmdDelDir(TempSavePath);
                }
                logger.Info("Exception TempSavePath====>" + TempSavePath);
                logger.Error("DelectCacheFile===>:" + ex.ToString());
            }
        }

        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // Paths containing a quote, a percent sign, CR or LF are refused. A quote would
                // end the quoted argument, % triggers variable expansion in cmd, and a line break
                // would start another command.
                if (fullPath != null && fullPath.IndexOfAny(new char[] { '\"', '%', '\r', '\n' }) >= 0)
                {
                    logger.Error("CmdDelDir: invalid path");
                    return;
                }
                // rmdir /s /q removes the tree without prompting. The output is ignored, and
                // failures show only in the log.
                string cmdString = "rmdir /s/q " + '\"' + fullPath + '\"';
                RunCmd(cmdString, out string output);
            }
            catch (Exception ex)
            {
                logger.Error("CmdDelDir:" + ex.ToString());
            }

        }

        public static void RunCmd(string cmd, out string output)
        {

            // Trailing '&' characters are trimmed before "&exit" is appended. The shell then quits
            // after the command, so StandardOutput.ReadToEnd can reach the end of the stream.
            cmd = cmd.Trim().TrimEnd(new char[] { '&' }) + "&exit";

            using (Process p = new Process())
            {

                //设置CMD路径
                string starttuiPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");

                p.StartInfo.FileName = "cmd.exe";


                // The outer cmd.exe starts the system cmd.exe, which reads the command written to
                // redirected standard input below.
                p.StartInfo.Arguments = "/c " + starttuiPath;



                p.StartInfo.UseShellExecute = false; //是否使用操作系统shell启动
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.StartInfo.Verb = "RunAs";

                p.Start();
                // Error output is drained asynchronously, so a full stderr pipe cannot stall the
                // process while stdout is read to the end.
                p.BeginErrorReadLine();

                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;
                output = p.StandardOutput.ReadToEnd();

                p.WaitForExit();
                p.Close();
            }

        }


        /// <summary>
        /// 把cell中的特殊符号转换为csv能识别的格式
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string WriteCellToCSV(string src)
        {
            // Follows CSV quoting: null or empty input gives null. Embedded quotes are doubled and
            // the cell is wrapped, so a"b becomes "a""b". Commas or newlines only wrap the cell,
            // and other text is returned unchanged.
            string result = null;
            if (string.IsNullOrEmpty(src))
            {

            }
            else if (src.Contains("\""))
            {
                result = string.Format("\"{0}\"", src.Replace("\"", "\"\""));
            }

            else if (
            src.Contains(",")
            || src.Contains("\n"))
            {
                result = string.Format("\"{0}\"", src);
            }
            else
            {
                result = src;
            }
            return result;
        }
    }
}
