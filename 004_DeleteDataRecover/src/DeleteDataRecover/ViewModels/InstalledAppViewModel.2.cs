/*
 * Makes sure a companion Android app is installed and current on the connected device, gets its
 * permission status, and then moves on to the scan page. A background task started on view load
 * checks the package over adb and installs or updates it from the APK shipped beside the
 * executable. It then starts a device net server, which reports authorization results through
 * DataInfoChangedHandler by way of JSON files in a temp folder. A one-second timer animates
 * DeviceProgress and, once every permission is granted, navigates onward. Shared flags coordinate
 * the worker task, the timer thread, the dialog commands and the device events; OnActivate resets
 * them, OnDeactivate tears them down, and failures lead to the install-failed page.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Management;
using TS.UI.Presentations;
using TS.UI.Controls;
using UltData_Android.Themes.Controls;


namespace DeleteDataRecover.ViewModels
{
    /// <summary>
    /// Acts as the data context of its own guide and authorization dialogs. Their close and retry
    /// buttons bind to the RelayCommand properties below by name strings set in code, so renaming a
    /// command property breaks those bindings without a compile error.
    /// </summary>
    public class InstalledAppViewModel : ViewModelBase
    {
        /// <summary>
        /// Folder handed to the net server as its temp path in IsNeedAuthorize.
        /// DataInfoChangedHandler builds the status.json and authorization.json paths from it, so
        /// it stays empty until IsNeedAuthorize has run.
        /// </summary>
        private string tempPath = string.Empty;
        /// <summary>
        /// One-second timer whose only handling in this class is being disabled and stopped in
        /// OnDeactivate when it is enabled.
        /// </summary>
        private System.Timers.Timer checkStateTimer = new System.Timers.Timer(1000);
        /// <summary>
        /// Guide dialog reopened when the user answers no to cancelling in CloseWindowGuideCommand;
        /// most cleanup paths close it only together with guideDialog.
        /// </summary>
        private AuthorizeGuideDialog guideDialogNo;
        /// <summary>
        /// Guide dialog shown during an install or update on the listed manufacturers; a non-null
        /// value both blocks opening a second one and marks that the timer was paused for it.
        /// </summary>
        private AuthorizeGuideDialog guideDialog;
        /// <summary>
        /// Authorization dialog opened by DataInfoChangedHandler when some permission state is not
        /// 1; null means none is showing, which gates creating another.
        /// </summary>
        private DeviceAuthorizeDialog deviceDialog;
        /// <summary>
        /// Authorization dialog reopened when the user answers no in CloseWindowCommand.
        /// </summary>
        private DeviceAuthorizeDialog deviceDialogNo;
        #region 属性绑定
        private string deviceNameStr =string.Empty;
        /// <summary>
        /// Shown as manufacturer followed by model in brackets, e.g. ABC and X1 give "ABC(X1)"; set
        /// in OnActivate.
        /// </summary>
        public string DeviceNameStr
        {
            get { return deviceNameStr; }
            set
            {
                deviceNameStr = value;
                NotifyOfPropertyChange(nameof(DeviceNameStr));
            }
        }
        private double deviceProgress = 0;
        /// <summary>
        /// Percentage raised by the TimerProgress handler from 0, parked at 99.99 and set to 100
        /// only right before navigating to the scan page.
        /// </summary>
        public double DeviceProgress
        {
            get { return deviceProgress; }
            set
            {
                deviceProgress = value;
                NotifyOfPropertyChange(nameof(DeviceProgress));
            }
        }
        private bool boolEnableValue = true;
        /// <summary>
        /// Bound to IsEnableProperty of every guide dialog. ShowAgainGuideCommand turns it off
        /// while a retry install runs and on again when the install is blocked and a further retry
        /// is allowed.
        /// </summary>
        public bool BoolEnableValue
        {
            get { return boolEnableValue; }
            set
            {
                boolEnableValue = value;
                NotifyOfPropertyChange(nameof(BoolEnableValue));
            }
        }

        #endregion

        /// <summary>
        /// Resets all flow flags on each activation, because the page can be activated again after
        /// navigating away and OnViewLoaded only starts its work while isFirstLoad is true.
        /// </summary>
        public override void OnActivate()
        {
            // Sends false with the IsCanBackMenu message type to whoever listens on the messenger
            // while this page is active.
            Messenger.Default.Send(false, AppService.Message.CommonMessageType.IsCanBackMenu);
            // isBoolAuthorized starts true so CloseWindowCommand does nothing until a permission
            // check finds a state other than 1; isBoolOppoXiaoMi starts false so
            // CloseWindowGuideCommand can act during the first install.
            isBoolAuthorized = true;
            isBoolOppoXiaoMi = false;
            isClickShowAgain = false;
            isGoNextPage = false;
            isFirstLoad = true;
            isGotoDisconnected = false;
            isInstallCanceled = false;
            BoolEnableValue = true;
            // 120 one-second ticks make up the first phase of the bar; ChangeProgress shows how
            // this counter shapes the values.
            countTimes = 120;
            DeviceProgress = 0;
            base.OnActivate();
            // The adb service is bound to the device current at activation. Without a device,
            // _adbService keeps its earlier value, and OnViewLoaded skips the whole install check
            // while it is null.
            if (_deviceManager != null && _deviceManager.CurrentDevice != null)
            {
                DeviceBaseInfo deviceInfo = _deviceManager.CurrentDevice;
                DeviceNameStr = $"{deviceInfo.Manufacture}({deviceInfo.Model})";
                _adbService = new AdbService(deviceInfo);
            }
            // The net server object is created once and reused across activations; IsNeedAuthorize
            // initializes it and the close and retry commands uninitialize it.
            if (_serverSDK == null)
            {
                _serverSDK = new DeviceNetServerApp();
            }

        }
        /// <summary>
        /// 120s-----100% 10s------99.9%-----100%
        /// </summary>
        private System.Timers.Timer TimerProgress;
        /// <summary>
        /// 进度条变化的时间
        /// </summary>
        private int countTimes = 0;
        /// <summary>
        /// 进度条变化
        /// </summary>
        private void ChangeProgress()
        {
            // Each tick runs on a timer thread and reads countTimes, which the data handler resets
            // from another thread. From 120 the target 99.9/countTimes is 0.83, at 60 it is 1.67,
            // at 2 it is 49.95, so the bar creeps at first and speeds up near the end; it is only
            // ever raised, never lowered.
            TimerProgress = new System.Timers.Timer(1000);
            TimerProgress.Elapsed += (x, y) =>
            {
                if (countTimes != 0)
                {
                    // At count 1 the bar jumps by 25 when that stays under 100, e.g. 49.95 becomes
                    // 74.95.
                    if (countTimes == 1)
                    {
                        if ((DeviceProgress + 25) < 100)
                        {
                            DeviceProgress = DeviceProgress + 25;
                        }
                    }
                    else
                    {
                        // After a reset to 10 the target is 9.99, usually below the current value,
                        // so the bar holds still until the shrinking count pushes the target past
                        // it; at 2 the target is 49.95 again.
                        if (DeviceProgress < Math.Round((99.9 / countTimes), 2))
                        {
                            DeviceProgress = Math.Round((99.9 / countTimes), 2);
                        }
                    }
                }

                // Count 0 parks the bar at 99.99, so the last step to 100 waits for authorization.
                if (countTimes == 0)
                {
                    DeviceProgress = 99.99;
                }
                // Below zero the handler keeps ticking and decrementing without changing the bar
                // until isGoNextPage is true. The data handler sets it together with countTimes =
                // 10, so ticks 10 through 0 pass first and navigation happens on the tick at -1,
                // about twelve seconds later.
                if (countTimes < 0)
                {
                    if (isGoNextPage)
                    {
                        DeviceProgress = 100;
                        if (TimerProgress != null)
                        {
                            TimerProgress.Stop();
                            TimerProgress.Close();
                            TimerProgress = null;

                        }
                        // The timer is already disposed at this point, so if the device is gone
                        // the page stays without navigating.
                        if (_deviceManager.CurrentDevice == null)
                        {
                            return;
                        }
                        // Navigation is queued to the UI thread because this handler runs on a
                        // timer thread.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/ScanDataView.xaml", this._view.NavigationFrame);
                        });
                    }
                }
                // Runs on every tick, including the one that just disposed the timer, where it
                // only lowers the count.
                countTimes--;
            };
            TimerProgress.AutoReset = true;
            TimerProgress.Enabled = true;
            TimerProgress.Start();
        }
        /// <summary>
        /// Guards OnViewLoaded so the install and authorization flow starts once per activation.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Set when the user confirms cancelling in CloseWindowGuideCommand; IsNeedAuthorize then
        /// returns at once, so an install that completes after the cancel does not go on to
        /// authorization.
        /// </summary>
        private bool isInstallCanceled = false;
        /// <summary>
        /// False only while a permission check reports some state other than 1; while true,
        /// CloseWindowCommand ignores clicks.
        /// </summary>
        private bool isBoolAuthorized = true;
        /// <summary>
        /// While true, CloseWindowGuideCommand ignores clicks. It turns true once an install
        /// succeeds or fails or the device goes offline, and OnActivate clears it.
        /// </summary>
        private bool isBoolOppoXiaoMi = true;
        /// <summary>
        /// The work runs on a pool task because adb installs and Thread.Sleep block; every UI
        /// change from inside it is queued through Execute.UIThreadBeginInvoke.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            if (isFirstLoad)
            {
                isFirstLoad = false;
                Task.Factory.StartNew(() =>
                {
                    // The progress timer starts before the package check so the bar moves while
                    // adb runs; guide dialogs pause and resume it.
                    ChangeProgress();
                    //清空之前的缓存文件信息
                    if (Directory.Exists(TempInfoHelper.TempSavePath))
                    {
                        logger.Info("DelectCacheFile InstalledAppViewModel Time===>");
                        TempInfoHelper.DelectCacheFile();
                    }
                    //检查是否安装app 未安装 则安装app 安装完，检查app版本，
                    //是否需要更新，更新结束后再进入授权弹窗
                    if (_adbService != null)
                    {
                        // isAppHaveBool is filled through ref; a nonzero return code is only
                        // logged, and the flag alone decides which path follows.
                        bool isAppHaveBool = false;
                        var checkcheckAdbPackageApkExistResult = _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref isAppHaveBool);
                        if (checkcheckAdbPackageApkExistResult != 0)
                        {
                            logger.Info($"AdbCheckPackageApkExist result===>{checkcheckAdbPackageApkExistResult}");
                        }
                        // Package missing: install the shipped APK. On the listed manufacturers a
                        // guide dialog is shown first, and certain failure codes keep that dialog
                        // open with a retry instead of going to the failure page.
                        if (!isAppHaveBool)
                        {
                            _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "None");
                            logger.Info("App is not exist===>");
                            if (_deviceManager.CurrentDevice != null)
                            {
                                // Manufacture is compared in lower case against three names by
                                // substring; the same test appears in each install result branch
                                // below.
                                if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                {
                                    Execute.UIThreadBeginInvoke(() =>
                                    {
                                        // Queued to the UI thread, so the worker does not wait for
                                        // the dialog and goes straight on to the install; the
                                        // install result closes it again through another queued
                                        // call.
                                        if (guideDialog == null)
                                        {
                                            // The bar pauses while the guide is up and resumes
                                            // when a successful install closes the dialog.
                                            if (TimerProgress != null)
                                            {
                                                TimerProgress.Stop();

                                            }
                                            guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                                            guideDialog.DataContext = this;
                                            guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                                            guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                                            guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                                            guideDialog.Owner = System.Windows.Application.Current.MainWindow;
                                            guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                            WindowManager.ShowDialog(guideDialog);
                                        }
                                    });
                                }
                            }
                            // app-release.apk must sit in the application base folder; the fresh
                            // install, the update and the retry all install this same file.
                            var apkPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app-release.apk");
                            var resultInstallApp = (int)_adbService.AdbInstallAppFromPC(apkPath);
                            // Result 0 means success; every other value is compared with
                            // ADB_INSTALL_APK codes below.
                            if (resultInstallApp == 0)
                            {
                                // Set before the dialog closes so a late click on its close button
                                // is ignored.
                                isBoolOppoXiaoMi = true;
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    // The timer restarts only when a guide dialog was open; on
                                    // other manufacturers no dialog was shown and the timer was
                                    // never paused.
                                    if (guideDialog != null)
                                    {
                                        if (TimerProgress != null)
                                        {
                                            TimerProgress.Start();

                                        }
                                        guideDialog.Close();
                                        guideDialog = null;
                                        if (guideDialogNo != null)
                                        {
                                            guideDialogNo.Close();
                                            guideDialogNo = null;
                                        }
                                    }
                                });
                                // IsNeedAuthorize runs on this worker thread and blocks it while
                                // the net server initializes.
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
                                IsNeedAuthorize();

                            }
                            else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_UPDATE_DISALLOWED ||
                                resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_DOWNGRADE_DISALLOWED
                                 || resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_KILL_PROCESS_FAIL)
                            {
                                //未开安装权限
                                if (_deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo")))
                                {
                                    // For blocked-update, blocked-downgrade or kill-process codes
                                    // on the listed manufacturers the worker exits with the guide
                                    // dialog open and the bar paused; isClickShowAgain lets the
                                    // dialog's retry button run ShowAgainGuideCommand. On other
                                    // manufacturers these codes fall through to the failure steps.
                                    isClickShowAgain = true;
                                    logger.Info("xiaomi oppo app package failed===>" + resultInstallApp);
                                    return;
                                }
                            }
                            else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_PERMISSION_FAIL)
                            {
                                // A permission failure keeps the guide open for a retry on the
                                // listed manufacturers only, as in the branch above.
                                if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                {
                                    isClickShowAgain = true;
                                    logger.Info("xiaomi oppo app package failed===>" + resultInstallApp);
                                    return;
                                }
                            }
                            // The success branch above has no return of its own, so this check
                            // keeps it from reaching the failure steps below.
                            if (resultInstallApp == 0)
                            {
                                return;
                            }
                            //安装失败
                            isBoolOppoXiaoMi = true;
                            // Failure: marks both flags, reports Installfail, closes any guide
                            // dialogs and disposes the timer, then after 1.5 s opens the
                            // install-failed page.
                            isClickShowAgain = true;
                            _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
                            logger.Info("app package failed===>" + resultInstallApp);
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                if (guideDialog != null)
                                {
                                    guideDialog.Close();
                                    guideDialog = null;
                                    if (guideDialogNo != null)
                                    {
                                        guideDialogNo.Close();
                                        guideDialogNo = null;
                                    }
                                }
                            });
                            if (TimerProgress != null)
                            {
                                TimerProgress.Stop();
                                TimerProgress.Close();
                                TimerProgress = null;

                            }
                            // The sleep blocks only this worker; the device check after it skips
                            // navigation if the device went away during the pause.
                            Thread.Sleep(1500);
                            if (_deviceManager.CurrentDevice == null)
                            {
                                return;
                            }
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                            });
                            return;
                        }
                        //如果有加载判断 app版本信息
                        logger.Info("have app function===>");
                        // Passed by ref so AdbGetAppVersion can overwrite it; the default remains
                        // if the call leaves it unchanged.
                        string appVersion = "1.0.0";
                        _adbService.AdbGetAppVersion("com.peldabex.tool", ref appVersion);
                        // The latest version comes from appInfo.json beside the executable; an
                        // empty result skips the comparison and goes straight to authorization.
                        var newAppVersionData = GetAppNewVersion();
                        string newVersion = newAppVersionData;
                        if (!string.IsNullOrEmpty(appVersion) && !string.IsNullOrEmpty(newVersion))
                        {
                            // Version needs two to four dot-separated numeric parts, so "1.2.3"
                            // parses while "1" or "1.2.3-beta" throws; both strings come from
                            // outside this class.
                            Version installedVersion = new Version(appVersion);
                            Version newApkVersion = new Version(newVersion);
                            // Compared part by part, e.g. 1.10.0 is newer than 1.9.2, which a
                            // plain string comparison would get wrong.
                            if (newApkVersion > installedVersion)
                            {
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "Old");
                                logger.Info("Version is updata===>");
                                if (_deviceManager.CurrentDevice != null)
                                {
                                    if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                    {
                                        Execute.UIThreadBeginInvoke(() =>
                                        {
                                            if (guideDialog == null)
                                            {
                                                if (TimerProgress != null)
                                                {
                                                    TimerProgress.Stop();
                                                }
                                                guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                                                guideDialog.DataContext = this;
                                                guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                                                guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                                                guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                                                guideDialog.Owner = System.Windows.Application.Current.MainWindow;
                                                guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                WindowManager.ShowDialog(guideDialog);
                                            }
                                        });
                                    }
                                }
                                // The update repeats the fresh-install handling, but on success it
                                // returns right after IsNeedAuthorize and sends no install-result
                                // report either way.
                                var apkPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app-release.apk");
                                var resultInstallApp = (int)_adbService.AdbInstallAppFromPC(apkPath);
                                // Success closes the guide dialogs, resumes the bar and starts
                                // authorization, as after a fresh install.
                                if (resultInstallApp == 0)
                                {
                                    isBoolOppoXiaoMi = true;
                                    logger.Info("Updata App version success===>");
                                    Execute.UIThreadBeginInvoke(() =>
                                    {
                                        if (guideDialog != null)
                                        {
                                            if (TimerProgress != null)
                                            {
                                                TimerProgress.Start();
                                            }
                                            guideDialog.Close();
                                            guideDialog = null;
                                            if (guideDialogNo != null)
                                            {
                                                guideDialogNo.Close();
                                                guideDialogNo = null;
                                            }
                                        }
                                    });
                                    IsNeedAuthorize();
                                    return;
                                }
                                else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_UPDATE_DISALLOWED ||
                                resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_DOWNGRADE_DISALLOWED
                                 || resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_KILL_PROCESS_FAIL)
                                {
                                    //未开安装权限
                                    if (_deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo")))
                                    {
                                        // Blocked codes on the listed manufacturers leave the
                                        // guide dialog open for a retry, as in the fresh-install
                                        // path.
                                        isClickShowAgain = true;
                                        logger.Info("xiaomi oppo version updata app package failed===>" + resultInstallApp);
                                        return;
                                    }
                                }
                                else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_PERMISSION_FAIL)
                                {
                                    if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                    {
                                        // A permission failure re-arms the retry only on the
                                        // listed manufacturers; others fall through to the failure
                                        // steps.
                                        isClickShowAgain = true;
                                        logger.Info("xiaomi oppo app package failed===>" + resultInstallApp);
                                        return;
                                    }
                                }
                                //安装失败
                                isBoolOppoXiaoMi = true;
                                // Update failed: the same teardown and delayed move to the
                                // install-failed page as a failed fresh install.
                                isClickShowAgain = true;
                                logger.Info("version updata app package failed===>" + resultInstallApp);
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    if (guideDialog != null)
                                    {
                                        guideDialog.Close();
                                        guideDialog = null;
                                        if (guideDialogNo != null)
                                        {
                                            guideDialogNo.Close();
                                            guideDialogNo = null;
                                        }
                                    }
                                });
                                if (TimerProgress != null)
                                {
                                    TimerProgress.Stop();
                                    TimerProgress.Close();
                                    TimerProgress = null;

                                }
                                Thread.Sleep(1500);
                                if (_deviceManager.CurrentDevice == null)
                                {
                                    return;
                                }
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                                });
                            }
                            else
                            {
                                // The installed version is current or newer, so authorization
                                // starts without reinstalling.
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "New");
                                IsNeedAuthorize();
                            }
                        }
                        else
                        {
                            // With either string empty no comparison is possible, so the installed
                            // app is used as it is.
                            logger.Info("app version is null===>");
                            IsNeedAuthorize();
                        }
                    }

                });
            }

            base.OnViewLoaded(view);
        }
        /// <summary>
        /// Starts a net server session for the current serial and asks for the permission status;
        /// the answer arrives later through DataInfoChangedEvent, not as a return value. It runs on
        /// whichever thread calls it, the load worker or a retry task, and any exception ends on
        /// the install-failed page.
        /// </summary>
        private void IsNeedAuthorize()
        {
            // Returns with no navigation after a confirmed cancel, since the cancel command
            // already navigated.
            if (isInstallCanceled)
            {
                return;
            }
            try
            {
                // All paths hang off the application base folder; the config folder is passed for
                // two of the init arguments.
                string logPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logs");
                string configPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config");
                string adbPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");
                if (_serverSDK != null)
                {
                    // Stored in the field because DataInfoChangedHandler builds its JSON paths
                    // from it; the folder is created if missing.
                    tempPath = TempInfoHelper.AppTempPath;
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    // A nonzero result means the init failed.
                    int resValue = _serverSDK.InitDeviceNetServerAppEx(logPath, configPath, configPath, adbPath, tempPath);
                    if (resValue != 0)
                    {
                        logger.Info("InitDeviceNetServerApp Failed value = ===>" + resValue);
                        // On a failed init the server is uninitialized and initialized once more;
                        // if the uninit fails or the second init fails, the method returns without
                        // notifying the device or navigating.
                        if (_serverSDK.UninitDeviceNetServerApp() == 0)
                        {
                            var againRes = _serverSDK.InitDeviceNetServerAppEx(logPath, configPath, configPath, adbPath, tempPath);
                            if (againRes != 0)
                            {
                                return;
                            }
                            else
                            {
                                logger.Info("InitDeviceNetServerApp againRes Failed value = ===>" + againRes);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    // Reached after a successful first init or a successful second one.
                    _serverSDK.PrintServerInfoApp();


                    // With no device there is no serial to notify, so the method stops without
                    // navigating.
                    if (_deviceManager.CurrentDevice == null)
                    {
                        return;
                    }
                    // Only a zero result from NotifyDeviceAppEx leads to hooking the handler and
                    // requesting data for the same serial.
                    int NotifyResult = _serverSDK.NotifyDeviceAppEx(_deviceManager.CurrentDevice.Serial);
                    if (NotifyResult == 0)
                    {
                        // Hooked before the request so a quick reply is not missed; OnDeactivate
                        // unhooks it.
                        _serverSDK.DataInfoChangedEvent += DataInfoChangedHandler;
                        // Data types are requested as a bit mask: an enum value n becomes 1 << n,
                        // e.g. 3 gives 8, so this call asks for that one type only.
                        int GetDeviceDataAppResult = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 1 << (int)DATA_INFO_TYPE.AUTHORIZATION_STATUS);
                        logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS===>" + GetDeviceDataAppResult);
                        return;
                    }
                    else
                    {
                        // A failed notify leads to the install-failed page after 1.5 s, unless the
                        // device is gone by then.
                        logger.Info("_serverSDK.NotifyDeviceAppEx failed error===>" + NotifyResult);
                        Thread.Sleep(1500);
                        if (_deviceManager.CurrentDevice == null)
                        {
                            return;
                        }
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("IsNeedAuthorize Exception===>" + ex.ToString());
                // Any exception here, including from creating the temp folder, ends on the
                // install-failed page.
                Execute.UIThreadBeginInvoke(() =>
                {
                    System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                });
            }
        }
        /// <summary>
        /// 获取本地apk包的所有信息
        /// </summary>
        /// <returns></returns>
        private string GetAppNewVersion()
        {
            // Reads appInfo.json from the base folder, opened with FileShare.ReadWrite so the read
            // can open it while another handle has it open for writing.
            string jsonpath = Path.Combine(new string[] { Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "appInfo.json") });
            string newversion=string.Empty;
            if (File.Exists(jsonpath))
            {
                using (FileStream fs = new FileStream(jsonpath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {

                    using (StreamReader sr = new StreamReader(fs))
                    {
                        try
                        {
                            // Expects a JSON array at the top level; any other shape makes the
                            // cast throw, which is caught and logged, giving an empty result.
                            JArray all = (JArray)JsonConvert.DeserializeObject(sr.ReadToEnd());
                            string app = all.ToString();
                            // Only the first element is used, e.g.
                            // [{"apkData":{"versionName":"2.1.0"}}] yields "2.1.0"; an empty array
                            // yields an empty string, and a missing apkData or versionName throws
                            // and is caught.
                            if (all.Count > 0)
                            {
                                JObject context = (JObject)all[0];
                                newversion = context["apkData"]["versionName"].ToString();
                                var newversionCode = context["apkData"]["versionCode"].ToString();
                            }
                            sr.Close();
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetAppNewVersion Exception===>" + ex.ToString());
                        }
                    }
                }
            }
            else
            {
                logger.Info("photo.json is not Exists!!!!!");
            }
            // Empty on a missing file, an empty array or any read error; OnViewLoaded treats empty
            // as no update check.
            return newversion;
        }


        #region 授权处理
        /// <summary>
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="TypeCount"></param>
        private void DataInfoChangedHandler(object sender, int TypeCount, string Type)
        {
            // Called for each data type the server reports; TypeCount holds that type's value and
            // is matched against AUTHORIZATION_STATUS and AUTHORIZATION, while other values are
            // ignored. Each branch reads a JSON file the server wrote into tempPath.
            if (TypeCount == (int)DATA_INFO_TYPE.AUTHORIZATION_STATUS)
            {
                // status.json is read afresh on every event, so each reply reflects the file at
                // that moment.
                string checkFilePath = Path.Combine(tempPath, "status.json");
                if (File.Exists(checkFilePath))
                {
                    using (FileStream fs = new FileStream(checkFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {

                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                // The whole file is read into a JObject; a top-level array or bad
                                // JSON throws and is caught below.
                                var all = serializer.Deserialize<JObject>(reader);
                                if (all != null)
                                {
                                    // permission must be an array of objects, each with a state
                                    // field; a missing key makes the foreach throw, and a
                                    // non-object element fails the cast, both ending in the catch
                                    // below.
                                    var permissionInfo = all["permission"];
                                    List<string> list = new List<string>();
                                    foreach (JObject context in permissionInfo)  //遍历jarray
                                    {
                                        string state = (string)context[("state")];
                                        list.Add(state);
                                    }
                                    // Authorized only when every state equals the string "1", e.g.
                                    // states 1, 1, 0 fail. An empty permission array passes
                                    // because All is true for no items, and a numeric 1 also
                                    // converts to "1" through the string cast.
                                    if (list.All(item => item == "1"))
                                    {
                                        logger.Info("not need DeviceAuthorizeDialog====>state is all one");
                                        // Authorized: resume the bar, arm the final step with
                                        // isGoNextPage and a count of 10, and close any
                                        // authorization dialogs; the ChangeProgress handler
                                        // navigates about twelve ticks later.
                                        isBoolAuthorized = true;
                                        if (TimerProgress != null)
                                        {
                                            TimerProgress.Start();
                                        }
                                        isGoNextPage = true;
                                        countTimes = 10;
                                        Execute.OnUIThread(() =>
                                        {
                                            if (deviceDialog != null)
                                            {
                                                deviceDialog.Close();
                                                deviceDialog = null;
                                                if (deviceDialogNo != null)
                                                {
                                                    deviceDialogNo.Close();
                                                    deviceDialogNo = null;
                                                }
                                            }
                                        });

                                    }
                                    else
                                    {
                                        // Not everything is granted: pause the bar and request the
                                        // detailed AUTHORIZATION data, whose reply comes back into
                                        // the second branch of this handler.
                                        if (TimerProgress != null)
                                        {
                                            TimerProgress.Stop();
                                        }
                                        logger.Info("need DeviceAuthorizeDialog====>state is all one");
                                        int GetDeviceDataAppResult = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 1 << (int)DATA_INFO_TYPE.AUTHORIZATION);
                                        logger.Info("GetDeviceDataApp Result AUTHORIZATION===>" + GetDeviceDataAppResult);
                                        // False lets CloseWindowCommand act on the dialog's close
                                        // button.
                                        isBoolAuthorized = false;
                                        // Only one authorization dialog is opened; if one is
                                        // already up, only the flags and timer change.
                                        if (deviceDialog == null)
                                        {
                                            Execute.UIThreadBeginInvoke(() =>
                                            {
                                                deviceDialog = new DeviceAuthorizeDialog();
                                                deviceDialog.DataContext = this;
                                                deviceDialog.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                                deviceDialog.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                                                deviceDialog.Owner = System.Windows.Application.Current.MainWindow;
                                                deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                WindowManager.ShowDialog(deviceDialog);
                                            });
                                        }
                                    }

                                }
                                else
                                {
                                    logger.Info("status.json is null!===>");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                // Read and parse errors are printed to the console, not the
                                // logger, and the page then waits for the next event.
                                Console.WriteLine("status.json read===>" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("contact.json is not Exists====>");
                }
            }
            else if (TypeCount == (int)DATA_INFO_TYPE.AUTHORIZATION)
            {
                // Parsed the same way as status.json, but a failed check here requests no further
                // data; it only pauses the bar and shows the authorization dialog if none is open.
                string checkFilePath = Path.Combine(tempPath, "authorization.json");
                if (File.Exists(checkFilePath))
                {
                    using (FileStream fs = new FileStream(checkFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {

                        using (StreamReader sr = new StreamReader(fs))
                        {
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                var all = serializer.Deserialize<JObject>(reader);
                                if (all != null)
                                {
                                    var permissionInfo = all["permission"];
                                    List<string> list = new List<string>();
                                    foreach (JObject context in permissionInfo)  //遍历jarray
                                    {
                                        string state = (string)context[("state")];
                                        list.Add(state);
                                    }
                                    if (list.All(item => item == "1"))
                                    {
                                        logger.Info("all state is allowed ===>");
                                        isBoolAuthorized = true;
                                        if (TimerProgress != null)
                                        {
                                            TimerProgress.Start();
                                        }
                                        Execute.OnUIThread(() =>
                                        {
                                            if (deviceDialog != null)
                                            {
                                                deviceDialog.Close();
                                                deviceDialog = null;
                                                if (deviceDialogNo != null)
                                                {
                                                    deviceDialogNo.Close();
                                                    deviceDialogNo = null;
                                                }
                                            }
                                        });
                                        // Same end state as the status branch: isGoNextPage with a
                                        // count of 10 lets the timer finish the bar and navigate.
                                        isGoNextPage = true;
                                        countTimes = 10;
                                    }
                                    else
                                    {
                                        logger.Info("have state is not allowed ===>");
                                        if (TimerProgress != null)
                                        {
                                            TimerProgress.Stop();
                                        }
                                        isBoolAuthorized = false;
                                        if (deviceDialog == null)
                                        {
                                            Execute.UIThreadBeginInvoke(() =>
                                            {
                                                deviceDialog = new DeviceAuthorizeDialog();
                                                deviceDialog.DataContext = this;
                                                deviceDialog.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                                deviceDialog.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                                                deviceDialog.Owner = System.Windows.Application.Current.MainWindow;
                                                deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                WindowManager.ShowDialog(deviceDialog);
                                            });
                                        }
                                    }

                                }
                                else
                                {
                                    logger.Info("status.json is null!===>");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("status.json read===>" + ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("contact.json is not Exists====>");
                }
            }
        }
        #endregion

        #region 取消授权
        /// <summary>
        /// Each read of this property builds a new command; the guide dialogs bind to it by name.
        /// Clicks are ignored once isBoolOppoXiaoMi is true, i.e. after the install finished or the
        /// device went offline.
        /// </summary>
        public RelayCommand CloseWindowGuideCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (isBoolOppoXiaoMi)
                    {
                        return;
                    }
                    // Asks for confirmation with the scan_export_cancel resource text from the
                    // view.
                    var sureExistValue = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_cancel"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                    if (sureExistValue == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        // Cancel: isInstallCanceled stops the worker from starting authorization
                        // when the pending install returns; then the timer and guide dialogs close
                        // and the install-failed page opens if a device is still present.
                        isInstallCanceled = true;
                        if (TimerProgress != null)
                        {
                            TimerProgress.Stop();
                            TimerProgress.Close();
                            TimerProgress = null;

                        }
                        if (guideDialog != null)
                        {
                            guideDialog.Close();
                            guideDialog = null;
                            if (guideDialogNo != null)
                            {
                                guideDialogNo.Close();
                                guideDialogNo = null;
                            }
                        }
                        if (_deviceManager.CurrentDevice == null)
                        {
                            return;
                        }
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                        });
                    }
                    else
                    {
                        // No: a new guide dialog is opened and kept in guideDialogNo so the
                        // cleanup paths that close guideDialog close it as well.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            // Reads CurrentDevice.Manufacture for the dialog, so a connected
                            // device is expected here.
                            guideDialogNo = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                            guideDialogNo.DataContext = this;
                            guideDialogNo.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                            guideDialogNo.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                            guideDialogNo.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                            guideDialogNo.Owner = System.Windows.Application.Current.MainWindow;
                            guideDialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(guideDialogNo);
                        });
                    }
                }, null);
            }
        }
        /// <summary>
        /// Retries the install in a background task. It runs only when an earlier attempt left
        /// isClickShowAgain true, and clearing the flag at once makes further clicks do nothing
        /// while the install is under way.
        /// </summary>
        public RelayCommand ShowAgainGuideCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Task.Factory.StartNew(() =>
                    {
                        if (!isClickShowAgain)
                        {
                            return;
                        }
                        isClickShowAgain = false;
                        // Disables the guide button through its binding during the install. It is
                        // enabled again on the blocked-install and permission paths.
                        BoolEnableValue = false;
                        // The retry installs the same shipped APK whether the first attempt was a
                        // fresh install or an update.
                        var apkPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app-release.apk");
                        var resultInstallApp = (int)_adbService.AdbInstallAppFromPC(apkPath);
                        // Success mirrors the first install: guide dialogs close, the bar resumes
                        // and authorization starts.
                        if (resultInstallApp == 0)
                        {
                            isBoolOppoXiaoMi = true;
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                if (guideDialog != null)
                                {
                                    if (TimerProgress != null)
                                    {
                                        TimerProgress.Start();

                                    }
                                    guideDialog.Close();
                                    guideDialog = null;
                                    if (guideDialogNo != null)
                                    {
                                        guideDialogNo.Close();
                                        guideDialogNo = null;
                                    }
                                }
                            });
                            _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
                             IsNeedAuthorize();
                             return;
                        }
                        else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_UPDATE_DISALLOWED ||
                          resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_DOWNGRADE_DISALLOWED
                           || resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_KILL_PROCESS_FAIL)
                        {
                            //未开安装权限
                            isClickShowAgain = true;
                            // Blocked codes re-arm the retry on any manufacturer here, not only
                            // the listed ones, and re-enable the dialog button.
                            BoolEnableValue = true;
                            logger.Info("Show Again oppo xiaomi error===>" + resultInstallApp);
                            return;
                        }
                        else if (resultInstallApp == (int)ADB_INSTALL_APK.ADB_INSTALL_APK_PERMISSION_FAIL)
                        {
                            // A permission failure re-arms the retry only on the listed
                            // manufacturers; others fall through to the failure steps.
                            if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                            {
                                isClickShowAgain = true;
                                BoolEnableValue = true;
                                logger.Info("xiaomi oppo app package failed===>" + resultInstallApp);
                                return;
                            }
                        }
                        //安装失败
                        isBoolOppoXiaoMi = true;
                        // Final failure: report Installfail, close guide dialogs, dispose the
                        // timer and open the install-failed page after 1.5 s if the device is
                        // still there.
                        isClickShowAgain = true;
                        _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
                        logger.Info("not exist app package failed===>" + resultInstallApp);
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            if (guideDialog != null)
                            {
                                guideDialog.Close();
                                guideDialog = null;
                                if (guideDialogNo != null)
                                {
                                    guideDialogNo.Close();
                                    guideDialogNo = null;
                                }
                            }
                        });
                        if (TimerProgress != null)
                        {
                            TimerProgress.Stop();
                            TimerProgress.Close();
                            TimerProgress = null;
                        }
                        Thread.Sleep(1500);
                        if (_deviceManager.CurrentDevice == null)
                        {
                            return;
                        }
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                        });
                    });


                }, null);
            }
        }

        #endregion


        #region 取消授权以及提示弹窗
        /// <summary>
        /// Bound to the authorization dialogs' close button and ignored while isBoolAuthorized is
        /// true. Yes stops the flow and navigates back; No opens a replacement dialog kept in
        /// deviceDialogNo.
        /// </summary>
        public RelayCommand CloseWindowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (isBoolAuthorized)
                    {
                        return;
                    }
                    // The confirmation text comes from the inst_app_auth_stop_tips resource of the
                    // view.
                    var sureExistValue = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("inst_app_auth_stop_tips"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                    if (sureExistValue == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        if (TimerProgress != null)
                        {
                            TimerProgress.Stop();
                            TimerProgress.Close();
                            TimerProgress = null;

                        }
                        if (deviceDialog != null)
                        {
                            deviceDialog.Close();
                            deviceDialog = null;
                            if (deviceDialogNo != null)
                            {
                                deviceDialogNo.Close();
                                deviceDialogNo = null;
                            }
                        }
                        // Ends the server session started in IsNeedAuthorize before leaving; a
                        // later pass through IsNeedAuthorize initializes it again.
                        _serverSDK.UninitDeviceNetServerApp();
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationHelper.BrowseBack(null, _view.NavigationFrame);
                        });
                    }
                    else
                    {
                        // Declining keeps the authorization step going with a fresh dialog bound
                        // to the same commands.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            deviceDialogNo = new DeviceAuthorizeDialog();
                            deviceDialogNo.DataContext = this;
                            deviceDialogNo.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                            deviceDialogNo.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                            deviceDialogNo.Owner = System.Windows.Application.Current.MainWindow;
                            deviceDialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(deviceDialogNo);
                        });
                    }
                }, null);
            }
        }
        /// <summary>
        /// Asks the phone again for permissions: if the package is still installed it launches its
        /// main activity with a string extra named from set to permission, then requests
        /// AUTHORIZATION_STATUS again, whose reply goes to DataInfoChangedHandler.
        /// </summary>
        public RelayCommand ShowAgainCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (_serverSDK != null)
                    {
                        bool isAppHaveBool = false;
                        // The check's return code is ignored; only the ref flag decides the path.
                        _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref isAppHaveBool);
                        if (isAppHaveBool)
                        {
                            _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from " + "\"permission\"", null);
                            int GetDeviceDataAppResult = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, 1 << (int)DATA_INFO_TYPE.AUTHORIZATION_STATUS);
                            logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS ShowAgain===>" + GetDeviceDataAppResult);
                            return;
                        }
                        // Package gone: isBoolAuthorized makes the close command ignore later
                        // clicks, the timer and authorization dialogs are torn down, the server is
                        // uninitialized and the install-failed page opens.
                        isBoolAuthorized = true;
                        logger.Info("ShowAgainCommand app is not exist===>");
                        if (TimerProgress != null)
                        {
                            TimerProgress.Stop();
                            TimerProgress.Close();
                            TimerProgress = null;

                        }
                        if (deviceDialog != null)
                        {
                            deviceDialog.Close();
                            deviceDialog = null;
                            if (deviceDialogNo != null)
                            {
                                deviceDialogNo.Close();
                                deviceDialogNo = null;
                            }
                        }
                        _serverSDK.UninitDeviceNetServerApp();
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            System.Windows.Input.NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", this._view.NavigationFrame);
                        });
                    }
                }, null);
            }
        }
        #endregion
        /// <summary>
        /// Stops both timers, resets countTimes, closes each of the four dialogs on its own, where
        /// other paths close the No dialogs only alongside their main one, and unhooks the data
        /// handler so later server events no longer reach this page.
        /// </summary>
        public override void OnDeactivate()
        {
            if (checkStateTimer != null && checkStateTimer.Enabled)
            {
                checkStateTimer.Enabled = false;
                checkStateTimer.Stop();
            }
            if (TimerProgress != null)
            {
                TimerProgress.Stop();
                TimerProgress.Close();
                TimerProgress = null;

            }
            countTimes = 0;
            if (guideDialog != null)
            {
                guideDialog.Close();
                guideDialog = null;
            }
            if (guideDialogNo != null)
            {
                guideDialogNo.Close();
                guideDialogNo = null;
            }
            if (deviceDialog != null)
            {
                deviceDialog.Close();
                deviceDialog = null;
            }
            if (deviceDialogNo != null)
            {
                deviceDialogNo.Close();
                deviceDialogNo = null;
            }
            if (_serverSDK != null)
            {
                // Pairs with the subscription made in IsNeedAuthorize.
                _serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
            }
            base.OnDeactivate();
        }
        /// <summary>
        ///
        /// </summary>
        /// <param name="isCancel"></param>
        public override void OnClosing(ref bool isCancel)
        {
            // Asks before the main window closes; any answer other than Yes sets isCancel so the
            // window stays open.
            var sureExistValue = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
            if (sureExistValue != TS.UI.Controls.MessageBoxResult.Yes)
            {
                //是否要继续窗口使用（点yes则会继续）
                isCancel = true;
            }
            else
            {
                isCancel = false;
            }
            base.OnClosing(ref isCancel);
        }
        /// <summary>
        /// True while a retry of the install is allowed; set by blocked or failed installs and
        /// consumed by ShowAgainGuideCommand.
        /// </summary>
        private bool isClickShowAgain = false;
        /// <summary>
        /// Set once all permissions are granted; the progress timer navigates to the scan page when
        /// countTimes drops below zero with this true.
        /// </summary>
        private bool isGoNextPage = false;

        /// <summary>
        /// Set when the disconnect handler browses back; OnActivate clears it.
        /// </summary>
        private bool isGotoDisconnected = false;
        /// <summary>
        ///
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            // Both flags are set so the two close commands ignore clicks from dialogs still
            // closing; then dialogs and timer are torn down and the view browses back. With no
            // view attached only isBoolAuthorized changes.
            isBoolAuthorized = true;
            logger.Info("InstalledAppViewModel OnDeviceDisconnected states===>");
            if (this._view != null)
            {
                isBoolOppoXiaoMi = true;
                Execute.UIThreadBeginInvoke(() =>
                {
                    if (guideDialog != null)
                    {
                        guideDialog.Close();
                        guideDialog = null;
                        if (guideDialogNo != null)
                        {
                            guideDialogNo.Close();
                            guideDialogNo = null;
                        }
                    }
                    if (deviceDialog != null)
                    {
                        deviceDialog.Close();
                        deviceDialog = null;
                        if (deviceDialogNo != null)
                        {
                            deviceDialogNo.Close();
                            deviceDialogNo = null;
                        }
                    }
                });

                if (TimerProgress != null)
                {
                    TimerProgress.Stop();
                    TimerProgress.Close();
                    TimerProgress = null;

                }
                logger.Info("InstalledAppViewModel OnDeviceDisconnected view===>");
                isGotoDisconnected = true;
                // BrowseBack is called on the thread raising the event, while the dialog closes
                // above are queued to the UI thread.
                NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
            }
            base.OnDeviceDisconnected(info);

        }
        /// <summary>
        ///
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceStatusChanged(AndroidProc.DeviceBaseInfoEventArgs info)
        {
            // Same teardown as a disconnect, but only when the new status is not DEVICE_ONLINE; an
            // online status only sets isBoolAuthorized.
            isBoolAuthorized = true;
            logger.Info("InstalledAppViewModel OnDeviceStatusChanged states===>");
            if (info.Info.Status != AndroidProc.DeviceStatus.DEVICE_ONLINE && this._view != null)
            {
                isBoolOppoXiaoMi = true;
                Execute.UIThreadBeginInvoke(() =>
                {
                    if (guideDialog != null)
                    {
                        guideDialog.Close();
                        guideDialog = null;
                        if (guideDialogNo != null)
                        {
                            guideDialogNo.Close();
                            guideDialogNo = null;
                        }
                    }
                    if (deviceDialog != null)
                    {
                        deviceDialog.Close();
                        deviceDialog = null;
                        if (deviceDialogNo != null)
                        {
                            deviceDialogNo.Close();
                            deviceDialogNo = null;
                        }
                    }
                });

                if (TimerProgress != null)
                {
                    TimerProgress.Stop();
                    TimerProgress.Close();
                    TimerProgress = null;

                }
                // Leaving the page here means OnDeactivate runs its own cleanup too, which finds
                // the timer and dialogs already cleared or queued for closing.
                NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
            }
            base.OnDeviceStatusChanged(info);
        }
    }
}
