/*
 * Backs the page where the user picks which kinds of device data to scan. The seven category flags
 * and IsEnterStart are plain booleans. IsAllModelCheck is a three-state summary that
 * OneModelClickCommand recomputes from them and AllModelClickCommand pushes back down. OnActivate
 * resets every flag to true and clears CheckListHelper. OnViewLoaded shows the device name, or
 * navigates back when the device is missing or not in AuthoredConnect status. StartScanCommand
 * checks that something is selected and that Android is at least version 5, registers the chosen
 * types through SelectedDataAdd, sends a report and opens one of two pages.
 */
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.Message2;
using AppService.VVM;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.GA;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public class SelectDataStartViewModel : ViewModelBase
    {
        /// <summary>
        /// Three-state summary of the seven category flags, kept by OneModelClickCommand: true when
        /// all are set, false when none are, and null for a mix. StartScanCommand treats false as
        /// nothing selected.
        /// </summary>
        private bool? isAllModelCheck = true;
        private bool isContactsCheck = true;
        private bool isMessageCheck = true;
        private bool isCallrecordCheck = true;
        private bool isFileCheck = true;
        private bool isVideoCheck = true;
        private bool isAudioCheck = true;
        private bool isPictureCheck = true;
        /// <summary>
        /// Set to false only by the two commands when every category is cleared, and to true
        /// otherwise.
        /// </summary>
        private bool isEnterStart = true;
        private string deviceName = string.Empty;
        /// <summary>
        /// Filled by SelectedDataAdd with the selected category names joined by underscores, for
        /// the StartDR report.
        /// </summary>
        private string gaDataType = string.Empty;

        public bool? IsAllModelCheck
        {
            get { return isAllModelCheck; }
            set
            {
                isAllModelCheck = value;
                NotifyOfPropertyChange("IsAllModelCheck");
            }
        }

        public bool IsContactsCheck
        {
            get { return isContactsCheck; }
            set
            {
                isContactsCheck = value;
                NotifyOfPropertyChange("IsContactsCheck");
            }
        }

        public bool IsMessageCheck
        {
            get { return isMessageCheck; }
            set
            {
                isMessageCheck = value;
                NotifyOfPropertyChange("IsMessageCheck");
            }
        }

        public bool IsCallrecordCheck
        {
            get { return isCallrecordCheck; }
            set
            {
                isCallrecordCheck = value;
                NotifyOfPropertyChange("IsCallrecordCheck");
            }
        }

        public bool IsFileCheck
        {
            get { return isFileCheck; }
            set
            {
                isFileCheck = value;
                NotifyOfPropertyChange("IsFileCheck");
            }
        }

        public bool IsVideoCheck
        {
            get { return isVideoCheck; }
            set
            {
                isVideoCheck = value;
                NotifyOfPropertyChange("IsVideoCheck");
            }
        }

        public bool IsAudioCheck
        {
            get { return isAudioCheck; }
            set
            {
                isAudioCheck = value;
                NotifyOfPropertyChange("IsAudioCheck");
            }
        }

        public bool IsPictureCheck
        {
            get { return isPictureCheck; }
            set
            {
                isPictureCheck = value;
                NotifyOfPropertyChange("IsPictureCheck");
            }
        }

        public bool IsEnterStart
        {
            get { return isEnterStart; }
            set
            {
                isEnterStart = value;
                NotifyOfPropertyChange("IsEnterStart");
            }
        }

        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                NotifyOfPropertyChange("DeviceName");
            }
        }

        /// <summary>
        /// Every flag is reset to true on each activation, so a page shown again starts with all
        /// categories selected whatever was chosen before. CheckListHelper is cleared because
        /// SelectedDataAdd only adds types; without this, types from an earlier visit would stay
        /// registered.
        /// </summary>
        public override void OnActivate()
        {
            IsContactsCheck = true;
            IsMessageCheck = true;
            IsCallrecordCheck = true;
            IsFileCheck = true;
            IsPictureCheck = true;
            IsVideoCheck = true;
            IsAudioCheck = true;
            IsEnterStart = true;
            IsAllModelCheck = true;
            CheckListHelper.Clear();
            AppService.Messenger.Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            base.OnActivate();
        }

        public override void OnDeactivate()
        {

            base.OnDeactivate();
        }

        /// <summary>
        /// DeviceName is cleared before the base call, which subscribes the device events, so an
        /// early return leaves the page with an empty name; when the manager is null nothing else
        /// happens.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            DeviceName = string.Empty;
            base.OnViewLoaded(view);
            try
            {
                if (_deviceManager != null)
                {
                    logger.Info("select deviceManager not null");
                    if (_deviceManager.CurrentDevice != null)
                    {
                        // A device that is present but not in AuthoredConnect status sends the
                        // page back and stops. If the view or its navigation frame is missing, no
                        // navigation happens and the code falls through to fill DeviceName and
                        // send the report anyway.
                        if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthoredConnect)
                        {
                            if (_view != null && _view.NavigationFrame != null)
                            {
                                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                                return;
                            }
                        }
                        // Builds the label as Manufacture(Model); for example, Maker and M1 give
                        // "Maker(M1)".
                        DeviceName = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                        // Written to a static field on TempInfoHelper, so the value outlives this
                        // view model.
                        TempInfoHelper.deviceSeril = _deviceManager.CurrentDevice.Serial;
                        CommonGA.SendRoot(Function.LostData, _deviceManager.CurrentDevice);
                    }
                    else
                    {
                        // Having no current device at all also sends the page back; no return is
                        // needed because nothing follows in this branch.
                        if (_view != null && _view.NavigationFrame != null)
                        {
                            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Serializes the whole current device as JSON for the log, or uses an empty string
                // when the manager is null, then rethrows the exception to the caller.
                var currDevice = _deviceManager != null ? Newtonsoft.Json.JsonConvert.SerializeObject(_deviceManager.CurrentDevice) : "";
                logger.Error("current device is null,device data:" + currDevice);
                throw e;
            }
        }
        /// <summary>
        /// 勾选数据设置
        /// </summary>
        private void SelectedDataAdd()
        {
            // The "All" selection report is sent once here. The per-category reports below are
            // sent only when IsAllModelCheck is null, so a full selection is never reported both
            // ways.
            if (IsAllModelCheck == true)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "All");
            }
            // Rebuilt from empty on each call. Each checked category appends its name and an
            // underscore, in the order Contacts, Messages, CallLogs, Photos, Videos, Audio,
            // Documents, and the final Substring drops the last underscore: Contacts and Photos
            // give "Contacts_Photos_", then "Contacts_Photos". At least one flag must be true,
            // otherwise Length - 1 is -1 and Substring throws; StartScanCommand relies on
            // IsAllModelCheck being false exactly when no flag is set.
            gaDataType = string.Empty;
            if (IsContactsCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Contact);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Contacts");
                }
                gaDataType += "Contacts_";
            }
            if (IsMessageCheck == true)
            {
                // A message selection registers two types, the messages and their attachments, but
                // reports a single Messages entry.
                CheckListHelper.AddDataType(RecoverDeviceDataType.Message);
                CheckListHelper.AddDataType(RecoverDeviceDataType.MessageAttactment);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Messages");
                }
                gaDataType += "Messages_";
            }
            if (IsCallrecordCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.CallHistory);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "CallLogs");
                }
                gaDataType += "CallLogs_";
            }
            if (IsPictureCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Photo);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Photos");
                }
                gaDataType += "Photos_";
            }
            if (IsVideoCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Video);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Videos");
                }
                gaDataType += "Videos_";
            }
            if (IsAudioCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Audio);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Audio");
                }
                gaDataType += "Audio_";
            }
            if (IsFileCheck == true)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Document);
                if (IsAllModelCheck == null)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "SelectType", "Documents");
                }
                gaDataType += "Documents_";
            }
            //item gadata add like `Contacts_Messages_`
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);
        }
        public RelayCommand AllModelClickCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Copies the three-state value down: true selects every category and enables
                    // start, false clears them all, and null leaves every flag as it is. A new
                    // RelayCommand is created on each read of the property.
                    if (IsAllModelCheck == true)
                    {
                        IsContactsCheck = true;
                        IsMessageCheck = true;
                        IsCallrecordCheck = true;
                        IsPictureCheck = true;
                        IsVideoCheck = true;
                        IsAudioCheck = true;
                        IsFileCheck = true;
                        IsEnterStart = true;
                    }
                    else if (IsAllModelCheck == false)
                    {
                        IsContactsCheck = false;
                        IsMessageCheck = false;
                        IsCallrecordCheck = false;
                        IsPictureCheck = false;
                        IsVideoCheck = false;
                        IsAudioCheck = false;
                        IsFileCheck = false;
                        IsEnterStart = false;
                    }
                });
            }
        }
        public RelayCommand OneModelClickCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Recomputes the summary from the seven flags. All true gives true; all false
                    // gives false and disables start; any mix gives null with start enabled. For
                    // example, only Contacts and Photos checked gives null.
                    if (IsContactsCheck && IsMessageCheck && IsCallrecordCheck && IsPictureCheck && IsVideoCheck && IsAudioCheck && IsFileCheck)
                    {
                        IsAllModelCheck = true;
                        IsEnterStart = true;
                    }
                    else if ((IsContactsCheck == false) && (IsMessageCheck == false) && (IsCallrecordCheck == false) && (IsPictureCheck == false) && (IsVideoCheck == false) && (IsAudioCheck == false) && (IsFileCheck == false))
                    {
                        IsAllModelCheck = false;
                        IsEnterStart = false;
                    }
                    else
                    {
                        IsAllModelCheck = null;
                        IsEnterStart = true;
                    }
                });
            }
        }
        public RelayCommand StartScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {
                        //未选择数据类型
                        if (IsAllModelCheck == false)
                        {
                            // With no category selected, the StartDR report says "Null", a warning
                            // is shown and the command stops before any type is registered.
                            _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", "Null");
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_slected_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                            return;
                        }
                        //安卓系统5版本以下提示
                        if (ShowLowAndroidOSFive())
                        {
                            // The check has already shown its dialog for Android below 5, so the
                            // scan stops here with nothing registered.
                            return;
                        }
                        //选择数据类型
                        SelectedDataAdd();
                    }
                    catch (Exception ex)
                    {
                        // After an exception is logged, the command ends without the report or
                        // navigation below.
                        logger.Error("start command Exception", ex);
                        return;
                    }
                    //GA统计数据
                    _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", IsAllModelCheck == true ? "All" : gaDataType);
                    //跳转
                    logger.Info("jump to install conector app page");
                    DiscountHelper.Instance.RecordClickFunction();

                    // Reads the backing fields, which hold the same values as the properties. When
                    // the selection is only Documents, only Audio, or both, the flow goes straight
                    // to ScanDataView. Any selection that includes contacts, messages, call logs,
                    // photos or videos goes to InstalledAppView first. For example, Documents with
                    // Audio goes to ScanDataView, while Documents with Photos goes to
                    // InstalledAppView.
                    if ((isFileCheck || isAudioCheck) && !(isContactsCheck || isMessageCheck || isCallrecordCheck || isPictureCheck || isVideoCheck))
                    {
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/ScanDataView.xaml", this._view.NavigationFrame);
                        });
                    }
                    else
                    {
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledAppView.xaml", this._view.NavigationFrame);
                        });
                    }
                });
            }
        }
        /// <summary>
        /// Adds nothing to the base behaviour, which is empty in ViewModelBase.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            base.OnBackToMain(ref isCancel);
        }

        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            // Any disconnect returns to the previous page, whichever device the event concerns;
            // the base hook is empty.
            if (_view != null)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Goes back whenever the current device is no longer in AuthoredConnect status. It
            // expects CurrentDevice and _view to be set when the event arrives, as neither is
            // checked for null here.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthoredConnect)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// 安卓系统5版本以下提示
        /// </summary>
        bool ShowLowAndroidOSFive()
        {
            // Returns true only when the low-version dialog was shown, which tells the caller to
            // stop. A missing device or an empty version returns false, so the scan is not
            // blocked.
            var device = _deviceManager.CurrentDevice;
            if (device == null || string.IsNullOrEmpty(device.OSVersion))
                return false;
            Version ver = null;
            // Version.TryParse needs at least major and minor parts, so a bare number such as "4"
            // fails here and is handled below.
            if (!Version.TryParse(device.OSVersion, out ver))
            {
                if (!device.OSVersion.Contains("."))
                {
                    int num = 0;
                    if (int.TryParse(device.OSVersion, out num))
                    {
                        // A bare integer becomes major.0.0. "4" gives 4.0.0, which is below 5.0
                        // and shows the dialog. "5" gives 5.0.0, which compares above 5.0 because
                        // its build part 0 exceeds the undefined build part of 5.0.
                        ver = new Version(num, 0, 0);
                    }
                    else
                    {
                        // A non-numeric version without a dot only logs a warning; ver stays null,
                        // so the method returns false below.
                        logger.Warn("Show Low Android OS Tip faild osv:" + device.OSVersion);
                    }
                }
                else
                {
                    // A dotted string that still fails to parse, such as one containing letters,
                    // is logged and never blocks the scan.
                    logger.Warn("Show Low Android OS Tip faild osv:" + device.OSVersion);
                    return false;
                }
            }
            if (ver != null && ver < new Version("5.0"))
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_low_android_OS_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                return true;
            }
            return false;
        }
    }
}
