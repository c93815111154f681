/*
 * Exports recovered chat conversations as standalone HTML pages. ItemSessionToHtml walks each
 * conversation, splits any conversation with more than 50,000 messages into numbered pages inside
 * a folder, and hands each page to ItemSessionLessThan5w. That method turns every message into a
 * SessionBox whose content object picks the bubble layout by message type. The bubbles form a
 * small tree of Element objects rooted in a Document, whose ToString output is written as UTF-8.
 * Progress counters, the clash counter and the break flag are class-wide static fields that
 * ItemSessionToHtml resets at the start of each run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using UltData_Android.Module;
using VCardReader;
using WeChatDataRecover.Models;
using WeChatDataRecover.Views;
using log4net;
using TS.UI.Presentations;

namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    /// <summary>
    /// Holds only static members, so every call shares the counters and flags below;
    /// ItemSessionLessThan5w relies on ItemSessionToHtml having set them for the current run.
    /// </summary>
    public class ChatSessionSerializer
    {
        private static ILog logger = LogManager.GetLogger("ChatSessionSerializer");


        /// <summary>
        /// Total number of messages across all conversations of the current run, summed before any
        /// page is built; it is the denominator of the per-message progress percentage.
        /// </summary>
        private static int messageCount = 0;
        /// <summary>
        /// Number of messages visited so far in the run, incremented for each message
        /// ItemSessionLessThan5w looks at, including ones it filters out; it is the numerator of
        /// the progress percentage.
        /// </summary>
        private static int indexProgress = 0;
        //重名的encodingName计数器
        private static int moreNameCount = 0;
        
        //当前视图所属的BaseView
        private static BaseView _baseView = null;

        public static string MyJid = string.Empty;

        /// <summary>
        /// Set when a DirectoryNotFoundException occurs. Once true, ItemSessionLessThan5w returns
        /// at its next message check or just before writing bytes, so later pages of the same run
        /// get no content. Cleared only when ItemSessionToHtml starts with non-null data.
        /// </summary>
        private static bool isbreak = false;

        //导出的会话个数
        private static int exportCount = 0;


        /// <summary>
        /// Entry point for an export. It sums the message counts for progress, then exports each
        /// conversation in list order: as one page, or above 50,000 messages as chat1.html,
        /// chat2.html and so on inside a folder. After each conversation ProgressCountAction
        /// receives the running count. ProgressAction receives 100 once the loop ends, also after a
        /// stop or a logged error. With null data only the three counters below are reset and no
        /// callback fires.
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<WeChatFileInfo> data, string title,
            ref bool stop, Func<string, string> Localization, object objView,
            Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            // The base view is looked up only while _baseView is null, so normally once per
            // process. The visual-tree walk is queued to the UI thread, and this thread sleeps 500
            // ms to give that lookup time to run before the export continues.
            if (_baseView == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(delegate ()
                {
                    _baseView = VisualTreeHelperEx.GetParentObject<BaseView>((WeChatShowView)objView);
                });
                Thread.Sleep(500);
            }
            //当数据量多大时分页
            int splitLenght = 50000;
            indexProgress = 0;//初始化第一个进度条的进度为0
            exportCount = 0;//初始化会话个数为0
            moreNameCount = 0;//初始化重名的conversation.encodingName计数为0
            // messageCount and isbreak are reset only when there is data; a null list leaves them
            // as the previous run left them.
            if (data != null)
            {
                isbreak = false;
                messageCount = 0;
                // Summing first makes the progress fraction cover the whole run, not one
                // conversation: with 200 messages in total, the 50th visited message reports 25.
                // Every item's ChatMessageDetail must be non-null here, because this loop runs
                // outside the try.
                foreach (WeChatFileInfo wxInfo in data)
                {
                    messageCount += wxInfo.ChatMessageDetail.Count;
                }

                try
                {
                    foreach (WeChatFileInfo wxInfo in data)
                    {
                        // stop is tested only between conversations here. Inside a conversation,
                        // ItemSessionLessThan5w tests it per message and still writes the page
                        // with what it has so far.
                        if (stop)
                        {
                            break;
                        }
                        //小于5w条，直接导出一个html文件
                        if (wxInfo.ChatMessageDetail.Count <= splitLenght)
                        {
                            // An empty fileName makes ItemSessionLessThan5w choose the name
                            // through GetFileName and apply its length and clash handling.
                            ItemSessionLessThan5w(targetFolder, wxInfo, title, ref stop, Localization, string.Empty,
                                ProgressAction, ProgressCountAction);
                        }
                        else
                        {
                            //大于5w条，分页导出
                            int pageCount = 0;
                            // num is the index of the first message of the next page; pageCount
                            // numbers the pages from 1.
                            int num = 0;
                            // The path from GetFileName is created as a folder. The pages and
                            // their PhotoThumb folder go inside it, because it is passed as
                            // targetFolder below.
                            string fileName = GetFileName(wxInfo, targetFolder);
                            if (!Directory.Exists(fileName))
                            {
                                Directory.CreateDirectory(fileName);
                            }

                            WeChatFileInfo newWxInfo;
                            // Each pass copies the conversation's header fields into a fresh
                            // WeChatFileInfo and writes one full page while 50,000 more messages
                            // still fit. For 120,000 messages, page 1 takes indexes 0 to 49,999
                            // and page 2 takes 50,000 to 99,999. On pass 3, 100,000 + 50,000
                            // exceeds 120,000, so the loop breaks with pageCount 3 and num
                            // 100,000, and the remainder is written after the loop.
                            while (true)
                            {
                                pageCount++;
                                newWxInfo = new WeChatFileInfo();
                                newWxInfo.MessageMember = wxInfo.MessageMember;
                                newWxInfo.IsDeleteData = wxInfo.IsDeleteData;
                                newWxInfo.MessageHeadPic = wxInfo.MessageHeadPic;
                                newWxInfo.IsGroupMessage = wxInfo.IsGroupMessage;
                                newWxInfo.MessageMemberNoNumber = wxInfo.MessageMemberNoNumber;

                                // The break happens after pageCount was incremented and a new
                                // header object was made, so the code after the loop reuses both
                                // for the last page.
                                if ((num + splitLenght) > wxInfo.ChatMessageDetail.Count)
                                {
                                    break;
                                }

                                // GetRange returns a new list that refers to the same message
                                // objects, so paging leaves the source list untouched.
                                List<WeChatDataRecover.Models.SelecteMessageDetail> newWxMessages =
                                    wxInfo.ChatMessageDetail.GetRange(num, splitLenght);
                                newWxInfo.ChatMessageDetail = newWxMessages;
                                // An explicit page path bypasses the clash renaming in
                                // ItemSessionLessThan5w, so an existing chatN.html in that folder
                                // is overwritten.
                                ItemSessionLessThan5w(fileName, newWxInfo, title, ref stop, Localization,
                                    Path.Combine(fileName, "chat" + pageCount + ".html"), ProgressAction,
                                    ProgressCountAction);

                                num += splitLenght;
                            }

                            //导入最后一部分
                            List<WeChatDataRecover.Models.SelecteMessageDetail> lastWxMessages =
                                wxInfo.ChatMessageDetail.GetRange(num, wxInfo.ChatMessageDetail.Count - num);
                            // Takes everything from num to the end; in the 120,000 example that is
                            // 20,000 messages, written as chat3.html.
                            newWxInfo.ChatMessageDetail = lastWxMessages;
                            ItemSessionLessThan5w(fileName, newWxInfo, title, ref stop, Localization,
                                Path.Combine(fileName, "chat" + pageCount + ".html"), ProgressAction,
                                ProgressCountAction);
                        }

                        //刷新会话个数
                        exportCount++;
                        // Fires once per conversation, paged or not, even if stop was set while
                        // that conversation was being written.
                        if (ProgressCountAction != null) ProgressCountAction(exportCount);
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // Marks the run as broken and throws to the caller. ItemSessionLessThan5w
                    // handles this exception type itself, so the ones arriving here come from this
                    // method's own work, such as creating the page folder.
                    isbreak = true;
                    throw new DirectoryNotFoundException();

                }
                catch (Exception ex)
                {
                    // Any other failure ends the loop for the remaining conversations. It is only
                    // logged, and the final 100 progress report still fires.
                    logger.Error("wechat ItemSessionToHtml Path is not Exists===>" + ex.ToString());
                }

                //一轮loop完成之后最后再调用这个进度回调函数
                if (ProgressAction != null)
                    ProgressAction(100);
            }
        }

        /// <summary>
        /// Builds one HTML page for the messages in data and writes it to fileName, or to a name
        /// from GetFileName when fileName is empty. targetFolder is where photos are copied, under
        /// PhotoThumb. Each message that passes the filter becomes a SessionBox. A failure inside
        /// one type case is logged and leaves that bubble empty; any other exception is logged and
        /// the page is not written.
        /// </summary>
        private static void ItemSessionLessThan5w(string targetFolder, WeChatFileInfo data, string title,
            ref bool stop, Func<string, string> Localization,
            string fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            try
            {
                // The body is attached to the document first and filled at the end.
                // Document.ToString writes only HtmlHead and HtmlBody, so all content must hang
                // under body.
                Document htmlDocument = new Document();
                Body body = new Body();
                htmlDocument.HtmlBody = body;

                #region 第一行: 微信聊天记录恢复报告

                // Page layout: div#main holds a header div with the title and subtitle, then
                // div#chat with the conversation name and one box per message.
                DivElement reportDiv = new DivElement();
                reportDiv.SetId("main");
                DivElement report_div = new DivElement();
                Element title_h1 = new Element("h1");
                title_h1.Content = title;
                title_h1.SetStyle("text-align: center;vertical-align: middle;");

                #endregion

                //第二行: 从Android手机恢复搜索
                Element title_h2 = new Element("h3");
                // Without a Localization function the subtitle's Content is null, which renders as
                // an empty h3.
                title_h2.Content = Localization != null ? Localization("recover_pc_data_title_search") : null;
                title_h2.SetStyle("text-align: center;vertical-align: middle;");
                report_div.AddElement(title_h1);
                report_div.AddElement(title_h2);
                reportDiv.AddElement(report_div);

                DivElement chat_div = new DivElement();
                chat_div.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                chat_div.SetId("chat");

                DivElement sessionsTitle_div = new DivElement();
                sessionsTitle_div.SetId("div_SessionsTitle");
                Element session = new Element("h4");
                StringBuilder sessionTitle = new StringBuilder();
                // The To: line uses MessageMemberNoNumber, falling back to Util.SendId2Name on
                // MessageChatID when that is null or empty. The value is HTML-encoded because
                // Element writes Content as given.
                String encoding = data.MessageMemberNoNumber;
                if (string.IsNullOrEmpty(data.MessageMemberNoNumber))
                {
                    encoding = Util.SendId2Name(data.MessageChatID);
                }

                sessionTitle.Append(encoding);
                session.Content = "To: " + WebUtility.HtmlEncode(sessionTitle.ToString());
                session.SetStyle("text-align: left");
                sessionsTitle_div.AddElement(session);

                // Besides the title, this div also collects every message box, so the conversation
                // name and all messages sit in one block above a bottom border.
                DivElement session_sperator_div = new DivElement();
                session_sperator_div.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                session_sperator_div.AddElement(sessionsTitle_div);

                // A null message list gives a page with only the header and the conversation name.
                if (data.ChatMessageDetail != null)
                {
                    try
                    {
                        foreach (WeChatDataRecover.Models.SelecteMessageDetail message in data.ChatMessageDetail)
                        {
                            //根据布尔对象，提前停止遍历
                            if (isbreak)
                            {
                                // isbreak was set earlier in this run by a missing directory, so
                                // this page is dropped and no file is written for it.
                                return;
                            }

                            if (stop)
                            {
                                // stop only ends the loop; the page is still written with the
                                // messages added so far.
                                break;
                            }

                            // Counted before the filter, so skipped messages still advance the
                            // progress.
                            indexProgress++;

                            // Skips only plain-text messages (type "0") whose text is null. Every
                            // other type is kept even with empty fields, and a text message with
                            // empty but non-null text still gets a box.
                            if (message.MessageContentType != "0" || message.MessageContentText != null)
                            {
                                SessionBox sessionBox = new SessionBox();
                                // Times are parsed with en-US rules and written as yyyy-MM-dd
                                // HH:mm:ss. A null or unparsable MessageTime is shown as stored
                                // (HTML-encoded, like the sender), so the page is still written.
                                DateTime messageTime;
                                sessionBox.SessionTime = DateTime.TryParse(message.MessageTime,
                                    CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out messageTime) ? messageTime.ToString("yyyy-MM-dd HH:mm:ss") : WebUtility.HtmlEncode(message.MessageTime);
                                // A missing display name falls back to Util.SendId2Name on the
                                // sender ID; SessionBox encodes the result when it renders.
                                if (string.IsNullOrEmpty(message.MessageSendName))
                                {
                                    sessionBox.Sender = Util.SendId2Name(message.MessageSendID);
                                }
                                else
                                {
                                    sessionBox.Sender = message.MessageSendName;
                                }
                                // FromMe decides the side: true puts the bubble on the right with
                                // no sender line, false puts it on the left after the sender. Some
                                // notice types below reset it to null to center them.
                                sessionBox.FromMe = message.MessageIsFromMeBol;

                                // Deleted messages get a 3 px red border on all sides; SessionBox
                                // emits border CSS only when the thickness is non-zero.
                                if (message.MessageDeleteStr == "deleted")
                                {
                                    sessionBox.BorderThickness = new Thickness(3);
                                    sessionBox.BorderBrush = new SolidColorBrush(Colors.Red);
                                }
                                else
                                {
                                    sessionBox.BorderThickness = new Thickness(0);
                                }

                                // Each case builds the content object for one type code inside its
                                // own try, so a bad field leaves just that bubble empty (Content
                                // null) and logs the error. "-1" and any unlisted code also leave
                                // Content null, and the box then shows only the time and sender.
                                switch (message.MessageContentType)
                                {
                                    case "0":
                                        //MESSAGETYPE_Text文本类型
                                        try
                                        {
                                            TextSession textSession = new TextSession();
                                            textSession.Text = message.MessageContentText;
                                            // Deleted text is drawn in red in addition to the red
                                            // border.
                                            if (message.MessageDeleteStr == "deleted")
                                            {
                                                textSession.Forground = new SolidColorBrush(Colors.Red);
                                            }

                                            sessionBox.Content = textSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("Chat ChatSessionToHtml.text===>" + ex.Message);
                                        }

                                        break;
                                    case "1":
                                        //MESSAGETYPE_Photo图片类型
                                        try
                                        {
                                            // Photos are copied next to the page into PhotoThumb,
                                            // so the page links to the copy rather than to the
                                            // recovered file's location.
                                            string newMessagePath = Path.Combine(targetFolder, "PhotoThumb");
                                            if (!Directory.Exists(newMessagePath))
                                            {
                                                Directory.CreateDirectory(newMessagePath);
                                            }

                                            // Only the image's file name is kept. A file with the
                                            // same name already in PhotoThumb is linked instead of
                                            // copied again. A null MessageImagePath makes these
                                            // path calls throw, which leaves the bubble empty.
                                            string imgName = Path.GetFileName(message.MessageImagePath);
                                            string imgPath = Path.Combine(newMessagePath, imgName);
                                            //拷贝图片资源
                                            if (!File.Exists(imgPath))
                                            {
                                                File.Copy(message.MessageImagePath, imgPath, true);
                                            }

                                            ImageSession imgSession = new ImageSession(imgPath);
                                            sessionBox.Content = imgSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("Wechat ChatSessionToHtml.picture===>" + ex.Message);
                                        }

                                        break;
                                    case "2":
                                        //MESSAGETYPE_Voice语音类型
                                        try
                                        {
                                            // The side string is passed to the content type so
                                            // that the bubble matches the SessionBox side: "right"
                                            // for own messages, "left" otherwise.
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            AudioSession audioSession = new AudioSession(message.MessageDuration,
                                                null, dirPosition);
                                            sessionBox.Content = audioSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_AUDIO===>" +
                                                         ex.Message);
                                        }

                                        break;
                                    case "3":
                                        //MESSAGETYPE_Video视频类型
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // Without a duration no video bubble is made. The
                                            // duration is read as whole seconds: "75" becomes a
                                            // TimeSpan shown as 00:01:15. A non-numeric value
                                            // throws FormatException, which leaves the bubble
                                            // empty.
                                            string duration = message.MessageDuration;
                                            if (duration != null)
                                            {
                                                int seconds = Convert.ToInt32(duration);
                                                TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
                                                // Only the thumbnail's file name without its
                                                // extension is passed, not its path.
                                                VideoSession videoSession = new VideoSession(
                                                    Path.GetFileNameWithoutExtension(message.MessageVideoThumbPath),
                                                    timeSpan.ToString(), dirPosition);
                                                sessionBox.Content = videoSession;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("weChat ChatSessionToHtml.Video===>" + ex.Message);
                                        }

                                        break;
                                    case "4":
                                        //MESSAGETYPE_APP文件transferid
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // The byte count becomes a short label through
                                            // ConvertFileSize, e.g. 1536 gives 1.5KB.
                                            string fileSize = ConvertFileSize(message.MessageFileSize);
                                            FileSession fileSession =
                                                new FileSession(message.MessageFileName, fileSize, dirPosition);
                                            sessionBox.Content = fileSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("weChat ChatSessionToHtml.File_Attach===>" + ex.Message);
                                        }

                                        break;
                                    case "7":
                                        //MESSAGETYPE_POSITION位置消息类型
                                        try
                                        {
                                            TextSession textSession = new TextSession();
                                            // Location messages reuse the text bubble and show
                                            // MessageLocationInfo instead of the message text.
                                            textSession.Text = message.MessageLocationInfo;
                                            if (message.MessageDeleteStr == "deleted")
                                            {
                                                textSession.Forground = new SolidColorBrush(Colors.Red);
                                            }

                                            sessionBox.Content = textSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_Location===>" +
                                                         ex.Message);
                                        }

                                        break;
                                    case "8":
                                        //MESSAGETYPE_CONTACT个人卡片
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // A contact card shows MessageContactsName, with an
                                            // empty second argument and a fixed label.
                                            VCardSession vcardSession =
                                                new VCardSession(message.MessageContactsName, "", dirPosition,
                                                    "个人名片");
                                            sessionBox.Content = vcardSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_Contact_Card===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "9":
                                        //MESSAGETYPE_VIDEOCALL语音通话
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // Voice calls (case 9) and video calls (case 10) both
                                            // pass MessageCallStatus to their own session types,
                                            // with the same side logic.
                                            YuYinSession yuyinSession =
                                                new YuYinSession(message.MessageCallStatus, null, dirPosition);
                                            sessionBox.Content = yuyinSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_Voice_Call===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "10":
                                        //MESSAGETYPE_VIDEOCALL视频通话
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            ShiPinSession shipinSession =
                                                new ShiPinSession(message.MessageCallStatus, null, dirPosition);
                                            sessionBox.Content = shipinSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_Video_Call===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "11":
                                        //MESSAGETYPE_Redenvelop红包
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // Red packets pass the message text and chat title;
                                            // transfers below pass the amount and the text.
                                            RedPackSession redpackSession =
                                                new RedPackSession(message.MessageContentText, message.MessageChatTitle,
                                                    dirPosition, "个人红包");
                                            sessionBox.Content = redpackSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_Red_Packet===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "12":
                                        //MESSAGETYPE_MONEYTRANSFER微信转账
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            MoneySession moneySession = new MoneySession(message.MessageMoney,
                                                message.MessageContentText, dirPosition, "个人转账");
                                            sessionBox.Content = moneySession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_MONEY_TRANSFER===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "13":
                                        //MESSAGETYPE_SYSNOTICE系统消息类型
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = message.MessageContentText;
                                            sessionBox.Content = notifySession;
                                            // System notices are centered with no sender line,
                                            // because a null FromMe selects the third layout in
                                            // SessionBox.GetElement.
                                            sessionBox.FromMe = default(bool?);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_SYSTEM_MESSAGE===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "17":
                                        //MESSAGETYPE_EMOJI 表情类型
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            // Emoji messages are not drawn as images; they show
                                            // this fixed marker text in a centered notice.
                                            notifySession.Text = "ANDROID_MSG_CONTENT_EMOJI";
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = default(bool?);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_MSG_CONTENT_EMOJI===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "30":
                                        //MESSAGETYPE_line
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            // Cases 30 and 34 build the same LineSession from the
                                            // title, summary and MessageExpressionUrl, while case
                                            // 33 shows only the summary as a centered notice.
                                            LineSession lineSession =
                                                new LineSession(message.MessageChatTitle, message.MessageChatSummary,
                                                    dirPosition, message.MessageExpressionUrl);
                                            sessionBox.Content = lineSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_line===>" + ex.Message, ex);
                                        }

                                        break;
                                    case "33":
                                        //MESSAGETYPE_mitalkChat聊天记录
                                        try
                                        {
                                            NotifySession notifySession = new NotifySession();
                                            notifySession.Text = message.MessageChatSummary;
                                            sessionBox.Content = notifySession;
                                            sessionBox.FromMe = default(bool?);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_chat_RECORD===>" +
                                                         ex.Message, ex);
                                        }

                                        break;
                                    case "34":
                                        //MESSAGETYPE_mitalkChat 聊天记录+
                                        try
                                        {
                                            string dirPosition = "left";
                                            if (message.MessageIsFromMeBol)
                                            {
                                                dirPosition = "right";
                                            }

                                            LineSession lineSession =
                                                new LineSession(message.MessageChatTitle, message.MessageChatSummary,
                                                    dirPosition, message.MessageExpressionUrl);
                                            sessionBox.Content = lineSession;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("wechat ChatSessionToHtml.ANDROID_line===>" + ex.Message, ex);
                                        }

                                        break;
                                    case "-1":
                                        break;
                                    default:
                                        break;
                                }

                                // Every kept message adds a box, even when its case failed.
                                // Progress is reported only for kept messages, as visited divided
                                // by total times 100.
                                session_sperator_div.AddElement(sessionBox.GetElement());

                                if (ProgressAction != null)
                                    ProgressAction(Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount) *
                                                   100);
                            }
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // A missing directory during the loop forces progress to 100 and marks the
                        // run broken. The exception thrown here is caught by this method's outer
                        // handler below and logged, so it does not reach ItemSessionToHtml.
                        if (ProgressAction != null)
                            ProgressAction(100);
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }
                }

                // chat_div and reportDiv are attached only after the loop, completing the body
                // before the document is rendered.
                chat_div.AddElement(session_sperator_div);
                reportDiv.AddElement(chat_div);

                body.AddElement(reportDiv);


                if (string.IsNullOrEmpty(fileName))
                {
                    //文件名会乱码的话需要转义
                    fileName = GetFileName(data, targetFolder);
                    // When the full path reaches 260 characters but its folder is under 248, the
                    // name is cut to its first 20 characters plus .html. For example, a
                    // 180-character name in a 100-character folder becomes a 20-character name.
                    // Paths with a longer folder are left as they are.
                    if ((fileName.Length >= 260) && (PathExtension.TSGetDirectoryName(fileName).Length < 248))
                    {
                        string fileNames = PathExtension.TSGetFileName(fileName);
                        fileNames = fileNames.Substring(0, 20);
                        fileName = Path.Combine(PathExtension.TSGetDirectoryName(fileName), fileNames + ".html");
                    }

                    // Only whole conversations get this clash check. An existing name gets "_" and
                    // the run-wide moreNameCount appended, e.g. Alice.html becomes Alice_0.html.
                    // The next clash in the same export uses _1, whatever its name. Suffixes are
                    // tried until a name that does not exist yet is found.
                    if (File.Exists(fileName))
                    {
                        string baseName = Path.GetFileNameWithoutExtension(fileName);
                        string directoryName = PathExtension.TSGetDirectoryName(fileName);
                        do
                        {
                            string moreName = baseName + "_" + moreNameCount;
                            fileName = Path.Combine(directoryName, moreName + ".html");
                            moreNameCount++;
                        } while (File.Exists(fileName));
                    }
                }

                try
                {
                    // FileMode.Create creates or truncates the target. The whole page is encoded
                    // to UTF-8 in memory and written in one call, matching the charset the head
                    // declares.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create,
                        FileAccess.ReadWrite))
                    {
                        if (isbreak)
                        {
                            return;
                        }

                        byte[] data1 = Encoding.UTF8.GetBytes(htmlDocument.ToString());
                        fs.Write(data1, 0, data1.Length);
                        fs.Flush();
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    // A missing folder when opening the file marks the run broken, so later pages
                    // are skipped; it is logged, not thrown.
                    isbreak = true;
                    logger.Error("wechat DirectoryNotFoundException1====>" + e.ToString());
                }
            }
            catch (DirectoryNotFoundException e)
            {
                isbreak = true;
                logger.Error("wechat DirectoryNotFoundException2====>" + e.ToString());
            }
            catch (Exception ex)
            {
                // Any other failure while building, naming or writing the page is only logged, and
                // ItemSessionToHtml goes on with the next conversation.
                logger.Error("wechat ItemSessionToHtml Generate html failed===>", ex);
            }
        }

        /// <summary>
        /// 转换文件大小
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string ConvertFileSize(long fileSize)
        {
            // Picks the unit from the size in 1024 steps and rounds to two decimals: 500 gives
            // 500B, 1024 gives 1KB, 1536 gives 1.5KB, and 5,242,880 gives 5MB. Negative sizes fall
            // under 1024 and print as bytes. string.Format uses the current culture, so the
            // decimal separator follows it.
            string size = string.Empty;
            //计算文件大小字符串
            if (fileSize < 1024)
                size = string.Format("{0}B", fileSize);
            else if (fileSize < 1048576)
                size = string.Format("{0}KB", (Math.Round((fileSize / 1024.0), 2)));
            else if (fileSize < 1073741824)
                size = string.Format("{0}MB", (Math.Round((fileSize / 1048576.0), 2)));
            else
                size = string.Format("{0}GB", (Math.Round((fileSize / 1073741824.0), 2)));
            return size;
        }

        /// <summary>
        /// 创建唯一的文件名
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="defaultName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            // Tries folder/defaultName plus index plus .html, and recurses with index + 1 while
            // that file exists. With Group1.html and Group2.html present, a call with index 1
            // returns Group3.html. Only existence is checked and nothing is created, so two calls
            // made before either file is written return the same path.
            string path = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(path))
            {
                path = GenerateFileName(folder, defaultName, index = index + 1);
            }

            return path;
        }

        /// <summary>
        ///     判断文件名是否合理，并返回判断后的文件名
        /// </summary>
        /// <param name="data">微信文件信息</param>
        /// <param name="targetFolder">导出的根文件夹</param>
        /// <returns>转义后的文件路径</returns>
        private static string GetFileName(WeChatFileInfo data, string targetFolder)
        {
            // Builds the page path for a conversation. memberName is MessageMemberNoNumber with
            // each invalid file-name character replaced by "_", so "a:b" becomes "a_b". With an
            // empty MessageMember the name gets a numbered unique form: Group1.html for groups,
            // otherwise memberName1.html. Otherwise it is memberName.html, which may already
            // exist; ItemSessionLessThan5w handles that case.
            string fileName = string.Empty;
            string memberName = data.MessageMemberNoNumber ?? string.Empty;
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                memberName = memberName.Replace(invalidChar.ToString(), "_");
            }
            if (string.IsNullOrEmpty(data.MessageMember))
            {
                if (data.IsGroupMessage)
                {
                    fileName = GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    fileName = GenerateFileName(targetFolder, memberName, 1);
                }
            }
            else
            {
                fileName = Path.Combine(targetFolder, memberName + ".html");
            }

            // Only the name part returned by PathExtension.TSGetFileName is kept and cleaned
            // again, and the result is always placed directly in targetFolder.
            string tascFileName = PathExtension.TSGetFileName(fileName);

            //寻找无效字符，并替换掉
            if (tascFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                foreach (char byInvalidFileNameChar in Path.GetInvalidFileNameChars())
                {
                    tascFileName = tascFileName.Replace(byInvalidFileNameChar.ToString(), "_");
                }
            }

            fileName = Path.Combine(targetFolder, tascFileName);
            return fileName;
        }

        #region 名片格式会话显示xaml

        public static List<ContactInfo> GetContactInfos(string vcardString)
        {
            // Splits on END:VCARD followed by a line feed and adds END:VCARD back to each piece,
            // so two cards that each end with END:VCARD and a line feed give two pieces. Text
            // whose lines end in CR LF contains no such separator and stays one piece. Cards that
            // fail to parse are dropped. vcardString must not be null, because Split is called on
            // it directly.
            List<ContactInfo> contactInfos = new List<ContactInfo>();
            string[] strs = vcardString.Split(new string[] { "END:VCARD\n" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var str in strs)
            {
                var contactInfo = GetContactInfo(str + "END:VCARD");
                if (contactInfo != null)
                    contactInfos.Add(contactInfo);
            }

            return contactInfos;
        }

        /// <summary>
        /// 获取微信名片信息
        /// </summary>
        /// <param name="vcardString"></param>
        /// <returns></returns>
        public static ContactInfo GetContactInfo(string vcardString)
        {
            // Returns null for null input or on any parse failure, which is logged. Name comes
            // from the vCard formatted name, and Description gets only the first phone's
            // FullNumber; other phones and fields are not copied.
            if (vcardString == null)
            {
                return null;
            }

            ContactInfo contactInfo = new ContactInfo();

            VCard vcard = new VCard();
            try
            {
                using (System.IO.TextReader reader = new System.IO.StringReader(vcardString))
                {
                    VCardReader.VCardReader vCardReader = new VCardReader.VCardReader();
                    vCardReader.ReadInto(vcard, reader);
                }

                contactInfo.Name = vcard.FormattedName;

                //电话
                if (vcard.Phones.Count > 0)
                {
                    contactInfo.Description = vcard.Phones[0].FullNumber;
                }
            }
            catch (Exception ex)
            {
                contactInfo = null;
                logger.Error("wechat ChatContent.GetContactInfo===>GetContactInfo failed", ex);
            }

            return contactInfo;
        }

        #endregion
    }

    /// <summary>
    /// One name/value pair, written by Element.ToString as name="value" with the value unescaped.
    /// </summary>
    public class Attribute
    {
        //属性名
        public string Name;

        //属性值
        public string Value;
    }

    /// <summary>
    /// Minimal HTML node: tag name, text content, attributes and children. ToString renders
    /// recursively: the open tag with its attributes, Content, a line break, each child followed by
    /// a line break, then an explicit closing tag.
    /// </summary>
    public class Element
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public Element Parent { get; set; }
        public List<Attribute> Attributes { get; set; }
        public List<Element> Elements { get; set; }

        /// <summary>
        /// Both constructors create the lists, so Attributes and Elements start empty rather than
        /// null.
        /// </summary>
        public Element()
        {
            Attributes = new List<Attribute>();
            Elements = new List<Element>();
        }

        public Element(string name)
                {
                    Name = name;
                    Attributes = new List<Attribute>();
                    Elements = new List<Element>();
                }

        /// <summary>
        /// SetId, SetStyle and SetIlass replace any earlier value of the same attribute rather than
        /// adding a second one.
        /// </summary>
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
        /// With allowDuplicate false, the first attribute with that exact name, compared
        /// case-sensitively, gets the new value, or a new one is appended if none exists. With true
        /// a pair is always appended, so the name can appear twice in the output.
        /// </summary>
        public void AddAttribute(string key, string value, bool allowDuplicate)
        {
            if (allowDuplicate)
            {
                Attributes.Add(new Attribute()
                {
                    Name = key,
                    Value = value
                });
            }
            else
            {
                Attribute attribute = Attributes.Find(p => p.Name == key);
                if (attribute == null)
                {
                    Attributes.Add(new Attribute()
                    {
                        Name = key,
                        Value = value
                    });
                }
                else
                {
                    attribute.Value = value;
                }
            }
        }

        /// <summary>
        /// Adds a child only once. Element does not override Equals, so the same object already in
        /// the list is ignored. Parent is set only here; code that adds through Elements.Add
        /// directly leaves Parent unset.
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
        /// Nothing is escaped here: attribute values and Content go in as given, so text that may
        /// contain markup characters must be encoded first. Example: an h4 with style text-align:
        /// left and Content "To: Bob" renders as &lt;h4 style="text-align: left"&gt;To: Bob, then a
        /// line break, then &lt;/h4&gt;.
        /// </summary>
        public override string ToString()
        {
            // 只有开始标签，只有属性
            // 只有开始标签，只有内容
            // 只有开始标签，有属性，有内容
            StringBuilder sb = new StringBuilder();

            sb.Append("<" + Name);
            foreach (Attribute attribute in Attributes)
            {
                sb.Append(" " + attribute.Name + "=\"" + attribute.Value + "\"");
            }

            sb.Append(">");
            sb.Append(Content);
            sb.AppendLine();

            foreach (Element e in Elements)
            {
                sb.Append(e.ToString());
                sb.AppendLine();
            }

            sb.Append("</" + Name + ">");
            return sb.ToString();
        }
    }

    /// <summary>
    /// 块标签
    /// </summary>
    public class DivElement : Element
    {
        /// <summary>
        /// Sets only the tag name; attributes, children and rendering all come from Element, as for
        /// the span and ul types below.
        /// </summary>
        public DivElement()
        {
            Name = "div";
        }
    }

    /// <summary>
    /// 行内标签
    /// </summary>
    public class SpanElement : Element
    {
        public SpanElement()
        {
            Name = "span";
        }
    }

    /// <summary>
    /// 无序列表
    /// </summary>
    public class ULElement : Element
    {
        public ULElement()
        {
            Name = "ul";
        }
    }

    /// <summary>
    /// 添加图片 属性src="" 必有属性
    /// </summary>
    public class ImgElement : Element
    {
        /// <summary>
        /// src is set at construction, so every img carries one; its value is written unescaped
        /// like any attribute.
        /// </summary>
        public ImgElement(string src)
        {
            Name = "img";
            AddAttribute("src", src, false);
        }
    }

    /// <summary>
    /// html head标签
    /// </summary>
    public class Head : Element
    {
        public string Title;

        /// <summary>
        /// Writes a fixed head holding only the UTF-8 content-type meta; Title, attributes and
        /// children do not appear in the output.
        /// </summary>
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
    /// html body标签
    /// </summary>
    public class Body : Element
    {
        /// <summary>
        /// Writes &lt;body&gt;, each child followed by a line break, then &lt;/body&gt;; the Body's
        /// own attributes and Content are not written.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<body>");
            sb.AppendLine();

            if (Elements != null)
            {
                foreach (Element e in Elements)
                {
                    sb.Append(e.ToString());
                    sb.AppendLine();
                }
            }

            sb.Append("</body>");

            return sb.ToString();
        }
    }

    /// <summary>
    /// Page root. ToString writes the doctype, then html wrapping HtmlHead and HtmlBody. Replacing
    /// HtmlBody, as ItemSessionLessThan5w does, changes what renders, while the Elements inherited
    /// from Element are not written.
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

    #region 会话

    /// <summary>
    /// 会话
    /// </summary>
    public class SessionBox : IChatElement
    {
        //会话发送时间
        public string SessionTime { get; set; }

        //会话微信名
        public string Sender { get; set; }

        //会话消息具体内容
        public IChatElement Content { get; set; }

        //发送者名称显示在左边还是右边 true=右边 false=左边 null=不显示
        public bool? FromMe { get; set; }

        /// <summary>
        /// Read only when BorderThickness is non-zero; a null brush then gives a black border.
        /// </summary>
        public SolidColorBrush BorderBrush { get; set; }

        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// 输出会话html
        /// </summary>
        /// <returns></returns>
        public Element GetElement()
        {
            // Renders the message as a div holding an h5 with the time, an h4 sender line for
            // left-side messages only, then the content div. SessionTime is written without
            // encoding here, so the caller must supply safe text.
            DivElement div = new DivElement();
            Element senderTime = new Element("h5");
            //消息发送时间
            senderTime.Content = SessionTime;
            div.Elements.Add(senderTime);


            Element sender = new Element("h4");
            //微信昵称
            sender.Content = WebUtility.HtmlEncode(Sender);
            sender.SetStyle("text-align:left;");

            DivElement content = new DivElement();
            string border = string.Empty;
            if (BorderThickness != new Thickness(0))
            {
                string borderColor = string.Empty;
                if (BorderBrush != null)
                {
                    // SolidColorBrush.ToString gives #AARRGGBB; dropping the two alpha digits
                    // leaves a CSS #RRGGBB, so #FFFF0000 becomes #FF0000.
                    borderColor = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    borderColor = "#000000";
                }

                // Each side uses its own thickness value: Thickness(3) with red gives border-left:
                // 3px solid #FF0000; and the same for top, right and bottom.
                border = string.Format(
                    "border-left: {0}px solid {1};border-top: {2}px solid {3};border-right: {4}px solid {5};border-bottom: {6}px solid {7};",
                    BorderThickness.Left, borderColor, BorderThickness.Top, borderColor, BorderThickness.Right,
                    borderColor, BorderThickness.Bottom, borderColor);
            }

            // Three layouts by FromMe. True is right-aligned on green with no sender. False is
            // left-aligned on grey after the sender h4. Null is centered with no background and no
            // sender.
            if (FromMe == true)
            {
                content.SetStyle("margin-left:40%; text-align:right;background: #E7FAD4;border-radius: 10px; " + border);
                content.AddAttribute("algin", "right", false);
            }
            else if (FromMe == false)
            {
                div.Elements.Add(sender);
                content.SetStyle("margin-right:40%; text-align:left;background: #F2F2F2;border-radius: 10px; " + border);
                content.AddAttribute("algin", "left", false);
            }
            else
            {
                content.SetStyle("text-align:center;border-radius: 10px; " + border);
                content.AddAttribute("algin", "left", false);
            }

            // A null Content, from an unknown type or a failed case, leaves the bubble div empty.
            if (Content != null)
            {
                Element content1 = Content.GetElement();
                content.Elements.Add(content1);
            }

            div.Elements.Add(content);

            return div;
        }
    }

    /// <summary>
    /// 微信会话框子元素（气泡）：
    /// 文本
    /// 图片
    /// 表情
    /// 语音
    /// 转账
    /// 红包
    /// 视频
    /// 文件
    /// app图片
    /// 分享某个链接
    /// </summary>
    public class TextSession : IChatElement
    {
        //字体颜色
        public SolidColorBrush Forground { get; set; }

        //文字内容
        public string Text { get; set; }

        public TextSession()
        {
            // Defaults to black, which renders as #000000; callers set red for deleted text.
            Forground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// 得到文本气泡部分
        /// </summary>
        /// <returns></returns>
        public virtual Element GetElement()
        {
            // Uses the same alpha stripping as SessionBox, so #FF000000 becomes #000000. The text
            // is HTML-encoded, and white-space: pre-line keeps its line breaks visible.
            string foreground = this.Forground.ToString().Remove(1, 2);
            DivElement messagebubble = new DivElement();
            //边框
            messagebubble.SetStyle(
                " word-break: break-all; height: auto; text-align: left; border: 1px solid rgba(255, 255, 255, 0); margin: 20px;overflow-wrap: break-word;white-space: pre-line;");

            Element childContent = new Element("p");
            childContent.SetStyle("color:" + foreground + ";");
            childContent.Content = WebUtility.HtmlEncode(Text);
            messagebubble.Elements.Add(childContent);
            return messagebubble;
        }
    }

    public class NotifySession : TextSession
    {
        /// <summary>
        /// Renders a centered paragraph with encoded text. Forground is not read, so notices never
        /// turn red.
        /// </summary>
        public override Element GetElement()
        {
            DivElement notify = new DivElement();
            //边框
            notify.SetStyle("text-align: center;margin:20px;");

            Element childContent = new Element("p");
            childContent.Content = WebUtility.HtmlEncode(Text);
            notify.Elements.Add(childContent);
            return notify;
        }
    }

    public class ImageSession : IChatElement
    {
        public string Path { get; set; }

        public ImageSession(string imgPath)
        {
            Path = "file:///" + imgPath;
        }

        /// <summary>
        /// The image is capped at 40% of the available width and height.
        /// </summary>
        public Element GetElement()
        {
            DivElement outer = new DivElement();
            outer.SetStyle("background: rgb(255, 255, 255);");
            ImgElement imgElement = new ImgElement(Path);
            imgElement.SetStyle("max-width: 40%;max-height: 40%;");

            outer.AddElement(imgElement);
            return outer;
        }
    }

    /// <summary>
    /// 微信会话中的文件
    /// </summary>
    public class FileSession : IChatElement
    {
        //文件名
        public string Name { get; set; }

        //文件大小 用字符类型来显示 文件名较长的 可以设置字体 超出长度省略号
        public string Size { get; set; }

        //显示对齐方式
        public string Align { get; set; }

        /// <summary>
        /// Folder of icons under the application base directory; Icon below is the generic file
        /// icon inside it, used as the img source.
        /// </summary>
        protected string baseIconPath;

        protected string Icon;

        public FileSession(string name, string size, string align)
        {
            baseIconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            Name = name;
            Size = size;
            Align = align;
            Icon = Path.Combine(baseIconPath, "file@2x.png");
        }

        /// <summary>
        /// Lays the bubble out as a 280 px two-column grid. The icon fills the first 20%; the
        /// second column holds the name on one line, cut with an ellipsis, above the size. Align
        /// "left" or "right" picks the grey or green background matching SessionBox, and any other
        /// value gives none. The name is encoded; the size is written as given.
        /// </summary>
        public virtual Element GetElement()
        {
            DivElement outer = new DivElement();
            outer.SetStyle("background: rgb(255, 255, 255);width:100%;");
            outer.AddAttribute("align", Align, false);
            DivElement inner = new DivElement();
            string bgcolor = string.Empty;
            if (Align == "left")
                bgcolor = "background: #F2F2F2";
            else if (Align == "right")
                bgcolor = "background: #E7FAD4";
            inner.SetStyle("display: grid;grid-template-columns: 20% auto; width: 280px;" + bgcolor + "; border-radius: 10px;");

            DivElement firstColumn = new DivElement();
            firstColumn.SetStyle("grid-column:1;height:100%;display: flex;");
            //文件图片显示
            ImgElement imgElement = new ImgElement(Icon);
            imgElement.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            imgElement.AddAttribute("align", "center", false);
            firstColumn.AddElement(imgElement);
            inner.AddElement(firstColumn);
            DivElement secondColumn = new DivElement();
            secondColumn.SetStyle(
                "grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");

            DivElement secondColumnFirst = new DivElement();
            //文件标题
            secondColumnFirst.SetStyle(
                "grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            secondColumnFirst.Content = WebUtility.HtmlEncode(Name);

            secondColumn.AddElement(secondColumnFirst);
            DivElement secondColumnSecond = new DivElement();
            //文件大小
            secondColumnSecond.SetStyle("grid-row:2; text-align: left;");
            secondColumnSecond.Content = Size;

            secondColumn.AddElement(secondColumnSecond);
            inner.AddElement(secondColumn);

            outer.AddElement(inner);

            return outer;
        }
    }

    #endregion
}
