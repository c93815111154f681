/*
 * Exports the Google Drive records the user has checked (contacts, messages, calls, calendars and
 * Wi-Fi) to a timestamped folder the user picks, as the body of the ExportDataCommand property on
 * this partial view model. On the UI thread the command gathers the checked items, sends analytics
 * counts, and checks the selection, registration and the terminal limit. It then asks for a
 * folder, checks the path length and creates the export folders. A progress dialog is shown and a
 * background task exports each non-empty category in a fixed order. Between categories it checks
 * the cancel flag, the shared isException flag and that the folder still exists. A finally block
 * closes the dialog, opens Explorer on the folder and reports success, partial success or failure
 * by comparing currentIndex with exportListCount.
 */
using AppService.Component;
using AppService.Core;
using CommonRegister.Helpers;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Manager;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery.ViewModels
{
    public partial class GoogleDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand, so every binding or caller gets
        /// its own instance; the lambda reads the view model's fields when it runs, not when the
        /// command is created.
        /// </summary>
        public RelayCommand ExportDataCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Cleared at the start of every run; the background task sets it again only
                    // when it finishes or is cancelled, so an earlier successful export does not
                    // carry over.
                    isExportSuccess = false;
                    // Local buffers for the checked items; the background task captures these
                    // lists, so later changes to the bound collections do not affect an export
                    // already running.
                    List<ContactsDetailInfo> _ContactsList = new List<ContactsDetailInfo>();
                    List<Calendars> _CalendarsList = new List<Calendars>();
                    List<WifiInfo> _WifiList = new List<WifiInfo>();
                    List<CallsInfo> _CallsList = new List<CallsInfo>();
                    List<Messages> _MessagesList = new List<Messages>();
                    // Only contacts also depend on a visibility flag; while isContactsVisib is
                    // false, checked contacts are skipped and the other categories are still
                    // gathered.
                    if (isContactsVisib)
                    {
                        // A null or empty bound collection leaves the buffer empty, so that
                        // category is skipped by the export task.
                        if ((ContactsInfoLists != null) && (ContactsInfoLists.Count() > 0))
                        {
                            foreach (ContactsDetailInfo _contacts in ContactsInfoLists)
                            {
                                if (_contacts.IsChecked == true)
                                    _ContactsList.Add(_contacts);
                            }
                        }
                    }
                    // Same filter for calendars: only items whose IsChecked is exactly true are
                    // copied, so false and null both leave an item out.
                    if ((CalendarsInfoLists != null) && (CalendarsInfoLists.Count() > 0))
                    {
                        foreach (Calendars _Calendars in CalendarsInfoLists)
                        {
                            if (_Calendars.IsChecked == true)
                                _CalendarsList.Add(_Calendars);
                        }
                    }
                    if ((WifiInfosLists != null) && (WifiInfosLists.Count() > 0))
                    {
                        foreach (WifiInfo _wifi in WifiInfosLists)
                        {
                            if (_wifi.IsChecked == true)
                                _WifiList.Add(_wifi);
                        }
                    }
                    if ((CallsInfosLists != null) && (CallsInfosLists.Count() > 0))
                    {
                        foreach (CallsInfo _call in CallsInfosLists)
                        {
                            if (_call.IsChecked == true)
                                _CallsList.Add(_call);
                        }
                    }
                    if ((MessagesInfosLists != null) && (MessagesInfosLists.Count() > 0))
                    {
                        foreach (Messages _message in MessagesInfosLists)
                        {
                            if (_message.IsChecked == true)
                                _MessagesList.Add(_message);
                        }
                    }
                    // The sum of the buffer counts drives the zero check below and, in the finally
                    // block, the comparison with currentIndex that picks the success, partial or
                    // failure message.
                    exportListCount = _MessagesList.Count() + _CallsList.Count() + _WifiList.Count() + _CalendarsList.Count() + _ContactsList.Count() + _ContactsList.Count();
                    // The per-category counts go to analytics before the empty-selection check, so
                    // a run with nothing checked still reports zeros for each category.
                    _gAManager.AsynSendGAReport("ExportDataGD", "Contacts", _ContactsList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Messages", _MessagesList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Calls", _CallsList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Wi-Fi", _WifiList.Count().ToString());
                    _gAManager.AsynSendGAReport("ExportDataGD", "Calendars", _CalendarsList.Count().ToString());
                    // Nothing checked in any category: warn the user and stop before any
                    // registration check, folder prompt or file system work.
                    if (exportListCount <= 0)
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_data_start_tip"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }
                    // Registration is checked only after a non-empty selection; the Reg/UnReg
                    // analytics event is sent either way.
                    if (CommonRegister.Helpers.RegisterHelper.IsRegsitered())
                    {
                        _gAManager.AsynSendGAReport("GoogleDrive", "Recover", "Reg");
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("GoogleDrive", "Recover", "UnReg");
                        // Unregistered users get a registration-limit message through the
                        // messenger, and the command ends without exporting.
                        AppService.Messenger.Messenger.Default.Send(true, "RegisterLimitMessage");
                        return;
                    }
                    //弹框时添加终端判断
                    IsLimitMessage msg = new IsLimitMessage()
                    {
                        Id = TempInfoHelper.accountKey,
                        IsLimit = false
                    };
                    // msg.IsLimit is read straight after the send, so only a handler that sets it
                    // during this call can stop the export.
                    Protocols.SendShowRegisterLimitDialogMessage(msg);
                    if (msg.IsLimit)
                    {
                        return;
                    }
                    // Reset before the export so the completion logic in the finally block counts
                    // from zero for this run.
                    currentIndex = 0;
                    // A null or empty result means the user cancelled the folder picker; the
                    // command ends quietly.
                    string path = OpenBrowserDialog();
                    if (string.IsNullOrEmpty(path)) return;
                    // Paths of 193 characters or more are refused; either answer to the prompt
                    // ends the command, since confirming shows the export-failed message and
                    // cancelling returns at once.
                    if (path.Length >= 193)
                    {
                        if (YesNoMessageDialogCustom.ShowMessage(AppService.Component.Components.LanSer.GetString("scan_export_path_long"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), AppService.Component.Components.LanSer.GetString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            return;
                        }
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_failed"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }
                    // Shared by the background task and its finally block; once any export step
                    // sets it, the remaining categories are skipped and the completion dialog
                    // logic does not run.
                    bool isException = false;
                    // Each run writes under the chosen folder into "UltData for Android", then a
                    // fourteen-digit local timestamp folder, then "Google Drive Data", so repeated
                    // exports do not share a folder unless started within the same second.
                    string exportTypePath = Path.Combine(path, "UltData for Android", DateTime.Now.ToString("yyyyMMddHHmmss"), "Google Drive Data");
                    try
                    {
                        // Folder creation errors are mapped to user messages: access denied goes
                        // to NoPermissioException, other I/O failures are logged and go to
                        // NoEnoughSpaceException, and the command ends before any dialog or task
                        // is started.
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

                    if (path != null)
                    {
                        // The dialog is kept in a field because the background task and its
                        // finally block update and close it; OnClosingClick lets closing the
                        // dialog go through ClickCancelResult.
                        exportDialog = new GoogleDataExportDialog();
                        exportDialog.OnClosingClick = new Func<bool>(() => ClickCancelResult());
                        // BeginInvoke queues the ShowDialog call instead of running it now, so the
                        // command continues and starts the export task while the dialog is being
                        // opened.
                        Execute.UIThreadBeginInvoke(() =>
                        {
                            exportDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            exportDialog.Owner = Application.Current.MainWindow;
                            WindowManager.ShowDialog(exportDialog);
                        });

                        // Created in the signalled state, so waits on it pass until something
                        // resets it; _isCancelled is cleared so a cancel from an earlier run does
                        // not stop this one.
                        _autoExportResetEvent = new ManualResetEvent(true);
                        _isCancelled = false;
                        // Copied to a field so the completion code in the finally block can open
                        // Explorer on the folder of this run.
                        exportpath = exportTypePath;
                        // The export runs off the UI thread; UI work inside it, such as the
                        // completion dialogs, is sent back with Execute.OnUIThread.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                _gAManager.AsynSendGAReport("GoogleDrive", "Recovering", "");
                                // Contacts are written twice, first as CSV and then as HTML, each
                                // in its own try block with the same error mapping as the other
                                // categories.
                                if (_ContactsList.Count() > 0)
                                {
                                    try
                                    {
                                        // Cancel is checked before each category: the task marks
                                        // isExportSuccess and returns, and the finally block still
                                        // closes the dialog because isException is still false.
                                        if (_isCancelled)
                                        {
                                            isExportSuccess = true;
                                            return;
                                        }
                                        ContactsExportToCSV(exportTypePath, _ContactsList);
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                        // No return here; the isException check after the try
                                        // block ends the task.
                                        isException = true;
                                        NoPermissioException();
                                    }
                                    catch (DirectoryNotFoundException)
                                    {
                                        isException = true;
                                        DisconnectException();
                                        return;
                                    }
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("ContactsExportToCSV export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("ContactsExportToCSV ++" + ex.ToString());
                                    }
                                    // Stops before the HTML step if the CSV step set isException,
                                    // so a failed contact export does not go on to write a second
                                    // file.
                                    if (isException)
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        if (_isCancelled) return;
                                        // The folder is checked again before each write after the
                                        // first; if it is gone, for example because its drive was
                                        // removed, the disconnect handler runs instead of letting
                                        // the write fail.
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
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("ContactsExportToHtlm export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("ContactsExportToHtlm ++" + ex.ToString());
                                    }
                                }
                                // Checked between categories so that an error in any earlier step,
                                // including one whose catch did not return, skips all later
                                // categories.
                                if (isException)
                                {
                                    return;
                                }
                                // Messages are exported second, with the same cancel check, folder
                                // check and error mapping as contacts.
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
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("messages export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("ExportMessages ++" + ex.ToString());
                                    }
                                }
                                // Guards the calls step with the same shared flag.
                                if (isException)
                                {
                                    return;
                                }
                                // Calls are exported third, as CSV.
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
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("CallExportToCSV export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("CallExportToCSV ++" + ex.ToString());
                                    }
                                }
                                // Guards the calendars step with the same shared flag.
                                if (isException)
                                {
                                    return;
                                }
                                // Calendars are exported fourth, as CSV.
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
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("CalendarsExportToCSV export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("CalendarsExportToCSV ++" + ex.ToString());
                                    }
                                }
                                // Guards the Wi-Fi step with the same shared flag.
                                if (isException)
                                {
                                    return;
                                }
                                // Wi-Fi is exported last; in this block the access-denied handler
                                // also returns at once.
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
                                    catch (IOException ex)
                                    {
                                        isException = true;
                                        logger.Error("WifiExportToCSV export is failed ==> " + ex.ToString());
                                        NoEnoughSpaceException(exportTypePath);
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        isException = true;
                                        logger.Error("WifiExportToCSV ++" + ex.ToString());
                                    }
                                }


                                // Reached after the Wi-Fi step; it marks the export finished and
                                // pushes a last progress update before the finally block closes
                                // the dialog.
                                isExportSuccess = true;

                                UpdateExportDialogProgress();
                            }
                            catch
                            {
                                // Any exception that escapes the per-category handlers ends the
                                // task without a message; the finally block still runs, and
                                // isException decides whether it shows the summary.
                                return;
                            }
                            finally
                            {
                                // The finally block runs for every exit from the try block,
                                // including early returns. When isException is set, the close,
                                // Explorer and summary steps are all skipped.
                                if (!isException)
                                {
                                    // A cancelled run skips forcing the bar to 100% but still goes
                                    // on to close the dialog and show the summary.
                                    if (!_isCancelled)
                                    {
                                        // IsCancel is cleared before the bar is set to 100%,
                                        // before the dialog is closed on the UI thread.
                                        exportDialog.IsCancel = false;
                                        exportDialog.UpdateProgress(100);
                                    }
                                    // Window, Explorer and message box work must happen on the UI
                                    // thread, so it is marshalled there from the background task.
                                    Execute.OnUIThread(() =>
                                    {
                                        if (exportDialog != null)
                                        {
                                            exportDialog.Close();
                                        }
                                        // Explorer is opened with /select on the export folder
                                        // only if it still exists, so a removed drive does not
                                        // launch Explorer on a missing path.
                                        if (Directory.Exists(exportpath))
                                        {
                                            System.Diagnostics.Process.Start("explorer.exe", "/select," + exportpath);
                                        }
                                        // With exportListCount of 1 there are only two outcomes:
                                        // currentIndex 1 shows success and anything else shows
                                        // failure.
                                        if (exportListCount == 1)//this is only one file
                                        {
                                            if (currentIndex == exportListCount)
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "SuccessRecoveryGD");//恢复谷歌数据
                                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_succeed"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                                            }
                                            else
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "FailRecoveryGD");//恢复谷歌数据
                                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_failed"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                            }
                                        }
                                        else
                                        {
                                            // With more than one item, currentIndex 0 means
                                            // nothing was counted as exported and is reported as
                                            // failure; reaching exportListCount is success, and
                                            // any value in between is partial.
                                            if (currentIndex == 0)
                                            {
                                                _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "FailRecoveryGD");//恢复谷歌数据
                                                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_failed"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                            }
                                            else
                                            {
                                                // For example, with exportListCount 5, currentIndex
                                                // 5 shows the success message, while 3 sends
                                                // PartRecoveryGD and shows the export-complete
                                                // warning.
                                                if (currentIndex == exportListCount)
                                                {
                                                    _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "SuccessRecoveryGD");//恢复谷歌数据
                                                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_succeed"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                                                }
                                                else
                                                {
                                                    _gAManager.AsynSendGAReport("GoogleDrive", "RecoveryComplete", "PartRecoveryGD");//恢复谷歌数据
                                                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_complete"), "", AppService.Component.Components.LanSer.GetString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                                }
                                            }
                                        }
                                    });

                                }
                            }
                        });
                    }


                });
            }
        }
    }
}
