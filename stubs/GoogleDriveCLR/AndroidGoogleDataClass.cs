// Stands in for the native Google account / Google Drive client (GoogleDriveCLR.AndroidGoogleDataClass).
// It has no network and never signs in: the network check answers -1 (no network), sign-in and
// every token check, query or download answer -2 (network problem), no data file is written and no
// event is raised.
namespace GoogleDriveCLR
{
    public enum LogLevel { v, d, i, w, e }

    public delegate void ReceivedDataEventHandler(int nOperation, string lpBuf);
    public delegate void LogEventHandler(LogLevel logLevel, string lpBuf);

    public class AndroidGoogleDataClass
    {
        public const int NoNetwork = -1;
        public const int NetworkError = -2;

        private static readonly AndroidGoogleDataClass instance = new AndroidGoogleDataClass();

        /// <summary>Phone number that a two-step sign-in sends its code to; never set without sign-in.</summary>
        public static string m_PhoneNumber = string.Empty;

        public static AndroidGoogleDataClass Instance() => instance;

        public event ReceivedDataEventHandler ReceivedDataEvent;
        public event LogEventHandler LogEvent;

        public void IntiManager(string email, string password) { }
        public void DisposeManage() { }
        public int ChcekAppNetWork() => NoNetwork;
        public int GetGoogleToken() => NetworkError;
        public int CheckSmsCode(string code) => NetworkError;
        public int CheckGoogleToken() => NetworkError;
        public int QueryUserInfoData(string savePath) => NetworkError;
        public int QueryContactsData() => NetworkError;
        public int QueryMessageData() => NetworkError;
        public int QueryCallData() => NetworkError;
        public int QueryCalendarData() => NetworkError;
        public int QueryWifiData() => NetworkError;
        public int QueryWhatsApp() => NetworkError;
        public int DownloadWhatsApp(string backupName, string savePath) => NetworkError;
    }
}
