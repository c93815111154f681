/*
 * Exports recovered chat sessions as HTML pages. ItemSessionToHtml is the entry point. It sums the
 * message counts for progress, splits any session longer than 50000 messages into several pages,
 * and passes each page to ItemSessionLessThan5w. That method builds the page with the library's
 * Document, DivElement and SessionBox types, chooses a file name through GetFileName and
 * GenerateFileName, and writes the page as UTF-8. All state is static and shared by every call:
 * the progress counters, the isbreak flag that skips all later pages after a missing directory,
 * the per-session failure flag and the suffix counter for duplicate names. Each call resets these,
 * so calls must not overlap.
 */
using AppService;
using ChatSessionSerializer;
using DeleteDataRecover.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android.Log;
using DeleteDataRecover.Views;
namespace DeleteDataRecover.Helper
{
    public class ChatSessionSerializer
    {

        private static log4net.ILog logger = log4net.LogManager.GetLogger("ChatSessionSerializer");//读取录取日志
        /// <summary>
        /// Total messages across all sessions of the current call; used as the 100% mark for
        /// progress.
        /// </summary>
        private static int messageCount = 0;
        /// <summary>
        /// Messages visited so far across all pages of the call, counting those skipped for null
        /// content.
        /// </summary>
        private static int indexProgress = 0;

        /// <summary>
        /// Looked up on the UI thread the first time an export runs, then kept for later calls.
        /// </summary>
        private static BaseView _baseView = null;
        public static String MyJid = String.Empty;

        /// <summary>
        /// Set after a DirectoryNotFoundException; while it is set, every remaining page returns
        /// before writing and marks its session failed. It is cleared only at the start of a call
        /// with non-null data.
        /// </summary>
        private static bool isbreak = false;
        /// <summary>
        /// Counts pages, not sessions, and grows once per page when its message loop ends, even if
        /// stop cut that loop short.
        /// </summary>
        private static int exportCount = 0;
        /// <summary>
        /// Suffix counter for duplicate file names, reset per call rather than per file: if
        /// Alice.html exists the page becomes Alice_0.html, and a later clash on Bob.html in the
        /// same call starts at Bob_1.html.
        /// </summary>
        private static int moreNameCount = 0;
        /// <summary>
        /// Set when a page of the current session could not be generated or written.
        /// </summary>
        private static bool sessionFailed = false;

