// Stands in for the native library that turns an encrypted chat backup (.crypt12 / .crypt15) and
// its key file into a plain database (WhatsappAuthKey.WhatsappAuthKeyAPI). No decryption is done
// here: a missing backup or key answers FileMissing, any other input answers CannotRead, and no
// output file is written.
using System.IO;

namespace WhatsappAuthKey
{
    public static class WhatsappAuthKeyAPI
    {
        public const int FileMissing = 1;
        public const int CannotRead = 2;

        public static int DecryptCrypt15ToDb(string cryptFile, string keyFile, string destFile) => Refuse(cryptFile, keyFile);

        public static int Crypt12toDb(string cryptFile, string keyFile, string destFile) => Refuse(cryptFile, keyFile);

        private static int Refuse(string cryptFile, string keyFile) =>
            File.Exists(cryptFile) && File.Exists(keyFile) ? CannotRead : FileMissing;
    }
}
