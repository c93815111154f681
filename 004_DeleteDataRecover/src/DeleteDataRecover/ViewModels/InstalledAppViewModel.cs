/*
 * Makes sure the Android connector app is installed and up to date on the connected device, then
 * waits until the device grants its permissions before moving on to the scan page. OnViewLoaded
 * starts a one-second progress timer and a background task that checks, installs or upgrades the
 * connector over ADB. For devices whose manufacturer matches one of three substrings, that task
 * also shows a guide dialog. IsNeedAuthorize then starts the network server SDK, subscribes
 * DataInfoChangedHandler and requests the permission status; the handler reads JSON files that
 * appear in the temp folder and either shows the authorization dialog or lets the timer finish and
 * navigate. Flags shared by the background task, the timer thread and the dialog commands decide
 * which close or retry action is allowed, and OnActivate resets them before each pass. Install
 * failures, cancellation and SDK errors lead to InstalledFailedView, while a disconnect browses
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using TS.UI;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

using AppService;
using AppService.VVM;
using AppService.Core;
using AppService.Messenger;
using AppService.Component;

using AndroidProc;
using AndroidDataNetServer;

using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;

using System.Windows;
using System.Windows.Input;



namespace DeleteDataRecover.ViewModels
{
    /// <summary>
    /// Each activation runs one install-and-authorize pass. The instance fields below carry that
    /// pass's state between three threads: the background task started in OnViewLoaded, the
    /// progress timer's Elapsed thread, and the UI thread that runs the dialog commands.
    /// </summary>
    public class InstalledAppViewModel : ViewModelBase
    {
        /// <summary>
        /// 授权引导对话框
        /// </summary>
        private AuthorizeGuideDialog guideDialogNo = null;
        /// <summary>
        /// Guide dialog opened during a fresh install or an upgrade on a matching manufacturer;
        /// non-null means it is showing. Install-result handlers restart the paused progress timer
        /// only when this is non-null, because only opening it pauses the timer. guideDialogNo is
        /// the second copy that CloseWindowGuideCommand opens when the user declines to cancel.
        /// </summary>
        private AuthorizeGuideDialog guideDialog = null;

        /// <summary>
        /// 设备授权对话框
        /// </summary>
        private DeviceAuthorizeDialog deviceDialog = null;
        /// <summary>
        /// Second authorization dialog, created by CloseWindowCommand when the user answers no to
        /// stopping authorization. The other handlers close it only together with deviceDialog,
        /// while OnDeactivate also closes it on its own.
        /// </summary>
        private DeviceAuthorizeDialog deviceDialogNo = null;

        /// <summary>
        /// 进度条更新时间
        /// </summary>
        private System.Timers.Timer TimerProgress = null;

        /// <summary>
        /// Folder where DataInfoChangedHandler looks for status.json and authorization.json.
        /// IsNeedAuthorize sets it from TempInfoHelper.AppTempPath, so it stays empty until
        /// IsNeedAuthorize has run at least once.
        /// </summary>
        private string tempPath = string.Empty;
        /// <summary>
        /// One-second timer that OnDeactivate stops, but only when it is enabled.
        /// </summary>
        private System.Timers.Timer checkStateTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Countdown for the progress bar, decremented on every timer tick. It starts at 120 on
        /// activation, is reset to 10 once authorization succeeds, and is set to 0 on deactivation;
        /// ChangeProgress turns it into a percentage.
        /// </summary>
        private int countTimes = 120;
        /// <summary>
        /// Backing field for DeviceNameStr.
        /// </summary>
        private string deviceNameStr = string.Empty;
        /// <summary>
        /// Backing field for BoolEnableValue. It starts true and is false only while
        /// ShowAgainGuideCommand runs a retry install.
        /// </summary>
        private bool boolEnableValue = true;
        /// <summary>
        /// Guards OnViewLoaded so the install task and timer start only once per activation;
        /// OnActivate sets it back to true.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Display name of the current device, built in OnActivate as manufacturer followed by the
        /// model in parentheses. For example, manufacturer "ABC" and model "X1" give "ABC(X1)".
        /// </summary>
        public string DeviceNameStr
        {
            get { return deviceNameStr; }
            set
            {
                deviceNameStr = value;
                // Raises the change by name so the bound view refreshes the text.
                NotifyOfPropertyChange("DeviceNameStr");
            }
        }


        #region 

        /// <summary>
        /// File name of the connector APK. Every install attempt combines it with
        /// AppDomain.CurrentDomain.BaseDirectory, so the file has to sit next to the executable.
        /// </summary>
        private const string ConnectorName = "Connector.apk";

        /// <summary>
        /// Request type passed to GetDeviceDataApp to ask for the permission status.
        /// IsNeedAuthorize sends it, and ShowAgainCommand sends it again.
        /// </summary>
        private const int AuthorizationStatusRequest = 2;
        /// <summary>
        /// Request type that DataInfoChangedHandler sends when status.json shows a permission that
        /// is not granted.
        /// </summary>
        private const int AuthorizationRequest = 65536;
        /// <summary>
        /// TypeCount value on which DataInfoChangedHandler reads status.json from tempPath.
        /// </summary>
        private const int AuthorizationStatusChanged = 1;
        /// <summary>
        /// TypeCount value on which DataInfoChangedHandler reads authorization.json. Any TypeCount
        /// other than these two is ignored.
        /// </summary>
        private const int AuthorizationChanged = 16;
        #endregion


        /// <summary>
        /// Empty on purpose of the design here: all per-pass state is set in OnActivate, so that
        /// every activation starts from the same values.
        /// </summary>
        public InstalledAppViewModel()
        {

        }



        /// <summary>
        /// 进度条进度
        /// </summary>
        private double deviceProgress = 0.0;
        /// <summary>
        /// Progress percentage from 0 to 100 shown by the view. It is written from the timer's
        /// Elapsed thread, and each set raises NotifyOfPropertyChange.
        /// </summary>
        public double DeviceProgress
        {
            get { return deviceProgress; }
            set
            {
                deviceProgress = value;
                NotifyOfPropertyChange("DeviceProgress");
            }
        }

        /// <summary>
        /// 是否Enable
        /// </summary>
        public bool BoolEnableValue
        {
            get { return this.boolEnableValue; }
            // Raising the change lets the guide dialogs, which bind IsEnableProperty to this
            // property, pick up the new value right away.
            set
            {
                this.boolEnableValue = value;
                this.NotifyOfPropertyChange("BoolEnableValue");
            }
        }


        /// <summary>
        /// 是否允许下一步操作
        /// </summary>
        private bool isGoNextPage = false;


        /// <summary>
        /// False only after the latest permission read found an entry that is not granted. While it
        /// is true, CloseWindowCommand does nothing. Activation, a disconnect and a status change
        /// all reset it to true.
        /// </summary>
        private bool isBoolAuthorized = true;
        /// <summary>
        /// False while a connector install is pending or can still be retried. Once it is true,
        /// CloseWindowGuideCommand ignores the close action instead of asking to cancel. OnActivate
        /// sets it to false, so the initializer value only matters before the first activation.
        /// </summary>
        private bool isBoolOppoXiaoMi = true;

        /// <summary>
        /// Gate for ShowAgainGuideCommand. It is set true after an install result that allows a
        /// retry, and cleared at the start of each retry, so repeated clicks start only one
        /// install.
        /// </summary>
        private bool isClickShowAgain = false;
        /// <summary>
        /// Cleared on activation and set when a disconnect browses back.
        /// </summary>
        private bool isGotoDisconnected = false;
        /// <summary>
        /// Set when the user confirms the cancel in the guide dialog; IsNeedAuthorize then does
        /// nothing. OnActivate clears it.
        /// </summary>
        private bool isInstallCanceled = false;

        /// <summary>
        /// 激活启动当前ViewModel
        /// </summary>
        public override void OnActivate()
        {
            // As the first step of activation, publishes false under the NextScanLevel message
            // type through the default messenger.
            Messenger.Default.Send(false, AppService.Message2.CommonMessageType.NextScanLevel);
            // Resets every flag, the 120-tick countdown and the bar so a re-entered page starts a
            // fresh pass. Without this, a leftover isGoNextPage would let the timer navigate
            // early, and a leftover isInstallCanceled would make IsNeedAuthorize skip
            // authorization.
            this.isBoolAuthorized = true;
            this.isBoolOppoXiaoMi = false;
            this.isClickShowAgain = false;
            this.isGoNextPage = false;
            this.isFirstLoad = true;
            this.isGotoDisconnected = false;
            this.isInstallCanceled = false;
            this.BoolEnableValue = true;
            this.countTimes = 120;

            this.DeviceProgress = 0.0;
            base.OnActivate();
            // Only with a current device does the page get a name and a new AdbService. The
            // service is assigned through the ViewModelBase type name, so the single shared field
            // is replaced. If it stays null, OnViewLoaded does no install work at all.
            if (_deviceManager != null && _deviceManager.CurrentDevice != null)
            {
                DeviceBaseInfo target = _deviceManager.CurrentDevice;
                this.DeviceNameStr = target.Manufacture + "(" + target.Model + ")";
                ViewModelBase._adbService = new AdbService(target);
            }


            // The server SDK object is created only when none exists, and is then reused on later
            // activations.
            if (_serverSDK == null)
            {
                _serverSDK = new DeviceNetServerApp();
            }
        }

        /// <summary>
        /// 改变进度条
        /// </summary>
        private void ChangeProgress()
        {
            // Every call builds a new one-second timer. System.Timers.Timer raises Elapsed on a
            // thread-pool thread, not the UI thread, which is why navigation inside the handler
            // goes through Execute.UIThreadBeginInvoke.
            TimerProgress = new System.Timers.Timer(1000);
            TimerProgress.Elapsed += new ElapsedEventHandler((x, y) =>
            {
                // While countTimes is above 1, the bar is raised to 99.90 divided by countTimes,
                // rounded to two places, and is never lowered. Starting from 120 this gives 0.83,
                // then 0.84 at 119, 9.99 at 10 and 49.95 at 2. At 1 the bar gains 25 if it stays
                // under 100 (49.95 becomes 74.95), and at 0 it is set to 99.99. An uninterrupted
                // countdown therefore fills the bar in 121 ticks.
                if (countTimes != 0)
                {
                    if (countTimes == 1)
                    {
                        if (this.DeviceProgress + 25.00 < 100.00)
                        {

                            this.DeviceProgress += 25.00;
                        }
                    }
                    else
                    {
                        // Once countTimes is negative the quotient is negative too, so this branch
                        // no longer changes the bar. The timer keeps ticking and decrementing
                        // while the page waits for authorization.
                        if (this.DeviceProgress < Math.Round(99.90 / countTimes, 2))
                        {
                            this.DeviceProgress = Math.Round(99.90 / countTimes, 2);
                        }
                    }
                }
                // Zero holds the bar at 99.99. After the decrement below, countTimes is -1, and
                // navigation can happen from then on.
                if (countTimes == 0)
                {
                    DeviceProgress = 99.99;
                }
                // Navigating needs both a finished countdown and isGoNextPage, which only the
                // permission handler sets. When the handler resets countTimes to 10, the bar
                // climbs from 9.99 (or stays where it is if already higher), reaches 99.99 at 0,
                // and navigates on the tick after that, twelve ticks after the reset.
                if (countTimes < 0 && isGoNextPage)
                {
                    this.DeviceProgress = 100.00;
                    // The timer is stopped and dropped before navigating, so no later tick reaches
                    // this branch and navigates again.
                    if (TimerProgress != null)
                    {
                        this.TimerProgress.Stop();
                        this.TimerProgress.Close();
                        TimerProgress = null;
                    }

                    // With no current device, no navigation happens here; the device-event
                    // handlers deal with that case.
                    if (_deviceManager.CurrentDevice == null)
                    {
                        return;
                    }

                    Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/ScanDataView.xaml", _view.NavigationFrame);
                    });
                }

                // Runs on every tick, including the one that stopped the timer.
                countTimes--;
            });
            // AutoReset keeps Elapsed firing every second until something calls Stop.
            TimerProgress.AutoReset = true;
            TimerProgress.Enabled = true;
            TimerProgress.Start();
        }

        /// <summary>
        /// 等待视图加载后执行相应操作
        /// </summary>
        /// <param name="view">视图</param>
        public override void OnViewLoaded(IView view)
        {
            // Stops a second view load within the same activation from starting another install
            // task and another timer.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // All ADB and SDK calls run on a background task so the UI thread stays free for
                // the dialogs, which are opened through UIThreadBeginInvoke.
                Task.Factory.StartNew(() =>
                {
                    //进度条
                    this.ChangeProgress();
                    TempInfoHelper.DelectCacheFile();
                    // Without an AdbService (no current device at activation), the task only runs
                    // the progress timer and the cache call above.
                    if (_adbService != null)
                    {
                        bool exist = false;
                        // A non-zero return code from the check is only logged. The decision uses
                        // the exist flag, which stays false when the check fails, so a failed
                        // check leads to an install attempt.
                        int adbCheckPackageResult = (int)_adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref exist);
                        if (adbCheckPackageResult != 0)
                        {
                            logger.Error("AdbCheckPackageApkExist result:" + adbCheckPackageResult.ToString());
                        }
                        // Connector missing: report AppState None, show the guide dialog for
                        // matching manufacturers, install, then branch on the install result code.
                        if (!exist)
                        {
                            ////未安装Connector App
                            _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "None");

                            logger.Info("connector app is not exist");

                            if (_deviceManager.CurrentDevice != null)
                            {
                                // The manufacturer is matched by lowercase substring against three
                                // names. Only those devices get the guide dialog, and the progress
                                // timer is paused while it is open.
                                if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                {
                                    // The dialog is queued to the UI thread, so the install call
                                    // below starts without waiting for it. The null check keeps a
                                    // second guide dialog from opening.
                                    Execute.UIThreadBeginInvoke(() =>
                                    {
                                        if (this.guideDialog == null)
                                        {
                                            if (TimerProgress != null)
                                            {
                                                this.TimerProgress.Stop();
                                            }
                                            this.guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                                            this.guideDialog.DataContext = this;
                                            // These bindings connect the dialog's enable state and
                                            // its two command properties to this view model
                                            // through DataContext, so the dialog calls
                                            // CloseWindowGuideCommand and ShowAgainGuideCommand.
                                            this.guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                                            this.guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                                            this.guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                                            this.guideDialog.Owner = Application.Current.MainWindow;
                                            this.guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                            WindowManager.ShowDialog(this.guideDialog);
                                        }
                                    });
                                }
                            }


                            // Pushes the bundled APK to the device and returns a result code. Zero
                            // is success; codes 33, 38, 39 and 31 get the retry handling below,
                            // and any other code is a final failure.
                            int installResult = (int)_adbService.AdbInstallAppFromPC(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
                            // Success: mark the install as finished so closing the guide dialog no
                            // longer prompts, then close the guide dialogs and resume the paused
                            // timer on the UI thread. After reporting, authorization continues on
                            // this background thread.
                            if (installResult == 0)
                            {
                                ////Connector安装成功
                                this.isBoolOppoXiaoMi = true;
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    if (this.guideDialog != null)
                                    {
                                        if (TimerProgress != null)
                                        {
                                            this.TimerProgress.Start();
                                        }
                                        this.guideDialog.Close();
                                        this.guideDialog = null;
                                        if (this.guideDialogNo != null)
                                        {
                                            this.guideDialogNo.Close();
                                            this.guideDialogNo = null;
                                        }
                                    }
                                });
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
                                this.IsNeedAuthorize();
                            }
                            else if ((installResult == 33 || installResult == 38 || installResult == 39) && _deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo")))
                            {
                                // For codes 33, 38 or 39 on a matching manufacturer, the guide
                                // dialog stays open and the timer stays paused. isClickShowAgain
                                // allows a retry through ShowAgainGuideCommand, and because
                                // isBoolOppoXiaoMi stays false, closing the dialog still asks
                                // whether to cancel.
                                this.isClickShowAgain = true;
                                logger.Error("xiaomi oppo app package failed,result:" + installResult.ToString());
                                this.SendInstallApErrorGa(installResult);
                            }
                            else
                            {
                                // Code 31 on a matching manufacturer is also left retryable, but
                                // unlike the codes above it sends no error report. On any other
                                // manufacturer, 31 falls through to the final failure below.
                                if (installResult == 31)
                                {
                                    string mmeufact = _deviceManager.CurrentDevice.Manufacture.ToLower();
                                    if (mmeufact.Contains("oppo") || mmeufact.Contains("xiaomi") || mmeufact.Contains("vivo"))
                                    {
                                        this.isClickShowAgain = true;
                                        logger.Error("xiaomi oppo app package failed,result:" + installResult.ToString());
                                        return;
                                    }
                                }

                                // Final failure: mark the install as finished, send the fail and
                                // code reports, queue closing of the guide dialogs, stop and
                                // discard the timer, wait 1.5 seconds, then go to
                                // InstalledFailedView if a device is still current.
                                this.isBoolOppoXiaoMi = true;
                                this.isClickShowAgain = true;
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
                                this.SendInstallApErrorGa(installResult);
                                logger.Error("install connector app failed,result:" + installResult.ToString());
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    if (this.guideDialog != null)
                                    {
                                        this.guideDialog.Close();
                                        this.guideDialog = null;
                                        if (this.guideDialogNo != null)
                                        {
                                            this.guideDialogNo.Close();
                                            this.guideDialogNo = null;
                                        }
                                    }
                                });

                                if (TimerProgress != null)
                                {
                                    this.TimerProgress.Stop();
                                    this.TimerProgress.Close();
                                    TimerProgress = null;
                                }

                                Thread.Sleep(1500);

                                if (_deviceManager.CurrentDevice == null)
                                {
                                    return;
                                }

                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                                });
                            }
                        }
                        else
                        {
                            ////connector App has installed
                            logger.Info("have installed connector");
                            // The preset "1.0.0" is what gets compared if AdbGetAppVersion leaves
                            // the ref argument unchanged. An empty value skips the upgrade and
                            // goes straight to IsNeedAuthorize.
                            string oldAppVersion = "1.0.0";
                            _adbService.AdbGetAppVersion("com.peldabex.tool", ref oldAppVersion);
                            // Version strings are compared with System.Version, so "1.2.10" counts
                            // as newer than "1.2.9". A string that Version cannot parse throws
                            // here, which ends this task.
                            string newVersion = this.GetAppNewVersion();
                            if (!string.IsNullOrEmpty(oldAppVersion) && !string.IsNullOrEmpty(newVersion))
                            {
                                Version version = new Version(oldAppVersion);
                                // Only a strictly newer bundled version triggers a reinstall; an
                                // equal or older one goes straight to authorization.
                                if (new Version(newVersion) > version)
                                {
                                    _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "Old");
                                    logger.Info("Version is updata connector");
                                    ////需要更新版本
                                    if (this._deviceManager.CurrentDevice != null)
                                    {
                                        // The upgrade follows the fresh-install path: the same
                                        // guide dialog, the same result codes, and the same retry
                                        // and failure handling. The differences are the log text
                                        // and that neither InstallSuccess nor Installfail is
                                        // reported.
                                        if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                        {
                                            Execute.UIThreadBeginInvoke(() =>
                                            {
                                                if (this.guideDialog == null)
                                                {
                                                    if (TimerProgress != null)
                                                    {
                                                        this.TimerProgress.Stop();
                                                    }
                                                    this.guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                                                    this.guideDialog.DataContext = this;
                                                    this.guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                                                    this.guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                                                    this.guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                                                    this.guideDialog.Owner = Application.Current.MainWindow;
                                                    this.guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                    WindowManager.ShowDialog(this.guideDialog);
                                                }
                                            });
                                        }
                                    }

                                    int installResult = (int)_adbService.AdbInstallAppFromPC(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
                                    // Upgrade succeeded: resume the timer if the guide dialog
                                    // paused it, close the guide dialogs, and continue to
                                    // authorization.
                                    if (installResult == 0)
                                    {
                                        this.isBoolOppoXiaoMi = true;
                                        logger.Info("Update connector App version success");

                                        Execute.UIThreadBeginInvoke(() =>
                                        {
                                            if (this.guideDialog != null)
                                            {
                                                if (TimerProgress != null)
                                                {
                                                    this.TimerProgress.Start();
                                                }
                                                this.guideDialog.Close();
                                                this.guideDialog = null;
                                                if (this.guideDialogNo != null)
                                                {
                                                    this.guideDialogNo.Close();
                                                    this.guideDialogNo = null;
                                                }
                                            }
                                        });

                                        this.IsNeedAuthorize();
                                    }
                                    else if ((installResult == 33 || installResult == 38 || installResult == 39) && _deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo")))
                                    {
                                        // Retryable upgrade failure on a matching manufacturer;
                                        // the dialog stays open with the timer paused, waiting for
                                        // ShowAgainGuideCommand.
                                        this.isClickShowAgain = true;
                                        logger.Error("xiaomi oppo version updata app package failed,result:" + installResult.ToString());
                                        this.SendInstallApErrorGa(installResult);
                                    }
                                    else
                                    {
                                        if (installResult == 31)
                                        {
                                            string mmeufact = _deviceManager.CurrentDevice.Manufacture.ToLower();
                                            if (mmeufact.Contains("oppo") || mmeufact.Contains("xiaomi") || mmeufact.Contains("vivo"))
                                            {
                                                this.isClickShowAgain = true;
                                                logger.Error("xiaomi oppo app package failed,result:" + installResult.ToString());
                                                return;
                                            }
                                        }

                                        // Final upgrade failure, with the same cleanup, delay and
                                        // navigation as a failed fresh install.
                                        this.isBoolOppoXiaoMi = true;
                                        this.isClickShowAgain = true;
                                        logger.Error("version updata app package failed,result:" + installResult.ToString());
                                        this.SendInstallApErrorGa(installResult);
                                        Execute.UIThreadBeginInvoke(() =>
                                        {
                                            if (this.guideDialog != null)
                                            {
                                                this.guideDialog.Close();
                                                this.guideDialog = null;
                                                if (this.guideDialogNo != null)
                                                {
                                                    this.guideDialogNo.Close();
                                                    this.guideDialogNo = null;
                                                }
                                            }
                                        });

                                        if (TimerProgress != null)
                                        {
                                            this.TimerProgress.Stop();
                                            this.TimerProgress.Close();
                                            TimerProgress = null;
                                        }

                                        Thread.Sleep(1500);

                                        if (_deviceManager.CurrentDevice == null)
                                        {
                                            return;
                                        }


                                        Execute.UIThreadBeginInvoke(() =>
                                        {
                                            NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                                        });
                                    }
                                }
                                else
                                {
                                    ////无需升级Connector App
                                    _gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "New");
                                    // Connector already current: report AppState New and go
                                    // straight to authorization.
                                    this.IsNeedAuthorize();
                                }
                            }
                            else
                            {
                                // One of the two versions is missing (no appInfo.json, an
                                // unreadable file, or an empty device version), so the upgrade
                                // check is skipped and authorization still runs.
                                logger.Warn("connector app version is null");
                                ////异常情况.restart connector
                                this.IsNeedAuthorize();
                            }
                        }
                    }
                }
                );
            }

            // Runs right away; the background task started above continues on its own.
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// 判断是否需要授权
        /// </summary>
        private void IsNeedAuthorize()
        {
            if (this.isInstallCanceled)
            {
                return;
            }
            try
            {
                // Paths handed to the SDK: the logs and config folders under the base directory,
                // with config passed twice, and the adb folder under TS_Android.
                string logDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                string configDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
                string _sdkPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");

                if (_serverSDK != null)
                {
                    tempPath = TempInfoHelper.AppTempPath;

                    // The temp folder is created before init because DataInfoChangedHandler later
                    // reads the status and authorization JSON files from it.
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }

                    int initResult = _serverSDK.InitDeviceNetServerAppEx(logDir, configDir, configDir, _sdkPath, tempPath);

                    // If init fails, the SDK is uninitialized and initialized once more. If the
                    // uninit fails, or the second init also fails, this method returns with no
                    // navigation.
                    if (initResult != 0)
                    {
                        ////初始化失败，不是7011
                        logger.Info("InitDeviceNetServerApp Failed value = ===>" + initResult);
                        int uninitResult = _serverSDK.UninitDeviceNetServerApp();
                        if (uninitResult == 0)
                        {
                            int againRes = _serverSDK.InitDeviceNetServerAppEx(logDir, configDir, configDir, _sdkPath, tempPath);
                            if (againRes != 0)
                            {
                                return;
                            }
                            logger.Info("InitDeviceNetServerApp againRes Failed value = ===>" + againRes);
                        }
                        else
                        {
                            logger.Error(string.Format("first time init DeviceNetServer failed ; uninit failed too,result:{0}", uninitResult));
                            return;
                        }
                    }

                    // Called only after init has succeeded.
                    _serverSDK.PrintServerInfoApp();

                    // The device may have gone away during the install; without a serial, no
                    // request can be made.
                    if (_deviceManager.CurrentDevice == null)
                    {
                        return;
                    }

                    // NotifyDeviceAppEx has to succeed before the handler is subscribed and the
                    // status is requested. The permission results arrive later through
                    // DataInfoChangedEvent, not in the return values here.
                    int notifyResult = _serverSDK.NotifyDeviceAppEx(_deviceManager.CurrentDevice.Serial);
                    if (notifyResult == 0)
                    {
                        ////查看授权详情，读取数据的变化
                        _serverSDK.DataInfoChangedEvent += new DataInfoChangedEventHandler(DataInfoChangedHandler);

                        int result = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, AuthorizationStatusRequest);
                        logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS===>" + result);

                        // A non-zero request result is only reported, as text from GetDeviceMsg;
                        // the page keeps waiting for an event.
                        if (result != 0)
                        {
                            string msg = this.GetDeviceMsg(result);
                            _gAManager.AsynSendGAReport("ErrorCodeDR", "AllowAuthorizeErrorCode", msg);
                        }
                    }
                    else
                    {
                        // A failed notify counts as an install failure: after 1.5 seconds the page
                        // moves to InstalledFailedView if a device is still current.
                        logger.Info("_serverSDK.NotifyDeviceAppEx failed error===>" + notifyResult);
                        Thread.Sleep(1500);

                        if (_deviceManager.CurrentDevice == null)
                        {
                            return;
                        }


                        Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in this method, including file-system errors while creating the
                // temp folder, sends the user to InstalledFailedView without checking for a
                // device.
                logger.Error("IsNeedAuthorize Exception===>" + ex);
                Execute.UIThreadBeginInvoke(() =>
                {
                    NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                });
            }
        }

        /// <summary>
        /// 获取connector服务器上是否有更新的版本
        /// </summary>
        /// <returns>返回服务器上更新版本号</returns>
        private string GetAppNewVersion()
        {
            // Reads the bundled connector version from appInfo.json in the base directory: the
            // versionName of the first entry in the "elements" array. For example,
            // {"elements":[{"versionName":"2.1.0"}]} gives "2.1.0".
            string serverJsonPath = Path.Combine(new string[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appInfo.json") });
            string newVersion = string.Empty;

            // A missing file returns the empty string, which makes OnViewLoaded skip the upgrade
            // check.
            if (!File.Exists(serverJsonPath))
            {
                logger.Error("connector config info file   not Exists");
                return newVersion;
            }
            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            using (FileStream filestream = new FileStream(serverJsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader steamreader = new StreamReader(filestream))
                {
                    try
                    {
                        // A parse failure, a root that is not an object, or a missing "elements"
                        // or "versionName" throws inside the try, is logged, and leaves the result
                        // empty. An empty "elements" array also leaves it empty.
                        JObject jobject = (JObject)JsonConvert.DeserializeObject(steamreader.ReadToEnd());
                        if (jobject != null)
                        {
                            JArray jData = (JArray)jobject["elements"];
                            if (jData.Count > 0)
                            {
                                newVersion = jData[0]["versionName"].ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("get connector NewVersion Exception", ex);
                    }
                }
            }
            return newVersion;
        }

        /// <summary>
        /// 授权改变的时候
        /// </summary>
        private void DataInfoChangedHandler(object sender, int TypeCount, string Type)
        {
            // Status result: the device counts as authorized only if every entry of the
            // "permission" array in status.json has state "1". For example, states "1","1","0"
            // fail and "1","1" pass. An empty array also passes, because All returns true when
            // there are no items, and an entry without "state" reads as null and fails.
            if (TypeCount == AuthorizationStatusChanged)
            {
                string strPath = Path.Combine(tempPath, "status.json");
                if (File.Exists(strPath))
                {
                    using (FileStream filestream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader steamreader = new StreamReader(filestream))
                        {

                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(steamreader);
                                JObject jobject = serializer.Deserialize<JObject>(reader);
                                if (jobject != null)
                                {
                                    // A missing "permission" key makes the foreach throw. That,
                                    // and any parse error, is caught below and only written to the
                                    // console.
                                    JToken jData = jobject["permission"];
                                    List<string> stateList = new List<string>();
                                    foreach (JToken j in jData)
                                    {
                                        string itemState = (string)j["state"];
                                        stateList.Add(itemState);
                                    }

                                    // Authorized: resume the timer, allow navigation and restart
                                    // the countdown at 10 so the bar fills and the scan page opens
                                    // (see ChangeProgress). Any open authorization dialogs are
                                    // closed on the UI thread.
                                    if (stateList.All(item => item == "1"))
                                    {
                                        logger.Info("not need DeviceAuthorizeDialog====>state is all one");
                                        this.isBoolAuthorized = true;
                                        if (this.TimerProgress != null)
                                        {
                                            this.TimerProgress.Start();
                                        }
                                        this.isGoNextPage = true;
                                        this.countTimes = 10;
                                        Execute.OnUIThread(() =>
                                        {
                                            if (deviceDialog != null)
                                            {
                                                this.deviceDialog.Close();
                                                this.deviceDialog = null;

                                                if (this.deviceDialogNo != null)
                                                {
                                                    this.deviceDialogNo.Close();
                                                    this.deviceDialogNo = null;
                                                }
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // Not authorized: pause the progress, ask the device for
                                        // authorization with AuthorizationRequest, and set
                                        // isBoolAuthorized to false so closing the dialog prompts.
                                        // The authorization dialog opens unless one is already
                                        // showing.
                                        if (this.TimerProgress != null)
                                        {
                                            this.TimerProgress.Stop();
                                        }
                                        logger.Info("need DeviceAuthorizeDialog====>state is all one");
                                        var res = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, AuthorizationRequest);
                                        logger.Info("GetDeviceDataApp Result AUTHORIZATION===>" + res);

                                        this.isBoolAuthorized = false;
                                        if (this.deviceDialog == null)
                                        {
                                            Execute.UIThreadBeginInvoke(() =>
                                            {

                                                // These bindings connect the dialog to
                                                // CloseWindowCommand and ShowAgainCommand through
                                                // DataContext.
                                                this.deviceDialog = new DeviceAuthorizeDialog();
                                                this.deviceDialog.DataContext = this;
                                                this.deviceDialog.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                                this.deviceDialog.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                                                this.deviceDialog.Owner = Application.Current.MainWindow;
                                                this.deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                WindowManager.ShowDialog(this.deviceDialog);
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("status.json is null!===>");
                                }

                                // Closes the JsonTextReader explicitly; the surrounding using
                                // blocks dispose the stream and its reader.
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("status.json read===>" + ex);
                            }
                        }
                    }
                }
                else
                {
                    logger.Info("contact.json is not Exists====>");
                }
            }

            // Authorization result: the same all-"1" test, this time on authorization.json. Unlike
            // the status branch, a failure here sends no new AuthorizationRequest; it only pauses
            // the timer and shows the dialog.
            if (TypeCount == AuthorizationChanged)
            {
                string strPath = Path.Combine(tempPath, "authorization.json");
                if (File.Exists(strPath))
                {
                    using (FileStream filestream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader steamreader = new StreamReader(filestream))
                        {

                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(steamreader);
                                JObject jobject = serializer.Deserialize<JObject>(reader);
                                if (jobject != null)
                                {
                                    JToken jData = jobject["permission"];
                                    List<string> stateList = new List<string>();
                                    foreach (JToken j in jData)
                                    {
                                        string itemState = (string)j["state"];
                                        stateList.Add(itemState);
                                    }

                                    if (stateList.All(item => item == "1"))
                                    {
                                        logger.Info("all state is allowed ===>");
                                        this.isBoolAuthorized = true;
                                        if (this.TimerProgress != null)
                                        {
                                            this.TimerProgress.Start();
                                        }

                                        Execute.OnUIThread(() =>
                                        {
                                            if (deviceDialog != null)
                                            {
                                                this.deviceDialog.Close();
                                                this.deviceDialog = null;

                                                if (this.deviceDialogNo != null)
                                                {
                                                    this.deviceDialogNo.Close();
                                                    this.deviceDialogNo = null;
                                                }
                                            }
                                        });

                                        // The same navigation trigger as the status branch, set
                                        // here after the dialog close has been queued.
                                        this.isGoNextPage = true;
                                        this.countTimes = 10;
                                    }
                                    else
                                    {
                                        logger.Info("have state is not allowed ===>");
                                        if (this.TimerProgress != null)
                                        {
                                            this.TimerProgress.Stop();
                                        }
                                        this.isBoolAuthorized = false;
                                        if (this.deviceDialog == null)
                                        {
                                            Execute.UIThreadBeginInvoke(() =>
                                            {

                                                this.deviceDialog = new DeviceAuthorizeDialog();
                                                this.deviceDialog.DataContext = this;
                                                this.deviceDialog.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                                this.deviceDialog.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                                                this.deviceDialog.Owner = Application.Current.MainWindow;
                                                this.deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                WindowManager.ShowDialog(this.deviceDialog);
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("status.json is null!===>");
                                }

                                reader.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("status.json read===>" + ex);
                                return;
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

        /// <summary>
        /// 取消激活当前ViewModel时
        /// </summary>
        public override void OnDeactivate()
        {
            // Stops checkStateTimer only if it is running.
            if (checkStateTimer != null)
            {
                if (checkStateTimer.Enabled)
                {
                    checkStateTimer.Enabled = false;
                    checkStateTimer.Stop();
                }
            }

            // Stopping and discarding the timer ends the countdown, so no tick can navigate after
            // the page has been left.
            if (this.TimerProgress != null)
            {
                this.TimerProgress.Stop();
                this.TimerProgress.Close();
                TimerProgress = null;
            }
            this.countTimes = 0;

            // Every dialog reference is closed and cleared, so a later activation starts with no
            // open dialogs.
            if (this.guideDialog != null)
            {
                this.guideDialog.Close();
                this.guideDialog = null;
            }

            if (this.guideDialogNo != null)
            {
                this.guideDialogNo.Close();
                this.guideDialogNo = null;
            }

            if (this.deviceDialog != null)
            {
                this.deviceDialog.Close();
                this.deviceDialog = null;
            }

            if (this.deviceDialogNo != null)
            {
                this.deviceDialogNo.Close();
                this.deviceDialogNo = null;
            }

            if (_serverSDK != null)
            {
                // Removing a newly built delegate works because C# delegates compare equal by
                // target and method. This detaches one subscription added in IsNeedAuthorize, so
                // permission events stop reaching this page.
                _serverSDK.DataInfoChangedEvent -= new DataInfoChangedEventHandler(DataInfoChangedHandler);
            }
            base.OnDeactivate();
        }


        /// <summary>
        /// Turns an install result code into text with GetDeviceMsg and reports it under
        /// ErrorCodeDR/InstallAppErrorCode. IsNeedAuthorize uses the same mapping for failed status
        /// requests.
        /// </summary>
        public void SendInstallApErrorGa(int code)
        {
            var msg = this.GetDeviceMsg(code);
            _gAManager.AsynSendGAReport("ErrorCodeDR", "InstallAppErrorCode", msg);
        }

        /// <summary>
        /// Closing the window while this page is showing asks for confirmation. Yes lets it close;
        /// any other answer sets isCancel so the window stays open. The dialog texts are localized
        /// strings looked up by key from the view.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            var res = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_finish_sure_close"), "", this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (res == TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = false;
            }
            else
            {
                isCancel = true;
            }
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// On disconnect, mark the device authorized and the install finished so the dialog close
        /// commands do nothing. Then close all dialogs on the UI thread, stop the timer and browse
        /// back. Without a view, only the flag reset and the base call happen.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            this.isBoolAuthorized = true;

            logger.Info("InstalledAppViewModel OnDeviceDisconnected states===>");
            if (this._view != null)
            {
                this.isBoolOppoXiaoMi = true;
                Execute.UIThreadBeginInvoke(() =>
                {
                    if (this.guideDialog != null)
                    {
                        this.guideDialog.Close();
                        this.guideDialog = null;
                        if (this.guideDialogNo != null)
                        {
                            this.guideDialogNo.Close();
                            this.guideDialogNo = null;
                        }
                    }
                    if (this.deviceDialog != null)
                    {
                        this.deviceDialog.Close();
                        this.deviceDialog = null;
                        if (this.deviceDialogNo != null)
                        {
                            this.deviceDialogNo.Close();
                            this.deviceDialogNo = null;
                        }
                    }
                });

                if (TimerProgress != null)
                {
                    this.TimerProgress.Stop();
                    this.TimerProgress.Close();
                    TimerProgress = null;
                }

                logger.Info("InstalledAppViewModel OnDeviceDisconnected view===>");
                this.isGotoDisconnected = true;
                NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
            }

            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// The same cleanup as a disconnect, but only when the new status is anything other than
        /// DeviceStatus.Device. isBoolAuthorized is reset to true even when the status stays
        /// Device.
        /// </summary>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            this.isBoolAuthorized = true;

            logger.Info("InstalledAppViewModel OnDeviceStatusChanged states===>");

            if (info.Info.Status != DeviceStatus.Device)
            {
                if (this._view != null)
                {
                    this.isBoolOppoXiaoMi = true;
                    Execute.UIThreadBeginInvoke(() =>
                    {
                        if (this.guideDialog != null)
                        {
                            this.guideDialog.Close();
                            this.guideDialog = null;
                            if (this.guideDialogNo != null)
                            {
                                this.guideDialogNo.Close();
                                this.guideDialogNo = null;
                            }
                        }
                        if (this.deviceDialog != null)
                        {
                            this.deviceDialog.Close();
                            this.deviceDialog = null;
                            if (this.deviceDialogNo != null)
                            {
                                this.deviceDialogNo.Close();
                                this.deviceDialogNo = null;
                            }
                        }
                    });

                    if (TimerProgress != null)
                    {
                        this.TimerProgress.Stop();
                        this.TimerProgress.Close();
                        TimerProgress = null;
                    }

                    NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
                }
            }

            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// Builds a new RelayCommand on every get; the guide dialogs reach it through their binding
        /// on CloseWindowGuideCommandProperty.
        /// </summary>
        public RelayCommand CloseWindowGuideCommand
        {
            get
            {
                return new RelayCommand(p =>
                    {
                        // Once the install has finished (success, final failure or device loss),
                        // the close action does nothing more.
                        if (this.isBoolOppoXiaoMi)
                        {
                            ////xiaomi oppo授权引导弹框点击关闭按钮时
                            return;
                        }
                        else
                        {
                            // Asks whether to cancel. Yes sets isInstallCanceled so a later
                            // IsNeedAuthorize does nothing, stops the timer, closes the guide
                            // dialogs and goes to InstalledFailedView if a device is still
                            // current.
                            if (YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("deletedatarecover_scan_export_cancel"), "", this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                this.isInstallCanceled = true;
                                if (this.TimerProgress != null)
                                {
                                    this.TimerProgress.Stop();
                                    this.TimerProgress.Close();
                                    TimerProgress = null;
                                }

                                if (this.guideDialog != null)
                                {
                                    this.guideDialog.Close();
                                    this.guideDialog = null;

                                    if (this.guideDialogNo != null)
                                    {
                                        this.guideDialogNo.Close();
                                        this.guideDialogNo = null;
                                    }
                                }

                                if (_deviceManager.CurrentDevice == null)
                                {
                                    return;
                                }

                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                                });

                                return;
                            }
                            else
                            {
                                // No opens guideDialogNo with the same bindings. It is assigned
                                // without a null check, so answering no again replaces the
                                // reference.
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    this.guideDialogNo = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
                                    this.guideDialogNo.DataContext = this;
                                    this.guideDialogNo.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
                                    this.guideDialogNo.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
                                    this.guideDialogNo.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
                                    this.guideDialogNo.Owner = Application.Current.MainWindow;
                                    this.guideDialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                    WindowManager.ShowDialog(this.guideDialogNo);
                                });
                                return;
                            }
                        }
                    }, null);
            }
        }

        /// <summary>
        /// Retry command for the guide dialogs, reached through ShowAgainGuideCommandProperty.
        /// </summary>
        public RelayCommand ShowAgainGuideCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The retry runs on a background task because the ADB install blocks until it
                    // finishes.
                    Task.Factory.StartNew(() =>
                    {
                        if (!this.isClickShowAgain)
                        {
                            ////连点击重新执行多次时
                            return;
                        }
                        else
                        {
                            // Clearing isClickShowAgain first makes a click during this install
                            // return early. Setting BoolEnableValue to false disables the guide
                            // dialog through its binding until a retryable result re-enables it.
                            this.isClickShowAgain = false;
                            this.BoolEnableValue = false;
                            int installResult = (int)_adbService.AdbInstallAppFromPC(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
                            // Success has the same effect as a successful first install: close the
                            // guide dialogs, resume the timer and continue to authorization.
                            if (installResult == 0)
                            {
                                ////Connector安装成功
                                this.isBoolOppoXiaoMi = true;
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    if (this.guideDialog != null)
                                    {
                                        if (TimerProgress != null)
                                        {
                                            this.TimerProgress.Start();
                                        }
                                        this.guideDialog.Close();
                                        this.guideDialog = null;
                                        if (this.guideDialogNo != null)
                                        {
                                            this.guideDialogNo.Close();
                                            this.guideDialogNo = null;
                                        }
                                    }
                                });
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
                                this.IsNeedAuthorize();
                            }
                            else if (installResult == 33 || installResult == 38 || installResult == 39)
                            {
                                // Here codes 33, 38 and 39 are retryable on any manufacturer,
                                // unlike the matching-manufacturer check in OnViewLoaded. The
                                // dialog is re-enabled for another try.
                                this.isClickShowAgain = true;
                                this.BoolEnableValue = true;
                                logger.Info("Show Again oppo xiaomi error===>" + installResult);
                                this.SendInstallApErrorGa(installResult);
                            }
                            else
                            {
                                // Code 31 stays retryable only on a matching manufacturer.
                                // Everything else is a final failure, with the same reports,
                                // cleanup, 1.5-second delay and InstalledFailedView navigation as
                                // the first attempt.
                                if (installResult == 31)
                                {
                                    if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") || _deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
                                    {
                                        this.isClickShowAgain = true;
                                        this.BoolEnableValue = true;
                                        logger.Info("xiaomi oppo app package failed===>" + installResult);
                                        return;
                                    }
                                }

                                this.isBoolOppoXiaoMi = true;
                                this.isClickShowAgain = true;
                                _gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
                                this.SendInstallApErrorGa(installResult);
                                logger.Info("not exist app package failed===>" + installResult);
                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    if (this.guideDialog != null)
                                    {
                                        this.guideDialog.Close();
                                        this.guideDialog = null;
                                        if (this.guideDialogNo != null)
                                        {
                                            this.guideDialogNo.Close();
                                            this.guideDialogNo = null;
                                        }
                                    }
                                });

                                if (TimerProgress != null)
                                {
                                    this.TimerProgress.Stop();
                                    this.TimerProgress.Close();
                                    TimerProgress = null;
                                }

                                Thread.Sleep(1500);

                                if (_deviceManager.CurrentDevice == null)
                                {
                                    return;
                                }

                                Execute.UIThreadBeginInvoke(() =>
                                {
                                    NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                                });
                            }
                            return;
                        }
                    });
                }, null);
            }
        }

        /// <summary>
        /// Close command for both authorization dialogs, reached through
        /// CloseWindowCommandProperty.
        /// </summary>
        public RelayCommand CloseWindowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Once authorized, or after the device is gone, the close action does nothing.
                    if (this.isBoolAuthorized)
                    {
                        ////授权成功
                        return;
                    }
                    else
                    {
                        ////授权失败,取消授权时
                        if (YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("inst_app_auth_stop_tips"), "", this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // The user confirmed stopping: stop the timer, close the authorization
                            // dialogs and uninitialize the server SDK, then browse back instead of
                            // going to the failure page. IsNeedAuthorize initializes the SDK again
                            // on the next pass.
                            if (this.TimerProgress != null)
                            {
                                this.TimerProgress.Stop();
                                this.TimerProgress.Close();
                                TimerProgress = null;
                            }

                            if (this.deviceDialog != null)
                            {
                                this.deviceDialog.Close();
                                this.deviceDialog = null;
                                if (this.deviceDialogNo != null)
                                {
                                    this.deviceDialogNo.Close();
                                    this.deviceDialogNo = null;
                                }
                            }

                            _serverSDK.UninitDeviceNetServerApp();


                            ////关闭授权
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationHelper.BrowseBack(null, this._view.NavigationFrame);
                            });
                            return;
                        }
                        else
                        {
                            // Declined: open deviceDialogNo with the same bindings so an
                            // authorization dialog stays available.
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                this.deviceDialogNo = new DeviceAuthorizeDialog();
                                this.deviceDialogNo.DataContext = this;
                                this.deviceDialogNo.SetBinding(DeviceAuthorizeDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                this.deviceDialogNo.SetBinding(DeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
                                this.deviceDialogNo.Owner = Application.Current.MainWindow;
                                this.deviceDialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(this.deviceDialogNo);
                            });
                            return;
                        }
                    }
                }, null);
            }
        }

        /// <summary>
        /// Retry for the authorization dialogs. It does nothing while _serverSDK is null.
        /// </summary>
        public RelayCommand ShowAgainCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (_serverSDK != null)
                    {
                        bool exist = false;
                        _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref exist);
                        // Connector still installed: launch its main activity with the string
                        // extra from=permission, then request the status again. The answer arrives
                        // through DataInfoChangedHandler, not through this return value.
                        if (exist)
                        {
                            _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from \"permission\"", null);
                            int deviceRes = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, AuthorizationStatusRequest);
                            logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS ShowAgain===>" + deviceRes);
                            return;
                        }
                        else
                        {
                            // Connector gone: treat it as a failure. Mark the device authorized so
                            // closing the dialog does nothing, stop the timer, close the dialogs,
                            // uninitialize the SDK and go to InstalledFailedView.
                            this.isBoolAuthorized = true;
                            logger.Info("ShowAgainCommand app is not exist===>");

                            if (this.TimerProgress != null)
                            {
                                this.TimerProgress.Stop();
                                this.TimerProgress.Close();
                                TimerProgress = null;
                            }

                            if (this.deviceDialog != null)
                            {
                                this.deviceDialog.Close();
                                this.deviceDialog = null;
                                if (this.deviceDialogNo != null)
                                {
                                    this.deviceDialogNo.Close();
                                    this.deviceDialogNo = null;
                                }
                            }

                            _serverSDK.UninitDeviceNetServerApp();
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/DeleteDataRecover;component/Views/InstalledFailedView.xaml", _view.NavigationFrame);
                            });
                        }
                    }
                }, null);
            }
        }

    }
}
