/*
 * Holds static backup state shared across the WhatsApp feature and checks what a backup folder
 * contains. The WhatsApp and WeChat backup folders are computed once, when the class is first
 * used, on the drive that DiskHelper reports as having the most free space. IsHaveValidDbFiles
 * checks a device backup for its database and key files. RecordBackupFolder adds BackupDbFolder to
 * the JSON backup list kept by an IWhatsAppSerializerToJson.
 */
using AndroidProc;
using AppService.Component;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WhatsApp.Helper;
using WhatsApp.Helper.BackupFileInfoSerializer;
using WhatsApp.Models;

namespace WhatsApp.Manager
{
    public class BackupManager
    {
        /// <summary>
        /// Static initializers run once, so if free space changes later these folders keep the
        /// drive chosen at first use.
        /// </summary>
        public static string BackupDbFolder = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "Android_WhatsApp");
        public static string WeChatBackupDbFolder = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "Android_WeChat");
        public static string BackupMediaPath = "";
        public static string BackuptempInfoPath = "";
        public static bool RestallWhatsAppSucceed = false;
        /// <summary>
        /// whether has complete backup in everyday
        /// </summary>
        public static bool CompleteEveryDayDbFlag = false;
        public static string SoftwareName = "";

        /// <summary>
        /// Return true while msgstore.db and wa.db and key file in BackupDbFolder/SerialNumber
        /// </summary>
        /// <returns></returns>
        public static bool IsHaveValidDbFiles(string BackupPath, string Serial, bool isCheckWal = true)
        {
            try
            {
                if (string.IsNullOrEmpty(Serial))
                {
                    return false;
                }
                // An empty BackupPath falls back to BackupDbFolder. For example, folder X and
                // serial S give the key folder X\S\apps\com.whatsapp\f and the db folder
                // X\S\apps\com.whatsapp\db.
                string dbFolderPath = string.IsNullOrEmpty(BackupPath) ? BackupDbFolder : BackupPath;
                dbFolderPath = Path.Combine(dbFolderPath, Serial);
                string keyPath = Path.Combine(dbFolderPath, "apps", "com.whatsapp", "f");
                dbFolderPath = Path.Combine(dbFolderPath, "apps", "com.whatsapp", "db");
                if (!Directory.Exists(dbFolderPath) || !Directory.Exists(keyPath))
                {
                    return false;
                }

                string msgStore = Path.Combine(dbFolderPath, "msgstore.db");
                string wa = Path.Combine(dbFolderPath, "wa.db");
                string key = Path.Combine(keyPath, "key");
                // When isCheckWal is false, wa.db is not required, so only msgstore.db and key
                // must be present.
                if (isCheckWal)
                {
                    return (CheckFileExists(msgStore) && CheckFileExists(wa) && CheckFileExists(key));
                }
                else
                {
                    return (CheckFileExists(msgStore) && CheckFileExists(key));
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an invalid character in the path, is logged and counts as
                // no valid backup.
                LogManager.GetLog4logger("").Error("BackupManager.IsHaveValidDbFiles", ex);
                return false;
            }
        }

        /// <summary>
        /// Lists BackupDbFolder among the backups that MainWindow deletes when WhatsApp is opened
        /// again; the downgrade page and the own-backup page both keep their device folder in it.
        /// </summary>
        public static void RecordBackupFolder()
        {
            // Return codes from the store are ignored. If loading fails, infos is still an empty
            // list, so a write is attempted.
            IWhatsAppSerializerToJson records = BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance();
            List<BackupFileInfo> infos = new List<BackupFileInfo>();
            records.LoadBackupFileInfos(ref infos);
            // The folder is matched by exact path string. Records are keyed by Date to the second,
            // so a second call in the same second would replace the first record.
            if (!infos.Any(info => info.Path == BackupDbFolder))
            {
                records.WriteBackupFileInfo(new BackupFileInfo { Path = BackupDbFolder, Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            }
        }

        /// <summary>
        /// check whether a db file is existed.
        /// </summary>
        /// <param name="filePath">file to check</param>
        /// <returns>true:file exist</returns>
        private static bool CheckFileExists(string filePath)
        {
            // A file that exists but is empty counts as missing, and it is logged as a warning.
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                LogManager.GetLog4logger("").Warn("check db files,some files not exists ,file:" + filePath);
                return false;
            }
            return true;
        }
    }
}
