/*
 * Backs a device authorization dialog. On construction it takes the current device from the
 * IoC-resolved device manager, sorts its OS major version into one of three Android ranges, and
 * sets the authorization status to waiting. Both values are change-notifying properties, so a
 * bound view follows them, and AuthorChange logs a new status before setting it.
 */
using AndroidProc;
using AppService.Core;
using AppService.Messenger;
using DeleteDataRecover.Enums;
using DeleteDataRecover.Manager;
using DeleteDataRecover.Views;
using System;
using System.Runtime.Remoting.Messaging;
using System.Windows;

namespace DeleteDataRecover.ViewModels
{
    public class NewDeviceAuthorizeDialogVM : ViewModelBase
    {
        protected IDeviceManager _deviceManager = null;
        private AuthorStatus _authorStatu = AuthorStatus.Author1_Waitting;
        private AndroidVersion _androidVersionu = AndroidVersion.Android10;

        public NewDeviceAuthorizeDialogVM()
        {
            _deviceManager = AppService.Core.IoC.Get<IDeviceManager>();
            DeviceBaseInfo currentDevice = _deviceManager.CurrentDevice;
            int _devVersion = 0;
            // Only the text before the first dot is parsed; if that part is not a number, TryParse
            // leaves _devVersion at 0, which falls into the Android 10 range.
            string[] versionparts = currentDevice.OSVersion.Split('.');
            bool isSuc = Int32.TryParse(versionparts[0], out _devVersion);
            logger.Info($"NewDeviceAuthorizeDialogVM _devVersion is:{_devVersion}");
            // For example, "12.1" parses to 12, which is neither at most 10 nor at least 13, so it
            // ends up in Android11_12.
            if (_devVersion <= 10)
            {
                DeviceAndroidVersion = AndroidVersion.Android10;//安卓10及以下
            }
            else if (_devVersion >= 13)
            {
                DeviceAndroidVersion = AndroidVersion.Android13;//安卓13及以上
            }
            else
            {
                DeviceAndroidVersion = AndroidVersion.Android11_12;//安卓11、12
            }

            DeviceAuthorStatus = AuthorStatus.Author1_Waitting;     
        }
        public AuthorStatus DeviceAuthorStatus
        {
            set
            {
                _authorStatu = value;
                // The name passed here must match the property name, or bindings to
                // DeviceAuthorStatus will not refresh.
                NotifyOfPropertyChange("DeviceAuthorStatus");
            }
            get { return _authorStatu; }
        }   
        public AndroidVersion DeviceAndroidVersion
        {
            set
            {
                _androidVersionu = value;
                NotifyOfPropertyChange("DeviceAndroidVersion");
            }
            get { return _androidVersionu; }
        }

        private void AuthorChange(AuthorStatus Newstatus)
        {
            logger.Info($"NewAuthorizeDialogVM DeviceAuthorStatus AuthorChange is:{Newstatus}");
            DeviceAuthorStatus = Newstatus;
        }


    }
}
