/*
 * Shows the saved selection records for the current account and lets the user delete one or reopen
 * it. OnActivate clears CheckDataListModel and sets TempInfoHelper.isHistoryGoPage. OnViewLoaded
 * reads the records from a JSON file named after TempInfoHelper.accountKey into HistoryList,
 * sorted by BackupTime descending. OnDeactivate swaps in an empty list so the next load does not
 * append to old entries. Opening a record replays its saved categories into CheckDataListModel and
 * navigates to the data view; deleting one removes the list item, its JSON entry and, on a
 * background task, its file.
 */
namespace GoogleDataRecovery.ViewModels
{
	using AppService;
	using AppService.Component;
	using AppService.Core;
	using AppService.Message2;
	using AppService.Messenger;
	using AppService.VVM;
	using GoogleDataRecovery.Helper;
	using GoogleDataRecovery.Models;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Input;
	using TS.UI;
	using TS.UI.Controls;
	using TS.UI.Presentations;
	using UltData_Android;
	using UltData_Android.Functions.GoogleDataRecovery.Enum;
	using UltData_Android.Functions.GoogleDataRecovery.Helper;
	using UltData_Android.Themes.Controls;
	using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

	public class GoogleDataHistoryViewModel : ViewModelBase
	{
		public AsyncObservableCollection<HistoryDataModel> HistoryList
		{
			get
			{
				return historyList;
			}

			set
			{
				historyList = value;
				this.NotifyOfPropertyChange("HistoryList");
			}
		}

		public HistoryDataModel SelectedItemInfo
		{
			get
			{
				return this.selectedItemInfo;
			}

			set
			{
				this.selectedItemInfo = value;
				this.NotifyOfPropertyChange("SelectedItemInfo");
			}
		}

		public int SelectedIndexCount
		{
			get
			{
				return selectedIndexCount;
			}

			set
			{
				selectedIndexCount = value;
				this.NotifyOfPropertyChange("SelectedIndexCount");
			}
		}

		public bool HistoryNoCount
		{
			get
			{
				return historyNoCount;
			}

			set
			{
				this.historyNoCount = value;
				this.NotifyOfPropertyChange("HistoryNoCount");
			}
		}

		public string HistoryAccountName
		{
			get
			{
				return historyAccountName;
			}

			set
			{
				historyAccountName = value;
				this.NotifyOfPropertyChange("HistoryAccountName");
			}
		}

		public override void OnActivate()
		{
			TempInfoHelper.isHistoryGoPage = true;
			CheckDataListModel.ClearAll();
			base.OnActivate();
		}

		public override void OnViewLoaded(IView view)
		{
			// The file sits under JsonDataHelp.sysPath with the account key as its name; when it
			// is absent the list stays empty and HistoryNoCount ends up false.
			string filePath = Path.Combine(JsonDataHelp.sysPath, TempInfoHelper.accountKey + ".json");
			if (File.Exists(filePath))
			{
				// FileShare.ReadWrite lets the file open even while another handle holds it open
				// for writing.
				using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (StreamReader sr = new StreamReader(fs))
					{
						try
						{
							var content = sr.ReadToEnd();
							// A top-level value that is not an array makes this cast throw into
							// the catch below, and empty content yields null; either way no
							// records are added.
							var ja = (JArray)JsonConvert.DeserializeObject(content);
							if (ja != null && ja.Count > 0)
							{
								for (int i = 0; i < ja.Count; i++)
								{
									// Each element must carry Name, Time, Size, HistoryJson and
									// IsContactsShow; a missing key or wrong type throws, is
									// logged, and stops the loop with earlier elements already
									// added.
									HistoryDataModel bdm = new HistoryDataModel();
									bdm.AccoutName = ja[i]["Name"].ToString();
									bdm.BackupTime = ja[i]["Time"].ToString();
									bdm.BackupSize = (long)ja[i]["Size"];
									// HistoryJson holds the path of the file that StartShowCommand
									// later reads as the saved selection.
									bdm.BackupPath = ja[i]["HistoryJson"].ToString();
									bdm.BackupShow = (bool)ja[i]["IsContactsShow"];
									HistoryList.Add(bdm);
								}
							}
						}
						catch (Exception ex)
						{
							logger.Error("GetHistory List ===>" + ex.ToString());
						}
					}
				}
			}

