// Stands in for the Android device SDK's connection listener (AndroidProc.ConnectionService). With
// no phone attached there is nothing to listen to, so starting it never throws ListenException and
// the manager it was given keeps reporting no device.
namespace AndroidProc
{
    public enum ListenErrorCode { None, InitFailed, StartFailed }

    public class ListenException : System.Exception
    {
        public ListenException(ListenErrorCode code, string message) : base(message) { ListenErrorCode = code; }
        public ListenErrorCode ListenErrorCode { get; }
    }

    public class ConnectionService
    {
        public ConnectionService(IDeviceManager manager) { }

        public void Init(string configPath, string resourcePath, string logsPath) { }

        public void Start(bool listen) { }

        public void Stop() { }
    }
}
