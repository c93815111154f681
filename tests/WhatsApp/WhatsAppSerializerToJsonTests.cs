using System.Collections.Generic;
using System.IO;
using System.Linq;
using WhatsApp.Helper;
using WhatsApp.Models;
using Xunit;

namespace Tests.WhatsApp
{
    public class WhatsAppSerializerToJsonTests
    {
        [Fact]
        public void BackupRecordsAreWrittenLoadedAndDeletedByDate()
        {
            // GetTempFileName creates an empty file, so the records start from nothing.
            string path = Path.GetTempFileName();
            try
            {
                var records = new WhatsAppSerializerToJson { JsonPath = path };
                Assert.Equal(0, records.WriteBackupFileInfo(new BackupFileInfo { Date = "d1", Path = "p1" }));
                Assert.Equal(0, records.WriteBackupFileInfo(new BackupFileInfo { Date = "d2", Path = "p2" }));

                // Records match by Date alone; deleting a date that is no longer stored returns -4
                // and leaves the file as it was.
                Assert.Equal(0, records.DeleteBackupFileInfo(new BackupFileInfo { Date = "d1" }));
                Assert.Equal(-4, records.DeleteBackupFileInfo(new BackupFileInfo { Date = "d1" }));

                var infos = new List<BackupFileInfo>();
                Assert.Equal(0, records.LoadBackupFileInfos(ref infos));
                Assert.Equal(new[] { "p2" }, infos.Select(i => i.Path));
            }
            finally
            {
                // Removes the temporary file even when an assert fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void BackupRecordWithAStoredDateReplacesTheStoredOne()
        {
            string path = Path.GetTempFileName();
            try
            {
                var records = new WhatsAppSerializerToJson { JsonPath = path };
                Assert.Equal(0, records.WriteBackupFileInfo(new BackupFileInfo { Date = "d1", Path = "p1" }));
                // A second write with a stored date replaces that record rather than adding one,
                // so only p2 remains.
                Assert.Equal(0, records.WriteBackupFileInfo(new BackupFileInfo { Date = "d1", Path = "p2" }));

                var infos = new List<BackupFileInfo>();
                Assert.Equal(0, records.LoadBackupFileInfos(ref infos));
                Assert.Equal(new[] { "p2" }, infos.Select(i => i.Path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
