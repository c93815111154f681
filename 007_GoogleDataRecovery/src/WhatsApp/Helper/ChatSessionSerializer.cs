/*
 * Builds HTML pages from recovered chat sessions, turning each message into a SessionBox whose
 * content object depends on the message type, and writes the finished Document as UTF-8.
 * ChatSessionToHtml puts every session into one file, in date order. ItemSessionToHtml gives each
 * session its own page through ItemSessionLessThan5w, and splits any session of more than 50000
 * messages into numbered pages inside a folder. The paged path keeps its progress counters and an
 * abort flag in static fields, which ItemSessionToHtml resets before its per-session calls read
 * them. GetFileName and GenerateFileName pick unused output names, and GetContactInfo and
 * GetContactInfos turn vCard text into ContactInfo values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Media;
using TS.Common;
using WhatsAppDataAnalyer;
using WhatsApp.Manager;
using System.Globalization;
using VCardReader;
using WhatsApp.Views;
using System.Windows;
using TS.UI.Presentations;

namespace WhatsApp.Helper
{
    /// <summary>
    /// A static-only helper whose paged export keeps per-run state in static fields (messageCount,
    /// indexProgress, exportCount, isbreak, _baseView). Two paged exports running at the same time
    /// would share those counters and the abort flag, so runs are expected one after another.
    /// </summary>
    public class ChatSessionSerializer
    {
        /// <summary>
        /// Total message count over all sessions of the current paged export, summed by
        /// ItemSessionToHtml before any page is built. ItemSessionLessThan5w uses it as the
        /// denominator of the progress percentage.
        /// </summary>
        static int messageCount = 0;
        /// <summary>
        /// Running count of messages visited across every session and chunk of the current paged
        /// export. It is reset to 0 at the start of ItemSessionToHtml, so progress rises steadily
        /// over the whole run and not per page.
        /// </summary>
        static int indexProgress = 0;
        /// <summary>
        /// View handed to NotifyMsgStrHelper when group notices are turned into text. It is looked
        /// up once, in ItemSessionToHtml, and then kept for the life of the process, so later
        /// exports reuse it.
        /// </summary>
        static Views.BaseView _baseView = null;

        /// <summary>
        /// Chat Session to html.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="data">The data.</param>
        /// <param name="title">The title.</param>
        public static void ChatSessionToHtml(string fileName, List<Chatsession> data, string title, ref bool stop)
        {
            // A null list writes no file at all. An empty list still writes a page that holds the
            // title and an empty chat div. This method has no try around the file write, so an I/O
            // error there goes to the caller.
            if (data != null)
            {
                // The page tree is built fully in memory and serialized once at the end. All
                // sessions go into one Document, so memory grows with the total number of messages
                // exported.
                Document document = new Document();
                Body body = new Body();
                document.HtmlBody = body;

                DivElement divElementFather = new DivElement();
                divElementFather.SetId("main");
                DivElement divElementCenterTitle = new DivElement();
                Element eleTitle = new Element("h1");
                eleTitle.Content = title;
                eleTitle.SetStyle("text-align: center;vertical-align: middle;");
                Element eleExpTime = new Element("h3");
                // The subtitle stays empty in this single-file export, while the paged export
                // fills it from the localization key "recover_pc_data_title_search".
                eleExpTime.Content = "";
                eleExpTime.SetStyle("text-align: center;vertical-align: middle;");
                divElementCenterTitle.AddElement(eleTitle);
                divElementCenterTitle.AddElement(eleExpTime);
                divElementFather.AddElement(divElementCenterTitle);
                DivElement divChat = new DivElement();
                // The 200 px side margins keep the chat column narrow. Every session section below
                // is appended into this one "chat" div.
                divChat.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                divChat.SetId("chat");

                // stop is a ref parameter, so each check reads the caller's own variable, and
                // setting it while the export runs takes effect at the next session or message.
                // The sections built so far are still written to the file.
                foreach (Chatsession session in data)
                {
                    if (stop)
                        break;
                    // Each session section reuses the same id "div_SessionsTitle", so a
                    // multi-session page contains several elements with that id.
                    DivElement div_SessionsTitle = new DivElement();
                    div_SessionsTitle.SetId("div_SessionsTitle");


                    Element h4 = new Element("h4");

                    StringBuilder sb = new StringBuilder();
                    // For PERSONAL and BUSINESS sessions the header lists the members. For every
                    // other session type it shows the subject, or a name made from the session Jid
                    // when the subject is null or empty.
                    if (session.SessionType == WhatsAppSessionType.PERSONAL || session.SessionType == WhatsAppSessionType.BUSINESS)
                    {
                        if (session.ChatMembers != null)
                        {
                            string semtemp;
                            // A member's MemberName wins when it is set. Otherwise the name from
                            // ChatUserManager for that Jid is used. Each name is followed by ", ".
                            session.ChatMembers.ForEach(q =>
                            {
                                semtemp = ChatUserManager.GetInstance().GetUser(q.Jid);
                                if (!string.IsNullOrEmpty(q.MemberName))
                                {
                                    semtemp = q.MemberName;
                                }
                                sb.Append(semtemp);
                                sb.Append(", ");
                            });
                            // Removes the trailing ", ". For members A and B the builder holds "A,
                            // B, " and ends up as "A, B". With no members it is empty, and the
                            // header reads just "To: ".
                            if (sb.Length >= 2)
                                sb.Remove(sb.Length - 2, 2);
                        }
                    }
                    else
                    {
                        // Group-style sessions show their Subject. When it is null or empty,
                        // Util.SendId2Name turns the session Jid into the shown text.
                        string tual = session.Subject;
                        if (string.IsNullOrEmpty(session.Subject))
                        {
                            tual = Util.SendId2Name(session.Jid);
                        }
                        sb.Append(tual);
                    }
                    h4.Content = "To: " + sb.ToString();
                    h4.SetStyle("text-align: left");
                    div_SessionsTitle.AddElement(h4);


                    DivElement divElementChatSection = new DivElement();
                    // The bottom border separates consecutive sessions on the single page. The
                    // header div goes in first, so it stays above the messages.
                    divElementChatSection.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                    divElementChatSection.AddElement(div_SessionsTitle);
                    if (session.ChatMessages != null)
                    {
                        // Send_date is parsed as en-US for sorting only, as in the paged exporter,
                        // and the raw string is shown. A date that does not parse throws out of the sort
                        // and ends the whole export. The paged exporter keeps the stored order
                        // instead.
                        foreach (ChatMessage msg in session.ChatMessages.OrderBy(p => DateTime.Parse(p.Send_date, CultureInfo.CreateSpecificCulture("en-US"))))
                        {
                            if (stop)
                                break;
                            // Text messages with null Content are dropped and get no box. Text
                            // with an empty string still gets a box.
                            if (msg.Type == ChatMsgType.ANDROID_MSG_CONTENT_TEXT && msg.Content == null)
                                continue;
                            // The time is shown exactly as stored here. The sender falls back to
                            // Util.SendId2Name of Send_id when Send_name is null or empty.
                            SessionBox sessionBox = new SessionBox();
                            sessionBox.SessionTime = msg.Send_date;
                            if (string.IsNullOrEmpty(msg.Send_name))
                            {
                                sessionBox.Sender = Util.SendId2Name(msg.Send_id);
                            }
                            else
                                sessionBox.Sender = msg.Send_name;
                            sessionBox.FromMe = msg.Is_from_me;
                            // Each case wraps its own work in a try and only logs failures. A
                            // message whose content could not be built still gets its box appended
                            // below, with time and sender but without Content, and the loop goes
                            // on to the next message.
                            switch (msg.Type)
                            {
                                // Unknown messages get no content object. They still appear as an
                                // empty box with time and sender.
                                case ChatMsgType.ANDROID_MSG_CONTENT_UNKNOWN:
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_TEXT:
                                    {
                                        try
                                        {
                                            TextSession textSession = new TextSession();
                                            textSession.Text = msg.Content;
                                            sessionBox.Content = textSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // The thumbnail path is passed on as stored. Only the sticker case
                                // below checks that the file exists.
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC:
                                    {
                                        try
                                        {
                                            ImageSession imgSession = new ImageSession(msg.Thumb_path);
                                            sessionBox.Content = imgSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // A missing sticker thumbnail is replaced by defaultSticker.webp
                                // from the config/icons folder under the application base
                                // directory, so every sticker shows an image.
                                case ChatMsgType.ANDROID_MSG_CONTENT_STICKERS:
                                    {
                                        try
                                        {
                                            ImageSession imgSession = null;
                                            if (File.Exists(msg.Thumb_path))
                                            {
                                                imgSession = new ImageSession(msg.Thumb_path);
                                            }
                                            else
                                            {
                                                imgSession = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                            }
                                            sessionBox.Content = imgSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // Only the duration is passed on; the second argument is null.
                                // pull puts the bubble on the right for the phone owner's messages
                                // and on the left for everyone else.
                                case ChatMsgType.ANDROID_MSG_CONTENT_AUDIO:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            AudioSession audioSession = new AudioSession(msg.Media_Duration, null, pull);

                                            sessionBox.Content = audioSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // A video box gets content only when Media_size is non-null.
                                // Otherwise the box stays empty. The shown name is what
                                // PathExtension.TSGetFileName returns for Media_name.
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }
                                            if (msg.Media_size != null)
                                            {
                                                VideoSession videoSession = new VideoSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), pull);
                                                sessionBox.Content = videoSession;//替换内容
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // Same rule as video: a null Media_size leaves the box without
                                // content, and the size is shown through its ToString form.
                                case ChatMsgType.ANDROID_MSG_CONTENT_FILE_ATTACH:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }
                                            if (msg.Media_size != null)
                                            {
                                                FileSession fileSession = new FileSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), pull);
                                                sessionBox.Content = fileSession;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>{ex.Message}");
                                        }
                                    }
                                    break;

                                // The location box takes the message text and the thumbnail path
                                // as stored, with the same left/right rule as the other media.
                                case ChatMsgType.ANDROID_MSG_CONTENT_LOCATION:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            LocationSession locationSession = new LocationSession(msg.Content, msg.Thumb_path, pull);
                                            sessionBox.Content = locationSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // The vCard is parsed inline here; the paged exporter uses
                                // GetContactInfo instead. A null Content makes the StringReader
                                // constructor throw ArgumentNullException, which the catch logs,
                                // so the box has no content.
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            ContactInfo info = new ContactInfo();
                                            VCard vcardinfo = new VCard();
                                            // The reader fills vcardinfo from the whole Content
                                            // string. Name comes from the formatted name and the
                                            // description from the first phone, if there is one.
                                            using (TextReader tr = new StringReader(msg.Content))
                                            {
                                                VCardReader.VCardReader reader = new VCardReader.VCardReader();
                                                reader.ReadInto(vcardinfo, tr);
                                            }
                                            info.Name = vcardinfo.FormattedName;
                                            if (vcardinfo.Phones.Count > 0)
                                            {
                                                info.Description = vcardinfo.Phones[0].FullNumber;
                                            }
                                            VCardSession vCardSession = new VCardSession(info.Name, info.Description, pull, info.TypeString);
                                            sessionBox.Content = vCardSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // A multi-card message is parsed the same way as a single card, so
                                // only the name and first phone the reader leaves in one VCard are
                                // shown. The paged exporter counts the cards instead.
                                case ChatMsgType.ANDROID_MSG_CONTENT_MUlIT_CARD:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            ContactInfo info = new ContactInfo();
                                            VCard vcardinfo = new VCard();
                                            using (TextReader tr = new StringReader(msg.Content))
                                            {
                                                VCardReader.VCardReader reader = new VCardReader.VCardReader();
                                                reader.ReadInto(vcardinfo, tr);
                                            }
                                            info.Name = vcardinfo.FormattedName;
                                            if (vcardinfo.Phones.Count > 0)
                                            {
                                                info.Description = vcardinfo.Phones[0].FullNumber;
                                            }
                                            VCardSession vCardSession = new VCardSession(info.Name, info.Description, pull, info.TypeString);
                                            sessionBox.Content = vCardSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // These notice cases show the enum member's name as literal text,
                                // not the message content or a localized string. FromMe set to
                                // null marks the box as a notice and not as sent by either side.
                                case ChatMsgType.ANDROID_MSG_CONTENT_INSTANT_VIDEO:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>{ex.Message}");
                                        }
                                    }
                                    break;
                                // Unlike the fixed-text notices around it, a call notice shows the
                                // message's own Content.
                                case ChatMsgType.ANDROID_MSG_CONTENT_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VOICE_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC_AND_TEXT:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_COUPONS_CARD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_EMOJI:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>{ex.Message}");
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SMALL_APP:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>{ex.Message}", ex);
                                        }
                                    }
                                    break;

                                // The continue jumps straight to the next message, so the append
                                // at the end of the loop is skipped. These notices are never
                                // written to the page, and the box built here is thrown away.
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                // Self-add notices show their stored Content and, unlike the case
                                // above, do get appended.
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SELF_ADD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                // All of these system and group event types share one path. The
                                // shown sentence comes from NotifyMsgStrHelper, which gets the
                                // message, the owner's Jid and the view.
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_NOTICE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CHANGE_SUBJECT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_ME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED_VIA_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ICON_UPDATED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SUBJECT_NAME_UPDATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_DELETE_MEMBER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_DELETED_MSG:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_GUEST:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SECOND_AUTH:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_RECOVER_MEMBER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_NON_VERIFY_MOBILE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_MULIT_ADD_NOT_ME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_APP_UPDATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_YOU:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_YOU2:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR_ALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CREATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_LINK_OPEN:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_EXT_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_EXT_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_LINK_OPEN:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SOMEONE_ADD_OUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SOMEONE_OUT:
                                    {
                                        try
                                        {
                                            // _baseView is only assigned by ItemSessionToHtml.
                                            // Here it is whatever an earlier paged export left
                                            // behind, or null if none has run in this process.
                                            // MyJid is whatever the caller last stored.
                                            string message = NotifyMsgStrHelper.GetMsgString(msg, MyJid, _baseView);

                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = message;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                            }
                            // The box is appended whether or not a case managed to set its
                            // Content.
                            divElementChatSection.AddElement(sessionBox.GetElement());
                        }
                    }
                    divChat.AddElement(divElementChatSection);
                }
                divElementFather.AddElement(divChat);
                body.AddElement(divElementFather);
                // FileMode.Create replaces an existing file of the same name; no unused-name
                // search is done for this single-file export.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    // Encoding.UTF8.GetBytes emits no byte-order mark, so the file starts directly
                    // with the markup.
                    byte[] bytes = Encoding.UTF8.GetBytes(document.ToString());
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                }
            }
        }

        /// <summary>
        /// The device owner's Jid, set from outside and read only when group notices are turned
        /// into text. Its empty default is passed through unchanged when nobody has set it.
        /// </summary>
        public static string MyJid = string.Empty;
        /// <summary>
        /// Chat Session to html.
        /// </summary>
        /// <param name="targetFolder">The file Path.</param>
        /// <param name="data">The data.</param>
        /// <param name="title">The title.</param>
        public static void ItemSessionToHtml(string targetFolder, List<Chatsession> data, string title, ref bool stop, System.Func<string, string> Localization, object objView, Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            LogHelper.WriteLog($"WhatsApp ItemSessionToHtml Enter--", "");
            // The view is found by walking up from objView on the UI thread. The lookup is queued,
            // and this thread then sleeps 500 ms before going on. objView must be a
            // WhatsAppDataView for the cast inside the lambda to succeed.
            if (_baseView == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => { _baseView = VisualTreeHelperEx.GetParentObject<Views.BaseView>((WhatsAppDataView)objView); });
                Thread.Sleep(500);
            }
            // Sessions with at most this many messages get one page. Larger sessions are cut into
            // pages of exactly this size plus a remainder.
            int sessionBoxTotal = 50000;
            // The static counters are reset here, before any ItemSessionLessThan5w call reads
            // them, so progress and the session count start from zero on every export.
            indexProgress = 0;
            exportCount = 0;
            messageCount = 0;
            if (data != null)
            {
                // Clearing isbreak lets a new export run after an earlier one was aborted. It is
                // reset only when data is non-null.
                isbreak = false;
                // Every session must have a non-null ChatMessages list. This sum runs outside the
                // try below, so a null list throws to the caller before any page is written.
                foreach (Chatsession session in data)
                {
                    messageCount += session.ChatMessages.Count;
                }
                try
                {
                    // The session loop itself never reads stop. Once stop is set, each later call
                    // breaks at its first message and still writes a page that holds only the
                    // header.
                    foreach (Chatsession session in data)
                    {
                        // Small sessions get an empty fileName, so ItemSessionLessThan5w names the
                        // page with GetFileName inside targetFolder.
                        if (session.ChatMessages.Count <= sessionBoxTotal)
                        {
                            ItemSessionLessThan5w(targetFolder, session, title, ref stop, Localization, "", ProgressAction, ProgressCountAction);
                        }
                        else
                        {
                            int fileNameIndex = 0;
                            int currentIndex = 0;
                            // The folder for a split session takes the full name GetFileName would
                            // give its single page, ".html" included, for example "Family.html".
                            // The numbered pages chat1.html, chat2.html and so on go inside it.
                            string childDir = GetFileName(session, targetFolder);

                            if (!Directory.Exists(childDir))
                            {
                                Directory.CreateDirectory(childDir);//If a session item of html messages has more than 50000 recordes, HTML folder will be created and Html messages will be stored in this folder.
                            }
                            // Example: 120000 messages give ranges 0–49999, 50000–99999 and
                            // 100000–119999, written as chat1.html, chat2.html and chat3.html,
                            // after which the loop breaks.
                            while (true)
                            {
                                fileNameIndex++;
                                // Each chunk is a shallow copy of the session metadata, so every
                                // page of the split shows the same "To:" header. Only ChatMessages
                                // differs between chunks.
                                Chatsession chatsession = new Chatsession();
                                chatsession.ChatMembers = session.ChatMembers;
                                chatsession.Deleted = session.Deleted;
                                chatsession.Jid = session.Jid;
                                chatsession.ProfileImagePath = session.ProfileImagePath;
                                chatsession.SessionType = session.SessionType;
                                chatsession.Subject = session.Subject;
                                // A full 50000-message chunk is taken while one still fits. The
                                // chunk's page path is given explicitly, so GetFileName is not
                                // consulted for chunks.
                                if (currentIndex + sessionBoxTotal <= session.ChatMessages.Count)
                                {
                                    List<ChatMessage> thirtyoneThousandMessage = session.ChatMessages.GetRange(currentIndex, sessionBoxTotal);
                                    chatsession.ChatMessages = thirtyoneThousandMessage;
                                    ItemSessionLessThan5w(childDir, chatsession, title, ref stop, Localization, System.IO.Path.Combine(childDir, "chat" + fileNameIndex + ".html"), ProgressAction, ProgressCountAction);
                                    currentIndex += sessionBoxTotal;
                                    continue;
                                }
                                else
                                {
                                    // The remainder goes on the last page. When the count is an
                                    // exact multiple of 50000, for example 100000, this range has
                                    // length 0, and a last page with only the header is written.
                                    List<ChatMessage> thirtyoneThousandMessage = session.ChatMessages.GetRange(currentIndex, session.ChatMessages.Count - currentIndex);
                                    chatsession.ChatMessages = thirtyoneThousandMessage;
                                    ItemSessionLessThan5w(childDir, chatsession, title, ref stop, Localization, System.IO.Path.Combine(childDir, "chat" + fileNameIndex + ".html"), ProgressAction, ProgressCountAction);
                                    break;
                                }
                            }
                        }
                        // Counts sessions finished, split or not. ItemSessionLessThan5w reports it
                        // before this increment, so it reports the sessions done before the
                        // current one.
                        exportCount++;
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // Raised here by the loop, for example by CreateDirectory. isbreak is set, the
                    // original is logged, and the caller receives a new DirectoryNotFoundException
                    // that carries no inner exception. The final progress call below is skipped.
                    LogHelper.WriteLog($"", "WhatsApp ItemSessionToHtml is error==>", ex);
                    isbreak = true;
                    throw new DirectoryNotFoundException();
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and not rethrown. The sessions after the
                    // failing one are skipped, because the loop sits inside this try, and the
                    // export still reports 100.
                    LogHelper.WriteLog($"", "ItemSessionToHtml Path is not Exists===>", ex);
                }
                // 100 is reported after the loop whether the export finished, was stopped through
                // stop, or ended with a logged exception.
                if (ProgressAction != null)
                    ProgressAction(100);
            }
        }

        /// <summary>
        /// Abort flag shared by every page of a paged export. Once set, the remaining
        /// ItemSessionLessThan5w calls return at their first message or before writing, until
        /// ItemSessionToHtml clears it on the next run.
        /// </summary>
        static bool isbreak = false;
        /// <summary>
        /// Number of sessions fully handled so far in the current paged export, passed to
        /// ProgressCountAction.
        /// </summary>
        static int exportCount = 0;
        /// <summary>
        /// Chat Session to html.
        /// </summary>
        /// <param name="targetFolder">The file Path.</param>
        /// <param name="data">The data.</param>
        /// <param name="title">The title.</param>
        static void ItemSessionLessThan5w(string targetFolder, Chatsession data, string title, ref bool stop, System.Func<string, string> Localization, string fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            // The outer handlers below catch everything, so this method never lets an exception
            // reach ItemSessionToHtml. The rethrow from the inner message-loop handler lands here
            // too.
            try
            {
                Document document = new Document();
                Body body = new Body();
                document.HtmlBody = body;

                DivElement divElementFather = new DivElement();
                divElementFather.SetId("main");
                DivElement divElementCenterTitle = new DivElement();
                Element eleTitle = new Element("h1");
                eleTitle.Content = title;
                eleTitle.SetStyle("text-align: center;vertical-align: middle;");
                Element eleExpTime = new Element("h3");
                // With a null Localization the ?. yields null, and the subtitle has no text.
                eleExpTime.Content = Localization?.Invoke("recover_pc_data_title_search");
                eleExpTime.SetStyle("text-align: center;vertical-align: middle;");
                divElementCenterTitle.AddElement(eleTitle);
                divElementCenterTitle.AddElement(eleExpTime);
                divElementFather.AddElement(divElementCenterTitle);
                DivElement divChat = new DivElement();
                divChat.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                divChat.SetId("chat");

                DivElement div_SessionsTitle = new DivElement();
                div_SessionsTitle.SetId("div_SessionsTitle");


                Element h4 = new Element("h4");

                StringBuilder sb = new StringBuilder();
                // Header rules match the single-file export: members for PERSONAL and BUSINESS
                // sessions, and the subject or converted Jid for the rest, with the trailing ", "
                // removed.
                if (data.SessionType == WhatsAppSessionType.PERSONAL || data.SessionType == WhatsAppSessionType.BUSINESS)
                {
                    if (data.ChatMembers != null)
                    {
                        string semtemp;
                        data.ChatMembers.ForEach(q =>
                        {
                            semtemp = ChatUserManager.GetInstance().GetUser(q.Jid);
                            if (!string.IsNullOrEmpty(q.MemberName))
                            {
                                // Named members show as MemberName followed by Util.SendId2Name of
                                // the Jid in parentheses. Unnamed ones show only that converted
                                // Jid. Both branches assign semtemp, so the ChatUserManager name
                                // is not what is appended.
                                semtemp = q.MemberName + "(" + Util.SendId2Name(q.Jid) + ")";
                            }
                            else
                                semtemp = Util.SendId2Name(q.Jid);
                            sb.Append(semtemp);
                            sb.Append(", ");
                        });
                        if (sb.Length >= 2)
                            sb.Remove(sb.Length - 2, 2);
                    }
                }
                else
                {
                    string tual = data.Subject;
                    if (string.IsNullOrEmpty(data.Subject))
                    {
                        tual = Util.SendId2Name(data.Jid);
                    }
                    sb.Append(tual);
                }
                h4.Content = "To: " + sb.ToString();
                h4.SetStyle("text-align: left");
                div_SessionsTitle.AddElement(h4);


                DivElement divElementChatSection = new DivElement();
                divElementChatSection.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                divElementChatSection.AddElement(div_SessionsTitle);

                // Messages are used in their stored order, with no sort, so an unparsable date
                // cannot stop the page from being built.
                if (data.ChatMessages != null)
                {
                    try
                    {
                        foreach (ChatMessage msg in data.ChatMessages)
                        {
                            // isbreak is checked before stop. An abort leaves without writing this
                            // page, while a stop breaks out and still writes the messages gathered
                            // so far.
                            if (isbreak)
                                return;
                            if (stop)
                                break;
                            // The counter goes up before the null-text skip, so skipped messages
                            // still count, and indexProgress reaches messageCount when every
                            // message has been visited.
                            indexProgress++;
                            if (msg.Type == ChatMsgType.ANDROID_MSG_CONTENT_TEXT && msg.Content == null)
                                continue;
                            SessionBox sessionBox = new SessionBox();
                            // The date is parsed as en-US so stored dates read the same whatever
                            // the machine's culture. It is shown as 24-hour ISO-like text, for
                            // example "2019-03-05 14:07:09". A date that does not parse, such as
                            // the "0000-00-00 00:00:00" placeholder, is shown as stored, so the
                            // page is still written.
                            DateTime sendDate;
                            sessionBox.SessionTime = DateTime.TryParse(msg.Send_date, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out sendDate) ? sendDate.ToString("yyyy-MM-dd HH:mm:ss") : msg.Send_date;
                            if (string.IsNullOrEmpty(msg.Send_name))
                            {
                                sessionBox.Sender = Util.SendId2Name(msg.Send_id);
                            }
                            else
                                sessionBox.Sender = msg.Send_name;
                            sessionBox.FromMe = msg.Is_from_me;
                            // The comparison is exact and case-sensitive with "deleted". Such
                            // messages get a 3-unit red border, and all others get thickness 0.
                            if (msg.Deleted == "deleted")
                            {
                                sessionBox.BorderThickness = new System.Windows.Thickness(3);
                                sessionBox.BorderBrush = new SolidColorBrush(Colors.Red);
                            }
                            else
                            {
                                sessionBox.BorderThickness = new System.Windows.Thickness(0);
                            }

                            switch (msg.Type)
                            {
                                case ChatMsgType.ANDROID_MSG_CONTENT_UNKNOWN:
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_TEXT:
                                    {
                                        try
                                        {
                                            TextSession textSession = new TextSession();
                                            textSession.Text = msg.Content;
                                            // Deleted text messages also get red text, on top of
                                            // the red border set above.
                                            if (msg.Deleted == "deleted")
                                            {
                                                textSession.Forground = new SolidColorBrush(Colors.Red);
                                            }
                                            sessionBox.Content = textSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC:
                                    {
                                        try
                                        {
                                            ImageSession imgSession = new ImageSession(msg.Thumb_path);
                                            sessionBox.Content = imgSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_STICKERS:
                                    {
                                        try
                                        {
                                            ImageSession imgSession = null;
                                            if (File.Exists(msg.Thumb_path))
                                            {
                                                imgSession = new ImageSession(msg.Thumb_path);
                                            }
                                            else
                                            {
                                                imgSession = new ImageSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp"));
                                            }
                                            sessionBox.Content = imgSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_STICKER===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_AUDIO:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            AudioSession audioSession = new AudioSession(msg.Media_Duration, null, pull);

                                            sessionBox.Content = audioSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_AUDIO===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }
                                            if (msg.Media_size != null)
                                            {
                                                VideoSession videoSession = new VideoSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), pull);
                                                sessionBox.Content = videoSession;//替换内容
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FILE_ATTACH:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }
                                            if (msg.Media_size != null)
                                            {
                                                FileSession fileSession = new FileSession(PathExtension.TSGetFileName(msg.Media_name), msg.Media_size.ToString(), pull);
                                                sessionBox.Content = fileSession;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_FILE_ATTACH===>{ex.Message}", ex);
                                        }
                                    }
                                    break;

                                case ChatMsgType.ANDROID_MSG_CONTENT_LOCATION:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            LocationSession locationSession = new LocationSession(msg.Content, msg.Thumb_path, pull);
                                            sessionBox.Content = locationSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_LOCATION===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CONTACT_CARD:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }

                                            // GetContactInfo returns null for null or unparsable
                                            // vCard text. info.Name then throws, the catch logs
                                            // it, and the box stays without content.
                                            ContactInfo info = GetContactInfo(msg.Content);
                                            VCardSession vCardSession = new VCardSession(info.Name, info.Description, pull, info.TypeString);
                                            sessionBox.Content = vCardSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_MUlIT_CARD:
                                    {
                                        try
                                        {
                                            string pull = "left";
                                            if (msg.Is_from_me)
                                            {
                                                pull = "right";
                                            }
                                            // GetContactInfos splits the content into separate
                                            // cards. Cards that fail to parse are left out, so the
                                            // count can be lower than the number of cards in the
                                            // text.
                                            List<ContactInfo> infos = GetContactInfos(msg.Content);
                                            // The first card's name and the number of other cards
                                            // are the first and second format arguments, so cards
                                            // A, B and C give A and 2. No parsed cards make
                                            // infos[0] throw, and a null Localization makes
                                            // string.Format throw; both are caught, leaving no
                                            // content.
                                            string name = string.Format(Localization?.Invoke("whatapp_notice_mulit_card"), infos[0].Name, infos.Count - 1);
                                            VCardSession vCardSession = new VCardSession(name, "", pull, "");
                                            sessionBox.Content = vCardSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CONTACT_CARD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_INSTANT_VIDEO:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_INSTANT_VIDEO";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_INSTANT_VIDEO===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_CALL===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VOICE_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VOICE_CALL";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VOICE_CALL===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_CALL:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VIDEO_CALL";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_CALL===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_RED_PACKET:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_RED_PACKET";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_RED_PACKET===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_MONEY_TRANSFER:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_MONEY_TRANSFER";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_MONEY_TRANSFER===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SYSTEM_MESSAGE";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SYSTEM_MESSAGE===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_PIC_AND_TEXT:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_PIC_AND_TEXT";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_PIC_AND_TEXT===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_VIDEO_AND_TEXT";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_VIDEO_AND_TEXT===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_COUPONS_CARD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_COUPONS_CARD";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_COUPONS_CARD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_EMOJI:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SMALL_APP:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SMALL_APP";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SMALL_APP===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = "ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_SUBSCRIBE_NEWS===>{ex.Message}", ex);
                                        }
                                    }
                                    break;

                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                            // As in the single-file export, continue skips the
                                            // append and the progress call for this message, so
                                            // one-to-one add notices are left off the page.
                                            // indexProgress has already counted the message.
                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_ONE_TO_ONE_ADD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SELF_ADD:
                                    {
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = msg.Content;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ChatSessionToHtml.ANDROID_MSG_CONTENT_GROUP_SELF_ADD===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                                case ChatMsgType.ANDROID_MSG_CONTENT_FACEBOOK_NOTICE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CHANGE_SUBJECT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_ME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CLICK_ADDED_VIA_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ICON_UPDATED:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SUBJECT_NAME_UPDATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_DELETE_MEMBER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_DELETED_MSG:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_GUEST:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SECOND_AUTH:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_RECOVER_MEMBER:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_NON_VERIFY_MOBILE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_MULIT_ADD_NOT_ME:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_APP_UPDATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_YOU:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_ADD_YOU2:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR_ALL:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_CLEAR:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_CREATE:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_LINK_OPEN:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_EXT_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_DELETE_EXT_LINK:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_YOU_LINK_OPEN:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SOMEONE_ADD_OUT:
                                case ChatMsgType.ANDROID_MSG_CONTENT_GROUP_SOMEONE_OUT:
                                    {
                                        try
                                        {
                                            // _baseView comes from the lookup ItemSessionToHtml
                                            // queued on the UI thread at the start of the export.
                                            string message = NotifyMsgStrHelper.GetMsgString(msg, MyJid, _baseView);

                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = message;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("", $"ANDROID_MSG_CONTENT_FACEBOOK_NOTICE ===>{ex.Message}", ex);
                                        }
                                    }
                                    break;
                            }
                            divElementChatSection.AddElement(sessionBox.GetElement());

                            // The percentage covers the whole export. With sessions of 100, 200
                            // and 700 messages, messageCount is 1000, and the 250th message
                            // visited reports 25.
                            if (ProgressAction != null)
                                ProgressAction((Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount)) * 100);
                        }
                        // Called once per page after its message loop. All chunks of a split
                        // session report the same value, because exportCount only moves after the
                        // whole session.
                        if (ProgressCountAction != null)
                            ProgressCountAction(exportCount);
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // Reports 100 and sets isbreak. The new exception thrown next is caught by
                        // this method's own outer DirectoryNotFoundException handler, which logs
                        // it, so it does not reach ItemSessionToHtml. The flag makes the remaining
                        // calls return early.
                        if (ProgressAction != null)
                            ProgressAction(100);
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }
                }
                divChat.AddElement(divElementChatSection);
                divElementFather.AddElement(divChat);
                body.AddElement(divElementFather);
                // Only single-page sessions arrive with an empty fileName. Chunk pages come with
                // their chatN.html path already set.
                if (string.IsNullOrEmpty(fileName))
                    fileName = GetFileName(data, targetFolder);

                try
                {
                    // FileMode.Create replaces a file of the same name. GetFileName has already
                    // picked a name no file or folder uses.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // This check runs after the stream has opened with FileMode.Create, so
                        // when isbreak is set the file exists but nothing is written to it.
                        if (isbreak)
                            return;
                        byte[] bytes = Encoding.UTF8.GetBytes(document.ToString());
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Flush();
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // A missing folder while writing sets isbreak, so every later page of this
                    // export is skipped. Nothing is rethrown.
                    isbreak = true;
                    LogHelper.WriteLog($"", $"DirectoryNotFoundException1====>{ex.ToString()}");
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                // Same effect as the write handler: logged, isbreak set, nothing rethrown.
                isbreak = true;
                LogHelper.WriteLog($"", $"DirectoryNotFoundException2====>{ex.ToString()}");
            }
            catch (Exception ex)
            {
                // Any other failure loses only this page. The exception is logged, isbreak is left
                // alone, and the export goes on to the next session.
                LogHelper.WriteLog($"", $"ItemSessionToHtml Generate html failed===>", ex);
            }
        }

        /// <summary>
        /// Returns a full .html path in targetFolder that no existing file or folder uses. It
        /// creates nothing, so two calls before a write can return the same path.
        /// </summary>
        static string GetFileName(Chatsession data, string targetFolder)
        {
            string fileName = string.Empty;
            // Sessions with no subject get a numbered stem through GenerateFileName. Sessions with
            // a subject use the subject itself.
            if (string.IsNullOrEmpty(data.Subject))
            {
                if (data.SessionType == WhatsAppSessionType.BUSINESS || data.SessionType == WhatsAppSessionType.PERSONAL)
                {
                    // PERSONAL and BUSINESS sessions without a subject get the stem "Group":
                    // Group1.html, or Group2.html when Group1.html is taken.
                    fileName = GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    if (!string.IsNullOrEmpty(data.Jid))
                    {
                        // The stem is the ChatUserManager name for the Jid, so a name "Ann" gives
                        // Ann1.html. This branch does not replace characters in the name.
                        fileName = GenerateFileName(targetFolder, ChatUserManager.GetInstance().GetUser(data.Jid), 1);
                    }
                    else
                    {
                        // Sessions with neither subject nor Jid get User1.html, User2.html and so
                        // on.
                        fileName = GenerateFileName(targetFolder, "User", 1);
                    }
                }

            }
            else
            {
                string subject = data.Subject;
                // Each character from Path.GetInvalidFileNameChars becomes "_", so the subject
                // "a/b:c" gives "a_b_c.html".
                if (subject.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    foreach (char invalid in Path.GetInvalidFileNameChars())
                    {
                        subject = subject.Replace(invalid.ToString(), "_");
                    }
                }
                fileName = Path.Combine(targetFolder, subject + ".html");
            }
            // The path is rebuilt from targetFolder and whatever PathExtension.TSGetFileName
            // returns for the chosen path, before the clash check below.
            fileName = Path.Combine(targetFolder, TS.Common.PathExtension.TSGetFileName(fileName));

            // A name clash is resolved by counting up, so "x(1).html", "x(2).html" and so on are
            // tried until no file or folder has the name.
            if (File.Exists(fileName) || Directory.Exists(fileName))
            {
                string baseName = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);
                int suffix = 1;
                fileName = Path.Combine(targetFolder, baseName + "(" + suffix + ")" + extension);
                while (File.Exists(fileName) || Directory.Exists(fileName))
                {
                    suffix++;
                    fileName = Path.Combine(targetFolder, baseName + "(" + suffix + ")" + extension);
                }
            }
            return fileName;
        }

        /// <summary>
        /// This tries name1.html, name2.html and so on until no file or folder has the name. It
        /// recurses once per existing entry, so the depth grows with the number of clashes.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            // Example: when Group1.html and Group2.html both exist, the recursion returns the path
            // for Group3.html. The index starts at whatever the caller passes.
            string fileName = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(fileName) || Directory.Exists(fileName))
            {
                fileName = GenerateFileName(folder, defaultName, index += 1);
            }
            return fileName;
        }

        /// <summary>
        /// Splits multi-card vCard text into separate cards and parses each one. Cards that fail to
        /// parse are left out, so the list can be empty. A null string makes Split throw, and that
        /// is left to the caller.
        /// </summary>
        public static List<ContactInfo> GetContactInfos(string vcardString)
        {
            List<ContactInfo> info = new List<ContactInfo>();
            // The separator is "END:VCARD" followed by a line feed, and empty pieces are removed.
            // Two cards each ending in that separator therefore give two pieces.
            string[] spliter = { "END:VCARD\n" };
            string[] vcards = vcardString.Split(spliter, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < vcards.Length; i++)
            {
                // Split removes the separator, so it is appended again for the reader to see a
                // complete card.
                string vcard = vcards[i] + "END:VCARD";
                ContactInfo item = GetContactInfo(vcard);
                if (item != null)
                {
                    info.Add(item);
                }
            }
            return info;
        }

        /// <summary>
        /// Reads one vCard into a ContactInfo with Name set from the formatted name and Description
        /// from the first phone. TypeString is not set here. Null input and any parse failure both
        /// give null.
        /// </summary>
        public static ContactInfo GetContactInfo(string vcardString)
        {
            // Null input returns null without logging, while a parse failure below is logged
            // before null is returned.
            if (vcardString == null) return null;
            ContactInfo info = new ContactInfo();
            VCard vcardinfo = new VCard();
            try
            {
                using (TextReader tr = new StringReader(vcardString))
                {
                    VCardReader.VCardReader reader = new VCardReader.VCardReader();
                    reader.ReadInto(vcardinfo, tr);
                }
                info.Name = vcardinfo.FormattedName;
                // Only the first phone is kept. A card with no phones leaves Description unset.
                if (vcardinfo.Phones.Count > 0)
                {
                    info.Description = vcardinfo.Phones[0].FullNumber;
                }

            }
            catch (Exception ex)
            {
                // Any exception from the reader or the property reads turns the result into null,
                // so callers must check for null before using the result.
                info = null;
                LogHelper.WriteLog("", $"ChatContent.GetContactInfo===>GetContactInfo failed", ex);
            }
            return info;
        }
    }
}
