/*
 * Writes recovered chat conversations to HTML files: one file per conversation, or a folder of
 * numbered pages when a conversation has more than 50,000 messages. ItemSessionToHtml walks the
 * conversations, splits the large ones and passes each page to ItemSessionLessThan5w. That method
 * builds a Document tree of SessionBox bubbles and writes it as UTF-8, with GetFileName and
 * GenerateFileName choosing the output path. Progress counters, the abort flag, the per-page
 * failure flag and the name-collision counter are static fields shared by these methods.
 * ItemSessionToHtml resets them, so an export must start there, and two exports running at once
 * would share them.
 */
using DeleteDataRecover.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DeleteDataRecover.Helper
{
    public class ChatSessionSerializer
    {
        static ILog logger = LogManager.GetLogger(nameof(ChatSessionSerializer));
        /// <summary>
        /// Total number of messages across all conversations in the current export; it is the
        /// denominator of the percentage passed to ProgressAction.
        /// </summary>
        static int messageCount = 0;
        /// <summary>
        /// Messages visited so far across every page and conversation, including those skipped
        /// because their content is null.
        /// </summary>
        static int indexProgress = 0;
        /// <summary>
        /// Filled in once, on the UI thread, by the first export; later exports reuse it.
        /// </summary>
        static DeleteDataRecover.Views.BaseView _baseView = null;

        public static string MyJid = string.Empty;
        /// <summary>
        /// Set when a directory-not-found error occurs; once true, every remaining page returns
        /// early and is marked failed until the next export resets it.
        /// </summary>
        static bool isbreak = false;
        /// <summary>
        /// Count of pages whose message loop ended, reported through ProgressCountAction.
        /// </summary>
        static int exportCount = 0;
        /// <summary>
        /// Reset before each conversation and set by any page that fails, so a split conversation
        /// stays in failedList if any one of its pages fails.
        /// </summary>
        static bool pageFailed = false;

        /// <summary>
        /// Exports each conversation in data into targetFolder. Conversations that finish without a
        /// failed page are removed from failedList, so on return the list holds only those still
        /// failing or not reached. stop is read through ref for every conversation and every
        /// message, so setting the caller's variable ends the export early. A missing directory is
        /// rethrown to the caller; any other exception is logged and ends the loop, after which
        /// progress is reported as 100.
        /// </summary>
        public static void ItemSessionToHtml(string targetFolder, List<MoreDataFileInfo> data, ref List<MoreDataFileInfo> failedList, string title, ref bool stop, Func<string, string> Localization, object objView, Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            if (_baseView == null)
            {
                // BeginInvoke only queues the lookup on the UI thread; the half-second pause gives
                // it time to run before the export continues.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _baseView = TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<DeleteDataRecover.Views.BaseView>((DeleteDataRecover.Views.ScanDataView)objView);
                });
                System.Threading.Thread.Sleep(500);
            }

            // Resetting the shared counters here makes progress and collision suffixes start fresh
            // for each export.
            moreNameCount = 0;
            // Page size; larger conversations are split. For example, 120,000 messages become
            // chat1.html and chat2.html with 50,000 each, and chat3.html with the last 20,000.
            int count = 50000;
            indexProgress = 0;
            messageCount = 0;
            exportCount = 0;
            if (data != null)
            {
                isbreak = false;
                // Summed before any page is written, so percentages are relative to the whole
                // export rather than to one conversation.
                foreach (var msg in data)
                {
                    messageCount += msg.ChatMessageDetail.Count;
                }
                try
                {
                    foreach (var item in data)
                    {
                        if (stop)
                        {
                            break;
                        }
                        pageFailed = false;
                        if (item.ChatMessageDetail.Count <= count)
                        {
                            // Single-page conversation: an empty fileName makes
                            // ItemSessionLessThan5w choose the path itself.
                            ItemSessionLessThan5w(targetFolder, item, title, ref stop, Localization, string.Empty, ProgressAction, ProgressCountAction);
                        }
                        else
                        {
                            //大于5w文件，分5w文件生成html
                            int fileNumber = 0;
                            int sumCount = 0;
                            // The folder takes the conversation's single-file path, .html
                            // included, as its name, and the pages are written inside it.
                            var _targetFolder = GetFileName(item, targetFolder);

                            if (!Directory.Exists(_targetFolder))
                            {
                                Directory.CreateDirectory(_targetFolder);
                            }
                            while (true)
                            {
                                fileNumber++;
                                // Only ChatMessageDetail is carried over; MessageMember and the
                                // other fields keep whatever the constructor gives them. An
                                // explicit path is passed, so GetFileName is not consulted for
                                // pages.
                                MoreDataFileInfo _moreDataFileInfo = new MoreDataFileInfo();
                                _moreDataFileInfo.ChatMessageDetail = item.ChatMessageDetail;
                                if (sumCount + count <= item.ChatMessageDetail.Count)
                                {
                                    var list = item.ChatMessageDetail.GetRange(sumCount, count);
                                    _moreDataFileInfo.ChatMessageDetail = list;

                                    // Pages are named chat1.html, chat2.html and so on by
                                    // fileNumber. They replace existing files of the same name,
                                    // because no collision check is made when a path is passed in.
                                    ItemSessionLessThan5w(_targetFolder, _moreDataFileInfo, title, ref stop, Localization, Path.Combine(_targetFolder, "chat" + fileNumber + ".html"), ProgressAction, ProgressCountAction);
                                    sumCount += count;
                                }
                                else
                                {
                                    var list = item.ChatMessageDetail.GetRange(sumCount, item.ChatMessageDetail.Count - sumCount);
                                    _moreDataFileInfo.ChatMessageDetail = list;

                                    ItemSessionLessThan5w(_targetFolder, _moreDataFileInfo, title, ref stop, Localization, Path.Combine(_targetFolder, "chat" + fileNumber + ".html"), ProgressAction, ProgressCountAction);

                                    break;
                                }
                            }
                        }
                        // Skipped when any page of the item failed or was aborted.
                        if (!pageFailed)
                            failedList.Remove(item);
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    // Marks the export aborted and rethrows to the caller; the final
                    // ProgressAction(100) is skipped on this path.
                    isbreak = true;
                    throw new DirectoryNotFoundException();
                }
                catch (Exception ex)
                {
                    logger.Error("DeletedData ItemSessionToHtml Path is not Exists===>" + ex.ToString());
                }
                ProgressAction?.Invoke(100);
            }
        }


        /// <summary>
        /// stop为true时，停止导出记录
        /// </summary>
        /// <param name="targetFolder"></param>
        /// <param name="data"></param>
        /// <param name="title"></param>
        /// <param name="stop"></param>
        /// <param name="Localization"></param>
        /// <param name="ProgressAction"></param>
        /// <param name="ProgressCountAction"></param>
        /// <param name="fileName"></param>
        private static void ItemSessionLessThan5w(string targetFolder, MoreDataFileInfo data, string title, ref bool stop, Func<string, string> Localization, string fileName = "", Action<double> ProgressAction = null, Action<int> ProgressCountAction = null)
        {
            try
            {
                // The body is attached before it is filled; Document.ToString reads HtmlBody only
                // at write time, so elements added later still appear.
                Document document = new Document();
                Body body = new Body();
                document.HtmlBody = body;

                DivElement mainDiv = new DivElement();
                mainDiv.SetId("main");
                DivElement titleDiv = new DivElement();
                Element h1 = new Element("h1");
                h1.Content = title;
                h1.SetStyle("text-align: center;vertical-align: middle;");

                Element h3 = new Element("h3");
                // Without a Localization delegate the subtitle is left empty.
                h3.Content = Localization?.Invoke("recover_pc_data_title_search");
                h3.SetStyle("text-align: center;vertical-align: middle;");

                titleDiv.AddElement(h1);
                titleDiv.AddElement(h3);
                mainDiv.AddElement(titleDiv);

                DivElement contentDiv = new DivElement();
                contentDiv.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
                contentDiv.SetId("chat");

                DivElement chatDiv = new DivElement();

                chatDiv.SetId("div_SessionsTitle");

                Element mH5 = new Element("h4");
                var mResult = new StringBuilder();
                var perJID = data.MessageMember;
                mResult.Append(perJID);
                // The recipient is HTML-encoded because Element.ToString writes Content verbatim.
                mH5.Content = "To: " + System.Net.WebUtility.HtmlEncode(mResult.ToString());
                mH5.SetStyle("text-align: left");
                chatDiv.AddElement(mH5);
                DivElement chatMainDiv = new DivElement();
                chatMainDiv.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                chatMainDiv.AddElement(chatDiv);

                if (data.ChatMessageDetail != null)
                {
                    //进度处理//

                    try
                    {
                        foreach (var item in data.ChatMessageDetail)
                        {
                            // A directory error on an earlier page aborts this one before anything
                            // is written.
                            if (isbreak == true)
                            {
                                pageFailed = true;
                                return;
                            }
                            // Stopping keeps the messages added so far, and the page is still
                            // written below.
                            if (stop)
                            {
                                break;
                            }
                            // Counted before the null check, so messages without content still
                            // advance the percentage. For example, with 200 messages in the whole
                            // export, the 50th visited reports 25.
                            indexProgress += 1;
                            if (item.MessageContent != null)
                            {
                                SessionBox msgItem = new SessionBox();
                                // MessageTime is parsed with en-US rules. A value that does not
                                // parse throws FormatException, which the general handler at the
                                // end of this method catches, so the whole page is marked failed
                                // and not written.
                                msgItem.SessionTime = DateTime.Parse(item.MessageTime, CultureInfo.CreateSpecificCulture("en-US")).ToString("yyyy-MM-dd HH:mm:ss");
                                // Only type "1" is treated as received (left, grey, with a sender
                                // line); any other value, including null, renders as sent.
                                if (item.MessageType == "1")
                                {
                                    msgItem.FromMe = false;
                                }
                                else
                                {
                                    msgItem.FromMe = true;
                                }
                                try
                                {
                                    TextSession t = new TextSession();
                                    t.Text = item.MessageContent;
                                    msgItem.Content = t;

                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Messages ChatSessionToHtml.ANDROID_MSG_CONTENT_TEXT===>" + ex.Message, ex);
                                }

                                chatMainDiv.AddElement(msgItem.GetElement());

                                if (ProgressAction == null)
                                { }
                                else
                                    ProgressAction(Convert.ToDouble(indexProgress) / Convert.ToDouble(messageCount) * 100);
                            }
                        }
                        // Incremented once per page whose loop ended normally or by stop, so a
                        // split conversation adds one per page.
                        exportCount += 1;
                        if (ProgressCountAction == null)
                        { }
                        else
                            ProgressCountAction(exportCount);
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        if (ProgressAction == null)
                        { }
                        else
                            ProgressAction(100);

                        // This rethrow is caught by this method's own outer handler, which logs it
                        // and marks the page failed.
                        isbreak = true;
                        throw new DirectoryNotFoundException();
                    }

                }
                contentDiv.AddElement(chatMainDiv);
                mainDiv.AddElement(contentDiv);
                body.AddElement(mainDiv);
                
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = GetFileName(data, targetFolder);
                    // Shortens over-long paths: when the full path is at least 260 characters but
                    // the folder is under 248, only the first 20 characters of the file name are
                    // kept and .html is appended.
                    if (fileName.Length >= 260 && PathExtension.TSGetDirectoryName(fileName).Length < 248)
                    {
                        string _fileName = PathExtension.TSGetFileName(fileName);
                        _fileName = _fileName.Substring(0, 20);
                        fileName = Path.Combine(PathExtension.TSGetDirectoryName(fileName), _fileName + ".html");
                    }
                    // A name collision gets the suffix _N from a counter shared across the whole
                    // export; suffixes are tried until a name that does not exist yet is found.
                    if (File.Exists(fileName))
                    {
                        var _fileName = Path.GetFileNameWithoutExtension(fileName);

                        var _directory = PathExtension.TSGetDirectoryName(fileName);
                        do
                        {
                            var name = _fileName + "_" + moreNameCount;
                            fileName = Path.Combine(_directory, name + ".html");
                            moreNameCount += 1;
                        } while (File.Exists(fileName));
                    }
                }
                try
                {
                    // FileMode.Create replaces any existing file at this path.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        if (isbreak == true)
                        {
                            pageFailed = true;
                            return;
                        }
                        var values = Encoding.UTF8.GetBytes(document.ToString());
                        fs.Write(values, 0, values.Length);
                        fs.Flush();
                    }
                }
                catch (DirectoryNotFoundException ex)
                {
                    isbreak = true;
                    pageFailed = true;
                    logger.Error("Message DirectoryNotFoundException1====>" + ex.ToString());
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                isbreak = true;
                pageFailed = true;
                logger.Error("Message DirectoryNotFoundException2====>" + ex.ToString());
            }
            catch (Exception ex)
            {
                pageFailed = true;
                logger.Error("Message ItemSessionToHtml Generate html failed===>", ex);
            }
        }

        /// <summary>
        /// Derives the single-file path for a conversation. A non-empty member gives
        /// "&lt;member&gt;.html". With no member, a group gets the first free Group1.html,
        /// Group2.html and so on, and anything else gets the first free 1.html, 2.html and so on.
        /// When an invalid file-name character appears after the first position, every invalid
        /// character in the name becomes an underscore. The cleaned name is then recombined with
        /// targetFolder.
        /// </summary>
        private static string GetFileName(MoreDataFileInfo data, string targetFolder)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(data.MessageMember))
            {
                if (data.IsGroupMessage)
                {
                    fileName = GenerateFileName(targetFolder, "Group", 1);
                }
                else
                {
                    fileName = GenerateFileName(targetFolder, data.MessageMember, 1);
                }
            }
            else
            {
                fileName = Path.Combine(targetFolder, data.MessageMember + ".html");
            }

            var _name = PathExtension.TSGetFileName(fileName);
            if (_name.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
            {
                foreach (var c in Path.GetInvalidFileNameChars())
                {
                    _name = _name.Replace(c.ToString(), "_");
                }
            }
            fileName = Path.Combine(targetFolder, _name);
            return fileName;
        }

        //消息重名, 使文件名递增 *
        static int moreNameCount = 0;


        /// <summary>
        /// Returns folder\&lt;defaultName&gt;&lt;index&gt;.html for the first index, counting up
        /// from the given one, whose file does not exist yet; each taken name adds one level of
        /// recursion. For example, with Group1.html and Group2.html present, index 1 yields
        /// Group3.html.
        /// </summary>
        public static string GenerateFileName(string folder, string defaultName, int index)
        {
            string fileName = Path.Combine(folder, defaultName + index + ".html");
            if (File.Exists(fileName))
            {
                fileName = GenerateFileName(folder, defaultName, index += 1);
            }
            return fileName;
        }
    }
}
