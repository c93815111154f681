/*
 * On activation, shuts down the device network server through the SDK, logs its status code and
 * broadcasts a home-enable message before base activation. One command navigates back to the
 * data-selection start view; the other opens the Android support link.
 */
using System;
using System.Windows;

namespace DeleteDataRecover.ViewModels
{
    public class InstalledFailedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            // The status is only logged, never checked, so activation continues whatever the
            // shutdown returns.
            int status = _serverSDK.UninitDeviceNetServerApp();
            logger.Info("InstalledFailedViewModel UninitDeviceNetServerApp value===>" + status.ToString());
            AppService.Messenger.Messenger.Default.Send<bool>(true, (object)AppService.Message2.CommonMessageType.HomeEnableMessage);
            base.OnActivate();
        }

        public TS.UI.Presentations.RelayCommand FailedRetrunCommand
        {
            get
            {
                // The getter builds a new command on each read.
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    logger.Info("FailedRetrunCommand Page===>" + _view.NavigationFrame.ToString());
                    AppService.VVM.NavigationHelper.BrowseBack("/UltData_Android;component/Functions/DeleteDataRecover/Views/SelectDataStartView.xaml", _view.NavigationFrame);
                }, null);
            }
        }


        public TS.UI.Presentations.RelayCommand ContactUsCommand => new TS.UI.Presentations.RelayCommand( p =>
        {
            // When the running application does not implement ITSApplication, the command does
            // nothing.
            if (Application.Current is AppService.ITSApplication t)
            {
                TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.Android_Support,"");
            }
        }, (Func<object, bool>)null);
    }
}
