/*
 * Exports the WeChat items the user checked to a chosen folder and reports the outcome.
 * GetSelectedInfo gathers the checked items from the six classifications into selectedDataFile and
 * sends analytics. ExportTaskNew then runs on a background task: it writes contacts and messages
 * as HTML and copies every other selected file into a subfolder named after its TitleParent.
 * Progress flows through ExportValue, exportedCount and DialogExportCount, which the progress
 * dialog binds to. The shared stopExport flag, set by StopRecoveryCommand or on an IO failure, is
 * polled by the copy loops to end the export early, while StopScanCommand separately cancels a
 * running scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

using TS.UI;
using TS.UI.Presentations;
using System.IO;
using System.Net.NetworkInformation;

using AndroidProc;
using ScanCompleteType = DeleteDataRecover.Helper.ScanCompleteType;
using System.Windows;
using AppService.Component;
using AppService.Core;

using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WeChatDataRecover.Dialogs;

namespace WeChatDataRecover.ViewModels
{
	public partial class WeChatShowViewModel : ViewModelBase
	{
		/// <summary>
		/// A new command is built on each get. Below 99.5 percent the export counts as still
		/// running, so the user is asked to confirm cancelling. Yes sets stopExport, which
		/// ExportTaskNew, ProcessCopyAFile, the contacts loop and the message serializer all check.
		/// At or above 99.5 percent the command only logs how many files were exported.
		/// </summary>
		public TS.UI.Presentations.RelayCommand StopRecoveryCommand
		{
			get
			{
				return new TS.UI.Presentations.RelayCommand(p =>
				{
					if (ExportValue < 99.5)
					{
						var result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(this._view.GetRDString("imagecacherecover_scan_export_cancel"),
								"",
								_view.GetRDString("btn_yes"),
								_view.GetRDString("btn_no"),
								MessageBoxImage.Question
								, System.Windows.Application.Current.MainWindow);
						if (result == TS.UI.Controls.MessageBoxResult.Yes)
						{
							stopExport = true;
							return;
						}
						if(ExportValue != 100)
                        {
							// After the user declines, a replacement progress dialog is opened. It
							// binds to ExportValue, StopRecoveryCommand and DialogExportCount and
							// is kept in dialogNo so that the export's error and finish paths can
							// close it.
							dialogNo = new ImageExportDialog();
							dialogNo.DataContext = this;
							dialogNo.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
							dialogNo.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
							dialogNo.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
							dialogNo.Owner = System.Windows.Application.Current.MainWindow;
							dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
							WindowManager.ShowDialog(dialogNo);
						}
					}
					else
					{
						this.logger.Info(string.Format("Export file count {0}", this.exportedCount));
					}
				});
			}
		}

		/// <summary>
		/// Rebuilds selectedDataFile and the per-category lists from scratch, so it must run before
		/// ExportTaskNew, which reads selectedDataFile. Items are appended in a fixed category
		/// order: Contacts, Messages, Picture, Video, Audio, Documents. Only items whose IsChecked
		/// is exactly true are taken, so a null state counts as unchecked.
		/// </summary>
		private void GetSelectedInfo()
		{
			selectedDataFile.Clear();
			ContactsSelectCount.Clear();
			MessagesSelectCount.Clear();
			PictureSelectCount.Clear();
			VideoSelectCount.Clear();
			AudioSelectCount.Clear();
			DocumentsSelectCount.Clear();
			// Maps each category label to its checked count; the labels are reused as analytics
			// labels and in the summary text below.
			Dictionary<string, int> dic = new Dictionary<string, int>();
			foreach (var item in this.ContactsClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					ContactsSelectCount.Add(item);
				}
			}
			dic["Contacts"] = ContactsSelectCount.Count;
			foreach (var item in this.MessageClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					MessagesSelectCount.Add(item);
				}
			}
			dic["Messages"] = MessagesSelectCount.Count;
			foreach (var item in this.PictureClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					PictureSelectCount.Add(item);
				}
			}
			dic["Picture"] = PictureSelectCount.Count;
			foreach (var item in this.VideoClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					VideoSelectCount.Add(item);
				}
			}
			dic["Video"] = VideoSelectCount.Count;
			foreach (var item in this.AudioClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					AudioSelectCount.Add(item);
				}
			}
			dic["Audio"] = AudioSelectCount.Count;
			foreach (var item in this.DocumentClassification.AllDataFileInfos)
			{
				if (item.IsChecked == true)
				{
					this.selectedDataFile.Add(item);
					DocumentsSelectCount.Add(item);
				}
			}
			dic["Documents"] = DocumentsSelectCount.Count;
			// When the stop flag is set but the completion type is not already Stop, the type is
			// reported as Error in the summary event.
			if (_scanCompleteType != ScanCompleteType.Stop)
			{
				if (isClickStop == true)
				{
					_scanCompleteType = ScanCompleteType.Error;
				}
			}
			// For a Google Drive scan, the device labels in the events below are replaced with the
			// literal text "null".
			var isGoolgeDriveScan = UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("GoogleDrive", StringComparison.CurrentCultureIgnoreCase);
			string recoverCountText = "";
			string mergeDevice = string.Format("{0}_{1}_{2}", _deviceManager?.CurrentDevice?.Manufacture ?? "", _deviceManager?.CurrentDevice?.Model ?? "", _deviceManager?.CurrentDevice?.OSVersion ?? "");
			// Categories with no checked items are skipped. Each other category sends one event
			// and appends "Type(count);" to recoverCountText, so 3 contacts and 12 pictures give
			// "Contacts(3);Picture(12);".
			foreach (var item in dic)
			{
				var type = item.Key;
				var count = item.Value;
				if (count <= 0)
				{
					continue;
				}
				recoverCountText = recoverCountText + $"{type}({count});";

				//scan count
				_gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataInfo", "Info_ClickRecover", new Dictionary<string, string>()
				{
					["Label1"] = type ?? "",
					["Label2"] = isGoolgeDriveScan ? "null" : _deviceManager?.CurrentDevice?.Manufacture??"",
					["Label3"] = isGoolgeDriveScan ? "null" : _deviceManager?.CurrentDevice?.Model??"",
					["Label4"] = isGoolgeDriveScan ? "null" : _deviceManager?.CurrentDevice?.OSVersion??"",
				});
			}

			// One summary event carries the combined counts, the completion type and the device as
			// manufacturer_model_OS. Any part is empty when no device is present.
			_gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataRecover", "Click_Recover", new Dictionary<string, string>()
			{
				["Label1"] = recoverCountText ?? "",
				["Label2"] = "PC",
				["Label3"] = _scanCompleteType.ToString() ?? "",
				["Label4"] = isGoolgeDriveScan ? "null" : mergeDevice ?? "",
			});


		}
		/// <summary>
		/// Returns at once with a task that does the whole export in the background. exportPath is
		/// the root folder, and each category gets its own subfolder under it.
		/// </summary>
		public Task ExportTaskNew(string exportPath)
		{
			logger.Info("exportDataFile count===>" + selectedDataFile.Count.ToString());
			string exportMediaPath = exportPath;
			return Task.Factory.StartNew(() =>
			{
				try
				{
					// Counters are reset at the start of each run. Because countStr restarts at 1,
					// duplicate-name numbering also starts over for every export.
					ExportValue = 0;
					exportedCount = 0;
					DialogExportCount = 0;
					countStr = 1;
					var ContactsList = new List<WeChatFileInfo>();
					var MessageList = new List<WeChatFileInfo>();
					foreach (var item in selectedDataFile)
					{
						if (item.TitleParent == "Contacts")
						{
							ContactsList.Add(item);
						}
						else if (item.TitleParent == "Messages")
						{
							MessageList.Add(item);
						}
					}
					// Contacts are sorted by IsDeleteStr and then by name. Both HTML exports
					// finish before any media file is copied, so their progress is reported first.
					if (ContactsList.Count > 0)
					{
						ContactsList = ContactsList.OrderBy(p => p.IsDeleteStr).ThenBy(q => q.ContactsName).ToList();
						ContactsExportToHtlm(exportPath, ContactsList);
					}
					if (MessageList.Count > 0)
					{
						MessageExportToHtlm(exportPath, MessageList);
					}
					//导出多媒体文件
					logger.Info("Start More Data ExportTask! ");
					// The loop ends as soon as stopExport is set, either by a cancel or by the IO
					// failure handler below. Contacts and Messages items are skipped because the
					// HTML exports already handled them, but they still count in the percentage
					// below.
					for (int i = 0; i < selectedDataFile.Count && !stopExport; i++)
					{
						if(selectedDataFile[i].TitleParent == "Contacts" || selectedDataFile[i].TitleParent == "Messages")
                        {
							continue;
                        }
						var fileName = PathExtension.TSGetFileName(selectedDataFile[i].LocalPath);
						// When an invalid character is found, every invalid file-name character in
						// the name is replaced with an underscore.
						if (fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > 0)
						{
							foreach (char c in System.IO.Path.GetInvalidFileNameChars())
							{
								fileName = fileName.Replace(c.ToString(), "_");
							}
						}
						string childrentFolderName = selectedDataFile[i].TitleParent;
						// Media files go to exportPath\TitleParent\fileName, and the subfolder is
						// created on first use.
						string targetFile = Path.Combine(exportMediaPath, childrentFolderName, fileName);
						if (!System.IO.Directory.Exists(Path.Combine(exportMediaPath, childrentFolderName)))
						{
							System.IO.Directory.CreateDirectory(Path.Combine(exportMediaPath, childrentFolderName));
						}
						try { 
						if (File.Exists(targetFile))
						{
								//规则是"文件名_自增的序号_尾缀数字",比如存在文件1234567.jpg,如果需要拷贝另外一个同名文件,这个文件原有的名字会变成1234567_1_1234567890.jpg
								var profile = Path.GetFileNameWithoutExtension(targetFile);
								var postfix = Path.GetExtension(targetFile);
								var newName = profile + "_" + countStr.ToString() + "_1234567890" + postfix;
								// countStr is shared by all files in this run and is raised past
								// the number just used. So after photo_1 is taken for one file,
								// the next duplicate of any name tries _2 first. A renaming error
								// is logged and the original target is kept.
								while (File.Exists(Path.Combine(exportMediaPath, childrentFolderName, newName)))
								{
									countStr++;
									newName = profile + "_" + countStr.ToString() + "_1234567890" + postfix;
								}
								targetFile = Path.Combine(exportMediaPath, childrentFolderName, newName);
								countStr++;
							}
                        }
						catch(Exception ex) {
							logger.Error("WeChat More Data Rename====>" + ex.ToString());
						}
						try
						{
							// A long path is shortened by truncating the file name. With a
							// 200-character directory, length is 260 - 200 - 10 = 50, so the first
							// 50 characters are kept and the extension is re-appended. A directory
							// of 251 or more characters makes length negative, Substring throws,
							// and the generic catch below logs the error and skips the file.
							if (targetFile.Length >= 260)
							{
								var targetFileName = PathExtension.TSGetFileName(targetFile);
								var extendsionName = Path.GetExtension(targetFile);
								logger.Info("export file more path length:" + targetFile);
								var length = 260 - PathExtension.TSGetDirectoryName(targetFile).Length - 10;
								targetFileName = targetFileName.Substring(0, length);
								targetFile = Path.Combine(PathExtension.TSGetDirectoryName(targetFile), targetFileName + extendsionName);
							}
							// Only paths under 260 characters whose directory is under 248 are
							// copied. Longer ones are just logged and counted in neither counter.
							if (targetFile.Length < 260 && PathExtension.TSGetDirectoryName(targetFile).Length < 248)
							{
								if (File.Exists(targetFile))
								{
									logger.Info("else targetFile is existe===>" + targetFile);
								}
								// exportedCount rises only when the target exists after the copy,
								// but DialogExportCount counts every attempt. The dialog's count
								// can therefore be higher than the number of files written.
								ProcessCopyAFile(selectedDataFile[i].LocalPath, targetFile);                                       
                                if (!File.Exists(targetFile))
								{
									logger.Info("ProcessCopyAFile failed===>");
								}
								else
								{
									exportedCount += 1;
								}
								DialogExportCount += 1;
							}
							else
							{
								Execute.UIThreadBeginInvoke(() =>
								{
									logger.Info("WeChat Data RecoveryPath too long");
									logger.Info("WeChat Data targetFile.Length:" + targetFile + " length is " + targetFile.Length);
								});
							}

						}
						catch (System.IO.IOException ex)
						{
							// An IO error on one file ends the whole export. On the UI thread,
							// progress is forced to 100, the open dialogs are closed, the
							// path-lost message is shown, and stopExport is set so the loop stops.
							logger.Error("WeChat Data IOException failed:" + ex.ToString(), ex);
							Execute.OnUIThread(() =>
							{
								ExportValue = 100;//导出失败也直接关闭
								if (dialog != null)
								{
									dialog.Close();
									if (dialogNo != null)
                                    {
										dialogNo.Close();
                                    }
								}
								var result2 = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"),
										"",
										_view.GetRDString("btn_ok"),
										MessageBoxImage.Exclamation, Application.Current.MainWindow);
								stopExport = true;
							});
						}
						catch (Exception iex)
						{
							// Any other failure skips only this file; continue also skips the
							// progress update below.
							logger.Error("WeChat Data Export " + targetFile + " failed", iex);
							continue;
						}

						// Progress here is the loop position: item i = 1 of 4 gives 50. The value
						// is raised only if ProcessCopyAFile's byte-based increments have not
						// already passed it, and it never reaches 100 in this block. If it is
						// already ahead and above 95, it is held at 95 so that only the final
						// assignment shows completion.
						if (ExportValue < Convert.ToDouble(i + 1) / Convert.ToDouble(selectedDataFile.Count) * 100)
						{
							if (Convert.ToDouble(i + 1) / Convert.ToDouble(selectedDataFile.Count) * 100 < 100)
                            {
								ExportValue = Convert.ToDouble(i + 1) / Convert.ToDouble(selectedDataFile.Count) * 100;
							}
							else
                            {
								logger.Info("More Data Export count i ===>" + i.ToString() + ";exportDataFile count===>" + selectedDataFile.Count.ToString());

							}
						}
						else
						{
							if (ExportValue > 95)
							{
								ExportValue = 95;
							}
						}
					}
					// A loop that completes, including one ended early by stopExport, reaches 100
					// here.
					ExportValue = 100;
				}
				catch (DirectoryNotFoundException dex)
				{
					// A DirectoryNotFoundException or IOException that escapes the per-file
					// handlers shows the path-lost message, for example one thrown from the HTML
					// exports or from directory creation. Any other exception is only logged.
					logger.Error("WeChat ExportTaskNew DirectoryNotFoundException===>" + dex.ToString());
					Execute.OnUIThread(() =>
					{
						var result2 = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"),
								"",
								_view.GetRDString("btn_ok"),
								MessageBoxImage.Exclamation, Application.Current.MainWindow);
					});
				}
				catch (IOException ioex)
				{
					logger.Error("ExportTaskNew System.IO.IOException===>" + ioex.ToString());
					Execute.OnUIThread(() =>
					{
						var result2 = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"),
								"",
								_view.GetRDString("btn_ok"),
								MessageBoxImage.Exclamation, Application.Current.MainWindow);
					});
				}
				catch (Exception ex)
				{
					logger.Error("More Data Export failed===>" + ex.ToString());
				}
				finally
				{
                    
					// The finally block runs on every outcome, so the result message is always
					// shown and isStartExport is always cleared.
					Execute.UIThreadBeginInvoke(() =>
					{
						if (okMessageDialog != null)
							{
								okMessageDialog.Close();
								okMessageDialog = null;
							}
					});
					string tip = string.Empty;
					ExportValue = 100;
					MessageBoxImage messageBox = MessageBoxImage.Exclamation;
					logger.Info("exportedCount count===>" + exportedCount.ToString());
					// The outcome comes from comparing exportedCount with selectedDataFile.Count.
					// Equal is success, with the "complete" text instead of "succeed" if the user
					// stopped. Zero or -1 is failure, and anything else is partial. exportedCount
					// adds one per contact, the serializer's count for messages and one per copied
					// media file, so 10 selected with 7 counted gives the partial message.
					if (exportedCount == selectedDataFile.Count)
					{
						if (DisProgramTypeHelper.IsGetProgrammeType())
						{
							_gAManager.AsynSendGAReport("WeChatRecoveryPlanB", "RecoverySucc", null);
						}
						else
						{
							_gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "SuccessRecoveryWC");
						}
						if (this.stopExport)
						{
							tip = this._view.GetRDString("scan_export_complete");
							messageBox = MessageBoxImage.Exclamation;
						}
						else
						{
							tip = this._view.GetRDString("scan_export_succeed");
							messageBox = MessageBoxImage.Asterisk;
						}
					}
					else if (exportedCount == 0 || exportedCount == -1)
					{
						this._gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "FailRecoveryWC");
						tip = this._view.GetRDString("scan_export_failed");//导出失败信息提示，后拓
						messageBox = MessageBoxImage.Exclamation;
					}
					else
					{
						this._gAManager.AsynSendGAReport("WeChatRecovery", "FinishRecoveryDR", "PartRecoveryWC");
						tip = this._view.GetRDString("scan_export_complete");
						messageBox = MessageBoxImage.Exclamation;
					}
					this.isStartExport = false;
					// Closing the dialogs and showing the result are queued to the UI thread
					// because this code runs on the background task.
					Execute.UIThreadBeginInvoke(() =>
					{
							if (dialog != null)
							{
								dialog.Close();
								if (dialogNo != null)
                                {
									dialogNo.Close();
                                }
							}
							var result2 = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(tip,
								"",
								this._view.GetRDString("btn_ok"),
								messageBox, Application.Current.MainWindow);
					});
				}

			});
		}
		/// <summary>
		/// 中断扫描结果
		/// </summary>
		public TS.UI.Presentations.RelayCommand StopScanCommand
		{
			get
			{
				// On confirmation, the scan is marked as stopped, the adb command is stopped, the
				// stop button is disabled, OpenInstallWXFailDialog runs, and analysisDataCts is
				// cancelled. An ObjectDisposedException from a source that has already been
				// disposed is ignored.
				return new TS.UI.Presentations.RelayCommand(p =>
				{
                    var result = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(
						_view.GetRDString("wechat_data_scanning_stop"),
						"",
						_view.GetRDString("btn_yes"), _view.GetRDString("btn_no"),
						MessageBoxImage.Question
						, System.Windows.Application.Current.MainWindow);
					if (result == TS.UI.Controls.MessageBoxResult.Yes)
                    {
						_scanCompleteType = ScanCompleteType.Stop;
						isClickStop = true;
						ViewModelBase._adbService.AdbCommandStop();
						IsCanClickStop = false;
						OpenInstallWXFailDialog();
						try
						{
							if (analysisDataCts != null)
							{
								analysisDataCts.Cancel();
							}
						}
						catch (ObjectDisposedException) { }
					}
				});
			}
		}

		/// <summary>
		/// Copy a file
		/// </summary>
		private void ProcessCopyAFile(string SourceFile, string TargetFile)
		{
			// Copies in 12 MB chunks, and FileMode.Create overwrites any file at the target. When
			// stopExport is set, the loop breaks and the partly written target is left in place.
			int perCopyLen = 1024 * 1024 * 12; //12Mb
			int copyDataLen;
			double progress = 0;//存储导出进度
			using (var s = new FileStream(SourceFile, FileMode.Open, FileAccess.Read))
			{
				using (var t = new FileStream(TargetFile, FileMode.Create, FileAccess.Write))
				{
					byte[] readData = new byte[perCopyLen];
					copyDataLen = s.Read(readData, 0, readData.Length);
					while (copyDataLen > 0)
					{
						if (stopExport)
						{
							logger.Info("stopExport ExportValue===>" + ExportValue.ToString());
							break;
						}
						t.Write(readData, 0, copyDataLen);
						var current = t.Position - progress;
						// Each chunk adds its share of this file times 98, divided by the number
						// of selected items, so a whole file adds 98 / Count. With 2 items, one 12
						// MB chunk of a 24 MB file adds 98 * 0.5 / 2 = 24.5. progress holds the
						// bytes already counted, so only the new bytes are added, and an empty
						// source adds nothing.
						ExportValue += Math.Round(98 * (current / s.Length) / selectedDataFile.Count, 4);
						progress = t.Position;
							copyDataLen = s.Read(readData, 0, readData.Length);
					}
				}
			}
		}
		/// <summary>
		/// 导出聊天记录到html
		/// </summary>
		/// <param name="exportPath"></param>
		private void MessageExportToHtlm(string exportPath, List<WeChatFileInfo> MessageList)
		{
			// Writes the chat HTML into exportPath\Messages through ChatSessionSerializer.
			// stopExport is passed by reference so the serializer sees a cancellation.
			try
			{
				string exportDomesticClientPath = System.IO.Path.Combine(exportPath, "Messages");
				if (!System.IO.Directory.Exists(exportDomesticClientPath))
				{
					System.IO.Directory.CreateDirectory(exportDomesticClientPath);
				}
				var tempDialogExportCount = 0;
				var tempexportedCount = 0;//临时变量
				Helper.ChatSessionSerializer.ChatSessionSerializer.ItemSessionToHtml(exportDomesticClientPath, MessageList, DeviceModel, ref stopExport, GetLanguageString, this._view, (double progress) =>
				  {
					  // When messages are the only selection, the serializer's progress drives
					  // ExportValue directly, capped at 100. Otherwise it is divided by 20, so 60
					  // shows as 3, leaving the rest of the bar for media copying.
					  if (selectedDataFile.Count - MessageList.Count == 0)
					  {
						  if (progress <= 100)
						  {
							  ExportValue = progress;
						  }
						  else
						  {
							  ExportValue = 100;
						  }
					  }
					  else
					  {
						  ExportValue = progress / 20;

					  }
				  }, (int countexport) =>
				  {
					  // The count callback reports a running total, so only the difference from
					  // the previous total is added. Totals of 3 and then 7 add 3 and then 4 to
					  // both counters.
					  tempDialogExportCount = countexport - tempexportedCount;
					  tempexportedCount = countexport;
					  DialogExportCount += tempDialogExportCount;
					  exportedCount += tempDialogExportCount;
				  });
				logger.Info("export message tempexportedCount===>" + tempexportedCount.ToString() + ";" + tempDialogExportCount.ToString());
			}
			catch (DirectoryNotFoundException ex)
			{
				// Only DirectoryNotFoundException is caught here; other exceptions reach
				// ExportTaskNew's handlers. On this error the dialogs are closed, the path-lost
				// message is shown and stopExport is set, which also ends media copying.
				logger.Error("MessageExportToHtlm DirectoryNotFoundException===>" + ex.ToString());
				Execute.OnUIThread(() =>
				{
					ExportValue = 100;//导出失败也直接关闭
					if (dialog != null)
					{
						dialog.Close();
					}
					if (dialogNo != null)
					{
						dialogNo.Close();
					}
					var result2 = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_lost"),
							"",
							_view.GetRDString("btn_ok"),
							MessageBoxImage.Exclamation, Application.Current.MainWindow);
					stopExport = true;
				});
			}
		}

		/// <summary>
		/// Passed to the serializer for localised text; when _view is null, the key itself is
		/// returned.
		/// </summary>
		private string GetLanguageString(string key)
		{
			var value = key;
			if (_view != null)
			{
				value = _view.GetRDString(key);
			}
			return value;
		}

		/// <summary>
		/// File.Copy does not overwrite, so callers check the target first. Any failure is logged
		/// and swallowed, so a missing picture does not stop the contacts export.
		/// </summary>
		private void CopyContactFile(string sourceFile, string targetFile)
		{
			try
			{
				System.IO.File.Copy(sourceFile, targetFile);
			}
			catch (Exception ex)
			{
				logger.Error("ExportContacts copy " + sourceFile + " failed===>" + ex.ToString());
			}
		}

		/// <summary>
		/// 导出Html文件到指定路径
		/// </summary>
		/// <param name="exportPath"></param>
		private void ContactsExportToHtlm(string exportPath, List<WeChatFileInfo> RecoveryContactsList)
		{
			// Builds one row per contact, copies pictures into the Head, Photo and QRcode
			// subfolders, and writes all rows to Contacts\Contacts.html. Each row is three lists
			// kept in step. datas starts with the optional head picture path and the display name,
			// then adds a label and value pair per field. deleteFlag and fileFlag gain one entry
			// for the name and one per pair. A contact with a head picture, a nickname and one
			// phone has 6 datas entries and 3 entries in each flag list.
			try
			{
				string exportDomesticClientPath = System.IO.Path.Combine(exportPath, "Contacts");
				if (!System.IO.Directory.Exists(exportDomesticClientPath))
				{
					System.IO.Directory.CreateDirectory(exportDomesticClientPath);
				}
				var headPath = System.IO.Path.Combine(exportDomesticClientPath, "Head");
				var photoPath = System.IO.Path.Combine(exportDomesticClientPath, "Photo");
				var qrcodePath = System.IO.Path.Combine(exportDomesticClientPath, "QRcode");
				if (!System.IO.Directory.Exists(headPath))
				{
					System.IO.Directory.CreateDirectory(headPath);
				}
				if (!System.IO.Directory.Exists(photoPath))
				{
					System.IO.Directory.CreateDirectory(photoPath);
				}
				if (!System.IO.Directory.Exists(qrcodePath))
				{
					System.IO.Directory.CreateDirectory(qrcodePath);
				}
				List<List<string>> allDatas = new List<List<string>>();
				List<List<int>> allDeleteFlag = new List<List<int>>();
				List<List<bool>> allfileFlag = new List<List<bool>>();
				foreach (var item in RecoveryContactsList)
				{
					// stopExport is checked before each contact, and the rows gathered so far are
					// still written to the HTML.
					if (stopExport)
					{
						break;
					}
					//headpic,head,5,false
					//,type,content,delete,isfile
					List<string> datas = new List<string>();
					List<int> deleteFlag = new List<int>();
					List<bool> fileFlag = new List<bool>();
					//头像
					if (!string.IsNullOrEmpty(item.ContactsHeadPic))
					{
						string headdefaultPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"config\icons\User_Normal@2x.png");
						string headfileName = string.Empty;
						// A contact whose picture path is the shared default image gets the
						// bundled icon instead. Each file is copied only once, so contacts whose
						// pictures share a file name share one copy in Head.
						if (!item.ContactsHeadPic.Contains(@"Backup/Normal_contact.png"))
						{
							headfileName = System.IO.Path.Combine(headPath, System.IO.Path.GetFileName(item.ContactsHeadPic));
							if (!System.IO.File.Exists(headfileName))
							{
								CopyContactFile(item.ContactsHeadPic, headfileName);
							}
						}
						else
						{
							headfileName = System.IO.Path.Combine(headPath, @"User_Normal@2x.png");
							if (!System.IO.File.Exists(headfileName))
							{
								CopyContactFile(headdefaultPath, headfileName);
							}
						}
						datas.Add(headfileName);
					}
					//微信id和备注名
					if (!string.IsNullOrEmpty(item.ContactsNoteName))
					{
						// The display name uses the note name when present and otherwise the
						// nickname, which may itself be null or empty.
						datas.Add(item.ContactsNoteName);
					}
					else
					{
						datas.Add(item.ContactsNickName);
					}
					// Every entry of a contact carries the same deleted flag: 1 for a deleted
					// contact, 0 otherwise.
					deleteFlag.Add(item.IsDeleteData ? 1 : 0);
					fileFlag.Add(false);
					//微信号
					if (!string.IsNullOrEmpty(item.ContactsWeiXin))
					{
						datas.Add("微信号");
						datas.Add(item.ContactsWeiXin);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(false);
					}
					//昵称
					if (!string.IsNullOrEmpty(item.ContactsNickName))
					{
						datas.Add("昵称");
						datas.Add(item.ContactsNickName);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(false);
					}
					//备注名
					if (!string.IsNullOrEmpty(item.ContactsNoteName))
					{
						datas.Add("备注名");
						datas.Add(item.ContactsNoteName);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(false);
					}
					//地区
					if (!string.IsNullOrEmpty(item.ContactsRegion))
					{
						datas.Add("地区");
						datas.Add(item.ContactsRegion);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(false);
					}
					//手机号
					if (item.ContactsPhones != null && item.ContactsPhones.Count >= 1)
					{
						foreach (var ph in item.ContactsPhones)
						{
							datas.Add("电话号码");
							datas.Add(ph);
							deleteFlag.Add(item.IsDeleteData ? 1 : 0);
							fileFlag.Add(false);
						}
					}
					//标签 
					if (item.ContactsLabels != null && item.ContactsLabels.Count >= 1)
					{
						foreach (var l in item.ContactsLabels)
						{
							datas.Add("标签");
							datas.Add(l);
							deleteFlag.Add(item.IsDeleteData ? 1 : 0);
							fileFlag.Add(false);
						}
					}
					//描述文字 
					if (!string.IsNullOrEmpty(item.ContactsDescribe))
					{
						datas.Add("描述");
						datas.Add(item.ContactsDescribe);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(false);
					}
					//描述图片 
					if (!string.IsNullOrEmpty(item.ContactsDescribePicPath))
					{
						var picFile = System.IO.Path.Combine(photoPath, System.IO.Path.GetFileName(item.ContactsDescribePicPath));
						if (!System.IO.File.Exists(picFile))
						{
							CopyContactFile(item.ContactsDescribePicPath, picFile);
						}
						datas.Add("描述图片");
						datas.Add(picFile);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						// fileFlag is true only for the picture entries, whose value is a copied
						// file path rather than text.
						fileFlag.Add(true);
					}
					//二维码
					if (!string.IsNullOrEmpty(item.ContactsQRcodePath))
					{
						var qrCodeFile = System.IO.Path.Combine(qrcodePath, System.IO.Path.GetFileName(item.ContactsQRcodePath));
						if (!System.IO.File.Exists(qrCodeFile))
						{
							CopyContactFile(item.ContactsQRcodePath, qrCodeFile);
						}
						datas.Add("二维码");
						datas.Add(qrCodeFile);
						deleteFlag.Add(item.IsDeleteData ? 1 : 0);
						fileFlag.Add(true);
					}
					allDatas.Add(datas);
					allDeleteFlag.Add(deleteFlag);
					allfileFlag.Add(fileFlag);
					// Each contact counts once in both counters, whatever fields it had.
					exportedCount += 1;
					DialogExportCount += 1;
				}
				HtmlSerial.ExportHtmlWrapper ew = new HtmlSerial.ExportHtmlWrapper();
				var ret = ew.ExportContacts(System.IO.Path.Combine(exportDomesticClientPath, "Contacts.html"), "Contacts", _view.GetRDString("recover_pc_data_title_search"), allDatas, allDeleteFlag, allfileFlag);//调用api进行导出
			}
			catch (Exception ex)
			{
				// Any failure, including one in the HTML writer, is only logged, so contacts
				// already counted above stay counted.
				logger.Error("ExportContacts Exception===>" + ex.ToString());
			}
		}
	}
}
