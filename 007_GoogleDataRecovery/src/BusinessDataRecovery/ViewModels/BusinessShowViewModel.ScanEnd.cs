/*
 * Finishes a WhatsApp Business scan and drives the recovery step that follows it.
 * ScanCompleteChange re-sorts every category list, sends scan analytics, counts non-empty
 * categories, logs a summary and re-enables the home page. After a one-second pause it shows
 * either a finish tip or an upgrade prompt, depending on a feature check. The commands handle
 * going back, stopping the scan, starting recovery and cancelling an export. The isClickStop flag
 * set by StopScanCommand is later read by ScanCompleteChange, ScanFinishGA and GetSelectedInfo.
 * GetSelectedInfo fills selectedDataFile and the per-category select lists, which StartRecoveryFun
 * and SendExportCountGA then read.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using thumbnaildecoder;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using BusinessDataRecovery;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.Dialogs;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        private void ScanCompleteChange()
        {
            // Each list is replaced by a new sorted collection rather than sorted in place, so
            // anything still holding the old instance keeps the unsorted order. The media
            // categories are ordered newest first by CreateTime.
            WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(WallPaperInfoFiles.OrderByDescending(p => p.CreateTime));
            VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(VideoInfoFiles.OrderByDescending(p => p.CreateTime));
            AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(AnimatedGifsInfoFiles.OrderByDescending(p => p.CreateTime));
            ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ImagesInfoFiles.OrderByDescending(p => p.CreateTime));
            ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ProfilePhotosInfoFiles.OrderByDescending(p => p.CreateTime));
            ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ReplyAttachmentsInfoFiles.OrderByDescending(p => p.CreateTime));
            StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(StickersInfoFiles.OrderByDescending(p => p.CreateTime));
            // Voice notes, audio and documents are ordered largest first by DataSize instead of by
            // time.
            VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(VoiceNotesInfoFiles.OrderByDescending(p => p.DataSize));

            AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(AudioInfoFiles.OrderByDescending(p => p.DataSize));
            DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(DocumentInfoFiles.OrderByDescending(p => p.DataSize));

            // Both calls run after the re-sort, so they read the final counts of the new
            // collections.
            ScanFinishGA();
            GetSelectedCount();
            Execute.OnUIThread(() =>
            {
                // Makes WPF re-query CanExecute on bound commands, so buttons reflect the finished
                // scan without waiting for user input.
                CommandManager.InvalidateRequerySuggested();
                logger.Info(string.Format("scan end,data summary, WallPaper:{0}; gif :{1};image :{2};", WallPaperInfoFiles.Count, AnimatedGifsInfoFiles.Count, ImagesInfoFiles.Count) +
                    string.Format("profile photos:{0}; video:{1};document:{2};replyAttachments :{3}", ProfilePhotosInfoFiles.Count, VideoInfoFiles.Count, DocumentInfoFiles.Count,ReplyAttachmentsInfoFiles.Count) +
                    string.Format("audio :{0}; stickerscount:{1}; voiceNotes :{2}", AudioInfoFiles.Count, StickersInfoFiles.Count, VoiceNotesInfoFiles.Count));
                // ValueProgress, pullFileCount and totleFilesCount are logged as they stand at
                // completion, which helps compare reported progress with the real file totals.
                logger.Info(string.Format("Complete Values:{0};pullFileCount:{1};totleFilesCount:{2}", ValueProgress, pullFileCount, totleFilesCount));
            });

            IsScaningComplete = true;
            // Broadcasts true on HomeEnableMessage so listeners can re-enable home navigation now
            // that the scan is over.
            Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            //Open prompt window after scan finish 
            Thread.Sleep(1000);
            // The prompt appears only when the user did not stop the scan and a device is still
            // connected. A stopped scan or an unplugged device ends here without any dialog.
            if (!isClickStop && _deviceManager.CurrentDevice != null)
            {
                // The dialog is queued to the UI thread because this method may run on a worker
                // thread, as the blocking Sleep above suggests.
                Execute.UIThreadBeginInvoke(() =>
                {
                ////Use after UltData purchase
                string str;
                // When the feature check passes, a plain finish tip is shown. The out string is
                // not used afterwards.
                if (UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out str))
                    {
                        OkMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_scan_finish_window_tips"), "",
                            _view.GetRDString("businessdatarecovery_btn_ok"), MessageBoxImage.Information, Application.Current.MainWindow);
                    }
                    else
                    {
                        // Records the current model as "BusinessModel" before the purchase link is
                        // sent, and then sends RegisterLimitMessage so listeners can apply the
                        // unregistered limits.
                        DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "BusinessModel";
                        LinkHelper.SendShowBuy("Upgrade","Upgrade_ScanEnd");
                        Messenger.Default.Send(true, "RegisterLimitMessage");
                    }
                });
            }
        }

        /// <summary>
        /// Despite the name, this counts categories that contain any items, not selected items. If
        /// only images and videos were found, visibCount grows by 2. It adds to visibCount without
        /// resetting it, so the result depends on its value before the call.
        /// </summary>
        private void GetSelectedCount()
        {
            if (WallPaperInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (AnimatedGifsInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (ImagesInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (ProfilePhotosInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (VideoInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (DocumentInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (ReplyAttachmentsInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (AudioInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (StickersInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
            if (VoiceNotesInfoFiles.Count > 0)
            {
                visibCount += 1;
            }
        }
        /// <summary>
        /// Sends the scan outcome and the per-category counts to analytics. Any exception is caught
        /// and logged, so a reporting failure does not stop the rest of ScanCompleteChange.
        /// </summary>
        private void ScanFinishGA()
        {
            try
            {
                // scanTimeCount is divided by 60 and rounded up. For example, 125 gives 3, 120
                // gives 2 and 0 gives 0.
                double timeout = Math.Ceiling(scanTimeCount / 60.0);
                // A user stop is reported as StoppedWAB with a WABStop time, and a normal finish
                // as SuccessWAB with a WABScanTime.
                if (isClickStop)
                {
                    _gAManager.AsynSendGAReport("WAB", "FinishWAB", "StoppedWAB");
                    _gAManager.AsynSendGAReport("WABFunctionUse", "WABStop", timeout.ToString());
                }
                else
                {
                    _gAManager.AsynSendGAReport("WAB", "FinishWAB", "SuccessWAB");
                    _gAManager.AsynSendGAReport("WABFunctionUse", "WABScanTime", timeout.ToString());
                }
                _gAManager.AsynSendGAReport("WABScanResult", "WallPaper", WallPaperInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Images", ImagesInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Profile Photos", ProfilePhotosInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Stickers", StickersInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Animated Gifs", AnimatedGifsInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Quick Reply Attachments", ReplyAttachmentsInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Video", VideoInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Audio", AudioInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Voice Notes", VoiceNotesInfoFiles.Count.ToString());
                _gAManager.AsynSendGAReport("WABScanResult", "Documents", DocumentInfoFiles.Count.ToString());
            }
            catch (Exception ex)
            {
                logger.Error("ScanFinishGA Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every get. After the user confirms, it navigates back to
        /// the business start view in the view's navigation frame. Cancel does nothing.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(delegate (object p)
                {
                    TS.UI.Controls.MessageBoxResult messageBoxResult = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_finish_sure_back_one"), "",
                        this._view.GetRDString("btn_back"), this._view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (messageBoxResult == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        logger.Info("BackCommand view ===>");
                        NavigationHelper.BrowseBack("/UltData_Android;component/Functions/BusinessDataRecovery/Views/BusinessStartView.xaml", base._view.NavigationFrame);
                    }
                });
            }
        }
        /// <summary>
        /// Runs only after the user confirms. It stops the running adb command, sets isClickStop
        /// (which suppresses the end-of-scan prompt and makes ScanFinishGA report a stop), disables
        /// the stop button, marks the completion type as Stop and halts the thumbnail decoder.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(delegate (object p)
                {
                    TS.UI.Controls.MessageBoxResult messageBoxResult = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("businessdatarecovery_stop_scan_sure_title"), "",
                        this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (messageBoxResult == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        ViewModelBase._adbService.AdbCommandStop();
                        isClickStop = true;
                        IsCanClickStop = false;
                        _scanCompleteType = ScanCompleteType.Stop;
                        decoderThumb.StopScan();
                    }
                });
            }
        }
        /// <summary>
        /// GetSelectedInfo must run first, because it rebuilds selectedDataFile from the current
        /// check states before the list is handed to StartRecoveryFun.
        /// </summary>
        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                return new RelayCommand(delegate (object p)
                {
                    GetSelectedInfo();
                    logger.Info("WA Business selectedDataFile count===>"+selectedDataFile.Count.ToString());
                    StartRecoveryFun(selectedDataFile);

                });
            }
        }
        /// <summary>
        /// Gathers checked items from all ten classifications into selectedDataFile and the
        /// matching per-category select list. It also sends one analytics report for each category
        /// that has a selection, plus one summary report.
        /// </summary>
        private void GetSelectedInfo()
        {
            // Every list is cleared first, so clicking recover again does not add the same items a
            // second time.
            selectedDataFile.Clear();

            WallPaperSelectCount.Clear();
            AnimatedGifsSelectCount.Clear();
            ImagesSelectCount.Clear();
            ProfilePhotosSelectCount.Clear();
            ReplyAttachmentsSelectCount.Clear();
            StickersSelectCount.Clear();
            VoiceNotesSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();
            // One counter is reused for every category and reset to 0 after its total is stored in
            // exDic under the analytics name of that category.
            int count = 0;
            Dictionary<string, int> exDic = new Dictionary<string, int>();
            foreach (var dataFile in WallPaperClassification.AllDataFileInfos)
            {
                // Only items whose IsChecked is exactly true are taken.
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    WallPaperSelectCount.Add(dataFile);
                }
            }
            exDic["WallPaper"] = count;
            count= 0;
            foreach (var dataFile in AnimatedGifsClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    AnimatedGifsSelectCount.Add(dataFile);
                }
            }
            exDic["Animated Gifs"] = count;
            count= 0;
            foreach (var dataFile in ImagesClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    ImagesSelectCount.Add(dataFile);
                }
            }
            exDic["Images"] = count;
            count= 0;
            foreach (var dataFile in ProfilePhotosClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    ProfilePhotosSelectCount.Add(dataFile);
                }
            }
            exDic["Profile Photos"] = count;
            count = 0;
            foreach (var dataFile in ReplyAttachmentsClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    ReplyAttachmentsSelectCount.Add(dataFile);
                }
            }
            exDic["Quick Reply Attachments"] = count;
            count = 0;
            foreach (var dataFile in StickersClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    StickersSelectCount.Add(dataFile);
                }
            }
            exDic["Stickers"] = count;
            count = 0;
            foreach (var dataFile in VoiceNotesClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    VoiceNotesSelectCount.Add(dataFile);
                }
            }
            exDic["Voice Notes"] = count;
            count = 0;
            foreach (var dataFile in VideoClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    VideoSelectCount.Add(dataFile);
                }
            }
            exDic["Video"] = count;
            count = 0;
            foreach (var dataFile in AudioClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    AudioSelectCount.Add(dataFile);
                }
            }
            exDic["Audio"] = count;
            count = 0;
            foreach (var dataFile in DocumentClassification.AllDataFileInfos)
            {
                if (dataFile.IsChecked == true)
                {
                    count += 1;
                    selectedDataFile.Add(dataFile);
                    DocumentsSelectCount.Add(dataFile);
                }
            }
            exDic["Documents"] = count;

            // For the GoogleDrive module, the device labels in both reports are replaced by the
            // literal "null".
            bool isGd = UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("GoogleDrive", StringComparison.CurrentCultureIgnoreCase);

            string label1 = "";

            foreach (var v in exDic)
            {
                string key = v.Key;
                int value = v.Value;
                // Categories with nothing selected are left out of label1 and get no per-category
                // report. With 3 images and 1 video checked, label1 becomes "Images(3);Video(1);".
                if (value > 0)
                {
                    label1 += string.Format("{0}({1});", key, value);
                    // When there is no device, the device labels come out empty, because
                    // concatenating a null value with "" gives "".
                    _gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataInfo", "Info_ClickRecover",
                        new Dictionary<string, string>
                        {
                            {"Label1",""+key },
                            {"Label2",!isGd ? ""+_deviceManager?.CurrentDevice?.Manufacture ?? "" : "null"},
                            {"Label3", !isGd ? ""+_deviceManager?.CurrentDevice?.Model ?? "" : "null"},
                            {"Label4", !isGd ? ""+_deviceManager?.CurrentDevice?.OSVersion ?? "" : "null"},
                        });

                }
            }
            // An explicit Stop from StopScanCommand is kept. Otherwise, a set isClickStop turns
            // the completion type into Error.
            if (_scanCompleteType != ScanCompleteType.Stop)
            {
                if (isClickStop)
                {
                    _scanCompleteType = ScanCompleteType.Error;
                }
            }
            // Builds "Manufacture_Model_OSVersion", with empty parts when there is no device. With
            // no device at all, the result is "__".
            string label4 = String.Format("{0}_{1}_{2}", (_deviceManager?.CurrentDevice?.Manufacture ?? ""), (_deviceManager?.CurrentDevice?.Model ?? ""), (_deviceManager?.CurrentDevice?.OSVersion ?? ""));
            _gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataRecover", "Click_Recover",
                new Dictionary<string, string>
                {
                    {"Label1",""+label1 ??"" },
                    {"Label2","PC" },
                    {"Label3",""+_scanCompleteType.ToString() ??""},
                    {"Label4",!isGd ? ""+label4 ??"" : "null"},
                });

        }
        /// <summary>
        /// Reports how many items per category were chosen for export. The counts come from the
        /// lists filled by the last GetSelectedInfo call, so it has to run after that.
        /// </summary>
        private void SendExportCountGA()
        {
            _gAManager.AsynSendGAReport("WABExportData", "WallPaper", WallPaperSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Images", ImagesSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Profile Photos", ProfilePhotosSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Stickers", StickersSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Animated Gifs", AnimatedGifsSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Quick Reply Attachments", ReplyAttachmentsSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Video", VideoSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Audio", AudioSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Voice Notes", VoiceNotesSelectCount.Count.ToString());
            _gAManager.AsynSendGAReport("WABExportData", "Documents", DocumentsSelectCount.Count.ToString());
        }
        /// <summary>
        /// Below 99.5 percent, the user is asked whether to cancel the export. At or above 99.5,
        /// the export counts as essentially finished, and only the exported count is logged.
        /// </summary>
        public RelayCommand StopRecoveryCommand
        {
            get
            {
                return new RelayCommand(delegate (object p)
                {
                    if (ExportValue < 99.5)
                    {
                        TS.UI.Controls.MessageBoxResult messageBoxResult = YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("businessdatarecovery_scan_export_cancel"), "",
                            _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                        if (messageBoxResult == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // stopExport is set before the adb command is stopped, so the export
                            // loop can see the cancel flag once the command returns.
                            stopExport = true;
                            ViewModelBase._adbService.AdbCommandStop();

                        }
                        else
                        {
                            // When the user declines, a new progress dialog is opened on this view
                            // model, so the export stays visible and can be cancelled again.
                            if (ExportValue != 100)
                            {
                                dialogNo = new BusinessExportDialog();
                                dialogNo.DataContext = this;
                                // The bindings use property names as strings, so renaming
                                // ExportValue, StopRecoveryCommand or DialogExportCount breaks
                                // them without a compile error. The stop button of the dialog
                                // comes back into this same command.
                                dialogNo.SetBinding(BusinessExportDialog.ProgressValueProperty, "ExportValue");
                                dialogNo.SetBinding(BusinessExportDialog.StopCommandProperty, "StopRecoveryCommand");
                                dialogNo.SetBinding(BusinessExportDialog.ExportValueProperty, "DialogExportCount");                              
                                dialogNo.Owner = Application.Current.MainWindow;
                                dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(dialogNo);
                            }
                        }
                    }
                    else
                    {
                        logger.Info(string.Format("More Data Export file count {0}", exportedCount));
                    }
                });
            }
        }
    }
}
