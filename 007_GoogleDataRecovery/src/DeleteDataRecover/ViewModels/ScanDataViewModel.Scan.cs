/*
 * Turns batches of scan results from the connected phone into list entries and drives the
 * follow-up requests that fetch more data. SMS batches arrive as JSON strings: each ordinary
 * conversation group becomes one message entry, while MMS groups only contribute attachment paths,
 * which are then requested from the device in one call before the next SMS batch is asked for,
 * unless the device's status flag says it has finished. Call history is read from a JSON file in
 * the app temp folder, and video-list JSON is queued by GetVideo and later drained in one go by
 * GetInfoVideo for HandleVideo. All handlers check isClickStop and update the shared counters
 * (pullFileCount, totleFilesCount and the per-category totals) that the rest of the view model
 * reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppService.Core;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Parses each JSON batch in order. Processing stops for the whole call at the first batch
        /// that fails to parse, lacks "groups", or is reached after a stop; pullFileCount is bumped
        /// only on the paths that say so below.
        /// </summary>
        private void HandleSms(List<string> result)
        {
            // Only one SMS batch list is handled at a time, so the shared lists, title counter and
            // totals are updated by one caller at a time.
            lock (_lockSms)
            {
                // A null list returns before the try block, so pullFileCount is not incremented
                // for it.
                if (result == null)
                {
                    return;
                }

                try
                {

                    List<string> filePathList = new List<string>();
                    foreach (var smsJson in result)
                    {
                        dynamic jsonObj = JsonConvert.DeserializeObject(smsJson);

                        // This return leaves the whole method, skipping the remaining batches and
                        // the pullFileCount increment at the end, so the count is taken here
                        // instead.
                        if (jsonObj == null)
                        {
                            logger.Warn($"HandleSms jsonObj is null!!!");
                            pullFileCount++;

                            return;
                        }

                        var mmsPathArray = (JToken)jsonObj["groups"];

                        // The status value is kept in _isOverSms, a field, so it survives to later
                        // calls; later it decides whether another SMS batch is requested.
                        var status = (JToken)jsonObj["status"];

                        if (status != null)
                        {
                            _isOverSms = (bool)status;
                        }

                        // A batch without groups ends the call with no pullFileCount increment and
                        // no further request.
                        if (mmsPathArray == null)
                        {
                            logger.Warn($"_isOverSms jsonObj is {_isOverSms}!!!");
                            return;
                        }

                        // Attachment paths are collected per batch and sent to the device in one
                        // request after all groups are read.
                        List<string> mmsPaths = new List<string>();

                        foreach (var item in mmsPathArray)
                        {
                            var child = (JObject)item;

                            // Stopping breaks out of the group loop only; the attachment request
                            // code after the loop still runs, though it checks the flag again.
                            if (isClickStop)
                            {
                                break;
                            }

                            MoreDataFileInfo info = new MoreDataFileInfo();

                            // The counter advances for MMS groups too, which add no entry, so
                            // message titles can skip numbers.
                            messageTitleNumber++;

                            var idType = (string)child["id"];
                            // Every group whose id is not "mms" becomes one conversation entry,
                            // built from its "sms" array.
                            if (idType != "mms")
                            {
                                var messageArray = child["sms"];

                                if (messageArray != null)
                                {
                                    foreach (var message in messageArray)
                                    {
                                        var smsDatail = (JObject)message;

                                        if (info.MessageName == null)
                                        {
                                            info.MessageName = new List<string>();
                                        }

                                        if (info.MessageNumber == null)
                                        {
                                            info.MessageNumber = new List<string>();
                                        }


                                        // Messages of type "3" add no participant; they still get
                                        // a detail row below.
                                        if ((string)smsDatail["type"] != "3")
                                        {
                                            // At least one of address or person is present here.
                                            // If the other is missing, it stays null.
                                            if (!string.IsNullOrEmpty((string)smsDatail["address"]) || !string.IsNullOrEmpty((string)smsDatail["person"]))
                                            {
                                                // Dashes are stripped from both values, so
                                                // "138-0000" and "1380000" count as the same
                                                // participant.
                                                string address = ((string)smsDatail["address"])?.Replace("-", "");
                                                string personId = ((string)smsDatail["person"])?.Replace("-", "");

                                                // A participant is stored by person id if present,
                                                // else by address. A null person id is never in the
                                                // list, so the inner branch then adds the address if
                                                // it is new.
                                                if (!info.MessageName.Contains(personId))
                                                {
                                                    if (string.IsNullOrEmpty(personId))
                                                    {
                                                        if (!info.MessageName.Contains(address))
                                                        {
                                                            info.MessageName.Add(address);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        info.MessageName.Add(personId);
                                                    }

                                                }

                                                // A number is added only while the number list is
                                                // shorter than the name list. Numbers can therefore
                                                // never outnumber names, which keeps index i valid
                                                // in the member loop below, and a repeated
                                                // participant adds nothing.
                                                if (!info.MessageNumber.Contains(address) && info.MessageNumber.Count != info.MessageName.Count)
                                                {
                                                    if (string.IsNullOrEmpty(address))
                                                    {
                                                        if (!info.MessageNumber.Contains(personId))
                                                        {
                                                            info.MessageNumber.Add(personId);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        info.MessageNumber.Add(address);
                                                    }

                                                }

                                            }
                                        }


                                        // Every message, including type "3", gets a detail row
                                        // with time, type and body.
                                        if (info.ChatMessageDetail == null)
                                        {
                                            info.ChatMessageDetail = new List<SelecteMessageDetail>();
                                        }

                                        SelecteMessageDetail sm = new SelecteMessageDetail();

                                        string date = (string)smsDatail["date"];

                                        // A missing date falls back to a fixed epoch string in the
                                        // same yyyy/MM/dd HH:mm:ss shape, so the date parse below
                                        // still succeeds.
                                        if ((string)smsDatail["date"] != null)
                                        {
                                            sm.MessageTime = TimeConvertHelper.TimeStampToDatetimeStrEx((string)smsDatail["date"]);
                                        }
                                        else
                                        {
                                            sm.MessageTime = "1970/01/01 00:00:00";
                                        }



                                        sm.MessageType = (string)smsDatail["type"];

                                        string body = (string)smsDatail["body"];

                                        // Empty or null bodies are stored as read; others lose
                                        // trailing newlines only.
                                        if (string.IsNullOrEmpty(body))
                                        {
                                            sm.MessageContent = (string)smsDatail["body"];
                                        }
                                        else
                                        {
                                            sm.MessageContent = body.TrimEnd('\n');
                                        }


                                        info.ChatMessageDetail.Add(sm);
                                    }

                                    // Builds the member label pair by pair. For example, person
                                    // "12" with address "138-0000" gives "12(1380000)" and "12".
                                    // With no person, the name and number are both "1380000", so
                                    // the label is just "1380000".
                                    if (info.MessageName?.Count > 0 && info.MessageNumber?.Count > 0)
                                    {
                                        string content = string.Empty;
                                        string content2 = string.Empty;
                                        for (int i = 0; i < info.MessageNumber.Count; i++)
                                        {
                                            if (string.IsNullOrEmpty(info.MessageName[i]))
                                            {
                                                content = content + info.MessageNumber[i] + ",";
                                            }
                                            else if (info.MessageName[i] == info.MessageNumber[i])
                                            {
                                                content = content + info.MessageNumber[i] + ",";
                                            }
                                            else
                                            {
                                                content = content + info.MessageName[i] + "(" + info.MessageNumber[i] + ")" + ",";
                                            }

                                            content2 = content2 + info.MessageName[i] + ",";
                                        }

                                        // The trailing comma is cut off; the string is not empty
                                        // here because the number list has at least one entry.
                                        info.MessageMember = content.Substring(0, content.Length - 1);

                                        info.MessageMemberNoNumber = content2.Substring(0, content2.Length - 1);
                                    }
                                    else
                                    {
                                        // With no participant (for example, only type "3" messages
                                        // or an empty "sms" array), the conversation is labelled
                                        // with the localized draft text.
                                        info.MessageMember = _view.GetRDString("scan_data_message_draft");//"草稿";
                                        info.MessageMemberNoNumber = _view.GetRDString("scan_data_message_draft");
                                    }


                                    // More than one distinct participant on both lists marks the
                                    // conversation as a group chat.
                                    if (info.MessageName?.Count > 1 && info.MessageNumber?.Count > 1)
                                    {
                                        info.IsGroupMessage = true;
                                    }

                                    if (info.ChatMessageDetail?.Count > 0)
                                    {
                                        // The last detail in array order supplies the list's date
                                        // and preview text. Its time is reparsed with en-US rules
                                        // and shortened to yyyy/MM/dd, or set to "0000/00/00" when
                                        // parsing fails.
                                        string messageDate = info.ChatMessageDetail[info.ChatMessageDetail.Count - 1].MessageTime;

                                        DateTime preTime = DateTime.Now;
                                        if (DateTime.TryParse(messageDate, CultureInfo.CreateSpecificCulture("en-US"),
                                            DateTimeStyles.None, out preTime))
                                        {
                                            messageDate = preTime.ToString("yyyy/MM/dd");
                                        }
                                        else
                                        {
                                            messageDate = "0000/00/00";
                                        }

                                        info.MessageData = messageDate;

                                        info.MessageLateContent = info.ChatMessageDetail[info.ChatMessageDetail.Count - 1].MessageContent;


                                    }
                                }




                                // Entries are added even when the group has no "sms" array; such
                                // entries keep only their title.
                                info.Title = "Message" + messageTitleNumber.ToString();
                                info.TitleParent = "Messages";


                                // Each entry is counted in the message list, the message category
                                // and the overall totals at once.
                                MessageInfoFiles.Add(info);
                                MessageClassification.AllDataFileInfos.Add(info);
                                MessageCountTotal++;
                                MessageSearchCountTotal++;
                                AllDataCountTotal++;
                            }
                            else
                            {
                                // MMS groups add no list entry; they only gather attachment paths
                                // for the request below.
                                var messageArray = child["sms"];

                                if (messageArray != null)
                                {
                                    foreach (var message in messageArray)
                                    {
                                        var detail = (JObject)message;

                                        var mmsPathArray2 = (JToken)detail["mmsPath"];
                                        if (mmsPathArray2 != null)
                                        {
                                            foreach (var path in mmsPathArray2)
                                            {
                                                var item2 = (JObject)path;
                                                string filePath = (string)item2["content"];


                                                
                                                // Empty content paths are skipped. Each kept path is
                                                // both added to the request list and paired with its
                                                // source "path" in mmsPathKeys, for later lookup
                                                // when files arrive.
                                                if (!string.IsNullOrEmpty(filePath))
                                                {
                                                    mmsPaths.Add(filePath);

                                                    SizeStringPathKey mmsPath = new SizeStringPathKey();

                                                    mmsPath.KeySource = (string)item2["path"];

                                                    mmsPath.KeyPath = filePath;

                                                    mmsPathKeys.Add(mmsPath);

                                                }
                                            }
                                        }


                                    }

                                    logger.Info("have mms message");
                                }

                            }


                        }

                        // The next assignment overwrites this sum whenever attachments exist, so
                        // the expected file total is set to the files already pulled plus this
                        // batch's attachments.
                        totleFilesCount += mmsPaths.Count;

                        // The array is sent as indented JSON text, for example ["a","b"].
                        var mmsPathJson = JsonConvert.SerializeObject(mmsPaths.ToArray(), Formatting.Indented);

                        try
                        {
                            if (mmsPaths.Count > 0)
                            {
                                // A stop at this point returns without requesting attachments and
                                // without the final pullFileCount increment.
                                if (isClickStop)
                                {
                                    return;
                                }

                                totleFilesCount = pullFileCount + mmsPaths.Count;

                                // The JSON array of content paths tells the phone which files
                                // to send.
                                int result3 = ViewModelBase._serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_SMS_ATTACHMENT, mmsPathJson);

                                // The request's return code is logged and passed to
                                // SendGetDeviceDataFailedGa.
                                logger.Info("request sms_attachment result:" + result3.ToString());

                                SendGetDeviceDataFailedGa(result3);
                            }

                            // When the device has marked the SMS data as finished, no further
                            // batch is requested and the method returns, skipping the final
                            // pullFileCount increment.
                            if (_isOverSms)
                            {
                                logger.Warn($"HandleSms status is {_isOverSms}!!!");
                                return;
                            }
                            // Otherwise the next SMS batch is requested, and the loop moves on to
                            // the next JSON string in this list.
                            ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_SMS, 0);

                        }
                        catch (Exception e)
                        {
                            // A failed attachment or next-batch request is logged and the loop
                            // continues with the next batch.
                            logger.Error("GetDeviceDataWithInfoApp Video Excrption,pull File Count:" + pullFileCount.ToString(), e);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any other parse or cast failure ends all remaining batches; it falls through
                    // to the increment below.
                    logger.Error("handle Sms Exception", ex);

                }
                // Reached after all batches run without an early return, or after an exception.
                pullFileCount++;
            }

          
        }

        /// <summary>
        /// 处理Call 
        /// </summary>
        private void HandleCallHistory()
        {
            // Builds one call entry per "calllog" element of call.json and counts the file as
            // pulled whether parsing succeeds or throws.
            logger.Info(" call history call back");

            var jsonFilePath = Path.Combine(TempInfoHelper.AppTempPath, "call.json");
            try
            {
                // A null result means nothing is added, but pullFileCount is still incremented
                // below.
                var jsonContents = ReadFromJsonFile(jsonFilePath);

                if (jsonContents != null)
                {
                    var calllog = jsonContents["calllog"];
                    if (calllog != null)
                    {
                        foreach (var item in calllog)
                        {
                            var detail = (JObject)item;
                            // Stopping keeps the entries already added and still counts the file
                            // as pulled.
                            if (isClickStop)
                            {
                                break;
                            }
                            callTitleNumber++;

                            MoreDataFileInfo info = new MoreDataFileInfo();

                            info.Title = "Call" + callTitleNumber.ToString();

                            info.TitleParent = "CallHistory";

                            // The display name falls back to the phone number, and both fall back
                            // to the localized unknown text when empty.
                            if (string.IsNullOrEmpty((string)detail["name"]))
                            {
                                info.CallName = (string)detail["phone"];
                            }
                            else
                            {
                                info.CallName = (string)detail["name"];
                            }

                            info.CallPhone = (string)detail["phone"];


                            if (string.IsNullOrEmpty(info.CallName))
                            {
                                info.CallName = _view.GetRDString("scan_call_unknow");
                            }

                            if (string.IsNullOrEmpty(info.CallPhone))
                            {
                                info.CallPhone = _view.GetRDString("scan_call_unknow");
                            }


                            // A missing date gets a fixed epoch string, here without seconds,
                            // matching the other branch's shape.
                            if (!string.IsNullOrEmpty((string)detail["date"]))
                            {
                                info.CallData = TimeConvertHelper.TimeStampToDatetimeStr((string)detail["date"]);
                            }
                            else
                            {
                                info.CallData = "1970/01/01 00:00";
                            }


                            // Type "1" and "2" map to two localized labels; every other value,
                            // including a missing one, gets the third label.
                            if ((string)detail["type"] == "1")
                            {
                                info.CallType = _view.GetRDString("scan_call_in_type");
                            }
                            else if ((string)detail["type"] == "2")
                            {
                                info.CallType = _view.GetRDString("scan_call_out_type");
                            }
                            else
                            {
                                info.CallType = _view.GetRDString("scan_call_no_type");
                            }


                            // Any value other than "0" is parsed as whole seconds. A missing or
                            // non-numeric duration makes int.Parse throw, which ends the loop
                            // through the catch below and keeps only the entries added so far.
                            if ((string)detail["duration"] != "0")
                            {
                                int number = int.Parse((string)detail["duration"]);

                                info.CallTime = TimeConvertHelper.NumberToDuration(number);
                            }
                            else
                            {
                                info.CallTime = "00:00:00";
                            }


                            // Each call is counted in its list, its category and the overall
                            // totals together.
                            CallHistoryInfoFiles.Add(info);
                            CallHistoryClassification.AllDataFileInfos.Add(info);

                            CallHistoryCountTotal++;
                            CallHistorySearchCountTotal++;
                            AllDataCountTotal++;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                logger.Error("CallHistory Exception", ex);
            }
            // The call file counts as pulled once per call, even after an exception.
            pullFileCount++;
            
        }


        /// <summary>
        /// Checks one video-list reply and queues it for GetInfoVideo to process, unless a stop was
        /// requested.
        /// </summary>
        private void GetVideo(string json)
        {
            if (isClickStop)
            {
                return;
            }

            dynamic jsonObj = JsonConvert.DeserializeObject(json);

            var mmsPathArray = (JToken)jsonObj["video"];

            var status = (JToken)jsonObj["status"];

            // The reply's status tells whether the device has finished sending the video list.
            bool isOver = (bool)status;

            // A reply with no "video" array while the device is not finished is discarded; after a
            // one-second pause the video list is requested again. With status true, the reply is
            // queued even without the array.
            if (mmsPathArray==null&& isOver==false)
            {
                logger.Warn($"GetVideo jsonObj is null!!!");
                Thread.Sleep(1000);
                this.ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_VIDEO_LIST, 0);
                return;
            }

            // Only the raw JSON is queued; parsing happens when GetInfoVideo passes the batch to
            // HandleVideo.
            _videoInfo.Enqueue(json);
        }


        /// <summary>
        /// Empties the video queue into one list and hands it to HandleVideo in a single call.
        /// </summary>
        private void GetInfoVideo()
        {
            var list = new List<string>();

            // Dequeues until the queue is empty, so replies enqueued while draining are also taken
            // into this batch.
            while (true)
            {
                string data;

                if (!_videoInfo.TryDequeue(out data))
                {
                    break;
                }

                list.Add(data);
            }

            // An empty queue leads to no HandleVideo call at all.
            if (list.Count > 0)
            {
                HandleVideo(list);
            }
        }
       
    }

}
