/*
 * Keeps a DeviceManufacture string naming which brand guide applies. On view load it chooses
 * "xiaomi", "lg" or "more" from the current device's manufacturer, and the click handlers switch
 * it to a brand-specific template name, to "more" or to a chosen brand. It also listens to device
 * events: an unauthorized connection sends an analytics event and navigates to AuthorizeView, and
 * an authorized connection finishes the flow through the host view's ConnectionComplete.
 */
using AndroidProc;
using AppService.VVM;
using System;
using System.Linq;
using System.Windows;

namespace AndroidConnection.ViewModels
{
    public class USBDebugGuideViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as "more", so the value stays "more" when OnViewLoaded finds no current device.
        /// </summary>
        private string deviceManufacture = "more";
        /// <summary>
        /// 设备品牌
        /// </summary>
        public string DeviceManufacture
        {
            get
            {
                return deviceManufacture;
            }

            set
            {
                deviceManufacture = value;
                NotifyOfPropertyChange("DeviceManufacture");
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
        }

        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
            // _deviceManager is assigned in the base OnActivate; if there is no current device,
            // DeviceManufacture keeps its previous value.
            DeviceBaseInfo deviceInfo = _deviceManager.CurrentDevice;
            if (deviceInfo != null)
            {
                string lgString = "lg";
                // Matches by substring, so "LGE" lowercases to "lge", contains "lg" and ends up as
                // DeviceManufacture "lg".
                var isLGBrand = deviceInfo.Manufacture.ToLower().Contains(lgString);
                //NOTE:目前只有小米和LG是显示特殊页面，其他都按照更多品牌处理
                if (deviceInfo.Manufacture.ToLower() != "xiaomi" && !isLGBrand)
                {
                    DeviceManufacture = "more";
                }
                else
                {
                    // Only Xiaomi or LG-like names reach here: LG collapses to "lg", and Xiaomi
                    // keeps its lowercased name "xiaomi".
                    DeviceManufacture = isLGBrand ? lgString : deviceInfo.Manufacture.ToLower();
                }
            }
        }

        /// <summary>
        /// 通用指南被点击
        /// </summary>
        public void OnUniversalGuidClick()
        {
            try
            {
                AppService.VVM.BaseView baseView = _view as AppService.VVM.BaseView;
                string name = string.Empty;
                // Maps the manufacturer to a resource prefix: "qualcomm" becomes "vivo", "lge"
                // becomes "lg", and anything else is used lowercased as it is.
                var currentBrand = _deviceManager.CurrentDevice.Manufacture.ToLower();
                if (currentBrand == "qualcomm")//vivo过来的是高通
                {
                    name = "vivo";
                }
                else
                {
                    name = currentBrand;
                    if (currentBrand == "lge")//lg过来的是lge
                    {
                        name = "lg";
                    }
                }
                //XAML里面资源字典的前缀为厂家名称+Template，这里主要是厂家名称+Template
                DataTemplate dataTemplate = (DataTemplate)baseView.TryFindResource(name + "Template");
                // If no resource such as "samsungTemplate" is found, the cast yields null and the
                // value falls back to "brand" instead of naming a missing template.
                if (dataTemplate != null)
                {
                    DeviceManufacture = name;
                }
                else
                {
                    DeviceManufacture = "brand";
                }
            }
            catch
            {
                // Any exception, such as a null view or a null current device during the lookups,
                // also falls back to "brand".
                DeviceManufacture = "brand";
            }
        }
        /// <summary>
        /// 其他
        /// </summary>
        public void OnMoreGuidClick()
        {
            DeviceManufacture = "more";
        }

        /// <summary>
        /// Sets the value directly to the given name, with no check that a matching template
        /// exists.
        /// </summary>
        public void OnBrandClick(string name)
        {
            DeviceManufacture = name;
        }
        /// <summary>
        /// 设备状态改变
        /// </summary>
        /// <param name="info"></param>
        protected override void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {
            DeviceStatus state = info.Info.Status;
            // Only AuthorizedConnected is handled here; every other status from an active-device
            // change is ignored, and the base hook is not called.
            if (state == DeviceStatus.AuthorizedConnected)
            {
                UltData_Android.GA.CommonGA.SendDeviceIdentifErrors("2.DeviceIsPhone", info.Info);
                if (_view != null)
                {
                    (_view as AndroidConnection.Views.BaseView).ConnectionComplete();
                }
            }
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            logger.Info(string.Format("device status changed:{0}", info.Info.Status));
            // Only UnauthorizedConnected and AuthorizedConnected act here; the other listed
            // statuses fall through to the base call with no effect in this class.
            switch (info.Info.Status)
            {
                case DeviceStatus.NotConnected://未连接
                    break;
                case DeviceStatus.MtpConnected:
                    break;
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
                    if (_view != null)
                    {
                        (_view as AndroidConnection.Views.BaseView).ConnectionComplete();
                    }
                    break;
                case DeviceStatus.Wating://正在等待连接用户操作
                    break;
            }
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// Adds nothing of its own; the base class's disconnect handler already does the reporting
        /// and the navigation back to UnConnectedView.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            base.OnDeviceDisconnected(info);
        }
    }
}
