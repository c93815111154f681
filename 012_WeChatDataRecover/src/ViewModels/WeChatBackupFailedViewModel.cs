/*
 * Backs the page shown after a WeChat backup fails. On activation it broadcasts a request to show
 * the open-recent button, on closing it deletes this device's temporary WeChat cache, and its two
 * commands either navigate back to the start view or call ContactUs.
 */
using AndroidProc.Helpers;
using AppService;
using AppService.Messenger;
using log4net;
using System.Windows;
using TS.UI.Presentations;
using WeChatDataRecover.Controllers;
using WeChatDataRecover.Helper;
using WeChatDataRecover.UserControls;
using System.IO;
using TSCommon;
using Commons;
using WeChatDataRecover.Model;
using static TSCommon.Commont.CommontTextCLR;
using WeChatDataRecover.WeChat;
using ThumbnailCacheExtactClass;
using UltData_Android.Themes.Language;
using WeChatDataRecover.Hepler;
using AppService.VVM;

namespace WeChatDataRecover.ViewModels
{
    public class WeChatBackupFailedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            Messenger.Default.Send(true, Message2.CommonMessageType.ShowOpenRecentBtn);
            base.OnActivate();
        }

        public override void OnClosing(ref bool isCancel)
        {
            // The cache folder is the device serial nested under TempWeChatPath. It is deleted
            // before the base closing logic runs, whatever isCancel holds on entry.
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            base.OnClosing(ref isCancel);
        }

        #region Command

        public RelayCommand FailedRetrunCommand
        {
            get
            {
                // A new RelayCommand is built on every property read, and its parameter p is
                // ignored.
                return new RelayCommand((p) =>
                {
                    logger.Info("FailedRetrunCommand Page===>" + _view.NavigationFrame.ToString());
                    NavigationHelper.BrowseBack("/WeChatDataRecover;component/Views/WeChatStartView.xaml", _view.NavigationFrame);
                });
            }
        }

        public RelayCommand ContactUsCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // ContactUs runs only when the current application implements ITSApplication;
                    // otherwise the command does nothing.
                    if (Application.Current is ITSApplication)
                    {
                        ContactUs();
                    }
                });
            }
        }

        #endregion

    }
}
