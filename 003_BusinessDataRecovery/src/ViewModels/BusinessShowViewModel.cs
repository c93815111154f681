/*
 * Holds the bindable state of a screen that shows Android files sorted into ten categories:
 * wallpaper, animated GIFs, images, profile photos, reply attachments, stickers, voice notes,
 * audio, video and documents. Each category has a total count, a search count, a nullable check
 * state, a nullable selected state, a file collection and a classification, and each setter raises
 * a change notification under its own property name. OnActivate resets this state through
 * IntiData, creates a new thumbnail decoder and, when a current device exists, builds ADB and
 * connection services for it. OnViewLoaded then starts ChangeProgress on a background task, gated
 * by the isFirstLoad flag that IntiData sets to true.
 */
using AndroidProc;
using AppService;
using AppService.Command;
using AppService.Core;
using AppService.Exchange;
using AppService.Message;
using AppService.Messenger;
using AppService.VVM;
using BusinessDataRecovery.BusinessLogics;
using BusinessDataRecovery.Configuration;
using BusinessDataRecovery.Databases;
using BusinessDataRecovery.Dialogs;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.ViewModels;
using BusinessDataRecovery.Views;
using RegisterAndLog;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TSWpfToolKit;
using UltData.Common;
using UltData.Utils;
using UltData.XmlSettings;
using UltData_Android.Themes.Controls;
using thumbnaildecoder;

namespace BusinessDataRecovery.ViewModels
{
	public partial class BusinessShowViewModel : ViewModelBase
	{
		#region Fields

		/// <summary>
		/// Created in OnActivate only when the device manager has a current device; with no device,
		/// whatever value it held before is kept.
		/// </summary>
		private ConnectionService _conService;
		/// <summary>
		/// Replaced by a new CacheDecoder on every OnActivate, then set up with the config and logs
		/// folders under the application's base directory.
		/// </summary>
		CacheDecoder decoderThumb;
		/// <summary>
		/// IntiData sets this to false at each activation, alongside setting IsCanClickStop to
		/// true.
		/// </summary>
		private bool isClickStop;
		private Task analysisDataTask;
		private CancellationTokenSource analysisDataCts;  //任务取消通知
		private CancellationToken analysisDataToken;  //任务取消的Token，由cts.Token获得
		private int visibCount;
		private bool stopExport;
		private BusinessExportDialog dialogNo;
		private BusinessExportDialog dialog;

		private bool getSelectDataSize = false; //是否开启了获取已选数据大小线程
		private int pullFileCount = 0;//拉取文件数量
		private int totleFilesCount = 0;//总共文件数量
		/// <summary>
		/// Reset to 0 directly in OnActivate rather than in IntiData.
		/// </summary>
		private int scanTimeCount = 0; // 扫描计时

		//WallPaper路径
		private AndroidDirectoryInfo WallPaperDirectoryInfo;
		//AnimatedGifs路径
		private AndroidDirectoryInfo AnimatedGifsDirectoryInfo;
		//Images路径
		private AndroidDirectoryInfo ImagesDirectoryInfo;
		//ProfilePhotos路径
		private AndroidDirectoryInfo ProfilePhotosDirectoryInfo;
		//ReplyAttachments路径
		private AndroidDirectoryInfo ReplyAttachmentsDirectoryInfo;
		//Stickers路径
		private AndroidDirectoryInfo StickersDirectoryInfo;
		//VoiceNotes路径
		private AndroidDirectoryInfo VoiceNotesDirectoryInfo;
		//Audio路径
		private AndroidDirectoryInfo AudioDirectoryInfo;
		//Video路径
		private AndroidDirectoryInfo VideoDirectoryInfo;
		//Document路径
		private AndroidDirectoryInfo DocumentDirectoryInfo;

		/// <summary>
		/// IntiData sets this to true at each activation, so the stop action is enabled again
		/// before a new scan.
		/// </summary>
		public bool IsCanClickStop {
			get { return isCanClickStop; }
			set { isCanClickStop = value; NotifyOfPropertyChange("IsCanClickStop"); }
		}

