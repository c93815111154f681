/*
 * Part of the scan-result view model that sorts and searches the scanned file lists per category,
 * handles leaving or closing the scan screen and unplugging the device, and pulls files for five
 * categories from the phone into local folders. The pull methods each walk one
 * AndroidDirectoryInfo, copy every child file over adb into a subfolder of tempBigPath and add a
 * BusinessDataInfo to the category's Classification master list and its displayed InfoFiles
 * collection. DataChangeCommand later rebuilds the displayed collections from those master lists.
 * IsCanClickStop and IsScaningComplete are shared stop flags: OnDeviceDisconnected clears
 * IsCanClickStop, which makes the pull loops leave at their next check. The counters (category
 * totals, AllDataCountTotal, pullFileCount) are shared with other parts of the class.
 */
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.Views;
using AndroidProc;
using AppService;
using AppService.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android.Themes;
using UltData_Android.Themes.Controls;
using static BusinessDataRecovery.Models.BusinessDataInfoEnums;
using static BusinessDataRecovery.Views.BusinessShowView;

namespace BusinessDataRecovery.ViewModels
{
    /// <summary>
    /// 扫描内容查看
    /// </summary>
    public partial class BusinessShowViewModel : ViewModelBase
    {
        #region 数据排序
        /// <summary>
        /// 数据按日期或大小排序
        /// </summary>
        public RelayCommand DataChangeCommand
        {
            get
            {
                // Each read of the property builds a new command. Only the collection of the tab
                // in CurrentTbSelectedInfoType is replaced, rebuilt from that category's full
                // master list, so any search filter on that tab is dropped and every item is shown
                // again.
                return new RelayCommand(p =>
                {
                    // CreateTime holds text of the form year/month/day hour:minute with zero
                    // padding, so a descending sort of the strings puts the newest entries first.
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.WallPaper)
                    {
                        WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(WallPaperClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.AnimatedGifs)
                    {
                        AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(AnimatedGifsClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Images)
                    {
                        ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ImagesClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.ProfilePhotos)
                    {
                        ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ProfilePhotosClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.ReplyAttachments)
                    {
                        ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(ReplyAttachmentsClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Stickers)
                    {
                        StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(StickersClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.VoiceNotes)
                    {
                        // Voice notes, audio and documents are sorted by DataSize instead, largest
                        // file first.
                        VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(VoiceNotesClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Video)
                    {
                        VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Audio)
                    {
                        AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                    }
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Document)
                    {
                        DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                    }
                    //赋值搜索显示查询total数
                    WallPaperSearchCountTotal = WallPaperInfoFiles.Count;
                    // The search totals are reset for every category, not only for the tab that
                    // was re-sorted, so each total matches the count of its displayed collection.
                    AnimatedGifsSearchCountTotal = AnimatedGifsInfoFiles.Count;
                    ImagesSearchCountTotal = ImagesInfoFiles.Count;
                    ProfilePhotosSearchCountTotal = ProfilePhotosInfoFiles.Count;
                    ReplyAttachmentsSearchCountTotal = ReplyAttachmentsInfoFiles.Count;
                    StickersSearchCountTotal = StickersInfoFiles.Count;
                    VoiceNotesSearchCountTotal = VoiceNotesInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;

                    // The remembered keyword is set to the current trimmed keyword before the view
                    // refresh, so both hold the same value when ChangeShowDataSelected runs.
                    oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();
                });
            }
        }
        #endregion

        /// <summary>
        /// 数据搜索
        /// </summary>
        /// <param name="searchList"></param>
        /// <param name="searchKey"></param>
        /// <returns></returns>
        private List<BusinessDataInfo> SearchDataFiles(List<BusinessDataInfo> searchList, string searchKey)
        {
            //清空所有全部列表
            SearchClassification.AllDataFileInfos.Clear();
            //已删除数据
            SearchClassification.DeletedDataFileInfos.Clear();
            //当前数据
            SearchClassification.ExistDataFileInfos.Clear();
            // A null searchList adds nothing, so the method returns an empty list. An empty
            // searchKey matches every item that has a name, because IndexOf with an empty string
            // returns 0 and Contains with an empty string returns true.
            if (searchList != null)
            {
                foreach (var info in searchList)
                {

                    // For these three types the key is matched against the title or the CreateTime
                    // text, ignoring case under the current culture. Typing part of the time, such
                    // as an hour:minute pair, therefore also finds items.
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.VoiceNotes || CurrentTbSelectedInfoType == BusinessMoreInfoType.Audio || CurrentTbSelectedInfoType == BusinessMoreInfoType.Document)
                    {
                        //文件名搜索
                        if (info.TitleName != null || info.ExtensionName != null)
                        {
                            //判断当前扫描项是否能存在搜索框筛选数据
                            if (info.TitleName.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0|| !(info.CreateTime.ToString().IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) < 0))
                            {
                                // Matches for these types go only into AllDataFileInfos and are
                                // never split into the deleted and existing lists. With any combo
                                // choice other than "all", the result for these types is empty.
                                SearchClassification.AllDataFileInfos.Add(info);
                            }
                        }
                    }
                    else
                    {
                        //文件名搜索
                        if (info.TitleName != null || info.ExtensionName != null)
                        {
                            //判断当前扫描项是否能存在搜索框筛选数据
                            if (info.TitleName.ToLower().Contains(searchKey.ToLower()))
                            {
                                // For the other types only the title is matched, after
                                // lower-casing both sides. Each match is also put into the deleted
                                // or the existing list according to IsDeleteData, so the combo
                                // choice below can choose among the three lists.
                                SearchClassification.AllDataFileInfos.Add(info);
                                if (info.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(info);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(info);
                                }
                            }
                        }
                        
                    }

                }
            }
            //搜索框搜索筛选数据类型为all deleted exist 
            if (CurrentComboxType == "all")
            {
                // SearchClassification lists are cleared at the start of every call. Returning a
                // ToList copy means later searches do not change a list that a caller already
                // holds.
                return SearchClassification.AllDataFileInfos.ToList();
            }
            else if (CurrentComboxType == "deleted")
            {
                return SearchClassification.DeletedDataFileInfos.ToList();
            }
            else
            {
                // Any combo value other than "all" or "deleted", null included, returns the
                // existing-data list.
                return SearchClassification.ExistDataFileInfos.ToList();
            }
        }
        //过滤搜索查询
        public RelayCommand FilterSearchCommand
        {
            get
            {
                return new RelayCommand(p =>
                {

                });
            }
        }

        /// <summary>
        /// BackToMain
        /// </summary>
        /// <param name="isCancel"></param>
        public override void OnBackToMain(ref bool isCancel)
        {
            // The user is asked to confirm leaving the scan screen. The ref flag tells the caller
            // whether navigation goes ahead.
            var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("businessdatarecovery_businessdatarecovery_scan_finish_sure_back_main"), "",
                                            _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                                            MessageBoxImage.Question, Application.Current.MainWindow);
            // Any answer other than Yes, including closing the dialog, cancels the navigation and
            // leaves the scan state untouched.
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                // On confirmation the progress timer is stopped and the analysis token is
                // cancelled, so nothing keeps updating this view model after it is left.
                if (scanProgressTimer.Enabled)
                {
                    scanProgressTimer.Enabled = false;
                    scanProgressTimer.Stop();
                }

                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }

