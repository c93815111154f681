using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidProc;
using AppService.Core;
using WhatsApp.Helper;
using WhatsApp.Helper.BackupFileInfoSerializer;
using WhatsApp.Manager;
using WhatsApp.Models;
using Xunit;

namespace Tests.WhatsApp
{
    /// <summary>
    /// What the downgrade backup leaves in BackupDbFolder/&lt;serial&gt;, and the daily flag that its
    /// page sets on success (the page itself holds WPF dialogs, which Mono cannot load).
    /// </summary>
    public class BackupWhatsAppDataTests : IDisposable
    {
        /// <summary>
        /// A random folder per instance, so each test starts with no files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// BackupDbFolder is static; the value seen at construction is restored in Dispose.
        /// </summary>
        private readonly string backupDbFolder = BackupManager.BackupDbFolder;

        public void Dispose()
        {
            BackupManager.BackupDbFolder = backupDbFolder;
            // The daily flag is static too and is cleared so it cannot leak into another test.
            BackupManager.CompleteEveryDayDbFlag = false;
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private string Write(string file, string text)
        {
            // Files go under root/<serial>/apps/com.whatsapp, the folder the checks look in for
            // serial S1.
            string path = Path.Combine(root, "S1", "apps", "com.whatsapp", file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ABackupCountsWithNonEmptyDatabasesAndKeyOfItsSerial()
        {
            Write("db/msgstore.db", "m");
            // An empty key file does not count, even with a database present.
            Write("f/key", "");
            Assert.False(BackupManager.IsHaveValidDbFiles(root, "S1", false));

            Write("f/key", "k");
            Assert.True(BackupManager.IsHaveValidDbFiles(root, "S1", false));
            // The last argument also demands wa.db; a different serial finds nothing.
            Assert.False(BackupManager.IsHaveValidDbFiles(root, "S1", true));

            Write("db/wa.db", "w");
            Assert.True(BackupManager.IsHaveValidDbFiles(root, "S1", true));
            Assert.False(BackupManager.IsHaveValidDbFiles(root, "S2", true));
        }

        [Fact]
        public void DowngradeBacksUpAgainUntilTodaysBackupIsCompleteAndValid()
        {
            // The connected device's serial decides which folder under BackupDbFolder is checked,
            // so it is set up first.
            IoC.Initialize(new[] { GetType().Assembly });
            IoC.Register<IDeviceManager>(new DeviceManager());
            ConnectManager.GetInstance().SetDeviceInfo(new DeviceBaseInfo { Serial = "S1" });
            BackupManager.BackupDbFolder = root;
            // The type is looked up by name, spelled as it stands in the assembly.
            object way = Activator.CreateInstance(typeof(BackupManager).Assembly.GetType("WhatsApp.Models.BackupWhatsApp.DrowdownBackupWay"));
            Func<bool> isNeedReBackup = () => (bool)way.GetType().GetMethod("IsNeedReBackup").Invoke(way, null);
            Write("db/msgstore.db", "m");
            Write("f/key", "k");
            string wa = Write("db/wa.db", "w");

            // Valid files alone are not enough without today's flag; with the flag, losing wa.db
            // asks for a backup again.
            Assert.True(isNeedReBackup());
            BackupManager.CompleteEveryDayDbFlag = true;
            Assert.False(isNeedReBackup());
            File.Delete(wa);
            Assert.True(isNeedReBackup());
        }

        [Fact]
        public void TheBackupFolderIsListedOnceForDeletion()
        {
            // Shared by the downgrade page and the own-backup page (both need WPF to construct).
            BackupManager.BackupDbFolder = root;
            // A shared instance: its JsonPath is pointed at an empty file and restored in finally.
            var records = (WhatsAppSerializerToJson)BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance();
            string jsonPath = records.JsonPath;
            records.JsonPath = Write("records.json", "");
            try
            {
                // Called twice so that a duplicate would show; the folder must be listed once.
                BackupManager.RecordBackupFolder();
                BackupManager.RecordBackupFolder();
                var infos = new List<BackupFileInfo>();
                records.LoadBackupFileInfos(ref infos);
                Assert.Equal(new[] { root }, infos.Select(i => i.Path));
            }
            finally
            {
                records.JsonPath = jsonPath;
            }
        }
    }
}
