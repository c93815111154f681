namespace WhatsAppDataAnalyer {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using WhatsAppDataAnalyerNative;
    
    
    public class CAndroidPackageDataSdkWapper {
        
        public event DecryptCompleteEventHandler DecryptCompleteEvent;
        
        public event DecryptFailedEventHandler DecryptFailedEvent;

        /// <summary>
        /// Shared by every instance and starts as null, so a reader has to check for null before it
        /// is filled.
        /// </summary>
        public static System.Collections.Generic.List<string> s_lstFileName = null;

        public CAndroidPackageDataSdkWapper() {
        }
        
        /// <summary>
        /// Always returns 0 whatever iType is passed.
        /// </summary>
        public int MessageProc(int iType) {
            return 0;
        }

        public int InitAndroidPackageData(ref string logsPath, ref string configPath) {
            return AndroidPackageDataEngine.Init(logsPath, configPath);
        }

        /// <summary>
        /// Decrypts the crypt12 backups of cryptFolder into destFolder (key under backupFolder); the
        /// result goes to s_lstFileName and to the Decrypt events.
        /// </summary>
        public int DecryptingWhatsAppCrypt12(ref string cryptFolder, ref string destFolder, ref string backupFolder) {
            List<string> decrypted;
            int result = AndroidPackageDataEngine.DecryptCrypt12(cryptFolder, destFolder, backupFolder, out decrypted);
            s_lstFileName = decrypted;
            if (result == 0)
                DecryptCompleteEvent?.Invoke(this, decrypted);
            else
                DecryptFailedEvent?.Invoke(this, result);
            return result;
        }
    }
}
