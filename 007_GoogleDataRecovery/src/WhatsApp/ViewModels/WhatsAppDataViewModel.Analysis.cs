/*
 * Builds the chat-session lists shown to the user from parsed chat data, and lists attachment
 * folders on a connected Android device. DbAnalysis starts a background task that runs
 * JsonAnalysis when the given directory exists. JsonAnalysis reads the data through JsonToObject
 * and turns each chat session into a SessionInfo with a title, date and preview text. It then
 * rewrites each message's date, media size, audio duration and thumbnail path, fetching missing
 * image and sticker files over ADB, and files each session under deleted or existing with running
 * message counts. AttachmentFoldersAnalysis runs PullAttchment on two attachment roots, which
 * walks the device subfolders and runs FindFiles on at most five folders at a time. The flags
 * stopAnalysisDB and stopPullFile end these loops early, and results go into shared fields such as
 * sessionClassification, SessionInfos, allSessions, SessionNumber, originalImageOnlyCount and
 * mediaDirTotalSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Compression;
using System.Threading;
using log4net;
using System.Collections.Concurrent;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Media.Effects;
using System.Globalization;
using WhatsAppDataAnalyer;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WhatsApp.Models;
using WhatsApp.Helper;
using WhatsApp.Manager;
using AndroidProc;

namespace WhatsApp.ViewModels
{
    public partial class WhatsAppDataViewModel:WhatsApp.ViewModels.BaseViewModel
    {
        #region===========================Methods=====================================
        /// <summary>
        /// Fills the session collections from JsonToObject's result. Any exception is logged and
        /// swallowed, so callers never see a failure, and the collections keep whatever was added
        /// before the throw. A null result or a Size of 0 skips all work, including the final sort
        /// and selection, so SelectedSessionInfo keeps its old value.
        /// </summary>
        public void JsonAnalysis(string jsonPath)
        {
            try
            {
               ChatData data= JsonToObject();
                if (data != null && data.Size > 0)
                {
                    logger.Info(string.Format("DbAnalysis===>DbAnalysis task start, session count is {0}.", data.Size));
                    // MyJid is stored before the loop because NotifyMsgStrHelper.GetMsgString is
                    // given it when building preview text for notice messages.
                    this.MyJid = data.MyJid;
                    // Returning here also skips the sort and the selection at the end.
                    if (data.Chatsessions == null) return;
                    foreach (Chatsession item in data.Chatsessions)
                    {
                        // The stop flag is checked once per session. Breaking still lets the
                        // sessions gathered so far be sorted, with the first one selected.
                        if (stopAnalysisDB)
                        {
                            logger.Info("DbAnalysis===>Stop analysis sessions!");
                            break;
                        }
                        // A session without a message list is skipped entirely, so it appears in
                        // no collection and adds to no count.
                        if (item.ChatMessages == null)
                            continue;
                        logger.Info("JsonAnalysis the message count is " + item.ChatMessages.Count);
                        GenerateUserDic(item);

                        SessionInfo session = new SessionInfo();
                        session.Title = item.Subject;
                        session.Data = item;
                        session.Deleted = item.Deleted;
                        session.IsChecked = false;


                        // Group sessions with no subject take their title from GetSessionMembers.
                        // Other sessions with no subject use the part of the Jid before "@", so a
                        // Jid of "12345@x" gives the title "12345".
                        if (item.SessionType == WhatsAppSessionType.group_common || item.SessionType == WhatsAppSessionType.group_subgroup)
                        {
                            if (String.IsNullOrEmpty(session.Title))
                               session.Title = GetSessionMembers(item);
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(item.Subject))
                            {
                                if (item.Jid != null)
                                    session.Title = item.Jid.Substring(0, item.Jid.IndexOf("@"));
                            }
                            
                        }
                        // Writing the chosen title back onto Subject makes the chat data and the
                        // SessionInfo show the same name.
                        item.Subject = session.Title;
                        sessionClassification.AllSessionInfos.Add(session);
                        // This total includes text messages with null content; the removal loop
                        // further down subtracts them again. SessionNumberTotal mirrors the total,
                        // and SessionNumber counts messages as they are processed.
                        sessionClassification.AllMessageCount += session.Data.ChatMessages.Count;
                        SessionNumberTotal = sessionClassification.AllMessageCount;
                        // The same SessionInfo goes into three collections. SessionInfos is later
                        // replaced by a sorted copy, while allSessions and the classification
                        // lists keep insertion order.
                        SessionInfos.Add(session);
                        allSessions.Add(session);



                        // Sessions with an empty message list skip the preview and the message
                        // pass, but are still classified below.
                        if (item.ChatMessages != null && item.ChatMessages.Count > 0)
                        {
                                // The preview comes from the last element in list order. The list
                                // is only sorted by SendDate further down, so this is the last
                                // message as it was read, not necessarily the newest.
                                ChatMessage message = item.ChatMessages.LastOrDefault();
                                if (message != null)
                                {
                                    DateTime dt = DateTime.Now;
                                    // Parsing uses en-US rules, so a numeric date is read month
                                    // first. On failure, TryParse leaves dt at its default and
                                    // Time stays unset; only a log line records it.
                                    bool result = DateTime.TryParse(message.Send_date, CultureInfo.CreateSpecificCulture("en-US"), System.Globalization.DateTimeStyles.None, out dt);
                                    if (result)
                                    {
                                         session.Time =dt.ToString("MM-dd-yyyy");
                                    }
                                    else
                                    {
                                        logger.Info("JsonAnalysis Parse " + message.Type + " failed, and the time string is " + message.Send_date);
                                    }
                                   
                                    // The profile image path is copied only for sessions that have
                                    // a non-null last message.
                                    session.ProfileImagePath = item.ProfileImagePath;

                                    // Text messages show their raw content and pass their deleted
                                    // flag to LastDeleted. All other types first get the enum
                                    // name, which the switch then replaces with a localized label
                                    // or a built sentence. Any type not listed in the switch keeps
                                    // showing the enum name.
                                    if (message.Type == ChatMsgType.text)
                                    {
                                        session.Info = message.Content;
                                        session.LastDeleted = message.Deleted;
                                    }
                                    else
                                    {
                                        session.Info = message.Type.ToString();
                                        switch (message.Type)
                                        {
                                            case ChatMsgType.text:
                                                break;
                                            // Image, sticker and sticker_preview use the photo
                                            // label, while audio and video each have their own
                                            // label. Document, gif, vcard, map, call, invite, live
                                            // location and video call all share the attachment
                                            // label.
                                            case ChatMsgType.image:
                                                session.Info = GetLanguageString("whatapp_notice_one_photo");
                                                break;
                                            case ChatMsgType.audio:
                                                session.Info = GetLanguageString("whatapp_notice_one_audio");
                                                break;
                                            case ChatMsgType.video:
                                                session.Info = GetLanguageString("whatapp_notice_one_video");
                                                break;
                                            case ChatMsgType.document:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            // Contact messages and the notice-like types below are
                                            // turned into a sentence by NotifyMsgStrHelper, using
                                            // MyJid and _view.
                                            case ChatMsgType.contact:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message,this.MyJid,_view);
                                                break;

                                            case ChatMsgType.sticker:
                                                session.Info = GetLanguageString("whatapp_notice_one_photo");
                                                break;
                                            case ChatMsgType.gif:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.vcard:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.locationMap:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.call:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.missed_call:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.recieved_call:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.group_invite:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.location_live:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.video_call:
                                                session.Info = GetLanguageString("whatapp_notice_one_attachment");
                                                break;
                                            case ChatMsgType.sticker_preview:
                                                session.Info = GetLanguageString("whatapp_notice_one_photo");
                                                break;
                                            case ChatMsgType.greeting:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.remove_message:
                                            session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.group_change_subject:
                                            session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.create_group:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.group_join_request:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;

                                            case ChatMsgType.application:
                                            case ChatMsgType.offers:
                                            case ChatMsgType.group_add_bot:
                                            case ChatMsgType.group_remove_bot:
                                            case ChatMsgType.revoke_group_invite:
                                            case ChatMsgType.group_participant_admin_demotion:
                                            case ChatMsgType.group_participant_admin_promotion:
                                            case ChatMsgType.group_participant_leave:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.payment:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;

                                            case ChatMsgType.channel_admin_invite:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.change_number:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.device_call:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.group_create:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.multi_vcard:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.reaction:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.secret_encrypted:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.subscription:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.subscription_system:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                            case ChatMsgType.question:
                                            case ChatMsgType.question_reply:
                                            case ChatMsgType.group_create_new:
                                                session.Info = NotifyMsgStrHelper.GetMsgString(message, this.MyJid, _view);
                                                break;
                                        }
                                    }
                                }
                            
                            else continue;
                            // Reached only when the last message is not null. A null last element
                            // hits the continue above, so that session stays listed but joins
                            // neither the deleted nor the existing class.
                            List<ChatMessage> needRemove = new List<ChatMessage>();
                            // The current connection's ADB service may be null. In that case media
                            // sizes and device file fetches are skipped, but dates, durations and
                            // thumbnail paths are still set.
                            AdbService adbService = ConnectManager.GetInstance().GetCurrentAdbService();

                                // Sorting builds a new list ordered by SendDate and stores it back
                                // on the session, so the loop and the later removals act on that
                                // new list.
                                item.ChatMessages = item.ChatMessages.OrderBy(p => p.SendDate).ToList();
                                foreach (ChatMessage msgItem in item.ChatMessages)
                                {
                                    // Breaking here leaves the remaining messages of this session
                                    // unconverted. Removal and classification for the session
                                    // still run, and the outer loop stops at the next session.
                                    if (stopAnalysisDB)
                                    {
                                        logger.Info("DbAnalysis===>Stop analysis message!");
                                        break;
                                    }

                                    // Dates are rewritten from en-US form into the sortable
                                    // "yyyy-MM-dd HH:mm:ss" form. A value that cannot be parsed
                                    // becomes the all-zero placeholder text, and null or empty
                                    // dates are left as they are.
                                    if (!String.IsNullOrEmpty(msgItem.Send_date))
                                    {
                                        DateTime dt = DateTime.Now;
                                        if (DateTime.TryParse(msgItem.Send_date, CultureInfo.GetCultureInfo("en-US").DateTimeFormat, DateTimeStyles.None, out dt))
                                        {
                                            msgItem.Send_date = dt.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else
                                        {
                                            msgItem.Send_date = "0000-00-00 00:00:00";
                                            logger.Info("msgItem.Send_date===>:Now Time is " + msgItem.Send_date);
                                        }
                                    }

                                    // Text messages with null content are only queued here and
                                    // removed after the loop, because removing items from a list
                                    // while a foreach walks it throws.
                                    if (msgItem.Type == ChatMsgType.text && msgItem.Content == null)
                                    {
                                        needRemove.Add(msgItem);
                                    }

                                    // A message with no deleted flag of its own takes the
                                    // session's flag, so in a deleted session every unflagged
                                    // message counts as deleted.
                                    if (item.Deleted != null && msgItem.Deleted == null)
                                    {
                                        msgItem.Deleted = item.Deleted;
                                    }

                                    switch (msgItem.Type)
                                    {
                                        case ChatMsgType.audio:
                                        case ChatMsgType.video:
                                        case ChatMsgType.document:
                                            // Without ADB, the sizes of audio, video and document
                                            // messages are left as they are; only the audio
                                            // duration below is still converted.
                                            if (adbService != null)
                                            {
                                                // A missing size is asked from the device for
                                                // "/sdcard/WhatsApp/" plus Media_name. On failure
                                                // the size becomes the text "0 byte". A successful
                                                // answer is stored without further formatting.
                                                if (msgItem.Media_size == null)
                                                {
                                                    string size = "";
                                                    string file = "/sdcard/WhatsApp/" + msgItem.Media_name;
                                                    AdbSdkError re = adbService.AdbGetTargetDirectorySize(file, out size);
                                                    if (re == AdbSdkError.ASDKERR_SUCCESS)
                                                    {
                                                        msgItem.Media_size = size;
                                                        logger.Info("JsonAnalysis===>Set " + file + " file size " + size);
                                                    }
                                                    else
                                                    {
                                                        msgItem.Media_size = "0 byte";
                                                        logger.Info("JsonAnalysis===>Get " + file + " size failed, the size is " + size + ", and result s " + re.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    // When a size is already known, the backup folder is
                                                    // picked by type: "WhatsApp Audio", "WhatsApp
                                                    // Video", or "WhatsApp Documents" for documents and
                                                    // as the default.
                                                    string mediaFile = String.Empty;
                                                    string dirPath = System.IO.Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Documents");
                                                    #region
                                                    switch (msgItem.Type)
                                                    {
                                                        case ChatMsgType.audio:
                                                            dirPath = System.IO.Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Audio"); break;
                                                        case ChatMsgType.video:
                                                            dirPath = System.IO.Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Video"); break;
                                                        case ChatMsgType.document:
                                                            dirPath = System.IO.Path.Combine(BackupManager.BackupMediaPath, "WhatsApp Documents"); break;
                                                        default:
                                                            break;
                                                    }
                                                    #endregion
                                                    // A size of exactly "0" is replaced by the length of
                                                    // the backed-up local file with the same file name,
                                                    // if that file exists. Otherwise it stays "0".
                                                    if (msgItem.Media_size == 0.ToString())
                                                    {
                                                        string newPath = string.Empty;
                                                        if (msgItem.Media_path != null)
                                                        {
                                                            newPath = msgItem.Media_path; 
                                                            mediaFile = System.IO.Path.Combine(dirPath, msgItem.Media_path.TSGetFileName());
                                                            if (File.Exists(mediaFile))
                                                            {
                                                                System.IO.FileInfo fileInfo = new System.IO.FileInfo(mediaFile);
                                                                msgItem.Media_size = fileInfo.Length.ToString();
                                                            }
                                                        }
                                                    }
                                                    // A whole-number byte count, for example "2048", is
                                                    // replaced by StorageConverter's display text. Text
                                                    // that already holds units fails the parse and is
                                                    // kept unchanged.
                                                    long longSize = 0;
                                                    if (long.TryParse(msgItem.Media_size, out longSize))
                                                    {
                                                        TS.UI.Converters.StorageConverter storageConverter = new TS.UI.Converters.StorageConverter();
                                                        msgItem.Media_size = storageConverter.Convert(longSize, null, null, null).ToString();
                                                    }
                                                }
                                            }
                                            // Audio duration is stored in seconds and shown as
                                            // minutes and seconds, so "75" becomes "01:15". A
                                            // value that is not a number is left unchanged.
                                            if (msgItem.Type == ChatMsgType.audio)
                                            {
                                                int seconds = 0;
                                                if (int.TryParse(msgItem.Media_Duration, out seconds))
                                                {
                                                    TimeSpan ts1 = new TimeSpan(0, 0, seconds);
                                                    msgItem.Media_Duration = ts1.ToString(@"mm\:ss");
                                                }
                                            }
                                            break;

                                        // The sticker's local copy is looked up in bigStickersPath
                                        // by file name. If it is missing and ADB is available, the
                                        // device path is checked, then the same path under
                                        // "/sdcard/Android/media/com.whatsapp/WhatsApp". After
                                        // that GetFileFromDevice tries to pull the file.
                                        case ChatMsgType.sticker:
                                            string srcFile12 = string.Empty;
                                            string fileFullPath12 = string.Empty;
                                            #region
                                            if (msgItem.Media_path != null)
                                            {
                                                srcFile12 = System.IO.Path.Combine(bigStickersPath, msgItem.Media_path.TSGetFileName());
                                                fileFullPath12 = msgItem.Media_path;
                                                if (!File.Exists(srcFile12) && adbService != null)
                                                {
                                                    bool isExisted = false;
                                                    AdbSdkError error = adbService.AdbCheckFileExisted(fileFullPath12, ref isExisted);
                                                    if (error == AdbSdkError.ASDKERR_SUCCESS && !isExisted)
                                                    {
                                                        fileFullPath12 = fileFullPath12.Replace("/sdcard/WhatsApp", "/sdcard/Android/media/com.whatsapp/WhatsApp");
                                                        adbService.AdbCheckFileExisted(fileFullPath12, ref isExisted);
                                                        logger.Info(string.Format("aaa {0} {1}", fileFullPath12, isExisted));
                                                    }

                                                    // GetFileFromDevice runs even when neither device
                                                    // path was found or the check call failed. A nonzero
                                                    // code is only logged, and srcFile12 is passed by
                                                    // ref, so the call may change the local path used
                                                    // below.
                                                    int getResultCode2 = GetFileFromDevice(fileFullPath12, ref srcFile12);
                                                    if (getResultCode2 != 0)
                                                    {
                                                        logger.Warn("GetFileFromDevice result error===>" + getResultCode2);
                                                    }
                                                }

                                                // If no local sticker file exists after the pull,
                                                // Thumb_path falls back to the bundled default
                                                // sticker image under the application folder.
                                                if (!File.Exists(srcFile12))
                                                {
                                                    srcFile12 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"config\icons\defaultSticker.webp");
                                                }
                                                msgItem.Thumb_path = srcFile12;
                                            }
                                            #endregion
                                            // The counter goes up when the device reports the file
                                            // at its original Media_path but no local thumbnail
                                            // exists. The rewritten Android/media path is not used
                                            // for this check.
                                            bool needCollect12 = false;
                                            bool file_exited12 = false;
                                            if (!String.IsNullOrEmpty(msgItem.Thumb_path))
                                            {
                                                file_exited12 = File.Exists(msgItem.Thumb_path);
                                            }

                                            if (msgItem.Media_path != null && adbService != null)
                                            {
                                                AdbSdkError error = adbService.AdbCheckFileExisted(msgItem.Media_path, ref needCollect12);
                                                if (error == AdbSdkError.ASDKERR_SUCCESS && needCollect12 && !file_exited12)
                                                {
                                                    originalImageOnlyCount++;
                                                }
                                            }
                                            break;

                                        // Images and gifs follow the same steps as stickers, but
                                        // go into _chatImagesPath and have no default image.
                                        // Thumb_path can therefore name a file that is not there,
                                        // which file_exited accounts for.
                                        case ChatMsgType.image:
                                        case ChatMsgType.gif:
                                            string srcFile = string.Empty;
                                            string fileFullPath = string.Empty;
                                            #region
                                            if (msgItem.Media_path != null)
                                            {
                                                srcFile = System.IO.Path.Combine(_chatImagesPath, msgItem.Media_path.TSGetFileName());
                                                fileFullPath = msgItem.Media_path;
                                                if (!File.Exists(srcFile) && adbService != null)
                                                {
                                                    bool isExisted = false;
                                                    AdbSdkError error = adbService.AdbCheckFileExisted(fileFullPath, ref isExisted);
                                                    if (error == AdbSdkError.ASDKERR_SUCCESS && !isExisted)
                                                    {
                                                        fileFullPath = fileFullPath.Replace("/sdcard/WhatsApp", "/sdcard/Android/media/com.whatsapp/WhatsApp");
                                                        adbService.AdbCheckFileExisted(fileFullPath, ref isExisted);
                                                        logger.Info(string.Format("aaa {0} {1}",fileFullPath,isExisted));
                                                    }

                                                    int getResultCode = GetFileFromDevice(fileFullPath,ref srcFile);
                                                    if (getResultCode != 0)
                                                    {
                                                        logger.Warn("GetFileFromDevice result error===>" + getResultCode);
                                                    }
                                                }

                                                msgItem.Thumb_path = srcFile;
                                            }
                                            #endregion

                                            bool needCollect = false;
                                            bool file_exited = false;
                                            if (!String.IsNullOrEmpty(msgItem.Thumb_path))
                                            {
                                                file_exited = File.Exists(msgItem.Thumb_path);
                                            }

                                            if (msgItem.Media_path != null && adbService != null)
                                            {
                                                AdbSdkError error = adbService.AdbCheckFileExisted(msgItem.Media_path, ref needCollect);
                                                if (error == AdbSdkError.ASDKERR_SUCCESS && needCollect && !file_exited)
                                                {
                                                    originalImageOnlyCount++;
                                                }
                                            }
                                            break;
                                    }

                                    // Counts every message processed across all sessions,
                                    // including those removed afterwards.
                                    SessionNumber++;
                                }

                                // Each removal also lowers AllMessageCount and SessionNumberTotal.
                                // For example, a session of 10 messages with 2 null-content texts
                                // ends up adding 8.
                                foreach (var p in needRemove)
                                {
                                    item.ChatMessages.Remove(p);
                                    SessionNumberTotal = --sessionClassification.AllMessageCount;
                                }


                            }
                        // A session whose Deleted matches the deleted status text goes only to the
                        // deleted class, and all its messages are counted as deleted.
                        if (item.Deleted == ContactStatus.deleted.ToString())
                        {
                            sessionClassification.DeletedSessionInfos.Add(session);
                            sessionClassification.DeletedMessageCount += item.ChatMessages.Count;
                            logger.Info("DbAnalysis===>Find1 deleted data " + session.Title);
                        }
                        else
                        {
                            // Otherwise messages flagged deleted put the session in the deleted
                            // class, and those with no flag put it in the existing class, so one
                            // session can be in both. Messages with any other non-null Deleted
                            // value count in neither class.
                            List<ChatMessage> tmpDeleted = item.ChatMessages.FindAll(p => p.Deleted != null && p.Deleted == ContactStatus.deleted.ToString());
                            List<ChatMessage> tmpExisted = item.ChatMessages.FindAll(p => p.Deleted == null);
                            if (tmpDeleted != null && tmpDeleted.Count > 0)
                            {
                                // session.Data is the same object as item, so this also marks the
                                // chat session itself as deleted.
                                session.Data.Deleted = ContactStatus.deleted.ToString();
                                sessionClassification.DeletedSessionInfos.Add(session);
                                sessionClassification.DeletedMessageCount += tmpDeleted.Count;
                                logger.Info("DbAnalysis===>Find2 deleted data " + session.Title);
                            }
                            if (tmpExisted != null && tmpExisted.Count > 0)
                            {
                                sessionClassification.ExistSessionInfos.Add(session);
                                sessionClassification.ExistMessageCount += tmpExisted.Count();
                            }
                        }
                    }

                    // Only SessionInfos is replaced by a SessionComparer-sorted copy, and its
                    // first entry becomes the selection, or null if there are none.
                    List<WhatsApp.Models.SessionInfo> tmp = SessionInfos.ToList();
                    logger.Info("DbAnalysis===>DbAnalysis task, start Sort");
                    tmp.Sort(new SessionComparer());
                    logger.Info("DbAnalysis===>DbAnalysis task, end Sort");
                    SessionInfos = new AppService.Core.AsyncObservableCollection<WhatsApp.Models.SessionInfo>(tmp);
                    if (SessionInfos.Count > 0)
                    {
                        SelectedSessionInfo = SessionInfos.FirstOrDefault();
                    }
                    else
                        SelectedSessionInfo = null;
                    logger.Info("DbAnalysis===>DbAnalysis task complete");
                }
               
            }
            catch (Exception ex)
            {
                logger.Error("JsonAnalysis===>Analysis exception", ex);
            }
        }

        /// <summary>
        /// Each call replaces the cancellation source. The registered callback only logs, and the
        /// body never checks the token, so cancelling only prevents a task that has not started
        /// yet. The result is success whether or not dbPath exists, and an exception caught here
        /// maps to the DECRYPT_POSTPROCESSING_IMAGE code.
        /// </summary>
        public Task<WADA_TSDataPackageErrorcode> DbAnalysis(string dbPath)
        {
            dbAnalysisCts = new CancellationTokenSource();
            dbAnalysisToken = dbAnalysisCts.Token;
            dbAnalysisToken.Register(() =>
            {
                logger.Warn("DbAnalysis ===>DbAnalysis task is Canclled.");
            });

            return Task<WADA_TSDataPackageErrorcode>.Factory.StartNew(() =>
            {

                try
                {
                    logger.Info("DbAnalysis===>Start DbAnalysis task.");

                    WADA_TSDataPackageErrorcode result = WADA_TSDataPackageErrorcode.WADA_TSDATAPACKAGEERR_SUCCESS;
                    bool has = Directory.Exists(dbPath);
                    if (has)
                    {
                        JsonAnalysis(dbPath);
                    }

                    logger.Info("DbAnalysis===>DbAnalysis task complete.");

                    return result;
                }
                catch (Exception ex)
                {
                    logger.Error("DbAnalysis===>DbAnalysis task complete with error", ex);
                    return WADA_TSDataPackageErrorcode.WADA_TSDATAPACKAGEERR_DECRYPT_POSTPROCESSING_IMAGE;
                }

            }, dbAnalysisToken);
        }

        /// <summary>
        /// Creates a new AdbService for the device and pulls attachmentRoot and then
        /// attachmentRootNew one after the other on the same background task. The value returned is
        /// the first pull's result. Cancellation here also only logs, or stops a task that has not
        /// yet started.
        /// </summary>
        public Task<int> AttachmentFoldersAnalysis(DeviceBaseInfo device)
        {
            attachmentFoldersAnalysisCts = new CancellationTokenSource();
            attachmentFoldersAnalysisToken = attachmentFoldersAnalysisCts.Token;
            attachmentFoldersAnalysisToken.Register(() =>
            {
                logger.Info("AttachmentFoldersAnalysis===> attachment analysis was cancel");
            });
            return Task<int>.Factory.StartNew(() =>
            {
                AdbService adbService = new AdbService(device);
                int result = this.PullAttchment(attachmentRoot, adbService);
                int result1 = this.PullAttchment(attachmentRootNew, adbService);

                return result;
                
            }, attachmentFoldersAnalysisToken);
        }

        /// <summary>
        /// Returns 0 at once when stopPullFile is set. Otherwise the method lists the directory on
        /// the device and returns the listing's error code cast to int. A failed listing sets
        /// needCleanBackupFolder, but processing still goes on if a listing object came back.
        /// </summary>
        private int PullAttchment(AttachmentInfo attachment, AdbService adbService)
        {
            logger.Info("Pull Attchment task start ,path:" + attachment.Path);
            if (stopPullFile)
                return 0;
            AndroidDirectoryInfo di = null;
            AdbSdkError error = adbService.AdbGetTargetDirectoryInfoOld(attachment.Path, false, true, out di);
            if (error != AdbSdkError.ASDKERR_SUCCESS)
            {
                needCleanBackupFolder = true;
                logger.Warn("pull attchment get " + attachment.Path + " directory info failed, and the result is " + error.ToString());
            }

            if (di!= null&&di.ChildDirectories != null)
            {
                // The listed directory's total size is added to the shared running total reported
                // after the folder tasks finish.
                mediaDirTotalSize += di.TotalSize;
                List<Task> Q = new List<Task>();

                foreach (var item in di.ChildDirectories)
                {
                    if (stopPullFile)
                    {
                        logger.Warn("Stop analysis attachment folders!");
                        break;
                    }

                    // Subfolders whose listing has neither child folders nor child files are
                    // skipped.
                    if (item.ChildDirectories == null && item.ChildFiles == null)
                    {
                        continue;
                    }

                    string title = item.Name.TSGetFileName();
                    // An existing AttachmentFolder entry with the same title is reused. Otherwise
                    // a new folder is created whose LocalPath is GetLocalMediaPath plus the title,
                    // and its Children collection is created through the UI dispatcher.
                    AttachmentInfo folder = AttachmentFolder.FirstOrDefault(o => o.Title == title);
                    if (folder == null)
                    {
                        folder = new AttachmentInfo();
                        folder.Parent = attachment;
                        folder.Path = item.Name;
                        folder.IsFolder = true;
                        folder.Title = title;                     
                        string mediaRootPath = GetLocalMediaPath();
                        folder.LocalPath = System.IO.Path.Combine(mediaRootPath, folder.Title);
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            folder.Children = new AppService.Core.AsyncObservableCollection<AttachmentInfo>();
                        });
                    }
                    // The folder is added to this root's Children even when it was reused, so a
                    // title matched in AttachmentFolder is attached under this root as well.
                    attachment.Children.Add(folder);

                    // Once more than four FindFiles tasks are pending, the loop waits for any one
                    // to end and drops those that ran to completion, so up to five run at once.
                    // Faulted or cancelled tasks stay in the list until the final WaitAll.
                    Task task = FindFiles(adbService, folder, item, folder.LocalPath);
                    Q.Add(task);
                    if (Q.Count > 4)
                    {
                        Task.WaitAny(Q.ToArray());
                        Q.RemoveAll(t=>t.Status == TaskStatus.RanToCompletion);
                        logger.Info(string.Format("AttachmentFoldersAnalysis Remove completion task, and the query task count is {0}",Q.Count));
                    }
                }
                // WaitAll throws an AggregateException if any folder task faulted, and that
                // exception leaves PullAttchment uncaught. Only after every task has ended is the
                // attachment size reported.
                Task.WaitAll(Q.ToArray());
                this.ReportWhatsAppAttachementsSize();
                logger.Info("pull attchment task complete.");
            }
            return (int)error;
          }
             #endregion
    }
}