        /// <summary>
        /// Sessions of up to 50000 messages go to one file; longer ones are split into chat1.html,
        /// chat2.html and so on, inside a folder named after the session. Each session whose
        /// pages were all written is removed from failedList. A missing directory is
        /// rethrown; any other exception is logged and ends the loop.
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<MoreDataFileInfo> data, ref List<MoreDataFileInfo> failedList, String title, ref Boolean stop, Func<String, String> Localization, object objView, Action<double> ProgressAction = null,Action<int> ProgressCountAction=null)
        {
            if (_baseView == null)
            {
                // The lookup is only posted to the UI thread; the sleep below is a fixed 500 ms
                // delay, not a wait for the lookup to finish.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
               {
                   _baseView = VisualTreeHelperEx.GetParentObject<BaseView>((ScanDataView)objView);
               });

                //主要考虑多线程时快时慢可能会引起bug
                System.Threading.Thread.Sleep(500);
            }
            // These three are reset even when data is null; isbreak and messageCount are reset
            // only when data is present.
            moreNameCount = 0;
            int maxCount = 50000;//本地生成聊天记录时每5万条一个文件
            indexProgress = 0;
            exportCount = 0;//记录导出的聊天数据的个数
            if (data != null)
            {
                isbreak = false;
                messageCount = 0;
                // This loop runs outside the try, so every item needs a non-null
                // ChatMessageDetail. Example: sessions of 30 and 70 messages give messageCount
                // 100, so after 45 messages progress reports 45.
                foreach (MoreDataFileInfo msg in data)
                {
                    messageCount += msg.ChatMessageDetail.Count;
                }
                try
                {
                    foreach (MoreDataFileInfo item in data)
                    {
                        // Stop is checked here between sessions and inside each page between
                        // messages; pages already written stay on disk.
                        if (stop)
                        {
                            break;
                        }
                        // Cleared for each session, so a failed page marks only its own session.
                        sessionFailed = false;
                      
                        if (item.ChatMessageDetail.Count <= maxCount)
                        {
                            ItemSessionLessThan5w(targetFolder, item, title, ref stop, Localization, String.Empty, ProgressAction, ProgressCountAction);
                        }
                        else
                        {
                            int i = 0;
                            int index = 0;
                            // The folder path comes from GetFileName, so it carries the same name,
                            // .html suffix included, that a single-file session would get.
                            string TargetFolder = GetFileName(item, targetFolder);
                            if (!Directory.Exists(TargetFolder))
                            {
                                Directory.CreateDirectory(TargetFolder);
                            }
                            MoreDataFileInfo newItem;
                            // Trace for 120000 messages: i=1 writes 0..49999 to chat1.html, i=2
                            // writes 50000..99999 to chat2.html, and at i=3 index 100000 plus
                            // 50000 passes the count, so the loop breaks and the last 20000 go to
                            // chat3.html. An exact multiple such as 100000 ends with an empty
                            // chat3.html.
                            while (true)
                            {
                                i++;
                                newItem = new MoreDataFileInfo();
                                newItem.ChatMessageDetail = item.ChatMessageDetail;
                                if (index + maxCount > item.ChatMessageDetail.Count)
                                {
                                    break;
                                }
                                List<SelecteMessageDetail> chatSessionsMessagesData = item.ChatMessageDetail.GetRange(index, maxCount);
                                newItem.ChatMessageDetail = chatSessionsMessagesData;
                                // Passing an explicit name skips the unique-name search, so an
                                // existing chatN.html in that folder is overwritten.
                                ItemSessionLessThan5w(TargetFolder, newItem, title, ref stop, Localization, Path.Combine(TargetFolder, "chat" + i + ".html"), ProgressAction, ProgressCountAction);
                                index += maxCount;
                            }
                            List<SelecteMessageDetail> chatSessionsMessagesData2 = item.ChatMessageDetail.GetRange(index, item.ChatMessageDetail.Count - index);
                            newItem.ChatMessageDetail = chatSessionsMessagesData2;
                            ItemSessionLessThan5w(TargetFolder, newItem, title, ref stop, Localization, Path.Combine(TargetFolder, "chat" + i + ".html"), ProgressAction, ProgressCountAction);
                        }
                        // A session leaves failedList unless one of its pages set sessionFailed; a
                        // page cut short by stop does not set it, so that session is removed too.
                        if (!sessionFailed)
                        {
                            failedList.Remove(item);
                        }
                    }
                }              
                catch (DirectoryNotFoundException)
                {
                    isbreak = true;
                    // A new exception is thrown, so the caller sees the type but not the original
                    // message or stack, and ProgressAction(100) is not reached on this path.
                    throw new DirectoryNotFoundException();
                }
                catch(Exception e)
                {
                    // Any other error ends the loop after logging; sessions not yet exported stay
                    // in failedList, and progress is still pushed to 100.
                    logger.Error("DeletedData ItemSessionToHtml Path is not Exists===>" + e.ToString());
                }
                if (ProgressAction != null)
                {
                    ProgressAction(100);
                }
            }
        }

        /// <summary>
        /// Builds one page: an h1 with the title, an h3 with the localized subtitle, a "To:" header
        /// with the session's member, and one SessionBox for each message with content. The page is
        /// written to fileName, or to a derived name when fileName is empty. Errors are caught here
        /// and set sessionFailed; a missing directory also sets isbreak, so this method does not
        /// let exceptions out.
        /// </summary>
        private static void ItemSessionLessThan5w(string targetFolder, MoreDataFileInfo data, string title, ref Boolean stop, Func<String, String> Localization, String fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            try
            {
                Document document = new Document();
                Body htmlBody = new Body(); document.HtmlBody = htmlBody;
                DivElement divMain = new DivElement();
                divMain.SetId("main");

                DivElement divTitle = new DivElement();
                Element title1 = new Element("h1"); title1.Content = title; title1.SetStyle("text-align: center;vertical-align: middle;");
                Element title2;
                title2 = new Element("h3");
                // With no Localization delegate the h3 gets null content.
                title2.Content = Localization?.Invoke("recover_pc_data_title_search"); title2.SetStyle("text-align: center;vertical-align: middle;");
                divTitle.AddElement(title1);
                divTitle.AddElement(title2);
                divMain.AddElement(divTitle);

                DivElement divBack = new DivElement();
                divBack.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                divBack.SetId("chat");

                DivElement divSessionsTitle = new DivElement();

                divSessionsTitle.SetId("div_SessionsTitle");
                Element title3;
                title3 = new Element("h4");
                title3.SetStyle("text-align: left");
                StringBuilder toSb = new StringBuilder();
                string member = data.MessageMember;
                toSb.Append(member);
                title3.Content = "To: " + toSb.ToString();
                divSessionsTitle.AddElement(title3);

                //body
                DivElement divSessionsMessages = new DivElement();
                divSessionsMessages.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                divSessionsMessages.AddElement(divSessionsTitle);


                //body---session
                if (data.ChatMessageDetail != null)
                {
                    try
                    {
                        foreach (var item in data.ChatMessageDetail)
                        {
                            // An earlier page's missing directory makes this page return without
                            // writing anything.
                            if (isbreak)
                            {
                                sessionFailed = true;
                                return;
                            }
                            if (stop)
                            {
                                break;
                            }
                            // Counted before the null check, so skipped messages still move the
                            // progress forward.
                            indexProgress++;
                            if (item.MessageContent == null)
                            {
                                continue;
                            }
                            SessionBox sessionBox = new SessionBox();
                            // Parsed with en-US rules, so "3/4/2020 1:05 PM" is March 4 and
                            // becomes "2020-03-04 13:05:00". A time that cannot be parsed throws
                            // to the outer handler and fails the whole page.
                            sessionBox.SessionTime = DateTime.Parse(item.MessageTime, CultureInfo.CreateSpecificCulture("en-US")).ToString(@"yyyy-MM-dd HH:mm:ss");
                            // Only type "1" is drawn as received; every other value, null
                            // included, is drawn as sent by me.
                            if (item.MessageType == "1")
                            {
                                sessionBox.FromMe = false;

                            }
                            else
                            {
                                sessionBox.FromMe = true;
                            }
                            try
                            {

                                TextSession session = new TextSession();
                                session.Text = item.MessageContent;
                                sessionBox.Content = session;
                            }
                            catch (Exception e)
                            {
                                logger.Error("Messages ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + e.Message, e);
                            }

                            divSessionsMessages.AddElement(sessionBox.GetElement());

                            if (ProgressAction != null)
                            {
                                // Example: with messageCount 200, the 50th message overall reports
                                // 25.
                                ProgressAction((Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount)) * 100);
                            }
                        }
                        exportCount++;
                        if (ProgressCountAction != null)
                        {
                            ProgressCountAction(exportCount);
                        }                            
                    }
                    catch (DirectoryNotFoundException)
                    {                       
                        if (ProgressAction != null)
                        {
                            ProgressAction(100);
                        }

                        // The rethrow is caught by this method's own outer handler, which logs it,
                        // so it does not reach ItemSessionToHtml.
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }
                    
                }

                divBack.AddElement(divSessionsMessages);
                divMain.AddElement(divBack);
                htmlBody.AddElement(divMain);
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = GetFileName(data, targetFolder);

                    // A derived path of 260 characters or more whose folder part is under 248 is
                    // cut to the first 20 characters of the file name plus .html.
                    if (fileName.Length >= 260 && PathExtension.TSGetDirectoryName(fileName).Length < 248)
                    {
                        string tag= PathExtension.TSGetFileName(fileName);
                        tag = tag.Substring(0, 20);
                        fileName = Path.Combine(PathExtension.TSGetDirectoryName(fileName), tag + ".html");
                    }
                    // Suffixes are tried until a name that does not exist yet is found.
                    if (File.Exists(fileName))
                    {
                        // Example: if Alice.html exists, Alice_N.html is tried with N from
                        // moreNameCount, rising until a free name is found.
                        String baseName = Path.GetFileNameWithoutExtension(fileName);
                        String dir = PathExtension.TSGetDirectoryName(fileName);
                        do
                        {
                            String name = baseName + "_" + moreNameCount.ToString();
                            fileName = Path.Combine(dir, name + ".html");
                            moreNameCount++;
                        } while (File.Exists(fileName));
                    }
                }
                try
                {
                    // FileMode.Create truncates an existing file. If isbreak is set by the time
                    // the file is open, the file is created but nothing is written to it.
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        if (isbreak)
                        {
                            sessionFailed = true;
                            return;
                        }
                        // UTF8Encoding.UTF8 is Encoding.UTF8, and GetBytes writes no byte-order
                        // mark.
                        byte[] buffer = UTF8Encoding.UTF8.GetBytes(document.ToString());
                        fileStream.Write(buffer, 0, buffer.Length);
                        fileStream.Flush();
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    isbreak = true;
                    sessionFailed = true;
                    logger.Error("Message DirectoryNotFoundException1====>" + e.ToString());
                }
            }
            catch (DirectoryNotFoundException e)
            {
                isbreak = true;
                sessionFailed = true;
                logger.Error("Message DirectoryNotFoundException2====>" + e.ToString());
            }
            catch (Exception e)
            {
                // Errors other than a missing directory, such as a bad MessageTime, fail only this
                // session; isbreak stays clear, so later pages still run.
                sessionFailed = true;
                logger.Error("Message ItemSessionToHtml Generate html failed===>", e);
            }

        }
       
        /// <summary>
        /// Derives the page path for a session. A non-empty member gives member.html. With no
        /// member, a group gives the first free GroupN.html, and a non-group gives the first free
        /// N.html, such as 1.html. Characters invalid in file names are then replaced with
        /// underscores, so a member "Who?" gives Who_.html. Only the generated names are checked
        /// against existing files.
        /// </summary>
        private static string GetFileName(MoreDataFileInfo data, string targetFolder)
        {
            string path = string.Empty;
            if (string.IsNullOrEmpty(data.MessageMember))
            {
                if (data.IsGroupMessage)
                {
                    path = GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    path = GenerateFileName(targetFolder, data.MessageMember, 1);
                }
            }
            else
            {
                path = Path.Combine(targetFolder, data.MessageMember + ".html");
            }

            string name = PathExtension.TSGetFileName(path);
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(invalidChar.ToString(), "_");
                }
            }
            path = Path.Combine(targetFolder, name);
            return path;
        }
        /// <summary>
        /// Tries index, then index+1 and so on until the name is free: if Group1.html and
        /// Group2.html exist, the result is Group3.html. Each existing file adds one level of
        /// recursion.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            string result = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(result))
            {
                result = GenerateFileName(folder, defaultName, index = index + 1);
            }
            return result;
        }
    }
}
