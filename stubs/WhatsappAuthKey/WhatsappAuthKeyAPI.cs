// Stands in for the native library that turns an encrypted chat backup (.crypt12 / .crypt15) and
// its key file into a plain database (WhatsappAuthKey.WhatsappAuthKeyAPI). No decryption is done
// here: a missing backup or key answers FileMissing, any other input answers CannotRead, and no
// output file is written. Fetching a key from the backup password needs the server: with no network
// it answers NetError and writes no key.
using System.IO;

namespace WhatsappAuthKey
{
    public static class WhatsappAuthKeyAPI
    {
        public const int FileMissing = 1;
        public const int CannotRead = 2;

        public static int DecryptCrypt15ToDb(string cryptFile, string keyFile, string destFile) => Refuse(cryptFile, keyFile);

        public static int Crypt12toDb(string cryptFile, string keyFile, string destFile) => Refuse(cryptFile, keyFile);

        public const int NetError = -1;

        /// <summary>Writes the key of an end-to-end encrypted backup to keyFile; waitTime is the wait in seconds the server asks for.</summary>
        public static int GetCrypt15KeyByPassword(string tel, string password, string keyFile, out int waitTime)
        {
            waitTime = 0;
            return NetError;
        }

        private static int Refuse(string cryptFile, string keyFile) =>
            File.Exists(cryptFile) && File.Exists(keyFile) ? CannotRead : FileMissing;
    }
}
