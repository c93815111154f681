/*
 * Holds the scan-category choices for the data-selection page and turns them into the list and the
 * report string that the scan step uses. Each category has a bool flag. OneModelClickCommand folds
 * those flags into the tri-state IsAllModelCheck, and AllModelClickCommand spreads that tri-state
 * back onto them. OnActivate resets every flag to checked and clears
 * CheckListHelper.saveCheckList, and OnViewLoaded keeps the page open only for a current device in
 * debug mode. StartScanCommand fills saveCheckList through SelectedDataAdd, sends analytics
 * reports and navigates to InstalledAppView. A device disconnect, or a status change away from
 * debug mode, sends the user back.
 */
using AppService;
using AppService.Core;
using AppService.Message;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using System;
using System.Windows;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.Themes;
using UltData_Android.Themes.Controls;

namespace DeleteDataRecover.ViewModels
{
    public class SelectDataStartViewModel : ViewModelBase
    {
        /// <summary>
        /// Tri-state master check: true when all seven categories are checked, false when none is,
        /// and null when they are mixed. OneModelClickCommand keeps it in step, and
        /// StartScanCommand refuses to scan only when it is false.
        /// </summary>
        bool? isAllModelCheck = true;
        public bool? IsAllModelCheck
        {
            get
            {
                return isAllModelCheck;
            }
            set
            {
                isAllModelCheck = value;
                this.NotifyOfPropertyChange("IsAllModelCheck");
            }
        }
        bool isContactsCheck = true;
        public bool IsContactsCheck
        {
            get
            {
                return isContactsCheck;
            }
            set
            {
                isContactsCheck = value;
                this.NotifyOfPropertyChange("IsContactsCheck");
            }
        }
        bool isMessageCheck = true;
        public bool IsMessageCheck
        {
            get
            {
                return isMessageCheck;
            }
            set
            {
                isMessageCheck = value;
                this.NotifyOfPropertyChange("IsMessageCheck");
            }
        }
        bool isCallrecordCheck = true;
        public bool IsCallrecordCheck
        {
            get
            {
                return isCallrecordCheck;
            }
            set
            {
                isCallrecordCheck = value;
                this.NotifyOfPropertyChange("IsCallrecordCheck");
            }
        }
        bool isFileCheck = true;
        public bool IsFileCheck
        {
            get
            {
                return isFileCheck;
            }
            set
            {
                isFileCheck = value;
                this.NotifyOfPropertyChange("IsFileCheck");
            }
        }

