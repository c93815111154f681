// Stands in for the Android device SDK's ADB calls (AndroidProc.AdbService) and their result types.
// No phone is attached: every call that needs the device answers Fail and leaves its ref/out
// values as they were (out values: null/empty); stopping or killing the (absent) ADB work succeeds.
using System.Collections.Generic;

namespace AndroidProc
{
    /// <summary>
    /// ADB result code. The callers name it in several schemes and take it as an enum, an int or a
    /// uint, so it is a small value type that converts to both.
    /// </summary>
    public struct AdbSdkError
    {
        private readonly int _code;
        private readonly string _name;

        private AdbSdkError(int code, string name) { _code = code; _name = name; }

        public static readonly AdbSdkError SUCCESS = new AdbSdkError(0, "SUCCESS");
        public static readonly AdbSdkError Success = SUCCESS, ASDKERR_SUCCESS = SUCCESS, ADB_SDK_RESULT_OK = SUCCESS,
            RunningSuccess = SUCCESS, None = SUCCESS;
        public static readonly AdbSdkError Fail = new AdbSdkError(1, "Fail");
        public static readonly AdbSdkError AdbSdkInitFailed = new AdbSdkError(2, "AdbSdkInitFailed");
        public static readonly AdbSdkError NOT_INSTALLED_BROWSER = new AdbSdkError(3, "NOT_INSTALLED_BROWSER");

        public static implicit operator int(AdbSdkError e) => e._code;
        public static implicit operator uint(AdbSdkError e) => (uint)e._code;
        public static bool operator ==(AdbSdkError a, AdbSdkError b) => a._code == b._code;
        public static bool operator !=(AdbSdkError a, AdbSdkError b) => a._code != b._code;
        public override bool Equals(object obj) => obj is AdbSdkError e && e._code == _code;
        public override int GetHashCode() => _code;
        public override string ToString() => _name ?? SUCCESS._name;
    }

    public enum InstallPakcageResult
    {
        Success = 0,
        Failed = 1,
        InstallationFailed_InsufficientStorage,
        InstallationFailed_UserRejected,
        InstallationFailed_UserInputTimeOut,
        Failed_UserInputTimeOut,
    }

    public class AndroidFileInfo
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public string Time { get; set; }
    }

    public class AndroidDirectoryInfo
    {
        public string Name { get; set; }
        public long TotalSize { get; set; }
        public List<AndroidFileInfo> ChildFiles { get; set; }
        public List<AndroidDirectoryInfo> ChildDirectories { get; set; }
    }

    public class AdbService
    {
        /// <summary>Result of a directory listing, as some callers name it.</summary>
        public struct ADBOpResult
        {
            private readonly AdbSdkError _error;
            private ADBOpResult(AdbSdkError error) { _error = error; }
            public static implicit operator ADBOpResult(AdbSdkError error) => new ADBOpResult(error);
            public override string ToString() => _error.ToString();
        }

        public AdbService(DeviceBaseInfo device) { }

        public AdbSdkError AdbAuthenticateShow() => AdbSdkError.Fail;
        public AdbSdkError AdbCheckFileExisted(string remotePath, ref bool existed) => AdbSdkError.Fail;
        public AdbSdkError AdbCheckIsHarmony(ref bool isHarmony) => AdbSdkError.Fail;
        public AdbSdkError AdbCheckLockedState(ref bool isLocked) => AdbSdkError.Fail;
        public AdbSdkError AdbCheckPackageApkExist(string packageName, ref bool existed) => AdbSdkError.Fail;
        public AdbSdkError AdbDownloadFileFromDevice(string remotePath, string localPath) => AdbSdkError.Fail;
        public AdbSdkError AdbGetAppVersion(string packageName, ref string version) => AdbSdkError.Fail;
        public AdbSdkError AdbGetDeviceCurrentTime(ref string time) => AdbSdkError.Fail;
        public AdbSdkError AdbGetFilesBySuffix(string localJsonPath, string remoteDir, string suffixes) => AdbSdkError.Fail;
        public AdbSdkError AdbGetMiuiBuildRegin(ref string region) => AdbSdkError.Fail;
        public AdbSdkError AdbGetMiuiVersion(ref string version) => AdbSdkError.Fail;
        public AdbSdkError AdbGetPackagesNameList(string option, ref string names) => AdbSdkError.Fail;
        public AdbSdkError AdbGetPackagesNameOfInstalled(string filter, ref string names) => AdbSdkError.Fail;
        public AdbSdkError AdbGetPhoneSoftVersion(ref string version) => AdbSdkError.Fail;
        public AdbSdkError AdbGetTargetFileSize(string remotePath, ref string size) => AdbSdkError.Fail;
        public AdbSdkError AdbSearchSDCardPath(string localJsonPath) => AdbSdkError.Fail;
        public AdbSdkError AdbStartApp(string component, string args) => AdbSdkError.Fail;
        public AdbSdkError AdbUninstallAppFromDevice(string packageName, bool keepData) => AdbSdkError.Fail;
        public AdbSdkError AdbPullFileWithTimeOut(string remotePath, string localPath, uint timeout) => AdbSdkError.Fail;
        public AdbSdkError AdbPullFileWithTimeOutEx(string remotePath, string localPath, uint timeout) => AdbSdkError.Fail;
        public InstallPakcageResult AdbInstallAppFromPC(string apkPath) => InstallPakcageResult.Failed;
        public AdbSdkError IsRootDevice(out bool isRoot) { isRoot = false; return AdbSdkError.Fail; }

        public AdbSdkError AdbGetTargetDirectorySize(string remotePath, out string size)
        {
            size = string.Empty;
            return AdbSdkError.Fail;
        }

        public AdbSdkError AdbGetTargetDirectoryInfo(string remotePath, bool recursive, bool withSize, out AndroidDirectoryInfo info)
        {
            info = null;
            return AdbSdkError.Fail;
        }

        public AdbSdkError AdbGetTargetDirectoryInfoOld(string remotePath, bool recursive, bool withSize, out AndroidDirectoryInfo info)
        {
            info = null;
            return AdbSdkError.Fail;
        }

        public AdbSdkError AdbCommandStop() => AdbSdkError.SUCCESS;
        public AdbSdkError AdbKillService() => AdbSdkError.SUCCESS;
    }
}
