/*
 * Renders one chat message as a bubble and lets the user export what the message carries. On
 * Loaded, the control reads a ChatMessage from DataContext, aligns the bubble by sender, fills in
 * the name and time, and picks a DataTemplate by message type; notice-type messages are centred
 * and get their text from NotifyMsgStrHelper. The export button copies text messages to the
 * clipboard. For other types it asks for a folder, checks path length and free space, creates the
 * folder, and runs ExportTask on a worker thread while a ProgressDialog bound to DialogExportCount
 * and ExportValue is shown. ExportFile pulls media from the device over ADB or copies a local
 * thumbnail, and writes its outcome to the shared adbError field, which both the result message
 * and the folder-opening continuation read. The mouse handlers tell single clicks from double
 * clicks with a 500 ms one-shot timer kept in the sender's Tag, and GetDesiredHeight gives fixed
 * height estimates per type.
 */
using TS.UI.Controls;
using TS.UI.Presentations;
using AndroidProc;
using AppService.Component;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UltData_Android.Themes.Controls;
using VCardReader;
using WhatsApp.Controls;

using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsAppDataAnalyer;

namespace WhatsApp.Views.Content
{
    /// <summary>
    /// ChatContent.xaml 的交互逻辑
    /// </summary>
    public partial class ChatContent : UserControl
    {
        /// <summary>
        /// Parent view found on Loaded and used as the source of localized strings; until it is
        /// set, GetLanguageString returns the key itself.
        /// </summary>
        private BaseView _baseView;
        /// <summary>
        /// Analytics reporter resolved in the constructor; the click and export handlers send their
        /// report events through it.
        /// </summary>
        private IGAManager _gAManager;
        /// <summary>
        /// Set to true by PART_play_Click and back to false when a single-click timer fires in the
        /// video click handlers.
        /// </summary>
        private bool isPalyClick;
        /// <summary>
        /// Backing field for DialogExportCount, which the progress dialog displays.
        /// </summary>
        private int dialogExportCount;
        /// <summary>
        /// Backing field for ExportValue, the progress percentage the dialog displays.
        /// </summary>
        private double exportValue;
        /// <summary>
        /// Closed together with the progress dialog when an export finishes, if it has been
        /// assigned.
        /// </summary>
        private ProgressDialog dialogNo;
        /// <summary>
        /// Language service kept so the control can subscribe to language changes and refresh the
        /// export tooltip.
        /// </summary>
        private ILanguageService _languageSer;
        /// <summary>
        /// Last tooltip text computed for the export button, copy or export depending on the
        /// message type.
        /// </summary>
        private string exportBtnTips;
        #region Property

        /// <summary>
        /// Bound to the progress dialog's ExportValueProperty; both the click handler and
        /// ExportTask set it to 1 before an export.
        /// </summary>
        public int DialogExportCount
        {
            get { return dialogExportCount; }
            set
            {
                dialogExportCount = value;
                OnNotifyPropertyChanged("DialogExportCount");
            }
        }

