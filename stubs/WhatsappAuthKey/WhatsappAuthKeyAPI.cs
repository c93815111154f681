// Stands in for the native library that turns an encrypted chat backup (.crypt12 / .crypt15) and
// its key file into a plain database (WhatsappAuthKey.WhatsappAuthKeyAPI). No decryption is done
// here: a missing backup or key answers FileMissing, any other input answers CannotRead, and no
// output file is written. Fetching a key from the backup password needs the server: with no network
// it answers NetError and writes no key. The phone-number verification that gets the key of an
// older backup (send a code, check it, fetch the key) needs WhatsApp's verification server: with no
// network each step answers NetError, no code is sent and no key is written.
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

        /// <summary>Has the server send a code to the number by method "sms" or "voice"; answers the send
        /// status, and the seconds to wait before each way may send again.</summary>
        public static int SendVerifyCode(string countryCode, string phoneNumber, string method, out int smsWait, out int voiceWait)
        {
            smsWait = voiceWait = 0;
            return NetError;
        }

        /// <summary>Checks the code that the number received; answers the verify status.</summary>
        public static int VerifyCode(string countryCode, string phoneNumber, string code) => NetError;

        /// <summary>Writes the backup key of the verified number to keyFile; answers the key status.</summary>
        public static int GetBackupKey(string countryCode, string phoneNumber, string keyFile) => NetError;

        private static int Refuse(string cryptFile, string keyFile) =>
            File.Exists(cryptFile) && File.Exists(keyFile) ? CannotRead : FileMissing;
    }
}