			// BackupTime is compared as a string, largest first; the first item becomes the
			// preselected record, and replacing the collection raises the HistoryList change.
			if (HistoryList.Count > 0)
			{
				HistoryList = new AsyncObservableCollection<HistoryDataModel>(HistoryList.OrderByDescending(p => p.BackupTime));
				SelectedItemInfo = HistoryList.FirstOrDefault();
				HistoryNoCount = true;               
			}
			else
			{
				HistoryNoCount = false;
			}

            HistoryAccountName = TempInfoHelper.accountKey;
			_gAManager.AsynSendGAReport("GoogleDrive", "1HistoryList", HistoryList.Count.ToString());
            base.OnViewLoaded(view);
		}

		public override void OnDeactivate()
		{
			// Replacing the collection empties the list before the next OnViewLoaded, which only
			// appends.
			HistoryList = new AsyncObservableCollection<HistoryDataModel>();
			base.OnDeactivate();
		}

		public override void OnBackToMain(ref bool isCancel)
		{
			// Only a Yes answer releases _googleClass and lets the return go ahead; any other
			// answer cancels it.
			MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
			if (res != MessageBoxResult.Yes)
			{
				isCancel = true;
			}
			else
			{
				_googleClass.DisposeManage();
				isCancel = false;
			}
			base.OnBackToMain(ref isCancel);
		}

		public override void OnClosing(ref bool isCancel)
		{
			// Closing needs a Yes answer; unlike the return to the main page, _googleClass is not
			// released here.
			MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_sure_close"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
			if (res != MessageBoxResult.Yes)
			{
				isCancel = true;
			}
			else
			{
				isCancel = false;
			}
			base.OnClosing(ref isCancel);
		}

