/*
 * Guides the user through making a new WhatsApp backup on the device, and moves on to the data
 * page once a backup is found. On view load and on each backup click, it lists the files in two
 * fixed database folders through the current adb service. A backup counts only when a file named
 * like msgstore.db.crypt carries today's date. While the page is shown, it navigates back when the
 * device disconnects or goes offline; these event subscriptions are removed on deactivate. Closing
 * the page or going back to main asks for confirmation first.
 */
using AndroidProc;
using AppService.VVM;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Views;

namespace WhatsApp.ViewModels
{
	public class NewBackupWhatsAppGuideViewModel : BaseViewModel
	{
		/// <summary>
		/// Both folders are scanned; a folder that fails to list or has no files is skipped.
		/// </summary>
		List<string> BuckupDatabasePaths = new List<string>() { "/sdcard/WhatsApp/Databases", "/sdcard/Android/media/com.whatsapp/WhatsApp/Databases" };

		#region Command

		public RelayCommand BackupKeyCmd
		{
			get;
			private set;
		}

		#endregion

		public NewBackupWhatsAppGuideViewModel()
		{
			BackupKeyCmd = new RelayCommand(BackupNext);
		}

		private void BackupNext(object p)
		{
			_gAManager.AsynSendGAReport("WhatsAppRecover - 2", "1-2.BackupClick","N");
			// CheckBackupExist already navigates when a backup is found, so only the not-found
			// case is handled here.
			bool IsBackupFilesExists = CheckBackupExist();
			if (!IsBackupFilesExists)
			{
				var str = _view.GetRDString("whatsapp_device_newbackup_uncheck_backup");
				OkMessageDialogCustom.ShowMessage(str, "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
			}
		}

		private bool CheckBackupExist()
		{
			var res = CheckBackupDbExist();
			_gAManager.AsynSendGAReport("WhatsAppRecover - 2", "1-1.AutoBackupNum",res.Any()?"1":"0");
			if (res.Any())
			{
				NavigationCommands.GoToPage.Execute(@"/UltData_Android;component/Functions/WhatsApp/Views/NewBackupWhatsAppDataView.xaml", _view.NavigationFrame);
			}

			return res.Any();
		}

		public override void OnClosing(ref bool isCancel)
		{
			isCancel = IsStopBackup();
			base.OnClosing(ref isCancel);
		}

		public override void OnBackToMain(ref bool isCancel)
		{
			isCancel = IsStopBackup();
			base.OnBackToMain(ref isCancel);
		}

		private bool IsStopBackup()
		{
			var msg = string.Empty;
			msg = _view.GetRDString("GgDrive_IsGettingAndAnalyse");
		   
			var res=YesNoMessageDialogCustom.ShowMessage(msg, "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
			// Returns true, which cancels the close, unless the user answers Yes; any other dialog
			// result keeps the page open.
			return !(res == TS.UI.Controls.MessageBoxResult.Yes);
		}

		public override void OnDeactivate()
		{
			ConnectManager.GetInstance().DeviceDisconnectEvent -= NewBackupWhatsAppGuideViewModel_DeviceDisconnectEvent;
			ConnectManager.GetInstance().DeviceStateChangeEvent -= NewBackupWhatsAppGuideViewModel_DeviceStateChangeEvent;
			base.OnDeactivate();
		}

		public override void OnViewLoaded(IView view)
		{
			base.OnViewLoaded(view);
			ConnectManager.GetInstance().DeviceDisconnectEvent += NewBackupWhatsAppGuideViewModel_DeviceDisconnectEvent;
			ConnectManager.GetInstance().DeviceStateChangeEvent += NewBackupWhatsAppGuideViewModel_DeviceStateChangeEvent;
			// Checks at once on load, so a backup made before the page opened is found without a
			// click.
			CheckBackupExist();
		}

		private void NewBackupWhatsAppGuideViewModel_DeviceStateChangeEvent(object sender, DeviceBaseInfoEventArgs args)
		{
			DeviceStatus deviceStatus = args.Info.Status;
			if (deviceStatus == DeviceStatus.OffLine)
				NavigationHelper.BrowseBack(null, _view.NavigationFrame);
		}

		private void NewBackupWhatsAppGuideViewModel_DeviceDisconnectEvent(object sender, DeviceBaseInfoEventArgs args)
		{
			NavigationHelper.BrowseBack(null, _view.NavigationFrame);
		}

		private List<AndroidFileInfo> CheckBackupDbExist()
		{
			List<AndroidFileInfo> backfiles = new List<AndroidFileInfo>();
			var adbsevice = ConnectManager.GetInstance().GetCurrentAdbService();
			AndroidDirectoryInfo dirInfo;
			foreach (var path in BuckupDatabasePaths)
			{
				AdbSdkError result = adbsevice.AdbGetTargetDirectoryInfo(path, false, true, out dirInfo);
				if (result == AdbSdkError.None && dirInfo.ChildFiles != null && dirInfo.ChildFiles.Any())
				{
					backfiles.AddRange(dirInfo.ChildFiles);
				}
			}
			// Example: a file whose name contains msgstore.db.crypt and whose Time string parses
			// to today's date matches; one dated yesterday, or with an unparseable Time, does not.
			var source = backfiles.Where(o => o.Name.Contains("msgstore.db.crypt") && DateTime.TryParse(o.Time, out DateTime chat) && chat.Date == DateTime.Now.Date);

			if (source.Count() > 0)
			{
				logger.Info("backup database,backup time:" + string.Join(";", source.Select(o => o.Time)));
				// Returns every collected file, not just the matching ones; callers only test
				// whether the list has any element.
				return backfiles;
			}
			else
			{
				logger.Error("not backup database,backup time: " + string.Join(";", backfiles?.Select(o => o.Time)));
				return new List<AndroidFileInfo>();
			}
		}
	}
}
