/*
 * Reports free space per drive, picks a drive for working files, totals folder sizes and lists the
 * drive letters of external disks. GetSpecifyDirectoryFreeSpace reduces a path to its root and
 * passes it to GetHardDiskFreeSpace, which matches it against DriveInfo names.
 * GetHardDiskLargestFreeSpace ranks fixed, ready drives by free space and returns the first root
 * where a probe directory can be created, so its answer depends on write access as well as on
 * space. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Cryptography;

namespace DeleteDataRecover.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// 索引磁盘剩余容量
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long num = 0L;
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo driveInfo in drives)
            {
                // Match against DriveInfo.Name, ignoring case, which has the form "C:\". "C:"
                // never matches, and 0 comes back, the same as for a full drive.
                if (string.Equals(driveInfo.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    // TotalFreeSpace counts all free bytes on the volume, without the per-user
                    // quota that AvailableFreeSpace would apply.
                    num = driveInfo.TotalFreeSpace;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// 索引文件路径的磁盘剩余容量
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // GetPathRoot turns "D:\data\a.txt" into "D:\", the form DriveInfo.Name uses; a
            // relative path gives an empty root and a null path gives null, and both end in 0.
            string pathRoot = Path.GetPathRoot(path);
            return DiskHelper.GetHardDiskFreeSpace(pathRoot);
        }

        /// <summary>
        /// 返回最大的可用磁盘
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskLargestFreeSpace()
        {
            string result = "";
            List<string> list = new List<string>();
            List<long> list2 = new List<long>();
            try
            {
                foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                {
                    // Of the DriveType values this keeps only Fixed and Unknown; IsReady is tested
                    // last, and TotalFreeSpace below needs a ready drive.
                    if (driveInfo.DriveType != DriveType.CDRom && driveInfo.DriveType != DriveType.Network && driveInfo.DriveType != DriveType.NoRootDirectory && driveInfo.DriveType != DriveType.Ram && driveInfo.DriveType != DriveType.Removable && driveInfo.IsReady)
                    {
                        list2.Add(driveInfo.TotalFreeSpace);
                        list.Add(driveInfo.RootDirectory.Name);
                    }
                    
                }
                // Bubble sort into descending free space, swapping both lists together so list[k]
                // stays the root of list2[k]. Example: sizes [10, 50, 30] for C, D, E end as [50,
                // 30, 10] for D, E, C.
                for (int i = 0; i < list2.Count; i++)
                {
                    for (int j = 0; j < list2.Count - 1 - i; j++)
                    {
                        if (list2[j] < list2[j + 1])
                        {
                            long value = list2[j + 1];
                            list2[j + 1] = list2[j];
                            list2[j] = value;
                            string value2 = list[j + 1];
                            list[j + 1] = list[j];
                            list[j] = value2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the inner message is carried into the new exception.
                throw new Exception("GetHardDiskLargestFreeSpace Error====>" + ex.Message);
            }
            try
            {
                for (int k = 0; k < list2.Count; k++)
                {
                    // Probe path under each root, tried from most to least free space;
                    // CreateDirectory also creates the two parent folders.
                    string text = Path.Combine(list[k], "Peldabex", "itunes", "这种文件名还能重名我就自杀");
                    bool flag = true;
                    try
                    {
                        bool flag2 = !Directory.Exists(text);
                        if (flag2)
                        {
                            Directory.CreateDirectory(text);
                            flag = true;
                        }
                    }
                    catch
                    {
                        flag = false;
                    }
                    // flag stays true when the probe directory already exists, so such a drive is
                    // accepted without a write test.
                    bool flag3 = flag;
                    if (flag3)
                    {
                        result = list[k];
                        // Only the innermost probe directory is removed; the two parent folders
                        // stay on the drive. If it already existed with contents, Delete throws
                        // and the caller gets "Path Error".
                        Directory.Delete(text);
                        break;
                    }
                }
            }
            catch (Exception ex2)
            {
                throw new Exception("Path Error\n" + ex2.Message);
            }
            // Root name such as "D:\", or "" when no drive qualifies; Path.Combine with "" then
            // yields a path relative to the working directory.
            return result;
        }

        /// <summary>
        /// 遍历文件夹大小
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetFolderSize(string path)
        {
            long num = 0L;
            List<string> list = new List<string>();
            list.Add(path);
            // list works as a queue: the head is taken (Remove drops its first match, which is the
            // head), its file lengths are added and its subdirectories appended, so the whole tree
            // is walked breadth-first. An unreadable folder throws out of the method; an empty
            // tree gives 0.
            while (list.Count > 0)
            {
                string path2 = list[0];
                list.Remove(path2);
                DirectoryInfo directoryInfo = new DirectoryInfo(path2);
                FileInfo[] files = directoryInfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = files[i];
                    num += fileInfo.Length;
                }
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                for (int j = 0; j < directories.Length; j++)
                {
                    DirectoryInfo directoryInfo2 = directories[j];
                    list.Add(directoryInfo2.FullName);
                }
            }
            return num;
        }

        public static List<string> GetListDisk()
        {
            List<string> list = new List<string>();
            ManagementClass managementClass = new ManagementClass("Win32_DiskDrive");
            foreach (ManagementObject managementObject in managementClass.GetInstances())
            {
                // Only disks whose MediaType is exactly "External hard disk media" are kept; a
                // null MediaType is skipped.
                bool flag = managementObject.Properties["MediaType"].Value != null && !(managementObject.Properties["MediaType"].Value.ToString() != "External hard disk media");
                if (flag)
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObject.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementBaseObject managementBaseObject2 in ((ManagementObject)managementBaseObject).GetRelated("Win32_LogicalDisk"))
                        {
                            // Name is the drive letter with colon, e.g. "E:", without a trailing
                            // backslash; a disk with several partitions adds several names.
                            list.Add(managementBaseObject2.Properties["Name"].Value.ToString());
                        }
                    }
                }
            }
            return list;
        }
    }
}