		public int DialogExportCount {
			get { return dialogExportCount; }
			set { dialogExportCount = value; NotifyOfPropertyChange("DialogExportCount"); }
		}

		//开启进度条
		public double ExportValue {
			get { return exportValue; }
			set { exportValue = value; NotifyOfPropertyChange("ExportValue"); }
		}

		/// <summary>
		/// Works as a counter: OnActivate resets it to 0 and every assignment to
		/// CurrentTbSelectedInfoType adds 1, so it reads 1 after the first tab selection and 2
		/// after the second.
		/// </summary>
		public int FirstSelectedTbType { // 如果初始选择的是All Data界面，则第一次点击“搜索”显示 搜索结果为空
			get { return firstSelectedTbTyle; }
			set { firstSelectedTbTyle = value; NotifyOfPropertyChange("FirstSelectedTbType"); }
		}
		public bool IsClickSearch {
			get { return isClickSearch; }
			set { isClickSearch = value; NotifyOfPropertyChange("IsClickSearch"); }
		}
		/// <summary>
		/// IntiData sets this to false at each activation.
		/// </summary>
		public bool IsScaningComplete {
			get { return isScaningComplete; }
			set { isScaningComplete = value; NotifyOfPropertyChange("IsScaningComplete"); }
		}
		public bool IsSearchKey {
			get { return isSearchKey; }
			set { isSearchKey = value; NotifyOfPropertyChange("IsSearchKey"); }
		}

		/// <summary>
		/// OnActivate first clears this to an empty string, then fills it as Manufacture(Model)
		/// only when a current device exists.
		/// </summary>
		public string DeviceModel {
			get { return deviceModel; }
			set { deviceModel = value; NotifyOfPropertyChange("DeviceModel"); }
		}
		/// <summary>
		/// IntiData starts the progress at 1, not 0.
		/// </summary>
		public double ValueProgress {
			get { return valueProgress; }
			set { valueProgress = value; NotifyOfPropertyChange("ValueProgress"); }
		}

		public int TimeValue {
			get { return timeValue; }
			set { timeValue = value; NotifyOfPropertyChange("TimeValue"); }
		}
		/// <summary>
		/// OnActivate sets this to TimeSpan(0, 0, 300), which normalises to 00:05:00.
		/// </summary>
		public TimeSpan RemainTime {
			get { return remainTime; }
			set { remainTime = value; NotifyOfPropertyChange("RemainTime"); }
		}

		//WallPaper数量total
		public int WallPaperCountTotal {
			// Every category repeats this group of four properties (total count, search count,
			// check state, selected state); IntiData sets every count to 0 and every state to
			// false.
			get { return wallPaperCountTotal; }
			set { wallPaperCountTotal = value; NotifyOfPropertyChange("WallPaperCountTotal"); }
		}
		//WallPaper搜索数量
		public int WallPaperSearchCountTotal {
			get { return wallPaperSearchCountTotal; }
			set { wallPaperSearchCountTotal = value; NotifyOfPropertyChange("WallPaperSearchCountTotal"); }
		}
		//状态-WallPaper
		public bool? WallPaperCheckState {
			// Check and selected states are bool?, so a binding can carry a third value, null;
			// IntiData itself only ever assigns false.
			get { return wallPaperCheckState; }
			set { wallPaperCheckState = value; NotifyOfPropertyChange("WallPaperCheckState"); }
		}
		//选中-WallPaper
		public bool? WallPaperSelectedState {
			get { return wallPaperSelectedState; }
			set { wallPaperSelectedState = value; NotifyOfPropertyChange("WallPaperSelectedState"); }
		}

