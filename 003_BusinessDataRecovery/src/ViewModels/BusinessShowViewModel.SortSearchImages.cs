/*
 * Pulls recovered business chat media from an Android device into local temp folders, lists it per
 * category, and handles re-sorting, searching and leaving the scan window. Each Get*InfoData
 * method walks one device directory, pulls every file over adb into its own subfolder of
 * tempBigPath, and builds a BusinessDataInfo entry. Each entry is added both to that category's
 * Classification.AllDataFileInfos master list and to the bound *InfoFiles collection, and the
 * count fields are bumped. DataChangeCommand later rebuilds the selected tab's collection from the
 * master list. SearchDataFiles filters a given list into SearchClassification. IsCanClickStop and
 * IsScaningComplete are shared stop flags: OnDeviceDisconnected clears IsCanClickStop, which makes
 * the pull loops end early.
 */
using AndroidProc;
using AppService.AndroidUtilities;
using AppService.Core;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using TS.UI;
using TS.UI.Controls;
using TS.UI.Presentations;
using thumbnaildecoder;
using UltData_Android.Customizations;
using UltData_Android.Utilities;
using UltData_Android.Themes.Controls;
using TS.UI.Helper;
using UltData_Android.Pages;

namespace BusinessDataRecovery.ViewModels
{
	public partial class BusinessShowViewModel : ViewModelBase
	{
        #region comboBox button change select
        /// <summary>
        /// A new RelayCommand is built on every get. It rebuilds only the bound collection of the
        /// tab named by CurrentTbSelectedInfoType, replacing any search-reduced contents with the
        /// full master list. Tabs 0, 1, 4, 5, 6, 7 and 8 are ordered newest first. CreateTime is
        /// the fixed-width "yyyy/MM/dd HH:mm" text set by the Get* methods, so descending string
        /// order is also descending time order. A tab value not listed here rebuilds nothing.
        /// </summary>
        public RelayCommand DataChangeCommand
		{
			get
			{
				return new RelayCommand(delegate(object p)
				{
					if (CurrentTbSelectedInfoType == 0)
					{
						WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in WallPaperClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 1)
					{
						AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in AnimatedGifsClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 4)
					{
						ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in ImagesClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 5)
					{
						ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in ProfilePhotosClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 6)
					{
						ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in ReplyAttachmentsClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 7)
					{
						StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in StickersClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					// Voice notes (9), audio (2) and documents (3) are ordered by DataSize
					// instead, largest first.
					if (CurrentTbSelectedInfoType == 9)
					{
						VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in VoiceNotesClassification.AllDataFileInfos
                            orderby m.DataSize descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 8)
					{
						VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in VideoClassification.AllDataFileInfos
                            orderby m.CreateTime descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 2)
					{
						AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in AudioClassification.AllDataFileInfos
                            orderby m.DataSize descending
                            select m);
					}
					if (CurrentTbSelectedInfoType == 3)
					{
						DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(
                            from m in DocumentClassification.AllDataFileInfos
                            orderby m.DataSize descending
                            select m);
					}

					// The search totals for all ten tabs are reset from whatever each collection
					// holds now. Tabs not rebuilt above keep the count of their current, possibly
					// filtered, contents.
					WallPaperSearchCountTotal = WallPaperInfoFiles.Count;
					AnimatedGifsSearchCountTotal = AnimatedGifsInfoFiles.Count;
					ImagesSearchCountTotal = ImagesInfoFiles.Count;
					ProfilePhotosSearchCountTotal = ProfilePhotosInfoFiles.Count;
					ReplyAttachmentsSearchCountTotal = ReplyAttachmentsInfoFiles.Count;
					StickersSearchCountTotal = StickersInfoFiles.Count;
					VoiceNotesSearchCountTotal = VoiceNotesInfoFiles.Count;
					VideoSearchCountTotal = VideoInfoFiles.Count;
					AudioSearchCountTotal = AudioInfoFiles.Count;
					DocumentSearchCountTotal = DocumentInfoFiles.Count;
					// Records the current keyword as the last applied one, then
					// ChangeShowDataSelected refreshes the selection state for the rebuilt lists.
					oldTrimKeyWord = trimKeyWord;
                    ChangeShowDataSelected();
				});
			}
		}

