/*
 * Runs the recovery and export stage of the scan view model. StartRecoveryFun checks the
 * selection, the account, the device, the target folder and the free disk space. It then starts
 * ExportTaskNew behind a DataExportDialog whose stop button is bound to StopRecoveryCommand.
 * GetExportInfo rebuilds the per-category selection lists from the checked items and sends click
 * reports through _gAManager. GetRecoveryToDeviceResult is the callback for restoring contacts to
 * the device: it adds the returned counts to shared counters and passes them to
 * ShowRecoveryToDeviceDialog. State shared with the other partial files includes these counters,
 * the selection lists, stopExport and the static flags on LookBuyDialogHelper.
 */
using AndroidDataNetServer;
using AndroidProc;
using DeleteDataRecover.Dialogs;
using DeleteDataRecover.EnhanceImage;
using DeleteDataRecover.Helper;
using DeleteDataRecover.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Functions.DeleteDataRecover.Helper;
using UltData_Android.Helper;
using UltData_Android.Themes.Controls;
using DeleteDataRecover.Models;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region 联系人恢复

        /// <summary>
        /// Callback for a contacts-to-device restore. The loading dialog is closed even when json
        /// is null or empty, but a result dialog is shown only after a successful parse.
        /// </summary>
        private void GetRecoveryToDeviceResult(string json)
        {
            //在监听加载dialog 结束后通知加载弹框出来
            finishCount = true;
            LookBuyDialogHelper.isGetBackCallFlag = true;
            logger.Info("End callBack GetRecovery To DeviceResult");
            // The close request is queued on the UI thread before the result dialog's request,
            // which ShowRecoveryToDeviceDialog also posts through UIThreadBeginInvoke.
            AppService.Core.Execute.UIThreadBeginInvoke(new Action(() =>
            {
                CloseDialog();
            }));

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    // An unparseable payload or a missing field throws, and the catch below only
                    // logs it, so no result dialog appears in that case.
                    dynamic res = JsonConvert.DeserializeObject(json);
                    if (res == null)
                    {
                        logger.Error("recovery contact json is Null");
                        return;
                    }
                    // The values are read as strings and parsed, then added with +=, so results
                    // from several callbacks accumulate. For example, {"fail":"2","succeed":"5"}
                    // arriving after earlier totals of 1 and 3 gives 3 and 8.
                    failContactCounts += Int32.Parse((string)res["fail"]);
                    successContactCounts += Int32.Parse((string)res["succeed"]);
                    logger.Info("recovery contact failCounts:" + failContactCounts + ", successCounts:" + successContactCounts);
                    ShowRecoveryToDeviceDialog();

                }
                catch (Exception e)
                {
                    logger.Error("GetRecovery To DeviceResult  Exception===>" + e.ToString());
                }

            }
        }

        /// <summary>
        /// _isShow stops a second result dialog from being queued while one is pending. Calls that
        /// arrive in that window are dropped, not deferred.
        /// </summary>
        private void ShowRecoveryToDeviceDialog()
        {
            if (_isShow)
                return;
            _isShow = true;
            LookBuyDialogHelper.isFinishRecoveryToDevice = true;
            AppService.Core.Execute.UIThreadBeginInvoke(new Action(() =>
            {
                // The branch order decides the outcome. Zero failures counts as success, even when
                // successes are also zero. Failures with no successes counts as failure. Anything
                // else, for example fail 3 and succeed 7, counts as partial, and 3 is formatted
                // into the message.
                if (failContactCounts == 0)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "DeviceRecoveryRate", "Succ");
                    OkMessageDialogCustom.ShowMessage(GetGrid(failContactCounts, _view.GetRDString("scaning_data_recoverToDevice_result_success"), _view.GetRDString("scaning_data_recoverToDevice_success_repeat")),
                                                      "", _view.GetRDString("btn_yes"), System.Windows.MessageBoxImage.Asterisk, Application.Current.MainWindow);
                }
                else if (successContactCounts == 0)
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "DeviceRecoveryRate", "Fail");
                    OkMessageDialogCustom.ShowMessage(_view.GetRDString("scaning_data_recoverToDevice_result_fail"),
                                                    "", _view.GetRDString("btn_yes"), System.Windows.MessageBoxImage.Hand, Application.Current.MainWindow);

                }
                else
                {
                    _gAManager.AsynSendGAReport("FunctionUseDR", "DeviceRecoveryRate", "Partial");
                    OkMessageDialogCustom.ShowMessage(GetGrid(failContactCounts, _view.GetRDString("scaning_data_recoverToDevice_result_completely"), _view.GetRDString("scaning_data_recoverToDevice_success_repeat")),
                                                  "", _view.GetRDString("btn_yes"), System.Windows.MessageBoxImage.Asterisk, Application.Current.MainWindow);
                }

                // The guard is cleared only inside the queued action, after ShowMessage returns,
                // so the next result can show its own dialog.
                _isShow = false;
            }));

        }

        /// <summary>
        /// Builds the dialog content. The text is looked up through LanSer and failCounts replaces
        /// its {0} placeholder. With 3 failures the placeholder becomes "3", and the text sits in a
        /// single wrapping TextBlock at size 14.
        /// </summary>
        private Grid GetGrid(int failCounts, string text1, string text2)
        {
            string str1 = string.Format(AppService.Component.Components.LanSer.GetString(text1), failCounts); //联系人恢复到设备成功！一共有 {0} 个联系人恢复失败。
            Grid grid1 = new Grid();
            RowDefinition r1 = new RowDefinition();

            grid1.RowDefinitions.Add(r1);
            TextBlock tb1 = new TextBlock()
            {
                Text = str1,
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            };

            Grid.SetRow(tb1, 0);

            grid1.Children.Add(tb1);
            return grid1;

        }

        /// <summary>
        /// 导出统计分析
        /// </summary>
        private void GetExportInfo(RecoverTargetType rtt)
        {
            // All selection lists are cleared first, so every call rebuilds them from the current
            // checkbox state and no earlier selection carries over.
            selectedDataFile.Clear();
            selectedConactDataFile.Clear();
            ContactsSelectCount.Clear();
            ContactsSelectDeletedCount.Clear();
            MessagesSelectCount.Clear();
            MessageFileSelectCount.Clear();
            CallHistorySelectCount.Clear();
            PictureSelectCount.Clear();
            VideoSelectCount.Clear();
            AudioSelectCount.Clear();
            DocumentsSelectCount.Clear();

            // Resetting these static flags marks a new recovery round before the result-dialog
            // logic runs again.
            LookBuyDialogHelper.isFinishRecoveryToDevice = false;//显示结果弹窗标识为false
            LookBuyDialogHelper.IsRecovering = false;
            int count = 0;
            // Keys here become the category labels in the reports below. count is reset to zero
            // before each category loop.
            var dataCountMaps = new Dictionary<string, int>();
            foreach (MoreDataFileInfo file in ContactsClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    // Deleted contacts go into an extra list. Every checked contact also goes into
                    // the general lists and selectedConactDataFile, which holds its ContactsId.
                    if (file.IsDeleted)
                        ContactsSelectDeletedCount.Add(file);
                    selectedDataFile.Add(file);
                    selectedConactDataFile.Add(file.ContactsId);
                    ContactsSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Contacts"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in MessageClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    MessagesSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Messages"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in MessageFileClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    MessageFileSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["MessageAttach"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in CallHistoryClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    CallHistorySelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["CallHistory"] = count;
            count = 0;
            foreach (MoreDataFileInfo file in PictureClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    PictureSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Photos"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in VideoClassification.AllDataFileInfos)
            {
                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    VideoSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Video"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in AudioClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    AudioSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Audio"] = count;

            count = 0;
            foreach (MoreDataFileInfo file in DocumentClassification.AllDataFileInfos)
            {

                if (file.IsChecked == true)
                {
                    selectedDataFile.Add(file);
                    DocumentsSelectCount.Add(file);
                    ++count;
                }
            }
            dataCountMaps["Document"] = count;

            {
                // In the GoogleDrive module there is no phone to describe, so the device labels
                // are sent as the literal text "null".
                var checkIsGoogleDrive = UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("GoogleDrive", StringComparison.CurrentCultureIgnoreCase);
                string statInfoLabel = string.Empty;
                // Joins manufacturer, model and OS version with underscores. With no current
                // device, each part falls back to an empty string, giving "__".
                var LabelModel = string.Format("{0}_{1}_{2}", _deviceManager?.CurrentDevice?.Manufacture ?? "", _deviceManager?.CurrentDevice?.Model ?? "", _deviceManager?.CurrentDevice?.OSVersion ?? "");
                foreach (var dataCountMap in dataCountMaps)
                {
                    var Key = dataCountMap.Key;
                    var Value = dataCountMap.Value;
                    // Only categories with at least one checked item produce a per-category report
                    // or a part of statInfoLabel.
                    if (Value > 0)
                    {
                        // Builds text such as "Contacts(2);Photos(5);", which is then sent as
                        // Label1 of the summary report.
                        statInfoLabel += string.Format("{0}({1});", Key, Value);
                        _gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataInfo", "Info_ClickRecover", new Dictionary<string, string>()
                        {
                            {"Label1", Key ?? ""},//具体文件可视类型
						    {"Label2", checkIsGoogleDrive ? "null" : _deviceManager?.CurrentDevice?.Manufacture ?? ""},//设备品牌
						    {"Label3", checkIsGoogleDrive ? "null" : _deviceManager?.CurrentDevice?.Model ?? ""},//型号
						    {"Label4", checkIsGoogleDrive ? "null" : _deviceManager?.CurrentDevice?.OSVersion ?? ""}//系统版本号
					    }, "");
                    }
                }

                _gAManager.SendCoreFuncMultiLabelGAReportAsyn("DataRecover", "Click_Recover", new Dictionary<string, string>()
                {
                    {"Label1", statInfoLabel ?? ""},//导出的具体文件类型
					{"Label2", rtt.ToString() ?? ""},//路径类型
						{"Label3", _scanCompleteType.ToString() ?? ""},//扫描情况
						{"Label4", checkIsGoogleDrive ? "null" : LabelModel ?? ""}//设备信息
					}, "");
            }
        }
        /// <summary>
        /// 停止增强
        /// </summary>
        private void StopEnchaceImage()
        {
            // The manager exists only after an export that included photos, so the null check
            // covers exports without any.
            if (enhancedImageManager != null)
            {
                enhancedImageManager.Stop();
            }
        }
        /// <summary>
        /// 停止恢复命令
        /// </summary>
        public RelayCommand StopRecoveryCommand
        {
            get
            {

                // A new command object is returned on each get. Below 99.5 percent the user is
                // asked to confirm. At or above it, the command only logs the exported count.
                return new RelayCommand(p =>
                {
                    if (ExportValue < 99.5)
                    {
                        TS.UI.Controls.MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_cancel"),
                        "", _view.GetRDString("btn_yes"), _view.GetRDString("btn_no"), System.Windows.MessageBoxImage.Question, Application.Current.MainWindow);

                        //当用户点击是时，则停止导出
                        if (result == TS.UI.Controls.MessageBoxResult.Yes)
                        {
                            // stopExport is the flag the export loop reads. Image enhancement and
                            // the ADB connection are stopped as well, so every running part of the
                            // export ends.
                            stopExport = true;
                            StopEnchaceImage();
                            StopAdbConnect();
                        }
                        else
                        {
                            // When the user declines, a fresh progress dialog with the same three
                            // bindings is shown, unless the export has already reached exactly
                            // 100.
                            if (ExportValue != 100)
                            {
                                dialogNo = new DataExportDialog();
                                dialogNo.DataContext = this;

                                dialogNo.SetBinding(DataExportDialog.ProgressValueProperty, "ExportValue");
                                dialogNo.SetBinding(DataExportDialog.StopCommandProperty, "StopRecoveryCommand");
                                dialogNo.SetBinding(DataExportDialog.ExportValueProperty, "DialogExportCount");

                                dialogNo.Owner = Application.Current.MainWindow;
                                dialogNo.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                AppService.Component.WindowManager.ShowDialog(dialogNo);
                            }
                        }
                    }
                    else
                    {
                        logger.Info(string.Format("More Data Export file count {0}", exportedCount));
                    }
                }, null);
            }
        }

        /// <summary>
        /// 开始恢复
        /// </summary>
        private void StartRecoveryFun(List<MoreDataFileInfo> recoveryDataFile)
        {
            // The stop flag is cleared before any check, so a stop from an earlier export cannot
            // cancel this one.
            stopExport = false;
            // An empty selection only shows a hint and starts nothing.
            if (recoveryDataFile.Count <= 0)
            {
                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_data_start_tip"),
               "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }

            // Items count as photos by their TitleParent being "Photos".
            bool hasPhoto = recoveryDataFile.Count(o => o.TitleParent == "Photos") > 0;//导出选中的数据中是否有相片

            if (hasPhoto)
            {
                // The enhancement manager is created and asked only when photos are included.
                // Otherwise isOpenEnhancedImage keeps whatever value it already had.
                enhancedImageManager = new EnhancedImageManager();
                isOpenEnhancedImage = enhancedImageManager.NeedOpenEnhancedImage();
                logger.Info(string.Format("is open enchanted image: {0}", isOpenEnhancedImage));
            }

            ExportDataCountGA();
            string savePath = string.Empty;
            string r;
            // When the account may not use the feature, GetShowCounts is called with the upgrade
            // label and the export stops here.
            if (!ComRegisterHelper.CanUseFeatureAccountCenterV3(out r))
            {
                GetShowCounts("Upgrade_Recover_Scan");
                return;
            }
            else
            {
                // The message object is sent to its handler, which can set IsLimit. The flag is
                // read back after the call returns.
                var limitMessage = new IsLimitMessage() { Id = TempInfoHelper.deviceSeril, IsLimit = false };
                logger.Info("More Data DeviceSeril:+=====>" + TempInfoHelper.deviceSeril);
                Protocols.SendShowRegisterLimitDialogMessage(limitMessage);
                if (limitMessage.IsLimit)
                {
                    return;
                }
            }
            // The next three checks show the same hint: no device, a device that is not Online,
            // and a serial that differs from the scanned one.
            if (_deviceManager.CurrentDevice == null)
            {
                logger.Info("_deviceManager.CurrentDevice == null");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"),
                    "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }

            if (_deviceManager.CurrentDevice.Status != DeviceStatus.Online)
            {
                logger.Info("_deviceManager.CurrentDevice.Status error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"),
                    "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }

            // The serials are compared case-insensitively by lowering both, so the export goes
            // only to the device that was scanned.
            if (scanSearilKey.ToLower() != _deviceManager.CurrentDevice.Serial.ToLower())
            {
                logger.Info("_deviceManager.CurrentDevice.scanSearilKey error");
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("sacn_export_undevice_tips"),
                    "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }


            // Canceling the folder picker ends the call without any message.
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            // Colons are not allowed in Windows folder names, so the time uses hyphens. The target
            // is the chosen folder, then the app name, then the timestamp, then "Device Data".
            String time = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            string selectedPath = dlg.SelectedPath;
            savePath = Path.Combine(selectedPath, AppService.TSApplication.appConfig.Name, time, "Device Data");
            //初始化大小
            long selectedTotleSize = 0;
            //计算所选择文件的大小
            try
            {
                // The sizes of all selected items are added up to give the bytes the export needs.
                for (int i = 0; i < recoveryDataFile.Count; i++)
                {
                    selectedTotleSize += recoveryDataFile[i].Size;
                }
                logger.Info("More Data SelectedTotleSize:" + selectedTotleSize);
                //获取保存文件磁盘的大小
                long selectedDiskSize = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                logger.Info("More Data SelectedDiskSize:" + selectedDiskSize);
                //判断文件的大小
                if (selectedTotleSize > selectedDiskSize - 10 * 1048576)
                {
                    string tip = string.Format(_view.GetRDString("deletedatarecover_scan_export_desk_little"), Path.GetPathRoot(savePath));

                    OkMessageDialogCustom.ShowMessage(tip, "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    return;
                }
            }
            catch (Exception ex)
            {
                // If sizing or the free-space lookup throws, the error is logged and the export
                // goes on without the space check.
                logger.Error("More Data Start Recover Before:" + ex.ToString());
            }
            try
            {
                // 260 and 248 are the classic Windows limits for a full path and for a directory
                // name. Within them, the target folder is created up front.
                if (savePath.Length < 260 && PathExtension.TSGetDirectoryName(savePath).Length < 248)
                {
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                }
                else
                {
                    //文件夹目录长度限制
                    _gAManager.AsynSendGAReport("FunctionUseDR", "ExportPathLong", "");
                    logger.Error("More Data SelectedPath too long");
                    var result1 = YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("deletedatarecover_scan_export_path_long"),
                                                                      "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                    // If the user accepts a path that is too long, execution continues without
                    // creating the folder here.
                    if (result1 != TS.UI.Controls.MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception while checking or creating the folder shows the invalid-disk
                // message and cancels the export.
                logger.Error("More Data SavePath:", e);
                OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"),
                                                                  "", _view.GetRDString("btn_ok"), System.Windows.MessageBoxImage.Exclamation, Application.Current.MainWindow);
                return;
            }

            // The progress dialog binds to the progress, count and stop-command properties of this
            // view model, so it updates as the export task changes them.
            dialog = new DataExportDialog();
            dialog.DataContext = this;
            dialog.SetBinding(DataExportDialog.ProgressValueProperty, "ExportValue");
            dialog.SetBinding(DataExportDialog.ExportValueProperty, "DialogExportCount");
            dialog.SetBinding(DataExportDialog.StopCommandProperty, "StopRecoveryCommand");

            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _gAManager.AsynSendGAReport("DeviceRecovery", "StartRecoveryDR", "");
            // The export task is started before the dialog opens, and the continuation is attached
            // before the dialog blocks.
            Task taskExport = ExportTaskNew(savePath, selectedTotleSize, recoveryDataFile);
            taskExport.ContinueWith((t) =>
            {

                // After the task finishes, the output folder is opened, but only when it exists
                // and isTryAgain is false. If the shell cannot open it, the Win32Exception is
                // ignored.
                if (Directory.Exists(savePath))
                {
                    if (!isTryAgain)
                    {
                        try
                        {
                            Process.Start(savePath);
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {

                        }
                    }
                }
            });

            // Shows the progress dialog while the export runs. Its stop button goes through
            // StopRecoveryCommand.
            AppService.Component.WindowManager.ShowDialog(dialog);
        }

        #endregion
    }
}
