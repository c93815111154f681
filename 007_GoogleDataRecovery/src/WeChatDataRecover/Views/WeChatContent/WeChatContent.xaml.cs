/*
 * Shows one recovered WeChat message as a chat bubble and lets the user copy or export what it
 * holds. On load it reads a SelecteMessageDetail from the DataContext, aligns the bubble by
 * sender, formats the time, turns deleted messages red and picks a content template from the
 * message's type code. The export button puts text-like types on the clipboard and sends media
 * types to ExportOneData. ExportOneData checks licence, device and disk state, asks for a folder
 * and starts ExportTaskNew on a background task while a modal progress dialog is open. That dialog
 * binds to ExportValue, DialogExportCount and StopRecoveryCommand, so the worker reports progress
 * through those properties and is stopped through the shared stopExport flag and the ADB service.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DeleteDataRecover;
using TS.UI.Controls;
using WeChatDataRecover.Controls;
using HighlightTextBlock = DeleteDataRecover.Controls.HighlightTextBlock;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Models;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using System.IO;
using System.Runtime.CompilerServices;
using UltData_Android.Themes.Controls;
using AppService.Component;
using Drawing = System.Drawing;
using UltData_Android.Helper;

namespace WeChatDataRecover.Views.WeChatContent
{
    public partial class WeChatContent : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Found lazily in UserControl_Loaded by walking up the visual tree. It supplies every
        /// localized string through GetRDString, so the click, export and language handlers all
        /// expect Loaded to have run first.
        /// </summary>
        private BaseView _baseView;
        private AppService.Component.IGAManager _gAManager;
        /// <summary>
        /// Taken from the IoC container in UserControl_Loaded. ExportOneData reads CurrentDevice
        /// from it to decide whether an export may start.
        /// </summary>
        private AndroidProc.IDeviceManager _deviceManager;
        /// <summary>
        /// Number of files written in the current export, bound to the progress dialog's
        /// ExportValueProperty. It is set from the export task's thread, and every set raises
        /// PropertyChanged.
        /// </summary>
        public int DialogExportCount
        {
            get => dialogExportCount;
            set { dialogExportCount = value; OnNotifyPropertyChanged(nameof(DialogExportCount)); }
        }
        /// <summary>
        /// Export progress in percent, bound to the dialog's progress bar. ExportTaskNew sets it to
        /// 5 at the start, ProcessCopyAFile adds to it as chunks are written, and it is forced to
        /// 100 when the task ends. StopRecoveryCommand treats anything from 99.5 up as finished.
        /// </summary>
        public double ExportValue
        {
            get => exportValue;
            set { exportValue = value; OnNotifyPropertyChanged(nameof(ExportValue)); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on whatever thread sets the property, which for DialogExportCount and ExportValue
        /// is often the export task rather than the UI thread.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        /// <summary>
        /// A new RelayCommand is built on every get, and the progress dialogs bind to it. Below
        /// 99.5 % it asks for confirmation. Yes sets stopExport, which ends the ProcessCopyAFile
        /// loop, and stops the running ADB command. No shows a fresh progress dialog, dialogNo,
        /// bound to the same properties, which the export task closes together with dialog. At or
        /// above 99.5 % it only logs the exported count.
        /// </summary>
        public TS.UI.Presentations.RelayCommand StopRecoveryCommand
        {
            get
            {
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    if (ExportValue < 99.5)
                    {
                        var result = YesNoMessageDialogCustom.ShowMessage(_baseView.GetRDString("imagecacherecover_scan_export_cancel"), "",
                            _baseView.GetRDString("btn_yes"), _baseView.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                        if (result == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            stopExport = true;
                            _adbService.AdbCommandStop();
                            return;
                        }
                        // The export task keeps running while the question is open, so ExportValue
                        // can reach 100 meanwhile. In that case no second dialog is opened.
                        if (ExportValue != 100)
                        {
                            dialogNo = new ImageExportDialog();
                            dialogNo.DataContext = this;
                            dialogNo.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
                            dialogNo.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
                            dialogNo.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
                            dialogNo.Owner = Application.Current.MainWindow;
                            dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            AppService.Component.WindowManager.ShowDialog(dialogNo);
                        }
                    }
                    else
                    {
                        logger.Info("Export file count " + DialogExportCount);
                    }
                });
            }
        }
        // 已删除信息标识
        public static readonly DependencyProperty IsDeletedProperty = DependencyProperty.Register("IsDeleted", typeof(string), typeof(WeChatContent),
            new PropertyMetadata(string.Empty, OnIsDeletedPropertyChanged));

        /// <summary>
        /// Wraps IsDeletedProperty. Its change callback colours the whole control red only for one
        /// exact value.
        /// </summary>
        public string IsDeleted
        {
            get { return (string)GetValue(IsDeletedProperty); }
            set { SetValue(IsDeletedProperty, value); }
        }

        public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register("IsCompleted", typeof(bool), typeof(WeChatContent),
            new PropertyMetadata(false, OnIsCompletedPropertyChanged));
        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }

        /// <summary>
        /// The property is registered on WeChatContent, so sender is this control type. Only the
        /// exact string "deleteddeleteddeleted" changes the colour. Any other value, including
        /// going back to empty, leaves the current Foreground as it is.
        /// </summary>
        private static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                var content = sender as WeChatContent;
                if (args.NewValue.ToString() == "deleteddeleteddeleted")
                {
                    content.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }
        private static void OnIsCompletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(WeChatContent),
            new PropertyMetadata(null, OnKeyPropertyChanged));

        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        bool isPalyClick = false;

        /// <summary>
        /// Created for the device that is current when it is first needed. Later loads and exports
        /// reuse this instance because they only create one while the field is null.
        /// </summary>
        AndroidProc.AdbService _adbService = null;

        public WeChatContent()
        {

            this.InitializeComponent();
        }

        /// <summary>
        /// Keeps the message bubble at no more than 60 % of the control's width, e.g. a 1000 px
        /// wide control gives PART_GD a MaxWidth of 600.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }
        /// <summary>
        /// Prepares services first, then fills the bubble from the DataContext. GetTypeMessage runs
        /// last, so its alignment and visibility choices override the ones set earlier here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _deviceManager = AppService.Core.IoC.Get<AndroidProc.IDeviceManager>();
            if (_adbService == null)
            {
                // Built before the design-mode check, so the IoC lookup and the ADB service also
                // run inside the designer.
                _adbService = new AndroidProc.AdbService(_deviceManager.CurrentDevice);
            }
            if (AppService.Core.Execute.InDesignMode) return;
            if (_baseView == null)
                _baseView = TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<BaseView>(this);
            // Any DataContext other than a SelecteMessageDetail leaves the bubble unfilled.
            var data = this.DataContext as SelecteMessageDetail;
            if (data != null)
            {
                PART_Content.DataContext = data;
                PART_EXPORT_TIPS_TEXT_Changed(data);
                // Messages from the local user sit on the right and others on the left. Type "13"
                // is centred later by GetTypeMessage.
                PART_GD.HorizontalAlignment = data.MessageIsFromMeBol ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                if (data.MessageIsFromMeBol)
                {
                    tb_SendName.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The sender label falls back to the sender ID when the name is empty, and it
                    // is hidden when both are empty.
                    if (string.IsNullOrEmpty(data.MessageSendName))
                    {
                        tb_SendName.Text = data.MessageSendID;
                    }
                    else
                    {
                        tb_SendName.Text = data.MessageSendName;
                    }

                    if (string.IsNullOrEmpty(tb_SendName.Text))
                    {
                        tb_SendName.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tb_SendName.Visibility = Visibility.Visible;
                    }

                }
                DateTime timeValue = new DateTime();
                // TryParse follows the current culture. Times it can read are shown as yyyy/MM/dd
                // HH:mm:ss, and unreadable ones are shown exactly as stored.
                if (DateTime.TryParse(data.MessageTime, out timeValue))
                {
                    this.PART_Time.Text = timeValue.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    this.PART_Time.Text = data.MessageTime;
                }
                // Independent of the IsDeleted property. Either path can turn the bubble red.
                if (data.MessageDeleteStr == "deleted")
                {
                    this.Foreground = new SolidColorBrush(Colors.Red);
                }
                GetTypeMessage(data);
            }
        }
        // 获取消息类型
        private void GetTypeMessage(SelecteMessageDetail messageDetail)
        {

            // Maps the type code string to a DataTemplate resource key. TryFindResource returns
            // null when the key isn't found, and that null becomes the template. Codes "-1", "17"
            // and any code not listed leave the template as the XAML set it. Code "0" with empty
            // text collapses the whole control. Codes "30" and "34" share the link template.
            switch (messageDetail.MessageContentType)
            {
                case "-1":
                    break;
                case "0":
                    {
                        if (string.IsNullOrEmpty(messageDetail.MessageContentText))
                        {
                            this.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Text");
                        }
                    }

                    break;
                case "1":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Picture");
                    break;
                case "2":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Audio");
                    break;
                case "3":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Video");
                    break;
                case "4":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_AttementFile");
                    break;
                case "7":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Location");
                    break;
                case "8":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_ContactCard");
                    break;
                case "9":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_VoiceCall");
                    break;
                case "10":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_VideoCall");
                    break;
                case "11":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_RedPackage");
                    break;
                case "12":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_TransferAccounts");
                    break;
                case "13":
                    this.PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_SystemNotice");
                    break;
                case "17":
                    break;
                case "30":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Link");
                    break;
                case "33":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Record");
                    break;
                case "34":
                    this.PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("WeChat_Link");
                    break;
            }
        }


        /// <summary>
        /// Tells a single click from a double click. The first click starts a one-shot 500 ms timer
        /// and keeps it in element.Tag. A second click inside that window finds the timer, stops it
        /// and shows the double-click tip. If no second click comes, the timer just disposes
        /// itself.
        /// </summary>
        private void PART_Bg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {

                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the cleanup is
                // marshalled to the element's dispatcher before it touches the Tag.
                timer.Elapsed += (object o, System.Timers.ElapsedEventArgs ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    System.Timers.Timer t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    isPalyClick = false;
                }));

                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                System.Timers.Timer t = element.Tag as System.Timers.Timer;
                if (t != null)
                {
                    t.Stop();
                    t.Dispose();

                    var tips = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                }

            }
        }
        /// <summary>
        /// Same timer scheme as PART_Bg_MouseLeftButtonDown, but the tip is also shown when the
        /// single-click timer elapses. A lone click shows the tip after 500 ms, and a double click
        /// cancels the timer and shows it at once, so either way the tip appears once.
        /// </summary>
        private void PART_Bg_Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (object o, System.Timers.ElapsedEventArgs ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    System.Timers.Timer t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    isPalyClick = false;
                    var tips = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                }));

                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                System.Timers.Timer t = element.Tag as System.Timers.Timer;
                if (t != null)
                {
                    t.Stop();
                    t.Dispose();

                    var tips = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                }

            }
        }
        /// <summary>
        /// Opens the full message text in a modal LongTextDetailDialog. The text goes in Tag and
        /// the whole message stays available as DataContext.
        /// </summary>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            SelecteMessageDetail data = this.DataContext as SelecteMessageDetail;
            LongTextDetailDialog dialog = new LongTextDetailDialog();
            dialog.DataContext = this.DataContext;
            dialog.Tag = data.MessageContentText;
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            dialog.ShowDialog();
        }

        /// <summary>
        /// Recomputes the copy/export tip so it follows the newly selected language.
        /// </summary>
        public void LanguageChangedEventHandler(object sender, AppService.Component.LanguageChangedEventArgs args)
        {
            SelecteMessageDetail data = this.DataContext as SelecteMessageDetail;
            PART_EXPORT_TIPS_TEXT_Changed(data);
        }
        /// <summary>
        /// Types "0", "8", "7" and "33" get the copy tip, matching the clipboard branches of
        /// Btn_Export_Click. Every other type gets the export tip.
        /// </summary>
        private void PART_EXPORT_TIPS_TEXT_Changed(SelecteMessageDetail data)
        {
            if (data != null)
            {
                if (data.MessageContentType == "0" ||
                    data.MessageContentType == "8" ||
                    data.MessageContentType == "7" ||
                    data.MessageContentType == "33")
                {
                    PART_EXPORT_TIPS.Text = _baseView.GetRDString("scaning_data_show_tooltips_copy");
                }
                else
                {
                    PART_EXPORT_TIPS.Text = _baseView.GetRDString("scaning_data_show_tooltips_export");
                }
            }
        }
        /// <summary>
        /// Text-like types go to the clipboard, while picture, audio, video and file types ("1" to
        /// "4") go through ExportOneData. Any other type shows a fixed warning text.
        /// </summary>
        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {

            SelecteMessageDetail data = this.DataContext as SelecteMessageDetail;
            if (data.MessageContentType == "0")
            {
                Clipboard.SetDataObject(data.MessageContentText);
            }
            else if (data.MessageContentType == "7")
            {
                string locationStr = data.MessageLocationInfo;
                System.Windows.Forms.Clipboard.SetDataObject(locationStr);
            }
            else if (data.MessageContentType == "8")
            {
                string contactNameStr = data.MessageContactsName;
                Clipboard.SetDataObject(contactNameStr);
            }
            else if (data.MessageContentType == "33")
            {
                // A chat record is copied as title and summary joined by a semicolon, e.g. title
                // "A" and summary "B" become "A;B".
                string str = data.MessageChatTitle + ";" + data.MessageChatSummary;
                Clipboard.SetDataObject(str);
            }
            else if (data.MessageContentType == "1" || data.MessageContentType == "2" ||
                data.MessageContentType == "3" || data.MessageContentType == "4")
            {
                ExportOneData(data);
            }
            else
            {
                OkMessageDialogCustom.ShowMessage("不支持单独导出", "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
            }
        }
        string openPath = string.Empty;
        /// <summary>
        /// Second progress dialog, opened when the user declines to cancel. Both dialogs are closed
        /// by ExportTaskNew when it finishes.
        /// </summary>
        ImageExportDialog dialogNo = null;
        ImageExportDialog dialog = null;
        private int dialogExportCount = 0;
        /// <summary>
        /// Checked by the ProcessCopyAFile loop and set by StopRecoveryCommand. ExportOneData
        /// resets it before each export.
        /// </summary>
        private bool stopExport = false;
        private double exportValue = 0;
        private static readonly ILog logger = log4net.LogManager.GetLogger("WeChatContent");

        /// <summary>
        /// Runs a chain of checks before exporting, returning at the first one that fails: licence,
        /// register limit, device present, device online, and device serial equal to the scanned
        /// one. It then finds the source path and size, confirms the file exists, asks for a
        /// folder, checks path length and free space, and starts ExportTaskNew. It then blocks in
        /// the modal progress dialog until the task closes it.
        /// </summary>
        private void ExportOneData(SelecteMessageDetail selecteMessage)
        {
            string savePath;
            string dataSource = string.Empty;
            string shortName = string.Empty;

            string errInfo;
            // When the licence check fails, the purchase page and RegisterLimitMessage are sent
            // instead and nothing is exported.
            if (!UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out errInfo))//试用完成或超过试用期
            {
                DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "WeChatModel";
                UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_Recover_Scan");
                AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                return;
            }
            else//还在试用期内 展示不能用
            {
                // The message object is passed to the send and IsLimit is read afterwards, so a
                // receiver can stop the export by setting it to true.
                IsLimitMessage isLimi = new IsLimitMessage()
                {
                    Id = SavePathHelper.deviceSeril,
                    IsLimit = false
                };
                Protocols.SendShowRegisterLimitDialogMessage(isLimi);
                if (isLimi.IsLimit)
                {
                    return;
                }
            }
            if (_deviceManager.CurrentDevice == null)
            {
                OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("sacn_export_undevice_tips"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            if (_deviceManager.CurrentDevice.Status != AndroidProc.DeviceStatus.Online)
            {
                OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("sacn_export_undevice_tips"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            // The comparison ignores case. Export is allowed only from the device whose serial is
            // stored in SavePathHelper.deviceSeril.
            if (SavePathHelper.deviceSeril.ToLower() != _deviceManager.CurrentDevice.Serial.ToLower())
            {
                OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("sacn_export_undevice_tips"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            long fileSize = 0;

            // Pictures are read from a path on this computer, so their size comes from FileInfo
            // and no ADB call is made.
            if (selecteMessage.MessageContentType == "1")
            {
                if (System.IO.File.Exists(selecteMessage.MessageSourceImagePath))
                {
                    dataSource = selecteMessage.MessageSourceImagePath;
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(selecteMessage.MessageSourceImagePath);
                    fileSize = fileInfo.Length;
                }
                else
                {
                    OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("sacn_export_file_exist"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
            }
            else
            {
                // Audio, video and file messages are still on the phone, so their size and
                // existence are checked over ADB.
                if (_adbService == null)
                {
                    _adbService = new AndroidProc.AdbService(_deviceManager.CurrentDevice);
                }
                string fileSizeStr = string.Empty;
                if (selecteMessage.MessageContentType == "2")
                {
                    dataSource = selecteMessage.MessageVoicePath;
                    // The size comes back as a string through ref. File messages ("4") use the
                    // size stored in the message instead.
                    _adbService.AdbGetTargetFileSize(selecteMessage.MessageVoicePath, ref fileSizeStr);
                }
                else if (selecteMessage.MessageContentType == "3")
                {
                    dataSource = selecteMessage.MessageVideoPath;
                    _adbService.AdbGetTargetFileSize(selecteMessage.MessageVideoPath, ref fileSizeStr);
                }
                else if (selecteMessage.MessageContentType == "4")
                {
                    dataSource = selecteMessage.MessageFilePath;
                    fileSize = selecteMessage.MessageFileSize;
                }
                // An empty size string leaves fileSize at the stored file size or 0, which makes
                // the later free-space check pass.
                if (!string.IsNullOrEmpty(fileSizeStr))
                {
                    fileSize = Convert.ToInt64(fileSizeStr);
                }
                bool adbFileExist = true;
                // The returned code is only logged. Whether the export continues depends on
                // adbFileExist alone.
                int findFileRes = (int)_adbService.AdbCheckFileExisted(dataSource, ref adbFileExist);
                if (!adbFileExist)
                {
                    logger.Info("AdbCheckFileExisted checkRes result===>" + (int)findFileRes);
                    logger.Info("AdbCheckFileExisted data is not find===>" + dataSource);
                    OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("sacn_export_file_exist"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
                logger.Info("one export AdbCheckFileExisted res===>" + findFileRes);

            }
            var dialog2 = new System.Windows.Forms.FolderBrowserDialog();
            var result = dialog2.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Each export gets its own timestamped folder under selected path, app name, timestamp
            // and WeChat. Hyphens stand in for colons, which Windows does not allow in names.
            var dateTimeFolderName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            var selectedPath = dialog2.SelectedPath;
            savePath = Path.Combine(selectedPath, AppService.TSApplication.appConfig.Name, dateTimeFolderName, "WeChat");

            try
            {
                // 260 and 248 are the classic Windows limits for a full path and a directory path.
                // Within them the folder is created here.
                if (savePath.Length < 260 && savePath.TSGetDirectoryName().Length < 248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                }
                else
                {
                    // If the user chooses OK here, the export goes on without this directory being
                    // created. ExportTaskNew creates its own Messages folder under savePath.
                    var result3 = YesNoMessageDialogCustom.ShowMessage(_baseView.GetRDString("imagecacherecover_scan_export_path_long"), "",
                        _baseView.GetRDString("btn_ok"), _baseView.GetRDString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    if (result3 != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("CreateDirectory wechat===>" + ex.ToString());
                OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("scan_export_desk_invalid"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                return;
            }
            try
            {
                long freeSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                // Keeps a 5 MB (5,242,880 byte) margin, e.g. 100 MB free and a 96 MB file gives 96
                // > 95, so the export is refused.
                if (fileSize > (freeSpace - 5 * 1024 * 1024))
                {
                    var warntips = string.Format(_baseView.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(savePath));
                    OkMessageDialogCustom.ShowMessage(warntips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failed free-space lookup is only logged, and the export continues.
                logger.Error("find imagecacherecover_imagecacherecover_scan_export_desk_little===>" + ex.ToString());
            }
            dialog = new WeChatDataRecover.Dialogs.ImageExportDialog();
            dialog.DataContext = this;
            dialog.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Cleared so that a cancel from an earlier export does not stop this one.
            stopExport = false;
            Task t = ExportTaskNew(savePath, dataSource, selecteMessage);
            // Runs on a pool thread once the task ends, whether or not the file was written, and
            // opens the export folder in the shell if it exists.
            t.ContinueWith(e =>
            {
                if (Directory.Exists(savePath))
                {
                    System.Diagnostics.Process.Start(savePath);
                }
            });
            // The task is started before this modal call. Its UI-thread callbacks run inside the
            // dialog's message loop, and its closing of dialog is what returns control here.
            AppService.Component.WindowManager.ShowDialog(dialog);
        }


        /// <summary>
        /// Runs on a thread-pool thread. It copies or pulls one file into exportPath\Messages and
        /// reports progress through ExportValue and DialogExportCount. In every case the finally
        /// block closes the dialogs on the UI thread and shows success only when exactly one file
        /// was counted.
        /// </summary>
        public Task ExportTaskNew(string exportPath, string dataSource, SelecteMessageDetail selecteData)
        {
            string exportMediaPath = exportPath;
            int exportedCount = 0;
            return Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ExportValue = 5;
                        DialogExportCount = 0;
                        // Invalid file-name characters in the source name are replaced with
                        // underscores before the name is used on disk.
                        string sourceFileName = dataSource.TSGetFileName();
                        if (sourceFileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (var invalidChar in Path.GetInvalidFileNameChars())
                            {
                                sourceFileName = sourceFileName.Replace(invalidChar.ToString(), "_");
                            }
                        }
                        var mediaExportSubPath = "Messages";


                        var targetFile = Path.Combine(exportMediaPath, mediaExportSubPath, sourceFileName);

                        if (!Directory.Exists(Path.Combine(exportMediaPath, mediaExportSubPath)))
                        {
                            Directory.CreateDirectory(Path.Combine(exportMediaPath, mediaExportSubPath));
                        }

                        try
                        {
                            // An over-long target keeps its folder and cuts the name so that it
                            // fits. For example, a 200-character folder gives len 50, so the name
                            // is cut to 50 characters, the extension is appended, and 200 + 1 + 50
                            // + 4 for ".mp4" makes 255.
                            if (targetFile.Length >= 260)
                            {
                                var fileName = targetFile.TSGetFileName();
                                var extension = Path.GetExtension(targetFile);
                                var len = 260 - targetFile.TSGetDirectoryName().Length - 10;
                                fileName = fileName.Substring(0, len);
                                targetFile = Path.Combine(targetFile.TSGetDirectoryName(), fileName + extension);
                            }
                            if (targetFile.Length < 260 && targetFile.TSGetDirectoryName().Length < 248)
                            {
                                // Pictures are copied locally with chunked progress and counted
                                // only if the target file exists afterwards. Other types are
                                // pulled over ADB with a 180000 ms (three-minute) timeout, and a
                                // return value of 0 counts as success.
                                if (selecteData.MessageContentType == "1")
                                {
                                    logger.Info("dataSource path===>" + dataSource + "===>targetFile===>" + targetFile);
                                    ProcessCopyAFile(dataSource, targetFile);
                                    if (File.Exists(targetFile))
                                    {
                                        DialogExportCount += 1;
                                        exportedCount += 1;
                                    }
                                }
                                else
                                {
                                    uint adbRes = _adbService.AdbPullFileWithTimeOut(dataSource, targetFile, 180000);
                                    if (adbRes == 0)
                                    {
                                        DialogExportCount += 1;
                                        exportedCount += 1;
                                    }
                                    else
                                    {
                                        logger.Info("AdbPullFileWithTimeOut one Export===>" + adbRes.ToString());
                                    }
                                }
                            }

                        }
                        catch (IOException)
                        {
                            // An IOException during the copy closes the dialogs and shows the
                            // path-lost message. The finally block still shows its own failure
                            // message after this one.
                            AppService.Core.Execute.OnUIThread(() =>
                            {
                                ExportValue = 100;
                                if (dialog != null)
                                {
                                    dialog.Close();
                                    if (dialogNo != null)
                                        dialogNo.Close();
                                }
                                var result = OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("imagecacherecover_scan_export_path_lost"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                            });
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Export one Data exception===>" + ex.ToString());
                        }
                        ExportValue = 100;
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        // These outer catches cover failures outside the inner try, such as
                        // creating the Messages folder. All three show the same path-lost message.
                        AppService.Core.Execute.OnUIThread(() =>
                        {
                            var result = OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("imagecacherecover_scan_export_path_lost"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        });
                    }
                    catch (IOException ex)
                    {
                        AppService.Core.Execute.OnUIThread(() =>
                        {
                            var result = OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("imagecacherecover_scan_export_path_lost"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        });
                    }
                    catch (Exception ex)
                    {

                    }
                    finally
                    {
                        // exportedCount is 1 only when the single file succeeded. Any other value,
                        // including after a cancel or exception, shows the failure tip as a
                        // warning.
                        string tip = string.Empty;
                        ExportValue = 100;
                        MessageBoxImage messageBox = MessageBoxImage.Warning;
                        if (exportedCount == 1)
                        {
                            tip = _baseView.GetRDString("scan_export_succeed");
                            messageBox = MessageBoxImage.Information;
                        }
                        else
                        {
                            tip = _baseView.GetRDString("scan_export_failed");
                            messageBox = MessageBoxImage.Warning;
                        }

                        // Posted without waiting, so the worker finishes while the UI thread
                        // closes the dialogs and shows the result.
                        AppService.Core.Execute.UIThreadBeginInvoke(() =>
                        {
                            if (dialog != null)
                            {
                                dialog.Close();
                                if (dialogNo != null)
                                    dialogNo.Close();
                            }
                            var result = OkMessageDialogCustom.ShowMessage(tip, "", _baseView.GetRDString("btn_ok"), messageBox, Application.Current.MainWindow);
                        });
                    }
                }
            );

        }

        /// <summary>
        /// Copies in 12 MB chunks and stops early once stopExport is set. Each chunk adds 98 ×
        /// chunk bytes / source length to ExportValue, rounded to 4 decimals, e.g. a 24 MB file is
        /// written in two chunks that add 49 each. An empty source makes the first read return 0,
        /// so only an empty target is created and no division happens.
        /// </summary>
        private void ProcessCopyAFile(string SourceFile, string TargetFile)
        {

            using (FileStream fsread = new FileStream(SourceFile, FileMode.Open, System.IO.FileAccess.Read))
            {
                using (FileStream fswirte = new FileStream(TargetFile, FileMode.Create, System.IO.FileAccess.Write))
                {
                    byte[] buffe = new byte[12 * 1024 * 1024];
                    int r = fsread.Read(buffe, 0, buffe.Length);
                    double before = 0;
                    while (r > 0 && !stopExport)
                    {
                        fswirte.Write(buffe, 0, r);
                        double valueNew = fswirte.Position - before;
                        ExportValue += Math.Round(98.00 * (valueNew / fsread.Length) / 1, 4);
                        before = fswirte.Position;
                        r = fsread.Read(buffe, 0, buffe.Length);
                    }
                }
            }
        }

        //文本长度自适应
        void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            if (tb != null)
            {
                // Derives a pixel line height from the font's ascent: size × cell ascent / em
                // height, floored, plus 8. For example, size 14, ascent 1800 and em 2000 give
                // 12.6, then 12 + 8 = 20. MaxHeight then caps the text at 12 lines, here 240 px.
                Drawing.FontFamily ft = new Drawing.FontFamily(tb.FontFamily.ToString());
                // Convert.ToInt64 rounds the WPF font size to a whole pixel size before the
                // measurement.
                var font = new Drawing.Font(ft, Convert.ToInt64(tb.FontSize), Drawing.FontStyle.Regular, Drawing.GraphicsUnit.Pixel);

                int fontHeight = ft.GetCellAscent(Drawing.FontStyle.Regular);
                float textHeight = (font.Size * fontHeight) / ft.GetEmHeight(Drawing.FontStyle.Regular);
                tb.LineHeight = Math.Floor(textHeight) + 8;
                tb.MaxHeight = tb.LineHeight * 12;
            }
        }
        void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;

            // Text reaching 11 line heights is flagged as long. With a line height of 20 the
            // threshold is 220 px, just under the 240 px MaxHeight.
            if (tb.ActualHeight >= tb.LineHeight * 11)
            {
                tb.IsLongText = true;
            }
        }
        /// <summary>
        /// Opens the sticker or expression source. Only absolute http/https URLs, or file URIs that
        /// point to an existing file, are opened, and anything else is ignored.
        /// </summary>
        private void Image_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelecteMessageDetail data = this.DataContext as SelecteMessageDetail;
            if (data.MessageExpressionUrl != null)
            {
                Uri target;
                if (!Uri.TryCreate(data.MessageExpressionUrl, UriKind.Absolute, out target))
                {
                    return;
                }
                bool isWeb = target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps;
                string location;
                if (isWeb)
                {
                    location = target.AbsoluteUri;
                }
                else if (target.IsFile && File.Exists(target.LocalPath))
                {
                    location = target.LocalPath;
                }
                else
                {
                    return;
                }
                try
                {
                    // Opens the location with its default handler. If that throws, rundll32 runs
                    // shell32's OpenAs_RunDLL, which asks Windows to show its Open With dialog for
                    // the path.
                    System.Diagnostics.Process.Start(location);
                }
                catch
                {
                    string url = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "shell32.dll");
                    url = url + ",OpenAs_RunDLL " + location;
                    System.Diagnostics.Process.Start("rundll32.exe", url);
                }
            }
        }
    }
}
