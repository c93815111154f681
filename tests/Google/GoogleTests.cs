using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using AppService.Core;
using GoogleDataRecovery.Export;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.ViewModels;
using GoogleDataRecovery.Models.WhatsApp;
using WhatsAppDataAnalyer;
using Xunit;

namespace Tests.Google
{
    // The Google exports (GoogleDataShowViewModel's CSV / HTML writers), its licence-gated export
    // command and the sign-in view models hold WPF-typed fields, which Mono cannot load; these
    // tests reach the parts of those jobs that run without WPF.
    public class GoogleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, and Dispose
        /// deletes it with everything inside.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "google-tests-" + Guid.NewGuid().ToString("N"));

        public GoogleTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void CsvCellsOfTheExportsAreQuotedWhenNeeded()
        {
            Assert.Null(TempInfoHelper.WriteCellToCSV(""));
            Assert.Equal("+1 555", TempInfoHelper.WriteCellToCSV("+1 555"));
            Assert.Equal("\"Home, Work\"", TempInfoHelper.WriteCellToCSV("Home, Work"));
            Assert.Equal("\"the \"\"Cafe\"\"\"", TempInfoHelper.WriteCellToCSV("the \"Cafe\""));
        }

        [Fact]
        public void SignedInAccountIsSavedEvenWithoutAConfigFolder()
        {
            string txtPath = TempInfoHelper.TxtPath;
            // TxtPath is static and its config folder does not exist yet, so WriteTxtToAccount has
            // to create it. The finally block puts the old path back for other tests.
            TempInfoHelper.TxtPath = Path.Combine(_dir, "config", "account.txt");
            try
            {
                TempInfoHelper.WriteTxtToAccount("ann@mail.example");
                Assert.Equal("ann@mail.example", TempInfoHelper.ReadTxtToAccount());
            }
            finally
            {
                TempInfoHelper.TxtPath = txtPath;
            }
        }

