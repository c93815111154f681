/*
 * Collects recovered WeChat data for each account in the given list and fills the view model's
 * shared collections, counters and finish flags. Messages come from JSON files on this machine,
 * pictures from a local folder tree, and videos, voice files and documents are pulled from the
 * phone over adb into folders under tempInfoPath. Each gather method loops over the accounts and
 * checks the cancellation token, and most also check IsCanClickStop. Each appends WeChatFileInfo
 * records and sets its own finish flag once its loop ends, whether it finished or stopped early.
 * BackCommand asks the user to confirm, cancels analysisDataCts, stops adb commands and navigates
 * back to the start view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using AndroidProc;
using WeChatDataRecover.Models;
using thumbnaildecoder;
using System.Security.Cryptography;
using WeChatDataRecover.Helper;
using System.Threading;
using UltData_Android.Themes.Controls;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using TS.UI.Presentations;
using WhatsApp.Manager;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region GetFile

        /// <summary>
        /// Getting Message Files
        /// </summary>
        /// <param name="listCurrentData"></param>
        private void GetMessageFile(List<SaveDevicePathInfo> listCurrentData,CancellationToken cancellationToken)
        {
            // Reads one JSON summary per account, at that account's WeChatJson path plus ".json",
            // and turns each chat session in it into a WeChatFileInfo. Every account's sessions go
            // into its own MessageInfoFilesList, added to MessageListFiles, and into
            // AllMessageClassification. Only the first account's sessions also reach the displayed
            // MessageInfoFiles, MessageClassification and the message counters.
            logger.Info("listCurrentData Count==>" + listCurrentData.Count.ToString());
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                // Cancellation is checked once per account, before its file is opened; breaking
                // here still reaches isMessageFinish at the end.
                if (cancellationToken.IsCancellationRequested)
                    break;
                // Created before the existence check, so an account whose JSON is missing or fails
                // to parse still adds an empty list at the bottom of the loop. MessageListFiles
                // therefore gets one entry per account visited.
                MessageInfoFilesList messageInfoFilesLists = new MessageInfoFilesList();
                string messageFilePath = listCurrentData[i].WeChatJson + ".json";
                if (File.Exists(messageFilePath))
                {
                    // FileShare.ReadWrite lets the file open even while another handle still has
                    // it open for reading or writing.
                    using (FileStream fs = new FileStream(messageFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            // Any exception while parsing is logged below. The remaining sessions
                            // of this account are skipped and the loop moves on to the next
                            // account, but sessions already added stay in the lists.
                            try
                            {
                                JsonSerializer serializer = new JsonSerializer();
                                JsonReader reader = new JsonTextReader(sr);
                                JObject megg_obj = serializer.Deserialize<JObject>(reader);
                                if (megg_obj != null)
                                {
                                    string userName = (string)megg_obj["user_wechat_id"];
                                    // One labelled entry is added for every account whose JSON
                                    // parsed to an object, even when it has no sessions at all.
                                    AccountList.Add(_view.GetRDString("wechat_data_wechat_id") + " " + userName);
                                    messageInfoFilesLists.AccountInfoStr = userName;
                                    messageInfoFilesLists.AccountInfoTitle = "Messages";
                                    string headerImgPath = (string)megg_obj["friend_list_file"];
                                    JToken jsonResult = megg_obj["ChatSessions"];
                                    if (jsonResult != null)
                                    {
                                        // Each element of ChatSessions yields at most one
                                        // WeChatFileInfo. It is stored only if at least one of its
                                        // messages survives the content-type filter below.
                                        foreach (JObject item in jsonResult)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                                break;
                                            // When IsCanClickStop is false, only this session loop
                                            // ends. The following accounts are still opened, and
                                            // each still adds its AccountList entry and an empty
                                            // list, but none of their sessions is read.
                                            if (!IsCanClickStop)
                                                break;

                                            WeChatFileInfo messageInfoFile = new WeChatFileInfo();
                                            string chatId = (string)item["id"];
                                            messageInfoFile.MessageChatID = chatId;
                                            string No = (string)item["wechat_id"];
                                            
                                            string chatName = (string)item["name"];
                                            string chatIsGroup = (string)item["is_group"];
                                            // A head image path from the JSON is used only when
                                            // that file exists on this machine. Otherwise a
                                            // packaged resource image is chosen: the group picture
                                            // when is_group is "1", the single-contact picture for
                                            // anything else, including a missing flag.
                                            if (!string.IsNullOrEmpty((string)item["head_img_path"]) && System.IO.File.Exists((string)item["head_img_path"]))
                                            {
                                                messageInfoFile.MessageHeadPic = (string)item["head_img_path"];
                                            }
                                            else
                                            {
                                                if (chatIsGroup == "1")
                                                {
                                                    messageInfoFile.MessageHeadPic =
                                                       "/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/more_contacts.png";
                                                }
                                                else
                                                {
                                                    messageInfoFile.MessageHeadPic = "/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/Normal_contact.png";
                                                }
                                            }

                                            // For groups, both member strings are built from the
                                            // members array. Members with name A and id 1, then
                                            // name B and id 2, give member "A(1),B(2)," and
                                            // memberNoNumber "A,B,". The trailing commas are cut
                                            // below.
                                            if (chatIsGroup == "1")
                                            {
                                                string member = string.Empty;
                                                string memberNoNumber = string.Empty;
                                                JToken jsonMemberResult = item["members"];

                                                if (jsonMemberResult != null)
                                                {
                                                    foreach (JObject memberitem in jsonMemberResult)
                                                    {
                                                        // The two member lists are created lazily, so a
                                                        // group with no members leaves MessageNumber and
                                                        // MessageName null rather than empty.
                                                        if (messageInfoFile.MessageNumber == null)
                                                        {
                                                            messageInfoFile.MessageNumber = new List<string>();
                                                        }
                                                        if (messageInfoFile.MessageName == null)
                                                        {
                                                            messageInfoFile.MessageName = new List<string>();
                                                        }
                                                        string memberId = (string)memberitem["id"];
                                                        string name = (string)memberitem["name"];
                                                        messageInfoFile.MessageNumber.Add(memberId);
                                                        messageInfoFile.MessageName.Add(name);
                                                        memberNoNumber = memberNoNumber + name + ",";
                                                        member = member + name + "(" + memberId + "),";
                                                    }
                                                }
                                                // Both strings are non-empty once at least one
                                                // member has been read. With no members,
                                                // MessageMember and MessageMemberNoNumber are left
                                                // unset.
                                                if (!string.IsNullOrEmpty(member) && !string.IsNullOrEmpty(memberNoNumber))
                                                {
                                                    // The display name is the chat's own name when it
                                                    // has one. Only an unnamed group falls back to the
                                                    // joined member names, e.g. "A,B".
                                                    if (string.IsNullOrEmpty(chatName))
                                                    {
                                                        messageInfoFile.MessageMemberNoNumber = memberNoNumber.Substring(0, memberNoNumber.Length - 1);
                                                    }
                                                    else
                                                    {
                                                        messageInfoFile.MessageMemberNoNumber = chatName;
                                                    }

                                                    messageInfoFile.MessageMember = member.Substring(0, member.Length - 1);
                                                }
                                            }
                                            else
                                            {
                                                // A one-to-one chat uses its name for both fields,
                                                // the second with the wechat_id appended: name X and
                                                // wechat_id Y give "X(Y)".
                                                messageInfoFile.MessageMemberNoNumber = chatName;
                                                messageInfoFile.MessageMember = chatName + "(" + No + ")";
                                            }
                                            string msgFilePath = string.Empty;
                                            // Starts true and is cleared by any kept message whose
                                            // tag is not "deleted". A session is therefore classed
                                            // as deleted only when every one of its kept messages
                                            // is tagged "deleted".
                                            bool isDeleteFile = true;
                                            JArray msgFilePathList = (JArray)item["msg_file_list"];
                                            if (msgFilePathList != null)
                                            {
                                                // Each pass overwrites msgFilePath, so only the last
                                                // entry of msg_file_list is ever opened. When the
                                                // list is missing or empty, no message file is found
                                                // and the session is logged below and dropped.
                                                for (int j = 0; j < msgFilePathList.Count; j++)
                                                {
                                                    msgFilePath = msgFilePathList[j].ToString();
                                                }
                                            }
                                            if (System.IO.File.Exists(msgFilePath))
                                            {
                                                using (FileStream file = new FileStream(msgFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                                {
                                                    using (StreamReader reader1 = new StreamReader(file))
                                                    {
                                                        JsonSerializer serializer1 = new JsonSerializer();
                                                        JsonReader reader2 = new JsonTextReader(reader1);
                                                        JObject message_obj = serializer1.Deserialize<JObject>(reader2);
                                                        if (message_obj != null)
                                                        {

                                                            // Messages are read in file order. That order
                                                            // decides which message counts as the latest when
                                                            // the session's time and preview are set after the
                                                            // loop.
                                                            JToken jsonMessageResult = message_obj["content"];
                                                            foreach (JObject messageItem in jsonMessageResult)
                                                            {
                                                                // Messages of content type "17" or "-1" are dropped
                                                                // entirely. They neither enter ChatMessageDetail nor
                                                                // affect isDeleteFile.
                                                                if ((string)messageItem["content_type"] != "17"
                                                                    && (string)messageItem["content_type"] != "-1")
                                                                {
                                                                    if (messageInfoFile.ChatMessageDetail == null)
                                                                    {
                                                                        messageInfoFile.ChatMessageDetail = new List<SelecteMessageDetail>();
                                                                    }
                                                                    SelecteMessageDetail selecteMessageDetail = new SelecteMessageDetail();


                                                                    selecteMessageDetail.MessageContentType = (string)messageItem["content_type"];
                                                                    // Type "13" text with a custom-link tag keeps the
                                                                    // text before the first '<' plus the text between
                                                                    // the first '>' and the next '<'. For
                                                                    // "a<_wc_custom_link_ t>b<x>c", split is ["a",
                                                                    // "_wc_custom_link_ t>b", "x>c"] and split1 is
                                                                    // ["_wc_custom_link_ t", "b"], giving "ab".
                                                                    if ((string)messageItem["content_type"] == "13"
                                                                        && ((string)messageItem["text"]).Contains("<_wc_custom_link_"))
                                                                    {
                                                                        string messageTextStr = (string)messageItem["text"];
                                                                        string[] split = messageTextStr.Split(new Char[] { '<' });
                                                                        string[] split1 = split[1].Split(new Char[] { '>' });
                                                                        selecteMessageDetail.MessageContentText = split[0] + split1[1];
                                                                    }
                                                                    else if (((string)messageItem["content_type"] == "13"
                                                                        && ((string)messageItem["text"]).Contains("<a href")))
                                                                    {
                                                                        string messageTextStr = (string)messageItem["text"];
                                                                        string textLastStart = string.Empty;
                                                                        // The first piece is kept whole. Each later piece
                                                                        // keeps only the part after its '>'.
                                                                        // "a<a href=x>link</a>b" yields "a" + "link" + "b".
                                                                        string[] messageTextSplit = messageTextStr.Split('<');
                                                                        for (int y = 0; y < messageTextSplit.Length; y++)
                                                                        {
                                                                            // Every piece after the first, including the last,
                                                                            // contributes the text after its '>'; a last piece
                                                                            // with no '>' is left out.
                                                                            if (y > 0 && (y < messageTextSplit.Length - 1 || messageTextSplit[y].IndexOf('>') >= 0))
                                                                            {
                                                                                string[] messageTextSplit1 = messageTextSplit[y].Split('>');
                                                                                textLastStart += messageTextSplit1[1];
                                                                            }
                                                                        }
                                                                        selecteMessageDetail.MessageContentText = messageTextSplit[0] + textLastStart;
                                                                    }
                                                                    else
                                                                    {
                                                                        string messageTextStr = (string)messageItem["text"];
                                                                        // Null or empty text is stored as read. Any other
                                                                        // text has its trailing newlines removed, so
                                                                        // "hi\n\n" becomes "hi".
                                                                        if (string.IsNullOrEmpty(messageTextStr))
                                                                        {
                                                                            selecteMessageDetail.MessageContentText = (string)messageItem["text"];
                                                                        }
                                                                        else
                                                                        {
                                                                            selecteMessageDetail.MessageContentText = messageTextStr.TrimEnd('\n');
                                                                        }
                                                                    }
                                                                    selecteMessageDetail.MessageTime = (string)messageItem["data_time"];
                                                                    selecteMessageDetail.MessageIsFromMe = (string)messageItem["is_from_me"];
                                                                    // Only the exact string "1" counts as sent by the
                                                                    // user; "0", any other value or a missing field
                                                                    // gives false.
                                                                    if ((string)messageItem["is_from_me"] == "1")
                                                                    {
                                                                        selecteMessageDetail.MessageIsFromMeBol = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        selecteMessageDetail.MessageIsFromMeBol = false;
                                                                    }
                                                                    selecteMessageDetail.MessageSendStatus = (string)messageItem["send_status"];
                                                                    selecteMessageDetail.MessageSendID = (string)messageItem["sender_id"];
                                                                    selecteMessageDetail.MessageSendName = (string)messageItem["sender_name"];
                                                                    // Only one-to-one chats get the chat name as the
                                                                    // single sender name. Group messages rely on the
                                                                    // sender_id and sender_name fields read above.
                                                                    if (chatIsGroup != "1")
                                                                    {
                                                                        selecteMessageDetail.MessageSendNameOne = chatName;
                                                                    }
                                                                    selecteMessageDetail.MessageImagePath = (string)messageItem["thumbImgPath"];
                                                                    selecteMessageDetail.MessageImageHighPath = (string)messageItem["hdthumbImgPath"];
                                                                    selecteMessageDetail.MessageSourceImagePath = (string)messageItem["bigImgPath"];
                                                                    selecteMessageDetail.MessageDuration = (string)messageItem["duration"];
                                                                    selecteMessageDetail.MessageVoicePath = (string)messageItem["voice_path"];
                                                                    selecteMessageDetail.MessageContactsName = (string)messageItem["contact_name"];
                                                                    selecteMessageDetail.MessageContactsUrl = (string)messageItem["headimg_url"];
                                                                    selecteMessageDetail.MessageContactsWid = (string)messageItem["wxid"];
                                                                    selecteMessageDetail.MessageVideoPath = (string)messageItem["video_path"];
                                                                    // The VideoThumb folder is ensured for every kept
                                                                    // message before the thumbnail field is looked at.
                                                                    // So it exists after the first kept message, even
                                                                    // when no message has a video thumbnail.
                                                                    string destdeviceThumb = System.IO.Path.Combine(tempInfoPath, "VideoThumb");
                                                                    if (!System.IO.Directory.Exists(destdeviceThumb))
                                                                    {
                                                                        System.IO.Directory.CreateDirectory(destdeviceThumb);
                                                                    }
                                                                    if (!string.IsNullOrEmpty((string)messageItem["video_thumb_path"]))
                                                                    {
                                                                        string devicejsonFileName = System.IO.Path.GetFileName((string)messageItem["video_thumb_path"]);
                                                                        string thumbPath = System.IO.Path.Combine(destdeviceThumb, devicejsonFileName);
                                                                        // The device file is copied into VideoThumb under
                                                                        // its own file name, with a 60000 ms timeout. A
                                                                        // non-zero result is logged and reported through
                                                                        // SendGaWhenGetFilesErrorCode.
                                                                        int fileResult = (int)_adbService.AdbPullFileWithTimeOut((string)messageItem["video_thumb_path"], thumbPath, 60000);
                                                                        if (fileResult != 0)
                                                                        {
                                                                            logger.Info("Pull video_thumb_path Failed result===>" + fileResult);
                                                                            SendGaWhenGetFilesErrorCode(fileResult);
                                                                        }
                                                                        // The local thumbnail path is stored whether or not
                                                                        // the pull returned 0.
                                                                        selecteMessageDetail.MessageVideoThumbPath = thumbPath;
                                                                    }
                                                                    selecteMessageDetail.MessagePublicUrl = (string)messageItem["thumb_url"];
                                                                    selecteMessageDetail.MessagePublicName = (string)messageItem["source_name"];
                                                                    selecteMessageDetail.MessageExpressionUrl = (string)messageItem["url"];
                                                                    // The location text falls back to poiname when
                                                                    // location_info is null or empty, so a message
                                                                    // carrying only a place name still shows a location.
                                                                    if (string.IsNullOrEmpty((string)messageItem["location_info"]))
                                                                    {
                                                                        selecteMessageDetail.MessageLocationInfo = (string)messageItem["poiname"];
                                                                    }
                                                                    else
                                                                    {
                                                                        selecteMessageDetail.MessageLocationInfo = (string)messageItem["location_info"];
                                                                    }

                                                                    selecteMessageDetail.MessageLocationName = (string)messageItem["poiname"];
                                                                    selecteMessageDetail.MessageFileName = (string)messageItem["file_name"];
                                                                    // The size is converted only when file_size is
                                                                    // non-empty. Otherwise MessageFileSize keeps the
                                                                    // value it had when the object was created.
                                                                    if (!string.IsNullOrEmpty((string)messageItem["file_size"]))
                                                                    {
                                                                        selecteMessageDetail.MessageFileSize = (long)messageItem["file_size"];
                                                                    }
                                                                    selecteMessageDetail.MessageFileType = (string)messageItem["file_type"];
                                                                    selecteMessageDetail.MessageFilePath = (string)messageItem["file_path"];
                                                                    selecteMessageDetail.MessageChatTitle = (string)messageItem["title"];
                                                                    selecteMessageDetail.MessageChatSummary = (string)messageItem["summary"];
                                                                    selecteMessageDetail.MessageCallStatus = (string)messageItem["call_status"];
                                                                    selecteMessageDetail.MessageEmojiPath = (string)messageItem["emoji_thum_path"];
                                                                    selecteMessageDetail.MessageMoney = (string)messageItem["money"];
                                                                    selecteMessageDetail.MessageDeleteStr = (string)messageItem["tag"];
                                                                    // Only the exact tag "deleted" marks a message
                                                                    // deleted. Any other tag, including a missing one,
                                                                    // counts as present and clears the session's
                                                                    // isDeleteFile flag.
                                                                    if ((string)messageItem["tag"] == "deleted")
                                                                    {
                                                                        selecteMessageDetail.MessageDelete = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        selecteMessageDetail.MessageDelete = false;
                                                                        isDeleteFile = false;
                                                                    }
                                                                    messageInfoFile.ChatMessageDetail.Add(selecteMessageDetail);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            logger.Info("msgFilePath json is null!!!!!");
                                                        }
                                                        reader2.Close();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                logger.Info("msgFilePath json is not exist ===>" + msgFilePath);
                                            }
                                            // A session with no kept messages is never added to
                                            // any list, so empty or fully filtered chats disappear
                                            // from the results.
                                            if (messageInfoFile.ChatMessageDetail != null)
                                            {
                                                SelecteMessageDetail selecteMessageDetail = messageInfoFile.ChatMessageDetail.LastOrDefault();
                                                // The session's date is the last kept message's
                                                // data_time, parsed with DateTime.Parse under the
                                                // current culture and rewritten in a fixed pattern.
                                                // A missing or unparsable time throws, which the
                                                // catch below turns into skipping this account's
                                                // remaining sessions.
                                                messageInfoFile.MessageData = DateTime.Parse(selecteMessageDetail.MessageTime).ToString("yyyy/MM/dd HH:mm:ss");
                                                // The preview line comes from GetLastTextInfo, which
                                                // is given the last kept message and the group flag.
                                                messageInfoFile.MessageLateContent = GetLastTextInfo(selecteMessageDetail, chatIsGroup);
                                                messageInfoFile.TitleParent = "Messages";
                                                // Each session lands in exactly one of the deleted
                                                // or existing lists, and always in the All list.
                                                // This happens at two levels: the account's own
                                                // MessageClassList and the cross-account
                                                // AllMessageClassification, with the per-account
                                                // counts kept in step.
                                                if (isDeleteFile)
                                                {
                                                    messageInfoFile.IsDeleteStr = "a";
                                                    messageInfoFile.IsDeleteData = true;
                                                    messageInfoFilesLists.MessageClassList.DeletedDataFileInfos.Add(messageInfoFile);
                                                    messageInfoFilesLists.MessageClassList.DeletedDataFileCount++;
                                                    AllMessageClassification.DeletedDataFileInfos.Add(messageInfoFile);
                                                }
                                                else
                                                {
                                                    messageInfoFile.IsDeleteStr = "b";
                                                    messageInfoFile.IsDeleteData = false;
                                                    messageInfoFilesLists.MessageClassList.ExistDataFileInfos.Add(messageInfoFile);
                                                    messageInfoFilesLists.MessageClassList.ExistDataFileCount++;
                                                    AllMessageClassification.ExistDataFileInfos.Add(messageInfoFile);
                                                }
                                                messageInfoFilesLists.MessageClassList.AllDataFileInfos.Add(messageInfoFile);
                                                messageInfoFilesLists.MessageClassList.AllDataFileCount++;
                                                AllMessageClassification.AllDataFileInfos.Add(messageInfoFile);
                                           
                                                // Only the first account, at index 0, feeds the
                                                // displayed collections. Sessions of later accounts
                                                // are reachable only through MessageListFiles and
                                                // AllMessageClassification.
                                                if (i < 1)
                                                {
                                                    if (isDeleteFile)
                                                    {
                                                        messageInfoFile.IsDeleteData = true;
                                                        MessageClassification.DeletedDataFileInfos.Add(messageInfoFile);
                                                        MessageClassification.DeletedDataFileCount++;
                                                    }
                                                    else
                                                    {
                                                        messageInfoFile.IsDeleteData = false;
                                                        MessageClassification.ExistDataFileInfos.Add(messageInfoFile);
                                                        MessageClassification.ExistDataFileCount++;
                                                    }
                                                    // MessageCountTotal and MessageSearchCountTotal grow
                                                    // together, by one per shown session, so both end
                                                    // equal to the number of sessions the first account
                                                    // contributed.
                                                    MessageInfoFiles.Add(messageInfoFile);
                                                    MessageClassification.AllDataFileInfos.Add(messageInfoFile);
                                                    MessageClassification.AllDataFileCount++;
                                                    MessageCountTotal++;
                                                    MessageSearchCountTotal++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("chat MessageInfoFiles thumb json is null!!!!!");
                                }
                                reader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("chat MessageInfoFiles===>" + ex.ToString());

                            }
                        }
                    }
                }
                // The per-account list is added even when the file was missing, unreadable or cut
                // short by cancellation.
                MessageListFiles.Add(messageInfoFilesLists);
            }
            // Set once the account loop ends, whether it ran through every account or broke on
            // cancellation.
            isMessageFinish = true;
        }


        /// <summary>
        /// Getting Picture Files
        /// </summary>
        /// <param name="listCurrentData"></param>
 
        private void GetChatPictureFile(List<SaveDevicePathInfo> listCurrentData,CancellationToken cancellationToken)
        {
            // Lists picture files already on this machine; nothing is pulled over adb. Each
            // account's folder is located by a hashed folder name, and every file found two folder
            // levels below image2 becomes a Photos entry.
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                // The folder name is the MD5 of "mm" followed by the account's DeviceUni, as 32
                // lowercase hex characters produced by GetStringMd5.
                string uinStr = GetStringMd5("mm" + listCurrentData[i].DeviceUni);

                string destdevicePath = string.Empty;
                // ToLower makes the manufacturer test case-insensitive. Huawei devices use the
                // data\data layout under the temp ChatData folder, and all others use the
                // apps\...\r layout.
                if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")
                {
                    destdevicePath = Path.Combine(tempInfoPath, @"ChatData\data\data\com.tencent.mm\MicroMsg", uinStr, "image2");
                }
                else
                {
                    destdevicePath = Path.Combine(tempInfoPath, @"ChatData\apps\com.tencent.mm\r\MicroMsg", uinStr, "image2");
                }
                // In Downgrade mode the path chosen above is replaced by one under the backup
                // database folder for the current device's serial, whatever the manufacturer.
                if (SavePathHelper.wechatProgrammeType == Enum.Enum.WechatProgrammeType.Downgrade)
                {
                    destdevicePath =Path.Combine(BackupManager.WeChatBackupDbFolder, _deviceManager.CurrentDevice.Serial,@"apps\com.tencent.mm\r\MicroMsg", uinStr, "image2");
                }
                // An account whose image2 folder is absent is skipped without a log entry.
                if (Directory.Exists(destdevicePath))
                {
                    try
                    {
                        DirectoryInfo chatFolderInfo = new DirectoryInfo(destdevicePath);
                        // Only files two folder levels below image2 are listed. Files lying
                        // directly in image2 or in its first-level folders are not collected.
                        DirectoryInfo[] chatHeadFolder = chatFolderInfo.GetDirectories();
                        foreach (DirectoryInfo chatHeadInfo in chatHeadFolder)
                        {
                            if (cancellationToken.IsCancellationRequested)
                                break;
                            // IsCanClickStop is checked only between top-level folders. The inner
                            // loops check just the token, so a stop still lets the current
                            // top-level folder finish.
                            if (!IsCanClickStop)
                                break;
                            DirectoryInfo[] chatHeadFolderImage = chatHeadInfo.GetDirectories();
                            foreach (DirectoryInfo info in chatHeadFolderImage)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                    break;
                                FileInfo[] imagesFileInfo = info.GetFiles();
                                foreach (FileInfo fileInfo in imagesFileInfo)
                                {
                                    // Contains skips every file whose name includes ".nomedia"
                                    // anywhere, not only files named exactly that.
                                    if (!fileInfo.Name.Contains(".nomedia"))
                                    {
                                        WeChatFileInfo _weChatfileInfo = new WeChatFileInfo();
                                        _weChatfileInfo.TitleParent = "Photos";
                                        _weChatfileInfo.LocalPath = fileInfo.FullName;
                                        _weChatfileInfo.ThumbPath = fileInfo.FullName;
                                        _weChatfileInfo.TitleName = fileInfo.Name;
                                        _weChatfileInfo.DataSize = fileInfo.Length;
                                        // Pictures are never marked deleted and are added only to
                                        // the All list of PictureClassification.
                                        _weChatfileInfo.IsDeleteData = false;

                                        PictureInfoFiles.Add(_weChatfileInfo);
                                        PictureClassification.AllDataFileInfos.Add(_weChatfileInfo);
                                        // The search count is copied from PictureCountTotal after
                                        // every addition, so the two stay equal.
                                        PictureCountTotal++;
                                        PictureSearchCountTotal = PictureCountTotal;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An I/O error during the walk ends this account's listing. Pictures
                        // already added stay, and the next account is tried.
                        logger.Error("GetChatPictureFile Exception===>" + ex.ToString());

                    }
                }
            }
            isPictureFinish = true;
        }

        /// <summary>
        /// Getting Video Files
        /// </summary>
        /// <param name="listCurrentData"></param>

 
        private void GetChatVideoFile(List<SaveDevicePathInfo> listCurrentData,CancellationToken cancellationToken)
        {
            // Pulls each account's video folder from the phone into one shared local Video folder
            // and builds a Videos entry with a generated thumbnail for every file pulled
            // successfully.
            string destimageFilePath = System.IO.Path.Combine(tempInfoPath, @"Video");
            if (!System.IO.Directory.Exists(destimageFilePath))
            {
                System.IO.Directory.CreateDirectory(destimageFilePath);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                string md5 = listCurrentData[i].DeviceMd5;
                // The device folder is found by the account's DeviceMd5 under the WeChat app data
                // path on /sdcard.
                string devicefile = @"/sdcard" + @"/Android/data/com.tencent.mm/" + @"MicroMsg/" + md5 + @"/video";
                AndroidDirectoryInfo directoryInfo = null;
                // The result code matters only when no listing comes back; it is then reported in
                // the else branch.
                int result = (int)_adbService.AdbGetTargetDirectoryInfo(devicefile, false, true, out directoryInfo);

                if (directoryInfo != null && directoryInfo.ChildFiles != null)
                {
                    foreach (var item in directoryInfo.ChildFiles)
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        if (!IsCanClickStop)
                            break;
                        string name = System.IO.Path.GetFileName(item.Name);
                        string nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(item.Name);
                        string extensionName = System.IO.Path.GetExtension(item.Name);
                        string destdeviceFile = System.IO.Path.Combine(destimageFilePath, name);
                        // Files whose extension contains ".jpg" are not pulled, so only the other
                        // files in the folder become videos. A file without an extension passes
                        // this test and is pulled.
                        if (!extensionName.ToLower().Contains(".jpg"))
                        {
                            // The accounts' folders share this local folder, so a name already
                            // given out in this scan gets a numeric suffix, and so does its
                            // thumbnail.
                            for (int n = 0; !pulledFiles.Add(destdeviceFile); n++)
                            {
                                // The suffix is rebuilt from the original name on each round, so
                                // suffixes do not stack: "a.mp4" becomes "a_0.mp4", then
                                // "a_1.mp4", never "a_0_1.mp4". nameWithoutExtension also feeds
                                // the thumbnail name below.
                                nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(name) + "_" + n;
                                destdeviceFile = System.IO.Path.Combine(destimageFilePath, nameWithoutExtension + extensionName);
                            }
                            // The name was reserved in pulledFiles before this pull, so even a
                            // failed pull keeps it from being handed out again in this scan. Each
                            // pull may take up to 180000 ms.
                            int fileResult =
                                (int)_adbService.AdbPullFileWithTimeOut(item.Name, destdeviceFile, 180000);

                            if (fileResult == 0)
                            {
                                // A zero result is not taken on trust: the entry is built only if
                                // the file is actually present locally.
                                if (!System.IO.File.Exists(destdeviceFile))
                                {
                                    logger.Info("GetVideoFilePath Path is Not Found");
                                }
                                else
                                {
                                    // The thumbnail sits next to the video with the same base name
                                    // and a .jpg extension, e.g. "a_0.mp4" gives "a_0.jpg", so
                                    // renamed videos keep matching thumbnails.
                                    string destdevicevideoFile = System.IO.Path.Combine(destimageFilePath, nameWithoutExtension + ".jpg");
                                    WeChatFileInfo _weChatfileInfo = new WeChatFileInfo();
                                    _weChatfileInfo.TitleParent = "Videos";
                                    _weChatfileInfo.LocalPath = destdeviceFile;
                                    _weChatfileInfo.TitleName = destdeviceFile.TSGetFileName();
                                    _weChatfileInfo.IsDeleteData = false;
                                    // Any error code other than Success makes ThumbPath fall back
                                    // to the video file itself.
                                    ErrorCode errorCode = decoderThumb.FFmpegThumbnailerGenerate(destdeviceFile, destdevicevideoFile);
                                    if (errorCode == ErrorCode.Success)
                                    {
                                        _weChatfileInfo.ThumbPath = destdevicevideoFile;
                                    }
                                    else
                                    {
                                        _weChatfileInfo.ThumbPath = destdeviceFile;
                                    }
                                    VideoClassification.AllDataFileInfos.Add(_weChatfileInfo);
                                    VideoInfoFiles.Add(_weChatfileInfo);
                                    VideoCountTotal++;
                                    VideoSearchCountTotal = VideoCountTotal;
                                }
                            }
                            else
                            {
                                // Result 24 sets isDisconnedDevice, but the loop does not stop
                                // here; the following files are still tried.
                                if (fileResult == 24)
                                {
                                    isDisconnedDevice = true;
                                }
                                logger.Info("AdbPullFileWithTimeOut GetVideoFilePath failed===>" + fileResult.ToString());
                                SendGaWhenGetFilesErrorCode(fileResult);
                            }
                        }
                    }
                }
                else
                {
                    // When the folder cannot be listed, the account contributes nothing and its
                    // listing result code is reported.
                    SendGaWhenGetFilesErrorCode(result);
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + result.ToString());
                }
            }
            // Set once the account loop ends, including after cancellation.
            isVideoFinish = true;
        }
        /// <summary>
        /// Getting Audio Files
        /// </summary>
        /// <param name="listCurrentData"></param>
 
        private void GetChatAudioFile(List<SaveDevicePathInfo> listCurrentData,CancellationToken cancellationToken)
        {
            // Pulls each account's voice2 folder from the phone into one shared local Audio
            // folder, with one Audios entry per file that arrives.
            string destaudioFilePath = System.IO.Path.Combine(tempInfoPath, "Audio");
            if (!System.IO.Directory.Exists(destaudioFilePath))
            {
                System.IO.Directory.CreateDirectory(destaudioFilePath);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                string md5 = listCurrentData[i].DeviceMd5;
                string devicefile = @"/sdcard" + @"/Android/data/com.tencent.mm/" + @"MicroMsg/" + md5 + @"/voice2";
                AndroidDirectoryInfo directoryInfo = null;
                int result = (int)_adbService.AdbGetTargetDirectoryInfo(devicefile, false, true, out directoryInfo);

                if (directoryInfo != null && directoryInfo.ChildFiles != null)
                {
                    foreach (AndroidFileInfo item in directoryInfo.ChildFiles)
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        if (!IsCanClickStop)
                            break;
                        string name = System.IO.Path.GetFileName(item.Name);
                        string extensionName = System.IO.Path.GetExtension(item.Name);
                        string destdeviceFile = System.IO.Path.Combine(destaudioFilePath, name);
                        // The accounts' folders share this local folder, so a name already given
                        // out in this scan gets a numeric suffix.
                        for (int n = 0; !pulledFiles.Add(destdeviceFile); n++)
                        {
                            // The suffix goes before the original extension and is rebuilt from
                            // the original name each round: "v.ext" becomes "v_0.ext", then
                            // "v_1.ext".
                            destdeviceFile = System.IO.Path.Combine(destaudioFilePath, System.IO.Path.GetFileNameWithoutExtension(name) + "_" + n + extensionName);
                        }
                        // Pulls may take up to 180000 ms each. The local name was already
                        // reserved, even if this pull fails.
                        int fileResult =
                            (int)_adbService.AdbPullFileWithTimeOut(item.Name, destdeviceFile, 180000);

                        if (fileResult == 0)
                        {
                            if (!System.IO.File.Exists(destdeviceFile))
                            {
                                logger.Info("GetChatAudioFile Path is Not Found");
                            }
                            else
                            {
                                WeChatFileInfo _weChatfileInfo = new WeChatFileInfo();
                                _weChatfileInfo.TitleParent = "Audios";
                                _weChatfileInfo.LocalPath = destdeviceFile;
                                _weChatfileInfo.TitleName = destdeviceFile.TSGetFileName();
                                // The creation time comes from the device listing, not the local
                                // copy. It must be text DateTime.Parse accepts under the current
                                // culture, and the seconds are dropped by the output pattern.
                                _weChatfileInfo.CreateTime = DateTime.Parse(item.Time).ToString("yyyy/MM/dd HH:mm");
                                // The size is the one reported by the device listing, not measured
                                // from the pulled file.
                                _weChatfileInfo.DataSize = item.Size;
                                _weChatfileInfo.ExtensionName = extensionName;
                                _weChatfileInfo.IsDeleteData = false;
                                AudioClassification.AllDataFileInfos.Add(_weChatfileInfo);
                                AudioInfoFiles.Add(_weChatfileInfo);
                                AudioCountTotal++;
                                AudioSearchCountTotal = AudioCountTotal;
                            }
                        }
                        else
                        {
                            // Result 24 sets isDisconnedDevice while the loop continues with the
                            // next file.
                            if (fileResult == 24)
                            {
                                isDisconnedDevice = true;
                            }
                            logger.Info("AdbPullFileWithTimeOut GetChatAudioFile failed===>" + fileResult.ToString());
                            SendGaWhenGetFilesErrorCode(fileResult);
                        }
                    }
                }
                else
                {
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + result.ToString());
                    SendGaWhenGetFilesErrorCode(result);
                }
            }
            isAudioFinish = true;
        }


        /// <summary>
        /// Getting Document Files
        /// </summary>
        /// <param name="listCurrentData"></param>
 
        private void GetChatDocumentFile(List<SaveDevicePathInfo> listCurrentData,CancellationToken cancellationToken)
        {
            // Pulls each account's attachment folder, then the shared Download folder, from the
            // phone into one local Document folder, with one Documents entry per file pulled.
            string destdocFilePath = System.IO.Path.Combine(tempInfoPath, "Document");
            if (!System.IO.Directory.Exists(destdocFilePath))
            {
                System.IO.Directory.CreateDirectory(destdocFilePath);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The loop runs one pass past the last account. That extra pass lists the Download
            // folder once, so with an empty account list only the Download folder is read.
            for (int i = 0; i <= listCurrentData.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                string devicefile = string.Empty;
                // Indexes below Count map to that account's attachment folder; the final index
                // takes the else branch.
                if (i < listCurrentData.Count)
                {
                    string md5 = listCurrentData[i].DeviceMd5;
                    devicefile = @"/sdcard" + @"/Android/data/com.tencent.mm/" + @"MicroMsg/" + md5 + @"/attachment";
                }
                else
                {
                    devicefile = @"/sdcard" + @"/Android/data/com.tencent.mm/" + @"MicroMsg/Download";
                }
                AndroidDirectoryInfo directoryInfo = null;
                int result =
                    (int)_adbService.AdbGetTargetDirectoryInfo(devicefile, false, true,
                        out directoryInfo);

                // Every listing, including the Download pass, is followed by a three-second pause.
                // Two accounts therefore add three passes and nine seconds of waiting.
                System.Threading.Thread.Sleep(3000);
                if (directoryInfo != null && directoryInfo.ChildFiles != null)
                {
                    foreach (AndroidFileInfo item in directoryInfo.ChildFiles)
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        if (!IsCanClickStop)
                            break;
                        string name = System.IO.Path.GetFileName(item.Name);
                        string extensionName = System.IO.Path.GetExtension(item.Name);
                        // Files from all the attachment folders and the Download folder share one
                        // local folder, so a name already given out in this scan gets a numeric
                        // suffix.
                        string destdeviceFile = System.IO.Path.Combine(destdocFilePath, name);
                        // A name already used, by any account or the Download folder, gets a
                        // suffix before its extension: "d.ext" becomes "d_0.ext", then "d_1.ext".
                        for (int n = 0; !pulledFiles.Add(destdeviceFile); n++)
                        {
                            destdeviceFile = System.IO.Path.Combine(destdocFilePath, System.IO.Path.GetFileNameWithoutExtension(name) + "_" + n + extensionName);
                        }
                        // Pulls may take up to 180000 ms each. The name stays reserved even if the
                        // pull fails.
                        int fileResult =
                            (int)_adbService.AdbPullFileWithTimeOut(item.Name, destdeviceFile, 180000);

                        if (fileResult == 0)
                        {
                            
                            if (!System.IO.File.Exists(destdeviceFile))
                            {
                                logger.Info("GetChatDocumentFile Path is Not Found===>");
                            }
                            else
                            {
                                WeChatFileInfo _weChatfileInfo = new WeChatFileInfo();
                                _weChatfileInfo.TitleParent = "Documents";
                                _weChatfileInfo.LocalPath = destdeviceFile;
                                _weChatfileInfo.TitleName = destdeviceFile.TSGetFileName() ;
                                // The creation time is taken from the device listing via
                                // DateTime.Parse under the current culture and formatted to the
                                // minute.
                                _weChatfileInfo.CreateTime = DateTime.Parse(item.Time).ToString("yyyy/MM/dd HH:mm");
                                _weChatfileInfo.DataSize = item.Size;
                                _weChatfileInfo.ExtensionName = extensionName;
                                _weChatfileInfo.IsDeleteData = false;
                                DocumentClassification.AllDataFileInfos.Add(_weChatfileInfo);
                                DocumentCountTotal++;
                                DocumentInfoFiles.Add(_weChatfileInfo);
                                DocumentSearchCountTotal = DocumentCountTotal;
                            }
                        }
                        else
                        {
                            // Result 24 sets isDisconnedDevice while the loop continues with the
                            // next file.
                            if (fileResult == 24)
                            {
                                isDisconnedDevice = true;
                            }
                            logger.Info("GetChatDocumentFile AdbPullFileWithTimeOut failed===>" + fileResult.ToString());
                            SendGaWhenGetFilesErrorCode(fileResult);
                        }
                    }
                }
                else
                {
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + result.ToString());
                    SendGaWhenGetFilesErrorCode(result);
                }
            }
            isDocumentFinish = true;
        }

        /// <summary>
        /// Returns the lowercase hex MD5 of the UTF-8 bytes of the input. GetChatPictureFile uses
        /// it to turn "mm" plus an account's DeviceUni into a folder name.
        /// </summary>
        private static string GetStringMd5(string dataStr)
        {
            string md5Str = "";
            byte[] dataBytes = Encoding.GetEncoding("utf-8").GetBytes(dataStr);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hashBytes = md5.ComputeHash(dataBytes);
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, padding with a zero, so the 16
                // hash bytes always give a 32-character string.
                md5Str += hashBytes[i].ToString("x2");
            }
            return md5Str;
        }

        #endregion
        /// <summary>
        /// 公开的命令，绑定到后退一页
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                // Every read of the property builds a new RelayCommand around the same handler.
                return new RelayCommand(p =>
                {

                    TS.UI.Controls.MessageBoxResult isCloseForm =
                        YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_one")
                                                          , ""
                                                          , _view.GetRDString("btn_back")
                                                          , _view.GetRDString("btn_cancel"),
                                            System.Windows.MessageBoxImage.Question, System.Windows.Application.Current.MainWindow);
                    logger.Info("Click to the home interface res==>" + isCloseForm);
                    // Any answer other than Yes, including closing the dialog, leaves the page and
                    // all running work untouched.
                    if (!(isCloseForm == TS.UI.Controls.MessageBoxResult.Yes))
                    {
                        logger.Info(" TS.UI.Controls.MessageBoxResult Return");
                        return;
                    }
                    // Cancelling the token makes the gather loops stop at their next check. If the
                    // source has already been disposed, the ObjectDisposedException is swallowed
                    // so going back still continues.
                    try
                    {
                        if (analysisDataCts != null)
                        {
                            analysisDataCts.Cancel();
                        }
                    }
                    catch (ObjectDisposedException)
                    {

                    }

                    logger.Info("TS.UI.Controls.MessageBoxResult : Yes");
                   

                    // Stopping adb commands comes after the cancel request and before navigation,
                    // so the pages do not switch while adb commands are still being sent.
                    _adbService.AdbCommandStop();
                    logger.Info("Goto Page ==>WeChatStartView");
                    // The frame is sent back to the WeChat start view through the shared
                    // navigation helper.
                    AppService.VVM.NavigationHelper.BrowseBack("/UltData_Android;component/Functions/WeChatDataRecover/Views/WeChatStartView.xaml", _view.NavigationFrame);
                });
            }
        }
    }
}
