/*
 * Contract that gives key file and database paths, with setters for the cache dir and the crypt
 * path.
 */
using AppService;
using WhatsApp.Helper;

namespace WhatsApp.ViewModels
{
    interface IDbKeyFileManger
    {
        string GetKeyFile();

        string GetDecryptDbPath();

        string GetCryptDbPath();

        void SetCacheDir(string dir);

        void SetCryptDbPath(string dryptDbpath);
    }
}
