/*
 * Keeps an adb service for the current device and lets the user bring up its authentication prompt
 * again. OnActivate builds the service from the connection manager's current device.
 * ShowAgainCommand then calls that service and sends a click report, and it does nothing if
 * activation found no device.
 */
using AndroidProc;
using TS.UI.Presentations;
using UltData_Android.Helper;
using WhatsApp.Manager;

namespace WhatsApp.ViewModels
{
	public class AuthorizeViewModel : BaseViewModel
	{
        private AdbService _adbService = null;
        private DeviceBaseInfo deviceInfo = null;
        public RelayCommand ShowAgainCommand
        {
            get
            {
                // Each read of the property builds a new command.
                return new RelayCommand(p =>
                {
                    if (_adbService != null)
                    {
                        _adbService.AdbAuthenticateShow();
                        _gAManager.AsynSendGAReport("Connect", "5.ClickShowAgain", GetCurrentModelHelper.currentModelName);
                    }
                });
            }
        }

        public override void OnActivate()
        {
            if (ConnectManager.GetInstance().GetCurrentInfo() != null)
            {
                deviceInfo = ConnectManager.GetInstance().GetCurrentInfo();
                this._adbService = new AdbService(deviceInfo);
            }
            base.OnActivate();
        }
    }
}
