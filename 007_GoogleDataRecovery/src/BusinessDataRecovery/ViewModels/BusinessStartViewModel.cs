/*
 * Drives the start screen where the user picks which data categories to scan from the connected
 * Android device. Activation resets every box to checked and clears the shared selection list.
 * Loading the view checks the device and builds a new ADB service when the device serial changes.
 * The two click commands keep the master box and the four category boxes consistent. The start
 * command probes the device for the target app's media folder or package, records the chosen
 * categories in CheckDataListHelper.selectedDataList, sends analytics and navigates to the results
 * page.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message2;
using AppService.VVM;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Manager;
using System;
using System.Windows;
using System.Windows.Input;
using UltData_Android.GA;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using TS.UI.Presentations;
using static BusinessDataRecovery.Manager.Protocols;
using AppService.Messenger;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Management;

namespace BusinessDataRecovery.ViewModels
{
    public class BusinessStartViewModel : ViewModelBase
    {
        /// <summary>
        /// The master box is tri-state: true means all four categories, false means none, and null
        /// means a mix. The start command refuses only on false.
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
        /// This is the enable flag for starting, cleared when no category is chosen.
        /// </summary>
        private bool isEnterStart = true;

        private string deviceName = string.Empty;
        /// <summary>
        /// A slash-joined list of chosen categories, built by SelectedDataAdd and sent as an
        /// analytics label.
        /// </summary>
        private string gaDataType = string.Empty;

        public bool? IsAllModelCheck
        {
            get { return isAllModelCheck; }
            set { isAllModelCheck = value; NotifyOfPropertyChange("IsAllModelCheck"); }
        }
        public bool IsContactsCheck
        {
            get { return isContactsCheck; }
            set { isContactsCheck = value; NotifyOfPropertyChange("IsContactsCheck"); }
        }
        public bool IsMessageCheck
        {
            get { return isMessageCheck; }
            set { isMessageCheck = value; NotifyOfPropertyChange("IsMessageCheck"); }
        }
        public bool IsCallrecordCheck
        {
            get { return isCallrecordCheck; }
            set { isCallrecordCheck = value; NotifyOfPropertyChange("IsCallrecordCheck"); }
        }
        public bool IsFileCheck
        {
            get { return isFileCheck; }
            set { isFileCheck = value; NotifyOfPropertyChange("IsFileCheck"); }
        }
        public bool IsVideoCheck
        {
            get { return isVideoCheck; }
            set { isVideoCheck = value; NotifyOfPropertyChange("IsVideoCheck"); }
        }
        public bool IsAudioCheck
        {
            get { return isAudioCheck; }
            set { isAudioCheck = value; NotifyOfPropertyChange("IsAudioCheck"); }
        }
        public bool IsPictureCheck
        {
            get { return isPictureCheck; }
            set { isPictureCheck = value; NotifyOfPropertyChange("IsPictureCheck"); }
        }
        public bool IsEnterStart
        {
            get { return isEnterStart; }
            set { isEnterStart = value; NotifyOfPropertyChange("IsEnterStart"); }
        }

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; NotifyOfPropertyChange("DeviceName"); }
        }


        /// <summary>
        /// Every checkbox is reset to true on each activation, so earlier choices are not kept.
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

            // The list is cleared here and again in StartScanCommand, so it does not keep entries
            // from an earlier scan.
            CheckDataListHelper.selectedDataList.Clear();
            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);

            base.OnActivate();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            DeviceName = string.Empty;
            // The base call subscribes to device events before the checks below, so a later
            // disconnect still sends the view back.
            base.OnViewLoaded(view);

            // With no current device, the view goes back instead of showing the screen. An
            // unauthorized device also sends it back, but only when the view and its frame exist;
            // otherwise it is set up like an authorized one.
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthorizedConnected)
                    {
                        if (_view != null && _view.NavigationFrame != null)
                        {
                            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                            return;
                        }
                    }

                    // Builds a label such as "Maker(Model)" from the device's manufacture and
                    // model.
                    DeviceName = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                    logger.Info("TempInfoHelper.deviceSeril===>" + TempInfoHelper.deviceSeril + ";CurrentDevice.Serial===>" + _deviceManager.CurrentDevice.Serial);
                    // _adbService is static in the base class, so it survives page changes. It is
                    // rebuilt only when it is missing or when the device serial differs from the
                    // one stored in TempInfoHelper.deviceSeril.
                    if (_adbService == null || TempInfoHelper.deviceSeril != _deviceManager.CurrentDevice.Serial)
                    {
                        logger.Info("_adbService need New===>");
                        _adbService = new AdbService(_deviceManager.CurrentDevice);
                    }
                    // The serial is stored after the comparison, so the next load can detect a
                    // different device.
                    TempInfoHelper.deviceSeril = _deviceManager.CurrentDevice.Serial;
                    _gAManager.AsynSendGAReport("WAB", "MainWAB", "");
                    CommonGA.SendRoot(Function.WAB, _deviceManager.CurrentDevice);
                }
                else
                {
                    if (_view != null && _view.NavigationFrame != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                    }
                }
            }
        }


        /// <summary>
        /// Appends exactly four flags in a fixed order: pictures, videos, audio, documents. Each is
        /// Visible when checked and Hidden otherwise. The list holds no labels, so the position is
        /// the only link between a flag and its category. It also builds gaDataType: pictures and
        /// audio checked gives "Photos/Audio".
        /// </summary>
        private void SelectedDataAdd()
        {
            gaDataType = string.Empty;
            if (IsPictureCheck)
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Visible);
                gaDataType = gaDataType + "Photos" + "/";
            }
            else
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Hidden);
            }

            if (IsVideoCheck)
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Visible);
                gaDataType = gaDataType + "Videos" + "/";
            }
            else
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Hidden);
            }
            if (IsAudioCheck)
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Visible);
                gaDataType = gaDataType + "Audio" + "/";
            }
            else
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Hidden);
            }
            if (IsFileCheck)
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Visible);
                gaDataType = gaDataType + "Documents" + "/";
            }
            else
            {
                CheckDataListHelper.selectedDataList.Add(Visibility.Hidden);
            }

            // Drops the trailing slash. At least one category must be checked, or Substring gets
            // length -1 and throws. StartScanCommand returns before this when the master box is
            // false.
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);
        }

        /// <summary>
        /// Each read of this property returns a new command. It pushes the master box state down to
        /// the four categories, and a null master state changes nothing.
        /// </summary>
        public RelayCommand AllModelClickCommand
        {
            get
            {
                return new RelayCommand(
                 p =>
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

        /// <summary>
        /// Recomputes the master box after one category is toggled. All on gives true, all off
        /// gives false and disables start, and a mix gives null with start enabled.
        /// </summary>
        public RelayCommand OneModelClickCommand
        {
            get
            {
                return new RelayCommand(
                 p =>
                 {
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

        /// <summary>
        /// The flow is: clear the selection list, send analytics, and refuse when no category is
        /// chosen. Then it probes the device, and only if the media folder or the app package is
        /// found does it record the selection and navigate.
        /// </summary>
        public RelayCommand StartScanCommand
        {
            get
            {
                return new RelayCommand(
                p =>
                {
                    CheckDataListHelper.selectedDataList.Clear();
                    _gAManager.AsynSendGAReport("WAB", "StartWAB", "");
                    DiscountHelper.Instance.RecordClickFunction();
                    if (IsAllModelCheck == false)
                    {
                        _gAManager.AsynSendGAReport("WABFunctionUse", "ScanDataType", "Null");
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_slected_tip"), "", _view.GetRDString("businessdatarecovery_btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        return;
                    }

                    #region 判断手机里是否安装了wahsapp及中是否有media文件，例如未安装任何app或者安装了其他app
                    try
                    {
                        bool isExist_Media = false;
                        // The older media location is checked first. The path under Android/media
                        // is tried only when the first is not found.
                        string mediaDirectory = "/sdcard/WhatsApp Business/Media";
                        logger.Info("Business Device info===>" + _deviceManager.CurrentDevice.Manufacture.ToString());
                        // A nonzero result is an error code from the service. On code 24 the
                        // service is recreated for the current device and the check is retried
                        // once. Any other code, and the retry's result, is only logged.
                        int checkRes = _adbService.AdbCheckFileExisted(mediaDirectory, ref isExist_Media);
                        if (checkRes != 0)
                        {
                            logger.Info("BusinessStartViewModel AdbCheckFileExisted existPath===>" + mediaDirectory);
                            logger.Info("BusinessStartViewModel AdbCheckFileExisted result===>" + checkRes.ToString());
                            if (checkRes == 24)
                            {
                                _adbService = new AdbService(_deviceManager.CurrentDevice);
                                checkRes = _adbService.AdbCheckFileExisted(mediaDirectory, ref isExist_Media);
                                if (checkRes != 0)
                                {
                                    logger.Info("BusinessStartViewModel AdbCheckFileExisted checkResAgain1===>" + checkRes.ToString());
                                }
                            }
                        }
                        if (!isExist_Media)
                        {
                            //安卓11适配
                            mediaDirectory = "/sdcard/Android/media/com.whatsapp.w4b/WhatsApp Business/Media";
                            checkRes = _adbService.AdbCheckFileExisted(mediaDirectory, ref isExist_Media);
                            if (checkRes != 0)
                            {
                                logger.Info("BusinessStartViewModel AdbCheckFileExisted existPath===>" + mediaDirectory);
                                logger.Info("BusinessStartViewModel AdbCheckFileExisted result===>" + checkRes.ToString());
                                if (checkRes == 24)
                                {
                                    _adbService = new AdbService(_deviceManager.CurrentDevice);
                                    checkRes = _adbService.AdbCheckFileExisted(mediaDirectory, ref isExist_Media);
                                    if (checkRes != 0)
                                    {
                                        logger.Info("BusinessStartViewModel AdbCheckFileExisted checkResAgain2===>" + checkRes.ToString());
                                    }
                                }
                            }
                        }

                        bool isExist_WA = false;
                        int checkResApk = _adbService.AdbCheckPackageApkExist("com.whatsapp.w4b", ref isExist_WA);
                        if (checkResApk != 0 || (!isExist_WA))
                        {
                            logger.Info("BusinessStartViewModel AdbCheckPackageApkExist result===>" + checkResApk.ToString());
                        }
                        // Either the media folder or the package is enough to continue, and the
                        // dialog appears only when both are absent.
                        if(!isExist_Media && !isExist_WA)
                        {
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_data_no_business"), "", _view.GetRDString("businessdatarecovery_btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            return;
                        }
                            
                        // This runs only after the checks pass, so a refused scan leaves the
                        // selection list empty.
                        SelectedDataAdd();
                    }
                    catch (Exception ex)
                    {
                        // Any exception during the probe or SelectedDataAdd is only logged. The
                        // user sees no message and stays on this screen.
                        logger.Error("UltData_Business Exception===>" + ex.ToString());
                        return;
                    }
                    #endregion

                    _gAManager.AsynSendGAReport("WABFunctionUse", "ScanDataType", gaDataType);
                    _gAManager.AsynSendGAReport("WAB", "ScanWAB", "");




                    // Navigation is queued onto the UI thread rather than run inline, and the
                    // results page opens in this view's navigation frame.
                    AppService.Core.Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/BusinessDataRecovery/Views/BusinessShowView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        public override void OnBackToMain(ref bool isCancel)
        {
            base.OnBackToMain(ref isCancel);
        }
        /// <summary>
        /// On disconnect the view goes back one page before the base handler runs.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            if (_view != null)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// CurrentDevice must be set here, since it is read without a null check. Any status other
        /// than authorized sends the view back.
        /// </summary>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.AuthorizedConnected)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }

            base.OnDeviceStatusChanged(info);
        }
    }
}
