/*
 * Lets the user pick which data categories to fetch and then starts the fetch. Five category flags
 * and a three-state all flag are kept in step by the two click commands. OnActivate checks
 * everything, clears CheckDataListModel and clears TempInfoHelper.isHistoryGoPage; OnViewLoaded
 * forwards straight to the history page when TempInfoHelper.isBackPageHis is set. StartScanCommand
 * disables the start and home controls, then on a background task checks the network and a
 * writable local folder. When those checks pass, it records the selection in CheckDataListModel
 * through SelectedDataAdd and navigates to the data view; on a failure it undoes the UI changes.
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
	using GoogleDataRecovery.Helper.Network;
	using GoogleDataRecovery.Models;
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

	public class GoogleDataSelectedViewModel : ViewModelBase
	{
		/// <summary>
		/// Three states: true when all five categories are checked, false when none is, and null
		/// for a mix.
		/// </summary>
		public bool? IsAllModelCheck
		{
			get
			{
				return isAllModelCheck;
			}

			set
			{
				this.isAllModelCheck = value;
				this.NotifyOfPropertyChange("IsAllModelCheck");
			}
		}

		public bool IsContactsCheck
		{
			get
			{
				return isContactsCheck;
			}

			set
			{
				this.isContactsCheck = value;
				this.NotifyOfPropertyChange("IsContactsCheck");
			}
		}

		public bool IsMessageCheck
		{
			get
			{
				return isMessageCheck;
			}

			set
			{
				this.isMessageCheck = value;
				this.NotifyOfPropertyChange("IsMessageCheck");
			}
		}

		public bool IsCallrecordCheck
		{
			get
			{
				return isCallrecordCheck;
			}

			set
			{
				this.isCallrecordCheck = value;
				this.NotifyOfPropertyChange("IsCallrecordCheck");
			}
		}

		public bool IsWifiCheck
		{
			get
			{
				return isWifiCheck;
			}

			set
			{
				this.isWifiCheck = value;
				this.NotifyOfPropertyChange("IsWifiCheck");
			}
		}

		public bool IsCalendarsCheck
		{
			get
			{
				return isCalendarsCheck;
			}

			set
			{
				this.isCalendarsCheck = value;
				this.NotifyOfPropertyChange("IsCalendarsCheck");
			}
		}

		/// <summary>
		/// StartScanCommand sets IsEnterStart false and IsShowStart true before its checks, and
		/// each failure branch sets them back.
		/// </summary>
		public bool IsEnterStart
		{
			get
			{
				return isEnterStart;
			}

			set
			{
				this.isEnterStart = value;
				this.NotifyOfPropertyChange("IsEnterStart");
			}
		}

		public bool IsShowStart
		{
			get
			{
				return isShowStart;
			}

			set
			{
				this.isShowStart = value;
				this.NotifyOfPropertyChange("IsShowStart");
			}
		}

		public string AccountName
		{
             get
             {
                 return accoutName;
             }

             set
             {
                 this.accoutName = value;
                 NotifyOfPropertyChange("AccountName");
             }
		}

		/// <summary>
		/// Every activation resets all categories to checked, whatever was chosen before, and drops
		/// earlier selections from CheckDataListModel.
		/// </summary>
		public override void OnActivate()
		{
			this.IsContactsCheck = true;
			this.IsMessageCheck = true;
			this.IsCallrecordCheck = true;
			this.IsWifiCheck = true;
			this.IsCalendarsCheck = true;
			this.IsEnterStart = true;
			this.IsShowStart = false;
			this.IsAllModelCheck = true;

			CheckDataListModel.ClearAll();
			Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
			// Marks that the data view is reached from this page rather than from the history
			// page.
			TempInfoHelper.isHistoryGoPage = false;
			base.OnActivate();
		}

		public override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		public override void OnViewLoaded(IView view)
		{
			AccountName = TempInfoHelper.accountKey;
			base.OnViewLoaded(view);
            // The flag is cleared before navigating, so a later load of this page does not
            // redirect again.
            AppService.Core.Execute.OnUIThread(() =>
            {   
                if (TempInfoHelper.isBackPageHis)
                {
                    TempInfoHelper.isBackPageHis = false;
                    NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataHistoryView.xaml", _view.NavigationFrame);
                }
            });
        }

		public override void OnBackToMain(ref bool isCancel)
		{
			// Only Yes releases _googleClass and allows the return; the prompt joins two resource
			// texts with a space.
			MessageBoxResult res = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_back_main") + " " + _view.GetRDString("google_drive_out_account"), "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_cancel"), MessageBoxImage.Question, Application.Current.MainWindow);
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
			// Closing needs a Yes answer and does not release _googleClass.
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

		/// <summary>
		/// UserInfo is always added, then each checked category in a fixed order. The report
		/// parameter is All when IsAllModelCheck is true, and otherwise the checked names joined by
		/// //; for example, with only Contacts and Call checked it is Contacts//Call.
		/// </summary>
		private void SelectedDataAdd()
		{
			CheckDataListModel.AddFunction(FunType.UserInfo);

			List<string> stat = new List<string>();

			if (IsContactsCheck)
			{
				CheckDataListModel.AddFunction(FunType.Contacts);
				stat.Add("Contacts");
			}

			if (IsMessageCheck)
			{
				CheckDataListModel.AddFunction(FunType.Messages);
				stat.Add("Messages");
			}

			if (IsCallrecordCheck)
			{
				CheckDataListModel.AddFunction(FunType.Call);
				stat.Add("Call");
			}

			if (IsCalendarsCheck)
			{
				stat.Add("Calendars");
				CheckDataListModel.AddFunction(FunType.Calendars);
			}

			if (IsWifiCheck)
			{
				CheckDataListModel.AddFunction(FunType.Wifi);
				stat.Add("Wifi");
			}

			string Parameter = IsAllModelCheck == true ? "All" : String.Join("//", stat);
			_gAManager.AsynSendGAReport("UseGD", "SelectDataType", Parameter);
		}

		public RelayCommand AllModelClickCommand
		{
			get
			{
				// Copies the all flag onto the five categories; null changes nothing, so a mixed
				// choice keeps each category as it is.
				return new RelayCommand((p) =>
				{
					if (this.IsAllModelCheck == true)
					{
						this.IsContactsCheck = true;
						this.IsMessageCheck = true;
						this.IsCallrecordCheck = true;
						this.IsWifiCheck = true;
						this.IsCalendarsCheck = true;
					}
					else if (this.IsAllModelCheck == false)
					{
						this.IsContactsCheck = false;
						this.IsMessageCheck = false;
						this.IsCallrecordCheck = false;
						this.IsWifiCheck = false;
						this.IsCalendarsCheck = false;
					}
				});
			}
		}

		public RelayCommand OneModelClickCommand
		{
			get
			{
				// Derives the all flag from the five categories; for example, unchecking only
				// Wi-Fi leaves four true and one false, which gives null.
				return new RelayCommand((p) =>
				{
					if (this.IsContactsCheck && this.IsMessageCheck && this.IsCallrecordCheck && this.IsWifiCheck && this.IsCalendarsCheck)
					{
						this.IsAllModelCheck = true;
					}
					else if (this.IsContactsCheck == false && this.IsMessageCheck == false && this.IsCallrecordCheck == false && this.IsWifiCheck == false && this.IsCalendarsCheck == false)
					{
						this.IsAllModelCheck = false;
					}
					else
					{
						this.IsAllModelCheck = null;
					}
				});
			}
		}

		public RelayCommand BackLoginCommand
		{
			get
			{
				// Releases _googleClass, then picks the page from GotoPageHelper.CurrentpageType;
				// unlike the history page, it navigates directly instead of posting to the UI
				// thread.
				return new RelayCommand((p) =>
				{
						_googleClass.DisposeManage();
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
			}
		}

		public RelayCommand GotoHistoryCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataHistoryView.xaml", _view.NavigationFrame);
				});
			}
		}

		public RelayCommand StartScanCommand
		{
			get
			{
				return new RelayCommand((p) =>
				{
					// The controls change and the home controls are disabled before any check
					// runs, so each failure branch below restores IsEnterStart, IsShowStart and
					// the home message.
					_gAManager.AsynSendGAReport("GoogleDrive", "Download", "");

					IsEnterStart = false;
					IsShowStart = true;
					Messenger.Default.Send<bool>(false, CommonMessageType.HomeEnableMessage);

					// The checks run on a pool thread, so every UI change from here goes through
					// Execute.OnUIThread or UIThreadBeginInvoke.
					Task.Factory.StartNew(() =>
					{
						// The first failing check wins: NetworkStatus.CheckNetwork returning
						// false, then _googleClass.ChcekAppNetWork returning -1; both show the
						// same network error.
						if (!NetworkStatus.CheckNetwork())
						{
							Execute.OnUIThread(() =>
							{
								this.IsEnterStart = true;
								this.IsShowStart = false;
								Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
								OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
							});
						}
						else if (_googleClass.ChcekAppNetWork() == -1)
						{
							Execute.OnUIThread(() =>
							{
								this.IsEnterStart = true;
								this.IsShowStart = false;
								Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
								OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_network_error"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
							});
						}
						else
						{
							// Only false blocks the start; null, which the click commands set for
							// a mixed choice, goes ahead like true.
							if (IsAllModelCheck == false)
							{
								_gAManager.AsynSendGAReport("UseGD", "SelectDataType", "Null");
								Execute.OnUIThread(() =>
								{
									this.IsEnterStart = true;
									this.IsShowStart = false;
									Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
									OkMessageDialogCustom.ShowMessage(_view.GetRDString("google_drive_select_download"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
								});
							}
							else
							{
								// Creating a folder under the local application data folder tests
								// write access. An existing folder skips the creation and counts
								// as success, and an exception from the creation or from
								// SelectedDataAdd leads to the read/write error branch.
								var testFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldabex", "Test");
								bool isWriteSuc = true;
								try
								{
									if (!Directory.Exists(testFilePath))
									{
										Directory.CreateDirectory(testFilePath);
										isWriteSuc = true;
									}
									SelectedDataAdd();
								}
								catch (Exception ex)
								{
									isWriteSuc = false;
									logger.Error("UltData_GoogleData exception===>" + ex.ToString());
								}
								if (isWriteSuc)
								{
									Directory.Delete(testFilePath);                     // 删除这个测试文件夹
									Execute.UIThreadBeginInvoke(() =>
									{
										// On success the controls stay in their in-progress state
										// and the navigation is posted without waiting.
										NavigationCommands.GoToPage.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDataShowView.xaml", this._view.NavigationFrame);
									});
								}
								else
								{
									Execute.OnUIThread(() =>
									{
										this.IsEnterStart = true;
										this.IsShowStart = false;
										Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
										OkMessageDialogCustom.ShowMessage(_view.GetRDString("add_no_read_write"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Question, Application.Current.MainWindow);
									});
								}
							}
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
					NavigationCommands.BrowseBack.Execute("/UltData_Android;component/Functions/GoogleDataRecovery/Views/SelectFunctionView.xaml", this._view.NavigationFrame);
				});
			}
		}

		/// <summary>
		/// OnActivate overwrites all these flags, setting isShowStart to false despite its true
		/// start value.
		/// </summary>
		private bool? isAllModelCheck = true;
		private bool isContactsCheck = true;
		private bool isMessageCheck = true;
		private bool isCallrecordCheck = true;
		private bool isWifiCheck = true;
		private bool isCalendarsCheck = true;
		private bool isEnterStart = true;
		private bool isShowStart = true;
		private string accoutName = string.Empty;
	}
}
