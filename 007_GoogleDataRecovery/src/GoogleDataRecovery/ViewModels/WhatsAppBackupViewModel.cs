/*
 * Backs a page that lists WhatsApp backups found in the signed-in Google Drive account next to
 * backups already downloaded to this machine, and lets the user download, view or delete them or
 * sign out. On load it starts a background query through _googleClass and fills the local history
 * list from HistoryWhatsapp. The online list is not returned by the query call; it arrives later
 * through the ReceivedDataEvent callback, which builds the rows on the UI thread. Downloading runs
 * a chain of checks (backup size and metadata, account dialog, network, disk space), creates a
 * timestamped folder, hands the selection to WhatsappHelp and opens the download page. Both
 * selection setters clear HasSelected on the other rows of their list, and the double-click
 * handlers hit-test the DataGrid to find the row under the mouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using Microsoft.Win32;
using System.IO;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AppService.Message2;
using UltData_Android;
using UltData_Android.Functions.GoogleDataRecovery.Enum;
using UltData_Android.Functions.GoogleDataRecovery.Helper;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using TS.Common.Helper;
using TS.MvvmLight.Command;
using TS.UI.Presentations;
using System.ComponentModel.Composition;
using TS.UI.Controls;
using RelayCommand = TS.UI.Presentations.RelayCommand;

namespace GoogleDataRecovery.ViewModels
{
    public class WhatsAppBackupViewModel : ViewModelBase
    {
        /// <summary>
        /// Headroom added to the backup's size when checking free space: 1024*1024*1024 +
        /// 200*1024*1024 = 1,073,741,824 + 209,715,200 = 1,283,457,024 bytes.
        /// </summary>
        const Int64 EXTRAL_DISK_FREE_SPACE = 1024 * 1024 * 1024 + 200 * 1024 * 1024;//额外保存空间1.2G

        /// <summary>
        /// Runs each time the view loads. Clearing _isLeave lets the new query's result be applied.
        /// GetBackupDataAsync is not awaited, so it runs up to its first await and then
        /// LoadHistoryBackupData fills the local list while the online query is still pending.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            base.OnViewLoaded(view);
            _isLeave = false;
            _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "11.BackupListPage", string.Empty);

            // SelectIndex 0 is the tab whose NewDownLoad button is visible, the same tab
            // ReloadCommand switches to.
            AccountName = TempInfoHelper.accountKey;
            SelectIndex = 0;
            GetBackupDataAsync();
            LoadHistoryBackupData();
        }

        /// <summary>
        /// Emptying the list and selection here, together with _isLeave, makes a query still
        /// running in GetBackupDataAsync return without sending the enable message or setting the
        /// load status.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();

            BackupWhatsappLists.Clear();
            SelectBackupWhatsapp = null;
            _isLeave = true;
        }

        /// <summary>
        /// Starts the online backup query and handles only its start outcome. The rows do not come
        /// back through this method; QueryWhatsApp's data arrives in
        /// _googleClass_ReceivedDataEvent.
        /// </summary>
        private async Task GetBackupDataAsync()
        {
            _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "12.DownBackupInfo", string.Empty);

            DataLoadStatus = LoadStatus.Loading;

            var list = new List<BackupWhatsappData>();
            // IsLoadingData is false and HomeEnableMessage is sent with false for the duration of
            // the worker task; both are switched back afterwards, except that the message is not
            // sent again if the page was left meanwhile.
            IsLoadingData = false;
            Messenger.Default.Send(false, CommonMessageType.HomeEnableMessage);
            // The network check and the query run on a worker thread. The task yields -1 for a
            // failed network check or an exception, and otherwise passes through QueryWhatsApp's
            // own return code, so any non-zero value means failure.
            var res = await Task<int>.Run(() =>
            {
                try
                {
                    //check network connect
                    if (_googleClass.ChcekAppNetWork() != 0)
                    {
                        return -1;
                    }
                    // Removing before adding leaves exactly one subscription of this handler even
                    // when ReloadCommand calls this method again, so one result is never handled
                    // twice. The subscription is in place before QueryWhatsApp is called so the
                    // result event cannot arrive unhandled.
                    _googleClass.ReceivedDataEvent -= _googleClass_ReceivedDataEvent;
                    _googleClass.ReceivedDataEvent += _googleClass_ReceivedDataEvent;

                    var ret = _googleClass.QueryWhatsApp();
                    if (ret != 0)
                    {
                        logger.Warn(string.Format("query WhatsApp backup list return  {0}", ret));
                    }
                    return ret;
                }
                catch (Exception e)
                {
                    logger.Error("get whatsapp backup list Exception", e);
                    return -1;
                }
            });

            IsLoadingData = true;
            // If OnDeactivate ran while the worker was busy, nothing after the query is applied to
            // the page that was left.
            if (_isLeave == true)
            {
                return;
            }
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            // A non-zero result sets NetError. This covers a failed network check, a query error
            // code and an exception. On success the status stays Loading until the received-data
            // event sets HaveData or NoData.
            if (res != 0)
            {
                DataLoadStatus = LoadStatus.NetError;
                return;
            }


        }
        /// <summary>
        /// Receives results from _googleClass. On operation 1 it unsubscribes itself, so every
        /// later query needs the fresh subscription made in GetBackupDataAsync. lpBuf is JSON
        /// mapping a key to a WhatsAppData value, and each pair becomes one BackupWhatsappData row
        /// built from that key and value. An empty buffer or a null parse result leaves the list
        /// empty, which ends as NoData rather than NetError.
        /// </summary>
        void _googleClass_ReceivedDataEvent(int nOperation, string lpBuf)
        {
            if (nOperation == 1)//operation 1 is query
            {
                _googleClass.ReceivedDataEvent -= _googleClass_ReceivedDataEvent;
                logger.Info("query WhatsApp backup received data " + lpBuf);
                var list = new List<BackupWhatsappData>();
                if (!string.IsNullOrEmpty(lpBuf))
                {
                    var qq = ObjSerializer.JsonStrToObject<Dictionary<string, WhatsAppData>>(lpBuf);
                    if (qq != null)
                    {
                        _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "13.BackupInfoGet", qq.Count.ToString());
                        foreach (var data in qq)
                        {
                            var item = new BackupWhatsappData(data.Key, data.Value);
                            list.Add(item);
                            _gAManager.AsynSendGAReport("GDW-UserData", "OnlineBackupSize", item.TotalSizeStr);
                        }
                   }
                }
                // The status, the replaced collection and the selection are set through
                // Execute.OnUIThread. Rows are ordered newest BackupDate first and the first row
                // is preselected, which also sets its HasSelected; an empty list leaves the
                // selection null.
                Execute.OnUIThread(() =>
                {
                    DataLoadStatus = list.Any() ? LoadStatus.HaveData : LoadStatus.NoData;
                    BackupWhatsappLists = new AsyncObservableCollection<BackupWhatsappData>(list.OrderByDescending(o => o.BackupDate));
                    SelectBackupWhatsapp = BackupWhatsappLists.FirstOrDefault();
                });
            }
            else
            {
                logger.Warn(string.Format("get return opreation {0} {1}", nOperation, lpBuf));
            }
        }
        /// <summary>
        /// Runs the pre-download checks in order and stops at the first one that fails, each
        /// failure showing its own dialog, so the caller only acts on the bool. The order is:
        /// selection, size and metadata, the account dialog, a network probe on a worker thread,
        /// then disk space. Only after all of them pass is the download folder created and stored
        /// in WhatsAppDataCacheHelper.DownloadBackupDirectory.
        /// </summary>
        private async Task<bool> CanDownloadAsync()
        {
            if (SelectBackupWhatsapp == null)
            {
                return false;
            }
            // A backup with no size or no metadata has nothing to download; metadata is also read
            // for the version just below, so this check must come first.
            if (SelectBackupWhatsapp.TotalSize <= 0 || SelectBackupWhatsapp.Data.metadata == null)
            {
                string msg = string.Format(_view.GetRDString("GgDrive_no_backup_file_tip"));
                OkMessageDialogCustom.ShowMessage(msg, "", _view.GetRDString("btn_yes"), MessageBoxImage.Question, Application.Current.MainWindow);
                return false;
            }
            logger.Info("TotalSize >0 ");
            // The version text may carry a suffix after '-': for "2.17.64-w" IndexOf('-') is 7 and
            // Substring(0, 7) gives "2.17.64". Text without '-' is used whole.
            var versionString = SelectBackupWhatsapp.Data.metadata.versionOfAppWhenBackup; //eg. 2.17.64-w
            var version = versionString.IndexOf('-') >= 0 ? versionString.Substring(0, versionString.IndexOf('-')) : versionString; //eg. 2.17.64
            Version v;
            // When parsing fails, v stays null and string.Format turns it into an empty text for
            // the report and the log; the download continues either way.
            var b = Version.TryParse(version, out v);
            _gAManager.AsynSendGAReport("GDW-UserData", "WhatsAppVersion", string.Format("{0}", v));
            logger.Info(string.Format("versionOfAppWhenBackup is {0}", v));

            //account can be use
            var res = AccountAvailableDialog.ShowAccountAvailableDialog(SelectBackupWhatsapp.Tel);
            // Only a false result from the dialog stops the download; the user's choice is
            // reported as close or continue.
            if (res == false)
            {
                _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "15.PromptConfirm", "close");
                return false;
            }
            _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "15.PromptConfirm", "continue");
            logger.Info("Show Account Available Dialog end");

            //check newwork
            var checkNetwork = await Task.Run(() => _googleClass.ChcekAppNetWork() == 0);
            // The network is checked again at click time; the check made while loading the list
            // only covered that query.
            if (checkNetwork == false)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"),
                    MessageBoxImage.Question, Application.Current.MainWindow);
                return false;
            }
            logger.Info("chcekAppNetWork ok");

            //check disk space
            var maxDisk = DiskHelper.GetHardDiskLargestFreeSpace(true);
            logger.Info("GetHardDiskFreeSpace 1");
            var freeSpace = DiskHelper.GetHardDiskFreeSpace(maxDisk);
            logger.Info("GetHardDiskFreeSpace 2");
            // Required space is TotalSize plus the headroom constant. Example: a 300,000,000-byte
            // backup needs 300,000,000 + 1,283,457,024 = 1,583,457,024 bytes free, about 1.47 GB.
            var needSize = (SelectBackupWhatsapp == null ? 0 : SelectBackupWhatsapp.TotalSize) + EXTRAL_DISK_FREE_SPACE;
            logger.Info("GetHardDiskFreeSpace 3");
            if (freeSpace < needSize)
            {
                string needSizeStr = FileSizeHelper.LongToSizeString(needSize);
             
                // The tip names the chosen drive and the formatted required size.
                string tip = string.Format(_view.GetRDString("history_whatsapp_disk_Insufficient_space"), maxDisk, needSizeStr);
                OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), MessageBoxImage.Question,Application.Current.MainWindow);

                return false;
            }
            logger.Info("disk ok");

            //create dir
            var dir = CreateDownDir(maxDisk);
            WhatsAppDataCacheHelper.DownloadBackupDirectory = dir;
            logger.Info("temp dir ok");
            return true;
        }
        /// <summary>
        /// Builds dirRoot\Android_GoogleDriveWhatsApp\&lt;Tel&gt;\&lt;timestamp&gt; and marks only
        /// the top folder hidden. CreateDirectory does nothing for a folder that exists, so all
        /// downloads share the root. The "yyyyMMddHHmmssfff" stamp has 17 digits down to
        /// milliseconds, so two downloads for the same number get separate folders unless they
        /// start in the same millisecond. Any exception is logged and null is returned.
        /// </summary>
        private string CreateDownDir(string dirRoot)
        {
            try
            {
                //WhatsApp temp dir path ,set hide
                var rootDir = Path.Combine(dirRoot, "Android_GoogleDriveWhatsApp");
                Directory.CreateDirectory(rootDir);
                File.SetAttributes(rootDir, FileAttributes.Hidden);

                var time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                var dir = Path.Combine(rootDir, SelectBackupWhatsapp.Tel, time);
                Directory.CreateDirectory(dir);

                return dir;
            }
            catch (Exception e)
            {
                logger.Error("google whatsapp download create dir expection", e);
            }
            return null;
        }


        /// <summary>
        /// Set by OnDeactivate and cleared by OnViewLoaded; GetBackupDataAsync reads it after its
        /// worker task ends.
        /// </summary>
        bool _isLeave = false;
        AsyncObservableCollection<BackupWhatsappData> _backupWhatsappLists = new AsyncObservableCollection<BackupWhatsappData>();
        public AsyncObservableCollection<BackupWhatsappData> BackupWhatsappLists
        {
            get { return _backupWhatsappLists; }
            set
            {
                _backupWhatsappLists = value;
                this.NotifyOfPropertyChange("BackupWhatsappLists");
            }
        }
        private BackupWhatsappData _selectBackupWhatsappp = null;
        /// <summary>
        /// Setting the selection clears HasSelected on every other row of BackupWhatsappLists and
        /// sets it on the new value, so at most one row of the current list carries the flag; null
        /// clears all of them. The list is replaced before this is set in the result handler, so
        /// the clearing runs over the new rows.
        /// </summary>
        public BackupWhatsappData SelectBackupWhatsapp
        {
            get { return _selectBackupWhatsappp; }
            set
            {
                _selectBackupWhatsappp = value; this.NotifyOfPropertyChange("SelectBackupWhatsapp");

                IEnumerable<BackupWhatsappData> notSelectEmail = BackupWhatsappLists.Where(x => x != value);
                if (notSelectEmail != null && notSelectEmail.Count() > 0)
                {
                    foreach (BackupWhatsappData t in notSelectEmail)
                    {
                        t.HasSelected = false;
                    }
                }
                if (value != null)
                {
                    value.HasSelected = true;
                }
            }
        }
        private bool _hasHistroyData = true;

        private HistoryBackupWhatsappData _selectHistoryBackupWhatsapp;
        /// <summary>
        /// Applies the same single-flag rule to the downloaded list. HistoryBackupWhatsappDatas
        /// must already be assigned when this setter runs, because the filter enumerates it;
        /// LoadHistoryBackupData assigns the list before setting the selection.
        /// </summary>
        public HistoryBackupWhatsappData SelectHistoryBackupWhatsapp
        {
            get { return _selectHistoryBackupWhatsapp; }
            set
            {
                _selectHistoryBackupWhatsapp = value; this.NotifyOfPropertyChange("SelectHistoryBackupWhatsapp");

                IEnumerable<HistoryBackupWhatsappData> notSelectEmail = HistoryBackupWhatsappDatas.Where(x => x != value);
                if (notSelectEmail != null && notSelectEmail.Count() > 0)
                {
                    foreach (HistoryBackupWhatsappData t in notSelectEmail)
                    {
                        t.HasSelected = false;
                    }
                }
                if (value != null)
                {
                    value.HasSelected = true;
                }
            }
        }
        public bool HasHistroyData
        {
            get { return _hasHistroyData; }
            set
            {
                _hasHistroyData = value;
                this.NotifyOfPropertyChange("HasHistroyData");
            }
        }

        private bool _isLoadingData = true;
        /// <summary>
        /// Starts true, is false while the online query's worker task runs, and turns true again
        /// when it ends.
        /// </summary>
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set
            {
                _isLoadingData = value;
                this.NotifyOfPropertyChange("IsLoadingData");
            }
        }

        private string _accoutName;
        public string AccountName
        {
            get { return _accoutName; }
            set
            {
                _accoutName = value;
                this.NotifyOfPropertyChange("AccountName");
            }
        }
        private int _selectIndex = 0;
        /// <summary>
        /// Tab index: 0 shows NewDownLoad and collapses DownloadedBtn, 1 does the reverse, and any
        /// other value collapses both. The buttons change only when the index changes, so setting 0
        /// on load keeps the field defaults, which already fit tab 0: _newDownLoadBtn starts as
        /// Visible, the enum's zero value, and _downloadedBtn as Collapsed.
        /// </summary>
        public int SelectIndex
        {
            get { return _selectIndex; }
            set
            {
                if (_selectIndex != value)
                {
                    _selectIndex = value;
                    this.NotifyOfPropertyChange("SelectIndex");
                    NewDownLoad = value == 0 ? Visibility.Visible : Visibility.Collapsed;
                    DownloadedBtn = value == 1 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        private Visibility _downloadedBtn = Visibility.Collapsed;
        public Visibility DownloadedBtn
        {
            get { return _downloadedBtn; }
            set
            {
                _downloadedBtn = value;
                this.NotifyOfPropertyChange("DownloadedBtn");
            }
        }

        private Visibility _newDownLoadBtn;
        public Visibility NewDownLoad
        {
            get { return _newDownLoadBtn; }
            set
            {
                _newDownLoadBtn = value;
                this.NotifyOfPropertyChange("NewDownLoad");
            }
        }

        private LoadStatus _loadStatus;
        /// <summary>
        /// Loading while the query is pending, NetError when it fails, and HaveData or NoData once
        /// the result event has been handled.
        /// </summary>
        public LoadStatus DataLoadStatus
        {
            get { return _loadStatus; }
            set
            {
                _loadStatus = value;
                this.NotifyOfPropertyChange("DataLoadStatus");
            }
        }

        /// <summary>
        /// Each get builds a new command that navigates the frame back, passing the function
        /// selection page's address.
        /// </summary>
        public RelayCommand BackPageCommand
        {
            get
            {
                return new RelayCommand(
                    (object p) =>
                    {
                        NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", _view.NavigationFrame);
                    });

            }
        }//返回上一页

        public DelegateCommand<MouseButtonEventArgs> MouseDBClickDownlLoadCommand
        {
            get { return new DelegateCommand<MouseButtonEventArgs>(MouseDBClickDownlLoad); }
        }
        /// <summary>
        /// A double-click starts a download only when the hit row holds a BackupWhatsappData;
        /// clicks on a header or empty space find no row and do nothing.
        /// </summary>
        private void MouseDBClickDownlLoad(MouseButtonEventArgs e)
        {
            DataGrid dg = e.Source as DataGrid;
            if (dg != null)
            {
                Point pp = e.GetPosition(dg);
                object item = GetElementFromPoint(dg, pp);
                if (item != null)
                {
                    if (item is BackupWhatsappData)
                    {
                        DownloadCommand.Execute(null);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the click report with the registration state, then awaits CanDownloadAsync; only
        /// when every check passes is the selection handed to WhatsappHelp and the download page
        /// opened.
        /// </summary>
        public RelayCommand DownloadCommand
        {
            get
            {
                return new RelayCommand(async (object p) =>
                {
                    string ver;
                    var para = ComRegisterHelper.CanUseFeatureAccountCenterV3(out ver) == true ? "Reg" : "Unreg";
                    _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "14.ClickDownBackup", para);

                    var res = await CanDownloadAsync();
                    if (res == false)
                    {
                        return;
                    }
                    WhatsappHelp.SetNeedRecoveryBackupData(SelectBackupWhatsapp);
                    logger.Info("whatsapp  download tel is " + SelectBackupWhatsapp.Tel);
                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppDataDownloadView.xaml", _view.NavigationFrame);
                });
            }
        }//下载选中的备份
        public RelayCommand ReloadCommand
        {
            get
            {
                // Switches back to tab 0 before querying again, so the refreshed online list is
                // the one on screen. GetBackupDataAsync subscribes the result handler again, since
                // the previous result removed it.
                return new RelayCommand(async (object p) =>
                {
                    //切到备份选项卡
                    SelectIndex = 0;
                    await GetBackupDataAsync();
                });
            }
        }//重新扫描


        public DelegateCommand<MouseButtonEventArgs> MouseDBClickViewCommand
        {
            get { return new DelegateCommand<MouseButtonEventArgs>(MouseDBClickView); }
        }
        /// <summary>
        /// Same hit-test as MouseDBClickDownlLoad, but opens a downloaded record when the row holds
        /// a HistoryBackupWhatsappData.
        /// </summary>
        private void MouseDBClickView(MouseButtonEventArgs e)
        {
            DataGrid dg = e.Source as DataGrid;
            if (dg != null)
            {
                Point pp = e.GetPosition(dg);
                object item = GetElementFromPoint(dg, pp);
                if (item != null)
                {
                    if (item is HistoryBackupWhatsappData)
                    {
                        ViewCommand.Execute(null);
                    }
                }
            }
        }
        public RelayCommand ViewCommand
        {
            get
            {
                return new RelayCommand(
                    (object p) =>
                    {
                        // A history row must be selected. Without feature access, the current
                        // model name is set, LinkHelper.SendShowBuy is called and
                        // RegisterLimitMessage is sent instead of opening the data.
                        if (SelectHistoryBackupWhatsapp == null)
                        {
                            return;
                        }
                        string ver;
                        if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out ver) == false)
                        {
                            DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "GoogleDriveModel";
                            LinkHelper.SendShowBuy("Upgrade", "Upgrade_Start_Func");
                            Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                            return;
                        }
                        var res = SelectHistoryBackupWhatsapp;
                        // CheckMsgstoreDbExist takes no path, so DownloadBackupDirectory is
                        // pointed at the record's folder first.
                        WhatsAppDataCacheHelper.DownloadBackupDirectory = res.LocalPath;
                        bool isSuccess = WhatsAppDataCacheHelper.CheckMsgstoreDbExist();
                        // When the downloaded database is missing, the tip is shown, the record is
                        // deleted and saved, and the list is reloaded, so the row disappears and
                        // the first remaining record is selected.
                        if (!isSuccess)
                        {
                            string tip = _view.GetRDString("history_whatsapp_data_not_exist_tip");
                            OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            HistoryWhatsapp.Instance().Delete(res.SaveDataId);
                            HistoryWhatsapp.Instance().SaveAll();
                            LoadHistoryBackupData();
                            return;
                        }
                        logger.Info("view history data,tel:" + res.Tel);
                        WhatsappHelp.SetNeedRecoveryBackupData(res);
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppDataShowView.xaml", _view.NavigationFrame);
                    });
            }
        }//查看已下载的详情

        public RelayCommand DeleteCommand
        {
            get
            {
                return new RelayCommand(
                    (object id) =>
                    {
                        // The parameter is the record's SaveDataId, compared as a string. After
                        // Yes, the record is deleted and saved before the list reloads, then the
                        // folder is deleted recursively on a worker thread. select is captured
                        // before the reload, so its LocalPath stays available to the worker after
                        // the list is rebuilt; errors while deleting the folder are swallowed.
                        if (id == null)
                        {
                            return;
                        }
                        var select = HistoryBackupWhatsappDatas.FirstOrDefault(o => o.SaveDataId == id.ToString());

                        string tip = string.Format(_view.GetRDString("downloading_whatsapp_backup_delete_record_tip"), select.Tel, select.DownloadedDate.ToString("yyyy/MM/dd HH:mm"), select.TotalSizeStr);
                        var res = YesNoMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
                        if (res == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            HistoryWhatsapp.Instance().Delete(id.ToString());
                            HistoryWhatsapp.Instance().SaveAll();
                            LoadHistoryBackupData();
                            Task.Run(() =>
                            {
                                try
                                {
                                    //删除本地文件夹
                                    string dir = select.LocalPath;
                                    Directory.Delete(dir, true);
                                }
                                catch { }
                            });
                        }
                    });
            }
        }//删除

        public RelayCommand BackLoginCommand
        {
            get
            {
                return new RelayCommand(
                    (object p) =>
                    {
                        // On Yes the Google manager is disposed before navigating. When the
                        // current page type is GoogleLoginBeginView, HomeEnableMessage is sent
                        // with true and that page is opened; every other case opens
                        // GoogleDriveLoginView.
                        var res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main") + " " + _view.GetRDString("google_drive_out_account"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
                        if (res != TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            return;
                        }
                        //dispose google manager while backto main
                        _googleClass.DisposeManage();

                        if (GotoPageHelper.CurrentpageType == PageType.GoogleLoginBeginView)
                        {
                            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml", _view.NavigationFrame);
                        }
                        else if (GotoPageHelper.CurrentpageType == PageType.GoogleDriveLoginView)
                        {
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
                        }
                        else
                        {
                            NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
                        }
                    });
            }
        }//重新登陆

        /// <summary>
        /// Finds the data item under a point: hit-tests, then walks up the visual tree until an
        /// element is a container that the control generated. A Run in text is not a UIElement, so
        /// its logical parent is used instead. Example: a click on a cell's text climbs through the
        /// cell to the DataGridRow, whose item is returned; reaching the control itself or running
        /// out of parents returns null.
        /// </summary>
        private object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            UIElement element = null;
            DependencyObject obj = itemsControl.InputHitTest(point) as DependencyObject;
            if (obj is System.Windows.Documents.Run)
            {
                element = LogicalTreeHelper.GetParent(obj) as UIElement;
            }
            else
            {
                element = itemsControl.InputHitTest(point) as UIElement;
            }
            while (element != null)
            {
                if (element == itemsControl) return null;
                var item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers, which is why the walk keeps climbing on that value.
                if (!item.Equals(DependencyProperty.UnsetValue)) return item;
                element = (UIElement)VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        public DelegateCommand<MouseButtonEventArgs> DataGridSelectCommand
        {
            get { return new DelegateCommand<MouseButtonEventArgs>(DataGridSelect); }
        }

        /// <summary>
        /// Picks the target by the grid's lowercased Name: "dg_backup" sets the online selection
        /// and "dg_history" the downloaded one, and any other name is ignored. The cast expects
        /// each grid's rows to be of the matching type.
        /// </summary>
        private void DataGridSelect(MouseButtonEventArgs e)
        {
            DataGrid dg = e.Source as DataGrid;
            if (dg != null)
            {
                Point pp = e.GetPosition(dg);
                object item = GetElementFromPoint(dg, pp);
                if (item != null)
                {
                    switch (dg.Name.ToLower())
                    {
                        case "dg_backup":
                            SelectBackupWhatsapp = (BackupWhatsappData)item;
                            break;
                        case "dg_history":
                            SelectHistoryBackupWhatsapp = (HistoryBackupWhatsappData)item;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the downloaded list from HistoryWhatsapp on every call, newest DownloadedDate
        /// first, and selects the first record, or null when there are none. The status starts at
        /// NoData and becomes HaveData only when records exist; each record's size is also
        /// reported.
        /// </summary>
        void LoadHistoryBackupData()
        {
            HistoryDataLoadStatus = LoadStatus.NoData;
            var list = HistoryWhatsapp.Instance().GetDownloadHistory();
            var whatsappList = new List<HistoryBackupWhatsappData>();
            foreach (var p in list)
            {
                var bp= new HistoryBackupWhatsappData(p);
                whatsappList.Add(new HistoryBackupWhatsappData(p));
                _gAManager.AsynSendGAReport("GDW-UserData", "LocalBackupSize", bp.TotalSizeStr);
            }
            HistoryDataLoadStatus = whatsappList.Any() ? LoadStatus.HaveData : LoadStatus.NoData;
            HistoryBackupWhatsappDatas = new AsyncObservableCollection<HistoryBackupWhatsappData>(whatsappList.OrderByDescending(o => o.DownloadedDate));
            SelectHistoryBackupWhatsapp = HistoryBackupWhatsappDatas.FirstOrDefault();
        }
        private LoadStatus _historyDataLoadStatus = LoadStatus.NoData;
        public LoadStatus HistoryDataLoadStatus
        {
            get { return _historyDataLoadStatus; }
            set
            {
                _historyDataLoadStatus = value;
                this.NotifyOfPropertyChange("HistoryDataLoadStatus");
            }
        }
        AsyncObservableCollection<HistoryBackupWhatsappData> _historyBackupWhatsappDatas;
        public AsyncObservableCollection<HistoryBackupWhatsappData> HistoryBackupWhatsappDatas
        {
            get { return _historyBackupWhatsappDatas; }
            set
            {
                _historyBackupWhatsappDatas = value;
                this.NotifyOfPropertyChange("HistoryBackupWhatsappDatas");
            }
        }

        /// <summary>
        /// 关闭程序时弹窗
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            // Closing the application goes ahead only when the user answers Yes; any other answer
            // sets isCancel.
            var res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            isCancel = res == TS.UI.Controls.MessageBoxResult.Yes ? false : true;

            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// 回到主页时弹框
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            var res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main") + " " + _view.GetRDString("google_drive_out_account"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
            // Returning to the main page signs out as well, so it also needs a confirmation. Only
            // Yes lets the navigation continue.
            isCancel = res == TS.UI.Controls.MessageBoxResult.Yes ? false : true;

            // Both base handlers receive the same flag, so each sees the user's answer.
            base.OnClosing(ref isCancel);
            base.OnBackToMain(ref isCancel);
        }
    }
}
