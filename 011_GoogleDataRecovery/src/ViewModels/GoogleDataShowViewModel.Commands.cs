/*
 * Keeps the tri-state check boxes of each recovered data category (contacts, messages, calls,
 * calendars, wifi) in step with the check state of their items, filters the current category by a
 * search keyword, pauses and then stops or resumes a scan, navigates back and opens registration.
 * CurrentTbSelectedInfoType picks the category the commands act on. Each category has an entry in
 * selecteCheckListInfos, looked up by DataName, whose IsSelected mirrors that category's check-all
 * value. ChangeAllDataSelected then folds those entries into IsAllDataCheck, so the commands that
 * change check state end by calling it.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Core.Data;
using AppService.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using TS.Common;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using GoogleDataRecovery.Android.Controls;
using GoogleDataRecovery.DataFileModels;
using GoogleDataRecovery.Extends;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Languages;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views.UserControls;
using CommonRegister.Events;
using UltData_Android;
using UltData_Android.Kits;
using AndroidGoogleDataBackup;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs after a single item's check box changes, and recomputes the check-all value of the
        /// current category from its full item list. The value is true when every item is checked,
        /// false when every item is unchecked, and null when they are mixed. For example, 2 of 3
        /// contacts checked gives null. An empty list satisfies the first All test, so it yields
        /// true.
        /// </summary>
        public RelayCommand OneDataSelectedCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the same lambda.
                return new RelayCommand(p =>
                {
                    // Category codes handled here are 1 contacts, 2 messages, 4 calls, 5 calendars
                    // and 7 wifi. Any other value changes no category and only refreshes the
                    // overall state at the end.
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            ContactsCheckAll = true;
                        }
                        else if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            ContactsCheckAll = false;
                        }
                        else
                        {
                            ContactsCheckAll = null;
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected =
                            ContactsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 2)
                    {
                        if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            MessagesCheckAll = true;
                        }
                        else if (AllMessagesClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            MessagesCheckAll = false;
                        }
                        else
                        {
                            MessagesCheckAll = null;
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Messages").FirstOrDefault().IsSelected =
                            MessagesCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 4)
                    {
                        if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            CallsCheckAll = true;
                        }
                        else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            CallsCheckAll = false;
                        }
                        else
                        {
                            CallsCheckAll = null;
                        }

                        // Calls also keep a separate view-level value computed over
                        // CallsInfosLists, the displayed list that a search may have narrowed. It
                        // can therefore differ from CallsCheckAll, which covers every call.
                        if (CallsInfosLists.All(item => item.IsChecked == true))
                        {
                            CallsViewCheckAll = true;
                        }
                        else if (CallsInfosLists.All(item => item.IsChecked == false))
                        {
                            CallsViewCheckAll = false;
                        }
                        else
                        {
                            CallsViewCheckAll = null;
                        }

                        // The summary entry takes the category-wide value, not the view-level one.
                        selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault().IsSelected =
                            CallsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 5)
                    {
                        if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            CalendarsCheckAll = true;
                        }
                        else if (AllCalendarsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            CalendarsCheckAll = false;
                        }
                        else
                        {
                            CalendarsCheckAll = null;
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Calendars").FirstOrDefault().IsSelected =
                            CalendarsCheckAll;
                    }
                    else if (CurrentTbSelectedInfoType == 7)
                    {
                        if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            WifiCheckAll = true;
                        }
                        else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            WifiCheckAll = false;
                        }
                        else
                        {
                            WifiCheckAll = null;
                        }

                        // As with calls, WifiViewCheckAll follows only the displayed wifi list.
                        if (WifiInfosLists.All(item => item.IsChecked == true))
                        {
                            WifiViewCheckAll = true;
                        }
                        else if (WifiInfosLists.All(item => item.IsChecked == false))
                        {
                            WifiViewCheckAll = false;
                        }
                        else
                        {
                            WifiViewCheckAll = null;
                        }

                        selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault().IsSelected =
                            WifiCheckAll;
                    }

                    // Runs for every category code, so IsAllDataCheck is refreshed even when no
                    // branch matched.
                    ChangeAllDataSelected();
                });
            }
        }

        /// <summary>
        /// Handles the "select all" box of the displayed calls or wifi list. The parameter is a
        /// Tuple of the new state and a type string naming the list. Any other type string changes
        /// no items and only refreshes the overall state.
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var param = (Tuple<bool?, string>)p;
                    var b = param.Item1;
                    var type = param.Item2;
                    // Only items currently displayed are set, and each setter is called only when
                    // the value actually differs.
                    if (type == "data_WifiViewSelectedAll")
                    {
                        foreach (var item in WifiInfosLists)
                        {
                            if (item.IsChecked != b)
                            {
                                item.IsChecked = b;
                            }
                        }
                        // Equal counts are taken to mean the view shows the whole category, so the
                        // category value is simply b. Otherwise it is rebuilt from the full list.
                        // Example: 10 networks with 3 shown by a search; checking those 3 while
                        // the other 7 stay unchecked gives null.
                        if (WifiInfosLists.Count == AllWifiClassification.AllDataFileInfos.Count)
                        {
                            WifiCheckAll = b;
                        }
                        else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            WifiCheckAll = true;
                        }
                        else if (AllWifiClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            WifiCheckAll = false;
                        }
                        else
                        {
                            WifiCheckAll = null;
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Wifi").FirstOrDefault().IsSelected =
                            WifiCheckAll;
                    }
                    else if (type == "data_CallsSelectedAll")
                    {
                        foreach (var item in CallsInfosLists)
                        {
                            if (item.IsChecked != b)
                            {
                                item.IsChecked = b;
                            }
                        }
                        // Same rule as wifi: when the displayed calls match the full count, the
                        // category takes b directly; otherwise it is recomputed over every call.
                        if (CallsInfosLists.Count == AllCallsClassification.AllDataFileInfos.Count)
                        {
                            CallsCheckAll = b;
                        }
                        else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                        {
                            CallsCheckAll = true;
                        }
                        else if (AllCallsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                        {
                            CallsCheckAll = false;
                        }
                        else
                        {
                            CallsCheckAll = null;
                        }
                        selecteCheckListInfos.Where(c => c.DataName == "Calls").FirstOrDefault().IsSelected =
                            CallsCheckAll;
                    }
                    ChangeAllDataSelected();
                });
            }
        }

        /// <summary>
        /// Filters the current category by a keyword taken from the parameter. Spaces are trimmed
        /// from both ends and the result is written back to SearchKeyword, so the box shows the
        /// trimmed text.
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    trimKeyWord = p.ToString().TrimStart(' ');
                    SearchKeyword = trimKeyWord = trimKeyWord.TrimEnd(' ');

                    // A repeat of the last keyword is skipped. For example, "  bob " after "bob"
                    // trims to the same text and returns early. oldTrimKeyWord starts out null, so
                    // the first search always runs.
                    if (oldTrimKeyWord == trimKeyWord && oldTrimKeyWord != null && trimKeyWord != null)
                        return;

                    List<ContactsDetailInfo> cs = null;
                    List<Messages> mss = null;
                    List<CallsInfo> css = null;
                    List<Calendars> cds = null;
                    List<WifiInfo> wis = null;
                    // Only the current category's displayed list is replaced, always filtered from
                    // its full list rather than from the previous result. Contacts are sorted by
                    // Name ascending, messages by time descending, calls by Date descending,
                    // calendars by StartTime descending and wifi by SSID ascending.
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        logger.Info("Search Picture Key===>" + trimKeyWord);
                        cs = SearchContactsDataFiles(AllContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        ContactsInfoLists = new AsyncObservableCollection<ContactsDetailInfo>(cs.OrderBy(m => m.Name));
                    }

                    if (CurrentTbSelectedInfoType == 2)
                    {
                        mss = SearchMessagesDataFiles(AllMessagesClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        MessagesInfosLists = new AsyncObservableCollection<Messages>(mss.OrderByDescending(m => m.time));
                    }

                    if (CurrentTbSelectedInfoType == 4)
                    {
                        css = SearchCallsDataFiles(AllCallsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        CallsInfosLists = new AsyncObservableCollection<CallsInfo>(css.OrderByDescending(m => m.Date));
                    }

                    if (CurrentTbSelectedInfoType == 5)
                    {
                        cds = SearchCalendarsDataFiles(AllCalendarsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        CalendarsInfoLists =
                            new AsyncObservableCollection<Calendars>(cds.OrderByDescending(m => m.StartTime));
                    }

                    if (CurrentTbSelectedInfoType == 7)
                    {
                        wis = SearchWifiDataFiles(AllWifiClassification.AllDataFileInfos.ToList(), trimKeyWord);
                        WifiInfosLists = new AsyncObservableCollection<WifiInfo>(wis.OrderBy(n => n.SSID));
                    }
                    // Contacts, messages and calendars each get their first item selected whenever
                    // their list exists, even if another category was searched. Calls and wifi get
                    // no selection here.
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
                    // The keyword is remembered only after the lists are rebuilt, so the early
                    // return applies to completed searches. ChangeShowDataSelected runs first, and
                    // then the overall state is recomputed.
                    oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();
                    ChangeAllDataSelected();
                });
            }
        }

        /// <summary>
        /// Pauses the scan while the user confirms. Both timers stop and _autoResetEvent is reset
        /// to non-signalled, so any thread waiting on it blocks until the dialog closes.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();

                    _Timer2.Enabled = false;
                    _Timer2.Stop();
                    _autoResetEvent.Reset();
                    // Yes stops the scan; any other result resumes it. Both paths end by
                    // signalling the event so a waiting thread continues.
                    if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("stop_scan_sure_title"), "",
                            _view.GetRDString("btn_ok"),
                            _view.GetRDString("btn_cancel"),
                            System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        IsCanClickStop = false;
                        // The cancel flag and the disabled stop button are set before Set, so a
                        // released worker already sees the cancellation. An analytics event is
                        // also sent to record that the scan was stopped.
                        isCancelDownload = true;
                        _gAManager.AsynSendGAReport("GoogleDrive","ScanComplete","StoppedGD");
                        _autoResetEvent.Set();
                    }
                    else
                    {
                        // When the user declines, both timers restart and the stop button is
                        // enabled again before the paused work is released.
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
        /// Navigates back to the data selection view on the UI thread. When
        /// TempInfoHelper.isHistoryGoPage is set, isBackPageHis is flagged first so the target page
        /// can tell this is a return from a history-based visit.
        /// </summary>
        public RelayCommand BackPageCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Execute.OnUIThread(() =>
                    {
                        if (TempInfoHelper.isHistoryGoPage)
                        {
                            TempInfoHelper.isBackPageHis = true;
                        }
                        // BrowseBack runs against the view's own navigation frame as the command
                        // target.
                        NavigationCommands.BrowseBack.Execute("/GoogleDataRecovery;component/Views/GoogleDataSelectedView.xaml", _view.NavigationFrame);
                    });
                });
            }
        }

        /// <summary>
        /// Opens the registration window with the current UI culture and the app name, owned by the
        /// main window. It then re-checks the registration status so the view reflects any change.
        /// </summary>
        public RelayCommand UnlockRegisterCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    CommonRegister.Helpers.RegisterHelper.ShowReigster(
                        IoC.Get<ILanguageService>().CurrentInfo.Culture, TSApplication.appConfig.Name, Application.Current.MainWindow);

                    CheckRegisterStatus();
                });
            }
        }

        /// <summary>
        /// Folds the per-category summary entries into IsAllDataCheck. The result is false when
        /// none are selected, true when all are, and null for any mix, including any entry that is
        /// null. Example: contacts true and messages null gives null. All-false is tested first, so
        /// an empty list yields false.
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
    }
}
