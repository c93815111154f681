/*
 * Lets the user pick which kinds of phone data to scan before recovery starts. Seven per-type
 * check flags and a three-state select-all flag are kept in step by two commands:
 * AllModelClickCommand copies select-all down to every flag, and OneModelClickCommand works
 * select-all back out from the flags. Both commands also set IsEnterStart. OnActivate resets
 * everything to checked and clears CheckListHelper, and OnViewLoaded keeps the page open only for
 * a current device in AndroidMTPtoADB status. StartScanCommand checks the selection and the
 * Android version, registers the chosen types through SelectedDataAdd, sends two reports and
 * navigates to InstalledAppView.
 */
using AppService.Messenger;
using System;
using AppService.VVM;
using AppService.Core;
using System.Windows.Input;
using System.Windows;
using TS.UI.Presentations;
using DeleteDataRecover.Helper;
using AndroidProc;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public class SelectDataStartViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// true means all seven types are checked, false means none, and null means only some of
        /// them (set by OneModelClickCommand). It starts as true to match the seven flags, which
        /// also start as true.
        /// </summary>
        private bool? isAllModelCheck = true;
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool? IsAllModelCheck
        {
            get { return isAllModelCheck; }
            set
            {
                isAllModelCheck = value;
                NotifyOfPropertyChange("IsAllModelCheck");
            }
        }

        /// <summary>
        /// 通讯录是否被选中
        /// </summary>
        private bool isContactsCheck = true;
        /// <summary>
        /// 通讯录是否被选中
        /// </summary>
        public bool IsContactsCheck
        {
            get { return isContactsCheck; }
            set
            {
                isContactsCheck = value;
                NotifyOfPropertyChange("IsContactsCheck");
            }
        }

        /// <summary>
        /// 短信是否被选中
        /// </summary>
        private bool isMessageCheck = true;
        /// <summary>
        /// 短信是否被选中
        /// </summary>
        public bool IsMessageCheck
        {
            get { return isMessageCheck; }
            set
            {
                isMessageCheck = value;
                NotifyOfPropertyChange("IsMessageCheck");
            }
        }

        /// <summary>
        /// 通话记录是否被选中
        /// </summary>
        private bool isCallrecordCheck = true;
        /// <summary>
        /// 通话记录是否被选中
        /// </summary>
        public bool IsCallrecordCheck
        {
            get { return isCallrecordCheck; }
            set
            {
                isCallrecordCheck = value;
                NotifyOfPropertyChange("IsCallrecordCheck");
            }
        }

        /// <summary>
        /// 文件是否被选中
        /// </summary>
        private bool isFileCheck = true;
        /// <summary>
        /// 文件是否被选中
        /// </summary>
        public bool IsFileCheck
        {
            get { return isFileCheck; }
            set
            {
                isFileCheck = value;
                NotifyOfPropertyChange("IsFileCheck");
            }
        }

        /// <summary>
        /// 视频是否被选中
        /// </summary>
        private bool isVideoCheck = true;
        /// <summary>
        /// 视频是否被选中
        /// </summary>
        public bool IsVideoCheck
        {
            get { return isVideoCheck; }
            set
            {
                isVideoCheck = value;
                NotifyOfPropertyChange("IsVideoCheck");
            }
        }

        /// <summary>
        /// 音频是否被选中
        /// </summary>
        private bool isAudioCheck = true;
        /// <summary>
        /// 音频是否被选中
        /// </summary>
        public bool IsAudioCheck
        {
            get { return isAudioCheck; }
            set
            {
                isAudioCheck = value;
                NotifyOfPropertyChange("IsAudioCheck");
            }
        }

        /// <summary>
        /// 图片是否被选中
        /// </summary>
        private bool isPictureCheck = true;
        /// <summary>
        /// 图片是否被选中
        /// </summary>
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
        /// 是否可以点击启动按钮
        /// </summary>
        private bool isEnterStart = true;
        /// <summary>
        /// 是否可以点击启动按钮
        /// </summary>
        public bool IsEnterStart
        {
            get { return isEnterStart; }
            set
            {
                isEnterStart = value;
                NotifyOfPropertyChange("IsEnterStart");
            }
        }

        /// <summary>
        /// 获取当前连接手机的手机类型
        /// </summary>
        private string deviceName = string.Empty;
        /// <summary>
        /// 获取当前连接手机的手机类型
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                NotifyOfPropertyChange("DeviceName");
            }
        }
        #endregion

        #region OnActivate
        /// <summary>
        /// 加载页面
        /// </summary>
        public override void OnActivate()
        {
            // Every activation restores the default selection, so choices from an earlier visit
            // are not kept. base.OnActivate runs last, and it is the call that assigns
            // _deviceManager and _gAManager, so code above it must not depend on them.
            IsContactsCheck = true;
            IsMessageCheck = true;
            IsCallrecordCheck = true;
            IsFileCheck = true;
            IsPictureCheck = true;
            IsVideoCheck = true;
            IsAudioCheck = true;
            IsEnterStart = true;
            IsAllModelCheck = true;
            // Removes the data types registered on an earlier visit before SelectedDataAdd
            // registers them again.
            CheckListHelper.Clear();
            Messenger.Default.Send<bool>(true, AppService.Message2.CommonMessageType.ShowStartButton);
            base.OnActivate();
        }
        #endregion

        #region OnDeactivate
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        #endregion

        #region OnViewLoaded
        public override void OnViewLoaded(IView view)
        {
            // Cleared first so that a device name from an earlier load is not shown when no
            // current device is found.
            DeviceName = string.Empty;
            // The base call subscribes this page to device events; if _deviceManager is null,
            // nothing else below runs.
            base.OnViewLoaded(view);
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    WriteDeviceToLog(_deviceManager.CurrentDevice);
                    // The page goes back only when the status is not AndroidMTPtoADB and a
                    // navigation frame exists. Otherwise it records the device, and a device with
                    // Manufacture "M" and Model "A1" is shown as "M(A1)".
                    if (_deviceManager.CurrentDevice.Status != DeviceStatus.AndroidMTPtoADB && _view != null && _view.NavigationFrame != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                    }
                    else
                    {
                        DeviceName = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                        TempInfoHelper.deviceSeril = _deviceManager.CurrentDevice.Serial;
                    }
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
        /// Registers each checked type with CheckListHelper and builds gaDataType, the report
        /// label. Messages registers two types, Message and MessageAttactment. The method needs at
        /// least one checked type, because with an empty string the trim below would call Substring
        /// with a length of -1.
        /// </summary>
        private void SelectedDataAdd()
        {
            gaDataType = string.Empty;
            if (IsContactsCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Contact);
                gaDataType += "Contacts/";
            }
            if (IsMessageCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Message);
                CheckListHelper.AddDataType(RecoverDeviceDataType.MessageAttactment);
                gaDataType += "Messages/";
            }
            if (IsCallrecordCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.CallHistory);
                gaDataType += "CallLogs/";
            }
            if (IsPictureCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Photo);
                gaDataType += "Photos/";
            }
            if (IsVideoCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Video);
                gaDataType += "Videos/";
            }
            if (IsAudioCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Audio);
                gaDataType += "Audio/";
            }
            if (IsFileCheck)
            {
                CheckListHelper.AddDataType(RecoverDeviceDataType.Document);
                gaDataType += "Documents/";
            }
            // Drops the trailing slash: with Contacts and Photos checked, "Contacts/Photos/"
            // becomes "Contacts/Photos".
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);
        }
        /// <summary>
        /// Filled by SelectedDataAdd and read by StartScanCommand as the report label when only
        /// some types are selected.
        /// </summary>
        string gaDataType = string.Empty;
        #endregion

        /// <summary>
        /// 全选按钮是否被点击
        /// </summary>
        public RelayCommand AllModelClickCommand 
        {
            get
            { 
                // A new command is built each time the property is read. A true value checks every
                // type and enables Start, and a false value clears them all and disables Start. A
                // null value leaves the flags as they are.
                return new RelayCommand((p) => {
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

        /// <summary>
        /// 选择数据类型是否全部打勾
        /// </summary>
        public RelayCommand OneModelClickCommand
        {
            get
            {
                // Works out select-all from the seven flags. For example, unchecking only Contacts
                // gives null, and Start stays enabled; Start is disabled only when all seven are
                // unchecked.
                return new RelayCommand((p) => {
                    if (IsContactsCheck && IsMessageCheck && IsCallrecordCheck && IsPictureCheck && IsVideoCheck && IsAudioCheck && IsFileCheck)
                    {
                        IsAllModelCheck = true;
                        IsEnterStart = true;
                    }
                    else if (!IsContactsCheck && !IsMessageCheck && !IsCallrecordCheck && !IsPictureCheck && !IsVideoCheck && !IsAudioCheck && !IsFileCheck)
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
        /// 跳转页面
        /// </summary>
        public RelayCommand StartScanCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Each early return below skips the reports and the navigation. An exception
                    // inside this block is logged and also ends the command.
                    try
                    {
                        // When select-all is false, no type is checked, so the scan is refused
                        // with a "Null" report and a tip. This also keeps SelectedDataAdd from
                        // trimming an empty string.
                        if (IsAllModelCheck == false)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", "Null");
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_slected_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            return;
                        }
                        // Runs before SelectedDataAdd, so a scan blocked by an old Android version
                        // registers no data types.
                        if (ShowLowAndroidOSFive())
                        {
                            return;
                        }
                        // Any exception here, including one from SelectedDataAdd, is caught below,
                        // and then neither report is sent.
                        SelectedDataAdd();
                    }
                    catch (Exception ce)
                    {
                        logger.Error("start command Exception", ce);
                        return;
                    }

                    // Select-all can only be true or null at this point. True sends "All", and
                    // null sends the slash-joined list, such as "Contacts/Photos".
                    _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", IsAllModelCheck == true ? "All" : gaDataType);
                    _gAManager.AsynSendGAReport("DeviceRecovery", "ScanDR", "");

                    logger.Info("jump to install conector app page");
                    // Navigation is queued on the UI thread through Execute.UIThreadBeginInvoke.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledAppView.xaml", _view.NavigationFrame);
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
            // Any disconnect sends the user back from this page while a view exists, before the
            // base hook runs.
            if (_view != null)
            {
				 NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }

        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Unlike OnViewLoaded, this handler reads CurrentDevice and _view without null checks,
            // so both are expected to be set when a status change arrives.
            if (_deviceManager.CurrentDevice.Status != DeviceStatus.AndroidMTPtoADB)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// Shows the low-OS dialog and returns true only when the phone reports a parsable version
        /// whose major number is below 5. A missing or unreadable version returns false, so the scan is not
        /// blocked.
        /// </summary>
        private bool ShowLowAndroidOSFive()
        {
            var dviceinfo = _deviceManager.CurrentDevice;
            if (dviceinfo== null ||string.IsNullOrEmpty(dviceinfo.OSVersion))
            {
                return false;
            }
            System.Version version = null;
            // Version.TryParse needs at least a major and a minor part. "4.4.2" parses with major
            // 4, but a bare "9" fails and is handled below.
            if (!System.Version.TryParse(dviceinfo.OSVersion,out version))
            {
                // A value with no dot that is a whole number, such as "4", becomes version 4.0.0
                // and so blocks the scan. A value that is not a number is logged, leaves version
                // null and ends with false.
                if (!dviceinfo.OSVersion.Contains("."))
                {
                    int value = 0;
                    if (int.TryParse(dviceinfo.OSVersion,out value))
                    {
                        version = new Version(value, 0, 0);
                    }
                    else
                    {
                        logger.Warn("Show Low Android OS Tip faild osv:" + dviceinfo.OSVersion);
                    }
                }
                else
                {
                    // A dotted value that cannot be parsed, such as "7.1a", is logged and does not
                    // block the scan.
                    logger.Warn("Show Low Android OS Tip faild osv:" + dviceinfo.OSVersion);
                    return false;
                }
            }

            // "4.4" has major 4 and shows the dialog, so the method returns true; "5.0" has major
            // 5 and returns false.
            if (version != null && version.Major < 5)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_low_android_OS_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
                return true;
            }
            return false;
        }


    }
}
