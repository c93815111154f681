/*
 * Queries local storage: the free space of a drive or of the drive holding a path, the fixed drive
 * with the most free space, the total size of a folder tree, and, through WMI, the partition
 * letters of external hard disks. Each method reads the system afresh and keeps no state.
 */
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace DeleteDataRecover.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// 获得目录剩余磁盘空间
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long HardDiskFreeSpace = 0;
            DriveInfo[] hardDiskList = DriveInfo.GetDrives();
            foreach (DriveInfo drive in hardDiskList)
            {
                // Drive names include the trailing backslash, so "C:\" matches in any case but
                // "C:" does not; when nothing matches, the result is 0.
                if (string.Equals(drive.Name, str_HardDiskName, System.StringComparison.OrdinalIgnoreCase))
                {
                    HardDiskFreeSpace = drive.TotalFreeSpace;
                    break;
                }
            }
            return HardDiskFreeSpace;
        }

        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // GetPathRoot gives "D:\" for "D:\data\x"; a relative path yields an empty root, which
            // matches no drive and gives 0.
            var driveName = Path.GetPathRoot(path);
            return GetHardDiskFreeSpace(driveName);
        }

        /// <summary>
        /// 获得磁盘剩余空间最大的名称
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskLargestFreeSpace()
        {
            string hardDiskName = "";
            List<string> hardDiskNameList = new List<string>();
            List<long> hardDiskFreeSpaceList = new List<long>();
            DriveInfo[] hardDiskList = DriveInfo.GetDrives();
            foreach (DriveInfo drive in hardDiskList)
            {
                // Only ready drives that are not CD, network, RAM, removable or rootless are
                // considered.
                if (drive.DriveType == DriveType.CDRom || drive.DriveType == DriveType.Network || drive.DriveType == DriveType.NoRootDirectory || drive.DriveType == DriveType.Ram || drive.DriveType == DriveType.Removable || !drive.IsReady)
                {
                    continue;
                }
                hardDiskFreeSpaceList.Add(drive.TotalFreeSpace);
                hardDiskNameList.Add(drive.RootDirectory.Name);
            }
            //冒泡排下序
            //排序：使用冒泡法排序
            for (int i = 0; i < hardDiskFreeSpaceList.Count; i++)
            {
                for (int j = 0; j < hardDiskFreeSpaceList.Count - 1 - i; j++)
                {
                    if (hardDiskFreeSpaceList[j] < hardDiskFreeSpaceList[j + 1])
                    {
                        long temp = hardDiskFreeSpaceList[j + 1];
                        hardDiskFreeSpaceList[j + 1] = hardDiskFreeSpaceList[j];
                        hardDiskFreeSpaceList[j] = temp;
                        string mTemp = hardDiskNameList[j + 1];
                        hardDiskNameList[j + 1] = hardDiskNameList[j];
                        hardDiskNameList[j] = mTemp;
                    }
                }
            }

            // Takes the first entry, which is the drive with the most free space; with no eligible
            // drive, the empty string is returned.
            for (int i = 0; i < hardDiskFreeSpaceList.Count; i++)
            {
                bool success = true;
                if (success)
                {
                    hardDiskName = hardDiskNameList[i];
                    break;
                }
            }
            return hardDiskName;
        }

        /// <summary>
        /// Walks the tree breadth-first, using the list as a queue, and sums the length of every
        /// file; an error reading any folder passes to the caller.
        /// </summary>
        public static long GetFolderSize(string path)
        {
            long totalSize = 0;
            List<string> folderList = new List<string>();
            folderList.Add(path);
            while (folderList.Count > 0)
            {
                string folderPath = folderList[0]; folderList.Remove(folderPath);
                DirectoryInfo directory = new DirectoryInfo(folderPath);
                //文件
                foreach (FileInfo f in directory.GetFiles())
                {
                    totalSize += f.Length;
                }
                //文件夹
                foreach (DirectoryInfo m in directory.GetDirectories())
                {
                    folderList.Add(m.FullName);
                }
            }
            return totalSize;
        }

        public static List<string> GetListDisk()
        {
            List<string> list = new List<string>();
            ManagementClass cimobject1 = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection moc1 = cimobject1.GetInstances();
            foreach (ManagementObject mo1 in moc1)
            {
                // Drives whose MediaType is missing or is anything else are skipped.
                if (mo1.Properties["MediaType"].Value == null || mo1.Properties["MediaType"].Value.ToString() != "External hard disk media")
                {
                    continue;
                }
                foreach (ManagementObject mo2 in mo1.GetRelated("Win32_DiskPartition"))
                {
                    foreach (ManagementBaseObject mo3 in mo2
                        .GetRelated("Win32_LogicalDisk"))
                    {
                        // Follows each drive's partitions to their logical disks and adds each
                        // disk name, such as "E:".
                        list.Add(mo3.Properties["Name"].Value.ToString());
                    }
                }
            }
            return list;
        }
    }
}
