/*
 * Plain record for one backup history row: account name, time text, size, path and a show flag.
 */
namespace GoogleDataRecovery.Models
{
    public class HistoryDataModel
    {
        public string AccoutName { get; set; }

        public string BackupTime { get; set; }

        public long BackupSize { get; set; }

        public string BackupPath { get; set; }

        public bool BackupShow { get; set; }

        
    }
}
