/*
 * Exports the checked contacts, calendars, Wi-Fi entries, calls and messages to a folder the user
 * picks. On the UI thread, the command copies the checked items into five local lists and sends
 * count reports through _gAManager. It stops early if nothing is selected, the account check
 * fails, the limit message comes back with IsLimit set, the folder dialog is dismissed or the path
 * is too long. Otherwise it creates a timestamped folder, shows a progress dialog and runs the
 * exports one type at a time on a background task, stopping at the first recorded failure. A
 * finally block then closes the dialog, opens Explorer on the folder and picks a success, partial
 * or failure message by comparing currentIndex with exportListCount.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using GoogleDataRecovery.Views;
using TS.UI.Presentations;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using System.Windows;
using AppService.Component;
using DeleteDataRecover.Helper;
using UltData_Android.Themes.Controls;
using AppService;
using AppService.Core;
using System.IO;
using System.Diagnostics;
using System.Threading;
using static AppService.Component.Components;

#endregion

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// The getter builds a new RelayCommand on every read, so each binding that reads the
        /// property holds its own instance. The lambda's parameter p is not used.
        /// </summary>
        public RelayCommand ExportDataCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Cleared at the start so a value left by an earlier run does not carry into
                    // this one.
                    isExportSuccess = false;

                    #region 收集选择的数据
                    // These local lists are captured by the background task further down. They
                    // hold the items that were checked at the moment of the click, so unchecking
                    // an item during the export does not remove it.
                    List<ContactsDetailInfo> _ContactsList = new List<ContactsDetailInfo>();
                    List<Calendars> _CalendarsList = new List<Calendars>();
                    List<WifiInfo> _WifiList = new List<WifiInfo>();
                    List<CallsInfo> _CallsList = new List<CallsInfo>();
                    List<Messages> _MessagesList = new List<Messages>();
                    // Only contacts are gated on a visibility flag; the other four types are
                    // collected whatever their visibility. When contacts are hidden, the
                    // "Contacts" entry is still added to the dictionary with a count of 0.
                    if (isContactsVisib)
                    {
                        if (ContactsInfoLists != null && ContactsInfoLists.Count() > 0)
                        {
                            foreach (ContactsDetailInfo item in this.ContactsInfoLists)
                            {
                                // An item is taken only when IsChecked compares equal to true.
                                // Unchecked items, and any item whose IsChecked is not true, are
                                // skipped.
                                if (item.IsChecked == true)
                                {
                                    _ContactsList.Add(item);
                                }
                            }
                        }
                    }
                    // Keys are added once each, in the order Contacts, Calendars, Wifi, Calls,
                    // Messages. The loop at the summary string walks them in that order. Adding a
                    // key a second time would make Add throw.
                    Dictionary<string, int> _eventDictionaryDiscoveredDataTypeInfo = new Dictionary<string, int>();
                    _eventDictionaryDiscoveredDataTypeInfo.Add("Contacts", _ContactsList.Count);
                    if (CalendarsInfoLists != null && CalendarsInfoLists.Count() > 0)
                    {
                        foreach (Calendars item in this.CalendarsInfoLists)
                        {
                            if (item.IsChecked == true)
                            {
                                _CalendarsList.Add(item);
                            }
                        }
                    }
                    _eventDictionaryDiscoveredDataTypeInfo.Add("Calendars", _CalendarsList.Count);
                    if (WifiInfosLists != null && WifiInfosLists.Count() > 0)
                    {
                        foreach (WifiInfo item in this.WifiInfosLists)
                        {
                            if (item.IsChecked == true)
                            {
                                _WifiList.Add(item);
                            }
                        }
                    }
                    _eventDictionaryDiscoveredDataTypeInfo.Add("Wifi", _WifiList.Count);
                    if (CallsInfosLists != null && CallsInfosLists.Count() > 0)
                    {
                        foreach (CallsInfo item in this.CallsInfosLists)
                        {
                            if (item.IsChecked == true)
                            {
                                _CallsList.Add(item);
                            }
                        }
                    }
                    _eventDictionaryDiscoveredDataTypeInfo.Add("Calls", _CallsList.Count);
                    if (MessagesInfosLists != null && MessagesInfosLists.Count() > 0)
                    {
                        foreach (Messages item in this.MessagesInfosLists)
                        {
                            if (item.IsChecked == true)
                            {
                                _MessagesList.Add(item);
                            }
                        }
                    }
                    _eventDictionaryDiscoveredDataTypeInfo.Add("Messages", _MessagesList.Count);
                    #endregion
                    // Adds the five counts, with the contacts count added twice. For example, 2
                    // contacts and 1 message give 2+1+2 = 5. The result is stored in a field, and
                    // the completion logic in the finally block reads it.
                    exportListCount = _MessagesList.Count() + _CallsList.Count() + _WifiList.Count() + _CalendarsList.Count() + _ContactsList.Count() + _ContactsList.Count();
                    // One report is sent per type with its count as a string, including types
                    // whose count is 0. These are sent before the empty-selection check, so they
                    // go out even when nothing is exported.
                    _gAManager.AsynSendGAReport("ExportDataGD", "Contacts", _ContactsList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Messages", _MessagesList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Calls", _CallsList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Wi-Fi", _WifiList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Calendars", _CalendarsList.Count().ToString());
                    // If the scan did not end as Stop but the download was cancelled, the
                    // completion type is relabeled as Error. That value becomes Label3 of the
                    // Click_Recover report below.
                    if (this._scanCompleteType != ScanCompleteType.Stop)
                    {
                        if (isCancelDownload)
                        {
                            _scanCompleteType = ScanCompleteType.Error;
                        }
                    }
                    // Builds a summary such as "Contacts(3);Calls(2);" from the types with a
                    // nonzero count, in dictionary order. It stays an empty string when every
                    // count is 0.
                    string discovDataCount = "";
                    foreach (var item in _eventDictionaryDiscoveredDataTypeInfo)
                    {
                        string key = item.Key;
                        int value = item.Value;
                        if (value > 0)
                        {
                            discovDataCount += $"{key}({value});";
                            // One DataInfo report is sent per selected type. Label1 carries the
                            // type key, and the other labels carry the literal text "null".
                            _gAManager.SendCoreFuncMultiLabelGAReportAsyn(DataAnalystics_Helper.TypeLabelAnalystics.DataInfo.ToString(), DataAnalystics_Helper.ActionLabelAnalystics.Info_ClickRecover.ToString(), new Dictionary<string, string>() {
                                {DataAnalystics_Helper.FourLabelName.Label1.ToString(),key??""},
                                {DataAnalystics_Helper.FourLabelName.Label2.ToString(),"null"},
                                {DataAnalystics_Helper.FourLabelName.Label3.ToString(),"null"},
                                {DataAnalystics_Helper.FourLabelName.Label4.ToString(),"null"}
                            },"");
                        }
                    }

                    // This summary report is sent once per click, before the empty-selection
                    // check, so it is also sent when nothing is chosen (Label1 is then an empty
                    // string).
                    _gAManager.SendCoreFuncMultiLabelGAReportAsyn(DataAnalystics_Helper.TypeLabelAnalystics.DataRecover.ToString(), DataAnalystics_Helper.ActionLabelAnalystics.Click_Recover.ToString(), new Dictionary<string, string>() {
                                {DataAnalystics_Helper.FourLabelName.Label1.ToString(),discovDataCount??""},
                                {DataAnalystics_Helper.FourLabelName.Label2.ToString(),DataAnalystics_Helper.LabeDevie.PC.ToString()},
                                {DataAnalystics_Helper.FourLabelName.Label3.ToString(),_scanCompleteType.ToString()??""},
                                {DataAnalystics_Helper.FourLabelName.Label4.ToString(),"null"}
                            },"");
                    // With nothing selected, the user gets a warning and the command returns
                    // before the account check, the folder dialog or any file work.
                    if (exportListCount <= 0)
                    {
                        TS.UI.Controls.MessageBoxResult result = OkMessageDialogCustom.ShowMessage(_view.GetRDString("googledatarecovery_scan_data_start_tip"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }

                    #region 检查帐户
                    string _Key;
                    // When CanUseFeatureAccountCenterV3 returns false, the command reports UnReg,
                    // sets currentModelName, calls SendShowBuy and sends RegisterLimitMessage,
                    // then returns without exporting. The _Key out value is not used afterwards.
                    if (!UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out _Key))
                    {
                        _gAManager.AsynSendGAReport("GoogleDrive", "Recover", "UnReg");
                        DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "GoogleDriveModel";
                        UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_Recover_Scan");
                        AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                        return;
                    }
                    _gAManager.AsynSendGAReport("GoogleDrive", "Recover", "Reg");
                    #endregion

                    #region 检测注册限制
                    // The accountKey held by TempInfoHelper becomes the Id of the limit message.
                    var devie = GoogleDataRecovery.Helper.TempInfoHelper.accountKey;
                    GoogleDataRecovery.Manager.IsLimitMessage isLimitMessage = new GoogleDataRecovery.Manager.IsLimitMessage()
                    {
                        Id = devie,
                        IsLimit = false
                    };
                    // The message object is handed to the sender and its IsLimit is read right
                    // after the call returns. Only a change made to this object before
                    // SendShowRegisterLimitDialogMessage returns can stop the export here.
                    GoogleDataRecovery.Manager.Protocols.SendShowRegisterLimitDialogMessage(isLimitMessage);
                    if (isLimitMessage.IsLimit)
                    {
                        return;
                    }
                    #endregion

                    #region
                    // currentIndex starts at 0 for every run; the completion messages compare it
                    // against exportListCount.
                    currentIndex = 0;

                    // A null or empty result is treated as a dismissed dialog, and the command
                    // returns silently.
                    var selectedPath = this.OpenBrowserDialog();
                    if (string.IsNullOrEmpty(selectedPath))
                    {
                        return;
                    }
                    else
                    {
                        // A selected path of 193 characters or more always ends the command.
                        // Cancel returns at once, and confirming shows the export-failed message
                        // and then returns, so no folder is created for such a path.
                        if (selectedPath.Length >= 193)
                        {
                            TS.UI.Controls.MessageBoxResult tips;
                            tips = YesNoMessageDialogCustom.ShowMessage(
                                LanSer.GetString("googledatarecovery_scan_export_path_long"),
                                "",
                                LanSer.GetString("btn_ok"),
                                LanSer.GetString("btn_cancel"),
                                MessageBoxImage.Warning,
                                Application.Current.MainWindow);
                            /////取消
                            if (tips != TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                return;
                            }
                            else // 确定
                            {
                                OkMessageDialogCustom.ShowMessage(
                                     _view.GetRDString("scan_export_failed"),
                                     "",
                                     LanSer.GetString("btn_ok"),
                                     MessageBoxImage.Warning,
                                     Application.Current.MainWindow);
                                return;
                            }
                        }
                    }
                    bool isException = false;
                    // The export root is selectedPath, then a fixed folder name, then a 14-digit
                    // local timestamp down to the second, then "Google Drive Data". Two exports
                    // started in the same second therefore resolve to the same folder.
                    string exportTypePath = Path.Combine(selectedPath, "UltData for Android", DateTime.Now.ToString("yyyyMMddHHmmss"), "Google Drive Data");
                    // The folder is created on the calling thread before any dialog appears. A
                    // permission error shows the permission message, and an IOException is logged
                    // and reported as a space problem; both return. Any other exception type is
                    // not caught here.
                    try
                    {
                        dataExportBase.CreateExportFloders(exportTypePath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        NoPermissioException();
                        return;
                    }
                    catch (IOException)
                    {
                        logger.Error("CreateExportFloders  exportTypePath  is failed ===>");
                        NoEnoughSpaceException(exportTypePath);
                        return;
                    }
                    // At this point selectedPath is already known to be non-empty, so this block
                    // is entered on every path that gets this far.
                    if (selectedPath != null)
                    {
                        // A new dialog is created for each run, and its OnClosingClick is wired to
                        // ClickCancelResult before it is shown.
                        exportDialog = new Dialogs.GoogleDataExportDialog();
                        exportDialog.OnClosingClick = ClickCancelResult;
                        // Showing the dialog is queued with BeginInvoke, so the code goes on to
                        // start the background task without waiting for the modal ShowDialog call
                        // to return.
                        Execute.UIThreadBeginInvoke(new Action(() =>
                        {
                            exportDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            exportDialog.Owner = Application.Current.MainWindow;
                            WindowManager.ShowDialog(exportDialog);
                        }));

                        // A signaled ManualResetEvent is created and _isCancelled is cleared
                        // before the task starts, so the task begins from a fresh state for this
                        // run.
                        _autoExportResetEvent = new ManualResetEvent(true);
                        _isCancelled = false;
                        // The folder path is stored in a field; the finally block reads this
                        // field, not the local variable, when opening Explorer.
                        this.exportpath = exportTypePath;
                        // The task exports in a fixed order: contacts (CSV, then HTML), messages,
                        // calls, calendars, then Wi-Fi. A type with an empty list is skipped. A
                        // return anywhere in the lambda still runs the finally block.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                // Any exception that escapes the per-type handlers is swallowed by
                                // the empty catch below, so the finally block still runs and the
                                // task does not fault.
                                try
                                {
                                    _gAManager.AsynSendGAReport("GoogleDrive", "Recovering", "");
                                    if (_ContactsList.Count() > 0)
                                    {
                                        try
                                        {
                                            // A cancellation seen before a step sets
                                            // isExportSuccess to true and returns; with
                                            // isException still false, the finally block closes
                                            // the dialog and shows a result message.
                                            if (_isCancelled)
                                            {
                                                isExportSuccess = true;
                                                return;
                                            }
                                            // Each step shares one catch pattern, and every branch
                                            // sets isException. A permission error shows its
                                            // message, a missing directory is reported as a
                                            // disconnect, and an IOException is logged and
                                            // reported as a space problem. Any other exception is
                                            // only logged. Setting isException makes the following
                                            // check stop the run.
                                            ContactsExportToCSV(exportTypePath, _ContactsList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            isException = true;
                                            NoPermissioException();
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e3)
                                        {
                                            isException = true;
                                            logger.Error("ContactsExportToCSV export is failed ==> " + e3.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("ContactsExportToCSV ++" + ex.ToString());
                                        }
                                        // This stops before the HTML export when the CSV export
                                        // recorded a failure, including the permission case, which
                                        // does not return by itself.
                                        if (isException)
                                        {
                                            return;
                                        }
                                        try
                                        {
                                            // A cancellation seen here returns without setting
                                            // isExportSuccess, unlike the other cancellation
                                            // checks.
                                            if (_isCancelled)
                                            {
                                                return;
                                            }
                                            // Before each step after the first, the code checks
                                            // that the export folder still exists. If it has gone,
                                            // for example on a removed drive, the run is reported
                                            // as a disconnect and stops.
                                            if (!Directory.Exists(exportTypePath))
                                            {
                                                isException = true;
                                                DisconnectException();
                                                return;
                                            }
                                            ContactsExportToHtlm(exportTypePath, _ContactsList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            isException = true;
                                            NoPermissioException();
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e2)
                                        {
                                            isException = true;
                                            logger.Error("ContactsExportToHtlm export is failed ==> " + e2.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("ContactsExportToHtlm ++" + ex.ToString());
                                        }
                                    }
                                    // Guards between types: a failure recorded in one type keeps
                                    // every later type from running.
                                    if (isException)
                                    {
                                        return;
                                    }
                                    // Messages go through the same cancellation check, folder
                                    // check and catch pattern as contacts.
                                    if (_MessagesList.Count() > 0)
                                    {
                                        try
                                        {
                                            if (_isCancelled)
                                            {
                                                isExportSuccess = true;
                                                return;
                                            }
                                            if (!Directory.Exists(exportTypePath))
                                            {
                                                isException = true;
                                                DisconnectException();
                                                return;
                                            }
                                            ExportMessages(exportTypePath, _MessagesList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            isException = true;
                                            NoPermissioException();
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e6)
                                        {
                                            isException = true;
                                            logger.Error("messages export is failed ==> " + e6.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("ExportMessages ++" + ex.ToString());
                                        }
                                    }
                                    if (isException)
                                    {
                                        return;
                                    }
                                    // Calls follow the same sequence: cancellation check, folder
                                    // check, export, then the shared catch pattern.
                                    if (_CallsList.Count() > 0)
                                    {
                                        try
                                        {
                                            if (_isCancelled)
                                            {
                                                isExportSuccess = true;
                                                return;
                                            }
                                            if (!Directory.Exists(exportTypePath))
                                            {
                                                isException = true;
                                                DisconnectException();
                                                return;
                                            }
                                            CallExportToCSV(exportTypePath, _CallsList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            isException = true;
                                            NoPermissioException();
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e3)
                                        {
                                            isException = true;
                                            logger.Error("CallExportToCSV export is failed ==> " + e3.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("CallExportToCSV ++" + ex.ToString());
                                        }
                                    }
                                    if (isException)
                                    {
                                        return;
                                    }
                                    // Calendars follow the same sequence as calls.
                                    if (_CalendarsList.Count() > 0)
                                    {
                                        try
                                        {
                                            if (_isCancelled)
                                            {
                                                isExportSuccess = true;
                                                return;
                                            }
                                            if (!Directory.Exists(exportTypePath))
                                            {
                                                isException = true;
                                                DisconnectException();
                                                return;
                                            }
                                            CalendarsExportToCSV(exportTypePath, _CalendarsList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            isException = true;
                                            NoPermissioException();
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e3)
                                        {
                                            isException = true;
                                            logger.Error("CalendarsExportToCSV export is failed ==> " + e3.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("CalendarsExportToCSV ++" + ex.ToString());
                                        }
                                    }
                                    if (isException)
                                    {
                                        return;
                                    }

                                    // Wi-Fi is the last type, and no isException check follows it.
                                    if (_WifiList.Count() > 0)
                                    {
                                        try
                                        {
                                            if (_isCancelled)
                                            {
                                                isExportSuccess = true;
                                                return;
                                            }
                                            if (!Directory.Exists(exportTypePath))
                                            {
                                                isException = true;
                                                DisconnectException();
                                                return;
                                            }
                                            WifiExportToCSV(exportTypePath, _WifiList);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            // Here the permission branch returns directly, while
                                            // in the earlier types it relies on the isException
                                            // check that follows; either way the run ends with
                                            // isException set.
                                            isException = true;
                                            NoPermissioException();
                                            return;
                                        }
                                        catch (DirectoryNotFoundException)
                                        {
                                            isException = true;
                                            DisconnectException();
                                            return;
                                        }
                                        catch (IOException e3)
                                        {
                                            isException = true;
                                            logger.Error("WifiExportToCSV export is failed ==> " + e3.ToString());
                                            NoEnoughSpaceException(exportTypePath);
                                            return;
                                        }
                                        catch (Exception ex)
                                        {
                                            isException = true;
                                            logger.Error("WifiExportToCSV ++" + ex.ToString());
                                        }
                                    }
                                    // Reached once the Wi-Fi step is done or skipped. A Wi-Fi
                                    // failure handled by the general catch also reaches here,
                                    // because that catch does not return.
                                    isExportSuccess = true;
                                    UpdateExportDialogProgress();

                                }
                                catch
                                {
                                }
                            }
                            finally
                            {
                                // The dialog is closed and a result is shown only when no failure
                                // was recorded; on every path that set isException, this block
                                // does nothing. Cancelled runs leave isException false and still
                                // get here.
                                if (!isException)
                                {
                                    if (!_isCancelled)
                                    {
                                        // The progress is forced to 100 only for runs that were
                                        // not cancelled. This call is made from the background
                                        // thread, not through the UI-thread dispatcher.
                                        exportDialog.IsCancel = false;
                                        exportDialog.UpdateProgress(100.00f);
                                    }
                                    // Closing the dialog, launching Explorer and showing the
                                    // message box all happen in one action marshaled onto the UI
                                    // thread.
                                    Execute.OnUIThread(() =>
                                    {
                                        if (exportDialog != null)
                                        {
                                            exportDialog.Close();
                                        }
                                        if (Directory.Exists(exportpath))
                                        {
                                            // The "/select," argument opens Explorer on the parent
                                            // folder with the export folder highlighted. It runs
                                            // only if that folder still exists.
                                            Process.Start("explorer.exe", "/select," + exportpath);
                                        }
                                        // For a single expected item, the result is a success when
                                        // currentIndex reached 1, and a failure otherwise.
                                        if (exportListCount == 1)
                                        {
                                            if (currentIndex == exportListCount)
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "SuccessRecoveryGD");
                                                OkMessageDialogCustom.ShowMessage(
                                                    _view.GetRDString("scan_export_succeed"),
                                                    "",
                                                    LanSer.GetString("btn_ok"),
                                                    MessageBoxImage.Information, Application.Current.MainWindow);
                                            }
                                            else
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "FailRecoveryGD");
                                                OkMessageDialogCustom.ShowMessage(
                                                     _view.GetRDString("scan_export_failed"),
                                                     "",
                                                     LanSer.GetString("btn_ok"),
                                                     MessageBoxImage.Warning, Application.Current.MainWindow);
                                            }
                                        }
                                        else
                                        {
                                            // For more than one expected item: a currentIndex of 0
                                            // means failure, and a currentIndex equal to
                                            // exportListCount means success. Any other value
                                            // counts as partial; for example, with exportListCount
                                            // 5 and currentIndex 3, the PartRecoveryGD report and
                                            // the scan_export_complete message are used.
                                            if (currentIndex == 0)
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "FailRecoveryGD");
                                                OkMessageDialogCustom.ShowMessage(
                                                     _view.GetRDString("scan_export_failed"),
                                                     "",
                                                     LanSer.GetString("btn_ok"),
                                                     MessageBoxImage.Warning, Application.Current.MainWindow);
                                            }
                                            else if (currentIndex == exportListCount)
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "SuccessRecoveryGD");
                                                OkMessageDialogCustom.ShowMessage(
                                                    _view.GetRDString("scan_export_succeed"),
                                                    "",
                                                    LanSer.GetString("btn_ok"),
                                                    MessageBoxImage.Information, Application.Current.MainWindow);
                                            }
                                            else
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "PartRecoveryGD");
                                                OkMessageDialogCustom.ShowMessage(
                                                    _view.GetRDString("scan_export_complete"),
                                                    "",
                                                    LanSer.GetString("btn_ok"),
                                                    MessageBoxImage.Warning, Application.Current.MainWindow);
                                            }
                                        }
                                    });
                                }
                            }
                        });
                    }
                    #endregion
                });
            }
        }
    }
}
