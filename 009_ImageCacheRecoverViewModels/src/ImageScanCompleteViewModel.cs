/*
 * Shows the images found by a scan, lets the user pick some, and copies the picked ones into a
 * folder the user chooses. When the view loads, a background task reads an out.json file from each
 * path in SavePathHelper.saveOutPath and fills ImageList, one ImageFileInfo per "thumbnails"
 * entry. The click commands keep selectedImageFile, SelectShowCount, IsVisibilityValue and
 * IsAllCheck in step with each other. StartRecvoeryCommand checks the setup, starts ExportTask on
 * a background task and shows a modal progress dialog bound to this object. StopRecoveryCommand
 * ends the copy loop through the shared stopExport flag. Going back, returning to the main page
 * and closing all ask for confirmation before SavePathHelper.DelectCacheFile runs.
 */
using AppService.Component;
using AppService.Core;
using AppService.Message;
using AppService.Messenger;
using AppService.TSInterface;
using AppService.VVM;
using ImageCacheRecover.Dialogs;
using ImageCacheRecover.Helper;
using ImageCacheRecover.Manager;
using ImageCacheRecover.Models;
using ImageCacheRecover.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using UltData_Android.Themes.Controls;
using MessageBox = UltData_Android.Themes.Controls.OkMessageDialogCustom;
using TS.UI.Controls;
using TS.UI.Presentations;
using Lang = AppService.TSApplication;
using Forms = System.Windows.Forms;

namespace ImageCacheRecover.ViewModels
{
    /// <summary>
    /// _view, _deviceManager, _gAManager and logger are not declared here, so they come from
    /// ViewModelBase.
    /// </summary>
    public class ImageScanCompleteViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the items the user has checked, in the order they were checked. ExportTask copies
        /// files in this order and compares exportedCount with this Count to pick its final
        /// message. OnActivate clears the list.
        /// </summary>
        private List<ImageFileInfo> selectedImageFile = new List<ImageFileInfo>();
        /// <summary>
        /// Starts at -1 and stays there until the first ExportTask run sets it to 0. The final
        /// message treats -1 the same as 0, as a failure. Each successful copy adds one, and the
        /// current value is also the number in the copied file's name.
        /// </summary>
        private int exportedCount = -1;
        /// <summary>
        /// Suffix for renaming when a target name already exists. It is reset to 1 for each export
        /// but shared by all files in that run, so a second name clash gets "_2" even if it
        /// involves a different file.
        /// </summary>
        private int countStr = 1;
        /// <summary>
        /// Set in OnActivate to "Manufacture(Model)" or "unknow", and read by GetImageFile when it
        /// builds its report string.
        /// </summary>
        string deviceInfo = string.Empty;
        #region 属性
        /// <summary>
        /// Cleared when an export starts. StopRecoveryCommand sets it, and so does an IOException
        /// inside ExportTask. The copy loop checks it only before each file, so a copy already
        /// under way still finishes.
        /// </summary>
        private bool stopExport;
        /// <summary>
        /// A second progress dialog, opened when the user declines to cancel. ExportTask closes it
        /// only when dialog is non-null.
        /// </summary>
        private ImageExportDialog dialogNo;
        /// <summary>
        /// The progress dialog opened by StartRecvoeryCommand. ExportTask closes it when the
        /// copying ends.
        /// </summary>
        private ImageExportDialog dialog;
        /// <summary>
        /// Three-state selection: true when every item is checked, false when none is, null when
        /// some are. ImageClickCommand recomputes it; AllClickCommand treats null as false.
        /// </summary>
        private bool? isAllCheck = false;
        public bool? IsAllCheck
        {
            get
            {
                return isAllCheck;
            }

            set
            {
                isAllCheck = value;
                NotifyOfPropertyChange("IsAllCheck");
            }
        }

        /// <summary>
        /// The number of items loaded so far. GetImageFile sets it after each out.json file it
        /// reads.
        /// </summary>
        private long scanShowCount = 0;
        public long ScanShowCount
        {
            get
            {
                return scanShowCount;
            }

            set
            {
                scanShowCount = value;
                NotifyOfPropertyChange("ScanShowCount");
            }
        }