		//AnimatedGifs数量total
		public int AnimatedGifsCountTotal {
			get { return animatedGifsCountTotal; }
			set { animatedGifsCountTotal = value; NotifyOfPropertyChange("AnimatedGifsCountTotal"); }
		}
		//AnimatedGifs搜索数量
		public int AnimatedGifsSearchCountTotal {
			get { return animatedGifsSearchCountTotal; }
			set { animatedGifsSearchCountTotal = value; NotifyOfPropertyChange("AnimatedGifsSearchCountTotal"); }
		}
		//状态-AnimatedGifs
		public bool? AnimatedGifsCheckState {
			get { return animatedGifsCheckState; }
			set { animatedGifsCheckState = value; NotifyOfPropertyChange("AnimatedGifsCheckState"); }
		}
		//选中-AnimatedGifs
		public bool? AnimatedGifsSelectedState {
			get { return animatedGifsSelectedState; }
			set { animatedGifsSelectedState = value; NotifyOfPropertyChange("AnimatedGifsSelectedState"); }
		}

		//Images数量total
		public int ImagesCountTotal {
			get { return imagesCountTotal; }
			set { imagesCountTotal = value; NotifyOfPropertyChange("ImagesCountTotal"); }
		}
		//Images搜索数量
		public int ImagesSearchCountTotal {
			get { return imagesSearchCountTotal; }
			set { imagesSearchCountTotal = value; NotifyOfPropertyChange("ImagesSearchCountTotal"); }
		}
		//状态-Images
		public bool? ImagesCheckState {
			get { return imagesCheckState; }
			set { imagesCheckState = value; NotifyOfPropertyChange("ImagesCheckState"); }
		}
		//选中-Images
		public bool? ImagesSelectedState {
			get { return imagesSelectedState; }
			set { imagesSelectedState = value; NotifyOfPropertyChange("ImagesSelectedState"); }
		}

		//ProfilePhotos数量total
		public int ProfilePhotosCountTotal {
			get { return profilePhotosCountTotal; }
			set { profilePhotosCountTotal = value; NotifyOfPropertyChange("ProfilePhotosCountTotal"); }
		}
		//ProfilePhotos搜索数量
		public int ProfilePhotosSearchCountTotal {
			get { return profilePhotosSearchCountTotal; }
			set { profilePhotosSearchCountTotal = value; NotifyOfPropertyChange("ProfilePhotosSearchCountTotal"); }
		}
		//状态-ProfilePhotos
		public bool? ProfilePhotosCheckState {
			get { return profilePhotosCheckState; }
			set { profilePhotosCheckState = value; NotifyOfPropertyChange("ProfilePhotosCheckState"); }
		}
		//选中-ProfilePhotos
		public bool? ProfilePhotosSelectedState {
			get { return profilePhotosSelectedState; }
			set { profilePhotosSelectedState = value; NotifyOfPropertyChange("ProfilePhotosSelectedState"); }
		}

		//ReplyAttachments数量total
		public int ReplyAttachmentsCountTotal {
			get { return replyAttachmentsCountTotal; }
			set { replyAttachmentsCountTotal = value; NotifyOfPropertyChange("ReplyAttachmentsCountTotal"); }
		}
		//ReplyAttachments搜索数量
		public int ReplyAttachmentsSearchCountTotal {
			get { return replyAttachmentsSearchCountTotal; }
			set { replyAttachmentsSearchCountTotal = value; NotifyOfPropertyChange("ReplyAttachmentsSearchCountTotal"); }
		}
		//状态-ReplyAttachments
		public bool? ReplyAttachmentsCheckState {
			get { return replyAttachmentsCheckState; }
			set { replyAttachmentsCheckState = value; NotifyOfPropertyChange("ReplyAttachmentsCheckState"); }
		}
		//选中-ReplyAttachments
		public bool? ReplyAttachmentsSelectedState {
			get { return replyAttachmentsSelectedState; }
			set { replyAttachmentsSelectedState = value; NotifyOfPropertyChange("ReplyAttachmentsSelectedState"); }
		}

		//VideoCountTotal数量total
		public int VideoCountTotal {
			get { return videoCountTotal; }
			set { videoCountTotal = value; NotifyOfPropertyChange("VideoCountTotal"); }
		}
		//VideoCount搜索数量
		public int VideoSearchCountTotal {
			get { return videoSearchCountTotal; }
			set { videoSearchCountTotal = value; NotifyOfPropertyChange("VideoSearchCountTotal"); }
		}

		//状态-Video
		public bool? VideoCheckState {
			get { return videoCheckState; }
			set { videoCheckState = value; NotifyOfPropertyChange("VideoCheckState"); }
		}

