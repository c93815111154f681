/*
 * Drives the screen that shows WhatsApp data restored from a Google Drive backup. On activation it
 * runs one background scan, which unpacks the chat database through the data-package SDK wrapper
 * and walks the cached attachment folders; the user then picks chats and files and exports them.
 * AnalysisWhatsAppDataAsync first runs FakeProcesser over PackData and sizes the progress counters
 * from the result, then runs AnalysisDBAsync and AnalysisAttachment in parallel. Both feed
 * _googleDriveWhatsApp, the shared data store, and advance _curAnalysisCount, which Update turns
 * into AnalyseProgress. The selection commands keep three tri-state levels in step (item
 * IsSelected, the type's IsChecked mirrored into SelectAllChild, and SelectAll over all types),
 * and several methods recompute CurrentUIView from the selected type, whether a scan is running
 * and whether that type holds data.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Export;
using GoogleDataRecovery.FakeProcess;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Models.WhatsApp;
using GoogleDataRecovery.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using WhatsAppDataAnalyer;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace GoogleDataRecovery.ViewModels
{
    partial class WhatsAppDataShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared store of every scanned item, grouped by type. The scan tasks add to it, the
        /// selection, search and filter commands read and change it, and OnDeactivate resets it.
        /// </summary>
        private GoogleDriveWhatsApp _googleDriveWhatsApp;
        /// <summary>
        /// Maps each attachment category used by WhatsAppDataCacheHelper to the display type it is
        /// shown under. AnalysisAttachment walks these entries, so a category left out here is
        /// never scanned. Message has no entry because chats come from the database instead.
        /// </summary>
        private Dictionary<Models.DataType, GoogleDriveWhatsAppDataType> _attachmentDic = new Dictionary<Models.DataType, GoogleDriveWhatsAppDataType>();

        /// <summary>
        /// Progress numerator and denominator. Both scan tasks raise _curAnalysisCount from
        /// different threads, which is why it is only changed through Interlocked.Increment.
        /// OnDeactivate sets both back to 0.
        /// </summary>
        private int _curAnalysisCount = 0;
        private int _totalAnalysisCount = 0;

        /// <summary>
        /// 取消令牌
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private bool IsHasStopped { get; set; } = false;

        /// <summary>
        /// 聊天记录
        /// </summary>
        private AsyncObservableCollection<ChatModel> _chatSessions = new AsyncObservableCollection<ChatModel>();

        /// <summary>
        /// 选中的聊天记录
        /// </summary>
        private ChatModel _selectedSession;

        /// <summary>
        /// 搜索文本
        /// </summary>
        private string _searchKeyword;

        /// <summary>
        /// 筛选条件数据
        /// </summary>
        private AsyncObservableCollection<ShowWhatsAppData> _showWhatsAppData;

        /// <summary>
        /// 类容数据
        /// </summary>
        private AsyncObservableCollection<IBaseData> _datas;

        /// <summary>
        /// Bound to the stop button. It is set true when a scan starts and false once the user
        /// confirms stopping, so a stop cannot be requested twice while the scan winds down.
        /// </summary>
        private bool _isStopAnalyseEnabled = true;

        /// <summary>
        /// True only while AnalysisWhatsAppDataAsync runs. FuncSelectedChangedCommand uses it to
        /// choose between the still-scanning and the finished empty views. _isCanOperate holds the
        /// opposite value and gates single-item selection.
        /// </summary>
        private bool _isAnalysisData;
        private bool _isCanOperate;
        private UIStatus _uiStatus;

        /// <summary>
        /// Selects which content panel the view shows; see GetUIView for how data types map to
        /// panels.
        /// </summary>
        private ShowUIViewState _currentUIView;

        /// <summary>
        /// Stays true for a scan that runs to the end. StopAnalyseCommand sets it false, and
        /// AnalysisWhatsAppDataAsync reads it afterwards to report the scan as finished or stopped.
        /// </summary>
        private bool _isShowProcess = true;
        /// <summary>
        /// Resource key behind ScanStateText, kept so the language handler can look the text up
        /// again in the new language.
        /// </summary>
        private string _scanStateTextKey = string.Empty;
        private BaseFunctionDataType _selectedDataType;

        #region 全选/部分选择
        /// <summary>
        /// Tri-state flags: true when all children are checked, false when none are, null when
        /// mixed. _selectAll covers all data types, and _selectAllChild covers the type currently
        /// shown.
        /// </summary>
        private bool? _selectAll = false;
        private bool? _selectAllChild = false;
        private bool _isShowMessage;
        #endregion
        #region 进度
        /// <summary>
        /// Fraction from 0 to 1, computed by Update.
        /// </summary>
        private double _analyseProgress = 0;
        #endregion

        private ILanguageService _lanService = null;

        /// <summary>
        /// Builds the store, subscribes to language changes and fills the attachment map. The
        /// handler is removed before it is added so that a repeated subscription from the same
        /// instance cannot double up; on a fresh instance the removal does nothing.
        /// </summary>
        public WhatsAppDataShowViewModel()
        {
            _googleDriveWhatsApp = new GoogleDriveWhatsApp();
            _lanService = IoC.Get<ILanguageService>();
            _lanService.LanguageChangedEvent -= _lanService_LanguageChangedEvent;
            _lanService.LanguageChangedEvent += _lanService_LanguageChangedEvent;
            _attachmentDic.Add(Models.DataType.Gif, GoogleDriveWhatsAppDataType.Gif);
            _attachmentDic.Add(Models.DataType.Image, GoogleDriveWhatsAppDataType.Image);
            _attachmentDic.Add(Models.DataType.WallPaper, GoogleDriveWhatsAppDataType.WallPaper);
            _attachmentDic.Add(Models.DataType.Audio, GoogleDriveWhatsAppDataType.Audio);
            _attachmentDic.Add(Models.DataType.Doc, GoogleDriveWhatsAppDataType.Doc);
            _attachmentDic.Add(Models.DataType.ProfilePhoto, GoogleDriveWhatsAppDataType.ProfilePhoto);
            _attachmentDic.Add(Models.DataType.Stiker, GoogleDriveWhatsAppDataType.Stiker);
            _attachmentDic.Add(Models.DataType.Video, GoogleDriveWhatsAppDataType.Video);
            _attachmentDic.Add(Models.DataType.VoiceNote, GoogleDriveWhatsAppDataType.VoiceNote);
        }

        /// <summary>
        /// Re-translates every text this view model sets from code: the scan state line, from the
        /// stored key, and each data type's display name. A type whose DataType matches no case
        /// keeps its current name.
        /// </summary>
        private void _lanService_LanguageChangedEvent(object sender, LanguageChangedEventArgs e)
        {
            ScanStateText = _lanService.GetString(_scanStateTextKey);
            foreach (var item in WhatsAppDataTypes)
            {
                switch ((Models.GoogleDriveWhatsAppDataType)item.DataType)
                {
                    case Models.GoogleDriveWhatsAppDataType.Message:
                        item.Name = _lanService.GetString("google_drive_data_msg");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.WallPaper:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_wallpaper");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Gif:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_animated_gifs");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Audio:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_audio");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Doc:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_documents");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Image:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_images");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.ProfilePhoto:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_profile_photos");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Stiker:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_stickers");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.Video:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_video");
                        break;
                    case Models.GoogleDriveWhatsAppDataType.VoiceNote:
                        item.Name = _lanService.GetString("scaning_data_show_whatsapp_voice_notes");
                        break;
                }
            }
        }

        /// <summary>
        /// Runs one full scan each time the screen is activated. The order matters: the data types
        /// must be taken from the store and the Message type selected before the scan starts,
        /// because the scan tasks compare against SelectedDataType to switch views while they run.
        /// After the await, the final view is set and the store sorts what was collected.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            _scanStateTextKey = "scaning_data_show_loading";
            ScanStateText = _lanService.GetString(_scanStateTextKey);
            // Shows the phone number of the backup chosen for recovery.
            LoginName = WhatsappHelp.GetNeedRecoveryBackupData().Tel;
            SelectAll = false;
            IsShowProcess = true;
            CurrentUIView = ShowUIViewState.AnalysisingNoData;
            // WhatsAppDataTypes is a plain auto-property, so its change is raised by hand on the
            // next line.
            WhatsAppDataTypes = _googleDriveWhatsApp.FunctionDataTypeList;
            NotifyOfPropertyChange(() => WhatsAppDataTypes);
            // Starts on the Message type; the scan tasks use SelectedDataType to decide which view
            // they may update.
            SelectedDataType = WhatsAppDataTypes.FirstOrDefault(x => x.DataType == (int)GoogleDriveWhatsAppDataType.Message);
            IsShowMessage = SelectedDataType != null;
            // Requires the store to contain a Message type, since SelectedDataType would otherwise
            // be null here.
            Datas = SelectedDataType.Datas;
            // Highlights the first type in the list as the selected tab.
            SetCurrentTypeSelect(WhatsAppDataTypes.FirstOrDefault());
            // Execution resumes here once both scan tasks have finished or been cancelled.
            await AnalysisWhatsAppDataAsync();
            SetScanFinishedView(SelectedDataType);
            _googleDriveWhatsApp.SortData();
        }

        /// <summary>
        /// 扫描结束后，重新设置视图
        /// </summary>
        /// <param name="baseType"></param>
        private void SetScanFinishedView(BaseFunctionDataType baseType)
        {
            // For messages, the newest chat by LastChatDate is selected so the view opens on the
            // latest conversation. Any other type shows its panel from GetUIView. An empty type of
            // either kind shows the finished-empty view; unlike the during-scan methods, this
            // method always uses the finished states.
            if (baseType.DataType == (int)GoogleDriveWhatsAppDataType.Message)
            {
                if (ChatSessions.Count == 0)
                {
                    CurrentUIView = ShowUIViewState.AnalysiedNoData;
                }
                else
                {
                    SelectedSession = ChatSessions.OrderByDescending(x => x.LastChatDate).FirstOrDefault();
                    CurrentUIView = ShowUIViewState.Chat;
                }
            }
            else
            {
                if (baseType.Datas.Count == 0)
                {
                    CurrentUIView = ShowUIViewState.AnalysiedNoData;
                }
                else
                {
                    CurrentUIView = GetUIView((GoogleDriveWhatsAppDataType)baseType.DataType);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before leaving for the main screen. isCancel stays true unless the
        /// user answers Yes, and the base call then receives that decision.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            // The caption is two resource strings joined with no separator.
            var caption = _view.GetRDString("GgDrive_IsBackMain") + _view.GetRDString("GgDrive_CancelAccount");
            MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(caption, "",
                    _view.GetRDString("btn_yes"),
                   _view.GetRDString("btn_no"),
                    MessageBoxImage.Question, Application.Current.MainWindow);
            isCancel = true;
            if (result == MessageBoxResult.Yes)
            {
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// Uses the same confirmation pattern for closing the window: only Yes lets the close
        /// proceed.
        /// </summary>
        public override void OnClosing(ref bool isCancel)
        {
            string content = _view.GetRDString("scan_finish_sure_close");
            MessageBoxResult messageBoxResult = MessageBoxResult.None;
            messageBoxResult = YesNoMessageDialogCustom.ShowMessage(content, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (MessageBoxResult.Yes == messageBoxResult)
            {
                isCancel = false;
            }
            else
            {
                isCancel = true;
            }
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// 扫描WhatsApp数据
        /// </summary>
        private async Task AnalysisWhatsAppDataAsync()
        {
            // The whole scan body runs on a thread-pool thread. SelectedSession is the one value
            // that AnalysisDBAsync explicitly posts to the UI thread.
            await Task.Run(() =>
            {
                IsAnalysisData = true;
                IsCanOperate = false;
                IsStopAnalyseEnabled = true;

                // Tells other parts of the app to disable their home controls until the matching
                // true message at the end.
                Messenger.Default.Send(false, CommonMessageType.HomeEnableMessage);

                // Reports the scan start; the finish report below carries Succ or Stop.
                _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "41.ScanData", string.Empty);

                // The new source is stored in _tokenSource so that StopAnalyseCommand can cancel
                // it from the UI thread. The using block disposes it when the scan ends while the
                // field still refers to it, which is why StopAnalyseCommand ignores
                // ObjectDisposedException.
                using (CancellationTokenSource source = _tokenSource = new CancellationTokenSource())
                {
                    // Clears the results of an earlier activation so sessions are not listed
                    // twice.
                    if (ChatSessions.Count > 0)
                    {
                        ChatSessions.Clear();
                    }
                    // FakeProcesser runs PackData and reports progress through the callback while
                    // it does so; which PackData overload is bound depends on the delegate type
                    // Start expects. The result is the ChatData parsed from the backup, or null
                    // when parsing produced nothing.
                    FakeProcesser fakeProcesser = new FakeProcesser(_tokenSource.Token);
                    var result = fakeProcesser.Start(new Action<double>(p =>
                    {
                        AnalyseProgress = p;
                    }
                ), PackData, 0d, 10);


                 // Counts every unit of work, messages plus attachment files. FakeProcesser turns
                 // that total into a starting count and a full count: progress resumes from the
                 // first, and Update divides by the second. For example, a start of 20 and a full
                 // count of 220 give 0.5 after 90 more items, since (20 + 90) / 220 = 0.5.
                 int totalCount = CalTotalCount(result);
                    _curAnalysisCount = fakeProcesser.GetFakeCount(totalCount);

                    _totalAnalysisCount = fakeProcesser.GetAllCount(totalCount);

                    // Skips both analysis steps if the user stopped during the first phase.
                    if (!_tokenSource.IsCancellationRequested)
                    {
                        // The database and the attachment folders are analysed in parallel, and
                        // WaitAll blocks this worker thread until both have ended.
                        Task taskDB = AnalysisDBAsync(result, _tokenSource.Token);
                        Task taskAttach = AnalysisAttachment(_tokenSource.Token);
                        Task.WaitAll(taskDB, taskAttach);
                    }
                }

                // IsShowProcess is false only if StopAnalyseCommand ran, so this report tells a
                // full scan from a stopped one.
                if (IsShowProcess)
                {
                    _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "42.ScanFinish", "Succ");
                }
                else
                {
                    _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "42.ScanFinish", "Stop");
                }

                // Restores the controls that were locked at the start. This runs on the worker
                // thread after both tasks.
                IsAnalysisData = false;
                IsCanOperate = true;
                Messenger.Default.Send(true, CommonMessageType.HomeEnableMessage);
            });
        }

        /// <summary>
        /// Returns the total number of work units: the messages summed across all sessions, plus
        /// the number of cached attachment files. A null session list or message list counts as 0,
        /// while a null ChatData returns 0 outright without counting attachments. For example,
        /// sessions with 30 and 12 messages plus 58 attachments give 100.
        /// </summary>
        private int CalTotalCount(ChatData chatData)
        {
            if (chatData == null)
            {
                return 0;
            }

            int count1 = chatData.Chatsessions == null ? 0 : chatData.Chatsessions.Sum(o => o.ChatMessages == null ? 0 : o.ChatMessages.Count);
            int count2 = WhatsAppDataCacheHelper.GetTotalAttachment();

            logger.Info($"attachment count:{count2} ChatMessages count:{count1}");
            return count1 + count2;
        }
        /// <summary>
        /// 解析聊天数据
        /// </summary>
        /// <param name="logsPath">CtsSDK Log目录</param>
        /// <param name="configPath">CtsSDK Config目录</param>
        /// <param name="dataTempPath">还原的temp目录</param>
        /// <returns></returns>
        private ChatData PackData(string logsPath, string configPath, string dataTempPath)
        {
            //CtsSDK（先加载log和config）
            CTSDataPackageSDKWrapper Package = DataAnalyerManager.ManagerInstance().GetDataPackage();
            // Loads the SDK's log and config folders first. The paths are passed by ref, so the
            // wrapper can change them.
            Package.InitDataPackage(ref logsPath, ref configPath);
            // The wrapper is fetched from DataAnalyerManager.ManagerInstance() on every call, and
            // PackData can run again on a later scan. Removing the handlers before adding them
            // keeps a single subscription per handler.
            Package.DataPackageCompleteEvent -= new DataPackageCompleteEventHandler(DataPackageCompleteEventHandlerCall);
            Package.DataPackageFailedEvent -= new DataPackageFailedEventHandler(DataPackageFailedEventHandlerCall);
            Package.DataPackageCompleteEvent += new DataPackageCompleteEventHandler(DataPackageCompleteEventHandlerCall);
            Package.DataPackageFailedEvent += new DataPackageFailedEventHandler(DataPackageFailedEventHandlerCall);

            // 这里传进来的只是个DB路径
            string primary_msg_file_path = WhatsAppDataCacheHelper.DecrptyDbPath();

            // The filter receives the temp folder for extracted data and the decrypted main
            // database path from WhatsAppDataCacheHelper.
            DateFilterParam param = new DateFilterParam
            {
                dataPackageType = WADA_TSDataPackageType.WADA_DataPackageType_Default,
                temp_folder = dataTempPath,
                //新增match_wa_db 主数据库，这里也要传入一个值
                primary_msg_file_path = primary_msg_file_path
            };

            Package.DataFilter(param);

            int ite = Package.SetCallback();
            //回调结果 0、1
            ChatData resultData = CTSDataPackageSDKWrapper.chatData;

            // The parsed result is not returned by a call; it is read afterwards from the
            // wrapper's static chatData field. A non-zero callback value or a null result is
            // logged, yet the result is still returned, so callers have to accept null, as
            // CalTotalCount and AnalysisDBAsync do.
            if (resultData == null || ite != 0)
            {
                logger.Error($"pack chat data return null or callback return {ite}");
            }

            return resultData;
        }
        /// <summary>
        /// 打包文件完成回调
        /// </summary>
        /// <param name="sender"></param>
        private void DataPackageCompleteEventHandlerCall(object sender)
        {
            // Only logs; the packaging result is read in PackData instead.
            logger.Info("DataPackageCompleteEventHandlerCall");
        }
        /// <summary>
        /// 打包文件失败回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="iErrorCode"></param>
        private void DataPackageFailedEventHandlerCall(object sender, int iErrorCode)
        {
            // Only logs the error code; nothing else in this class reacts to it.
            logger.Error("DataPackageCompleteEventHandlerCall iErrorCode===>" + iErrorCode);
        }

        /// <summary>
        /// Makes sure dir exists and holds no files from an earlier run. Only files directly inside
        /// dir are deleted, so subfolders and their contents stay. A file whose deletion throws
        /// IOException is logged and skipped, while other exceptions propagate to the caller.
        /// </summary>
        private void CreateOrClearDirectory(string dir)
        {
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            else
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dir);
                System.IO.FileInfo[] dirFile = dirInfo.GetFiles();
                foreach (System.IO.FileInfo file in dirFile)
                {
                    try
                    {
                        System.IO.File.Delete(file.FullName);
                    }
                    catch (System.IO.IOException ex)
                    {
                        logger.Info("", ex);
                    }
                }
            }

        }

        /// <summary>
        /// Builds the SDK paths from the application folder and a temp folder inside the backup
        /// download directory, then calls the three-argument overload. The temp folder is emptied
        /// first, so it holds no files from a previous scan.
        /// </summary>
        private ChatData PackData()
        {
            string appCachePath = AppDomain.CurrentDomain.BaseDirectory;
            string configPath = Path.Combine(appCachePath, "config\\");
            string logsPath = Path.Combine(appCachePath, "Logs\\");
            string dataTempPath = Path.Combine(WhatsAppDataCacheHelper.DownloadBackupDirectory, "dataTempPath");
            CreateOrClearDirectory(dataTempPath);
            return this.PackData(logsPath, configPath, dataTempPath);
        }

        /// <summary>
        /// 具体某一个功能是否完成：如果完成，这切换回此功能对应的视图
        /// </summary>
        private void SetCurrentScanView(BaseFunctionDataType data)
        {
            // Changes the view only when the Message type is SelectedDataType, moving from the
            // waiting view to Chat once ChatSessions holds at least one session.
            if (SelectedDataType == data)
            {
                if (this.ChatSessions.Count == 0)
                {
                    CurrentUIView = ShowUIViewState.AnalysisingNoData;
                }
                else
                {
                    CurrentUIView = ShowUIViewState.Chat;
                }
            }
        }

        /// <summary>
        /// 分析db文件
        /// 失败原有不分析了。
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task AnalysisDBAsync(ChatData chat, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                // A null result from PackData means there are no chats; the method returns without
                // touching the view.
                if (chat == null)
                {
                    return;
                }

                ChatData chatData = chat;

                // Used only to compare against SelectedDataType in SetCurrentScanView.
                BaseFunctionDataType message = WhatsAppDataTypes.FirstOrDefault(o => o.DataType == (int)GoogleDriveWhatsAppDataType.Message);

                if (chatData.Chatsessions.Count > 0)
                {
                    foreach (Chatsession session in chatData.Chatsessions)
                    {
                        // Runs before the current session is added, so the view switches to Chat
                        // on the second session. With exactly one session it stays on the waiting
                        // view until SetScanFinishedView runs.
                        this.SetCurrentScanView(message);

                        // Cancelling ends the loop; the sessions added so far stay in both the
                        // list and the store.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                        // ChatModel receives a callback that advances the shared progress. It uses
                        // Interlocked because the attachment task increments the same counter at
                        // the same time, and the scan's token is passed on as well.
                        var chatmodel = new ChatModel(session, _view, () =>
                         {
                             Interlocked.Increment(ref _curAnalysisCount);
                             Update();
                         }, cancellationToken);

                        // Each chat goes into the store, which search, filter and selection use,
                        // and into ChatSessions, which the chat list binds to.
                        _googleDriveWhatsApp.AddData(GoogleDriveWhatsAppDataType.Message, chatmodel);

                        ChatSessions.Add(chatmodel);
                        // Pre-selects the first chat so the chat view does not open empty. The
                        // assignment is posted to the UI thread.
                        if (SelectedSession == null)
                        {
                            Execute.OnUIThread(() =>
                            {
                                SelectedSession = chatmodel;
                            });
                        }
                    }
                }
                else
                {
                    this.SetCurrentScanView(message);
                }
                // Logs the session count and the total message count for this run.
                logger.Info($"AnalysisDB end, Chatsessions count {chatData.Chatsessions.Count},message count:{chatData.Chatsessions.Sum(o => o.ChatMessages == null ? 0 : o.ChatMessages.Count)}");
            });
        }

        /// <summary>
        /// Progress as a fraction of the full count that was set before analysis began; see the
        /// worked example in AnalysisWhatsAppDataAsync.
        /// </summary>
        private void Update()
        {
            AnalyseProgress = (double)_curAnalysisCount / (double)_totalAnalysisCount;
        }

        /// <summary>
        /// Sets the count on the first filter entry with the given condition; if no entry matches,
        /// nothing changes.
        /// </summary>
        private void SetFiltterCount(FilterCondition filterCondition, int count)
        {
            ShowWhatsAppData data = this.ShowWhatsAppData.FirstOrDefault(o => o.FilterCondition == filterCondition);
            if (data != null)
            {
                data.Count = count;
            }
        }

        /// <summary>
        /// 扫描附件
        /// </summary>
        /// <param name="cancellationToken"></param>
        private Task AnalysisAttachment(CancellationToken cancellationToken)
        {
            // Scans the categories one after another on a single worker task. An exception in one
            // category is logged and the loop continues with the next, so one failing folder does
            // not stop the rest.
            return Task.Run(() =>
            {
                foreach (var item in _attachmentDic)
                {
                    try
                    {
                        ScanData(item.Key, item.Value, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        logger.Error($"ScanData Exception", ex);
                    }

                }

            });
        }

        /// <summary>
        /// 具体某一类附件是否搜索完成：如果完成，这切换回对应功能的视图
        /// </summary>
        private void SetCurrentAttachScanView(BaseFunctionDataType data)
        {
            // Applies the same rule as SetCurrentScanView to attachment types. Only the selected
            // type's view changes: it shows the waiting view while the type is empty and its panel
            // from GetUIView once it has items.
            if (SelectedDataType == data)
            {
                if (data.Datas.Count == 0)
                {
                    CurrentUIView = ShowUIViewState.AnalysisingNoData;
                }
                else
                {
                    CurrentUIView = GetUIView((GoogleDriveWhatsAppDataType)data.DataType);
                }
            }
        }

        /// <summary>
        /// Adds every file under the category's cached folders to the store under the display type.
        /// Missing folders are skipped, folders are searched recursively, and any path containing
        /// ".nomedia" is left out. On cancellation the method returns at once; AnalysisAttachment
        /// then moves on, and each later category returns on its first file.
        /// </summary>
        private void ScanData(Models.DataType dataType, GoogleDriveWhatsAppDataType WhatsAppDataType, CancellationToken cancellationToken)
        {
            var paths = WhatsAppDataCacheHelper.GetWhatsAppPath(dataType);
            BaseFunctionDataType baseType = WhatsAppDataTypes.FirstOrDefault(x => x.DataType == (int)WhatsAppDataType);
            foreach (var path in paths.Where(o => Directory.Exists(o)))
            {
                var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);

                foreach (var file in files.Where(o => !o.Contains(".nomedia")))//过滤服务器传过来的一些文件夹
                {
                    // Runs before the current file is added, so the selected type's view flips to
                    // content on the second file of that type.
                    this.SetCurrentAttachScanView(baseType);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    CommData commData = NewCommData(file);
                    _googleDriveWhatsApp.AddData(WhatsAppDataType, commData);
                    // Counts one unit of progress per file, using Interlocked because the database
                    // task shares the counter.
                    Interlocked.Increment(ref _curAnalysisCount);
                    Update();
                }
            }
        }

        /// <summary>
        /// Describes one file for the store: its name, its extension including the leading dot, its
        /// size in bytes, its full path and its creation time. Reading FileInfo.Length throws if
        /// the file no longer exists.
        /// </summary>
        public CommData NewCommData(string path)
        {
            FileInfo fi = new FileInfo(path);
            string name = Path.GetFileName(path);
            string kind = Path.GetExtension(path);
            return new CommData(name, kind, fi.Length, path, fi.CreationTime);
        }

        /// <summary>
        /// Clears the store and the progress counters so the next activation starts a fresh scan
        /// from zero. ChatSessions is cleared later, when the next scan starts.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            _googleDriveWhatsApp.Reset();
            IsHasStopped = false;
            _curAnalysisCount = 0;
            _totalAnalysisCount = 0;
            AnalyseProgress = 0;
        }

        #region commands
        #region 聊天数据

        private void SetSelectedState()
        {
            //当前子类是否选中状态的判断（父类选择使用）

            int checkedCount = this.WhatsAppDataTypes.Count(x => x.IsChecked == true);
            // Derives the overall SelectAll tri-state from every data type's IsChecked. For
            // example, 10 types with 3 checked and 7 unchecked give null, and 10 checked give
            // true. A type whose IsChecked is null counts as neither, which also leads to null,
            // and an empty type list counts as all checked.
            int unCheckedCount = this.WhatsAppDataTypes.Count(x => x.IsChecked == false);
            int all = this.WhatsAppDataTypes.Count();

            if (checkedCount == all)
            {
                SelectAll = true;
            }
            else if (unCheckedCount == all)
            {
                SelectAll = false;
            }
            else
            {
                SelectAll = null;
            }
        }

        /// <summary>
        /// 聊天数据Session
        /// </summary>
        public RelayCommand SessionsSelectedCommand
        {
            get
            {
                // Toggles one chat, then rebuilds the tri-state upward. The Message type's
                // IsChecked is derived from all chats, SelectAllChild mirrors it, and
                // SetSelectedState updates SelectAll across types. The parameter must be a
                // ChatModel.
                return new RelayCommand(p =>
                {
                    ChatModel chat = p as ChatModel;
                    chat.IsSelected = !chat.IsSelected;
                    BaseFunctionDataType allItem = this.WhatsAppDataTypes.FirstOrDefault(x => x.DataType == (int)GoogleDriveWhatsAppDataType.Message);
                    int checkedCount = this.ChatSessions.Count(x => x.IsSelected == true);
                    int unCheckedCount = this.ChatSessions.Count(x => x.IsSelected == false);
                    int all = this.ChatSessions.Count();

                    if (checkedCount == all)
                    {
                        allItem.IsChecked = true;
                    }
                    else if (unCheckedCount == all)
                    {
                        allItem.IsChecked = false;
                    }
                    else
                    {
                        allItem.IsChecked = null;
                    }
                    SelectAllChild = allItem.IsChecked;

                    SetSelectedState();
                });
            }
        }
        #endregion

        #region 恢复数据Command
        /// <summary>
        /// 检查路径是否能导出
        /// </summary>
        private bool CheckCanExport(string directory)
        {
            // Returns true for a directory that already exists, without testing write access.
            // Otherwise it tries to create the directory and returns false if that fails, showing
            // a message for access and IO errors.
            if (!Directory.Exists(directory))
            {
                try
                {
                    Directory.CreateDirectory(directory);
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex is UnauthorizedAccessException || ex is IOException)
                    {
                        string content = _view.GetRDString("scan_export_desk_invalid");
                        string button = _view.GetRDString("btn_ok");
                        OkMessageDialogCustom.ShowMessage(content, "", button, MessageBoxImage.Exclamation);
                        return false;
                    }
                    else if (ex is PathTooLongException)
                    {
                        string content = _view.GetRDString("googledatarecovery_scan_export_path_long");
                        string button = _view.GetRDString("btn_ok");
                        OkMessageDialogCustom.ShowMessage(content, "", button, MessageBoxImage.Exclamation);
                        return false;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A new command object is created on every get, and the same holds for the other command
        /// properties here.
        /// </summary>
        public RelayCommand RecoverCommand
        {
            get
            {
                return new RelayCommand(Recover);
            }
        }
        #region 方法
        /// <summary>
        /// Exports the selected chats as HTML and copies the selected attachments into a folder
        /// that the user picks, under ExportDialog's progress, then opens that folder.
        /// </summary>
        private void Recover(object p)
        {
            SendRecoveryGA();
            // Chats are taken from ChatSessions by IsSelected. Attachments come from every
            // non-Message type by IsSelected, keeping only CommData items and their local paths,
            // and types with no selected file are left out of the map.
            List<Chatsession> sessions = ChatSessions.Where(o => o.IsSelected).Select(o => o.Chatsession).ToList();
            var files = new Dictionary<AttactmentType, List<string>>();
            foreach (var type in _googleDriveWhatsApp.FunctionDataTypeList.Where(o => o.DataType != (int)GoogleDriveWhatsAppDataType.Message))
            {
                List<string> paths = type.Datas.Where(o => o.IsSelected).OfType<CommData>().Select(o => o.LocalPath).ToList();
                if (paths.Any())
                {
                    files[GetAttactmentType(type.DataType)] = paths;
                }
            }
            // When nothing at all is selected, a hint is shown and the method stops before any
            // checks or dialogs.
            if (!sessions.Any() && !files.Any())
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("recover_data_title_selected_data"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }
            // As the module's other export: an unregistered user gets the purchase prompt, then the
            // device limit may stop it; nothing is written before both pass.
            if (!UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out string _key))
            {
                // Records this module's name in GetCurrentModelHelper before the purchase prompt
                // is shown.
                DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "GoogleDriveModel";
                UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_Recover_Scan");
                AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            // IsLimit starts false and is read after the send, so the export stops only if a
            // handler sets it to true during the send.
            var isLimitMessage = new GoogleDataRecovery.Manager.IsLimitMessage() { Id = GoogleDataRecovery.Helper.TempInfoHelper.accountKey, IsLimit = false };
            GoogleDataRecovery.Manager.Protocols.SendShowRegisterLimitDialogMessage(isLimitMessage);
            if (isLimitMessage.IsLimit)
            {
                return;
            }

            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Each export goes into a new folder named from the current time (yyyyMMddHHmmss, to
            // the second) under the chosen path, so exports made in different seconds land in
            // separate folders.
            string directory = Path.Combine(folderDialog.SelectedPath, "UltData for Android", DateTime.Now.ToString("yyyyMMddHHmmss"), "Google Drive WhatsApp");
            if (!CheckCanExport(directory))
            {
                return;
            }

            // A new exporter is created for each export. Its progress and file-count events feed
            // the shared ExportDataViewModel, whose values are reset to 0 before the dialog opens.
            var exportWhatsApp = new ExportWhatsApp(logger, _view.GetRDString, MyJid);
            exportWhatsApp.ExportProgressEvent += ExportWhatsApp_ExportProgressEvent;
            exportWhatsApp.ExportFilesChangeEvent += ExportWhatsApp_ExportFilesChangeEvent;
            ExportDataViewModel.Instance.Exporter = exportWhatsApp;
            ExportDataViewModel.Instance.ExportProgress = 0;
            ExportDataViewModel.Instance.ExportCount = 0;
            // The export runs on the thread pool. The continuation runs whether the export
            // completed or faulted; it closes the dialog and opens the export folder, posted to
            // the UI thread, and it is what closes the dialog that ShowExportDialog opens below.
            Task.Run(() => exportWhatsApp.Export(directory, sessions, files)).ContinueWith(t => Execute.OnUIThread(() =>
            {
                ExportDialog.CloseDialog();
                System.Diagnostics.Process.Start(directory);
            }));
            ExportDialog.ShowExportDialog(ExportDataViewModel.Instance);
        }

        /// <summary>
        /// Maps a display data type to the exporter's attachment type. Message and any unknown
        /// value give AttactmentType.None; Recover never passes Message because it skips that type.
        /// </summary>
        private GoogleDataRecovery.Export.AttactmentType GetAttactmentType(int googleAppType)
        {
            switch (googleAppType)
            {
                case (int)GoogleDriveWhatsAppDataType.Audio:
                    return AttactmentType.Audio;
                case (int)GoogleDriveWhatsAppDataType.Doc:
                    return AttactmentType.Doc;
                case (int)GoogleDriveWhatsAppDataType.Gif:
                    return AttactmentType.Gif;
                case (int)GoogleDriveWhatsAppDataType.Image:
                    return AttactmentType.Image;
                case (int)GoogleDriveWhatsAppDataType.ProfilePhoto:
                    return AttactmentType.ProfilePhoto;
                case (int)GoogleDriveWhatsAppDataType.Stiker:
                    return AttactmentType.Stiker;
                case (int)GoogleDriveWhatsAppDataType.Video:
                    return AttactmentType.Video;
                case (int)GoogleDriveWhatsAppDataType.VoiceNote:
                    return AttactmentType.VoiceNote;
                case (int)GoogleDriveWhatsAppDataType.WallPaper:
                    return AttactmentType.WallPaper;
                default:
                    return AttactmentType.None;
            }

        }

        /// <summary>
        /// 发送日志
        /// </summary>
        private void SendRecoveryGA()
        {
            // Reports the click, then sends one report per data type with its selection as
            // "selected/total", for example "3/12" for three of twelve items.
            _gAManager.AsynSendGAReport("GoogleDriveWhatsApp", "43.ClickRecover", string.Empty);

            // Report names for the attachment types. Each attachment case in the switch below
            // looks its name up here, so a type added to the switch needs an entry, or the
            // dictionary lookup throws KeyNotFoundException.
            Dictionary<int, string> exportTitles = new Dictionary<int, string>();
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.WallPaper, "WallpaperExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Gif, "AnimatedgifsExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Audio, "AudioExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Doc, "DocumentsExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Image, "ImagesExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.ProfilePhoto, "ProfilePhotosExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Stiker, "StickerExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.Video, "VideoExport");
            exportTitles.Add((int)GoogleDriveWhatsAppDataType.VoiceNote, "VoiceNotesExport");

            foreach (var item in _googleDriveWhatsApp.FunctionDataTypeList)
            {
                switch (item.DataType)
                {
                    case (int)GoogleDriveWhatsAppDataType.Message:
                        var sessionSelectedCount = this.ChatSessions.Count(x => x.IsSelected == true);
                        var sessionAllCount = this.ChatSessions.Count();
                        _gAManager.AsynSendGAReport("ExportDataGDW", "MessagesExport", $"{sessionSelectedCount}/{sessionAllCount}");
                        break;
                    case (int)GoogleDriveWhatsAppDataType.WallPaper:
                    case (int)GoogleDriveWhatsAppDataType.Gif:
                    case (int)GoogleDriveWhatsAppDataType.Audio:
                    case (int)GoogleDriveWhatsAppDataType.Doc:
                    case (int)GoogleDriveWhatsAppDataType.Image:
                    case (int)GoogleDriveWhatsAppDataType.ProfilePhoto:
                    case (int)GoogleDriveWhatsAppDataType.Stiker:
                    case (int)GoogleDriveWhatsAppDataType.Video:
                    case (int)GoogleDriveWhatsAppDataType.VoiceNote:
                        var attachSelectedCount = item.Datas.Count(x => x.IsSelected == true);
                        var attachAllCount = item.Datas.Count;
                        _gAManager.AsynSendGAReport("ExportDataGDW", exportTitles[item.DataType], $"{attachSelectedCount}/{attachAllCount}");
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards the exporter's progress to the shared dialog model.
        /// </summary>
        private void ExportWhatsApp_ExportProgressEvent(double progress)
        {
            ExportDataViewModel.Instance.ExportProgress = progress;
        }

        /// <summary>
        /// Forwards the exporter's file count to the shared dialog model.
        /// </summary>
        private void ExportWhatsApp_ExportFilesChangeEvent(int fileCount)
        {
            ExportDataViewModel.Instance.ExportCount = fileCount;
        }
        #endregion
        #endregion

        #region 全选/部分选择
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand SelectAllDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The parameter must be a bool. The store selects or clears everything, and
                    // SelectAllChild is then read back from the store's selected type.
                    _googleDriveWhatsApp.SelectAllData((bool)p);
                    SelectAllChild = _googleDriveWhatsApp.SelectedWhatsAppDataType.IsChecked;
                });
            }
        }

        /// <summary>
        /// 部分选择
        /// </summary>
        public RelayCommand SelectPartDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // A null parameter is ignored. Otherwise it is cast to an int and handed to
                    // the store, and both tri-state flags are read back from the store.
                    if (p == null)
                    {
                        return;
                    }
                    _googleDriveWhatsApp.SelectPart((int)p);
                    SelectAll = _googleDriveWhatsApp.SelectAll;
                    SelectAllChild = _googleDriveWhatsApp.SelectedWhatsAppDataType.IsChecked;
                });
            }
        }
        #endregion

        #region 搜索
        public RelayCommand SearchCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // A null keyword becomes an empty string. The store's result replaces Datas,
                    // the list the content panel binds to.
                    string keyword = SearchKeyword ?? string.Empty;
                    Datas = _googleDriveWhatsApp.Search(keyword);

                });
            }
        }

        #endregion

        #region 全选当前整类数据（传入对应数据类型）
        /// <summary>
        /// 全选当前整类数据（传入对应数据类型）
        /// </summary>
        public RelayCommand SelectCurrentAllDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Toggles every item in the currently shown Datas, which can be a search or
                    // filter result rather than the type's full list. A null (mixed) IsChecked
                    // counts as not checked, so clicking a mixed type selects all.
                    BaseFunctionDataType baseVM = p as BaseFunctionDataType;
                    if (baseVM.IsChecked == true)
                    {
                        baseVM.IsChecked = false;
                        foreach (var item in this.Datas)
                        {
                            item.IsSelected = false;
                        }
                    }
                    else
                    {
                        baseVM.IsChecked = true;
                        foreach (var item in this.Datas)
                        {
                            item.IsSelected = true;
                        }
                    }

                    SetSelectedState();
                    SelectAllChild = baseVM.IsChecked;
                });
            }
        }

        #endregion

        #region 选择单行数据（传入图片类型）
        /// <summary>
        /// 选择单行数据（传入对应图片类型）
        /// </summary>
        public RelayCommand SelectCurrentSingleDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Ignored while a scan runs, since IsCanOperate is false then.
                    if (!IsCanOperate)
                    {
                        return;
                    }
                    IBaseData baseVM = p as IBaseData;
                    BaseFunctionDataType baseTypeVM = SelectedDataType;
                    if (baseTypeVM != null)
                    {
                        // Toggles the item, then rebuilds SelectedDataType's tri-state from all
                        // its items, mirrors it into SelectAllChild and updates SelectAll. For
                        // example, 5 items with 2 selected give null, and selecting the other 3
                        // gives true.
                        baseVM.IsSelected = !baseVM.IsSelected;

                        int checkedCount = baseTypeVM.Datas.Count(x => x.IsSelected == true);
                        int unCheckedCount = baseTypeVM.Datas.Count(x => x.IsSelected == false);
                        int all = baseTypeVM.Datas.Count;

                        if (checkedCount == all)
                        {
                            baseTypeVM.IsChecked = true;
                        }
                        else if (unCheckedCount == all)
                        {
                            baseTypeVM.IsChecked = false;
                        }
                        else
                        {
                            baseTypeVM.IsChecked = null;
                        }
                        SelectAllChild = baseTypeVM.IsChecked;
                        SetSelectedState();
                    }

                });
            }
        }
        #endregion

        #region 映射ShowUI

        /// <summary>
        /// Picks the panel for a type: wallpapers, images and profile photos use Strench; messages
        /// use Chat; all other types, and any unknown value, use Grid.
        /// </summary>
        private ShowUIViewState GetUIView(GoogleDriveWhatsAppDataType dataType)
        {
            switch (dataType)
            {
                case GoogleDriveWhatsAppDataType.Message:
                    return ShowUIViewState.Chat;
                case GoogleDriveWhatsAppDataType.WallPaper:
                case GoogleDriveWhatsAppDataType.Image:
                case GoogleDriveWhatsAppDataType.ProfilePhoto:
                    return ShowUIViewState.Strench;
                case GoogleDriveWhatsAppDataType.Gif:
                case GoogleDriveWhatsAppDataType.Audio:
                case GoogleDriveWhatsAppDataType.Doc:
                case GoogleDriveWhatsAppDataType.Stiker:
                case GoogleDriveWhatsAppDataType.Video:
                case GoogleDriveWhatsAppDataType.VoiceNote:
                default:
                    return ShowUIViewState.Grid;
            }
        }

        #endregion

        /// <summary>
        /// Clears IsSelected on every type and then sets it on data, so exactly one type shows as
        /// selected; data must not be null.
        /// </summary>
        private void SetCurrentTypeSelect(BaseFunctionDataType data)
        {
            foreach (var item in WhatsAppDataTypes)
            {
                item.IsSelected = false;
            }
            data.IsSelected = true;
        }

        public RelayCommand FuncSelectedChangedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Handles a click on a data type. It highlights the type, picks the view,
                    // tells the store which type is selected and points Datas at its items. An
                    // empty type shows the waiting view while a scan runs and the finished-empty
                    // view after it, and a null parameter is ignored.
                    BaseFunctionDataType baseFuncTypeVM = (BaseFunctionDataType)p;
                    if (baseFuncTypeVM == null)
                    {
                        return;
                    }

                    GoogleDriveWhatsAppDataType enumType = (GoogleDriveWhatsAppDataType)baseFuncTypeVM.DataType;

                    this.SetCurrentTypeSelect(baseFuncTypeVM);

                    BaseFunctionDataType messageType = this.WhatsAppDataTypes.FirstOrDefault(x => x.DataType == (int)GoogleDriveWhatsAppDataType.Message);
                    if (baseFuncTypeVM == messageType)
                    {
                        if (this.ChatSessions.Count == 0)
                        {
                            if (IsAnalysisData)
                            {
                                CurrentUIView = ShowUIViewState.AnalysisingNoData;
                            }
                            else
                            {
                                CurrentUIView = ShowUIViewState.AnalysiedNoData;
                            }
                        }
                        else
                        {
                            CurrentUIView = ShowUIViewState.Chat;
                        }
                    }
                    else
                    {
                        if (baseFuncTypeVM.Datas.Count == 0)
                        {
                            if (IsAnalysisData)
                            {
                                CurrentUIView = ShowUIViewState.AnalysisingNoData;
                            }
                            else
                            {
                                CurrentUIView = ShowUIViewState.AnalysiedNoData;
                            }
                        }
                        else
                        {
                            CurrentUIView = this.GetUIView(enumType);
                        }
                    }

                    _googleDriveWhatsApp.SetSelectedFunc(baseFuncTypeVM);
                    SelectAllChild = _googleDriveWhatsApp.SelectedWhatsAppDataType.IsChecked;
                    Datas = baseFuncTypeVM.Datas;
                    IsShowMessage = baseFuncTypeVM.DataType == (int)GoogleDriveWhatsAppDataType.Message ? true : false;
                });
            }
        }

        /// <summary>
        /// 执行搜索操作
        /// </summary>
        public RelayCommand FiltterCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Replaces Datas with the store's messages that match the entry's condition,
                    // and sets UiStatus to NoData when nothing matches.
                    ShowWhatsAppData showData = (ShowWhatsAppData)p;
                    Datas = _googleDriveWhatsApp.FilterChatMessage(showData.FilterCondition);
                    UiStatus = Datas.Any() ? UIStatus.HaveData : UIStatus.NoData;
                });
            }
        }

        #region 上一步、中断搜索、取消扫描
        /// <summary>
        /// 上一步
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Asks for confirmation before navigating back to the backup page.
                    string content = _view.GetRDString("scaning_data_show_return");
                    MessageBoxResult messageBoxResult = MessageBoxResult.None;
                    messageBoxResult = YesNoMessageDialogCustom.ShowMessage(content, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                    if (MessageBoxResult.Yes == messageBoxResult)
                    {
                        NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/WhatsAppBackupView.xaml", _view.NavigationFrame);
                    }
                });
            }
        }
        /// <summary>
        /// 中断搜索
        /// </summary>
        public RelayCommand StopAnalyseCommand
        {
            get
            {
                return new RelayCommand(p =>

                {
                    // After Yes, it records the stop for the finish report, swaps the status text
                    // while keeping its key for language changes, disables the stop button and
                    // cancels the token. Cancel(true) throws on the first exception from a
                    // registered callback. ObjectDisposedException is ignored because the scan's
                    // using block may already have disposed the source.
                    string content = _view.GetRDString("GgDrive_IsGettingAndAnalyse");
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(content, "",
                        _view.GetRDString("btn_yes"),
                       _view.GetRDString("btn_no"),
                        MessageBoxImage.Question, Application.Current.MainWindow);
                    if (result == MessageBoxResult.Yes)
                    {
                        IsShowProcess = false;
                        _scanStateTextKey = "googledatarecovery_stoping_waiting";
                        IsStopAnalyseEnabled = false;
                        ScanStateText = _lanService.GetString(_scanStateTextKey);
                        try
                        {
                            if (_tokenSource != null)
                            {
                                _tokenSource.Cancel(true);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 聊天模块，离最近聊天的位置，以显示最后的聊天记录
        /// </summary>
        public RelayCommand MessageScrollBottomCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Finds the ScrollViewer inside the ListView's visual tree and scrolls it to
                    // the end, so the latest messages are visible. The parameter must be that
                    // ListView.
                    ListView LV = p as ListView;
                    ScrollViewer viewer = VisualTreeHelperEx.GetChildObject<ScrollViewer>(LV);
                    viewer.ScrollToBottom();

                });
            }
        }
        #endregion
        #endregion

        #region 属性
        /// <summary>
        /// This and the properties below store the value and raise a change notification.
        /// </summary>
        public AsyncObservableCollection<ChatModel> ChatSessions
        {
            get { return _chatSessions; }
            set
            {
                _chatSessions = value;
                NotifyOfPropertyChange(() => ChatSessions);
            }
        }
        public ChatModel SelectedSession
        {
            get
            {
                return _selectedSession;
            }
            set
            {
                _selectedSession = value;
                NotifyOfPropertyChange(() => SelectedSession);
            }
        }
        public bool IsStopAnalyseEnabled
        {
            get { return _isStopAnalyseEnabled; }
            set
            {
                _isStopAnalyseEnabled = value;
                NotifyOfPropertyChange(() => IsStopAnalyseEnabled);
            }
        }

        public string SearchKeyword
        {
            get
            {
                return _searchKeyword;
            }
            set
            {
                _searchKeyword = value;
                NotifyOfPropertyChange(() => SearchKeyword);
            }
        }

        public AsyncObservableCollection<ShowWhatsAppData> ShowWhatsAppData
        {
            get
            {
                return _showWhatsAppData;
            }
            set
            {
                _showWhatsAppData = value;
                NotifyOfPropertyChange(() => ShowWhatsAppData);
            }
        }

        /// <summary>
        /// Unlike the others, this property raises no change notification; code that replaces it
        /// raises the change itself, as OnActivate does.
        /// </summary>
        public AsyncObservableCollection<BaseFunctionDataType> WhatsAppDataTypes { get; set; }

        public AsyncObservableCollection<IBaseData> Datas
        {
            get
            {
                return _datas;
            }
            set
            {
                _datas = value;
                NotifyOfPropertyChange(() => Datas);
            }
        }

        public bool IsAnalysisData
        {
            get
            {
                return _isAnalysisData;
            }
            set
            {
                _isAnalysisData = value;
                NotifyOfPropertyChange(() => IsAnalysisData);
            }
        }

        public bool IsCanOperate
        {
            get
            {
                return _isCanOperate;
            }
            set
            {
                _isCanOperate = value;
                NotifyOfPropertyChange(() => IsCanOperate);
            }
        }

        public UIStatus UiStatus
        {
            get
            {
                return _uiStatus;
            }
            set
            {
                _uiStatus = value;
                NotifyOfPropertyChange(() => UiStatus);
            }
        }

        /// <summary>
        /// Set both from the UI thread and from the scan threads.
        /// </summary>
        public ShowUIViewState CurrentUIView
        {
            get
            {
                return _currentUIView;
            }
            set
            {
                _currentUIView = value;
                NotifyOfPropertyChange(() => CurrentUIView);
            }
        }

        public bool IsShowProcess
        {
            get
            {
                return _isShowProcess;
            }
            set
            {
                _isShowProcess = value;
                NotifyOfPropertyChange(() => IsShowProcess);
            }
        }

        public BaseFunctionDataType SelectedDataType
        {
            get { return _selectedDataType; }
            set
            {
                _selectedDataType = value;
                NotifyOfPropertyChange(() => SelectedDataType);
            }
        }

        public bool? SelectAll
        {
            get { return _selectAll; }
            set
            {
                _selectAll = value;
                NotifyOfPropertyChange(() => SelectAll);
            }
        }
        public bool? SelectAllChild
        {
            get { return _selectAllChild; }
            set
            {
                _selectAllChild = value;
                NotifyOfPropertyChange(() => SelectAllChild);
            }
        }

        public bool IsShowMessage
        {
            get { return _isShowMessage; }
            set
            {
                _isShowMessage = value;
                NotifyOfPropertyChange(() => IsShowMessage);
            }
        }

        private string myJid;
        /// <summary>
        /// Passed to ExportWhatsApp in Recover.
        /// </summary>
        public string MyJid
        {
            get
            {
                return myJid;
            }

            set
            {
                myJid = value;
                NotifyOfPropertyChange(() => MyJid);
            }
        }
        public double AnalyseProgress
        {
            get
            {
                return _analyseProgress;
            }
            set
            {
                _analyseProgress = value;
                NotifyOfPropertyChange(() => AnalyseProgress);
            }
        }
        private string _loginName;
        /// <summary>
        /// Holds the phone number of the backup being recovered, set in OnActivate.
        /// </summary>
        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                _loginName = value;
                NotifyOfPropertyChange(() => LoginName);
            }
        }

        private string _scanStateText;
        /// <summary>
        /// Text resolved from _scanStateTextKey; the language handler resolves it again when the
        /// language changes.
        /// </summary>
        public string ScanStateText { get => _scanStateText; set { _scanStateText = value; NotifyOfPropertyChange(() => ScanStateText); } }
        #endregion
    }
}
