/*
 * Defines the data shapes for a WhatsApp backup record and its metadata. Member names are kept
 * lower-case as written, and HistoryWhatsapp serializes WhatsAppData under these names. Sizes use
 * mixed types: sizeBytes is text, backupSize and mediaSize are doubles, and chatdbSize and
 * videoSize are longs.
 */
using AppService.Component;
using GoogleDataRecovery.Helper;
using log4net;
using System.Windows;

namespace GoogleDataRecovery.Models
{
    #region whatsapp Models
    public class WhatsAppData
    {
        public Metadata metadata { get; set; }
        public string name { get; set; }
        /// <summary>
        /// backup.bhs的大小
        /// </summary>
        public string sizeBytes { get; set; }

        public string updateTime { get; set; }

        /// <summary>
        /// Debug text with only the name and size, such as "name:X sizeBytes:100".
        /// </summary>
        public override string ToString()
        {
            return "name:" + name + " sizeBytes:" + sizeBytes;
        }

    }

    public class Metadata
    {
        public string backupExpiry { get; set; }
        public int backupFrequency { get; set; }
        public int backupNetworkSettings { get; set; }
        /// <summary>
        /// backup大小
        /// </summary>
        public double backupSize { get; set; }
        public int backupVersion { get; set; }
        /// <summary>
        /// Msgstroe.db.crypt的大小
        /// </summary>
        public long chatdbSize { get; set; }
        public bool encryptedBackupEnabled { get; set; }
        public bool includeVideosInBackup { get; set; }
        public LocalSettings localSettings { get; set; }

        public double mediaSize { get; set; }
        public int numOfMediaFiles { get; set; }
        public int numOfMessages { get; set; }
        public int numOfPhotos { get; set; }
        public string versionOfAppWhenBackup { get; set; }

        /// <summary>
        /// Starts at 0 explicitly, so a record that never sets this value reports no video size.
        /// </summary>
        public long videoSize { get; set; } = 0;

        /// <summary>
        /// Only mediaSize and numOfMessages are shown.
        /// </summary>
        public override string ToString()
        {
            //这里只返回部分，可以随意组合。
            return string.Format("mediaSize:{0} numOfMessages:{1}", mediaSize, numOfMessages);
        }

    }

    public class LocalSettings
    {
        public bool input_enter_send { get; set; }
    }

    #endregion
}
