using AndroidProc;
using AppService.VVM;
using GoogleDataRecovery.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.Functions.GoogleDataRecovery.Helper;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsappAuthKey;

namespace WhatsApp.ViewModels
{
	/// <summary>
	/// WhatsApp's own backup on the phone: pulls the newest backup database (msgstore.db.crypt*)
	/// into the device's folder, gets its key by the backup password or the 64-digit key (crypt15),
	/// or by the number's verification (older formats), decrypts it to
	/// apps/com.whatsapp/db/msgstore.db and opens the data page.
	/// </summary>
	public class NewBackupWhatsAppDataViewModel : BaseViewModel
	{
		private static readonly string[] BackupDatabasePaths = { "/sdcard/WhatsApp/Databases", "/sdcard/Android/media/com.whatsapp/WhatsApp/Databases" };

		private readonly DbKeyFileManger _files = new DbKeyFileManger();
		private string _cacheDir;

		public NewBackupWhatsAppDataViewModel()
		{
			Verification = new PhoneVerification("", _files.GetKeyFile, keyFile => DecryptAsync(keyFile, Crypt15DecryptWay.None));
		}

		public override void OnViewLoaded(IView view)
		{
			base.OnViewLoaded(view);
			ConnectManager.GetInstance().DeviceDisconnectEvent += NewBackupWhatsAppDataViewModel_DeviceDisconnectEvent;
			LoadBackupAsync();
		}

		public override void OnDeactivate()
		{
			ConnectManager.GetInstance().DeviceDisconnectEvent -= NewBackupWhatsAppDataViewModel_DeviceDisconnectEvent;
			base.OnDeactivate();
		}

		private void NewBackupWhatsAppDataViewModel_DeviceDisconnectEvent(object sender, DeviceBaseInfoEventArgs args)
		{
			Fail(LoadBackupFailReasion.DeviceDisconnect, ConnectManager.GetInstance().DisplayDevice);
		}

		private async void LoadBackupAsync()
		{
			Step = OpreateStep.LoadingBackup;
			Status = RunStatus.Running;
			DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
			if (info == null)
			{
				Fail(LoadBackupFailReasion.DeviceDisconnect, "");
				return;
			}
			_cacheDir = Path.Combine(BackupManager.BackupDbFolder, info.Serial);
			_files.SetCacheDir(_cacheDir);
			BackupManager.RecordBackupFolder();
			LoadBackupFail fail = await Task.Run(() => PullBackup());
			if (Step != OpreateStep.LoadingBackup)
			{
				return;
			}
			if (fail != null)
			{
				Fail(fail.LoadBackupFailReasion, fail.Data);
				return;
			}
			Status = RunStatus.None;
			Step = KeyStep(_files.GetCryptDbPath());
		}

		/// <summary>
		/// A crypt15 backup is opened by its password (or 64-digit key); an older one by the
		/// number's verification.
		/// </summary>
		public static OpreateStep KeyStep(string cryptDb)
		{
			return cryptDb.EndsWith(".crypt15") ? OpreateStep.InputPassword : OpreateStep.InputContoryTel;
		}

		/// <summary>
		/// Pulls the newest msgstore.db.crypt* of the phone's backup folders; null on success, else
		/// why it failed.
		/// </summary>
		private LoadBackupFail PullBackup()
		{
			AdbService adb = ConnectManager.GetInstance().GetCurrentAdbService();
			var files = new List<Tuple<string, AndroidFileInfo>>();
			AdbSdkError error = AdbSdkError.None;
			foreach (var path in BackupDatabasePaths)
			{
				AndroidDirectoryInfo dirInfo;
				AdbSdkError result = adb.AdbGetTargetDirectoryInfo(path, false, true, out dirInfo);
				if (result != AdbSdkError.None)
					error = result;
				else if (dirInfo.ChildFiles != null)
					files.AddRange(dirInfo.ChildFiles.Where(o => Path.GetFileName(o.Name).StartsWith("msgstore.db.crypt")).Select(o => Tuple.Create(path + "/" + Path.GetFileName(o.Name), o)));
			}
			var newest = files.OrderByDescending(o => DateTime.TryParse(o.Item2.Time, out DateTime time) ? time : DateTime.MinValue).FirstOrDefault();
			if (newest == null)
			{
				return new LoadBackupFail { LoadBackupFailReasion = LoadBackupFailReasion.NoDatabase, Data = new[] { "msgstore.db.crypt", error.ToString() } };
			}
			string remote = newest.Item1;
			Directory.CreateDirectory(Path.GetDirectoryName(_files.GetKeyFile()));
			Directory.CreateDirectory(Path.GetDirectoryName(_files.GetDecryptDbPath()));
			if (DiskHelper.GetSpecifyDirectoryFreeSpace(_cacheDir) < newest.Item2.Size)
			{
				return new LoadBackupFail { LoadBackupFailReasion = LoadBackupFailReasion.NotEnoughDisk, Data = new[] { Path.GetPathRoot(_cacheDir), global::GoogleDataRecovery.Helper.FileSizeHelper.LongToSizeString(newest.Item2.Size) } };
			}
			_files.SetCryptDbPath(Path.Combine(_cacheDir, Path.GetFileName(remote)));
			error = adb.AdbPullFileWithTimeOut(remote, _files.GetCryptDbPath(), 360000);
			logger.Info("pull whatsapp backup " + remote + " return " + error);
			if (error != AdbSdkError.None || !File.Exists(_files.GetCryptDbPath()))
			{
				return new LoadBackupFail { LoadBackupFailReasion = LoadBackupFailReasion.NoDatabase, Data = new[] { Path.GetFileName(remote), error.ToString() } };
			}
			return null;
		}

