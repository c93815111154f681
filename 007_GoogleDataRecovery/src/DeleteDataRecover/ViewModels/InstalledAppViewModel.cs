/*
 * Installs or updates the connector Android package on the current device over adb, then waits for
 * the device to report its permission state before moving on to the scan page. OnActivate resets
 * the page state and picks a version band. OnViewLoaded starts a one-second progress timer and
 * runs the install or version check on a background task. IsNeedAuthorize then starts the device
 * net server and asks it for the authorization status. The reply arrives in
 * DataInfoChangedHandler, which reads a JSON file from the temp folder and either arms the timer
 * to navigate or opens permission dialogs whose commands retry, skip or abandon the flow. Flags
 * and the timer are shared between the background tasks, the timer thread, the server event and UI
 * commands, so OnDeactivate and the device-loss handlers stop the timer and close the dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using AppService;
using AppService.Core;
using AppService.Component;
using AppService.VVM;

using DeleteDataRecover.Dialogs;

using DeleteDataRecover.Enums;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Models;
using DeleteDataRecover.Views;

using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.Themes.Controls;

using AndroidProc;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AndroidDataNetServer;
using TS.UI.Presentations;
using System.Windows.Input;
using RelayCommand = TS.UI.Presentations.RelayCommand;

namespace DeleteDataRecover.ViewModels
{
	/// <summary>
	/// Work is spread over several threads: the install task and retry commands run through
	/// Task.Factory, the progress timer fires on the thread pool, and the server callback arrives
	/// on whatever thread raises it. Every window is created or closed through Execute on the UI
	/// thread.
	/// </summary>
	public class InstalledAppViewModel : ViewModelBase
	{

        /// <summary>
        /// Shown when a permission entry reports state -1 and the user has not dismissed it before.
        /// It is owned by deviceDialog when that exists. CloseDialog, CloseWindowCommand and
        /// GetDeviceAuthorStatus close it and set it back to null.
        /// </summary>
        private OpenAuthorDailog _openAuthorDialog = null;
        private SkipAuthorDialog _skipAuthorDialog = null;

        /// <summary>
        /// Created by ChangeProgress and paused while a dialog waits for the user. Each
        /// stop-for-good path also closes it and sets it to null, so every later use checks for
        /// null first.
        /// </summary>
        private System.Timers.Timer TimerProgress;
        /// <summary>
        /// Set when the user dismisses the open-author dialog through CloseWindowCommand. While
        /// set, that dialog is not reopened and GetDeviceAuthorStatus treats the first permission
        /// level as done. OnDeactivate clears it.
        /// </summary>
        private bool _isClickCloseOpenAuthor = false;
        /// <summary>
        /// While true, any status reply counts as authorized and leads to the scan page. It is set
        /// by a skip-all choice, or by skipping level one when the band is Android10.
        /// </summary>
        private bool _isSkipAllnAuthor = false;
        /// <summary>
        /// Filled in by IsNeedAuthorize and read by DataInfoChangedHandler to locate the status
        /// JSON files. It stays empty until the server has been initialized.
        /// </summary>
        private string tempPath = string.Empty;

        /// <summary>
        /// Countdown of progress-timer ticks. OnActivate sets it to 120 and a successful
        /// authorization sets it to 10. Once it drops below zero while isGoNextPage is set, the
        /// timer navigates away.
        /// </summary>
        private int countTimes = 0;
        /// <summary>
        /// Last choice reported through NewAuthorHelper's event. CloseWindowCommand reads it, and
        /// only OnActivate resets it.
        /// </summary>
        private SkipStatus _skipStatus = SkipStatus.None;
        System.Timers.Timer checkStateTimer = new System.Timers.Timer(1000);

        #region 属性

        /// <summary>
        /// Starts as Author1_Waitting. GetDeviceAuthorStatus and the skip paths move it on, and
        /// ShowAgainCommand reads it to choose how to relaunch the connector.
        /// </summary>
        private AuthorStatus _authorStatu = AuthorStatus.Author1_Waitting;
        public AuthorStatus DeviceAuthorStatus
        {
            get { return _authorStatu; }
            set { _authorStatu = value; NotifyOfPropertyChange("DeviceAuthorStatus"); }
        }
        private bool _isSkip1 = false;
        /// <summary>
        /// Becomes true only on the path where level one is skipped in CloseWindowCommand.
        /// </summary>
        public bool IsSkip1
        {
            get { return _isSkip1; }
            set { _isSkip1 = value; NotifyOfPropertyChange("IsSkip1"); }
        }
        private bool _isAuthorStatus_1 = false;
        /// <summary>
        /// Set by GetDeviceAuthorStatus once every first-level permission is granted, and cleared
        /// when level one is skipped. Its value feeds Label2 of the skip report.
        /// </summary>
        public bool IsAuthorStatus_1
        {
            get { return _isAuthorStatus_1; }
            set { _isAuthorStatus_1 = value; NotifyOfPropertyChange("IsAuthorStatus_1"); }
        }

        private bool _isAuthorStatus_2 = false;
        /// <summary>
        /// Set when the isExternalStorageManager entry reports 1. Its value feeds Label3 of the
        /// skip report.
        /// </summary>
        public bool IsAuthorStatus_2
        {
            get { return _isAuthorStatus_2; }
            set { _isAuthorStatus_2 = value; NotifyOfPropertyChange("IsAuthorStatus_2"); }
        }

        private AndroidVersion _androidVersionu = AndroidVersion.Android10;
		/// <summary>
		/// Version band of the device, derived in OnActivate from the major OS version. It decides
		/// whether skipping level one also skips everything.
		/// </summary>
		public AndroidVersion DeviceAndroidVersion
		{
			get { return _androidVersionu; }
			set { _androidVersionu = value; NotifyOfPropertyChange("DeviceAndroidVersion"); }
		}
		private string deviceNameStr = string.Empty;
		public string DeviceNameStr
		{
			get { return deviceNameStr; }
			set { deviceNameStr = value; NotifyOfPropertyChange("DeviceNameStr"); }
		}
		private double deviceProgress = 0;
		/// <summary>
		/// Percentage from 0 to 100 shown by the view. Only the timer callback on the thread pool
		/// writes it after activation.
		/// </summary>
		public double DeviceProgress
		{
			get { return deviceProgress; }
			set { deviceProgress = value; NotifyOfPropertyChange("DeviceProgress"); }
		}
		private bool boolEnableValue = true;
		/// <summary>
		/// Bound to the guide dialog's IsEnableProperty. ShowAgainGuideCommand sets it to false
		/// while a retry install runs and back to true when that retry can be tried again.
		/// </summary>
		public bool BoolEnableValue
		{
			get { return boolEnableValue; }
			set { boolEnableValue = value; NotifyOfPropertyChange("BoolEnableValue"); }

		}
		#endregion

		/// <summary>
		/// Lets the install task in OnViewLoaded run only once per activation, even if the view
		/// loads again.
		/// </summary>
		private bool isFirstLoad = true;
		/// <summary>
		/// Set once the device reports enough permissions. The timer needs it, together with a
		/// negative countTimes, before it goes to the scan page.
		/// </summary>
		private bool isGoNextPage = false;
		/// <summary>
		/// Gate for ShowAgainGuideCommand. It is armed after an install failure and cleared at the
		/// start of each retry, so two clicks cannot run two installs at once.
		/// </summary>
		private bool isClickShowAgain = false;
		/// <summary>
		/// While true, CloseWindowCommand does nothing. Only the not-yet-authorized branches of
		/// DataInfoChangedHandler set it to false.
		/// </summary>
		private bool isBoolAuthorized = true;
		/// <summary>
		/// False until an install attempt has settled one way or the other. After that,
		/// CloseWindowGuideCommand ignores clicks.
		/// </summary>
		private bool isBoolOppoXiaoMi = true;
		private bool isGotoDisconnected = false;
		/// <summary>
		/// Set when the user confirms cancelling in the guide dialog. An install that finishes
		/// afterwards then skips IsNeedAuthorize.
		/// </summary>
		private bool isInstallCanceled = false;
		/// <summary>
		/// Resets every flag and counter to its starting value before base.OnActivate. It then
		/// binds adb to the current device and derives the version band.
		/// </summary>
		public override void OnActivate()
		{
			AppService.Messenger.Messenger.Default.Send<bool>(false, AppService.Message2.CommonMessageType.HomeEnableMessage);

			isBoolAuthorized = true;
			isBoolOppoXiaoMi = false;
			isClickShowAgain = false;
			isGoNextPage = false;
			isFirstLoad = true;
			isGotoDisconnected = false;
			isInstallCanceled = false;
			BoolEnableValue = true;

			IsAuthorStatus_1 = false;
			IsAuthorStatus_2 = false;
			_isSkip1 = false;
			_skipStatus = SkipStatus.None;
			// A budget of 120 makes the bar creep: the first tick sets 99.9/120 = 0.83, and the
			// bar only nears 99.99 as the count runs out about two minutes later.
			countTimes = 120;
			DeviceProgress = 0;

			base.OnActivate();

			if (_deviceManager != null && _deviceManager.CurrentDevice != null)
			{
				DeviceBaseInfo deviceInfo = _deviceManager.CurrentDevice;
				DeviceNameStr = deviceInfo.Manufacture + "(" + deviceInfo.Model + ")";

				// A new AdbService is made per activation for the current device. If no device is
				// present it is not replaced, and the task in OnViewLoaded returns when it is
				// null.
				_adbService = new AdbService(deviceInfo);
				int _devVersion = 0;
				// Only the part before the first dot is parsed. "11.0" gives 11 and then
				// Android11_12, "13" gives Android13, and text that does not parse leaves 0, which
				// falls into Android10.
				string[] str = deviceInfo.OSVersion.Split('.');
				bool result = int.TryParse(str[0], out _devVersion);
				logger.Info($"NewDeviceAuthorizeDialogVM _devVersion is:{_devVersion}");
				if (_devVersion <= 10)
				{
					DeviceAndroidVersion = AndroidVersion.Android10;
				}
				else if (_devVersion >= 13)
				{
					DeviceAndroidVersion = AndroidVersion.Android13;
				}
				else
				{
					DeviceAndroidVersion = AndroidVersion.Android11_12;
				}

				DeviceAuthorStatus = AuthorStatus.Author1_Waitting;
				// Copies the band into NewAuthorHelper's static field so code outside this view
				// model sees the same value.
				NewAuthorHelper._androidVersionu = DeviceAndroidVersion;
			}

			// The server object is created once and then reused by later activations.
			if (_serverSDK == null)
			{
				_serverSDK = new DeviceNetServerApp(new NetServerLog());
			}
			// Paired with the removal in OnDeactivate; without it, a second activation would add a
			// second handler.
			NewAuthorHelper._eventHandler += SkipAllAuthor;
		}

		/// <summary>
		/// Stores the user's choice from NewAuthorHelper's event. CloseWindowCommand reads it after
		/// showing SkipAuthorDialog.
		/// </summary>
		private void SkipAllAuthor(object sender, SkipStatus e)
		{
			_skipStatus = e;
		}
		/// <summary>
		/// 改变进度条
		/// </summary>
		private void ChangeProgress()
		{
			// A one-second System.Timers.Timer, so Elapsed runs on a pool thread rather than the
			// UI thread.
			TimerProgress = new System.Timers.Timer(1000);
			TimerProgress.Elapsed += (x, y) =>
			{
				// The value 99.9/countTimes only rises as the count falls, and it is applied only
				// when it is larger. With 10 left it sets 9.99, and with 2 left it sets 49.95.
				if (countTimes != 0)
				{
					// The last positive tick adds 25 instead, so 49.95 becomes 74.95. The jump is
					// skipped when it would reach 100.
					if (countTimes == 1)
					{
						if (DeviceProgress + 25 < 100)
						{
							DeviceProgress += 25;
						}
					}
					else
					{
						if (DeviceProgress < Math.Round(99.9 / countTimes, 2))
						{
							DeviceProgress = Math.Round(99.9 / countTimes, 2);
						}
					}
				}

				// At zero the bar holds at 99.99. Negative counts fail the comparison above
				// because 99.9 divided by a negative number is negative, so the bar stays there
				// until isGoNextPage allows the finish.
				if (countTimes == 0)
				{
					DeviceProgress = 99.99;
				}
				// Starting from countTimes 10, this branch runs on the twelfth tick, about twelve
				// seconds later. The timer is closed first so no further tick can navigate a
				// second time.
				if (countTimes < 0 && isGoNextPage)
				{
					DeviceProgress = 100;
					if (TimerProgress != null)
					{
						TimerProgress.Stop();
						TimerProgress.Close();
						TimerProgress = null;
					}
					if (_deviceManager.CurrentDevice == null)
					{
						return;
					}
					Execute.UIThreadBeginInvoke(() =>
					{
						NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/ScanDataView.xaml",
											  _view.NavigationFrame);
					});
				}
				// The count also decrements on ticks after the finish, so it keeps going further
				// below zero.
				countTimes--;
			};
			TimerProgress.AutoReset = true;
			TimerProgress.Enabled = true;
			TimerProgress.Start();
		}

		/// <summary>
		/// The package file is expected in the application base directory.
		/// </summary>
		private const string ConnectorName = "Connector.apk";
		/// <summary>
		/// Only the first load after activation starts the install task. Later loads just call the
		/// base method.
		/// </summary>
		public override void OnViewLoaded(IView view)
		{
			if (isFirstLoad)
			{
				isFirstLoad = false;
				// The package check and install block on adb, so they run on a background task,
				// and every window change is sent to the UI thread.
				Task.Factory.StartNew(() =>
				{
					ChangeProgress();
					// The timer starts and cached files are deleted before adb is checked, so the
					// bar moves even while the install takes time.
					TempInfoHelper.DelectCacheFile();

					if (_adbService == null)
						return;
					bool bInstalltgFileAssistant = false;
					// A nonzero return code is only logged. The decision to install depends on the
					// flag passed by ref, which starts as false.
					int ret = (int)_adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref bInstalltgFileAssistant);
					if (ret != 0)
					{
						logger.Error("AdbCheckPackageApkExist result:" + ret);
					}
					if (!bInstalltgFileAssistant)
					{
						_gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "None");
						logger.Info("connector app is not exist");
						if (_deviceManager.CurrentDevice != null)
						{
							// Only these three manufacturer strings, matched anywhere in the
							// lower-cased name, get the guide dialog. Other devices install with
							// no dialog and a running timer.
							if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") ||
							_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") ||
							_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
							{
								Execute.UIThreadBeginInvoke(() =>
								{
									// The null check keeps a single guide open. The timer pauses
									// while the user follows the guide on the phone.
									if (guideDialog == null)
									{
										if (TimerProgress != null)
										{
											TimerProgress.Stop();
										}

										guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
										// The dialog binds to this view model, so its enable state
										// and buttons go through BoolEnableValue and the two guide
										// commands below.
										guideDialog.DataContext = this;
										guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
										guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
										guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
										guideDialog.Owner = Application.Current.MainWindow;
										guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
										WindowManager.ShowDialog(guideDialog);
									}
								});
							}
						}

                        // The install blocks this task until adb returns a result.
                        var result = _adbService.AdbInstallAppFromPC(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));

						if (result == AndroidProc.InstallPakcageResult.Success)
						{
							// Marking the install as settled makes the guide's close button do
							// nothing from here on.
							isBoolOppoXiaoMi = true;
							Execute.UIThreadBeginInvoke(() =>
							{
								// The timer is restarted only when a guide was shown, because that
								// is the only case where it was paused.
								if (guideDialog != null)
								{
									if (TimerProgress != null)
									{
										TimerProgress.Start();
									}
									guideDialog.Close();
									guideDialog = null;
									if (guideDialogNo != null)
									{
										guideDialogNo.Close();
										guideDialogNo = null;
									}
								}
							});
							_gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
							// Permission checking begins only after a successful install.
							IsNeedAuthorize();
						}
						else
						{
							// On the guided brands these results keep the guide open and arm isClickShowAgain, so the
							// user can retry through ShowAgainGuideCommand instead of being sent
							// to the failure page.
							var guided = _deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") ||
							_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") ||
							_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"));
							if ((result == AndroidProc.InstallPakcageResult.InstallationFailed_InsufficientStorage || result == AndroidProc.InstallPakcageResult.Failed_UserInputTimeOut || result == AndroidProc.InstallPakcageResult.InstallationFailed_UserInputTimeOut) && guided)
							{
								isClickShowAgain = true;
								logger.Error("xiaomi oppo app package failed,result:" + (int)result);
								SendInstallApErrorGa((int)result);
								return;
							}
							// A refusal on the phone keeps the guide open with retry armed. Unlike
							// the branch above, it sends no error report.
							if (result == InstallPakcageResult.InstallationFailed_UserRejected)
							{
								var man = _deviceManager.CurrentDevice.Manufacture.ToLower();
								if (man.Contains("oppo") ||
							man.Contains("xiaomi") ||
							man.Contains("vivo"))
								{
									isClickShowAgain = true;
									logger.Error("xiaomi oppo app package failed,result:" + (int)result);
									return;
								}
							}

							// Any other result ends the flow: the install is settled, retry is
							// armed, reports are sent, the guides close, and the timer is stopped
							// for good.
							isBoolOppoXiaoMi = true;
							isClickShowAgain = true;
							_gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
							SendInstallApErrorGa((int)result);

							logger.Error("install connector app failed,result:" + (int)result);
							Execute.UIThreadBeginInvoke(() =>
							{
								if (guideDialog != null)
								{
									guideDialog.Close();
									guideDialog = null;
									if (guideDialogNo != null)
									{
										guideDialogNo.Close();
										guideDialogNo = null;
									}
								}
							});

							if (TimerProgress != null)
							{
								TimerProgress.Stop();
								TimerProgress.Close();
								TimerProgress = null;
							}
							// Waits one second on the task thread. If the device has gone in the
							// meantime, no navigation happens.
							Thread.Sleep(1000);
							if (_deviceManager?.CurrentDevice == null)
								return;
							Execute.UIThreadBeginInvoke(() =>
							{
								NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
															  _view.NavigationFrame);
							});
						}
					}
					else
					{
						logger.Info("have installed connector");
						// The device's version is passed by ref starting from "1.0.0", and it is
						// then compared with the version bundled next to the application.
						string oldVersion = "1.0.0";
						_adbService.AdbGetAppVersion("com.peldabex.tool", ref oldVersion);
						string newVersion = GetAppNewVersion();
						if (!string.IsNullOrEmpty(oldVersion) && !string.IsNullOrEmpty(newVersion))
						{
							// Both values are parsed as System.Version, so parts compare as
							// numbers: 1.10.0 is newer than 1.2.0.
							var oldVer = new Version(oldVersion);
							var newVer = new Version(newVersion);
							if (newVer > oldVer)
							{
								_gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "Old");
								logger.Info("Version is updata connector");
								if (_deviceManager.CurrentDevice != null)
								{
									if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") ||
									_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") ||
									_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
									{
										Execute.UIThreadBeginInvoke(() =>
										{
											if (guideDialog == null)
											{
												if (TimerProgress != null)
												{
													TimerProgress.Stop();
												}

												guideDialog = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
												guideDialog.DataContext = this;
												guideDialog.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
												guideDialog.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
												guideDialog.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
												guideDialog.Owner = Application.Current.MainWindow;
												guideDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
												WindowManager.ShowDialog(guideDialog);
											}
										});
									}
								}
								// Installs the bundled package over the older one already on the
								// device, with the same guide handling as a first install.
								var result = _adbService.AdbInstallAppFromPC(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
								if (result == AndroidProc.InstallPakcageResult.Success)
								{
									InstallAppSucces();
								}
								else
								{
									#region 升级vivo报错
									// The retry classification matches the first-install path, so
									// guided devices can retry through ShowAgainGuideCommand.
									var guided = _deviceManager.CurrentDevice != null && (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") ||
									_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") ||
									_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"));
									if ((result == AndroidProc.InstallPakcageResult.InstallationFailed_InsufficientStorage
									 || result == AndroidProc.InstallPakcageResult.Failed_UserInputTimeOut 
									 || result == AndroidProc.InstallPakcageResult.InstallationFailed_UserInputTimeOut) && guided)
									{
										isClickShowAgain = true;
										logger.Error("xiaomi oppo version updata app package failed,result:" + (int)result);
										SendInstallApErrorGa((int)result);
										return;
									}
									if (result == AndroidProc.InstallPakcageResult.InstallationFailed_UserRejected)
									{
										var man = _deviceManager.CurrentDevice.Manufacture.ToLower();
										if (man.Contains("oppo") ||
									man.Contains("xiaomi") ||
									man.Contains("vivo"))
										{
											isClickShowAgain = true;
											logger.Error("xiaomi oppo app package failed,result:" + (int)result);
											return;
										}
									}
									// For other failures the old package is removed and a fresh
									// install is tried. If either step fails, ErrorHandle sends
									// the user to the failure page.
									int unInatllResult = (int)_adbService.AdbUninstallAppFromDevice("com.peldabex.tool", false);
									if (unInatllResult == 0)
									{
										logger.Info("Uninstal peldabex.tool Success");
										var reinstall = _adbService.AdbInstallAppFromPC(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
										if (reinstall == AndroidProc.InstallPakcageResult.Success)
										{
											logger.Info("Reinstal peldabex.tool Success");
											InstallAppSucces();
										}
										else
										{
											ErrorHandle(result);
										}
									}
									else
									{
										ErrorHandle(result);
									}
									#endregion
								}
							}
							else
							{
								// The installed connector is already current, so the flow goes
								// straight to the permission check.
								_gAManager.AsynSendGAReport("DeviceRecovery", "AppState", "New");
								IsNeedAuthorize();
							}
						}
						else
						{
							// If either version string is empty, the existing install is kept and
							// permissions are checked anyway.
							logger.Warn("connector app version is null");
							IsNeedAuthorize();
						}
					}
				});
			}
			base.OnViewLoaded(view);
		}

		/// <summary>
		/// Success path shared by both update routes: it settles the install, closes any guide and
		/// resumes the timer, then starts the permission check.
		/// </summary>
		private void InstallAppSucces()
		{
			isBoolOppoXiaoMi = true;
			logger.Info("Update connector App version success");
            
			Execute.UIThreadBeginInvoke(() =>
			{
				if (guideDialog != null)
				{
					if (TimerProgress != null)
					{
						TimerProgress.Start();
					}
					guideDialog.Close();
					guideDialog = null;
					if (guideDialogNo != null)
					{
						guideDialogNo.Close();
						guideDialogNo = null;
					}
				}
			});
			IsNeedAuthorize();
		}
		/// <summary>
		/// Failure path for an update. It settles the install and arms retry, reports the code,
		/// closes the guides, and stops the timer for good. After 1.5 seconds it opens the failure
		/// page, provided the device is still attached.
		/// </summary>
		private void ErrorHandle(InstallPakcageResult result)
		{
			isBoolOppoXiaoMi = true;
			isClickShowAgain = true;
			logger.Error("version updata app package failed,result:" + (int)result);
			SendInstallApErrorGa((int)result);
			Execute.UIThreadBeginInvoke(() =>
			{
				if (guideDialog != null)
				{
					guideDialog.Close();
					guideDialog = null;
					if (guideDialogNo != null)
					{
						guideDialogNo.Close();
						guideDialogNo = null;
					}
				}
			});

			if (TimerProgress != null)
			{
				TimerProgress.Stop();
				TimerProgress.Close();
				TimerProgress = null;
			}
			Thread.Sleep(1500);
			if (_deviceManager.CurrentDevice == null)
			{
				return;
			}
			Execute.UIThreadBeginInvoke(() =>
			{
				NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
												  _view.NavigationFrame);
			});
		}
		/// <summary>
		/// Does nothing if the user cancelled in the guide. Otherwise it initializes the device net
		/// server, registers the device, and asks it for the authorization status. The answer
		/// arrives asynchronously through DataInfoChangedHandler rather than as a return value.
		/// </summary>
		private void IsNeedAuthorize()
		{
			if (isInstallCanceled)
			{
				return;
			}
			try
			{
				// Logs, config and the bundled adb path all sit under the application base
				// directory, and config is passed for two arguments.
				string aLog = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logs");
				string aConfig = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config");
				string adbPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TS_Android", "adb");

				if (_serverSDK != null)
				{
					// The temp folder is created before init. DataInfoChangedHandler later reads
					// its reply files from here.
					tempPath = TempInfoHelper.AppTempPath;
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }

					// A nonzero init result leads to one uninit and a second init. If uninit also
					// fails, the method gives up without navigating.
					int res = _serverSDK.InitDeviceNetServerAppEx(aLog, aConfig, aConfig, adbPath, tempPath);
					if (res != 0)
					{
						logger.Info("InitDeviceNetServerApp Failed value = ===>" + res);
                        int InitResult = _serverSDK.UninitDeviceNetServerApp();
                        if (InitResult == 0)
                        {
                            var againRes = _serverSDK.InitDeviceNetServerAppEx(aLog, aConfig, aConfig, adbPath, tempPath);
							// If the second init fails the method returns, and the page stays on
							// its progress timer.
							if (againRes != 0)
							{
								return;
							}
							logger.Info("InitDeviceNetServerApp againRes Failed value = ===>" + againRes);
                        }
						else
						{
							logger.Error($"first time init DeviceNetServer failed ; uninit failed too,result:{InitResult}");
							return;
						}
					}
					_serverSDK.PrintServerInfoApp();
					if (_deviceManager.CurrentDevice == null)
					{
						return;
					}
					// Registers the current device by serial number. A nonzero result leads to the
					// failure page after 1.5 seconds.
					int ret = _serverSDK.NotifyDeviceAppEx(_deviceManager.CurrentDevice.Serial);
					if (ret == 0)
					{
						// The handler is attached before the status request so that the reply
						// cannot be missed.
						_serverSDK.DataInfoChangedEvent += DataInfoChangedHandler;
						// A nonzero request result is only logged and reported. The flow still
						// waits for the event.
						int result = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)GetDataType.AUTHORIZATION_STATUS);
						logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS===>" + result);
						if (result != 0)
						{
							var code = GetDeviceMsg(result);
							_gAManager.AsynSendGAReport("ErrorCodeDR", "AllowAuthorizeErrorCode", code);
						}
					}
					else
					{
						logger.Info("_serverSDK.NotifyDeviceAppEx failed error===>" + ret);
						Thread.Sleep(1500);
						if (_deviceManager.CurrentDevice == null)
						{
							return;
						}
						Execute.UIThreadBeginInvoke(() =>
						{
							NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
															  _view.NavigationFrame);
						});
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error("IsNeedAuthorize Exception ", ex);
				Execute.UIThreadBeginInvoke(() =>
				{
					NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
													  _view.NavigationFrame);
				});
			}
		}
		/// <summary>
		/// Reads the bundled version from appInfo.json next to the application. For
		/// {"elements":[{"versionName":"2.1.0"}]} it returns "2.1.0". A missing file, an empty
		/// array or a parse error each yields an empty string, which the caller treats as unknown.
		/// </summary>
		private string GetAppNewVersion()
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appInfo.json");
			path = Path.Combine(new string[] { path });
			string newVersion = string.Empty;

			if (!File.Exists(path))
			{
				logger.Error("connector config info file   not Exists");
				return newVersion;
			}

			// ReadWrite sharing lets the file be read while another process holds it open for
			// writing.
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (StreamReader sr = new StreamReader(fs))
				{
					try
					{
						string json = sr.ReadToEnd();
						JObject o = (JObject)JsonConvert.DeserializeObject(json);
						if (o != null)
						{
							JArray eles = (JArray)o["elements"];
							if (eles.Count > 0)
							{
								newVersion = eles[0]["versionName"].ToString();
							}
						}
					}
					catch (Exception ex)
					{
						logger.Error("get connector NewVersion Exception", ex);
					}
				}
			}
			return newVersion;
		}
		/// <summary>
		/// Closes the permission dialogs but not the guide dialogs. deviceDialogNo is closed only
		/// when deviceDialog was also open. Callers run it on the UI thread through Execute.
		/// </summary>
		private void CloseDialog()
		{
			if (deviceDialog != null)
			{
				deviceDialog.Close();
				deviceDialog = null;
				if (deviceDialogNo != null)
				{
					deviceDialogNo.Close();
					deviceDialogNo = null;
				}
			}
			if (_openAuthorDialog != null)
			{
				_openAuthorDialog.Close();
				_openAuthorDialog = null;
			}
		}
		/// <summary>
		/// Server callback that turns a status reply into a decision. TypeCount 1 reads status.json
		/// and TypeCount 16 reads authorization.json from tempPath; other values are ignored.
		/// Either the flow moves to the scan page, or dialogs open and the timer pauses until the
		/// phone reports again.
		/// </summary>
		private void DataInfoChangedHandler(object sender, int TypeCount, string Type, int errorCode)
		{
			if (TypeCount == 1)
			{
				string filePath = Path.Combine(tempPath, "status.json");

				if (File.Exists(filePath))
				{
					using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						using (StreamReader sr = new StreamReader(fs))
						{
							try
							{
								JsonSerializer serializer = new JsonSerializer();
								JsonReader reader = new JsonTextReader(sr);
								var data = serializer.Deserialize<JObject>(reader);
								if (data != null)
								{
									JToken permission = data["permission"];
									// The same permission array is read twice: once as typed
									// entries for names and numeric states, and once as raw
									// strings for the all-granted test.
									List<NewDeviceAuthorInfo> infos = permission.ToObject<List<NewDeviceAuthorInfo>>();

									List<string> _states = new List<string>();
									foreach (JObject model in permission)
									{
										string item = (string)model["state"];
										_states.Add(item);
									}

									// All returns true for an empty array, so a reply with no
									// permission entries counts as fully granted.
									if (_states.All(item => item == "1"))
                                    {
										//全部授权成功
										_gAManager.AsynSendGAReport("DeviceRecovery", "AuthorizeSucc", DeviceAndroidVersion.ToString());
									}
									// Success arms the finish: the timer resumes with countTimes
									// 10 and isGoNextPage set, so the next run of negative ticks
									// leaves for the scan page.
									if ((_states.All(item => item == "1")) || _isSkipAllnAuthor)
									{
										logger.Info("not need NewDeviceAuthorizeDialog====>state is all one");
										isBoolAuthorized = true;
										if (TimerProgress != null)
										{
											TimerProgress.Start();
										}
										isGoNextPage = true;
										countTimes = 10;
										Execute.OnUIThread(() =>
										{
											//设备授权成功，关闭窗体
											CloseDialog();
										});
									}
									else
									{
										logger.Info("have state is not allowed ===>");
										//检查设置权限状态成功
										DeviceBaseInfo deviceInfo = _deviceManager.CurrentDevice;
										int _devVersion = 0;
										string[] str = deviceInfo.OSVersion.Split('.');
										bool result = int.TryParse(str[0], out _devVersion);
										// The timer pauses while the user grants permissions. A
										// later successful reply restarts it.
										if (TimerProgress != null)
										{
											TimerProgress.Stop();
										}
										logger.Info("need NewDeviceAuthorizeDialog====>state is all one");
										// Requests the AUTHORIZATION data from the device; its
										// result code is only logged.
										var codeUI = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)GetDataType.AUTHORIZATION);
										logger.Info("1  GetDeviceDataApp Result AUTHORIZATION===>" + codeUI);

										isBoolAuthorized = false;
										// deviceDialog is checked here but assigned later on the
										// UI thread, so this check relies on the earlier dialog
										// already existing.
										if (deviceDialog == null)
										{
											Execute.UIThreadBeginInvoke(() =>
											{
												deviceDialog = new NewDeviceAuthorizeDialog();
												deviceDialog.DataContext = this;
												deviceDialog.SetBinding(NewDeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
												deviceDialog.Owner = Application.Current.MainWindow;
												deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
												_gAManager.AsynSendGAReport("DeviceRecovery", "AuthorizePrompt", DeviceAndroidVersion.ToString());
												WindowManager.ShowDialog(deviceDialog);
											});
										}
										// An entry with state -1 opens the open-author dialog on
										// top of the permission dialog, unless the user has
										// already dismissed it. Otherwise the per-level status is
										// updated.
										NewDeviceAuthorInfo listUnknowSources = infos.Where(p => p.state == -1).FirstOrDefault();
										if (listUnknowSources != null && !_isClickCloseOpenAuthor)
										{
											if (_openAuthorDialog == null)
											{
												Execute.UIThreadBeginInvoke(() =>
												{
													_openAuthorDialog = new OpenAuthorDailog();
													_openAuthorDialog.DataContext = this;
													_openAuthorDialog.SetBinding(OpenAuthorDailog.ShowAgainCommandProperty, "ShowAgainCommand");
													if (deviceDialog != null)
													{
														_openAuthorDialog.Owner = deviceDialog;
													}
													else
													{ _openAuthorDialog.Owner = Application.Current.MainWindow; }
													_openAuthorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
													WindowManager.ShowDialog(_openAuthorDialog);
												});
											}
										}
										else
										{
											GetDeviceAuthorStatus(infos);
										}
									}
								}
								else
								{
									logger.Info("status.json is null!===>");
								}
								reader.Close();
							}
							catch (Exception ex)
							{
								// Parse failures are written to the console rather than to the
								// logger, and the flow simply waits for the next reply.
								Console.WriteLine("status.json read===>" + ex.ToString());
							}
						}
					}
				}
				else
				{
					logger.Info("contact.json is not Exists====>");
				}
			}
			// Same flow as above for authorization.json, with an extra pass condition based on two
			// named entries.
			if (TypeCount == 16)
			{
				string filePath = Path.Combine(tempPath, "authorization.json");

				if (File.Exists(filePath))
				{
					using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						using (StreamReader sr = new StreamReader(fs))
						{
							try
							{
								JsonSerializer serializer = new JsonSerializer();
								JsonReader reader = new JsonTextReader(sr);
								var data = serializer.Deserialize<JObject>(reader);
								if (data != null)
								{
									JToken permission = data["permission"];
									List<NewDeviceAuthorInfo> infos = permission.ToObject<List<NewDeviceAuthorInfo>>();

									List<string> _states = new List<string>();
									foreach (JObject model in permission)
									{
										string item = (string)model["state"];
										_states.Add(item);
									}
									NewDeviceAuthorInfo newMan = infos.Where(p => p.name == "isExternalStorageManager").FirstOrDefault();
									NewDeviceAuthorInfo safUri = infos.Where(p => p.name == "hasSafUriPermission").FirstOrDefault();
									// Both states default to 0 when their entry is missing, so a
									// missing isExternalStorageManager entry can never satisfy the
									// extra condition.
									int state = 0;
									int safUrstate = 0;
									if (newMan != null)
									{
										state = newMan.state;
									}
									if (safUri != null)
									{
										safUrstate = safUri.state;
									}
									if (_states.All(item => item == "1"))
									{
										//全部授权
										_gAManager.AsynSendGAReport("DeviceRecovery", "AuthorizeSucc", DeviceAndroidVersion.ToString());

									}
									// Example: isExternalStorageManager at 1 with no
									// hasSafUriPermission entry passes here, even when other
									// entries are 0. The same data in status.json would open the
									// permission dialog instead.
									if (_states.All(item => item == "1") || _isSkipAllnAuthor ||
									(state == 1 && safUrstate == 1) || (state == 1 && safUri == null))
									{
										logger.Info("all state is allowed ===>");
										isBoolAuthorized = true;
										if (TimerProgress != null)
										{
											TimerProgress.Start();
										}
										Execute.OnUIThread(() =>
										   {
											   //设备授权成功，关闭窗体
											   CloseDialog();
										   });
										isGoNextPage = true;
										countTimes = 10;
									}
									else
									{
										logger.Info("have state is not allowed ===>");
										//检查设置权限状态成功
										DeviceBaseInfo deviceInfo = _deviceManager.CurrentDevice;
										int _devVersion = 0;
										string[] str = deviceInfo.OSVersion.Split('.');
										bool result = int.TryParse(str[0], out _devVersion);
										if (TimerProgress != null)
										{
											TimerProgress.Stop();
										}
										var codeUI = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)GetDataType.AUTHORIZATION);
										logger.Info("GetDeviceDataApp Result AUTHORIZATION===>" + codeUI);
										isBoolAuthorized = false;
										if (deviceDialog == null)
										{
											Execute.UIThreadBeginInvoke(() =>
											{
												deviceDialog = new NewDeviceAuthorizeDialog();
												deviceDialog.DataContext = this;
												deviceDialog.SetBinding(NewDeviceAuthorizeDialog.ShowAgainCommandProperty, "ShowAgainCommand");
												deviceDialog.Owner = Application.Current.MainWindow;
												deviceDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
												_gAManager.AsynSendGAReport("DeviceRecovery", "AuthorizePrompt", DeviceAndroidVersion.ToString());
												WindowManager.ShowDialog(deviceDialog);
											});
										}
										NewDeviceAuthorInfo listUnknowSources = infos.Where(p => p.state == -1).FirstOrDefault();
										if (listUnknowSources != null && !_isClickCloseOpenAuthor)
										{
											if (_openAuthorDialog == null)
											{
												Execute.UIThreadBeginInvoke(() =>
												{
													_openAuthorDialog = new OpenAuthorDailog();
													_openAuthorDialog.DataContext = this;
													_openAuthorDialog.SetBinding(OpenAuthorDailog.ShowAgainCommandProperty, "ShowAgainCommand");
													if (deviceDialog != null)
													{
														_openAuthorDialog.Owner = deviceDialog;
													}
													else
													{ _openAuthorDialog.Owner = Application.Current.MainWindow; }
													WindowManager.ShowDialog(_openAuthorDialog);
												});
											}
										}
										else
										{
											GetDeviceAuthorStatus(infos);
										}
									}
								}
								else
								{
									logger.Info("status.json is null!===>");
								}
								reader.Close();
							}
							catch (Exception ex)
							{
								Console.WriteLine("status.json read===>" + ex.ToString());
							}
						}
					}
				}
				else
				{
					logger.Info("contact.json is not Exists====>");
				}
			}
		}
		/// <summary>
		/// Updates the two-level progress shown in the permission dialog. Level one is every entry
		/// except isExternalStorageManager and hasSafUriPermission; level two is the
		/// isExternalStorageManager entry alone. Nothing changes unless level one is complete or
		/// was skipped.
		/// </summary>
		private void GetDeviceAuthorStatus(List<NewDeviceAuthorInfo> infos)
		{
			NewDeviceAuthorInfo author2 = infos.Where(p => p.name == "isExternalStorageManager").FirstOrDefault();
			List<NewDeviceAuthorInfo> list = infos.Where(p => p.name != "isExternalStorageManager" && p.name != "hasSafUriPermission").ToList();

			// All is true on an empty list, so a reply containing only the two named entries
			// counts as level one done.
			if (list.All(item => item.state == 1) || _isClickCloseOpenAuthor)
			{
				//一级权限都授权成功了
				if (!_isClickCloseOpenAuthor)
				{
					logger.Info("Author1_Success is success!");
					Execute.OnUIThread(() =>
					{
						if (_openAuthorDialog != null)
						{
							_openAuthorDialog.Close();
							_openAuthorDialog = null;
						}
					});
					DeviceAuthorStatus = AuthorStatus.Author1_Success;
					IsAuthorStatus_1 = true;
				}
				// Reads the named entry without a null check, so this line assumes that entry is
				// present.
				if (author2.state == 1)
				{
					logger.Info("Author2_Success is success!");
					IsAuthorStatus_2 = true;
					// Each assignment raises its own change notification, and the status ends as
					// Author_12_Success.
					DeviceAuthorStatus = AuthorStatus.Author2_Success;
					DeviceAuthorStatus = AuthorStatus.Author_12_Success;
					NewAuthorHelper.isSuthor_3 = true;
				}
			}
		}

		/// <summary>
		/// Stops both timers, zeroes the countdown and clears the skip flags. It closes the guide
		/// and permission dialogs and detaches both event handlers, so a later activation starts
		/// clean.
		/// </summary>
		public override void OnDeactivate()
		{
			if (checkStateTimer != null)
			{
				if (checkStateTimer.Enabled)
				{
					checkStateTimer.Enabled = false;
					checkStateTimer.Stop();
				}
			}
			if (TimerProgress != null)
			{
				TimerProgress.Stop();
				TimerProgress.Close();
				TimerProgress = null;
			}
			countTimes = 0;
			_isSkipAllnAuthor = false;
			_isClickCloseOpenAuthor = false;

			if (guideDialog != null)
			{
				guideDialog.Close();
				guideDialog = null;
			}
			if (guideDialogNo != null)
			{
				guideDialogNo.Close();
				guideDialogNo = null;
			}
			if (deviceDialog != null)
			{
				deviceDialog.Close();
				deviceDialog = null;
			}
			if (deviceDialogNo != null)
			{
				deviceDialogNo.Close();
				deviceDialogNo = null;
			}
			if (_serverSDK != null)
			{
				// Removes the status handler so a server reply after leaving the page no longer
				// opens dialogs here.
				_serverSDK.DataInfoChangedEvent -= DataInfoChangedHandler;
			}
			NewAuthorHelper._eventHandler -= SkipAllAuthor;
			base.OnDeactivate();
		}

		#region 服务兼容
		/// 安装应用出错时记录GA
		/// <param name="code">错误码</param>
		public void SendInstallApErrorGa(int code)
		{
			var msgCode = GetDeviceMsg(code);
			_gAManager.AsynSendGAReport("ErrorCodeDR", "InstallAppErrorCode", msgCode);
		}
		#endregion

		/// <summary>
		/// Asks for confirmation before the window closes; any answer other than Yes cancels the
		/// close.
		/// </summary>
		public override void OnClosing(ref bool isCancel)
		{
			var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close")
				, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
			if (result != TS.UI.Controls.MessageBoxResult.Yes)
			{
				isCancel = true;
			}
			else
			{
				isCancel = false;
			}
			base.OnClosing(ref isCancel);
		}
		/// <summary>
		/// When the device goes away, setting isBoolAuthorized and isBoolOppoXiaoMi makes both
		/// close commands inert. The dialogs close, the timer stops, and the view steps back in
		/// navigation.
		/// </summary>
		protected override void OnDeviceDisconnected(DeviceBaseInfoEventArgs info)
		{
			isBoolAuthorized = true;
			logger.Info("InstalledAppViewModel OnDeviceDisconnected states===>");

			if (_view != null)
			{
				isBoolOppoXiaoMi = true;
				Execute.UIThreadBeginInvoke(() =>
				{
					if (guideDialog != null)
					{
						guideDialog.Close();
						guideDialog = null;
						if (guideDialogNo != null)
						{
							guideDialogNo.Close();
							guideDialogNo = null;
						}
					}
					CloseDialog();
				});

				if (TimerProgress != null)
				{
					TimerProgress.Stop();
					TimerProgress.Close();
					TimerProgress = null;
				}

				logger.Info("InstalledAppViewModel OnDeviceDisconnected view===>");
				isGotoDisconnected = true;
				NavigationHelper.BrowseBack(null, _view.NavigationFrame);
			}
			base.OnDeviceDisconnected(info);
		}
		protected override void OnDeviceStatusChanged(DeviceBaseInfoEventArgs info)
		{
			// The reset and teardown run only when the new status is anything other than Device.
			isBoolAuthorized = true;
			logger.Info("InstalledAppViewModel OnDeviceStatusChanged states===>");
			if (info.Info.Status != DeviceStatus.Device)
			{

				if (_view != null)
				{
					isBoolOppoXiaoMi = true;
					Execute.UIThreadBeginInvoke(() =>
					{
						if (guideDialog != null)
						{
							guideDialog.Close();
							guideDialog = null;
							if (guideDialogNo != null)
							{
								guideDialogNo.Close();
								guideDialogNo = null;
							}
						}
						CloseDialog();
					});

					if (TimerProgress != null)
					{
						TimerProgress.Stop();
						TimerProgress.Close();
						TimerProgress = null;
					}
					NavigationHelper.BrowseBack(null, _view.NavigationFrame);
				}
			}
			base.OnDeviceStatusChanged(info);
		}

		#region Guide
		/// <summary>
		/// guideDialog is opened by the install flow; guideDialogNo is a replacement guide opened
		/// when the user declines to cancel. Both are closed together on every settle path.
		/// </summary>
		AuthorizeGuideDialog guideDialog = null;
		AuthorizeGuideDialog guideDialogNo = null;
		/// <summary>
		/// deviceDialog is the permission prompt opened by DataInfoChangedHandler.
		/// </summary>
		NewDeviceAuthorizeDialog deviceDialog = null;
		NewDeviceAuthorizeDialog deviceDialogNo = null;

		/// <summary>
		/// Each read builds a new command. Before the install settles, it asks the user to confirm
		/// cancelling: Yes stops the install flow and opens the failure page, while No shows the
		/// guide again as guideDialogNo.
		/// </summary>
		public RelayCommand CloseWindowGuideCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					//都装失败了，不能跳出来
					if (isBoolOppoXiaoMi)
					{
						return;
					}
					logger.Info("CloseWindowGuideCommand 1");
					var result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_cancel"), ""
				, _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
					if (result == TS.UI.Controls.MessageBoxResult.Yes)
					{
						// The install itself keeps running on adb. This flag only stops
						// IsNeedAuthorize from starting once it finishes.
						isInstallCanceled = true;
						if (TimerProgress != null)
						{
							TimerProgress.Stop();
							TimerProgress.Close();
							TimerProgress = null;
						}
						logger.Info($"CloseWindowGuideCommand tp {TimerProgress == null}");
						if (guideDialog != null)
						{
							guideDialog.Close();
							guideDialog = null;
							if (guideDialogNo != null)
							{
								guideDialogNo.Close();
								guideDialogNo = null;
							}
						}
						logger.Info($"CloseWindowGuideCommand gd {guideDialog == null}");
						if (_deviceManager.CurrentDevice == null)
						{
							return;
						}


						Execute.UIThreadBeginInvoke(() =>
						{
							logger.Info($"CloseWindowGuideCommand InstalledFailedView");
							NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
															  _view.NavigationFrame);
						});
					}
					else
					{
						// The guide is reopened only while a device is attached, and it uses the
						// same bindings as the original.
						Execute.UIThreadBeginInvoke(() =>
						{
							if (_deviceManager.CurrentDevice == null)
							{
								return;
							}
							guideDialogNo = new AuthorizeGuideDialog(_deviceManager.CurrentDevice.Manufacture);
							guideDialogNo.DataContext = this;
							guideDialogNo.SetBinding(AuthorizeGuideDialog.IsEnableProperty, "BoolEnableValue");
							guideDialogNo.SetBinding(AuthorizeGuideDialog.CloseWindowGuideCommandProperty, "CloseWindowGuideCommand");
							guideDialogNo.SetBinding(AuthorizeGuideDialog.ShowAgainGuideCommandProperty, "ShowAgainGuideCommand");
							guideDialogNo.Owner = Application.Current.MainWindow;
							guideDialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
							WindowManager.ShowDialog(guideDialogNo);
						});
					}
				});
			}
		}
		/// <summary>
		/// Retries the package install from the guide dialog on a background task. It works only
		/// while isClickShowAgain is armed, and it disables the dialog during the attempt.
		/// </summary>
		public RelayCommand ShowAgainGuideCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					Task.Factory.StartNew(() =>
					{
						if (!isClickShowAgain)
						{
							return;
						}
						// Disarming before the install means repeated clicks during the attempt
						// return at the gate.
						isClickShowAgain = false;
						BoolEnableValue = false;
						var result = _adbService.AdbInstallAppFromPC(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConnectorName));
						if (result == AndroidProc.InstallPakcageResult.Success)
						{
							isBoolOppoXiaoMi = true;
							Execute.UIThreadBeginInvoke(() =>
							{
								if (guideDialog != null)
								{
									if (TimerProgress != null)
									{
										TimerProgress.Start();
									}
									guideDialog.Close();
									guideDialog = null;
									if (guideDialogNo != null)
									{
										guideDialogNo.Close();
										guideDialogNo = null;
									}
								}
							});
							_gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "InstallSuccess");
							IsNeedAuthorize();
						}
						else
						{
							// Unlike the first attempt, these three results are retryable here on
							// any manufacturer, not only the guided ones.
							if (result == AndroidProc.InstallPakcageResult.InstallationFailed_InsufficientStorage
								 || result == AndroidProc.InstallPakcageResult.Failed_UserInputTimeOut
								 || result == AndroidProc.InstallPakcageResult.InstallationFailed_UserInputTimeOut)
							{
								isClickShowAgain = true;
								// The retryable failure branches turn the button back on.
								BoolEnableValue = true;
								logger.Info("Show Again oppo xiaomi error===>" + (int)result);
								SendInstallApErrorGa((int)result);
								return;
							}
							// A refusal on a guided device re-arms retry and re-enables the
							// dialog. On other devices it falls through to the failure path.
							if (result == AndroidProc.InstallPakcageResult.InstallationFailed_UserRejected)
							{
								if (_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("oppo") ||
								_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("xiaomi") ||
								_deviceManager.CurrentDevice.Manufacture.ToLower().Contains("vivo"))
								{
									isClickShowAgain = true;
									BoolEnableValue = true;
									logger.Info("xiaomi oppo app package failed===>" + (int)result);
									return;
								}
							}

							// A final failure settles the install, closes the guides and stops the
							// timer. After 1.5 seconds it opens the failure page, provided the
							// device is still attached.
							isBoolOppoXiaoMi = true;
							isClickShowAgain = true;
							_gAManager.AsynSendGAReport("DeviceRecovery", "AppInstall", "Installfail");
							SendInstallApErrorGa((int)result);
							logger.Info("not exist app package failed===>" + (int)result);
							Execute.UIThreadBeginInvoke(() =>
							{
								if (guideDialog != null)
								{
									guideDialog.Close();
									guideDialog = null;
									if (guideDialogNo != null)
									{
										guideDialogNo.Close();
										guideDialogNo = null;
									}
								}
							});

							if (TimerProgress != null)
							{
								TimerProgress.Stop();
								TimerProgress.Close();
								TimerProgress = null;
							}
							Thread.Sleep(1500);
							if (_deviceManager?.CurrentDevice == null)
								return;
							Execute.UIThreadBeginInvoke(() =>
							{
								NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
																  _view.NavigationFrame);
							});
						}
					});
				});
			}
		}
		#endregion

		#region Dialog
        /// <summary>
        /// Does nothing once authorized. With the open-author dialog showing, it skips level one on
        /// the phone. Otherwise it asks through SkipAuthorDialog whether to skip everything,
        /// cancel, or stop.
        /// </summary>
        public RelayCommand CloseWindowCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					if (isBoolAuthorized)
					{
						return;
					}
					// Dismissing the open-author dialog relaunches the connector with skip 1 and
					// marks level one as passed rather than granted.
					if (_openAuthorDialog != null && !isBoolAuthorized)
					{
						_openAuthorDialog.Close();
						_openAuthorDialog = null;
						_isClickCloseOpenAuthor = true;
						//跳过一级权限进入下一步
						var rep = _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from \"permission\" --ei skip 1", null);
						logger.Info($"_openAuthorDialog Skip:{rep}");
						DeviceAuthorStatus = AuthorStatus.Author_Pass1;
						IsAuthorStatus_1 = false;
						IsSkip1 = true;
						// On the Android10 band, skipping level one also sets skip-all, so the
						// next status reply is accepted.
						if (DeviceAndroidVersion == AndroidVersion.Android10)
						{
							_isSkipAllnAuthor = true;
						}
					}
					else
					{
						Execute.OnUIThread(() =>
						{
							_skipAuthorDialog = new SkipAuthorDialog();
							_skipAuthorDialog.Owner = Application.Current.MainWindow;
							_skipAuthorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
							WindowManager.ShowDialog(_skipAuthorDialog);
						});
						// The choice comes from SkipAllAuthor, and it persists until OnActivate
						// resets it.
						switch (_skipStatus)
						{
							case SkipStatus.Skip:
								Execute.OnUIThread(() =>
								{
									//设备授权成功，关闭窗体
									CloseDialog();
								});
								DeviceAuthorStatus = AuthorStatus.Author_SkipAll;
								// The connector is relaunched with skip 2, and the skip-all flag
								// makes the next status reply lead to the scan page.
								var rep = _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from \"permission\" --ei skip 2", null);
								logger.Info($"_openAuthorDialog Skip:{rep}");
								_isSkipAllnAuthor = true;
								// Label3 is "Null" when the band's underlying enum value is 0;
								// otherwise it is "Yes" or "No" from IsAuthorStatus_2.
								var result = (int)DeviceAndroidVersion == 0 ? "Null" : IsAuthorStatus_2 ? "Yes" : "No";
								_gAManager.SendMultiLabelGAReportAsyn("DeviceRecovery", "AuthorizeSkip", new Dictionary<string, string>()
								{
									["Label1"] = DeviceAndroidVersion.ToString(),
									["Label2"] = IsAuthorStatus_1 ? "Yes" : "No",
									["Label3"] = result,
								});
								return;
							case SkipStatus.Cancel:
							case SkipStatus.None:
								if (_skipAuthorDialog != null)
								{
									Execute.OnUIThread(() =>
									{
										_skipAuthorDialog.Close();
										_skipAuthorDialog = null;
									});
								}
								return;
							// Stopping breaks out of the switch to the teardown below, which stops
							// the timer, closes the dialogs, shuts down the server and steps back.
							case SkipStatus.StopScan:
								break;
							default:
								return;
						}

						if (TimerProgress != null)
						{
							TimerProgress.Stop();
							TimerProgress.Close();
							TimerProgress = null;
						}
						CloseDialog();
						_serverSDK.UninitDeviceNetServerApp();
						Execute.UIThreadBeginInvoke(() =>
						{
							NavigationHelper.BrowseBack(null, _view.NavigationFrame);
						});
					}
				});
			}
		}

		/// <summary>
		/// Reopens the connector's permission screen and requests the status again, so
		/// DataInfoChangedHandler re-evaluates. If the package has disappeared, it tears down and
		/// opens the failure page instead.
		/// </summary>
		public RelayCommand ShowAgainCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					if (_serverSDK != null)
					{
						bool _isExist = false;
						var ret = _adbService.AdbCheckPackageApkExist("com.peldabex.tool", ref _isExist);
						if (_isExist)
						{
							// Once level one has been skipped, the status has left waiting while
							// level one is still unset, so the relaunch keeps skip 1. Otherwise it
							// opens the normal permission entry.
							if (!IsAuthorStatus_1 && DeviceAuthorStatus!=AuthorStatus.Author1_Waitting)
							{
								//设置，跳转处理以及跳过弹窗了，继续打开之前的界面
								var res = _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from \"permission\" --ei skip 1", null);
							}
							else
							{
								// 一级权限已经检测到了，跳转到一级的授权页面
								var res = _adbService.AdbStartApp("com.peldabex.tool/com.peldabex.tool.MainActivity --es from \"permission\"", null);
							}

							// The fresh status request makes the device send a new reply through
							// DataInfoChangedHandler.
							var result = _serverSDK.GetDeviceDataApp(_deviceManager.CurrentDevice.Serial, (int)GetDataType.AUTHORIZATION_STATUS);
							logger.Info("GetDeviceDataApp Result AUTHORIZATION_STATUS ShowAgain===>" + result);
						}
						else
						{
							// Setting isBoolAuthorized first makes CloseWindowCommand inert while
							// the page tears down.
							isBoolAuthorized = true;
							logger.Info("ShowAgainCommand app is not exist===>");
							if (TimerProgress != null)
							{
								TimerProgress.Stop();
								TimerProgress.Close();
								TimerProgress = null;
							}

							if (_openAuthorDialog != null)
							{
								_openAuthorDialog.Close();
								_openAuthorDialog = null;
							}

							CloseDialog();
							_serverSDK.UninitDeviceNetServerApp();
							Execute.UIThreadBeginInvoke(() =>
							{
								NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/DeleteDataRecover/Views/InstalledFailedView.xaml",
																  _view.NavigationFrame);
							});
						}

					}
				});
			}
		}
		#endregion

	}
}