        [Fact]
        public void WhatsAppExportTitlesAChatWhoseIdHasNoServerPart()
        {
            // A Jid with no '@' part must still give a title: the whole Jid follows "To: ".
            var chat = new Chatsession { Jid = "status", SessionType = WhatsAppSessionType.CHAT_BROADCAST };
            // The lookup returns each key unchanged, so the title does not depend on language
            // resources.
            var export = new ExportWhatsApp(log4net.LogManager.GetLogger("GoogleTests"), key => key, "me@s.whatsapp.net");
            // GetSessionTitle is private and reached by name, so renaming it breaks this test only
            // at run time.
            var title = typeof(ExportWhatsApp).GetMethod("GetSessionTitle", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal("To: status", title.Invoke(export, new object[] { chat }));
        }

        [Fact]
        public void DownloadHistoryListsEachDownloadUntilItIsDeleted()
        {
            // sysPath is static. Pointing it under _dir keeps the history files inside the test
            // folder.
            JsonDataHelp.sysPath = Path.Combine(_dir, "history");
            Directory.CreateDirectory(JsonDataHelp.sysPath);
            string download = Path.Combine(_dir, "download");
            Directory.CreateDirectory(download);
            File.WriteAllText(Path.Combine(download, "Contacts.json"), "[]");
            JsonDataHelp.AddSelectedJson(download);
            string selection = Path.Combine(download, "selectedInfo.json");
            // Two records for the same account are kept in order. The flag passed becomes
            // IsContactsShow of each record, checked as true then false.
            JsonDataHelp.AddHistoryJson(download, selection, "ann", true);
            JsonDataHelp.AddHistoryJson(download, selection, "ann", false);

            string accountFile = Path.Combine(JsonDataHelp.sysPath, "ann.json");
            var records = JsonHelper<List<AccountData>>.JsonToObject(accountFile);
            Assert.Equal(new[] { true, false }, records.Select(r => r.IsContactsShow));
            var selected = JsonHelper<List<UserSelected>>.JsonToObject(records[0].HistoryJson).Single();
            Assert.Equal(Path.Combine(download, "Contacts.json"), selected.Contacts);
            // Only Contacts.json was in the download, so Message stays null.
            Assert.Null(selected.Message);

            // Records are deleted by size and time. When the last one goes, the account file
            // itself is removed.
            JsonDataHelp.DelHistoryJson("ann", records[0].Size, records[0].Time, selection);
            Assert.Single(JsonHelper<List<AccountData>>.JsonToObject(accountFile));
            JsonDataHelp.DelHistoryJson("ann", records[1].Size, records[1].Time, selection);
            Assert.False(File.Exists(accountFile));
        }

        [Fact]
        public void DownloadedWhatsAppBackupsAreKeptPerAccount()
        {
            // A fresh accountKey keeps this history apart from any other. Its folder under
            // LocalApplicationData is deleted at the end.
            TempInfoHelper.accountKey = "google-tests-" + Guid.NewGuid().ToString("N");
            var history = HistoryWhatsapp.Instance();
            Assert.Empty(history.GetDownloadHistory());
            var data = new WhatsAppData { name = "backup", metadata = new Metadata { backupSize = 1536 } };
            history.Add("+1555", data, _dir);
            history.SaveAll();

            var saved = history.GetDownloadHistory().Select(o => new HistoryBackupWhatsappData(o)).Single();
            // 1536 bytes is shown as "1.5 KB" (1536 / 1024 = 1.5).
            Assert.Equal(new[] { "+1555", _dir, "1.5 KB" }, new[] { saved.Tel, saved.LocalPath, saved.TotalSizeStr });

            history.Delete(saved.SaveDataId);
            history.SaveAll();
            Assert.Empty(history.GetDownloadHistory());
            Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Peldabex", "UltDataforAndroid", "GoogleWhatsappHistory", TempInfoHelper.accountKey));
        }

        [Fact]
        public void DecryptionKeyIsKeptForItsNumberAndBackupDate()
        {
            var keys = DecryptKeyFilesManager.Instance();
            var date = new DateTime(2024, 1, 2, 3, 4, 5);
            // A unique number means no existing key file can match.
            string tel = "google-tests-" + Guid.NewGuid().ToString("N");
            // 16 × "0aff" gives 64 hex digits, a 32-byte key. The file holds the raw bytes, not
            // the text.
            string hex = string.Concat(Enumerable.Repeat("0aff", 16));

            string keyFile = keys.CreateKeyFilePathByKey(tel, date, hex);
            try
            {
                Assert.Equal(keyFile, keys.GetDecryptFile(tel, date));
                Assert.Equal(Enumerable.Repeat(new byte[] { 0x0a, 0xff }, 16).SelectMany(b => b), File.ReadAllBytes(keyFile));
                // The key belongs to its backup date: one day later finds no file.
                Assert.Null(keys.GetDecryptFile(tel, date.AddDays(1)));
            }
            finally
            {
                keys.DeleteKeyFile(keyFile);
            }
        }

        [Fact]
        public void KeyThatIsNotSixtyFourHexDigitsIsRefused()
        {
            // Spaces and non-hex letters make this key fail the 64-hex-digit rule.
            var download = new WhatsAppDataDownloadViewModel { DecryptKey = "0aff 0aff xyz" };
            download.DecryptWithKeyCommand.Execute(null);
            Assert.Equal(VerifyState.VerifyFailed, download.KeyVerifyState);
        }

        [Fact]
        public void DownloadedMessageDatabaseMustHaveTheAnnouncedSize()
        {
            // The type is not public, so it is found by full name. DownloadBackupDirectory is
            // static and is pointed at _dir.
            var cache = typeof(HistoryWhatsapp).Assembly.GetType("GoogleDataRecovery.Models.WhatsAppDataCacheHelper");
            object Call(string name, params object[] args) => cache.GetMethod(name).Invoke(null, args);
            cache.GetProperty("DownloadBackupDirectory").SetValue(null, _dir);
            Directory.CreateDirectory(Path.Combine(_dir, "Databases"));
            string db = Path.Combine(_dir, "Databases", "msgstore.db.crypt15");
            File.WriteAllBytes(db, new byte[10]);

            Assert.Equal(db, Call("GetCrptyDbPath"));
            Assert.True((bool)Call("IsCrptyDb15"));
            // The file has 10 bytes: an announced size of 10 is Whole, 11 is NotWhole. Only the
            // .crypt15 file exists, so CheckMsgstoreDbExist is false.
            Assert.Equal(CheckCrptyDbResult.Whole, Call("CheckCrptyDbWhole", db, 10L));
            Assert.Equal(CheckCrptyDbResult.NotWhole, Call("CheckCrptyDbWhole", db, 11L));
            Assert.False((bool)Call("CheckMsgstoreDbExist"));
        }

        [Fact]
        public void WhatsAppTypeBoxOnScreenFollowsTheRowsTickedOneByOne()
        {
            var page = typeof(WhatsAppDataDownloadViewModel).Assembly.GetType("GoogleDataRecovery.ViewModels.WhatsAppDataShowViewModel");
            // No constructor runs, so only the properties set below hold values.
            object vm = FormatterServices.GetUninitializedObject(page);
            var rows = new[] { new CommData("a.jpg", ".jpg", 1, "a.jpg", DateTime.Now), new CommData("b.jpg", ".jpg", 1, "b.jpg", DateTime.Now) };
            var images = new BaseFunctionDataType("Images", (int)GoogleDriveWhatsAppDataType.Image, 0) { Datas = new AsyncObservableCollection<IBaseData>(rows) };
            page.GetProperty("WhatsAppDataTypes").SetValue(vm, new AsyncObservableCollection<BaseFunctionDataType>(new[] { images }));
            page.GetProperty("SelectedDataType").SetValue(vm, images);
            page.GetProperty("Datas").SetValue(vm, images.Datas);
            page.GetProperty("IsCanOperate").SetValue(vm, true);
            var tick = (ICommand)page.GetProperty("SelectCurrentSingleDataCommand").GetValue(vm);

            // With one of two rows ticked the all box is null (mixed), and with both it is true.
            // The all command on the ticked type then clears it to false.
            tick.Execute(rows[0]);
            Assert.Null(page.GetProperty("SelectAllChild").GetValue(vm));
            tick.Execute(rows[1]);
            Assert.Equal(true, page.GetProperty("SelectAllChild").GetValue(vm));
            ((ICommand)page.GetProperty("SelectCurrentAllDataCommand").GetValue(vm)).Execute(images);
            Assert.Equal(false, page.GetProperty("SelectAllChild").GetValue(vm));
        }
    }
}
