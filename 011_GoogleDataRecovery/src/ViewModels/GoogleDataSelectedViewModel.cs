/*
 * Drives the page where the user picks which backed-up data categories to fetch: five boolean
 * checks plus a three-state master check are bound to the view, and two commands keep the master
 * and the individual checks in step. Starting a scan runs a background task that checks the
 * network, rejects an empty selection, tests that a local folder can be written, then fills the
 * shared CheckDataListModel.CheckDataList and navigates to the result view. OnActivate resets
 * every check and empties that list first. A messenger flag stops the main window from closing
 * while the scan start runs and is restored on each failure path.
 */
using AppService.Messenger;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Helper.Network;
using GoogleDataRecovery.Models;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using AppService.Message;
using AppService.VVM;
using AppService.Core;
using System.Threading.Tasks;

namespace GoogleDataRecovery.ViewModels
{
    public class GoogleDataSelectedViewModel : ViewModelBase
    {
        /// <summary>
        /// Three-state master check: true means all five categories are checked, false means none,
        /// and null means a mix, as set by OneModelClickCommand.
        /// </summary>
        private bool? isAllModelCheck = true;
        public bool? IsAllModelCheck
        {
            get { return isAllModelCheck; }
            set
            {
                isAllModelCheck = value;
                NotifyOfPropertyChange("IsAllModelCheck");
            }
        }

        private bool isContactsCheck = true;
        public bool IsContactsCheck
        {
            get { return isContactsCheck; }
            set
            {
                isContactsCheck = value;
                NotifyOfPropertyChange("IsContactsCheck");
            }
        }

        private bool isMessageCheck = true;
        public bool IsMessageCheck
        {
            get { return isMessageCheck; }
            set
            {
                isMessageCheck = value;
                NotifyOfPropertyChange("IsMessageCheck");
            }
        }

        private bool isCallrecordCheck = true;
        public bool IsCallrecordCheck
        {
            get { return isCallrecordCheck; }
            set
            {
                isCallrecordCheck = value;
                NotifyOfPropertyChange("IsCallrecordCheck");
            }
        }

        private bool isWifiCheck = true;
        public bool IsWifiCheck
        {
            get { return isWifiCheck; }
            set
            {
                isWifiCheck = value;
                NotifyOfPropertyChange("IsWifiCheck");
            }
        }

        private bool isCalendarsCheck = true;
        public bool IsCalendarsCheck
        {
            get { return isCalendarsCheck; }
            set
            {
                isCalendarsCheck = value;
                NotifyOfPropertyChange("IsCalendarsCheck");
            }
        }

        /// <summary>
        /// Starts true; StartScanCommand sets it false while the background checks run, and each
        /// failure branch turns it back on.
        /// </summary>
        private bool isEnterStart = true;
        /// <summary>
        /// 进入也面button是否可以点击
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
        /// Works as the inverse of IsEnterStart: false when idle, true while the scan start is
        /// running, so the view can show progress instead of the start button.
        /// </summary>
        private bool isShowStart = true;
        /// <summary>
        /// 当前扫描button是否可以点击
        /// </summary>
        public bool IsShowStart
        {
            get { return isShowStart; }
            set
            {
                isShowStart = value;
                NotifyOfPropertyChange("IsShowStart");
            }
        }

        /// <summary>
        /// Filled from TempInfoHelper.accountKey when the view loads.
        /// </summary>
        private string accoutName = string.Empty;
        public string AccountName
        {
            get
            {
                return accoutName;
            }
            set
            {
                accoutName = value;
                NotifyOfPropertyChange("AccountName");
            }
        }

        /// <summary>
        /// Built by SelectedDataAdd as a slash-joined list of checked category names.
        /// </summary>
        private string gaDataType =string.Empty;
        //ga发送统计类型
        #region 页面加载时的方法

