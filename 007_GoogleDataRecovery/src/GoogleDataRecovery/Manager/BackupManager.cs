/*
 * Checks whether a device's WhatsApp backup folder holds non-empty key, msgstore.db and wa.db
 * files, and keeps static backup settings that other code reads and sets. The backup root defaults
 * to an Android_WhatsApp folder under the disk path DiskHelper returns. The per-device layout is
 * root/serial/apps/com.whatsapp, with the key under f and the two databases under db.
 */
using System;
using System.IO;
using TS.Common.Helper;
using AppService.Component;
using AppService;

namespace GoogleDataRecovery.Manager
{
    public class BackupManager
    {
        public static string BackupDbFolder = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(false), "Android_WhatsApp");
        public static string BackupMediaPath = "";
        public static bool RestallWhatsAppSucceed = false;
        public static bool CompleteEveryDayDbFlag = false;
        public static string SoftwareName = TSApplication.appConfig.Name;
        /// <summary>
        /// 检查备份的时候Whatsapp的Database是否损坏：判断备份中是否存在key，msgstore.db，wa.db
        /// </summary>
        public static bool IsHaveValidDbFiles(string BackupPath, string Serial)
        {
            try
            {
                if (string.IsNullOrEmpty(Serial))
                {
                    return false;
                }
                // A null or empty BackupPath falls back to the shared default root, so callers may
                // pass either.
                string preDbBackupFolder = string.IsNullOrEmpty(BackupPath) ? BackupDbFolder : BackupPath;

                string dbBackupFolder = Path.Combine(preDbBackupFolder, Serial);
                string preDbbkPath = Path.Combine(dbBackupFolder, "apps", "com.whatsapp", "f");
                string dbbkPath = Path.Combine(dbBackupFolder, "apps", "com.whatsapp", "db");
                // Both subfolders must exist before any file is checked; a missing folder returns
                // false without logging a warning.
                if (!Directory.Exists(dbbkPath) || !Directory.Exists(preDbbkPath))
                {
                    return false;
                }
                string msgStore = Path.Combine(dbbkPath, "msgstore.db");
                string wa = Path.Combine(dbbkPath, "wa.db");
                string key = Path.Combine(preDbbkPath, "key");
                // The && chain stops at the first missing or empty file, so only that file gets a
                // warning logged.
                bool ret = CheckFileExists(msgStore)&&CheckFileExists(wa)&&CheckFileExists(key);

                return ret;
            }
            catch(Exception ex)
            {
                LogManager.GetLog4logger("").Error("BackupManager.IsHaveValidDbFiles", ex);
                return false;
            }
        }

        private static bool CheckFileExists(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // A zero-length file is treated the same as an absent one, so an empty database still
            // fails the check.
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                LogManager.GetLog4logger("").Warn("check db files,some files not exists ,file:" + filePath);
                return false;
            }

            return true;

        }


    }
}
