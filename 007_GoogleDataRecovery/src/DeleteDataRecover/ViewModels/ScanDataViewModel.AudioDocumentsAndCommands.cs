/*
 * Collects audio and document files from the connected Android device and holds the scan page's
 * commands. For each path in sdPathList, the ADB service is asked for files matching a suffix
 * list, and the JSON listing it writes to a temp file is read back. Each listed file is then
 * pulled into a per-category temp folder and recorded in the classification collections and
 * counters. The isClickStop flag, set by StopScanCommand, is checked inside these loops so a stop
 * ends the pulling early. Recovery to the device passes several guards, then sends one SDK insert
 * request on a background task while a progress dialog opens on the UI thread. ReStartService sets
 * _isDisconnectDevice and _reConnectSDK, and that background task reads both before it sends.
 */
using AndroidDataNetServer;
using AndroidProc;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Manager;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TS.Common;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Works in two phases: it first gathers every remote path from all storage roots, then
        /// pulls the files one at a time. The outer catch only logs, so files already pulled and
        /// counted stay recorded when a later step throws.
        /// </summary>
        private void GetAudioFilePath()
        {
            try
            {
                // Pulled audio files are stored under TempSavePath/Audio, and the folder is
                // created on first use.
                string tempSavePath = Path.Combine(TempInfoHelper.TempSavePath, "Audio");
                if (!Directory.Exists(tempSavePath))
                {
                    Directory.CreateDirectory(tempSavePath);
                }
                // The semicolon-separated suffix list is passed to AdbGetFilesBySuffix unchanged,
                // so a new audio type is added by extending this string.
                string extension = "aa3;aac;ac3;ape;dac;dts;flac;m4a;mp2;mp3;mpa;slk;amr;midi;mid;aiff;ogg;mka;wav;wma;opus;asf;at3;afc;omf;m3d;am;dmse;emp;ptf;cda;cpf;kpi;dss";

                List<string> remoteFiles = new List<string>();

                // One listing is made per storage root, and the index goes into the JSON file
                // name. The second root, for example, writes "1out.json", so the roots of one run
                // do not overwrite each other's listings.
                for (int j = 0; j < sdPathList.Count; j++)
                {
                    string outJsonPath = Path.Combine(tempSavePath, j.ToString() + "out.json");
                    AdbSdkError err = _adbService.AdbGetFilesBySuffix(outJsonPath, sdPathList[j], extension);
                    if (err == AdbSdkError.ADB_SDK_RESULT_OK)
                    {
                        try
                        {
                            // The listing is expected to be an object with "file_count" and a
                            // "files" array whose entries each carry a "file" key. A missing key
                            // throws into the inner catch, which skips only this root.
                            JObject filesJson = ReadFromJsonFile(outJsonPath);
                            if (filesJson != null)
                            {
                                JToken jToken1 = filesJson["file_count"];
                                string file_count = jToken1.ToString();
                                // totleFilesCount grows by the count the device reports, not by
                                // the number of paths collected, so after a stop the two can
                                // differ.
                                totleFilesCount += Convert.ToInt32(file_count);
                                JToken jToken2 = filesJson["files"];

                                foreach (JToken item in jToken2)
                                {
                                    JObject obj = (JObject)item;
                                    // This break leaves only the current root's file loop. The
                                    // outer loop still runs the ADB listing for the remaining
                                    // roots.
                                    if (isClickStop)
                                    {
                                        break;
                                    }
                                    string file = (string)obj["file"];
                                    remoteFiles.Add(file);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetPicturePath In Exception===>" + ex.ToString());
                        }
                    }
                    else
                    {
                        logger.Warn("AdbGetFilesBySuffix Audio Error===>" + err.ToString());
                    }
                }
                // getAudioJson is set once the listing phase ends, whether or not any root
                // returned files.
                getAudioJson = true;
                // j1 numbers name collisions for the whole call rather than for each name. The
                // first clash gets "_1", and the next clash, with any name, gets "_2".
                int j1 = 1;
                foreach (string filePath in remoteFiles)
                {
                    if (isClickStop)
                    {
                        break;
                    }
                    string title = filePath.TSGetFileName();
                    // Each character that Windows rejects in file names is replaced with an
                    // underscore. For example, "a:b.mp3" becomes "a_b.mp3".
                    if (title.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Audio file is have InvalidFileNameChars===>" + title);
                            title = title.Replace(invalidChar.ToString(), "_");
                        }
                    }
                    string localFile = Path.Combine(tempSavePath, title);
                    // 260 is the classic Windows path limit. The title is cut from its start so
                    // that the directory, the separator and the title add up to 260 characters: a
                    // 100-character folder leaves a 159-character title. The tail of the name,
                    // extension included, is dropped by the cut.
                    if (localFile.Length >= 260)
                    {
                        logger.Info("Documnet file more path length:" + filePath);
                        int length = 260 - localFile.TSGetDirectoryName().Length - 1;
                        title = title.Substring(0, length);
                        localFile = Path.Combine(tempSavePath, title);
                    }
                    // A name that already exists in the folder gets the shared counter added
                    // before its extension, so "song.mp3" becomes "song_1.mp3".
                    if (File.Exists(localFile))
                    {
                        string fileNameOnly = Path.GetFileNameWithoutExtension(localFile);
                        string extensionName = Path.GetExtension(localFile);
                        string newFullName = fileNameOnly + "_" + j1.ToString() + "" + extensionName;
                        localFile = Path.Combine(localFile.TSGetDirectoryName(), newFullName);
                        j1++;
                    }
                    // Each pull may run for up to 180000 ms, which is three minutes, before it
                    // times out.
                    AdbSdkError err = _adbService.AdbPullFileWithTimeOut(filePath, localFile, 180000);
                    if (err == AdbSdkError.ADB_SDK_RESULT_OK)
                    {
                        // A pull that reports success but leaves no local file is only logged.
                        // Nothing is added to the collections, though pullFileCount still
                        // increases below.
                        if (!File.Exists(localFile))
                        {
                            logger.Info("GetAudioFilePath Path is Not Found");
                        }
                        else
                        {
                            MoreDataFileInfo pulledFile = new MoreDataFileInfo();
                            pulledFile.LocalPath = localFile;
                            pulledFile.ExtensionName = Path.GetExtension(localFile);
                            pulledFile.Title = localFile.TSGetFileName();
                            pulledFile.TitleParent = "Audio";
                            FileInfo ifFile = new System.IO.FileInfo(localFile);
                            pulledFile.Size = ifFile.Length;
                            pulledFile.CreateTime = ifFile.LastWriteTime.ToShortDateString();
                            pulledFile.CreateTimeSort = ifFile.LastWriteTime;
                            // The device path decides the category, ignoring case.
                            // "/sdcard/Music/a.mp3" counts as existing ("B"), while
                            // "/sdcard/Download/a.mp3" counts as deleted ("A").
                            if (!filePath.ToLower().Contains("/audio/") && !filePath.ToLower().Contains("/music/"))
                            {
                                pulledFile.IsDeleted = true;
                                pulledFile.DeletedStr = "A";
                                audioClassification.DeletedDataFileInfos.Add(pulledFile);
                            }
                            else
                            {
                                pulledFile.IsDeleted = false;
                                pulledFile.DeletedStr = "B";
                                audioClassification.ExistDataFileInfos.Add(pulledFile);
                            }
                            // Whatever its category, every pulled file also goes into
                            // AudioInfoFiles and the all-files list. ShowBoxCount refreshes the
                            // displayed counts after each file.
                            AudioInfoFiles.Add(pulledFile);
                            AudioClassification.AllDataFileInfos.Add(pulledFile);
                            AudioCountTotal++;
                            ShowBoxCount();
                            // The search total is kept equal to the full audio count as files
                            // arrive.
                            AudioSearchCountTotal = AudioCountTotal;
                        }
                    }
                    else
                    {
                        logger.Info("AdbPullFileWithTimeOut Audio Error===>" + (int)err);
                        // A failed pull is reported with its numeric error code through
                        // SendExportFileDataFailedGa.
                        SendExportFileDataFailedGa((int)err);
                    }
                    // pullFileCount counts every attempt, whether it succeeded or failed.
                    pullFileCount++;
                }
                ShowBoxCount();
                // The audio total for this run is added to the running total across all
                // categories.
                AllDataCountTotal += AudioCountTotal;
                logger.Info("AudioCountTotal count:" + AudioCountTotal);
            }
            catch (Exception ex)
            {
                logger.Error("GetAudioPath Out Exception===>" + ex.ToString());
            }
        }
        /// <summary>
        /// Follows the same listing-then-pulling flow as GetAudioFilePath, with four differences.
        /// Listing failures are also reported through SendExportFileDataFailedGa, the length check
        /// is strict, every pulled document is marked deleted, and no ShowBoxCount call is made.
        /// </summary>
        private void GetDocumentFilePath()
        {
            // These hold the last remote and local pair attempted, so that the outer catch can log
            // which file it was handling.
            string errorFilePath = string.Empty;
            string errorLocalPath = string.Empty;
            try
            {
                string tempSavePath = Path.Combine(TempInfoHelper.TempSavePath, "Document");
                if (!Directory.Exists(tempSavePath))
                {
                    Directory.CreateDirectory(tempSavePath);
                }
                // Archives and apk packages are collected under the document category along with
                // office and text formats.
                string extension = "csv;doc;docx;epub;pdf;ppt;pptx;rtf;txt;vcf;vsd;xls;xlsx;xml;7z;7zip;apk;rar;zip;mpp";

                List<string> remoteFiles = new List<string>();
                for (int j = 0; j < sdPathList.Count; j++)
                {
                    string outJsonPath = Path.Combine(tempSavePath, j.ToString() + "out.json");
                    AdbSdkError err = _adbService.AdbGetFilesBySuffix(outJsonPath, sdPathList[j], extension);
                    if (err == AdbSdkError.ADB_SDK_RESULT_OK)
                    {
                        try
                        {
                            JObject filesJson = ReadFromJsonFile(outJsonPath);
                            if (filesJson != null)
                            {
                                JToken jToken1 = filesJson["file_count"];
                                string file_count = jToken1.ToString();
                                totleFilesCount += Convert.ToInt32(file_count);
                                JToken jToken2 = filesJson["files"];

                                foreach (JToken item in jToken2)
                                {
                                    JObject obj = (JObject)item;
                                    if (isClickStop)
                                    {
                                        break;
                                    }
                                    string file = (string)obj["file"];
                                    remoteFiles.Add(file);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("GetPicturePath In Exception===>" + ex.ToString());
                        }
                    }
                    else
                    {
                        logger.Info("AdbGetFilesBySuffix Documnet Error===>" + err.ToString());
                        // Unlike the audio listing, a failed document listing is also sent to
                        // analytics.
                        SendExportFileDataFailedGa((int)err);
                    }
                }
                // getDocumentJson marks the end of the listing phase, whether or not any root
                // returned files.
                getDocumentJson = true;
                int j1 = 1;
                foreach (string filePath in remoteFiles)
                {
                    if (isClickStop)
                    {
                        break;
                    }
                    string title = filePath.TSGetFileName();
                    if (title.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Documnet file is have InvalidFileNameChars===>" + title);
                            title = title.Replace(invalidChar.ToString(), "_");
                        }
                    }
                    string localFile = Path.Combine(tempSavePath, title);
                    // The comparison here is strict, so a path of exactly 260 characters is kept
                    // as is.
                    if (localFile.Length > 260)
                    {
                        logger.Info("Documnet file more path length:" + filePath);
                        int length = 260 - localFile.TSGetDirectoryName().Length - 1;
                        title = title.Substring(0, length);
                        localFile = Path.Combine(tempSavePath, title);
                    }
                    if (File.Exists(localFile))
                    {
                        string fileNameOnly = Path.GetFileNameWithoutExtension(localFile);
                        string extensionName = Path.GetExtension(localFile);
                        string newFullName = fileNameOnly + "_" + j1.ToString() + "" + extensionName;
                        localFile = Path.Combine(localFile.TSGetDirectoryName(), newFullName);
                        j1++;
                    }
                    // Both paths are recorded before the pull, so an exception thrown during it
                    // logs this file.
                    errorFilePath = filePath;
                    errorLocalPath = localFile;
                    AdbSdkError err = _adbService.AdbPullFileWithTimeOut(filePath, localFile, 180000);
                    if (err == AdbSdkError.ADB_SDK_RESULT_OK)
                    {
                        if (!File.Exists(localFile))
                        {
                            logger.Info("GetDocumentFilePath Path is Not Found");
                        }
                        else
                        {
                            MoreDataFileInfo pulledFile = new MoreDataFileInfo();
                            pulledFile.LocalPath = localFile;
                            pulledFile.ExtensionName = Path.GetExtension(localFile);
                            pulledFile.Title = localFile.TSGetFileName();
                            pulledFile.TitleParent = "Documents";
                            FileInfo ifFile = new System.IO.FileInfo(localFile);
                            pulledFile.Size = ifFile.Length;
                            pulledFile.CreateTime = ifFile.LastWriteTime.ToShortDateString();
                            pulledFile.CreateTimeSort = ifFile.LastWriteTime;
                            // Every document is counted as deleted, whatever its device path.
                            // DeletedStr is left unset.
                            pulledFile.IsDeleted = true;
                            documentClassification.DeletedDataFileInfos.Add(pulledFile);
                            DocumentInfoFiles.Add(pulledFile);
                            DocumentClassification.AllDataFileInfos.Add(pulledFile);
                            DocumentCountTotal++;
                            DocumentSearchCountTotal = DocumentCountTotal;
                        }
                    }
                    else
                    {
                        logger.Info("AdbPullFileWithTimeOut Documnet Error===>" + (int)err);
                        SendExportFileDataFailedGa((int)err);
                    }
                    pullFileCount++;
                }

                // The document total for this run is added to the running total across all
                // categories.
                AllDataCountTotal += DocumentCountTotal;
            }
            catch (Exception ex)
            {
                logger.Error("GetDocumentPath Out Exception===>" + ex.ToString());
                logger.Error("GetDocumentPath Out Exception errorFilePath===>" + errorFilePath);
                logger.Error("GetDocumentPath Out Exception errorLocalPath===>" + errorLocalPath);
            }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand. After confirmation, the frame
        /// navigates back to the start view; choosing cancel keeps the user on this page.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_one"), "", _view.GetRDString("btn_back"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (result == MessageBoxResult.Yes)
                    {
                        logger.Info("BackCommand view ");
                        NavigationHelper.BrowseBack("/UltData_Android;component/Functions/DeleteDataRecover/Views/SelectDataStartView.xaml", _view.NavigationFrame);
                    }
                });
            }
        }
        /// <summary>
        /// Once confirmed, the running ADB command is stopped first, then isClickStop is set so the
        /// listing and pulling loops break at their next check. The thumbnail decoder is stopped
        /// only if picture analysis had started.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_stop_scan_sure_title"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (result == MessageBoxResult.Yes)
                    {
                        StopAdbConnect();
                        isClickStop = true;
                        _scanCompleteType = ScanCompleteType.Stop;
                        IsCanClickStop = false;
                        logger.Info("stop scan data");
                        if (startAnalysisPicture)
                        {
                            decoderThumb.StopScan();
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Stops whatever command the current AdbService instance is running.
        /// </summary>
        private void StopAdbConnect()
        {
            _adbService.AdbCommandStop();
        }
        /// <summary>
        /// Starts account polling, prepares the PC export, records the click in analytics, and then
        /// hands selectedDataFile to StartRecoveryFun.
        /// </summary>
        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    ComRegisterHelper.StartAccountCenterPoll();
                    GetExportInfo(RecoverTargetType.PC);
                    _gAManager.AsynSendGAReport("DeviceRecovery", "RecoveryDR", "");
                    logger.Info("selectedDataFile count===>" + selectedDataFile.Count);
                    // The statistic has the form selected-deleted_total-deleted/selected_total.
                    // For example, 3 of 10 deleted contacts picked out of 5 selected among 40
                    // gives "3_10/5_40".
                    newContactisClick1 = ContactsSelectDeletedCount.Count + "_" + ContactsClassification.DeletedDataFileInfos.ToList().Count + "/" + ContactsSelectCount.Count + "_" + CurrentCountTotal;
                    logger.Info("Click to PC ContactsEDDR:" + newContactisClick1);
                    StartRecoveryFun(selectedDataFile);
                });
            }
        }

        /// <summary>
        /// Acts only when the feature check fails. It then logs the preview attempt, reports it,
        /// and calls GetShowCounts with an empty source.
        /// </summary>
        public RelayCommand LookBuyCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out _))
                    {
                        logger.Info("FunctionUseDR PreviewContact Null");
                        _gAManager.AsynSendGAReport("FunctionUseDR", "PreviewContact", "Null");
                        GetShowCounts("");
                    }
                });
            }
        }

        /// <summary>
        /// ClaerContactData resets the per-run counters before each recovery.
        /// unBugClickToDeviceCount grows with each click and is sent as the analytics label.
        /// </summary>
        public RelayCommand RecoverToDeviceCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    ComRegisterHelper.StartAccountCenterPoll();
                    GetExportInfo(RecoverTargetType.Device);
                    ClaerContactData();
                    unBugClickToDeviceCount++;
                    _gAManager.AsynSendGAReport("DeviceRecovery", "RecoveryDRDevice", unBugClickToDeviceCount.ToString());
                    logger.Info("selectedConactDataFile count===>" + selectedConactDataFile.Count);
                    // Uses the same statistic format as the PC recovery command, stored in
                    // newContactisClick for the device report.
                    newContactisClick = ContactsSelectDeletedCount.Count + "_" + ContactsClassification.DeletedDataFileInfos.ToList().Count + "/" + ContactsSelectCount.Count + "_" + CurrentCountTotal;
                    StartRecoverToDevice(selectedConactDataFile);
                });
            }
        }
        /// <summary>
        /// Runs its guards in order: an empty selection shows a tip, a failed feature check leads
        /// to the upgrade prompt, and the limit check comes next. After those come the checks for a
        /// missing device, an offline device and a device other than the scanned one. Only when all
        /// pass does the insert start.
        /// </summary>
        private void StartRecoverToDevice(List<string> recoveryDataFile)
        {
            if (!(recoveryDataFile.Count > 0))
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_data_start_tip"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            _gAManager.AsynSendGAReport("ExportDataDR", "ContactsEDDRDevice", newContactisClick);
            if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out _))
            {
                GetShowCounts("Upgrade_Recover_Scan");
                return;
            }
            // IsLimit is read back after the message is sent, so whatever handles the message can
            // set it to true and halt the recovery.
            IsLimitMessage info = new IsLimitMessage();
            info.Id = TempInfoHelper.deviceSeril;
            info.IsLimit = false;
            logger.Info("RecoverToDevice DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
            Protocols.SendShowRegisterLimitDialogMessage(info);
            if (info.IsLimit)
            {
                return;
            }
            if (_deviceManager.CurrentDevice == null)
            {
                logger.Info("_deviceManager.CurrentDevice == null");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            }
            else if (_deviceManager.CurrentDevice.Status != DeviceStatus.Online)
            {
                logger.Info("_deviceManager.CurrentDevice.Status RecoverToDevice error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_chat_lock_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            }
            else if (scanSearilKey.ToLower() != _deviceManager.CurrentDevice.Serial.ToLower())
            {
                logger.Info("_deviceManager.CurrentDevice.scanSearilKey RecoverToDevice error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            }
            else
            {
                DeviceBaseInfo di = _deviceManager.CurrentDevice;
                // The ADB service field is replaced with a new instance bound to the current
                // device.
                _adbService = new AdbService(di);
                unBugStartToDeviceCount++;
                _gAManager.AsynSendGAReport("DeviceRecovery", "StartRecoveryDRDevice", unBugStartToDeviceCount.ToString());
                Task.Factory.StartNew(() =>
                {
                    // The task serializes selectedConactDataFile, which RecoverToDeviceCommand
                    // also passes in as the parameter.
                    string json = JsonConvert.SerializeObject(selectedConactDataFile.ToArray(), Formatting.Indented);
                    // If ReStartService has just re-initialized the SDK, the task waits three
                    // seconds before it sends, then clears the flag.
                    if (_isDisconnectDevice)
                    {
                        Task.Delay(TimeSpan.FromSeconds(3)).Wait();
                        _isDisconnectDevice = false;
                    }
                    // A nonzero value from the last NotifyDeviceAppEx call shows the failure
                    // dialog. Reset to zero, it lets the next attempt go ahead.
                    if (_reConnectSDK != 0)
                    {
                        FailDialog();
                        _reConnectSDK = 0;
                        return;
                    }
                    logger.Info("Start recovery contact to device");
                    // Zero means success, and any other value shows the failure dialog.
                    int result = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_INSERT, json);
                    logger.Info("recovery contact GetDeviceDataWithInfoApp:" + result);
                    if (result != 0)
                    {
                        logger.Error("recovery contact to result:" + result);
                        FailDialog();
                        return;
                    }
                });
                // The dialog is created and shown after the task starts, so the task and the
                // dialog run at the same time. IsRecovering is set on the UI thread before the
                // dialog shows.
                deviceingDialog = new Dialogs.RecoveryToDeviceDialog();
                Execute.UIThreadBeginInvoke(() =>
                {
                    LookBuyDialogHelper.IsRecovering = true;
                    WindowManager.ShowDialog<Dialogs.RecoverToDev>();
                });
            }
        }
        /// <summary>
        /// _isDisconnectDevice is set first, so a recovery task that starts afterward waits before
        /// sending. When _serverSDK is null, setting that flag is all this method does.
        /// </summary>
        private void ReStartService()
        {
            _isDisconnectDevice = true;
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            string configDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            string adbDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");
            if (_serverSDK != null)
            {
                string homePath = TempInfoHelper.AppTempPath;
                if (!Directory.Exists(homePath))
                {
                    Directory.CreateDirectory(homePath);
                }
                // The SDK is re-initialized with the logs, config and adb folders under the
                // application base directory. A nonzero result is only logged, and the method
                // carries on.
                int result = _serverSDK.InitDeviceNetServerAppEx(logPath, configDir, configDir, adbDir, homePath);
                if (result != 0)
                {
                    logger.Info("InitDeviceNetServerApp Failed value ===>" + result);
                }
                _serverSDK.PrintServerInfoApp();
                if (_deviceManager.CurrentDevice != null)
                {
                    logger.Info("Start NotifyDeviceAppEx _reConnectSDK");
                    // The data-changed handler is attached only when registration succeeds; the
                    // earlier subscription is removed first, so each event is delivered once.
                    _reConnectSDK = _serverSDK.NotifyDeviceAppEx(_deviceManager.CurrentDevice.Serial);
                    if (_reConnectSDK == 0)
                    {
                        _serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
                        _serverSDK.DataInfoChangedEvent += new DataInfoChangedEventHandler(DataInfoChangedHandler);
                    }
                    logger.Info("End NotifyDeviceAppEx _reConnectSDK ===>" + _reConnectSDK);
                }
            }
        }
        /// <summary>
        /// Clears the recovering flag, reports the closed state, and closes the yes/ok dialog if
        /// one is open.
        /// </summary>
        private void CloseDialog()
        {
            LookBuyDialogHelper.IsRecovering = false;
            LookBuyDialogHelper.GetCloseState(true);
            if (yesokMessageDialogs != null)
            {
                yesokMessageDialogs.Close();
            }
        }
        /// <summary>
        /// It is called from the background recovery task, so the work is queued onto the UI thread
        /// before any dialog is touched.
        /// </summary>
        private void FailDialog()
        {
            Execute.UIThreadBeginInvoke(() =>
            {
                CloseDialog();
                MessageBoxResult result = OkMessageDialogCustom.ShowMessage(_view.GetRDString("scaning_data_recoverToDevice_result_fail"), "", _view.GetRDString("btn_yes"), MessageBoxImage.Error, Application.Current.MainWindow);
            });
        }
        /// <summary>
        /// Resets the per-run counters and flags, so a new recovery to the device starts from zero
        /// and not stopped.
        /// </summary>
        private void ClaerContactData()
        {
            failContactCounts = 0;
            recoverySounts = 0;
            successContactCounts = 0;
            isFinishToDevice = false;
            isStopToDevice = false;
            finishCount = true;
        }
        /// <summary>
        /// Sends one selected item per call. The semaphore lets only one request run at a time. If
        /// a stop has already been requested, the call returns before taking the semaphore.
        /// </summary>
        private void StepToRecovery(object obj)
        {
            if (isStopToDevice)
            {
                return;
            }
            sema.WaitOne();
            try
            {
            finishCount = false;
            LookBuyDialogHelper.isGetBackCallFlag = false;
            // The counter grows even when the insert fails, so the finish check below counts
            // attempts rather than successes.
            recoverySounts++;
            List<string> jsonlist = new List<string>();
            string item = obj as string;
            jsonlist.Add(item);
            string json = JsonConvert.SerializeObject(jsonlist.ToArray(), Formatting.Indented);
            int result = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_INSERT, json);
            if (result != 0)
            {
                logger.Error("recovery contact to result:" + result);
            }
            // The one-second sleep happens while the semaphore is held, so successive requests are
            // spaced at least a second apart.
            Thread.Sleep(1000);
            // Completion is flagged once the attempts match the selection size. With 5 items
            // selected, the fifth call sets isFinishToDevice.
            if (recoverySounts == selectedConactDataFile.Count)
            {
                isFinishToDevice = true;
            }
            }
            finally
            {
                // The release sits in finally, so an exception from the SDK call does not leave
                // the semaphore held.
                sema.Release();
            }

        }
        /// <summary>
        /// Setting isStopToDevice makes later StepToRecovery calls return without sending. The
        /// progress dialog is then closed and the result dialog shown.
        /// </summary>
        private void StopToDevice(object sender, bool e)
        {
            isStopToDevice = true;
            CloseDialog();
            ShowRecoveryToDeviceDialog();
        }
    }
}
