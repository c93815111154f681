/*
 * Page shown after a failed install: activating it calls the SDK's UninitDeviceNetServerApp and
 * broadcasts a Deactivate message, and its commands navigate back to the start view or open the
 * contact link.
 */
using AppService;
using AppService.Messenger;
using AppService.VVM;
using System.Windows;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
    public class InstalledFailedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            // The returned code is only written to the log; activation continues the same way
            // whatever its value.
            int index = _serverSDK.UninitDeviceNetServerApp();
            logger.Info("InstalledFailedViewModel UninitDeviceNetServerApp value===>"+ index.ToString());
            // The message is sent before base.OnActivate runs.
            Messenger.Default.Send<bool>(true, AppService.Message.CommonMessageType.Deactivate);
            base.OnActivate();
        }
        public RelayCommand FailedRetrunCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand.
                return new RelayCommand(p =>
                {
                    logger.Info("FailedRetrunCommand Page===>" + _view.NavigationFrame.ToString());
                    NavigationHelper.BrowseBack("/DeleteDataRecover;component/Views/SelectDataStartView.xaml", _view.NavigationFrame);
                });
            }
        }
        public RelayCommand ContactUsCommand
        {
            get
            {
                return new RelayCommand( p =>
                {
                    // The link opens only when the running application implements ITSApplication;
                    // otherwise the command does nothing.
                    if (Application.Current is ITSApplication app)
                    {
                        TSCommon.Instance().JumpLink(TSCommon.ProductLinkType.contactUs, "");
                    }
                });
            }
        }
    }
}
