/*
 * Drives the scan-results screen through its lifecycle. Activation resets state, subscribes to
 * device-disconnect and scan-timer events, and starts a long-running background task that runs the
 * data analysis. When the task finishes without cancellation, it marks the scan complete and
 * re-enables navigation home. A second later it hooks up the search view's clear-up event, and
 * after a Downgrade backup it may show a reinstall dialog. Deactivation undoes the subscriptions
 * and resets every selection, count and collection so the next activation starts empty. Back and
 * close requests ask for confirmation, and closing cancels the analysis token sources.
 */
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.VVM;
using DeleteDataRecover.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Protocols;
using WhatsApp.Views;
using WhatsApp.Views.Content;
using WhatsAppDataAnalyer;

namespace WhatsApp.ViewModels
{
    public partial class WhatsAppDataViewModel : BaseViewModel
    {
        public override void OnActivate()
        {
            try
            {
                // The device manager is fetched again on each activation rather than once, so it
                // reflects whatever the IoC container holds at that moment.
                this._deviceManager = IoC.Get<IDeviceManager>();
                this.errorList.Clear();
                this.originalImageOnlyCount = 0uL;
                this.CurrentSelectedInfoType = 0;
                this.ScanComplete = false;
                this.ProgressValue = 0.0;
                this._scanCompleteType = ScanCompleteType.Finish;
                // Sending false disables the home action for the whole scan; the background task
                // sends true once analysis completes.
                Messenger.Default.Send<bool>(false, (object)AppService.Message2.CommonMessageType.HomeEnableMessage);
                this.bigStickersPath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Stickers");
                this._chatImagesPath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Images");
                // The confirmation is only shown when a scan has completed; while scanComplete is
                // false the callback is never invoked, so the requester gets no answer at all.
                WhatsApp.Protocols.Messenger.Messenger.Default.Register<Action<bool>>(this, "HomeConfirmReq", delegate (Action<bool> action)
                {
                    if (this.scanComplete)
                    {
                        string rDString = GetLanguageString("scaning_data_show_return");
                        TS.UI.Controls.MessageBoxResult messageBoxResult = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(rDString, "", GetLanguageString("btn_yes"), GetLanguageString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                        if (messageBoxResult == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // Answering Yes clears scanComplete, so a second HomeConfirmReq before
                            // the next completion is ignored instead of prompting again.
                            this.scanComplete = false;
                            action?.Invoke(true);
                        }
                        else
                        {
                            this.scanComplete = true;
                            action?.Invoke(false);
                        }
                    }
                });
                this.downloadFileSize = 0L;
                this.CanNavigate = false;
                // This subscription is paired with the removal in OnDeactivate; removing with a
                // new delegate works because delegates compare equal by target and method.
                ConnectManager.GetInstance().DeviceDisconnectEvent += new DeviceDisconnectedEventHandler(this.WhatsAppDataViewModel_DeviceDisconnectEvent);
                WhatsApp.Protocols.Protocols.SendChangeHomeButtonEnableMessage(false);
                // The handler is attached on every activation, so the matching removal in
                // OnDeactivate is what keeps a second activation from firing ScanTimer_Elapsed
                // twice per tick.
                this.scanTimer.Elapsed += new ElapsedEventHandler(this.ScanTimer_Elapsed);
                base.logger.Info("OnActive===>Start analysisTask.");
                this.timeOutCount = 0;
                this.analysisCts = new CancellationTokenSource();
                this.analysisToken = this.analysisCts.Token;
                // The registered callback only logs; it runs when analysisCts is cancelled, for
                // example from OnClosing.
                this.analysisToken.Register(delegate
                {
                    base.logger.Info("analysisTask===>analysisTask is Cancelled.");
                });
                // Passing analysisToken to StartNew means the delegate never runs if the token is
                // cancelled before the task is scheduled; once it has started, cancellation is
                // only observed after the analysis returns.
                this.analysisTask = Task.Factory.StartNew(delegate
                {
                    base.logger.Info("OnActive===>Start parsing the Whatsapp data.");

                    ReportWhatsAppDataBaseSize();
                    bool flag = WhatsAppDataAnalysis();

                    // Returning here prevents a cancelled scan from reporting completion,
                    // re-enabling home or opening any dialogs after the user chose to close.
                    if (this.analysisToken.IsCancellationRequested)
                    {
                        return;
                    }
                    // The timer is stopped before ProgressValue is forced to 100, so a late tick
                    // cannot overwrite the final value.
                    if (this.scanTimer.Enabled)
                    {
                        this.scanTimer.Enabled = false;
                        this.scanTimer.Stop();
                    }

                    ProgressValue = 100;
                    ScanComplete = true;
                    Messenger.Default.Send<bool>(true, (object)AppService.Message2.CommonMessageType.HomeEnableMessage);
                    WhatsApp.Protocols.Protocols.SendChangeHomeButtonEnableMessage(true);
                    this.logger.Info("OnActive===>Finish parsing the Whatsapp data.");
                    GetScanFinishGA();
                    // With exactly one session there is nothing to choose between, so its messages
                    // are loaded into ShowMessage directly.
                    if (1 == this.SessionInfos.Count)
                    {
                        this.ShowMessage = new AsyncObservableCollection<ChatMessage>();
                        this.ShowMessage = new AsyncObservableCollection<ChatMessage>((IEnumerable<ChatMessage>)this.SessionInfos[0].Data.ChatMessages);
                    }
                    (this._view as WhatsAppDataView).ChangeSelectMessage();
                    // CommandManager requires the UI thread; re-querying lets command CanExecute
                    // states pick up ScanComplete now being true.
                    Execute.OnUIThread(delegate
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                    // AutoReset false makes this a one-shot timer: it fires once, about 1000 ms
                    // after Start, and the explicit Stop in the handler ends it.
                    System.Timers.Timer clearupSearchTimer = new System.Timers.Timer(1000.0)
                    {
                        AutoReset = false
                    };
                    clearupSearchTimer.Elapsed += delegate (object s, ElapsedEventArgs arg)
                    {
                        Helper.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                        {
                            // The call goes through dynamic, so GetWhatsAppSearchContent is
                            // resolved at runtime against the view's actual type; it may return
                            // null, hence the check before subscribing.
                            this._whatsAppSearchContent = ((dynamic)this._view).GetWhatsAppSearchContent();
                            if (this._whatsAppSearchContent != null)
                            {
                                this._whatsAppSearchContent.clearUpSearchedDataEventHandler += new ClearUpSearchedDataEvent(this.ClearUpSearchedDataEventHander);
                            }
                        });
                        clearupSearchTimer.Stop();
                    };
                    clearupSearchTimer.Start();
                    this.logger.Info($"WhatsAppDataViewModel.OnActive===>RestallWhatsAppSucceed ={BackupManager.RestallWhatsAppSucceed}");
                    // The reinstall prompt applies only to Downgrade backups. Because
                    // RestallWhatsAppSucceed is set to true before the dialog opens, later
                    // activations in the same run skip it.
                    if ((!BackupManager.RestallWhatsAppSucceed) && (BackupSourceHelper.GetBackupWay() == BackupWay.Downgrade))
                    {
                        BackupManager.RestallWhatsAppSucceed = true;
                        Helper.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                        {
                            this._reInstallOriginaWhatsAppDlg = new ReInstallOriginalWhatsAppDialog();
                            Window mainWindow = Application.Current.MainWindow;
                            ((Window)this._reInstallOriginaWhatsAppDlg).Owner = mainWindow;
                            ((Window)this._reInstallOriginaWhatsAppDlg).WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // ShowDialog blocks until the dialog closes, after which the field is
                            // cleared.
                            WindowManager.ShowDialog(this._reInstallOriginaWhatsAppDlg);
                            this._reInstallOriginaWhatsAppDlg = null;
                        });
                    }
                }, this.analysisToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                // The timer starts after the task is queued, so ticks run alongside the analysis
                // until the task stops it.
                this.scanTimer.Enabled = true;
                base.logger.Info("OnActive===>Start timer.");
                this.scanTimer.Start();
            }
            catch (Exception ex)
            {
                // Any exception during setup is only logged, and base.OnActivate still runs
                // afterwards.
                base.logger.Error("OnActive Exception", ex);
            }
            base.OnActivate();
        }

        public override void OnDeactivate()
        {
            // Unsubscribing first stops a disconnect during teardown from triggering StopScanFun
            // and an error dialog for a screen that is leaving.
            ConnectManager.GetInstance().DeviceDisconnectEvent -= new DeviceDisconnectedEventHandler(this.WhatsAppDataViewModel_DeviceDisconnectEvent);
            if (this.scanTimer.Enabled)
            {
                this.scanTimer.Enabled = false;
                this.scanTimer.Stop();
            }
            // Detaching Elapsed here balances the += in OnActivate.
            this.scanTimer.Elapsed -= new ElapsedEventHandler(this.ScanTimer_Elapsed);
            // Arrange temporary files
            this.selectedFiles.Clear();
            // Each per-category selection collection is cleared so no checked items carry over
            // into the next scan.
            this.WallpaperSelectCount.Clear();
            this.AnimatedgifsSelectCount.Clear();
            this.DocumentsSelectCount.Clear();
            this.AudioSelectCount.Clear();
            this.ImagesSelectCount.Clear();
            this.ProfilePhotosSelectCount.Clear();
            this.StickerSelectCount.Clear();
            this.VideoSelectCount.Clear();
            this.VoiceNotesSelectCount.Clear();
            this.selectedChatsessions.Clear();
            // Each classification list is null-checked separately, and its message count is reset
            // only when that list exists.
            if (this.SessionClassification.AllSessionInfos != null)
            {
                this.SessionClassification.AllSessionInfos.Clear();
                this.SessionClassification.AllMessageCount = 0;
            }
            if (this.SessionClassification.DeletedSessionInfos != null)
            {
                this.SessionClassification.DeletedMessageCount = 0;
                this.SessionClassification.DeletedSessionInfos.Clear();
            }
            if (this.SessionClassification.ExistSessionInfos != null)
            {
                this.SessionClassification.ExistSessionInfos.Clear();
                this.SessionClassification.ExistMessageCount = 0;
            }
            // Next analyzed data download file size
            this.downloadFileSize = 0L;
            // The old collection is emptied before a new instance replaces it, and both attachment
            // roots get fresh child collections, so the next scan starts with an empty tree.
            this.AttachmentFolder.Clear();
            this.AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
            this.attachmentRoot.Children = new AsyncObservableCollection<AttachmentInfo>();
            this.attachmentRootNew.Children = new AsyncObservableCollection<AttachmentInfo>();
            this.SessionNumberTotal = 0;
            this.SessionInfos = new AsyncObservableCollection<SessionInfo>();
            this.SelectedAttachmentInfo = null;

            this.WallPaperCount = 0L;
            this.AnimatedGifsCount = 0L;
            this.AudioCount = 0L;
            this.DocumentsCount = 0L;
            this.ImagesCount = 0L;
            this.ProfilePhotosCount = 0L;
            this.StickersCount = 0L;
            this.VideoCount = 0L;
            this.VoiceNotesCount = 0L;

            this.WallPaperSearchCount = 0L;
            this.AnimatedGifsSearchCount = 0L;
            this.AudioSearchCount = 0L;
            this.DocumentsSearchCount = 0L;
            this.ImagesSearchCount = 0L;
            this.ProfilePhotosSearchCount = 0L;
            this.StickersSearchCount = 0L;
            this.VideoSearchCount = 0L;
            this.VoiceNotesSearchCount = 0L;

            this.attachmentCount = 0L;
            this.attachmentCountTotal = 0L;

            // "all" is the unfiltered combo value, and an empty oldSearchKey means the next search
            // is not treated as a repeat.
            this.comboxStr = "all";
            this.oldSearchKey = string.Empty;

            this.originalImageOnlyCount = 0uL;
            
            // reset the chekbox of the left.
            this.WhatsApp_dbCBState = false;
            this.WhatsApp_WallPaperCBState = false;
            this.WhatsApp_AnimatedGifsCBState = false;
            this.WhatsApp_AudioCBState = false;
            this.WhatsApp_DocumentsCBState = false;
            this.WhatsApp_ImagesCBState = false;
            this.WhatsApp_ProfilePhotosCBState = false;
            this.WhatsApp_StickersCBState = false;
            this.WhatsApp_VideoCBState = false;
            this.WhatsApp_VoiceNotesCBState = false;
            // ChangeAllCheck runs after every left-panel checkbox flag is set to false, so it
            // works from the fully cleared state.
            this.ChangeAllCheck();
            try
            {
                // _whatsAppSearchContent is only assigned by the delayed timer after a completed
                // scan, so it can still be null here.
                if (this._whatsAppSearchContent != null)
                {
                    this._whatsAppSearchContent.clearUpSearchedDataEventHandler -= new ClearUpSearchedDataEvent(this.ClearUpSearchedDataEventHander);
                }
            }
            catch (Exception ex)
            {
                base.logger.Error("WhatsAppDataViewModel.OnDeactive Exception", ex);
            }
            base.OnDeactivate();
        }

        public override void OnBackToMain(ref bool isCancel)
        {
            // Unlike the HomeConfirmReq handler, this prompt is shown whether or not the scan has
            // completed.
            TS.UI.Controls.MessageBoxResult messageBoxResult = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scaning_data_show_return"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            // Navigation stays cancelled unless the answer is exactly Yes; No or closing the
            // dialog keeps the user on this screen.
            isCancel = true;
            if (messageBoxResult == TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }

        public override void OnClosing(ref bool isCancel)
        {
            string text = string.Empty;
            
            // The initial empty string is always replaced by this localized prompt.
            text = GetLanguageString("scaning_data_show_close_to_exit");
            TS.UI.Controls.MessageBoxResult messageBoxResult = TS.UI.Controls.MessageBoxResult.None;
            messageBoxResult = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(text, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (TS.UI.Controls.MessageBoxResult.Yes == messageBoxResult)
            {

                // On Yes the scan is stopped, then each token source that exists is cancelled; the
                // null checks cover sources that were never created.
                StopScanFun();
                if (dbAnalysisCts != null)
                {
                    dbAnalysisCts.Cancel();
                }
                if (attachmentFoldersAnalysisCts != null)
                {
                    attachmentFoldersAnalysisCts.Cancel();
                }
                if (this.analysisCts != null)
                {
                    // Cancelling analysisCts makes the analysis task return before its completion
                    // steps and triggers the logging callback registered in OnActivate.
                    this.analysisCts.Cancel();
                }
                isCancel = false;
            }
            else
            {
                // Any answer other than Yes cancels the close.
                isCancel = true;
            }

            base.OnClosing(ref isCancel);
        }

        public override void OnViewLoaded(AppService.VVM.IView view)
        {
            // The GA start-scan event depends on the backup way. Downgrade sends one event, and
            // WhatsappBackup picks its category from the crypt15 decrypt way. Key and Password
            // each have their own category, and any other way falls back to a third. Other backup
            // ways send no start event.
            if (BackupSourceHelper.GetBackupWay() == BackupWay.Downgrade)
            {
                _gAManager.AsynSendGAReport("WhatsAppRecover", "StartScan", "N");
            }
            if (BackupSourceHelper.GetBackupWay() == BackupWay.WhatsappBackup)
            {
                Crypt15DecryptWay crypt15Way = BackupSourceHelper.GetCrypt15DecryptWay();
                if (Crypt15DecryptWay.Key == crypt15Way)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 4", "3-1.StartScan", "N");
                }
                else if (Crypt15DecryptWay.Password == crypt15Way)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 3", "5-1.StartScan", "N");
                }
                else
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 2", "3-1.StartScan", "N");
                }
            }
            // The home action is disabled again at view load, matching the message sent in
            // OnActivate.
            Messenger.Default.Send<bool>(false, (object)AppService.Message2.CommonMessageType.HomeEnableMessage);
            base.OnViewLoaded(view);
        }

