/*
 * Supplies a bindable device name built from the current device's manufacturer and model. When the
 * device disconnects, it sends an analytics event and browses back to UnConnectedView.
 */
using AndroidProc;
using AppService.VVM;
using UltData_Android.Helper;

namespace AndroidConnection.ViewModels
{
    public class ConnectedViewModel : ViewModelBase
    {
        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; NotifyOfPropertyChange("DeviceName"); }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            DeviceBaseInfo device = _deviceManager.CurrentDevice;
            // Example: manufacturer "Samsung" and model "SM-G960" give the display name
            // "Samsung(SM-G960)".
            DeviceName = device.Manufacture + "(" + device.Model + ")";
        }
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            // Without a view there is no NavigationFrame to browse in, so both the report and the
            // navigation are skipped together.
            if (_view != null)
            {
                _gAManager.AsynSendGAReport("Connect", "1.Unconnected", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                AppService.VVM.NavigationHelper.BrowseBack("/UltData_Android;component/Functions/AndroidConnection/Views/UnConnectedView.xaml", _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }
    }
}
