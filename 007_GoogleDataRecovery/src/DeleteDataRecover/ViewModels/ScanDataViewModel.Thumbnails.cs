/*
 * Turns JSON messages that pair a device path ("src") with a local thumbnail path ("dest") into
 * scan results for photos, videos and contact profile pictures. The photo and video handlers build
 * a MoreDataFileInfo and mark it existing or deleted by the folder in its device path. They copy
 * size (and, for photos, creation time) from the matching entry in a path-key list, add the item
 * to several lists, raise the counters and refresh the count display. The contact handler only
 * records the path pair in contactPathKeys. pullFileCount moves on most outcomes, but the exact
 * set differs per handler.
 */
using AppService;
using AppService.Core;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using log4net;
using Newtonsoft.Json;
using System;
using System.IO;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Does nothing for an empty message. It raises pullFileCount after a null parse, a missing
        /// key, success or an exception, but not when the thumbnail file is absent.
        /// </summary>
        private void HandlePhotoThumbnail(string json)
        {
            // json='{"dest": "/storage/emulated/0/Pictures/._waplus[1]_2017_22:09:22.jpg", "src": "/storage/emulated/0/Pictures/waplus[1]_2017_22:09:22.jpg"}'
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    // DeserializeObject returns a JSON token, and "dynamic" lets the keys below be
                    // read by name; malformed JSON throws and is handled by the catch.
                    dynamic obj = JsonConvert.DeserializeObject(json);
                    if (obj == null)
                    {
                        logger.Warn("Get Picture jsonObj is null!!!");
                        pullFileCount++;
                        return;
                    }
                    // A missing key reads as null, which the check below turns into an early
                    // return.
                    string pathThumba = obj["dest"];
                    string pathDevice = obj["src"];
                    if (pathThumba == null || pathDevice == null)
                    {
                        logger.Warn("Get Picture pathDevice is null!!!");
                        pullFileCount++;
                        return;
                    }
                    else
                    {
                        string shortName = pathDevice.TSGetFileName();
                        if (shortName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (var chr in Path.GetInvalidFileNameChars())
                            {
                                logger.Info("Photo file is have InvalidFileNameChars===>" + shortName);
                                shortName = shortName.Replace(chr.ToString(), "_");
                            }
                        }
                        // Returns without counting or adding anything, so a message whose
                        // thumbnail was never written leaves no entry.
                        if (!File.Exists(pathThumba))
                        {
                            logger.Info("Get Picture File Path Path is Not Found!!!!!!");
                            return;
                        }
                        var pictureInfoFile = new MoreDataFileInfo();
                        pictureInfoFile.LocalPath = pathDevice;
                        pictureInfoFile.TitleParent = "Photos";
                        pictureInfoFile.ThumbPath = pathThumba;
                        pictureInfoFile.IsCacheFile = false;
                        // The match is case-insensitive through ToLower, so
                        // "/storage/emulated/0/DCIM/Camera/a.jpg" is listed as existing and
                        // "/storage/emulated/0/Pictures/x.jpg" as deleted.
                        if (pathDevice.ToLower().Contains("/dcim/"))
                        {
                            pictureInfoFile.IsDeleted = false;
                            pictureClassification.ExistDataFileInfos.Add(pictureInfoFile);
                        }
                        else
                        {
                            pictureInfoFile.IsDeleted = true;
                            pictureClassification.DeletedDataFileInfos.Add(pictureInfoFile);
                        }

                        // Linear search for the first key whose KeyPath equals the device path
                        // exactly. If none matches, Size and CreateTime keep their defaults.
                        foreach (var file in picturePathKeys)
                        {
                            if (file.KeyPath == pathDevice)
                            {
                                // Convert.ToInt64 throws on a KeySize it cannot parse, and control
                                // then goes to the catch below.
                                pictureInfoFile.Size = Convert.ToInt64(file.KeySize);
                                pictureInfoFile.CreateTime = TimeConvertHelper.TimeStampToDatetimeStr(file.KeyTime);
                                break;
                            }
                        }
                        PictureInfoFiles.Add(pictureInfoFile);
                        PictureClassification.AllDataFileInfos.Add(pictureInfoFile);

                        PictureCountTotal++;
                        // The search total is reset to the full count, so each new photo makes
                        // both totals equal.
                        PictureSearchCountTotal = PictureCountTotal;
                        AllDataCountTotal++;
                        pullFileCount++;
                        // Runs after every counter has changed, so the display sees the new
                        // totals.
                        ShowBoxCount();
                    }
                }
                catch (Exception ex)
                {
                    // The counter still advances here, so a message that fails partway is counted
                    // as processed.
                    logger.Error("Add Picture Info Exception===>" + ex.ToString());
                    pullFileCount++;
                }
            }
        }
        /// <summary>
        /// Same flow as the photo handler, but a null parse, a missing key or a missing thumbnail
        /// returns without touching pullFileCount. Only success and exceptions advance it, and only
        /// size is taken from the key list.
        /// </summary>
        private void HandleVideoThumbnail(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic obj = JsonConvert.DeserializeObject(json);
                    if (obj == null)
                    {
                        return;
                    }
                    string pathThumba = obj["dest"];
                    string pathDevice = obj["src"];
                    if (pathThumba == null || pathDevice == null)
                    {
                        return;
                    }
                    else
                    {
                        string shortName = pathDevice.TSGetFileName();
                        // Each invalid character is replaced with "_". For example, "clip:1.mp4"
                        // becomes "clip_1.mp4", because ':' is invalid in Windows file names; the
                        // cleaned name feeds the title below.
                        if (shortName.IndexOfAny(Path.GetInvalidFileNameChars()) > 0)
                        {
                            foreach (var chr in Path.GetInvalidFileNameChars())
                            {
                                logger.Info("Video file is have InvalidFileNameChars===>" + shortName);
                                shortName = shortName.Replace(chr.ToString(), "_");
                            }
                        }
                        if (!File.Exists(pathThumba))
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                            return;
                        }
                        // Called only once the thumbnail file is known to exist, with the
                        // thumbnail and device paths.
                        GetErrorThumbInfo(pathThumba, pathDevice);

                        var vFileInfo = new MoreDataFileInfo();
                        vFileInfo.LocalPath = pathDevice;
                        vFileInfo.ThumbPath = pathThumba;
                        // Percent escapes are decoded before taking the file name. For example,
                        // "a%2Fb.mp4" decodes to "a/b.mp4", and GetFileName then yields "b.mp4".
                        string localPathUncoding = Uri.UnescapeDataString(shortName);
                        vFileInfo.Title = System.IO.Path.GetFileName(localPathUncoding);
                        vFileInfo.TitleParent = "Video";
                        // Videos count as existing under either a "/dcim/" or a "/movies/" folder;
                        // every other path is listed as deleted.
                        if (pathDevice.ToLower().Contains("/dcim/") || pathDevice.ToLower().Contains("/movies/"))
                        {
                            vFileInfo.IsDeleted = false;
                            videoClassification.ExistDataFileInfos.Add(vFileInfo);
                        }
                        else
                        {
                            vFileInfo.IsDeleted = true;
                            videoClassification.DeletedDataFileInfos.Add(vFileInfo);
                        }

                        // Only size is copied for videos; CreateTime is left unset.
                        foreach (var file in videoPathKeys)
                        {
                            if (file.KeyPath == pathDevice)
                            {
                                vFileInfo.Size = Convert.ToInt64(file.KeySize);
                                break;
                            }
                        }
                        VideoInfoFiles.Add(vFileInfo);
                        VideoClassification.AllDataFileInfos.Add(vFileInfo);
                        VideoCountTotal++;
                        VideoSearchCountTotal = VideoCountTotal;
                        AllDataCountTotal++;
                        pullFileCount++;
                        ShowBoxCount();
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
        /// Keeps only contact pictures whose thumbnail file exists. Unlike the photo and video
        /// lookups, KeyPath holds the local thumbnail and KeySource the device path. No counters,
        /// lists or display are updated here.
        /// </summary>
        private void HandleContactProfile(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic obj = JsonConvert.DeserializeObject(json);
                    if (obj == null)
                    {
                        return;
                    }
                    string pathThumba = obj["dest"];
                    string pathDevice = obj["src"];
                    if (pathThumba == null || pathDevice == null)
                    {
                        return;
                    }
                    else
                    {
                        if (!File.Exists(pathThumba))
                        {
                            logger.Info("Get Video File Path Path is Not Found!!!!");
                            return;
                        }
                        var pathKey = new SizeStringPathKey();
                        pathKey.KeyPath = pathThumba;
                        pathKey.KeySource = pathDevice;
                        contactPathKeys.Add(pathKey);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, and pullFileCount is not advanced on any
                    // path in this handler.
                    logger.Error("Add contact photos Info Exception===>" + ex.ToString());
                }
            }
        }
    }
}
