/*
 * Keeps cache directory paths on the drive chosen by DiskHelper.GetHardDiskLargestFreeSpace,
 * clears those directories through cmd's rmdir, and escapes text for CSV cells. TempSavePath and
 * AppTempPath are first set during type initialization, which runs the drive probe; an exception
 * there surfaces as TypeInitializationException on first use of the class. Whenever
 * DelectCacheFile hits an exception, both paths move to a numbered folder under
 * UltData_Android_new, and TempPathCount supplies a new number each time. Every delete goes
 * through CmdDelDir and then RunCmd.
 */
using log4net;
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace DeleteDataRecover.Helper
{
    /// <summary>
    /// APP由于一些特性需要生成缓存文件，默认存储路径的位置，以及临时文件删除功能
    /// </summary>
    public class TempInfoHelper
    {
        private static ILog logger = LogManager.GetLogger("SavePathHelper");

        /// <summary>
        /// 缓存文件临时目录
        /// </summary>
        public static string TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
        /// <summary>
        /// 缓存子目录
        /// </summary>
        public static string AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");


        /// <summary>
        /// 设备序列号
        /// </summary>
        public static string deviceSeril = string.Empty;

        /// <summary>  
        /// 缓存目录计数  
        /// </summary>  
        public static int TempPathCount = 0;

        /// <summary>
        /// 每次下载文件之前，清理一遍缓存文件
        /// </summary>
        public static void DelectCacheFile()
        {
            try
            {
                // CmdDelDir logs failures instead of throwing, so the folder may still exist
                // afterwards; the following steps handle that case.
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>1Delect");
                    CmdDelDir(TempSavePath);
                }
                // Numbered slot matching TempPathCount; it is cleared first because Directory.Move
                // throws when the destination already exists.
                string targetpath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString());
                if (Directory.Exists(targetpath))
                {
                    logger.Error("DelectCacheFile===>2Delect");
                    CmdDelDir(targetpath);
                }
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>3Move");
                    // Moving the leftover aside frees the TempSavePath name even if the moved copy
                    // can't be deleted.
                    Directory.Move(TempSavePath, targetpath);
                }
                if (Directory.Exists(targetpath))
                {
                    logger.Error("DelectCacheFile===>4Delect");
                    CmdDelDir(targetpath);
                }
            }
            catch (Exception ex)
            {
                // On any failure the cache is redirected to UltData_Android_new\<n>: with
                // TempPathCount 0 the paths become ...\0 and ...\0\Temp and the count moves to 1,
                // so the next call's slot is \1. Exceptions thrown inside this block reach the
                // caller.
                string path = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // SetAttributes replaces the folder's attributes with Hidden.
                File.SetAttributes(path, FileAttributes.Hidden);
                TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString());
                AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString(), "Temp");
                TempPathCount++;
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>5catch");
                    CmdDelDir(TempSavePath);
                }
                logger.Info("Exception TempSavePath====>" + TempSavePath);
                logger.Error("DelectCacheFile===>:" + ex.ToString());
            }
        }

        public static void DelectCacheFileClose()
        {
            string tempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
            string path = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
            try
            {
                logger.Info("DelectCacheFileClose===>1Delect");
                // TempSavePath may point at a numbered folder after a failure, so it is removed
                // alongside the default folder and the whole UltData_Android_new tree.
                if (Directory.Exists(TempSavePath))
                {
                    CmdDelDir(TempSavePath);
                }                
                if (Directory.Exists(tempSavePath))
                {
                    CmdDelDir(tempSavePath);
                }               
                if (Directory.Exists(path))
                {
                    CmdDelDir(path);
                }
            }
            catch (Exception ex)
            {
                // The retry covers only the two fixed paths, not TempSavePath.
                if (Directory.Exists(tempSavePath))
                {
                    CmdDelDir(tempSavePath);
                }
                if (Directory.Exists(path))
                {
                    CmdDelDir(path);
                }
                logger.Error("DelectCacheFileClose===>:" + ex.ToString());
            }
        }

        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // The path is placed inside a double-quoted cmd line: a '"' would end the quoting,
                // '%' triggers variable expansion and CR or LF would begin a new command, so such
                // paths are refused.
                if (fullPath == null || fullPath.IndexOfAny(new char[] { '"', '%', '\r', '\n' }) >= 0)
                {
                    logger.Error("CmdDelDir: invalid path");
                    return;
                }
                string text;
                // rmdir /s /q removes the whole tree without prompting; output is discarded, and
                // errors are logged rather than thrown.
                TempInfoHelper.RunCmd("rmdir /s/q \"" + fullPath + "\"", out text);
            }
            catch (Exception ex)
            {
                logger.Error("CmdDelDir:" + ex.ToString());
            }
        }

        /// <summary>
        /// 运行cmd命令
        /// </summary>
        public static void RunCmd(string cmd, out string output)//调用
        {
            // Trailing '&' are stripped before "&exit" is added, so rmdir /s/q "X" becomes rmdir
            // /s/q "X"&exit; the shell then ends after the command, which lets ReadToEnd below
            // reach end of stream instead of blocking.
            cmd = cmd.Trim().TrimEnd(new char[] { '&' }) + "&exit";
            using (Process process = new Process())
            {
                string environmentPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string fileName = Path.Combine(environmentPath, "cmd.exe");
                process.StartInfo.FileName = "cmd.exe";
                // The started cmd runs a second cmd.exe from the system folder, and that inner
                // shell reads the command from redirected standard input.
                process.StartInfo.Arguments = "/c " + fileName;
                process.StartInfo.UseShellExecute = false;    //是否使用操作系统shell启动
                process.StartInfo.RedirectStandardError = true;//重定向标准错误输出
                process.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                process.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                process.StartInfo.CreateNoWindow = true;//不显示程序窗口
                process.StartInfo.Verb = "RunAs";
                process.Start();//启动程序
                // stderr is read asynchronously so its pipe is drained while stdout is read to the
                // end.
                process.BeginErrorReadLine();
                process.StandardInput.WriteLine(cmd);
                process.StandardInput.AutoFlush = true;

                output = process.StandardOutput.ReadToEnd();
                //等待程序执行完退出进程
                process.WaitForExit();
                process.Close();
            }
        }
        public static string WriteCellToCSV(string src)
        {
            string dest = null;

            // Null or empty input returns null, not an empty string.
            if (!String.IsNullOrEmpty(src))
            {
                // Quotes are checked first: doubling them and wrapping the cell also covers commas
                // and newlines, so a"b,c becomes "a""b,c".
                if (src.Contains("\""))
                {
                    dest = string.Format("\"{0}\"", src.Replace("\"", "\"\""));
                }
                else
                {
                    // Without quotes, a comma or newline only needs wrapping, so a,b becomes
                    // "a,b"; other text is returned unchanged.
                    if (src.Contains(",") || src.Contains("\n"))
                    {
                        dest = string.Format("\"{0}\"", src);
                    }
                    else
                    {
                        dest = src;
                    }
                }
            }
            return dest;
        }
    }
}
