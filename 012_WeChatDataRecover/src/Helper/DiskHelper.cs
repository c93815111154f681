/*
 * Finds free disk space and picks a drive for working files. GetHardDiskFreeSpace looks up a drive
 * by its root name. GetSpecifyDirectoryFreeSpace first reduces any path to its root.
 * GetHardDiskLargestFreeSpace ranks the ready drives that are not optical, network, RAM, removable
 * or rootless by free space, then returns the first root where a folder can really be created.
 * GetFolderSize walks a directory tree breadth-first and adds up file lengths; the methods share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WeChatDataRecover.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// The name must match DriveInfo.Name, ignoring case, e.g. "C:\". When no drive matches the result
        /// is 0, so 0 also means an unknown drive.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freeSpace = new long();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (string.Equals(drive.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    freeSpace = drive.TotalFreeSpace;
                    break;
                }
            }
            return freeSpace;
        }


        /// <summary>
        /// 获取指定目录的磁盘剩余空间
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // Path.GetPathRoot turns "D:\data\x" into "D:\", the form DriveInfo.Name uses; a
            // relative path gives an empty root, which matches no drive and so yields 0.
            return GetHardDiskFreeSpace(Path.GetPathRoot(path));
        }


        public static string GetHardDiskLargestFreeSpace()
        {
            string hardDiskLargestFreeSpace = "";
            List<string> HardDiskName = new List<string>();
            List<long> HardDiskNameFreeSpace = new List<long>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // The IsReady test comes last in a short-circuit chain, and TotalFreeSpace is only
                // read inside the body, so drives that are not ready are never queried.
                if (drive.DriveType != DriveType.CDRom && drive.DriveType != DriveType.Network && drive.DriveType != DriveType.NoRootDirectory
                    && drive.DriveType != DriveType.Ram && drive.DriveType != DriveType.Removable && drive.IsReady)
                {
                    // Free space is stored in whole GiB by integer division, e.g. 1,932,735,283
                    // bytes (1.8 GiB) becomes 1, so drives within the same GiB count as equal.
                    HardDiskNameFreeSpace.Add(drive.TotalFreeSpace / 1024 / 1024 / 1024);
                    // Names are added in step with sizes; the two lists must stay index-aligned
                    // because the sort below swaps both together.
                    HardDiskName.Add(drive.RootDirectory.Name);
                }
            }
            //由大到小排序，
            for (int i = 0; i < HardDiskNameFreeSpace.Count; i++)
            {
                // Bubble sort into descending order; the strict < comparison never swaps equal
                // sizes, so tied drives keep their enumeration order.
                for (int j = 0; j < HardDiskNameFreeSpace.Count - 1 - i; j++)
                {
                    if (HardDiskNameFreeSpace[j] < HardDiskNameFreeSpace[j + 1])
                    {
                        long temp = HardDiskNameFreeSpace[j + 1];
                        HardDiskNameFreeSpace[j + 1] = HardDiskNameFreeSpace[j];
                        HardDiskNameFreeSpace[j] = temp;

                        string temp1 = HardDiskName[j + 1];
                        HardDiskName[j + 1] = HardDiskName[j];
                        HardDiskName[j] = temp1;

                    }
                }
            }
            try
            {
                for (int i = 0; i < HardDiskNameFreeSpace.Count; i++)
                {
                    // Probe folder under the drive root; being able to create it shows the drive
                    // accepts writes.
                    string testPath = Path.Combine(HardDiskName[i], "Peldabex", "itunes", "这种文件名还能重名我就自杀");
                    bool isResult = true;
                    try
                    {
                        // A probe folder that already exists is accepted without creating it, and
                        // isResult stays true.
                        if (!Directory.Exists(testPath))
                        {
                            Directory.CreateDirectory(testPath);
                            isResult = true;
                        }
                    }
                    catch
                    {
                        // A failure to create (e.g. access denied) moves on to the next-largest
                        // drive.
                        isResult = false;
                    }
                    if (isResult)
                    {
                        hardDiskLargestFreeSpace = HardDiskName[i];
                        // Only the leaf folder is removed; the Peldabex\itunes parents created by
                        // the probe remain on the drive.
                        Directory.Delete(testPath);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-drive try, such as Directory.Delete throwing, is
                // rethrown as a plain Exception that keeps only the message.
                throw new Exception("Path Error\n" + ex.Message);
            }
            // Empty when no drive qualifies or none accepts the probe folder; callers that combine
            // it with a folder name then get a relative path.
            return hardDiskLargestFreeSpace;
        }

        public static long GetFolderSize(string path)
        {
            long size = 0;

            // Used as a first-in, first-out queue of directories still to visit, starting with the
            // root, so the tree is walked breadth-first without recursion.
            List<string> files = new List<string>();
            files.Add(path);
            while (files.Count > 0)
            {
                string file = files[0];
                // Remove takes out the first equal entry, which is the one just read from index 0.
                files.Remove(file);
                DirectoryInfo di = new DirectoryInfo(file);
                // Only files directly in this directory are counted here; nested ones are counted
                // when their folder is dequeued. An exception from GetFiles or GetDirectories,
                // e.g. on an unreadable folder, ends the whole call.
                foreach (FileInfo info in di.GetFiles())
                {
                    size += info.Length;
                }
                foreach (DirectoryInfo tmpInfo in di.GetDirectories())
                {
                    files.Add(tmpInfo.FullName);
                }
            }
            return size;
        }
        
    }
}