		//选中-Video
		public bool? VideoSelectedState {
			get { return videoSelectedState; }
			set { videoSelectedState = value; NotifyOfPropertyChange("VideoSelectedState"); }
		}

		//AudioCountTotal数量total
		public int AudioCountTotal {
			get { return audioCountTotal; }
			set { audioCountTotal = value; NotifyOfPropertyChange("AudioCountTotal"); }
		}
		//AudioCount搜索数量
		public int AudioSearchCountTotal {
			get { return audioSearchCountTotal; }
			set { audioSearchCountTotal = value; NotifyOfPropertyChange("AudioSearchCountTotal"); }
		}

		//状态-Audio
		public bool? AudioCheckState {
			get { return audioCheckState; }
			set { audioCheckState = value; NotifyOfPropertyChange("AudioCheckState"); }
		}

		//选中-Audio
		public bool? AudioSelectedState {
			get { return audioSelectedState; }
			set { audioSelectedState = value; NotifyOfPropertyChange("AudioSelectedState"); }
		}

		//DocumentCount数量total
		public int DocumentCountTotal {
			get { return documentCountTotal; }
			set { documentCountTotal = value; NotifyOfPropertyChange("DocumentCountTotal"); }
		}
		//DocumentCount搜索数量
		public int DocumentSearchCountTotal {
			get { return documentSearchCountTotal; }
			set { documentSearchCountTotal = value; NotifyOfPropertyChange("DocumentSearchCountTotal"); }
		}

		//状态-Document
		public bool? DocumentCheckState {
			get { return documentCheckState; }
			set { documentCheckState = value; NotifyOfPropertyChange("DocumentCheckState"); }
		}

		//选中-Document
		public bool? DocumentSelectedState {
			get { return documentSelectedState; }
			set { documentSelectedState = value; NotifyOfPropertyChange("DocumentSelectedState"); }
		}

		// StickersCountTotal数量total
		public int StickersCountTotal {
			get { return stickersCountTotal; }
			set { stickersCountTotal = value; NotifyOfPropertyChange("StickersCountTotal"); }
		}
		// StickersCount搜索数量
		public int StickersSearchCountTotal {
			get { return stickersSearchCountTotal; }
			set { stickersSearchCountTotal = value; NotifyOfPropertyChange("StickersSearchCountTotal"); }
		}

		//状态-StickersCount
		public bool? StickersCheckState {
			get { return stickersCheckState; }
			set { stickersCheckState = value; NotifyOfPropertyChange("StickersCheckState"); }
		}

		//选中-StickersCount
		public bool? StickersSelectedState {
			get { return stickersSelectedState; }
			set { stickersSelectedState = value; NotifyOfPropertyChange("StickersSelectedState"); }
		}

		// VoiceNotesCount数量total
		public int VoiceNotesCountTotal {
			get { return voiceNotesCountTotal; }
			set { voiceNotesCountTotal = value; NotifyOfPropertyChange("VoiceNotesCountTotal"); }
		}
		// VoiceNotesCount搜索数量
		public int VoiceNotesSearchCountTotal {
			get { return voiceNotesSearchCountTotal; }
			set { voiceNotesSearchCountTotal = value; NotifyOfPropertyChange("VoiceNotesSearchCountTotal"); }
		}

		//状态-VoiceNotesCount
		public bool? VoiceNotesCheckState {
			get { return voiceNotesCheckState; }
			set { voiceNotesCheckState = value; NotifyOfPropertyChange("VoiceNotesCheckState"); }
		}

		//选中-VoiceNotesCount
		public bool? VoiceNotesSelectedState {
			get { return voiceNotesSelectedState; }
			set { voiceNotesSelectedState = value; NotifyOfPropertyChange("VoiceNotesSelectedState"); }
		}

		//AllData数量total
		public int AllDataCountTotal {
			// IntiData resets this to 0 along with the per-category totals.
			get { return allDataCountTotal; }
			set { allDataCountTotal = value; NotifyOfPropertyChange("AllDataCountTotal"); }
		}

