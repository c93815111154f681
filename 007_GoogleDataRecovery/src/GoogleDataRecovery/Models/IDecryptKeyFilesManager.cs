/*
 * Maps a tel string and a backup date to key or decrypted file paths.
 */
using System;

namespace GoogleDataRecovery.Models
{
    public interface IDecryptKeyFilesManager
    {
        string CreateKeyFilePath(string tel, DateTime backupDate);

        string GetDecryptFile(string tel, DateTime backupDate);
    }
}