        /// <summary>
        /// Bound to the dialog's ProgressValueProperty; the click handler sets 20 before the task
        /// starts, and ExportTask sets 100 only when ExportFile returns without throwing.
        /// </summary>
        public double ExportValue
        {
            get { return exportValue; }
            set
            {
                exportValue = value;
                OnNotifyPropertyChanged("ExportValue");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises change notifications for the two properties above, so that the ProgressDialog,
        /// whose DataContext is this control, can pick up new values. ExportTask calls the setters
        /// from a worker thread.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public ChatContent()
        {
            // The analytics manager is resolved before the XAML tree is built, so it is available
            // to every handler the markup wires up.
            _gAManager = IoC.Get<IGAManager>();
            InitializeComponent();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width changes matter: the bubble is capped at 60% of the control width, so a
            // width of 800 gives a MaxWidth of 480.
            if (e.WidthChanged)
            {
                PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }

        /// <summary>
        /// Sets up the whole bubble from the bound ChatMessage. Only the first time-and-layout pass
        /// happens here; later DataContext changes are not handled, because
        /// UserControl_DataContextChanged is empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no IoC container or parent view, so the method stops before
            // touching either.
            if (Execute.InDesignMode)
            {
                return;
            }
            // _baseView must be found first, because the tooltip text, GetLanguageString and the
            // notice strings below all read it.
            _baseView = this.GetParentObject<BaseView>();
            // If DataContext is not a ChatMessage, nothing below runs and the control keeps its
            // XAML defaults.
            var msg = DataContext as ChatMessage;
            if (msg != null)
            {
                PART_EXPORT_TIPS_TEXT_Changed(msg);

                // Subscribing keeps the export tooltip in step with later language switches; the
                // handler rereads DataContext each time.
                _languageSer = IoC.Get<ILanguageService>();
                if (_languageSer != null)
                {
                    _languageSer.LanguageChangedEvent += LanguageChangedEventHandler;
                }
                // The inner presenter gets the message as its DataContext so the templates can
                // bind to its members; the TEXT and card cases replace Content further down.
                PART_Content.DataContext = msg;

                // Own messages sit on the right and everyone else's on the left; the notice cases
                // in the switch below override the bubble alignment with Center.
                PART_GD.HorizontalAlignment = msg.Is_from_me ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;
                PART_EXPORT.HorizontalAlignment = msg.Is_from_me ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;

                if (msg.Is_from_me)
                {
                    PART_Name.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PART_Name.Visibility = Visibility.Visible;
                    // When the message has no sender name, a name is derived from Send_id through
                    // Util.SendId2Name.
                    if (string.IsNullOrEmpty(msg.Send_name))
                    {
                        PART_Name.Text = Util.SendId2Name(msg.Send_id);
                    }
                    else
                    {
                        PART_Name.Text = msg.Send_name;
                    }
                }

                // A status of 0 leaves PART_VB at its XAML visibility; any other value shows it.
                if (msg.Send_status != 0)//发送成功 不显示提示
                {
                    PART_VB.Visibility = Visibility.Visible;
                }

                // A parseable date is normalized to yyyy/MM/dd HH:mm:ss with a 24-hour clock; a
                // string that does not parse is shown exactly as stored.
                var datetime = new DateTime();
                if (DateTime.TryParse(msg.Send_date, out datetime))
                {
                    PART_Time.Text = datetime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    PART_Time.Text = msg.Send_date;
                }
                // Only the exact string "deleted" turns the text red; the IsDeleted property
                // callback applies the same rule when that property is bound.
                if (msg.Deleted == "deleted")
                {
                    this.Foreground = new SolidColorBrush(Colors.Red);
                }

                // Chooses the template by message type. Types not listed here leave PART_Content
                // with the message as DataContext and no template set.
                switch (msg.Type)
                {
                    // Malformed records get no template and stay blank.
                    case ChatMsgType.NULL://异常数据 过滤
                        break;
                    case ChatMsgType.TEXT:
                        // An empty text message hides the whole control. Trailing newlines are
                        // trimmed so the bubble does not end in blank lines; for example "hi\n\n"
                        // becomes "hi".
                        if (String.IsNullOrEmpty(msg.Content))
                        {
                            this.Visibility = Visibility.Collapsed;
                            break;
                        }
                        PART_Content.Content = msg.Content.TrimEnd('\n');
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Text");
                        break;
                    case ChatMsgType.PHOTO:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Pic");
                        break;
                    case ChatMsgType.AUDIO:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Audio");
                        break;
                    case ChatMsgType.VIDEO:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Video");
                        break;
                    case ChatMsgType.FILEATHCHMENT:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_FileAttach");
                        break;
                    case ChatMsgType.STICKER:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Sticker");
                        break;
                    case ChatMsgType.LOCATIONS:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Location");
                        break;
                    case ChatMsgType.CONTACTCARDS:
                        // A single vCard is parsed into a ContactInfo, which gets a localized type
                        // label and becomes the presenter content.
                        ContactInfo info = ChatSessionSerializer.GetContactInfo(msg.Content);
                        info.TypeString = GetLanguageString("whatapp_notice_one_card");
                        PART_Content.Content = info;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_ContactCard");
                        break;
                    case ChatMsgType.CONTACTCARDSANDEMAIL:
                        // The content becomes a localized summary built from the first card's name
                        // and the number of remaining cards; three cards give the first name and
                        // 2. infos[0] requires the content to hold at least one card.
                        List<ContactInfo> infos = ChatSessionSerializer.GetContactInfos(msg.Content);
                        PART_Content.Content = string.Format(GetLanguageString("whatapp_notice_mulit_card"), infos[0].Name, infos.Count - 1);
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_ContactCards");
                        break;
                    case ChatMsgType.GROUP_CHANGE_SUBJECT:
                        // Each notice case from here on centres the bubble and puts the sentence
                        // that NotifyMsgStrHelper builds from the message, Jid and the parent view
                        // into the content, so Jid should be set before Loaded.
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_change_subject");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_JOIN:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_LEFT:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_left");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_ADD_CREATE:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_create");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_ADD_CREATE2:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_create");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_JOIN2:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_LEFT2:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        // GROUP_LEFT2 is shown with the Content_group_join template.
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.STATUS_CHANGE_PHONE_NUMBER:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_change_phone_number");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_XXX_ADD_XXX:
                        // This type hides the whole control rather than choosing a template.
                        this.Visibility = Visibility.Collapsed;
                        break;
                    case ChatMsgType.GROUP_XXX_AND_XXX_LEAVE:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_xxx_and_xxx_leave");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.GROUP_YOU_CHANGE_ICON:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("content_group_change_icon");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.STATUS_CHANGE_PHONE_NUMBER2:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_contact_phone_number_changed");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                    case ChatMsgType.CONTACT_CHANGE_TO_FACEBOOK:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_contact_facebook_notice");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(msg, this.Jid, _baseView);
                        break;
                }
            }
        }
        /// <summary>
        /// Callback for IsDeleted: a non-null value is compared as a string, and only "deleted"
        /// changes the foreground to red. Any other value leaves the current foreground as it is,
        /// so the text does not turn back from red.
        /// </summary>
        private static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                var ctrl = sender as ChatContent;
                if (args.NewValue.ToString() == "deleted")
                {
                    ctrl.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }
        /// <summary>
        /// Empty callback; IsCompleted is only stored.
        /// </summary>
        private static void OnIsCompletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {

        }
        /// <summary>
        /// Empty callback; Key is only stored and is later passed as the Tag of the read-more
        /// dialog.
        /// </summary>
        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Empty callback; Jid is only stored and is read when notice sentences are built on
        /// Loaded.
        /// </summary>
        private static void OnJidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Defaults: IsDeleted is an empty string, IsCompleted is false, and Key and Jid are null
        /// until bound.
        /// </summary>
        public static readonly DependencyProperty IsDeletedProperty =
          DependencyProperty.Register("IsDeleted", typeof(string), typeof(ChatContent),
            new PropertyMetadata(string.Empty, OnIsDeletedPropertyChanged));
        public static readonly DependencyProperty IsCompletedProperty =
         DependencyProperty.Register("IsCompleted", typeof(bool), typeof(ChatContent),
           new PropertyMetadata(false, OnIsCompletedPropertyChanged));
        public static readonly DependencyProperty KeyProperty =
         DependencyProperty.Register("Key", typeof(string), typeof(ChatContent),
           new PropertyMetadata(null, OnKeyPropertyChanged));
        public static readonly DependencyProperty JidProperty =
         DependencyProperty.Register("Jid", typeof(string), typeof(ChatContent),
           new PropertyMetadata(null, OnJidPropertyChanged));

