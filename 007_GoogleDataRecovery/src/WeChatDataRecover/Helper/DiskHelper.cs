/*
 * Answers disk-space questions: free bytes on a named drive or on the drive that holds a path, the
 * root of the local fixed drive with the most free space, and the total size of a directory tree.
 * The path-based lookup reduces the path to its root and then goes through the drive-name lookup.
 * The largest-free-space result is the base that FileHelper and SavePathHelper use for their
 * temporary WeChat folders.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WeChatDataRecover.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// 获取硬盘剩余空间
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freeSpace = new long();
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo info in drives)
            {
                // Drive names carry a trailing separator, as in C:\, so the argument must be given
                // in that form. A name that matches no drive leaves the result at 0.
                if (string.Equals(info.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    freeSpace = info.TotalFreeSpace;
                    break;
                }
            }
            return freeSpace;
        }

        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // Path.GetPathRoot turns D:\data\x into D:\, the same form as a drive name. A relative
            // path yields an empty root, so 0 is returned.
            string root = Path.GetPathRoot(path);
            return GetHardDiskFreeSpace(root);
        }

        /// <summary>
        /// 检索剩余空间最大的盘符
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskLargestFreeSpace()
        {
            string maxDisk = "";
            var disks = new List<string>();
            var spaces = new List<long>();
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo info in drives)
            {
                // Only ready drives that are fixed or of unknown type are kept. Optical, network,
                // RAM, removable and rootless drives are skipped.
                if (info.DriveType != DriveType.CDRom
                    && info.DriveType != DriveType.Network
                    && info.DriveType != DriveType.NoRootDirectory
                    && info.DriveType != DriveType.Ram
                    && info.DriveType != DriveType.Removable
                    && info.IsReady)
                {
                    // Free space is stored in whole GiB (2^30 bytes) by integer division, so
                    // drives with 10.2 and 10.9 GiB free compare as equal.
                    spaces.Add(info.TotalFreeSpace / 1073741824);
                    disks.Add(info.RootDirectory.Name);
                }
            }

            // Bubble sort in descending order that swaps names together with sizes, so both lists
            // stay aligned. Only a strictly smaller entry is moved back, so ties keep enumeration
            // order and the earlier drive wins.
            for (int i = 0; i < spaces.Count; i++)
            {
                for (int k = 0; k < spaces.Count - 1 - i; k++)
                {
                    if (spaces[k] < spaces[k + 1])
                    {
                        long temp = spaces[k + 1];
                        spaces[k + 1] = spaces[k];
                        spaces[k] = temp;
                        string mydisk = disks[k + 1];
                        disks[k + 1] = disks[k];
                        disks[k] = mydisk;
                    }
                }
            }
            try
            {
                // Takes the first entry, which is the largest. With no qualifying drive the loop
                // never runs and the empty string is returned.
                for (int i = 0; i < spaces.Count; i++)
                {
                    maxDisk = disks[i];
                    break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Path Error\n" + ex.Message);
            }
            return maxDisk;

        }

        /// <summary>
        /// 获取指定目录中所有文件大小
        /// </summary>
        /// <param name="path">指定目录的路径</param>
        public static long GetFolderSize(string path)
        {
            long allfilesize = 0L;
            List<string> dirs = new List<string>();
            dirs.Add(path);
            // Walks the tree breadth-first, using the list as a queue, and sums the length of
            // every file at every depth. An exception from GetFiles or GetDirectories, such as a
            // denied directory, is not caught and reaches the caller.
            while (dirs.Count > 0)
            {
                string dir = dirs[0];
                dirs.Remove(dir);
                DirectoryInfo root = new DirectoryInfo(dir);
                foreach (FileInfo file in root.GetFiles())
                {
                    allfilesize += file.Length;
                }
                foreach (DirectoryInfo d in root.GetDirectories())
                {
                    dirs.Add(d.FullName);
                }
            }
            return allfilesize;
        }

    }

}
