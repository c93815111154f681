/*
 * Shared base for the WhatsApp view models: the constructor resolves the analytics manager from
 * the IoC container, copies the application name from the app config and allows navigation by
 * default. SendConnectErrorGA lets subclasses turn a device event into one analytics event, whose
 * label is the connection status and whose value joins the device details.
 */
using AppService.Component;
using TS.UI.Controls;
using TS.UI.Presentations;
using AppService.VVM;
using AndroidWeChatDataBackup;
using AndroidProc;
using System.Windows;
using AppService.VVM.Interface;
using DeleteDataRecover.Helper;
using WhatsApp.Manager;
using WhatsApp.Helper;

namespace WhatsApp.ViewModels
{
    public class BaseViewModel : ViewModelBase, IBackToMain
    {

        protected IGAManager _gAManager;

        public bool CanNavigate
        {
            get;
            set;
        }

        protected static AndroidWeChatClass _weChatClass;
        protected string softwareName = string.Empty;

        public BaseViewModel()
        {
            CanNavigate = true;

            softwareName = AppService.TSApplication.appConfig.Name;

            _gAManager = AppService.Core.IoC.Get<IGAManager>();
        }

        /// <summary>
        /// Hook for returning to the main view; the base leaves isCancel unchanged, and an override
        /// can set it to true.
        /// </summary>
        public virtual void OnBackToMain(ref bool isCancel)
        {
        }

        /// <summary>
        /// 发送设备连接错误的GA
        /// </summary>
        protected void SendConnectErrorGA(DeviceBaseInfoEventArgs info)
        {

            // Nothing is reported when there is no event or when the ADB error code is the string
            // "0".
            if (info == null ||
              info.Info.AdbErrorCode == "0")
            {
                return;
            }

            var tmp = info.Info;
            // Example: an MtpConnect device with error code "5" gives the label "MtpConnect" and
            // the value Manufacture/Model/OSVersion/Vid/Pid/5.
            var message = tmp.Manufacture + "/" + tmp.Model + "/" + tmp.OSVersion + "/" + tmp.Vid + "/" + tmp.Pid + "/" + info.Info.AdbErrorCode;
            var result = string.Empty;

            // UnknownConnect, SmicroOldConnect and any other unlisted status leave result empty,
            // so the check below skips both the log line and the report.
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnect:
                    result = "NotConnect";
                    break;
                case DeviceStatus.MtpConnect:
                    result = "MtpConnect";
                    break;
                case DeviceStatus.UnknownConnect:
                    break;
                case DeviceStatus.UnauthoredConnect:
                    result = "UnauthoredConnect";
                    break;
                case DeviceStatus.AuthoredConnect:
                    result = "AuthoredConnect";
                    break;
                case DeviceStatus.SmicroOldConnect:
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(result))
            {
                LogHelper.WriteLog("", "BackupWhatsAppDataViewModel.Collect adbSate CurrentDevice===>Connect Error:" + result + "adbCode:" + info.Info.AdbErrorCode);

                _gAManager.AsynSendGAReport("ConnectError", result, message);
            }
        }
    }
}
