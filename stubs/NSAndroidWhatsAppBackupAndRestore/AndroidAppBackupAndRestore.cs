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
    }

    public class AndroidWechatAppBackupAndRestore
    {
        public int RedisplayBackup() => AndroidWhatsAppBackupAndRestore.NoDevice;

        /// <summary>Installs the older WeChat that allows the backup; the phone asks the user to allow it.</summary>
        public int InstallApk(string serial) => AndroidWhatsAppBackupAndRestore.NoDevice;

        /// <summary>Backs WeChat up from the phone into backupFolder (apps/com.tencent.mm/...).</summary>
        public int Backup(string serial, string backupFolder) => AndroidWhatsAppBackupAndRestore.NoDevice;
    }
}
