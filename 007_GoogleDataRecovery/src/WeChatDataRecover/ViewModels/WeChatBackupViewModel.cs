/*
 * Runs a backup of the chat app's data on the phone, then copies the backup file to the PC for
 * decryption and analysis. When the view loads, a one-second timer starts to update ScanProgress.
 * At the same time SatartBackupWeChat runs on a worker task: it launches the manufacturer's backup
 * app and shows a guide dialog bound to BackupThenCommand and CloseWindowCommand. Each
 * BackupThenCommand click looks in the device's backup folders for a recent backup file that has
 * stopped growing and pulls it to the PC. DecryptAndroidWechat then extracts and decrypts the
 * file, analyses each account and navigates on. Failures and device events end in FailedBackup,
 * which stops the timer, deletes this device's cache folder and opens the failure page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;
using WeChatDataRecover.ViewModels;
using TS.UI.Presentations;
using System.IO;
using UltData_Android.Themes.Controls;
using TS.UI.Controls;
using AndroidWeChatDataBackup;
using AndroidProc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppService.Messenger;
using AppService.Message2;
using AppService.Component;
using AppService.Core;
using System.Windows.Controls;
using AppService;
using WhatsAppDataAnalyer;



namespace WeChatDataRecover.ViewModels
{
    /// <summary>
    /// Worker tasks, the timer thread and the UI thread all use this view model. The backup task
    /// writes fields such as IsBackupWeChat, localPath and sizeSource, and the timer reads them.
    /// Dialogs and navigation started from worker code go through Execute.UIThreadBeginInvoke.
    /// </summary>
    public class WeChatBackupViewModel : ViewModelBase
    {
        #region Fileds
        /// <summary>
        /// Number of timer ticks left in which progress rises by 0.1 before the pull starts.
        /// OnActivate sets it to 300. OnDeactivate and each device event set it to 0, which stops
        /// the rise.
        /// </summary>
        private int countTimes = 0;
        /// <summary>
        /// Set by the first BackupThenCommand click that gets past the app relaunch, so a later
        /// click returns early while the search or pull runs. It is reset when no backup file is
        /// found or an exception is caught, so the user can try again.
        /// </summary>
        bool moreClick = false;
        string GASize = string.Empty;
        /// <summary>
        /// Guide dialog shown once by SatartBackupWeChat. DialogClose closes it, and closes the
        /// second dialog only while this one is non-null.
        /// </summary>
        WeChatGuideDialog wechatDialog = null;
        /// <summary>
        /// Guide dialog that CloseWindowCommand opens again when the user chooses not to stop.
        /// </summary>
        WeChatGuideDialog wechatDialog2 = null;
        /// <summary>
        /// Device folder last searched for the backup file. DecryptAndroidWechat receives it and
        /// checks it for "backupFiles1" to detect an encrypted backup.
        /// </summary>
        string backupPath = string.Empty;
        /// <summary>
        /// Start time of the backup as text. It is read from the device, or taken from the PC clock
        /// at minute precision if that read fails. Backup files older than this time are ignored.
        /// </summary>
        string backupTime = string.Empty;
        /// <summary>
        /// Manufacturer key, one of two lowercase strings, set by SatartBackupWeChat.
        /// BackupThenCommand uses it to choose the app to relaunch, the folders to search and the
        /// backup type.
        /// </summary>
        string factureStr = string.Empty;
        /// <summary>
        /// PC path the backup file is pulled to. The timer reads this file's growing length to
        /// compute progress.
        /// </summary>
        String localPath = string.Empty;
        /// <summary>
        /// Size in bytes of the chosen backup file as listed on the device. The timer divides by it
        /// for progress, and the free-space check and the pull timeout are based on it.
        /// </summary>
        Int64 sizeSource = 0;
        /// <summary>
        /// Set to true when a backup file is accepted, when an exception ends the command, or when
        /// the device goes away. CloseWindowCommand then returns without asking.
        /// </summary>
        Boolean isCloseNoDialog = false;
        /// <summary>
        /// Elapsed fires on a thread-pool thread. FailedBackup, CloseWindowCommand and the end of
        /// DecryptAndroidWechat stop the timer, close it and set it to null. OnViewLoaded creates a
        /// new one only when it is null.
        /// </summary>
        private System.Timers.Timer ChatTimerProgress;
        /// <summary>
        /// Text "manufacturer/model" appended to every failure report label, e.g. "2/" followed by
        /// this value when the pull fails.
        /// </summary>
        string deviceModelStr = string.Empty;
        #endregion
        #region Properties
        /// <summary>
        /// Display text "manufacturer(model)", filled in by OnActivate when a current device
        /// exists.
        /// </summary>
        private string deviceNameStr = string.Empty;
        public string DeviceNameStr
        {
            get { return deviceNameStr; }
            set
            {
                deviceNameStr = value;
                NotifyOfPropertyChange("DeviceNameStr");
            }
        }

        /// <summary>
        /// Progress percentage bound to the view. Only the timer and the lifecycle resets write it,
        /// and the timer rounds it to two decimals.
        /// </summary>
        double scanProgress = 0;
        public double ScanProgress
        {
            get { return scanProgress; }
            set
            {
                scanProgress = value;
                NotifyOfPropertyChange("ScanProgress");
            }
        }

        /// <summary>
        /// Three states: null after OnActivate, false once SatartBackupWeChat starts, and true once
        /// a backup file has been found and the pull begins. On true the timer stops the slow rise
        /// and follows the file size. Device events stop the running adb command only when it is
        /// true.
        /// </summary>
        private bool? isBackupWeChat = null;
        public bool? IsBackupWeChat
        {
            get { return isBackupWeChat; }
            set
            {
                isBackupWeChat = value;
                NotifyOfPropertyChange("IsBackupWeChat");
            }
        }

        /// <summary>
        /// Set to false when the pull starts and to true after analysis ends or no account is
        /// found. While IsBackupWeChat is also true, the timer then holds progress at 99.99.
        /// </summary>
        private bool? isLoadingWeChat = null;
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
        /// Bound to the guide dialog's BackupFinish property. It is set false when a click finds no
        /// finished backup, and true on activation or when a file is accepted.
        /// </summary>
        private bool isFinishBackup = false;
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
        #endregion

        #region Constructor

        #endregion

        #region Extended methods
        /// <summary>
        /// Resets per-run state. The timer and the backup task are started in OnViewLoaded, not
        /// here.
        /// </summary>
        public override void OnActivate()
        {
            moreClick = false;
            isCloseNoDialog = false;
            IsFinishBackup = true;
            IsLoadingWeChat = null;
            IsBackupWeChat = null;
            ScanProgress = 0;
            // 300 ticks of +0.1 each bring progress to 30.0 after five minutes. This equals the
            // 30-point base used by the pull formula in the timer.
            countTimes = 300;
            base.OnActivate();

            // Device details are read only when a current device exists; otherwise the name fields
            // keep their previous values.
            if (rc != null && rc.CurrentDevice != null)
            {
                DeviceBaseInfo currentDevice = rc.CurrentDevice;
                DeviceNameStr = currentDevice.Manufacture + "(" + currentDevice.Model + ")";
                // Slash-separated form used in report labels; manufacturer "M" and model "X" give
                // "M/X".
                deviceModelStr = currentDevice.Manufacture + "/" + currentDevice.Model;

                if (currentDevice != null)
                {
                    logger.Info(currentDevice.Status.ToString());
                    logger.Info(currentDevice.Serial);
                    logger.Info(currentDevice.Model);
                    logger.Info(currentDevice.Manufacture);
                    logger.Info(currentDevice.OSVersion);
                    logger.Info(currentDevice.Name);
                }
            }
        }

        /// <summary>
        /// Starts the progress timer and the backup when the view loads.
        /// </summary>
        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            if (ChatTimerProgress == null)
            {
                ChatTimerProgress = new System.Timers.Timer(1000);
            }
            // Removing the handler before adding it keeps a single subscription when the view
            // loads again while the same timer is still alive.
            ChatTimerProgress.Elapsed -= new ElapsedEventHandler(ChatTimerProgress_Elapsed);
            ChatTimerProgress.Elapsed += new ElapsedEventHandler(ChatTimerProgress_Elapsed);
            ChatTimerProgress.Enabled = true;
            ChatTimerProgress.Start();
            // Sends false on CommonMessageType.HomeEnableMessage before the backup starts.
            Messenger.Default.Send<bool>(false, CommonMessageType.HomeEnableMessage);
            // The backup makes adb calls to the device that can take a long time, so it runs on a
            // worker task rather than the UI thread.
            Task.Factory.StartNew(() =>
                {
                    SatartBackupWeChat();
                });
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// The lock is static, so ticks from all instances of this view model run one at a time,
        /// and an overlapping Elapsed call waits for the previous one.
        /// </summary>
        static readonly object _timerLocker = new object();
        /// <summary>
        /// Progress runs through phases on each one-second tick. Before the pull it rises 0.1 per
        /// tick. During the pull it follows the pulled file's length. Near the end it rises 0.01
        /// per tick. After analysis it stays fixed.
        /// </summary>
        private void ChatTimerProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLocker)
            {

                // Rise before the pull: with countTimes at 300, progress goes from 0 to 30.0 in
                // 300 ticks and then stays there until the pull begins.
                if (IsBackupWeChat != true && countTimes > 0)
                {
                    ScanProgress = Math.Round(ScanProgress + 0.1, 2);
                    countTimes--;
                }
                if (IsBackupWeChat == true && ScanProgress < 98)
                {
                    if (File.Exists(localPath))
                    {
                        FileInfo fileInfo = new FileInfo(localPath);
                        double localValueSize = Convert.ToDouble(fileInfo.Length);
                        double valueSize = Convert.ToDouble(sizeSource);
                        // Ratio of bytes already on the PC to the size listed on the device.
                        // sizeSource is assigned before IsBackupWeChat turns true.
                        double valueP = localValueSize / valueSize;
                        // Maps the ratio onto the range 30 to 98.01. A quarter pulled gives 0.25 ×
                        // 68.01 + 30 = 47.0025, stored as 47.0. A complete file gives 98.01, so
                        // the next tick moves to the branch below.
                        ScanProgress = Math.Round(((valueP * 68.01) + 30), 2);
                    }
                }
                // From 98 on, the file ratio is no longer used, so progress cannot drop back. It
                // rises 0.01 per tick and stops at 99.99; from 98.01 that takes 198 ticks.
                if (IsBackupWeChat == true && ScanProgress >= 98)
                {
                    if (ScanProgress < 99.99)
                    {
                        ScanProgress = Math.Round(ScanProgress + 0.01, 2);
                    }
                }
                // Analysis is done: progress is held at 99.99 rather than 100.
                if (IsBackupWeChat == true && isLoadingWeChat == true)
                {
                    ScanProgress = 99.99;
                }

            }
        }

        /// <summary>
        /// Zeroing countTimes stops the early rise. The timer itself keeps running until
        /// FailedBackup, CloseWindowCommand or the end of analysis stops it.
        /// </summary>
        public override void OnDeactivate()
        {
            ScanProgress = 0;
            countTimes = 0;
            base.OnDeactivate();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Launches the first manufacturer's built-in backup app and returns the adb result as an
        /// int; callers treat 0 as success.
        /// </summary>
        private int StartBackupMiniApp()
        {
            string miuiVersion = string.Empty;
            // A failed read is only logged. If miuiVersion stays empty, TryParse fails and the
            // older activity is chosen.
            AdbSdkError asErr = _adbService.AdbGetMiuiVersion(ref miuiVersion);
            if (asErr != 0)
            {
                logger.Error(string.Format("get MiuiVersion fail return {0}", asErr));
            }
            logger.Info("get MiuiVersion is  " + miuiVersion);
            Version ip = null;
            int res = -1;
            Version s1_Version = new Version(12, 5, 3, 0);
            if (Version.TryParse(miuiVersion, out ip) && ip > s1_Version)
            {
                res = (int)_adbService.AdbStartApp("com.miui.backup/com.miui.backup.local.LocalHomeActivity", null);
            }
            else
            {
                res = (int)_adbService.AdbStartApp("com.miui.backup/.BackupActivity", null);
            }
            return res;
        }

        /// <summary>
        /// Gets the device's backup app ready. On failure it reports and calls FailedBackup;
        /// otherwise it records the start time and shows the guide dialog. Runs on the worker task
        /// started by OnViewLoaded.
        /// </summary>
        private void SatartBackupWeChat()
        {
            Boolean scanFailed = false;            
            // Moves IsBackupWeChat from null to false. The timer keeps its slow rise until
            // BackupThenCommand sets it to true.
            IsBackupWeChat = false;
            // Label sent in the failure report. It stays "null" unless an adb call supplies an
            // error code.
            string backupCode = "null";
            
            // Only two manufacturers are supported, matched case-insensitively through ToLower.
            // Any other manufacturer goes to the failure branch.
            if (rc.CurrentDevice.Manufacture.ToLower() == "xiaomi")            
            {
                factureStr = "xiaomi";
                backupCode = StartBackupMiniApp().ToString();

            }
            else if (rc.CurrentDevice.Manufacture.ToLower() == "huawei")
            {
                factureStr = "huawei";
                //执行命令判断是否安装瓶安装应用
                string apkDestPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "com.huawei.KoBackup_8.0.1.301_OVE-80001301_minAPI14.apk");
                bool isExistApk = false;

                // Checks whether the second manufacturer's backup app is installed. The returned
                // code is only logged; isExistApk decides which path runs.
                int result = (int)_adbService.AdbCheckPackageApkExist("com.huawei.KoBackup", ref isExistApk);
                logger.Info("WeChatBackup AdbCheckPackageApkExist result===>" + result.ToString());
                // If it is installed, its version is compared with the bundled package's version.
                // Equal: it is used as it is. Newer: it is uninstalled first. Older: resUn stays
                // 0, so the bundled package is installed over it.
                if (isExistApk == true)
                {
                    string versionName = "1.0.0";
                    int iv = (int)_adbService.AdbGetAppVersion("com.huawei.KoBackup", ref versionName);
                    logger.Info("AdbGetAppVersion com.huawei.KoBackup result===>" + iv.ToString());

                    Version ver_exist = new Version("8.0.1.301");
                    Version ver_phone = new Version(versionName);



                    if (ver_phone != ver_exist)
                    {
                        int resUn = 0;

                        if (ver_phone > ver_exist)
                        {
                            resUn = (int)_adbService.AdbUninstallAppFromDevice("com.huawei.KoBackup", false);
                        }
                        // resUn is 0 either after a successful uninstall or when no uninstall was
                        // needed.
                        if (resUn == 0)
                        {
                            // Waits two seconds between the uninstall and the install.
                            Thread.Sleep(2000);
                            _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppInstall", "HUAWEI");
                            int resNi = (int)_adbService.AdbInstallAppFromPC(apkDestPath);
                            if (resNi != 0)
                            {
                                scanFailed = true;
                                logger.Info("Exist App AdbInstallAppFromPC com.huawei.KoBackup resNi===>" + resNi.ToString());
                            }
                            else
                            {
                                _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppSuccess", "HUAWEI");
                            }
                        }
                        else
                        {
                            scanFailed = true;
                            backupCode = resUn.ToString();
                            logger.Info("AdbUninstallAppFromDevice com.huawei.KoBackup resUn===>" + resUn.ToString());
                        }
                    }
                }
                else
                {
                    // Not installed: the bundled package in the application folder is installed.
                    _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppInstall", "HUAWEI");
                    int resNi = (int)_adbService.AdbInstallAppFromPC(apkDestPath);
                    if (resNi != 0)
                    {
                        scanFailed = true;
                        backupCode = resNi.ToString();
                        logger.Info("AdbInstallAppFromPC com.huawei.KoBackup resNi App is Not exist===>" + resNi.ToString());
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "BackupAppSuccess", "HUAWEI");
                    }
                }

                // The backup app is launched only if installation did not fail; otherwise control
                // goes to the failure branch below.
                if (!scanFailed)
                {
                    int res1 = (int)_adbService.AdbStartApp("com.huawei.KoBackup/.InitializeActivity", null);
                    logger.Info("AdbStartApp Huawei res===>" + res1.ToString());
                }
                //启动app
            }
            else
            {
                scanFailed = true;
                logger.Info("Device is not xiaomi and huawei===>" + rc.CurrentDevice.Manufacture);
            }

            // Label "0/" plus the model marks a failure before the guide dialog. Later stages use
            // "1/" (low disk), "2/" (pull), "3/" (extract), "4/" (device events) and "5/"
            // (decrypt).
            if (scanFailed)
            {
                _gAManager.AsynSendGAReport("UseWC", "BackupFail", "0/" + deviceModelStr);

                FailedBackup();
                SendGaWhenWeChatRecoveryScanFailed(backupCode, rc.CurrentDevice);

            }
            else
            {
                // The start time is taken from the device when possible. If that fails, the PC's
                // local time at minute precision is used.
                int result = (int)_adbService.AdbGetDeviceCurrentTime(ref backupTime);
                if (result != 0)
                {
                    backupTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    logger.Info("AdbGetDeviceCurrentTime result ====>" + result.ToString());
                }

                // Dialogs must be created on the UI thread, and this method runs on a worker task.
                Execute.UIThreadBeginInvoke(new Action(() =>
                {
                    // Creates at most one guide dialog; a later call while it is still referenced
                    // shows no second one.
                    if (wechatDialog == null)
                    {
                        wechatDialog = new WeChatGuideDialog(factureStr);
                        wechatDialog.DataContext = this;
                        // With this view model as DataContext, the dialog's buttons run
                        // BackupThenCommand and CloseWindowCommand, and its finish state follows
                        // IsFinishBackup.
                        wechatDialog.SetBinding(WeChatGuideDialog.BackupThenCommandProperty, "BackupThenCommand");
                        wechatDialog.SetBinding(WeChatGuideDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                        wechatDialog.SetBinding(WeChatGuideDialog.BackupFinishProperty, "IsFinishBackup");
                        wechatDialog.Owner = Application.Current.MainWindow;
                        wechatDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        WindowManager.ShowDialog(wechatDialog);
                    }
                }
                ));
            }
        }

        /// <summary>
        /// Each get returns a new RelayCommand. The work runs on a new task, so the dialog stays
        /// responsive while the device is searched and the file pulled.
        /// </summary>
        public RelayCommand BackupThenCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Every click relaunches the backup app first, even a repeated click
                            // that then returns at the moreClick check.
                            if (factureStr == "xiaomi")
                            {
                                int res = StartBackupMiniApp();
                            }
                            else if (factureStr == "huawei")
                            {
                                int res = (int)_adbService.AdbStartApp("com.huawei.KoBackup/.InitializeActivity", null);
                            }
                            // Only the first click past this point searches; later clicks stop
                            // here until moreClick is reset.
                            if (moreClick)
                            {
                                return;
                            }
                            moreClick = true;
                            string backupSource = string.Empty;

                            // Primary backup folder for each manufacturer.
                            if (factureStr == "huawei")
                            {
                                backupPath = "/sdcard/Huawei/Backup/backupFiles";
                            }
                            else if (factureStr == "xiaomi")
                            {
                                backupPath = "/sdcard/MIUI/backup/AllBackup";
                            }

                            AndroidDirectoryInfo androidDirectoryInfo = null;

                            int result = (int)_adbService.AdbGetTargetDirectoryInfo(backupPath, false, true, out androidDirectoryInfo);
                            // For the second manufacturer, if the primary folder gives no listing,
                            // the other folder is tried.
                            if (factureStr == "huawei" && androidDirectoryInfo == null)
                            {
                                backupPath = "/sdcard/HuaweiBackup/backupFiles";
                                result = (int)_adbService.AdbGetTargetDirectoryInfo(backupPath, false, true, out androidDirectoryInfo);
                                logger.Info("AdbGetTargetDirectoryInfo androidDirectoryInfo value:" + result);
                            }

                            // A child file qualifies if three things hold: its name contains the
                            // chat app's package name, its time is not before the start, and its
                            // size on the device has stopped growing. Each qualifying file
                            // replaces the earlier choice, so the last one in listing order wins.
                            if (androidDirectoryInfo != null && androidDirectoryInfo.ChildFiles != null)
                            {

                                foreach (AndroidFileInfo childFiles in androidDirectoryInfo.ChildFiles)
                                {
                                    if (childFiles.Name.Contains("com.tencent.mm"))
                                    {
                                        // Both times are parsed with DateTime.Parse under the
                                        // current culture.
                                        DateTime dtNow = DateTime.Parse(backupTime);
                                        DateTime dtFile = DateTime.Parse(childFiles.Time);
                                        // The second condition accepts a file stamped in the same
                                        // minute as the start even if it compares earlier, e.g.
                                        // start 10:30:20 and file 10:30:00.
                                        if(DateTime.Compare(dtFile, dtNow) >= 0 || (dtNow.Minute == dtFile.Minute && dtNow.Hour == dtFile.Hour && dtNow.Year == dtFile.Year && dtNow.Month == dtFile.Month && dtNow.Day == dtFile.Day))
                                        {
                                            logger.Info("dtNow time==>" + dtNow.ToString() + ";dtFile time===>" + dtFile.ToString());
                                            logger.Info("DirectoryInfo.Name====>" + childFiles.Name);
                                            // Waiting two seconds before reading the size again
                                            // lets a file that is still being written show that it
                                            // has grown.
                                            Thread.Sleep(2000);
                                            string value = childFiles.Size.ToString();
                                            // value starts as the listed size, so if the call
                                            // leaves it unchanged, the comparison below still
                                            // passes.
                                            _adbService.AdbGetTargetFileSize(childFiles.Name, ref value);
                                            // A current size at or below the listed size counts as
                                            // a finished file. A larger size means the file is
                                            // still growing, and it is skipped on this click.
                                            if (Convert.ToInt64(value) <= childFiles.Size)
                                            {
                                                backupSource = childFiles.Name;
                                                sizeSource = childFiles.Size;
                                                IsFinishBackup = true;
                                                isCloseNoDialog = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // Second manufacturer only: if nothing qualified, the backupFiles1
                            // folders are searched the same way, but the time must be strictly
                            // later, there is no same-minute allowance and there is no two-second
                            // wait.
                            if (string.IsNullOrEmpty(backupSource) && factureStr == "huawei")
                            {
                                logger.Info("backupSource is null===>");
                                backupPath = "/sdcard/Huawei/Backup/backupFiles1";

                                AndroidDirectoryInfo androidDirectoryInfo1 = null;

                                result = (int)_adbService.AdbGetTargetDirectoryInfo(backupPath, false, true, out androidDirectoryInfo1);
                                if (factureStr == "huawei" && androidDirectoryInfo1 == null)
                                {
                                    backupPath = "/sdcard/HuaweiBackup/backupFiles1";
                                    result = (int)_adbService.AdbGetTargetDirectoryInfo(backupPath, false, true, out androidDirectoryInfo1);
                                }
                                if (androidDirectoryInfo1 != null && androidDirectoryInfo1.ChildFiles != null)
                                {

                                    foreach (AndroidFileInfo childFiles in androidDirectoryInfo1.ChildFiles)
                                    {
                                        if (childFiles.Name.Contains("com.tencent.mm"))
                                        {
                                            DateTime dtNow = DateTime.Parse(backupTime);
                                            DateTime dtFile = DateTime.Parse(childFiles.Time);
                                            if (DateTime.Compare(dtFile, dtNow) > 0 )
                                            {
                                                logger.Info("backupFiles1 DirectoryInfo.Name====>" + childFiles.Name);
                                                string value1 = childFiles.Size.ToString();
                                                _adbService.AdbGetTargetFileSize(childFiles.Name, ref value1);
                                                if (Convert.ToInt64(value1) <= childFiles.Size)
                                                {
                                                    backupSource = childFiles.Name;
                                                    sizeSource = childFiles.Size;
                                                    IsFinishBackup = true;
                                                    isCloseNoDialog = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Nothing found: IsFinishBackup goes false and moreClick is reset, so
                            // another click searches again.
                            if (string.IsNullOrEmpty(backupSource))
                            {
                                logger.Info("backup is not finished backupPath ===>" + backupPath);
                                IsFinishBackup = false;
                                moreClick = false;
                                return;
                            }
                            else
                            {
                                logger.Info("backup finished backupSource ===>" + backupSource);
                                // The guide dialogs close as soon as a file is chosen; the rest of
                                // this block pulls and analyses it.
                                DialogClose();
                                {
                                    // From here the timer computes progress from the size of the
                                    // pulled file.
                                    IsBackupWeChat = true;
                                    _gAManager.AsynSendGAReport("WeChatRecovery", "DataSave", "");

                                    IsLoadingWeChat = false;

                                    long cacheAvailable = DiskHelper.GetSpecifyDirectoryFreeSpace(SavePathHelper.TempWeChatPath);
                                    // The temp drive needs sizeSource plus a margin of 1024 ×
                                    // 12040 = 12,328,960 bytes free. With 1,000,000,000 bytes
                                    // free, any backup over 987,671,040 bytes is refused with a
                                    // message and the "1/" failure.
                                    if (sizeSource > cacheAvailable - 1024 * 12040)
                                    {
                                        Execute.UIThreadBeginInvoke(new Action(() =>
                                        {
                                            string strMsg = string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(SavePathHelper.TempWeChatPath));
                                            TS.UI.Controls.MessageBoxResult resMsg = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(strMsg, "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                                            // OK or a dismissed dialog (None) both lead to
                                            // FailedBackup. The command task has already returned
                                            // by then.
                                            if (resMsg == TS.UI.Controls.MessageBoxResult.OK || resMsg == TS.UI.Controls.MessageBoxResult.None)
                                            {
                                                _gAManager.AsynSendGAReport("UseWC", "BackupFail", "1/" + deviceModelStr);
                                                FailedBackup();
                                            }
                                        }));


                                        return;
                                    }

                                    // A newly created temp root is marked hidden; an existing one
                                    // keeps its attributes.
                                    if (!Directory.Exists(SavePathHelper.TempWeChatPath))
                                    {
                                        Directory.CreateDirectory(SavePathHelper.TempWeChatPath);
                                        File.SetAttributes(SavePathHelper.TempWeChatPath, FileAttributes.Hidden);
                                    }

                                    // Per-device folder under the temp root, named by
                                    // SavePathHelper.deviceSeril. FailedBackup deletes this same
                                    // folder.
                                    string tmpPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);

                                    try
                                    {
                                        if (!Directory.Exists(tmpPath))
                                        {
                                            Directory.CreateDirectory(tmpPath);
                                        }
                                    }
                                    catch (DirectoryNotFoundException ex)
                                    {
                                        logger.Error("WeChat CreateDirectory TempCachePath Failed====>" + ex.ToString());
                                    }


                                    // The local file name and the backup type depend on the
                                    // manufacturer. The type is passed to the extractor as an int.
                                    BuackupType buackupType = BuackupType.HUAWEI;
                                    if (factureStr == "huawei")
                                    {
                                        localPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "com.tencent.mm.db");
                                        buackupType = BuackupType.HUAWEI;
                                    }
                                    else
                                    {
                                        localPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, @"(com.tencent.mm).bak");
                                        buackupType = BuackupType.XIAOMI;
                                    }

                                    // The pull's limit grows with the backup size, as for the chat
                                    // files below: above 1.5 GiB 360 s, above 1 GiB 180 s, from
                                    // 0.5 GiB 90 s, else 60 s. Any non-zero result ends the
                                    // step. If the device is already gone, the disconnect handler
                                    // has handled the failure, so nothing is reported here.
                                    int resP = (int)_adbService.AdbPullFileWithTimeOut(backupSource, localPath, sizeSource > 1024L * 1024L * 1024L + 536870912L ? 360000u : sizeSource > 1024L * 1024L * 1024L ? 180000u : sizeSource >= 1024L * 1024L * 1024L / 2 ? 90000u : 60000u);
                                    if (resP != 0)
                                    {
                                        logger.Info("AdbPullFileWithTimeOut Chat Backup result===>" + resP.ToString());
                                        Thread.Sleep(1500);
                                        if (rc.CurrentDevice != null)
                                        {
                                            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "2/" + deviceModelStr);
                                            SendGaWhenWeChatRecoveryScanFailed(resP.ToString(), rc.CurrentDevice);
                                            FailedBackup();
                                        }
                                        return;
                                    }
                                    // Reports the backup size in readable form, e.g. 3,221,225,472
                                    // bytes as "3GB".
                                    string cmd = CacheFileSizeConverter(sizeSource);
                                    _gAManager.AsynSendGAReport("WeChatRecovery", "DataSaveSueccess", cmd);

                                    // Decryption output goes into a ChatData folder under the
                                    // per-device folder.
                                    string decryptPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, "ChatData");
                                    if (!Directory.Exists(decryptPath))
                                    {
                                        Directory.CreateDirectory(decryptPath);
                                    }

                                    Boolean res = System.IO.File.Exists(backupSource);
                                    if (res)
                                    {
                                        logger.Info(backupSource + "===> is exist");
                                    }
                                    Boolean resDecrypt = System.IO.Directory.Exists(decryptPath);
                                    if (resDecrypt)
                                    {
                                        logger.Info(decryptPath + "===> is exist");
                                    }
                                    // Runs synchronously on this task. It navigates on or calls
                                    // FailedBackup itself.
                                    DecryptAndroidWechat(localPath, decryptPath, buackupType, backupPath);

                                    // Set after DecryptAndroidWechat returns, whether it succeeded
                                    // or failed.
                                    IsLoadingWeChat = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception during the search or pull resets moreClick, turns off
                            // the close prompt, closes the dialogs and opens the failure page.
                            logger.Error("Command start backup finish====>" + ex.ToString());
                            moreClick = false;
                            isCloseNoDialog = true;
                            DialogClose();
                            FailedBackup();
                        }
                    });
                }
                );
            }
        }

        /// <summary>
        /// Close button of the guide dialogs. Does nothing once a backup was accepted or the device
        /// went away; otherwise asks whether to stop.
        /// </summary>
        public RelayCommand CloseWindowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {

                    if (isCloseNoDialog == true)
                    {
                        return;
                    }
                    TS.UI.Controls.MessageBoxResult resultMsg = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_backup_stop_chat_data"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (resultMsg == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        // Confirmed: the dialogs close, the timer is stopped and released, and the
                        // view navigates back to the start view.
                        DialogClose();
                        // isCloseNoDialog is checked again because a click or a device event may
                        // have set it while the question was open.
                        if (isCloseNoDialog == true)
                        {
                            return;
                        }
                        if (ChatTimerProgress != null)
                        {
                            ChatTimerProgress.Stop();
                            ChatTimerProgress.Close();
                            ChatTimerProgress = null;
                        }
                        Execute.UIThreadBeginInvoke(new Action(() =>
                        {
                            NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", _view.NavigationFrame);
                        }));

                    }
                    else
                    {
                        // Same check again before the dialog is reopened, for the same reason.
                        if (isCloseNoDialog == true)
                        {
                            return;
                        }
                        // Declined: a second guide dialog, stored in wechatDialog2, is shown with
                        // the same bindings as the first.
                        Execute.UIThreadBeginInvoke(new Action(() =>
                            {
                                wechatDialog2 = new WeChatGuideDialog(factureStr);
                                wechatDialog2.DataContext = this;
                                wechatDialog2.SetBinding(WeChatGuideDialog.BackupThenCommandProperty, "BackupThenCommand");
                                wechatDialog2.SetBinding(WeChatGuideDialog.CloseWindowCommandProperty, "CloseWindowCommand");
                                wechatDialog2.SetBinding(WeChatGuideDialog.BackupFinishProperty, "IsFinishBackup");
                                wechatDialog2.Owner = Application.Current.MainWindow;
                                wechatDialog2.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(wechatDialog2);
                            }));
                    }
                });
            }
        }


        /// <summary>
        /// 备份失败，清理缓存并跳转到失败页面
        /// </summary>
        private void FailedBackup()
        {
            // Stopping and nulling the timer first keeps progress from changing behind the failure
            // page.
            if (ChatTimerProgress != null)
            {
                ChatTimerProgress.Stop();
                ChatTimerProgress.Close();
                ChatTimerProgress = null;
            }
            // Only this device's folder under the temp root is deleted.
            string temSaveString = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril);
            SavePathHelper.DelectCacheFile(temSaveString);
            // Navigation goes to the UI thread because this method is called from worker tasks and
            // device events.
            Execute.UIThreadBeginInvoke(new Action(() =>
            {
                NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatBackupFailedView.xaml", _view.NavigationFrame);
            }));
        }

        /// <summary>
        /// Android微信扫描失败
        /// </summary>
        private void SendGaWhenWeChatRecoveryScanFailed(string code, DeviceBaseInfo device)
        {
            // The label is the code, followed by the device's manufacturer, model, OS version, Vid
            // and Pid when a device is known; with a null device only the code is sent.
            string score = code;
            if (device != null)
            {
                score += "/" + device.Manufacture + "/" + device.Model + "/" + device.OSVersion + "/" + device.Vid + "/" + device.Pid;
            }
            _gAManager.AsynSendGAReport("WeChatRecovery", "ScanFailed", score);
        }

        /// <summary>
        /// 关闭引导界面
        /// </summary>
        private void DialogClose()
        {
            // Runs later on the UI thread, so callers continue before the dialogs are actually
            // closed.
            Execute.UIThreadBeginInvoke(new Action(() =>
            {
                if (wechatDialog != null)
                {
                    wechatDialog.Close();
                    wechatDialog = null;
                    // The second dialog is closed only inside this check, that is, only while the
                    // first dialog is still referenced.
                    if (wechatDialog2 != null)
                    {
                        wechatDialog2.Close();
                        wechatDialog2 = null;
                    }
                }
            }));
        }
        /// <summary>
        /// 解密微信
        /// </summary>
        private void DecryptAndroidWechat(string backupFile, string decryptPath, BuackupType backupType, string huaweiBackupPath)
        {
            // Extracts the pulled backup into decryptPath, decrypts the chat database for each
            // account found, scans it for deleted records, then writes one analysis JSON and one
            // result folder per account before opening the results view. Extraction and decryption
            // failures and exceptions end in FailedBackup; analysis errors for one account are
            // only logged.
            try
            {
                logger.Info("start DecryptAndroidWechat data===>");
                // The extractor object is created once and reused on later runs.
                if (_weChatClass == null)
                {
                    _weChatClass = new AndroidWeChatClass();
                }

                //解压安卓的文件路径
                _weChatClass.InitDomesticAndroidBackupExtract();
                int resultUn = _weChatClass.ExtractDomesticAndroidBackupFiles((int)backupType, 1, backupFile, decryptPath);
                // On success the backup is reported as unencrypted and decryption begins.
                if (resultUn == 0)
                {
                    _gAManager.AsynSendGAReport("UseWC", "BackupEncryption", "Unencrypted");

                    logger.Info("start ExtractDomesticAndroidBackupFiles success===>");

                    //初始化 解密
                    _weChatClass.InitAndroidWechatDecrypt();
                    string weChatUin = string.Empty;
                    bool b_over = false;
                    //存储分析包所用到的路径
                    SavePathHelper.outJsonList.Clear();
                    // The shared path lists are cleared before new accounts are added, so results
                    // from an earlier run do not mix in.
                    SavePathHelper.saveBasePathInfo.Clear();
                    string phoneSoftVersion = "1";
                    // b_over is true when the phone software's major version is 10 or higher.
                    // "10.1.0" gives 10, so true. "9.1" gives 9, so false. A one-character value
                    // such as "9" is used whole. If the version cannot be read, b_over stays
                    // false.
                    int iRes2 = (int)_adbService.AdbGetPhoneSoftVersion(ref phoneSoftVersion);
                    if (iRes2 == 0)
                    {
                        string valueS = string.Empty;
                        if (phoneSoftVersion.Length > 1)
                        {
                            string[] arryS = phoneSoftVersion.Split('.');
                            valueS = arryS[0];
                        }
                        else
                        {
                            valueS = phoneSoftVersion;
                        }
                        // Convert.ToInt32 throws on a non-numeric major part; the outer catch then
                        // sends the run to FailedBackup.
                        int Value = Convert.ToInt32(valueS);
                        if (Value >= 10)
                        {
                            b_over = true;
                        }
                        else
                        {
                            b_over = false;
                        }
                    }
                    logger.Info("start DecryptAndroidWechatDB Data===>");
                    // On success weChatUin lists the accounts as "uin,md5" pairs separated by ';'.
                    int resultnDb = _weChatClass.DecryptAndroidWechatDB((int)backupType, b_over, decryptPath, decryptPath, ref weChatUin);
                    if (resultnDb == 0)
                    {
                        // No account found: the run still opens the results view instead of the
                        // failure page.
                        if (string.IsNullOrEmpty(weChatUin))
                        {
                            logger.Info("DecryptAndroidWechatDB weChatUin is Null===>");
                            IsLoadingWeChat = true;
                            ChatTimerProgress.Stop();
                            ChatTimerProgress.Close();
                            ChatTimerProgress = null;
                            Execute.UIThreadBeginInvoke(new Action(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatShowView.xaml", _view.NavigationFrame);
                            }));
                            return;
                        }
                        logger.Info("start AnalyzeDataBase Data===>");
                        // For example, "111,aaa;222,bbb" gives two loop passes: uin "111" with
                        // result folder index 0, then uin "222" with index 1.
                        string[] id_list = weChatUin.Split(';');
                        List<string> filesUinList = new List<string>();
                        // Each index writes its own ChatTemp folder, JSON file and output folder,
                        // so accounts do not overwrite each other.
                        for (int index = 0; index < id_list.Count(); index++)
                        {
                            SaveDevicePathInfo saveDevicePathInfo = new SaveDevicePathInfo();
                            string[] deivceList = id_list[index].Split(',');
                            //存储UiN值
                            filesUinList.Add(deivceList[0]);
                            //设置保存对象
                            saveDevicePathInfo.DeviceKey = SavePathHelper.deviceSeril;
                            saveDevicePathInfo.DeviceUni = deivceList[0];
                            saveDevicePathInfo.DeviceMd5 = deivceList[1];

                            //添加数据到保存集合
                            SavePathHelper.saveUniList.Add(deivceList[0]);
                            SavePathHelper.saveMd5List.Add(deivceList[1]);

                            //获取json保存路劲
                            string config_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
                            //outPath.json文件存储路径
                            string json_config_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outPath.json");
                            // The result code is only written to the console below.
                            int result = _weChatClass.InitAndroidDBAnalysis(config_path);

                            // 擦除恢复
                            {
                                string logPath_F = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");

                                // Deleted-record scan, run through the sqlite service from
                                // DataAnalyerManager.
                                var service = DataAnalyerManager.ManagerInstance().GetSqlite();
                                service.InitSqlite(ref logPath_F, ref config_path);
                                // Removing the handlers before adding them keeps a single handler
                                // per event if the manager returns the same service again for the
                                // next account or run.
                                service.TSSqliteCompleteEvent -= TSSqliteCompleteEventHandlerCall;
                                service.TSSqliteFailedEvent -= TSSqliteFailedEventHandlerCall;

                                service.TSSqliteCompleteEvent += TSSqliteCompleteEventHandlerCall;
                                service.TSSqliteFailedEvent += TSSqliteFailedEventHandlerCall;
                                string strTempDelected = Path.Combine(decryptPath, filesUinList[index], "ChatTemp");
                                if (!Directory.Exists(strTempDelected))
                                {
                                    Directory.CreateDirectory(strTempDelected);
                                }

                                {
                                    // One ScanParam per account. The source is
                                    // EnMicroMsg_decrypt.db in the account's folder, the range is
                                    // deleted records only, and the output is deleted_Chat.db in
                                    // ChatTemp.
                                    List<ScanParam> paramList = new List<ScanParam>();
                                    ScanParam param = null;
                                    {
                                        string strDBName = "Chat.db";
                                        param = new ScanParam();
                                        param.system_type = WADA_SYSTEM_TYPE.WADA_SYSTEM_ANDROID;
                                        param.data_type = WADA_DATA_TYPE.WADA_DATA_IM;
                                        param.system_version = 13;
                                        param.temp_folder = strTempDelected;

                                        string strSrcDBFile = Path.Combine(decryptPath, filesUinList[index], "EnMicroMsg_decrypt.db");
                                        param.source_db_path = strSrcDBFile;
                                        param.scan_range = WADA_SCAN_RANGE.WADA_SCAN_RANGE_DELETED;
                                        param.dest_db_path = Path.Combine(strTempDelected, String.Format("deleted_{0}", strDBName));
                                        paramList.Add(param);
                                    }

                                    // The return code is only logged. Below, whether
                                    // deleted_Chat.db exists decides if it is used.
                                    int ret = service.ScanMethod(ref paramList);
                                    logger.Info(string.Format("ScanMethod delete chat res===>{0}", ret.ToString()));
                                }
                                // The service is uninitialised after each account and initialised
                                // again for the next one.
                                service.UninitSqlite();
                            }
                            Console.WriteLine("InitAndroidDBAnalysis result=======>" + result.ToString());
                            try
                            {
                                //设置json内容
                                string strJson = File.ReadAllText(json_config_path);
                                // outPath.json in the application folder is read fresh for each
                                // account and filled with that account's paths; the file itself is
                                // not written back.
                                dynamic weChatObj = JsonConvert.DeserializeObject(strJson);
                                weChatObj["backup_folder"] = decryptPath;
                                weChatObj["backup_type"] = (int)backupType;

                                string strTempDelected = Path.Combine(decryptPath, filesUinList[index], "ChatTemp");
                                // msg_db_del_path is set only when the deleted-record scan
                                // produced its output file.
                                if (File.Exists(Path.Combine(strTempDelected, "deleted_Chat.db")))
                                {
                                    weChatObj["msg_db_del_path"] = Path.Combine(strTempDelected, "deleted_Chat.db");
                                }

                                weChatObj["msg_db_path"] = Path.Combine(decryptPath, deivceList[0], "EnMicroMsg_decrypt.db");
                                // Output folder named by the account's index under the per-device
                                // folder, e.g. folder 0 for the first account.
                                string tmpOutJsonPath = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, index.ToString());
                                if (!Directory.Exists(tmpOutJsonPath))
                                {
                                    Directory.CreateDirectory(tmpOutJsonPath);
                                }
                                weChatObj["temp_folder"] = tmpOutJsonPath;
                                saveDevicePathInfo.WeChatJson = tmpOutJsonPath;

                                //添加保存路劲
                                SavePathHelper.outJsonList.Add(tmpOutJsonPath);

                                //id
                                weChatObj["uin"] = deivceList[0];

                                //创建一个新的json，存放从机器上分析出来的路径数据，为了防止软件崩溃，引起数据丢失问题
                                string save_config_path = Path.Combine(SavePathHelper.TempWeChatPath, SavePathHelper.deviceSeril, index.ToString() + ".json");
                                string strjsonValue = JsonConvert.SerializeObject(weChatObj, Formatting.Indented);

                                //开始分析数据
                                int ai_result = _weChatClass.AnalyzeDataBase(strjsonValue, save_config_path);
                                // An analysis error is only logged; the account is still added to
                                // saveBasePathInfo and the loop goes on.
                                if (ai_result != 0)
                                {
                                    logger.Info("AnalyzeDataBase result=======>" + ai_result.ToString());
                                }
                                //将数据保存到Memory
                                SavePathHelper.saveBasePathInfo.Add(saveDevicePathInfo);

                            }
                            catch (Exception ex)
                            {
                                logger.Info("Read json Exception" + ex.ToString());
                            }
                        }
                        // After all accounts, progress is held at 99.99, the timer is released and
                        // the results view opens.
                        IsLoadingWeChat = true;
                        ChatTimerProgress.Stop();
                        ChatTimerProgress.Close();
                        ChatTimerProgress = null;

                        Execute.UIThreadBeginInvoke(new Action(() =>
                        {
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatShowView.xaml", _view.NavigationFrame);
                        }));
                    }
                    else
                    {
                        // Decryption failure: label "5/" and the decrypt code are reported, then
                        // FailedBackup runs.
                        logger.Info("DecryptAndroidWechatDB result===========>" + resultnDb.ToString() + ";weChatUin===>" + weChatUin);

                        _gAManager.AsynSendGAReport("UseWC", "BackupFail", "5/"+ deviceModelStr);
                        SendGaWhenWeChatRecoveryScanFailed(resultnDb.ToString(), rc.CurrentDevice);
                        FailedBackup();
                        return;
                    }
                }
                else
                {
                    logger.Info("ExtractDomesticAndroidBackupFiles result============>" + resultUn.ToString());
                    // Result 1903 from a backupFiles1 folder is reported as an encrypted backup
                    // and shown in an extra message. It still ends in the "3/" failure like any
                    // other extraction error.
                    if (resultUn == 1903 && huaweiBackupPath.Contains("backupFiles1"))
                    {
                        logger.Info("ExtractDomesticAndroidBackupFiles BackupEncryption===>");
                        //华为backupFiles1备份加密
                        _gAManager.AsynSendGAReport("UseWC", "BackupEncryption", "Encryption");
                        Execute.UIThreadBeginInvoke(new Action(() =>
                        {
                            UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_encrypted"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        }));
                    }
                    _gAManager.AsynSendGAReport("UseWC", "BackupFail", "3/" + deviceModelStr);
                    SendGaWhenWeChatRecoveryScanFailed(resultUn.ToString(), rc.CurrentDevice);
                    FailedBackup();
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("DecryptAndroidWechat Data Exception===>" + ex.ToString());
                FailedBackup();
            }
        }

        /// <summary>
        /// Failure event of the deleted-record scan; it only logs the source path.
        /// </summary>
        void TSSqliteFailedEventHandlerCall(object sender, string source_db_path)
        {
            logger.Info("TSSqliteFailedEventHandlerCall source_db_path===>" + source_db_path);
        }

        /// <summary>
        /// Completion event of the deleted-record scan; it only logs both paths.
        /// </summary>
        void TSSqliteCompleteEventHandlerCall(object sender, string source_db_path, string dest_db_path)
        {
            logger.Info("TSSqliteCompleteEventHandlerCall source_db_path===>" + source_db_path);
            logger.Info("TSSqliteCompleteEventHandlerCall dest_db_path===>" + dest_db_path);
        }

        /// <summary>
        /// Back-to-main request: Yes sets isCancel false so navigation proceeds; No cancels it. The
        /// report sent first uses the PhotosRecover category.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            _gAManager.AsynSendGAReport(GACategory.PhotosRecover.ToString(), GAction.StopFindImagePR.ToString(), "Home");
            TS.UI.Controls.MessageBoxResult resultMsg = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("stop_scan_sure_back"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (resultMsg == TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = false;
            }
            else
            {
                isCancel = true;
            }


            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Window closing: Yes allows the close and deletes the whole cache through the
        /// parameterless DelectCacheFile; No cancels the close.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            _gAManager.AsynSendGAReport(GACategory.PhotosRecover.ToString(), GAction.StopFindImagePR.ToString(), "Close");

            TS.UI.Controls.MessageBoxResult resultMsg = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_closed"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (resultMsg == TS.UI.Controls.MessageBoxResult.Yes)
            {

                isCancel = false;
                SavePathHelper.DelectCacheFile();
            }
            else
            {
                isCancel = true;
            }
            base.OnClosing(ref isCancel);
        }
        /// <summary>
        /// Shares its steps with the active-device and status-change handlers below. It stops the
        /// early rise, turns off the close prompt, closes the dialogs and stops a running adb
        /// command. It then reports "4/" and calls FailedBackup.
        /// </summary>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();
            // AdbCommandStop is sent only after IsBackupWeChat has turned true, once the pull
            // stage has started.
            if (IsBackupWeChat == true)
            {
                _adbService.AdbCommandStop();
            }
            // Only the disconnect handler shows a message; the two handlers below fail without
            // one.
            Execute.UIThreadBeginInvoke(new Action(() =>
            {
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_backup_disconnected"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            }));
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/"+deviceModelStr);
            DeviceBaseInfo dbInfo = info.Info;
            // Uses the device from the event arguments, not rc.CurrentDevice.
            SendGaWhenWeChatRecoveryScanFailed("null", dbInfo);
            FailedBackup();
            base.OnDeviceDisconnected(info);
        }
        /// <summary>
        /// Same steps as OnDeviceDisconnected, without the message.
        /// </summary>
        protected override void OnActiveDeviceChanged(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();
            if (IsBackupWeChat == true)
            {
                _adbService.AdbCommandStop();
            }
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/" + deviceModelStr);
            SendGaWhenWeChatRecoveryScanFailed("null", info.Info);
            FailedBackup();
            base.OnActiveDeviceChanged(info);
        }
        /// <summary>
        /// Same steps as OnDeviceDisconnected, without the message.
        /// </summary>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            countTimes = 0;
            isCloseNoDialog = true;
            DialogClose();
            if (IsBackupWeChat == true)
            {
                _adbService.AdbCommandStop();
            }
            _gAManager.AsynSendGAReport("UseWC", "BackupFail", "4/" + deviceModelStr);
            SendGaWhenWeChatRecoveryScanFailed("null", info.Info);
            FailedBackup();
            base.OnDeviceStatusChanged(info);
        }
        /// <summary>
        /// Copies a device directory under local_path recursively. The last segment of the
        /// directory's name becomes a local folder. Each child file is pulled with a timeout chosen
        /// by its size, and each child directory repeats this inside that folder.
        /// </summary>
        private int PullFilesFromRomateDirectory(AndroidDirectoryInfo androidDirectoryInfo, string local_path)
        {
            int left_file_count = 0;
            if (null == androidDirectoryInfo)
            {
                return left_file_count;
            }

            string df_name = androidDirectoryInfo.Name;
            string cd_name = String.Empty;
            // The folder name is taken after the last '/', e.g. "/sdcard/a/b" gives "b". A name
            // without '/' or ending in '/' gives no folder, and the method returns at once.
            int pos_char = df_name.LastIndexOf('/');
            if (-1 == pos_char)
            {
                return left_file_count;
            }
            if (pos_char + 1 < df_name.Length)
            {
                cd_name = df_name.Substring(pos_char + 1);
            }
            if (String.IsNullOrEmpty(cd_name))
            {
                return left_file_count;
            }

            // The folder is created outside the try, so an exception here reaches the caller's
            // catch.
            string cd_path = Path.Combine(local_path, cd_name);
            if (!Directory.Exists(cd_path))
            {
                Directory.CreateDirectory(cd_path);
            }
            try
            {
                if (null != androidDirectoryInfo.ChildFiles)
                {
                    foreach (var df in androidDirectoryInfo.ChildFiles)
                    {
                        int vRes = -1;
                        string strTimeOut = string.Empty;
                        // Size tiers: above 1.5 GiB, 360 s; above 1 GiB, 180 s; 0.5 to 1 GiB, 90
                        // s; below 6,164,480 bytes, 5 s with retries. Any size in between uses
                        // AdbDownloadFileFromDevice with no explicit timeout.
                        if (df.Size > 1024L * 1024L * 1024L + 536870912L)
                        {
                            vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 360000);

                            strTimeOut = "360s";
                        }
                        else if (1024L * 1024L * 1024L < df.Size && df.Size <= 1024L * 1024L * 1024L + 536870912L)
                        {
                            vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 180000);
                            strTimeOut = "180s";
                        }
                        else if (df.Size <= 1024L * 1024L * 1024L && df.Size >= 1024L * 1024L * 1024L / 2)
                        {
                            vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 90000);// 1073741824
                            strTimeOut = "90s";
                        }
                        else if (df.Size < 6164480)
                        {

                            vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 5000);
                            //当导出小文件返回值是2是很有可能文件还没有找到，加延时后再试
                            for (int iIndex = 0; iIndex < 3; ++iIndex)
                            {
                                // Up to three more 5-second attempts, three seconds apart, while
                                // the result stays 2; any other result ends the retries.
                                if (vRes == 2)
                                {
                                    Thread.Sleep(3000);
                                    vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 5000);
                                    logger.Info("AdbPullFileWithTimeOut Small File Failed Value===>" + vRes + ";try again time:" + iIndex);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            strTimeOut = "5s";
                        }
                        else
                        {
                            vRes = (int)_adbService.AdbDownloadFileFromDevice(df.Name, cd_path);
                            strTimeOut = "Default";
                        }
                        // In any tier, a final result of 2 gets one more 30-second pull after a
                        // three-second wait.
                        if (vRes == 2)
                        {
                            Thread.Sleep(3000);
                            vRes = (int)_adbService.AdbPullFileWithTimeOut(df.Name, cd_path, 30000);
                            logger.Info("AdbPullFileWithTimeOut Small File Failed try again===>" + vRes);
                        }
                        // Remaining errors are logged with the file's name, size, code and tier,
                        // and the loop moves on to the next file.
                        if (vRes != 0)
                        {
                            logger.Info("AdbDownloadFileFromDevice name===>:" + df.Name + ";Size:" + df.Size + ";download value:" + vRes + ";TimeOut:" + strTimeOut);
                        }
                    }
                }
                if (androidDirectoryInfo.ChildDirectories != null)
                {
                    foreach (var cd in androidDirectoryInfo.ChildDirectories)
                    {
                        // The recursive call gets the new local folder, so device subfolders keep
                        // the same nesting on the PC.
                        PullFilesFromRomateDirectory(cd, cd_path);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in this call's loops stops the rest of this directory. Errors
                // inside a subdirectory's own loops are caught in that call, so its siblings
                // continue.
                logger.Error("PullFilesFromRomateDirectory Exception===>" + e.ToString(), e);
            }

            return left_file_count;
        }

        /// <summary>
        /// Formats bytes in 1024-based units with up to two decimals: 512 gives "512B", 1536 gives
        /// "1.5KB", and 3,221,225,472 gives "3GB".
        /// </summary>
        private string CacheFileSizeConverter(Int64 fileSize)
        {
            string res = string.Empty;
            if (fileSize < 1024)
                res = string.Format("{0}B", fileSize);
            else if (fileSize < 1024 * 1024)
                res = string.Format("{0}KB", Math.Round((double)fileSize / 1024d, 2));
            else if (fileSize < 1024 * 1024 * 1024)
                res = string.Format("{0}MB", Math.Round((double)fileSize / (1024d * 1024d), 2));
            else
                res = string.Format("{0}GB", Math.Round((double)fileSize / (1024d * 1024d * 1024d), 2));
            return res;
        }
        #endregion
    }
}
