/*
 * View model for the device-authorization screen. It works with the current device from the shared
 * device manager. On activation it shows a tip for two manufacturer names. A command calls
 * AdbAuthenticateShow again, and once the device reports Ready it tells the attached view that the
 * connection is complete.
 */
namespace AndroidConnection.ViewModels
{
    using AndroidProc;
    using System.Windows;
    using System.Windows.Controls;
    using TS.UI.Presentations;

    public class AuthorizeViewModel : ViewModelBase
    {
        #region Properties

        private Visibility _sangsungPhoneTip;

        #endregion

        public RelayCommand ShowAgainCommand
        {
            get
            {
                // Each read of the property builds a new command. Running it creates an AdbService
                // for the current device, stores it in the shared _adbService field, sends a
                // report event, and logs the int-cast result of AdbAuthenticateShow.
                return new RelayCommand((p) =>
                {
                    _adbService = new AdbService(_deviceManager.CurrentDevice);
                    _gAManager.AsynSendGAReport("Connect", "5.ClickShowAgain", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                    var ret = (int)_adbService.AdbAuthenticateShow();
                    logger.Info("AdbAuthenticateShow ShowAgain Value===>" + ret);
                });
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();

            var _device = _deviceManager.CurrentDevice;
            // Nothing changes when no device is current.
            if (_device == null) return;

            // The comparison uses the lowercased manufacturer name. This method only ever sets the
            // tip to Visible and never hides it.
            var manufacturer = _device.Manufacture.ToLower();
            if (manufacturer == "samsung" || manufacturer == "xiaomi")
            {
                SangsungPhoneTip = Visibility.Visible;
            }
        }

        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            base.OnDeviceDisconnected(info);
        }

        public Visibility SangsungPhoneTip
        {
            get { return _sangsungPhoneTip; }
            set
            {
                _sangsungPhoneTip = value;
                base.NotifyOfPropertyChange("SangsungPhoneTip");
            }
        }
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {

            switch (info.Info.Status)
            {
                case DeviceStatus.Connected:

                    break;
                case DeviceStatus.Authorize:
                    break;
                case DeviceStatus.NeedInstall:
                    break;
                case DeviceStatus.Ready:
                    // Only Ready acts. The attached view is cast to this module's BaseView, whose
                    // ConnectionComplete navigates back and raises the module-complete event.
                    if (_view != null)
                    {
                        (_view as AndroidConnection.Views.BaseView).ConnectionComplete();
                    }
                    break;
                case DeviceStatus.Disconnected:
                    break;
                default:
                    break;
            }

            base.OnDeviceStatusChanged(info);
        }
    }
}
