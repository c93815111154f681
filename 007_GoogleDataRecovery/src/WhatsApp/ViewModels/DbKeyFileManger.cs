using System.IO;

namespace WhatsApp.ViewModels
{
    /// <summary>
    /// Where the own-backup page keeps the phone's backup database, its key and the decrypted
    /// database: the key and the database sit under the cache folder as in the phone's app data
    /// (apps/com.whatsapp/f/key, apps/com.whatsapp/db/msgstore.db), where the data page and
    /// BackupManager.IsHaveValidDbFiles look for them.
    /// </summary>
    public class DbKeyFileManger : IDbKeyFileManger
    {
        private string _cacheDir;
        private string _cryptDbPath;

        public string GetKeyFile()
        {
            return Path.Combine(_cacheDir, "apps", "com.whatsapp", "f", "key");
        }

        public string GetDecryptDbPath()
        {
            return Path.Combine(_cacheDir, "apps", "com.whatsapp", "db", "msgstore.db");
        }

        public string GetCryptDbPath()
        {
            return _cryptDbPath;
        }

        public void SetCacheDir(string dir)
        {
            _cacheDir = dir;
        }

        public void SetCryptDbPath(string dryptDbpath)
        {
            _cryptDbPath = dryptDbpath;
        }
    }
}
