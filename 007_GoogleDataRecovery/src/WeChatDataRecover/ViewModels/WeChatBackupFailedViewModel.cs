/*
 * View model for the page shown when a backup fails. On activation it sends a message that enables
 * the home entry, then runs the base activation. On closing it deletes the cache file named after
 * the device serial in the temporary folder. Its two commands navigate back to the start view or
 * open the contact link.
 */
using AppService;
using AppService.VVM;
using System.Windows;
using AppService.Messenger;

using TSCommon;
using TS.UI.Presentations;
using System.IO;
using WeChatDataRecover.Helper;

namespace WeChatDataRecover.ViewModels
{
    public class WeChatBackupFailedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            //激活界面后，允许显示Main条目
            Messenger.Default.Send(true, AppService.Message2.CommonMessageType.HomeEnableMessage);
            base.OnActivate();
        }

        public override void OnClosing(ref bool isCancel)
        {
            // The cache path joins the temporary folder with the device serial, so only the
            // current device's file is deleted.
            string deviceCacheFile = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
            SavePathHelper.DelectCacheFile(deviceCacheFile);
            base.OnClosing(ref isCancel);
        }

        public RelayCommand FailedRetrunCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new RelayCommand((p) =>
                {
                    logger.Info("FailedRetrunCommand Page===>" + _view.NavigationFrame.ToString());
                    NavigationHelper.BrowseBack("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", _view.NavigationFrame);
                }, null);
            }
        }

        public RelayCommand ContactUsCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    ITSApplication app = Application.Current as ITSApplication;
                    // The link opens only when the current application implements ITSApplication;
                    // the app instance is not used otherwise.
                    if (app != null)
                    {
                        LinkUtil.Instance().JumpLink(ProductLinkType.FoneToolAddress, "");
                    }
                }, null);
            }
        }

        public WeChatBackupFailedViewModel()
        {
        }
    }
}
