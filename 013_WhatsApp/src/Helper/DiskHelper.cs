/*
 * Answers disk-space questions for local drives: free bytes for a drive root or for the root of
 * any path, the fixed drive with the most free space that also accepts a new folder, and the total
 * byte size of a folder tree. The path-based lookup gets its root from Path.GetPathRoot and reuses
 * the drive-name match, so both return 0 when no drive name matches.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WhatsApp.Helper
{
    public static class DiskHelper
    {
        /// <summary>
        /// The name must equal DriveInfo.Name, including the trailing separator but ignoring
        /// case. "C:\" or "c:\" match, but "C:" returns 0. A result of 0 also means no drive had
        /// that name.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freeSpace = 0;
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (string.Equals(drive.Name, str_HardDiskName, StringComparison.OrdinalIgnoreCase))
                {
                    // TotalFreeSpace counts all free bytes on the volume, without regard to
                    // per-user quotas.
                    freeSpace = drive.TotalFreeSpace;
                    break;
                }
            }
            return freeSpace;
        }

        public static long GetSpecifyDirectoryFreeSpace(string path)
        {
            // For "D:\data\x.bin" the root is "D:\", which matches DriveInfo.Name. A relative path
            // gives an empty root and "C:file" gives "C:", so both of these end in 0.
            var root = Path.GetPathRoot(path);
            return GetHardDiskFreeSpace(root);
        }

        public static string GetHardDiskLargestFreeSpace()
        {
            string hardDiskLargestFreeSpace = "";
            var directorys = new List<string>();
            var freeSpaces = new List<long>();
            var drives = DriveInfo.GetDrives();
            foreach (var drive in drives)
            {
                // Only ready drives that are not optical, network, RAM, removable or rootless
                // qualify, which leaves Fixed and Unknown drive types.
                if (drive.DriveType != DriveType.CDRom && drive.DriveType != DriveType.Network
                    && drive.DriveType != DriveType.NoRootDirectory && drive.DriveType != DriveType.Ram
                    && drive.DriveType != DriveType.Removable && drive.IsReady)
                {
                    // Integer division truncates to whole gigabytes, so 53,687,091,200 bytes
                    // becomes 50, and drives with 50.2 GB and 50.9 GB tie.
                    freeSpaces.Add(drive.TotalFreeSpace / 1024 / 1024 / 1024);
                    directorys.Add(drive.RootDirectory.Name);
                }
            }

            // This is a descending bubble sort that swaps both lists together, so each root name
            // stays paired with its size. A strict less-than keeps tied drives in enumeration
            // order. Sizes 10, 50, 30 end as 50, 30, 10.
            for (int i = 0; i < freeSpaces.Count; i++)
            {
                //冒泡排序
                for (int j = 0; j < freeSpaces.Count - 1 - i; j++)
                {
                    if (freeSpaces[j] < freeSpaces[j + 1])
                    {
                        long tempDir = freeSpaces[j + 1];
                        freeSpaces[j + 1] = freeSpaces[j];
                        freeSpaces[j] = tempDir;

                        string tempfreeSpaces = directorys[j + 1];
                        directorys[j + 1] = directorys[j];
                        directorys[j] = tempfreeSpaces;
                    }
                }
            }

            try
            {
                for (int i = 0; i < freeSpaces.Count; i++)
                {
                    // A fixed nested probe folder is tried on each candidate in size order to find
                    // the first drive that accepts a new directory.
                    string tempPath = Path.Combine(directorys[i], "Peldabex", "itunes", "这种文件名还能重名我就自杀");
                    bool bResult = true;
                    try
                    {
                        if (!Directory.Exists(tempPath))
                        {
                            Directory.CreateDirectory(tempPath);
                            bResult = true;
                        }
                    }
                    catch
                    {
                        // Any exception while creating the folder rejects this drive, and the loop
                        // moves on to the next one.
                        bResult = false;
                    }
                    // A probe folder that already existed also counts as success. Either way it is
                    // deleted here, and a failure of that delete is rethrown below as "Path Error"
                    // plus the original message.
                    if (bResult)
                    {
                        hardDiskLargestFreeSpace = directorys[i];
                        Directory.Delete(tempPath);
                        break;
                    }
                }

            }
            catch (Exception objException)
            {
                throw new Exception("Path Error\n" + objException.Message);
            }

            return hardDiskLargestFreeSpace;
        }

        public static long GetFolderSize(string path)
        {
            long folderSize = 0;
            var dirs = new List<string>();

            dirs.Add(path);
            // This is a breadth-first walk that uses the list as a queue. Each directory's file
            // lengths are summed and its subdirectories are appended, so nested files count too.
            // Any exception from GetFiles or GetDirectories ends the whole call.
            while (dirs.Count > 0)
            {
                var nowdir = dirs[0];
                dirs.Remove(nowdir);
                var di = new DirectoryInfo(nowdir);
                var files = di.GetFiles();
                foreach (var fi in files)
                {
                    folderSize +=(long)fi.Length;
                }
                var nextdirs = di.GetDirectories();
                foreach (var ndir in nextdirs)
                {
                    dirs.Add(ndir.FullName);
                }
            }
            return folderSize;
        }
    }
}
