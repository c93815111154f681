/*
 * Turns JSON callbacks from a device data pull into records and counters on this view model.
 * DataInfoChangedHandler picks a handler by an integer type code, and the three JSON handlers here
 * read a "dest" local file path and a "src" device path from the payload and act only when the
 * local file exists. Video thumbnails and message attachments become MoreDataFileInfo records
 * added to lists and totals; contact photos only add path pairs to contactPathKeys. Sizes and
 * source names come from entries already in videoPathKeys and mmsPathKeys, so those must be filled
 * before these callbacks arrive or the values stay unset. Empty video thumbnails are tallied by
 * extension, and ErrorThumbGA later reports those tallies.
 */
#region using

using System;
using System.IO;
using System.Windows;
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.Messenger;
using DataProc;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Utility.LanguageUtility;
using Newtonsoft.Json;
using TS.UI.Core;
using thumbnaildecoder;
using TS.WebP;

#endregion

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {

        #region method

        /// <summary>
        /// Handle video thumbnail
        /// </summary>
        /// <param name="json"></param>
        private void HandleVideoThumbnail(string json)
        {
            // A null or empty payload is ignored, and pullFileCount is not advanced.
            if (!string.IsNullOrEmpty(json))
            {
                //get Thumbnail info
                try
                {
                    // A JSON literal null deserializes to null and returns early. A payload that
                    // is not an object makes the string indexing below throw, which reaches the
                    // catch.
                    dynamic info = JsonConvert.DeserializeObject(json);
                    if (info == null)
                    {
                        return;
                    }
                    string thumbPath = info["dest"];  //Thumbnail path
                    string exterPath = info["src"];  //device path
                    // A missing "dest" or "src" key yields null, so the method returns without
                    // building a record or counting the file.
                    if (thumbPath == null || exterPath == null) return;
                    // The display title is the name part of the device path, not of the local
                    // thumbnail file.
                    string tempFileName = exterPath.TSGetFileName();
                    // Runs only when IndexOfAny finds a character at an index above zero. Every
                    // invalid character then becomes an underscore, so "a:b.mp4" turns into
                    // "a_b.mp4". The log line runs once per character in the invalid set.
                    if (tempFileName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                    {
                        foreach (char c in Path.GetInvalidFileNameChars())
                        {
                            logger.Info("Video file is have InvalidFileNameChars===>" + tempFileName);
                            tempFileName = tempFileName.Replace(c.ToString(), "_");
                        }
                    }
                    // Without the local thumbnail no record is made and pullFileCount does not
                    // change, unlike the exception path.
                    if (File.Exists(thumbPath))
                    {
                        // Empty thumbnails are tallied before the record is built, but the record
                        // is still added with that empty file as ThumbPath.
                        GetErrorThumbInfo(thumbPath, exterPath);
                        MoreDataFileInfo moreDataFileInfo=new MoreDataFileInfo();
                        //get the path
                        moreDataFileInfo.LocalPath = exterPath;
                        moreDataFileInfo.ThumbPath = thumbPath;
                        moreDataFileInfo.Title = tempFileName;
                        moreDataFileInfo.TitleParent = "Video";
                        // The match ignores case. "/sdcard/DCIM/Camera/v.mp4" counts as existing,
                        // while "/sdcard/.hidden/v.mp4" goes to the deleted list.
                        if (exterPath.ToLower().Contains("/dcim/")||exterPath.ToLower().Contains("/movies/"))
                        {
                            moreDataFileInfo.IsDeleted = false;
                            videoClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                        }
                        else
                        {
                            moreDataFileInfo.IsDeleted = true;
                            videoClassification.DeletedDataFileInfos.Add(moreDataFileInfo);
                        }
                        // Locate Path get size
                        foreach (SizeStringPathKey pathKey in videoPathKeys)
                        {
                            if (pathKey.KeyPath == exterPath)
                            {
                                // If this conversion throws, the record is already in the exist or
                                // deleted list but not in the collections and counters below. The
                                // catch still advances pullFileCount.
                                moreDataFileInfo.Size = Convert.ToInt64(pathKey.KeySize);
                                break;
                            }
                        }
                        VideoInfoFiles.Add(moreDataFileInfo);
                        VideoClassification.AllDataFileInfos.Add(moreDataFileInfo);
                        VideoCountTotal++;
                        // The search total is reset to the full video total each time, so it
                        // always matches the video count after a new video.
                        VideoSearchCountTotal = VideoCountTotal;
                        AllDataCountTotal++;
                        pullFileCount++;
                    }
                    else
                    {
                        logger.Info("Get Video File Path Path is Not Found!!!!");
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Add Video Info Exception===>"+ex.ToString());
                    // A failed entry counts toward pullFileCount the same way a success does.
                    pullFileCount++;
                }
            }
        }

        /// <summary>
        /// Handle Contact profile
        /// </summary>
        /// <param name="json"></param>
        private void HandleContactProfile(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    // KeyPath holds the local file and KeySource the device path. This is the
                    // reverse of how mmsPathKeys entries are read in HandleSmsAttachment.
                    SizeStringPathKey key = new SizeStringPathKey();
                    dynamic info = JsonConvert.DeserializeObject(json);
                    if (info == null)
                    {
                        return;
                    }
                    string destPath = info["dest"];  
                    string exterPath = info["src"]; 
                    if (destPath == null || exterPath == null) return;
                    // Only pairs whose local file exists are kept. No counters are touched here.
                    if (File.Exists(destPath))
                    {
                        //get the path
                        key.KeyPath = destPath;
                        key.KeySource = exterPath;
                        contactPathKeys.Add(key);
                    }
                    else
                    {
                        logger.Info("Get Video File Path Path is Not Found!!!!");
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Add contact photos Info Exception===>" + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Handle SMS attachment
        /// </summary>
        /// <param name="json"></param>
        private void HandleSmsAttachment(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic info = JsonConvert.DeserializeObject(json);
                    if (info == null)
                    {
                        return;
                    }
                    string destPath = info["dest"];  
                    string exterPath = info["src"]; 
                    if (destPath == null || exterPath == null) return;
                    if (File.Exists(destPath))
                    {
                        MoreDataFileInfo moreDataFileInfo = new MoreDataFileInfo();
                        moreDataFileInfo.TitleParent = "Messages attachments";
                        // Attachments are always listed as existing, never deleted.
                        moreDataFileInfo.IsDeleted = false;
                        // The size comes from the local copy on disk, not from a path-key entry.
                        FileInfo fileInfo=new FileInfo(destPath);
                        moreDataFileInfo.Size= fileInfo.Length;
                        //get mms path
                        foreach (SizeStringPathKey pathKey in mmsPathKeys)
                        {
                            if (pathKey.KeyPath == exterPath)
                            {
                                moreDataFileInfo.LocalPath = pathKey.KeySource;
                                break;
                            }
                        }
                        string tempExTension = Path.GetExtension(moreDataFileInfo.LocalPath);
                        // Branches are tried in order: contacts, video, photo, audio, then
                        // fallback. Contains is used, not equality, so ".MP4" lowercases to ".mp4"
                        // and lands in Video.
                        if (tempExTension.ToLower().Contains(".vcf"))
                        {
                            moreDataFileInfo.MessageFileType = "Contacts";
                            moreDataFileInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/Contacts@2x.png";
                        }    
                        else if (tempExTension.ToLower().Contains(".avi") || tempExTension.ToLower().Contains(".flv") ||
                            tempExTension.ToLower().Contains(".mkv") || tempExTension.ToLower().Contains(".mov") ||
                            tempExTension.ToLower().Contains(".mp4") || tempExTension.ToLower().Contains(".swf") ||
                            tempExTension.ToLower().Contains(".vob") || tempExTension.ToLower().Contains(".webm") ||
                                tempExTension.ToLower().Contains(".wmv"))
                        {
                            // The thumbnail sits beside the local file. For example,
                            // "C:\tmp\a.mp4" gives "C:\tmp\a_thumb.jpg".
                            moreDataFileInfo.MessageFileType = "Video";
                            //Decode the Video
                            string thumbName = Path.Combine(Path.GetDirectoryName(destPath),
                                Path.GetFileNameWithoutExtension(destPath) + "_thumb.jpg");
                            logger.Info("thumbName pathDest===>"+destPath);
                            logger.Info("folderMessageFileInfo.LocalPath"+moreDataFileInfo.LocalPath);
                            logger.Info("thumbName pathDevice===>"+exterPath);
                            logger.Info("thumbName thumbName===>"+thumbName);
                            // The thumbnail is generated synchronously on this callback. Only
                            // ErrorCode.SUCCESSED uses the generated image.
                            ErrorCode result =  decoderThumb.FFmpegThumbnailerGenerate(destPath, thumbName);
                            if (result == ErrorCode.SUCCESSED)
                            {
                                moreDataFileInfo.ThumbPath = thumbName;
                            }
                            else
                            {
                                logger.Info("thumbName result===>"+result.ToString());
                                // If generation fails, the video file itself is used as the
                                // thumbnail path.
                                moreDataFileInfo.ThumbPath = destPath;
                            }

                        }

                        else if (tempExTension.ToLower().Contains(".bmp") || tempExTension.ToLower().Contains(".gif") ||
                                 tempExTension.ToLower().Contains(".jpeg") ||
                                 tempExTension.ToLower().Contains(".jpg") ||
                                 tempExTension.ToLower().Contains(".jpg2") ||
                                 tempExTension.ToLower().Contains(".png") ||
                                 tempExTension.ToLower().Contains(".psd") ||
                                 tempExTension.ToLower().Contains(".srw") ||
                                 tempExTension.ToLower().Contains(".svg") ||
                                 tempExTension.ToLower().Contains(".svgz") ||
                                 tempExTension.ToLower().Contains(".tif") ||
                                 tempExTension.ToLower().Contains(".tiff") ||
                                 tempExTension.ToLower().Contains(".webp"))
                        {
                            moreDataFileInfo.MessageFileType = "Photo";
                            // Images serve as their own thumbnail.
                            moreDataFileInfo.ThumbPath = destPath;
                        }
                            
                        else if (tempExTension.ToLower().Contains(".aa3") || tempExTension.ToLower().Contains(".aac") || 
                            tempExTension.ToLower().Contains(".ac3") || tempExTension.ToLower().Contains(".ape") || 
                            tempExTension.ToLower().Contains(".dac") || tempExTension.ToLower().Contains(".dts") || 
                            tempExTension.ToLower().Contains(".flac") || tempExTension.ToLower().Contains(".m4a") || 
                            tempExTension.ToLower().Contains(".mp2") || tempExTension.ToLower().Contains(".mp3") || 
                            tempExTension.ToLower().Contains(".mpa") || tempExTension.ToLower().Contains(".amr") || 
                            tempExTension.ToLower().Contains(".midi"))
                        {
                            moreDataFileInfo.MessageFileType = "Audio";
                            // Audio and the fallback type use a packaged icon resource instead of
                            // file content.
                            moreDataFileInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/audio@2x.png";
                        }
                        else
                        {
                            moreDataFileInfo.MessageFileType = "MessageFile";
                            moreDataFileInfo.ThumbPath = "/DeleteDataRecover;component/Themes/Images/Data/MessageFile@2x.png";
                        }
                        // The title must be read before LocalPath is overwritten on the next line.
                        // Reversing the two would title the record with the local file name.
                        moreDataFileInfo.Title = Path.GetFileName(moreDataFileInfo.LocalPath);
                        // From here on, LocalPath points at the local copy rather than the
                        // original attachment name.
                        moreDataFileInfo.LocalPath = destPath;
                        MessageFileInfoFiles.Add(moreDataFileInfo);
                        MessageFileClassification.ExistDataFileInfos.Add(moreDataFileInfo);
                        MessageFileClassification.AllDataFileInfos.Add(moreDataFileInfo);
                        MessageFileCountTotal++;
                        MessageFileSearchCountTotal = MessageFileCountTotal;
                        AllDataCountTotal++;
                        // Only the existing list is filled, matching IsDeleted being false.
                        pullFileCount++;
                    }
                    else
                    {
                        logger.Info("Get Video File Path Path is Not Found!!!!");
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Add Video Info Exception===>" + ex.ToString());
                    pullFileCount++;
                }
            }
        }


        /// <summary>
        /// Hanlder Info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="typeCount"></param>
        /// <param name="json"></param>
        void DataInfoChangedHandler(object sender, int typeCount, string json)
        {
            // typeCount is compared against DataType values cast to int. Codes not listed leave
            // the switch with nothing done.
            switch (typeCount)
            {
                // Most cases call parameterless handlers. The JSON payload is passed on only for
                // the photo thumbnail, video thumbnail, contact photo and attachment cases.
                case (int)DataType.PullAuthorize:
                    HandleAuthorizeStatus();
                    break;
                case (int)DataType.PullContact:
                    HandleContact();
                    break;
                case (int)DataType.PullContactProfilePath:
                    HandleContactProfilePath();
                    break;
                case (int)DataType.PullFile:
                    // A plain file callback only advances the processed-file count.
                    pullFileCount++;
                    break;
                case (int)DataType.PullSms:
                    HandleSms();
                    break;
                case (int)DataType.PullLog:
                    HandleCallHistory();
                    break;
                case (int)DataType.PullVideo:
                    HandleVideo();
                    break;
                case (int)DataType.PullPhoto:
                    HandlePhoto();
                    break;
                //Photo Thumbnail info
                case (int)DataType.PullPhotoThumbnailSearchFinished:
                    // Both photo thumbnail codes route to the same handler with the same payload.
                    HandlePhotoThumbnail(json);
                    break;
                case ((int)DataType.PullPhotoThumbnailFinished):
                    HandlePhotoThumbnail(json);
                    break;
                //Video Thumbnail info
                case ((int)DataType.PullVideoThumbnailFinished):
                    HandleVideoThumbnail(json);
                    break;
                case ((int)DataType.SaveVideoThumbnailFinished):
                    // This code is handled by HandleContactProfile, which records contact photo
                    // paths.
                    HandleContactProfile(json);
                    break;
                case ((int)DataType.SaveSmsMMSGFinished):
                    HandleSmsAttachment(json);
                    break;
                case ((int)DataType.Ok):
                    break;
                // With no body, this label shares the break of the PullTextMessage case below.
                case ((int)DataType.PullImageCacheFinished):

                case ((int)DataType.PullTextMessage):
                    break;
                case ((int)DataType.SaveTextMessage):
                    break;
                case ((int)DataType.SaveMmsExtraFinished):
                    break;
                case ((int)DataType.Error):
                    // Error callbacks are only logged. No counter changes and no handler runs.
                    logger.Warn("Call Back Type Error");
                    break;
            }
        }

        /// <summary>
        /// Get Error message thumbnail info (0k or recognition failure)
        /// </summary>
        /// <param name="thumbPath"></param>
        /// <param name="exterPath"></param>
        private void GetErrorThumbInfo(string thumbPath, string exterPath)
        {
            // The caller has already confirmed the file exists. A length of zero marks a thumbnail
            // that produced no data.
            FileInfo tempFile=new FileInfo(thumbPath.ToString());
            if (tempFile.Length <= 0)
            {
                // The extension comes from the device path and is compared by exact lowercase
                // equality, unlike the Contains checks for attachments. For example, ".MKV"
                // increments mkvTempCount, and unlisted extensions such as ".3gp" are not counted.
                string exName = exterPath.TSGetExtension();  //extension name
                if (exName.ToLower() == ".avi")
                {
                    aviTempCount++;
                }
                else if (exName.ToLower() == ".flv")
                {
                    flvTempCount++;
                }
                else if (exName.ToLower() == ".mkv")
                {
                    mkvTempCount++;
                }
                else if (exName.ToLower() == ".mov")
                {
                    movTempCount++;
                }
                else if (exName.ToLower() == ".mp4")
                {
                    mp4TempCount++;
                }
                    else if (exName.ToLower() == ".swf")
                {
                    swfTempCount++;
                }
                else if (exName.ToLower() == ".vob")
                {
                    vobTempCount++;
                }
                else if (exName.ToLower() == ".webm")
                {
                    webmTempCount++;
                }
                else if (exName.ToLower() == ".wmv")
                {
                    wmvTempCount++;
                }
            }
        }
        /// <summary>
        ///  Error thumbnail
        /// </summary>
        private void ErrorThumbGA()
        {
            // Sends one report per extension with a nonzero tally, with a label of the extension
            // in capitals plus the count, e.g. "AVI/3". The tallies are not reset here, so calling
            // it again resends the same totals.
            if (aviTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "AVI/" + aviTempCount);
            }
            if (flvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "FLV/" + flvTempCount);
            }
            if (mkvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MKV/" + mkvTempCount);
            }
            if (movTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MOV/" + movTempCount);
            }
            if (mp4TempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "MP4/" + mp4TempCount);
            }
            if (swfTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "SWF/" + swfTempCount);
            }
            if (vobTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "VOB/" + vobTempCount);
            }
            if (webmTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "WEBM/" + webmTempCount);
            }
            if (wmvTempCount > 0)
            {
                _gAManager.AsynSendGAReport("FunctionUseDR", "VideoNoThumbnail", "WMV/" + wmvTempCount);
            }
        }
        #endregion
    }
}
