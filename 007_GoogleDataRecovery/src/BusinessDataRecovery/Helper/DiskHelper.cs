/*
 * Reads drive information to find the free space of a drive or of a path, picks the fixed local
 * drive with the most free space, sums the sizes of a folder's files, and lists the drive letters
 * of external disks through WMI. GetSpecifyDirectoryFreeSpace reduces a path to its root and hands
 * it to GetHardDiskFreeSpace, so both depend on the exact drive-name match. Every method reads the
 * system again on each call, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace BusinessDataRecovery.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// Matches a drive only when its Name equals the argument, ignoring case, as in "C:\". Any
        /// other form, or an unknown drive, returns 0.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)

        {
            long totalFreespace = 0;
            DriveInfo[] drive = DriveInfo.GetDrives();
            foreach (DriveInfo d in drive)
            {
                if (string.Equals(d.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    totalFreespace = d.TotalFreeSpace;
                    break;
                }
            }
            return totalFreespace;
        }

        /// <summary>
        /// 获取指定路径剩余空间
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // Path.GetPathRoot gives "C:\" for "C:\data\x", which is the form DriveInfo.Name uses.
            // A relative path yields an empty root, so the result is 0.
            string rootPath = Path.GetPathRoot(path);
            var driveFreeSpace = GetHardDiskFreeSpace(rootPath);
            return driveFreeSpace;
        }


        /// <summary>
        /// 获取剩余空间最大的硬盘
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskLargestFreeSpace()
        {
            string str_HardDiskName = "";
            List<string> diskNames = new List<string>();

            List<long> totalFreespaces = new List<long>();

            try
            {
                DriveInfo[] drive = DriveInfo.GetDrives();
                foreach (DriveInfo d in drive)
                {
                    // Only Fixed and Unknown drives that are ready are kept. Skipping drives that
                    // are not ready keeps TotalFreeSpace from throwing.
                    if (d.DriveType == DriveType.CDRom || d.DriveType == DriveType.Network || d.DriveType == DriveType.NoRootDirectory || d.DriveType == DriveType.Ram || d.DriveType == DriveType.Removable || !d.IsReady)
                    {
                        continue;
                    }
                    totalFreespaces.Add(d.TotalFreeSpace);
                    diskNames.Add(d.RootDirectory.Name);
                }
                // This bubble sort orders drives by descending free space and swaps diskNames in
                // step, so each name stays paired with its size. Example: C: with 50 GB and D:
                // with 200 GB ends with D:\ first.
                for (int i = 0; i < totalFreespaces.Count; i++)
                {
                    for (int j = 0; j < totalFreespaces.Count - 1 - i; j++)
                    {
                        if (totalFreespaces[j] < totalFreespaces[j + 1])
                        {
                            long temp = totalFreespaces[j + 1];
                            totalFreespaces[j + 1] = totalFreespaces[j];
                            totalFreespaces[j] = temp;

                            string tempString = diskNames[j + 1];
                            diskNames[j + 1] = diskNames[j];
                            diskNames[j] = tempString;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading drives is rethrown as a plain Exception with the
                // original message prefixed. The inner exception is not attached.
                throw new Exception("GetHardDiskLargestFreeSpace Error====>" + ex.Message);
            }
            try
            {
                for (int i = 0; i < totalFreespaces.Count; i++)
                {

                    if (true)
                    {
                        str_HardDiskName = diskNames[i];
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Path Error\n" + ex.Message);
            }
            // The result is the first name after sorting, which is the drive with the most free
            // space. With no qualifying drive it stays an empty string.
            return str_HardDiskName;
        }

        /// <summary>
        /// Sums file lengths under path breadth-first, using a work list instead of recursion. A
        /// directory that cannot be read makes GetFiles or GetDirectories throw out of the whole
        /// call.
        /// </summary>
        public static long GetFolderSize(string path)
        {
            long total = 0;
            List<string> pathList = new List<string>
            {
                path
            };

            while (pathList.Count > 0)
            {
                string item = pathList[0];
                pathList.Remove(item);

                //在当前目录下查找所有符合条件的文件，返回泛型数组
                var dir = new DirectoryInfo(item);
                FileInfo[] fileArr = dir.GetFiles();
                foreach (FileInfo tempFile in fileArr)
                {
                    total += tempFile.Length;
                }
                //获得dir中所有文件夹信息数组
                DirectoryInfo[] subDirArr = dir.GetDirectories();
                foreach (DirectoryInfo subDir in subDirArr)
                {
                    pathList.Add(subDir.FullName);
                }

            }
            return total;
        }

        /// <summary>
        /// 获取本机已连接的所有移动硬盘
        /// </summary>
        /// <returns></returns>
        public static List<string> GetListDisk()
        {
            List<string> DiskNameList = new List<string>();
            ManagementClass mc = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Only physical disks whose WMI MediaType is exactly "External hard disk media"
                // are used, and a null MediaType is skipped.
                if (mo.Properties["MediaType"].Value == null || mo.Properties["MediaType"].Value.ToString() != "External hard disk media")
                {
                    continue;
                }
                //逻辑盘
                foreach (ManagementObject disk in mo.GetRelated("Win32_DiskPartition"))
                {
                    // The code walks from disk to partitions to logical disks through WMI
                    // associations. The logical disk Name is a drive letter such as "E:", with no
                    // trailing backslash.
                    foreach (ManagementObject part in disk.GetRelated("Win32_LogicalDisk"))
                    {
                        DiskNameList.Add(part.Properties["Name"].Value.ToString());//盘符
                    }
                }
            }
            return DiskNameList;
        }
    }
}