        public override void OnActivate()
        {
            // Every activation starts with all categories checked and only the enter button
            // enabled, whatever state the page was left in.
            IsContactsCheck = true;
            IsMessageCheck = true;
            IsCallrecordCheck = true;
            IsWifiCheck = true;
            IsCalendarsCheck=true;
            IsEnterStart = true;
            IsShowStart = false;
            IsAllModelCheck = true;
            // Emptied before SelectedDataAdd appends, so the list never holds entries from an
            // earlier visit.
            CheckDataListModel.CheckDataList.Clear();
            // True allows the main window to close; StartScanCommand sends false while it works.
            Messenger.Default.Send<bool>(true, CommonMessageType.MainWindow_IsCanClose);
            TempInfoHelper.isHistoryGoPage = false;
            base.OnActivate();
        }
        public override void OnDeactivate() { base.OnDeactivate(); }

        public override void OnViewLoaded(IView view)
        {
            // The account name is copied before the base load so bindings see it right away.
            AccountName = TempInfoHelper.accountKey;
            base.OnViewLoaded(view);
            Execute.OnUIThread(() =>
            {
                // The flag is reset before navigating, so the jump to the history page happens
                // once and later loads of this view stay here.
                if (TempInfoHelper.isBackPageHis)
                {
                    //是否要跳转到历史页面
                    TempInfoHelper.isBackPageHis = false;
                    NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataHistoryView.xaml", _view.NavigationFrame);
                }
            });
        }

        public override void OnBackToMain(ref bool isCancel)
        {
            // The user must confirm leaving, because going back to the main page also releases the
            // account session below.
            TS.UI.Controls.MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main") + " " + _view.GetRDString("google_drive_out_account"), "",
                    _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"),
                   MessageBoxImage.Question, Application.Current.MainWindow);
            if (res != TS.UI.Controls.MessageBoxResult.Yes)
            {
               //取消
                isCancel = true;
            }
            else
            {
                // Only a confirmed Yes releases the resources held by _googleClass; any other
                // answer cancels the navigation and keeps them.
                _googleClass.DisposeManage();
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }
        public override void OnClosing(ref bool isCancel)
        {
            // Yes lets the app close; any other result, including a dismissed dialog, sets
            // isCancel so the window stays open.
            TS.UI.Controls.MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "",
                    _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                   MessageBoxImage.Question, Application.Current.MainWindow);
            if (res != TS.UI.Controls.MessageBoxResult.Yes)
            {
                //取消
                isCancel = true;
            }
            else
            {
                //关闭app
                isCancel = false;
            }
            base.OnClosing(ref isCancel);
        }
        #endregion

