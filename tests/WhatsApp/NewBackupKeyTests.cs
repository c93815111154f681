using System;
using System.IO;
using GoogleDataRecovery.Auth;
using UltData_Android.Functions.GoogleDataRecovery.Helper;
using WhatsApp.Manager;
using WhatsApp.ViewModels;
using Xunit;

namespace Tests.WhatsApp
{
    // WhatsApp's own-backup page (NewBackupWhatsAppDataViewModel) and the number verification it
    // shares with the Google download page; their dialogs and pages need WPF.
    public class NewBackupKeyTests
    {
        [Fact]
        public void KeyAndDecryptedDatabaseLandWhereTheDataPageLooks()
        {
            string root = Path.Combine(Path.GetTempPath(), "newbackup-tests-" + Guid.NewGuid().ToString("N"));
            var files = new DbKeyFileManger();
            files.SetCacheDir(Path.Combine(root, "serial"));
            try
            {
                foreach (var file in new[] { files.GetKeyFile(), files.GetDecryptDbPath() })
                {
                    Assert.False(BackupManager.IsHaveValidDbFiles(root, "serial", false));
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, new byte[32]);
                }
                Assert.True(BackupManager.IsHaveValidDbFiles(root, "serial", false));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void BackupFormatAndKeyStatusLeadToTheirStep()
        {
            Assert.Equal(OpreateStep.InputPassword, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt15"));
            Assert.Equal(OpreateStep.InputContoryTel, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt14"));
            Assert.Equal(OpreateStep.InputContoryTel, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt12"));

            Assert.Equal(VerifyCodeStatus.Mismatch, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.TooLongOrShort));
            Assert.Equal(VerifyCodeStatus.Stale, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.ReSendVerifyCode));
            Assert.Equal(VerifyCodeStatus.Blocked, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.Blocked));
            Assert.Equal(VerifyCodeStatus.Other, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.ResetTooSoon));
        }
    }
}
