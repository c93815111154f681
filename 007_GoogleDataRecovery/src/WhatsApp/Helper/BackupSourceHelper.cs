/*
 * Keeps two process-wide settings in static properties that other code sets and reads later: the
 * chosen backup way and the Crypt15 decryption way. Both start as None and hold whatever value was
 * last set, with no validation or locking.
 */
namespace WhatsApp.Helper
{
    /// <summary>
    /// 备份原路径助手类
    /// </summary>
    public class BackupSourceHelper
    {
        private static BackupWay _backupWay { get; set; } = BackupWay.None;

        private static Crypt15DecryptWay crypt15DecryptWay { get; set; } = Crypt15DecryptWay.None;

        /// <summary>
        /// 设置备份源
        /// </summary>
        /// <param name="backupWay"></param>
        public static void SetBackupSource(BackupWay backupWay)
        {
            // Overwrites the previous choice, and every later GetBackupWay call returns this
            // value.
            _backupWay = backupWay;
        }

        /// <summary>
        /// 获取备份方式
        /// </summary>
        /// <returns></returns>
        public static BackupWay GetBackupWay()
        {
            return _backupWay;
        }

        /// <summary>
        /// 获取Crypt15数据解密方式
        /// </summary>
        public static Crypt15DecryptWay GetCrypt15DecryptWay()
        {
            return crypt15DecryptWay;
        }

        /// <summary>
        /// 设置Crypt15数据解密方式
        /// </summary>
        /// <param name="decryptWay"></param>
        public static void SetCrypt15DecryptWay(Crypt15DecryptWay decryptWay)
        {
            crypt15DecryptWay = decryptWay;
        }
    }
}