		//状态-All Data
		public bool? AllDataCheckState {
			// Nullable like the category check states; IntiData sets it to false before the
			// category states are reset.
			get { return allDataCheckState; }
			set { allDataCheckState = value; NotifyOfPropertyChange("AllDataCheckState"); }
		}

		public int CurrentTbSelectedInfoType {
			get { return currentTbSelectedInfoType; }
			// Every assignment, even of the same value, increments FirstSelectedTbType, whose
			// change notification is raised before this property's own.
			set { currentTbSelectedInfoType = value; FirstSelectedTbType++; NotifyOfPropertyChange("CurrentTbSelectedInfoType"); }
		}
		public string CurrentComboxType {
			get { return currentComboxType; }
			set { currentComboxType = value; NotifyOfPropertyChange("CurrentComboxType"); }
		}
		public string SearchKeyword {
			get { return searchKeyword; }
			set { searchKeyword = value; NotifyOfPropertyChange("SearchKeyword"); }
		}

		public AsyncObservableCollection<BusinessDataInfo> WallPaperInfoFiles {
			// Setting a collection replaces the whole instance and raises a notification, so bound
			// views switch to the new collection; IntiData leaves these collections untouched
			// between activations.
			get { return wallPaperInfoFiles; }
			set { wallPaperInfoFiles = value; NotifyOfPropertyChange("WallPaperInfoFiles"); }
		}

