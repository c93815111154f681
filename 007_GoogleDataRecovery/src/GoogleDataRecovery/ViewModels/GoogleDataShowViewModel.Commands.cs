/*
 * Commands of the Google data recovery view model that keep tri-state "check all" flags in step
 * with item checks, filter the shown lists by a search keyword, and handle stopping a scan, going
 * back and unlocking registration. The category is chosen by CurrentTbSelectedInfoType: 1
 * contacts, 2 messages, 4 calls, 5 calendars, 7 Wifi. After a change, the category flag is copied
 * into the entry of selecteCheckListInfos with the matching DataName, and ChangeAllDataSelected
 * then folds those entries into IsAllDataCheck. The stop command pauses two timers and resets
 * _autoResetEvent before asking the user, then sets the event on either answer, so code waiting on
 * it resumes only after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Timers;

using AppService.Core;
using AppService.Component;
using TS.UI.Presentations;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Views;
using UltData_Android.Themes.Controls;
using DeleteDataRecover.Helper;
using TempInfoHelper = GoogleDataRecovery.Helper.TempInfoHelper;

namespace GoogleDataRecovery.ViewModels
{
    /// <summary>
    /// Google数据恢复展示
    /// </summary>
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        #region Common
        /// <summary>
        /// 查询界面箭头点击命令
        /// </summary>
        public RelayCommand OneDataSelectedCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand, and its parameter p is
                // ignored; the flags are recomputed from the IsChecked values already set on the
                // items.
                return new RelayCommand((p) =>
                {
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        // The tri-state rule is that all true gives true, all false gives false
                        // and a mix gives null; for example, 3 contacts with 2 checked gives null.
                        // On an empty collection both All checks pass, and the first branch wins,
                        // so the flag becomes true.
                        if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.ContactsCheckAll = true;
                        }
                        else if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.ContactsCheckAll = false;
                        }
                        else
                        {
                            this.ContactsCheckAll = null;
                        }
                        // An entry named "Contacts" must exist in selecteCheckListInfos;
                        // FirstOrDefault returns null otherwise and the next line would throw.
                        var temp1 = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                        temp1.IsSelected = ContactsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 2)
                    {
                        if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.MessagesCheckAll = true;
                        }
                        else if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.MessagesCheckAll = false;
                        }
                        else
                        {
                            this.MessagesCheckAll = null;
                        }
                        var temp2 = selecteCheckListInfos.Where(c => c.DataName == "Messages").FirstOrDefault();
                        temp2.IsSelected = MessagesCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 4)
                    {
                        if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.CallsCheckAll = true;
                        }
                        else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.CallsCheckAll = false;
                        }
                        else
                        {
                            this.CallsCheckAll = null;
                        }
                        // Calls keeps two flags: CallsCheckAll covers every record in
                        // AllCallsClassification, while CallsViewCheckAll covers only
                        // CallsInfosLists, the list currently shown, which a search may have
                        // narrowed.
                        if (CallsInfosLists.All(item => item.IsChecked == true))
                        {
                            this.CallsViewCheckAll = true;
                        }
                        else if (CallsInfosLists.All(item => item.IsChecked == false))
                        {
                            this.CallsViewCheckAll = false;
                        }
                        else
                        {
                            this.CallsViewCheckAll = null;
                        }
                        var temp3 = selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault();
                        temp3.IsSelected = CallsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 5)
                    {
                        if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.CalendarsCheckAll = true;
                        }
                        else if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.CalendarsCheckAll = false;
                        }
                        else
                        {
                            this.CalendarsCheckAll = null;
                        }
                        var temp4 = selecteCheckListInfos.Where(c => c.DataName == "Calendars").FirstOrDefault();
                        temp4.IsSelected = CalendarsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 7)
                    {
                        if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            this.WifiCheckAll = true;
                        }
                        else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            this.WifiCheckAll = false;
                        }
                        else
                        {
                            this.WifiCheckAll = null;
                        }

                        // Wifi keeps the same pair of flags as calls: one over all records and one
                        // over the shown, possibly filtered, WifiInfosLists.
                        if (WifiInfosLists.All(item => item.IsChecked == true))
                        {
                            this.WifiViewCheckAll = true;
                        }
                        else if (WifiInfosLists.All(item => item.IsChecked == false))
                        {
                            this.WifiViewCheckAll = false;
                        }
                        else
                        {
                            this.WifiViewCheckAll = null;
                        }
                        var temp5 = selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault();
                        temp5.IsSelected = WifiCheckAll;
                    }

                    // This runs for every tab value, including ones not handled above, so
                    // IsAllDataCheck is recomputed after any category flag has been copied into
                    // selecteCheckListInfos.
                    ChangeAllDataSelected();
                });
            }
        }

        /// <summary>
        /// The false case is tested first, so an empty selecteCheckListInfos gives false rather
        /// than true. Any entry whose IsSelected is null (a partly checked category) makes the
        /// result null.
        /// </summary>
        private void ChangeAllDataSelected()
        {
            if (selecteCheckListInfos.All(item => item.IsSelected == false))
            {
                IsAllDataCheck = false;
            }
            else if (selecteCheckListInfos.All(item => item.IsSelected == true))
            {
                IsAllDataCheck = true;
            }
            else
            {
                IsAllDataCheck = null;
            }
        }

        /// <summary>
        /// 查看界面 全选 取消全选
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // p must be a Tuple whose Item1 is the target checked state and whose Item2
                    // names the view; any other type fails the cast, and a null p throws when
                    // Item1 is read.
                    Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;
                    bool? IsChecked = tuple.Item1;
                    string showAllSelectedType = tuple.Item2;
                    if (showAllSelectedType == "data_WifiViewSelectedAll")
                    {
                        // Only items whose value differs are assigned.
                        foreach (WifiInfo one in WifiInfosLists)
                        {
                            if (one.IsChecked != IsChecked)
                            {
                                one.IsChecked = IsChecked;
                            }
                        }

                        // Equal counts are taken to mean the view shows every record, so the
                        // overall flag takes the chosen value directly. Otherwise it is recomputed
                        // from all records; for example, with 10 Wifi records and a search showing
                        // 4, checking all checks those 4, leaves 6 unchanged and so gives null.
                        // Only counts are compared, not the items themselves.
                        if (WifiInfosLists.Count == AllWifiClassification.AllDataFileInfos.Count)
                        {
                            WifiCheckAll = IsChecked;
                        }
                        else
                        {
                            if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                this.WifiCheckAll = true;
                            }
                            else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                this.WifiCheckAll = false;
                            }
                            else
                            {
                                this.WifiCheckAll = null;
                            }
                        }
                        var temp1 = selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault();
                        temp1.IsSelected = WifiCheckAll;
                    }
                    else if (showAllSelectedType == "data_CallsSelectedAll")
                    {
                        foreach (CallsInfo callInfo in CallsInfosLists)
                        {
                            if (callInfo.IsChecked != IsChecked)
                            {
                                callInfo.IsChecked = IsChecked;
                            }
                        }
                        // Calls follows the same count test as Wifi: equal counts copy IsChecked
                        // into CallsCheckAll, and a filtered view makes it recompute from all call
                        // records.
                        if (CallsInfosLists.Count == AllCallsClassification.AllDataFileInfos.Count)
                        {
                            CallsCheckAll = IsChecked;
                        }
                        else
                        {
                            if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                this.CallsCheckAll = true;
                            }
                            else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                this.CallsCheckAll = false;
                            }
                            else
                            {
                                this.CallsCheckAll = null;
                            }
                        }
                        var temp1 = selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault();
                        temp1.IsSelected = CallsCheckAll;
                    }
                    // Type strings other than the two above change no items, but the overall flag
                    // is still recomputed.
                    ChangeAllDataSelected();
                });
            }
        }

        /// <summary>
        /// 查询按钮命令
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // p.ToString() requires a non-null parameter. Only space characters are
                    // trimmed from each end, and the result is stored both in trimKeyWord and in
                    // the bound SearchKeyword.
                    trimKeyWord = p.ToString().TrimStart(' ');
                    SearchKeyword = trimKeyWord = trimKeyWord.TrimEnd(' ');
                    // A repeat of the last applied keyword returns without filtering again;
                    // oldTrimKeyWord starts null, so the first search always runs. Only the
                    // keyword is compared, not the selected tab.
                    if ((oldTrimKeyWord == trimKeyWord) && (oldTrimKeyWord != null) && (trimKeyWord != null))
                    {
                        return;
                    }

                    // Only the list for the current tab is filled; the others stay null.
                    List<ContactsDetailInfo> searchContactsLists = null;
                    List<Messages> searchMessagesLists = null;
                    List<CallsInfo> searchCallsInfosLists = null;
                    List<Calendars> searchCalendarsInfosLists = null;
                    List<WifiInfo> searchWifiInfosLists = null;

                    if (CurrentTbSelectedInfoType == 1)
                    {
                        logger.Info("Search Picture Key===>" + trimKeyWord);
                        //联系人
                        searchContactsLists = SearchContactsDataFiles(AllContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        // Each search replaces the shown collection with a new one built from the
                        // full record list. Contacts are sorted by Name, messages, calls and
                        // calendars newest first by time, Date and StartTime, and Wifi by SSID.
                        ContactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>(searchContactsLists.OrderBy(m => m.Name));
                    }

                    if (CurrentTbSelectedInfoType == 2)
                    {
                        //消息
                        searchMessagesLists = SearchMessagesDataFiles(AllMessagesClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        MessagesInfosLists = new AsyncObservableCollection<Messages>(searchMessagesLists.OrderByDescending(m => m.time));
                    }

                    if (CurrentTbSelectedInfoType == 4)
                    {
                        //通话记录
                        searchCallsInfosLists = SearchCallsDataFiles(AllCallsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        CallsInfosLists = new AsyncObservableCollection<CallsInfo>(searchCallsInfosLists.OrderByDescending(m => m.Date));
                    }

                    if (CurrentTbSelectedInfoType == 5)
                    {
                        //日历
                        searchCalendarsInfosLists = SearchCalendarsDataFiles(AllCalendarsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        CalendarsInfoLists = new AsyncObservableCollection<Calendars>(searchCalendarsInfosLists.OrderByDescending(m => m.StartTime));
                    }
                    if (CurrentTbSelectedInfoType == 7)
                    {
                        //wifi
                        searchWifiInfosLists = SearchWifiDataFiles(AllWifiClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        WifiInfosLists = new AsyncObservableCollection<WifiInfo>(searchWifiInfosLists.OrderBy(n => n.SSID));
                    }

                    // Calendars, contacts and messages get their first item reselected whenever
                    // their list exists, whatever the current tab; an empty result gives null and
                    // clears the selection. Calls and Wifi selections are not touched here.
                    if (CalendarsInfoLists != null)
                    {
                        SelectedCalendarsInfo = CalendarsInfoLists.FirstOrDefault();
                    }

                    if (ContactsInfoLists != null)
                    {
                        SelectedContactsInfo = ContactsInfoLists.FirstOrDefault();
                    }
                    if (MessagesInfosLists != null)
                    {
                        SelectedMessagesInfo = MessagesInfosLists.FirstOrDefault();
                    }
                    // The keyword is recorded only after filtering, so the early return compares
                    // against the last search that was actually applied. The view flags are
                    // refreshed first and the overall flag last.
                    oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();
                    ChangeAllDataSelected();
                });
            }
        }
        #endregion

        #region 取消扫描 返回命令
        /// <summary>
        /// 停止扫描 命令
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Both timers are stopped while the confirmation is open. Reset puts the
                    // AutoResetEvent in the non-signaled state, so a thread calling WaitOne on it
                    // blocks until one of the branches below calls Set.
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    _Timer2.Enabled = false;
                    _Timer2.Stop();
                    _autoResetEvent.Reset();

                    string str1 = _view.GetRDString("stop_scan_sure_title");
                    // The dialog is modal over the main window, and Yes confirms the stop.
                    TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(str1, "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"),
                            System.Windows.MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);

                    if (result == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        // The stop button is disabled, and the cancel flag and completion type are
                        // written before Set, so the released thread already sees the stop when it
                        // resumes.
                        IsCanClickStop = false;

                        isCancelDownload = true;
                        _scanCompleteType = ScanCompleteType.Stop;
                        // An analytics event is sent to record that the Google Drive scan was
                        // stopped by the user.
                        _gAManager.AsynSendGAReport("GoogleDrive", "ScanComplete", "StoppedGD");

                        _autoResetEvent.Set();
                    }
                    else
                    {
                        // On any answer other than Yes, both timers restart, the stop button is
                        // enabled again, and Set lets the waiting work continue.
                        _Timer.Enabled = true;
                        _Timer.Start();
                        _Timer2.Enabled = true;
                        _Timer2.Start();
                        IsCanClickStop = true;
                        _autoResetEvent.Set();
                    }
                });
            }
        }
        /// <summary>
        /// 返回命令
        /// </summary>
        public RelayCommand BackPageCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The confirmation dialog and the navigation are both run through
                    // Execute.OnUIThread.
                    Execute.OnUIThread(() =>
                    {
                        string str1 = _view.GetRDString("scaning_data_show_return");

                        // None is only a starting value; the dialog result always replaces it.
                        TS.UI.Controls.MessageBoxResult result = TS.UI.Controls.MessageBoxResult.None;

                        result = YesNoMessageDialogCustom.ShowMessage(str1, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                            System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);

                        if (TS.UI.Controls.MessageBoxResult.Yes == result)
                        {
                            // When the page was reached from history, isBackPageHis is set before
                            // navigating, so the previous page can tell the return came from here.
                            if (TempInfoHelper.isHistoryGoPage)
                            {
                                TempInfoHelper.isBackPageHis = true;
                            }
                            // BrowseBack is executed with the view's navigation frame as its
                            // target, and the page path is passed as the command parameter.
                            // Nothing happens if the user does not answer Yes.
                            System.Windows.Input.NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                        }
                    });
                });
            }
        }

        #endregion
        #region 点击解锁注册弹出解锁框
        /// <summary>
        /// 解锁注册命令
        /// </summary>
        public RelayCommand UnlockRegisterCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var langService = IoC.Get<ILanguageService>();
                    // CheckRegisterStatus runs after AccountCenter returns, so the registration
                    // state is read again once the account center call is done.
                    UltData_Android.Helper.ComRegisterHelper.AccountCenter("");
                    CheckRegisterStatus();
                });
            }
        }

        #endregion

    }

}