        private void WhatsAppDataViewModel_DeviceDisconnectEvent(object sender, DeviceBaseInfoEventArgs args)
        {
            logger.Warn("WhatsAppDataViewModel_DeviceDisconnectEvent ScanComplete===>Device disconnected " + this.ScanComplete.ToString());
            // Once the scan has completed, a disconnect no longer affects the shown results, so it
            // is only logged.
            if (this.ScanComplete)
            {
                return;
            }
            StopScanFun();
            SendConnectErrorGA(args);
            // The localized text is fetched before switching threads, and the OK dialog itself is
            // shown on the UI thread through Execute.OnUIThread.
            string tips = GetLanguageString("scaning_failed_unconnected_tip");
            Execute.OnUIThread(delegate
            {
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(tips, "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
            });
        }

        /// <summary>
        /// Generate user dictionary
        /// </summary>
        /// <param name="session"></param>
        private void GenerateUserDic(Chatsession session)
        {
            // Sessions without a member list add nothing to ChatUserManager.
            if (session.ChatMembers != null)
            {
                session.ChatMembers.ForEach(item =>
                {
                    // Members with a null Jid are skipped because the Jid is the user key.
                    if (null != item.Jid)
                    {
                        // A non-empty MemberName is used as the display name; otherwise a name
                        // derived from the Jid by SendId2Name is stored instead.
                        if (!string.IsNullOrEmpty(item.MemberName))
                        {
                            ChatUserManager.GetInstance().AddUser(item.Jid, item.MemberName);
                        }
                        else
                        {
                            ChatUserManager.GetInstance().AddUser(item.Jid, Helper.Util.SendId2Name(item.Jid));
                        }
                    }
                });
            }
        }
    }
}