                isCancel = false;
            }
            // The base handler always runs, with either the cancel or the continue decision.
            base.OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// OnClosing
        /// </summary>
        /// <param name="isCancel"></param>
        public override void OnClosing(ref bool isCancel)
        {
            // Closing the window uses the same Yes/No confirmation. Only Yes goes on to tear down
            // services and cached files.
            var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "",
                                            _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
                                            MessageBoxImage.Question, Application.Current.MainWindow);
            if (result != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                // The connection service and the adb server are stopped only when they were
                // created. The kill result is logged but does not change the close decision.
                if (_conService != null)
                {
                    _conService.Stop();
                }
                if (_adbService != null)
                {
                    AdbSdkError adbResult = _adbService.AdbKillService();
                    logger.Info("Business more data closing kill adb result====>" + adbResult.ToString());
                }
                // Cache cleanup is started on a background task and not awaited, so closing does
                // not wait for the file deletion.
                _ = Task.Factory.StartNew(() =>
                {
                    TempInfoHelper.DelectCacheFile();
                });
                // The timer and the analysis cancellation are handled as in OnBackToMain, after
                // the services have been stopped.
                if (scanProgressTimer.Enabled)
                {
                    scanProgressTimer.Enabled = false;
                    scanProgressTimer.Stop();
                }

                if (analysisDataCts != null)
                {
                    analysisDataCts.Cancel();
                }

                isCancel = false;
            }

