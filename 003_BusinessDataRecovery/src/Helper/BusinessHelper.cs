/*
 * Groups static helpers for disk space, folder size, path parsing, temporary cache folders, shell
 * commands, CSV cells and time formatting. DiskHelper picks the fixed drive with the most free
 * space on which a probe folder can be created. TempInfoHelper builds its cache paths on that
 * drive when the class is first used. TempInfoHelper.DelectCacheFile clears those folders through
 * CmdDelDir, which hands an rmdir command line to RunCmd, and it switches both paths to an
 * alternate folder if clearing fails. The remaining helpers are independent and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows;
using System.Windows.Threading;
using log4net;

namespace BusinessDataRecovery.Helper
{
    /// <summary>
    /// Static drive and folder queries built on DriveInfo, directory walks and WMI; none of them
    /// caches a result.
    /// </summary>
    public static class DiskHelper
    {
        /// <summary>
        /// Expects a drive name in DriveInfo.Name form, such as "C:\". The match ignores case, and
        /// an unknown name returns 0.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {

            // Stays 0 when no drive name matches, so a result of 0 means either that there is no
            // such drive or that the drive is full.
            long totalFreeSpace = 0L;
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo item in drives)
            {
                if (string.Equals(item.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    // TotalFreeSpace counts all free space on the volume and ignores per-user
                    // quotas, unlike AvailableFreeSpace.
                    totalFreeSpace = item.TotalFreeSpace;
                    break;
                }
            }
            return totalFreeSpace;
        }
        /// <summary>
        /// 获取指定目录的磁盘剩余空间
        /// </summary>
        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // Path.GetPathRoot turns "D:\data\a.txt" into "D:\", the same form DriveInfo.Name
            // uses. A relative path has an empty root, matches no drive and gives 0.
            return GetHardDiskFreeSpace(Path.GetPathRoot(path));
        }

        /// <summary>
        ///     method to get the drive with the most free space.
        /// </summary>
        public static string GetHardDiskLargestFreeSpace()
        {
            // Stays empty when no drive passes the filter or when none accepts the probe folder;
            // Path.Combine with an empty root then yields a relative path.
            string str_HardDiskName = "";
            var diskNameList = new List<string>();
            var diskSizeList = new List<long>();
            try
            {
                var allDrives = DriveInfo.GetDrives();
                foreach (var d in allDrives)
                {
                    // Keeps only ready drives whose type is Fixed or Unknown, because every other
                    // DriveType is excluded here. IsReady is checked before TotalFreeSpace is
                    // read, since a drive that is not ready throws on that read.
                    if (d.DriveType != DriveType.CDRom &&
                        d.DriveType != DriveType.Network &&
                        d.DriveType != DriveType.NoRootDirectory &&
                        d.DriveType != DriveType.Ram &&
                        d.DriveType != DriveType.Removable &&
                        d.IsReady
                        )
                    {
                        // The two lists are parallel: index i of the size list belongs to index i
                        // of the name list, and the sort below swaps both lists together to keep
                        // that pairing.
                        diskSizeList.Add(d.TotalFreeSpace);
                        diskNameList.Add(d.RootDirectory.Name);
                    }
                }
                // Bubble sort into descending free space. For C: with 50 GB and D: with 200 GB,
                // the first pass swaps them, giving D:\ then C:\.
                for (var i = 0; i < diskSizeList.Count; i++)
                {
                    for (var j = 0; j < diskSizeList.Count - 1 - i; j++)
                    {
                        if (diskSizeList[j] < diskSizeList[j + 1])
                        {
                            var lTmp = diskSizeList[j + 1];
                            diskSizeList[j + 1] = diskSizeList[j];
                            diskSizeList[j] = lTmp;

                            var sTmp = diskNameList[j + 1];
                            diskNameList[j + 1] = diskNameList[j];
                            diskNameList[j] = sTmp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries the original message text.
                throw new Exception("GetHardDiskLargestFreeSpace Error====>" + ex.Message);
            }
            try
            {
                for (var i = 0; i < diskSizeList.Count; i++)
                {
                    // Drives are tried largest first. Creating a fixed nested probe folder tests
                    // whether this process can write to the drive before the drive is chosen.
                    var tmpPath = Path.Combine(diskNameList[i], "Peldabex", "itunes", "这种文件名还能重名我就自杀");
                    var isSelect = true;
                    try
                    {
                        // If the probe folder already exists, nothing is created and the drive is
                        // still chosen.
                        if (!Directory.Exists(tmpPath))
                        {
                            Directory.CreateDirectory(tmpPath);
                            isSelect = true;
                        }
                    }
                    catch
                    {
                        // A failed create, for example because access is denied, moves on to the
                        // next-largest drive.
                        isSelect = false;
                    }
                    if (isSelect)
                    {
                        str_HardDiskName = diskNameList[i];
                        // Removes the innermost probe folder, which must be empty; otherwise the
                        // call throws into the outer catch and surfaces as "Path Error".
                        Directory.Delete(tmpPath);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Path Error\n" + ex.Message);
            }
            return str_HardDiskName;
        }
        /// <summary>
        ///     method to get the total size of the files in a folder and its subfolders.
        /// </summary>
        public static long GetFolderSize(string path)
        {
            // Breadth-first walk: listDir works as a queue of directories still to visit, seeded
            // with the root path.
            var folderSizeTemp = 0L;
            var listDir = new List<string>();
            listDir.Add(path);
            while (listDir.Count > 0)
            {
                var dirPath = listDir[0];
                // Remove by value drops the first matching entry, which is the one just taken from
                // index 0.
                listDir.Remove(dirPath);
                var dir = new DirectoryInfo(dirPath);
                //遍历文件
                foreach (var fileChld in dir.GetFiles())
                {
                    // Sums file lengths only; directories themselves add nothing. A missing or
                    // unreadable folder makes GetFiles or GetDirectories throw, and nothing here
                    // catches it.
                    folderSizeTemp += fileChld.Length;
                }
                //遍历文件夹
                foreach (var dirChld in dir.GetDirectories())

                {


                    // Each subfolder is queued for a later pass, so nested levels are reached
                    // without recursion.
                    listDir.Add(dirChld.FullName);
                }
            }
            return folderSizeTemp;
        }

        //returns the logical disk names on external hard disks
        public static List<string> GetListDisk()
        {
            List<string> listDisk = new List<string>();
            // Queries WMI: each Win32_DiskDrive whose MediaType text is exactly "External hard
            // disk media" is followed to its partitions and then to their logical disks.
            var drivesClass = new ManagementClass("Win32_DiskDrive");
            foreach (ManagementObject device in drivesClass.GetInstances())
            {
                // Drives with no MediaType value are skipped before ToString is called on it.
                if (device.Properties["MediaType"].Value != null && device.Properties["MediaType"].Value.ToString() == "External hard disk media")
                {
                    foreach (ManagementObject partition in device.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (var logicalDiskInfo in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            // Win32_LogicalDisk Name holds a drive letter such as "E:", without
                            // the trailing backslash that DriveInfo.Name has.
                            listDisk.Add(logicalDiskInfo.Properties["Name"].Value.ToString());
                        }
                    }
                }
            }

            return listDisk;
        }
    }

    /// <summary>
    /// Posts work to the WPF application's dispatcher.
    /// </summary>
    public class DispatcherHelper
    {
        /// <summary>
        /// Get the target UI dispatcher is checked access before invoking.
        /// If the access happened on a different thread than the thread the dispatcher is associated with
        /// the method will be sent to dispatcher.</summary>
        /// <param name="onUI">Method to invoke on UI thread</param>
        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            // Queues onUI at Normal priority and returns without waiting, whichever thread calls
            // it.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, onUI);
        }
    }

    /// <summary>
    /// Path helpers that fall back to manual string handling when the System.IO.Path call throws.
    /// </summary>
    public class PathExtension
    {
        //null path throws exception - returns null when any error occured. Support long paths.
        public static string TSGetDirectoryName(string path)
        {
            string DirName = null;
            try
            {
                DirName = Path.GetDirectoryName(path);
            }
            catch (Exception)
            {
                // In the fallback, iFindIndex ends at the last '\' or '/'. It stays 0 when there
                // is no separator, and DirName then stays null.
                int iFindIndex = 0;
                for (int Index = 0; Index < path.Length; Index++)
                {
                    if (path[Index] == '\\' || path[Index] == '/')
                    {
                        iFindIndex = Index;
                    }
                }
                // Index 2 means the separator follows a drive letter, as in "C:\file". The root
                // "C:\" is returned with its separator, while a bare "C:\" of length 3 has no
                // parent and gives null.
                if (2 == iFindIndex)
                {
                    if (path.Length > 3)
                    {
                        DirName = path.Substring(0, 3);
                    }
                    else
                    {
                        DirName = null;
                    }
                }
                else if (iFindIndex > 0)
                {
                    // Otherwise the path is cut before the last separator: "D:\a\b.txt" gives
                    // "D:\a".
                    DirName = path.Substring(0, iFindIndex);
                }
            }
            return DirName;
        }

        //return empty string on error - support long paths.
        public static string TSGetExtension(string path)
        {
            string extension = string.Empty;
            try
            {
                extension = Path.GetExtension(path);
            }
            catch (Exception)
            {
                // The fallback takes everything from the last '.'. A dot at index 0, or no dot at
                // all, leaves the empty string.
                int dotIndex = path.LastIndexOf(".");
                if (dotIndex > 0)
                {
                    extension = path.Substring(dotIndex);
                }
            }

            return extension;
        }

        //removes restricted chars from filename - support long paths.
        public static string TSGetFileName(string path)
        {
            string fileName = string.Empty;
            try
            {
                //Android file names may contain \n
                fileName = Path.GetFileName(path.Replace("\n", ""));
            }
            catch (Exception)
            {
                // The fallback does not split off the file name. It returns the whole input path
                // with every invalid file-name or path character replaced by '_', and separators
                // are among those characters, so "C:\x\a" becomes "C__x_a".
                string restricted = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                for (int charIndex = 0; charIndex < restricted.Length; charIndex++)
                {
                    char restrictedChar = restricted[charIndex];
                    path = path.Replace(restrictedChar.ToString(), "_");
                }
                fileName = path;
            }

            return fileName;
        }
    }

    public class TempInfoHelper
    {

        private static ILog logger = LogManager.GetLogger("SavePathHelper");

        /// <summary>
        /// Static initializers run once, on the first use of TempInfoHelper, and each line probes
        /// the drives itself. The cache folder and its Temp subfolder sit on the drive chosen at
        /// that moment.
        /// </summary>
        public static string TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business");
        public static string AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business", "Temp");

        /// <summary>
        /// Serial of the device last seen by the start page. BusinessStartViewModel compares it
        /// with the current serial to decide whether to rebuild the ADB service.
        /// </summary>
        public static string deviceSeril = string.Empty;

        /// <summary>
        /// Clears the cache in up to four steps: delete it, delete the alternate "_new" folder,
        /// move any leftover of the first folder to the alternate name, then delete that.
        /// </summary>
        public static void DelectCacheFile()
        {
            try
            {
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>1Delect");
                    CmdDelDir(TempSavePath);
                }
                // The alternate folder is cleared first so the Move below has a free target,
                // because Directory.Move fails when the destination exists.
                var hardDiskPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new");
                if (Directory.Exists(hardDiskPath))
                {
                    logger.Error("DelectCacheFile===>2Delect");
                    CmdDelDir(hardDiskPath);
                }
                // Reached only if rmdir left the folder in place. Moving it to the alternate name
                // frees the original path.
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>3Move");
                    Directory.Move(TempSavePath, hardDiskPath);
                }
                if (Directory.Exists(hardDiskPath))
                {
                    logger.Error("DelectCacheFile===>4Delect");
                    CmdDelDir(hardDiskPath);
                }
            }
            catch (Exception Exp)
            {
                // On any failure, both static paths switch to the alternate folder for the rest of
                // the process, and that folder is emptied.
                TempSavePath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new");
                AppTempPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_Business_new", "Temp");
                if (Directory.Exists(TempSavePath))
                {
                    logger.Error("DelectCacheFile===>5catch");
                    CmdDelDir(TempSavePath);
                }
                logger.Info("Exception TempSavePath====>" + TempSavePath);
                logger.Error("DelectCacheFile===>:" + Exp.ToString());
            }
        }


        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // Double quotes and percent signs are rejected because the path is placed inside
                // quotes on a cmd line, where '"' would end the quoting and '%' can expand
                // environment variables.
                if (fullPath != null && fullPath.IndexOfAny(new[] { '"', '%' }) >= 0)
                {
                    logger.Error("CmdDelDir: invalid path");
                    return;
                }
                string str;
                // /s removes the whole tree and /q suppresses the confirmation prompt; the command
                // output is discarded.
                RunCmd(@"rmdir /s/q " + "\"" + fullPath + "\"", out str);
            }
            catch (Exception ex)
            {
                // Failures, including a command that cannot start, are logged and swallowed, so
                // callers cannot tell whether the folder was removed.
                logger.Error("CmdDelDir:" + ex.ToString());
            }
        }

        /// <summary>
        /// 运行CMD命令
        /// 不显示命令窗口
        /// </summary>
        /// <param name="cmd">cmd命令</param>
        public static void RunCmd(string cmd, out string output)
        {
            // Trailing '&' characters are trimmed before "&exit" is appended, so "dir&" becomes
            // "dir&exit" rather than "dir&&exit". The exit ends the shell, which lets ReadToEnd
            // below return.
            cmd = cmd.Trim().TrimEnd(new[] { '&' }) + "&exit";

            using (var p = new Process())
            {
                // The started cmd.exe runs the System32 cmd.exe through /c. That inner shell reads
                // its commands from the redirected standard input, which is where the command line
                // is written below.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");

                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = "/c " + path;
                p.StartInfo.UseShellExecute = false;       //是否使用操作系统shell启动进程
                p.StartInfo.RedirectStandardError = true;//重定向错误输出否
                p.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.StartInfo.Verb = "RunAs";
                p.Start();//启动程序
                // Starts asynchronous reading of standard error with no handler attached, which
                // keeps that pipe drained while standard output is read.
                p.BeginErrorReadLine();

                //向cmd窗口写入命令---如果发送一系列指令给同一个进程(cmd.exe)
                p.StandardInput.WriteLine(@cmd);
                p.StandardInput.AutoFlush = true;

                //获取cmd窗口的输出信息
                output = p.StandardOutput.ReadToEnd();//(如果执行的是ping命令,那么将获取ping完成之后的统计信息)

                p.WaitForExit();//等待程序执行完退出进程
                p.Close();
            }
        }

        /// <summary>
        /// 把文件上的文字转换成csv文件的文字，用于csv文件的存取
        /// </summary>
        public static string WriteCellToCSV(string src)
        {
            // Quotes a value for one CSV cell; a null or empty input returns null, not an empty
            // string.
            string dst = null;
            if (!string.IsNullOrEmpty(src))
            {
                // Each '"' is doubled and the whole cell is wrapped, so He said "hi" becomes "He
                // said ""hi""". This also covers any commas or line feeds in the value.
                if (src.Contains("\""))//双引号要转换为双引号+双引号
                {
                    dst = string.Format("\"{0}\"", src.Replace("\"", "\"\""));
                }
                else if (src.Contains(",") || src.Contains("\n"))
                {
                    // Without quotes in the value, a comma or line feed still needs the cell
                    // wrapped so it stays one field: a,b becomes "a,b".
                    dst = string.Format("\"{0}\"", src);
                }
                else
                {
                    dst = src;
                }
            }
            return dst;
        }
    }

    public class TimeConvertHelper
    {
        /// <summary>
        /// 将秒数转换为时间格式
        /// </summary>
        public static string NumberToDuration(int iDuration)
        {
            string strDuration = "";
            // The seconds become a TimeSpan, and the branches below always produce HH:MM:SS: 3725
            // gives "01:02:05" and 75 gives "00:01:15".
            TimeSpan tDuration = new TimeSpan(0, 0, iDuration);

            if (tDuration.Hours > 0)
            {
                strDuration = String.Format("{0:00}", tDuration.Hours) + ":" + String.Format("{0:00}", tDuration.Minutes) + ":" + String.Format("{0:00}", tDuration.Seconds);
            }
            if (tDuration.Hours == 0 && tDuration.Minutes > 0)
            {
                strDuration = "00:" + String.Format("{0:00}", tDuration.Minutes) + ":" + String.Format("{0:00}", tDuration.Seconds);
            }
            if (tDuration.Hours == 0 && tDuration.Minutes == 0)
            {
                strDuration = "00:00:" + String.Format("{0:00}", tDuration.Seconds);
            }
            return strDuration;
        }

        /// <summary>
        /// 时间戳转日期
        /// </summary>
        public static string TimeStampToDateTime(int iTimeStamp)
        {
            // Shifts the input by a fixed number of seconds and formats the sum as a Unix
            // timestamp. The sum is read as seconds only when it has exactly 10 digits.
            return TimeStampToDatetimeStr((iTimeStamp + 978307200).ToString());
        }

        /// <summary>
        /// 时间戳字符串转时间
        /// </summary>
        public static string TimeStampToDatetimeStr(string strTimeStamp)
        {
            try
            {
                // Any fractional part is cut off: "1600000000.5" becomes "1600000000".
                if (strTimeStamp.Contains("."))
                {
                    strTimeStamp = strTimeStamp.Split('.')[0];
                }
                // Exactly 10 digits is taken as seconds and padded to milliseconds with "000"; any
                // other length is read as milliseconds already.
                if (strTimeStamp.Length == 10)
                {
                    strTimeStamp = strTimeStamp + "000";
                }
                //从1970年1月1日0时0分0秒开始
                double timeStampValue = Convert.ToDouble(strTimeStamp);
                DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The UTC instant is converted to the machine's local time zone before formatting.
                DateTime dateTimeValue = dateTimeStart.AddMilliseconds(timeStampValue).ToLocalTime();
                // '/' in the pattern is replaced by the current culture's date separator.
                return dateTimeValue.ToString("yyyy/MM/dd HH:mm");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 时间戳字符串转时间,精确到秒
        /// </summary>
        public static string TimeStampToDatetimeStrEx(string strTimeStamp)
        {
            // Same steps as TimeStampToDatetimeStr, but the output includes seconds.
            try
            {
                if (strTimeStamp.Contains("."))
                {
                    strTimeStamp = strTimeStamp.Split('.')[0];
                }
                if (strTimeStamp.Length==10)
                {
                    strTimeStamp = strTimeStamp + "000";
                }
                //从1970年1月1日0时0分0秒开始
                double timeStampValue = Convert.ToDouble(strTimeStamp);
                DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dateTimeValue = dateTimeStart.AddMilliseconds(timeStampValue).ToLocalTime();
                return dateTimeValue.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    public static class Util
    {
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // Returns the text before the first '@', so "abc@host" gives "abc". With no
                    // '@', IndexOf returns -1, Substring throws, and the catch returns id
                    // unchanged; null or empty gives an empty string.
                    return id.Substring(0, id.IndexOf('@'));
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return id;
            }

        }
    }
}
