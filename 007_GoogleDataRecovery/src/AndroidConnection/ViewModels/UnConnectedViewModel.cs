/*
 * Routes the connection flow by device status: on view load, on status change and on active-device
 * change, ChangeView maps the status to a page. NotConnected reloads UnConnectedView, MtpConnected
 * goes to the USB debugging guide and UnauthorizedConnected goes to AuthorizeView, each of the
 * latter two with an analytics event. AuthorizedConnected reports success and may gather the
 * device's package list in the background for PCInfoSendHelper. It then sends device details to
 * analytics, completes the connection and unsubscribes from device events.
 */
using AndroidProc;
using AppService.VVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UltData_Android.Helper;

namespace AndroidConnection.ViewModels
{
    public class UnConnectedViewModel : ViewModelBase
    {
        public override void OnActivate()
        {
            base.OnActivate();
        }
        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);

            // The view can load when the device is already in some state, so the current status is
            // applied at once instead of waiting for the next event.
            if (_deviceManager.CurrentDevice != null)
            {
                ChangeView(_deviceManager.CurrentDevice.Status);
            }
            else
            {
                logger.Info("_deviceManager.CurrentDevice is null ！！！");
            }
        }
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            ChangeView(info.Info.Status);
            base.OnDeviceStatusChanged(info);
        }

        protected override void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {
            ChangeView(info.Info.Status);
            base.OnActiveDeviceChanged(info);
        }
        protected override void OnDeviceConnected(DeviceBaseInfoEventArgs info)
        {
            base.OnDeviceConnected(info);
        }
        /// <summary>
        /// Every navigation needs _view. When _view is null, only the log line records it, and
        /// nothing happens apart from the reporting in the AuthorizedConnected case.
        /// </summary>
        private void ChangeView(DeviceStatus state)
        {
            logger.Info("ChangeView State===>" + state);
            if (_view == null)
            {
                logger.Info("_view value is null===>");
            }
            switch (state)
            {
                case DeviceStatus.NotConnected://未连接
                    if (_view != null)
                    {
                        AppService.VVM.NavigationHelper.GoToPage("/UltData_Android;component/Functions/AndroidConnection/Views/UnConnectedView.xaml", _view.NavigationFrame);
                    }
                    break;
                case DeviceStatus.MtpConnected:
                    if (_view != null)
                    {
                        _gAManager.AsynSendGAReport("Connect", "3.USBDebug", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                        AppService.VVM.NavigationHelper.GoToPage("/UltData_Android;component/Functions/AndroidConnection/Views/USBDebugGuideView.xaml", _view.NavigationFrame);
                    }
                    break;
                // ChargeOnlyConnected and Wating leave the current page unchanged.
                case DeviceStatus.ChargeOnlyConnected:
                    break;
                case DeviceStatus.UnauthorizedConnected:
                    if (_view != null)
                    {
                        _gAManager.AsynSendGAReport("Connect", "4.USBDebugAuthorization", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                        AppService.VVM.NavigationHelper.GoToPage("/UltData_Android;component/Functions/AndroidConnection/Views/AuthorizeView.xaml", _view.NavigationFrame);
                    }
                    break;
                case DeviceStatus.AuthorizedConnected:
                    _gAManager.AsynSendGAReport("Connect", "6.ConnectSucc", UltData_Android.Helper.GetCurrentModelHelper.currentModelName);
                    try
                    {
                        // Runs only when PCInfoSendHelper.DeviceExitSerial returns true for this
                        // serial; exceptions from both the check and the background work are
                        // swallowed, so neither stops the connection flow.
                        if (PCInfoSendHelper.DeviceExitSerial(_deviceManager.CurrentDevice.Serial))
                        {
                            // The adb query runs on a thread-pool task, so ChangeView does not
                            // wait for it.
                            System.Threading.Tasks.Task.Run(() =>
                            {
                                try
                                {
                                    string content = string.Empty;
                                    AdbService adbService = null;
                                    // A fresh AdbService is built from ConnectManager's current
                                    // info rather than using the shared static _adbService.
                                    var info = WhatsApp.Manager.ConnectManager.GetInstance().GetCurrentInfo();
                                    adbService = new AdbService(info);
                                    var err = adbService.AdbGetPackagesNameList("-3", ref content);
                                    // The output is split on CRLF only, with empty entries kept;
                                    // for example "a\r\nb\r\n" yields "a", "b" and "".
                                    List<string> str_list = content.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
                                    PCInfoSendHelper.DeviceExitToCSV(str_list, _deviceManager.CurrentDevice.Serial);
                                }
                                catch { }
                            });
                        }

                    }
                    catch { }
                    // Blocks the calling thread for 500 ms before the device details are read and
                    // the flow completes.
                    Thread.Sleep(500);
                    // The current device may be gone by now; when it is null, the device details
                    // are not reported.
                    if (this._deviceManager.CurrentDevice != null)
                    {
                        string allinfo = this._deviceManager.CurrentDevice.Manufacture + "/" + this._deviceManager.CurrentDevice.Model + "/" + this._deviceManager.CurrentDevice.OSVersion + "/" + this._deviceManager.CurrentDevice.Vid + "/" + this._deviceManager.CurrentDevice.Pid + "/";
                        _gAManager.AsynSendGAReport("InfoDevice", "DeviceBrand", this._deviceManager.CurrentDevice.Manufacture);
                        _gAManager.AsynSendGAReport("InfoDevice", "DeviceModel", this._deviceManager.CurrentDevice.Model);
                        _gAManager.AsynSendGAReport("InfoDevice", "DeviceSysVersion", this._deviceManager.CurrentDevice.OSVersion);

                        // The same five fields also go out as one multi-label event: Label1 to
                        // Label5 hold manufacturer, model, OS version, Vid and Pid, in that order.
                        _gAManager.SendMultiLabelGAReportAsyn("InfoDevice", "DeviceInfoAll", new Dictionary<string, string>()
                        {
                            { "Label1",this._deviceManager.CurrentDevice.Manufacture},
                             { "Label2",this._deviceManager.CurrentDevice.Model},
                              { "Label3",this._deviceManager.CurrentDevice.OSVersion},
                               { "Label4",this._deviceManager.CurrentDevice.Vid},
                                { "Label5",this._deviceManager.CurrentDevice.Pid}
                        });
                    }
                    if (_view != null)
                    {
                        (_view as AndroidConnection.Views.BaseView).ConnectionComplete();
                        // Deactivating removes this view model's subscriptions to all four device
                        // events, so later status changes no longer drive navigation from this
                        // page.
                        this.OnDeactivate();
                    }

                    break;
                case DeviceStatus.Wating://正在等待连接用户操作
                    break;
            }
        }
    }
}
