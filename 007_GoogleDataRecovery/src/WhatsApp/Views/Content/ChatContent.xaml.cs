/*
 * Shows one message of a recovered WhatsApp chat as a WPF bubble and lets the user export what
 * that message holds. On Loaded it reads the ChatMessage DataContext, places the bubble by sender,
 * formats the time, colours deleted messages red and picks a DataTemplate by message type. Notice
 * messages get centred text from NotifyMsgStrHelper, and some types hide the control entirely. The
 * export button copies text to the clipboard; for other types it asks for a folder, checks free
 * space, creates a timestamped subfolder and runs ExportTask, which calls ExportFile to pull media
 * from the device over ADB, copy a local thumbnail, or write .vcf files. ExportFile reports its
 * result only through the shared adbError field, which the success message and the folder-opening
 * continuation read afterwards. The mouse handlers tell single clicks from double clicks with a
 * 500 ms timer kept in the element's Tag and send analytics events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WhatsAppDataAnalyer;
using WhatsApp.Helper;
using UltData_Android.Themes.Controls;
using TS.UI;
using TS.UI.Presentations;
using System.Windows.Documents;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Diagnostics;
using WhatsApp.Dialogs;

using WhatsApp.Manager;
using AndroidProc;

using System.Runtime.InteropServices;
using System.Windows.Interop;

using VCardReader;
using System.IO;
using log4net;
using AppService.Core;
using AppService.Component;
using DeleteDataRecover.Controls;
using System.Drawing;
using System.Collections.Generic;

using System.Linq;


namespace WhatsApp.Views.Content
{
    /// <summary>
    /// ChatContent.xaml 的交互逻辑
    /// </summary>
    public partial class ChatContent : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Ancestor view found in UserControl_Loaded and used for localized strings. It stays null
        /// until Loaded runs, so GetLanguageString returns the raw key before that point.
        /// </summary>
        private BaseView _baseView = null;
        /// <summary>
        /// Analytics sink resolved from IoC in the constructor; every click and export handler
        /// sends its events through it.
        /// </summary>
        private IGAManager _gAManager;

        public ChatContent()
        {
            _gAManager = IoC.Get<IGAManager>();
            InitializeComponent();
        }

        /// <summary>
        /// IsDeleted is a string and not a bool; only the exact value "deleted" has an effect,
        /// through OnIsDeletedPropertyChanged. Key is handed to the read-more dialog as its Tag,
        /// and Jid is passed to NotifyMsgStrHelper when notice text is built.
        /// </summary>
        public static readonly DependencyProperty IsDeletedProperty = DependencyProperty.Register("IsDeleted", typeof(string), typeof(ChatContent), new PropertyMetadata(string.Empty, OnIsDeletedPropertyChanged));
        public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register("IsCompleted", typeof(bool), typeof(ChatContent), new PropertyMetadata(false, OnIsCompletedPropertyChanged));
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(ChatContent), new PropertyMetadata(null, OnKeyPropertyChanged));
        public static readonly DependencyProperty JidProperty = DependencyProperty.Register("Jid", typeof(string), typeof(ChatContent), new PropertyMetadata(null, OnJidPropertyChanged));

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged so that the ProgressDialog bindings created in PART_EXPORT_Click
        /// pick up new values of DialogExportCount and ExportValue.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
        #endregion

        /// <summary>
        /// Set to true by PART_play_Click and reset to false when a single-click timer fires in the
        /// video handlers.
        /// </summary>
        private bool isPalyClick = false;
        /// <summary>
        /// Backing value for DialogExportCount, which is bound to
        /// ProgressDialog.ExportValueProperty during an export.
        /// </summary>
        private int dialogExportCount = 0;
        /// <summary>
        /// Device-side root folders for WhatsApp media. ChangeToNewMediaPath rewrites the first
        /// into the second when a file is not found under the first.
        /// </summary>
        private string oldpathroot = "/sdcard/WhatsApp";
        private string newPathRoot = "/sdcard/Android/media/com.whatsapp/WhatsApp";
        /// <summary>
        /// Progress percentage bound to the progress dialog: 20 when the dialog opens and 100 after
        /// ExportFile returns without throwing.
        /// </summary>
        private double exportValue = 0;
        /// <summary>
        /// Target folder of the latest export, stored so the task continuation can open it in the
        /// shell after the task ends.
        /// </summary>
        private string openPath = string.Empty;
        /// <summary>
        /// Result of the latest export. ExportFile writes it, and ExportTask and the continuation
        /// in PART_EXPORT_Click read it. It keeps its value between exports and starts at Fail.
        /// </summary>
        private AdbSdkError adbError = AdbSdkError.Fail;
        /// <summary>
        /// Free space in bytes, 10 * 1024 * 1024, that must remain on the target drive after the
        /// media size is subtracted.
        /// </summary>
        private const long MinFreeDiskSpace = 10485760;

        /// <summary>
        /// Setting this raises change notification so the bound progress dialog refreshes.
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
        /// Written both from the UI thread and from the ExportTask worker; each write raises
        /// PropertyChanged for the progress bar binding.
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

        private static void OnKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Swaps the old media root for the new one, for example "/sdcard/WhatsApp/Media/a.jpg"
        /// becomes "/sdcard/Android/media/com.whatsapp/WhatsApp/Media/a.jpg". String.Replace
        /// changes every occurrence. Null or empty input is returned as is.
        /// </summary>
        private string ChangeToNewMediaPath(string mediaPath)
        {
            if (string.IsNullOrEmpty(mediaPath))
            {
                return mediaPath;
            }
            else
                return mediaPath.Replace(oldpathroot, newPathRoot);
        }

        public string Jid
        {
            get { return (string)GetValue(JidProperty); }
            set { SetValue(JidProperty, value); }
        }

        private static void OnJidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Caps the bubble at 60% of the control width; an 800-pixel control gives a MaxWidth of
        /// 480. Height changes are ignored.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }

        /// <summary>
        /// Builds the bubble from the bound ChatMessage. If the DataContext is not a ChatMessage,
        /// nothing is configured and the XAML defaults remain.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skips all runtime setup in the designer, where IoC and the parent view are not
            // available.
            if (AppService.Core.Execute.InDesignMode)
                return;

            // Must run before the tooltip and any GetLanguageString call below; otherwise those
            // calls would show raw resource keys.
            _baseView = this.GetParentObject<BaseView>();

            WhatsAppDataAnalyer.ChatMessage data = this.DataContext as WhatsAppDataAnalyer.ChatMessage;
            if (data != null)
            {
                // Sets the export button tooltip to "copy" or "export" text; it is called again on
                // every language change.
                this.PART_EXPORT_TIPS_TEXT_Changed(data);

                // Subscribes to language changes so the tooltip is translated again. Only the
                // tooltip is refreshed; the other texts keep the language they were built with.
                _languageSer = IoC.Get<ILanguageService>();
                if (_languageSer != null)
                {
                    _languageSer.LanguageChangedEvent += LanguageChangedEventHandler;
                }

                PART_Content.DataContext = data;
                // Messages from the phone owner align right and all others align left; notice
                // cases below override PART_GD to Center.
                PART_GD.HorizontalAlignment = (data.Is_from_me ? HorizontalAlignment.Right : HorizontalAlignment.Left);
                PART_EXPORT.HorizontalAlignment = (data.Is_from_me ? HorizontalAlignment.Right : HorizontalAlignment.Left);
                if (data.Is_from_me)
                {
                    PART_Name.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PART_Name.Visibility = Visibility.Visible;
                    // Without a stored sender name, the label comes from Util.SendId2Name applied
                    // to the sender id.
                    if (string.IsNullOrEmpty(data.Send_name))
                    {
                        PART_Name.Text = Util.SendId2Name(data.Send_id);
                    }
                    else
                    {
                        PART_Name.Text = data.Send_name;
                    }
                }

                // PART_VB is shown for every status except read; this method never hides it again.
                if (data.Send_status != (WhatsAppDataAnalyer.ChatMsgSendStatus)MsgSendStatus.MSG_STATUS_READ)
                {
                    PART_VB.Visibility = Visibility.Visible;
                }

                // A parseable date is shown as "yyyy/MM/dd HH:mm:ss" using the current culture's
                // parse rules; an unparseable string is shown unchanged.
                DateTime time = new DateTime();
                if (DateTime.TryParse(data.Send_date, out time))
                {
                    PART_Time.Text = time.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    PART_Time.Text = data.Send_date;
                }

                // Same red colouring as OnIsDeletedPropertyChanged, here taken from the message
                // data and not from the bound property.
                if (data.Deleted == "deleted")
                {
                    this.Foreground = new SolidColorBrush(Colors.Red);
                }

                // Picks the DataTemplate and content for each message type. Types with no case,
                // and MSG_TYPE_UNKNOWN or MSG_TYPE_GIF_OR_VIDEO, keep the XAML default template.
                switch (data.Type)
                {
                    case ChatMsgType.MSG_TYPE_UNKNOWN:
                        break;
                    case ChatMsgType.MSG_TYPE_TEXT:
                        // A text message with empty content hides the whole control, not just the
                        // content area.
                        if (string.IsNullOrEmpty(data.Content))
                        {
                            this.Visibility = Visibility.Collapsed;
                            break;
                        }
                        // Removes only trailing newline characters: "hi\n\n" becomes "hi". Leading
                        // newlines and trailing spaces stay.
                        PART_Content.Content = data.Content.TrimEnd("\n".ToArray());//去掉text尾部的回车
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Text");
                        break;
                    case ChatMsgType.MSG_TYPE_IMAGE:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Pic");
                        break;
                    case ChatMsgType.MSG_TYPE_AUDIO:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Audio");
                        break;
                    case ChatMsgType.MSG_TYPE_VIDEO:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Video");
                        break;
                    case ChatMsgType.MSG_TYPE_ATTACH:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_FileAttach");
                        break;
                    case ChatMsgType.MSG_TYPE_GIF:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Sticker");
                        break;
                    case ChatMsgType.MSG_TYPE_GIF_OR_VIDEO:
                        break;
                    case ChatMsgType.MSG_TYPE_GEO_POSITION:
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_Location");
                        break;
                    // Content holds one or more vCards; the number parsed decides between the
                    // single-card and multi-card templates.
                    case ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_1:
                        List<ContactInfo> contactInfos1 = Helper.ChatSessionSerializer.GetContactInfos(data.Content);
                        // With three cards, the notice is formatted with the first card's name and
                        // 2, the number of remaining cards.
                        if (contactInfos1.Count > 1)
                        {
                            string mulitCardName = contactInfos1[0].Name;
                            PART_Content.Content = String.Format(GetLanguageString("whatapp_notice_mulit_card"), mulitCardName, contactInfos1.Count - 1);
                            PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_ContactCards");
                            break;
                        }
                        else
                        {
                            // A single card is parsed again with GetContactInfo, and its
                            // TypeString is set to the localized one-card label before the
                            // template shows it.
                            ContactInfo contactInfo1 = Helper.ChatSessionSerializer.GetContactInfo(data.Content);
                            contactInfo1.TypeString = GetLanguageString("whatapp_notice_one_card");
                            PART_Content.Content = contactInfo1;
                            PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_ContactCard");
                            break;
                        }
                    // Always uses the multi-card template, even when one card is parsed,
                    // formatting the first name with Count - 1.
                    case ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_2:
                        List<ContactInfo> contactInfos2 = Helper.ChatSessionSerializer.GetContactInfos(data.Content);
                        string mulitCardName2 = contactInfos2[0].Name;
                        PART_Content.Content = String.Format(GetLanguageString("whatapp_notice_mulit_card"), mulitCardName2, contactInfos2.Count - 1);
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_ContactCards");
                        break;
                    // Notice messages are centred and their text comes from NotifyMsgStrHelper,
                    // which receives the message, the chat Jid and the parent view.
                    case ChatMsgType.MSG_TYPE_GROUP_CHANGE_SUBJECT:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_change_subject");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_NEW_GROUP_MEMBER_JOIN:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    // All these notice types share the "Content_group_left" template; only the
                    // text from NotifyMsgStrHelper tells them apart.
                    case ChatMsgType.MSG_TYPE_YOU_JOIN_GROUP_BY_SOMEONE_OR_YOU_LEAVE_THE_GROUP:
                    case ChatMsgType.MSG_TYPE_GROUP_INVITE_CHAT_LINK:
                    case ChatMsgType.MSG_TYPE_XXX_BIRTHDAY:
                    case ChatMsgType.MSG_TYPE_GROUP_PARTICIPANT_CHANGED_TITLE:
                    case ChatMsgType.MSG_TYPE_YOU_ADD_PARTICIPANT_PHONE_NUMBER:
                    case ChatMsgType.MSG_TYPE_GROUP_CREATOR_CHANGED_MOBILE_NUMBER:
                    case ChatMsgType.MSG_TYPE_GROUP_CHANGE_DESCRIPTION:
                    case ChatMsgType.MSG_TYPE_GROUP_DELAY_SWITCH_INVITE_MODE:
                    case ChatMsgType.MSG_TYPE_YOU_DELETED_THE_GROUP_MEMBER:
                    case ChatMsgType.MSG_TYPE_YOU_DELETED_GROUP_ICON:
                    case ChatMsgType.MSG_TYPE_YOU_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK:
                    case ChatMsgType.MSG_TYPE_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK_WHICH_IS_REVOKED:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_left");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_YOU_CREATE_PERSSION_CHAT_OR_GROUP_CHAT:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_create");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_YOU_ADD_THE_GROUP:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_create");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_YOU_JOIN_THE_GROUP:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_YOU_REVOKE_TO_JOIN_THE_GROUP:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_join");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;

                    // These notice types are not shown at all: the control collapses, and the
                    // sender name and time are hidden with it.
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN1:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN2:
                    case ChatMsgType.MSG_TYPE_GROUP_ADD_PARTICIPANT:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN4:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN5:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN11:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN12:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN17:
                    case ChatMsgType.MSG_TYPE_SEND_LINK:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN21:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN22:
                    case ChatMsgType.MSG_TYPE_NOTICE_UNKNOWN23:
                        this.Visibility = Visibility.Collapsed;
                        break;
                    case ChatMsgType.MSG_TYPE_YOU_CHANGED_PHONE_NUMBER:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_change_phone_number");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_XXX_AND_XXX_LEAVE_THE_GROUP:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_group_xxx_and_xxx_leave");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_GROUP_CHANGE_ICON:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("content_group_change_icon");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_XXX_CHANGED_HIS_PHONE_NUMBER_YOU_HAD_BEEN_IN_A_GROUP_CHAT_WITH_THE_NUMBER_BEFORE:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_contact_phone_number_changed");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;
                    case ChatMsgType.MSG_TYPE_THE_OVERSEA_XXX_ADDED_YOU_MAY_ON_FACEBOOK:
                        PART_GD.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        PART_Content.ContentTemplate = (DataTemplate)this.TryFindResource("Content_contact_facebook_notice");
                        PART_Content.Content = NotifyMsgStrHelper.GetMsgString(data, Jid, this._baseView);
                        break;

                }
            }
        }

        /// <summary>
        /// Turns the foreground red when IsDeleted becomes "deleted". A later change to another
        /// value does not restore the original colour.
        /// </summary>
        private static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                ChatContent sender1 = sender as ChatContent;
                if (args.NewValue.ToString() == "deleted")
                {
                    sender1.Foreground = new SolidColorBrush(Colors.Red);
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
        /// Looks up a localized string through the parent view; before UserControl_Loaded has set
        /// _baseView it returns the key unchanged.
        /// </summary>
        public string GetLanguageString(string key)
        {
            string showValue = key;
            if (_baseView != null)
                showValue = _baseView.GetRDString(key);
            return showValue;
        }


        /// <summary>
        /// Tells a single click from a double click. The first click starts a 500 ms one-shot
        /// timer; a second click within the system double-click interval stops it before it fires.
        /// </summary>
        private void PART_Bg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//playPath双击事件
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                // The timer is kept in element.Tag, so whichever branch runs later can find it;
                // this replaces any earlier Tag value on that element.
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is
                // marshalled to the element's dispatcher before Tag is read and the UI is touched.
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    isPalyClick = false;
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            // Double click: cancelling the pending timer suppresses the "Click" report, then a
            // "DoubleClick" event is sent and the video tip is shown.
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");

                    string tips = this._baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", this._baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
                }
            }
           
        }

        /// <summary>
        /// Exports the message of this bubble. Text is copied to the clipboard; other types send an
        /// analytics event and then go through folder choice, space check, folder creation and the
        /// background export.
        /// </summary>
        private void PART_EXPORT_Click(object sender, RoutedEventArgs e)
        {
            var data = this.DataContext as WhatsAppDataAnalyer.ChatMessage;

            // Text needs no folder or device access, so the click ends after the clipboard copy.
            if (data.Type == ChatMsgType.MSG_TYPE_TEXT)
            {
                Clipboard.SetDataObject(data.Content);

                _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Txt");
            }
            else
            {
                // Reports the type being exported; MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_2 and
                // unlisted types send no event but still export.
                if (data.Type == ChatMsgType.MSG_TYPE_AUDIO)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Voice");
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_VIDEO)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Video");
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_3 || data.Type == ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_1)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Card");
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_ATTACH)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Item");
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_GEO_POSITION)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Location");
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_IMAGE || data.Type == ChatMsgType.MSG_TYPE_GIF)
                {
                    _gAManager.AsynSendGAReport("ExportData", "MessageFileExport", "Image");
                }
                // Suggested folder: drive root of the backup folder, then software name, then a
                // timestamp, then "WhatsApp Messages". The timestamp uses hyphens because colons
                // are not allowed in Windows paths.
                string path = System.IO.Path.Combine(System.IO.Path.GetPathRoot(BackupManager.BackupDbFolder),
                                  BackupManager.SoftwareName,
                                  System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");

                // The WinForms folder picker is used from WPF; the user's choice becomes the
                // parent of a new timestamped subfolder.
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

                dialog.SelectedPath = path;
                var result = System.Windows.Forms.DialogResult.Cancel;
                string backupPath = string.Empty;
                string saveToTargetPath = string.Empty;

                try
                {
                    // Cancel or close ends the export without any message.
                    result = dialog.ShowDialog();

                    if (result != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    backupPath = dialog.SelectedPath;

                    // A second timestamp is taken here, so the created folder can differ from the
                    // one shown in the suggested path.
                    string BackupFolderName = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    saveToTargetPath = System.IO.Path.Combine(backupPath, BackupManager.SoftwareName, BackupFolderName, "WhatsApp Messages");

                    // For a target path of 248 characters or more, the user may continue, which
                    // moves the export to the drive root, or cancel.
                    if (saveToTargetPath.Length >= 248)
                    {
                        var msgBoxresult = YesNoMessageDialogCustom.ShowMessage(
                                   GetLanguageString("whatsapp_scan_export_path_long"), "", GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                        if (msgBoxresult == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // Substring(0, 3) keeps the drive root, such as "D:\", and rebuilds
                            // the same software, timestamp and "WhatsApp Messages" folders under
                            // it.
                            saveToTargetPath = Path.Combine(saveToTargetPath.Substring(0, 3), BackupManager.SoftwareName,
                                     System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), "WhatsApp Messages");
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                catch (System.IO.PathTooLongException)
                {
                    // Choosing continue here only adds a failure notice on the UI thread; both
                    // answers end the export.
                    var msgBoxresult = YesNoMessageDialogCustom.ShowMessage(
                               GetLanguageString("whatsapp_scan_export_path_long"), "", GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    if (msgBoxresult == TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        string tip = string.Empty;
                        MessageBoxImage msgBoxImage = MessageBoxImage.None;
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Exclamation;
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage,null);
                        });
                    }
                    return;
                }
                catch (Exception ex1)
                {
                    // Any other failure while picking the folder is logged, and the export stops
                    // without a message.
                    LogHelper.WriteLog("", "PART_EXPORT_Click Exception===>:" + ex1.ToString());
                    return;
                }

                try
                {
                    // Converts the size text to bytes. String.Trim removes any of the listed
                    // characters from both ends, not the suffix as a unit.
                    string media_size = string.Empty;
                    double media_sizeD = 0;
                    // Example: "1.5MB" trims to "1.5" and gives 1.5 * 1024 * 1024 = 1572864 bytes.
                    if (data.Media_size.Contains("MB"))
                    {
                        media_size = data.Media_size.Trim("MB".ToCharArray());
                        media_sizeD = Convert.ToDouble(media_size) * 1024 * 1024;
                    }
                    else if (data.Media_size.Contains("KB"))
                    {
                        media_size = data.Media_size.Trim("KB".ToCharArray());
                        media_sizeD = Convert.ToDouble(media_size) * 1024;

                    }
                    else if (data.Media_size.Contains("Byte"))
                    {
                        // Example: "512Byte" trims the characters B, y, t, e and leaves "512".
                        // Text with no known unit must parse as a plain number, or the catch below
                        // ends the export.
                        media_size = data.Media_size.Trim("Byte".ToCharArray());
                        media_sizeD = Convert.ToDouble(media_size);
                    }
                    else
                    {
                        media_sizeD = Convert.ToDouble(data.Media_size);
                    }


                    // Free space is read from the drive root of the chosen folder. The fallback
                    // path at 626 uses the same drive. MinFreeDiskSpace must stay free; a root that
                    // is not a drive, such as a network folder, reads 0 free and keeps it as the limit.
                    long homeDiskFreeSpace = DiskHelper.GetHardDiskFreeSpace(Directory.GetDirectoryRoot(backupPath));
                    // Example: with 50 MiB free the limit is 52428800 - 10485760 = 41943040 bytes,
                    // so a 45 MiB file is refused and the user is asked to free space.
                    if (media_sizeD > (homeDiskFreeSpace > 0 ? homeDiskFreeSpace - MinFreeDiskSpace : MinFreeDiskSpace))//需要小于目标盘所剩大小
                    {
                        LogHelper.WriteLog("", "ExportTask===>Export failed , Insufficient target disk space.");

                        // The first character of the chosen path is passed to the message as the
                        // drive letter.
                        string content = string.Format(GetLanguageString("recover_data_title_clean_space"), backupPath.Substring(0, 1));
                        OkMessageDialogCustom.ShowMessage(content, "", GetLanguageString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);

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
                    // Creates the whole timestamped folder chain. A denied path asks the user to
                    // pick another; any other failure ends the export silently.
                    if (!Directory.Exists(saveToTargetPath))
                    {
                        Directory.CreateDirectory(saveToTargetPath);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    OkMessageDialogCustom.ShowMessage(GetLanguageString("recover_data_title_change_path"), "", GetLanguageString("btn_ok"), MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return;
                }
                catch (Exception)
                {

                    return;
                }


                // Sets the progress state before the dialog binds to it, so the dialog opens at
                // 20%.
                DialogExportCount = 1;
                ExportValue = 20;
                // The dialog binds to this control's properties through its DataContext: progress
                // to ExportValue, count to DialogExportCount and stop to StopExportCommand.
                ProgressDialog dialog1 = new ProgressDialog();

                dialog1.DataContext = this;
                dialog1.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                dialog1.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                dialog1.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");
                dialog1.Owner = Application.Current.MainWindow;
                dialog1.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The worker starts before the modal dialog opens; openPath is set right after,
                // before the continuation can read it.
                Task task = ExportTask(saveToTargetPath, data);
                this.openPath = saveToTargetPath;
                // After the worker ends, the UI thread closes the progress dialog and dialogNo if
                // set, and opens the export folder only when adbError equals zero.
                task.ContinueWith(o =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (dialog1 != null)
                        {
                            dialog1.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                            if (Directory.Exists(this.openPath))
                            {
                                if (adbError == 0)
                                    System.Diagnostics.Process.Start(System.IO.Path.Combine(this.openPath));
                            }
                            
                        }
                    });
                });
                // Blocks this handler while the worker runs; the dialog is closed by the
                // continuation above.
                var result1 = dialog1.ShowDialog();
            }

        }

        /// <summary>
        /// Runs ExportFile on a worker thread. Exceptions are swallowed, so the outcome is read
        /// only from adbError, and the finally block always queues a success or failure message on
        /// the UI thread.
        /// </summary>
        public Task ExportTask(string path, WhatsAppDataAnalyer.ChatMessage data)
        {
            return Task.Factory.StartNew(() =>
            {

                try
                {
                    // Set again on the worker in case it changed after the click handler set it.
                    DialogExportCount = 1;

                    ExportFile(path, data);
                    // Reached only when ExportFile returns without throwing; ExportFile catches
                    // its own exceptions, so even a failed export sets progress to 100.
                    ExportValue = 100;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Success or failure is chosen by comparing adbError with zero, the same test
                    // the continuation uses to open the folder.
                    AppService.Core.Execute.OnUIThread(new Action(() =>
                        {
                            string tip = string.Empty;
                            MessageBoxImage msgBoxImage = MessageBoxImage.None;
                            if (adbError == 0)
                            {
                                tip = GetLanguageString("recover_data_title_succeed");
                                msgBoxImage = MessageBoxImage.Information;
                            }
                            else
                            {
                                tip = GetLanguageString("recover_data_title_failed");
                                msgBoxImage = MessageBoxImage.Exclamation;
                            }
                            OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage, Application.Current.MainWindow);
                        })
                        );
                }
            });
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with '_', so "A/B:C"
        /// becomes "A_B_C".
        /// </summary>
        private string ReplaceInvalidFileNameChars(string fileName)
        {
            IList<char> invalidFileNameChars = Path.GetInvalidFileNameChars().ToList();
            foreach (var invalidChar in invalidFileNameChars)
            {
                fileName = fileName.Replace(invalidChar, '_');
            }
            return fileName;
        }


        /// <summary>
        /// Progress dialog closed by the export continuation when it is not null.
        /// </summary>
        WhatsApp.Dialogs.ProgressDialog dialogNo = null;
        /// <summary>
        /// Writes the message's payload into fileDirPath and records the result in adbError. Each
        /// branch handles one group of types; types matched by no branch leave adbError as the
        /// previous export left it.
        /// </summary>
        public void ExportFile(string fileDirPath, WhatsAppDataAnalyer.ChatMessage data)
        {
            try
            {
                bool isExist = false;

                // Images, GIFs and videos are pulled from the device, falling back to the local
                // thumbnail when the pull is not possible.
                if (data.Type == ChatMsgType.MSG_TYPE_IMAGE || data.Type == ChatMsgType.MSG_TYPE_GIF || data.Type == ChatMsgType.MSG_TYPE_VIDEO)
                {
                    DeviceBaseInfo device = ConnectManager.GetInstance().GetCurrentInfo();
                    var service = new AdbService(device);
                    if (service != null)
                    {
                        // Checks the device file first; isExist is filled by reference, and a
                        // non-success result skips straight to the thumbnail fallback.
                        adbError = service.AdbCheckFileExisted(data.Media_path, ref isExist);
                        if (adbError == AdbSdkError.Success)
                        {
                            string newMediaPath = data.Media_path;
                            // If the file is missing under the old root, the same path under the
                            // new root is checked.
                            if (!isExist)
                            {
                                newMediaPath = ChangeToNewMediaPath(newMediaPath);
                                adbError = service.AdbCheckFileExisted(newMediaPath, ref isExist);
                            }

                            if ((adbError == AdbSdkError.Success) && isExist)
                            {
                                // The file is downloaded into the folder under its device file
                                // name.
                                adbError = service.AdbDownloadFileFromDevice(newMediaPath, fileDirPath);

                                if (adbError == AdbSdkError.Success && data.Type == ChatMsgType.MSG_TYPE_GIF)
                                {
                                    string extension = Path.GetExtension(newMediaPath).ToLower();
                                    // A GIF downloaded with an ".enc" extension is moved to the
                                    // same base name with ".jpg", so "x.enc" becomes "x.jpg"; the
                                    // file's bytes are not changed.
                                    if (extension == ".enc")
                                    {
                                        string encryptedPath = Path.Combine(fileDirPath, Path.GetFileName(newMediaPath));
                                        string decryptedImagePath = Path.Combine(fileDirPath, Path.GetFileNameWithoutExtension(newMediaPath) + ".jpg");
                                        File.Move(encryptedPath, decryptedImagePath);
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                            {
                                // LastIndexOf('\\') keeps the leading backslash, so "C:\out" plus
                                // "\t.jpg" gives "C:\out\t.jpg"; the copy overwrites an existing
                                // file.
                                int index = data.Thumb_path.LastIndexOf('\\');
                                fileDirPath += data.Thumb_path.Substring(index);
                                File.Copy(data.Thumb_path, fileDirPath, true);
                                adbError = AdbSdkError.Success;

                            }
                            else
                            {
                                adbError = AdbSdkError.Fail;
                            }
                        }

                        // Also covers a failed first existence check or a failed download. When
                        // the thumbnail was already copied above, adbError is Success and this
                        // step does not run.
                        if (adbError != AdbSdkError.Success)
                        {
                            if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                            {
                                int index = data.Thumb_path.LastIndexOf('\\');
                                fileDirPath += data.Thumb_path.Substring(index);
                                File.Copy(data.Thumb_path, fileDirPath, true);
                                adbError = AdbSdkError.Success;
                            }
                        }
                    }
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_AUDIO || data.Type == ChatMsgType.MSG_TYPE_ATTACH)
                {
                    // Audio and attachments have no thumbnail fallback; they export only when the
                    // device file can be pulled.
                    DeviceBaseInfo device = ConnectManager.GetInstance().GetCurrentInfo();
                    var service = new AdbService(device);
                    if (service != null)
                    {
                        adbError = service.AdbCheckFileExisted(data.Media_path, ref isExist);
                        if (adbError == AdbSdkError.Success)
                        {
                            string newMediaPath = data.Media_path;
                            if (!isExist)
                            {
                                newMediaPath = ChangeToNewMediaPath(newMediaPath);
                                adbError = service.AdbCheckFileExisted(newMediaPath, ref isExist);
                            }

                            if ((adbError == AdbSdkError.Success) && isExist)
                            {   
                                string path= string.Empty;
                                // The local name is the last segment of the original Media_path;
                                // it matches the rewritten path, because only the root is
                                // replaced.
                                int index = data.Media_path.LastIndexOf("/") + 1;
                                string name = data.Media_path.Substring(index);
                                path= Path.Combine(fileDirPath, name);
                                // The timeout is 60000 ms, which is 60 seconds. For audio and
                                // attachments, the pull counts as failed when no local file
                                // results from it.
                                service.AdbPullFileWithTimeOut(newMediaPath, path, 60000);
                                // The pull's own return value is not stored, so a missing local
                                // file is what marks the export as failed; otherwise adbError
                                // keeps the Success from the existence check.
                                if (!File.Exists(path))
                                {
                                    adbError = AdbSdkError.Fail;
                                }
                            }
                            else
                            {
                                adbError = AdbSdkError.Fail;
                            }
                        }
                    }



                }
                else if (data.Type == ChatMsgType.MSG_TYPE_GEO_POSITION)
                {
                    // A location exports only its local thumbnail image. Without one, adbError is
                    // left as it was.
                    if (!string.IsNullOrEmpty(data.Thumb_path) && File.Exists(data.Thumb_path))
                    {
                        int index = data.Thumb_path.LastIndexOf('\\');
                        fileDirPath += data.Thumb_path.Substring(index);
                        File.Copy(data.Thumb_path, fileDirPath, true);
                        adbError = AdbSdkError.Success;
                    }
                }
                else if (data.Type == ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_1)
                {
                    try
                    {
                        // Parses the vCard only to get its formatted name; the file written is the
                        // original content, unchanged.
                        VCard vCard = new VCard();
                        using (TextReader txtReader = new StringReader(data.Content))
                        {
                            VCardReader.VCardReader vCardReader = new VCardReader.VCardReader();
                            vCardReader.ReadInto(vCard, txtReader);
                        }

                        // Invalid characters in the name are replaced, so the name can be used as
                        // a file name.
                        string name = ReplaceInvalidFileNameChars(vCard.FormattedName);
                        string path = System.IO.Path.Combine(fileDirPath, name + ".vcf");

                        // FileMode.Create overwrites an existing file of the same name.
                        FileStream file = new FileStream(path, FileMode.Create);
                        StreamWriter writer = new StreamWriter(file);
                        writer.Write(data.Content);
                        writer.Flush();

                        writer.Close();
                        file.Close();
                        adbError = AdbSdkError.Success;
                    }
                    catch (Exception ex)
                    {
                        log4net.ILog Logger1 = log4net.LogManager.GetLogger("");
                        Logger1.Warn("export CONTACT_CARD Exception", ex);

                        adbError = AdbSdkError.Fail;
                        return;
                    }


                }
                else if (data.Type == ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_2)
                {
                    try
                    {
                        // Splits the text into single cards on "END:VCARD\n"; each piece then
                        // lacks its terminator.
                        string[] separatingStrings = { "END:VCARD\n" };
                        string[] words = data.Content.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);



                        for (int i=0;i< words.Length;i++)
                        {
                            VCard vCard = new VCard();

                            using (TextReader txtReader = new StringReader(words[i]))
                            {
                                VCardReader.VCardReader vCardReader = new VCardReader.VCardReader();

                                vCardReader.ReadInto(vCard, txtReader);
                            }

                            string name = ReplaceInvalidFileNameChars(vCard.FormattedName);

                            string path = System.IO.Path.Combine(fileDirPath, name + ".vcf");


                            // Adds the terminator back, without the newline, so each written .vcf
                            // is a complete card.
                            string contentC = words[i] + "END:VCARD";


                            // Two cards with the same formatted name map to the same path, and the
                            // later one overwrites the earlier.
                            FileStream file = new FileStream(path, FileMode.Create);
                            StreamWriter writer = new StreamWriter(file);
                            writer.Write(contentC);
                            writer.Flush();
                            writer.Close();
                            file.Close();

                        }

                        adbError = AdbSdkError.Success;
                    }
                    catch (Exception)
                    {
                        adbError = AdbSdkError.Fail;
                        return;
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception not handled by a branch above is logged and marks the export as
                // failed.
                log4net.ILog Logger1 = log4net.LogManager.GetLogger("");
                Logger1.Error("whatsapp ExportFile Exception", ex);
                adbError = AdbSdkError.Fail;
            }
        }

        /// <summary>
        /// Sets the play flag and shows the localized tip about the video; nothing is played.
        /// </summary>
        private void PART_play_Click(object sender, RoutedEventArgs e)
        {
            isPalyClick = true;

            string tips = this._baseView.GetRDString("scaning_data_show_double_clicked_video");
            OkMessageDialogCustom.ShowMessage(tips, "", this._baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
        }
        /// <summary>
        /// 鼠标悬浮的时候添加提示文本
        /// </summary>
        /// <param name="data"></param>
        private void PART_EXPORT_TIPS_TEXT_Changed(WhatsAppDataAnalyer.ChatMessage data)
        {
            // A null message leaves the tooltip text unchanged.
            if (data != null)
            {

                if (data.Type == ChatMsgType.MSG_TYPE_TEXT)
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

        //语言刷新
        public void LanguageChangedEventHandler(object sender, AppService.Component.LanguageChangedEventArgs args)
        {
            // Rebuilds the export tooltip in the new language from the current DataContext.
            WhatsAppDataAnalyer.ChatMessage data = this.DataContext as WhatsAppDataAnalyer.ChatMessage;
            this.PART_EXPORT_TIPS_TEXT_Changed(data);

        }

        /// <summary>
        /// Language service resolved in UserControl_Loaded; LanguageChangedEventHandler is attached
        /// to its event there.
        /// </summary>
        private ILanguageService _languageSer = null;

        /// <summary>
        /// Current export tooltip text, written by PART_EXPORT_TIPS_TEXT_Changed.
        /// </summary>
        private string exportBtnTips;

        #region  [IOS图片界面---设置双击、单击事件]
        /// <summary>
        /// Same timer scheme as the video handler, with a 500 ms window; it only sends "Click" or
        /// "DoubleClick" analytics for photos.
        /// </summary>
        private void PART_Bg_Photo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "PhotoWAMClick", "DoubleClick");
                }
            }
        }
        #endregion

        #region  [IOS语音界面---设置双击、单击事件]
        /// <summary>
        /// Timer-based click separation for audio bubbles; it only reports analytics.
        /// </summary>
        private void PART_Bg_Audio_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AudioWAMClick", "DoubleClick");
                }
            }
        }
        #endregion

        #region  [IOS附件界面---设置双击、单击事件]
        /// <summary>
        /// Timer-based click separation for attachment bubbles; it only reports analytics.
        /// </summary>
        private void PART_Bg_Attchements_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "AttchementsWAMClick", "DoubleClick");
                }
            }
        }
        #endregion

        #region  [IOS联系人界面---设置双击、单击事件]
        /// <summary>
        /// Timer-based click separation for contact bubbles; it only reports analytics.
        /// </summary>
        private void PART_Bg_Contact_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "Click");
                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "ContactWAMClick", "DoubleClick");
                }
            }
        }
        #endregion

        #region  [IOS视频界面---设置双击、单击事件]
        /// <summary>
        /// Video variant: both a single click, after the 500 ms wait, and a double click show the
        /// same video tip dialog, and each sends its analytics event.
        /// </summary>
        private void PART_Bg_Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.ClickCount == 1)
            {
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;
                // The tip is shown inside the dispatcher callback, because Elapsed runs off the UI
                // thread.
                timer.Elapsed += (o, ex) => element.Dispatcher.Invoke(new Action(() =>
                {
                    var t = (System.Timers.Timer)element.Tag;
                    t.Stop();
                    t.Dispose();
                    isPalyClick = false;
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "Click");

                    string tips = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);

                }));
                timer.Start();
                element.Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                var timer = element.Tag as System.Timers.Timer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    _gAManager.AsynSendGAReport("WhatsAppMessageFiles", "VideoWAMClick", "DoubleClick");
                    string tips = _baseView.GetRDString("scaning_data_show_double_clicked_video");
                    OkMessageDialogCustom.ShowMessage(tips, "", _baseView.GetRDString("btn_ok"), MessageBoxImage.Exclamation);
                }
            }
        }
        #endregion

        #region UI line
        private void Tb_readMore_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the full-text dialog modally over the main window, sharing this message as its
        /// DataContext and passing Key as its Tag.
        /// </summary>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            LongTextDetailDialog dialog1 = new LongTextDetailDialog();
            dialog1.DataContext = this.DataContext;
            dialog1.Tag = Key;
            dialog1.Owner = Application.Current.MainWindow;
            dialog1.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialog1.ShowDialog();
        }

        /// <summary>
        /// Sets the text block's line height from font metrics and caps it at 12 lines.
        /// Tb_content_Loaded then uses 11 lines as its threshold for long text.
        /// </summary>
        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            var tb = (sender as HighlightTextBlock);
            if (tb != null)
            {
                System.Drawing.FontFamily fontF = new System.Drawing.FontFamily(tb.FontFamily.ToString());
                // Convert.ToInt64 rounds the WPF font size to the nearest integer, rounding halves
                // to even, and the System.Drawing font is built in pixels.
                Font newFont = new Font(fontF, Convert.ToInt64(tb.FontSize), System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
                int hc = fontF.GetCellAscent(System.Drawing.FontStyle.Regular);
                // Pixel ascent = size * cell ascent / em height. For example, a 14-pixel font with
                // an ascent of 1854 of 2048 em units gives about 12.67.
                float high = newFont.Size * hc / fontF.GetEmHeight(System.Drawing.FontStyle.Regular);
                // Adds 8 pixels to the floored ascent: 12 + 8 = 20, which makes MaxHeight 240.
                tb.LineHeight = Math.Floor(high) + 8;
                tb.MaxHeight = tb.LineHeight * 12;
            }
        }

        /// <summary>
        /// Flags the text as long when its rendered height reaches 11 lines; MaxHeight caps it at
        /// 12 lines.
        /// </summary>
        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            var tb = (sender as HighlightTextBlock);
            if (tb.ActualHeight >= tb.LineHeight * 11)
            {
                tb.IsLongText = true;
            }
        }

        /// <summary>
        /// Estimates the row height before a bubble is built: a base of 10 plus a fixed height for
        /// each type, so an image gives 110.
        /// </summary>
        public static double GetDesiredHeight(WhatsAppDataAnalyer.ChatMessage msg)
        {
            double height = 10;
            switch (msg.Type)
            {
                // Text leaves the switch and gets the 200 fallback, as do all types not listed.
                case ChatMsgType.MSG_TYPE_TEXT:
                    break;
                case ChatMsgType.MSG_TYPE_IMAGE:
                    return height + 100;
                case ChatMsgType.MSG_TYPE_AUDIO:
                    return height + 32;
                case ChatMsgType.MSG_TYPE_VIDEO:
                    return height + 120;
                case ChatMsgType.MSG_TYPE_ATTACH:
                    return height + 66;
                case ChatMsgType.MSG_TYPE_GIF:
                    return height + 100;
                case ChatMsgType.MSG_TYPE_GEO_POSITION:
                    return height + 164;
                case ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_1:
                case ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_2:
                case ChatMsgType.MSG_TYPE_CONTACT_CARD_OR_LEGACY_VCARD_3:
                    return height + 82;
                case ChatMsgType.MSG_TYPE_GROUP_CHANGE_SUBJECT:
                case ChatMsgType.MSG_TYPE_NEW_GROUP_MEMBER_JOIN:
                case ChatMsgType.MSG_TYPE_YOU_JOIN_GROUP_BY_SOMEONE_OR_YOU_LEAVE_THE_GROUP:
                case ChatMsgType.MSG_TYPE_GROUP_INVITE_CHAT_LINK:
                case ChatMsgType.MSG_TYPE_XXX_BIRTHDAY:
                case ChatMsgType.MSG_TYPE_GROUP_PARTICIPANT_CHANGED_TITLE:
                case ChatMsgType.MSG_TYPE_YOU_ADD_PARTICIPANT_PHONE_NUMBER:
                case ChatMsgType.MSG_TYPE_GROUP_CREATOR_CHANGED_MOBILE_NUMBER:
                case ChatMsgType.MSG_TYPE_GROUP_CHANGE_DESCRIPTION:
                case ChatMsgType.MSG_TYPE_GROUP_DELAY_SWITCH_INVITE_MODE:
                case ChatMsgType.MSG_TYPE_YOU_DELETED_THE_GROUP_MEMBER:
                case ChatMsgType.MSG_TYPE_YOU_DELETED_GROUP_ICON:
                case ChatMsgType.MSG_TYPE_YOU_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK:
                case ChatMsgType.MSG_TYPE_REQUEST_TO_JOIN_GROUP_VIA_INVITE_LINK_WHICH_IS_REVOKED:
                case ChatMsgType.MSG_TYPE_YOU_CREATE_PERSSION_CHAT_OR_GROUP_CHAT:
                case ChatMsgType.MSG_TYPE_YOU_ADD_THE_GROUP:
                case ChatMsgType.MSG_TYPE_YOU_JOIN_THE_GROUP:
                case ChatMsgType.MSG_TYPE_YOU_REVOKE_TO_JOIN_THE_GROUP:
                case ChatMsgType.MSG_TYPE_XXX_AND_XXX_LEAVE_THE_GROUP:
                case ChatMsgType.MSG_TYPE_GROUP_CHANGE_ICON:
                    return height + 24;



            }
            return 200;
        }
        #endregion
    }
}