        /// <summary>
        /// Always set from selectedImageFile.Count by the two click commands.
        /// </summary>
        private long selectShowCount = 0;
        public long SelectShowCount
        {
            get
            {
                return selectShowCount;
            }

            set
            {
                selectShowCount = value;
                NotifyOfPropertyChange("SelectShowCount");
            }
        }

        /// <summary>
        /// GetImageFile adds to this collection from a background task. OnActivate clears it.
        /// </summary>
        private AsyncObservableCollection<ImageFileInfo> imageList = new AsyncObservableCollection < ImageFileInfo > ();
        public AsyncObservableCollection<ImageFileInfo> ImageList
        {
            get
            {
                return imageList;
            }

            set
            {
                imageList = value;
                NotifyOfPropertyChange("ImageList");
            }
        }

        /// <summary>
        /// Starts true and OnActivate resets it to true. It becomes false only when loading
        /// finishes with no items at all.
        /// </summary>
        private bool isHasData = true;
        public bool IsHasData
        {
            get
            {
                return isHasData;
            }

            set
            {
                isHasData = value;
                NotifyOfPropertyChange("IsHasData");
            }
        }

        /// <summary>
        /// The number of files copied in the current export. It is shown by the dialog through
        /// ExportValueProperty.
        /// </summary>
        private int dialogExportCount = 0;
        public int DialogExportCount
        {
            get
            {
                return dialogExportCount;
            }

            set
            {
                dialogExportCount = value;
                NotifyOfPropertyChange("DialogExportCount");
            }
        }

        /// <summary>
        /// Export progress in percent, from 0 to 100, bound to the dialog's ProgressValueProperty.
        /// StopRecoveryCommand offers cancellation only while this is below 99.5.
        /// </summary>
        private double exportValue = 0;
        public double ExportValue
        {
            get
            {
                return exportValue;
            }

            set
            {
                exportValue = value;
                NotifyOfPropertyChange("ExportValue");
            }
        }

        /// <summary>
        /// Visible while at least one item is selected, Collapsed otherwise.
        /// </summary>
        private Visibility isVisibilityValue = Visibility.Collapsed;
        public Visibility IsVisibilityValue
        {
            get
            {
                return isVisibilityValue;
            }

            set
            {
                isVisibilityValue = value;
                NotifyOfPropertyChange("IsVisibilityValue");
            }
        }
        #endregion

