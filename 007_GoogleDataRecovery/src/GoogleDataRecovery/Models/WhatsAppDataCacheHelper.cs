/*
 * Resolves where WhatsApp data sits inside a downloaded backup folder. A static table maps each
 * DataType to relative subfolders, and lookups combine these with DownloadBackupDirectory, which
 * must be set first or the path methods throw. It finds the encrypted msgstore.db.* file under
 * Databases and tells whether it is a crypt15 file. It also counts media files, returns the
 * decrypted-database path, and checks whether a file is whole by comparing sizes.
 */
using GoogleDataRecovery.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// ms db 路径,data 
    /// </summary>
    static class WhatsAppDataCacheHelper
    {
        /// <summary>
        /// Filled once in the static constructor and only read afterwards; each value is a list, so
        /// one type could map to several folders, though every entry here has exactly one.
        /// </summary>
        static ConcurrentDictionary<DataType, List<string>> _dic;
        /// <summary>
        /// Used both as the prefix of the encrypted-file search pattern and as the name of the
        /// decrypted output file.
        /// </summary>
        static string MsgstoreDbName = "msgstore.db";

        static WhatsAppDataCacheHelper()
        {
            _dic = new ConcurrentDictionary<DataType, List<string>>();
            _dic.TryAdd(DataType.Gif, new List<string>() { @"Media/WhatsApp Animated Gifs" });
            _dic.TryAdd(DataType.WallPaper, new List<string>() { @"Media/WallPaper" });
            _dic.TryAdd(DataType.Audio, new List<string>() { @"Media/WhatsApp Audio" });
            _dic.TryAdd(DataType.Doc, new List<string>() { @"Media/WhatsApp Documents" });
            _dic.TryAdd(DataType.Image, new List<string>() { @"Media/WhatsApp Images" });
            _dic.TryAdd(DataType.ProfilePhoto, new List<string>() { @"Media/WhatsApp Profile Photos" });
            _dic.TryAdd(DataType.Stiker, new List<string>() { @"Media/WhatsApp Stickers" });
            _dic.TryAdd(DataType.Video, new List<string>() { @"Media/WhatsApp Video" });
            _dic.TryAdd(DataType.VoiceNote, new List<string>() { @"Media/WhatsApp Voice Notes" });
            _dic.TryAdd(DataType.Backups, new List<string>() { @"Backups" });
            _dic.TryAdd(DataType.Databases, new List<string>() { @"Databases" });
        }

        /// <summary>
        /// whatsapp备份的路径
        /// WhatsApp folder
        /// </summary>
        public static string DownloadBackupDirectory { get; set; }
        /// <summary>
        /// 加密的db文件的路径
        /// </summary>
        /// <returns></returns>
        public static string GetCrptyDbPath()
        {
            CheckDownloadBackupDirectory();

            // Takes the first relative folder listed for Databases, which is "Databases".
            var folder = _dic[DataType.Databases].FirstOrDefault();
            if (string.IsNullOrEmpty(folder))
            {
                return string.Empty;
            }

            var fullPath = Path.Combine(DownloadBackupDirectory, folder);
            if (Directory.Exists(fullPath))
            {
                // Matches names such as msgstore.db.crypt15; when several match, the first entry
                // GetFiles returns wins, and an empty folder yields null rather than an empty
                // string.
                var row = Directory.GetFiles(fullPath, MsgstoreDbName + ".*").ToList().FirstOrDefault();
                return row;
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断db是否存在
        /// </summary>
        /// <returns></returns>
        public static bool ExistsCrptyDb()
        {
            return !string.IsNullOrEmpty(GetCrptyDbPath());
        }

        /// <summary>
        /// 判断当前处理的数据库是否是最新的db15
        /// </summary>
        /// <returns></returns>
        public static bool IsCrptyDb15()
        {
            var result = GetCrptyDbPath();
            // Decides by the file name ending alone. Example: ".../Databases/msgstore.db.crypt15"
            // gives true, while msgstore.db.crypt14 or no file at all gives false.
            return !string.IsNullOrEmpty(result) && result.EndsWith("crypt15");
        }

        private static void CheckDownloadBackupDirectory()
        {
            if (string.IsNullOrEmpty(DownloadBackupDirectory))
            {
                // The path-resolving methods call this first, so an unset root fails with an
                // exception instead of producing relative paths.
                throw new ArgumentNullException("DownloadBackupDirectory not set");
            }
        }

        public static List<string> GetWhatsAppPath(DataType dataType)
        {
            CheckDownloadBackupDirectory();

            var result = new List<string>();
            // A type missing from the table yields an empty list rather than an error.
            if (_dic.ContainsKey(dataType))
            {
                _dic[dataType].ForEach(item => result.Add(Path.Combine(DownloadBackupDirectory, item)));
            }

            return result;
        }

        /// <summary>
        /// 统计各个文件夹的个数
        /// </summary>
        /// <returns></returns>
        public static int GetTotalAttachment()
        {
            // Keeps the nine media types; the Databases and Backups folders are not counted as
            // attachments.
            var list = from o in _dic
                       where !(o.Key == DataType.Databases || o.Key == DataType.Backups)
                       select o;

            var total = 0;
            foreach (var item in list)
            {
                var paths = from o in GetWhatsAppPath(item.Key)
                            where Directory.Exists(o)
                            select o;

                foreach (var item2 in paths)
                {
                    // Counts files at every depth below each folder; folders that do not exist
                    // were filtered out above and add zero.
                    total = total + Directory.GetFiles(item2, "*.*", SearchOption.AllDirectories).Count();
                }
            }
            return total;
        }


        /// <summary>
        /// 解密后的db存档的路径
        /// </summary>
        /// <returns></returns>
        public static string DecrptyDbPath()
        {
            CheckDownloadBackupDirectory();

            // Creates the DecrptyDb folder as a side effect, so even the existence check in
            // CheckMsgstoreDbExist leaves that folder on disk.
            var path = Path.Combine(DownloadBackupDirectory, "DecrptyDb");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            var fullpath = Path.Combine(path, MsgstoreDbName);
            return fullpath;
        }

        public static bool CheckMsgstoreDbExist()
        {
            var file = DecrptyDbPath();
            var fi = new FileInfo(file);
            // A zero-byte file counts as absent, the same as a missing one.
            var result = fi.Exists && fi.Length > 0;
            return result;
        }

        /// <summary>
        /// 检查某个db15文件是否是完整的:通过检测文件的大小来判断
        /// </summary>
        /// <param name="fullFilePath"></param>
        /// <returns></returns>
        public static CheckCrptyDbResult CheckCrptyDbWhole(string fullFilePath, long fileSize)
        {
            var fileName = Path.GetFileName(fullFilePath);
            // Names that do not contain msgstore.db return None before the disk is touched;
            // Contains is used, so msgstore.db.crypt15 passes.
            if (!fileName.Contains(MsgstoreDbName))
            {
                return CheckCrptyDbResult.None;
            }

            FileInfo fileInfo = new FileInfo(fullFilePath);
            // Only an exact size match counts as Whole; a missing, shorter or larger file is
            // NotWhole. Example: expected 1,048,576 bytes with 524,288 on disk gives NotWhole.
            var result = fileInfo.Exists && fileInfo.Length == fileSize ? CheckCrptyDbResult.Whole : CheckCrptyDbResult.NotWhole;
            return result;
        }
    }
}