		public DataFileClassification WallPaperClassification {
			// Get-only and raises no change notification; its backing field is assigned outside
			// these accessors.
			get { return wallPaperClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> VideoInfoFiles {
			get { return videoInfoFiles; }
			set { videoInfoFiles = value; NotifyOfPropertyChange("VideoInfoFiles"); }
		}

		public DataFileClassification VideoClassification {
			get { return videoClassification; }
		}
		public AsyncObservableCollection<BusinessDataInfo> AudioInfoFiles {
			get { return audioInfoFiles; }
			set { audioInfoFiles = value; NotifyOfPropertyChange("AudioInfoFiles"); }
		}

		public DataFileClassification AudioClassification {
			get { return audioClassification; }
		}
		public AsyncObservableCollection<BusinessDataInfo> DocumentInfoFiles {
			get { return documentInfoFiles; }
			set { documentInfoFiles = value; NotifyOfPropertyChange("DocumentInfoFiles"); }
		}

		public DataFileClassification DocumentClassification {
			get { return documentClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> AnimatedGifsInfoFiles {
			get { return animatedGifsInfoFiles; }
			set { animatedGifsInfoFiles = value; NotifyOfPropertyChange("AnimatedGifsInfoFiles"); }
		}

		public DataFileClassification AnimatedGifsClassification {
			get { return animatedGifsClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> ImagesInfoFiles {
			get { return imagesInfoFiles; }
			set { imagesInfoFiles = value; NotifyOfPropertyChange("ImagesInfoFiles"); }
		}

		public DataFileClassification ImagesClassification {
			get { return imagesClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> ProfilePhotosInfoFiles {
			get { return profilePhotosInfoFiles; }
			set { profilePhotosInfoFiles = value; NotifyOfPropertyChange("ProfilePhotosInfoFiles"); }
		}

		public DataFileClassification ProfilePhotosClassification {
			get { return profilePhotosClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> ReplyAttachmentsInfoFiles {
			get { return replyAttachmentsInfoFiles; }
			set { replyAttachmentsInfoFiles = value; NotifyOfPropertyChange("ReplyAttachmentsInfoFiles"); }
		}

		public DataFileClassification ReplyAttachmentsClassification {
			get { return replyAttachmentsClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> StickersInfoFiles {
			get { return stickersInfoFiles; }
			set { stickersInfoFiles = value; NotifyOfPropertyChange("StickersInfoFiles"); }
		}

		public DataFileClassification StickersClassification {
			get { return stickersClassification; }
		}

		public AsyncObservableCollection<BusinessDataInfo> VoiceNotesInfoFiles {
			get { return voiceNotesInfoFiles; }
			set { voiceNotesInfoFiles = value; NotifyOfPropertyChange("VoiceNotesInfoFiles"); }
		}

		public DataFileClassification VoiceNotesClassification {
			get { return voiceNotesClassification; }
		}

		public DataFileClassification SearchClassification {
			get {
				// Unlike the per-category classifications, this one has a setter that raises a
				// change notification.
				return searchClassification;
			}
			set {
				searchClassification = value;
				NotifyOfPropertyChange("SearchClassification");
			}
		}

		#endregion Fields
		#region Private
		//窗口启动

		public override void OnViewLoaded(IView view)
		{
			// Runs on a thread-pool thread, so ChangeProgress executes off the UI thread and only
			// while isFirstLoad is true; IntiData re-arms the flag at each activation.
			Task.Factory.StartNew(() =>
			{
				if (isFirstLoad)
				{
					isFirstLoad = false;
					ChangeProgress();
				}
			});
			// Called right away, without waiting for the background task to finish.
			base.OnViewLoaded(view);
		}

		public override void OnActivate()
		{
			// Broadcasts false on the StopAppDataTimerStartFlag channel of the default messenger
			// before any local state is reset.
			Messenger.Default.Send<bool>(false, CommonMessageType.StopAppDataTimerStartFlag);
			DeviceModel = string.Empty;
			// RemainTime and countTrueTime are both set from the same 300-second value here.
			RemainTime = new TimeSpan(0, 0, 300);
			FirstSelectedTbType = 0;
			countTrueTime = 300;
			scanTimeCount = 0;
			// A new decoder is created at each activation, before IntiData runs.
			decoderThumb = new CacheDecoder();
			// The returned error code is only written to the log; activation continues whatever
			// the value.
			ErrorCode errorInit = decoderThumb.AndroidFilePathInit(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
			logger.Info("Business AndroidFilePathInit Error===>" + errorInit.ToString());
			// Uses the same config and logs folders as the path initialisation above; its return
			// value is not examined.
			decoderThumb.InitFFmpegThumbnailer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
			// 初始化数据
			IntiData();

			// Runs after IntiData and before the device setup, so the services below are built
			// only after every counter and state has been reset.
			base.OnActivate();

			//获取当前选择的设备
			if (_deviceManager != null && _deviceManager.CurrentDevice != null)
			{
				// For example, Manufacture "Maker" and Model "X1" give the text "Maker(X1)".
				DeviceModel = _deviceManager.CurrentDevice.Manufacture + "(" + _deviceManager.CurrentDevice.Model + ")";
				DeviceBaseInfo currentDevice = _deviceManager.CurrentDevice;
				//初始化ADB连接
				_adbService = new AdbService(currentDevice);
				//初始化连接服务
				_conService = new ConnectionService(_deviceManager);

				// Logs status, serial, model, manufacturer, OS version and name in that order,
				// then stores the serial in scanSearilKey.
				if (currentDevice != null)
				{
					logger.Info(currentDevice.Status.ToString());
					logger.Info(currentDevice.Serial);
					logger.Info(currentDevice.Model);
					logger.Info(currentDevice.Manufacture);
					logger.Info(currentDevice.OSVersion);
					logger.Info(currentDevice.Name);
					// The device serial is kept as scanSearilKey for later scan work.
					scanSearilKey = currentDevice.Serial;
				}
			}
		}
		//初始化数据
		private void IntiData()
		{
			// Puts the screen back into its pre-scan state: scan not complete, stop not yet
			// clicked and stop enabled, no keyword search.
			IsScaningComplete = false;
			isClickStop = false;
			IsCanClickStop = true;
			IsSearchKey = false;
			ValueProgress = 1;

			// The All Data check state is cleared before the ten per-category check states.
			AllDataCheckState = false;

			WallPaperCheckState = false;
			AnimatedGifsCheckState = false;
			ImagesCheckState = false;
			ProfilePhotosCheckState = false;
			ReplyAttachmentsCheckState = false;
			StickersCheckState = false;
			VideoCheckState = false;
			AudioCheckState = false;
			DocumentCheckState = false;
			VoiceNotesCheckState = false;

			// All ten selected states are set to false, matching the check states above.
			WallPaperSelectedState = false;
			AnimatedGifsSelectedState = false;
			ImagesSelectedState = false;
			ProfilePhotosSelectedState = false;
			ReplyAttachmentsSelectedState = false;
			StickersSelectedState = false;
			VoiceNotesSelectedState = false;
			VideoSelectedState = false;
			AudioSelectedState = false;
			DocumentSelectedState = false;

			// Both the total and the search count of each category return to 0, so counts from an
			// earlier device or scan do not carry over.
			WallPaperCountTotal = 0;
			WallPaperSearchCountTotal = 0;

			AnimatedGifsCountTotal = 0;
			AnimatedGifsSearchCountTotal = 0;

			ImagesCountTotal = 0;
			ImagesSearchCountTotal = 0;

			ProfilePhotosCountTotal = 0;
			ProfilePhotosSearchCountTotal = 0;

			ReplyAttachmentsCountTotal = 0;
			ReplyAttachmentsSearchCountTotal = 0;

			StickersCountTotal = 0;
			StickersSearchCountTotal = 0;

			VoiceNotesCountTotal = 0;
			VoiceNotesSearchCountTotal = 0;

			VideoCountTotal = 0;
			VideoSearchCountTotal = 0;
			AudioCountTotal = 0;
			AudioSearchCountTotal = 0;
			DocumentCountTotal = 0;
			DocumentSearchCountTotal = 0;

			// Clears the flag for the selected-size thread and zeroes the pulled-file and
			// total-file counters.
			getSelectDataSize = false;
			pullFileCount = 0;
			totleFilesCount = 0;

			AllDataCountTotal = 0;
			// Re-arms the one-time ChangeProgress call in OnViewLoaded.
			isFirstLoad = true;
			// All ten directory handles are set to null, and each stays null until code outside
			// IntiData assigns it again.
			WallPaperDirectoryInfo = null;
			AnimatedGifsDirectoryInfo = null;
			ImagesDirectoryInfo = null;
			ProfilePhotosDirectoryInfo = null;
			ReplyAttachmentsDirectoryInfo = null;
			StickersDirectoryInfo = null;
			VoiceNotesDirectoryInfo = null;
			AudioDirectoryInfo = null;
			VideoDirectoryInfo = null;
			DocumentDirectoryInfo = null;
		}

		private int dialogExportCount;
		private double exportValue;
		/// <summary>
		/// Backing field of FirstSelectedTbType; its spelling differs from the property name.
		/// </summary>
		private int firstSelectedTbTyle;
		private bool isClickSearch;
		private bool isScaningComplete;
		private bool isSearchKey;
		private int timeValue;
		private TimeSpan remainTime;
		private int wallPaperCountTotal;
		private int wallPaperSearchCountTotal;
		private int animatedGifsCountTotal;
		private int animatedGifsSearchCountTotal;
		private int imagesCountTotal;
		private int imagesSearchCountTotal;
		private int profilePhotosCountTotal;
		private int profilePhotosSearchCountTotal;
		private int replyAttachmentsCountTotal;
		private int replyAttachmentsSearchCountTotal;
		private int videoCountTotal;
		private int videoSearchCountTotal;
		private int audioCountTotal;
		private int audioSearchCountTotal;
		private int documentCountTotal;
		private int documentSearchCountTotal;
		private int stickersCountTotal;
		private int stickersSearchCountTotal;
		private int voiceNotesCountTotal;
		private int voiceNotesSearchCountTotal;
		private int allDataCountTotal;
		/// <summary>
		/// Written only through CurrentTbSelectedInfoType, whose setter also bumps
		/// FirstSelectedTbType.
		/// </summary>
		private int currentTbSelectedInfoType;//当前选择扫描类型，（扫描模式切换通知）
		private int oldPullFileNumber = 0;//记录拉取时的记录，判定接下来是否为0[手机已经关闭了链接，不再做文件操作，直接跳出]
		private OkMessageDialogCustom okMessageDialog;//打开国际化提示框
		#endregion Private
	}
}
