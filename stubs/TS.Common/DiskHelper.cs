// Stand-in for the maker's common library TS.Common: folder and disk helpers over System.IO.
using System.IO;
using System.Linq;

namespace TS.Common.Helper
{
    public static class DiskHelper
    {
        /// <summary>Creates the folder (and its parents) and returns its path.</summary>
        public static string CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Copies every file and folder below source into target, overwriting files.</summary>
        public static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>Free bytes of the drive whose root is driveName (e.g. "C:\"), 0 when there is none.</summary>
        public static long GetHardDiskFreeSpace(string driveName)
        {
            DriveInfo drive = DriveInfo.GetDrives().FirstOrDefault(d => d.Name == driveName && d.IsReady);
            return drive == null ? 0 : drive.TotalFreeSpace;
        }

        /// <summary>
        /// Root of the ready fixed drive with the most free space (removable drives count too when
        /// includeRemovable is true); empty when there is none.
        /// </summary>
        public static string GetHardDiskLargestFreeSpace(bool includeRemovable)
        {
            DriveInfo drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && (d.DriveType == DriveType.Fixed || (includeRemovable && d.DriveType == DriveType.Removable)))
                .OrderByDescending(d => d.TotalFreeSpace)
                .FirstOrDefault();
            return drive == null ? string.Empty : drive.RootDirectory.Name;
        }

        /// <summary>The file-name part of path with characters not allowed in file names replaced.</summary>
        public static string GetFileName(string path, char replacement)
        {
            int cut = path.LastIndexOfAny(new[] { '\\', '/' });
            return GetLegalString(path.Substring(cut + 1), replacement);
        }

        public static string GetLegalString(string name, char replacement)
        {
            foreach (char ch in Path.GetInvalidFileNameChars())
                name = name.Replace(ch, replacement);
            return name;
        }
    }
}
