/*
 * Shows one recovered chat message as a bubble and lets the user copy or export it. On Loaded, the
 * control reads the MessageModel from its DataContext, picks a DataTemplate by message type and
 * sets alignment, sender name, time and a red foreground for deleted messages. An export click
 * first runs CanExport, which picks the folder, checks path length and free space, and creates the
 * folder. It then runs ExportTask on a background thread, which calls ExportFile, while a modal
 * ProgressDialog is bound to ExportValue and DialogExportCount on this control. The mouse handlers
 * tell single clicks from double clicks with a 500 ms timer kept in the clicked element's Tag and
 * send an analytics report for each. GetDesiredHeight is static and estimates a row height from
 * the message type alone.
 */
using System;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AppService.Core;
using GoogleDataRecovery.Dialogs;
using TS.Common.Helper;
using UltData_Android.Themes.Controls;
using VCardReader;
using WhatsAppDataAnalyer;
using TS.UI.Presentations;
using TS.UI.Controls;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Manager;
using System.Windows.Threading;
using System.Drawing;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Controls;
using AppService;
using AppService.Component;
using LogHelper = WhatsApp.Helper.LogHelper;
using DispatcherHelper = DeleteDataRecover.Helper.DispatcherHelper;

namespace GoogleDataRecovery.Views.MessageControl
{
    /// <summary>
    /// ChatContent.xaml 的交互逻辑
    /// </summary>
    public partial class ChatContent : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        //BaseView
        BaseView _baseView;
        /// <summary>
        /// Analytics manager resolved in the constructor; every click handler sends its Click or
        /// DoubleClick event report through it.
        /// </summary>
        private IGAManager _gAManager;
        /// <summary>
        /// Last localized tooltip text for the export button: the copy wording for text messages
        /// and the export wording for every other type.
        /// </summary>
        private string exportBtnTips;

        #region INotifyPropertyChanged

        /// <summary>
        /// Listened to by the bindings that PART_EXPORT_Click sets on the ProgressDialog, whose
        /// DataContext is this control.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by the ExportValue and DialogExportCount setters with their own names, so the
        /// bound dialog refreshes its progress value and count.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
           PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        #endregion

        #region Depedency Properties

        /// <summary>
        /// When this becomes the string "deleted", OnIsDeletedPropertyChanged paints the control
        /// red; any other value leaves the foreground as it is.
        /// </summary>
        public string IsDeleted
        {
            get { return (string)GetValue(IsDeletedProperty); }
            set { SetValue(IsDeletedProperty, value); }
        }

        public static readonly DependencyProperty IsDeletedProperty =
            DependencyProperty.Register("IsDeleted", typeof(string), typeof(ChatContent), new PropertyMetadata(string.Empty, OnIsDeletedPropertyChanged));