        bool isVideoCheck = true;
        public bool IsVideoCheck
        {
            get
            {
                return isVideoCheck;
            }
            set
            {
                isVideoCheck = value;
                this.NotifyOfPropertyChange("IsVideoCheck");
            }
        }
        bool isAudioCheck = true;
        public bool IsAudioCheck
        {
            get
            {
                return isAudioCheck;
            }
            set
            {
                isAudioCheck = value;
                this.NotifyOfPropertyChange("IsAudioCheck");
            }
        }
        bool isPictureCheck = true;
        public bool IsPictureCheck
        {
            get
            {
                return isPictureCheck;
            }
            set
            {
                isPictureCheck = value;
                this.NotifyOfPropertyChange("IsPictureCheck");
            }
        }
        /// <summary>
        /// False only when no category is checked; both click commands keep it in step with the
        /// categories.
        /// </summary>
        bool isEnterStart = true;
        public bool IsEnterStart
        {
            get
            {
                return isEnterStart;
            }
            set
            {
                isEnterStart = value;
                this.NotifyOfPropertyChange("IsEnterStart");
            }
        }
        string deviceName = string.Empty;
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                this.NotifyOfPropertyChange("DeviceName");
            }
        }
        /// <summary>
        /// Slash-joined names of the checked categories, built by SelectedDataAdd and sent as the
        /// analytics label when the selection is partial.
        /// </summary>
        string gaDataType = string.Empty;
        #region override
        /// <summary>
        /// Each visit starts with everything checked and an empty saveCheckList, because
        /// SelectedDataAdd only appends. The flags are set before base.OnActivate, which is where
        /// the device and analytics managers are resolved.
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
            CheckListHelper.saveCheckList.Clear();
            // Broadcasts true on the ChangeHotSpotStatus message type to any registered receiver.
            Messenger.Default.Send<bool>(true, CommonMessageType.ChangeHotSpotStatus);
            base.OnActivate();
        }
        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        public override void OnViewLoaded(IView view)
        {
            // Cleared first, so the name stays empty whenever the checks below send the user back.
            DeviceName = string.Empty;
            // The base call subscribes to the device events, so disconnects and status changes on
            // this page reach the overrides at the end of the class.
            base.OnViewLoaded(view);
            if (_deviceManager != null)
            {
                if (_deviceManager.CurrentDevice != null)
                {
                    WriteDeviceToLog(_deviceManager.CurrentDevice);
                    // Only a current device in debug mode keeps the user on this page; any other
                    // status navigates back.
                    if (_deviceManager.CurrentDevice.Status != AndroidProc.DeviceStatus.AtDebugMode && _view != null && _view.NavigationFrame != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                    }
                    else
                    {
                        // For example, Manufacture "Maker" and Model "M1" display as "Maker(M1)".
                        // The serial is stored in TempInfoHelper.deviceSeril.
                        DeviceName = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
                        TempInfoHelper.deviceSeril = _deviceManager.CurrentDevice.Serial;
                    }
                }
                else
                {
                    // With no current device there is nothing to scan, so the page goes back here
                    // as well.
                    if (_view != null && _view.NavigationFrame != null)
                    {
                        NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Appends eight Visibility entries in a fixed order: Contacts, two for Messages, CallLogs,
        /// Photos, Videos, Audio and Documents. Each entry is Visible for a checked category and
        /// Hidden otherwise. It never clears the list; that happens in OnActivate.
        /// </summary>
        private void SelectedDataAdd()
        {
            gaDataType = string.Empty;
            if (IsContactsCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Contacts" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            // Messages takes two consecutive slots, so CallLogs lands at index 3, not 2, and each
            // later category is shifted by one as well.
            if (IsMessageCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Messages" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            if (IsCallrecordCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "CallLogs" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            if (IsPictureCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Photos" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            if (IsVideoCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Videos" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            if (IsAudioCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Audio" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            if (IsFileCheck)
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Visible);
                gaDataType += "Documents" + "/";
            }
            else
            {
                DeleteDataRecover.Helper.CheckListHelper.saveCheckList.Add(Visibility.Hidden);
            }
            // Drops the trailing slash: with Contacts and Photos checked, "Contacts/Photos/"
            // becomes "Contacts/Photos". With nothing checked the string is empty, so Substring
            // gets a length of -1 and throws ArgumentOutOfRangeException, which StartScanCommand
            // catches.
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);

        }

        #region ICommand
        /// <summary>
        /// Pushes the master checkbox value onto every category and onto IsEnterStart; a null value
        /// changes nothing. Each read of this property builds a new RelayCommand.
        /// </summary>
        public RelayCommand AllModelClickCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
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
        /// Recomputes the master checkbox from the seven category flags. All checked gives true,
        /// none checked gives false and any mix gives null. IsEnterStart becomes false only in the
        /// none-checked case.
        /// </summary>
        public RelayCommand OneModelClickCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (IsContactsCheck == true && IsMessageCheck == true && IsCallrecordCheck == true && IsPictureCheck == true
                        && IsVideoCheck == true && IsAudioCheck == true && IsFileCheck == true)
                    {
                        IsAllModelCheck = true;
                        IsEnterStart = true;
                    }
                    else if (IsContactsCheck == false && IsMessageCheck == false && IsCallrecordCheck == false && IsPictureCheck == false
                        && IsVideoCheck == false && IsAudioCheck == false && IsFileCheck == false)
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
        /// With the master check false, it reports "Null" and shows a warning dialog without
        /// navigating. Otherwise it builds saveCheckList, reports "All" or gaDataType, reports the
        /// scan and opens InstalledAppView.
        /// </summary>
        public RelayCommand StartScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (IsAllModelCheck == false)
                    {
                        _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", "Null");
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_slected_tip"),
                            "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    }
                    else
                    {
                        // A failure while building the list is logged and the scan view does not
                        // open.
                        try
                        {
                            SelectedDataAdd();
                        }
                        catch (Exception ex)
                        {
                            logger.Error("UltData_Android_1 exception===>" + ex.ToString());
                            return;
                        }
                        // gaDataType is already built at this point, but a full selection is
                        // reported as "All" instead of the long slash list.
                        if (IsAllModelCheck == true)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", "All");
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "StartDR", gaDataType);
                        }
                        _gAManager.AsynSendGAReport("DeviceRecovery", "ScanDR", "");
                        logger.Info("GoToPage InstalledAppView===>");
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledAppView.xaml", _view.NavigationFrame);
                        });

                    }
                });
            }
        }
        #endregion

        public override void OnBackToMain(ref bool isCancel)
        {
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// A disconnect during selection returns to the previous page; the base hook it then calls
        /// is empty.
        /// </summary>
        protected override void OnDeviceDisconnected(AndroidProc.DeviceBaseInfoEventArgs info)
        {
            if (_view != null)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// Leaving debug mode sends the user back, the same rule that OnViewLoaded applies on
        /// entry.
        /// </summary>
        protected override void OnDeviceStatusChanged(AndroidProc.DeviceBaseInfoEventArgs info)
        {
            if (_deviceManager.CurrentDevice.Status != AndroidProc.DeviceStatus.AtDebugMode)
            {
                NavigationHelper.BrowseBack(null, _view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }
    }
}
