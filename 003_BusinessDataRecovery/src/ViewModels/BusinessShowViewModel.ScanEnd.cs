/*
 * Handles the end of a scan and the start and stopping of recovery for the scan results page. When
 * a scan ends, ScanCompleteChange re-sorts the ten category lists, sends scan statistics, counts
 * the non-empty categories, logs totals on the UI thread, sets the completion flag and broadcasts
 * it, and last shows a finish tip unless the scan was stopped or the device is gone. A stop
 * request sets isClickStop, which both the statistics and the finish tip read, so a stop is
 * reflected only if it lands before the end-of-scan step reads it. Recovery gathers the checked
 * items from each classification into selectedDataFile and into per-category lists before handing
 * them to StartRecoveryFun, and the per-category lists are what SendExportCountGA reports.
 * Stopping an export asks for confirmation, then either sets stopExport and halts the adb command
 * or reopens the progress dialog.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message;
using AppService.Messenger;
using AppService.VVM;
using BusinessDataRecovery.Dialogs;
using BusinessDataRecovery.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.OtherLibs;
using TS.UI.Controls;
using TS.UI.Presentations;
using thumbnaildecoder;
using UltData_Android.Themes.Controls;

using BusinessDataRecovery.Views;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs the sort, the statistics, the counting, the logging and the completion signal in
        /// that order, and shows the finish dialog last. Both a stopped scan and a completed scan
        /// pass through here, and isClickStop decides which report is sent and whether the dialog
        /// appears.
        /// </summary>
        private void ScanCompleteChange()
        {
            // Each flat list is replaced by a new sorted collection rather than sorted in place.
            // Code still holding the previous collection instance keeps the old order. Media
            // categories sort newest first by CreateTime.
            this.WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.WallPaperInfoFiles
                                                                                        orderby p.CreateTime descending
                                                                                        select p);
            this.VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.VideoInfoFiles
                                                                                    orderby p.CreateTime descending
                                                                                    select p);
            this.AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.AnimatedGifsInfoFiles
                                                                                            orderby p.CreateTime descending
                                                                                            select p);
            this.ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.ImagesInfoFiles
                                                                                    orderby p.CreateTime descending
                                                                                    select p);
            this.ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.ProfilePhotosInfoFiles
                                                                                            orderby p.CreateTime descending
                                                                                            select p);
            this.ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.ReplyAttachmentsInfoFiles
                                                                                                orderby p.CreateTime descending
                                                                                                select p);
            this.StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.StickersInfoFiles
                                                                                        orderby p.CreateTime descending
                                                                                        select p);
            // Voice notes, audio and documents sort largest first by DataSize instead of by time.
            // For example, sizes 10, 300 and 42 come out as 300, 42, 10.
            this.VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.VoiceNotesInfoFiles
                                                                                        orderby p.DataSize descending
                                                                                        select p);
            this.AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.AudioInfoFiles
                                                                                    orderby p.DataSize descending
                                                                                    select p);
            this.DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(from p in this.DocumentInfoFiles
                                                                                        orderby p.DataSize descending
                                                                                        select p);
            this.WallPaperClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.VideoClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.AnimatedGifsClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.ImagesClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.ProfilePhotosClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.ReplyAttachmentsClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.StickersClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.CreateTime);
            this.VoiceNotesClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.DataSize);
            this.AudioClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.DataSize);
            this.DocumentClassification.AllDataFileInfos.OrderByDescending((BusinessDataInfo p) => p.DataSize);
            // The statistics and the category count read only the Count of each list, so the new
            // sort order does not change what they report.
            this.ScanFinishGA();
            this.GetSelectedCount();
            // CommandManager.InvalidateRequerySuggested makes WPF re-evaluate whether commands can
            // run, so buttons whose state depends on the finished scan are refreshed. This call
            // and the count logging run through Execute.OnUIThread.
            Execute.OnUIThread(delegate {
                CommandManager.InvalidateRequerySuggested();
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("WallPaperInfoFiles count ===>" + this.WallPaperInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("AnimatedGifsInfoFiles count ===>" + this.AnimatedGifsInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("ImagesInfoFiles count ===>" + this.ImagesInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("ProfilePhotosInfoFiles count ===>" + this.ProfilePhotosInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("VideoInfoFiles count ===>" + this.VideoInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("DocumentInfoFiles count ===>" + this.DocumentInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("ReplyAttachmentsInfoFiles count ===>" + this.ReplyAttachmentsInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("AudioInfoFiles count ===>" + this.AudioInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("StickersInfoFiles count ===>" + this.StickersInfoFiles.Count.ToString());
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("VoiceNotesInfoFiles count ===>" + this.VoiceNotesInfoFiles.Count.ToString());
                // The final progress value is logged next to pullFileCount and totleFilesCount, so
                // a progress value that did not reach its end can be matched against the file
                // totals it was computed from.
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("ValueProgress Complete Values===>" + this.ValueProgress.ToString() + ";pullFileCount:" + this.pullFileCount.ToString() + ";totleFilesCount:" + this.totleFilesCount.ToString());
            });
            // The flag is set before the ScanComplete message is sent, so a listener that reads
            // IsScaningComplete when it gets the message already sees true.
            this.IsScaningComplete = true;
            Messenger.Default.Send<bool>(true, CommonMessageType.ScanComplete);
            // Blocks the calling thread for one second. isClickStop and the device are checked
            // after this pause, so a stop or a disconnect during it still suppresses the finish
            // tip.
            Thread.Sleep(1000);
            // No finish tip is shown when the user stopped the scan or when no device is current.
            if (this.isClickStop || this._deviceManager.CurrentDevice == null)
            {
                return;
            }
            // The tip is owned by the main window and uses localized strings from the view. It is
            // dispatched through the UI thread helper because it creates a window.
            Execute.UIThreadBeginInvoke(delegate {
                OkMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_finish_window_tips"), "", this._view.GetRDString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
            });
        }

        /// <summary>
        /// Adds one to visibCount for each category whose list is non-empty, which adds between 0
        /// and 10. visibCount is not reset here, so the result is added on top of its earlier
        /// value. For example, 3 images, 5 documents and every other list empty add 2.
        /// </summary>
        private void GetSelectedCount()
        {
            if (this.WallPaperInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.AnimatedGifsInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.ImagesInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.ProfilePhotosInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.VideoInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.DocumentInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.ReplyAttachmentsInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.AudioInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.StickersInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
            if (this.VoiceNotesInfoFiles.Count > 0)
            {
                this.visibCount++;
            }
        }

        /// <summary>
        /// Sends one outcome report, one duration report and ten per-category result counts. All of
        /// them go through _gAManager.AsynSendGAReport.
        /// </summary>
        private void ScanFinishGA()
        {
            try
            {
                // scanTimeCount is divided by 60 and rounded up: 61 becomes 2, 120 stays 2 and 0
                // stays 0. The value is sent as text.
                double num = Math.Ceiling((double)this.scanTimeCount / 60.0);
                // A stopped scan reports StoppedWAB and sends the rounded time under WABStop.
                // Otherwise the scan reports SuccessWAB and sends the time under WABScanTime.
                if (this.isClickStop)
                {
                    this._gAManager.AsynSendGAReport("WAB", "FinishWAB", "StoppedWAB");
                    this._gAManager.AsynSendGAReport("WABFunctionUse", "WABStop", num.ToString());
                }
                else
                {
                    this._gAManager.AsynSendGAReport("WAB", "FinishWAB", "SuccessWAB");
                    this._gAManager.AsynSendGAReport("WABFunctionUse", "WABScanTime", num.ToString());
                }
                // These labels are report keys, not UI text. Each count is the size of the
                // category list after the sort in ScanCompleteChange.
                this._gAManager.AsynSendGAReport("WABScanResult", "WallPaper", this.WallPaperInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Images", this.ImagesInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Profile Photos", this.ProfilePhotosInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Stickers", this.StickersInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Animated Gifs", this.AnimatedGifsInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Quick Reply Attachments", this.ReplyAttachmentsInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Video", this.VideoInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Audio", this.AudioInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Voice Notes", this.VoiceNotesInfoFiles.Count.ToString());
                this._gAManager.AsynSendGAReport("WABScanResult", "Documents", this.DocumentInfoFiles.Count.ToString());
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a reporting failure does not interrupt
                // ScanCompleteChange. Reports after the failing call in the try block are not
                // sent.
                BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Error("ScanFinishGA Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Each get builds a new RelayCommand. Navigation happens only when the confirmation
        /// returns Yes, and any other answer leaves the results page as it is.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(delegate (object p) {
                    if (YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_finish_sure_back_one"), "", this._view.GetRDString("btn_back"), this._view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("BackCommand view ===>");
                        // Navigates back to the start view inside the view's own navigation frame.
                        NavigationHelper.BrowseBack("/BusinessDataRecovery;component/Views/BusinessStartView.xaml", this._view.NavigationFrame);
                    }
                }, null);
            }
        }

        /// <summary>
        /// After a Yes, the running adb command is stopped and isClickStop is set.
        /// ScanCompleteChange and ScanFinishGA later read this flag to report a stopped scan and to
        /// skip the finish tip.
        /// </summary>
        public RelayCommand StopScanCommand
        {
            get
            {
                return new RelayCommand(delegate (object p) {
                    if (YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("stop_scan_sure_title"), "", this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        ViewModelBase._adbService.AdbCommandStop();
                        this.isClickStop = true;
                        // IsCanClickStop is cleared so the stop control can be disabled for the
                        // rest of the scan. decoderThumb.StopScan then halts thumbnail decoding.
                        this.IsCanClickStop = false;
                        decoderThumb.StopScan();
                    }
                }, null);
            }
        }

        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                // Builds the selection again on each run and passes selectedDataFile to
                // StartRecoveryFun. When nothing is checked, an empty list is passed.
                return new RelayCommand(delegate (object p) {
                    this.GetSelectedInfo();
                    BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info("WA Business selectedDataFile count===>" + this.selectedDataFile.Count.ToString());
                    this.StartRecoveryFun(this.selectedDataFile);
                }, null);
            }
        }

        /// <summary>
        /// Rebuilds selectedDataFile and the ten per-category selection lists from the
        /// AllDataFileInfos of each classification, not from the sorted flat lists.
        /// </summary>
        private void GetSelectedInfo()
        {
            // All lists are cleared first, so running recovery again does not add the same item
            // twice or carry over counts from the last run.
            this.selectedDataFile.Clear();
            this.WallPaperSelectCount.Clear();
            this.AnimatedGifsSelectCount.Clear();
            this.ImagesSelectCount.Clear();
            this.ProfilePhotosSelectCount.Clear();
            this.ReplyAttachmentsSelectCount.Clear();
            this.StickersSelectCount.Clear();
            this.VoiceNotesSelectCount.Clear();
            this.VideoSelectCount.Clear();
            this.AudioSelectCount.Clear();
            this.DocumentsSelectCount.Clear();
            // Items are added category by category. selectedDataFile therefore holds wallpaper
            // items first and document items last, each in its classification's own order.
            foreach (BusinessDataInfo info in this.WallPaperClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                // Only an IsChecked of exactly true counts, and null (indeterminate) and false are
                // both skipped. The test is equivalent to isChecked == true.
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.WallPaperSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.AnimatedGifsClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.AnimatedGifsSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.ImagesClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.ImagesSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.ProfilePhotosClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.ProfilePhotosSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.ReplyAttachmentsClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.ReplyAttachmentsSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.StickersClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.StickersSelectCount.Add(info);
                }
            }
            // Voice notes come before video here, unlike the order of the sort and report calls.
            // Only the order of selectedDataFile depends on this.
            foreach (BusinessDataInfo info in this.VoiceNotesClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.VoiceNotesSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.VideoClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.VideoSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.AudioClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.AudioSelectCount.Add(info);
                }
            }
            foreach (BusinessDataInfo info in this.DocumentClassification.AllDataFileInfos)
            {
                bool? isChecked = info.IsChecked;
                bool expected = true;
                if (isChecked.GetValueOrDefault() == expected & isChecked.HasValue)
                {
                    this.selectedDataFile.Add(info);
                    this.DocumentsSelectCount.Add(info);
                }
            }
        }

        /// <summary>
        /// Reports how many items of each category were selected. It gives current numbers only
        /// after GetSelectedInfo has refilled the per-category lists.
        /// </summary>
        private void SendExportCountGA()
        {
            this._gAManager.AsynSendGAReport("WABExportData", "WallPaper", this.WallPaperSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Images", this.ImagesSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Profile Photos", this.ProfilePhotosSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Stickers", this.StickersSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Animated Gifs", this.AnimatedGifsSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Quick Reply Attachments", this.ReplyAttachmentsSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Video", this.VideoSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Audio", this.AudioSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Voice Notes", this.VoiceNotesSelectCount.Count.ToString());
            this._gAManager.AsynSendGAReport("WABExportData", "Documents", this.DocumentsSelectCount.Count.ToString());
        }

        public RelayCommand StopRecoveryCommand
        {
            get
            {
                // Each get builds a new RelayCommand. What happens on a stop request depends on
                // how far ExportValue has progressed.
                return new RelayCommand(delegate (object p) {
                    // Below 99.5 the export counts as still running and can be cancelled. For
                    // example, 99.4 asks for confirmation, while 99.6 only logs exportedCount.
                    if (this.ExportValue < 99.5)
                    {
                        if (YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("scan_export_cancel"), "", this._view.GetRDString("btn_yes"), this._view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // Sets stopExport, then stops the running adb command.
                            this.stopExport = true;
                            ViewModelBase._adbService.AdbCommandStop();
                        }
                        else if (this.ExportValue != 100.0)
                        {
                            // On No, a new progress dialog is built with this view model as its
                            // DataContext and stored in dialogNo. Its progress is bound to
                            // ExportValue and its export value to DialogExportCount. Its stop
                            // command is bound back to StopRecoveryCommand, so stopping from it
                            // repeats this confirmation.
                            this.dialogNo = new BusinessExportDialog();
                            this.dialogNo.DataContext = this;
                            this.dialogNo.SetBinding(BusinessExportDialog.ProgressValueProperty, "ExportValue");
                            this.dialogNo.SetBinding(BusinessExportDialog.StopCommandProperty, "StopRecoveryCommand");
                            this.dialogNo.SetBinding(BusinessExportDialog.ExportValueProperty, "DialogExportCount");
                            // The dialog is owned by the main window and centred on it.
                            this.dialogNo.Owner = Application.Current.MainWindow;
                            this.dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            WindowManager.ShowDialog(this.dialogNo);
                        }
                    }
                    else
                    {
                        // At 99.5 or above no confirmation or dialog is shown, and only the
                        // exported count is logged.
                        BusinessDataRecovery.ViewModels.BusinessShowViewModel.logger.Info(string.Format("More Data Export file count {0}", this.exportedCount));
                    }
                }, null);
            }
        }
    }
}