        /// <summary>
        /// Only stores the value; its change callback does nothing.
        /// </summary>
        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }

        public static readonly DependencyProperty IsCompletedProperty =
            DependencyProperty.Register("IsCompleted", typeof(bool), typeof(ChatContent), new PropertyMetadata(false, OnIsCompletedPropertyChanged));

        /// <summary>
        /// Passed unchanged as the Tag of the long-text dialog opened by Hyperlink_ReadMore_Click.
        /// </summary>
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(string), typeof(ChatContent), new PropertyMetadata(null, new PropertyChangedCallback(OnKeyPropertyChanged)));


        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handed to NotifyMsgStrHelper.GetMsgString while Loaded builds the text of group and
        /// contact notification messages.
        /// </summary>
        public string Jid
        {
            get { return (string)GetValue(JidProperty); }
            set { SetValue(JidProperty, value); }
        }

        public static readonly DependencyProperty JidProperty=
            DependencyProperty.Register("Jid", typeof(string), typeof(ChatContent), new PropertyMetadata(null, new PropertyChangedCallback(OnJidPropertyChanged)));

        private static void OnJidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// The analytics manager is resolved before InitializeComponent, so _gAManager is already
        /// set when any XAML-wired mouse handler can run.
        /// </summary>
        public ChatContent()
        {
            _gAManager = AppService.Core.IoC.Get<IGAManager>();
            InitializeComponent();
        }
        /// <summary>
        /// DialogExportCount
        /// </summary>
        public int DialogExportCount
        {
            // Bound to the ProgressDialog's ExportValueProperty. PART_EXPORT_Click and ExportTask
            // set it to 1, because each click exports exactly one message.
            get { return dialogExportCount; }
            set
            {
                dialogExportCount = value;
                OnNotifyPropertyChanged("DialogExportCount");
            }
        }

        /// <summary>
        /// Set to true by PART_play_Click and reset to false when a video single-click timer
        /// elapses.
        /// </summary>
        bool isPalyClick = false;
        int dialogExportCount = 0;
        /// <summary>
        /// Written on the export thread and read by the continuation in PART_EXPORT_Click. It stays
        /// false unless ExportFile returns without throwing, and the folder is opened only when it
        /// is true.
        /// </summary>
        private bool _exportResult = false;
        /// <summary>
        /// Progress percentage shown by the dialog: 20 when the dialog opens and 100 after a
        /// successful ExportFile.
        /// </summary>
        private double exportValue = 0;
        /// <summary>
        /// ExportValue
        /// </summary>
        public double ExportValue
        {
            // Each set raises PropertyChanged("ExportValue") so the dialog's ProgressValueProperty
            // binding updates.
            get { return exportValue; }
            set
            {
                exportValue = value;
                OnNotifyPropertyChanged("ExportValue");
            }
        }
        /// <summary>
        /// If it has been set, it is closed together with the progress dialog in the export
        /// continuation.
        /// </summary>
        private ProgressDialog dialogNo = null;

        //打开文件夹
        private string openPath = string.Empty;

        /// <summary>
        /// Limits the message bubble to 60% of the control's width, so a 1000 px wide control gives
        /// PART_GD a MaxWidth of 600 px. Height-only changes are ignored.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }
        /// <summary>
        /// Language service looked up during Loaded; its LanguageChangedEvent is wired to
        /// LanguageChangedEventHandler so the export tooltip follows the current language.
        /// </summary>
        ILanguageService _languageSer = null;
        /// <summary>
        /// Builds the whole bubble from the message: it sets the tooltip, alignment, sender name,
        /// status icon, time and deleted colour, then chooses the content template by type.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returns early in the designer, so no service lookup or DataContext access happens
            // there.
            if (Execute.InDesignMode)
            {
                return;
            }
            // The nearest BaseView ancestor supplies localized strings through GetRDString. If
            // none is found, GetLanguageString returns the raw keys.
            _baseView = VisualTreeHelperEx.GetParentObject<BaseView>(this);

            // The DataContext is expected to be a MessageModel. When its ChatMessage is null or
            // not a WhatsAppDataAnalyer.ChatMessage, the next check ends setup and the bubble is
            // left unfilled.
            var chatMsg = (DataContext as MessageModel).ChatMessage as WhatsAppDataAnalyer.ChatMessage;

            if (chatMsg == null) return;

            // Sets the tooltip text before the language subscription, so it is correct even if the
            // language never changes afterwards.
            PART_EXPORT_TIPS_TEXT_Changed(chatMsg);
            _languageSer = AppService.Core.IoC.Get<ILanguageService>();
            if (_languageSer != null)
            {
                _languageSer.LanguageChangedEvent += LanguageChangedEventHandler;
            }
            // Content templates bind to the message's own fields. The text and contact cases below
            // replace only Content, not this DataContext.
            PART_Content.DataContext = chatMsg;

            // The user's own messages sit on the right and other messages on the left.
            // Notification types override PART_GD to centred further down.
            PART_GD.HorizontalAlignment = chatMsg.Is_from_me ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            PART_EXPORT.HorizontalAlignment = chatMsg.Is_from_me ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            // The sender's name is shown only for incoming messages.
            if (chatMsg.Is_from_me)
            {
                PART_Name.Visibility = Visibility.Collapsed;
            }
            else
            {
                PART_Name.Visibility = Visibility.Visible;
                // When the message carries no sender name, ChatUserManager.SendId2Name derives one
                // from Send_id.
                if (String.IsNullOrEmpty(chatMsg.Send_name))
                {
                    PART_Name.Text = ChatUserManager.SendId2Name(chatMsg.Send_id);
                }
                else
                {
                    PART_Name.Text = chatMsg.Send_name;
                }
            }

            // A non-zero Send_status reveals PART_VB; zero leaves it in its XAML default state.
            if (chatMsg.Send_status != 0)
            {
                PART_VB.Visibility = Visibility.Visible;
            }

            DateTime datetime = new DateTime();
            // A parsable date is shown again as year/month/day with 24-hour time. Text that does
            // not parse is shown as received.
            if (DateTime.TryParse(chatMsg.Send_date, out datetime))
            {
                PART_Time.Text = datetime.ToString("yyyy/MM/dd HH:mm:ss");
            }
            else
            {
                PART_Time.Text = chatMsg.Send_date;
            }
            // The deleted marker is checked here as well as in the IsDeleted callback, so the text
            // turns red either way.
            if (chatMsg.Deleted == "deleted")
            {
                this.Foreground = new SolidColorBrush(Colors.Red);
            }

            // Each type selects a DataTemplate by resource key. TryFindResource returns null for a
            // missing key, which leaves the content without a template. Types not listed keep the
            // default template and stay visible.
            switch (chatMsg.Type)
            {
                case ChatMsgType.TextMsg:
                    // A text message with no content collapses the whole control. Otherwise
                    // trailing newline characters are trimmed so the bubble does not end with
                    // blank lines.
                    if (string.IsNullOrEmpty(chatMsg.Content))
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        PART_Content.Content = chatMsg.Content.TrimEnd('\n');
                        PART_Content.ContentTemplate = TryFindResource("Content_Text") as DataTemplate;
                    }
                    break;
                case ChatMsgType.PhotoMsg:
                    PART_Content.ContentTemplate = TryFindResource("Content_Pic") as DataTemplate;
                    break;
                case ChatMsgType.AudioMsg:
                    PART_Content.ContentTemplate = TryFindResource("Content_Audio") as DataTemplate;
                    break;
                case ChatMsgType.VideoMsg:
                    PART_Content.ContentTemplate = TryFindResource("Content_Video") as DataTemplate;
                    break;
                case ChatMsgType.FileAttachMsg:
                    PART_Content.ContentTemplate = TryFindResource("Content_FileAttach") as DataTemplate;
                    break;
                case ChatMsgType.StickerMsg:
                    PART_Content.ContentTemplate = TryFindResource("Content_Sticker") as DataTemplate;
                    break;
                case ChatMsgType.LocationMsg:
                    {
                        PART_Content.ContentTemplate = TryFindResource("Content_Location") as DataTemplate;
                    }
                    break;
                case ChatMsgType.ContactMsg:
                    {
                        // The contact payload is parsed into one ContactInfo per card.
                        var contacts = Helper.ChatSessionSerializer.GetContactInfos(chatMsg.Content);
                        //有多个联系人名片
                        if (contacts.Count > 1)
                        {
                            // With several cards, the summary shows the first card's name and how
                            // many others follow. For example, three cards starting with "Ann"
                            // format the notice with "Ann" and 2.
                            PART_Content.Content = string.Format(GetLanguageString("whatapp_notice_mulit_card"), contacts[0].Name, contacts.Count - 1);
                            PART_Content.ContentTemplate = TryFindResource("Content_ContactCards") as DataTemplate;
                        }
                        else
                        {
                            // A single card is shown as a ContactInfo object whose TypeString
                            // holds the localized single-card label, so the template can bind to
                            // its fields.
                            WhatsAppDataAnalyer.ContactInfo contact = Helper.ChatSessionSerializer.GetContactInfo(chatMsg.Content);
                            contact.TypeString = GetLanguageString("whatapp_notice_one_card");
                            PART_Content.Content = contact;
                            PART_Content.ContentTemplate = TryFindResource("Content_ContactCard") as DataTemplate;
                        }
                    }
                    break;
                case ChatMsgType.ContactMsgEx:
                    {
                        // This type always uses the multi-card summary, even when it holds one
                        // card; in that case the "others" count is 0.
                        var contacts = Helper.ChatSessionSerializer.GetContactInfos(chatMsg.Content);
                        PART_Content.Content = string.Format(GetLanguageString("whatapp_notice_mulit_card"), contacts[0].Name, contacts.Count - 1);
                        PART_Content.ContentTemplate = TryFindResource("Content_ContactCards") as DataTemplate;
                    }
                    break;
                case ChatMsgType.Notify_group_change_subject:
                    {
                        // Notification messages are centred, and their text is built from the
                        // message, the chat's Jid and the BaseView used for localization.
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_change_subject") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_addme:
                case ChatMsgType.Notify_group_add:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_join") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_remove:
                case ChatMsgType.Notify_group_remove_ex:
                case ChatMsgType.Notify_group_remove_ex2:
                case ChatMsgType.Notify_group_remove_ex3:
                case ChatMsgType.Notify_group_remove_ex4:
                case ChatMsgType.Notify_group_remove_ex5:
                case ChatMsgType.Notify_group_remove_ex6:
                case ChatMsgType.Notify_group_remove_ex7:
                case ChatMsgType.Notify_group_remove_ex8:
                case ChatMsgType.Notify_group_remove_ex9:
                case ChatMsgType.Notify_group_remove_ex10:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_left") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_create:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_create") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_chatlist_Create:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_create") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_join:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_join") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_join2:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_join") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                // These call, key and system notices are not displayed; the whole control is
                // collapsed.
                case ChatMsgType.CallMsg:
                case ChatMsgType.Connected:
                case ChatMsgType.Notify_sent_media_key_msg:
                case ChatMsgType.Notify_sent_key_msg:
                case ChatMsgType.Notify_receive_key_msg:
                case ChatMsgType.Notify_sent_message:
                case ChatMsgType.Notify_unknow:
                case ChatMsgType.Notify_forbidden_sent:
                case ChatMsgType.Notify_forbidden_buiness_sent:
                case ChatMsgType.Notify_group_add_block:
                case ChatMsgType.Notify_group_participants_add:
                case ChatMsgType.Notify_deleted_by_us_memesage:
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                    break;
                case ChatMsgType.Notify_group_change_phonenumber:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = TryFindResource("Content_group_change_phone_number") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                // Several participants leaving uses its own template, distinct from the
                // single-removal template above.
                case ChatMsgType.Notify_group_participants_leave:    //xxx和xxx离开了
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        this.PART_Content.ContentTemplate = TryFindResource("Content_group_xxx_and_xxx_leave") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_group_change_icon:
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        this.PART_Content.ContentTemplate = TryFindResource("content_group_change_icon") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_contact_change_number:    //xxx更换了手机号码
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        this.PART_Content.ContentTemplate = TryFindResource("Content_contact_phone_number_changed") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                case ChatMsgType.Notify_contact_has_facebook:    //已更新Facebook
                    {
                        this.PART_GD.HorizontalAlignment = HorizontalAlignment.Center;
                        this.PART_Content.ContentTemplate = TryFindResource("Content_contact_facebook_notice") as DataTemplate;
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(chatMsg, Jid, _baseView);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Static callback shared by every ChatContent; the sender is the instance whose IsDeleted
        /// changed. It only ever turns the foreground red and never restores the earlier colour.
        /// </summary>
        private static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                ChatContent chat = sender as ChatContent;
                if (args.NewValue.ToString() == "deleted")
                {
                    chat.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }

        private static void OnIsCompletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {          
        }

        /// <summary>
        /// Returns the key itself when no BaseView has been found yet, for example before Loaded
        /// runs. Callers then show the key rather than an empty string.
        /// </summary>
        public string GetLanguageString(string key)
        {
            string tip = key;

            if (_baseView != null)
                tip = _baseView.GetRDString(key);

            return tip;
        }

        /// <summary>
        /// Tells a single click from a double click on the video area. The first click starts a 500
        /// ms one-shot timer; if no second click arrives in that time, the timer reports "Click". A
        /// second click cancels the timer and reports "DoubleClick" instead.
        /// </summary>
        private void PART_Bg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler
                // marshals onto the element's dispatcher before touching fields or the UI.
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                 {
                     // The timer is read back from Tag, so the one that fires is the one stored by
                     // the most recent single click.
                     Timer t = (Timer)element.Tag;
                     t.Stop();
                     t.Dispose();
                     isPalyClick = false;
                     _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");
                 }));
                timer.Start();
                // The timer is stored in the element's Tag, which lets the second click of a
                // double click find it and stop it.
                element.Tag = timer;
            }
            // WPF raises the second press of a double click with ClickCount 2. Stopping the
            // pending timer within the 500 ms keeps the "Click" report from being sent, so each
            // gesture yields one report.
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");
                    // A double click on a video only reports the click and shows a localized hint;
                    // nothing is played here.
                    string tipStr = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tipStr, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// 是否可以导出
        /// </summary>
        private bool CanExport(ChatMessage data, ref string exportFilesPath)
        {
            //导出文件夹路径
            string initFilePath = System.IO.Path.Combine(Path.GetPathRoot(BackupManager.BackupDbFolder), BackupManager.SoftwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");
            //打开文件夹选择控件
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Opens the folder picker at a suggested folder under the backup drive's root. On OK,
            // it builds a timestamped export folder, checks path length and free space, and
            // creates the folder. It returns true only when the folder exists, and exportFilesPath
            // then holds that folder.
            dialog.SelectedPath = initFilePath;
            string exportFilesPathTemp = string.Empty;
            try
            {
                //打开文件夹选择框
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                //文件夹选择框
                if (result != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                // The drive root of this chosen folder is later used for the free-space check and
                // for the drive letter in the error message.
                exportFilesPathTemp = dialog.SelectedPath;
                string folderName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                // Choosing D:\Backup gives D:\Backup\<SoftwareName>\<timestamp>\WhatsApp Messages.
                // The timestamp uses hyphens because colons are not allowed in path segments.
                exportFilesPath = Path.Combine(exportFilesPathTemp, BackupManager.SoftwareName, folderName, "WhatsApp Messages");
                // 248 is the .NET Framework limit for directory names. If the user continues, the
                // folder is rebuilt under the first three characters of the path, its drive root
                // such as "D:\". Cancelling ends the export.
                if (exportFilesPath.Length >= 248)
                {
                    string title = GetLanguageString("recover_data_title_change_path");
                    TS.UI.Controls.MessageBoxResult cResult = YesNoMessageDialogCustom.ShowMessage(GetLanguageString("googledatarecovery_scan_export_path_long"), "", GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    if (cResult == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        exportFilesPath = Path.Combine(exportFilesPath.Substring(0, 3), BackupManager.SoftwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (PathTooLongException)
            {
                // Both answers end with false; answering Yes also queues the localized failure
                // message on the UI thread.
                string title = GetLanguageString("recover_data_title_change_path");
                TS.UI.Controls.MessageBoxResult cResult = YesNoMessageDialogCustom.ShowMessage(GetLanguageString("googledatarecovery_scan_export_path_long"), "", GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                if (cResult == TS.UI.Controls.MessageBoxResult.Yes)
                {
                    string tip = string.Empty;
                    MessageBoxImage msgBoxImage = MessageBoxImage.None;
                    tip = GetLanguageString("recover_data_title_failed");
                    msgBoxImage = MessageBoxImage.Exclamation;
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage);
                    }
                   );
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure while choosing the folder is logged and ends the export.
                LogHelper.WriteLog("", "PART_EXPORT_Click Exception===>:" + ex.ToString());
                return false;
            }

            //文件夹空间判断
            try
            {
                // Converts the displayed attachment size into bytes for the free-space check.
                string fileSize = string.Empty;
                double dfileSize = 0;
                if (data.Media_size.Contains("MB"))
                {
                    fileSize = data.Media_size.Trim("MB".ToCharArray());
                    dfileSize = Convert.ToDouble(fileSize) * 1024 * 1024;
                }
                else if (data.Media_size.Contains("KB"))
                {
                    fileSize = data.Media_size.Trim("KB".ToCharArray());
                    dfileSize = Convert.ToDouble(fileSize) * 1024;
                }
                else if (data.Media_size.Contains("Byte"))
                {
                    // Trimming the characters of "Byte" from "512 Byte" leaves "512 ", which reads
                    // as 512 bytes.
                    fileSize = data.Media_size.Trim("Byte".ToCharArray());
                    dfileSize = Convert.ToDouble(fileSize);
                }
                else if (data.Media_size.Contains("B"))
                {
                    fileSize = data.Media_size.Trim("B".ToCharArray());
                    dfileSize = Convert.ToDouble(fileSize);
                }
                else
                {
                    // A size with no unit is read as a bare byte count. A value that is not a
                    // number, or a null Media_size, throws and is handled by the catch below.
                    dfileSize = Convert.ToDouble(data.Media_size);
                }
                // Free space is asked for the root of the folder the user picked, for example
                // "D:\".
                long sDiskSize = DiskHelper.GetHardDiskFreeSpace(Directory.GetDirectoryRoot(exportFilesPathTemp));

                // Export is refused when the attachment would leave less than 10 MB (10485760) of
                // the reported free space, e.g. with 50 MB free a 40 MB file passes and a 41 MB file
                // is refused. A root that is not a drive, such as a network folder, reads 0 free
                // and keeps 10 MB as the limit.
                if (dfileSize > (sDiskSize > 0 ? sDiskSize - 10 * 1024 * 1024 : 10 * 1024 * 1024))
                {
                    // Failed.
                    LogHelper.WriteLog("", "ExportTask===>Export failed , Insufficient target disk space.");
                    // The first character of the chosen path, the drive letter, is inserted into
                    // the localized clean-space message.
                    string alertMess = string.Format(GetLanguageString("recover_data_title_clean_space"), exportFilesPathTemp.Substring(0, 1));
                    OkMessageDialogCustom.ShowMessage(alertMess, "", GetLanguageString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return false;
                }
            }
            catch (Exception game)
            {
                // Any size parsing or disk query failure is logged and ends the export without a
                // message.
                LogHelper.WriteLog("", "ExportTask Exception===>Exception:" + game.ToString());
                return false;
            }

            try
            {   //创建文件夹
                // CreateDirectory creates every missing level of the timestamped path in one call.
                Directory.CreateDirectory(exportFilesPath);
            }
            catch (UnauthorizedAccessException)
            {

                // A folder the user may not write to asks them to choose another path. Other
                // creation errors end the export silently.
                OkMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_change_path"), "", GetLanguageString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            // Reached only after the folder exists, so ExportFile can write straight into it.
            return true;
        }
        /// <summary>
        /// 导出按钮点击事件.
        /// </summary>
        private void PART_EXPORT_Click(object sender, RoutedEventArgs e)
        {
            // A text message is copied to the clipboard and nothing is exported. Every other type
            // goes through CanExport and a progress dialog.
            ChatMessage data = (DataContext as MessageModel).ChatMessage;
            if (data.Type == ChatMsgType.TextMsg)
            {
                Clipboard.SetDataObject(data.Content);
            }
            else
            {
                string path = string.Empty;
                // CanExport fills path by reference; its value is used only when CanExport returns
                // true.
                bool canExport = CanExport(data, ref path);
                if (!canExport)
                {
                    return;
                }

                // The count and progress are set before the bindings are made, so the dialog opens
                // at one item and 20%.
                DialogExportCount = 1;
                ExportValue = 20;
                ProgressDialog dialog = new ProgressDialog();
                // The bindings resolve by name against this control, which raises PropertyChanged
                // for ExportValue and DialogExportCount.
                dialog.DataContext = this;
                dialog.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                dialog.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                dialog.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // The task is started before ShowDialog, because ShowDialog blocks this handler
                // until the dialog closes. The continuation is what closes it.
                var t = ExportTask(path, data);
                //打开文件
                openPath = path;
                // Runs after ExportTask finishes, whether it succeeded or not, and marshals onto
                // the UI thread. It closes the dialogs and opens the export folder in the shell
                // only when _exportResult is true and the folder exists.
                t.ContinueWith(_ =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        //弹出框关闭
                        if (dialog != null)
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                            if (Directory.Exists(openPath))
                            {
                                if (_exportResult) Process.Start(Path.Combine(openPath));
                            }
                        }
                    }
              );
                });
                // Modal; it returns once the continuation has closed the dialog.
                var dialogResult = dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs ExportFile on a background task and always ends with one localized success or
        /// failure message. Any exception from ExportFile counts as a failure.
        /// </summary>
        public Task ExportTask(string path, ChatMessage data)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // _exportResult is cleared before the export, so an exception inside
                    // ExportFile leaves it false for the finally block and the continuation.
                    DialogExportCount = 1;
                    _exportResult = false;
                    ExportFile(path, data);
                    _exportResult = true;
                    // Reached only when ExportFile returned normally, so 100% is shown only for a
                    // completed copy.
                    ExportValue = 100;
                }
                catch (Exception)
                {
                    //导出失败
                }
                finally
                {
                    // The finally block runs on success and on failure, so the user always gets
                    // exactly one result message.
                    string tip = string.Empty;
                    MessageBoxImage msgBoxImage = MessageBoxImage.None;
                    if (_exportResult)
                    {
                        tip = GetLanguageString("recover_data_title_succeed");
                        msgBoxImage = MessageBoxImage.Asterisk;
                    }
                    else
                    {
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Exclamation;
                    }
                    // This code runs on a pool thread, so the message box is queued onto the UI
                    // thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage);
                    }
                   );
                }
            });
        }

        /// <summary>
        /// 根据文件夹路径导出文件
        /// </summary>
        /// <param name="fileDirPath"></param>
        /// <param name="data"></param>
        public void ExportFile(string fileDirPath, ChatMessage data)
        {

            // Media types copy the recovered file under its own name. File.Copy without overwrite
            // throws if the target exists, and ExportTask reports that as a failure.
            if (data.Type == ChatMsgType.PhotoMsg || data.Type == ChatMsgType.StickerMsg || data.Type == ChatMsgType.VideoMsg || data.Type == ChatMsgType.AudioMsg || data.Type == ChatMsgType.FileAttachMsg)
            {
                string dstFilePath = Path.Combine(fileDirPath, Path.GetFileName(data.Media_path));
                File.Copy(data.Media_path, dstFilePath);
            }
            else if (data.Type == ChatMsgType.LocationMsg)
            {
                // A location exports only its thumbnail, and only when the file exists. Otherwise
                // nothing is written, and the export still counts as successful.
                if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                {
                    string dstFilePath = Path.Combine(fileDirPath, Path.GetFileName(data.Thumb_path));
                    File.Copy(data.Thumb_path, dstFilePath, true);
                }
            }
            else if (data.Type == ChatMsgType.ContactMsg)
            {
                // A single contact is written as a .vcf named after Media_name, with invalid
                // characters replaced. The vCard text is written exactly as stored, and
                // FileMode.Create replaces a file of the same name.
                string filename = ToFileName(data.Media_name);
                filename += ".vcf";
                string dstFilePath = Path.Combine(fileDirPath, filename);
                //数据已修改,保存为文件
                FileStream vcardFile = new FileStream(dstFilePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(vcardFile);
                sw.Write(data.Content);
                //清空缓冲区
                sw.Flush();
                //关闭流
                sw.Close();
                vcardFile.Close();
            }
            else if (data.Type == ChatMsgType.ContactMsgEx)
            {
                // Splits the payload into single cards.
                // "BEGIN:VCARD\n…END:VCARD\nBEGIN:VCARD\n…END:VCARD\n" gives two pieces, and each
                // piece has lost its END:VCARD line.
                string[] strArr = new string[] { "END:VCARD\n" };
                string[] arrNames = data.Content.Split(strArr, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < arrNames.Length; i++)
                {
                    VCard card = new VCard();
                    using (TextReader stringReader = new StringReader(arrNames[i]))
                    {
                        VCardReader.VCardReader reader = new VCardReader.VCardReader();
                        // Each card is parsed only to read its formatted name for the file name.
                        reader.ReadInto(card, stringReader);
                    }
                    // Two cards with the same formatted name map to the same file, and the later
                    // card replaces the earlier one.
                    string filename = ToFileName(card.FormattedName) + ".vcf";
                    string dstFilePath = Path.Combine(fileDirPath, filename);

                    // Puts back the terminator removed by Split, without its trailing newline, so
                    // each file is a complete card.
                    string filecontent = arrNames[i] + "END:VCARD";
                    //数据已修改,保存为文件
                    FileStream vcardFile = new FileStream(dstFilePath, FileMode.Create);
                    StreamWriter sw = new StreamWriter(vcardFile);
                    sw.Write(filecontent);
                    //清空缓冲区
                    sw.Flush();
                    //关闭流
                    sw.Close();
                    vcardFile.Close();
                }
            }

        }

        /// <summary>
        /// Replaces each character that Windows forbids in file names with '_'. For example,
        /// "A/B:C" becomes "A_B_C". A null or empty name is returned unchanged.
        /// </summary>
        private static string ToFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            char[] invalidChars = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// The play button does not play the video. It records the click in isPalyClick and shows
        /// the localized double-click hint.
        /// </summary>
        private void PART_play_Click(object sender, RoutedEventArgs e)
        {
            isPalyClick = true;
            string tipStr = _baseView.GetRDString("scaning_data_show_double_clicked_video");
            OkMessageDialogCustom.ShowMessage(tipStr, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Chooses the copy tooltip for text messages and the export tooltip for all other types. A
        /// null message leaves the tooltip unchanged.
        /// </summary>
        private void PART_EXPORT_TIPS_TEXT_Changed(ChatMessage data)
        {
            if (data != null)
            {
                if (data.Type == ChatMsgType.TextMsg)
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
        /// Re-reads the message on each language change. The null-conditional covers a missing
        /// MessageModel, and PART_EXPORT_TIPS_TEXT_Changed ignores a null message.
        /// </summary>
        public void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs args)
        {
            var chatMsg = (DataContext as MessageModel)?.ChatMessage;
            PART_EXPORT_TIPS_TEXT_Changed(chatMsg);
        }

        /// <summary>
        /// Same 500 ms single/double-click split as the video handler, reporting only the photo
        /// Click or DoubleClick events.
        /// </summary>
        private void PART_Bg_Photo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                {
                    Timer t = (Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer pattern for audio attachments; no playback happens here, only the analytics
        /// report.
        /// </summary>
        private void PART_Bg_Audio_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                {
                    Timer t = (Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer pattern for file attachments.
        /// </summary>
        private void PART_Bg_Attchements_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                {
                    Timer t = (Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Same timer pattern for contact cards.
        /// </summary>
        private void PART_Bg_Contact_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                {
                    Timer t = (Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "DoubleClick");
                }
            }
        }

        /// <summary>
        /// Variant for the play overlay that shows the localized hint on a single click as well as
        /// on a double click. For a single click, the hint appears only after the 500 ms wait has
        /// passed.
        /// </summary>
        private void PART_Bg_Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                Timer timer = new Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke((Action)(() =>
                 {
                     Timer t = (Timer)element.Tag;
                     t.Stop();
                     t.Dispose();
                     isPalyClick = false;
                     _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");
                     string tipStr = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                     OkMessageDialogCustom.ShowMessage(tipStr, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
                 }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                Timer timer = element.Tag as Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");
                    string tipStr = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tipStr, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
                }
            }
        }

        private void Tb_readMore_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the full text in a modal dialog owned by the main window. The dialog gets the
        /// message as DataContext and the Key property in Tag.
        /// </summary>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            LongTextDetailDialog dialog = new LongTextDetailDialog();
            dialog.DataContext = (DataContext as MessageModel).ChatMessage;
            dialog.Tag = Key;

            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowManager.ShowDialog(dialog);
        }

        /// <summary>
        /// Derives the line height from GDI+ font metrics: the pixel size is scaled by ascent over
        /// em height. For example, a 20 px font whose ascent is 0.9 of the em gives 18, so
        /// LineHeight is 26 and MaxHeight is 12 lines, 312.
        /// </summary>
        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            if (tb != null)
            {
                System.Drawing.FontFamily font = new System.Drawing.FontFamily(tb.FontFamily.ToString());
                // Convert.ToInt64 rounds the WPF font size to a whole pixel size before the
                // metrics are taken.
                System.Drawing.Font realFont = new System.Drawing.Font(font, Convert.ToInt64(tb.FontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                int ascent = font.GetCellAscent(System.Drawing.FontStyle.Regular);
                float lineHeight = realFont.Size * ascent / font.GetEmHeight(System.Drawing.FontStyle.Regular);
                tb.LineHeight = Math.Floor(lineHeight) + 8.0;
                tb.MaxHeight = tb.LineHeight * 12;
            }
        }


        /// <summary>
        /// Marks the text as long when GetMaxWidthString returns a shortened string. If the string
        /// comes back unchanged, the whole text fits and no read-more link is needed.
        /// </summary>
        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            string str = tb.Text;
            string result = TextWidthExtension.GetMaxWidthString(str, TextWidthExtension.DefaultFace, TextWidthExtension.DefaultForeground, 2890, 13);
            if (str.Equals(result))
            {
                tb.IsLongText = false;
            }
            else
            {
                tb.IsLongText = true;
            }
        }

        /// <summary>
        /// Estimates a row height from the type alone: a base of 10 plus a fixed amount per type.
        /// For example, a photo gives 110 and a location gives 174. Text messages and any type not
        /// listed return 200.
        /// </summary>
        public static double GetDesiredHeight(ChatMessage msg)
        {
            double initHeight = 10;
            switch (msg.Type)
            {
                case ChatMsgType.TextMsg:
                    break;
                case ChatMsgType.PhotoMsg:
                    {
                        return initHeight + 100;
                    }
                case ChatMsgType.AudioMsg:
                    {
                        return initHeight + 32;
                    }
                case ChatMsgType.VideoMsg:
                    {
                        return initHeight + 120;
                    }
                case ChatMsgType.FileAttachMsg:
                    {
                        return initHeight + 66;
                    }
                case ChatMsgType.StickerMsg:
                    {
                        return initHeight + 100;
                    }
                case ChatMsgType.LocationMsg:
                    {
                        return initHeight + 164;
                    }
                case ChatMsgType.ContactMsg:
                case ChatMsgType.ContactNotifyMsg:
                case ChatMsgType.ContactMsgEx:
                    {
                        return initHeight + 82;
                    }
                case ChatMsgType.Notify_group_change_subject:
                case ChatMsgType.Notify_group_add:
                case ChatMsgType.Notify_group_addme:
                case ChatMsgType.Notify_group_remove:
                case ChatMsgType.Notify_group_create:
                case ChatMsgType.Notify_chatlist_Create:
                case ChatMsgType.Notify_group_add_block:
                case ChatMsgType.Notify_group_participants_add:
                case ChatMsgType.Notify_group_join:
                case ChatMsgType.Notify_group_join2:
                case ChatMsgType.Notify_group_participants_leave:
                case ChatMsgType.Notify_group_change_icon:
                case ChatMsgType.Notify_group_remove_ex:
                case ChatMsgType.Notify_group_remove_ex2:
                case ChatMsgType.Notify_group_remove_ex3:
                case ChatMsgType.Notify_group_remove_ex4:
                case ChatMsgType.Notify_group_remove_ex5:
                case ChatMsgType.Notify_group_remove_ex6:
                case ChatMsgType.Notify_group_remove_ex7:
                case ChatMsgType.Notify_group_remove_ex8:
                case ChatMsgType.Notify_group_remove_ex9:
                case ChatMsgType.Notify_group_remove_ex10:
                    {
                        return initHeight + 24;
                    }
            }

            return 200;
        }
    }
}
