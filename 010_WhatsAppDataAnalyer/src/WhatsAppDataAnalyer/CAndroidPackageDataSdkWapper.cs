/*
 * Exposes decrypt-result events and a static file-name list for an Android package source.
 * MessageProc returns 0 whatever type it is given.
 */
namespace WhatsAppDataAnalyer {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    
    public class CAndroidPackageDataSdkWapper {
        
        public event DecryptCompleteEventHandler DecryptCompleteEvent;
        
        public event DecryptFailedEventHandler DecryptFailedEvent;

        public static System.Collections.Generic.List<string> s_lstFileName = null;

        public CAndroidPackageDataSdkWapper() {
        }
        
        public int MessageProc(int iType) {
            return 0;
        }
    }
}
