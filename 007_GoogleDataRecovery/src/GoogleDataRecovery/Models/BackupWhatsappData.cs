using AppService.Core;
using GoogleDataRecovery.Helper;
using System;
using System.Globalization;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// One WhatsApp backup on Google Drive: the phone number it belongs to and its Drive data.
    /// </summary>
    public class BackupWhatsappData : PropertyChangedBase
    {
        public BackupWhatsappData(string tel, WhatsAppData data)
        {
            Tel = tel;
            Data = data;
            // The backup size comes from its metadata; a backup without metadata counts as empty.
            TotalSize = data?.metadata == null ? 0 : (long)data.metadata.backupSize;
            DateTime date;
            BackupDate = DateTime.TryParse(data?.updateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        public string Tel { get; private set; }

        public WhatsAppData Data { get; private set; }

        public long TotalSize { get; private set; }

        public string TotalSizeStr => FileSizeHelper.LongToSizeString(TotalSize);

        public DateTime BackupDate { get; private set; }

        private bool _hasSelected;
        public bool HasSelected
        {
            get { return _hasSelected; }
            set
            {
                _hasSelected = value;
                NotifyOfPropertyChange("HasSelected");
            }
        }
    }

    /// <summary>
    /// A backup already downloaded, as kept in the download history.
    /// </summary>
    public class HistoryBackupWhatsappData : BackupWhatsappData
    {
        public HistoryBackupWhatsappData(SaveData saveData)
            : base(saveData.Tel, saveData.WhatsAppData)
        {
            SaveDataId = saveData.Id;
            LocalPath = saveData.LocalPath;
            DownloadedDate = saveData.DownloadDate;
        }

        public string SaveDataId { get; private set; }

        public string LocalPath { get; private set; }

        public DateTime DownloadedDate { get; private set; }
    }
}
