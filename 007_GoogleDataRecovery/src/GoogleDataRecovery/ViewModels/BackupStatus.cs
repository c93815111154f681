/*
 * Backup states covering download, info selection, verification and decryption outcomes, with Done
 * valued 8.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum BackupStatus
    {
        DownLoading,
        DownLoadFailed,
        SelectInfo,
        VerifyWithHistory,
        VerifyWithoutHistory,
        DecryptFailed,
        Decrypt15WithKey,
        Decrypt15WithBackupPassword,
        Done
    }
}
