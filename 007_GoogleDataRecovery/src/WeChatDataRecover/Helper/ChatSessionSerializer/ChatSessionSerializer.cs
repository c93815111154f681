/*
 * Turns recovered WeChat conversations into standalone HTML pages, one per conversation or one
 * folder of numbered pages for very large ones. ItemSessionToHtml walks the conversations, splits
 * any conversation larger than the page limit, and hands each slice to ItemSessionLessThan5w. That
 * method builds a tree of Element objects (Document, Body, DivElement, SessionBox and the per-type
 * session classes), turns it into markup with ToString and writes it as UTF-8. Progress,
 * name-collision counters and an abort flag live in static fields that ItemSessionToHtml resets at
 * the start of each run, so concurrent runs would share them. The contact helpers at the end parse
 * vCard text into ContactInfo models on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Media;
using VCardReader;
using log4net;
using TS.UI.Presentations;
using WeChatDataRecover.Views;
using System.Windows;
using System.Globalization;
using System.Net;
using UltData_Android.Helper;

namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    /// <summary>
    /// All members are static, so the fields below carry state across the nested calls of one
    /// export run. They also carry over between runs unless ItemSessionToHtml resets them.
    /// </summary>
    public class ChatSessionSerializer
    {

        private static ILog logger = LogManager.GetLogger("ChatSessionSerializer");
        /// <summary>
        /// Total message count over every conversation in the current export. It is the denominator
        /// of the percentage reported from ItemSessionLessThan5w, so progress stays continuous
        /// across conversations and pages.
        /// </summary>
        private static int messageCount = 0;
        /// <summary>
        /// Messages processed so far in the whole export, not per conversation. Skipped empty text
        /// messages still count, so the percentage reaches the total.
        /// </summary>
        private static int indexProgress = 0;
        /// <summary>
        /// Suffix counter for resolving file-name collisions. It is shared by all conversations of
        /// one run and reset at the start of ItemSessionToHtml, so suffixes keep rising within a
        /// run.
        /// </summary>
        private static int moreNameCount = 0;
        /// <summary>
        /// Looked up only on the first call and kept for later calls, because the lookup is skipped
        /// once this is non-null.
        /// </summary>
        private static Views.BaseView _baseView = null;
        /// <summary>
        /// Number of conversations finished so far, passed to ProgressCountAction after each one.
        /// </summary>
        private static int exportCount = 0;
        public static string MyJid = string.Empty;
        /// <summary>
        /// Abort flag set when a directory disappears or cannot be reached. Once set, the message
        /// loop returns without writing the page, and the write step also checks it before writing.
        /// It is cleared only at the start of a run with non-null data.
        /// </summary>
        private static bool isbreak = false;
        /// <summary>
        /// Exports each conversation in data under targetFolder. stop is read before each
        /// conversation and, further down, before each message. Once it is true, no further
        /// conversations start, and the page in progress is still written with the messages
        /// gathered so far. When data is non-null, ProgressAction receives percentages and a final
        /// 100. ProgressCountAction receives the running count of finished conversations.
        /// Localization, when given, supplies the subtitle text.
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<Models.WeChatFileInfo> data, string title, ref bool stop, Func<string, string> Localization, object objView, Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            // The visual-tree lookup is queued to the UI thread and not awaited. The half-second
            // sleep is the only wait before the export continues, and objView must be a
            // WeChatShowView for the cast inside the lambda.
            if (_baseView == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _baseView = VisualTreeHelperEx.GetParentObject<Views.BaseView>((WeChatShowView)objView);
                });
                System.Threading.Thread.Sleep(500);
            }
            // Page limit: a conversation with at most this many messages becomes one page; larger
            // ones are cut into slices of this size.
            int max = 50000;
            indexProgress = 0;
            exportCount = 0;
            moreNameCount = 0;
            // With null data, nothing is written and no progress is reported; the counters above
            // are still reset.
            if (data != null)
            {
                isbreak = false;
                messageCount = 0;
                // The total is summed up front so that per-message progress can be shown as a
                // share of the whole export.
                foreach(var item in data)
                {
                    messageCount += item.ChatMessageDetail.Count;
                }
                try
                {
                    foreach (var item in data)
                    {
                        if (stop)
                        {
                            break;
                        }
                        // Small conversations go straight to one page. An empty fileName lets
                        // ItemSessionLessThan5w choose and de-duplicate the name itself.
                        if (item.ChatMessageDetail.Count <= max)
                        {
                            ItemSessionLessThan5w(targetFolder, item, title, ref stop, Localization, string.Empty, ProgressAction, ProgressCountAction);
                        }
                        else
                        {
                            // page numbers the output files from 1, and index is the start of the
                            // next slice in ChatMessageDetail.
                            int page = 0;
                            int index = 0;
                            // The name GetFileName would give the single page, extension included,
                            // is used here as a folder, and the numbered pages chat1.html,
                            // chat2.html and so on go inside it.
                            string lessthanOne =  GetFileName(item, targetFolder);
                            if (!Directory.Exists(lessthanOne))
                            {
                                Directory.CreateDirectory(lessthanOne);
                            }
                            while (true)
                            {
                                page++;
                                // Each slice gets a fresh WeChatFileInfo that copies the
                                // conversation's identity fields, so every page shows the same
                                // header as the whole conversation would.
                                Models.WeChatFileInfo file = new Models.WeChatFileInfo();
                                file.MessageMember = item.MessageMember;
                                file.IsDeleteData = item.IsDeleteData;
                                file.MessageHeadPic = item.MessageHeadPic;
                                file.IsGroupMessage = item.IsGroupMessage;
                                file.MessageMemberNoNumber = item.MessageMemberNoNumber;
                                // Full slices are taken while a whole page still fits. For
                                // example, with 120000 messages, pages 1 and 2 take ranges
                                // starting at 0 and 50000 with 50000 each. The third pass has
                                // 150000 > 120000 and goes to the else branch.
                                if (index + max <= item.ChatMessageDetail.Count)
                                {

                                    List<Models.SelecteMessageDetail> selectedMessageList = item.ChatMessageDetail.GetRange(index, max);
                                    file.ChatMessageDetail = selectedMessageList;
                                    ItemSessionLessThan5w(lessthanOne, file, title, ref stop, Localization, Path.Combine(lessthanOne,  "chat" + page + ".html"), ProgressAction, ProgressCountAction);
                                    index += max;
                                }
                                else
                                {
                                    // The remainder slice ends the loop. In the 120000 example it
                                    // is GetRange(100000, 20000), written as chat3.html.
                                    List<Models.SelecteMessageDetail> selectedMessageList = item.ChatMessageDetail.GetRange(index, item.ChatMessageDetail.Count - index);
                                    file.ChatMessageDetail = selectedMessageList;
                                    ItemSessionLessThan5w(lessthanOne, file, title, ref stop, Localization, Path.Combine(lessthanOne, "chat" + page + ".html"), ProgressAction, ProgressCountAction);
                                    break;
                                }
                            }
                            
                        }
                        // Counted after the whole conversation, split or not, so the count
                        // callback moves once per conversation rather than per page.
                        exportCount++;
                        if (ProgressCountAction == null)
                        {
                            continue;
                        }
                        ProgressCountAction(exportCount);
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    isbreak = true;
                    throw new DirectoryNotFoundException();
                }
                catch(Exception ex)
                {
                    logger.Error("wechat ItemSessionToHtml Path is not Exists===>" + ex.ToString());
                }
                if (ProgressAction == null)
                {
                    return;
                }
                ProgressAction(100);
            }
        }

        /// <summary>
        /// Writes one HTML page for the messages in data. With an empty fileName, the page goes
        /// into targetFolder under a name from GetFileName, with collision handling; a given
        /// fileName is used as is and overwritten. Picture thumbnails are copied into a PhotoThumb
        /// folder under targetFolder. It reports percentage progress per message through the shared
        /// static counters. Exceptions are logged rather than thrown to the caller, except where a
        /// directory error sets isbreak.
        /// </summary>
        private static void ItemSessionLessThan5w(string targetFolder, Models.WeChatFileInfo data, string title, ref bool stop, Func<string, string> Localization, string fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            try
            {
                // The page tree is main div, then a title block (h1 title and localized h3), then
                // a chat div. The chat div holds a content div with the "To:" header followed by
                // one SessionBox element per message.
                Document htmlDocument = new Document();
                Body body = new Body();
                htmlDocument.HtmlBody = body;
                DivElement div = new DivElement();
                div.SetId("main");
                DivElement titleDiv = new DivElement();
                Element H1 = new Element("h1");
                H1.Content = title;
                H1.SetStyle("text-align: center;vertical-align: middle;");
                Element H3 = new Element("h3");
                // Without a Localization function, the h3 is still emitted with no text.
                H3.Content = Localization != null ? Localization("recover_pc_data_title_search") : null;
                H3.SetStyle("text-align: center;vertical-align: middle;");
                titleDiv.AddElement(H1);
                titleDiv.AddElement(H3);
                div.AddElement(titleDiv);

                DivElement chatCenterDiv = new DivElement();
                chatCenterDiv.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                chatCenterDiv.SetId("chat");
                DivElement chatwithDiv = new DivElement();
                chatwithDiv.SetId("div_SessionsTitle");
                Element H4 = new Element("h4");
                System.Text.StringBuilder nameStr = new System.Text.StringBuilder();
                // Display name falls back to Util.SendId2Name on the chat ID when the name without
                // number is null or empty.
                var name = data.MessageMemberNoNumber;
                if (string.IsNullOrEmpty(data.MessageMemberNoNumber))
                {
                    name = Util.SendId2Name(data.MessageChatID);
                }
                nameStr.Append(name);
                // The name is HTML-encoded because Element.ToString writes Content verbatim.
                H4.Content = "To: " + WebUtility.HtmlEncode(nameStr.ToString());
                H4.SetStyle("text-align: left");
                chatwithDiv.AddElement(H4);
                DivElement contentDiv = new DivElement();
                contentDiv.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                contentDiv.AddElement(chatwithDiv);
                if (data.ChatMessageDetail != null)
                {
                    try
                    {
                        foreach (var chat in data.ChatMessageDetail)
                        {
                            // isbreak is checked before stop: an abort returns at once and no page
                            // is written, while a stop breaks out and still writes the messages
                            // gathered so far.
                            if (isbreak)
                            {
                                return;
                            }
                            if (stop)
                            {
                                break;
                            }
                            // Counted before the empty-text skip below, so skipped messages still
                            // advance the percentage.
                            indexProgress++;
                            // Text messages without text produce no box at all; other types with
                            // missing fields still get a box.
                            if (chat.MessageContentType == "0" && chat.MessageContentText == null)
                            {
                                continue;
                            }
                            SessionBox sessionBox = new SessionBox();
                            // MessageTime is parsed under en-US rules. An unparsable time is
                            // shown as stored (HTML-encoded, like the sender), as the chat view
                            // shows it, so the page is still written.
                            DateTime messageTime;
                            sessionBox.SessionTime = DateTime.TryParse(chat.MessageTime, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out messageTime) ? messageTime.ToString("yyyy-MM-dd HH:mm:ss") : WebUtility.HtmlEncode(chat.MessageTime);
                            // Sender name falls back to the ID-to-name conversion when no send
                            // name is stored. SessionBox.GetElement HTML-encodes whichever value
                            // results.
                            if (string.IsNullOrEmpty(chat.MessageSendName))
                            {
                                sessionBox.Sender = Util.SendId2Name(chat.MessageSendID);
                            }
                            else
                            {
                                sessionBox.Sender = chat.MessageSendName;
                            }
                            // FromMe decides the bubble side and colour in SessionBox.GetElement;
                            // the system-style cases below reset it to null.
                            sessionBox.FromMe = chat.MessageIsFromMeBol;
                            // Messages marked "deleted" get a 3-pixel red border around the
                            // bubble, and text types also get red text below. All others get zero
                            // thickness, which SessionBox treats as no border.
                            if (chat.MessageDeleteStr == "deleted")
                            {
                                sessionBox.BorderThickness = new Thickness(3);
                                sessionBox.BorderBrush = new SolidColorBrush(Colors.Red);

                            }
                            else
                            {
                                sessionBox.BorderThickness = new Thickness(0);
                            }
                            // The content type string selects which session object fills the
                            // bubble. Any value not listed, like "-1", leaves Content null, so the
                            // box shows only time (and sender) with an empty bubble. Each case
                            // logs its own exceptions, so one bad message does not stop the page.
                            switch (chat.MessageContentType)
                            {
                                case "-1"://扫一扫
                                    break;
                                case "0": //proto.ANDROID_MSG_TEXT:
                                    try
                                    {
                                        TextSession text = new TextSession();
                                        text.Text = chat.MessageContentText;
                                        if (chat.MessageDeleteStr == "deleted")
                                        {
                                            text.Forground = new SolidColorBrush(Colors.Red);
                                        }
                                        sessionBox.Content = text;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("Chat ChatSessionToHtml.text===>" + ex.Message);
                                    }
                                    break;
                                case "1": //proto.ANDROID_MSG_PICTURE:
                                    try
                                    {
                                        // Thumbnails are copied next to the page in a PhotoThumb
                                        // subfolder, created on first use. A file already there
                                        // under the same name is reused rather than copied again.
                                        string path = Path.Combine(targetFolder, "PhotoThumb");
                                        if (!Directory.Exists(path))
                                        {
                                            Directory.CreateDirectory(path);
                                        }
                                        var fileName1 = Path.GetFileName(chat.MessageImagePath);
                                        var destinationFile = Path.Combine(path, fileName1);
                                        if (!File.Exists(destinationFile))
                                        {
                                            File.Copy(chat.MessageImagePath, destinationFile, true);
                                        }
                                        ImageSession session = new ImageSession(destinationFile);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("Wechat ChatSessionToHtml.picture===>" + ex.Message);
                                    }
                                    break;
                                case "2": //proto.ANDROID_MSG_AUDIO:
                                    try
                                    {
                                        // This align pattern recurs in the cases below: sent
                                        // messages align right, received ones left, and the
                                        // session classes use it for layout.
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        AudioSession session = new AudioSession(chat.MessageDuration, null, align);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_AUDIO===>" + ex.Message);
                                    }

                                    break;
                                case "3": //proto.ANDROID_MSG_VEDIO:
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // A missing duration leaves the box without content.
                                        // Otherwise the seconds become a TimeSpan string, so 75 is
                                        // shown as 00:01:15. Only the thumbnail's file name
                                        // without extension is passed on.
                                        if (chat.MessageDuration != null)
                                        {
                                            int length = Convert.ToInt32(chat.MessageDuration);
                                            TimeSpan t = new TimeSpan(0, 0, length);
                                            var thumbName = Path.GetFileNameWithoutExtension(chat.MessageVideoThumbPath);
                                            VideoSession session = new VideoSession(thumbName, t.ToString(), align);
                                            sessionBox.Content = session;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("weChat ChatSessionToHtml.Video===>" + ex.Message);
                                    }

                                    break;
                                case "4": //proto.ANDROID_FILE_ATTACH:
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // Sizes are shown in the unit ConvertFileSize picks, for
                                        // example 1536 bytes as 1.5KB.
                                        var fileSize = ConvertFileSize(chat.MessageFileSize);
                                        FileSession session = new FileSession(chat.MessageFileName, fileSize, align);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("weChat ChatSessionToHtml.File_Attach===>" + ex.Message);
                                    }
                                    break;
                                case "7": //位置
                                    try
                                    {
                                        // Location messages reuse the plain text bubble with the
                                        // stored location text, including the red text for deleted
                                        // entries.
                                        TextSession text = new TextSession();
                                        text.Text = chat.MessageLocationInfo;
                                        if (chat.MessageDeleteStr == "deleted")
                                        {
                                            text.Forground = new SolidColorBrush(Colors.Red);
                                        }
                                        sessionBox.Content = text;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_Location===>" + ex.Message);
                                    }
                                    break;
                                case "8": //名片
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // The card shows the contact name with an empty second
                                        // field and a fixed label string.
                                        VCardSession session = new VCardSession(chat.MessageContactsName, "", align, "个人名片");
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_Contact_Card===>" + ex.Message, ex);
                                    }
                                    break;
                                case "9":
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // Calls pass the stored call status; cases 9 and 10 differ
                                        // only in the session class used.
                                        YuYinSession session = new YuYinSession(chat.MessageCallStatus, null, align);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_Voice_Call===>" + ex.Message, ex);
                                    }

                                    break;
                                case "10":
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        ShiPinSession session = new ShiPinSession(chat.MessageCallStatus, null, align);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_Video_Call===>" + ex.Message, ex);
                                    }
                                    break;
                                case "11":
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // Red packet and transfer cases pass a fixed label string
                                        // as the last argument; transfers also pass the stored
                                        // amount.
                                        RedPackSession session = new RedPackSession(chat.MessageContentText, chat.MessageChatTitle, align, "个人红包");
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_Red_Packet===>" + ex.Message, ex);
                                    }
                                    break;
                                case "12":
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        MoneySession session = new MoneySession(chat.MessageMoney, chat.MessageContentText, align, "个人转账");
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_MONEY_TRANSFER===>" + ex.Message, ex);
                                    }
                                    break;
                                case "13":
                                    try
                                    {
                                        NotifySession session = new NotifySession() { Text = chat.MessageContentText};
                                        sessionBox.Content = session;
                                        // System-style messages are centered with no sender
                                        // header, because SessionBox treats a null FromMe as
                                        // neither side.
                                        sessionBox.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_SYSTEM_MESSAGE===>" + ex.Message, ex);
                                    }
                                    break;
                                case "17":
                                    try
                                    {
                                        // Type 17 does not show stored content; the bubble holds
                                        // the constant text given here.
                                        NotifySession session = new NotifySession() { Text = "ANDROID_MSG_CONTENT_EMOJI" };
                                        sessionBox.Content = session;
                                        sessionBox.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" + ex.Message, ex);
                                    }
                                    break;
                                case "30":
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        // Types 30 and 34 build the same LineSession from title,
                                        // summary and expression URL.
                                        LineSession session = new LineSession(chat.MessageChatTitle, chat.MessageChatSummary, align, chat.MessageExpressionUrl);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_line===>" + ex.Message, ex);
                                    }

                                    break;
                                case "33": //聊天记录
                                    try
                                    {
                                        // Chat-record messages show only their stored summary as a
                                        // centered notice.
                                        NotifySession session = new NotifySession() { Text = chat.MessageChatSummary };
                                        sessionBox.Content = session;
                                        sessionBox.FromMe = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_chat_RECORD===>" + ex.Message, ex);
                                    }
                                    break;
                                case "34": //表情
                                    try
                                    {
                                        string align = "left";
                                        if (chat.MessageIsFromMeBol)
                                        {
                                            align = "right";
                                        }
                                        LineSession session = new LineSession(chat.MessageChatTitle, chat.MessageChatSummary, align, chat.MessageExpressionUrl);
                                        sessionBox.Content = session;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error("wechat ChatSessionToHtml.ANDROID_line===>" + ex.Message, ex);
                                    }

                                    break;
                            }
                            // The box is always appended once the switch is done, even when no
                            // case set Content.
                            contentDiv.AddElement(sessionBox.GetElement());
                            if (ProgressAction == null)
                            {
                                continue;
                            }
                            // Progress is the export-wide share, for example 250 processed of 1000
                            // total gives 25.0. messageCount cannot be zero here because this
                            // point is reached only while at least one message exists.
                            ProgressAction((double)Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount) * 100);
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // A directory error ends the progress bar at 100, sets the abort flag for
                        // the rest of the run and is raised again. The outer catch of this method
                        // then logs it.
                        if (ProgressAction != null)
                        {
                            ProgressAction(100);
                        }
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                        
                    }
                }

                chatCenterDiv.AddElement(contentDiv);
                div.AddElement(chatCenterDiv);
                body.AddElement(div);
                // Split pages arrive with a fixed name; only single pages get a generated,
                // de-duplicated name.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = GetFileName(data, targetFolder);
                    // Paths at or beyond 260 characters whose folder part is under 248 are
                    // shortened by keeping the first 20 characters of the file name and adding
                    // .html.
                    if (fileName.Length >= 260 && PathExtension.TSGetDirectoryName(fileName).Length < 248)
                    {
                        string fileNameOtherGetFilename = PathExtension.TSGetFileName(fileName);
                        fileNameOtherGetFilename = fileNameOtherGetFilename.Substring(0, 20);
                        fileName = Path.Combine(PathExtension.TSGetDirectoryName(fileName), fileNameOtherGetFilename + ".html");
                    }
                    // Collisions get the suffix _N, where N is a counter shared across the whole
                    // export; suffixes are tried until a name that does not exist yet is found.
                    if (File.Exists(fileName))
                    {
                        var fileNameCopy = Path.GetFileNameWithoutExtension(fileName);
                        var directoryName = PathExtension.TSGetDirectoryName(fileName);
                        do
                        {
                            var fileNameNew = fileNameCopy + "_" + moreNameCount.ToString();
                            fileName = Path.Combine(directoryName, fileNameNew + ".html");
                            moreNameCount++;
                        } while (File.Exists(fileName));
                    }
                }
                try
                {
                    // FileMode.Create replaces any file at this path. This only happens for fixed
                    // split-page names, since generated names were made unique above.
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // Checked again after the file is opened, so an abort raised while this
                        // page was being built stops the write.
                        if (isbreak)
                        {
                            return;
                        }
                        // The whole page is serialized to one string and written as UTF-8,
                        // matching the charset in the Head meta tag.
                        byte[] bytes = Encoding.UTF8.GetBytes(htmlDocument.ToString());
                        fileStream.Write(bytes, 0, bytes.Length);
                        fileStream.Flush();
                    }
                    
                }
                catch (DirectoryNotFoundException ex) 
                {
                    isbreak = true;
                    logger.Error("wechat DirectoryNotFoundException1====>" + ex.ToString());
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                isbreak = true;
                logger.Error("wechat DirectoryNotFoundException2====>" + ex.ToString());
            }
            catch (Exception ex)
            {
                logger.Error("wechat ItemSessionToHtml Generate html failed===>", ex);
            }
        }
        /// <summary>
        /// Picks the largest binary unit below the size and rounds to two decimals, formatted with
        /// the current culture. For example, 5000000 is below 1048576 × 1024, so it becomes 5000000
        /// / 1048576 ≈ 4.77MB. Zero and negative values fall into the bytes branch.
        /// </summary>
        public static string ConvertFileSize(long fileSize)
        {
            string result = string.Empty;
            if (fileSize < 1024L)
            {
                result = string.Format("{0}B", fileSize);
            }
            else
            {
                if (fileSize < 1048576L)
                {
                    result = string.Format("{0}KB", Math.Round((double)fileSize / 1024.0, 2));
                }
                else
                {
                    if (fileSize < 1073741824L)
                    {
                        result = string.Format("{0}MB", Math.Round((double)fileSize / 1048576.0, 2));
                    }
                    else
                    {
                        result = string.Format("{0}GB", Math.Round((double)fileSize / 1.073741824E+09, 2));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the full path of a conversation's page inside targetFolder. Conversations without
        /// MessageMember get a numbered name that does not exist yet: Group1.html, Group2.html and
        /// so on for groups, or the member name plus a number otherwise. Conversations with a
        /// member get member name plus .html, and collisions are left to the caller.
        /// </summary>
        private static string GetFileName(Models.WeChatFileInfo data, string targetFolder)
        {
            var filName = string.Empty;
            // Characters not allowed in file names become underscores, so a name like A/B yields
            // A_B. A null name is treated as empty, giving names such as 1.html for non-group
            // conversations.
            var memberName = data.MessageMemberNoNumber ?? string.Empty;
            foreach (var invalidChar in Path.GetInvalidFileNameChars())
            {
                memberName = memberName.Replace(invalidChar.ToString(), "_");
            }
            if (string.IsNullOrEmpty(data.MessageMember))
            {
                if (data.IsGroupMessage)
                {
                    filName = GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    filName = GenerateFileName(targetFolder, memberName, 1);
                }
            }
            else
            {
                filName = Path.Combine(targetFolder, memberName + ".html");
            }

            // The result is cut back to its file-name part, sanitized again, and recombined with
            // targetFolder, so the returned path always sits directly in targetFolder.
            var fileNameOtherGetFilename = PathExtension.TSGetFileName(filName);
            if (fileNameOtherGetFilename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                foreach (var chat in Path.GetInvalidFileNameChars())
                {
                    fileNameOtherGetFilename = fileNameOtherGetFilename.Replace(chat.ToString(), "_");
                }
            }
            filName = Path.Combine(targetFolder, fileNameOtherGetFilename);
            return filName;
        }
        /// <summary>
        /// Tries defaultName plus index plus .html and moves on to the next index while that file
        /// exists. For example, if Group1.html and Group2.html exist, it returns Group3.html. Only
        /// files are checked, not folders.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            string fileName = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(fileName))
            {
                fileName = GenerateFileName(folder, defaultName, (index = index + 1));
            }
            return fileName;
        }

        /// <summary>
        /// Splits text holding several vCards into single cards and parses each. Cards that fail to
        /// parse are left out, so the list can be shorter than the number of cards.
        /// </summary>
        public static List<Models.ContactInfo> GetContactInfos(string vcardString)
        {
            List<Models.ContactInfo> contacts = new List<Models.ContactInfo>();

            // The separator needs a line feed directly after END:VCARD. With carriage-return line
            // endings, the whole text stays one piece.
            string[] splitString = new string[] { "END:VCARD\n" };
            string[] vcardStringArray = vcardString.Split(splitString, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < vcardStringArray.Length; i++)
            {
                // Split removes the separator, so it is appended again to give each piece a
                // complete card; trailing text after the last card is handled the same way.
                string item = vcardStringArray[i] + "END:VCARD";

                Models.ContactInfo cinfo = GetContactInfo(item);
                if (cinfo != null)
                {
                    contacts.Add(cinfo);
                }
            }
            return contacts;
        }
        /// <summary>
        /// Reads one vCard into a ContactInfo: Name from the formatted name, Description from the
        /// first phone's full number when any phone exists. Returns null for null input or when
        /// reading fails, after logging the error.
        /// </summary>
        public static Models.ContactInfo GetContactInfo(string vcardString)
        {
            if(vcardString == null)
            {
                return null;
            }
            Models.ContactInfo ci = new Models.ContactInfo();
            VCardReader.VCard vcard = new VCardReader.VCard();
            try
            {
                // Create a TextReader with the vcard text
                using (TextReader tr = new StringReader(vcardString))
                {
                    // Create a VCardReader and use ReadInto function to populate vcard object
                    VCardReader.VCardReader vr = new VCardReader.VCardReader();
                    vr.ReadInto(vcard, tr);
                }

                // Setup the Contact Info Model
                ci.Name = vcard.FormattedName;
                if (vcard.Phones.Count > 0)
                {
                    ci.Description = vcard.Phones[0].FullNumber;
                }
            }
            catch (Exception ex)
            {
                ci = null;

                logger.Error("wechat ChatContent.GetContactInfo===>GetContactInfo failed", ex);
            }

            return ci;
        }
    }
    /// <summary>
    /// Name/value pair rendered by Element.ToString as name="value", with the value written
    /// verbatim.
    /// </summary>
    public class Attribute
    {
        public string Name;
        public string Value;
    }
    /// <summary>
    /// Minimal HTML node: a tag name, attributes, text Content and child elements, serialized
    /// recursively by ToString. Content and attribute values are not escaped here, so callers
    /// HTML-encode user text before assigning it.
    /// </summary>
    public class Element
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public Element Parent { get; set; }
        public List<Attribute> Attributes { get; set; }
        public List<Element> Elements { get; set; }
        public Element()
        {
            this.Attributes = new List<Attribute>();
            this.Elements = new List<Element>();
        }
        public Element(string name)
        {
            this.Name = name;
            this.Attributes = new List<Attribute>();
            this.Elements = new List<Element>();
        }

        public void SetId(string value)
        {
            AddAttribute("id", value, false);
        }
        public void SetStyle(string value)
        {
            AddAttribute("style", value, false);
        }
        public void SetIlass(string value)
        {
            AddAttribute("class", value, false);
        }
        /// <summary>
        /// Without allowDuplicate, an existing attribute with the same name gets its value
        /// replaced. For example, calling SetStyle twice keeps only the second style. With
        /// allowDuplicate, a second entry is appended and both are written.
        /// </summary>
        public void AddAttribute(string key, string value, bool allowDuplicate = false)
        {
            if (allowDuplicate)
            {
                Attributes.Add(new Attribute() { Name = key, Value = value });
            }
            else
            {
                Attribute item = Attributes.Find(p => p.Name == key);
                if (item == null)
                {
                    Attributes.Add(new Attribute() { Name = key, Value = value });
                }
                else
                {
                    item.Value = value;
                }
            }
        }

        /// <summary>
        /// The same instance is added at most once; adding it sets the child's Parent. Code that
        /// calls Elements.Add directly skips both the check and Parent.
        /// </summary>
        public void AddElement(Element child)
        {
            if (!Elements.Contains(child))
            {
                child.Parent = this;
                Elements.Add(child);
            }
        }

        /// <summary>
        /// Writes the open tag with attributes, then Content, then each child on its own line, then
        /// the closing tag. For example, an h1 with style x and Content T gives &lt;h1
        /// style="x"&gt;T, a line break and &lt;/h1&gt;. A null Name yields "&lt;" followed
        /// directly by the attributes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<" + Name);
            foreach (Attribute item in Attributes)
            {
                sb.Append(" " + item.Name + "=\"" + item.Value + "\"");
            }
            sb.Append(">");
            sb.Append(Content);
            sb.AppendLine(); 
            foreach (Element item in Elements)
            {
                sb.Append(item.ToString()); 
                sb.AppendLine();
            }
            sb.Append("</" + Name + ">");
            return sb.ToString();
        }
    }
    public class DivElement : Element
    {
        public DivElement()
        {
            this.Name = "div";
        }
    }
    public class SpanElement : Element
    {
        public SpanElement()
        {
            this.Name = "span";
        }
    }

    public class ULElement : Element
    {
        public ULElement()
        {
            this.Name = "ul";
        }
    }
    public class ImgElement : Element
    {
        public ImgElement(string src)
        {
            Name = "img";
            AddAttribute("src", src, false);
        }
    }
    /// <summary>
    /// ToString writes only a fixed charset meta tag inside head; Title, attributes and child
    /// elements are not written.
    /// </summary>
    public class Head : Element
    {
        public string Title;
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<head>");
            sb.AppendLine();
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset = utf-8\" />");
            sb.AppendLine();
            sb.Append("</head>");
            return sb.ToString();
        }
    }
    /// <summary>
    /// Writes its children between body tags; the body's own attributes and Content are not
    /// written.
    /// </summary>
    public class Body : Element
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<body>");
            sb.AppendLine();
            if (Elements != null)
            {
                foreach (Element item in Elements)
                {
                    sb.Append(item.ToString());
                    sb.AppendLine();
                }
            }
            sb.Append("</body>");
            return sb.ToString();
        }
    }
    /// <summary>
    /// Serializes as doctype, html, head and body, in that order. The document's own Name,
    /// attributes and children are ignored, so content must be placed in HtmlBody.
    /// </summary>
    public class Document : Element
    {
        public Head HtmlHead { get; set; }
        public Body HtmlBody { get; set; }
        public Document()
        {
            HtmlHead = new Head();
            HtmlBody = new Body();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<!doctype html>");
            sb.AppendLine();
            sb.Append("<html>");
            sb.AppendLine();
            sb.Append(HtmlHead.ToString());
            sb.AppendLine();
            sb.Append(HtmlBody.ToString());
            sb.AppendLine();
            sb.Append("</html>");
            return sb.ToString();
        }
    }

    /// <summary>
    /// One message bubble: an h5 with the time, an h4 sender header for received messages only, and
    /// a div styled by side holding the content element.
    /// </summary>
    public class SessionBox : IChatElement
    {
        public string SessionTime { get; set; }
        public string Sender { get; set; }
        public IChatElement Content { get; set; }
        public bool? FromMe { get; set; }//true:me；false:other；null:system

        public SolidColorBrush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        /// <summary>
        /// SessionTime goes into the markup as given, while Sender is HTML-encoded here, so callers
        /// must encode the time themselves.
        /// </summary>
        public Element GetElement()
        {
            DivElement reDiv = new DivElement();

            Element eTime = new Element("h5");
            eTime.Content = SessionTime;
            reDiv.Elements.Add(eTime);

            Element header = new Element("h4");
            header.Content = WebUtility.HtmlEncode(Sender);
            header.SetStyle("text-align:left;");

            DivElement divContent = new DivElement();
            string lineStr = string.Empty;
            // Zero thickness means no border. Any other thickness gives a CSS border on each side
            // in the brush colour, or black when no brush is set.
            if (BorderThickness != new Thickness(0))//删除数据
            {
                var lineStrColor = string.Empty;
                if (BorderBrush != null)
                {
                    // A SolidColorBrush prints as #AARRGGBB. Removing the two alpha digits gives
                    // CSS #RRGGBB, so Colors.Red, #FFFF0000, becomes #FF0000.
                    lineStrColor = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    lineStrColor = "#000000";
                }
                lineStr = string.Format("border-left: {0}px solid {1};" +
                    "border-top: {2}px solid {3};" +
                    "border-right: {4}px solid {5};" +
                    "border-bottom: {6}px solid {7};",
                    BorderThickness.Left, lineStrColor,
                    BorderThickness.Top, lineStrColor,
                    BorderThickness.Right, lineStrColor,
                    BorderThickness.Bottom, lineStrColor);
            }
            // Sent bubbles sit on the right with a green tint, received ones on the left with grey
            // and the sender header, and null ones are centered without a header.
            if (FromMe == true)
            {
                divContent.SetStyle("margin-left:40%; text-align:right;background: #E7FAD4;border-radius: 10px; " + lineStr);
                divContent.AddAttribute("algin", "right", false);
            }
            else if (FromMe == false)
            {
                reDiv.Elements.Add(header);
                divContent.SetStyle("margin-right:40%; text-align:left;background: #F2F2F2;border-radius: 10px; " + lineStr);
                divContent.AddAttribute("algin", "left", false);
            }
            else//FromMe==null
            {
                divContent.SetStyle("text-align:center;border-radius: 10px; " + lineStr);
                divContent.AddAttribute("algin", "left", false);
            }
            // A null Content still yields an empty bubble, which is what unhandled message types
            // produce.
            if (Content != null)
            {
                Element t1 = Content.GetElement();
                divContent.Elements.Add(t1);
            }
            reDiv.Elements.Add(divContent);
            return reDiv;
        }
    }
    /// <summary>
    /// Text bubble whose text colour comes from Forground, black unless set, as for deleted
    /// messages.
    /// </summary>
    public class TextSession : IChatElement
    {
        public SolidColorBrush Forground { get; set; }
        public string Text { get; set; }
        public TextSession()
        {
            Forground = new SolidColorBrush(Colors.Black);
        }
        public virtual Element GetElement()
        {
            // Same alpha-stripping as SessionBox, so the default black becomes #000000 for the CSS
            // color.
            string foreGroundStr = Forground.ToString().Remove(1, 2);
            DivElement re = new DivElement();
            // pre-line keeps line breaks from the message text, and break-all wraps long unbroken
            // strings inside the bubble.
            re.SetStyle(" word-break: break-all; height: auto; text-align: left; border: 1px solid rgba(255, 255, 255, 0); margin: 20px;overflow-wrap: break-word;white-space: pre-line;");
            Element e = new Element("p");
            e.SetStyle("color:" + foreGroundStr + ";");
            e.Content = WebUtility.HtmlEncode(Text);
            re.Elements.Add(e);
            return re;
        }
    }
    /// <summary>
    /// Centered notice for system-style messages; Forground is ignored and the text is
    /// HTML-encoded.
    /// </summary>
    public class NotifySession : TextSession
    {
        public override Element GetElement()
        {
            DivElement re = new DivElement();
            re.SetStyle("text-align: center;margin:20px;");
            Element e = new Element("p");
            e.Content = WebUtility.HtmlEncode(this.Text);
            re.Elements.Add(e);
            return re;
        }
    }

    /// <summary>
    /// Picture bubble showing the image at most 40% wide and high.
    /// </summary>
    public class ImageSession : IChatElement
    {
        public ImageSession(string imgPath)
        {
            // The given path is prefixed as a file URL, so an absolute local path is expected.
            Path = "file:///" + imgPath;
        }
        public string Path { get; set; }
        public Element GetElement()
        {
            DivElement divContent = new DivElement();
            divContent.SetStyle("background: rgb(255, 255, 255);");
            ImgElement imgElement = new ImgElement(Path);
            imgElement.SetStyle("max-width: 40%;max-height: 40%;");
            divContent.AddElement(imgElement);
            return divContent;
        }
    }

    /// <summary>
    /// Attachment card: an icon column on the left and the file name and size stacked on the right.
    /// </summary>
    public class FileSession : IChatElement
    {
        public string Name { get; set; }
        public string Size { get; set; }
        public string Align { get; set; }
        protected string baseIconPath;
        protected string Icon;
        public FileSession(string name, string size, string align)
        {
            // Icons are resolved under the application's base directory in config/icons. Icon is
            // protected, so a derived class can point it at another image before GetElement runs.
            baseIconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            Name = name;
            Size = size;
            Align = align;
            Icon = Path.Combine(baseIconPath, "file@2x.png");
        }
        public virtual Element GetElement()
        {
            DivElement divContent = new DivElement();
            divContent.SetStyle("background: rgb(255, 255, 255);width:100%;");
            divContent.AddAttribute("align", Align, false);

            DivElement floor2 = new DivElement();
            string bgColor = string.Empty;
            // Only "left" and "right" choose a background; any other Align leaves the card without
            // one.
            if (Align == "left")
            {
                bgColor = "background: #F2F2F2";
            }
            else if (Align == "right")
            {
                bgColor = "background: #E7FAD4";
            }
            // A 280-pixel grid gives the icon 20% and the text the rest. The name row is clipped
            // to one line with an ellipsis.
            floor2.SetStyle("display: grid;grid-template-columns: 20% auto; width: 280px;" + bgColor + "; border-radius: 10px;");

            DivElement floor2GridLeft = new DivElement();
            floor2GridLeft.SetStyle("grid-column:1;height:100%;display: flex;");
            ImgElement floor2ImgIcon = new ImgElement(Icon);
            floor2ImgIcon.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            floor2ImgIcon.AddAttribute("align","center", false);
            floor2GridLeft.AddElement(floor2ImgIcon);
            floor2.AddElement(floor2GridLeft);

            DivElement floor2GridRight = new DivElement();
            floor2GridRight.SetStyle("grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");
            DivElement floor2GridRightFileName = new DivElement();
            floor2GridRightFileName.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            floor2GridRightFileName.Content = WebUtility.HtmlEncode(Name);
            floor2GridRight.AddElement(floor2GridRightFileName);
            DivElement floor2GridRightFileSize = new DivElement();
            floor2GridRightFileSize.SetStyle("grid-row:2; text-align: left;");
            floor2GridRightFileSize.Content = WebUtility.HtmlEncode(Size);
            floor2GridRight.AddElement(floor2GridRightFileSize);
            floor2.AddElement(floor2GridRight);

            divContent.AddElement(floor2);
            return divContent;
        }
    }
}
