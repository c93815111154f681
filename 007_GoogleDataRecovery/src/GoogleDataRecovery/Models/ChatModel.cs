/*
 * Builds the view model for one WhatsApp chat from a parsed backup session. The constructor runs
 * AnalysizeChat synchronously, which first derives the chat title and member line, then the
 * preview text and date from the latest non-info message, and finally turns each message into a
 * MessageModel in send order. Media messages get their size, duration and local preview paths
 * resolved against the backup download folders before they are appended to ChatMessages. The
 * caller's processAction is invoked once for each message handled, including skipped ones, and the
 * cancellation token stops the loop between messages, leaving ChatMessages partly filled.
 */
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Manager;
using GoogleDataRecovery.Models.WhatsApp;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WhatsAppDataAnalyer;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// Whatsapp的Chat
    /// </summary>
    public class ChatModel : PropertyChangedBase, IBaseData
    {
        /// <summary>
        /// Initialised at declaration, so the list already exists when the constructor fills it;
        /// models are appended in the order they are processed.
        /// </summary>
        public ObservableCollection<MessageModel> ChatMessages { get; set; } = new ObservableCollection<MessageModel>();

        /// <summary>
        /// All work happens inside the constructor, so construction blocks until every message is
        /// converted or cancellation is seen; processAction is invoked without a null check
        /// whenever the session has messages.
        /// </summary>
        public ChatModel(Chatsession chatsession, IView view, Action processAction, CancellationToken cancellationToken)
        {
            AnalysizeChat(chatsession, view, processAction, cancellationToken);
        }

        /// <summary>
        /// 简单获取成员的字符串表示字符串(包括自己)
        /// </summary>
        /// <param name="info"></param>
        private string GetSessionMembers(Chatsession info)
        {
            // 根据SessionType得到成员是否是你自己
            StringBuilder sb = new StringBuilder();
            // A null session gives an empty string. Single and self chats join each member's
            // display name with ", ", while groups and communities use the subject, or the
            // resolved Jid name when the subject is empty.
            if(info is null) { return sb.ToString(); }
            if (info.SessionType == WhatsAppSessionType.Single || info.SessionType == WhatsAppSessionType.SelfChat)
            {
                if (info.ChatMembers is not null)
                {
                    // Example: a member with MemberName "A" and a member with an empty MemberName
                    // and Jid J build "A, " followed by SendId2Name(J) and ", ", and the final two
                    // characters are then cut to leave "A, " plus the name of J.
                    info.ChatMembers.ForEach(item =>
                    {
                        string userName = ChatUserManager.SendId2Name(item.Jid);
                        // 如果昵称不为空, 用昵称替换用户名
                        if (!string.IsNullOrEmpty(item.MemberName))
                        {
                            userName = item.MemberName;
                        }

                        sb.Append(userName);
                        sb.Append(", ");
                    });

                    // 移除最后的, 
                    if (info.ChatMembers.Count > 0)
                    {
                        // Runs only when at least one member was appended, so Length is at least 2
                        // and only the trailing ", " is removed.
                        sb.Remove(sb.Length - 2, 2);
                    }
                }
                else
                {
                    // Without a member list, the session's own Jid is resolved instead.
                    sb.Append(ChatUserManager.SendId2Name(info.Jid));
                }
            }
            else
            {
                // 如果subject 为空, 使用用户名
                string name = info.Subject;
                if (string.IsNullOrEmpty(info.Subject))
                {
                    name = ChatUserManager.SendId2Name(info.Jid);
                }
                sb.Append(name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Has the same shape as GetSessionMembers but starts with "To: ", and when a nickname
        /// exists it adds the resolved Jid in parentheses, so nickname "A" for Jid J gives "A("
        /// plus the name of J plus ")". A null session yields just "To: ", and a single or self
        /// chat with no member list adds nothing after the prefix.
        /// </summary>
        private string GetSessionMembersWithNumber(Chatsession info)
        {
            // 根据SessionType得到成员是否是你自己
            StringBuilder sb = new StringBuilder();
            sb.Append("To: ");
            if (info is null) { return sb.ToString(); }
            if (info.SessionType == WhatsAppSessionType.Single || info.SessionType == WhatsAppSessionType.SelfChat)
            {
                if (info.ChatMembers is not null)
                {
                    info.ChatMembers.ForEach(item =>
                    {
                        string userName = string.Empty;

                        // 如果昵称不为空, 用昵称替换用户名
                        if (!string.IsNullOrEmpty(item.MemberName))
                        {
                            userName = item.MemberName + "(" + ChatUserManager.SendId2Name(item.Jid) + ")";
                        }
                        else
                        {
                            userName = ChatUserManager.SendId2Name(item.Jid);
                        }

                        sb.Append(userName);
                        sb.Append(", ");
                    });

                    // 移除最后的, 
                    if (info.ChatMembers.Count > 0)
                    {
                        sb.Remove(sb.Length - 2, 2);
                    }
                }
            }
            else
            {
                // 如果subject 为空, 使用用户名
                string name = info.Subject;
                if (string.IsNullOrEmpty(info.Subject))
                {
                    name = ChatUserManager.SendId2Name(info.Jid);
                }
                sb.Append(name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Order matters: Chatsession and the title fields are set first, and the preview is read
        /// from the last entry of the unsorted list before the loop sorts the messages and rewrites
        /// each Send_date in place. Because of this, the preview still parses the raw date text.
        /// </summary>
        private void AnalysizeChat(Chatsession session, IView view, Action processAction, CancellationToken cancellationToken)
        {
            Chatsession = session;
            SessionMembers = GetSessionMembersWithNumber(session);
            // 如果是群聊(暂时为了去掉群信息)
            if (session.SessionType == WhatsAppSessionType.Group || session.SessionType == WhatsAppSessionType.Community)
            {
                // 如果subject 为空, 使用用户名
                if (string.IsNullOrEmpty(session.Subject))
                {
                    Name = GetSessionMembers(session);
                }
                else
                {
                    Name = session.Subject;
                }
            }
            // 单聊和自己
            else
            {
                // 如果subject 为空, 使用用户名
                if (string.IsNullOrEmpty(session.Subject))
                {
                    if (session.Jid is not null)
                    {
                        // Single and self chats without a subject are titled by the part of the
                        // Jid before "@", so "123@host" gives "123"; with a null Jid, Name stays
                        // null.
                        Name = session.Jid.Substring(0, session.Jid.IndexOf("@"));
                    }
                }
                else
                {
                    Name = session.Subject;
                }
            }

            // Nothing below runs for a null or empty message list, so LastMessage, ChatDate and
            // LastChatDate keep their defaults and ChatMessages stays empty.
            if (session.ChatMessages is not null && session.ChatMessages.Count > 0)
            {
                // The last entry that is not a ChatInfo record drives the sidebar preview. If
                // every message is ChatInfo, the preview fields stay unset, but the message loop
                // still runs.
                ChatMessage item = session.ChatMessages.LastOrDefault(x => x.Type != ChatMsgType.ChatInfo);
                if (item is not null)
                {
                    DateTime nowTineParse = DateTime.Now;
                    // Parses with en-US rules. The DateTime.Now seed is discarded because TryParse
                    // always writes the out value, so on failure LastChatDate keeps its default
                    // and only a log line records the raw string.
                    bool success = DateTime.TryParse(item.Send_date,
                                                                          System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                                                                          System.Globalization.DateTimeStyles.None, out nowTineParse);
                    if (success)
                    {
                        LastChatDate = nowTineParse;
                        // ChatDate holds the same moment as month-first display text.
                        ChatDate = nowTineParse.ToString("MM-dd-yyyy");
                    }
                    else
                    {
                        logger.Info($"JsonAnalysis Parse {item.Type} failed, and the time string is {item.Send_date}");
                    }

                    // A text preview shows the content and is the only case that sets LastDeleted.
                    // Every other type starts from its enum name, which remains the preview for
                    // Unknown, Location and any type the switch does not list, such as Sticker.
                    if (item.Type == ChatMsgType.Text)
                    {
                        LastMessage = item.Content;
                        LastDeleted = item.Deleted;
                    }
                    else
                    {
                        LastMessage = item.Type.ToString();
                        switch (item.Type)
                        {
                            case ChatMsgType.Unknown:
                                break;
                            case ChatMsgType.Text:
                                break;
                            case ChatMsgType.Image:
                                // Media types map to localized one-line notices: SourceText reuses
                                // the photo notice, and all Source media kinds reuse the
                                // attachment notice.
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_photo");
                                break;
                            case ChatMsgType.Audio:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_audio");
                                break;
                            case ChatMsgType.Video:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_video");
                                break;
                            case ChatMsgType.Attachment:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.Location:
                                break;
                            case ChatMsgType.SourceText:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_photo");
                                break;
                            case ChatMsgType.SourceUnknown:
                                // 暂时模拟发送的名片消息
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.SourceImage:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.SourceAudio:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.SourceVideo:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.SourceAttachment:
                                // 这种类型 显示附件
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.SourceLocation:
                                LastMessage = Components.LanSer.GetString("whatapp_notice_one_attachment");
                                break;
                            case ChatMsgType.GroupLeft:
                                // Group events, calls and other system records are turned into
                                // readable text by NotifyMsgStrHelper, which is given the message,
                                // the session Jid and the view.
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.CipherMsg:
                                // 通话
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.GroupAdd:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.GroupCreated:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.ChangeNumberNotice:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.SecurityMsg:
                            case ChatMsgType.UpdateMsgInfo:
                            case ChatMsgType.ChatInfo:
                            case ChatMsgType.PaymentTransactionIdentifier: // Payment Transaction identifier 这种不显示文本
                            case ChatMsgType.CallEvent:
                            case ChatMsgType.UserChangedEmailAdd:
                            case ChatMsgType.ChatLocked:
                            case ChatMsgType.ChatUnlocked:
                            case ChatMsgType.WAPayLinkedBankAccount: // 这条记录显示成消息 "You used WhatsApp Pay to set up your **** bank account"
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.GroupDescriptionChanged:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.GroupPhotoChanged:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.UpdateGroupSetting:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.UpdatePinInChatMsg:
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                            case ChatMsgType.UpdateSessionEphemeralTimer:
                            case ChatMsgType.ForwardMsg: // 处理为：You were added
                            case ChatMsgType.ForwardSelfMsg: // 处理为：You added
                            case ChatMsgType.ForwardMsgAddSubject:  // You added subject.
                            case ChatMsgType.AdminChangeChatAddSubject: // Admin perference set, and admin edit subject
                            case ChatMsgType.InviteGroup: // 处理为：You were added
                            case ChatMsgType.ReturnToNormalGroup:
                            case ChatMsgType.ForwardMsgRemove: // 处理为：You were removed by
                            case ChatMsgType.ForwardMsgSelfRemove: // 处理为：You removed 
                            case ChatMsgType.GroupAddAdmin: // 处理为：You were made...
                            case ChatMsgType.GroupRemoveAdmin:  // 处理为：You were removed group admin by ...
                            case ChatMsgType.MemberChangeNumber:// New Number .... 
                            case ChatMsgType.MemberAddViaLink:
                            case ChatMsgType.UpdateMsgInfo2:// it changed to ...from
                            case ChatMsgType.UpdateChatInfo: // it changed to ...from
                            case ChatMsgType.ChatBackgroundChanged: // Admin changed the group backgroup/ admin set colour to 
                            case ChatMsgType.MediaInviteAccept:// Accepted the ...
                            case ChatMsgType.MediaInviterCancel:// You cancel apply to join group
                                LastMessage = NotifyMsgStrHelper.GetMsgString(item, session.Jid, view);
                                break;
                        }
                    }
                }

                // Sorting by SendDate fixes the display order. ToList builds a new list, so the
                // session's own list keeps its order while its items are changed below.
                var messages = session.ChatMessages.OrderBy(p => p.SendDate).ToList();
                foreach (var msgItem in messages)
                {
                    // Cancellation is checked only between messages: a message that has started is
                    // finished, and no progress is reported for the remaining ones.
                    if (cancellationToken.IsCancellationRequested) { break; }
                    var itemModel = new MessageModel(msgItem);
                    // This root is passed to ConvertToLocalPath for every media kind handled
                    // below.
                    var basePath = WhatsAppDataCacheHelper.DownloadBackupDirectory;
                    if (!string.IsNullOrEmpty(msgItem.Send_date))
                    {
                        DateTime nowTineParse = DateTime.Now;
                        // Rewrites Send_date in place to a 24-hour, year-first form, so a time
                        // part of "3:05 PM" becomes "15:05:00". Unparsable values are replaced by
                        // the zero placeholder and logged, and empty values are left as they are.
                        if (DateTime.TryParse(msgItem.Send_date, System.Globalization.CultureInfo.GetCultureInfo("en-US").DateTimeFormat, System.Globalization.DateTimeStyles.None, out nowTineParse))
                        {
                            msgItem.Send_date = nowTineParse.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            msgItem.Send_date = "0000-00-00 00:00:00";
                            logger.Info($"msgItem.Send_date===>:Now Time is {msgItem.Send_date}");
                        }
                    }
                    //不显示空白文本消息
                    if (msgItem.Type == ChatMsgType.Text && string.IsNullOrEmpty(msgItem.Content) ||
                         msgItem.Type == ChatMsgType.ChatInfo)
                    {
                        // Empty text messages and ChatInfo records are left out of ChatMessages
                        // but still report progress, so each message handled without error
                        // produces exactly one callback.
                        processAction.Invoke();
                        continue;
                    }

                    // 设置删除状态
                    if (session.Deleted is not null && msgItem.Deleted is null)
                    {
                        // A message with no Deleted value of its own inherits the session's value,
                        // so messages of a deleted chat show as deleted; an explicit per-message
                        // value is kept.
                        msgItem.Deleted = session.Deleted;
                    }

                    switch (msgItem.Type)
                    {
                        case ChatMsgType.Audio:
                        case ChatMsgType.Video:
                        case ChatMsgType.Attachment:
                            // The media work runs on the thread pool but is waited for at once, so
                            // messages are still handled one at a time and in order. An exception
                            // inside the task surfaces from Wait and ends construction.
                            Task taskAdo = Task.Run(() =>
                            {
                                if (msgItem.Media_size is not null)
                                {
                                    string fileName = string.Empty;
                                    // The backup media subfolder is chosen by message type and
                                    // defaults to the documents folder.
                                    string bkfilePath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Documents");
                                    switch (msgItem.Type)
                                    {
                                        case ChatMsgType.Audio:
                                            bkfilePath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Audio");
                                            break;
                                        case ChatMsgType.Video:
                                            bkfilePath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Video");
                                            break;
                                        case ChatMsgType.Attachment:
                                            bkfilePath = Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Documents");
                                            break;
                                    }

                                    // A size of "0" is replaced by the length of the matching file
                                    // in that backup folder when the file exists, so a 2048-byte
                                    // file turns "0" into "2048".
                                    if (msgItem.Media_size == 0.ToString())
                                    {
                                        if (msgItem.Media_path is not null)
                                        {
                                            fileName = Path.Combine(bkfilePath, msgItem.Media_path.TSGetFileName());
                                            if (File.Exists(fileName))
                                            {
                                                FileInfo fileInfo = new FileInfo(fileName);
                                                msgItem.Media_size = fileInfo.Length.ToString();
                                            }
                                        }
                                    }

                                    long size = 0;
                                    // Any numeric size string, whether original or looked up,
                                    // becomes display text through FileSizeHelper; a non-numeric
                                    // value is left untouched.
                                    if (long.TryParse(msgItem.Media_size, out size))
                                    {
                                        msgItem.Media_size = FileSizeHelper.LongToSizeString(size);
                                    }
                                }

                                //10/26 针对audio类型计算时间
                                if (msgItem.Type == ChatMsgType.Audio)
                                {
                                    int second = 0;
                                    // An audio duration given in whole seconds is shown as minutes
                                    // and seconds: "75" becomes 00:01:15 and then "01:15". A
                                    // non-numeric value stays as it is.
                                    if (int.TryParse(msgItem.Media_Duration, out second))
                                    {
                                        TimeSpan timeSpan = new TimeSpan(0, 0, second);
                                        msgItem.Media_Duration = timeSpan.ToString(@"mm\:ss");
                                    }
                                }


                                // ConvertToLocalPath runs inside the same task, after the size and
                                // duration fields have been rewritten.
                                itemModel.ConvertToLocalPath(basePath);
                            });

                            taskAdo.Wait();
                            break;
                        case ChatMsgType.Sticker:
                            // 此类型图片是webp格式图片
                            // 本地缓存webP格式, SD卡路径为webp/或者WhatsappStickers
                            Task taskSticker = Task.Run(() =>
                            {
                                string localImageStickerPath = string.Empty;
                                //Media path msgItem.Media_path"Media\WhatsApp Stickers\Sent\90b8900cd9686e15ac118af8ca6b8488.webp"
                                if (msgItem.Media_path is not null)
                                {
                                    // Stickers are looked up by file name in the cached
                                    // Media/WhatsApp Stickers folder. When that file is missing,
                                    // the thumbnail points to the default sticker under the
                                    // application's config/icons folder.
                                    string stickerCachePath = Path.Combine(WhatsAppDataCacheHelper.DownloadBackupDirectory, "Media", "WhatsApp Stickers");

                                    //sticker 本地缓存webp格式
                                    localImageStickerPath = Path.Combine(stickerCachePath, msgItem.Media_path.TSGetFileName());

                                    //获取本地webp缓存文件
                                    if (!File.Exists(localImageStickerPath))
                                    {
                                        localImageStickerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons", "defaultSticker.webp");
                                    }
                                    msgItem.Thumb_path = localImageStickerPath;
                                }

                                itemModel.ConvertToLocalPath(basePath);
                            });

                            taskSticker.Wait();

                            break;
                        case ChatMsgType.Image:
                            // 增加缓存webp格式图片, 从文件系统中拿出优先
                            Task taskImage = Task.Run(() =>
                            {
                                // webp图片使用
                                // 本地缓存webP数据
                                string localImageStickerPath = string.Empty;
                                if (msgItem.Media_path is not null)
                                {
                                    // The image thumbnail points to the expected cache path under
                                    // Media/WhatsApp Images without checking that the file exists,
                                    // and ConvertToLocalPath runs only when the message has a
                                    // media path.
                                    string stickerCachePath = Path.Combine(WhatsAppDataCacheHelper.DownloadBackupDirectory, "Media", "WhatsApp Images");
                                    localImageStickerPath = Path.Combine(stickerCachePath, msgItem.Media_path.TSGetFileName());

                                    // 以本地webp文件作为预览
                                    msgItem.Thumb_path = localImageStickerPath;
                                }

                                // 媒体路径是否分配
                                if (msgItem.Media_path is not null)
                                {
                                    if (string.IsNullOrEmpty(msgItem.Thumb_path))
                                    {
                                        // 如果照片不存在 Local path为没有的
                                        itemModel.ConvertToLocalPath(basePath);
                                    }
                                    else
                                    {
                                        // 如果照片存在, 直接赋予路径
                                        itemModel.ConvertToLocalPath(basePath);
                                    }
                                }
                            });

                            taskImage.Wait();
                            break;
                        case ChatMsgType.Location:
                            // Location previews use the same images cache folder, but unlike
                            // images they run without a task, and ConvertToLocalPath runs even
                            // when there is no media path.
                            string locationImagePath = string.Empty;
                            if (msgItem.Media_path is not null)
                            {
                                string chatImagesLocalPath = Path.Combine(WhatsAppDataCacheHelper.DownloadBackupDirectory, "Media", "WhatsApp Images");
                                locationImagePath = Path.Combine(chatImagesLocalPath, msgItem.Media_path.TSGetFileName());

                                // 以本地webp文件作为预览
                                msgItem.Thumb_path = locationImagePath;
                            }

                            itemModel.ConvertToLocalPath(basePath);
                            break;
                    }
                    // Types not listed above, such as Text, are added unchanged. Each model is
                    // added only after its paths are resolved, and progress is reported
                    // afterwards.
                    ChatMessages.Add(itemModel);
                    processAction.Invoke();
                }
            }
        }


        /// <summary>
        /// 添加聊天信息
        /// </summary>
        /// <param name="chatsession">BACKUP的会话</param>
        private void AddChatMsg(Chatsession chatsession)
        {
            // Appends a MessageModel for every message in the session, without the filtering, date
            // rewriting or path handling that AnalysizeChat does; a null session or null message
            // list adds nothing.
            Chatsession chat = chatsession;
            if (chat is null || chat.ChatMessages is null)
            {
                return;
            }
            chat.ChatMessages.ForEach(item =>
            {
                Add(new MessageModel(item));
            });
        }

        private void Add(MessageModel chatMessage)
        {
            ChatMessages.Add(chatMessage);
        }

        /// <summary>
        /// Keeps the raw session reachable after construction; only this class can replace it.
        /// </summary>
        public Chatsession Chatsession { get; private set; }

        /// <summary>
        /// As an instance field initializer, it is assigned before the constructor body runs, so
        /// parse failures in AnalysizeChat can already log through it.
        /// </summary>
        protected ILog logger = AppService.Component.LogManager.GetLog4logger("ChatModel");


        /// <summary>
        /// Name is set during construction from the subject or the Jid. Every set raises a change
        /// notification, even when the value is unchanged.
        /// </summary>
        private string _name;
        /// <summary>
        /// 用来显示聊天室的的标识，如果备注为空就显示昵称。
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        /// <summary>
        /// Holds the "To: " line built by GetSessionMembersWithNumber.
        /// </summary>
        private string _sessionMembers;
        /// <summary>
        /// 来显示聊天室的的元素，多个标识之间用逗号分割。
        /// </summary>
        public string SessionMembers
        {
            get { return _sessionMembers; }
            set
            {
                _sessionMembers = value;
                NotifyOfPropertyChange("SessionMembers");
            }
        }

        /// <summary>
        /// Selection state that raises a change notification on every assignment.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                _isSelected = value;
                NotifyOfPropertyChange("IsSelected");
            }
        }

        #region 会话栏显示信息
        /// <summary>
        /// 最后对话消息 
        /// </summary>
        private string _lastMessage;
        /// <summary>
        /// 最后对话消息 
        /// </summary>
        public string LastMessage
        {
            // Unlike Name, this property raises no change notification; its value comes from the
            // preview logic in AnalysizeChat.
            get { return _lastMessage; }
            set { _lastMessage = value; }
        }

        /// <summary>
        /// 此条表示此消息是否显示删除之前的消息
        /// </summary>
        public string LastDeleted { get; set; }

        /// <summary>
        /// Month-first text (MM-dd-yyyy) of the preview message time; it stays null when there is
        /// no message or the date fails to parse.
        /// </summary>
        private string _chatDate;
        public string ChatDate
        {
            get { return _chatDate; }
            set { _chatDate = value; }
        }

        /// <summary>
        /// Stays DateTime.MinValue unless the preview message's Send_date parsed.
        /// </summary>
        private DateTime _lastChatDate;
        /// <summary>
        /// 最后的聊天时间
        /// </summary>
        public DateTime LastChatDate
        {
            get { return _lastChatDate; }
            set { _lastChatDate = value; }
        }

        #endregion

    }
}
