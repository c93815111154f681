/*
 * Drives one device-backup page: it has the phone's own backup tool write a backup of the chat
 * app, pulls that archive to a hidden local folder, and extracts, decrypts and analyzes it before
 * moving to the results page. OnViewLoaded starts a one-second progress timer and runs
 * SatartBackupWeChat on a worker, which prepares and launches the vendor backup app and then shows
 * a modal guide dialog. The dialog's BackupThenCommand looks for a fresh archive, pulls it and
 * calls DecryptAndroidWechat. The worker, the timer thread and the UI thread share the progress
 * flags, and every failure path ends in FailedBackup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using log4net;
using AppService;
using AppService.VVM;
using AppService.Messenger;
using AppService.Message2;
using AppService.Component;
using Core = AppService.Core;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using UltData_Android.Themes.Models;
using AndroidProc;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;
using Newtonsoft.Json;
using WhatsAppDataAnalyer;
using AndroidWeChatDataBackup;
using WeChatDataRecover.Dialogs;
using System.Timers;

namespace WeChatDataRecover.ViewModels
{
    /// <summary>
    /// Progress has three phases, driven by the nullable flags: a timed creep while waiting for the
    /// user to back up, then a rise with the pulled file's size, then a hold just under 100 while
    /// decryption runs.
    /// </summary>
    public class WeChatBackupViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every instance of this view model takes the same lock in the timer handler.
        /// That keeps ticks from overlapping when Elapsed fires on pool threads.
        /// </summary>
        static readonly object _timerLocker = new object();
        string GASize = string.Empty;
        string backupPath = string.Empty;
        string backupTime = string.Empty;
        string factureStr = string.Empty;
        /// <summary>
        /// Local destination of the pulled archive. The timer reads its growing length to compute
        /// pull progress, so it must be set before IsBackupWeChat turns true and the file appears.
        /// </summary>
        string localPath = string.Empty;
        string deviceModelStr = string.Empty;
        /// <summary>
        /// Display text "Manufacture(Model)". deviceModelStr below holds "Manufacture/Model" for
        /// the failure reports.
        /// </summary>
        private String deviceNameStr = string.Empty;
        public String DeviceNameStr
        {
            get
            {
                return deviceNameStr;
            }
            set
            {
                deviceNameStr = value;
                NotifyOfPropertyChange("DeviceNameStr");
            }
        }

        /// <summary>
        /// One-second timer created in OnViewLoaded. It is stopped, closed and set to null on every
        /// exit path, so each later use has to be ready for it to be gone.
        /// </summary>
        private System.Timers.Timer ChatTimerProgress;
        /// <summary>
        /// Remaining creep ticks for phase one. OnActivate sets it to 300, and the device-event
        /// handlers set it to 0 so the creep stops at once.
        /// </summary>
        private int countTimes;
        /// <summary>
        /// Re-entrancy guard for BackupThenCommand. It is set while one search and pull runs, so
        /// further clicks only relaunch the backup app, and it is reset when no archive is found or
        /// an exception is caught.
        /// </summary>
        private bool moreClick;
        private WeChatGuideDialog wechatDialog;
        /// <summary>
        /// Second guide dialog that CloseWindowCommand opens when the user declines to stop.
        /// DialogClose closes it only while the first dialog still exists.
        /// </summary>
        private WeChatGuideDialog wechatDialog2;
        /// <summary>
        /// Byte size of the chosen remote archive as listed on the device. It is the divisor for
        /// pull progress and the input to the free-space check and the pull timeout.
        /// </summary>
        private long sizeSource;
        /// <summary>
        /// Once true, CloseWindowCommand does nothing. It is set when an archive is accepted, on
        /// errors and on device events, so the stop prompt cannot appear after the flow has moved
        /// on.
        /// </summary>
        private bool isCloseNoDialog;

        /// <summary>
        /// Percent shown by the view. Only the timer and the lifecycle resets write it, rounded to
        /// two decimals.
        /// </summary>
        private double scanProgress;
        public double ScanProgress
        {
            get
            {
                return scanProgress;
            }
            set
            {
                scanProgress = value;
                NotifyOfPropertyChange("ScanProgress");
            }
        }

        /// <summary>
        /// null before the first search, false while waiting for the user's backup, true from the
        /// moment an archive is accepted and the pull starts. The timer and the device handlers
        /// branch on this state.
        /// </summary>
        private bool? isBackupWeChat;
        public bool? IsBackupWeChat
        {
            get
            {
                return isBackupWeChat;
            }
            set
            {
                isBackupWeChat = value;
                NotifyOfPropertyChange("IsBackupWeChat");
            }
        }

        /// <summary>
        /// Set false when the pull starts and true when decryption and analysis end. The timer then
        /// pins progress to 99.99.
        /// </summary>
        private bool? isLoadingWeChat;
        public bool? IsLoadingWeChat
        {
            get
            {
                return isLoadingWeChat;
            }
            set
            {
                isLoadingWeChat = value;
                NotifyOfPropertyChange("IsLoadingWeChat");
            }
        }

        /// <summary>
        /// Bound to the guide dialog's BackupFinish property. It turns false when a search finds no
        /// fresh archive, so the dialog can react, and true when one is found.
        /// </summary>
        private bool isFinishBackup;
        public bool IsFinishBackup
        {
            get
            {
                return isFinishBackup;
            }
            set
            {
                isFinishBackup = value;
                NotifyOfPropertyChange("IsFinishBackup");
            }
        }

        /// <summary>
        /// Resets every flag and the progress before the base activation. countTimes = 300 lets
        /// phase one creep for at most 300 one-second ticks, 300 × 0.1 = 30.0 percent.
        /// </summary>
        public override void OnActivate()
        {
            moreClick = false;
            isCloseNoDialog = false;
            IsFinishBackup = true;
            IsLoadingWeChat = null;
            IsBackupWeChat = null;
            ScanProgress = 0;
            countTimes = 300;
            base.OnActivate();

            // Both the manager and its current device are checked first, because the name strings
            // are built from the device's fields.
            if (null != _deviceManager && null != _deviceManager.CurrentDevice)
            {
                DeviceBaseInfo deviceBaseInfo = _deviceManager.CurrentDevice;
                DeviceNameStr = deviceBaseInfo.Manufacture + "(" + deviceBaseInfo.Model + ")";
                deviceModelStr = deviceBaseInfo.Manufacture + "/" + deviceBaseInfo.Model;
                if (null != deviceBaseInfo)
                {
                    logger.Info(deviceBaseInfo.Status.ToString());
                    logger.Info(deviceBaseInfo.Serial);
                    logger.Info(deviceBaseInfo.Model);
                    logger.Info(deviceBaseInfo.Manufacture);
                    logger.Info(deviceBaseInfo.OSVersion);
                    logger.Info(deviceBaseInfo.Name);
                }
            }
        }

        /// <summary>
        /// Creates the timer once and reuses it on later loads, then starts the backup preparation
        /// on a worker thread so the adb calls don't block the UI.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            if (null == ChatTimerProgress)
            {
                ChatTimerProgress = new System.Timers.Timer(1000);
            }
            // Removing the handler before adding it keeps a single subscription when the view is
            // loaded again with the same timer.
            ChatTimerProgress.Elapsed -= ChatTimerProgress_Elapsed;
            ChatTimerProgress.Elapsed += ChatTimerProgress_Elapsed;
            ChatTimerProgress.Enabled = true;
            ChatTimerProgress.Start();
            // Sends false on the InputKeyDet channel before the backup starts. What listeners do
            // with it is not shown here.
            Messenger.Default.Send(false, CommonMessageType.InputKeyDet);
            Task.Factory.StartNew(() =>
            {
                SatartBackupWeChat();
            });
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Runs once a second on a timer thread, under the static lock, and applies the phase rules
        /// in order.
        /// </summary>
        private void ChatTimerProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLocker)
            {
                // Phase one: until an archive is accepted, add 0.1 per tick while ticks remain.
                // With 300 ticks this stops at 30.0, the base that phase two starts from.
                if (IsBackupWeChat != true && countTimes > 0)
                {
                    ScanProgress = Math.Round(ScanProgress + 0.1, 2);
                    countTimes--;
                }
                // Phase two maps the pulled fraction onto 30…98.01. For example, 25% pulled gives
                // 0.25 × 68.01 + 30 = 47.0025, rounded to 47.0. It only runs while progress is
                // below 98 and the local file exists.
                if (null != IsBackupWeChat && (bool)IsBackupWeChat == true && ScanProgress < 98 && File.Exists(localPath))
                {
                    FileInfo fileInfo = new FileInfo(localPath);
                    double pullSize = Convert.ToDouble(fileInfo.Length);
                    double source = Convert.ToDouble(sizeSource);
                    double progress = pullSize / source;
                    ScanProgress = Math.Round(progress * 68.01 + 30, 2);
                }
                // Phase three: past 98, with the pull near its end or decryption running, creep by
                // 0.01 per tick up to 99.99. In a tick where phase two has just reached 98.01,
                // this step at once makes it 98.02.
                if (null != IsBackupWeChat && (bool)IsBackupWeChat == true && ScanProgress >= 98.00 && ScanProgress < 99.99)
                {
                    ScanProgress = Math.Round(ScanProgress + 0.01, 2);
                }
                // Once analysis has finished, progress is pinned to 99.99 and never shows a full
                // 100.
                if (null != IsBackupWeChat && (bool)IsBackupWeChat == true && null != isLoadingWeChat && (bool)isLoadingWeChat == true)
                {
                    ScanProgress = 99.99;
                }
            }
        }

        /// <summary>
        /// Zeroing countTimes stops the phase-one creep if the timer is still running after the
        /// page is left.
        /// </summary>
        public override void OnDeactivate()
        {
            ScanProgress = 0;
            countTimes = 0;
            base.OnDeactivate();
        }
        #region backup process
        /// <summary>
        /// Runs on a worker. For the two supported manufacturers it makes sure the vendor backup
        /// app is usable and launches it. Any other device, or a failed uninstall or install, sets
        /// startFlag and ends in FailedBackup. On success it records the device time and opens the
        /// guide dialog.
        /// </summary>
        private void SatartBackupWeChat()
        {
            bool startFlag = false;
            // false puts the timer into phase one, counting up while the user runs the backup.
            IsBackupWeChat = false;
            // Code sent with the failure report. It keeps "null" when no adb result applies, for
            // example for an unsupported manufacturer.
            string backFailedCode = "null";
            int res;
            // First supported manufacturer: only its built-in backup activity is launched. The
            // start result is logged and kept as the failure code, but it never sets startFlag, so
            // the flow goes on either way.
            if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "xiaomi")
            {
                factureStr = "xiaomi";
                res = (int)_adbService.AdbStartApp("com.miui.backup/.BackupActivity", null);
                logger.Info("AdbStartApp xiaomi res===>" + res);
                backFailedCode = res.ToString();
            }
            else if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")
            {
                factureStr = "huawei";
                // Second supported manufacturer: its backup app is installed from an APK shipped
                // beside the executable, and the installed copy must match the bundled version.
                string local_file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "com.huawei.KoBackup_8.0.1.301_OVE-80001301_minAPI14.apk");
                bool existFlag = false;
                // existFlag comes back through ref and tells whether the package is installed. The
                // adb result itself is only logged.
                int resApk = (int)_adbService.AdbCheckPackageApkExist("com.huawei.KoBackup", ref existFlag);
                logger.Info("WeChatBackup AdbCheckPackageApkExist result===>" + resApk);
                if (existFlag)
                {
                    string hwAppVersion = "1.0.0";
                    // hwAppVersion starts as "1.0.0" so that a parseable string still reaches
                    // Version if the call leaves it unchanged.
                    int resGetAppVersion = (int)_adbService.AdbGetAppVersion("com.huawei.KoBackup", ref hwAppVersion);
                    logger.Info("AdbGetAppVersion com.huawei.KoBackup result===>" + resGetAppVersion);
                    Version needVeriosn = new Version("8.0.1.301");
                    Version huaweiVeriosn = new Version(hwAppVersion);
                    // Any version other than the bundled one is replaced. A newer one is
                    // uninstalled first, while an older one keeps resUnInstall at 0 and goes
                    // straight to the install over it.
                    if (huaweiVeriosn != needVeriosn)
                    {
                        int resUnInstall = 0;
                        if (huaweiVeriosn > needVeriosn)
                        {
                            resUnInstall = (int)_adbService.AdbUninstallAppFromDevice("com.huawei.KoBackup", false);
                        }
                        if (resUnInstall == 0)
                        {
                            // Waits two seconds after an uninstall, or before reinstalling over an
                            // older copy, before pushing the bundled APK.
                            Thread.Sleep(2000);
                            _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppInstall", "HUAWEI");
                            int resInstall = (int)_adbService.AdbInstallAppFromPC(local_file);
                            if (resInstall != 0)
                            {
                                startFlag = true;
                                logger.Info("Exist App AdbInstallAppFromPC com.huawei.KoBackup resNi===>" + resInstall);
                            }
                            else
                            {
                                _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppSuccess", "HUAWEI");
                            }
                        }
                        else
                        {
                            startFlag = true;
                            backFailedCode = resUnInstall.ToString();
                            logger.Info("AdbUninstallAppFromDevice com.huawei.KoBackup resUn===>" + resUnInstall);
                        }
                    }
                }
                else
                {
                    _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppInstall", "HUAWEI");
                    int resInstall = (int)_adbService.AdbInstallAppFromPC(local_file);
                    if (resInstall != 0)
                    {
                        startFlag = true;
                        backFailedCode = resInstall.ToString();
                        logger.Info("AdbInstallAppFromPC com.huawei.KoBackup resNi App is Not exist===>" + resInstall);
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppSuccess", "HUAWEI");
                    }
                }
                // The backup app is launched only when the install step left startFlag false, that
                // is, when the app was already at the bundled version or was just installed.
                if (!startFlag)
                {
                    int resHwStart = (int)ViewModelBase._adbService.AdbStartApp("com.huawei.KoBackup/.InitializeActivity", null);
                    logger.Info("AdbStartApp Huawei res===>" + resHwStart);
                }
            }
            else
            {
                // Any other manufacturer is unsupported and goes straight to the failure page.
                startFlag = true;
                logger.Info("Device is not xiaomi and huawei===>" + _deviceManager.CurrentDevice.Manufacture);
            }
            // Shared failure exit: one report with reason prefix 0, a detailed report with the
            // device fields, then FailedBackup. It returns before any dialog is shown.
            if (startFlag)
            {
                _gAManager.AsynSendGAReport("UseWC", "BackupFail", "0/" + deviceModelStr);
                FailedBackup();
                SendGaWhenWeChatRecoveryScanFailed(backFailedCode, _deviceManager.CurrentDevice);
                return;
            }
            // backupTime marks when the backup started. Later, only archives dated at or after it,
            // or in the same minute, count as fresh.
            res = (int)ViewModelBase._adbService.AdbGetDeviceCurrentTime(ref backupTime);
            if (res != 0)
            {
                // If the device clock can't be read, the PC's local time is used in the same
                // minute-precision format, which DateTime.Parse in the search can read back.
                backupTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                logger.Info("AdbGetDeviceCurrentTime result ====>" + res);
            }
            
            // WPF windows must be built on the UI thread. The null check keeps one guide dialog
            // open at a time.
            Core.Execute.UIThreadBeginInvoke(() =>
            {
                if (null == wechatDialog)
                {
                    wechatDialog = new WeChatGuideDialog(factureStr);
                    // With the view model as DataContext, the three bindings below resolve to this
                    // class's commands and IsFinishBackup.
                    wechatDialog.DataContext = this;
                    wechatDialog.SetBinding(WeChatGuideDialog.BackupThenCommandProperty, "BackupThenCommand");
                    wechatDialog.SetBinding(WeChatGuideDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                    wechatDialog.SetBinding(WeChatGuideDialog.BackupFinishProperty, "IsFinishBackup");

                    wechatDialog.Owner = App.Current.MainWindow;
                    wechatDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // Shown modally over the main window, so the user works through the guide
                    // while the timer keeps running.
                    WindowManager.ShowDialog(wechatDialog);
                }
            });
        }
        /// <summary>
        /// Each get returns a new RelayCommand. All state lives in fields, so instances are
        /// interchangeable.
        /// </summary>
        public RelayCommand BackupThenCommand
        {
            get
            {
                // The work runs on a pool thread because it lists remote folders, sleeps and pulls
                // files of up to gigabytes. Anything it throws is caught below and ends on the
                // failure page.
                return new RelayCommand(p =>
                {
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // The backup app is relaunched on every click, even when a search is
                            // already running and the moreClick check returns.
                            if (factureStr == "xiaomi")
                            {
                                ViewModelBase._adbService.AdbStartApp("com.miui.backup/.BackupActivity", null);
                            }
                            else if (factureStr == "huawei")
                            {
                                ViewModelBase._adbService.AdbStartApp("com.huawei.KoBackup/.InitializeActivity", null);
                            }
                            // Only one search and pull may run at a time. Later clicks return here
                            // after relaunching the app.
                            if (moreClick)
                            {
                                return;
                            }

                            moreClick = true;
                            string backupSource = string.Empty;
                            // Each manufacturer writes its backups to a fixed folder on shared
                            // storage. The second has an alternate folder that is tried when
                            // listing the first fails.
                            if (factureStr == "huawei")
                            {
                                this.backupPath = "/sdcard/Huawei/Backup/backupFiles";
                            }
                            else if (factureStr == "xiaomi")
                            {
                                this.backupPath = "/sdcard/MIUI/backup/AllBackup";
                            }
                            AndroidDirectoryInfo androidDirectoryInfo = null;
                            // Fills androidDirectoryInfo with the folder's listing, or leaves it
                            // null when the folder can't be read. The null value is what triggers
                            // the fallback path below.
                            ViewModelBase._adbService.AdbGetTargetDirectoryInfo(this.backupPath, false, true, out androidDirectoryInfo);

                            if (factureStr == "huawei" && androidDirectoryInfo == null)
                            {
                                this.backupPath = "/sdcard/HuaweiBackup/backupFiles";
                                ViewModelBase._adbService.AdbGetTargetDirectoryInfo(this.backupPath, false, true, out androidDirectoryInfo);
                            }

                            // Scans the top-level files for the chat app's package id and accepts
                            // one that is new enough and has stopped growing. When several match,
                            // the last accepted one wins, because each match overwrites
                            // backupSource.
                            if (null != androidDirectoryInfo && androidDirectoryInfo.ChildFiles != null)
                            {
                                foreach (AndroidFileInfo directoryInfo in androidDirectoryInfo.ChildFiles)
                                {
                                    if (directoryInfo.Name.Contains("com.tencent.mm"))
                                    {
                                        // Both times are parsed with the current culture. A value
                                        // that can't be parsed throws and ends in the outer catch.
                                        DateTime dtNow = DateTime.Parse(backupTime);
                                        DateTime dtFilectime = DateTime.Parse(directoryInfo.Time);
                                        // Fresh means dated at or after the start, or in the same
                                        // minute as it. The minute check also accepts a file
                                        // stamped at 10:15:05 when the start is 10:15, because a
                                        // parsed listing time can carry seconds the start lacks.
                                        if (DateTime.Compare(dtFilectime, dtNow) >= 0 || (dtNow.Minute == dtFilectime.Minute && dtNow.Hour == dtFilectime.Hour && dtNow.Year == dtFilectime.Year && dtNow.Month == dtFilectime.Month && dtNow.Day == dtFilectime.Day))
                                        {
                                            logger.Info("dtNow time==>" + dtNow.ToString() + ";dtFile time===>" + dtFilectime.ToString());
                                            logger.Info("DirectoryInfo.Name====>" + directoryInfo.Name);
                                            // Waits two seconds and reads the size again. A size
                                            // no larger than the listed one means the backup app
                                            // has stopped writing the file.
                                            Thread.Sleep(2000);
                                            string sizeCheck = directoryInfo.Size.ToString();
                                            ViewModelBase._adbService.AdbGetTargetFileSize(directoryInfo.Name, ref sizeCheck);

                                            // A size string that is not numeric throws here and
                                            // ends the command in the outer catch, which shows
                                            // the failure page.
                                            if (System.Convert.ToInt64(sizeCheck) <= directoryInfo.Size)
                                            {
                                                backupSource = directoryInfo.Name;
                                                sizeSource = directoryInfo.Size;
                                                // Accepting an archive also sets isCloseNoDialog, so
                                                // the close button of the guide dialog does nothing
                                                // while the pull runs.
                                                IsFinishBackup = true;
                                                isCloseNoDialog = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Second pass for the second manufacturer: when the main folders hold
                            // no fresh archive, the backupFiles1 folders are searched the same
                            // way. Here only a strictly later timestamp counts.
                            if (String.IsNullOrEmpty(backupSource) && factureStr == "huawei")
                            {
                                logger.Info("backupSource is null===>");
                                this.backupPath = "/sdcard/Huawei/Backup/backupFiles1";
                                ViewModelBase._adbService.AdbGetTargetDirectoryInfo(this.backupPath, false, true, out androidDirectoryInfo);

                                if (factureStr == "huawei" && androidDirectoryInfo == null)
                                {
                                    this.backupPath = "/sdcard/HuaweiBackup/backupFiles1";
                                    ViewModelBase._adbService.AdbGetTargetDirectoryInfo(this.backupPath, false, true, out androidDirectoryInfo);
                                }

                                if (null != androidDirectoryInfo && androidDirectoryInfo.ChildFiles != null)
                                {
                                    foreach (AndroidFileInfo directoryInfo in androidDirectoryInfo.ChildFiles)
                                    {
                                        if (directoryInfo.Name.Contains("com.tencent.mm"))
                                        {
                                            DateTime dtNow = DateTime.Parse(backupTime);
                                            DateTime dtFilectime = DateTime.Parse(directoryInfo.Time);
                                            if (DateTime.Compare(dtFilectime, dtNow) > 0)
                                            {
                                                logger.Info("backupFiles1 DirectoryInfo.Name====>" + directoryInfo.Name);
                                                string sizeCheck1 = directoryInfo.Size.ToString();
                                                ViewModelBase._adbService.AdbGetTargetFileSize(directoryInfo.Name, ref sizeCheck1);
                                                //File Size is right
                                                if (System.Convert.ToInt64(sizeCheck1) <= directoryInfo.Size)
                                                {
                                                    backupSource = directoryInfo.Name;
                                                    sizeSource = directoryInfo.Size;
                                                    IsFinishBackup = true;
                                                    isCloseNoDialog = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // No archive found: IsFinishBackup turns false for the dialog and
                            // moreClick is cleared, so the user can finish the backup and click
                            // again.
                            if (String.IsNullOrEmpty(backupSource))
                            {
                                logger.Info("backup is not finished backupPath ===>" + this.backupPath);
                                IsFinishBackup = false;
                                moreClick = false;
                                return;
                            }
                            else
                            {
                                logger.Info("backup finished backupSource ===>" + backupSource);
                                // From here the dialog is closed and IsBackupWeChat = true moves
                                // the timer to size-based progress.
                                DialogClose();
                                IsBackupWeChat = true;
                                _gAManager.AsynSendGAReport("WeChatRecovery", "DataSave", "");
                                this.IsLoadingWeChat = false;

                                // The archive must fit on the drive of the temp folder with a
                                // fixed 12,328,960-byte reserve. For example, with 1,000,000,000
                                // bytes free, any archive over 987,671,040 bytes fails.
                                long freeSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(SavePathHelper.TempWeChatPath);
                                // The low-space message is shown on the UI thread. Its OK or None
                                // result reports reason 1 and goes to the failure page, and the
                                // worker returns at once in every case.
                                if (this.sizeSource > freeSpace - 12328960L)
                                {
                                    Core.Execute.UIThreadBeginInvoke(() =>
                                    {
                                        var resultMeg = OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(SavePathHelper.TempWeChatPath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, App.Current.MainWindow);
                                        if (resultMeg == TS.UI.Controls.MessageBoxResult.OK || resultMeg == TS.UI.Controls.MessageBoxResult.None)
                                        {
                                            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "1/" + deviceModelStr);
                                            FailedBackup();
                                        }
                                    });
                                    return;
                                }

                                // The temp root is created hidden the first time only. An existing
                                // folder keeps its attributes.
                                if (!Directory.Exists(SavePathHelper.TempWeChatPath))
                                {
                                    Directory.CreateDirectory(SavePathHelper.TempWeChatPath);
                                    File.SetAttributes(SavePathHelper.TempWeChatPath, FileAttributes.Hidden);
                                }
                                // Each device gets its own subfolder named by its serial.
                                // FailedBackup deletes exactly this folder.
                                string tempPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
                                try
                                {
                                    if (!Directory.Exists(tempPath))
                                    {
                                        Directory.CreateDirectory(tempPath);
                                    }
                                }
                                catch (DirectoryNotFoundException dres)
                                {
                                    logger.Error("WeChat CreateDirectory TempCachePath Failed====>" + dres.ToString());
                                }
                                
                                // The archive's local name and the enum value handed to extraction
                                // depend on the manufacturer.
                                BuackupType backupType = BuackupType.HUAWEI;
                                if (factureStr == "huawei")
                                {
                                    localPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "com.tencent.mm.db");
                                    backupType = BuackupType.HUAWEI;
                                }
                                else
                                {
                                    localPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "(com.tencent.mm).bak");
                                    backupType = BuackupType.XIAOMI;
                                }
                                // The pull's limit grows with the backup size, as for the chat
                                // files below: over 1.5 GiB 360 s, over 1 GiB 180 s, from 512 MiB
                                // 90 s, else 60 s.
                                int res = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(backupSource, localPath, this.sizeSource > 1610612736 ? 360000u : this.sizeSource > 1073741824 ? 180000u : this.sizeSource >= 536870912 ? 90000u : 60000u);
                                // A failed pull reports reason 2 and fails only if a device is
                                // still current. Otherwise it just returns, since the device
                                // events have already handled the failure.
                                if (res != 0)
                                {
                                    logger.Info("AdbPullFileWithTimeOut Chat Backup result===>" + res);
                                    System.Threading.Thread.Sleep(1500);
                                    if (_deviceManager.CurrentDevice != null)
                                    {
                                        _gAManager.AsynSendGAReport("UseWC", "BackupFail", "2/" + deviceModelStr);
                                        SendGaWhenWeChatRecoveryScanFailed(res.ToString(), _deviceManager.CurrentDevice);
                                        FailedBackup();
                                    }
                                    return;
                                }
                                // Reports the archive size in readable form, for example "1.5GB"
                                // for 1,610,612,736 bytes.
                                string strSizeGA = CacheFileSizeConverter(this.sizeSource);
                                _gAManager.AsynSendGAReport("WeChatRecovery", "DataSaveSueccess", strSizeGA);
                                // ChatData holds the extracted files and, per account, the
                                // decrypted databases and the ChatTemp work folders.
                                string decryptPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "ChatData");
                                if (!Directory.Exists(decryptPath))
                                {
                                    Directory.CreateDirectory(decryptPath);
                                }
                                if (File.Exists(backupSource))
                                {
                                    logger.Info(backupSource + "===> is exist");
                                }
                                if (Directory.Exists(decryptPath))
                                {
                                    logger.Info(decryptPath + "===> is exist");
                                }
                                // Extraction, decryption and analysis run on this same worker
                                // thread. The call sets IsLoadingWeChat and navigates on its own,
                                // so the line after it only sets the flag once more.
                                DecryptAndroidWechat(localPath, decryptPath, backupType, backupPath);
                                this.IsLoadingWeChat = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the search or the pull frees the click guard,
                            // blocks the close prompt, closes the dialogs and shows the failure
                            // page.
                            logger.Error("Command start backup finish====>" + ex.ToString());
                            moreClick = false;
                            isCloseNoDialog = true;
                            DialogClose();
                            FailedBackup();
                        }

                    });
                }, null);
            }
        }
        /// <summary>
        /// Handles the dialog's close button: it asks whether to stop, then either goes back to the
        /// start page or opens a fresh guide dialog.
        /// </summary>
        public RelayCommand CloseWindowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Once an archive is accepted or the flow has failed, closing is ignored, so
                    // the stop prompt can't appear after the flow has moved on.
                    if (isCloseNoDialog)
                    {
                        return;
                    }
                    // The prompt blocks this thread, and the worker may set isCloseNoDialog
                    // meanwhile. Both answers check the flag again before acting.
                    if (TS.UI.Controls.MessageBoxResult.Yes == YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_backup_stop_chat_data"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, App.Current.MainWindow))
                    {
                        DialogClose();

                        // On Yes the dialogs close first. The timer is then stopped and the page
                        // browses back only if no other path has taken over.
                        if (isCloseNoDialog)
                        {
                            return;
                        }

                        if (null != ChatTimerProgress)
                        {
                            ChatTimerProgress.Stop();
                            ChatTimerProgress.Close();
                            ChatTimerProgress = null;
                        }          
                        Core.Execute.UIThreadBeginInvoke(() =>
                        {
                            NavigationCommands.BrowseBack.Execute("/WeChatDataRecover;component/Views/WeChatStartView.xaml", _view.NavigationFrame);
                        });
                    }
                    else
                    {
                        // On No a new dialog is opened in wechatDialog2 with the same bindings.
                        // The first dialog's field stays set, so DialogClose can still close both.
                        if (isCloseNoDialog)
                        {
                            return;
                        }
                        Core.Execute.UIThreadBeginInvoke(() =>
                        {
                            wechatDialog2 = new WeChatGuideDialog(factureStr);
                            wechatDialog2.DataContext = this;
                            wechatDialog2.SetBinding(WeChatGuideDialog.BackupThenCommandProperty, "BackupThenCommand");
                            wechatDialog2.SetBinding(WeChatGuideDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                            wechatDialog2.SetBinding(WeChatGuideDialog.BackupFinishProperty, "IsFinishBackup");
                            wechatDialog2.Owner = App.Current.MainWindow;
                            wechatDialog2.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(wechatDialog2);
                        });
                    }
                }, null);
            }
        }

        //All FailedBackup end with this
        private void FailedBackup()
        {
            // Every failure path comes here: it stops and drops the timer, deletes this device's
            // temp folder and goes to the failure page on the UI thread.
            if (null != ChatTimerProgress)
            {
                ChatTimerProgress.Stop();
                ChatTimerProgress.Close();
                ChatTimerProgress = null;
            }
            var device = _deviceManager.CurrentDevice;
            SavePathHelper.DelectCacheFile(Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril));
            Core.Execute.UIThreadBeginInvoke(() =>
            {
                NavigationCommands.GoToPage.Execute("/WeChatDataRecover;component/Views/WeChatBackupFailedView.xaml", _view.NavigationFrame);
            });
        }
        /// <summary>
        /// Sends the failure code, extended with manufacturer, model, OS version, Vid and Pid when
        /// a device is known, for example "1903/…/…".
        /// </summary>
        private void SendGaWhenWeChatRecoveryScanFailed(string code, DeviceBaseInfo device)
        {
            string backFailedCode = code;
            if (null != device)
            {
                backFailedCode = backFailedCode + "/" + device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid;
            }
            _gAManager.AsynSendGAReport("WeChatRecovery", "ScanFailed", backFailedCode);
        }

        /// <summary>
        /// Closes the guide dialogs on the UI thread. wechatDialog2 is closed only inside the
        /// wechatDialog branch, so it stays open if the first is already gone.
        /// </summary>
        private void DialogClose()
        {
            Core.Execute.UIThreadBeginInvoke(() =>
            {
                if (null != wechatDialog)
                {
                    wechatDialog.Close();
                    wechatDialog = null;
                    if (null != wechatDialog2)
                    {
                        wechatDialog2.Close();
                        wechatDialog2 = null;
                    }
                }
            });
        }

        /// <summary>
        /// Extracts the pulled archive into decryptPath, decrypts the chat databases for each
        /// account found, runs a deleted-record scan and a JSON-driven analysis per account, then
        /// opens the results page. Every failure reports a reason code and calls FailedBackup.
        /// </summary>
        private void DecryptAndroidWechat(string backupFile, string decryptPath, BuackupType backupType, string huaweiBackupPath)
        {
            try
            {
                logger.Info("start DecryptAndroidWechat data===>");
                if (null == _weChatClass)
                {
                    _weChatClass = new AndroidWeChatClass();
                }
                // Extraction is initialized on every call, before
                // ExtractDomesticAndroidBackupFiles. The enum value tells it the archive format,
                // and 0 means success.
                _weChatClass.InitDomesticAndroidBackupExtract();
                int extractResult = _weChatClass.ExtractDomesticAndroidBackupFiles((int)backupType, 1, backupFile, decryptPath);
                if (0 == extractResult)
                {
                    _gAManager.AsynSendGAReport("UseWC", "BackupEncryption", "Unencrypted");
                    logger.Info("start ExtractDomesticAndroidBackupFiles success===>");
                    _weChatClass.InitAndroidWechatDecrypt();
                    string weChatUin = string.Empty;
                    bool androidVersion = false;
                    // osversion keeps "1" if the version query fails. androidVersion then stays
                    // false, the flag the decrypt call gets for versions below 10.
                    string osversion = "1";
                    if (ViewModelBase._adbService.AdbGetPhoneSoftVersion(ref osversion) == AdbSdkError.AdbSdkError_Success)
                    {
                        string strOsversion = string.Empty;
                        // Only the major part counts: "9.1" gives 9, so the flag is false, "12"
                        // gives 12, so it is true, and a single character such as "8" is used as
                        // it is.
                        if (osversion.Length > 1)
                        {
                            strOsversion = osversion.Split('.')[0];
                        }
                        else
                        {
                            strOsversion = osversion;
                        }
                        // A major part that is not numeric throws here and is caught by the outer
                        // handler, which shows the failure page.
                        if (Convert.ToInt32(strOsversion) >= 10)
                        {
                            androidVersion = true;
                        }
                        else
                        {
                            androidVersion = false;
                        }
                    }
                    logger.Info("start DecryptAndroidWechatDB Data===>");
                    // On success weChatUin returns the account list as ';'-separated entries, each
                    // "uin,md5".
                    int result = _weChatClass.DecryptAndroidWechatDB((int)backupType, androidVersion, decryptPath, decryptPath, ref weChatUin);

                    if (0 == result)
                    {
                        // A successful decrypt that found no account still counts as done. It goes
                        // to the results page without any analysis.
                        if (string.IsNullOrEmpty(weChatUin))
                        {
                            logger.Info("DecryptAndroidWechatDB weChatUin is Null===>");
                            IsLoadingWeChat = true;
                            ChatTimerProgress.Stop();
                            ChatTimerProgress.Close();
                            ChatTimerProgress = null;
                            Core.Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/WeChatDataRecover;component/Views/WeChatShowView.xaml", _view.NavigationFrame);
                            });

                            return;
                        }
                        else
                        {
                            logger.Info("start AnalyzeDataBase Data===>");
                            // For example "111,aaa;222,bbb" makes two passes: accounts 111 and
                            // 222, with output folders 0 and 1 and configs 0.json and 1.json. An
                            // entry with no comma throws at infoList[1] and ends in the outer
                            // catch.
                            string[] userListID = weChatUin.Split(';');
                            List<string> weChatUinList = new List<string>();

                            for (int i = 0; i < userListID.Count(); i++)
                            {
                                SaveDevicePathInfo saveInstance = new SaveDevicePathInfo();

                                string[] infoList = userListID[i].Split(',');
                                weChatUinList.Add(infoList[0]);
                                saveInstance.DeviceKey = SavePathHelper.deviceSeril;
                                saveInstance.DeviceUni = infoList[0];
                                saveInstance.DeviceMd5 = infoList[1];
                                // The uin and md5 lists in SavePathHelper grow before the analysis
                                // runs. saveBasePathInfo grows only after the JSON step succeeds,
                                // so the lists can differ in length.
                                SavePathHelper.saveUniList.Add(infoList[0]);
                                SavePathHelper.saveMd5List.Add(infoList[1]);

                                string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
                                string config1 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outPath.json");
                                string config2 = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "temp.json");
                                // Analysis is initialized with the config folder for each account.
                                // Its status is only printed to the console.
                                int iStatus = _weChatClass.InitAndroidDBAnalysis(config);

                                #region analyze decrypt db
                                string strlogsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                                var sqliteSdk = WhatsAppDataAnalyer.DataAnalyerManager.ManagerInstance().GetSqlite();
                                sqliteSdk.InitSqlite(ref strlogsPath, ref config);
                                // Handlers are removed before they are added, so the shared engine
                                // doesn't log each event again on later passes.
                                sqliteSdk.TSSqliteCompleteEvent -= TSSqliteCompleteEventHandlerCall;
                                sqliteSdk.TSSqliteFailedEvent -= TSSqliteFailedEventHandlerCall;
                                sqliteSdk.TSSqliteCompleteEvent += TSSqliteCompleteEventHandlerCall;
                                sqliteSdk.TSSqliteFailedEvent += TSSqliteFailedEventHandlerCall;
                                // The scan needs the account's folder, which the decrypt step is
                                // expected to have made, and a ChatTemp work folder inside it.
                                String tempAnalyzeDb = Path.Combine(decryptPath, weChatUinList[i], "ChatTemp");
                                if (!Directory.Exists(tempAnalyzeDb))
                                {
                                    Directory.CreateDirectory(tempAnalyzeDb);
                                }

                                string dest_db_path, deleteDb;
                                List<WhatsAppDataAnalyer.ScanParam> scanParamsAnalyze = new List<WhatsAppDataAnalyer.ScanParam>();
                                WhatsAppDataAnalyer.ScanParam scanAnalyze = null;
                                dest_db_path = "Chat.db";
                                scanAnalyze = new WhatsAppDataAnalyer.ScanParam();
                                scanAnalyze.system_type = WhatsAppDataAnalyer.WADA_SYSTEM_TYPE.WST_WECHAT_VERSION_WECHATDATA;
                                scanAnalyze.data_type = WhatsAppDataAnalyer.WADA_DATA_TYPE.WDT_WECHATDATA_EN_MICRO_MSG;
                                scanAnalyze.system_version = 13;
                                scanAnalyze.temp_folder = tempAnalyzeDb;
                                // One full-range scan of the decrypted message database. It writes
                                // recovered deleted records to ChatTemp/deleted_Chat.db.
                                scanAnalyze.source_db_path = Path.Combine(decryptPath, weChatUinList[i], "EnMicroMsg_decrypt.db");
                                scanAnalyze.scan_range = WhatsAppDataAnalyer.WADA_SCAN_RANGE.WSR_COMPLETE;
                                deleteDb = "deleted_" + dest_db_path;
                                scanAnalyze.dest_db_path = Path.Combine(tempAnalyzeDb, deleteDb);
                                scanParamsAnalyze.Add(scanAnalyze);
                                // The list goes in by ref, and the engine is uninitialized after
                                // each scan, since it is initialized again for the next account.
                                sqliteSdk.ScanMethod(ref scanParamsAnalyze);
                                logger.Info("ScanMethod delete chat res===>" + result);
                                sqliteSdk.UninitSqlite();

                                Console.WriteLine("InitAndroidDBAnalysis result=======>" + iStatus);
                                #endregion

                                try
                                {
                                    // outPath.json next to the executable is the template. The
                                    // code reads it fresh for each account, fills in the backup
                                    // folder, type, database paths, the per-index temp folder and
                                    // the uin, then hands it over as indented JSON.
                                    dynamic jsonConfigObject = JsonConvert.DeserializeObject(File.ReadAllText(config1));
                                    jsonConfigObject["backup_folder"] = decryptPath;
                                    jsonConfigObject["backup_type"] = (int)backupType;
                                    if (File.Exists(Path.Combine(tempAnalyzeDb, "deleted_Chat.db")))
                                    {
                                        jsonConfigObject["msg_db_del_path"] = Path.Combine(tempAnalyzeDb, "deleted_Chat.db");
                                    }

                                    jsonConfigObject["msg_db_path"] = Path.Combine(decryptPath, weChatUinList[i], "EnMicroMsg_decrypt.db");

                                    // Output goes to a folder named by the account's index in the
                                    // list, not by its uin.
                                    string userOutPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, i.ToString());
                                    if (!Directory.Exists(userOutPath))
                                    {
                                        Directory.CreateDirectory(userOutPath);
                                    }
                                    jsonConfigObject["temp_folder"] = userOutPath;
                                    saveInstance.WeChatJson = userOutPath;
                                    SavePathHelper.outJsonList.Add(userOutPath);
                                    jsonConfigObject["uin"] = weChatUinList[i];

                                    // config2 is the per-account output path, for example 0.json
                                    // for the first account.
                                    config2 = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, i.ToString() + ".json");

                                    string sresJson = JsonConvert.SerializeObject(jsonConfigObject, Formatting.Indented);
                                    // A non-zero result is only logged. The account is still
                                    // recorded and the loop goes on.
                                    int result1 = _weChatClass.AnalyzeDataBase(sresJson, config2);
                                    if (0 != result1)
                                    {
                                        logger.Info("AnalyzeDataBase result=======>" + result1);
                                    }
                                    // If the template can't be read or parsed, this pass only
                                    // logs. The account is not added to saveBasePathInfo, but the
                                    // loop continues.
                                    SavePathHelper.saveBasePathInfo.Add(saveInstance);
                                }
                                catch (Exception ex)
                                {
                                    logger.Info("Read json Exception" + ex.ToString());
                                }
                            }
                            // After all accounts, the flag pins progress at 99.99, and the timer
                            // is stopped before the results page opens.
                            IsLoadingWeChat = true;
                            ChatTimerProgress.Stop();
                            ChatTimerProgress.Close();
                            ChatTimerProgress = null;                            
                            Core.Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/WeChatDataRecover;component/Views/WeChatShowView.xaml", _view.NavigationFrame);
                            });
                        }
                    }
                    else
                    {
                        logger.Info("DecryptAndroidWechatDB result===========>" + result + ";weChatUin===>" + weChatUin);
                        _gAManager.AsynSendGAReport("UseWC", "BackupFail", "5/" + deviceModelStr);
                        SendGaWhenWeChatRecoveryScanFailed(result.ToString(), _deviceManager.CurrentDevice);
                        FailedBackup();
                    }
                }
                else
                {
                    logger.Info("ExtractDomesticAndroidBackupFiles result============>" + extractResult);
                    // Extraction code 1903 on an archive from the backupFiles1 folders is treated
                    // as an encrypted backup: it is reported and the user sees the
                    // encrypted-backup message. Every extraction failure then reports reason 3 and
                    // fails.
                    if (extractResult == 1903 && huaweiBackupPath.Contains("backupFiles1"))
                    {
                        logger.Info("ExtractDomesticAndroidBackupFiles BackupEncryption===>");
                        _gAManager.AsynSendGAReport("UseWC", "BackupEncryption", "Encryption");
                        Core.Execute.UIThreadBeginInvoke(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_encrypted"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, App.Current.MainWindow);
                        });
                    }
                    _gAManager.AsynSendGAReport("UseWC", "BackupFail", "3/" + deviceModelStr);
                    SendGaWhenWeChatRecoveryScanFailed(extractResult.ToString(), _deviceManager.CurrentDevice);
                    FailedBackup();
                }
            }
            catch (Exception ex)
            {
                // Any exception in extraction, decryption or analysis ends on the failure page.
                logger.Error("DecryptAndroidWechat Data Exception===>" + ex.ToString());
                FailedBackup();
            }
        }

        #region analyze decrypt db
        private void TSSqliteFailedEventHandlerCall(object sender, string source_db_path)
        {
            logger.Info("TSSqliteFailedEventHandlerCall source_db_path===>" + source_db_path);
        }
        private void TSSqliteCompleteEventHandlerCall(object sender, string source_db_path, string dest_db_path)
        {
            logger.Info("TSSqliteCompleteEventHandlerCall source_db_path===>" + source_db_path);
            logger.Info("TSSqliteCompleteEventHandlerCall dest_db_path===>" + dest_db_path);
        }
        #endregion
        #endregion

        /// <summary>
        /// Asks before going back to the main page. isCancel stays true unless the user answers
        /// Yes.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            _gAManager.AsynSendGAReport(GACategory.PhotosRecover.ToString(), GAction.StopFindImagePR.ToString(), "Home");

            // The analytics report above is always sent, whatever the answer here.
            if (TS.UI.Controls.MessageBoxResult.Yes != YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("stop_scan_sure_back"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, App.Current.MainWindow))
            {
                isCancel = true;
            }
            else
            {
                isCancel = false;
            }

            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Asks before the window closes. Only on Yes is the cache deleted and the close allowed.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            _gAManager.AsynSendGAReport(GACategory.PhotosRecover.ToString(), GAction.StopFindImagePR.ToString(), "Close");
            if (TS.UI.Controls.MessageBoxResult.Yes != YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_closed"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, App.Current.MainWindow))
            {
                isCancel = true;
            }
            else
            {
                // The call without arguments is used here, where FailedBackup passes the device
                // folder.
                SavePathHelper.DelectCacheFile();
                isCancel = false;
            }
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// On disconnect it stops the creep, blocks the close prompt and closes the dialogs. An adb
        /// command runs only once the pull has started, so only then is it stopped. The user is
        /// told, reason 4 is reported and the flow fails.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();

            // IsBackupWeChat true means a pull or later step may be running on the worker.
            // AdbCommandStop is then called so the pull does not wait out its timeout.
            if (null != IsBackupWeChat && (bool)IsBackupWeChat == true)
            {
                ViewModelBase._adbService.AdbCommandStop();
            }

            Core.Execute.UIThreadBeginInvoke(() =>
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_disconnected"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, App.Current.MainWindow);
            });
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/" + deviceModelStr);
            DeviceBaseInfo device = info.Info;
            SendGaWhenWeChatRecoveryScanFailed("null", device);

            FailedBackup();
            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// Same teardown as a disconnect when another device becomes active, without the message
        /// box. The report uses the new device's info.
        /// </summary>
        protected override void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();

            if (null != IsBackupWeChat && (bool)IsBackupWeChat == true)
            {
                ViewModelBase._adbService.AdbCommandStop();
            }
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/" + deviceModelStr);
            SendGaWhenWeChatRecoveryScanFailed("null", info.Info);
            FailedBackup();
            base.OnActiveDeviceChanged(info);
        }

        /// <summary>
        /// Same teardown on any status change of the device. Progress can't go on once the device's
        /// state changes.
        /// </summary>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();

            if (null != IsBackupWeChat && (bool)IsBackupWeChat == true)
            {
                ViewModelBase._adbService.AdbCommandStop();
            }
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/" + deviceModelStr);
            SendGaWhenWeChatRecoveryScanFailed("null", info.Info);
            FailedBackup();
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// Mirrors a remote folder tree under local_path, picking a timeout by file size and
        /// retrying timeouts, then recursing into subfolders. Per-file errors are only logged, and
        /// the returned value is always the success code set at the start.
        /// </summary>
        private int PullFilesFromRomateDirectory(AndroidDirectoryInfo androidDirectoryInfo, string local_path)
        {
            int result = (int)AdbSdkError.AdbSdkError_Success;
            if (null != androidDirectoryInfo)
            {
                string path = androidDirectoryInfo.Name;
                //directory name
                string copyPath = String.Empty;
                // The local folder is named after the last path segment: "/sdcard/x" gives "x". A
                // name with no '/' or ending in '/' returns without copying.
                if (-1 == path.LastIndexOf('/'))
                {
                    return result;
                }
                else if (path.LastIndexOf('/') + 1 < path.Length)
                {
                    copyPath = path.Substring(path.LastIndexOf('/') + 1);
                }
                if (String.IsNullOrEmpty(copyPath))
                {
                    return result;
                }
                string temp_directory = Path.Combine(local_path, copyPath);
                if (!Directory.Exists(temp_directory))
                {
                    Directory.CreateDirectory(temp_directory);
                }

                try
                {
                    if (androidDirectoryInfo.ChildFiles != null)
                    {
                        foreach (AndroidFileInfo name in androidDirectoryInfo.ChildFiles)
                        {
                            int resultItem = -1;
                            string timeout = String.Empty;
                            // Size bands: over 1.5 GiB 360 s, over 1 GiB 180 s, from 512 MiB 90 s,
                            // under 6,164,480 bytes 5 s with retries. Sizes in between use the
                            // plain download with no explicit limit.
                            if (name.Size > 1610612736)
                            {
                                resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 360000);
                                timeout = "360s";
                            }
                            else if (1073741824 < name.Size && name.Size <= 1610612736)
                            {
                                resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 180000);
                                timeout = "180s";
                            }
                            else if (name.Size <= 1073741824 && name.Size >= 536870912)
                            {
                                resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 90000);
                                timeout = "90s";
                            }
                            else if (name.Size < 6164480)
                            {
                                // A small file gets up to three more 5-second tries after a
                                // timeout, three seconds apart. Later passes do nothing once a try
                                // succeeds.
                                resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 5000);
                                for (int j = 0; j < 3; j++)
                                {
                                    //Small file pull timeout
                                    if (resultItem == (int)AdbSdkError.AdbSdkError_AdbPullTimeOut)
                                    {
                                        Thread.Sleep(3000);
                                        resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 5000);
                                        logger.Info("AdbPullFileWithTimeOut Small File Failed Value===>" + resultItem + ";try again time:" + j);
                                    }
                                }
                                timeout = "5s";
                            }
                            else
                            {
                                // Sizes from 6,164,480 bytes up to 512 MiB use
                                // AdbDownloadFileFromDevice, and the log notes its limit as
                                // "Default".
                                resultItem = (int)_adbService.AdbDownloadFileFromDevice(name.Name, temp_directory);
                                timeout = "Default";
                            }
                            // A final try with a 30-second limit, for any file whose last result
                            // is still a timeout.
                            if (resultItem == (int)AdbSdkError.AdbSdkError_AdbPullTimeOut)
                            {
                                Thread.Sleep(3000);
                                resultItem = (int)_adbService.AdbPullFileWithTimeOut(name.Name, temp_directory, 30000);
                                logger.Info("AdbPullFileWithTimeOut Small File Failed try again===>" + resultItem);
                            }
                            if (resultItem != (int)AdbSdkError.AdbSdkError_Success)
                            {
                                logger.Info("AdbDownloadFileFromDevice name===>:" + name.Name + ";Size:" + name.Size + ";download value:" + resultItem + ";TimeOut:" + timeout);
                            }
                        }
                    }
                    if (androidDirectoryInfo.ChildDirectories != null)
                    {
                        foreach (AndroidDirectoryInfo android_directory_info in androidDirectoryInfo.ChildDirectories)
                        {
                            // Child results are ignored, so one failed subfolder doesn't stop the
                            // others.
                            PullFilesFromRomateDirectory(android_directory_info, temp_directory);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("PullFilesFromRomateDirectory Exception===>" + ex.ToString(), ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Formats a byte count with the largest unit it reaches, rounded to two decimals: 512
        /// gives "512B", 1536 gives "1.5KB", 1,073,741,824 gives "1GB".
        /// </summary>
        private string CacheFileSizeConverter(long fileSize)
        {
            string size = string.Empty;
            // The bounds are exclusive, so exactly 1024 bytes already shows as "1KB".
            if (fileSize < (1024))
            {
                size = string.Format("{0}B", fileSize);
            }
            else if (fileSize < (1024 * 1024))
            {
                size = string.Format("{0}KB", Math.Round(fileSize / (1024.0), 2));
            }
            else if (fileSize < (1024 * 1024 * 1024))
            {
                size = string.Format("{0}MB", Math.Round(fileSize / (1024 * 1024.0), 2));
            }
            else
            {
                size = string.Format("{0}GB", Math.Round(fileSize / (1024 * 1024 * 1024.0), 2));
            }

            return size;
        }
    }
}
