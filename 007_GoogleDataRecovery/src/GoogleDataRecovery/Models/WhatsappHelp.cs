/*
 * Holds one backup chosen for recovery in a static slot shared across the process. Setting
 * replaces the stored value, getting returns the latest one, and the slot is null before any set
 * and after Clear.
 */
using AppService.Component;
using log4net;

namespace GoogleDataRecovery.Models
{
    // 恢复帮助类
    public class WhatsappHelp
    {
        private static BackupWhatsappData _backupWhatsappData;
        /// <summary>
        /// 设置需要恢复的数据
        /// </summary>
        /// <param name="backupWhatsappData"></param>
        public static void SetNeedRecoveryBackupData(BackupWhatsappData backupWhatsappData)
        {
            _backupWhatsappData = backupWhatsappData;
        }
        /// <summary>
        /// 获取需要恢复的数据
        /// </summary>
        /// <returns></returns>
        public static BackupWhatsappData GetNeedRecoveryBackupData()
        {
            return _backupWhatsappData;
        }

        public static void Clear()
        {
            _backupWhatsappData = null;
        }
    }

}