        /// <summary>
        /// Appends six CheckDataArray entries to the shared list in a fixed order: UserInfo,
        /// Contacts, Messages, Call, Calendars, Wifi. Unchecked categories still get an entry, but
        /// it is Collapsed and has no TypeName assigned, so positions in the list stay the same. It
        /// also reports the selection to analytics.
        /// </summary>
        private void SelectedDataAdd()
        {
            // Cleared so repeated calls don't build on an earlier selection string.
            gaDataType = string.Empty;
            CheckDataArray useInfo = new CheckDataArray();
            CheckDataArray contacts = new CheckDataArray();
            CheckDataArray messages = new CheckDataArray();
            CheckDataArray calls = new CheckDataArray();
            CheckDataArray calendars = new CheckDataArray();
            CheckDataArray wifi = new CheckDataArray();
            //账户信息 肯定存在
            useInfo.CheckVisibi = System.Windows.Visibility.Visible;
            useInfo.TypeName = "UserInfo";
            //联系人
            if (IsContactsCheck)
            {
                contacts.CheckVisibi = System.Windows.Visibility.Visible;
                contacts.TypeName = "Contacts";
                gaDataType += "Contacts/";
            }
            else
            {
                contacts.CheckVisibi = System.Windows.Visibility.Collapsed;
            }
            if (IsMessageCheck)
            {
                messages.CheckVisibi = System.Windows.Visibility.Visible;
                messages.TypeName = "Messages";
                gaDataType += "Messages/";
            }
            else
            {
                messages.CheckVisibi = System.Windows.Visibility.Collapsed;
            }
            if (IsCallrecordCheck)
            {
                calls.CheckVisibi = System.Windows.Visibility.Visible;
                calls.TypeName = "Call";
                gaDataType += "Call/";
            }
            else
            {
                calls.CheckVisibi = System.Windows.Visibility.Collapsed;
            }
            if (IsCalendarsCheck)
            {
                calendars.CheckVisibi = System.Windows.Visibility.Visible;
                calendars.TypeName = "Calendars";
                gaDataType += "Calendars/";
            }
            else
            {
                calendars.CheckVisibi = System.Windows.Visibility.Collapsed;
            }
            if (IsWifiCheck)
            {
                wifi.CheckVisibi = System.Windows.Visibility.Visible;
                wifi.TypeName = "Wifi";
                gaDataType += "Wifi/";
            }  
            else
            {
                wifi.CheckVisibi = System.Windows.Visibility.Collapsed;
            }

            // The add order here fixes the order consumers of CheckDataList see.
            CheckDataListModel.CheckDataList.Add(useInfo);
            CheckDataListModel.CheckDataList.Add(contacts);
            CheckDataListModel.CheckDataList.Add(messages);
            CheckDataListModel.CheckDataList.Add(calls);
            CheckDataListModel.CheckDataList.Add(calendars);
            CheckDataListModel.CheckDataList.Add(wifi);

            // Drops the trailing slash; for example, Contacts and Wifi checked gives
            // "Contacts/Wifi/" and then "Contacts/Wifi". This needs at least one category checked,
            // since Substring on an empty string with length -1 throws; the none-selected check in
            // StartScanCommand runs before this, and a throw here is caught there.
            gaDataType = gaDataType.Substring(0, gaDataType.Length - 1);
            // When every category is checked the report sends "All" instead of the full list of
            // names.
            if (IsAllModelCheck == true)
            {
                _gAManager.AsynSendGAReport("UseGD", "SelectDataType", "All");
            }
            else 
            {
                _gAManager.AsynSendGAReport("UseGD", "SelectDataType", gaDataType);
            }
        }

        #region  命令

        /// <summary>
        /// Runs after the master checkbox changes: copies true or false down to all five
        /// categories. With a null (mixed) value neither branch runs and the individual checks stay
        /// as they are.
        /// </summary>
        public RelayCommand AllModelClickCommand
        {
            get
            {
                return new RelayCommand((p) =>
                    {
                        if (IsAllModelCheck == true)
                        {
                            IsContactsCheck = true;
                            IsMessageCheck = true;
                            IsCallrecordCheck = true;
                            IsWifiCheck = true;
                            IsCalendarsCheck = true;
                        }
                        else if (IsAllModelCheck == false)
                        {
                            IsContactsCheck = false;
                            IsMessageCheck = false;
                            IsCallrecordCheck = false;
                            IsWifiCheck = false;
                            IsCalendarsCheck = false;
                        }
                    });
            }
        }

        /// <summary>
        /// Runs after any single category changes and works out the master state from the five
        /// checks again.
        /// </summary>
        public RelayCommand OneModelClickCommand
        {
            get
            {
                return new RelayCommand((p) =>
                    {
                        // All five checked gives true, none gives false, and any other combination
                        // gives null.
                        if (IsContactsCheck && IsMessageCheck && IsCallrecordCheck && IsWifiCheck && IsCalendarsCheck)
                        {
                            IsAllModelCheck = true;
                        }
                        else if (!IsContactsCheck && !IsMessageCheck && !IsCallrecordCheck && !IsWifiCheck && !IsCalendarsCheck)
                        {
                            IsAllModelCheck = false;
                        }
                        else
                        {
                            IsAllModelCheck = null;
                        }
                    });
            }
        }

