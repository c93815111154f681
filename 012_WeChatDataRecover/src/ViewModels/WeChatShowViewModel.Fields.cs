/*
 * Holds the display, selection and filter state for scanned WeChat data, split into contacts,
 * messages, pictures, video, audio and documents, and runs the export of the files the user
 * selected. Each category keeps a tri-state check flag, a selected flag, an observable file
 * collection and a DataFileClassification that sorts files into deleted, existing and all lists.
 * The export handler gathers the selection, checks registration and limit status, asks for a
 * target folder and checks path length and free space. It then starts the asynchronous export,
 * opens a progress dialog bound back to this view model, and opens the output folder once the
 * export task ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using DllWrapper.Weblog;
using UltData_Android.Themes.Controls;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WeChatDataRecover.Manager;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {

        private int exportedCount = -1;
        private int countStr =1;
        private string deviceInfo = string.Empty;
        private List<Task> listTasks = new List<Task>();
        private bool isFirstLoad = true;
        private string tempInfoPath = string.Empty;
        /// <summary>
        /// System.Timers.Timer fires every 1000 ms, and it raises Elapsed on a thread-pool thread
        /// rather than the WPF UI thread.
        /// </summary>
        System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000);
        private int countTrueTime = 300;

        /// <summary>
        /// 选择的选项集合
        /// </summary>
        List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();

        /// <summary>
        /// 选择的数据集合
        /// </summary>
        List<WeChatFileInfo> selectedDataFile = new List<WeChatFileInfo>();

        /// <summary>
        /// 扫描的集合
        /// </summary>
        List<SaveDevicePathInfo> scanCurrentDevice = new List<SaveDevicePathInfo>();

        private string deviceModel = string.Empty;

        bool isCanClickStop = true;

        #region  全选标识判断

        /// <summary>
        /// Nullable so a select-all box can hold a third, indeterminate state besides checked and
        /// unchecked.
        /// </summary>
        private bool? isAllWeChatCheck = false;
        private bool? isAllImageChatCheck = false;
        #endregion

        #region message distings
        private AsyncObservableCollection<string> accountList = new AsyncObservableCollection<string>();
        #endregion

        #region contacts distings
        private AsyncObservableCollection<MessageInfoFilesList> messageListFiles = new AsyncObservableCollection<MessageInfoFilesList>();

        private AsyncObservableCollection<ContactsInfoFilesList> contactsListFiles = new AsyncObservableCollection<ContactsInfoFilesList>();

        private bool? contactsCheckState = false;

        private bool? contactsSelectedState = false;

        /// <summary>
        /// 文件夹下的文件（包括一级联系人，一级联系人下面的二级联系人）
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> contactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();

        /// <summary>
        /// All three lists start empty rather than null, so code can add to them or count them
        /// right away; the same pattern repeats for every classification below.
        /// </summary>
        private DataFileClassification contactsClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() }; //联系人的数据文件集合分类
        private DataFileClassification allContactsClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };//所有联系人的数据文件集合分类


        #endregion

        #region message distings

        private bool? messageCheckState = false;

        private bool? messageSelectedState = false;

        /// <summary>
        /// 文件夹下的文件
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> messageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();

        private string messageMemberDetail = string.Empty;

        /// <summary>
        /// 聊天记录分类，用作显示聊天记录详情
        /// </summary>
        private AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
        private DataFileClassification messageClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() }; //聊天记录的数据文件集合分类
        private DataFileClassification allMessageClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };//扫描到的所有聊天记录文件夹


        #endregion

        #region picture distings

        private bool? pictureCheckState = false;

        private bool? pictureSelectedState = false;

        /// <summary>
        /// 图片文件夹下的文件
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> pictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        private DataFileClassification pictureClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };

        #endregion

        #region video distings

        private bool? videoCheckState = false;

        private bool? videoSelectedState = false;

        /// <summary>
        /// 视频文件夹下的文件
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> videoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();

        /// <summary>
        /// 视频分类
        /// </summary>
        DataFileClassification videoClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };
        #endregion

        #region audio distings

        private bool? audioCheckState = false;

        private bool? audioSelectedState = false;

        /// <summary>
        /// 音频文件夹下的文件
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> audioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();

        /// <summary>
        /// 音频分类
        /// </summary>
        DataFileClassification audioClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };
        #endregion

        #region document distings

        private bool? documentCheckState = false;

        private bool? documentSelectedState = false;

        /// <summary>
        /// 文档文件夹下的文件
        /// </summary>
        private AsyncObservableCollection<WeChatFileInfo> documentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>();
        private DataFileClassification documentClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };
        #endregion

        #region 用于搜索和过滤的所有扫描到的文件

        DataFileClassification searchClassification = new DataFileClassification() { DeletedDataFileInfos = new List<WeChatFileInfo>(), ExistDataFileInfos = new List<WeChatFileInfo>(), AllDataFileInfos = new List<WeChatFileInfo>() };

        #endregion

        #region filter

        private string currentComboxType = "all";
        /// <summary>
        /// trim the input of search
        /// </summary>
        private string searchKeyword = string.Empty;
        /// <summary>
        /// whether the combo button is enabled.
        /// </summary>
        private bool isEnableCombox = true;
        private string trimKeyWord = string.Empty;
        private string oldTrimKeyWord = string.Empty;

        /// <summary>
        /// These are lists of the selected files per category, not numbers, despite the name.
        /// </summary>
        List<WeChatFileInfo> ContactsSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> MessagesSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> PictureSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> VideoSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> AudioSelectCount = new List<WeChatFileInfo>();
        List<WeChatFileInfo> DocumentsSelectCount = new List<WeChatFileInfo>();
        #endregion

        #region property

        /// <summary>
        /// Collapsed hides the element and also gives it no layout space, unlike Hidden.
        /// </summary>
        private Visibility isVisibilityValue = Visibility.Collapsed;
        #endregion

        public WeChatShowViewModel()
        {
        }

        /// <summary>
        /// Handles an export request in a fixed order, and any failed step returns before the next:
        /// selection, empty check, registration, limit check, folder choice, path and space checks,
        /// then export with a progress dialog.
        /// </summary>
        void StopRecoveryCommandClick(object p)
        {
            // The log line, the empty check and the size total below all read selectedDataFile
            // after this call, so it has to come first.
            GetSelectedInfo();

            //log recovery data
            logger.Info("WeChat selectedDataFile count===>" + selectedDataFile.Count.ToString());

            // Sent before any check, so this report is recorded even when the export is later
            // abandoned.
            _gAManager.AsynSendGAReport("WeChatRecovery", "RecoveryWC", "");

            // Cleared on every click, including clicks that return early below.
            stopExport = false;
            // With nothing selected, the user only sees a warning; no folder dialog opens.
            if (selectedDataFile.Count <= 0)
            {
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_select_file"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }

            // Reached only when at least one file is selected, and it comes before the
            // registration check, so unregistered users are counted too.
            StatisticsRecoverCountGA();

            // An unregistered user gets a RegisterLimitMessage broadcast and the export stops
            // here.
            if (!WebLog.Instance().IsRegsitered())
            {
                Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }

            // IsLimit starts false and is read from this same object right after the send; the
            // export is blocked only if it is true at that point.
            IsLimitMessage isLimitMessage = new IsLimitMessage()
            {
                Id = SavePathHelper.deviceSeril,
                IsLimit = false,
            };
            logger.Info("DeviceSeril:+=====>"+ SavePathHelper.deviceSeril);
            Protocols.SendShowRegisterLimitDialogMessage(isLimitMessage);
            if (isLimitMessage.IsLimit)
            {
                return;
            }

            //start save
            System.Windows.Forms.FolderBrowserDialog SaveFileDialog = new System.Windows.Forms.FolderBrowserDialog();
            var dr = SaveFileDialog.ShowDialog();
            // Cancelling the folder picker ends the handler with nothing created.
            if (dr != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            var time = DateTime.Now;
            // Hyphens separate the time parts because colons are not allowed in Windows folder
            // names; each export gets its own timestamped folder.
            string strTime = time.ToString("yyyy-MM-dd HH-mm-ss");
            string strPath = SaveFileDialog.SelectedPath;
            // Resulting layout is the chosen folder, then the application name, then the
            // timestamp, then WeChat.
            string savePath = Path.Combine(strPath, TSApplication.appConfig.Name, strTime, "WeChat");

            try
            {
                // Checks the classic Windows limits of 260 characters for a full path and 248 for
                // its directory. If the path is too long and the user answers Yes, the handler
                // goes on without creating the directory here.
                if (savePath.Length < 260 && PathExtension.TSGetDirectoryName(savePath).Length < 248)
                {
                    if (!Directory.Exists(savePath))
                        Directory.CreateDirectory(savePath);
                }
                else
                {
                    logger.Error("SelectedPath too long");
                    var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_long"), "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    if (result != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("SavePath:" + savePath + "===>" + ex.ToString());
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }

            try
            {
                long totleSize = 0;
                // Adds up the sizes of the selected files that still exist at their LocalPath;
                // missing files add nothing.
                for (int i = 0; i < selectedDataFile.Count; i++)
                {
                    if (File.Exists(selectedDataFile[i].LocalPath))
                    {
                        FileInfo info = new FileInfo(selectedDataFile[i].LocalPath);
                        totleSize += info.Length;
                    }
                }
                logger.Info("SelectedTotleSize:" + totleSize);
                long freeDiskSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                logger.Info("SelectedDiskSize:" + freeDiskSize);
                // Keeps a margin of 5 * 1024 * 1024 = 5,242,880 bytes. For example, with 100 MB
                // free, up to 95 MB of selected files passes and anything larger shows the
                // low-space warning.
                if (totleSize > (freeDiskSize - 5 * 1024 * 1024))
                {
                    OkMessageDialogCustom.ShowMessage(string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(savePath)), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start Recover Before:"+ex.ToString());
            }

            isStartExport = true;

            // The dialog uses this view model as its DataContext. Its progress binds to
            // ExportValue, its count binds to DialogExportCount and its stop button binds to
            // StopRecoveryCommand, so the export updates the dialog through those properties.
            dialog = new ImageExportDialog();
            dialog.DataContext = this;
            dialog.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _gAManager.AsynSendGAReport("WeChatRecovery", "StartRecoveryWC", "");

            // The export starts before the dialog is shown. ContinueWith without options runs
            // whether the task completes, faults or is cancelled, so the folder opens whenever it
            // exists at that point.
            ExportTaskNew(savePath).ContinueWith((t) =>
            {
                if (Directory.Exists(savePath))
                {
                    Process.Start(savePath);
                }
            });
            // Shown only after the export task has been started, so progress is already flowing
            // into the bound properties while the dialog is up.
            WindowManager.ShowDialog(dialog);
        }
    }
}