        public string IsDeleted
        {
            get { return (string)GetValue(IsDeletedProperty); }
            set { SetValue(IsDeletedProperty, value); }
        }

        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }

        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public string Jid
        {
            get { return (string)GetValue(JidProperty); }
            set { SetValue(JidProperty, value); }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Returns the key unchanged while no parent view has been found, for example before
        /// Loaded; otherwise the view's GetRDString result.
        /// </summary>
        public string GetLanguageString(string key)
        {
            var result = key;
            if (_baseView != null)
            {
                result = _baseView.GetRDString(key);
            }
            return result;
        }

        /// <summary>
        /// Video bubble click. The first click starts a 500 ms one-shot timer and stores it in the
        /// sender's Tag. If no second click arrives before it elapses, the timer callback reports a
        /// single click. A second click within the system double-click time raises ClickCount above
        /// 1, cancels that timer, reports a double click and shows the video notice.
        /// </summary>
        private void PART_Bg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    // Elapsed runs on a thread-pool thread, so the work is marshalled back to the
                    // UI thread before the Tag and the fields are touched.
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        isPalyClick = false;
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");

                    }));
                };
                dClickTemp.Start();
                // The Tag is the hand-off between the two clicks: the double-click branch reads it
                // to cancel the pending single-click report.
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {
                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");
                    OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("scaning_data_show_double_clicked_video"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                }
            }
        }
        /// <summary>
        /// Folder of the current export, kept so the completion continuation can open it.
        /// </summary>
        string openPath = string.Empty;
        /// <summary>
        /// Outcome of the last ExportFile call on this control, starting as unknown. ExportTask's
        /// finally block and the completion continuation both read it to decide between the success
        /// and failure paths.
        /// </summary>
        private AdbSdkError adbError = AdbSdkError.ADBERR_UNKNOW;
        /// <summary>
        /// Export button handler. Text goes to the clipboard. Any other type goes through a folder
        /// choice, a path-length check, a free-space check and folder creation, then a background
        /// export with a modal progress dialog. Each failed step returns early, and no export is
        /// started.
        /// </summary>
        private void PART_EXPORT_Click(object sender, RoutedEventArgs e)
        {
            ChatMessage msg = DataContext as ChatMessage;
            // Text messages are copied as-is and the method ends without asking for a folder.
            if (msg.Type == ChatMsgType.TEXT)
            {
                System.Windows.Clipboard.SetDataObject(msg.Content);
                _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Txt");
                return;
            }
            else
            {
                // Sends an analytics category by type; types not listed here send no report but
                // still go through the export.
                if (msg.Type == ChatMsgType.AUDIO)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Voice");
                }
                else if (msg.Type == ChatMsgType.VIDEO)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Video");
                }
                else if (msg.Type == ChatMsgType.GROUP_XXX_ADD_XXX || msg.Type == ChatMsgType.CONTACTCARDS)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Card");
                }
                else if (msg.Type == ChatMsgType.FILEATHCHMENT)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Item");
                }
                else if (msg.Type == ChatMsgType.LOCATIONS)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Location");
                }
                else if (msg.Type == ChatMsgType.PHOTO || msg.Type == ChatMsgType.STICKER)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Image");
                }
                string Filedesk = string.Empty;
                // Proposed start folder: the root of the backup database drive, then the software
                // name, a timestamp and "WhatsApp Messages". A backup folder on D: gives
                // D:\<software>\<yyyy-MM-dd HH-mm-ss>\WhatsApp Messages.
                Filedesk = System.IO.Path.Combine(System.IO.Path.GetPathRoot(BackupManager.BackupDbFolder), BackupManager.SoftwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.SelectedPath = Filedesk;
                string path = string.Empty;
                string fileDirPath = string.Empty;
                try
                {
                    // Cancelling the folder dialog ends the export silently.
                    if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;
                    path = folderDialog.SelectedPath;
                    string date = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    // The export goes into a new timestamped subfolder under the chosen folder, so
                    // repeated exports stay apart unless they fall within the same second.
                    fileDirPath = System.IO.Path.Combine(path, BackupManager.SoftwareName, date, "WhatsApp Messages");
                    // 248 characters is the directory-length limit of the classic .NET path APIs.
                    // If the user continues, the path is rebuilt under the first three characters
                    // of the chosen path, a drive root such as C:\, with a fresh timestamp;
                    // cancelling ends the export.
                    if (fileDirPath.Length >= 248)
                    {
                        string strChangePath = GetLanguageString("recover_data_title_change_path");
                        if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("scan_export_path_long"), "", GetLanguageString("btn_continue"),
                           GetLanguageString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            fileDirPath = System.IO.Path.Combine(fileDirPath.Substring(0, 3), BackupManager.SoftwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                catch (PathTooLongException)
                {
                    string strChangePath = GetLanguageString("recover_data_title_change_path");
                    if (YesNoMessageDialogCustom.ShowMessage(GetLanguageString("scan_export_path_long"), "", GetLanguageString("btn_continue"),
                   GetLanguageString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow) == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        string tip = string.Empty;
                        MessageBoxImage msgBoxImage = MessageBoxImage.None;
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Warning;
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage);
                        });
                    }

                    return;
                }
                catch (Exception ex)
                {
                    // Any other error while choosing or building the path is logged and ends the
                    // export without a message.
                    LogHelper.WriteLog("", "PART_EXPORT_Click Exception===>:" + ex.ToString());
                    return;
                }
                try
                {
                    string strDir = string.Empty;
                    double chatMessageValue = 0;
                    // Converts the displayed size to bytes. For example, "2.5MB" gives 2.5 × 1024
                    // × 1024 = 2,621,440 and "300KB" gives 307,200, and a bare number is taken as
                    // bytes. Trim strips the unit letters from both ends. Text that does not parse
                    // lands in the catch below, which logs and ends the export.
                    if (msg.Media_size.Contains("MB"))
                    {
                        chatMessageValue = Convert.ToDouble(msg.Media_size.Trim("MB".ToCharArray())) * 1024 * 1024;
                    }
                    else if (msg.Media_size.Contains("KB"))
                    {
                        chatMessageValue = Convert.ToDouble(msg.Media_size.Trim("KB".ToCharArray())) * 1024;
                    }
                    else if (msg.Media_size.Contains("Byte"))
                    {
                        chatMessageValue = Convert.ToDouble(msg.Media_size.Trim("Byte".ToCharArray()));
                    }
                    else
                    {
                        chatMessageValue = Convert.ToDouble(msg.Media_size);
                    }
                    // Free space is read for the root of the folder the user chose, not the
                    // possibly shortened export path.
                    long freeSpace = DiskHelper.GetHardDiskFreeSpace(Directory.GetDirectoryRoot(path));
                    // The margin kept free on the chosen drive's root is 10 * 1024 * 1024 =
                    // 10,485,760 bytes. A root that is not a drive, such as a network folder,
                    // reads 0 free and keeps the margin as the limit.
                    if (chatMessageValue > (freeSpace > 0 ? freeSpace - 10 * 1024 * 1024 : 10 * 1024 * 1024))
                    {
                        LogHelper.WriteLog("", "ExportTask===>Export failed , Insufficient target disk space.");
                        // The message names the drive by the first character of the chosen path.
                        OkMessageDialogCustom.ShowMessage(String.Format(GetLanguageString("recover_data_title_clean_space"), path.Substring(0, 1)), "", GetLanguageString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("", "ExportTask Exception===>Exception:" + ex.ToString());
                    return;
                }
                try
                {
                    // Denied access shows a hint to change the path; any other creation error ends
                    // the export silently.
                    if (!Directory.Exists(fileDirPath))
                    {
                        Directory.CreateDirectory(fileDirPath);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    OkMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_change_path"), "", GetLanguageString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                // The progress dialog uses this control as its DataContext, so the two notifying
                // properties drive its display.
                DialogExportCount = 1;
                ExportValue = 20;
                ProgressDialog dialog = new ProgressDialog();
                dialog.DataContext = this;
                dialog.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                dialog.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                dialog.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The task starts before the modal dialog is shown. ShowDialog blocks this handler
                // until the continuation closes the dialog on the UI thread once the task ends,
                // whatever its result.
                Task task = ExportTask(fileDirPath, msg);
                openPath = fileDirPath;
                task.ContinueWith((t) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (dialog != null)
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                            // The export folder is opened only when it exists and the last
                            // ExportFile call reported success.
                            if (Directory.Exists(openPath) && adbError == AdbSdkError.ADBERR_OK)
                            {
                                // Combine with a single element returns openPath unchanged;
                                // Process.Start on a folder path opens it in the shell.
                                System.Diagnostics.Process.Start(Path.Combine(new string[] { openPath }));
                            }
                        }
                    });
                });
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs ExportFile on a thread-pool thread. Exceptions are swallowed, and the finally block
        /// picks the success or failure message from adbError, not from whether the try block
        /// finished. The message is posted to the UI thread because this code runs off it.
        /// </summary>
        public Task ExportTask(string path, ChatMessage data)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    DialogExportCount = 1;
                    ExportFile(path, data);
                    ExportValue = 100;
                }
                catch (Exception)
                {
                }
                finally
                {
                    string tip = string.Empty;
                    MessageBoxImage msgBoxImage = MessageBoxImage.None;

                    if (adbError == AdbSdkError.ADBERR_OK)
                    {
                        tip = GetLanguageString("recover_data_title_succeed");
                        msgBoxImage = MessageBoxImage.Asterisk;
                    }
                    else
                    {
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Warning;
                    }
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage);
                    });
                }
            });
        }
        /// <summary>
        /// Saves the media of one message into fileDirPath and records the outcome in adbError.
        /// Exceptions escaping a branch are swallowed by the outer catch, which marks adbError
        /// as failed.
        /// </summary>
        public void ExportFile(string fileDirPath, ChatMessage data)
        {
            try
            {
                bool isExist = false;
                // Photos, stickers and videos are checked for on the device, then downloaded into
                // the folder. When the file is not on the device, or any ADB step fails, the local
                // thumbnail is copied instead.
                if (data.Type == ChatMsgType.PHOTO || data.Type == ChatMsgType.STICKER || data.Type == ChatMsgType.VIDEO)
                {
                    AdbService ADB = new AdbService(ConnectManager.GetInstance().GetCurrentInfo());
                    if (ADB != null)
                    {
                        // adbError is overwritten after every step, so its final value reflects
                        // the last step that ran.
                        adbError = ADB.AdbCheckFileExisted(data.Media_path, ref isExist);
                        if (adbError == AdbSdkError.ADBERR_OK)
                        {
                            if (isExist)
                            {
                                adbError = ADB.AdbDownloadFileFromDevice(data.Media_path, fileDirPath);

                                if (adbError == AdbSdkError.ADBERR_OK && data.Type == ChatMsgType.STICKER)
                                {
                                    // A downloaded sticker ending in .enc is only renamed to .jpg;
                                    // its bytes are not changed. For example, abc.enc in the
                                    // folder becomes abc.jpg. File.Move throws if abc.jpg already
                                    // exists, and the outer catch then marks the export as failed.
                                    if (Path.GetExtension(data.Media_path).ToLower() == ".enc")
                                    {
                                        var oldFilePath = Path.Combine(fileDirPath, Path.GetFileName(data.Media_path));
                                        var newFilePath = Path.Combine(fileDirPath, Path.GetFileNameWithoutExtension(data.Media_path) + ".jpg");
                                        File.Move(oldFilePath, newFilePath);
                                    }

                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                                {
                                    // Substring from the last backslash keeps the leading
                                    // backslash, so appending it to fileDirPath gives folder\name;
                                    // for example, a thumbnail at C:\t\a.jpg is copied to
                                    // <folder>\a.jpg and overwrites any file there. A path with no
                                    // backslash gives -1, which makes Substring throw into the
                                    // outer catch.
                                    var i = data.Thumb_path.LastIndexOf('\\');
                                    fileDirPath += data.Thumb_path.Substring(i);
                                    File.Copy(data.Thumb_path, fileDirPath, true);
                                    adbError = AdbSdkError.ADBERR_OK;
                                }
                                else
                                {
                                    adbError = AdbSdkError.ADBERR_UNKNOW;
                                }
                            }
                        }
                        // Second fallback: after a failed existence check or download, a local
                        // thumbnail still turns the export into a success. It is not reached after
                        // the first thumbnail copy succeeds, because adbError is then OK.
                        if (adbError != AdbSdkError.ADBERR_OK && !string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                        {
                            var i = data.Thumb_path.LastIndexOf('\\');
                            fileDirPath += data.Thumb_path.Substring(i);
                            File.Copy(data.Thumb_path, fileDirPath, true);
                            adbError = AdbSdkError.ADBERR_OK;
                        }
                    }
                }
                else if (data.Type == ChatMsgType.AUDIO || data.Type == ChatMsgType.FILEATHCHMENT)
                {
                    AdbService ADB = new AdbService(ConnectManager.GetInstance().GetCurrentInfo());
                    if (ADB != null)
                    {
                        adbError = ADB.AdbCheckFileExisted(data.Media_path, ref isExist);
                        if (adbError == AdbSdkError.ADBERR_OK)
                        {
                            if (isExist)
                            {
                                var destPath = string.Empty;
                                // GetPathInFolder throws when Media_name would land outside the
                                // folder, and the outer catch then marks the export as failed.
                                destPath = GetPathInFolder(fileDirPath, data.Media_name);
                                ADB.AdbPullFileWithTimeOut(data.Media_path, destPath, 60000);
                                adbError = File.Exists(destPath) ? AdbSdkError.ADBERR_OK : AdbSdkError.ADBERR_UNKNOW;
                            }
                            else
                            {
                                adbError = AdbSdkError.ADBERR_UNKNOW;
                            }
                        }
                    }
                }
                else if (data.Type == ChatMsgType.LOCATIONS)
                {
                    // Locations have nothing to pull from the device; only the local map thumbnail
                    // is copied.
                    if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                    {
                        var i = data.Thumb_path.LastIndexOf('\\');
                        fileDirPath += data.Thumb_path.Substring(i);
                        File.Copy(data.Thumb_path, fileDirPath, true);
                        adbError = AdbSdkError.ADBERR_OK;
                    }
                }
                else if (data.Type == ChatMsgType.CONTACTCARDS)
                {
                    try
                    {
                        // A single card is written as Media_name plus ".vcf", with the stored
                        // vCard text written unchanged; FileMode.Create overwrites an existing
                        // file of that name.
                        var fileName = data.Media_name;
                        fileName = fileName + ".vcf";
                        FileStream exportxls = new FileStream(GetPathInFolder(fileDirPath, fileName), FileMode.Create);
                        StreamWriter exportxlssw = new StreamWriter(exportxls);
                        exportxlssw.Write(data.Content);// 写入数据
                        exportxlssw.Flush();
                        exportxlssw.Close();
                        exportxls.Close();
                        adbError = AdbSdkError.ADBERR_OK;
                    }
                    catch (Exception)
                    {
                        adbError = AdbSdkError.ADBERR_UNKNOW;
                    }
                }
                else if (data.Type == ChatMsgType.CONTACTCARDSANDEMAIL)
                {
                    try
                    {
                        // The content is split on each "END:VCARD\n" terminator, each piece is
                        // parsed only to read its formatted name for the file name, and the
                        // terminator is appended again without the newline. Two cards named A and
                        // B give A.vcf and B.vcf; two cards with the same name leave only the last
                        // one on disk.
                        var spliters = new string[] { "END:VCARD\n" };
                        var strs = data.Content.Split(spliters, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < strs.Length; i++)
                        {
                            var card = new VCardReader.VCard();
                            using (System.IO.TextReader tr = new System.IO.StringReader(strs[i]))
                            {
                                new VCardReader.VCardReader().ReadInto(card, tr);
                            }
                            var xx = card.FormattedName + ".vcf";
                            var pathGet = GetPathInFolder(fileDirPath, xx);
                            var s = strs[i] + "END:VCARD";

                            FileStream exportxls = new FileStream(pathGet, FileMode.Create);
                            StreamWriter exportxlssw = new StreamWriter(exportxls);
                            exportxlssw.Write(s);// 写入数据
                            exportxlssw.Flush();
                            exportxlssw.Close();
                            exportxls.Close();
                        }
                        adbError = AdbSdkError.ADBERR_OK;
                    }
                    catch (Exception)
                    {
                        adbError = AdbSdkError.ADBERR_UNKNOW;
                    }
                }
            }
            catch (Exception)
            {
                adbError = AdbSdkError.ADBERR_UNKNOW;
            }
        }

        /// <summary>
        /// Resolves name inside folder and rejects anything outside it. The folder is normalized to
        /// end in exactly one separator. The combined full path must start with that prefix and be
        /// longer than it. With folder D:\out, the name "..\x.vcf" resolves to D:\x.vcf and throws,
        /// and an empty name resolves to the folder itself and also throws.
        /// </summary>
        private static string GetPathInFolder(string folder, string name)
        {
            var fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(fullFolder, name));
            // The comparison ignores case, which matches how Windows file names are compared.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == fullFolder.Length)
            {
                throw new UnauthorizedAccessException("File name is outside the export folder: " + name);
            }
            return fullPath;
        }

        /// <summary>
        /// The play button sets the flag and shows the video notice directly, with no click timer.
        /// </summary>
        private void PART_play_Click(object sender, RoutedEventArgs e)
        {
            isPalyClick = true;
            OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("scaning_data_show_double_clicked_video"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
        }
        /// <summary>
        /// The tooltip reads "copy" for text messages and "export" for every other type; a null
        /// message leaves the tooltip as it was.
        /// </summary>
        private void PART_EXPORT_TIPS_TEXT_Changed(ChatMessage data)
        {
            if (data != null)
            {
                if (data.Type == ChatMsgType.TEXT)
                {
                    exportBtnTips = GetLanguageString("scaning_data_show_tooltips_copy");
                }
                else
                {
                    exportBtnTips = GetLanguageString("scaning_data_show_tooltips_export");
                }
                PART_EXPORT_TIPS.Text = exportBtnTips;
            }
        }
        /// <summary>
        /// Language change handler: recomputes the tooltip from the current DataContext in the
        /// newly selected language.
        /// </summary>
        public void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs args)
        {
            ChatMessage msg = DataContext as ChatMessage;
            PART_EXPORT_TIPS_TEXT_Changed(msg);
        }

        /// <summary>
        /// Same single/double-click timer scheme as the video handler, with photo-specific report
        /// events only.
        /// </summary>
        private void PART_Bg_Photo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "Click");

                    }));
                };
                dClickTemp.Start();
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {
                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer scheme for audio bubbles, sending the audio report events.
        /// </summary>
        private void PART_Bg_Audio_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "Click");

                    }));
                };
                dClickTemp.Start();
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {

                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer scheme for attachment bubbles, sending the attachment report events.
        /// </summary>
        private void PART_Bg_Attchements_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "Click");

                    }));
                };
                dClickTemp.Start();
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {
                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer scheme for contact bubbles, sending the contact report events.
        /// </summary>
        private void PART_Bg_Contact_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "Click");

                    }));
                };
                dClickTemp.Start();
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {
                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Play overlay: a single click, once the timer elapses, and a double click both show the
        /// video notice; only the reported event differs.
        /// </summary>
        private void PART_Bg_Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer dClickTemp = new Timer(500);
                dClickTemp.AutoReset = false;
                dClickTemp.Elapsed += (o, ex) =>
                {
                    fe.Dispatcher.Invoke(new Action(() =>
                    {
                        Timer tm = (Timer)fe.Tag;
                        tm.Stop();
                        tm.Dispose();
                        isPalyClick = false;
                        _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");
                        OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("scaning_data_show_double_clicked_video"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                    }));
                };
                dClickTemp.Start();
                fe.Tag = dClickTemp;
            }
            if (e.ClickCount > 1)
            {
                Timer Tm = fe.Tag as Timer;
                if (Tm != null)
                {
                    Tm.Stop();
                    Tm.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");
                    OkMessageDialogCustom.ShowMessage(_baseView.GetRDString("scaning_data_show_double_clicked_video"), "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Warning);
                }
            }
        }

        private void Tb_readMore_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the long-text dialog modally over the main window, sharing this message as its
        /// DataContext and passing Key as its Tag.
        /// </summary>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            new LongTextDetailDialog
            {
                DataContext = this.DataContext,
                Tag = this.Key,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        /// <summary>
        /// Derives the line height from GDI+ metrics: the cell ascent in design units, scaled by
        /// the pixel size over the em height, floored, plus 8. With size 14, ascent 1854 and em
        /// height 2048, this gives 12.67, so 12 + 8 = 20, and MaxHeight becomes 12 lines, or 240.
        /// </summary>
        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            var target = sender as HighlightTextBlock;
            if (target != null)
            {
                var fontfamily = new System.Drawing.FontFamily(target.FontFamily.ToString());
                // Convert.ToInt64 rounds a fractional font size to a whole number of pixels before
                // the font is built.
                var font = new System.Drawing.Font(fontfamily, Convert.ToInt64(target.FontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                var ascent = fontfamily.GetCellAscent(System.Drawing.FontStyle.Regular);
                var lineSpace = font.Size * ascent / fontfamily.GetEmHeight(System.Drawing.FontStyle.Regular);
                target.LineHeight = Math.Floor(lineSpace) + 8;
                target.MaxHeight = target.LineHeight * 12;
            }
        }

        /// <summary>
        /// Text is marked long once its rendered height reaches 11 lines; with a LineHeight of 20,
        /// that means 220 or more, just under the 12-line cap set on initialization.
        /// </summary>
        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            var target = sender as HighlightTextBlock;
            if (target.ActualHeight >= target.LineHeight * 11)
            {
                target.IsLongText = true;
            }
        }

        /// <summary>
        /// 根据消息类型估算气泡高度
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static double GetDesiredHeight(ChatMessage msg)
        {
            double margin = 10;
            switch (msg.Type)
            {
                case ChatMsgType.PHOTO:
                    return margin + 100;
                case ChatMsgType.AUDIO:
                    return margin + 32;
                case ChatMsgType.VIDEO:
                    return margin + 120;
                case ChatMsgType.FILEATHCHMENT:
                    return margin + 66;
                case ChatMsgType.STICKER:
                    return margin + 100;
                case ChatMsgType.LOCATIONS:
                    return margin + 164;
                case ChatMsgType.CONTACTCARDS:
                case ChatMsgType.CONTACTCARDSANDEMAIL:
                case ChatMsgType.GROUP_XXX_ADD_XXX:
                    return margin + 82;
                case ChatMsgType.GROUP_CHANGE_SUBJECT:
                case ChatMsgType.GROUP_JOIN:
                case ChatMsgType.GROUP_ADD_CREATE:
                case ChatMsgType.GROUP_ADD_CREATE2:
                case ChatMsgType.GROUP_JOIN2:
                case ChatMsgType.GROUP_LEFT2:
                case ChatMsgType.STATUS_CHANGE_PHONE_NUMBER:
                case ChatMsgType.GROUP_LEFT:
                case ChatMsgType.GROUP_XXX_AND_XXX_LEAVE:
                case ChatMsgType.GROUP_YOU_CHANGE_ICON:
                case ChatMsgType.STATUS_CHANGE_PHONE_NUMBER2:
                case ChatMsgType.CONTACT_CHANGE_TO_FACEBOOK:
                    return margin + 24;
                default:
                    return 200;
            }
        }

    }
}
