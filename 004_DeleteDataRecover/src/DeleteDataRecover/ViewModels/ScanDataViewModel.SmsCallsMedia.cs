/*
 * Turns the JSON files a device scan leaves in the app temp folder into MoreDataFileInfo entries
 * for messages and call history, and turns the video and photo lists into thumbnail requests sent
 * to the device through _serverSDK. HandleSms, HandleCallHistory, HandleVideo and HandlePhoto each
 * read one file and add to shared collections and counters. The SMS, video and photo handlers also
 * raise totleFilesCount by the number of paths they ask the device for. HandlePhotoThumbnail
 * handles one reply per photo thumbnail and finds that photo's size and time in picturePathKeys by
 * source path, so HandlePhoto must have filled that list first.
 */
using System;
using System.Collections.Generic;
using DeleteDataRecover.Views;
using AppService.Main;
using AppService.Core;
using System.IO;
using System.Windows;
using Commons.Command;
using AppService.Message;
using DeleteDataRecover.Models;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ServerSDK;
using DeleteDataRecover.Helper;
using System.Linq;
using TS.UI.Controls;
using System.Windows.Controls;
using DeleteDataRecover.Views.UserControls;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using Commons.Log;
using com.peldabex.android;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Dynamic;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Reads sms.json, whose "groups" array holds one conversation per element. A group whose
        /// id is not "mms" becomes one MoreDataFileInfo. A group with id "mms" only contributes
        /// attachment paths, and all of those are requested from the device in one command after
        /// the loop. Because the early returns sit inside the try, the finally block still raises
        /// pullFileCount once per call.
        /// </summary>
        private void HandleSms()
        {
            logger.Info("sms call cack info");
            string path = Path.Combine(TempInfoHelper.AppTempPath, "sms.json"); ;
            try
            {
                // A null result or a missing "groups" key ends the method without adding anything
                // or sending any request.
                JObject jsonobject = ReadFromJsonFile(path);
                if (jsonobject == null)
                {
                    return;
                }
                var groupJson = jsonobject["groups"];
                if (groupJson == null)
                {
                    return;
                }
                // Collects attachment paths from every mms group across the whole loop, so the
                // device gets a single request for all of them.
                List<string> mms_ids = new List<string>();
                foreach (JObject groupChild in groupJson)
                {
                    // The stop flag is checked once per group. Groups added so far stay in the
                    // lists, and any attachments already gathered are still requested below.
                    if (isClickStop)
                    {
                        break;
                    }
                    var mfile = new MoreDataFileInfo();

                    // The counter rises for mms groups too. For example, groups [sms, mms, sms]
                    // give titles whose numbers skip the value used by the mms group.
                    messageTitleNumber++;
                    string smsId = (string)groupChild["id"];
                    if (smsId != "mms")
                    {
                        var smsContent = groupChild["sms"];
                        if (smsContent != null)
                        {
                            foreach (JObject item in smsContent)
                            {
                                // The lists are created inside the item loop. If a group has an
                                // empty "sms" array they stay null, and the ?.Count checks below
                                // then treat the group as a draft.
                                if (mfile.MessageName == null)
                                {
                                    mfile.MessageName = new List<string>();
                                }
                                if (mfile.MessageNumber == null)
                                {
                                    mfile.MessageNumber = new List<string>();
                                }
                                // Items of type "3" add nothing to the participant lists, but they
                                // are still added as detail lines further down.
                                if ((string)item["type"] != "3")
                                {
                                    // A new name is added to MessageName. When "person" is empty,
                                    // the number stands in as the name, so address "555-1234" with
                                    // no person adds "5551234" to both lists. A repeat of that
                                    // item adds nothing, because the number is already present in
                                    // each list.
                                    if (!string.IsNullOrEmpty((string)item["address"]) || !string.IsNullOrEmpty((string)item["person"]))
                                    {
                                        string messageNumber = ((string)item["address"] ?? string.Empty).Replace("-", "");
                                        string messageName = ((string)item["person"] ?? string.Empty).Replace("-", "");
                                        if (!mfile.MessageName.Contains(messageName))
                                        {
                                            if (string.IsNullOrEmpty(messageName))
                                            {
                                                if (!mfile.MessageName.Contains(messageNumber))
                                                {
                                                    mfile.MessageName.Add(messageNumber);
                                                }
                                            }
                                            else
                                            {
                                                mfile.MessageName.Add(messageName);
                                            }
                                        }
                                        if (!mfile.MessageNumber.Contains(messageNumber))
                                        {
                                            // The number list only grows while it is shorter than
                                            // the name list. So it never outgrows the name list,
                                            // and the join loop below, which runs over the
                                            // numbers, can index names safely.
                                            if (mfile.MessageNumber.Count != mfile.MessageName.Count)
                                            {
                                                if (string.IsNullOrEmpty(messageNumber))
                                                {
                                                    if (!mfile.MessageNumber.Contains(messageName))
                                                    {
                                                        mfile.MessageNumber.Add(messageName);
                                                    }
                                                }
                                                else
                                                {
                                                    mfile.MessageNumber.Add(messageNumber);
                                                }
                                            }
                                        }
                                    }
                                }
                                if (mfile.ChatMessageDetail == null)
                                {
                                    mfile.ChatMessageDetail = new List<SelecteMessageDetail>();
                                }
                                SelecteMessageDetail selecteMessageDetail = new SelecteMessageDetail();
                                // A missing date is stored as the epoch text, which still parses
                                // when the last message's date is computed below.
                                if ((string)item["date"] != null)
                                {
                                    selecteMessageDetail.MessageTime = TimeConvertHelper.TimeStampToDatetimeStrEx((string)item["date"]);
                                }
                                else
                                {
                                    selecteMessageDetail.MessageTime = "1970/01/01 00:00:00";
                                }
                                selecteMessageDetail.MessageType = (string)item["type"];
                                string sBody = (string)item["body"];
                                // A null or empty body is stored unchanged. Any other body has its
                                // trailing newlines removed.
                                if (string.IsNullOrEmpty(sBody))
                                {
                                    selecteMessageDetail.MessageContent = (string)item["body"];
                                }
                                else
                                {
                                    selecteMessageDetail.MessageContent = sBody.TrimEnd('\n');
                                }

                                mfile.ChatMessageDetail.Add(selecteMessageDetail);
                            }
                            // Builds the member text: "name(number)" for each pair, or just the
                            // number when the name is empty or equals the number. The parts are
                            // comma-joined and the trailing comma is cut off. Example: names
                            // ["Ann","5551234"], numbers ["555","5551234"] give "Ann(555),5551234"
                            // and "Ann,5551234". Count > 0 guarantees at least one comma to cut.
                            if (mfile.MessageName?.Count > 0 && mfile.MessageNumber?.Count > 0)
                            {
                                string userName = string.Empty;
                                string userNameNoNumber = string.Empty;
                                for (int i = 0; i < mfile.MessageNumber.Count; i++)
                                {
                                    if (string.IsNullOrEmpty(mfile.MessageName[i]))
                                    {
                                        userName += mfile.MessageNumber[i] + ",";
                                    }
                                    else if (mfile.MessageName[i] == mfile.MessageNumber[i])
                                    {
                                        userName += mfile.MessageNumber[i] + ",";
                                    }
                                    else
                                    {
                                        userName += mfile.MessageName[i] + "(" + mfile.MessageNumber[i] + "),";
                                    }
                                    userNameNoNumber += mfile.MessageName[i] + ",";
                                }

                                mfile.MessageMember = userName.Substring(0, userName.Length - 1);
                                mfile.MessageMemberNoNumber = userNameNoNumber.Substring(0, userNameNoNumber.Length - 1);

                            }
                            else
                            {
                                // No participant was found, for example the array was empty or
                                // every item was type "3" or had no address or person. The group
                                // is then labelled with the draft resource text.
                                mfile.MessageMember = _view.GetRDString("scan_data_message_draft");
                                mfile.MessageMemberNoNumber = _view.GetRDString("scan_data_message_draft");
                            }
                            // A conversation counts as a group only when both lists hold more than
                            // one entry.
                            if (mfile.MessageName?.Count > 1 && mfile.MessageNumber?.Count > 1)
                            {
                                mfile.IsGroupMessage = true;
                            }
                            // The date and preview come from the last detail in file order. The
                            // time text is parsed with the en-US culture and shortened to
                            // yyyy/MM/dd. Unparseable text becomes "0000/00/00".
                            if (mfile.ChatMessageDetail?.Count > 0)
                            {
                                string tempDataTime = mfile.ChatMessageDetail[mfile.ChatMessageDetail.Count - 1].MessageTime;
                                DateTime d = DateTime.Now;
                                if (DateTime.TryParse(tempDataTime, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out d))
                                {
                                    tempDataTime = d.ToString("yyyy/MM/dd");
                                }
                                else
                                {
                                    tempDataTime = "0000/00/00";
                                }
                                mfile.MessageData = tempDataTime;
                                mfile.MessageLateContent = mfile.ChatMessageDetail[mfile.ChatMessageDetail.Count - 1].MessageContent;
                            }
                        }
                        
                        // This runs even when the group has no "sms" key. In that case the entry
                        // is added without member text, date or preview.
                        mfile.Title = "Message" + messageTitleNumber.ToString();
                        mfile.TitleParent = "Messages";

                        // Each non-mms group raises the message total, the search total and the
                        // overall total by one.
                        MessageInfoFiles.Add(mfile);
                        MessageClassification.AllDataFileInfos.Add(mfile);
                        MessageCountTotal++;
                        MessageSearchCountTotal++;
                        AllDataCountTotal++;
                    }
                    else
                    {
                        var smsContent = groupChild["sms"];
                        if (smsContent != null)
                        {
                            foreach (JObject item in smsContent)
                            {
                                // Each "mmsPath" entry with a non-empty "content" gives a path to
                                // request. A SizeStringPathKey pairs that content (KeyPath) with
                                // the entry's "path" (KeySource).
                                var mmsPath_s = item["mmsPath"];
                                if (mmsPath_s != null)
                                {
                                    foreach (JObject item2 in mmsPath_s)
                                    {
                                        string mmsPath = (string)item2["content"];
                                        if (!string.IsNullOrEmpty(mmsPath))
                                        {
                                            mms_ids.Add(mmsPath);
                                            SizeStringPathKey sizeStringPathKey = new SizeStringPathKey();
                                            sizeStringPathKey.KeySource = (string)item2["path"];
                                            sizeStringPathKey.KeyPath = mmsPath;
                                            mmsPathKeys.Add(sizeStringPathKey);
                                        }
                                    }
                                }
                            }
                            logger.Info("have mms message");
                        }
                    }
                }
                // Grows by every attachment path collected, duplicates included.
                totleFilesCount += mms_ids.Count;
                string mmsIdsJson = JsonConvert.SerializeObject(mms_ids.ToArray(), Formatting.Indented);
                try
                {
                    // The device is asked only when there is at least one path. A failing request
                    // is logged here and does not reach the outer catch.
                    if (mms_ids.Count > 0)
                    {
                        int resultUltraInfoSDK = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)ControllerCommand.COMMAND_REQUEST_MMS_ATTACHMENT, mmsIdsJson);
                        logger.Info("request sms_attachment result:" + resultUltraInfoSDK);
                        SendGetDeviceDataFailedGa(resultUltraInfoSDK);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("GetDeviceDataWithInfoApp Video Excrption,pull File Count:" + pullFileCount.ToString(), ex);
                }
            }
            catch (Exception ex)
            {
                logger.Error("handle Sms Exception", ex);
            }
            finally
            {
                pullFileCount++;
            }
        }

        /// <summary>
        /// Reads call.json and turns each element of its "calllog" array into one call record. The
        /// records are added to the call lists and counters, and pullFileCount is raised once in
        /// finally, even on early return or error.
        /// </summary>
        private void HandleCallHistory()
        {
            logger.Info(" call history call back");
            string path = Path.Combine(TempInfoHelper.AppTempPath, "call.json");
            try
            {
                JObject jsonobject = ReadFromJsonFile(path);
                if (jsonobject == null)
                {
                    return;
                }
                var callLogJson = jsonobject["calllog"];
                if (callLogJson == null)
                {
                    return;
                }
                // An exception in any entry, such as a duration that int.Parse rejects, leaves the
                // loop through the catch below. Entries already added remain.
                foreach (JObject item in callLogJson)
                {
                    if (isClickStop == true)
                    {
                        break;
                    }
                    callTitleNumber++;
                    MoreDataFileInfo mfile = new MoreDataFileInfo();
                    mfile.Title = "Call" + callTitleNumber.ToString();
                    mfile.TitleParent = "CallHistory";
                    // The name falls back to the phone number, and both fall back to the "unknown"
                    // resource text. For example, an empty name with phone "123" gives name "123",
                    // and an entry with no name and no phone gets "unknown" for both.
                    if (string.IsNullOrEmpty((string)item["name"]))
                    {
                        mfile.CallName = (string)item["phone"];
                    }
                    else
                    {
                        mfile.CallName = (string)item["name"];
                    }
                    mfile.CallPhone = (string)item["phone"];
                    if (string.IsNullOrEmpty(mfile.CallName))
                    {
                        mfile.CallName = _view.GetRDString("scan_call_unknow");
                    }
                    if (string.IsNullOrEmpty(mfile.CallPhone))
                    {
                        mfile.CallPhone = _view.GetRDString("scan_call_unknow");
                    }
                    // A missing or empty date is stored as the epoch text.
                    if (!string.IsNullOrEmpty((string)item["date"]))
                    {
                        mfile.CallData = TimeConvertHelper.TimeStampToDatetimeStr((string)item["date"]);
                    }
                    else
                    {
                        mfile.CallData = "1970/01/01 00:00";
                    }
                    // Type "1" and type "2" each map to their own resource string. Any other
                    // value, including a missing type, gets the third string.
                    if ((string)item["type"] == "1")
                    {
                        mfile.CallType = _view.GetRDString("scan_call_in_type");
                    }
                    else if ((string)item["type"] == "2")
                    {
                        mfile.CallType = _view.GetRDString("scan_call_out_type");
                    }
                    else
                    {
                        mfile.CallType = _view.GetRDString("scan_call_no_type");
                    }
                    // A duration of "0" is written directly. Any other value is parsed as whole
                    // seconds and formatted by NumberToDuration.
                    if ((string)item["duration"] != "0")
                    {
                        int duration = int.Parse((string)item["duration"]);
                        mfile.CallTime = TimeConvertHelper.NumberToDuration(duration);
                    }
                    else
                    {
                        mfile.CallTime = "00:00:00";
                    }
                    CallHistoryInfoFiles.Add(mfile);
                    CallHistoryClassification.AllDataFileInfos.Add(mfile);
                    CallHistoryCountTotal++;
                    CallHistorySearchCountTotal++;
                    AllDataCountTotal++;
                }                
            }
            catch (Exception ex)
            {
                logger.Error("CallHistory Exception", ex);
            }
            finally
            {
                pullFileCount++;
            }
        }

        /// <summary>
        /// Reads video.json and records each entry of its "video" array in videoPathKeys with its
        /// path and size. Thumbnails for all those paths are then requested in one device command.
        /// callPicVideoBack is set before the file is read, so it is true even when nothing is
        /// found. A null file gives an empty list and no request. This handler does not change
        /// pullFileCount, and it writes exceptions to the console rather than the logger.
        /// </summary>
        private void HandleVideo()
        {
            string path = Path.Combine(TempInfoHelper.AppTempPath, "video.json");
            logger.Info("video call back");
            callPicVideoBack = true;

            try
            {
                List<string> files = new List<string>();
                JObject jsonobject = ReadFromJsonFile(path);
                if (jsonobject != null)
                {
                    JToken videoJson = jsonobject["video"];
                    if (videoJson == null)
                    {
                        return;
                    }
                    // The stop flag ends collection early. Paths already collected are still
                    // counted and requested.
                    foreach (JObject item in videoJson)
                    {
                        if (isClickStop == true)
                        {
                            break;
                        }
                        SizeStringPathKey videoPathKey = new SizeStringPathKey ();
                        string VideoPath = (string)item["path"];
                        files.Add(VideoPath);
                        videoPathKey.KeyPath = VideoPath;
                        videoPathKey.KeySize = (string)item["size"];
                        videoPathKeys.Add(videoPathKey);
                    }
                    logger.Info("Video count:" + files.Count);
                    totleFilesCount += files.Count;
                }
                string videoPathsJson = JsonConvert.SerializeObject(files.ToArray(), Formatting.Indented);

                if (files.Count > 0)
                {
                    int resultUltraInfoSDK = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)ControllerCommand.COMMAND_REQUEST_VIDEO_THUMBNAIL, videoPathsJson);
                    logger.Info("request video thumbnall result:" + resultUltraInfoSDK);
                    SendGetDeviceDataFailedGa(resultUltraInfoSDK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Handle Video Exception ", ex);
            }
        }
        /// <summary>
        /// Reads photo.json and stores each entry of its "pic" array in picturePathKeys with its
        /// path, size and "update" time, for HandlePhotoThumbnail to look up later. Thumbnails for
        /// all paths are requested in one device command. Unlike the video handler, it does not
        /// check the stop flag, and it sets callPicVideoBack only when the file was read.
        /// </summary>
        private void HandlePhoto()
        {
            string path = Path.Combine(TempInfoHelper.AppTempPath, "photo.json");
            logger.Info("photo call back");
            try
            {
                List<string> files = new List<string>();
                JObject jsonobject = ReadFromJsonFile(path);
                if (jsonobject != null)
                {
                    JToken picJson = jsonobject["pic"];
                    if (picJson == null)
                    {
                        return;
                    }
                    foreach (JObject item in picJson)
                    {
                        SizeStringPathKey piturePathKey = new SizeStringPathKey();
                        string picpath = (string)item["path"];
                        files.Add(picpath);
                        piturePathKey.KeyPath = picpath;
                        piturePathKey.KeySize = (string)item["size"];
                        piturePathKey.KeyTime = (string)item["update"];
                        picturePathKeys.Add(piturePathKey);
                    }
                    totleFilesCount += files.Count;
                    callPicVideoBack = true;
                    logger.Info("Picture thumb count:" + files.Count);
                }
                string picpathsJson = JsonConvert.SerializeObject(files.ToArray(), Formatting.Indented);

                if (files.Count > 0)
                {
                    int resultUltraInfoSDK = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)ControllerCommand.COMMAND_REQUEST_PHOTO_THUMBNAIL, picpathsJson);
                    logger.Info("request  photo thumbnail result:" + resultUltraInfoSDK);
                    SendGetDeviceDataFailedGa(resultUltraInfoSDK);
                }
            }
            catch (Exception ex)
            {
                logger.Error("HandlePhoto", ex);
            }
        }
        /// <summary>
        /// Handles one thumbnail reply, where "src" is the device path and "dest" is the local
        /// thumbnail file. It adds a photo entry only when the dest file exists. A null or empty
        /// argument, or a missing "src" or "dest", returns without touching pullFileCount.
        /// </summary>
        private void HandlePhotoThumbnail(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic p = JsonConvert.DeserializeObject(json);
                    if (p == null)
                    {
                        return;
                    }
                    string destFilePath = (string)p["dest"];
                    string thumb = (string)p["src"];
                    if (destFilePath == null || thumb == null)
                    {
                        return;
                    }
                    string fileName = PathExtension.TSGetFileName(thumb);
                    if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char fileNameChar in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Video file is have InvalidFileNameChars===>" + fileName);
                            fileName = fileName.Replace(fileNameChar.ToString(), "_");

                        }
                    }
                    
                    // A missing thumbnail file is only logged, and pullFileCount is not raised in
                    // that case. It is raised on success and on exception.
                    if (!File.Exists(destFilePath))
                    {
                        logger.Info("Get Picture File Path Path is Not Found!!!!!!");
                    }
                    else
                    {
                        MoreDataFileInfo mfile = new MoreDataFileInfo();

                        mfile.LocalPath = thumb;
                        mfile.TitleParent = "Photos";
                        mfile.ThumbPath = destFilePath;
                        
                        mfile.IsCacheFile = false;
                        // The check is case-insensitive through ToLower.
                        // "/sdcard/DCIM/Camera/a.jpg" goes to the existing list, while
                        // "/sdcard/.thumbnails/a.jpg" is marked deleted.
                        if (!thumb.ToLower().Contains("/dcim/"))
                        {
                                mfile.IsDeleted = true;
                                pictureClassification.DeletedDataFileInfos.Add(mfile);
                        }
                        else
                        {
                                mfile.IsDeleted = false;
                                pictureClassification.ExistDataFileInfos.Add(mfile);
                        }

                        // Linear search for the first key whose path exactly matches the source.
                        // With no match, size and time keep their defaults. A bad size or time
                        // throws into the catch after the entry is already in the deleted or
                        // existing list but before the lists and counters below.
                        foreach (SizeStringPathKey piturePathKey in picturePathKeys)
                        {
                            if (piturePathKey.KeyPath == thumb)
                            {
                                mfile.Size = Convert.ToInt64(piturePathKey.KeySize);
                                mfile.CreateTime = TimeConvertHelper.TimeStampToDatetimeStr(piturePathKey.KeyTime);
                                break;
                            }
                        }

                        PictureInfoFiles.Add(mfile);
                        PictureClassification.AllDataFileInfos.Add(mfile);
                        PictureCountTotal++;
                        // The search total is reset to the running picture total on every added
                        // photo.
                        PictureSearchCountTotal = PictureCountTotal;
                        AllDataCountTotal++;
                        pullFileCount++;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Add Picture Info Exception===>" + ex.ToString());
                    pullFileCount++;
                }
            }
        }
    }
}
