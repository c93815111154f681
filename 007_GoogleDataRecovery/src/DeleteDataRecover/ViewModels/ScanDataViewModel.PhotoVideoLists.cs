/*
 * Turns JSON batches of photo and video paths reported by the connected device into path keys,
 * running totals and follow-up requests. Each batch is a JSON object whose "pic" or "video" array
 * lists items with a path and size (photos also an update time), and whose optional "status" flag
 * marks the list as finished. Photo messages pass through GetPhoto into the _pictureInfo queue,
 * and GetInfoPhoto drains that queue into HandlePhoto; video messages arrive at HandleVideo
 * already gathered in a list. Each handler runs under its own lock, asks the device for thumbnails
 * of the paths it gathered, and then asks for the next list page unless the status flag is true,
 * while isClickStop halts the work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

using AndroidProc;

using DeleteDataRecover.Models;
using DeleteDataRecover.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        private void HandleVideo(List<string> result)
        {
            // Two HandleVideo calls cannot run at once, so their additions to videoPathKeys and
            // totleFilesCount and their follow-up requests never interleave.
            lock (_lockVideo)
            {
                if (result == null)
                {
                    return;
                }

                try
                {
                    // This is set as soon as any non-null result arrives, even one carrying only a
                    // status field. HandlePhoto, by contrast, sets it only after a message with a
                    // "pic" array.
                    callPicVideoBack = true;
                    List<string> tmpList = new List<string>();
                    foreach (string pstFileNames in result)
                    {
                        dynamic jsonObj = JsonConvert.DeserializeObject(pstFileNames);
                        if (jsonObj == null)
                        {
                            logger.Warn("HandleVideo jsonObj is null!!!");
                            // A message that deserializes to null ends the whole call. Paths
                            // already gathered from earlier messages then get no thumbnail request
                            // and no next-page request.
                            return;
                        }

                        JToken fileNameArry = jsonObj["video"];
                        JToken statusArry = jsonObj["status"];
                        if (statusArry != null)
                        {
                            // The flag is overwritten by each message in turn, so the last message
                            // carrying a status decides whether another page is requested.
                            _isOverVideo = (bool)statusArry;
                        }

                        // A message with only a status field adds no paths. The batches still
                        // waiting in result are read as well.
                        if (fileNameArry == null)
                        {
                            logger.Info(string.Format("_isOverVideo status is {0}!!!", _isOverVideo));
                            continue;
                        }
                        int countBefore = tmpList.Count;

                        foreach (JObject fileObj in fileNameArry)
                        {
                            if (isClickStop)
                            {
                                // Stopping mid-batch keeps the paths already added, and they still
                                // count toward totleFilesCount. The isClickStop check further down
                                // then skips the thumbnail request.
                                break;
                            }
                            SizeStringPathKey videoPathKey = new SizeStringPathKey();
                            string fileName = (string)fileObj["path"];
                            tmpList.Add(fileName);
                            videoPathKey.KeyPath = fileName;
                            videoPathKey.KeySize = (string)fileObj["size"];
                            videoPathKeys.Add(videoPathKey);
                        }
                        // tmpList is declared outside this loop, so only the paths added by this
                        // batch are counted.
                        totleFilesCount += tmpList.Count - countBefore;
                    }

                    string filenames = JsonConvert.SerializeObject(tmpList.ToArray(), Newtonsoft.Json.Formatting.Indented);
                    if (tmpList.Count > 0)
                    {
                        if (isClickStop)
                        {
                            return;
                        }
                        // Thumbnails are requested before the status check, so the paths on the
                        // final page still get thumbnails even though no further page is asked
                        // for.
                        int ret = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_VIDEO_THUMBNAIL, filenames);
                        SendGetDeviceDataFailedGa(ret);
                        if (_isOverVideo)
                        {
                            logger.Warn(string.Format("HandleVideo status is {0}!!!", _isOverVideo));
                            return;
                        }
                        // This asks for the next video list page. When a call gathers no paths,
                        // neither this request nor the thumbnail request is sent.
                        ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_VIDEO_LIST, 0);

                    }

                }
                catch (Exception ex)
                {
                    // Errors, including a failed cast of status or path, are written to the
                    // console rather than the logger, and the lock is released on leaving the
                    // block.
                    Console.WriteLine("Handle Video Exception {0}", ex);
                }
            }

        }
        /// <summary>
        /// Filters one raw photo-list message. A reply with neither paths nor a finished status is
        /// dropped, and the list is requested again after a one-second pause; anything else is
        /// queued for GetInfoPhoto.
        /// </summary>
        private void GetPhoto(string json)
        {
            if (isClickStop)
            {
                return;
            }
            dynamic jsonObj = JsonConvert.DeserializeObject(json);
            JToken photoNameArry = jsonObj["pic"];
            JToken statusArry = jsonObj["status"];
            // A missing status field is read as a list that is not yet complete.
            bool over = statusArry != null && (bool)statusArry;
            if (photoNameArry == null&&!over)
            {
                // The pause blocks the calling thread before the retry.
                Thread.Sleep(1000);
                ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_PHOTO_LIST, 0);
                return;
            }
            // The raw string is queued unparsed, and HandlePhoto parses it again.
            _pictureInfo.Enqueue(json);
        }

        /// <summary>
        /// Empties _pictureInfo into one list, so several queued messages are handled in one
        /// HandlePhoto call with a single thumbnail request and at most one next-page request.
        /// </summary>
        private void GetInfoPhoto() {
            List<string> photoList = new List<string>();
            while (true)
            {
                    string data;
                if (!_pictureInfo.TryDequeue(out data)) {
                    break;
                }
                else {
                    photoList.Add(data);
                }
            }
            // With nothing queued, HandlePhoto is not called and no request is sent.
            if (photoList.Count > 0)
            {
                HandlePhoto(photoList);
            }
        }

        /// <summary>
        /// Follows the same flow as HandleVideo, but for photos under _lockPhoto. Each key also
        /// gets KeyTime from the "update" field, callPicVideoBack is set only after a message with
        /// a "pic" array, and errors go to logger.Error.
        /// </summary>
        private void HandlePhoto(List<string> result)
        {
            lock (_lockPhoto)
            {
                if (result == null)
                {
                    return;
                }

                try
                {
                    List<string> tmpList = new List<string>();
                    foreach (string pstFileNames in result)
                    {
                        dynamic jsonObj = JsonConvert.DeserializeObject(pstFileNames);
                        if (jsonObj == null)
                        {
                            logger.Warn("HandlePhoto jsonObj is null!!!");
                            // As with videos, a null message abandons the paths gathered so far in
                            // this call.
                            return;
                        }

                        JToken fileNameArry = jsonObj["pic"];
                        JToken statusArry = jsonObj["status"];
                        if (statusArry != null)
                        {
                            _isOverPhoto = (bool)statusArry;
                        }
                        if (fileNameArry == null)
                        {
                            logger.Warn(string.Format("_isOverPhoto jsonObj is {0}!!!", _isOverPhoto));
                            // A status-only message, such as a final one with status true, adds no
                            // paths, but its flag still counts for the page check below.
                            continue;
                        }
                        int countBefore = tmpList.Count;
                        foreach (JObject fileObj in fileNameArry)
                        {
                            if (isClickStop)
                            {
                                break;
                            }
                            SizeStringPathKey photoPathKey = new SizeStringPathKey();
                            string fileName = (string)fileObj["path"];
                            tmpList.Add(fileName);
                            photoPathKey.KeyPath = fileName;
                            photoPathKey.KeySize = (string)fileObj["size"];
                            photoPathKey.KeyTime = (string)fileObj["update"];
                            picturePathKeys.Add(photoPathKey);
                        }
                        // For example, if a first message adds 3 paths and a second adds 2,
                        // countBefore is 3 for the second, so 5 − 3 = 2 is added and the total
                        // grows by 5 in all.
                        totleFilesCount += tmpList.Count - countBefore;
                        callPicVideoBack = true;
                    }

                    string filenames = JsonConvert.SerializeObject(tmpList.ToArray(), Newtonsoft.Json.Formatting.Indented);
                    if (tmpList.Count > 0)
                    {
                        if (isClickStop)
                        {
                            return;
                        }
                        // Thumbnails for this call's paths are requested before _isOverPhoto
                        // decides whether to ask for another page.
                        int ret = _serverSDK.GetDeviceDataWithInfoApp(_deviceManager.CurrentDevice.Serial, (int)DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_PHOTO_THUMBNAIL, filenames);
                        SendGetDeviceDataFailedGa(ret);
                        if (_isOverPhoto)
                        {
                            logger.Warn(string.Format("HandlePhoto status is {0}!!!", _isOverPhoto));
                            return;
                        }
                        ReSendTSDev(DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_PHOTO_LIST, 0);

                    }
                }
                catch (Exception ex)
                {
                    logger.Error("HandlePhoto", ex);
                }
            }

        }
    }
}
