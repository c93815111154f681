using System;
using System.Linq;
using System.Reflection;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.ViewModels;
using Xunit;

namespace Tests.Google
{
    public class SavedKeyTests
    {
        [Fact]
        public void KeySavedForTheNumberAndDateIsUsedBeforeAskingForOne()
        {
            // A unique number means no earlier key file can match.
            var backup = new BackupWhatsappData("savedkey-" + Guid.NewGuid().ToString("N"), new WhatsAppData { name = "b", updateTime = "2024-01-02T03:04:05Z" });
            var download = new WhatsAppDataDownloadViewModel { Tel = backup.Tel };
            // _backup and SavedKeyFile are private and reached by reflection, so renaming them
            // breaks this only at run time.
            typeof(WhatsAppDataDownloadViewModel).GetField("_backup", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(download, backup);
            string SavedKeyFile(string cryptDb) => (string)typeof(WhatsAppDataDownloadViewModel).GetMethod("SavedKeyFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(download, new object[] { cryptDb });
            string keyFile = null;
            try
            {
                // A crypt14 database never uses a saved key: the result is null and the status is
                // VerifyWithoutHistory.
                Assert.Null(SavedKeyFile(@"C:\b\Databases\msgstore.db.crypt14"));
                Assert.Equal(BackupStatus.VerifyWithoutHistory, download.Status);

                // crypt15 with no saved key gives null and asks for the key (Decrypt15WithKey).
                Assert.Null(SavedKeyFile(@"C:\b\Databases\msgstore.db.crypt15"));
                Assert.Equal(BackupStatus.Decrypt15WithKey, download.Status);

                // Once a key is saved for this number and backup date, it is returned and the
                // status becomes VerifyWithHistory.
                keyFile = DecryptKeyFilesManager.Instance().CreateKeyFilePathByKey(backup.Tel, backup.BackupDate, string.Concat(Enumerable.Repeat("0aff", 16)));
                Assert.Equal(keyFile, SavedKeyFile(@"C:\b\Databases\msgstore.db.crypt15"));
                Assert.Equal(BackupStatus.VerifyWithHistory, download.Status);
            }
            finally
            {
                DecryptKeyFilesManager.Instance().DeleteKeyFile(keyFile);
            }
        }
    }
}