		/// <summary>
		/// Filters searchList by searchKey and returns a new List built from one of
		/// SearchClassification's three lists, chosen by CurrentComboxType. The three lists are
		/// cleared first, so each call starts from nothing and leftover hits from an earlier search
		/// never leak in. A null or empty searchList gives an empty result.
		/// </summary>
		private List<BusinessDataInfo> SearchDataFiles(List<BusinessDataInfo> searchList, string searchKey)
		{
			SearchClassification.AllDataFileInfos.Clear();
			SearchClassification.DeletedDataFileInfos.Clear();
			SearchClassification.ExistDataFileInfos.Clear();
			if (searchList != null && searchList.Count > 0)
			{
				foreach (BusinessDataInfo businessDataInfo in searchList)
				{
					// For the voice note, audio and document tabs, an entry matches when the key
					// appears in TitleName or in the CreateTime text, ignoring case under the
					// current culture. Only AllDataFileInfos is filled here, so after such a call
					// the deleted and existing lists stay empty.
					if (CurrentTbSelectedInfoType == 9 || CurrentTbSelectedInfoType == 2 || CurrentTbSelectedInfoType == 3)
					{
						if ((businessDataInfo.TitleName != null || businessDataInfo.ExtensionName != null) && (businessDataInfo.TitleName.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0 || businessDataInfo.CreateTime.ToString().IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0))
						{
							SearchClassification.AllDataFileInfos.Add(businessDataInfo);
						}
					}
					else if (businessDataInfo.TitleName != null || businessDataInfo.ExtensionName != null)
					{
						// For the media tabs, the match is a lower-cased substring test on
						// TitleName; for example, key "IMG" matches the title "img_12". Each hit
						// also goes to the deleted or existing list according to IsDeleteData.
						if (businessDataInfo.TitleName.ToLower().Contains(searchKey.ToLower()))
						{
							SearchClassification.AllDataFileInfos.Add(businessDataInfo);
							if (businessDataInfo.IsDeleteData)
							{
								SearchClassification.DeletedDataFileInfos.Add(businessDataInfo);
							}
							else
							{
								SearchClassification.ExistDataFileInfos.Add(businessDataInfo);
							}
						}
					}
				}
			}
			// "all" returns every hit and "deleted" returns the deleted hits. Any other combo
			// value falls through to the existing, non-deleted hits.
			if (CurrentComboxType == "all")
			{
				return SearchClassification.AllDataFileInfos.ToList<BusinessDataInfo>();
			}
			if (CurrentComboxType == "deleted")
			{
				return SearchClassification.DeletedDataFileInfos.ToList<BusinessDataInfo>();
			}
			return SearchClassification.ExistDataFileInfos.ToList<BusinessDataInfo>();
		}
		public RelayCommand FilterSearchCommand
		{
			get
			{
				return new RelayCommand(delegate(object p)
				{
				});
			}
		}
        #endregion

        #region window other methods