            // The base close handler gets the final cancel flag in both branches.
            base.OnClosing(ref isCancel);
        }

        /// <summary>
        /// 监听设备拔出
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
        {
            // Reacts only when no device is current or the current device's serial differs from
            // the serial recorded for this scan (scanSearilKey). A disconnect of some other device
            // while the scanned one stays attached is ignored here.
            if (_deviceManager.CurrentDevice == null || (scanSearilKey != _deviceManager.CurrentDevice.Serial))
            {
                logger.Info("Business Scan OnDeviceDisconnected Device Status Change===>");

                // The running adb command is stopped first. Clearing IsCanClickStop then ends the
                // pull loops below at their next check, and the thumbnail decoder is stopped as
                // well.
                _adbService.AdbCommandStop();

                IsCanClickStop = false;
                isClickStop = true;
                decoderThumb.StopScan();

                // stopExport only ever moves from false to true here. A later disconnect leaves it
                // true.
                if (!stopExport)
                {
                    stopExport = true;
                }
                string tip = string.Empty;
                // The warning dialog appears only while the scan is still running. After the scan
                // is complete, unplugging is silent apart from the stop steps above.
                if (!IsScaningComplete)
                {
                    tip = _view.GetRDString("scan_data_disconnect_device");
                    //弹窗提示
                    Execute.OnUIThread(
                        () =>
                        {
                           
                            // The dialog is raised through Execute.OnUIThread because the device
                            // event handler calls it and the dialog is a window. The dialog
                            // instance is kept in okMessageDialog.
                            OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("businessdatarecovery_btn_ok"),MessageBoxImage.Exclamation, out okMessageDialog, Application.Current.MainWindow);
                        });
                }

            }
            // The base disconnect handling runs whether or not this scan's device was affected.
            base.OnDeviceDisconnected(info);
        }

        /// <summary>
        /// OnDeviceStatusChanged
        /// </summary>
        /// <param name="info"></param>
        protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
        {
            // Logs the new status of the current device before the base class handles the change.
            logger.Info("Business Scan OnDeviceStatusChanged Device Status Change===>" + _deviceManager.CurrentDevice.Status.ToString());
            base.OnDeviceStatusChanged(info);
        }

        /// <summary>
        /// 获取WallPaper数据
        /// </summary>
        /// <param name="wallDirectory"></param>
        private void GetWallPaperInfoData(AndroidDirectoryInfo wallDirectory)
        {
            try
            {
                // Wallpapers are copied into a WallPaper subfolder of tempBigPath, which is
                // created on first use.
                string newPath = Path.Combine(tempBigPath, "WallPaper");
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                
                // Each child file is pulled one at a time. pullFileCount grows once for every file
                // whose pull was attempted, whether it succeeded or failed. Any exception, such as
                // a Time value that DateTime.Parse cannot read, ends the whole loop through the
                // outer catch.
                foreach (var dirOne in wallDirectory.ChildFiles)
                {
                    // Stops before starting a new pull once the stop flag is cleared, for example
                    // by a device disconnect.
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string fName = Path.GetFileName(dirOne.Name);
                    string extFileName = Path.GetExtension(dirOne.Name);
                    string wallPath = Path.Combine(newPath, fName);
                    int nameIndex = 0;
                    // The local file is never overwritten. If "a.jpg" already exists the name
                    // becomes "a_0.jpg", then "a_1.jpg", and so on until a free name is found.
                    while (File.Exists(wallPath))
                    {
                        wallPath = Path.Combine(newPath, Path.GetFileNameWithoutExtension(dirOne.Name) + "_" + (nameIndex++) + extFileName);
                    }

                    // The pull result is cast to int, and 0 is the only value treated as success.
                    // 180000 is passed as the timeout for a single file.
                    int result = (int)_adbService.AdbPullFileWithTimeOut(dirOne.Name, wallPath, 180000);
                    if (result == 0)
                    {
                        // Even a successful result is checked against the disk. A missing file is
                        // only logged and produces no entry.
                        if (!File.Exists(wallPath))
                        {
                            logger.Warn("Business GetWallPaperFile Path is Not Found,path:" + wallPath);
                        }
                        else
                        {
                            // Checked again after the pull, which may take long. A stop or a
                            // completed scan in the meantime discards this file and leaves the
                            // loop.
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                break;
                            }
                            BusinessDataInfo info = new BusinessDataInfo();

                            info.TitleParent = "WallPaper";
                            info.LocalPath = wallPath;
                            info.ThumbPath = wallPath;
                            info.TitleName = PathExtension.TSGetFileName(wallPath);
                            // The device timestamp is re-formatted to year/month/day hour:minute.
                            // DataChangeCommand sorts on this string and the search matches
                            // against it.
                            info.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = dirOne.Size;
                            info.ExtensionName = extFileName;

                            info.IsDeleteData = false;
                            // The item goes into both the master list, which sorting and search
                            // read, and the displayed collection. The search total is kept equal
                            // to the category total while files keep arriving.
                            WallPaperClassification.AllDataFileInfos.Add(info);
                            WallPaperInfoFiles.Add(info);
                            WallPaperCountTotal++;
                            WallPaperSearchCountTotal = WallPaperCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        logger.Warn($"GetWallPaperFile AdbPullFileWithTimeOut failed,result:{result} path:{dirOne.Name}");
                        SendGAWhenGetFilesErrorCode(result);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller continues with the other
                // categories.
                logger.Error("GetWallPaperInfoData Exception", ex);
            }
        }

        /// <summary>
        /// GetAnimatedGifsInfoData
        /// </summary>
        /// <param name="gifDirectory"></param>
        private void GetAnimatedGifsInfoData(AndroidDirectoryInfo gifDirectory)
        {
            try
            {
                // GIFs go to an AnimatedGifs subfolder. Unlike the wallpaper loop, this loop also
                // stops at the top once the scan is marked complete.
                string newPath = Path.Combine(tempBigPath, "AnimatedGifs");
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                // index is shared by all GIFs in this call and picks alternative thumbnail names.
                int index = 0;
                foreach (var dirOne in gifDirectory.ChildFiles)
                {
                    if (!IsCanClickStop || IsScaningComplete)
                    {
                        break;
                    }
                    string fName = Path.GetFileName(dirOne.Name);
                    string extFileName = Path.GetExtension(dirOne.Name);
                    string wallPath = Path.Combine(newPath, fName);
                    int nameIndex = 0;
                    while (File.Exists(wallPath))
                    {
                        wallPath = Path.Combine(newPath, Path.GetFileNameWithoutExtension(dirOne.Name) + "_" + (nameIndex++) + extFileName);
                    }
                    string tempName = Path.GetFileNameWithoutExtension(dirOne.Name);
                    // tempName is the device file name without its extension. It names the
                    // thumbnail even when the GIF itself was renamed to avoid a clash.
                    int result = (int)_adbService.AdbPullFileWithTimeOut(dirOne.Name, wallPath, 180000);
                    if (result == 0)
                    {
                        if (!File.Exists(wallPath))
                        {
                            logger.Warn("GetAnimatedGifsFile Path is Not Found,path:" + wallPath);
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                break;
                            }

                            #region 缩略图

                            // The thumbnail for "clip.gif" is "clip_.jpg". If that exists, the
                            // name becomes "clip_0_.jpg" and the shared index moves to 1. The
                            // alternative name is checked only once and not looped.
                            string destFile = Path.Combine(newPath, tempName + "_.jpg");
                            if (File.Exists(destFile))
                            {
                                destFile = Path.Combine(newPath, tempName + "_" + (index) + "_.jpg");
                                index++;
                            }

                            #endregion
                            BusinessDataInfo info = new BusinessDataInfo();

                            info.TitleParent = "Animated Gifs";
                            info.LocalPath = wallPath;
                            // A thumbnail is rendered with the FFmpeg-based decoder. If it does
                            // not return TIDER_OK, the GIF file itself serves as the thumbnail.
                            thumbnaildecoder.ErrorCode error_code = decoderThumb.FFmpegThumbnailerGenerate(wallPath, destFile);
                            if (error_code == thumbnaildecoder.ErrorCode.TIDER_OK)
                            {
                                info.ThumbPath = destFile;
                            }
                            else
                            {
                                info.ThumbPath = wallPath;
                            }
                            info.TitleName = PathExtension.TSGetFileName(wallPath);
                            info.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = dirOne.Size;
                            info.ExtensionName = extFileName;

                            info.IsDeleteData = false;
                            AnimatedGifsClassification.AllDataFileInfos.Add(info);
                            AnimatedGifsInfoFiles.Add(info);
                            AnimatedGifsCountTotal++;
                            AnimatedGifsSearchCountTotal = AnimatedGifsCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        SendGAWhenGetFilesErrorCode(result);
                        logger.Warn($"GetAnimatedGifsFile AdbPullFileWithTimeOut failed,{result} path:{dirOne.Name}");
                    }
                    // Counted here, after a success or a failed pull, but not when the loop was
                    // left through a break.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the files already added stay in the
                // lists.
                logger.Error("GetAnimatedGifsInfoData Exception", ex);
            }
        }

        /// <summary>
        /// GetImagesInfoData
        /// </summary>
        /// <param name="imageDirectory"></param>
        private void GetImagesInfoData(AndroidDirectoryInfo imageDirectory)
        {
            try
            {
                // Images are copied into an Images subfolder. The copy, check and stop steps match
                // the wallpaper loop.
                string newPath = Path.Combine(tempBigPath, "Images");
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                foreach (var dirOne in imageDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string fName = Path.GetFileName(dirOne.Name);
                    string extFileName = Path.GetExtension(dirOne.Name);
                    string imagesPath = Path.Combine(newPath, fName);
                    int nameIndex = 0;
                    while (File.Exists(imagesPath))
                    {
                        imagesPath = Path.Combine(newPath, Path.GetFileNameWithoutExtension(dirOne.Name) + "_" + (nameIndex++) + extFileName);
                    }
                    // A non-zero result is reported through SendGAWhenGetFilesErrorCode and
                    // logged, and the loop goes on to the next file.
                    int result = (int)_adbService.AdbPullFileWithTimeOut(dirOne.Name, imagesPath, 180000);
                    if (result == 0)
                    {
                        if (!File.Exists(imagesPath))
                        {
                            logger.Warn("GetImagesFile Path is Not Found,path:" + imagesPath);
                        }
                        else
                        {
                            // A stop or a completed scan after a successful pull drops the file
                            // that was just copied and ends the loop.
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                break;
                            }

                            BusinessDataInfo info = new BusinessDataInfo();

                            info.TitleParent = "Images";
                            info.LocalPath = imagesPath;
                            info.ThumbPath = imagesPath;
                            info.TitleName = PathExtension.TSGetFileName(imagesPath);
                            info.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = dirOne.Size;
                            info.ExtensionName = extFileName;
                            info.IsDeleteData = false;
                            // Each image is its own thumbnail, because ThumbPath and LocalPath are
                            // set to the same copied file.
                            ImagesClassification.AllDataFileInfos.Add(info);
                            ImagesInfoFiles.Add(info);
                            ImagesCountTotal++;
                            ImagesSearchCountTotal = ImagesCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        SendGAWhenGetFilesErrorCode(result);
                        logger.Info("GetImagesFile AdbPullFileWithTimeOut failed===>" + result.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their full text, and the images gathered so far are kept.
                logger.Error("GetImagesInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// GetProfilePhotosInfoData
        /// </summary>
        /// <param name="photosDirectory"></param>
        private void GetProfilePhotosInfoData(AndroidDirectoryInfo photosDirectory)
        {
            try
            {
                // Profile photos go to a ProfilePhotos subfolder. Their TitleParent is "Profile
                // Photos", with a space, unlike the folder name.
                string newPath = Path.Combine(tempBigPath, "ProfilePhotos");
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                foreach (var dirOne in photosDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string fName = Path.GetFileName(dirOne.Name);
                    string extFileName = Path.GetExtension(dirOne.Name);
                    string photosPath = Path.Combine(newPath, fName);
                    int nameIndex = 0;
                    while (File.Exists(photosPath))
                    {
                        photosPath = Path.Combine(newPath, Path.GetFileNameWithoutExtension(dirOne.Name) + "_" + (nameIndex++) + extFileName);
                    }
                    // The same rules apply as for images: the result must be 0 and the file must
                    // exist on disk before an entry is made.
                    int result = (int)_adbService.AdbPullFileWithTimeOut(dirOne.Name, photosPath, 180000);
                    if (result == 0)
                    {
                        if (!File.Exists(photosPath))
                        {
                            logger.Warn("GetProfilePhotosFile Path is Not Found,path:" + photosPath);
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                break;
                            }

                            BusinessDataInfo info = new BusinessDataInfo();

                            info.TitleParent = "Profile Photos";
                            info.LocalPath = photosPath;
                            info.ThumbPath = photosPath;
                            info.TitleName = PathExtension.TSGetFileName(photosPath);
                            info.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = dirOne.Size;
                            info.ExtensionName = extFileName;
                            info.IsDeleteData = false;
                            // The master list, the displayed collection, the category total, the
                            // search total and the overall total are all updated together, so the
                            // five values stay in step.
                            ProfilePhotosClassification.AllDataFileInfos.Add(info);
                            ProfilePhotosInfoFiles.Add(info);
                            ProfilePhotosCountTotal++;
                            ProfilePhotosSearchCountTotal = ProfilePhotosCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        SendGAWhenGetFilesErrorCode(result);
                        logger.Info("GetProfilePhotosFile AdbPullFileWithTimeOut failed===>" + result.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the caller goes on.
                logger.Error("GetProfilePhotosInfoData Exception===>" + ex.ToString());
            }
        }

        /// <summary>
        /// getReplyAttachmentsInfoData
        /// </summary>
        /// <param name="attachmentsDirectory"></param>
        private void GetReplyAttachmentsInfoData(AndroidDirectoryInfo attachmentsDirectory)
        {
            try
            {
                // index is shared by all attachments in this call, as for GIFs, and picks
                // alternative names for video thumbnails.
                int index = 0;
                string newPath = Path.Combine(tempBigPath, "ReplyAttachments");
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }

                // Attachments go to a ReplyAttachments subfolder. Only the first check at the top
                // of each pass looks at the stop flag.
                foreach (var dirOne in attachmentsDirectory.ChildFiles)
                {
                    if (!IsCanClickStop)
                    {
                        break;
                    }
                    string fName = Path.GetFileName(dirOne.Name);
                    string extFileName = Path.GetExtension(dirOne.Name);
                    string attachPath = Path.Combine(newPath, fName);
                    int nameIndex = 0;
                    while (File.Exists(attachPath))
                    {
                        attachPath = Path.Combine(newPath, Path.GetFileNameWithoutExtension(dirOne.Name) + "_" + (nameIndex++) + extFileName);
                    }
                    string tempName = Path.GetFileNameWithoutExtension(dirOne.Name);
                    int result = (int)_adbService.AdbPullFileWithTimeOut(dirOne.Name, attachPath, 180000);
                    if (result == 0)
                    {
                        if (!File.Exists(attachPath))
                        {
                            logger.Warn("GetReplyAttachmentsFile Path is Not Found,path:" + attachPath);
                        }
                        else
                        {
                            if (!IsCanClickStop || IsScaningComplete)
                            {
                                break;
                            }

                            #region 缩略图

                            // The thumbnail name is worked out for every attachment, but a frame
                            // is rendered only for video types below.
                            string destFile = Path.Combine(newPath, tempName + "_.jpg");
                            if (File.Exists(destFile))
                            {
                                destFile = Path.Combine(newPath, tempName + "_" + (index) + "_.jpg");
                                index++;
                            }

                            #endregion
                            BusinessDataInfo info = new BusinessDataInfo();
                            info.TitleParent = "Quick Reply Attachments";
                            // The match uses substrings of the lower-cased extension, so ".MP4"
                            // counts as video because ".mp4" contains "mp4".
                            if (extFileName.ToLower().Contains("mp4") || extFileName.ToLower().Contains("avi") ||
                                extFileName.ToLower().Contains("flv") || extFileName.ToLower().Contains("mkv") ||
                                extFileName.ToLower().Contains("mov") || extFileName.ToLower().Contains("swf") ||
                                extFileName.ToLower().Contains("vob") || extFileName.ToLower().Contains("webm") ||
                                extFileName.ToLower().Contains("wmv"))
                            {
                                info.IsReplyVideo = true;

                                // Video attachments are marked with IsReplyVideo and get a frame
                                // thumbnail. If that fails, the attachment path is used as the
                                // thumbnail.
                                thumbnaildecoder.ErrorCode error_code = decoderThumb.FFmpegThumbnailerGenerate(attachPath, destFile);
                                if (error_code == thumbnaildecoder.ErrorCode.TIDER_OK)
                                {
                                    info.ThumbPath = destFile;
                                }
                                else
                                {
                                    info.ThumbPath = attachPath;
                                }
                            }
                            else
                            {
                                // Non-video attachments, such as images, use the copied file
                                // itself as their thumbnail.
                                info.IsReplyVideo = false;
                                info.ThumbPath = attachPath;
                            }

                            info.LocalPath = attachPath;

                            info.TitleName = PathExtension.TSGetFileName(attachPath);
                            info.CreateTime = DateTime.Parse(dirOne.Time).ToString("yyyy/MM/dd HH:mm");
                            info.DataSize = dirOne.Size;
                            info.ExtensionName = extFileName;

                            // Every attachment is recorded as existing data, never as deleted, as
                            // in the other pull methods.
                            info.IsDeleteData = false;
                            ReplyAttachmentsClassification.AllDataFileInfos.Add(info);
                            ReplyAttachmentsInfoFiles.Add(info);
                            ReplyAttachmentsCountTotal++;
                            ReplyAttachmentsSearchCountTotal = ReplyAttachmentsCountTotal;
                            AllDataCountTotal++;
                        }
                    }
                    else
                    {
                        SendGAWhenGetFilesErrorCode(result);
                        logger.Info("GetReplyAttachmentsFile AdbPullFileWithTimeOut failed===>" + result.ToString() + ";dirOne.Name===>" + dirOne.Name);
                    }
                    // Incremented for each file whose pull was attempted, whether it succeeded or
                    // failed.
                    pullFileCount++;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the attachments gathered before it
                // stay in the lists.
                logger.Error("GetReplyAttachmentsInfoData Exception===>" + ex.ToString());
            }
        }
    }
}