		private void Fail(LoadBackupFailReasion reason, params string[] data)
		{
			LoadBackupFail = new LoadBackupFail { LoadBackupFailReasion = reason, Data = data };
			Status = RunStatus.Fail;
			Step = OpreateStep.LoadBackupFailed;
		}

		/// <summary>
		/// Decrypts the pulled database with the key file into apps/com.whatsapp/db/msgstore.db;
		/// on success the data page opens, else the key is dropped and the failure shows.
		/// </summary>
		private async Task DecryptAsync(string keyFile, Crypt15DecryptWay way)
		{
			Status = RunStatus.Running;
			string cryptDb = _files.GetCryptDbPath(), destDb = _files.GetDecryptDbPath();
			int res = await Task.Run(() => cryptDb.EndsWith(".crypt15") ? WhatsappAuthKeyAPI.DecryptCrypt15ToDb(cryptDb, keyFile, destDb) : WhatsappAuthKeyAPI.Crypt12toDb(cryptDb, keyFile, destDb));
			if (res != 0 || !File.Exists(destDb))
			{
				logger.Warn("decrypt whatsapp backup return " + res);
				File.Delete(keyFile);
				Status = RunStatus.Fail;
				Step = OpreateStep.DecryptFail;
				return;
			}
			Status = RunStatus.Success;
			BackupSourceHelper.SetCrypt15DecryptWay(way);
			NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/WhatsApp/Views/WhatsAppDataView.xaml", _view.NavigationFrame);
		}

		public RelayCommand RetryCommand => new RelayCommand(p => LoadBackupAsync());

		/// <summary>
		/// Back to the connected page (the guide page before this one opens this page again).
		/// </summary>
		public RelayCommand BackCommand => new RelayCommand(p =>
			NavigationHelper.BrowseBack("/UltData_Android;component/Functions/WhatsApp/Views/ConnectedView.xaml", _view.NavigationFrame));

		/// <summary>
		/// After a failed decryption: the key step of the backup's format again.
		/// </summary>
		public RelayCommand ReEnterCommand => new RelayCommand(p =>
		{
			Status = RunStatus.None;
			Step = KeyStep(_files.GetCryptDbPath());
		});

		/// <summary>
		/// Switches between the backup password and the 64-digit key (parameter "key").
		/// </summary>
		public RelayCommand DecryptWayCommand => new RelayCommand(p =>
		{
			Status = RunStatus.None;
			Step = "key".Equals(p) ? OpreateStep.InputKey : OpreateStep.InputPassword;
		});

		/// <summary>
		/// The key as typed (spaces aside) must hold 64 hex digits; it is written as the key file.
		/// </summary>
		public RelayCommand DecryptWithKeyCommand => new RelayCommand(async p =>
		{
			string hex = (DecryptKey ?? string.Empty).Replace(" ", "");
			if (!Regex.IsMatch(hex, "^[0-9A-Fa-f]{64}$"))
			{
				Status = RunStatus.Fail;
				return;
			}
			File.WriteAllBytes(_files.GetKeyFile(), SoapHexBinary.Parse(hex).Value);
			await DecryptAsync(_files.GetKeyFile(), Crypt15DecryptWay.Key);
		});

		/// <summary>
		/// The parameter is the PasswordBox holding the backup password; the number comes from the
		/// country and number boxes.
		/// </summary>
		public RelayCommand CheckPasswordCommand => new RelayCommand(async p =>
		{
			string password = (p as PasswordBox)?.Password;
			string tel = Verification.CountryCode + Verification.PhoneNumber;
			if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(Verification.PhoneNumber))
			{
				return;
			}
			CheckPasswrod = new CheckPasswrod { IsDoing = true, Soruce = 1 };
			string keyFile = _files.GetKeyFile();
			int waitTime = 0;
			int res = await Task.Run(() => WhatsappAuthKeyAPI.GetCrypt15KeyByPassword(tel, password, keyFile, out waitTime));
			logger.Info("check backup password return " + res);
			CheckPasswrod = new CheckPasswrod { Result = (CheckPasswrodResult)res, WaitTime = waitTime, Soruce = 1 };
			if (CheckPasswrod.Result == CheckPasswrodResult.SUCCESS)
			{
				await DecryptAsync(keyFile, Crypt15DecryptWay.Password);
			}
		});

		/// <summary>
		/// The number, and for an older backup its verification.
		/// </summary>
		public PhoneVerification Verification { get; private set; }

		private OpreateStep _step;
		public OpreateStep Step
		{
			get { return _step; }
			set
			{
				_step = value;
				NotifyOfPropertyChange("Step");
			}
		}

		private RunStatus _status;
		public RunStatus Status
		{
			get { return _status; }
			set
			{
				_status = value;
				NotifyOfPropertyChange("Status");
			}
		}

		private LoadBackupFail _loadBackupFail;
		public LoadBackupFail LoadBackupFail
		{
			get { return _loadBackupFail; }
			set
			{
				_loadBackupFail = value;
				NotifyOfPropertyChange("LoadBackupFail");
			}
		}

		private string _decryptKey;
		public string DecryptKey
		{
			get { return _decryptKey; }
			set
			{
				_decryptKey = value;
				NotifyOfPropertyChange("DecryptKey");
			}
		}

		private CheckPasswrod _checkPasswrod = new CheckPasswrod { Soruce = 1 };
		public CheckPasswrod CheckPasswrod
		{
			get { return _checkPasswrod; }
			set
			{
				_checkPasswrod = value;
				NotifyOfPropertyChange("CheckPasswrod");
			}
		}
	}
}