        /// <summary>
        /// Asks for confirmation before returning to the main page. Declining sets isCancel so the
        /// navigation is cancelled. Accepting stops the scan progress timer and cancels
        /// analysisDataCts so background analysis winds down. The base handler runs in both cases
        /// with the chosen isCancel.
        /// </summary>
        public override void OnBackToMain(ref bool isCancel)
        {
            TS.UI.Controls.MessageBoxResult messageBoxResult = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_back_main"), "",
                               _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (messageBoxResult != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                // The timer is stopped only if it is still running.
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
            base.OnBackToMain(ref isCancel);
        }

		/// <summary>
		/// Asks for confirmation before closing; declining sets isCancel. On yes it stops
		/// _conService, asks the adb service to kill its server and logs the returned AdbSdkError,
		/// then stops the timer and cancels analysis as on returning to main. Cache deletion is
		/// started on a background task, so closing does not wait for it to finish.
		/// </summary>
		public override void OnClosing(ref bool isCancel)
		{
            TS.UI.Controls.MessageBoxResult messageBoxResult = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "",
                               _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
            if (messageBoxResult != TS.UI.Controls.MessageBoxResult.Yes)
            {
                isCancel = true;
            }
            else
            {
                if (_conService != null)
                {
                    _conService.Stop();
                }
                if (_adbService != null)
                {
                    AndroidProc.AdbSdkError adbSdkError;
                    adbSdkError = _adbService.AdbKillService();
                    logger.Info("Business more data closing kill adb result====>" + adbSdkError.ToString());
                }
                // TempInfoHelper.DelectCacheFile runs off the calling thread. Anything it throws
                // surfaces only on the task and is not observed here.
                Task.Factory.StartNew(delegate
                {
                    TempInfoHelper.DelectCacheFile();
                });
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
			base.OnClosing(ref isCancel);
		}

		/// <summary>
		/// Reacts only when no device is current or the current device's serial differs from
		/// scanSearilKey, the serial this scan was started on. A status flip of the same device
		/// therefore leaves the scan alone.
		/// </summary>
		protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
		{
			if (_deviceManager.CurrentDevice == null || scanSearilKey != _deviceManager.CurrentDevice.Serial)
			{
                logger.Info("Business Scan OnDeviceDisconnected Device Status Change===>");
                // Stops the running adb command and the thumbnail decoder. Clearing IsCanClickStop
                // makes the Get*InfoData loops stop before their next file, and stopExport is
                // raised as well.
                _adbService.AdbCommandStop();
				IsCanClickStop = false;
				isClickStop = true;
				decoderThumb.StopScan();
				if (!stopExport)
				{
					stopExport = true;
				}
				string tip = string.Empty;
				// The warning is shown only while scanning is still in progress.
				// Execute.OnUIThread marshals the dialog onto the UI thread.
				if (!IsScaningComplete)
				{
					tip = _view.GetRDString("scan_data_disconnect_device");
					Execute.OnUIThread(delegate
					{
						OkMessageDialogCustom.ShowMessage(tip, "",
                    _view.GetRDString("btn_ok"), MessageBoxImage.Exclamation, out okMessageDialog, Application.Current.MainWindow);
					});
				}
			}
			base.OnDeviceDisconnected(info);
		}

		/// <summary>
		/// Only logs the new status of the current device before passing the event to the base
		/// handler.
		/// </summary>
		protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
		{
			logger.Info("Business Scan OnDeviceStatusChanged Device Status Change===>" + _deviceManager.CurrentDevice.Status.ToString());
			base.OnDeviceStatusChanged(info);
		}
        #endregion

        #region read files data and show 
        /// <summary>
        /// Pulls every file of the wallpaper directory into tempBigPath\WallPaper and adds an entry
        /// for each pulled file that exists on disk. A pull result of 0 is treated as success; any
        /// other value is logged with the device path and the file is skipped. All exceptions are
        /// caught and logged, so one failure, such as an unparsable Time in DateTime.Parse, ends
        /// the rest of the directory while entries already added remain.
        /// </summary>
        private void GetWallPaperInfoData(AndroidDirectoryInfo wallDirectory)
		{
			try
			{
				string text = Path.Combine(tempBigPath, "WallPaper");
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				foreach (AndroidFileInfo androidFileInfo in wallDirectory.ChildFiles)
				{
					// A cleared IsCanClickStop ends the loop before the next pull.
					if (!IsCanClickStop)
					{
						break;
					}
					string fileName = Path.GetFileName(androidFileInfo.Name);
					string extension = Path.GetExtension(androidFileInfo.Name);
					string text2 = Path.Combine(text, fileName);
					// The local copy keeps only the file name. The timeout argument is passed
					// unchanged to AdbPullFileWithTimeOut.
					int num = (int)_adbService.AdbPullFileWithTimeOut(androidFileInfo.Name, text2, 180000U);
					if (num == 0)
					{
						if (!File.Exists(text2))
						{
							logger.Info("Business GetWallPaperFile Path is Not Found===>");
						}
						else
						{
							// Checked again after the pull because the pull can take long, and a
							// stop or scan completion in the meantime must add no further entries.
							if (!IsCanClickStop || IsScaningComplete)
							{
								return;
							}
							BusinessDataInfo businessDataInfo = new BusinessDataInfo();
							businessDataInfo.TitleParent = "WallPaper";
							businessDataInfo.LocalPath = text2;
							businessDataInfo.ThumbPath = text2;
							businessDataInfo.TitleName = PathExtension.TSGetFileName(text2);
							// DateTime.Parse reads the device time using the current culture. The
							// result is stored in the fixed-width format that DataChangeCommand's
							// string ordering relies on.
							businessDataInfo.CreateTime = DateTime.Parse(androidFileInfo.Time).ToString("yyyy/MM/dd HH:mm");
							businessDataInfo.DataSize = androidFileInfo.Size;
							businessDataInfo.ExtensionName = extension;
							businessDataInfo.IsDeleteData = false;
							// The master list feeds later rebuilds and searches, and the bound
							// collection updates the view during the scan. The search total
							// mirrors the running count while no search is active.
							WallPaperClassification.AllDataFileInfos.Add(businessDataInfo);
							WallPaperInfoFiles.Add(businessDataInfo);
							WallPaperCountTotal++;
							WallPaperSearchCountTotal = WallPaperCountTotal;
							AllDataCountTotal++;
						}
					}
					else
					{
						logger.Info(string.Concat(new string[]
						{
							"GetWallPaperFile AdbPullFileWithTimeOut failed===>",
							num.ToString(),
							";dirOne.Name===>",
							androidFileInfo.Name
						}));
					}
					// Counts every attempted pull, including failed pulls and missing files. It is
					// skipped only when the loop is left by break or return.
					pullFileCount++;
				}
			}
			catch (Exception ex)
			{
				logger.Error("GetWallPaperInfoData Exception===>" + ex.ToString());
			}
        }

		/// <summary>
		/// Same pull flow as the wallpaper method, but it leaves with return rather than break when
		/// stopped or when the scan is complete. It also renders a JPEG thumbnail for each GIF with
		/// FFmpegThumbnailerGenerate.
		/// </summary>
		private void GetAnimatedGifsInfoData(AndroidDirectoryInfo gifDirectory)
		{
			try
			{
				string text = Path.Combine(tempBigPath, "AnimatedGifs");
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				// Collision counter for thumbnail names. It is local to this call and starts at 0,
				// and is shared by every file in the directory.
				int num = 0;
				foreach (AndroidFileInfo androidFileInfo in gifDirectory.ChildFiles)
				{
					if (!IsCanClickStop || IsScaningComplete)
					{
						return;
					}
					string fileName = Path.GetFileName(androidFileInfo.Name);
					string extension = Path.GetExtension(androidFileInfo.Name);
					string text2 = Path.Combine(text, fileName);
					string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(androidFileInfo.Name);
					int num2 = (int)_adbService.AdbPullFileWithTimeOut(androidFileInfo.Name, text2, 180000U);
					if (num2 == 0)
					{
						if (!File.Exists(text2))
						{
							logger.Info("GetAnimatedGifsFile Path is Not Found===>");
						}
						else
						{
							if (!IsCanClickStop || IsScaningComplete)
							{
								return;
							}
							// The thumbnail is named "<name>_.jpg" beside the pulled file. If that
							// name already exists, the counter is inserted instead. For example,
							// "a.gif" gives "a_.jpg", then "a_0_.jpg" on the first collision and
							// "a_1_.jpg" on the next one in the same call.
							string text3 = Path.Combine(text, fileNameWithoutExtension + "_.jpg");
							if (File.Exists(text3))
							{
								text3 = Path.Combine(text, string.Concat(new object[]
								{
									fileNameWithoutExtension,
									"_",
									num,
									"_.jpg"
								}));
								num++;
							}
							BusinessDataInfo businessDataInfo = new BusinessDataInfo();
							businessDataInfo.TitleParent = "Animated Gifs";
							businessDataInfo.LocalPath = text2;
							// If thumbnail generation does not return ErrorCode.OK, the GIF itself
							// is used as the thumbnail path.
							if (decoderThumb.FFmpegThumbnailerGenerate(text2, text3) == ErrorCode.OK)
							{
								businessDataInfo.ThumbPath = text3;
							}
							else
							{
								businessDataInfo.ThumbPath = text2;
							}
							businessDataInfo.TitleName = PathExtension.TSGetFileName(text2);
							businessDataInfo.CreateTime = DateTime.Parse(androidFileInfo.Time).ToString("yyyy/MM/dd HH:mm");
							businessDataInfo.DataSize = androidFileInfo.Size;
							businessDataInfo.ExtensionName = extension;
							businessDataInfo.IsDeleteData = false;
							AnimatedGifsClassification.AllDataFileInfos.Add(businessDataInfo);
							AnimatedGifsInfoFiles.Add(businessDataInfo);
							AnimatedGifsCountTotal++;
							AnimatedGifsSearchCountTotal = AnimatedGifsCountTotal;
							AllDataCountTotal++;
						}
					}
					else
					{
						logger.Info(string.Concat(new string[]
						{
							"GetAnimatedGifsFile AdbPullFileWithTimeOut failed===>",
							num2.ToString(),
							";dirOne.Name===>",
							androidFileInfo.Name
						}));
					}
					pullFileCount++;
				}
			}
			catch (Exception ex)
			{
				logger.Error("GetAnimatedGifsInfoData Exception===>" + ex.ToString());
			}
		}

		/// <summary>
		/// Same flow as the wallpaper method for the images directory, into tempBigPath\Images. The
		/// pulled file serves as its own thumbnail.
		/// </summary>
		private void GetImagesInfoData(AndroidDirectoryInfo imageDirectory)
		{
			try
			{
				string text = Path.Combine(tempBigPath, "Images");
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				foreach (AndroidFileInfo androidFileInfo in imageDirectory.ChildFiles)
				{
					if (!IsCanClickStop)
					{
						break;
					}
					string fileName = Path.GetFileName(androidFileInfo.Name);
					string extension = Path.GetExtension(androidFileInfo.Name);
					string text2 = Path.Combine(text, fileName);
					int num = (int)_adbService.AdbPullFileWithTimeOut(androidFileInfo.Name, text2, 180000U);
					if (num == 0)
					{
						if (!File.Exists(text2))
						{
							logger.Info("GetImagesFile Path is Not Found===>");
						}
						else
						{
							// Re-checked after the pull for the same reason as in the wallpaper
							// method.
							if (!IsCanClickStop || IsScaningComplete)
							{
								return;
							}
							BusinessDataInfo businessDataInfo = new BusinessDataInfo();
							businessDataInfo.TitleParent = "Images";
							businessDataInfo.LocalPath = text2;
							businessDataInfo.ThumbPath = text2;
							businessDataInfo.TitleName = PathExtension.TSGetFileName(text2);
							businessDataInfo.CreateTime = DateTime.Parse(androidFileInfo.Time).ToString("yyyy/MM/dd HH:mm");
							businessDataInfo.DataSize = androidFileInfo.Size;
							businessDataInfo.ExtensionName = extension;
							businessDataInfo.IsDeleteData = false;
							ImagesClassification.AllDataFileInfos.Add(businessDataInfo);
							ImagesInfoFiles.Add(businessDataInfo);
							ImagesCountTotal++;
							ImagesSearchCountTotal = ImagesCountTotal;
							AllDataCountTotal++;
						}
					}
					else
					{
						logger.Info(string.Concat(new string[]
						{
							"GetImagesFile AdbPullFileWithTimeOut failed===>",
							num.ToString(),
							";dirOne.Name===>",
							androidFileInfo.Name
						}));
					}
					pullFileCount++;
				}
			}
			catch (Exception ex)
			{
				logger.Error("GetImagesInfoData Exception===>" + ex.ToString());
			}
		}

		/// <summary>
		/// Same flow as the wallpaper method for profile photos, into tempBigPath\ProfilePhotos,
		/// with the pulled file as its own thumbnail.
		/// </summary>
		private void GetProfilePhotosInfoData(AndroidDirectoryInfo photosDirectory)
		{
			try
			{
				string text = Path.Combine(tempBigPath, "ProfilePhotos");
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				foreach (AndroidFileInfo androidFileInfo in photosDirectory.ChildFiles)
				{
					if (!IsCanClickStop)
					{
						break;
					}
					string fileName = Path.GetFileName(androidFileInfo.Name);
					string extension = Path.GetExtension(androidFileInfo.Name);
					string text2 = Path.Combine(text, fileName);
					int num = (int)_adbService.AdbPullFileWithTimeOut(androidFileInfo.Name, text2, 180000U);
					if (num == 0)
					{
						if (!File.Exists(text2))
						{
							logger.Info("GetProfilePhotosFile Path is Not Found===>");
						}
						else
						{
							// Re-checked after the pull for the same reason as in the wallpaper
							// method.
							if (!IsCanClickStop || IsScaningComplete)
							{
								return;
							}
							BusinessDataInfo businessDataInfo = new BusinessDataInfo();
							businessDataInfo.TitleParent = "Profile Photos";
							businessDataInfo.LocalPath = text2;
							businessDataInfo.ThumbPath = text2;
							businessDataInfo.TitleName = PathExtension.TSGetFileName(text2);
							businessDataInfo.CreateTime = DateTime.Parse(androidFileInfo.Time).ToString("yyyy/MM/dd HH:mm");
							businessDataInfo.DataSize = androidFileInfo.Size;
							businessDataInfo.ExtensionName = extension;
							businessDataInfo.IsDeleteData = false;
							ProfilePhotosClassification.AllDataFileInfos.Add(businessDataInfo);
							ProfilePhotosInfoFiles.Add(businessDataInfo);
							ProfilePhotosCountTotal++;
							ProfilePhotosSearchCountTotal = ProfilePhotosCountTotal;
							AllDataCountTotal++;
						}
					}
					else
					{
						logger.Info(string.Concat(new string[]
						{
							"GetProfilePhotosFile AdbPullFileWithTimeOut failed===>",
							num.ToString(),
							";dirOne.Name===>",
							androidFileInfo.Name
						}));
					}
					pullFileCount++;
				}
			}
			catch (Exception ex)
			{
				logger.Error("GetProfilePhotosInfoData Exception===>" + ex.ToString());
			}
		}

		/// <summary>
		/// Pulls reply attachments into tempBigPath\ReplyAttachments. Entries whose extension looks
		/// like video are marked IsReplyVideo and get a generated JPEG thumbnail. All other
		/// attachments use the pulled file as the thumbnail.
		/// </summary>
		private void GetReplyAttachmentsInfoData(AndroidDirectoryInfo attachmentsDirectory)
		{
			try
			{
				// Collision counter for thumbnail names, as in the GIF method. It starts at 0 on
				// each call.
				int num = 0;
				string text = Path.Combine(tempBigPath, "ReplyAttachments");
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				foreach (AndroidFileInfo androidFileInfo in attachmentsDirectory.ChildFiles)
				{
					if (!IsCanClickStop)
					{
						break;
					}
					string fileName = Path.GetFileName(androidFileInfo.Name);
					string extension = Path.GetExtension(androidFileInfo.Name);
					string text2 = Path.Combine(text, fileName);
					string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(androidFileInfo.Name);
					int num2 = (int)_adbService.AdbPullFileWithTimeOut(androidFileInfo.Name, text2, 180000U);
					if (num2 == 0)
					{
						if (!File.Exists(text2))
						{
							logger.Info("GetReplyAttachmentsFile Path is Not Found===>");
						}
						else
						{
							if (!IsCanClickStop || IsScaningComplete)
							{
								return;
							}
							// Thumbnail names follow the GIF method's "<name>_.jpg" /
							// "<name>_<num>_.jpg" scheme. A name is reserved even for non-video
							// files, and those never use it.
							string text3 = Path.Combine(text, fileNameWithoutExtension + "_.jpg");
							if (File.Exists(text3))
							{
								text3 = Path.Combine(text, string.Concat(new object[]
								{
									fileNameWithoutExtension,
									"_",
									num,
									"_.jpg"
								}));
								num++;
							}
							BusinessDataInfo businessDataInfo = new BusinessDataInfo();
							businessDataInfo.TitleParent = "Quick Reply Attachments";
							// The extension includes its dot and is lower-cased before the
							// substring tests; for example, ".MP4" becomes ".mp4", which contains
							// "mp4".
							if (extension.ToLower().Contains("mp4") || extension.ToLower().Contains("avi") || extension.ToLower().Contains("flv") || extension.ToLower().Contains("mkv") || extension.ToLower().Contains("mov") || extension.ToLower().Contains("swf") || extension.ToLower().Contains("vob") || extension.ToLower().Contains("webm") || extension.ToLower().Contains("wmv"))
							{
								businessDataInfo.IsReplyVideo = true;
								// If generation fails, the video file path itself is stored as the
								// thumbnail.
								if (decoderThumb.FFmpegThumbnailerGenerate(text2, text3) == ErrorCode.OK)
								{
									businessDataInfo.ThumbPath = text3;
								}
								else
								{
									businessDataInfo.ThumbPath = text2;
								}
							}
							else
							{
								businessDataInfo.IsReplyVideo = false;
								businessDataInfo.ThumbPath = text2;
							}
							businessDataInfo.LocalPath = text2;
							businessDataInfo.TitleName = PathExtension.TSGetFileName(text2);
							businessDataInfo.CreateTime = DateTime.Parse(androidFileInfo.Time).ToString("yyyy/MM/dd HH:mm");
							businessDataInfo.DataSize = androidFileInfo.Size;
							businessDataInfo.ExtensionName = extension;
							businessDataInfo.IsDeleteData = false;
							ReplyAttachmentsClassification.AllDataFileInfos.Add(businessDataInfo);
							ReplyAttachmentsInfoFiles.Add(businessDataInfo);
							ReplyAttachmentsCountTotal++;
							ReplyAttachmentsSearchCountTotal = ReplyAttachmentsCountTotal;
							AllDataCountTotal++;
						}
					}
					else
					{
						logger.Info(string.Concat(new string[]
						{
							"GetReplyAttachmentsFile AdbPullFileWithTimeOut failed===>",
							num2.ToString(),
							";dirOne.Name===>",
							androidFileInfo.Name
						}));
					}
					// Counted for every attempted pull, as in the other Get* methods.
					pullFileCount++;
				}
			}
			catch (Exception ex)
			{
				logger.Error("GetReplyAttachmentsInfoData Exception===>" + ex.ToString());
			}
		}
        #endregion 
    }
}
