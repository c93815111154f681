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
        public void BackupFormatAndKeyStatusLeadToTheirStep()
        {
            // Only crypt15 asks for a password; crypt14 and crypt12 both go to number entry.
            Assert.Equal(OpreateStep.InputPassword, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt15"));
            Assert.Equal(OpreateStep.InputContoryTel, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt14"));
            Assert.Equal(OpreateStep.InputContoryTel, NewBackupWhatsAppDataViewModel.KeyStep(@"C:\b\msgstore.db.crypt12"));

            // Each key status maps to one verify status; ResetTooSoon has no counterpart of its
            // own and falls to Other.
            Assert.Equal(VerifyCodeStatus.Mismatch, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.TooLongOrShort));
            Assert.Equal(VerifyCodeStatus.Stale, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.ReSendVerifyCode));
            Assert.Equal(VerifyCodeStatus.Blocked, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.Blocked));
            Assert.Equal(VerifyCodeStatus.Other, PhoneVerification.KeyStatusAsVerifyStatus(CheckKeyStatus.ResetTooSoon));
        }
    }
}
