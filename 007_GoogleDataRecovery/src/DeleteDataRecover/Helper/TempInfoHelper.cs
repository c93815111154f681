/*
 * Manages the app's temporary working folders on the drive chosen by DiskHelper and deletes them
 * by running cmd's rmdir. DelectCacheFile clears the current folder. If that throws something
 * other than IOException, it repoints TempSavePath and AppTempPath to a fresh numbered subfolder
 * under a hidden _new parent and bumps TempPathCount. DelectCacheFileClose removes the current,
 * original and _new trees. WriteCellToCSV is a separate helper that quotes one CSV cell.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DeleteDataRecover.Helper
{
    public class TempInfoHelper
    {
        /// <summary>
        /// Both paths are fixed at type initialization from the disk DiskHelper returns.
        /// DelectCacheFile may later repoint them to a numbered folder.
        /// </summary>
        public static string TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
        public static string AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android", "Temp");

        //记录手机连接设备Seril
        public static string deviceSeril = string.Empty;
        /// <summary>
        /// Index of the next numbered fallback folder; incremented each time DelectCacheFile falls
        /// back.
        /// </summary>
        public static int TempPathCount = 0;
        private static log4net.ILog logger = log4net.LogManager.GetLogger("SavePathHelper");
       
        public static void DelectCacheFile()
        {
            try
            {
                if (System.IO.Directory.Exists(TempSavePath))
                {
                    logger.Warn("DelectCacheFile===>1Delect");
                    TempInfoHelper.CmdDelDir(TempSavePath);
                }

                // The folder for the current TempPathCount is cleared first, so the Move below
                // finds a free destination.
                string DeleteTempSavePath  = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString());
                if (System.IO.Directory.Exists(DeleteTempSavePath))
                {
                    logger.Warn("DelectCacheFile===>2Delect");
                    TempInfoHelper.CmdDelDir(DeleteTempSavePath);
                }

                // If rmdir left the folder in place, renaming it still frees the fixed path, and
                // the moved copy is deleted in the next step.
                if (System.IO.Directory.Exists(TempSavePath))
                {
                    logger.Warn("DelectCacheFile===>3Move");
                    System.IO.Directory.Move(TempSavePath, DeleteTempSavePath);
                }

                if (System.IO.Directory.Exists(DeleteTempSavePath))
                {
                    logger.Warn("DelectCacheFile===>4Delect");
                    TempInfoHelper.CmdDelDir(DeleteTempSavePath);
                }
            }
            catch (IOException ioEx)
            {
                logger.Error(string.Format("IOException:{0}", ioEx));
            }
            catch (Exception ex)
            {
                // The _new parent is created if needed and marked hidden.
                string parentTempSavePath  = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
                if (!Directory.Exists(parentTempSavePath))
                {
                    Directory.CreateDirectory(parentTempSavePath);
                }
                File.SetAttributes(parentTempSavePath, FileAttributes.Hidden);
                // With TempPathCount 0, the new paths end in _new\0 and _new\0\Temp, and the
                // counter becomes 1 for the next fallback.
                TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString());
                AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new", TempPathCount.ToString(), "Temp");
                TempPathCount++;
                if (System.IO.Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>5catch");
                    TempInfoHelper.CmdDelDir(TempSavePath);
                }

                logger.Info("Exception TempSavePath====>" + TempSavePath);
                logger.Error("DelectCacheFile===>:"+ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the current TempSavePath, which may be a numbered folder, then the original and
        /// _new roots. The catch retries the two root deletions.
        /// </summary>
        public static void DelectCacheFileClose()
        {
            var oldPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android");
            var newPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Android_new");
            try
            {
                logger.Info("DelectCacheFileClose===>1Delect");
                if (System.IO.Directory.Exists(TempInfoHelper.TempSavePath))
                {
                    TempInfoHelper.CmdDelDir(TempInfoHelper.TempSavePath);
                }

                if (Directory.Exists(oldPath))
                {
                    CmdDelDir(oldPath);
                }
                if (Directory.Exists(newPath))
                {
                    CmdDelDir(newPath);
                }
            }
            catch (Exception ex)
            {
                if (Directory.Exists(oldPath))
                {
                    CmdDelDir(oldPath);
                }
                if (Directory.Exists(newPath))
                {
                    CmdDelDir(newPath);
                }
                logger.Error("DelectCacheFileClose===>:"+ex.ToString());
            }
        }


        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // Refuses null or empty paths and paths containing a quote, percent sign or line
                // break, since each would end or change the quoted rmdir command line.
                if (string.IsNullOrEmpty(fullPath) || fullPath.IndexOfAny(new[] { '"', '%', '\r', '\n' }) >= 0)
                {
                    logger.Warn("CmdDelDir: invalid path");
                    return;
                }
                // rmdir /s/q removes the whole tree without prompting; the command output is
                // discarded.
                string cmd = "rmdir /s/q \"" + fullPath + "\"";
                string output;
                RunCmd(cmd, out output);
            }
            catch(Exception ex)
            {
                logger.Error("CmdDelDir:"+ex.ToString());
            }
            
        }

        public static void RunCmd(string cmd, out string output)//调用cmd命令，并返回结果
        {
            // Trailing ampersands are trimmed before &exit is appended, e.g. "dir&" becomes
            // "dir&exit".
            cmd = cmd.Trim().TrimEnd('&') + "&exit";//说明：不管命令是否成功均执行exit命令，否则当调用ipconfig都成功后，后面的命令不会被执行
            using (Process p = new Process())//建立新的进程
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = "/c " + path;//设置命令参数
                p.StartInfo.UseShellExecute = false;        //不使用系统外壳程序启动
                p.StartInfo.RedirectStandardError = true;   //重定向错误输出
                p.StartInfo.RedirectStandardInput = true;   //重定向标准输入
                p.StartInfo.RedirectStandardOutput = true;  //重定向标准输出
                p.StartInfo.CreateNoWindow = true;          //不创建窗口
                p.StartInfo.Verb = "RunAs";             //指定启动进程是调用的方法
                p.Start();//启动程序
                // Starting the asynchronous stderr read drains that pipe while stdout is read to
                // the end synchronously.
                p.BeginErrorReadLine();
                //向cmd窗口写入命令
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;

                //获取cmd窗口的输出信息
                output = p.StandardOutput.ReadToEnd();
                
                p.WaitForExit();//等待程序执行完退出进程
                p.Close();


                
            }
        }

    /// <summary>
    /// Quoting rules: a cell containing a quote has each quote doubled and is wrapped in quotes,
    /// e.g. a"b becomes "a""b". A cell with a comma or newline is wrapped. Null or empty input
    /// returns null.
    /// </summary>
    public static string WriteCellToCSV(string src)
        {
            string  dest = null;
            if(string.IsNullOrEmpty(src))
            {
                
            }
            else if (src.Contains("\""))
            {
                dest = string.Format( "\"{0}\"",src.Replace("\"" ,"\"\""));
            }
            else if (src.Contains(",") || src.Contains("\n"))
            {
                dest = string.Format("\"{0}\"", src);
            }
            else
            {
                dest = src;
            }
            return dest;
        }
    }

}
