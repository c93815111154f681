/*
 * Renders chat sessions as static HTML pages. Each message becomes a SessionBox whose content is
 * chosen by message type, and the boxes are appended under a "To:" header before the finished
 * document is written as UTF-8. ChatSessionToHtml puts every session into one date-sorted file.
 * ItemSessionToHtml hands each session to ItemSessionLessThan5w, giving one file per session or,
 * above 50000 messages, numbered pages in a folder. GetFileName and GenerateFileName pick unused
 * names, static counters and the isbreak flag carry progress and halting across calls, and the
 * vCard helpers extract a name and first phone number.
 */
using ChatSessionSerializer;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using TS.UI.Presentations;
using VCardReader;
using WhatsApp.Manager;
using WhatsApp.Views;
using WhatsAppDataAnalyer;

namespace WhatsApp.Helper
{
    /// <summary>
    /// All members are static, so every field below is shared by all calls in the process. Counters
    /// and flags left by one export stay in place until the next ItemSessionToHtml call resets
    /// them.
    /// </summary>
    public class ChatSessionSerializer
    {
        /// <summary>
        /// Builds one page that holds every session in data, each as its own bordered block, and
        /// writes it to fileName, replacing any existing file. This method never touches the static
        /// progress counters or isbreak. The Facebook notice cases read _baseView and MyJid as
        /// earlier calls left them; _baseView is null if ItemSessionToHtml has never run.
        /// Per-message exceptions are logged and that message's box stays empty. A failure while
        /// sorting or writing leaves the method, with no file written.
        /// </summary>
        public static void ChatSessionToHtml(string fileName, List<Chatsession> data, string title, ref bool stop)
        {
            // Null data writes no file at all. An empty list still writes a page that holds only
            // the title block.
            if (data != null)
            {
                Document document = new Document();
                var body = new Body();
                document.HtmlBody = body;
                var mainDivEle = new DivElement();
                // The page nests as main, then a title block (the h1 title plus an h3 left empty
                // here), then the chat block. The chat block collects one child block per session.
                mainDivEle.SetId("main");
                var titleDivEle = new DivElement();
                Element titleEle = new Element("h1");
                titleEle.Content = title;
                titleEle.SetStyle("text-align: center;vertical-align: middle;");
                Element subtitleEle = new Element("h3");
                subtitleEle.Content = "";
                subtitleEle.SetStyle("text-align: center;vertical-align: middle;");
                titleDivEle.AddElement(titleEle);
                titleDivEle.AddElement(subtitleEle);
                mainDivEle.AddElement(titleDivEle);
                var chatDivEle = new DivElement();
                // The 200px side margins narrow the message column. Every session block below is
                // appended into this one div, so they appear in the order of data.
                chatDivEle.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                chatDivEle.SetId("chat");

                // stop is read through the ref on every pass, so a change the caller makes while
                // this runs is seen at the next session or message. Stopping only ends the loops;
                // execution still falls through to the write, which saves a page holding the
                // sessions gathered so far.
                foreach (var item in data)
                {
                    if (stop)
                        break;

                    var headerDivEle = new DivElement();
                    headerDivEle.SetId("div_SessionsTitle");
                    Element titleElement = new Element("h4");
                    StringBuilder sb = new StringBuilder();
                    // The two group session types list their members. Any other type shows the
                    // Subject, or the name Util.SendId2Name derives from the session Jid when
                    // Subject is null or empty.
                    if (item.SessionType == WhatsAppSessionType.BusFriendsMultiChat || item.SessionType == WhatsAppSessionType.SessionWithMultiChat)
                    {
                        if (item.ChatMembers != null)
                        {
                            // Each member shows MemberName when set, else the name ChatUserManager
                            // returns for its Jid, followed by ", ". For members a, b and c the
                            // builder holds "a, b, c, " and the trim below removes the last two
                            // characters, giving "a, b, c". With no members the builder stays
                            // empty, the guard skips Remove, and the header reads "To: ".
                            item.ChatMembers.ForEach(q =>
                            {
                                var u = ChatUserManager.GetInstance().GetUser(q.Jid);
                                if (!string.IsNullOrEmpty(q.MemberName))
                                {
                                    u = q.MemberName;
                                }
                                sb.Append(u);
                                sb.Append(", ");
                            });

                            if (sb.Length >= 2)
                                sb.Remove(sb.Length - 2, 2);
                        }
                    }
                    else
                    {
                        var subject = item.Subject;
                        if (string.IsNullOrEmpty(item.Subject))
                        {
                            subject = Util.SendId2Name(item.Jid);
                        }
                        sb.Append(subject);
                    }
                    // The header is "To: " plus whatever the builder holds: the joined member list
                    // for groups, or the single subject or derived name for other sessions.
                    titleElement.Content = "To: " + sb.ToString();
                    titleElement.SetStyle("text-align: left");
                    headerDivEle.AddElement(titleElement);
                    var sessionDev = new DivElement();
                    // A light grey bottom border separates session blocks. The header div is added
                    // first so that message boxes follow it inside the same block.
                    sessionDev.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                    sessionDev.AddElement(headerDivEle);
                    if (item.ChatMessages != null)
                    {
                        // Messages are sorted by Send_date parsed with en-US rules, which read the
                        // month before the day. DateTime.Parse throws on a null or unparseable
                        // value. Because the sort runs outside every try block, one such message
                        // ends the whole method before any file is written. The parsed values only
                        // drive ordering; the boxes show the stored strings.
                        foreach (var msg in item.ChatMessages.OrderBy(p => DateTime.Parse(p.Send_date, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"))))
                        {
                            if (stop)
                                break;
                            // Only text messages with null Content are left out. An empty string
                            // is not null, so such a message still gets a box.
                            if (msg.Type == ChatMsgType.WhatsApp_MSG_CONTENT_TEXT && msg.Content == null)
                            {
                                continue;
                            }
                            // One box is built per message. Time, sender and side are set before
                            // the switch, so every message carries them, including types the
                            // switch does not handle.
                            var box = new global::ChatSessionSerializer.SessionBox();

                            //send time
                            box.SessionTime = msg.Send_date;
                            //send person
                            if (string.IsNullOrEmpty(msg.Send_name))
                            {
                                // Without a stored sender name, the sender id is turned into a
                                // display name by Util.SendId2Name.
                                box.Sender = Util.SendId2Name(msg.Send_id);
                            }
                            else
                            {
                                box.Sender = msg.Send_name;
                            }
                            //from me
                            box.FromMe = msg.Is_from_me;
                            // Each case sets box.Content inside its own try. A failure in one
                            // message is therefore logged, and that box is still added without
                            // content. Types not listed fall to default, which also adds a box
                            // with no content.
                            switch (msg.Type)
                            {
                                case ChatMsgType.WhatsApp_MSG_CONTENT_TEXT:///< 文字
                                    try
                                    {
                                        var txt = new TextSession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_PIC:///< 图片
                                    try
                                    {
                                        // The picture is built from Thumb_path without checking
                                        // that the file exists, unlike the sticker case below.
                                        var pic = new ImageSession(msg.Thumb_path);
                                        box.Content = pic;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_STICKER:///< 贴纸
                                    try
                                    {
                                        ImageSession sticker = null;
                                        // A sticker whose thumbnail file is missing uses
                                        // defaultSticker.webp from config/icons under the
                                        // application base directory instead.
                                        if (File.Exists(msg.Thumb_path))
                                        {
                                            sticker = new ImageSession(msg.Thumb_path);
                                        }
                                        else
                                        {
                                            sticker = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                        }
                                        box.Content = sticker;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_AUDIO:///< 音频
                                    try
                                    {
                                        // Media bubbles take an orientation string: "right" for
                                        // messages from the local user and "left" otherwise. The
                                        // audio bubble also gets the stored Media_Duration, with
                                        // null as its second argument.
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        AudioSession audioSession = new AudioSession(msg.Media_Duration, null, orientation);
                                        box.Content = audioSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO:///< 视频
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // With a null Media_size no video content is set and the
                                        // box is added empty. Otherwise the name shown is what
                                        // PathExtension.TSGetFileName returns for Media_name, and
                                        // the size is shown as the value's ToString text.
                                        if (msg.Media_size != null)
                                        {
                                            VideoSession videoSession = new VideoSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), orientation);
                                            box.Content = videoSession;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_FILE_ATTACH:///< 文件附件
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // File attachments follow the same rule as video: without
                                        // a Media_size nothing is set, and with one, the name and
                                        // size go to a FileSession.
                                        if (msg.Media_size != null)
                                        {
                                            FileSession fileSession = new FileSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), orientation);
                                            box.Content = fileSession;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_LOCATION:///< 位置
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // The location bubble gets the message Content and
                                        // Thumb_path exactly as stored, plus the side.
                                        LocationSession locationSession = new LocationSession(msg.Content, msg.Thumb_path, orientation);
                                        box.Content = locationSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_CONTACT_CARD:///< 名片
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // The whole Content is read by a single ReadInto call. The
                                        // formatted name becomes the title, and the first phone
                                        // number, if the card has any, becomes the description. A
                                        // null Content makes the StringReader constructor throw
                                        // ArgumentNullException, which the catch logs, leaving the
                                        // box without content.
                                        ContactInfo contactInfo = new ContactInfo();
                                        VCard vCard = new VCard();
                                        using (TextReader reader = new StringReader(msg.Content))
                                        {
                                            var vCardReader = new VCardReader.VCardReader();
                                            vCardReader.ReadInto(vCard, reader);
                                        }
                                        contactInfo.Name = vCard.FormattedName;
                                        if (vCard.Phones.Count > 0)
                                        {
                                            contactInfo.Description = vCard.Phones[0].FullNumber;
                                        }
                                        // contactInfo.TypeString is passed on as the new
                                        // ContactInfo holds it; this method never assigns it.
                                        VCardSession contactCardSession = new VCardSession(contactInfo.Name, contactInfo.Description, orientation, contactInfo.TypeString);

                                        box.Content = contactCardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message);
                                    }
                                    break;

                                case ChatMsgType.WhatsApp_MSG_CONTENT_ADD_CONTACT_CARD:///< 新增名片
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // Parsed exactly like the contact card case, with the
                                        // whole Content going to one ReadInto call.
                                        // ItemSessionLessThan5w instead takes the first of
                                        // GetContactInfos.
                                        ContactInfo contactInfo = new ContactInfo();
                                        VCard vCard = new VCard();
                                        using (TextReader reader = new StringReader(msg.Content))
                                        {
                                            var vCardReader = new VCardReader.VCardReader();
                                            vCardReader.ReadInto(vCard, reader);
                                        }
                                        contactInfo.Name = vCard.FormattedName;
                                        if (vCard.Phones.Count > 0)
                                        {
                                            contactInfo.Description = vCard.Phones[0].FullNumber;
                                        }
                                        VCardSession contactCardSession = new VCardSession(contactInfo.Name, contactInfo.Description, orientation, contactInfo.TypeString);

                                        box.Content = contactCardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_CALL_INSTANT:///< 即时视频通话
                                    try
                                    {
                                        // This and the following notice types become a
                                        // NotifySession, and FromMe is set to null, unlike content
                                        // bubbles that keep Is_from_me. Most of them show their
                                        // constant name written exactly as here; nothing in this
                                        // method translates it.
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_CALL:///< 通话
                                    try
                                    {
                                        // Plain call notices show the stored Content rather than a
                                        // fixed string.
                                        var txt = new NotifySession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VOICE_CALL:///< 语音通话
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                        box.Content = txt;
                                        box.FromMe = null;

                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_CALL:///< 视频通话
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_RED_PACKET:///< 红包
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_MONEY_TRANSFER:///< 转账
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SYSTEM_MESSAGE:///< 系统消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_PIC_AND_TEXT:///< 带图片和文字消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_AND_TEXT:///< 带视频和文字消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_COUPONS_CARD:///< 优惠券消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_EMOJI:///< 表情
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" + ex.Message);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SMALL_APP:///< 小程序
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SUBSCRIBE_NEWS:///< 订阅号消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                        // continue jumps to the next message before AddElement
                                        // runs, so this type never reaches the page and the notice
                                        // built here is discarded.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_GROUP_SELF_ADD:
                                    try
                                    {
                                        // Self-add notices keep the stored Content as text and,
                                        // unlike the case above, are added to the page.
                                        var txt = new NotifySession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_NOTICE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_REMAIND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_FINISH_HEADER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_TOP_INFO:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_FRIEND_SEND_MONEY:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_SUGGEST_FRIEND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_AUDIO_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_VIDEO_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_OTHERS:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_KEEPED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_KEEPED_END:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CALL_END:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CHAT:
                                    try
                                    {
                                        // All the listed Facebook types share this branch.
                                        // NotifyMsgStrHelper.GetMsgString builds the text from the
                                        // message, the static MyJid and the static _baseView, and
                                        // its failures are logged under one notice label.
                                        var text = NotifyMsgStrHelper.GetMsgString(msg, MyJid, _baseView);
                                        var txt = new NotifySession();
                                        txt.Text = text;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>" + ex.Message, ex);
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // The box is appended after the switch, so every message not skipped
                            // above yields exactly one element, in sorted order.
                            sessionDev.AddElement(box.GetElement());
                        }
                    }
                    chatDivEle.AddElement(sessionDev);
                }

                mainDivEle.AddElement(chatDivEle);
                body.AddElement(mainDivEle);

                // FileMode.Create creates the file or truncates an existing one. The whole
                // document is serialized to one string and written as UTF-8 bytes in a single
                // call, so memory use grows with the number of messages.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    byte[] buf = new UTF8Encoding().GetBytes(document.ToString());
                    fs.Write(buf, 0, buf.Length);
                    fs.Flush();
                }
            }
        }

        /// <summary>
        /// Total number of messages across all sessions of the current ItemSessionToHtml call. It
        /// is the denominator of the percentage reported after each message.
        /// </summary>
        private static int messageCount = 0;
        /// <summary>
        /// Number of messages visited so far in the current export, counting ones skipped for null
        /// text, and the numerator of that percentage. After 150 of 600 messages the progress
        /// callback receives 25.
        /// </summary>
        private static int indexProgress = 0;
        /// <summary>
        /// Assigned once, from the view passed to the first ItemSessionToHtml call that finds it
        /// null, and then kept for the life of the process. Later calls with another view reuse the
        /// first one. The Facebook notice cases pass it to NotifyMsgStrHelper.
        /// </summary>
        private static BaseView _baseView = null;
        /// <summary>
        /// Public and read by the Facebook notice cases. This class never assigns it, so it stays
        /// empty unless a caller sets it before exporting.
        /// </summary>
        public static string MyJid = string.Empty;
        /// <summary>
        /// Set when a DirectoryNotFoundException occurs. While it is true, ItemSessionLessThan5w
        /// returns at its first message and skips writing. It is reset only at the start of
        /// ItemSessionToHtml, and only when data is non-null.
        /// </summary>
        private static bool isbreak = false;
        /// <summary>
        /// Number of sessions finished in the current export. ProgressCountAction receives it after
        /// each page's messages, while it still counts only the sessions completed before the one
        /// being rendered.
        /// </summary>
        private static int exportCount = 0;
        /// <summary>
        /// Writes each session of data into targetFolder: one HTML file per session, or numbered
        /// pages in a folder for larger sessions. It resets the shared counters and sums all
        /// message counts first, so per-message progress is a percentage of the whole export, and
        /// it ends by reporting 100. Every session's ChatMessages must be non-null, because the sum
        /// reads it before any check. A DirectoryNotFoundException raised directly here sets
        /// isbreak and is rethrown. Any other exception is logged, ends the loop over sessions, and
        /// still reports 100.
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<Chatsession> data, string title, ref bool stop,
            Func<string, string> Localization, object objView, Action<double> ProgressAction = null,
            Action<int> ProgressCountAction = null)
        {
            // The lookup runs only while _baseView is still null, so only the first export in the
            // process performs it.
            if (_baseView == null)
            {
                // The parent BaseView is found through the visual tree from objView; a non-null
                // objView of any other type than WhatsAppDataView makes the cast throw. The lookup
                // goes through DispatcherHelper because WPF visual objects belong to the UI
                // thread. The 500 ms sleep gives that callback time to run, and nothing else waits
                // for it to finish.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _baseView = VisualTreeHelperEx.GetParentObject<BaseView>((WhatsAppDataView)objView);
                });
                System.Threading.Thread.Sleep(500);
            }
            // Sessions with up to 50000 messages go to a single file. Larger sessions are split
            // into pages of exactly this many messages, plus one remainder page.
            int limit = 50000;
            // The counters are reset on every call, even when data is null, so a progress value
            // from an earlier export never carries over.
            indexProgress = 0;
            messageCount = 0;
            exportCount = 0;
            if (data != null)
            {
                isbreak = false;
                foreach (var item in data)
                {
                    // The sum is taken before any file is written, so even the first progress
                    // value is relative to the whole export. A session with null ChatMessages
                    // throws here, outside the try below, so the exception reaches the caller.
                    messageCount += item.ChatMessages.Count;
                }
                try
                {
                    foreach (var item in data)
                    {
                        if (item.ChatMessages.Count <= limit)
                        {
                            // An empty file name tells ItemSessionLessThan5w to choose one with
                            // GetFileName after rendering.
                            ItemSessionLessThan5w(targetFolder, item, title, ref stop, Localization, string.Empty, ProgressAction,
                                ProgressCountAction);
                            
                        }
                        else
                        {
                            // numOfFile numbers the pages from 1, and minIndex is the index of the
                            // first message on the next page.
                            int numOfFile = 0;
                            int minIndex = 0;
                            // GetFileName returns an unused path ending in .html. For a split
                            // session that path is created as a directory and the pages are
                            // written inside it.
                            string newFolder = GetFileName(item, targetFolder);

                            if (!Directory.Exists(newFolder))
                            {
                                Directory.CreateDirectory(newFolder);
                            }

                            Chatsession item2;
                            // Trace for 120000 messages. Pass 1 writes chat1.html with messages 0
                            // to 49999, and pass 2 writes chat2.html with 50000 to 99999. Pass 3
                            // raises numOfFile to 3 and breaks, because 100000 + 50000 exceeds
                            // 120000, so the remainder 100000 to 119999 goes to chat3.html. A
                            // session of exactly 100000 messages likewise reaches pass 3 with
                            // minIndex 100000, so its chat3.html holds only the header.
                            while (true)
                            {
                                numOfFile++;
                                // Each pass makes a fresh copy of the session header fields. The
                                // message lists are GetRange copies, so the original session is
                                // not modified. The copy made on the breaking pass is the one that
                                // carries the remainder.
                                item2 = new Chatsession();
                                item2.ChatMembers = item.ChatMembers;
                                item2.Deleted = item.Deleted;
                                item2.Jid = item.Jid;
                                item2.ProfileImagePath = item.ProfileImagePath;
                                item2.SessionType = item.SessionType;
                                item2.Subject = item.Subject;
                                if (minIndex + limit > item.ChatMessages.Count)
                                {
                                    break;
                                }
                                else
                                {
                                    var subMessage = item.ChatMessages.GetRange(minIndex, limit);
                                    item2.ChatMessages = subMessage;
                                    // Every page receives both progress callbacks, so
                                    // indexProgress keeps rising across the pages of one session
                                    // rather than restarting.
                                    ItemSessionLessThan5w(newFolder, item2, title, ref stop, Localization, 
                                        Path.Combine(newFolder,"chat" + numOfFile + ".html"), ProgressAction, ProgressCountAction);
                                    minIndex = minIndex + limit;
                                }
                            }
                            var subMessage2 = item.ChatMessages.GetRange(minIndex, item.ChatMessages.Count - minIndex);
                            item2.ChatMessages = subMessage2;
                            ItemSessionLessThan5w(newFolder, item2, title, ref stop, Localization, 
                                Path.Combine(newFolder,"chat" + numOfFile + ".html"), ProgressAction, ProgressCountAction);
                        }
                        // Counted once per session, whether it went to one file or to several
                        // pages.
                        exportCount++;
                    }
                }
                catch(DirectoryNotFoundException)
                {
                    // isbreak is set before the rethrow, so any later ItemSessionLessThan5w work
                    // stops until the next call resets the flag.
                    isbreak = true;
                    throw new DirectoryNotFoundException();
                }
                catch (Exception ex)
                {
                    // Other failures are only logged. The remaining sessions of data are not
                    // exported, but completion is still reported below.
                    LogHelper.WriteLog("", "ItemSessionToHtml Path is not Exists===>", ex);
                }
                if (ProgressAction != null)
                {
                    // 100 is reported at the end even when stop cut the export short. A
                    // DirectoryNotFoundException rethrown above skips this call.
                    ProgressAction(100);
                }

            }
        }

        /// <summary>
        /// Chooses an unused .html path in targetFolder for a session. Without a Subject, the base
        /// name is "Group" for group types, the ChatUserManager name for the Jid, or "User", always
        /// numbered from 1 (Group1.html, Group2.html and so on). With a Subject, characters that
        /// are invalid in file names become "_", and the plain name is used if it is free. For
        /// example, "a/b" gives a_b.html, or a_b1.html if that is taken. Existing files and
        /// existing directories both count as taken.
        /// </summary>
        private static string GetFileName(Chatsession data, string targetFolder)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(data.Subject))
            {
                if(data.SessionType == WhatsAppSessionType.BusFriendsMultiChat ||
                    data.SessionType == WhatsAppSessionType.SessionWithMultiChat)
                {
                    fileName = GenerateFileName(targetFolder, "Group", 1);
                }
                else if(!string.IsNullOrEmpty(data.Jid))
                {
                    fileName = GenerateFileName(targetFolder, ChatUserManager.GetInstance().GetUser(data.Jid), 1);
                }
                else
                {
                    fileName = GenerateFileName(targetFolder, "User", 1);
                }
            }
            else
            {
                var subject = data.Subject;
                // The IndexOfAny test only skips the replacement loop when nothing needs
                // replacing. Each invalid character is replaced wherever it occurs.
                if (subject.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                    {
                        subject = subject.Replace(c.ToString(), "_");
                    }
                }
                fileName = Path.Combine(targetFolder, subject + ".html");
                if (File.Exists(fileName) || Directory.Exists(fileName))
                {
                    fileName = GenerateFileName(targetFolder, subject, 1);
                }
            }
            // The result is rebuilt as targetFolder combined with what PathExtension.TSGetFileName
            // returns for the chosen path.
            fileName = Path.Combine(targetFolder, PathExtension.TSGetFileName(fileName));
            return fileName;
        }
        /// <summary>
        /// Returns folder/defaultName + index + ".html", raising the index by one through recursion
        /// while that path exists as a file or a directory. With Group1.html and Group2.html
        /// present, a call with index 1 recurses twice and returns Group3.html. Each taken name
        /// adds one level of recursion.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            var subFolder = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(subFolder) || Directory.Exists(subFolder))
            {
                subFolder = GenerateFileName(folder, defaultName, index = index + 1);
            }
            return subFolder;
        }
        /// <summary>
        /// Renders one session into a single page, keeping the stored message order, and writes it
        /// to fileName, or to a name from GetFileName when fileName is empty. Unlike
        /// ChatSessionToHtml, it reformats send times, outlines deleted messages in red, lists
        /// group members with their derived names, parses contact cards through GetContactInfo(s),
        /// and updates the shared progress counters per message. Exceptions are logged rather than
        /// thrown. A DirectoryNotFoundException also sets isbreak, which stops this call and every
        /// later call in the same export.
        /// </summary>
        private static void ItemSessionLessThan5w(string targetFolder,Chatsession data, string title, ref bool stop, 
            Func<string, string> Localization, string fileName = "",
            Action<double> ProgressAction = null,
            Action<int> ProgressCountAction = null)
        {
            try
            {
                Document document = new Document();
                var body = new Body();
                document.HtmlBody = body;
                var mainDivEle = new DivElement();
                mainDivEle.SetId("main");
                var titleDivEle = new DivElement();
                Element titleEle = new Element("h1");
                titleEle.Content = title;
                titleEle.SetStyle("text-align: center;vertical-align: middle;");
                Element subtitleEle = new Element("h3");
                // The subtitle comes from Localization using the key recover_pc_data_title_search.
                // With a null Localization, the ?. yields null content.
                subtitleEle.Content = Localization?.Invoke("recover_pc_data_title_search");
                subtitleEle.SetStyle("text-align: center;vertical-align: middle;");
                titleDivEle.AddElement(titleEle);
                titleDivEle.AddElement(subtitleEle);
                mainDivEle.AddElement(titleDivEle);
                var chatDivEle = new DivElement();
                chatDivEle.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                chatDivEle.SetId("chat");
                var headerDivEle = new DivElement();
                headerDivEle.SetId("div_SessionsTitle");
                Element titleElement = new Element("h4");
                StringBuilder sb = new StringBuilder();
                if (data.SessionType == WhatsAppSessionType.BusFriendsMultiChat || data.SessionType == WhatsAppSessionType.SessionWithMultiChat)
                {
                    if (data.ChatMembers != null)
                    {
                        // Each member shows "MemberName(derived)" when MemberName is set and only
                        // the derived name otherwise, where the derived name is Util.SendId2Name
                        // of the member Jid. With members named m and unnamed, derived as x and y,
                        // the header reads "To: m(x), y" after the trailing ", " is trimmed.
                        data.ChatMembers.ForEach(q =>
                        {
                            var u = ChatUserManager.GetInstance().GetUser(q.Jid);
                            if (!string.IsNullOrEmpty(q.MemberName))
                            {
                                u = q.MemberName + "(" + Util.SendId2Name(q.Jid) + ")";
                            }
                            else
                            {
                                u = Util.SendId2Name(q.Jid);
                            }
                            sb.Append(u);
                            sb.Append(", ");
                        });

                        if (sb.Length >= 2)
                            sb.Remove(sb.Length - 2, 2);
                    }
                }
                else
                {
                    var subject = data.Subject;
                    if (string.IsNullOrEmpty(data.Subject))
                    {
                        subject = Util.SendId2Name(data.Jid);
                    }
                    sb.Append(subject);
                }
                titleElement.Content = "To: " + sb.ToString();
                titleElement.SetStyle("text-align: left");
                headerDivEle.AddElement(titleElement);
                var sessionDev = new DivElement();
                sessionDev.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                sessionDev.AddElement(headerDivEle);
                if (data.ChatMessages != null)
                {
                    try
                    {
                        // There is no sorting here. Messages appear in list order, and for a split
                        // session that order also runs across its pages.
                        foreach (var msg in data.ChatMessages)
                        {
                            // isbreak is checked before stop. isbreak returns at once, skipping
                            // both the write and ProgressCountAction. stop only leaves the loop,
                            // and the page is still written with the messages gathered so far.
                            if (isbreak)
                                return;
                            if (stop)
                                break;
                            // The counter advances before the null-text skip, so skipped messages
                            // still count toward progress and the last reported value can reach
                            // 100 percent.
                            indexProgress++;
                            if (msg.Type == ChatMsgType.WhatsApp_MSG_CONTENT_TEXT && msg.Content == null)
                            {
                                continue;
                            }
                            var box = new global::ChatSessionSerializer.SessionBox();

                            //send time; one that does not parse is shown as stored
                            DateTime sendDate;
                            // Parsing uses en-US rules, and a parsed value is rewritten as
                            // yyyy-MM-dd HH:mm:ss with a 24-hour clock.
                            box.SessionTime = DateTime.TryParse(msg.Send_date, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), System.Globalization.DateTimeStyles.None, out sendDate) ? sendDate.ToString("yyyy-MM-dd HH:mm:ss") : msg.Send_date;
                            //send person
                            if (string.IsNullOrEmpty(msg.Send_name))
                            {
                                box.Sender = Util.SendId2Name(msg.Send_id);
                            }
                            else
                            {
                                box.Sender = msg.Send_name;
                            }
                            //from me
                            box.FromMe = msg.Is_from_me;
                            // Only the exact string "deleted" marks a message. Its box gets a
                            // 3-unit red border, and a text message also gets red text below. Any
                            // other value, null included, gives a zero border.
                            if (msg.Deleted == "deleted")
                            {
                                box.BorderThickness = new Thickness(3);
                                box.BorderBrush = new SolidColorBrush(Colors.Red);
                            }
                            else
                            {
                                box.BorderThickness = new Thickness(0);
                            }

                            switch (msg.Type)
                            {
                                case ChatMsgType.WhatsApp_MSG_CONTENT_TEXT:///< 文字
                                    try
                                    {
                                        var txt = new TextSession();
                                        txt.Text = msg.Content;
                                        if (msg.Deleted == "deleted")
                                        {
                                            txt.Forground = new SolidColorBrush(Colors.Red);
                                        }
                                        box.Content = txt;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_PIC:///< 图片
                                    try
                                    {
                                        var pic = new ImageSession(msg.Thumb_path);
                                        box.Content = pic;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_STICKER:///< 贴纸
                                    try
                                    {
                                        ImageSession sticker = null;
                                        if (File.Exists(msg.Thumb_path))
                                        {
                                            sticker = new ImageSession(msg.Thumb_path);
                                        }
                                        else
                                        {
                                            sticker = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                        }
                                        box.Content = sticker;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_AUDIO:///< 音频
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        AudioSession audioSession = new AudioSession(msg.Media_Duration, null, orientation);
                                        box.Content = audioSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO:///< 视频
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        if (msg.Media_size != null)
                                        {
                                            VideoSession videoSession = new VideoSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), orientation);
                                            box.Content = videoSession;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_FILE_ATTACH:///< 文件附件
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        if (msg.Media_size != null)
                                        {
                                            FileSession fileSession = new FileSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), orientation);
                                            box.Content = fileSession;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_LOCATION:///< 位置
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        LocationSession locationSession = new LocationSession(msg.Content, msg.Thumb_path, orientation);
                                        box.Content = locationSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_CONTACT_CARD:///< 名片
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }

                                        // GetContactInfo returns null for null content or a parse
                                        // failure. Reading Name from null then throws
                                        // NullReferenceException, which the catch logs, and the
                                        // box is added without content.
                                        ContactInfo contactInfo = GetContactInfo(msg.Content);
                                        VCardSession contactCardSession = new VCardSession(contactInfo.Name, contactInfo.Description, orientation, contactInfo.TypeString);

                                        box.Content = contactCardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_ADD_CONTACT_CARD:///< 新增名片
                                    try
                                    {
                                        string orientation = "left";
                                        if (msg.Is_from_me)
                                        {
                                            orientation = "right";
                                        }
                                        // Content may hold several vCards; only the first card
                                        // that parses is used, with an empty description and type.
                                        // If none parse, [0] throws ArgumentOutOfRangeException,
                                        // and a null Content throws inside Split. The catch below
                                        // logs either case.
                                        ContactInfo contactInfo = GetContactInfos(msg.Content)[0];

                                        VCardSession contactCardSession = new VCardSession(contactInfo.Name, "", orientation, "");

                                        box.Content = contactCardSession;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_CALL_INSTANT:///< 即时视频通话
                                    try
                                    {
                                        // Notice types render as NotifySession text with FromMe
                                        // set to null. The fixed texts are the constant names,
                                        // written unchanged into the page.
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_CALL:///< 通话
                                    try
                                    {
                                        var txt = new NotifySession();
                                        // Plain call notices show the stored Content as text.
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VOICE_CALL:///< 语音通话
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                        box.Content = txt;
                                        box.FromMe = null;

                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_CALL:///< 视频通话
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_RED_PACKET:///< 红包
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_MONEY_TRANSFER:///< 转账
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SYSTEM_MESSAGE:///< 系统消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_PIC_AND_TEXT:///< 带图片和文字消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_VIDEO_AND_TEXT:///< 带视频和文字消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_COUPONS_CARD:///< 优惠券消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_EMOJI:///< 表情
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SMALL_APP:///< 小程序
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_SUBSCRIBE_NEWS:///< 订阅号消息
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                        // As in ChatSessionToHtml, continue skips AddElement and
                                        // the progress callback for this message. The page gets
                                        // nothing for it, and the next message's report covers it.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.WhatsApp_MSG_CONTENT_GROUP_SELF_ADD:
                                    try
                                    {
                                        var txt = new NotifySession();
                                        txt.Text = msg.Content;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>" + ex.Message, ex);
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_NOTICE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_REMAIND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_FINISH_HEADER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_TOP_INFO:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_FRIEND_SEND_MONEY:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_SUGGEST_FRIEND:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_AUDIO_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_VIDEO_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_OTHERS:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_KEEPED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_KEEPED_END:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CALL_END:
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_GROUP_CHAT:
                                    try
                                    {
                                        // Uses the _baseView found at the start of the first
                                        // export and the static MyJid. Failures from the helper
                                        // are logged and leave the box empty.
                                        var text = NotifyMsgStrHelper.GetMsgString(msg, MyJid, _baseView);
                                        var txt = new NotifySession();
                                        txt.Text = text;
                                        box.Content = txt;
                                        box.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.WriteLog("", "ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>" + ex.Message, ex);
                                    }
                                    break;
                                default:
                                    break;
                            }

                            // After each appended box, the percentage indexProgress / messageCount
                            // * 100 is reported. Message 150 of 600 across the whole export
                            // reports 25. messageCount is zero only when every session is empty,
                            // and then this line is never reached.
                            sessionDev.AddElement(box.GetElement());
                            ProgressAction?.Invoke(Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount) * 100);
                        }
                        // Called once per session or page after its messages, including when stop
                        // ended the loop early.
                        ProgressCountAction?.Invoke(exportCount);
                    }
                    catch(DirectoryNotFoundException)
                    {
                        ProgressAction?.Invoke(100);
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }

                }
                chatDivEle.AddElement(sessionDev);

                mainDivEle.AddElement(chatDivEle);
                body.AddElement(mainDivEle);

                // Pages of a split session arrive with a name. A whole session gets its name only
                // now, after rendering, so an abandoned render never claims a name.
                if(string.IsNullOrEmpty(fileName))
                {
                    fileName = GetFileName(data, targetFolder);
                }
                
                try
                {
                    // FileMode.Create with ReadWrite access replaces any existing file. isbreak is
                    // checked once more after the file is opened, and when it is set nothing is
                    // written into it.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        if (isbreak)
                            return;
                        byte[] buf = new UTF8Encoding().GetBytes(document.ToString());
                        fs.Write(buf, 0, buf.Length);
                        fs.Flush();
                    }
                }
                catch(DirectoryNotFoundException ex)
                {
                    // A missing folder at write time sets isbreak, so the rest of the export stops
                    // at the next session's first message.
                    isbreak = true;
                    LogHelper.WriteLog("", "DirectoryNotFoundException1====>" + ex.ToString());
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                // Reached by the rethrow above or by a DirectoryNotFoundException from
                // GetFileName. Either way, isbreak halts the sessions that remain.
                isbreak = true;
                LogHelper.WriteLog("", "DirectoryNotFoundException2====>" + ex.ToString());
            }
            catch (Exception ex1)
            {
                // Any other failure loses only this page. isbreak keeps its value, so later
                // sessions continue.
                LogHelper.WriteLog("", "ItemSessionToHtml Generate html failed===>", ex1);
            }
        }


        /// <summary>
        /// 从vcard数据中获取ContactInfo
        /// </summary>
        #region 从vcard数据中获取ContactInfo
        public static List<ContactInfo> GetContactInfos(string vcardString)
        {
            // Splits text holding several vCards on "END:VCARD" followed by a newline, drops empty
            // pieces, and appends the end marker back before each piece goes to GetContactInfo.
            // Pieces that fail to parse are left out, so the list can be shorter than the number
            // of cards, or empty. For example,
            // "BEGIN:VCARD\nFN:x\nEND:VCARD\nBEGIN:VCARD\nFN:y\nEND:VCARD\n" yields two pieces and
            // two entries. vcardString must be non-null, because Split is called on it without a
            // check.
            List<ContactInfo> contactInfos = new List<ContactInfo>();
            string[] splits = { "END:VCARD\n" };
            string[] sTemps = vcardString.Split(splits, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in sTemps)
            {
                ContactInfo contactInfo = GetContactInfo(item + "END:VCARD");
                if (contactInfo != null)
                {
                    contactInfos.Add(contactInfo);
                }
            }
            return contactInfos;
        }
        /// <summary>
        /// Returns null for null input, or when reading the card throws, in which case the failure
        /// is logged. Otherwise it returns a ContactInfo with the formatted name and, when the card
        /// has phones, the first phone's full number as Description. A card with no phones leaves
        /// Description at the value a new ContactInfo holds.
        /// </summary>
        public static ContactInfo GetContactInfo(string vcardString)
        {
            if (vcardString == null)
            {
                return null;
            }
            ContactInfo contactInfo = new ContactInfo();

            VCard vCard = new VCard();
            try
            {
                using (TextReader reader = new StringReader(vcardString))
                {
                    var vCardReader = new VCardReader.VCardReader();
                    vCardReader.ReadInto(vCard, reader);
                }
                contactInfo.Name = vCard.FormattedName;
                if (vCard.Phones.Count > 0)
                {
                    contactInfo.Description = vCard.Phones[0].FullNumber;
                }
            }
            catch (Exception ex)
            {
                contactInfo = null;
                LogHelper.WriteLog("", "ChatContent.GetContactInfo===>GetContactInfo failed", ex);
            }
            return contactInfo;
        }
        #endregion
    }
}
