/*
 * Drives the start page where the user picks media categories to recover from the connected
 * Android device. Loading the view checks the current device and rebuilds the shared ADB service
 * when the device's serial differs from the one stored in TempInfoHelper. The start command checks
 * over ADB for the target app's media folder in two locations and for its package. It then writes
 * the chosen categories into CheckDataListHelper.selectedDataList, sends analytics events and
 * navigates to BusinessShowView. Losing the device, or any status other than OK, navigates back.
 */
using System;
using AppService.Component;
using AppService.CustomMessages;
using AppService.Messenger;
using AndroidProc;
using AppService.VVM;
using BusinessDataRecovery.Helper;
using System.Windows.Input;
using System.Windows;
using BusinessDataRecovery.Views;
using AppService.Core;
using AppService.Message;
using TS.UI.Presentations;

namespace BusinessDataRecovery.ViewModels
{
    public class BusinessStartViewModel : ViewModelBase
    {
        /// <summary>
        /// Tri-state: true when all four categories are checked, false when none are, null when
        /// some are. OneModelClickCommand keeps it in step, and StartScanCommand refuses to scan
        /// when it is false.
        /// </summary>
        bool? isAllModelCheck = true;
        public bool? IsAllModelCheck
        {
            get { return isAllModelCheck; }
            set
            {
                isAllModelCheck = value;
                NotifyOfPropertyChange("IsAllModelCheck");
            }
        }

        bool isContactsCheck = true;
        public bool IsContactsCheck
        {
            get { return isContactsCheck; }
            set
            {
                isContactsCheck = value;
                NotifyOfPropertyChange("IsContactsCheck");
            }
        }

        bool isMessageCheck = true;
        public bool IsMessageCheck
        {
            get { return isMessageCheck; }
            set
            {
                isMessageCheck = value;
                NotifyOfPropertyChange("IsMessageCheck");
            }
        }

        bool isCallrecordCheck = true;
        public bool IsCallrecordCheck
        {
            get { return isCallrecordCheck; }
            set
            {
                isCallrecordCheck = value;
                NotifyOfPropertyChange("IsCallrecordCheck");
            }
        }

        bool isFileCheck = true;

        public bool IsFileCheck
        {
            get { return isFileCheck; }
            set
            {
                isFileCheck = value;
                NotifyOfPropertyChange("IsFileCheck");
            }
        }



        bool isVideoCheck = true;
        public bool IsVideoCheck
        {
            get { return isVideoCheck; }
            set
            {
                isVideoCheck = value;
                NotifyOfPropertyChange("IsVideoCheck");
            }
        }

        bool isAudioCheck = true;
        public bool IsAudioCheck
        {
            get { return isAudioCheck; }
            set
            {
                isAudioCheck = value;
                NotifyOfPropertyChange("IsAudioCheck");
            }
        }

        bool isPictureCheck = true;
        public bool IsPictureCheck
        {
            get { return isPictureCheck; }
            set
            {
                isPictureCheck = value;
                NotifyOfPropertyChange("IsPictureCheck");
            }
        }

        /// <summary>
        /// True whenever at least one of the four categories is checked; both click commands set it
        /// together with IsAllModelCheck.
        /// </summary>
        bool isEnterStart = true;
        public bool IsEnterStart
        {
            get { return isEnterStart; }
            set
            {
                isEnterStart = value;
                NotifyOfPropertyChange("IsEnterStart");
            }
        }



        private string deviceName = string.Empty;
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
        /// Slash-joined names of the checked categories, such as "Photos/Audio", built by
        /// SelectedDataAdd and sent as an analytics label.
        /// </summary>
        private string gaDataType = string.Empty;

