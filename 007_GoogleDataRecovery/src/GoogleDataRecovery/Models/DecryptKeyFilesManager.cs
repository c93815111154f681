/*
 * Manages key files for decrypting data, all kept in one fixed folder under the user's local
 * application data. A single shared instance creates that folder and builds each file name from a
 * phone number and a backup time. It writes hex key text to disk as raw bytes, finds an existing
 * key file, and deletes one. CreateKeyFilePath, CreateKeyFilePathByKey and GetDecryptFile all
 * build names through GetKeyName, so the same number and time give the same file name.
 */
using System;
using System.IO;
using System.Linq;

namespace GoogleDataRecovery.Models
{
    public class DecryptKeyFilesManager:IDecryptKeyFilesManager
    {
        private static DecryptKeyFilesManager _DecryptKeyFilesManager;
        /// <summary>
        /// The instance is created on the first call and reused afterwards; the constructor is
        /// private, so this is the only way to get one.
        /// </summary>
        public static DecryptKeyFilesManager Instance()
        {
            if (_DecryptKeyFilesManager == null)
            {
                _DecryptKeyFilesManager = new DecryptKeyFilesManager();
            }
            return _DecryptKeyFilesManager;
        }

        private string _keyFile = "{0}_{1}_keyfile.key";
        private string _dir;

        private DecryptKeyFilesManager()
        {
            _dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldabex", "UltDataforAndroid", "GoogleWhatsappHistory", "histortykey");
            if (!Directory.Exists(_dir))
                Directory.CreateDirectory(_dir);
        }

        public string CreateKeyFilePath(string tel, DateTime backupDate)
        {
            var name = GetKeyName(tel, backupDate);
            return Path.Combine(_dir, name);
        }

        /// <summary>
        /// Converts two hex digits per byte, so "0aFF" gives 0x0A and 0xFF. An odd-length string
        /// makes Substring throw on the last digit. WriteAllBytes replaces any file already at that
        /// path.
        /// </summary>
        public string CreateKeyFilePathByKey(string tel, DateTime backupDate, string hex)
        {
            var path = CreateKeyFilePath(tel, backupDate);
            int length = hex.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// The name has no wildcard, so GetFiles matches at most that one file. The method returns
        /// null when no file matches, and string.Empty only when the folder is missing.
        /// </summary>
        public string GetDecryptFile(string tel, DateTime backupDate)
        {
            var name = GetKeyName(tel, backupDate);
            if (Directory.Exists(_dir))
            {
                var files = Directory.GetFiles(_dir, name);
                return files.FirstOrDefault();
            }
            return string.Empty;
        }

        /// <summary>
        /// Any error from File.Delete is swallowed; deleting a file that does not exist is not an
        /// error.
        /// </summary>
        public void DeleteKeyFile(string keyFile)
        {
            try
            {
                File.Delete(keyFile);                
            }
            catch
            {
            }
        }

        private string GetKeyName(string tel, DateTime backupDate)
        {
            // Formats the time with this custom pattern, then removes dashes and colons; the space
            // between the date and time parts remains in the name.
            var date = backupDate.ToString("yyyy-MM-dd hh:MM:ss:fff").Replace("-", "").Replace(":", "");
            return string.Format(_keyFile, tel, date);
        }

    }
}
