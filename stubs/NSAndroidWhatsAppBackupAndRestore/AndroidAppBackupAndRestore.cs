// Stands in for the native library that drives a chat app's backup on the phone
// (NSAndroidWhatsAppBackupAndRestore). No phone is attached: asking the phone again answers
// NoDevice.
namespace NSAndroidWhatsAppBackupAndRestore
{
    public class AndroidWhatsAppBackupAndRestore
    {
        public const int NoDevice = 1;

        public int RedisplayBackup() => NoDevice;
        public int RetryAfterFailed() => NoDevice;

        /// <summary>
        /// Raised while Backup runs, with the step it reaches: 1 backs the data up and uninstalls
        /// WhatsApp, 2 installs the WhatsApp that allows a backup, 3 backs its data up, 4 reinstalls
        /// the original WhatsApp, 5 decodes the backup; -1 waits for the user to allow the backup on
        /// the phone (RedisplayBackup shows it again), -2 waits for the user to allow the install
        /// (RetryAfterFailed tries again). After a wait the step is reported again. No phone: never raised.
        /// </summary>
        public event System.Action<int> BackupProgress;

        /// <summary>Backs WhatsApp up from the phone into backupFolder (apps/com.whatsapp/db and f); 0 when done.</summary>
        public int Backup(string serial, string backupFolder) => NoDevice;
    }

    public class AndroidWechatAppBackupAndRestore
    {
        public int RedisplayBackup() => AndroidWhatsAppBackupAndRestore.NoDevice;
        public int RetryAfterFailed() => AndroidWhatsAppBackupAndRestore.NoDevice;

        /// <summary>Installs the older WeChat that allows the backup; the phone asks the user to allow it (RetryAfterFailed tries again).</summary>
        public int InstallApk(string serial) => AndroidWhatsAppBackupAndRestore.NoDevice;

        /// <summary>Backs WeChat up from the phone into backupFolder (apps/com.tencent.mm/...).</summary>
        public int Backup(string serial, string backupFolder) => AndroidWhatsAppBackupAndRestore.NoDevice;
    }
}
