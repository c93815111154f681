/*
 * Builds HTML pages from WhatsApp chat sessions and copies attachment files into one folder per
 * type under an export target folder. A small tree of element classes turns itself into markup
 * through recursive ToString calls, with the document, head and body nodes writing their own fixed
 * shells. ExportWhatsApp.Export adds the message count and the attachment count into one shared
 * total. It then runs ExportChat before ExportAttachement, and both stages advance the same
 * progress counter and file counter and raise the progress and file-count events. A stop flag set
 * by Stop is polled between sessions, messages and files, so a running export can end early. IO
 * failures are shown to the user in a localized warning dialog, and other failures are logged.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UltData_Android.Themes.Controls;
using System.IO;
using System.Net;
using WhatsAppDataAnalyer;

namespace GoogleDataRecovery.Export
{
    /// <summary>
    /// A name/value pair written as name="value". Only the value is HTML-encoded, and only when
    /// ElementEx.ToString renders it; the name is written as is.
    /// </summary>
    public class AttributeEx
    {
        public string Name;
        public string Value;
    }
    /// <summary>
    /// A generic tag node. ToString writes the opening tag with its attributes, then Content
    /// unencoded, a line break, each child followed by a line break, and finally the closing tag.
    /// Any user text placed in Content must be encoded by the caller.
    /// </summary>
    public class ElementEx
    {
        /// <summary>
        /// 标签名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 包含内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 父标签
        /// </summary>
        public ElementEx Parent { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public List<AttributeEx> Attributes { get; set; }
        /// <summary>
        /// 包含的元素集合
        /// </summary>
        public List<ElementEx> Elements { get; set; }
        /// <summary>
        /// Both lists are created here, so AddAttribute and AddElement can run on a new node
        /// without a null check.
        /// </summary>
        public ElementEx()
        {
            Attributes = new List<AttributeEx>();
            Elements = new List<ElementEx>();
        }

        public ElementEx(string name)
        {
            Name = name;
            Attributes = new List<AttributeEx>();
            Elements = new List<ElementEx>();
        }
        /// <summary>
        /// Replaces any earlier id, because AddAttribute is called with allowDuplicate false.
        /// </summary>
        public void SetId(string value)
        {

            AddAttribute("id", value,false);
        }

        public void SetStyle(string value)
        {

            AddAttribute("style", value,false);
        }

        /// <summary>
        /// Sets the class attribute and overwrites an earlier one in the same way as SetId.
        /// </summary>
        public void SetIlass(string value)
        {

            AddAttribute("class", value,false);
        }

        /// <summary>
        /// 添加属性
        /// </summary>
        /// <param name="allowDuplicate">是否允许重复，为true时直接添加</param>
        public void AddAttribute(string key,string value,bool allowDuplicate = false)
        {
            // With true, the same name can appear twice in the output, for example two style
            // attributes.
            if (allowDuplicate)
            {
                Attributes.Add(new AttributeEx { Name = key, Value = value });
            }
            else
            {
                // Find returns the first match by name. If duplicates were added earlier with
                // allowDuplicate true, only the first of them is updated.
                AttributeEx attachmentEx = Attributes.Find(p => p.Name == key);
                if (attachmentEx == null)
                {
                    Attributes.Add(new AttributeEx { Name = key, Value = value });
                }
                else
                {
                    attachmentEx.Value = value;
                }
            }
            
        }
        /// <summary>
        /// 给标签添加子标签
        /// </summary>
        public void AddElement(ElementEx child)
        {
            // Contains compares by reference because ElementEx does not override Equals, so adding
            // the same instance twice is ignored. A node added under two different parents is
            // rendered under both, and Parent keeps the last one.
            if (!Elements.Contains(child))
            {
                //子标签的父标记只能是一个
                child.Parent = this;
                Elements.Add(child);
            }
        }


        /// <summary>
        /// Example: Name "h4", one style attribute "text-align: left" and Content "To: Ann" render
        /// as &lt;h4 style="text-align: left"&gt;To: Ann, then a line break, then &lt;/h4&gt;.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<"+Name);
            foreach (AttributeEx attributeEx in Attributes)
            {
                // Encoding the value keeps a quote inside a style or src from closing the
                // attribute early; a " in the value becomes &quot;.
                sb.Append(" "+attributeEx.Name+"=\""+WebUtility.HtmlEncode(attributeEx.Value)+"\"");
               
            }
            sb.Append(">");
            // Content is appended raw. EndDiv in MakeChatHtml depends on this to emit a literal
            // <br>.
            sb.Append(Content);
            sb.AppendLine();
            foreach (ElementEx element in Elements)
            {
                sb.Append(element.ToString());
                sb.AppendLine();
            }
            sb.Append("</" + Name + ">");
            return sb.ToString();
        }
    }
    /// <summary>
    /// The element subclasses only preset Name; all rendering comes from ElementEx.ToString.
    /// </summary>
    public class DivElementEx : ElementEx
    {
        public DivElementEx()
        {
            Name = "div";
        }

    }
    public class SpanElementEx : ElementEx
    { 
         public SpanElementEx()
        {
            Name = "span";
        }
    }
    public class ULElementEx : ElementEx
    {
        public ULElementEx()
        {
            Name = "ul";
        }
    }
    /// <summary>
    /// The src goes through AddAttribute, so it is HTML-encoded when rendered.
    /// </summary>
    public class ImgElementEx : ElementEx
    { 
        public ImgElementEx(string src)
        {
            Name = "img";
            AddAttribute("src",src,false);
        }
    }
    /// <summary>
    /// ToString ignores Name, Attributes, Content and children and writes only a UTF-8 content-type
    /// meta tag. This matches the UTF-8 bytes that SaveFile writes.
    /// </summary>
    public class HeadEx : ElementEx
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
    /// Renders only the child elements inside &lt;body&gt;; the node's own attributes and Content
    /// are not written.
    /// </summary>
    public class BodyEx : ElementEx
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<body>");
            sb.AppendLine();
            // Guards against Elements having been replaced with null through its public setter.
            if(Elements!= null)
            foreach (ElementEx element in Elements)
            {
                sb.Append(element.ToString());
                sb.AppendLine();
            }
            sb.Append("</body>");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Wraps head and body in the doctype and html tags. Its own Elements list is not rendered, so
    /// page content must be added to HtmlBody.
    /// </summary>
    public  class DocumentEx:ElementEx
    {
        public DocumentEx()
        {
            // Defaults exist so ToString has a head and a body even when a caller never assigns
            // them.
            HtmlHead = new HeadEx();
            HtmlBody = new BodyEx();
        }
        public HeadEx HtmlHead { get; set; }
        public BodyEx HtmlBody { get; set; }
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
    public class ExportWhatsApp : IExportWhatsApp
    {
        public event ExportProgress ExportProgressEvent;//导出进度条

        public event ExportFilesChange ExportFilesChangeEvent;

        /// <summary>
        /// A session with more messages than this is written as several files of at most 50000
        /// messages each.
        /// </summary>
        const int MAX_MSG_NUMBER = 50000;

        /// <summary>
        /// Counts chat sessions written plus attachments processed. It is reported through
        /// ExportFilesChangeEvent and reset at the start of Export.
        /// </summary>
        private int _fileCount;

        /// <summary>
        /// Counts messages and attachments processed. It is the numerator of the progress fraction.
        /// </summary>
        private int _currentExport;

        /// <summary>
        /// Messages plus attachment files, used as the progress denominator. Export returns before
        /// any division when it is zero.
        /// </summary>
        private int _totalcount;

        /// <summary>
        /// 0 means running and 1 means stop requested. It is accessed only through Interlocked, so
        /// Stop can be called from another thread.
        /// </summary>
        private int _stopFlag = 0;

        private log4net.ILog _logger;

        /// <summary>
        /// Turns a localization key such as "btn_ok" into display text for dialogs and page
        /// headings.
        /// </summary>
        private Func<string, string> _getLanguageFunc;

        /// <summary>
        /// Passed unchanged to every ElementFactory created in MakeChatHtml.
        /// </summary>
        private string _jid;

        /// <summary>
        /// Maps each attachment type to its subfolder name. GetAttactmentType also reads it the
        /// other way, to infer a type from a path.
        /// </summary>
        Dictionary<AttactmentType, string> _saveDir = new Dictionary<AttactmentType, string>();

        public ExportWhatsApp(log4net.ILog log, Func<string, string> getLanguageFunc, string jid)
        {
            // log and getLanguageFunc are required; jid may be null.
            _logger = log ?? throw new ArgumentException("log is not null");
            _getLanguageFunc = getLanguageFunc ?? throw new ArgumentNullException("getLanguageFunc is not null");
            _jid = jid;
            InitAttachmentDirectory();
        }

        /// <summary>
        /// A type with no entry here makes the _saveDir lookup in ExportAttachement throw. That
        /// exception is logged and the file is skipped.
        /// </summary>
        private void InitAttachmentDirectory()
        {
            _saveDir[AttactmentType.WallPaper] = "WallPaper";
            _saveDir[AttactmentType.Gif] = "WhatsApp Animated Gifs";
            _saveDir[AttactmentType.Doc] = "WhatsApp Documents";
            _saveDir[AttactmentType.Image] = "WhatsApp Images";
            _saveDir[AttactmentType.ProfilePhoto] = "WhatsApp Profile Photos";
            _saveDir[AttactmentType.Stiker] = "WhatsApp Stickers";
            _saveDir[AttactmentType.Video] = "WhatsApp Video";
            _saveDir[AttactmentType.VoiceNote] = "WhatsApp Voice Notes";
            _saveDir[AttactmentType.Audio] = "WhatsApp Audio";
        }

        public void OnExportProgressEvent(double pro)
        {
            ExportProgressEvent?.Invoke(pro);
        }
        public void OnExportFilesChangeEvent(int fileCount)
        {
            ExportFilesChangeEvent?.Invoke(fileCount);
        }
        public void Stop()
        {
            // Moves the flag from 0 to 1 only, so repeated calls have no further effect. Nothing
            // resets it, so the instance stays stopped afterwards.
            System.Threading.Interlocked.CompareExchange(ref _stopFlag, 1, 0);
        }

        /// <summary>
        /// Returns the type of the first folder name found as a case-sensitive substring of the
        /// path. For example, a path containing "WhatsApp Images" gives Image. If nothing matches,
        /// it returns None.
        /// </summary>
        private AttactmentType GetAttactmentType(string path)
        {
            foreach (KeyValuePair<AttactmentType, string> pair in _saveDir)
            {
                if (path.Contains(pair.Value))
                {
                    return pair.Key;
                }
            }
            return AttactmentType.None;
        }

        /// <summary>
        /// Finds a free name in dir by appending "(1)" for as long as the name is taken. For
        /// example, a.jpg becomes a(1).jpg, then a(1)(1).jpg. The extension always comes from
        /// sourceFile.
        /// </summary>
        private string CheckFile(string dir, string sourceFile)
        {
            System.IO.Directory.CreateDirectory(dir);
            string file = System.IO.Path.Combine(dir, System.IO.Path.GetFileName(sourceFile));
            while (true)
            {
                if (System.IO.File.Exists(file))
                {
                    file = System.IO.Path.Combine(dir, System.IO.Path.GetFileNameWithoutExtension(file) + "(1)" + System.IO.Path.GetExtension(sourceFile));
                }
                else
                {
                    break;
                }
            }
            return file;
        }

        /// <summary>
        /// Copies each listed file into the subfolder for its type. Entries keyed None are
        /// classified from their path, and files that still have no type are skipped. The finally
        /// block also runs on continue and on the stop return, so skipped files still advance the
        /// counters and progress.
        /// </summary>
        private void ExportAttachement(string targetFolder, Dictionary<AttactmentType, List<string>> files)
        {
            foreach (KeyValuePair<AttactmentType, List<string>> pair in files)
            {
                foreach (string srcFile in pair.Value)
                {
                    try
                    {
                        if (CheckStop())
                        {
                            return;
                        }

                        AttactmentType type = pair.Key;

                        if (pair.Key == AttactmentType.None)
                        {
                            type = GetAttactmentType(srcFile);
                        }
                        if (type == AttactmentType.None)
                        {
                            continue;
                        }

                        string dirPath = System.IO.Path.Combine(targetFolder, _saveDir[type]);
                        System.IO.Directory.CreateDirectory(dirPath);
                        string destFileName = CheckFile(dirPath, srcFile);
                        // Overwrite is allowed, but CheckFile has already chosen a name that did
                        // not exist.
                        System.IO.File.Copy(srcFile, destFileName, true);
                    }
                    catch (System.IO.IOException ex)
                    {
                        // The dialog is shown for each failing file and the loop moves on to the
                        // next one. A missing directory chooses a different message key from other
                        // IO errors.
                        var sure = _getLanguageFunc.Invoke("btn_ok");
                        string msg = string.Empty;
                        if (ex is System.IO.DirectoryNotFoundException)
                        {
                            msg = _getLanguageFunc.Invoke("scan_export_desk_invalid");
                        }
                        else
                        {
                            msg = _getLanguageFunc.Invoke("scan_export_path_lost");
                        }
                        OkMessageDialogCustom.ShowMessage(msg, "",
                           sure, System.Windows.MessageBoxImage.Warning,
                           System.Windows.Application.Current.MainWindow);

                    }
                    catch (Exception ex)
                    {
                        _logger.Warn("Export Attachement Exception", ex);
                    }
                    finally
                    {
                        _fileCount++;
                        _currentExport++;
                        OnExportFilesChangeEvent(_fileCount);
                        OnExportProgressEvent((double)_currentExport / _totalcount);
                    }

                }
            }
        }

        /// <summary>
        /// Example: 3 sessions holding 100 messages in total and files {Image: 5, None: 2} give
        /// _totalcount = 107. Progress then reaches 100/107 from chat messages before attachments
        /// start, if every message is rendered.
        /// </summary>
        public void Export(string targetFolder, List<Chatsession> chatsessions, Dictionary<AttactmentType, List<string>> files)
        {
            try
            {
                // Returns without exporting when both inputs are null or both are empty.
                if((chatsessions == null && files == null) ||
                    (!chatsessions.Any() && !files.Any()))
                {
                    return;
                }
                // A null attachment dictionary counts as 0 files.
                int fileCount = files == null ? 0 : files.Sum(o => o.Value.Count);
                int messageCount = chatsessions.Sum(o => o.ChatMessages.Count);
                _logger.Info(string.Format("start export ,session Count:{0} messages Count:{1},fileCount:{2}",chatsessions?.Count,messageCount,fileCount));
                _totalcount = messageCount + fileCount;
                _fileCount = 0;
                // Returning here avoids dividing by zero in the progress reports.
                if (_totalcount == 0)
                {
                    return;
                }

                // Chats are exported before attachments. Both stages share _totalcount, so one
                // progress bar covers the whole export.
                ExportChat(targetFolder, chatsessions);
                ExportAttachement(targetFolder, files);
            }
            catch(Exception ex)
            {
                _logger.Error("export expection",ex);
            }
            finally
            {
                _logger.Info(string.Format("google whatsapp export result,file Count:{0},messageCount:{1},", _fileCount, _totalcount));
            }
        }

        /// <summary>
        /// Writes one HTML file per session under "WhatsApp Messages". Example: 120000 messages
        /// produce chat1.html (0–49999), chat2.html (50000–99999) and chat3.html (100000–119999) in
        /// a subfolder named after the session file. The fourth chunk is empty and ends the loop.
        /// _fileCount rises once per session, however many parts it is split into.
        /// </summary>
        private void ExportChat(string targetFolder, List<Chatsession> chatsessions)
        {
            if (!chatsessions.Any())
            {
                return;
            }
                
            try
            {
                string msgDir = System.IO.Path.Combine(targetFolder, "WhatsApp Messages");
                System.IO.Directory.CreateDirectory(msgDir);
                foreach(var session in chatsessions)
                {
                    if (CheckStop())
                    {
                        break;
                    }
                    string path = GetFileName(session, msgDir);
                    if (session.ChatMessages.Count > MAX_MSG_NUMBER)
                    { 
                        int index = 0;
                        string chatMsgSplitDir = System.IO.Path.Combine(msgDir, System.IO.Path.GetFileNameWithoutExtension(path));
                        System.IO.Directory.CreateDirectory(chatMsgSplitDir);
                        while (true)
                        {
                            // Each chunk re-enumerates the list from the start, skipping 50000 ×
                            // index items.
                            var msgs = session.ChatMessages.Skip(MAX_MSG_NUMBER * index).Take(MAX_MSG_NUMBER).ToList();
                            if (!msgs.Any())
                            {
                                break;
                            }

                            // Subject is not copied into the chunk. For session types other than
                            // Private and Group, the page title is therefore built from the Jid
                            // instead of the Subject.
                            Chatsession chatsession = new Chatsession
                            {
                                ChatMembers = session.ChatMembers,
                                Deleted = session.Deleted,
                                Jid = session.Jid,
                                SessionType = session.SessionType,
                                ChatMessages = msgs
                            };
                            string chatFileFullName = System.IO.Path.Combine(chatMsgSplitDir, "chat" + (index + 1) + System.IO.Path.GetExtension(path));
                            // The empty title leaves the h1 heading blank.
                            this.MakeChatHtml(chatFileFullName, chatsession, "");
                            index++;
                        }
                    }
                    else
                    {
                        this.MakeChatHtml(path, session, "");
                    }
                  
                    _fileCount++;
                    OnExportFilesChangeEvent(_fileCount);
                }
            }
            catch (System.IO.IOException ex)
            {                
                // The try wraps the whole loop, so an IOException ends the export of all remaining
                // sessions after a single dialog.
                var sure = _getLanguageFunc.Invoke("btn_ok");
                string msg = string.Empty;
                if (ex is System.IO.DirectoryNotFoundException)
                {
                    msg = _getLanguageFunc.Invoke("scan_export_desk_invalid");
                }
                else
                {
                    msg = _getLanguageFunc.Invoke("scan_export_path_lost");
                }
                OkMessageDialogCustom.ShowMessage(msg, "",
                   sure, System.Windows.MessageBoxImage.Warning,
                   System.Windows.Application.Current.MainWindow);
            }
            catch (Exception ex)
            {
                _logger.Error("export expection",ex);
            }
        }

        /// <summary>
        /// CompareExchange with 1 and 1 writes 1 only when the flag is already 1. This makes it an
        /// atomic read that never changes the value.
        /// </summary>
        private bool CheckStop()
        {
            int flag = System.Threading.Interlocked.CompareExchange(ref _stopFlag, 1, 1);
            return flag!=0;
        }
        /// <summary>
        /// 转换id为昵称
        /// </summary>
        private string SendIdToName(string id)
        {
            // Returns the text before "@", so "abc@host" gives "abc". An id without "@" makes
            // Substring throw, and MakeChatHtml catches that per message and skips the message.
            return string.IsNullOrEmpty(id) ? string.Empty : id.Substring(0, id.IndexOf("@"));
        }

        /// <summary>
        /// Builds div#main. It holds a header div with an h1 title and a localized h3 subtitle, and
        /// div#chat. div#chat holds a box with the "To:" h4 title and one element per message, then
        /// an end div containing &lt;br&gt;. Calls and None-type messages with null content are
        /// filtered out first. The finished document is written by SaveFile.
        /// </summary>
        private void MakeChatHtml(string savePath, Chatsession data, string title)
        {

            // A new BodyEx replaces the one created by DocumentEx. Everything is added to this
            // body.
            DocumentEx doc = new DocumentEx();
            BodyEx body = new BodyEx();
            doc.HtmlBody = body;

            DivElementEx HtmlMainDiv = new DivElementEx();
            HtmlMainDiv.SetId("main");

            DivElementEx HtmlHeadDiv = new DivElementEx();
            {
                ElementEx HtmlMainTitle = new ElementEx("h1");
                HtmlMainTitle.Content = title;
                HtmlMainTitle.SetStyle("text-align: center;vertical-align: middle;");


                ElementEx HtmlMainSubTitle = new ElementEx("h3");
                HtmlMainSubTitle.Content = _getLanguageFunc?.Invoke("recover_pc_data_title_search");
                HtmlMainSubTitle.SetStyle("text-align: center;vertical-align: middle;");

                HtmlHeadDiv.AddElement(HtmlMainTitle);
                HtmlHeadDiv.AddElement(HtmlMainSubTitle);
            }
            HtmlMainDiv.AddElement(HtmlHeadDiv);

            DivElementEx ChatDiv = new DivElementEx();
            ChatDiv.SetStyle("margin-left: 200px; margin-right: 200px; vertical-align:middle;text-align: center;");
            ChatDiv.SetId("chat");

            {
                DivElementEx SessionsTitleBox = new DivElementEx();
                SessionsTitleBox.SetId("div_SessionsTitle");
                ElementEx TitleElement = new ElementEx("h4");
                
                // Encoded here because Content is written raw by ElementEx.ToString.
                TitleElement.Content = WebUtility.HtmlEncode(GetSessionTitle(data));

                TitleElement.SetStyle("text-align: left");
                SessionsTitleBox.AddElement(TitleElement);

                DivElementEx SessionsBox = new DivElementEx();
                SessionsBox.SetStyle("margin-top: 20px;border-bottom: 1px solid rgb(207, 207, 207);");
                SessionsBox.AddElement(SessionsTitleBox);
                // With no message list, the page shows only the session title.
                if (data.ChatMessages != null)
                {
                    ElementFactory factory = new ElementFactory(_jid,data.ChatMembers,_getLanguageFunc);

                    var msgs =   from message in data.ChatMessages
                                 where !(message.Type== WhatsAppDataAnalyer.ChatMsgType.None && message.Content == null) &&
                                 !(message.Type== WhatsAppDataAnalyer.ChatMsgType.Call)
                                 select message;

                    foreach (var message in msgs)
                    {

                        try
                        {
                            // Stopping ends the message loop, but the partial page is still saved
                            // below.
                            if (CheckStop())
                            {
                                break;
                            }

                            SessionBoxEx sessionBox = new SessionBoxEx(message.Send_date, SendIdToName(message.Send_id), message.Deleted);
                            bool? fromme = message.Is_from_me;
                            // fromme is passed by ref, so the factory can change the side on which
                            // the message is shown. A null result means the message gets no
                            // element.
                            IChatElementEx chat = factory.CreateChatElement(message, ref fromme);
                            if (chat != null)
                            {
                                sessionBox.Content = chat;
                                sessionBox.FromMe = fromme;
                                SessionsBox.AddElement(sessionBox.GetElement());
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("export whatsapp  create Chat Element Exception", ex);
                        }
                        finally
                        {
                            // The finally block also counts messages that threw, so progress keeps
                            // moving past failed messages.
                            _currentExport++;
                            OnExportProgressEvent((double)_currentExport / _totalcount);
                        }
                    }

                }
                //for + container div 
                ChatDiv.AddElement(SessionsBox);
            }

            ElementEx EndDiv = new ElementEx("div");
            // Relies on Content being unencoded to emit a real line break at the end of the chat.
            EndDiv.Content = "<br>";
            ChatDiv.AddElement(EndDiv);

            HtmlMainDiv.AddElement(ChatDiv);

            body.AddElement(HtmlMainDiv);

            SaveFile(savePath, data, doc);
        }

        private void SaveFile(string savePath, Chatsession data, DocumentEx htmlDoc)
        {
            try
            {
                // FileMode.Create truncates an existing file. Encoding.UTF8.GetBytes writes no
                // byte-order mark, and the meta tag in HeadEx declares the charset instead.
                using (FileStream fs = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    byte[] htmlBytes = System.Text.Encoding.UTF8.GetBytes(htmlDoc.ToString());
                    fs.Write(htmlBytes, 0, htmlBytes.Length);
                    fs.Flush();
                }
            }
            catch (System.IO.IOException ex)
            {
                var sure = _getLanguageFunc.Invoke("btn_ok");
                string msg = string.Empty;
                if (ex is System.IO.DirectoryNotFoundException)
                {
                    msg = _getLanguageFunc.Invoke("scan_export_desk_invalid");
                }
                else
                {
                    msg = _getLanguageFunc.Invoke("scan_export_path_lost");
                }
                OkMessageDialogCustom.ShowMessage(msg, "",
                   sure, System.Windows.MessageBoxImage.Warning,
                   System.Windows.Application.Current.MainWindow);
                
            }
            catch (Exception ex)
            {
                _logger.Error("save whatsapp chat data expection",ex);
            }
        }

        /// <summary>
        /// 获取Chat标题
        /// </summary>
        private string GetSessionTitle(Chatsession chatsession)
        {
            List<string> result = new List<string>();
            //private and group chat session
            if (chatsession.SessionType == WhatsAppDataAnalyer.WhatsAppSessionType.Private ||
                 (chatsession.SessionType == WhatsAppDataAnalyer.WhatsAppSessionType.Group))
            {
                if (chatsession.ChatMembers != null)
                {
                    chatsession.ChatMembers.ForEach(
                        member =>
                        {
                            if (!string.IsNullOrEmpty(member.MemberName))
                                result.Add(member.MemberName);
                            else
                            {
                                int index = member.Jid.IndexOf("@");
                                if (index >= 0)
                                {
                                    string nameString = member.Jid.Substring(0, member.Jid.IndexOf("@"));
                                    result.Add(nameString);
                                }
                            }
                        });
                }
            }
            else
            {
                //other type chat title is local group name
                if (!string.IsNullOrEmpty(chatsession.Subject))
                {
                    result.Add(chatsession.Subject);
                }
                else
                {
                    // A Jid without "@" is used whole.
                    int index = chatsession.Jid.IndexOf("@");
                    string nameString = index >= 0 ? chatsession.Jid.Substring(0, index) : chatsession.Jid;
                    result.Add(nameString);
                }
                 
            }

            return  "To: " + string.Join(",", result);
        }
       
        /// <summary>
        /// 获取会话名称
        /// </summary>
        private string GetMemberName(Chatsession data)
        {


            try
            {
                if (data.ChatMembers == null)
                    return data.Jid.Substring(0, data.Jid.IndexOf("@"));
                string sessionName = string.Empty;
                //会话名称从会话成员列表中获取
                var chatMember = data.ChatMembers.FirstOrDefault(o => o.Jid == data.Jid);
                if (chatMember != null)
                {
                    if (!string.IsNullOrEmpty(chatMember.MemberName))
                    {
                        sessionName = chatMember.MemberName;
                    }
                    else
                    {
                        sessionName = data.Jid.Substring(0, data.Jid.IndexOf("@"));
                    }
                }

                return sessionName;
            }
            catch (Exception ex)
            {
                _logger.Warn("export whatsApp chats get member name exception",ex);
                return data.Jid;
            }
        }

        /// <summary>
        /// Without a Subject, Private and Group sessions get "Group.html", "Group_1.html" and so
        /// on. Other types get their member name with invalid filename characters replaced by "_",
        /// or "User". With a Subject, the name is the cleaned Subject plus ".html". On any failure
        /// the caller receives an empty string.
        /// </summary>
        private string GetFileName(Chatsession data, string targetFolder)
        {
            try
            {
                string file = string.Empty;
                if (string.IsNullOrEmpty(data.Subject))
                {
                    switch (data.SessionType)
                    {
                        case WhatsAppSessionType.Group:
                        case WhatsAppSessionType.Private:
                            file = GenerateFileName(targetFolder,"Group",0);
                           
                            break;
                        default:
                            if (!string.IsNullOrEmpty(data.Jid))
                            {
                                string memberName = GetMemberName(data);
                                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                                    memberName = memberName.Replace(c.ToString(), "_");
                                file = GenerateFileName(targetFolder, memberName, 0);
                            }
                            else
                                file = GenerateFileName(targetFolder, "User", 0);
                            break;
                    }
                }
                else
                {
                    // Keeps at most the first 100 characters; a 150-character subject is cut to
                    // 100.
                    string title = data.Subject.Substring(0, data.Subject.Length > 100 ? 100 : data.Subject.Length);
                    if (title.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                    {
                        //file is invaild
                        foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                        {
                            title = title.Replace(c.ToString(), "_");
                        }
                    }
                    file = System.IO.Path.Combine(targetFolder, title + ".html");
                }

                // Subject-based names get "(1)" added until the name is free.
                while (System.IO.File.Exists(file))
                {
                    string altFileName = System.IO.Path.GetFileNameWithoutExtension(file) + "(1)" + System.IO.Path.GetExtension(file);
                    file = System.IO.Path.Combine(targetFolder, altFileName);
                }
                return file;

            }
            catch (System.IO.IOException ex)
            {
                var sure = _getLanguageFunc.Invoke("btn_ok");
                string msg = string.Empty;
                if (ex is System.IO.DirectoryNotFoundException)
                {
                    msg = _getLanguageFunc.Invoke("scan_export_desk_invalid");
                }
                else
                {
                    msg = _getLanguageFunc.Invoke("scan_export_path_lost");
                }
                OkMessageDialogCustom.ShowMessage(msg, "",
                   sure, System.Windows.MessageBoxImage.Warning,
                   System.Windows.Application.Current.MainWindow);
                return string.Empty;
            }
            catch(Exception ex)
            {
                _logger.Info("export whatsApp chats get member name exception",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Recurses once for each taken name. If Group.html and Group_1.html exist, the call
        /// returns Group_2.html.
        /// </summary>
        private string GenerateFileName(string folder, string defaultName,int index)
        {

            string path = "";
            if(index == 0)
                path = System.IO.Path.Combine(folder,defaultName + ".html");
            else
                path = System.IO.Path.Combine(folder,defaultName +  "_" +index + ".html");
            if (System.IO.File.Exists(path))
            {
                path = GenerateFileName(folder, defaultName, index = index + 1);
            }
            return path;
        }
    }
}
