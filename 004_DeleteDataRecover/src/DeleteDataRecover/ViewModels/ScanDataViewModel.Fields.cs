/*
 * Holds only the state of ScanDataViewModel. Every field gets its value from an initializer, so no
 * collection is null once the empty constructor has run. Most fields come in parallel sets, one
 * per data kind: an AsyncObservableCollection of items, a DataFileClassification whose three lists
 * start empty, a pair of nullable check and selected flags, and a plain list of MoreDataFileInfo.
 * Shared scalars sit beside these sets, among them counters, keyword strings, a busy flag and a
 * one-second timer, for the class's methods to read and update.
 */
using Newtonsoft.Json.Linq;
using AppService.Core;
using AppService.Model;
using AppService.Service;
using AppService.Service.LinkSocket;
using DeleteDataRecover.Commons;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.Models;
using DeleteDataRecover.StaticHelpers;
using DeleteDataRecover.ViewModels;
using DeleteDataRecover.Views;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using RecoverySoftware;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace DeleteDataRecover.ViewModels
{
	public partial class ScanDataViewModel : ViewModelBase
	{
		/// <summary>
		/// Because it is static, one lock object is shared by every instance of the view model. Any
		/// code that locks on it is therefore serialised across all instances, not just within one.
		/// </summary>
		private static readonly object _timerLocker = new object();
        
        /// <summary>
        /// System.Timers.Timer takes its interval in milliseconds, so 1000.00 gives one Elapsed
        /// event per second once the timer is started. Constructing it does not start it. Its
        /// Elapsed handler runs on a thread-pool thread, not the WPF dispatcher, unless a
        /// SynchronizingObject is set.
        /// </summary>
        private System.Timers.Timer scanProgressTimer = new System.Timers.Timer(1000.00);
		
        private List<Task> listTasks = new List<Task>();
		
        private List<string> localSavePaths = new List<string>();
		
		private List<CachePathFileInfo> availablePaths = new List<CachePathFileInfo>();

		// 缓存扫描数据
		private List<MoreDataFileInfo> selectedDataFile = new List<MoreDataFileInfo>();
		
        private List<SelecteCheckListInfo> selecteCheckListInfos = new List<SelecteCheckListInfo>();
		
        private List<string> sdPathList = new List<string>();
		
        /// <summary>
        /// Starts at -1, a value no count of items can take. That lets this initial state be told
        /// apart from a real count of zero.
        /// </summary>
        private int exportedCount = -1;
		
        private int countStr = 1;
		
        private bool callPicVideoBack = true;

		private int countTrueTime = 300;

		private string scanSearilKey = string.Empty;

		private List<SizeStringPathKey> picturePathKeys = new List<SizeStringPathKey>();
		
        private List<SizeStringPathKey> videoPathKeys = new List<SizeStringPathKey>();
		
        private List<SizeStringPathKey> mmsPathKeys = new List<SizeStringPathKey>();
		
        private List<SizeStringPathKey> contactPathKeys = new List<SizeStringPathKey>();
		
        private bool isCanClickStop = true;

		private string deviceModel = string.Empty;

		/// <summary>
		/// Each nullable bool can hold true, false or null, where null serves as a third,
		/// indeterminate state. Every check/selected pair below starts at false, so nothing begins
		/// checked or selected.
		/// </summary>
		private bool? contactsCheckState = false;

		private bool? contactsSelectedState = false;

		private bool? messageCheckState = false;

		private bool? messageSelectedState = false;

		private bool? messageFileCheckState = false;

		private bool? messageFileSelectedState = false;

		private bool? callHistoryCheckState = false;

		private bool? callHistorySelectedState = false;

		private bool? pictureCheckState = false;

		private bool? pictureSelectedState = false;

		private bool? videoCheckState = false;

		private bool? videoSelectedState = false;

		private bool? audioCheckState = false;

		private bool? audioSelectedState = false;

		private bool? documentCheckState = false;

		private bool? documentSelectedState = false;

		/// <summary>
		/// This flag is nullable like the per-kind flags, so it too can sit in the indeterminate
		/// null state as well as true or false.
		/// </summary>
		private bool? allDataCheckState = false;
        
        /// <summary>
        /// The initial value is the exact lowercase text "all", so any comparison against this
        /// field must match that spelling and case.
        /// </summary>
        private string currentComboxType = "all";

		private string searchKeyword = string.Empty;
		
		#region Property datas

		private AsyncObservableCollection<MoreDataFileInfo> pictureInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();

		/// <summary>
		/// All three lists are created up front. Code that reads or adds to DeletedDataFileInfos,
		/// ExistDataFileInfos or AllDataFileInfos never meets null before results arrive. Each
		/// classification below repeats this same initializer.
		/// </summary>
		private DataFileClassification pictureClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
		
        private AsyncObservableCollection<MoreDataFileInfo> videoInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
		
        private DataFileClassification videoClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
        
        private AsyncObservableCollection<MoreDataFileInfo> audioInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
		
        private DataFileClassification audioClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
		
        private AsyncObservableCollection<MoreDataFileInfo> documentInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        
        private DataFileClassification documentClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
		
        private AsyncObservableCollection<MoreDataFileInfo> callHistoryInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
        
        private DataFileClassification callHistoryClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};

		private AsyncObservableCollection<MoreDataFileInfo> contactsInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();

		private DataFileClassification contactsClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};

		private AsyncObservableCollection<MoreDataFileInfo> messageInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();

		private string messageMemberDetail = string.Empty;

		/// <summary>
		/// Unlike the other observable collections, this one holds SelecteMessageDetail items
		/// rather than MoreDataFileInfo. The string field just above it starts empty.
		/// </summary>
		private AsyncObservableCollection<SelecteMessageDetail> itemMessage = new AsyncObservableCollection<SelecteMessageDetail>();
		
        private DataFileClassification messageClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
		
        private AsyncObservableCollection<MoreDataFileInfo> messageFileInfoFiles = new AsyncObservableCollection<MoreDataFileInfo>();
		
        private DataFileClassification messageFileClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
		
        /// <summary>
        /// This classification has the same three-list shape as the per-kind ones but is not paired
        /// with any observable collection or check flags.
        /// </summary>
        private DataFileClassification searchClassification = new DataFileClassification
		{
			DeletedDataFileInfos = new List<MoreDataFileInfo>(),
			ExistDataFileInfos = new List<MoreDataFileInfo>(),
			AllDataFileInfos = new List<MoreDataFileInfo>()
		};
        #endregion

		private bool isFirstLoad = true;
        
        private string trimKeyWord = string.Empty;
        
        /// <summary>
        /// trimKeyWord and oldTrimKeyWord both start empty, so the two compare equal until one of
        /// them is assigned.
        /// </summary>
        private string oldTrimKeyWord = string.Empty;

		// ContactsSelectCount SelectedCount
		private List<MoreDataFileInfo> ContactsSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> MessagesSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> MessageFileSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> CallHistorySelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> PictureSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> VideoSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> AudioSelectCount = new List<MoreDataFileInfo>();

		private List<MoreDataFileInfo> DocumentsSelectCount = new List<MoreDataFileInfo>();

		/// <summary>
		/// The body is empty; all setup comes from the field initializers above, which run as the
		/// object is created and before this body executes.
		/// </summary>
		public ScanDataViewModel()
		{
		}
	}
}