		public RelayCommand DeleteBackupCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_del_history"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
					if (res == MessageBoxResult.Yes)
					{
						oldSelectedItem = SelectedItemInfo;
						var ri = p as HistoryDataModel;
						HistoryList.Remove(ri);
						// The JSON entry is matched by account key together with the record's
						// size, time and path; the file itself is deleted on a pool thread, so the
						// command returns without waiting for it.
						JsonDataHelp.DelHistoryJson(TempInfoHelper.accountKey, ri.BackupSize, ri.BackupTime, ri.BackupPath);
						Task.Factory.StartNew(()=> {
							JsonDataHelp.DelHistoryFile(ri.BackupPath);
						});

						// Keeps the empty-state flag in step with the list; deleting the only
						// record sets it false.
						if (HistoryList.Count > 0)
						{
							HistoryNoCount = true;
						}
						else
						{
							HistoryNoCount = false;
						}
					}
				});
			}
		}

		public RelayCommand BackLoginCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					// _googleClass is released first; the navigation is then posted to the UI
					// thread and picks its page from GotoPageHelper.CurrentpageType. Only the
					// login-begin case also re-enables the home controls, and both other cases go
					// to the drive login view.
					_googleClass.DisposeManage();
					Execute.UIThreadBeginInvoke(() =>
					{
						if (GotoPageHelper.CurrentpageType == PageType.GoogleLoginBeginView)
						{
							Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
							NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleLoginBeginView.xaml", _view.NavigationFrame);
						}
						else if (GotoPageHelper.CurrentpageType == PageType.GoogleDriveLoginView)
						{
							NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
						}
						else
						{
							NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", _view.NavigationFrame);
						}
					});
				});
			}
		}

		public RelayCommand BackPageCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					Execute.UIThreadBeginInvoke(() =>
					{
						NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataSelectedView.xaml", this._view.NavigationFrame);
					});
				});
			}
		}

		public RelayCommand StartShowCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
                    // Without a selection the user gets a warning, and nothing is added and no
                    // navigation happens.
                    if(SelectedItemInfo==null)
                    {
                        string str = Components.LanSer.GetString("GgDrive_SelectToRecovery");
                        OkMessageDialogCustom.ShowMessage(str, "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }

					TempInfoHelper.isHistoryGoPage = true;
					Execute.UIThreadBeginInvoke(() =>
					{
						// SelectedItemInfo is read when the posted action runs, not when the
						// command fires; if the record file is missing, nothing is added and the
						// navigation still happens.
						string strFilePath = SelectedItemInfo.BackupPath;
						if (File.Exists(strFilePath))
						{
							var tempValue = JsonHelper<List<UserSelected>>.JsonToObject(strFilePath);
							foreach (UserSelected us in tempValue)
							{
								// UserInfo is added for every saved entry, with an empty string
								// when none was stored; Contacts is added only when the record's
								// BackupShow flag is true, and each other category only when
								// non-empty.
								CheckDataListModel.AddFunction(FunType.UserInfo, !string.IsNullOrEmpty(us.UserInfo) ? us.UserInfo : "");
								if (!string.IsNullOrEmpty(us.Contacts))
								{
									if (SelectedItemInfo.BackupShow)
									{
										CheckDataListModel.AddFunction(FunType.Contacts, us.Contacts);
									}
								}

								if (!string.IsNullOrEmpty(us.Message))
								{
									CheckDataListModel.AddFunction(FunType.Messages, us.Message);
								}

								if (!string.IsNullOrEmpty(us.Call))
								{
									CheckDataListModel.AddFunction(FunType.Call, us.Call);
								}

								if (!string.IsNullOrEmpty(us.Calendars))
								{
									CheckDataListModel.AddFunction(FunType.Calendars, us.Calendars);
								}

								if (!string.IsNullOrEmpty(us.Wifi))
								{
									CheckDataListModel.AddFunction(FunType.Wifi, us.Wifi);
								}
							}
						}

						// Reports the record size in readable form, for example 1536 bytes as
						// 1.5KB.
						var sizeStr = ConvertFileSize(SelectedItemInfo.BackupSize);
						_gAManager.AsynSendGAReport("GoogleDrive", "2HistoryView", sizeStr);
						NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataShowView.xaml", this._view.NavigationFrame);
					});
				});
			}
		}

		/// <summary>
		/// Picks the first unit limit the size is below and rounds to two decimals: 500 gives 500B,
		/// 1536 gives 1536/1024 = 1.5 and so 1.5KB, and 1048576 is not below the KB limit, so it
		/// gives 1MB. The decimal separator follows the current culture.
		/// </summary>
		public string ConvertFileSize(long fileSize)
		{
			string result = string.Empty;
			if (fileSize < 1024L)
			{
				result = string.Format("{0}B", fileSize);
			}
			else if (fileSize < 1048576)
			{
				result = string.Format("{0}KB", Math.Round(fileSize / 1024.0, 2));
			}
			else if (fileSize < 1073741824)
			{
				result = string.Format("{0}MB", Math.Round(fileSize / 1048576.0, 2));
			}
			else
			{
				result = string.Format("{0}GB", Math.Round(fileSize / 1073741824.0, 2));
			}
			return result;
		}

		/// <summary>
		/// Created up front so OnViewLoaded can add to it on the first load.
		/// </summary>
		private AsyncObservableCollection<HistoryDataModel> historyList = new AsyncObservableCollection<HistoryDataModel>();
		private HistoryDataModel oldSelectedItem = null;
		private HistoryDataModel selectedItemInfo;
		private int selectedIndexCount;
		private bool historyNoCount;
		private string historyAccountName;
	}
}
