/*
 * View model for an install-failure page: on activation it shuts down the device net server
 * through the SDK, logs the result and broadcasts a kill message. Its commands navigate back to
 * the data-selection start view or open the product contact link.
 */
using AppService;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Models;
using DeleteDataRecover.Pages;
using System.Windows;
using TS.UI.Presentations;
using TSCommon;
namespace DeleteDataRecover.ViewModels
{
    public class InstalledFailedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            // The return code is only logged; activation continues whatever it is.
            int ret = _serverSDK.UninitDeviceNetServerApp();
            logger.Info("InstalledFailedViewModel UninitDeviceNetServerApp value===>" + ret.ToString());

            // Any subscriber to Wire_Kill_Collect receives true, before base activation runs.
            Messenger.Default.Send<bool>(true, Message2.CommonMessageType.Wire_Kill_Collect);

            base.OnActivate();
        }

        public RelayCommand FailedRetrunCommand
        {
            get
            {
                // Each read of the property builds a new command.
                return new RelayCommand(p =>
                {
                    logger.Info("FailedRetrunCommand Page===>" + this._view.NavigationFrame.ToString());
                    NavigationHelper.BrowseBack("/DeleteDataRecover;component/Views/SelectDataStartView.xaml", this._view.NavigationFrame);
                });
            }
        }
        public RelayCommand ContactUsCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The contact link opens only when the current app is an ITSApplication;
                    // otherwise the command does nothing.
                    if (TSApp.Instance.Current is ITSApplication)
                        ReportLink.Instance().JumpLink(ProductLinkType.Product_contact_url);
                });
            }
        }
    }
}
