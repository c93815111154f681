/*
 * Collects recovered chat data for display: messages, photos, videos, audio and documents, plus a
 * back command and a select-all command. Messages are read from a local JSON index for each
 * account, which points to per-session JSON files. Photos are listed from a folder under
 * tempInfoPath. Videos, audio and documents are listed on the device over adb and pulled into
 * subfolders of tempInfoPath. Each scan method walks listCurrentData in order, stops its inner
 * loops once IsCanClickStop turns false, adds entries to shared collections and counters, and sets
 * its own finish flag once its loops end. Failed pulls are logged and passed to
 * SendGaWhenGetFilesErrorCode.
 */
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.VVM;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes;
using UltData_Android.Themes.Controls;
using WeChatDataRecover.Controls;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using static AndroidWeChatDataBackup.Command.AndroidWeChatBackup;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds one MessageInfoFilesList per entry of listCurrentData and appends it to
        /// MessageListFiles, even when the entry's JSON file is missing or fails to parse. Sessions
        /// that hold at least one kept message go into the per-account lists and into
        /// AllMessageClassification. Only the first account's sessions also go into
        /// MessageInfoFiles, MessageClassification and the two message counters.
        /// </summary>
        private void GetMessageFile(List<SaveDevicePathInfo> listCurrentData)
        {
            // The index i matters beyond the loop: the i < 1 test further down ties the visible
            // message list to the first account only.
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                // Created before the file check so every account gets an entry in
                // MessageListFiles, keeping that list's order aligned with listCurrentData.
                MessageInfoFilesList newFilesItemList = new MessageInfoFilesList();
                //查找 Json 文件条目
                string dataJsonPath = listCurrentData[i].WeChatJson + ".json";
                // The index path is WeChatJson with ".json" appended. A missing file leaves the
                // account with an empty MessageInfoFilesList and nothing logged.
                if (File.Exists(dataJsonPath))
                {
                    // FileShare.ReadWrite lets the file be opened while another handle has it open
                    // for writing.
                    using (FileStream fsInfo = new FileStream(dataJsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader srInfo = new StreamReader(fsInfo))
                        {
                            // Any exception in this block abandons the rest of this account's
                            // sessions, including ones not yet read. Sessions already added stay
                            // in the shared collections, and the next account is still processed.
                            try
                            {
                                JsonSerializer dataSerializer = new JsonSerializer();
                                JsonReader dataReader = new JsonTextReader(srInfo);
                                // Deserializing to JObject gives loose access by key. A missing
                                // key reads as null through the string casts below rather than
                                // throwing.
                                JObject dataJObj = dataSerializer.Deserialize<JObject>(dataReader);
                                if (dataJObj != null)
                                {
                                    string users = (string)dataJObj["user_wechat_id"];
                                    // The account line shown in AccountList is the localized
                                    // label, a space, then the ID. A missing user_wechat_id gives
                                    // the label followed by a trailing space.
                                    AccountList.Add(_view.GetRDString("wechat_data_wechat_id") + " " + users);
                                    newFilesItemList.AccountInfoStr = users;
                                    newFilesItemList.AccountInfoTitle = "Messages";
                                    string f_list_file = (string)dataJObj["friend_list_file"];
                                    // A null ChatSessions token skips all session work, so this
                                    // account keeps empty classification lists.
                                    JToken jtoken = dataJObj["ChatSessions"];
                                    if (jtoken != null)
                                    {
                                        // ChatSessions中有效数据开始  
                                        foreach (JToken item1 in jtoken)
                                        {
                                            // The explicit cast throws if a session entry is not a
                                            // JSON object. The outer catch then ends this
                                            // account's processing.
                                            JObject sessionJObj = (JObject)item1;
                                            //一条聊天信息
                                            if (!IsCanClickStop)
                                            {
                                                // The break leaves only this account's session loop.
                                                // The outer loop still moves on to the next account,
                                                // which hits the same check at its first session.
                                                break;
                                            }

                                            // One WeChatFileInfo per session. It is added to the
                                            // collections only if at least one message survives
                                            // the content_type filter below.
                                            WeChatFileInfo chatFileInfo = new WeChatFileInfo();
                                            string chatID = (string)sessionJObj["id"];
                                            chatFileInfo.MessageChatID = chatID;
                                            string chatUserID = (string)sessionJObj["wechat_id"];//单人聊天
                                            string chatUserName = (string)sessionJObj["name"];//单人聊天
                                            // is_group is compared as the string "1" throughout.
                                            // Any other value, including null, is treated as a
                                            // one-to-one chat.
                                            string chatIsGroup = (string)sessionJObj["is_group"];

                                            //header
                                            if (!string.IsNullOrEmpty((string)sessionJObj["head_img_path"]) && File.Exists((string)sessionJObj["head_img_path"]))
                                            {
                                                chatFileInfo.MessageHeadPic = (string)sessionJObj["head_img_path"];
                                            }
                                            else
                                            {
                                                if (chatIsGroup == "1")
                                                {
                                                    chatFileInfo.MessageHeadPic = "/WeChatDataRecover;component/Themes/Backup/more_contacts.png";
                                                }
                                                else
                                                {
                                                    chatFileInfo.MessageHeadPic = "/WeChatDataRecover;component/Themes/Backup/Normal_contact.png";
                                                }
                                            }

                                            // chatMemberStrNo gathers "name(id)," pairs and is
                                            // used only for groups. One-to-one chats build the
                                            // member text directly in the else branch.
                                            string chatMemberStrNo = string.Empty;
                                            string chatMemberStr = string.Empty;

                                            if (chatIsGroup == "1")
                                            {

                                                // chatMemberNumber is never assigned after this
                                                // line. Only chatMemberNoNumber is built in the
                                                // loop.
                                                string chatMemberNoNumber = string.Empty;
                                                string chatMemberNumber = string.Empty;

                                                JToken members = sessionJObj["members"];
                                                if (members != null)
                                                {
                                                    foreach (JToken item2 in members)
                                                    {
                                                        JObject dataJObj3 = (JObject)item2;
                                                        // The lists are created lazily, so a group with an
                                                        // empty or missing members array keeps MessageNumber
                                                        // and MessageName null.
                                                        if (chatFileInfo.MessageNumber == null)
                                                        {
                                                            chatFileInfo.MessageNumber = new List<string>();
                                                        }
                                                        if (chatFileInfo.MessageName == null)
                                                        {
                                                            chatFileInfo.MessageName = new List<string>();
                                                        }
                                                        string memberID = (string)dataJObj3["id"];
                                                        string memberNool = (string)dataJObj3["name"];
                                                        chatFileInfo.MessageNumber.Add(memberID);
                                                        chatFileInfo.MessageName.Add(memberNool);
                                                        //NickName1NickName2
                                                        chatMemberNoNumber += memberNool + ",";
                                                        // For members A with id 1 and B with id 2, the names
                                                        // string becomes "A,B," and this one "A(1),B(2),".
                                                        // Both lose their trailing comma below, giving "A,B"
                                                        // and "A(1),B(2)".
                                                        chatMemberStrNo += memberNool + "(" + memberID + "),";
                                                    }
                                                }
                                                // Both strings are empty only when no members were
                                                // read. The member fields then stay unset, even if
                                                // the group has a name.
                                                if (!string.IsNullOrEmpty(chatMemberStrNo) && !string.IsNullOrEmpty(chatMemberNoNumber))
                                                {
                                                    // A group with no name shows its joined member names
                                                    // instead. A named group shows its name, while
                                                    // MessageMember still lists every member with IDs.
                                                    if (string.IsNullOrEmpty(chatUserName))//群聊
                                                    {
                                                        chatFileInfo.MessageMemberNoNumber = chatMemberNoNumber.Substring(0, chatMemberNoNumber.Length - 1);
                                                    }
                                                    else
                                                    {
                                                        chatFileInfo.MessageMemberNoNumber = chatUserName;
                                                    }
                                                    chatFileInfo.MessageMember = chatMemberStrNo.Substring(0, chatMemberStrNo.Length - 1);
                                                }
                                            }
                                            else
                                            {
                                                // One-to-one chats show the contact name, and
                                                // MessageMember pairs it with the contact's
                                                // wechat_id, e.g. "Ann(id9)".
                                                chatFileInfo.MessageMemberNoNumber = chatUserName;
                                                chatFileInfo.MessageMember = chatUserName + "(" + chatUserID + ")";
                                            }
                                            string msgFilePath = string.Empty;
                                            // Starts as true and is cleared by the first kept
                                            // message not tagged "deleted". The session therefore
                                            // counts as deleted only when every kept message is
                                            // tagged "deleted".
                                            bool isDelete = true;
                                            JArray msgFilePaths = (JArray)sessionJObj["msg_file_list"];
                                            if (msgFilePaths != null)
                                            {
                                                // Each pass overwrites msgFilePath, so only the last
                                                // entry of msg_file_list is read. With a missing or
                                                // empty list the path stays empty, File.Exists
                                                // returns false, and the else branch logs it.
                                                for (int li = 0; li < msgFilePaths.Count; li++)
                                                {
                                                    msgFilePath = msgFilePaths[li].ToString();
                                                }

                                            }
                                            if (File.Exists(msgFilePath))
                                            {
                                                using (FileStream fsJson = new FileStream(msgFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                                {
                                                    using (StreamReader srJson = new StreamReader(fsJson))
                                                    {
                                                        JsonSerializer serializerJson = new JsonSerializer();
                                                        JsonReader mReader = new JsonTextReader(srJson);
                                                        // The session file is read the same way as the index
                                                        // file, with the same FileShare.ReadWrite open.
                                                        JObject dataJson = serializerJson.Deserialize<JObject>(mReader);

                                                        if (dataJson != null)
                                                        {
                                                            // A null content token makes the foreach throw,
                                                            // which is caught by the outer catch and ends this
                                                            // account's processing.
                                                            foreach (JToken item2 in dataJson["content"])
                                                            {
                                                                JObject dataJObj2 = (JObject)item2;
                                                                // Messages whose content_type is "17" or "-1" are
                                                                // left out entirely. They neither reach
                                                                // ChatMessageDetail nor affect isDelete.
                                                                if ((string)dataJObj2["content_type"] != "17" && (string)dataJObj2["content_type"] != "-1")
                                                                {
                                                                    if (chatFileInfo.ChatMessageDetail == null)
                                                                    {

                                                                        chatFileInfo.ChatMessageDetail = new List<SelecteMessageDetail>();
                                                                    }
                                                                    SelecteMessageDetail dataSourceDetail = new SelecteMessageDetail();
                                                                    dataSourceDetail.MessageContentType = (string)dataJObj2["content_type"];
                                                                    // For type "13" text with the custom-link marker,
                                                                    // the result is the text before the first '<' plus
                                                                    // the text after that tag's first '>'. For example
                                                                    // "Hi <_wc_custom_link_ x>there" becomes "Hi there".
                                                                    // Text after any second '<' is dropped.
                                                                    if ((string)dataJObj2["content_type"] == "13" && ((string)dataJObj2["text"]).Contains("<_wc_custom_link_"))
                                                                    {
                                                                        // If the marker text has no '>' after the first '<',
                                                                        // outData2 has one element and the indexing throws.
                                                                        // That ends this account's processing in the outer
                                                                        // catch.
                                                                        string[] outData1 = ((string)dataJObj2["text"]).Split('<');
                                                                        string[] outData2 = outData1[1].Split('>');
                                                                        dataSourceDetail.MessageContentText = outData1[0] + outData2[1];
                                                                    }
                                                                    else if ((string)dataJObj2["content_type"] == "13" && ((string)dataJObj2["text"]).Contains("<a href"))
                                                                    {
                                                                        string val = (string)dataJObj2["text"];
                                                                        string val2 = string.Empty;
                                                                        // Keeps the first '<' segment whole and the text after
                                                                        // '>' of each later one. For example, "See <a
                                                                        // href=u>link</a> now" splits into "See ", "a
                                                                        // href=u>link" and "/a> now", and becomes "See
                                                                        // link now". A last segment with no '>' is left out.
                                                                        string[] outData1 = val.Split('<');
                                                                        for (int j = 0; j < outData1.Length; j++)
                                                                        {
                                                                            if (j > 0 && (j < outData1.Length - 1 || outData1[j].IndexOf('>') >= 0))
                                                                            {
                                                                                string[] outData2 = outData1[j].Split('>');
                                                                                val2 = val2 + outData2[1];
                                                                            }
                                                                        }
                                                                        dataSourceDetail.MessageContentText = outData1[0] + val2;
                                                                    }
                                                                    else
                                                                    {
                                                                        // A null or empty text is stored as read. Any other
                                                                        // text loses its trailing newlines only, so "ok\n\n"
                                                                        // becomes "ok".
                                                                        string val = (string)dataJObj2["text"];
                                                                        if (string.IsNullOrEmpty(val))
                                                                        {
                                                                            dataSourceDetail.MessageContentText = (string)dataJObj2["text"];
                                                                        }
                                                                        else
                                                                        {
                                                                            dataSourceDetail.MessageContentText = val.TrimEnd('\n');
                                                                        }
                                                                    }
                                                                    dataSourceDetail.MessageTime = (string)dataJObj2["data_time"];
                                                                    dataSourceDetail.MessageIsFromMe = (string)dataJObj2["is_from_me"];
                                                                    // MessageIsFromMeBol is true only for the exact
                                                                    // string "1". Null or any other value counts as not
                                                                    // sent by the account owner.
                                                                    if ((string)dataJObj2["is_from_me"] == "1")
                                                                    {
                                                                        dataSourceDetail.MessageIsFromMeBol = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        dataSourceDetail.MessageIsFromMeBol = false;
                                                                    }
                                                                    dataSourceDetail.MessageSendStatus = (string)dataJObj2["send_status"];
                                                                    dataSourceDetail.MessageSendID = (string)dataJObj2["sender_id"];
                                                                    dataSourceDetail.MessageSendName = (string)dataJObj2["sender_name"];
                                                                    // MessageSendNameOne is filled only for one-to-one
                                                                    // chats. Group messages rely on sender_name.
                                                                    if (chatIsGroup != "1")
                                                                    {
                                                                        //单聊
                                                                        dataSourceDetail.MessageSendNameOne = chatUserName;
                                                                    }

                                                                    dataSourceDetail.MessageImagePath = (string)dataJObj2["thumbImgPath"];
                                                                    dataSourceDetail.MessageImageHighPath = (string)dataJObj2["hdthumbImgPath"];
                                                                    dataSourceDetail.MessageSourceImagePath = (string)dataJObj2["bigImgPath"];
                                                                    dataSourceDetail.MessageDuration = (string)dataJObj2["duration"];
                                                                    dataSourceDetail.MessageVoicePath = (string)dataJObj2["voice_path"];

                                                                    dataSourceDetail.MessageContactsName = (string)dataJObj2["contact_name"];
                                                                    dataSourceDetail.MessageContactsUrl = (string)dataJObj2["headimg_url"];

                                                                    dataSourceDetail.MessageContactsWid = (string)dataJObj2["wxid"];
                                                                    dataSourceDetail.MessageVideoPath = (string)dataJObj2["video_path"];

                                                                    // The VideoThumb folder is checked, and created if
                                                                    // missing, once per kept message, whether or not the
                                                                    // message has a thumbnail.
                                                                    string destVideoThumbFileName = Path.Combine(tempInfoPath, "VideoThumb");
                                                                    if (!Directory.Exists(destVideoThumbFileName))
                                                                    {
                                                                        Directory.CreateDirectory(destVideoThumbFileName);
                                                                    }
                                                                    if (!string.IsNullOrEmpty((string)dataJObj2["video_thumb_path"]))
                                                                    {
                                                                        string voiceThumbName = Path.GetFileName((string)dataJObj2["video_thumb_path"]);
                                                                        string voicepThumbNme = Path.Combine(destVideoThumbFileName, voiceThumbName);
                                                                        // The thumbnail is pulled from the device with a
                                                                        // 60000 ms timeout. The local name keeps only the
                                                                        // file name, so two thumbnails with the same name
                                                                        // overwrite each other in VideoThumb.
                                                                        int voicepThumbpullResult = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut((string)dataJObj2["video_thumb_path"], voicepThumbNme, 60000);
                                                                        if (voicepThumbpullResult != (int)FilePullState.Success)
                                                                        {
                                                                            logger.Info("Pull video_thumb_path Failed result===>" + voicepThumbpullResult);
                                                                            SendGaWhenGetFilesErrorCode(voicepThumbpullResult);
                                                                        }

                                                                        // The local path is assigned even when the pull
                                                                        // failed, so MessageVideoThumbPath can name a file
                                                                        // that does not exist.
                                                                        dataSourceDetail.MessageVideoThumbPath = voicepThumbNme;

                                                                    }
                                                                    dataSourceDetail.MessagePublicUrl = (string)dataJObj2["thumb_url"];
                                                                    dataSourceDetail.MessagePublicName = (string)dataJObj2["source_name"];

                                                                    dataSourceDetail.MessageExpressionUrl = (string)dataJObj2["url"];


                                                                    // location_info is preferred for display. When it is
                                                                    // null or empty, poiname is used, which is also
                                                                    // stored separately as the location name.
                                                                    if (string.IsNullOrEmpty((string)dataJObj2["location_info"]))
                                                                    {
                                                                        dataSourceDetail.MessageLocationInfo = (string)dataJObj2["poiname"];
                                                                    }
                                                                    else
                                                                    {
                                                                        dataSourceDetail.MessageLocationInfo = (string)dataJObj2["location_info"];
                                                                    }
                                                                    dataSourceDetail.MessageLocationName = (string)dataJObj2["poiname"];

                                                                    dataSourceDetail.MessageFileName = (string)dataJObj2["file_name"];
                                                                    // The size is converted through the JToken to long
                                                                    // only when it is non-empty. A value that is not
                                                                    // numeric throws and ends this account's processing.
                                                                    if (!string.IsNullOrEmpty((string)dataJObj2["file_size"]))
                                                                    {
                                                                        dataSourceDetail.MessageFileSize = (long)dataJObj2["file_size"];
                                                                    }
                                                                    dataSourceDetail.MessageFileType = (string)dataJObj2["file_type"];
                                                                    dataSourceDetail.MessageFilePath = (string)dataJObj2["file_path"];
                                                                    dataSourceDetail.MessageChatTitle = (string)dataJObj2["title"];
                                                                    dataSourceDetail.MessageChatSummary = (string)dataJObj2["summary"];

                                                                    dataSourceDetail.MessageCallStatus = (string)dataJObj2["call_status"];
                                                                    dataSourceDetail.MessageEmojiPath = (string)dataJObj2["emoji_thum_path"];
                                                                    dataSourceDetail.MessageMoney = (string)dataJObj2["money"];
                                                                    dataSourceDetail.MessageDeleteStr = (string)dataJObj2["tag"];

                                                                    // Only the exact tag "deleted" marks a message
                                                                    // deleted. Any other tag, or none, marks it kept and
                                                                    // clears the session's isDelete flag.
                                                                    if ((string)dataJObj2["tag"] == "deleted")
                                                                    {
                                                                        dataSourceDetail.MessageDelete = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        dataSourceDetail.MessageDelete = false;
                                                                        isDelete = false;//一条未删除
                                                                    }
                                                                    chatFileInfo.ChatMessageDetail.Add(dataSourceDetail);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            logger.Info("msgFilePath json is null!!!!!");
                                                        }
                                                        // Closing the reader here, inside the using blocks,
                                                        // is harmless because the using disposal also closes
                                                        // the underlying stream.
                                                        mReader.Close();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                logger.Info("msgFilePath json is not exist ===>" + msgFilePath);
                                            }

                                            //最后一条聊天信息
                                            if (chatFileInfo.ChatMessageDetail != null)
                                            {
                                                SelecteMessageDetail msgDetail = chatFileInfo.ChatMessageDetail.LastOrDefault();
                                                // The session's displayed time comes from the last
                                                // message in file order, reformatted to "yyyy/MM/dd
                                                // HH:mm:ss". A missing or unparsable data_time
                                                // throws and ends this account's processing.
                                                chatFileInfo.MessageData = DateTime.Parse(msgDetail.MessageTime).ToString("yyyy/MM/dd HH:mm:ss");
                                                // The preview text is built by GetLastTextInfo from
                                                // that same last message, with the group flag passed
                                                // so it can format group and one-to-one previews
                                                // differently.
                                                chatFileInfo.MessageLateContent = GetLastTextInfo(msgDetail, chatIsGroup);

                                                chatFileInfo.TitleParent = "Messages";
                                                if (isDelete)
                                                {
                                                    // IsDeleteStr holds "a" for deleted sessions and "b"
                                                    // for kept ones.
                                                    chatFileInfo.IsDeleteStr = "a";
                                                    chatFileInfo.IsDeleteData = true;
                                                    // Each session goes into exactly one of the deleted
                                                    // or existing lists, both per account and overall,
                                                    // and always into the All lists. The per-list
                                                    // counters are raised alongside.
                                                    newFilesItemList.MessageClassList.DeletedDataFileInfos.Add(chatFileInfo);
                                                    newFilesItemList.MessageClassList.DeletedDataFileCount++;
                                                    AllMessageClassification.DeletedDataFileInfos.Add(chatFileInfo);
                                                }
                                                else
                                                {
                                                    chatFileInfo.IsDeleteStr = "b";
                                                    chatFileInfo.IsDeleteData = false;
                                                    newFilesItemList.MessageClassList.ExistDataFileInfos.Add(chatFileInfo);
                                                    newFilesItemList.MessageClassList.ExistDataFileCount++;
                                                    AllMessageClassification.ExistDataFileInfos.Add(chatFileInfo);
                                                }
                                                newFilesItemList.MessageClassList.AllDataFileInfos.Add(chatFileInfo);
                                                newFilesItemList.MessageClassList.AllDataFileCount++;
                                                AllMessageClassification.AllDataFileInfos.Add(chatFileInfo);
                                                // Only the first account, i == 0, feeds
                                                // MessageInfoFiles, MessageClassification and the
                                                // two message counters. Later accounts appear only
                                                // in their own MessageInfoFilesList and in
                                                // AllMessageClassification.
                                                if (i < 1)
                                                {
                                                    if (isDelete)
                                                    {
                                                        // IsDeleteData is set again to the same value
                                                        // assigned a few lines above. The branch mainly
                                                        // picks which MessageClassification list and counter
                                                        // to update.
                                                        chatFileInfo.IsDeleteData = true;
                                                        MessageClassification.DeletedDataFileInfos.Add(chatFileInfo);
                                                        MessageClassification.DeletedDataFileCount++;
                                                    }
                                                    else
                                                    {
                                                        chatFileInfo.IsDeleteData = false;
                                                        MessageClassification.ExistDataFileInfos.Add(chatFileInfo);
                                                        MessageClassification.ExistDataFileCount++;
                                                    }
                                                    MessageInfoFiles.Add(chatFileInfo);
                                                    MessageClassification.AllDataFileInfos.Add(chatFileInfo);
                                                    MessageClassification.AllDataFileCount++;
                                                    MessageCountTotal++;
                                                    // The total and search counters rise together here,
                                                    // while the picture, video, audio and document scans
                                                    // copy the total into the search counter instead.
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
                                dataReader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("chat MessageInfoFiles===>" + ex.ToString());
                            }
                        }
                    }

                }

                // The account's entry is added whether it filled, stayed empty or stopped on an
                // exception, so MessageListFiles gets one entry per account.
                MessageListFiles.Add(newFilesItemList);
            }
            // The flag is set only once the account loop ends. An exception outside the inner try,
            // such as one from opening the file, would skip it.
            isMessageFinish = true;
        }

        #region 图片处理
        /// <summary>
        /// Lists photo files already present under tempInfoPath for each account. The folder name
        /// comes from GetStringMd5 of "mm" plus DeviceUni, and the files sit two directory levels
        /// below image2. Nothing is pulled from the device here, and every photo is marked not
        /// deleted.
        /// </summary>
        private void GetChatPictureFile(List<SaveDevicePathInfo> listCurrentData)
        {
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                // GetStringMd5 returns 32 lowercase hex characters, which become a path segment.
                string md5str = GetStringMd5("mm" + listCurrentData[i].DeviceUni);
                string imageFilePath = string.Empty;
                // The local layout depends on the device manufacturer. An exact match, after
                // lower-casing, with the single literal checked here selects the data\data path;
                // every other manufacturer uses the apps\...\r path.
                if (_deviceManager.CurrentDevice.Manufacture.ToLower() == "huawei")
                {
                    imageFilePath = Path.Combine(tempInfoPath, "ChatData\\data\\data\\com.tencent.mm\\MicroMsg",
                    md5str, "image2");
                }
                else
                {
                    imageFilePath = Path.Combine(tempInfoPath, "ChatData\\apps\\com.tencent.mm\\r\\MicroMsg",
                    md5str, "image2");
                }
                // A missing folder skips the account silently, with no log entry.
                if (Directory.Exists(imageFilePath))
                {
                    try
                    {
                        DirectoryInfo dir = new DirectoryInfo(imageFilePath);

                        // The stop flag is checked per first-level folder. Once it turns false,
                        // the break ends this account, and each later account stops before its
                        // first folder.
                        foreach (DirectoryInfo subDir in dir.GetDirectories())
                        {
                            if (!IsCanClickStop)
                            {
                                break;
                            }
                            foreach (DirectoryInfo subdirtory in subDir.GetDirectories())
                            {
                                foreach (FileInfo file in subdirtory.GetFiles())
                                {
                                    //排除其中一个文件到.nomedia名字的文件
                                    if (!file.Name.Contains(".nomedia"))
                                    {
                                        WeChatFileInfo fileInfo = new WeChatFileInfo();
                                        fileInfo.TitleParent = "Photos";
                                        fileInfo.LocalPath = file.FullName;
                                        // The photo is its own thumbnail, so ThumbPath and
                                        // LocalPath are the same file.
                                        fileInfo.ThumbPath = file.FullName;
                                        fileInfo.TitleName = file.Name;
                                        fileInfo.DataSize = file.Length;
                                        fileInfo.IsDeleteData = false;

                                        PictureInfoFiles.Add(fileInfo);
                                        PictureClassification.AllDataFileInfos.Add(fileInfo);

                                        PictureCountTotal++;
                                        // The search counter is kept equal to the running total.
                                        PictureSearchCountTotal = PictureCountTotal;
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while walking folders ends this account's photo listing.
                        // Photos already added stay, and the next account is still scanned.
                        logger.Error("GetChatPictureFile Exception===>" + e.ToString());
                    }
                }

            }
            isPictureFinish = true;
        }
        #endregion

        #region 视频处理
        /// <summary>
        /// Lists each account's video folder on the device, pulls every non-jpg file into the local
        /// Video folder with a 180000 ms timeout, and makes a jpg thumbnail beside each pulled
        /// video. Pulled videos go into VideoInfoFiles and VideoClassification and raise the video
        /// counters.
        /// </summary>
        private void GetChatVideoFile(List<SaveDevicePathInfo> listCurrentData)
        {
            //创建临时存储文件夹
            string destVideoFileName = Path.Combine(tempInfoPath, "Video");
            if (!Directory.Exists(destVideoFileName))
            {
                Directory.CreateDirectory(destVideoFileName);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                // This device path uses DeviceMd5 as stored, unlike the photo scan, which hashes
                // DeviceUni itself.
                string md5str = listCurrentData[i].DeviceMd5;
                string voiceFilePath = "/sdcard/Android/data/com.tencent.mm/MicroMsg/" + md5str + "/video";
                AndroidDirectoryInfo ChatVideoFile = null;
                // The call fills ChatVideoFile through the out parameter. Its return code is used
                // only for logging and reporting when no listing comes back.
                int pullResult = (int)ViewModelBase._adbService.AdbGetTargetDirectoryInfo(voiceFilePath, false, true, out ChatVideoFile);
                if (ChatVideoFile != null && ChatVideoFile.ChildFiles != null)
                {
                    foreach (AndroidFileInfo item in ChatVideoFile.ChildFiles)
                    {
                        if (!IsCanClickStop)
                        {
                            break;
                        }
                        string fileNmae = Path.GetFileName(item.Name);
                        string voiceThumbName = Path.GetFileNameWithoutExtension(item.Name);
                        string videoExt = Path.GetExtension(item.Name);
                        string voicepNme = Path.Combine(destVideoFileName, fileNmae);
                        // The Contains test skips any file whose extension includes ".jpg", so
                        // device-side thumbnails are not pulled as videos.
                        if (!videoExt.ToLower().Contains(".jpg"))
                        {
                            // The accounts' folders share this local folder, so a name already
                            // given out in this scan gets a numeric suffix, and so does its
                            // thumbnail.
                            for (int n = 0; !pulledFiles.Add(voicepNme); n++)
                            {
                                voiceThumbName = Path.GetFileNameWithoutExtension(fileNmae) + "_" + n;
                                voicepNme = Path.Combine(destVideoFileName, voiceThumbName + videoExt);
                            }
                            // Pull results are compared as ints against FilePullState. Only
                            // Success leads to a listed video.
                            int voicepullResult = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(item.Name, voicepNme, 180000);
                            if (voicepullResult == (int)FilePullState.Success)
                            {
                                // A successful pull whose local file is still missing is logged
                                // and skipped without a counter change.
                                if (!File.Exists(voicepNme))
                                {
                                    logger.Info("GetVideoFilePath Path is Not Found");
                                    continue;
                                }
                                // The thumbnail takes the video's base name, including any numeric
                                // suffix, so "a_0.mp4" gets "a_0.jpg" in the same folder.
                                string voiceThumbExtName = Path.Combine(destVideoFileName, voiceThumbName + ".jpg");
                                WeChatFileInfo info = new WeChatFileInfo();
                                info.TitleParent = "Videos";
                                info.LocalPath = voicepNme;
                                info.TitleName = PathExtension.TSGetFileName(voicepNme);
                                info.IsDeleteData = false;
                                // decoderThumb writes the thumbnail from the pulled video. Only
                                // ErrorCode.OK counts as success.
                                thumbnaildecoder.ErrorCode generateResult = decoderThumb.FFmpegThumbnailerGenerate(voicepNme, voiceThumbExtName);
                                if (generateResult == thumbnaildecoder.ErrorCode.OK)
                                {
                                    info.ThumbPath = voiceThumbExtName;
                                }
                                else
                                {
                                    // When no thumbnail could be made, ThumbPath falls back to the
                                    // video file itself.
                                    info.ThumbPath = voicepNme;
                                }

                                VideoClassification.AllDataFileInfos.Add(info);

                                VideoInfoFiles.Add(info);
                                VideoCountTotal++;
                                VideoSearchCountTotal = VideoCountTotal;

                            }
                            else
                            {
                                // A disconnect sets isDisconnedDevice but does not stop the loop,
                                // so the remaining files are still tried.
                                if (voicepullResult == (int)FilePullState.DeviceDisconnected)
                                {
                                    isDisconnedDevice = true;
                                }
                                logger.Info("AdbPullFileWithTimeOut GetVideoFilePath failed===>" + voicepullResult);

                                SendGaWhenGetFilesErrorCode(voicepullResult);
                            }
                        }
                    }
                }
                else
                {
                    // When the listing fails or comes back empty of children, the listing return
                    // code is reported and logged and the account is skipped.
                    SendGaWhenGetFilesErrorCode(pullResult);
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + pullResult);
                }
            }
            isVideoFinish = true;
        }
        #endregion

        #region 声音处理
        /// <summary>
        /// Lists each account's voice2 folder on the device and pulls every file into the local
        /// Audio folder with a 180000 ms timeout. Pulled files go into AudioInfoFiles and
        /// AudioClassification, carrying the device file's time, size and extension. No file type
        /// is filtered out.
        /// </summary>
        private void GetChatAudioFile(List<SaveDevicePathInfo> listCurrentData)
        {
            string destVoiceFileName = Path.Combine(tempInfoPath, "Audio");
            if (!Directory.Exists(destVoiceFileName))
            {
                Directory.CreateDirectory(destVoiceFileName);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                string md5str = listCurrentData[i].DeviceMd5;
                string voiceFilePath = "/sdcard/Android/data/com.tencent.mm/MicroMsg/" + md5str + "/voice2";
                AndroidDirectoryInfo ChatVideoFile = null;
                // The variable reuses the video name but holds the audio folder listing.
                int pullResult = (int)ViewModelBase._adbService.AdbGetTargetDirectoryInfo(voiceFilePath, false, true, out ChatVideoFile);
                if (ChatVideoFile != null && ChatVideoFile.ChildFiles != null)
                {
                    foreach (AndroidFileInfo item in ChatVideoFile.ChildFiles)
                    {
                        if (!IsCanClickStop)
                        {
                            break;
                        }
                        string voiceName = Path.GetFileName(item.Name);
                        string videoExt = Path.GetExtension(item.Name);
                        // Files from different accounts share this local folder, so a name already
                        // given out in this scan gets a numeric suffix.
                        string voicepNme = Path.Combine(destVoiceFileName, voiceName);
                        for (int n = 0; !pulledFiles.Add(voicepNme); n++)
                        {
                            // For a second "v.amr" the loop tries "v_0.amr", then "v_1.amr" and so
                            // on until HashSet.Add accepts an unused path. Case is ignored in the
                            // comparison.
                            voicepNme = Path.Combine(destVoiceFileName, Path.GetFileNameWithoutExtension(voiceName) + "_" + n + videoExt);
                        }
                        int voicepullResult = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(item.Name, voicepNme, 180000);
                        if (voicepullResult == (int)FilePullState.Success)
                        {
                            if (!File.Exists(voicepNme))
                            {
                                logger.Info("GetChatAudioFile Path is Not Found");
                                continue;
                            }
                            WeChatFileInfo info = new WeChatFileInfo();
                            info.TitleParent = "Audios";
                            info.LocalPath = voicepNme;
                            info.TitleName = PathExtension.TSGetFileName(voicepNme);
                            // The device time is reparsed and shortened to minutes. A value
                            // DateTime.Parse cannot read throws out of this method, since it has
                            // no catch, and isAudioFinish is then not set.
                            info.CreateTime = DateTime.Parse(item.Time).ToString("yyyy/MM/dd HH:mm");
                            // Size comes from the device listing, not from the pulled local file.
                            info.DataSize = item.Size;
                            info.ExtensionName = videoExt;
                            info.IsDeleteData = false;

                            AudioClassification.AllDataFileInfos.Add(info);
                            AudioInfoFiles.Add(info);
                            AudioCountTotal++;
                            AudioSearchCountTotal = AudioCountTotal;
                        }
                        else
                        {
                            // A disconnect sets isDisconnedDevice, then logging and reporting
                            // follow as for any other failed pull.
                            if (voicepullResult == (int)FilePullState.DeviceDisconnected)
                            {
                                isDisconnedDevice = true;
                            }
                            logger.Info("AdbPullFileWithTimeOut GetChatAudioFile failed===>" + voicepullResult);

                            SendGaWhenGetFilesErrorCode(voicepullResult);
                        }
                    }
                }
                else
                {
                    // A null listing or missing children skips the account after logging and
                    // reporting the listing's return code.
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + pullResult);
                    SendGaWhenGetFilesErrorCode(pullResult);
                }
            }
            isAudioFinish = true;
        }

        #endregion

        #region 文档处理
        /// <summary>
        /// Lists each account's attachment folder on the device, then the shared Download folder,
        /// and pulls every file into the local Document folder with a 180000 ms timeout. Pulled
        /// files go into DocumentInfoFiles and DocumentClassification with the device time, size
        /// and extension.
        /// </summary>
        private void GetChatDocumentFile(List<SaveDevicePathInfo> listCurrentData)
        {
            string destVoiceFileName = Path.Combine(tempInfoPath, "Document");
            if (!Directory.Exists(destVoiceFileName))
            {
                Directory.CreateDirectory(destVoiceFileName);
            }
            // Local paths given out in this scan. Files left in the folder by an earlier scan are
            // overwritten as before.
            HashSet<string> pulledFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The <= bound gives one extra pass after the accounts. On that pass i equals Count
            // and the Download folder is read instead of an account folder. With an empty
            // listCurrentData, only the Download folder is read.
            for (int i = 0; i <= listCurrentData.Count; i++)
            {
                string voiceFilePath = String.Empty;
                // The Download folder is not tied to an account, so it is read once, on the last
                // pass.
                if (i >= listCurrentData.Count)
                {
                    voiceFilePath = "/sdcard/Android/data/com.tencent.mm/MicroMsg/Download";
                }
                else
                {
                    string md5str = listCurrentData[i].DeviceMd5;
                    voiceFilePath = "/sdcard/Android/data/com.tencent.mm/MicroMsg/" + md5str + "/attachment";
                }
                AndroidDirectoryInfo ChatVideoFile = null;
                int pullResult = (int)ViewModelBase._adbService.AdbGetTargetDirectoryInfo(voiceFilePath, false, true, out ChatVideoFile);
                if (ChatVideoFile != null && ChatVideoFile.ChildFiles != null)
                {
                    foreach (AndroidFileInfo item in ChatVideoFile.ChildFiles)
                    {
                        // Once the stop flag is false, every later pass, including the Download
                        // pass, breaks before pulling its first file.
                        if (!IsCanClickStop)
                        {
                            break;
                        }
                        string voiceName = Path.GetFileName(item.Name);
                        string videoExt = Path.GetExtension(item.Name);
                        // The attachment folders and the Download folder share this local folder,
                        // so a name already given out in this scan gets a numeric suffix.
                        string voicepNme = Path.Combine(destVoiceFileName, voiceName);
                        for (int n = 0; !pulledFiles.Add(voicepNme); n++)
                        {
                            // Attachments and downloads share one name set, so a Download file
                            // named like an attachment already pulled gets "_0", "_1" and so on
                            // before its extension.
                            voicepNme = Path.Combine(destVoiceFileName, Path.GetFileNameWithoutExtension(voiceName) + "_" + n + videoExt);
                        }
                        int voicepullResult = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(item.Name, voicepNme, 180000);
                        if (voicepullResult == (int)FilePullState.Success)
                        {
                            if (!File.Exists(voicepNme))
                            {
                                logger.Info("GetChatDocumentFile Path is Not Found===>");
                                continue;
                            }
                            WeChatFileInfo info = new WeChatFileInfo();
                            info.TitleParent = "Documents";
                            info.LocalPath = voicepNme;
                            info.TitleName = PathExtension.TSGetFileName(voicepNme);
                            // As with audio, an unreadable device time throws out of the method
                            // and isDocumentFinish stays unset.
                            info.CreateTime = DateTime.Parse(item.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = item.Size;
                            info.ExtensionName = videoExt;
                            info.IsDeleteData = false;

                            DocumentClassification.AllDataFileInfos.Add(info);
                            DocumentInfoFiles.Add(info);
                            DocumentCountTotal++;
                            DocumentSearchCountTotal = DocumentCountTotal;
                        }
                        else
                        {
                            // A disconnected device is flagged here but the remaining files are
                            // still tried.
                            if (voicepullResult == (int)FilePullState.DeviceDisconnected)
                            {
                                isDisconnedDevice = true;
                            }
                            logger.Info("GetChatDocumentFile AdbPullFileWithTimeOut failed===>" + voicepullResult);

                            SendGaWhenGetFilesErrorCode(voicepullResult);
                        }
                    }
                }
                else
                {
                    // Both the account passes and the Download pass report their listing failure
                    // the same way.
                    logger.Info("AdbGetTargetDirectoryInfo ChatVideoFile is Null===>" + pullResult);
                    SendGaWhenGetFilesErrorCode(pullResult);
                }
            }
            isDocumentFinish = true;
        }

        #endregion

        /// <summary>
        /// Hashes the UTF-8 bytes of dataStr with MD5 and returns the 16-byte digest as 32
        /// lowercase hex characters, two per byte via "x2". For example, byte 0x0A becomes "0a".
        /// </summary>
        private static string GetStringMd5(string dataStr)
        {
            string cl = "";
            byte[] ss = Encoding.GetEncoding("utf-8").GetBytes(dataStr);
            MD5CryptoServiceProvider s = new MD5CryptoServiceProvider();
            byte[] b = s.ComputeHash(ss);
            for (int i = 0; i < b.Length; i++)
            {
                // Building by repeated concatenation is adequate for a fixed 16-byte digest.
                cl += b[i].ToString("x2");
            }
            return cl;
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand. The command asks the user to
        /// confirm before leaving the scan results.
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The dialog is owned by the application's main window and its texts come from
                    // the view's localized resources.
                    var result = YesNoMessageDialogCustom.ShowMessage(
                       _view.GetRDString("scan_finish_sure_back_one"), "",
                       _view.GetRDString("btn_back"), _view.GetRDString("btn_cancel"),
                       MessageBoxImage.Question, Application.Current.MainWindow);

                    // Any answer other than Yes, including Cancel or closing the dialog, leaves
                    // the view unchanged.
                    if (result != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                    else
                    {
                        // Running adb commands are stopped before navigating back, so pulls still
                        // in progress are halted first.
                        ViewModelBase._adbService.AdbCommandStop();

                        // Navigation goes back to the start view through the view's
                        // NavigationFrame.
                        NavigationHelper.BrowseBack(@"/WeChatDataRecover;component/Views/WeChatStartView.xaml", _view.NavigationFrame);

                        return;
                    }
                });
            }
        }

        /// <summary>
        /// Sets every category's check state to the command parameter and forwards the same value,
        /// with a per-category key, to DataSelectedCommand. The canExecute delegate ties
        /// availability to IsScaningComplete, so the command stays disabled until scanning is done.
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // An exception from any forwarded call is logged and stops the remaining
                    // categories, so a failure midway leaves earlier categories updated and later
                    // ones not.
                    try
                    {
                        //Contact
                        if (ContactsCountTotal >= 0)
                        {
                            // The parameter is cast to bool?, so it may be true, false or null,
                            // the last standing for a mixed state. Each Tuple pairs that value
                            // with a key that tells DataSelectedCommand which category to update.
                            ContactsCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ContactsSelectedAll"));
                        }
                        //Message
                        if (MessageCountTotal >= 0)
                        {
                            // The guard passes for any count of zero or more, so Messages is
                            // updated even when nothing was found.
                            MessageCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_MessagesSelectedAll"));
                        }
                        // Picture
                        if (PictureCountTotal >= 0)
                        {
                            PictureCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_PictureSelectedAll"));
                        }
                        //Video
                        if (VideoCountTotal >= 0)
                        {
                            VideoCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VideoSelectedAll"));
                        }
                        //Audio
                        if (AudioCountTotal >= 0)
                        {
                            AudioCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_AudioSelectedAll"));
                        }
                        // Documents follow the same pattern as the other five categories, with the
                        // key "data_DocumentSelectedAll".
                        if (DocumentCountTotal >= 0)
                        {
                            DocumentCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_DocumentSelectedAll"));
                        }

                    }
                    catch (Exception ex)
                    {
                        logger.Error("AllDataSelectedCommand Exception===>" + ex.ToString());
                    }

                }, b => IsScaningComplete);
            }
        }
    }
}