        /// <summary>
        /// 回退登陆页面
        /// </summary>
        public RelayCommand BackLoginCommand
        {
            get
            {
                // Releases the _googleClass resources before going back, so the login page starts
                // without the current session.
                return new RelayCommand((p) =>
                    {
                        _googleClass.DisposeManage();
                        NavigationCommands.BrowseBack.Execute("/GoogleDataRecovery;component/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
                    });
            }
        }

        /// <summary>
        /// 跳转历史页面
        /// </summary>
        public RelayCommand GotoHistoryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataHistoryView.xaml", _view.NavigationFrame);
                });
            }
        }

        /// <summary>
        /// 开始扫描按钮
        /// </summary>
        public RelayCommand StartScanCommand
        {
            get
            {
                // Records the start in analytics, puts the buttons into the busy state and blocks
                // window closing, then does the checks on a background task. Each failure path
                // restores the idle state, re-enables closing and shows a dialog; only success
                // navigates on.
                return new RelayCommand((p) =>
                {
                    _gAManager.AsynSendGAReport("GoogleDrive", "Download", "");
                    IsEnterStart = false;
                    IsShowStart = true;
                     Messenger.Default.Send<bool>(false, CommonMessageType.MainWindow_IsCanClose);
                    Task.Factory.StartNew(() =>
                    {
                        
                        // First check: general connectivity. Because this code runs off the UI
                        // thread, the bound properties and the dialog are updated through
                        // Execute.OnUIThread.
                        if (!NetworkStatus.CheckNetwork()) 
                        {
                            Execute.OnUIThread(() =>
                            {
                                IsEnterStart = true;
                                IsShowStart = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.MainWindow_IsCanClose);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "",
                                            _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });
                            return;
                        }
                        // Second check: a return of -1 from _googleClass.ChcekAppNetWork is
                        // treated as the same network error as the general check.
                        if (_googleClass.ChcekAppNetWork() == -1)
                        {
                            Execute.OnUIThread(() =>
                            {
                                IsEnterStart = true;
                                IsShowStart = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.MainWindow_IsCanClose);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "",
                                            _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });
                            return;
                        }
                        // False means nothing is checked, so the scan stops with a warning. Null
                        // still goes on, because at least one category is checked.
                        if (IsAllModelCheck == false)
                        {
                            _gAManager.AsynSendGAReport("UseGD", "SelectDataType", "Null");
                            Execute.OnUIThread(() =>
                            {
                                IsEnterStart = true;
                                IsShowStart = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.MainWindow_IsCanClose);
                                 OkMessageDialogCustom.ShowMessage( _view.GetRDString("google_drive_select_download"), "",
                                               _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                            });
                            return;
                        }
                        // A folder under local application data is created and then deleted to
                        // test that the app can write there before the download view opens.
                        string sfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldabex", "Test");
                        bool isWt = true;
                        try
                        {
                            // A folder that already exists is not created again, and isWt stays
                            // true.
                            if (!Directory.Exists(sfPath)) { Directory.CreateDirectory(sfPath); isWt = true; }
                            // List building sits inside the same try, so an exception from it is
                            // handled like a failed write test.
                            SelectedDataAdd();
                        }
                        catch (Exception ex)
                        {
                            isWt = false;
                            logger.Error("UltData_GoogleData exception===>" + ex.ToString());
                        }
                        // isWt is false only when the try block threw.
                        if (isWt)
                        {
                            // The test folder is removed after a successful test, including one
                            // that already existed.
                            Directory.Delete(sfPath);
                            // Navigation is posted to the UI thread with UIThreadBeginInvoke;
                            // window closing stays blocked on this path because no message
                            // re-enables it here.
                            Execute.UIThreadBeginInvoke(() =>
                            {
                                NavigationCommands.GoToPage.Execute("/GoogleDataRecovery;component/Views/GoogleDataShowView.xaml", _view.NavigationFrame);
                            }
                            );
                        }
                        else
                        {
                            // The folder could not be created or the list could not be built, so
                            // the page returns to its idle state and shows the read/write error.
                            Execute.OnUIThread(() =>
                            {
                                IsEnterStart = true;
                                IsShowStart = false;
                                Messenger.Default.Send<bool>(true, CommonMessageType.MainWindow_IsCanClose);
                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_no_read_write"), "",
                                           _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
                            });
                        }

                    });
                });
            }
        }
        #endregion
    }
}
