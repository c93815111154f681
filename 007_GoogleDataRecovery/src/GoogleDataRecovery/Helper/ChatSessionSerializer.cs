/*
 * Turns lists of recovered chat sessions into static HTML pages. ChatSessionToHtml writes every
 * session into one file. ItemSessionToHtml writes one file per session, and splits a session above
 * 50,000 messages into chat1.html, chat2.html and so on inside a folder of its own. Both build a
 * Document tree of DivElement and Element nodes, turn each message into a SessionBox whose content
 * depends on the message type, and write the rendered tree as UTF-8. ItemSessionToHtml resets the
 * static counters and the isbreak flag, then drives ItemSessionLessThan5w, which reports progress
 * from those counters and gets file names from GetFileName and GenerateFileName. Contact cards are
 * read with VCardReader through GetContactInfo and GetContactInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WhatsAppDataAnalyer;
using System.IO;
using GoogleDataRecovery.Manager;
using VCardReader;
using System.Globalization;
using GoogleDataRecovery.Views;
using System.Windows;
using TS.UI.Presentations;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TS.Common.Helper;
using ChatSessionSerializer;
using LogHelper = WhatsApp.Helper.LogHelper;
using DispatcherHelper = DeleteDataRecover.Helper.DispatcherHelper;
using BaseView = GoogleDataRecovery.Views.BaseView;

namespace GoogleDataRecovery.Helper
{
    /// <summary>
    /// All members are static, so the counters, isbreak, _baseView and MyJid are shared by every
    /// call. ItemSessionToHtml resets the counters and isbreak when it starts. _baseView is set
    /// once and then kept, and MyJid keeps whatever a caller last assigned.
    /// </summary>
    public class ChatSessionSerializer
    {
        /// <summary>
        /// Total number of messages over all sessions of the current ItemSessionToHtml call. It is
        /// summed before any page is built and is the divisor of the progress percentage.
        /// </summary>
        private static int messageCount = 0;
        /// <summary>
        /// Running count of messages visited in the current ItemSessionToHtml call. It is raised
        /// before a text message with null content is skipped, so skipped messages still count
        /// toward progress.
        /// </summary>
        private static int indexProgress = 0;
        /// <summary>
        /// Evaluated once, when the type is first used, as the folder "Android_WhatsApp" under the
        /// path DiskHelper.GetHardDiskLargestFreeSpace(false) returns. An exception thrown there
        /// would surface as a TypeInitializationException on any use of this class.
        /// </summary>
        public static string BackupDbFolder = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(false), "Android_WhatsApp");


        /// <summary>
        /// View that ItemSessionToHtml looks up on its first call and passes to
        /// NotifyMsgStrHelper.GetMsgString for notice messages. ChatSessionToHtml passes it as it
        /// is, which is null until ItemSessionToHtml has run.
        /// </summary>
        private static BaseView _baseView = null;
        /// <summary>
        /// Account id handed to NotifyMsgStrHelper.GetMsgString when notice texts are built. It
        /// stays empty until a caller assigns it, so it has to be set before an export that
        /// contains such notices.
        /// </summary>
        public static string MyJid = string.Empty;
        /// <summary>
        /// Writes all sessions of data into the single file fileName, each session as a block with
        /// a "To:" heading followed by its messages in date order. Unlike ItemSessionToHtml it
        /// reports no progress, does not mark deleted messages, shows Send_date as stored and
        /// leaves the h3 subtitle empty. The stop flag is read through the reference, so a caller
        /// that sets its variable ends the loops, and the part built so far is still written.
        /// </summary>
        public static void ChatSessionToHtml(string fileName, List<Chatsession> data, string title, ref bool stop)
        {
            // With null data no document is built and no file is created or touched.
            if (data != null)
            {
                // The tree is body > div#main > (title div with h1 and h3, then div#chat with one
                // block per session). doc.ToString() renders it at the end.
                Document doc = new Document();
                Body body = new Body();
                doc.HtmlBody = body;
                DivElement divElem = new DivElement();
                divElem.SetId("main");
                DivElement divelem_title = new DivElement();


                Element element = new Element("h1");
                element.Content = title;
                element.SetStyle("text-align: center;vertical-align: middle;");
                Element element_title1 = new Element("h3");
                // The subtitle stays empty here, while ItemSessionLessThan5w fills it from the
                // Localization function.
                element_title1.Content = "";
                element_title1.SetStyle("text-align: center;vertical-align: middle;");
                divelem_title.AddElement(element);
                divelem_title.AddElement(element_title1);
                divElem.AddElement(divelem_title);
                //遍历会话
                DivElement div_sessions = new DivElement();
                div_sessions.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                div_sessions.SetId("chat");
                // Sessions keep the order of the list; only the messages inside a session are
                // sorted.
                foreach (var item in data)
                {
                    // Stopping between sessions leaves out the remaining sessions, but the file
                    // below is still written with what was gathered so far.
                    if (stop)
                        break;
                    DivElement div_SessionsTitle = new DivElement();
                    div_SessionsTitle.SetId("div_SessionsTitle");
                    Element element_title = new Element("h4");


                    StringBuilder sb = new StringBuilder();
                    // Group sessions are titled with their member list. Any other type uses the
                    // subject, or, when the subject is empty, the name SendId2Name gives for the
                    // session Jid.
                    if (item.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP || item.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP_CHAT)
                    {
                        if (item.ChatMembers != null)
                        {
                            item.ChatMembers.ForEach(q =>
                            {
                                // The name from ChatUserManager is only the fallback; a non-empty
                                // MemberName replaces it.
                                string user = ChatUserManager.GetInstance().GetUser(q.Jid);
                                if (!string.IsNullOrEmpty(q.MemberName))
                                {
                                    user = q.MemberName;
                                }
                                sb.Append(user);
                                sb.Append(", ");
                            });
                            // Drops the ", " left after the last member, so "Ann, Bob, " becomes
                            // "Ann, Bob". With no members the builder stays empty and the heading
                            // reads just "To: ".
                            if (sb.Length >= 2)
                                sb.Remove(sb.Length - 2, 2);
                        }
                    }
                    else
                    {
                        string userName = item.Subject;
                        if (string.IsNullOrEmpty(item.Subject))
                        {
                            userName = ChatUserManager.SendId2Name(item.Jid);
                        }
                        sb.Append(userName);
                    }
                    // For a one-to-one session with the subject "Ann" the heading is "To: Ann".
                    element_title.Content = "To: " + sb.ToString();
                    element_title.SetStyle("text-align: left");
                    div_SessionsTitle.AddElement(element_title);

                    DivElement div_sessions_item = new DivElement();
                    // Each session gets its own block with a top margin and a grey bottom border.
                    // It holds the heading first and then one box per message.
                    div_sessions_item.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                    div_sessions_item.AddElement(div_SessionsTitle);
                    if (item.ChatMessages != null)
                    {
                        // Sorts on DateTime.Parse with en-US rules. A Send_date that does
                        // not parse throws here, outside any per-message catch, and aborts the
                        // whole export.
                        foreach (var msgItem in item.ChatMessages.OrderBy(p => DateTime.Parse(p.Send_date, CultureInfo.CreateSpecificCulture("en-US"))))
                        {
                            if (stop)
                                break;
                            // Text messages without content are dropped entirely; no box is added
                            // for them.
                            if (msgItem.Type == ChatMsgType.ANDROID_MSG_CONTENT_TEXT && msgItem.Content == null)
                            {
                                continue;
                            }
                            SessionBox sb_box = new SessionBox();
                            // The stored Send_date string is shown unchanged here, while
                            // ItemSessionLessThan5w rewrites it into a fixed format.
                            sb_box.SessionTime = msgItem.Send_date;

                            // An empty Send_name falls back to the name SendId2Name derives from
                            // Send_id.
                            if (string.IsNullOrEmpty(msgItem.Send_name))
                            {
                                sb_box.Sender = ChatUserManager.SendId2Name(msgItem.Send_id);
                            }
                            else
                            {
                                sb_box.Sender = msgItem.Send_name;
                            }

                            sb_box.FromMe = msgItem.Is_from_me;
                            // Each case wraps its work in try/catch and only logs a failure, so a
                            // bad message leaves its box without content and the export goes on. A
                            // type with no case here also gets a box with no content, which is
                            // still appended below.
                            switch (msgItem.Type)
                            {
                                case ChatMsgType.ANDROID_MSG_CONTENT_TEXT:
                                    try
                                    {
                                        TextSession text = new TextSession();
                                        text.Text = msgItem.Content;
                                        sb_box.Content = text;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + ex.Message);
                                    }
                                    break;
                                // ImageSession receives the thumbnail path as it is; a missing or
                                // null path is left to ImageSession to handle.
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC:
                                    try {
                                        ImageSession pic = new ImageSession(msgItem.Thumb_path);
                                        sb_box.Content = pic;
                                    }
                                    catch (Exception ex) {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>"+ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_STICKER:
                                    try
                                    {
                                        ImageSession sticker = null;
                                        // File.Exists returns false for a null or empty path, so
                                        // such stickers also fall back to defaultSticker.webp
                                        // under config\icons in the application base directory.
                                        if (File.Exists(msgItem.Thumb_path))
                                        {
                                            sticker = new ImageSession(msgItem.Thumb_path);
                                        }
                                        else
                                        {
                                            sticker = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                        }
                                        sb_box.Content = sticker;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_AUDIO:
                                    try
                                    {
                                        // "left" for received and "right" for sent messages is
                                        // passed to the session class as a CSS class name.
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // The second argument is passed as null; only the duration
                                        // and the side are given.
                                        AudioSession audio = new AudioSession(msgItem.Media_Duration, null, cssclassName);
                                        sb_box.Content = audio;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // Without Media_size no VideoSession is made, and the box
                                        // keeps no content.
                                        if (msgItem.Media_size != null)
                                        {
                                            VideoSession video = new VideoSession(msgItem.Media_name.TSGetFileName(), msgItem.Media_size.ToString(), cssclassName);
                                            sb_box.Content = video;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FILE_ATTACH:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // Same rule as for video: a file attachment without
                                        // Media_size adds a box with no content.
                                        if (msgItem.Media_size != null)
                                        {
                                            FileSession files = new FileSession(msgItem.Media_name.TSGetFileName(), msgItem.Media_size.ToString(), cssclassName);
                                            sb_box.Content = files;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>" + ex.Message);
                                    }
                                    break;

                                case ChatMsgType.ANDROID_MSG_CONTENT_LOCATION:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // Location boxes take the stored Content text and the
                                        // thumbnail path together with the side class.
                                        LocationSession location = new LocationSession(msgItem.Content, msgItem.Thumb_path, cssclassName);
                                        sb_box.Content = location;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }


                                        ContactInfo contact = new ContactInfo();


                                        VCard vcard = new VCard();
                                        // The vCard text is parsed inline. A null Content makes
                                        // the StringReader constructor throw
                                        // ArgumentNullException, which the catch below logs.
                                        using (TextReader tr = new StringReader(msgItem.Content))
                                        {
                                            VCardReader.VCardReader reader = new VCardReader.VCardReader();
                                            reader.ReadInto(vcard, tr);
                                        }

                                        contact.Name = vcard.FormattedName;
                                        // Only the first phone number becomes the description; a
                                        // card without phones leaves Description unset.
                                        if ((vcard.Phones).Count > 0)
                                        {
                                            contact.Description = (vcard.Phones)[0].FullNumber;
                                        }

                                        // TypeString is not assigned here, so it carries whatever
                                        // value ContactInfo starts with.
                                        VCardSession vcardSession = new VCardSession(contact.Name, contact.Description, cssclassName, contact.TypeString);
                                        sb_box.Content = vcardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD_AND_NUM:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }


                                        ContactInfo contact = new ContactInfo();


                                        VCard vcard = new VCard();
                                        // Same steps as the single contact card case above, with
                                        // the whole Content handed to one ReadInto call.
                                        using (TextReader tr = new StringReader(msgItem.Content))
                                        {
                                            VCardReader.VCardReader reader = new VCardReader.VCardReader();
                                            reader.ReadInto(vcard, tr);
                                        }

                                        contact.Name = vcard.FormattedName;
                                        if ((vcard.Phones).Count > 0)
                                        {
                                            contact.Description = (vcard.Phones)[0].FullNumber;
                                        }

                                        VCardSession vcardSession = new VCardSession(contact.Name, contact.Description, cssclassName, contact.TypeString);
                                        sb_box.Content = vcardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD_AND_NUM===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_INSTANT_VIDEO:
                                    try
                                    {
                                        // The notice shows the enum member name itself as its
                                        // text, not a translated string.
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                        sb_box.Content = text;
                                        // FromMe is true or false for ordinary messages, but is
                                        // set to null for every notice kind.
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        // Call notices show the stored Content text instead of a
                                        // fixed name.
                                        text.Text = msgItem.Content;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VOICE_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        // Here the content is attached before its text is set;
                                        // both refer to the same NotifySession object, so the
                                        // order does not change the result.
                                        text.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC_AND_TEXT:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_COUPONS_CARD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_EMOJI:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SMALL_APP:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        // Group join notices also take their text from Content.
                                        text.Text = msgItem.Content;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SELF_ADD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        sb_box.Content = text;
                                        text.Text = msgItem.Content;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                // These group, nickname and money events share one path:
                                // NotifyMsgStrHelper.GetMsgString builds the text from the
                                // message, MyJid and _baseView.
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_REMOVE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MEMBER_ADD:
                                case ChatMsgType.ANDROID_MSG_CONTENT_NICKNAME_EDIT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_EXIT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECIVE_DETAIL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_TRANSFER_MONEY_ACCEPT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_UNFINISH:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_NEW_RED_PACKET:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_TIMEOUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_DENOUNCE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EDIT_NICKNAME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECEIVING:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECEIVED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET_SOLD_OUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_RECEIVING:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_RECEIVED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_MONEY_TRANSFER_ACCEPT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE_POST:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_SEND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE2:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_USER_ADD:
                                    try
                                    {
                                        string text_msg = NotifyMsgStrHelper.GetMsgString(msgItem, MyJid,_baseView);
                                        NotifySession text = new NotifySession();
                                        text.Text = text_msg;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Failures of any of these cases are logged under the same
                                        // prefix, so the log does not tell which type failed.
                                        LogHelper.WriteLog("", "ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>" + ex.Message, ex);
                                    }
                                    break;
                            }
                            // The box is added even when its case failed or set no content.
                            div_sessions_item.AddElement(sb_box.GetElement());
                        }
                    }
                    div_sessions.AddElement(div_sessions_item);
                }
                divElem.AddElement(div_sessions);
                body.AddElement(divElem);
                // FileMode.Create makes a new file or truncates an existing one, so an earlier
                // export with the same name is replaced.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    // Encoding.UTF8.GetBytes emits no byte order mark, so the file starts directly
                    // with the markup.
                    byte[] data1 = Encoding.UTF8.GetBytes(doc.ToString());
                    fs.Write(data1, 0, data1.Length);
                    fs.Flush();
                }
            }
        }
        /// <summary>
        /// Set once a DirectoryNotFoundException occurs during ItemSessionToHtml;
        /// ItemSessionLessThan5w then returns at the next message without writing its page. It is
        /// reset to false only at the start of an ItemSessionToHtml call with non-null data.
        /// </summary>
        private static bool isbreak = false;
        /// <summary>
        /// Number of sessions finished so far in the current ItemSessionToHtml call. This is the
        /// value ProgressCountAction receives.
        /// </summary>
        private static int exportCount = 0;
        /// <summary>
        /// ItemSessionToHtml
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<Chatsession> data, string title, ref bool stop, Func<string, string> Localization, object objView, Action<double> ProgressAction = null, Action<int> ProgressCountAction= null)
        {
            // Writes one HTML file per session into targetFolder, or a folder of chatN.html pages
            // for a session above 50,000 messages. It reports a percentage through ProgressAction
            // and a session count through ProgressCountAction. The first call looks up the parent
            // BaseView of objView on the UI thread. The cast requires objView to be a
            // WhatsAppDataShowView, and once _baseView is set, later calls skip this step.
            if (_baseView == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    _baseView = ((WhatsAppDataShowView)objView).GetParentObject<BaseView>();
                });
                // The lookup is handed to the dispatcher, and the method waits 500 ms before going
                // on. If the lookup has not run by then, _baseView is still null for this export.
                Thread.Sleep(500);
            }

            //每个html页面最多加载5万条消息，超过这个数量按会话生成文件夹，文件夹内的文件命名chat1.html,chat2.html,chatn.html
            int max_msg_count = 50000;//50000条
            // The counters are reset even when data is null, so a null list ends with zeros and no
            // call to ProgressAction.
            indexProgress = 0;
            exportCount = 0;
            messageCount = 0;
            if (data != null)
            {
                isbreak = false;
                // Every session needs a non-null ChatMessages list, because its Count is read
                // here, outside the try below, and again when the branch is chosen.
                foreach (var item in data)
                {
                    // The total is summed in full before the first page is built, so the
                    // percentage in ItemSessionLessThan5w has a fixed divisor for the whole call.
                    messageCount += item.ChatMessages.Count;
                }

                try
                {
                    // The session loop does not check stop itself. Each remaining session still
                    // calls ItemSessionLessThan5w, whose message loop then ends at once and writes
                    // a page with only the title and heading.
                    foreach (var item in data)
                    {
                        //如果没有超过5万条
                        if (!(item.ChatMessages.Count > max_msg_count))
                        {
                            // A session of up to 50,000 messages, with exactly 50,000 included,
                            // goes to one file. Its name comes from GetFileName, because fileName
                            // is passed empty.
                            ItemSessionLessThan5w(targetFolder, item, title, ref stop, Localization, string.Empty, ProgressAction, ProgressCountAction);
                        }
                        //如果超过5万条
                        else {

                            #region 如果超过5万条

                            // folderIndex numbers the pages from 1, and pageMsgIndex is the index
                            // of the first message of the next page.
                            int folderIndex = 0;
                            int pageMsgIndex = 0;
                            //根据会话创建文件夹
                            string folder = GetFileName(item, targetFolder);
                            // The folder takes the whole name GetFileName builds, ".html" ending
                            // included, so pages land at paths such as
                            // targetFolder\Ann.html\chat1.html. GetFileName also avoids names of
                            // existing folders, so a second export gets a fresh folder name such
                            // as Ann(1).html.
                            if (!Directory.Exists(folder))
                            {
                                Directory.CreateDirectory(folder);
                            }
                            // Trace for 120,000 messages: the first branch writes messages 0 to
                            // 49,999 and then 50,000 to 99,999. pageMsgIndex is then 100,000, the
                            // sum 150,000 exceeds the count, and the last 20,000 go to chat3.html
                            // before the loop ends.
                            while (true)
                            {
                                folderIndex += 1;
                                // Each page gets a new Chatsession with the same header fields, so
                                // its heading matches the full session. Fields that are not copied
                                // keep their defaults.
                                Chatsession item_new = new Chatsession();
                                item_new.ChatMembers = item.ChatMembers;
                                item_new.Deleted = item.Deleted;
                                item_new.Jid = item.Jid;
                                item_new.ProfileImagePath = item.ProfileImagePath;
                                item_new.SessionType = item.SessionType;
                                item_new.Subject = item.Subject;

                                if (!((pageMsgIndex + max_msg_count) > item.ChatMessages.Count))
                                {
                                    // GetRange copies the slice into a new list, but the messages
                                    // themselves are the same objects.
                                    List<ChatMessage> listmsg = item.ChatMessages.GetRange(pageMsgIndex, max_msg_count);
                                    item_new.ChatMessages = listmsg;
                                    // An explicit fileName bypasses GetFileName, so the page is
                                    // written at exactly folder\chatN.html, replacing any file
                                    // already there.
                                    ItemSessionLessThan5w(folder, item_new, title, ref stop, Localization, Path.Combine(folder, "chat" + folderIndex + ".html"), ProgressAction, ProgressCountAction);
                                    pageMsgIndex = pageMsgIndex + max_msg_count;
                                }
                                else {
                                    List<ChatMessage> listmsg = item.ChatMessages.GetRange(pageMsgIndex, item.ChatMessages.Count - pageMsgIndex);
                                    item_new.ChatMessages = listmsg;
                                    ItemSessionLessThan5w(folder, item_new, title, ref stop, Localization, Path.Combine(folder, "chat" + folderIndex + ".html"), ProgressAction, ProgressCountAction);
                                    break;
                                }
                            }
                            #endregion
                        }
                        // Raised only after all pages of the session are written.
                        // ProgressCountAction inside ItemSessionLessThan5w therefore receives the
                        // number of sessions finished before the current one, which is 0 during
                        // the first session.
                        exportCount += 1;
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // ItemSessionLessThan5w handles its own exceptions, so this catch sees ones
                    // raised in this method, such as from Directory.CreateDirectory. It sets
                    // isbreak and passes a new DirectoryNotFoundException to the caller, so the
                    // final ProgressAction(100) is not reached.
                    isbreak = true;
                    throw new DirectoryNotFoundException();
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and ends the session loop. The remaining
                    // sessions are not exported, but ProgressAction(100) still runs.
                    LogHelper.WriteLog("", "ItemSessionToHtml Path is not Exists===>", ex);
                }
                // Reports completion even when stop was set part way through.
                if (ProgressAction != null)
                    ProgressAction(100);
            }
        }



        /// <summary>
        /// Builds and writes the page for one session, or for one slice of a large one. It uses
        /// indexProgress, messageCount, exportCount and isbreak, and relies on ItemSessionToHtml
        /// having reset and filled them. All exceptions are caught and logged inside. A
        /// DirectoryNotFoundException also sets isbreak, which makes later calls return before
        /// writing.
        /// </summary>
        private static void ItemSessionLessThan5w(string targetFolder, Chatsession data, string title, ref bool stop, Func<string, string> Localization, string fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            try
            {
                Document doc = new Document();
                //添加主体
                Body body = new Body();
                doc.HtmlBody = body; //添加body部分
                DivElement divElem = new DivElement();
                divElem.SetId("main");
                DivElement divelem_title = new DivElement();
                Element element = new Element("h1");
                element.Content = title;
                element.SetStyle("text-align: center;vertical-align: middle;");
                Element element_title1 = new Element("h3");
                // The subtitle is the localized text for the key "recover_pc_data_title_search",
                // or null when no Localization function is passed.
                element_title1.Content = Localization == null ? null : Localization("recover_pc_data_title_search");
                element_title1.SetStyle("text-align: center;vertical-align: middle;");
                divelem_title.AddElement(element);
                divelem_title.AddElement(element_title1);
                divElem.AddElement(divelem_title);
                //遍历会话
                DivElement div_sessions = new DivElement();
                div_sessions.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                div_sessions.SetId("chat");
                DivElement div_SessionsTitle = new DivElement();
                div_SessionsTitle.SetId("div_SessionsTitle");
                Element element_title = new Element("h4");
                StringBuilder sb = new StringBuilder();
                // Unlike ChatSessionToHtml, member names here add the SendId2Name form of the Jid.
                // The name from GetUser is computed but replaced in both branches.
                if (data.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP || data.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP_CHAT)
                {
                    if (data.ChatMembers != null)
                    {
                        data.ChatMembers.ForEach(q =>
                        {
                            string user = ChatUserManager.GetInstance().GetUser(q.Jid);
                            if (!string.IsNullOrEmpty(q.MemberName))
                            {
                                // A member "Ann" shows as "Ann(x)", where x is what SendId2Name
                                // returns for q.Jid. Without a MemberName only x appears.
                                user = q.MemberName + "(" + ChatUserManager.SendId2Name(q.Jid) + ")";
                            }
                            else
                                user = ChatUserManager.SendId2Name(q.Jid);
                            sb.Append(user);
                            sb.Append(", ");
                        });
                        if (sb.Length >= 2)
                            sb.Remove(sb.Length - 2, 2);
                    }
                }
                else
                {
                    string userName = data.Subject;
                    if (string.IsNullOrEmpty(data.Subject))
                    {
                        userName = ChatUserManager.SendId2Name(data.Jid);
                    }
                    sb.Append(userName);
                }
                element_title.Content = "To: " + sb.ToString();
                element_title.SetStyle("text-align: left");
                div_SessionsTitle.AddElement(element_title);
                DivElement div_sessions_item = new DivElement();
                div_sessions_item.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                div_sessions_item.AddElement(div_SessionsTitle);
                // Unlike ChatSessionToHtml, messages are taken in list order, with no sorting by
                // date.
                if (data.ChatMessages != null)
                {
                    try
                    {
                        foreach (var msgItem in data.ChatMessages)
                        {
                            // isbreak is checked before stop. After a directory error the method
                            // returns at once and skips the write. A stop only ends the loop, and
                            // the page with the messages so far is still written.
                            if (isbreak)
                                return;
                            if (stop)
                                break;
                            // Counted before the null-text skip, so indexProgress reaches
                            // messageCount, and the percentage 100, once every message has been
                            // visited.
                            indexProgress += 1;
                            if (msgItem.Type == ChatMsgType.ANDROID_MSG_CONTENT_TEXT && msgItem.Content == null)
                            {
                                continue;
                            }
                            SessionBox sb_box = new SessionBox();
                            // Parses Send_date with en-US rules and rewrites it in the fixed
                            // format "yyyy-MM-dd HH:mm:ss". A date that does not parse is shown
                            // as stored, so the page is still written.
                            DateTime sendDate;
                            sb_box.SessionTime = DateTime.TryParse(msgItem.Send_date, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out sendDate) ? sendDate.ToString("yyyy-MM-dd HH:mm:ss") : msgItem.Send_date;


                            if (string.IsNullOrEmpty(msgItem.Send_name))
                            {
                                sb_box.Sender = ChatUserManager.SendId2Name(msgItem.Send_id);
                            }
                            else
                            {
                                sb_box.Sender = msgItem.Send_name;
                            }

                            sb_box.FromMe = msgItem.Is_from_me;
                            // Deleted is compared with the exact string "deleted". Matching
                            // messages get a 3-pixel red border, and all others a zero border.
                            if (msgItem.Deleted == "deleted")
                            {
                                sb_box.BorderThickness = new Thickness(3);
                                sb_box.BorderBrush = new SolidColorBrush(Colors.Red);
                            }
                            else
                            {
                                sb_box.BorderThickness = new Thickness(0);
                            }
                            switch (msgItem.Type)
                            {
                                case ChatMsgType.ANDROID_MSG_CONTENT_TEXT:
                                    try
                                    {
                                        TextSession text = new TextSession();
                                        text.Text = msgItem.Content;
                                        // Deleted text messages are also drawn in red; other
                                        // content types get only the border.
                                        if (msgItem.Deleted == "deleted")
                                        {
                                            text.Forground = new SolidColorBrush(Colors.Red);
                                        }
                                        sb_box.Content = text;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC:
                                    try
                                    {
                                        ImageSession pic = new ImageSession(msgItem.Thumb_path);
                                        sb_box.Content = pic;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_STICKER:
                                    try
                                    {
                                        ImageSession sticker = null;
                                        if (File.Exists(msgItem.Thumb_path))
                                        {
                                            sticker = new ImageSession(msgItem.Thumb_path);
                                        }
                                        else
                                        {
                                            sticker = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                        }
                                        sb_box.Content = sticker;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_AUDIO:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        AudioSession audio = new AudioSession(msgItem.Media_Duration, null, cssclassName);
                                        sb_box.Content = audio;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        if (msgItem.Media_size != null)
                                        {
                                            VideoSession video = new VideoSession(msgItem.Media_name.TSGetFileName(), msgItem.Media_size.ToString(), cssclassName);
                                            sb_box.Content = video;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FILE_ATTACH:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        if (msgItem.Media_size != null)
                                        {
                                            FileSession files = new FileSession(msgItem.Media_name.TSGetFileName(), msgItem.Media_size.ToString(), cssclassName);
                                            sb_box.Content = files;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>" + ex.Message, ex);
                                    }
                                    break;

                                case ChatMsgType.ANDROID_MSG_CONTENT_LOCATION:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        LocationSession location = new LocationSession(msgItem.Content, msgItem.Thumb_path, cssclassName);
                                        sb_box.Content = location;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // GetContactInfo returns null for null content or a failed
                                        // parse. Reading contact.Name then throws, the catch logs
                                        // it, and the box stays without content.
                                        ContactInfo contact = GetContactInfo(msgItem.Content);
                                        VCardSession vcardSession = new VCardSession(contact.Name, contact.Description, cssclassName, contact.TypeString);
                                        sb_box.Content = vcardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD_AND_NUM:
                                    try
                                    {
                                        string cssclassName = "left";
                                        if (msgItem.Is_from_me)
                                        {
                                            cssclassName = "right";
                                        }
                                        // GetContactInfos returns an empty list when no card
                                        // parses, and then contacts[0] throws and the case is
                                        // logged. Otherwise only the first card's name is shown,
                                        // with empty description and type.
                                        List<ContactInfo> contacts = GetContactInfos(msgItem.Content);
                                        VCardSession vcardSession = new VCardSession(contacts[0].Name, "", cssclassName, "");
                                        sb_box.Content = vcardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_INSTANT_VIDEO:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = msgItem.Content;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VOICE_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_CALL:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC_AND_TEXT:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_COUPONS_CARD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_EMOJI:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SMALL_APP:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = msgItem.Content;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SELF_ADD:
                                    try
                                    {
                                        NotifySession text = new NotifySession();
                                        text.Text = msgItem.Content;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_REMOVE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MEMBER_ADD:
                                case ChatMsgType.ANDROID_MSG_CONTENT_NICKNAME_EDIT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_EXIT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECIVE_DETAIL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_TRANSFER_MONEY_ACCEPT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_UNFINISH:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_NEW_RED_PACKET:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_TIMEOUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_DENOUNCE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EDIT_NICKNAME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECEIVING:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_RECEIVED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET_SOLD_OUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_RECEIVING:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_RECEIVED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_MONEY_TRANSFER_ACCEPT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_RECEIVE_POST:
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER_SEND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_EXCHANGE2:
                                case ChatMsgType.ANDROID_MSG_CONTENT_OPEN_GROUP_USER_ADD:
                                    try
                                    {
                                        // Same shared notice path as in ChatSessionToHtml, here
                                        // given the _baseView set at the start of
                                        // ItemSessionToHtml.
                                        string text_msg = NotifyMsgStrHelper.GetMsgString(msgItem, MyJid,_baseView);
                                        NotifySession text = new NotifySession();
                                        text.Text = text_msg;
                                        sb_box.Content = text;
                                        sb_box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>" + ex.Message, ex);
                                    }
                                    break;
                            }
                            // Added even when the case failed, so every visited message except
                            // skipped null text yields a box.
                            div_sessions_item.AddElement(sb_box.GetElement());
                            // The percentage covers the whole call, not this session. For sessions
                            // of 10, 20 and 70 messages, messageCount is 100, so the 45th visited
                            // message (the 15th of the second session) reports 45.0.
                            if (ProgressAction != null)
                                ProgressAction((Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount)) * 100.0);
                        }
                        // Called once per page after the loop, also after a stop. A session split
                        // into three pages reports the same exportCount three times.
                        if (ProgressCountAction != null)
                            ProgressCountAction(exportCount);
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // Exceptions from steps outside the per-case try blocks reach here. After
                        // reporting 100 and setting isbreak, the new exception is caught by this
                        // method's own DirectoryNotFoundException handler below, not by the
                        // caller.
                        if (ProgressAction != null)
                            ProgressAction(100);
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }
                }
                div_sessions.AddElement(div_sessions_item);
                divElem.AddElement(div_sessions);
                body.AddElement(divElem);

                // Pages of a split session arrive with their chatN.html path, while a whole
                // session gets a unique name from GetFileName.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = GetFileName(data, targetFolder);
                }
                try
                {
                    // The stream opens for read and write, and FileMode.Create replaces any
                    // existing file with the same name.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // A directory error raised by an earlier page stops this one here, before
                        // any bytes are written.
                        if (isbreak)
                        {
                            return;
                        }
                        // The whole document is rendered to one string and encoded at once, so
                        // memory use grows with the page; the 50,000-message split keeps each page
                        // bounded.
                        byte[] data1 = Encoding.UTF8.GetBytes(doc.ToString());
                        fs.Write(data1, 0, data1.Length);
                        fs.Flush();
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // A missing target directory when the file is opened sets isbreak. The
                    // remaining pages and sessions of this ItemSessionToHtml call then return
                    // early instead of writing.
                    isbreak = true;
                    LogHelper.WriteLog("", "DirectoryNotFoundException1====>" + ex.ToString());
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                // Reached by the rethrow above, or by a directory error from GetFileName. It is
                // logged, not passed on.
                isbreak = true;
                LogHelper.WriteLog("", "DirectoryNotFoundException2====>" + ex.ToString());
            }
            catch (Exception ex)
            {
                // Any other failure is logged and the page is skipped; the caller goes on with the
                // next session.
                LogHelper.WriteLog("", "ItemSessionToHtml Generate html failed" + ex.Message, ex);
            }
        }

        /// <summary>
        /// get html file name
        /// </summary>
        private static string GetFileName(Chatsession data, string targetFolder)
        {
            // Builds a full path in targetFolder that no file or folder uses yet. The subject is
            // preferred. Without one, groups get Group1.html, Group2.html and so on, one-to-one
            // sessions get the user name from ChatUserManager, and sessions without a Jid get
            // User1.html onward.
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(data.Subject))
            {
                if (data.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP_CHAT || data.SessionType == WhatsAppSessionType.SESSION_TYPE_GROUP)
                {
                    // Groups without a subject are numbered by GenerateFileName: with Group1.html
                    // present, the name becomes Group2.html.
                    fileName = ChatSessionSerializer.GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    if (!string.IsNullOrEmpty(data.Jid))
                    {
                        // Characters of the name from ChatUserManager that are invalid in file
                        // names are replaced with "_".
                        string userName = ChatUserManager.GetInstance().GetUser(data.Jid) ?? string.Empty;
                        // Unlike the subject branch, this name also gets a number from
                        // GenerateFileName, so the user Ann becomes Ann1.html. With an empty name
                        // only the number remains, giving 1.html, 2.html and so on.
                        foreach (var c in Path.GetInvalidFileNameChars())
                        {
                            userName = userName.Replace(c.ToString(), "_");
                        }
                        fileName = ChatSessionSerializer.GenerateFileName(targetFolder, userName, 1);
                    }
                    else
                    {
                        // Sessions with neither a subject nor a Jid become User1.html, User2.html
                        // and so on.
                        fileName = GenerateFileName(targetFolder, "User", 1);
                    }
                }
            }
            else
            {
                string folderName = data.Subject;
                // The subject is used without a number, so "Family/Trip" becomes Family_Trip.html.
                // A clash with an existing name is settled by the "(n)" step below.
                if (folderName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    foreach (var c in Path.GetInvalidFileNameChars())
                    {
                        folderName = folderName.Replace(c.ToString(), "_");
                    }
                }
                fileName = Path.Combine(targetFolder, folderName + ".html");
            }
            // Re-joins targetFolder with the name that TSGetFileName takes from the path built
            // above.
            fileName = Path.Combine(targetFolder, fileName.TSGetFileName());
            // Adds "(1)", "(2)" and so on, until the name is not taken yet.
            if (File.Exists(fileName) || Directory.Exists(fileName))
            {
                // Example: with Family_Trip.html and Family_Trip(1).html present, the loop stops
                // at copyIndex 2 and returns Family_Trip(2).html.
                string baseName = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);
                int copyIndex = 1;
                // Folders count as taken too, because split sessions create folders with .html
                // names in the same place.
                while (File.Exists(Path.Combine(targetFolder, baseName + "(" + copyIndex + ")" + extension)) || Directory.Exists(Path.Combine(targetFolder, baseName + "(" + copyIndex + ")" + extension)))
                {
                    copyIndex++;
                }
                string tempFileName = baseName + "(" + copyIndex + ")" + extension;
                fileName = Path.Combine(targetFolder, tempFileName);
            }
            return fileName;
        }

        /// <summary>
        /// Returns the first free name in the series defaultName1.html, defaultName2.html and so
        /// on, by recursing until no file or folder has the name. For example, with Group1.html
        /// present it returns Group2.html.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            string fileNameDefault = Path.Combine(folder, defaultName + index + ".html");
            // Each existing file or folder with the name moves the recursion one index up, so n
            // taken names in a row mean n further calls. The assignment in the argument only
            // passes index + 1.
            if (File.Exists(fileNameDefault) || Directory.Exists(fileNameDefault))
            {
                fileNameDefault = GenerateFileName(folder, defaultName, index = index + 1);
            }
            return fileNameDefault;
        }


        /// <summary>
        /// 解析vcard联系人
        /// </summary>
        public static List<ContactInfo> GetContactInfos(string vcardString)
        {
            List<ContactInfo> listcontact = new List<ContactInfo>();
            // Splitting at "END:VCARD\n" removes that marker, so it is added back to each piece
            // before parsing. StringSplitOptions.RemoveEmptyEntries drops empty pieces, and
            // vcardString must not be null.
            string[] splits = new string[] { "END:VCARD\n" };
            string[] singleCards = vcardString.Split(splits, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < singleCards.Length; i++)
            {
                string sc = singleCards[i] + "END:VCARD";
                ContactInfo contactInfo = GetContactInfo(sc);
                // Cards that GetContactInfo cannot read are left out, so the list may be shorter
                // than the number of pieces, or empty.
                if (contactInfo != null)
                {
                    listcontact.Add(contactInfo);
                }
            }
            return listcontact;
        }

        /// <summary>
        /// 解析单个联系人
        /// </summary>
        public static ContactInfo GetContactInfo(string vcardString)
        {
            // Parses one vCard into a ContactInfo holding the formatted name and the first phone
            // number. Null input returns null before any parsing.
            if (vcardString == null)
                return null;
            ContactInfo contact = new ContactInfo();
            VCard vcard = new VCard();
            try
            {
                using (TextReader tr = new StringReader(vcardString))
                {
                    VCardReader.VCardReader reader = new VCardReader.VCardReader();
                    reader.ReadInto(vcard, tr);
                }
                // FormattedName is taken as read, and a card without phones leaves Description
                // unset.
                contact.Name = vcard.FormattedName;
                if ((vcard.Phones).Count > 0)
                {
                    contact.Description = (vcard.Phones)[0].FullNumber;
                }
            }
            catch (Exception ex)
            {
                // Any parse error yields null instead of a partial contact, and is logged with the
                // exception.
                contact = null;
                LogHelper.WriteLog("", "ChatContent.GetContactInfo===>" + "GetContactInfo failed", ex);
            }
            return contact;
        }

    }
}