        /// <summary>
        /// The "scan finished" notice is posted to the UI thread instead of shown inline, so
        /// loading continues and GetImageFile starts without waiting for the user to close it.
        /// </summary>
        public override void OnViewLoaded(IView view)
        {
            if (SavePathHelper.isScanCacheComplete == true)
            {
                Execute.UIThreadBeginInvoke(() =>
                {
                    MessageBox.ShowMessage(_view.GetRDString("scan_finish_window_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Asterisk,Application.Current.MainWindow);
                });
            }
            GetImageFile();

            // Stops and closes the shared timer, then clears the static reference so a later load
            // skips this block.
            if (GAEnumManager.GATimerCount != null)
            {
                GAEnumManager.GATimerCount.Stop();
                GAEnumManager.GATimerCount.Close();
                GAEnumManager.GATimerCount = null;
            }
            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Resets the list, the selection, the counts and the checkbox state so a revisited page
        /// shows no old results.
        /// </summary>
        public override void OnActivate()
        {
            ImageList.Clear();
            selectedImageFile.Clear();
            IsHasData = true;
            IsAllCheck = false;
            ScanShowCount = 0;
            IsVisibilityValue = Visibility.Collapsed;
            SelectShowCount = 0;
            // Sends true under the NavigateBackCompleted message type before the base activation
            // runs.
            Messenger.Default.Send(true, CommonMessageType.NavigateBackCompleted);
            base.OnActivate();
            // Builds the device text from the current device. For example, Manufacture "Acme" and
            // Model "X1" give "Acme(X1)"; with no device the text is "unknow".
            if(_deviceManager.CurrentDevice != null)
            {
                this.deviceInfo = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
            } 
            else
            {
                this.deviceInfo = "unknow";
            }
        }
        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        #region 方法
        /// <summary>
        /// 获取微信图片文件
        /// </summary>
        private void GetImageFile()
        {
            // Runs on a thread-pool task so the view is not blocked while files are read. A parse
            // error is caught for each file separately. An error opening a file goes to the outer
            // catch and ends the loop, so the paths after it are not read.
            Task.Factory.StartNew(() =>
            {
                #region  文件读取
                try
                {
                    for (int i = 0; i < SavePathHelper.saveOutPath.Count; i++)
                    {
                        // FileShare.ReadWrite lets the file open even while another handle has it
                        // open for writing.
                        using (FileStream fs = new FileStream(Path.Combine(SavePathHelper.saveOutPath[i], "out.json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                try
                                {
                                    var serializer = new JsonSerializer();
                                    var jsonReader = new JsonTextReader(sr);
                                    // The expected shape is an object with a "thumbnails" array
                                    // whose entries carry a "path" string. If "thumbnails" is
                                    // missing, the foreach throws, and the inner catch logs the
                                    // error and skips this file.
                                    var jObject = serializer.Deserialize<JObject>(jsonReader);
                                    if (jObject != null)
                                    {
                                        foreach (var item in jObject["thumbnails"])
                                        {
                                            // An entry without "path" gives a null LocalPath. Such
                                            // an item is later skipped by the export's File.Exists
                                            // checks.
                                            string path = (string)((JObject)item)["path"];
                                            ImageFileInfo imageInfo = new ImageFileInfo();
                                            imageInfo.LocalPath = path;
                                            ImageList.Add(imageInfo);
                                        }
                                    }
                                    else
                                    {
                                        logger.Error("JsonReader File is Null! ===>" + i.ToString());
                                    }
                                    // Updated after each file, so the count grows as files are
                                    // read. For example, files yielding 10, 0 and 5 entries give
                                    // 10, 10, then 15.
                                    ScanShowCount = ImageList.Count;
                                    jsonReader.Close();
                                }
                                catch (Exception exc)
                                {
                                    logger.Error("JsonReader:" + exc.ToString());
                                }

                            }
                        }
                    }
                }
                catch (Exception fse)
                {
                    logger.Error("FileStream:" + fse.ToString());
                }
                #endregion

                #region GA功能统计
                //GA功能统计
                string str = deviceInfo + "/" + ImageList.Count + "/" + GAEnumManager.TimeCount;
                // The report string is deviceInfo/itemCount/TimeCount, for example "Acme(X1)/15/…"
                // followed by the timer value.
                logger.Info("GA PhotosRecover Success===>" + str);
                // The success report is sent only when the scan-complete flag is set.
                if (SavePathHelper.isScanCacheComplete == true)
                {
                    this._gAManager.AsynSendGAReport(GACategory.PhotosRecover.ToString(), GAction.SuccessPR.ToString(), str);
                }
                #endregion

                #region 扫描结果为空时
                // Runs after every file has been tried, so IsHasData becomes false only when no
                // file added any item.
                if (ImageList.Count <= 0)
                {
                    logger.Info("ImageList is Null!");
                    this.IsHasData = false;
                }
                #endregion
            });
        }
        #endregion
        #region command
        /// <summary>
        /// 返回命令
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                // A new command object is created on each read of the property. The cache files
                // are deleted only after the user confirms, and before navigating back to the
                // start view.
                return new RelayCommand(p =>
                {
                    if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_one"), "", _view.GetRDString("btn_back"),_view.GetRDString("btn_cancel"), MessageBoxImage.Question,Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                    SavePathHelper.DelectCacheFile();
                    NavigationHelper.BrowseBack("/ImageCacheRecover;component/Views/ImageScanStartView.xaml", _view.NavigationFrame);
                });
            }
        }
        /// <summary>
        /// 全选命令
        /// </summary>
        public RelayCommand AllClickCommand
        {
            get
            {
                // Copies IsAllCheck onto every item, with null counting as unchecked, and adds or
                // removes each item in the selection without duplicates. For example, with 5
                // items, 2 of them selected, and IsAllCheck true, 3 items are added and
                // SelectShowCount becomes 5.
                return new RelayCommand(p =>
                {
                    for (int i = 0; i < ImageList.Count; i++)
                    {
                        this.ImageList[i].IsChecked = this.IsAllCheck == true;

                        if (this.ImageList[i].IsChecked == true)
                        {
                            if (!selectedImageFile.Contains(this.ImageList[i]))
                            {
                                selectedImageFile.Add(this.ImageList[i]);
                            }
                        }
                        else if (selectedImageFile.Contains(this.ImageList[i]))
                        {
                            selectedImageFile.Remove(this.ImageList[i]);
                        }
                    }
                    SelectShowCount = selectedImageFile.Count;
                    if (SelectShowCount > 0)
                    {
                        IsVisibilityValue = Visibility.Visible;
                    }
                    else
                    {
                        IsVisibilityValue = Visibility.Collapsed;
                    }
                });
            }
        }
        /// <summary>
        /// 图片选择命令
        /// </summary>
        public RelayCommand ImageClickCommand
        {
            get
            {
                // p is the clicked item, and its IsChecked is read as its current state. After the
                // selection is updated, the checkbox state is recomputed: 3 items with 2 checked
                // gives null. On an empty ImageList, All returns true, so IsAllCheck becomes true.
                return new RelayCommand(p =>
                {
                    var mediaInfo = p as ImageFileInfo;
                    if (mediaInfo != null)
                    {
                        if (mediaInfo.IsChecked == true)
                        {
                            selectedImageFile.Add(mediaInfo);
                        }
                        else if (selectedImageFile.Contains(mediaInfo))
                        {
                            selectedImageFile.Remove(mediaInfo);
                        }
                        SelectShowCount = selectedImageFile.Count;
                        if (SelectShowCount > 0)
                        {
                            IsVisibilityValue = Visibility.Visible;
                        }
                        else
                        {
                            IsVisibilityValue = Visibility.Collapsed;
                        }
                    }
                    if (this.ImageList.All(item => item.IsChecked == true))
                    {
                        this.IsAllCheck = true;
                    }
                    else if (this.ImageList.All(item => item.IsChecked == false))
                    {
                        this.IsAllCheck = false;
                    }
                    else
                    {
                        this.IsAllCheck = null;
                    }
                });
            }
        }

        /// <summary>
        /// 导出命令
        /// </summary>
        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                // Runs these steps in order: selection check, registration report, limit check,
                // folder choice, path and disk checks, and only then the export with its progress
                // dialog. Any step can stop the export before copying starts.
                return new RelayCommand(p =>
                {
                    stopExport = false;
                    // An empty selection shows a warning and stops before any report is sent.
                    if (this.selectedImageFile.Count <= 0)
                    {
                        MessageBox.ShowMessage(_view.GetRDString("scan_export_select_file"), "", _view.GetRDString("btn_ok"),
                            MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        return;
                    }

                    #region GA统计
                    string str = string.Empty;
                    // The report string is total/selected/flag. For example, 40 items with 3
                    // selected on a registered copy give "40/3/Y". When not registered, the report
                    // is sent with "N", RegisterLimitMessage is sent, and the export stops.
                    if (DllWrapper.Weblog.__nabaa111dbbab812e2ffa3ab7.Instance().IsRegsitered())
                    {
                        str = this.ImageList.Count.ToString() + "/" + this.selectedImageFile.Count.ToString() + "/" + "Y";
                        _gAManager.AsynSendGAReport(GACategory.ExportPhotos.ToString(), GAction.ExportFilesPR.ToString(), str);
                    }
                    else
                    {
                        str = this.ImageList.Count.ToString() + "/" + this.selectedImageFile.Count.ToString() + "/" + "N";
                        _gAManager.AsynSendGAReport(GACategory.ExportPhotos.ToString(), GAction.ExportFilesPR.ToString(), str);
                        Messenger.Default.Send(true, "RegisterLimitMessage");
                        return;
                    }

                    #endregion
                    #region 判断是否弹出check window
                    // The message starts with IsLimit false. After the send, the code reads
                    // IsLimit back and stops when it has become true.
                    IsLimitMessage message = new IsLimitMessage { Id = SavePathHelper.deviceSeril,IsLimit=false};
                    logger.Info("DeviceSeril:+=====>" + SavePathHelper.deviceSeril);
                    Protocols.SendShowRegisterLimitDialogMessage(message);
                    if (message.IsLimit == true)
                    {
                        return;
                    }
                    #endregion

                    // Any result other than OK from the folder picker cancels the export.
                    var folderDialog = new Forms.FolderBrowserDialog();
                    if (folderDialog.ShowDialog() != Forms.DialogResult.OK)
                    {
                        return;
                    }
                    #region  定义导出文件目录



                    var dateTime = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    var exportDir = folderDialog.SelectedPath;
                    // The target folder is the chosen folder, then the app name, then a yyyy-MM-dd
                    // HH-mm-ss timestamp, then "Lost Photo". The timestamp keeps each export in
                    // its own folder.
                    var savePath = Path.Combine(exportDir, Lang.appConfig.Name, dateTime, "Lost Photo");
                    try
                    {
                        // The limits are 260 characters for the full path and 248 for its
                        // directory. If the path is too long, the user is asked. Yes continues
                        // without creating the folder here, and ExportTask then tries to create it
                        // itself.
                        if (savePath.Length < 260 && PathExtension.TSGetDirectoryName(savePath).Length < 248)
                        {
                            if (!Directory.Exists(savePath))
                            {
                                Directory.CreateDirectory(savePath);
                            }
                        }
                        else
                        {
                            logger.Error("SelectedPath too long");
                            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_path_long"), "", _view.GetRDString("btn_ok")
                                ,_view.GetRDString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure to create the folder shows an invalid-disk message and ends
                        // the export.
                        logger.Error("SavePath:" + savePath + "===>" + exc.ToString());
                        MessageBox.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"),
                                MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        return;
                    }

                    try
                    {
                        #region 获取程序中选中文件总大小
                        // Adds up the sizes of the selected files that still exist. Files that are
                        // missing count as zero.
                        Int64 selectedAllSize = 0;
                        for (int i = 0; i < this.selectedImageFile.Count; i++)
                        {
                            if (File.Exists(this.selectedImageFile[i].LocalPath))
                            {
                                FileInfo fileInfo = new FileInfo(selectedImageFile[i].LocalPath);
                                selectedAllSize = selectedAllSize + fileInfo.Length;
                            }
                        }
                        logger.Info("SelectedTotleSize:" + selectedAllSize);
                        #endregion

                        #region 获取导出磁盘可用大小
                        Int64 exportDiskSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                        logger.Info("SelectedDiskSize:" + exportDiskSize);
                        #endregion

                        // Requires 5 MB (5,242,880 bytes) to remain free beyond the selection. For
                        // example, with 100 MB free and 97 MB selected, 97 is greater than 95, so
                        // a warning is shown and the export stops.
                        if (selectedAllSize > exportDiskSize - 5 * 1024 * 1024)
                        {
                            MessageBox.ShowMessage(string.Format(_view.GetRDString("scan_export_desk_little"), Path.GetPathRoot(savePath)), "", _view.GetRDString("btn_ok"),
                                MessageBoxImage.Exclamation, Application.Current.MainWindow);
                            return;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Errors in the size checks are only logged, and the export goes ahead.
                        logger.Error("Start Recover Before:" + exc.ToString());
                    }
                    dialog = new ImageExportDialog();
                    // The dialog's DataContext is this object, so ExportTask's changes to
                    // ExportValue and DialogExportCount update it. Its stop button runs
                    // StopRecoveryCommand.
                    dialog.DataContext = this;
                    dialog.SetBinding(ImageExportDialog.ProgressValueProperty, new System.Windows.Data.Binding("ExportValue"));
                    dialog.SetBinding(ImageExportDialog.ExportValueProperty, new System.Windows.Data.Binding("DialogExportCount"));
                    dialog.SetBinding(ImageExportDialog.StopCommandProperty, new System.Windows.Data.Binding("StopRecoveryCommand"));
                    dialog.Owner = Application.Current.MainWindow;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // The task is started before ShowDialog because ShowDialog blocks until the
                    // dialog closes. The continuation opens the export folder in the shell once
                    // the task ends, whatever the result, as long as the folder exists.
                    ExportTask(savePath).ContinueWith((t) =>
                    {
                        if (Directory.Exists(savePath))
                        {
                            System.Diagnostics.Process.Start(savePath);
                        }
                    });
                    // Modal. The finally block of ExportTask closes this dialog through the UI
                    // thread.
                    WindowManager.ShowDialog(dialog);
                    #endregion
                });
            }
        }

        /// <summary>
        /// 停止命令
        /// </summary>
        public RelayCommand StopRecoveryCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Below 99.5 percent, the user is asked whether to cancel. Yes sets
                    // stopExport, so the loop ends before the next file and the finally block
                    // reports the partial result. No opens another progress dialog bound the same
                    // way and stores it in dialogNo. At 99.5 or above, only exportedCount is
                    // logged.
                    if (ExportValue < 99.5)
                    {
                        if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_cancel"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                            MessageBoxImage.Question, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                        {

                            stopExport = true;
                        }
                        else
                        {
                            if (ExportValue != 100)
                            {
                                dialogNo = new ImageExportDialog();
                                dialogNo.DataContext = this;
                                dialogNo.SetBinding(ImageExportDialog.ProgressValueProperty, new System.Windows.Data.Binding("ExportValue"));
                                dialogNo.SetBinding(ImageExportDialog.StopCommandProperty, new System.Windows.Data.Binding("StopRecoveryCommand"));
                                dialogNo.SetBinding(ImageExportDialog.ExportValueProperty, new System.Windows.Data.Binding("DialogExportCount"));
                                dialogNo.Owner = Application.Current.MainWindow;
                                dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                WindowManager.ShowDialog(dialogNo);
                            }
                        }

                    }
                    else
                    {
                        logger.Info(string.Format("Export file count {0}", exportedCount));
                    }
                });
            }
        }


        /// <summary>
        /// Setting isCancel to true keeps the user on this page. On Yes, the cache files are
        /// deleted before the base handler runs.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                      MessageBoxImage.Question, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                SavePathHelper.DelectCacheFile();
                isCancel = false;
            }
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// 关闭前确认
        /// </summary>
        /// <param name="isCancel"></param>
        public override void OnClosing(ref bool isCancel)
        {
            // Same confirmation as when going back to the main page: No cancels the close; Yes
            // deletes the cache files before the base handler runs.
            if (YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                               MessageBoxImage.Question, Application.Current.MainWindow) != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                isCancel = false;
                SavePathHelper.DelectCacheFile();
            }
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// 导出任务
        /// </summary>
        /// <param name="exportPath"></param>
        public Task ExportTask(string exportPath)
        {
            var exportMediaPath = exportPath;
            // The copy loop runs on a thread-pool task. It resets exportedCount, DialogExportCount
            // and countStr first, so each export starts its counts and name suffixes from scratch.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    this.exportedCount = 0;
                    DialogExportCount = 0;
                    countStr = 1;
                    logger.Info("Start ExportTask! ");
                    // stopExport is checked before each file, so a stop request or an IOException
                    // ends the loop after the current file.
                    for (int i = 0; i < selectedImageFile.Count && !stopExport; i++)
                    {
                        string fileNameReplace =
                            Path.GetFileNameWithoutExtension(selectedImageFile[i].LocalPath);
                        // The target is the export folder plus the source name without its
                        // extension. For example, source "abc.png" gives target "<folder>\abc".
                        var targetFile = Path.Combine(exportMediaPath, fileNameReplace);
                        //目录不存在，则创建目录
                        if (!Directory.Exists(exportMediaPath))
                        {
                            // Creates the folder again if it is missing, for example after the
                            // user chose to continue past the long-path prompt.
                            Directory.CreateDirectory(exportMediaPath);
                        }
                        if (File.Exists(selectedImageFile[i].LocalPath))
                        {
                            //同一个目录下存在同名文件就修改文件名
                            try
                            {
                                // If the target already exists, "_" and countStr are inserted
                                // before its extension, and countStr then goes up by one.
                                if (File.Exists(targetFile))
                                {
                                    string filenamess = Path.GetFileNameWithoutExtension(targetFile);
                                    string extension = Path.GetExtension(targetFile);
                                    string filenamessreplace =
                                filenamess + "_" + countStr.ToString() + extension;
                                    targetFile = Path.Combine(exportMediaPath,
                                filenamessreplace);
                                    countStr++;
                                }

                            }
                            catch (Exception exc)
                            {
                                logger.Error("Rename:" + exc.ToString());
                            }
                            try
                            {
                                // A target over the length limits is skipped and only logged.
                                // exportedCount is not increased, so the final message reports a
                                // partial result.
                                if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
                                {
                                    // The copy overwrites an existing file. Its name gets "_", the
                                    // current exportedCount and ".jpg". For example, target
                                    // "<folder>\abc" with exportedCount 2 is written as
                                    // "<folder>\abc_2.jpg".
                                    File.Copy(selectedImageFile[i].LocalPath, targetFile + "_" + exportedCount + ".jpg", true);
                                    exportedCount = exportedCount + 1;
                                    ++DialogExportCount;
                                }
                                else
                                {
                                    Execute.UIThreadBeginInvoke(() =>
                                    {
                                        logger.Info("RecoveryPath too long");
                                        logger.Info("targetFile.Length:" + targetFile + " length is " + targetFile.Length);
                                    });
                                }
                            }
                            catch (IOException ioe)
                            {
                                logger.Error("IOException failed:" + ioe.ToString(), ioe);
                                // On the UI thread, sets progress to 100, closes the dialogs,
                                // shows the path-lost message and sets stopExport, so the loop
                                // ends once that has run.
                                Execute.OnUIThread(() =>
                                {
                                    ExportValue = 100;
                                    if (dialog != null)
                                    {
                                        dialog.Close();
                                        if (dialogNo != null)
                                        {
                                            dialogNo.Close();
                                        }
                                    }
                                    MessageBox.ShowMessage(_view.GetRDString("scan_export_path_lost"), "", _view.GetRDString("btn_ok"),
                                        MessageBoxImage.Exclamation,Application.Current.MainWindow);
                                    this.stopExport = true;
                                });

                            }
                            catch (Exception exc)
                            {
                                logger.Error("Export " + targetFile + " failed", exc);
                                // Any other error is logged and the loop moves to the next file.
                                // The continue skips the progress update for the failed file.
                                continue;
                            }
                        }
                        else
                        {
                            logger.Info(selectedImageFile[i].LocalPath + " not exist!");
                        }
                        // Progress counts every file that was tried, whether it was copied,
                        // missing or skipped. For example, with 4 files selected, the third file
                        // brings it to 75.
                        ExportValue = (Convert.ToDouble(i + 1) / Convert.ToDouble(selectedImageFile.Count)) * 100;
                    }
                    ExportValue = 100;

                }
                catch (Exception exc)
                {
                    logger.Error("Export failed" + exc.ToString());
                }
                finally
                {
                    string tip = string.Empty;

                    ExportValue = 100;
                    var messageBox = MessageBoxImage.Exclamation;
                    // Picks the message: every file copied gives success, 0 or -1 gives failure,
                    // anything in between gives the partial message. For example, 3 of 5 copied
                    // gives the partial message.
                    if (exportedCount == selectedImageFile.Count)
                    {
                        tip = _view.GetRDString("scan_export_succeed");
                        messageBox = MessageBoxImage.Asterisk;
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        tip = _view.GetRDString("scan_export_failed");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    else
                    {
                        tip = _view.GetRDString("scan_export_complete");
                        messageBox = MessageBoxImage.Exclamation;
                    }
                    // Posted to the UI thread because this code runs on a pool thread. Closing
                    // dialog ends the WindowManager.ShowDialog call made by StartRecvoeryCommand.
                    Execute.UIThreadBeginInvoke(() =>
                    {
                      
                        if(dialog != null)
                        {
                            dialog.Close();
                            if(dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                        }
                        MessageBox.ShowMessage(tip, "", _view.GetRDString("btn_ok"), messageBox,Application.Current.MainWindow);
                    });
                    
                }

            });
        }
        #endregion
    }
}
