/*
 * Loads the files a device scan listed into per-category lists for display.
 * analysisDataTask_TaskScanDisplay reads CheckDataListHelper.selectedDataList to pick the
 * categories, starts one background task per category whose directory listing is present, and
 * blocks until they end. Each Get...InfoData method pulls every listed file over adb into its own
 * subfolder of tempBigPath. It builds a BusinessDataInfo from the local copy and the device-side
 * time and size, adds it to the category's classification and observable list, and raises the
 * category and overall counters. The loaders stop early once IsCanClickStop is false, and the scan
 * display skips its final pause when analysisDataToken is cancelled.
 */
using AndroidProc;
using AppService.AsyncCore;
using AppService.Core;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using RegisterAndLog.Model;
using ModelMessageBox = AppService.Model.MessageBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using thumbnaildecoder;
using System.Windows;
using AppService;
using TS.UI;
using AppService.Helper;
using AppService.Model;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Raises Elapsed every 1000 ms once started, since System.Timers.Timer takes its interval
        /// in milliseconds.
        /// </summary>
        private System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Holds the loader tasks started by analysisDataTask_TaskScanDisplay so it can wait on
        /// them. Being a field, it keeps its contents between calls.
        /// </summary>
        private List<Task> listTasks = new List<Task>();

        private List<BusinessDataInfo> selectedDataFile = new List<BusinessDataInfo>();

        private List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();

        private int exportedCount = -1;

        private int countStr = 1;

        private int countTrueTime = 300;

        private string scanSearilKey = string.Empty;

        /// <summary>
        /// Root folder for the pulled copies; each loader creates a category subfolder under it
        /// (Stickers, VoiceNotes, Audio, Video, Documents). While it is still an empty string,
        /// Path.Combine yields relative folders such as "Stickers" under the working directory.
        /// </summary>
        private string tempBigPath = string.Empty;

        /// <summary>
        /// One list per category, each created empty.
        /// </summary>
        private List<BusinessDataInfo> WallPaperSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> AnimatedGifsSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> ImagesSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> ProfilePhotosSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> ReplyAttachmentsSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> VideoSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> AudioSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> DocumentsSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> StickersSelectCount = new List<BusinessDataInfo>();

        private List<BusinessDataInfo> VoiceNotesSelectCount = new List<BusinessDataInfo>();

        private bool isCanClickStop = true;

        private string deviceModel = string.Empty;

        private double valueProgress = 1.0;

        /// <summary>
        /// Nullable, so a null state can be stored beside true and false. This and every check and
        /// selected state below start as false.
        /// </summary>
        private bool? wallPaperCheckState = false;

        private bool? wallPaperSelectedState = false;

        private bool? animatedGifsCheckState = false;

        private bool? animatedGifsSelectedState = false;

        private bool? imagesCheckState = false;

        private bool? imagesSelectedState = false;

        private bool? profilePhotosCheckState = false;

        private bool? profilePhotosSelectedState = false;

        private bool? replyAttachmentsCheckState = false;

        private bool? replyAttachmentsSelectedState = false;

        private bool? videoCheckState = false;

        private bool? videoSelectedState = false;

        private bool? audioCheckState = false;

        private bool? audioSelectedState = false;

        private bool? documentCheckState = false;

        private bool? documentSelectedState = false;

        private bool? stickersCheckState = false;

        private bool? stickersSelectedState = false;

        private bool? voiceNotesCheckState = false;

        private bool? voiceNotesSelectedState = false;

        private bool? allDataCheckState = false;

        private string currentComboxType = "all";

        private string searchKeyword = string.Empty;

        private AsyncObservableCollection<BusinessDataInfo> wallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        /// <summary>
        /// Each category's classification starts with its three lists already created and empty, so
        /// an Add on any of them needs no null check.
        /// </summary>
        private DataFileClassification wallPaperClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> videoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification videoClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> audioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification audioClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> documentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification documentClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> animatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification animatedGifsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> imagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification imagesClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> profilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification profilePhotosClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> replyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification replyAttachmentsClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> stickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification stickersClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        private AsyncObservableCollection<BusinessDataInfo> voiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>();

        private DataFileClassification voiceNotesClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };

        /// <summary>
        /// Built the same way as the category classifications, with all three lists empty from the
        /// start.
        /// </summary>
        private DataFileClassification searchClassification = new DataFileClassification()
        {
            DeletedDataFileInfos = new List<BusinessDataInfo>(),
            ExistDataFileInfos = new List<BusinessDataInfo>(),
            AllDataFileInfos = new List<BusinessDataInfo>()
        };
        private bool isFirstLoad = true;
        private string trimKeyWord = string.Empty;
        private string oldTrimKeyWord = string.Empty;
        /// <summary>
        /// Empty; all starting state comes from the field initializers, which run before this body.
        /// </summary>
        public BusinessShowViewModel()
        {
        }

        /// <summary>
        /// Static, so one lock object is shared by every instance of the view model.
        /// </summary>
        private static readonly object _timerLocker = new object();

        /// <summary>
        /// Only logs; it changes no state.
        /// </summary>
        private void analysisDataTask_Cancelled()
        {
            logger.Info("analysisDataTask===>analysisDataTask is Cancelled.");
        }

        /// <summary>
        /// Starts loader tasks with Task.Factory.StartNew, then blocks the calling thread until
        /// they end. Up to ten tasks can start in one call: five for index 0, one for video, two
        /// for index 2, one for documents and one for reply attachments.
        /// </summary>
        private void analysisDataTask_TaskScanDisplay()
        {
            // Index 0 gates five image-type loaders. A loader starts only when its directory
            // object and its ChildFiles are both non-null, so a folder with no listing is skipped
            // rather than throwing.
            if (CheckDataListHelper.selectedDataList[0] == 0)//WallPaper
            {
                if (WallPaperDirectoryInfo != null && WallPaperDirectoryInfo.ChildFiles != null)
                {
                    // The lambda reads WallPaperDirectoryInfo when the task runs, not when it is
                    // queued, so it uses whatever the property holds at that moment.
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetWallPaperInfoData(WallPaperDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
                if (AnimatedGifsDirectoryInfo != null && AnimatedGifsDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetAnimatedGifsInfoData(AnimatedGifsDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
                if (ImagesDirectoryInfo != null && ImagesDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetImagesInfoData(ImagesDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
                if (ProfilePhotosDirectoryInfo != null && ProfilePhotosDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetProfilePhotosInfoData(ProfilePhotosDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
                if (StickersDirectoryInfo != null && StickersDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetStickersInfoData(StickersDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
            }
            // Index 1 gates only the video loader.
            if (CheckDataListHelper.selectedDataList[1] == 0)//Video
            {
                if (VideoDirectoryInfo != null && VideoDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetVideoInfoData(VideoDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
            }
            // Index 2 gates two loaders: voice notes and audio.
            if (CheckDataListHelper.selectedDataList[2] == 0)//Audio
            {
                if (VoiceNotesDirectoryInfo != null && VoiceNotesDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetVoiceNotesInfoData(VoiceNotesDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
                if (AudioDirectoryInfo != null && AudioDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetAudioInfoData(AudioDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
            }
            // Index 3 gates only the document loader.
            if (CheckDataListHelper.selectedDataList[3] == 0)//Document
            {
                if (DocumentDirectoryInfo != null && DocumentDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetDocumentInfoData(DocumentDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
            }
            // Reply attachments load when index 0 or index 1 is 0, so choosing only images or only
            // video still brings them in. When both are 0, this single check still starts just one
            // task.
            if (CheckDataListHelper.selectedDataList[0] == 0 || CheckDataListHelper.selectedDataList[1] == 0)//ReplyAttachments
            {
                if (ReplyAttachmentsDirectoryInfo != null && ReplyAttachmentsDirectoryInfo.ChildFiles != null)
                {
                    Task tempTask = Task.Factory.StartNew(() =>
                    {
                        GetReplyAttachmentsInfoData(ReplyAttachmentsDirectoryInfo);
                    });
                    listTasks.Add(tempTask);
                }
            }

            // With more than four tasks in the list, waits for the first to end, then removes
            // every task that ran to completion; tasks in other states stay. Example: of seven
            // tasks, two are done after WaitAny, so five remain. This does not limit how many run,
            // because all of them were already started.
            if (listTasks.Count > 4)
            {
                Task.WaitAny(listTasks.ToArray());
                listTasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
            }
            // Blocks until every remaining task ends. The loaders catch exceptions inside their
            // own bodies, so those do not normally surface here as an AggregateException.
            Task.WaitAll(listTasks.ToArray());

            // Checked only after all loaders have finished. The loaders watch IsCanClickStop
            // rather than this token, so cancellation does not shorten the wait. On cancel, the
            // one-second pause below is skipped.
            if (analysisDataToken.IsCancellationRequested)
            {
                return;
            }

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Pulls each file listed for stickers into tempBigPath\Stickers and records each copy. A
        /// record is made only when the pull returns 0 and the copy exists on disk. The whole loop
        /// sits inside one try, so an exception ends processing of the rest of the directory and is
        /// only logged. One example is DateTime.Parse rejecting dirOne.Time.
        /// </summary>
        private void GetStickersInfoData(AndroidDirectoryInfo stickersDirectory)
        {
            try
            {
                // Directory.CreateDirectory also creates a missing tempBigPath and does not fail
                // when the folder exists. The Exists test only skips a call that would succeed
                // anyway.
                string tempPath = Path.Combine(tempBigPath, "Stickers");
                if (!Directory.Exists(tempPath)) { Directory.CreateDirectory(tempPath); }
                foreach (AndroidFileInfo dirOne in stickersDirectory.ChildFiles)
                {
                    // Checked before each pull, so a stop takes effect between files. A pull
                    // already running is left to finish or time out.
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    // dirOne.Name is the device-side path, and the copy keeps only its file name.
                    // Two device files with the same name therefore map to the same local path,
                    // and the later pull writes over the earlier copy.
                    string oldName = System.IO.Path.GetFileName(dirOne.Name);
                    string extensionName = System.IO.Path.GetExtension(dirOne.Name);
                    string destFileName = Path.Combine(tempPath, oldName);
                    // Blocking pull with 180000 passed as the timeout. The result is cast to int:
                    // 0 counts as success, and any other value is logged with the device path and
                    // the file is skipped.
                    int resultCode = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(dirOne.Name, destFileName, 180000);
                    if (resultCode == 0)
                    {
                        // A 0 code is not enough by itself; the local copy must exist before a
                        // record is built.
                        if (!System.IO.File.Exists(destFileName))
                        {
                            logger.Info("GetStickersFile Path is Not Found===>");
                        }
                        else
                        {
                            // Rechecked after the slow pull. On a stop, or when IsScaningComplete
                            // is already true, the method returns without recording the pulled
                            // file and without adding it to pullFileCount.
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                return;
                            }
                            // Stickers are displayed from the pulled file itself, so ThumbPath
                            // equals LocalPath. CreateTime is dirOne.Time parsed with
                            // current-culture rules and rewritten as year/month/day and 24-hour
                            // hour:minute, dropping seconds. DataSize is the size the device
                            // reported, not the local file's size.
                            BusinessDataInfo dataFileInfo = new BusinessDataInfo
                            {
                                TitleParent = "Stickers",
                                LocalPath = destFileName,
                                ThumbPath = destFileName,
                                TitleName = PathExtension.TSGetFileName(destFileName),
                                CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = dirOne.Size,
                                ExtensionName = extensionName,
                                IsDeleteData = false
                            };

                            // Added to the classification's full list and to the bound collection.
                            // The deleted and existing lists are not filled here, and every record
                            // these loaders create has IsDeleteData false. Each add resets the
                            // search total to equal the category total.
                            StickersClassification.AllDataFileInfos.Add(dataFileInfo);
                            StickersInfoFiles.Add(dataFileInfo);
                            StickersCountTotal++;
                            StickersSearchCountTotal = StickersCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Info("GetStickersFile AdbPullFileWithTimeOut failed===>" + resultCode.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    // Counts attempted files: failed pulls and missing copies are counted as well.
                    // It therefore follows progress through the listing rather than the number of
                    // files found.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetStickersInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Same pull-and-record flow as the stickers loader, into tempBigPath\VoiceNotes with
        /// TitleParent "Voice Notes". ThumbPath is again the pulled file itself.
        /// </summary>
        private void GetVoiceNotesInfoData(AndroidDirectoryInfo notesDirectory)
        {
            try
            {
                string tempPath = Path.Combine(tempBigPath, "VoiceNotes");
                if (!Directory.Exists(tempPath)) { Directory.CreateDirectory(tempPath); }
                foreach (AndroidFileInfo dirOne in notesDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string oldName = System.IO.Path.GetFileName(dirOne.Name);
                    string extensionName = System.IO.Path.GetExtension(dirOne.Name);
                    string destFileName = Path.Combine(tempPath, oldName);
                    int resultCode = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(dirOne.Name, destFileName, 180000);

                    if (resultCode == 0)
                    {
                        if (!System.IO.File.Exists(destFileName))
                        {
                            logger.Info("GetVoiceNotesFile Path is Not Found===>");
                        }
                        else
                        {
                            // As in every loader, a stop or a completed scan after the pull leaves
                            // the copy on disk but unrecorded.
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                return;
                            }
                            BusinessDataInfo dataFileInfo = new BusinessDataInfo
                            {
                                TitleParent = "Voice Notes",
                                LocalPath = destFileName,
                                ThumbPath = destFileName,
                                TitleName = PathExtension.TSGetFileName(destFileName),
                                CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = dirOne.Size,
                                ExtensionName = extensionName,
                                IsDeleteData = false
                            };

                            VoiceNotesClassification.AllDataFileInfos.Add(dataFileInfo);
                            VoiceNotesInfoFiles.Add(dataFileInfo);
                            VoiceNotesCountTotal++;
                            VoiceNotesSearchCountTotal = VoiceNotesCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Info("GetVoiceNotesFile AdbPullFileWithTimeOut failed===>" + resultCode.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetVoiceNotesInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as the stickers loader, into tempBigPath\Audio. No ThumbPath is set here, so
        /// it keeps the default value BusinessDataInfo gives it.
        /// </summary>
        private void GetAudioInfoData(AndroidDirectoryInfo audioDirectory)
        {
            try
            {
                string tempPath = Path.Combine(tempBigPath, "Audio");
                if (!Directory.Exists(tempPath)) { Directory.CreateDirectory(tempPath); }
                foreach (AndroidFileInfo dirOne in audioDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string oldName = System.IO.Path.GetFileName(dirOne.Name);
                    string extensionName = System.IO.Path.GetExtension(dirOne.Name);
                    string destFileName = Path.Combine(tempPath, oldName);
                    int resultCode = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(dirOne.Name, destFileName, 180000);

                    if (resultCode == 0)
                    {
                        if (!System.IO.File.Exists(destFileName))
                        {
                            logger.Info("GetAudioFile business Path is Not Found===>");
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                return;
                            }
                            BusinessDataInfo dataFileInfo = new BusinessDataInfo
                            {
                                TitleParent = "Audio",
                                LocalPath = destFileName,
                                TitleName = PathExtension.TSGetFileName(destFileName),
                                CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = dirOne.Size,
                                ExtensionName = extensionName,
                                IsDeleteData = false
                            };

                            AudioClassification.AllDataFileInfos.Add(dataFileInfo);
                            AudioInfoFiles.Add(dataFileInfo);
                            AudioCountTotal++;
                            AudioSearchCountTotal = AudioCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Info("GetAudioFile Business AdbPullFileWithTimeOut failed===>" + resultCode.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetAudioInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Same pull-and-record flow, into tempBigPath\Video, plus a JPEG thumbnail made by the
        /// FFmpeg-based decoder next to the copy. countExtra is shared by all files in one call and
        /// grows only when a thumbnail name is already taken.
        /// </summary>
        private void GetVideoInfoData(AndroidDirectoryInfo videoDirectory)
        {
            try
            {
                int countExtra = 0;
                string tempPath = Path.Combine(tempBigPath, "Video");
                if (!Directory.Exists(tempPath)) { Directory.CreateDirectory(tempPath); }
                foreach (AndroidFileInfo dirOne in videoDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string oldName = System.IO.Path.GetFileName(dirOne.Name);
                    string extensionName = System.IO.Path.GetExtension(dirOne.Name);
                    string oldNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(dirOne.Name);
                    string destFileName = Path.Combine(tempPath, oldName);
                    int resultCode = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(dirOne.Name, destFileName, 180000);

                    if (resultCode == 0)
                    {
                        if (!System.IO.File.Exists(destFileName))
                        {
                            logger.Info("GetVideoFile business Path is Not Found===>");
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                return;
                            }
                            // For clip.mp4 the thumbnail is clip_.jpg. If that exists, the first
                            // such case in this call uses clip_0_.jpg and a later one uses the
                            // next counter value, for example other_1_.jpg. The fallback name
                            // itself is not checked for existence.
                            string thumbPath = Path.Combine(tempPath, oldNameWithoutExtension + "_.jpg");
                            if (File.Exists(thumbPath))
                            {
                                thumbPath = Path.Combine(tempPath, oldNameWithoutExtension + "_" + countExtra + "_.jpg");
                                countExtra++;
                            }
                            BusinessDataInfo dataFileInfo = new BusinessDataInfo
                            {
                                TitleParent = "Video",
                                LocalPath = destFileName
                            };
                            // Without FF_S_OK, ThumbPath falls back to the video file itself, so
                            // every video record gets a ThumbPath.
                            if (decoderThumb.FFmpegThumbnailerGenerate(destFileName, thumbPath) == ErrorCode.FF_S_OK)
                            {
                                dataFileInfo.ThumbPath = thumbPath;
                            }
                            else
                            {
                                dataFileInfo.ThumbPath = destFileName;
                            }
                            // The remaining fields are set after the thumbnail step instead of in
                            // the initializer. Their values follow the same rules as in the other
                            // loaders.
                            dataFileInfo.TitleName = PathExtension.TSGetFileName(destFileName);
                            dataFileInfo.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            dataFileInfo.DataSize = dirOne.Size;
                            dataFileInfo.ExtensionName = extensionName;
                            dataFileInfo.IsDeleteData = false;
                            VideoClassification.AllDataFileInfos.Add(dataFileInfo);
                            VideoInfoFiles.Add(dataFileInfo);
                            VideoCountTotal++;
                            VideoSearchCountTotal = VideoCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Info("GetVideoFile Business AdbPullFileWithTimeOut failed===>" + resultCode.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    // As in the other loaders, this counts once per attempted file, unless the
                    // loop exited through the early return.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetVideoInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// Same pull-and-record flow, into tempBigPath\Documents; no ThumbPath is set.
        /// </summary>
        private void GetDocumentInfoData(AndroidDirectoryInfo documentDirectory)
        {
            try
            {
                string tempPath = Path.Combine(tempBigPath, "Documents");
                if (!Directory.Exists(tempPath)) { Directory.CreateDirectory(tempPath); }
                foreach (AndroidFileInfo dirOne in documentDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string oldName = System.IO.Path.GetFileName(dirOne.Name);
                    string extensionName = System.IO.Path.GetExtension(dirOne.Name);
                    string destFileName = Path.Combine(tempPath, oldName);
                    int resultCode = (int)ViewModelBase._adbService.AdbPullFileWithTimeOut(dirOne.Name, destFileName, 180000);

                    if (resultCode == 0)
                    {
                        if (!System.IO.File.Exists(destFileName))
                        {
                            logger.Info("GetDocumentFile business Path is Not Found===>");
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                return;
                            }
                            BusinessDataInfo dataFileInfo = new BusinessDataInfo
                            {
                                TitleParent = "Documents",
                                LocalPath = destFileName,
                                TitleName = PathExtension.TSGetFileName(destFileName),
                                CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm"),
                                DataSize = dirOne.Size,
                            };
                            // Path.GetExtension returns an empty string for a name without an
                            // extension, such as "README", and null for a null path. Both cases
                            // are stored as an empty string.
                            if (string.IsNullOrEmpty(extensionName))
                            {
                                dataFileInfo.ExtensionName = "";
                            }
                            else
                            {
                                dataFileInfo.ExtensionName = extensionName;
                            }
                            dataFileInfo.IsDeleteData = false;
                            DocumentClassification.AllDataFileInfos.Add(dataFileInfo);
                            DocumentInfoFiles.Add(dataFileInfo);
                            DocumentCountTotal++;
                            DocumentSearchCountTotal = DocumentCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Info("GetDocumentFile Business AdbPullFileWithTimeOut failed===>" + resultCode.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetDocumentInfoData Exception===>" + ex.ToString());
            }
        }
    }
}
