/*
 * Loads the saved backup history for the current account and lets the user view, delete or leave
 * it. On view load, each entry of a per-account JSON array becomes a HistoryDataModel, and the
 * list is sorted and preselected. Viewing a backup reads its own JSON file and fills the shared
 * static CheckDataListModel.CheckDataList with six category rows per saved record, then navigates
 * to the show page. OnActivate clears that shared list and OnDeactivate empties HistoryList, so
 * each visit starts from fresh data. Leaving for the main page or the login page disposes the
 * session held in _googleClass.
 */
using AppService;
using AppService.Component;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery.ViewModels
{
   /// <summary>
   /// Page view model bound to the history view; the view binds to its notifying properties and
   /// command properties.
   /// </summary>
   public class GoogleDataHistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by OnViewLoaded and replaced, not cleared, on sort and deactivation, so the
        /// setter's change notification is what rebinds the view.
        /// </summary>
        private AppService.Core.AsyncObservableCollection<HistoryDataModel> historyList = new AppService.Core.AsyncObservableCollection<HistoryDataModel>();
        public AppService.Core.AsyncObservableCollection<HistoryDataModel> HistoryList
        {
            get { return historyList; }
            set
            {
                historyList = value;
                this.NotifyOfPropertyChange("HistoryList");
            }
        }

        private HistoryDataModel oldSelectedItem;

        /// <summary>
        /// Backup that StartShowCommand opens; OnViewLoaded sets it to the first entry after
        /// sorting.
        /// </summary>
        private HistoryDataModel selectedItemInfo;
        public HistoryDataModel SelectedItemInfo
        {
            get { return selectedItemInfo; }
            set
            {
                selectedItemInfo = value;
                this.NotifyOfPropertyChange("SelectedItemInfo");
            }
        }

        private int selectedIndexCount;
        public int SelectedIndexCount
        {
            get { return selectedIndexCount; }
            set
            {
                selectedIndexCount = value;
                this.NotifyOfPropertyChange("SelectedIndexCount");
            }
        }

        /// <summary>
        /// True when at least one history entry exists; both OnViewLoaded and DeleteBackupCommand
        /// recompute it from HistoryList.Count.
        /// </summary>
        private bool historyNoCount;
        public bool HistoryNoCount
        {
            get { return historyNoCount; }
            set
            {
                historyNoCount = value;
                this.NotifyOfPropertyChange("HistoryNoCount");
            }
        }

        /// <summary>
        /// Holds TempInfoHelper.accountKey, the same key that names the history JSON file.
        /// </summary>
        private string historyAccountName;
        public string HistoryAccountName
        {
            get { return historyAccountName; }
            set
            {
                historyAccountName = value;
                this.NotifyOfPropertyChange("HistoryAccountName");
            }
        }

        /// <summary>
        /// Clears the shared category list before the page's own loading, so rows from an earlier
        /// viewed backup do not remain when StartShowCommand adds new ones.
        /// </summary>
        public override void OnActivate()
        {
            TempInfoHelper.isHistoryGoPage = true;
            CheckDataListModel.CheckDataList.Clear();
            base.OnActivate();
        }

        /// <summary>
        /// Reads &lt;sysPath&gt;/&lt;accountKey&gt;.json, a JSON array whose items have Name, Time,
        /// Size, HistoryJson and IsContactsShow fields, and appends one model per item.
        /// </summary>
        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            string jsonFileName = Path.Combine(JsonDataHelp.sysPath, TempInfoHelper.accountKey + ".json");
            if (File.Exists(jsonFileName))
            {
                // FileShare.ReadWrite lets the file be opened while another handle has it open for
                // writing.
                using (var fs = new FileStream(jsonFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var stream = new StreamReader(fs))
                    {
                        try
                        {
                            // A parse error, a non-array root or a missing or mistyped field
                            // throws and lands in the catch; items added before the failure stay
                            // in the list.
                            Newtonsoft.Json.Linq.JArray jarray = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(stream.ReadToEnd());
                            if (jarray != null && jarray.Count > 0)
                            {
                                for (int i = 0; i < jarray.Count; i++)
                                {
                                    HistoryDataModel model = new HistoryDataModel();
                                    model.AccoutName = jarray[i]["Name"].ToString();
                                    model.BackupTime = jarray[i]["Time"].ToString();
                                    model.BackupSize = (long)jarray[i]["Size"];
                                    model.BackupPath = jarray[i]["HistoryJson"].ToString();
                                    model.BackupShow = (bool)jarray[i]["IsContactsShow"];
                                    HistoryList.Add(model);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetHistory List ===>" + ex.ToString());
                        }
                    }
                }
            }
            // Nothing is sorted or selected when no entries were read, leaving SelectedItemInfo as
            // it was.
            if (HistoryList.Count > 0)
            {
                // Sorts by the BackupTime text, so order follows string comparison; a new
                // collection is assigned so the setter notifies the view.
                HistoryList = new AppService.Core.AsyncObservableCollection<HistoryDataModel>(HistoryList.OrderByDescending(p => p.BackupTime));
                SelectedItemInfo = HistoryList.FirstOrDefault();
                HistoryNoCount = true;
            }
            else
            {
                HistoryNoCount = false;
            }
            HistoryAccountName = TempInfoHelper.accountKey;
            // Reports the number of history entries found, as a string.
            _gAManager.AsynSendGAReport("GoogleDrive", "1HistoryList", HistoryList.Count.ToString());
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Empties the list so the next OnViewLoaded, which appends, does not add entries on top of
        /// the previous visit's.
        /// </summary>
        public override void OnDeactivate()
        {
            HistoryList = new AppService.Core.AsyncObservableCollection<HistoryDataModel>();
            base.OnDeactivate();
        }

        /// <summary>
        /// Asks before returning to the main page; only a Yes answer disposes the Google session
        /// and lets the navigation proceed.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            var result2 = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
            if (result2 != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                _googleClass.DisposeManage();
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Asks before closing; anything but Yes sets isCancel so the close is stopped. Unlike
        /// OnBackToMain, nothing is disposed here.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            var result2 = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (result2 != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                isCancel = false;
            }
          
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// The command parameter is the HistoryDataModel to delete. Each read of the property
        /// builds a new RelayCommand.
        /// </summary>
        public RelayCommand DeleteBackupCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_del_history"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (result == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        oldSelectedItem = SelectedItemInfo;
                        HistoryDataModel model = p as HistoryDataModel;
                        // The entry is removed from the view and from the account's history JSON,
                        // matched by size, time and path, before its backup file is deleted.
                        HistoryList.Remove(model);
                        JsonDataHelp.DelHistoryJson(TempInfoHelper.accountKey, model.BackupSize, model.BackupTime, model.BackupPath);
                        // File deletion runs on a thread-pool task, so the command returns without
                        // waiting for it and its outcome is not observed here.
                        new Task(() => { JsonDataHelp.DelHistoryFile(model.BackupPath); }).Start();
                        if (HistoryList.Count > 0)
                        {
                            HistoryNoCount = true;
                        }
                        else
                        {
                            HistoryNoCount = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Disposes the Google session first, then goes back to the login view on the UI thread.
        /// </summary>
        public RelayCommand BackLoginCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    //登录
                    _googleClass.DisposeManage();
                    AppService.Core.Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.BrowseBack.Execute("/GoogleDataRecovery;component/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        /// <summary>
        /// Goes back to the data selection view; the session is kept, unlike in BackLoginCommand.
        /// </summary>
        public RelayCommand BackPageCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    //数据界面
                    AppService.Core.Execute.UIThreadBeginInvoke(() =>
                    {
                        NavigationCommands.BrowseBack.Execute("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        /// <summary>
        /// Builds the category rows for the selected backup and opens the show page; with no
        /// selection it only shows a message.
        /// </summary>
        public RelayCommand StartShowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (SelectedItemInfo == null)
                    {
                        OkMessageDialogCustom.ShowMessage("请选择你需要查看的数据", "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, System.Windows.Application.Current.MainWindow);
                        return;
                    }
                    //开始查看
                    TempInfoHelper.isHistoryGoPage = true;
                    // The file read and the list filling run in a UI-thread callback, so
                    // SelectedItemInfo is read when the callback runs, not when the command fired.
                    AppService.Core.Execute.UIThreadBeginInvoke(() =>
                    {
                        string path = SelectedItemInfo.BackupPath;
                        // A missing backup file adds no rows, but the size report and the
                        // navigation still happen.
                        if (File.Exists(path))
                        {
                            // The backup file is a JSON list of UserSelected records; each record
                            // becomes six rows.
                            var itemListSelected = JsonHelper<List<UserSelected>>.JsonToObject(path);
                            foreach (var item in itemListSelected)
                            {
                                CheckDataArray list1 = new CheckDataArray();
                                CheckDataArray list2 = new CheckDataArray();
                                CheckDataArray list3 = new CheckDataArray();
                                CheckDataArray list4 = new CheckDataArray();
                                CheckDataArray list5 = new CheckDataArray();
                                CheckDataArray list6 = new CheckDataArray();
                                // UserInfo is the one category left Visible even when its path is
                                // empty; both branches differ only in JsonPath.
                                if (!string.IsNullOrEmpty(item.UserInfo))
                                {
                                    list1.CheckVisibi = Visibility.Visible;
                                    list1.JsonPath = item.UserInfo;
                                    list1.TypeName = "UserInfo";
                                }
                                else
                                {
                                    list1.CheckVisibi = Visibility.Visible;
                                    list1.JsonPath = "";
                                    list1.TypeName = "UserInfo";
                                }
                                // Contacts are shown only when the record has a contacts path and
                                // the history entry's IsContactsShow flag, read into BackupShow,
                                // is true.
                                if (!string.IsNullOrEmpty(item.Contacts))
                                {
                                    if (SelectedItemInfo.BackupShow)
                                    {
                                        list2.CheckVisibi = Visibility.Visible;
                                    }
                                    else
                                    {
                                        list2.CheckVisibi = Visibility.Collapsed;
                                    }
                                    list2.JsonPath = item.Contacts;
                                    list2.TypeName = "Contacts";
                                }
                                else
                                {
                                    list2.CheckVisibi = Visibility.Collapsed;
                                    list2.JsonPath = "";
                                    list2.TypeName = "Contacts";
                                }
                                if (!string.IsNullOrEmpty(item.Message))
                                {
                                    list3.CheckVisibi = Visibility.Visible;
                                    list3.JsonPath = item.Message;
                                    list3.TypeName = "Messages";
                                }
                                else
                                {
                                    list3.CheckVisibi = Visibility.Collapsed;
                                    list3.JsonPath = "";
                                    list3.TypeName = "Messages";
                                }
                                if (!string.IsNullOrEmpty(item.Call))
                                {
                                    list4.CheckVisibi = Visibility.Visible;
                                    list4.JsonPath = item.Call;
                                    list4.TypeName = "Call";
                                }
                                else
                                {
                                    list4.CheckVisibi = Visibility.Collapsed;
                                    list4.JsonPath = "";
                                    list4.TypeName = "Call";
                                }
                                if (!string.IsNullOrEmpty(item.Calendars))
                                {
                                    list5.CheckVisibi = Visibility.Visible;
                                    list5.JsonPath = item.Calendars;
                                    list5.TypeName = "Calendars";
                                }
                                else
                                {
                                    list5.CheckVisibi = Visibility.Collapsed;
                                    list5.JsonPath = "";
                                    list5.TypeName = "Calendars";
                                }
                                if (!string.IsNullOrEmpty(item.Wifi))
                                {
                                    list6.CheckVisibi = Visibility.Visible;
                                    list6.JsonPath = item.Wifi;
                                    list6.TypeName = "Wifi";
                                }
                                else
                                {
                                    list6.CheckVisibi = Visibility.Collapsed;
                                    list6.JsonPath = "";
                                    list6.TypeName = "Wifi";
                                }
                                // Rows are added in a fixed order per record: UserInfo, Contacts,
                                // Messages, Call, Calendars, Wifi.
                                CheckDataListModel.CheckDataList.Add(list1);
                                CheckDataListModel.CheckDataList.Add(list2);
                                CheckDataListModel.CheckDataList.Add(list3);
                                CheckDataListModel.CheckDataList.Add(list4);
                                CheckDataListModel.CheckDataList.Add(list5);
                                CheckDataListModel.CheckDataList.Add(list6);
                            }
                        }
                        // Reports the backup size, formatted by ConvertFileSize, before
                        // navigating.
                        string size = ConvertFileSize(SelectedItemInfo.BackupSize);
                        _gAManager.AsynSendGAReport("GoogleDrive", "2HistoryView", size);
                        NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataShowView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        /// <summary>
        /// Formats a byte count with the largest unit below which it falls, rounding to two
        /// decimals; 1536 gives 1.5KB and 5242880 gives 5MB. 1024 * 1024 * 1024 still fits in an
        /// int, so the constant comparisons do not overflow.
        /// </summary>
        public string ConvertFileSize(long fileSize)
        {
            string strUnit = string.Empty;
            if (fileSize < 1024)
            {
                strUnit = string.Format("{0}B", fileSize);
            }
            else if (fileSize < 1024 * 1024)
            {
                strUnit = string.Format("{0}KB", Math.Round(fileSize / 1024.0, 2));
            }
            else if (fileSize < 1024 * 1024 * 1024)
            {
                strUnit = string.Format("{0}MB", Math.Round(fileSize / (1024.0 * 1024), 2));
            }
            else
            {
                strUnit = string.Format("{0}GB", Math.Round(fileSize / (1024.0 * 1024 * 1024), 2));
            }
            return strUnit;
        }
    }
}