        /// <summary>
        /// Each activation resets every category to checked and empties the shared selection list,
        /// so a return to this page starts from a full selection. base.OnActivate runs last and
        /// resolves the device and analytics managers.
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
            CheckDataListHelper.selectedDataList.Clear();
            Messenger.Default.Send<bool>(true, CommonMessageType.DeviceInfoNeedReload);
            base.OnActivate();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnViewLoaded(IView view)
        {
            // Cleared before the checks below so no stale device name stays shown if the page
            // navigates back.
            DeviceName = string.Empty;
            // The base call subscribes to device events, which relies on the device manager
            // resolved in OnActivate.
            base.OnViewLoaded(view);
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    // A device that is present but not in OK status sends the user back instead of
                    // showing this page.
                    if (_deviceManager.CurrentDevice.Status != DeviceStatus.eOK && _view != null && _view.NavigationFrame != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        return;
                    }
                    DeviceName = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    logger.Info("TempInfoHelper.deviceSeril===>" + TempInfoHelper.deviceSeril + ";CurrentDevice.Serial===>" + _deviceManager.CurrentDevice.Serial);
                    //如果内存中的ADBService为空或者移除手机再重连则重新实例化一个ADBService对象
                    if (_adbService == null || TempInfoHelper.deviceSeril != _deviceManager.CurrentDevice.Serial)
                    {
                        logger.Info("_adbService need New===>");
                        // The ADB service is static and shared by all view models, so it is
                        // rebuilt only when it is missing or when the serial differs from the last
                        // one stored, as after one phone is swapped for another.
                        _adbService = new AdbService(_deviceManager.CurrentDevice);
                    }
                    // Stored after the comparison so the next load compares against this device.
                    TempInfoHelper.deviceSeril = _deviceManager.CurrentDevice.Serial;

                    _gAManager.AsynSendGAReport("WAB", "MainWAB", "");
                }
                else
                {
                    // With no current device, the page goes back as well.
                    if (_view != null && _view.NavigationFrame != null) NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                }
            }
        }

        /// <summary>
        /// Appends exactly four entries in the fixed order pictures, videos, audio, documents:
        /// Visible for a checked category and Collapsed otherwise. The position in the list
        /// identifies the category. At least one category must be checked; otherwise gaDataType
        /// stays empty and the Substring below gets length -1 and throws.
        /// </summary>
        private void SelectedDataAdd()
        {
            gaDataType = string.Empty;
            if (IsPictureCheck == true) { CheckDataListHelper.selectedDataList.Add(Visibility.Visible); gaDataType += "Photos/"; }
            else { CheckDataListHelper.selectedDataList.Add(Visibility.Collapsed); }
            if (IsVideoCheck == true) { CheckDataListHelper.selectedDataList.Add(Visibility.Visible); gaDataType += "Videos/"; }
            else { CheckDataListHelper.selectedDataList.Add(Visibility.Collapsed); }
            if (IsAudioCheck == true) { CheckDataListHelper.selectedDataList.Add(Visibility.Visible); gaDataType += "Audio/"; }
            else { CheckDataListHelper.selectedDataList.Add(Visibility.Collapsed); }
            if (IsFileCheck == true) { CheckDataListHelper.selectedDataList.Add(Visibility.Visible); gaDataType += "Documents/"; }
            else { CheckDataListHelper.selectedDataList.Add(Visibility.Collapsed); }

            // Drops the trailing '/': "Photos/Audio/" becomes "Photos/Audio".
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);
        }


        public RelayCommand AllModelClickCommand
        {
            get
            {
                // A new command is created on every read of the property. It pushes the tri-state
                // value down to the four categories, while null, the mixed state, leaves them as
                // they are.
                return new RelayCommand((p) =>
                {
                    if (IsAllModelCheck == true)
                    {
                        IsPictureCheck = true;
                        IsVideoCheck = true;
                        IsAudioCheck = true;
                        IsFileCheck = true;
                        IsEnterStart = true;
                    }
                    else if (IsAllModelCheck == false)
                    {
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
                return new RelayCommand((p) =>
                {
                    // Recomputes the tri-state from the four flags: all true gives true, all false
                    // gives false, and any mix gives null with IsEnterStart true.
                    if (IsPictureCheck && IsVideoCheck && IsAudioCheck && IsFileCheck)
                    {
                        IsAllModelCheck = true;
                        IsEnterStart = true;
                    }
                    else if (!IsPictureCheck && !IsVideoCheck && !IsAudioCheck && !IsFileCheck)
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
                    // Cleared first so a repeated scan does not append a second set of four
                    // entries after the first.
                    CheckDataListHelper.selectedDataList.Clear();
                    _gAManager.AsynSendGAReport("WAB", "StartWAB", "");

                    // Only the explicit false state, with all four unchecked, stops here with a
                    // prompt; null and true go on.
                    if (IsAllModelCheck == false)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ScanDataType", "Null");
                        UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_slected_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        return;
                    }

                    try
                    {
                        bool isExsited = false;
                        // First device path checked for the app's media folder; the second path,
                        // under Android/media, is tried only when this one is not found.
                        string existPath = "/sdcard/WhatsApp Business/Media";

                        logger.Info("Business Device info===>" + _deviceManager.CurrentDevice.Manufacture.ToString());

                        // A nonzero result is logged. Result 24 rebuilds the shared service for
                        // the current device and repeats the check once, and the repeated check's
                        // isExsited is what counts.
                        var result = (int)_adbService.AdbCheckFileExisted(existPath, ref isExsited);
                        if (result != 0)
                        {
                            logger.Info("BusinessStartViewModel AdbCheckFileExisted existPath===>" + existPath);
                            logger.Info("BusinessStartViewModel AdbCheckFileExisted result===>" + result.ToString());
                            if (result == 24)
                            {
                                _adbService = new AdbService(_deviceManager.CurrentDevice);
                                var checkResAgain1 = (int)_adbService.AdbCheckFileExisted(existPath, ref isExsited);
                                if (checkResAgain1 != 0)
                                {
                                    logger.Info("BusinessStartViewModel AdbCheckFileExisted checkResAgain1===>" + checkResAgain1.ToString());
                                }
                            }
                        }

                        if (!isExsited)
                        {
                            // Second location for the media folder, tried only when the first one
                            // was not found.
                            existPath = "/sdcard/Android/media/com.whatsapp.w4b/WhatsApp Business/Media";
                            result = (int)_adbService.AdbCheckFileExisted(existPath, ref isExsited);
                            if (result != 0)
                            {
                                logger.Info("BusinessStartViewModel AdbCheckFileExisted existPath===>" + existPath);
                                logger.Info("BusinessStartViewModel AdbCheckFileExisted result===>" + result.ToString());
                                if (result == 24)
                                {
                                    _adbService = new AdbService(_deviceManager.CurrentDevice);
                                    var checkResAgain2 = (int)_adbService.AdbCheckFileExisted(existPath, ref isExsited);
                                    if (checkResAgain2 != 0)
                                    {
                                        logger.Info("BusinessStartViewModel AdbCheckFileExisted checkResAgain2===>" + checkResAgain2.ToString());
                                    }
                                }
                            }
                        }

                        bool isInstalled = false;
                        // Installation of the package is checked separately; a failed check leaves
                        // isInstalled false.
                        var resultApk = (int)_adbService.AdbCheckPackageApkExist("com.whatsapp.w4b", ref isInstalled);
                        if (resultApk != 0 || !isInstalled)
                        {
                            logger.Info("BusinessStartViewModel AdbCheckPackageApkExist result===>" + resultApk.ToString());
                        }

                        // The scan goes on if either the media folder or the installed package is
                        // found. Only when both are missing is the user told and kept on this
                        // page.
                        if (!isExsited && !isInstalled)
                        {
                            UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_data_no_business"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            return;
                        }
                        // Fills the shared selection list only after the device checks pass, so a
                        // failed check leaves it empty.
                        SelectedDataAdd();
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and the user stays on this page.
                        logger.Error("UltData_Business Exception===>" + ex.ToString());
                        return;
                    }
                    // Analytics and navigation run only when the try block finished without
                    // returning early.
                    _gAManager.AsynSendGAReport("WABFunctionUse", "ScanDataType", gaDataType);
                    _gAManager.AsynSendGAReport("WAB", "ScanWAB", "");
                    // Navigation is posted to the UI thread and happens after this handler
                    // returns.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.GoToPage.Execute("/BusinessDataRecovery;component/Views/BusinessShowView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        public override void OnBackToMain(ref bool isCancel)
        {
            base.OnBackToMain(ref isCancel);
        }


        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            if (_view != null)
            {
                // Leaves the page on disconnect; the base call still runs afterwards.
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Any status other than OK takes the user back.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.eOK)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }
    }
}
