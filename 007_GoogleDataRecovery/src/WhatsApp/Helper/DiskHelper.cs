/*
 * Answers disk-space questions with System.IO.DriveInfo. It gives the free bytes on a named drive
 * or on the drive that holds a path, the ready local drive (not CD, network, RAM or removable)
 * with the most free space, and the total byte size of a folder tree. GetSpecifyDirectoryFreeSpace
 * reduces a path to its root and delegates to GetHardDiskFreeSpace; the other methods work on
 * their own.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WhatsApp.Helper
{
    /// <summary>
    /// 磁盘操作助手类
    /// </summary>
    public static class DiskHelper
    {
        /// <summary>
        /// 获取指定驱动器的剩余空间总大小(单位为B)
        /// </summary>
        /// <param name="str_HardDiskName">驱动器根目录名称,如 C:\</param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            // Returns 0 when no drive name matches, ignoring case. Names include the trailing separator,
            // so "C:\" matches but "C:" does not.
            long freeSpace = new long();
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (string.Equals(drive.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    // TotalFreeSpace counts all free bytes on the volume, not the per-user quota
                    // that AvailableFreeSpace reports.
                    freeSpace = drive.TotalFreeSpace;
                    break;
                }
            }
            return freeSpace;
        }

        /// <summary>
        /// 获取指定路径所在驱动器的剩余空间(单位为B)
        /// </summary>
        /// <returns></returns>
        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // Path.GetPathRoot turns "D:\data\chat" into "D:\", which matches DriveInfo.Name; a
            // relative path yields an empty root and so gives 0.
            string root = Path.GetPathRoot(path);
            return GetHardDiskFreeSpace(root);
        }

        /// <summary>
        /// 获取硬盘最大剩余空间的本地磁盘名称
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskLargestFreeSpace()
        {
            string localStorage = "";
            List<string> myHardDisk = new List<string>(); //存储磁盘名称
            List<long> mySpace = new List<long>(); //存储磁盘大小
            //取得所有驱动器
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                //筛选出硬盘物理分区（不要其他类型的盘）
                if ((drive.DriveType == DriveType.CDRom ||
                    drive.DriveType == DriveType.Network ||
                    drive.DriveType == DriveType.NoRootDirectory ||
                    drive.DriveType == DriveType.Ram ||
                    drive.DriveType == DriveType.Removable) || !drive.IsReady) continue;//判断驱动器是否做好了准备 .(寻找驱动器上是否有用户在其中放置了一张可读的盘.如果没有则grive.Isready=false)

                //B--》Kb--》M--》G 这里只取到了G
                mySpace.Add((drive.TotalFreeSpace / 1024) / 1024 / 1024);
                // Names are added in step with sizes, so index i of both lists describes the same
                // drive. Sizes are truncated to whole gigabytes, so 10.2 GB and 10.9 GB free both
                // count as 10.
                myHardDisk.Add(drive.RootDirectory.Name);
            }
            //冒泡 冒出来最后在一起的应该是最大分区了。
            for (int i = 0; i < mySpace.Count; i++)
            {
                for (int j = 0; j < ((mySpace.Count - 1) - i); j++)
                {
                    // Swapping only when strictly smaller sorts in descending order and keeps
                    // equal sizes in enumeration order, so on a tie the drive listed first by
                    // GetDrives wins. Names move with sizes to keep the lists aligned.
                    if (mySpace[j] < mySpace[j + 1])
                    {
                        long myspacetemp = mySpace[j + 1];
                        mySpace[j + 1] = mySpace[j];
                        mySpace[j] = myspacetemp;
                        string namespacetemp = myHardDisk[j + 1];
                        myHardDisk[j + 1] = myHardDisk[j];
                        myHardDisk[j] = namespacetemp;
                    }
                }
            }

            try
            {
                // After sorting, index 0 holds the largest free space and the loop stops there;
                // with no qualifying drive the loop does not run and an empty string is returned.
                for (int m = 0; m < mySpace.Count; m++)
                {
                    if (true)
                    {
                        localStorage = myHardDisk[m];
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Path Error\n{ex.Message}");
            }
            return localStorage;
        }


        /// <summary>
        /// 获取指定驱动器的文件夹总大小(单位为B)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetFolderSize(string path)
        {
            //计算当前文件下文件的大小
            long FolderSize = 0;
            // Breadth-first walk in which the list acts as a queue: take the first directory and
            // append its subdirectories, with no recursion involved.
            List<string> infors = new List<string>();
            infors.Add(path);
            while (infors.Count > 0)
            {
                string sDir = infors[0];
                infors.Remove(sDir);
                DirectoryInfo infoDir = new DirectoryInfo(sDir);
                // Only file lengths are summed. Errors from GetFiles or GetDirectories, such as a
                // denied folder, propagate to the caller.
                foreach (FileInfo var in infoDir.GetFiles())
                {
                    FolderSize += var.Length;
                }
                foreach (DirectoryInfo var in infoDir.GetDirectories())
                {
                    infors.Add(var.FullName);
                }
            }
            return FolderSize;
        }
    }
}
