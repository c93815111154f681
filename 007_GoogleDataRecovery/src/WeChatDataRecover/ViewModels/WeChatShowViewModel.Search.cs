/*
 * Implements the search, tab-restore and export commands of the WeChat results view model.
 * SearchDataFiles filters one category's items into the shared SearchClassification buckets (all,
 * deleted, existing) and returns the bucket chosen by CurrentComboxType. SearchDataCommand sorts
 * that result into the current tab's collection. DataChangeCommand refills the current tab with
 * its unfiltered list and clears oldTrimKeyWord. Both commands then recompute all six tab counts,
 * reselect the first contact and message, and call ChangeShowDataSelected. StartRecvoeryCommand
 * gathers the selection, checks the account, the target path and free space, then runs
 * ExportTaskNew behind a modal progress dialog.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region 命令
        /// <summary>
        /// 搜索命令
        /// </summary>
        public RelayCommand SearchDataCommand
        {
            get
            {
                // Each read of the property builds a fresh RelayCommand; the parameter p carries
                // the raw keyword text from the view.
                return new RelayCommand((p) =>
                {
                    // Only space characters are stripped, first from the start and then from the
                    // end, so "  cat  " becomes "cat" while tabs stay; the trimmed text is also
                    // written back to SearchKeyword.
                    trimKeyWord = p.ToString().TrimStart(' ');
                    SearchKeyword = trimKeyWord = trimKeyWord.TrimEnd(' ');
                    // Running the same non-null keyword as the last completed search does nothing:
                    // no re-filter, no report and no reselection. DataChangeCommand sets
                    // oldTrimKeyWord to null, so a tab restore lets the same keyword run again.
                    if (oldTrimKeyWord == trimKeyWord && oldTrimKeyWord != null && trimKeyWord != null)
                    {
                        return;
                    }
                    // CurrentTbSelectedInfoType picks the tab: 0 contacts, 1 messages, 2 pictures,
                    // 3 videos, 4 audio, 5 documents. Only the matching branch runs, and any other
                    // value leaves every collection as it was.
                    List<WeChatFileInfo> selectFileInfos = null;
                    if (CurrentTbSelectedInfoType == 2)
                    {
                        // Pictures only log the keyword. The other five tabs send a usage report
                        // instead, and only when IsClickSearch is set and the keyword is non-null.
                        logger.Info("Search Picture Key===>" + trimKeyWord);
                        selectFileInfos = SearchDataFiles(PictureClassification.AllDataFileInfos.ToList(), trimKeyWord);
                      
                        // Picture and video results sort by TitleName descending, and items with
                        // the same title are ordered newest CreateTime first.
                        PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderByDescending(m => m.TitleName).ThenByDescending(k => k.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == 3)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Videos");
                        }
                        selectFileInfos = SearchDataFiles(VideoClassification.AllDataFileInfos.ToList(), trimKeyWord);
                      
                        VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderByDescending(m => m.TitleName).ThenByDescending(k => k.CreateTime));
                
                    }
                    if (CurrentTbSelectedInfoType == 4)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Audio");
                        }
                        selectFileInfos = SearchDataFiles(AudioClassification.AllDataFileInfos.ToList(), trimKeyWord);
                     
                        // Audio and document results sort by TitleName ascending, and items with
                        // the same name are ordered largest DataSize first.
                        AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderBy(m => m.TitleName).ThenByDescending(q => q.DataSize));
                     
                    }
                    if (CurrentTbSelectedInfoType == 5)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Documents");
                        }
                        selectFileInfos = SearchDataFiles(DocumentClassification.AllDataFileInfos.ToList(), trimKeyWord);
                    
                        DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderBy(m => m.TitleName).ThenByDescending(q => q.DataSize));
             
                    }
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Messages");
                        }
                        selectFileInfos = SearchDataFiles(MessageClassification.AllDataFileInfos.ToList(), trimKeyWord);
                      
                        MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                      
                    }
                    if (CurrentTbSelectedInfoType == 0)
                    {
                        if (trimKeyWord != null && IsClickSearch)
                        {
                            _gAManager.AsynSendGAReport("FunctionUseDR", "SearchDR", "Contacts");
                        }
                        selectFileInfos = SearchDataFiles(ContactsClassification.AllDataFileInfos.ToList(), trimKeyWord);
                       
                        // Contacts are grouped by the IsDeleteStr text first, so items with the
                        // same deleted label sit together, then sorted by ContactsName within each
                        // group.
                        ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(selectFileInfos.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                     
                    }

                    // All six totals are recomputed, not just the searched tab, so tabs this run
                    // left untouched show the size of their current collections.
                    PictureSearchCountTotal = PictureInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;

                    // The first contact and the first message are selected so the detail pane has
                    // something to show after a search; an empty result sets the selection to
                    // null.
                    if (ContactsInfoFiles.Count > 0)
                    {
                        SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedContactsInfo = null;
                    }
                    if (MessageInfoFiles.Count > 0)
                    {
                        SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedMessageInfo = null;
                    }


                    // The keyword is stored only after a full run, so the early return above
                    // compares against the last completed search.
                    oldTrimKeyWord = trimKeyWord;
                    // ChangeShowDataSelected is called last, after the collections and selections
                    // have been replaced.
                    ChangeShowDataSelected();           
                });
            }
        }
        /// <summary>
        /// 获取搜索关键词的文件
        /// </summary>
        private List<WeChatFileInfo> SearchDataFiles(List<WeChatFileInfo> searchList, string searchKey)
        {

            // SearchClassification is shared view-model state. Its three buckets are emptied first
            // so each call reflects only this searchList and keyword, and the list returned below
            // is a copy taken with ToList.
            SearchClassification.AllDataFileInfos.Clear();
            SearchClassification.DeletedDataFileInfos.Clear();
            SearchClassification.ExistDataFileInfos.Clear();

            // A null searchList leaves all three buckets empty and yields an empty list.
            if (searchList != null)
            {
                foreach (var item in searchList)
                {
                    // A message item matches on any of three summary fields compared with
                    // culture-aware, case-insensitive IndexOf, or on any detail line. For example,
                    // the keyword "Hi" matches a detail line "oh hi there".
                    if (CurrentTbSelectedInfoType == 1)
                    {
                        bool isMatchSearch = false;
                        if (item.MessageMemberNoNumber.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0 || item.MessageLateContent.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
                            item.MessageData.IndexOf(searchKey, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            isMatchSearch = true;
                        }
                        foreach (var item2 in item.ChatMessageDetail)
                        {
                            // Detail lines with a null MessageContentText are skipped. The others
                            // are compared after ToLower on both sides.
                            if (item2.MessageContentText != null)
                            {
                                if (item2.MessageContentText.ToLower().Contains(searchKey.ToLower()))
                                {
                                    if (!isMatchSearch)
                                    {
                                        isMatchSearch = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // A matched item goes into AllDataFileInfos and into exactly one of
                        // DeletedDataFileInfos or ExistDataFileInfos, chosen by IsDeleteData. So
                        // for one call, the count of All equals the sum of the other two.
                        if (isMatchSearch)
                        {
                            SearchClassification.AllDataFileInfos.Add(item);
                            if (item.IsDeleteData)
                            {
                                SearchClassification.DeletedDataFileInfos.Add(item);
                            }
                            else
                            {
                                SearchClassification.ExistDataFileInfos.Add(item);
                            }
                        }
                    }
                    else if (CurrentTbSelectedInfoType == 0)
                    {
                        // Contacts with a null ContactsName never match. An empty keyword matches
                        // every named contact, because Contains with an empty string is true.
                        if (item.ContactsName != null)
                        {
                            if (item.ContactsName.ToLower().Contains(searchKey.ToLower()))
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }

                    }
                    else
                    {
                        // Pictures, videos, audio and documents match on TitleName only,
                        // lowercased on both sides, so "IMG" finds "img_0012.jpg"; a null
                        // TitleName never matches.
                        if (item.TitleName != null)
                        {
                            if (item.TitleName.ToLower().Contains(searchKey.ToLower()))
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }

                    }

                }
            }

            // CurrentComboxType picks the bucket returned: "all" returns every match, "deleted"
            // returns only deleted items, and any other value, including null, returns only
            // existing items.
            if (CurrentComboxType == "all")
            {
                return SearchClassification.AllDataFileInfos.ToList();
            }
            else if (CurrentComboxType == "deleted")
            {
                return SearchClassification.DeletedDataFileInfos.ToList();
            }
            else
            {
                return SearchClassification.ExistDataFileInfos.ToList();
            }
        }
        #endregion


        /// <summary>
        /// 数据切换，点击搜索时，需要处理搜索情况
        /// </summary>    
        public RelayCommand DataChangeCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // The work runs on a thread-pool task, so the command returns at once and the
                    // property setters below run off the UI thread.
                    Task.Run(() =>
                    {

                        // Nothing is restored while a scan is still running, unless the user has
                        // stopped it; either flag being true lets the restore go ahead.
                        if (isScanComplete == false && isClickStop == false)
                        {
                            return;
                        }
                        // The search buckets are not cleared here first, so running this twice
                        // adds each item twice. Each branch also rebuilds the list of its own tab.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            // The unfiltered contacts list uses the same grouping and name order
                            // as the search branch, so switching back does not reshuffle the
                            // order.
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(ContactsClassification.AllDataFileInfos.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));

                            foreach (var item in ContactsClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }

                        }
                        if (CurrentTbSelectedInfoType == 1)
                        {
                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(MessageClassification.AllDataFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));

                            foreach (var item in MessageClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }
                        if (CurrentTbSelectedInfoType == 2)
                        {
                            // Restored picture and video lists sort by newest CreateTime only,
                            // unlike the title-first order used after a search.
                            PictureInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(PictureClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));

                            foreach (var item in PictureClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }
                        if (CurrentTbSelectedInfoType == 3)
                        {
                            VideoInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(VideoClassification.AllDataFileInfos.OrderByDescending(m => m.CreateTime));
                            foreach (var item in VideoClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }
                        if (CurrentTbSelectedInfoType == 4)
                        {
                            // Restored audio and document lists sort by largest DataSize only,
                            // with no title ordering.
                            AudioInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(AudioClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));

                            foreach (var item in AudioClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }
                        if (CurrentTbSelectedInfoType == 5)
                        {
                            DocumentInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(DocumentClassification.AllDataFileInfos.OrderByDescending(m => m.DataSize));
                            foreach (var item in DocumentClassification.AllDataFileInfos)
                            {
                                SearchClassification.AllDataFileInfos.Add(item);
                                if (item.IsDeleteData)
                                {
                                    SearchClassification.DeletedDataFileInfos.Add(item);
                                }
                                else
                                {
                                    SearchClassification.ExistDataFileInfos.Add(item);
                                }
                            }
                        }

                        // As in the search command, all six counts and both selections are
                        // refreshed from whatever the collections hold at this point.
                        ContactsSearchCountTotal = ContactsInfoFiles.Count;
                        MessageSearchCountTotal = MessageInfoFiles.Count;
                        PictureSearchCountTotal = PictureInfoFiles.Count;
                        VideoSearchCountTotal = VideoInfoFiles.Count;
                        AudioSearchCountTotal = AudioInfoFiles.Count;
                        DocumentSearchCountTotal = DocumentInfoFiles.Count;


                        if (ContactsInfoFiles.Count > 0)
                        {
                            SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                        }
                        else
                        {
                            SelectedContactsInfo = null;
                        }
                        if (MessageInfoFiles.Count > 0)
                        {
                            SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                        }
                        else
                        {
                            SelectedMessageInfo = null;
                        }
                        // Clearing oldTrimKeyWord makes the next SearchDataCommand run even when
                        // the search box still holds the previous keyword.
                        oldTrimKeyWord = null;
                        ChangeShowDataSelected();
                    });
                });
            }
        }
        /// <summary>
        /// 开始恢复数据，选中的
        /// </summary>
        public RelayCommand StartRecvoeryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // GetSelectedInfo is called first and selectedDataFile is read right after it,
                    // so the count that is logged and checked reflects the current selection.
                    GetSelectedInfo();
                    logger.Info("WeChat selectedDataFile count===>" + selectedDataFile.Count);
                    // The report category depends on DisProgramTypeHelper.IsGetProgrammeType();
                    // the same split is repeated when the export actually starts.
                    if (DisProgramTypeHelper.IsGetProgrammeType())
                    {
                        _gAManager.AsynSendGAReport("WeChatRecoveryPlanB", "ClickRecovery", null);
                    }
                    else
                    {
                        _gAManager.AsynSendGAReport("WeChatRecovery", "RecoveryWC", "");
                    }
                    // stopExport is reset before any early return, so a stop request from an
                    // earlier export does not carry into this one.
                    stopExport = false;
                    // With nothing selected, a warning is shown and the command ends before any
                    // further report, check or dialog.
                    if (selectedDataFile.Count <= 0)
                    {
                        UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_select_file"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                        return;
                    }
                    string savePath = string.Empty;
                    // StatisticsRecoverCountGA runs before the account and folder checks, so it
                    // runs even when the export is later blocked or cancelled.
                    StatisticsRecoverCountGA();

                    string result;
                    // When the account check fails, the purchase page is requested, a
                    // RegisterLimitMessage is broadcast and no folder dialog is shown.
                    if (!UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out result))
                    {
                        UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_Recover_Scan");
                        AppService.Messenger.Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                    }
                    else
                    {
                        // IsLimit starts false and is read after
                        // SendShowRegisterLimitDialogMessage returns; a true value ends the
                        // command before the folder picker opens.
                        IsLimitMessage register2 = new IsLimitMessage();
                        register2.Id = SavePathHelper.deviceSeril;
                        register2.IsLimit = false;
                        logger.Info("DeviceSeril:+=====>" + SavePathHelper.deviceSeril);
                        Protocols.SendShowRegisterLimitDialogMessage(register2);
                        if (register2.IsLimit) return;

                        // The folder picker is the WinForms dialog. Any result other than OK, such
                        // as Cancel, ends the command.
                        System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                        System.Windows.Forms.DialogResult result2 = folderDialog.ShowDialog();
                        if (result2 != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }
                        // The time part uses hyphens because colons are not allowed in Windows
                        // folder names. The final path is chosen folder, then appConfig.Name, then
                        // the timestamp, then "WeChat".
                        string timeFilder = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                        string deskPath = folderDialog.SelectedPath;
                        savePath = Path.Combine(deskPath, AppService.TSApplication.appConfig.Name, timeFilder, "WeChat");
                        try
                        {
                            // 260 and 248 are the classic Windows limits for a full path and for
                            // its directory part. Within them, CreateDirectory also creates any
                            // missing parent folders.
                            if (savePath.Length < 260 && savePath.TSGetDirectoryName().Length < 248)
                            {
                                if (!Directory.Exists(savePath))
                                {
                                    Directory.CreateDirectory(savePath);
                                }
                            }
                            else
                            {
                                logger.Error("SelectedPath too long");
                                // Only a Yes answer lets the export continue past an over-long
                                // path; any other answer ends the command.
                                var result3 = UltData_Android.Themes.Controls.YesNoMessageDialogCustom.ShowMessage(_view.GetRDString("imagecacherecover_scan_export_path_long"), "", _view.GetRDString("btn_ok"), _view.GetRDString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                if (result3 != TS.UI.Controls.MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception while building or creating the folder, such as an
                            // invalid character or denied access, is logged and shown to the user
                            // as an invalid destination.
                            logger.Error("SavePath:" + savePath + "===>" + ex.ToString());
                            UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_export_desk_invalid"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                            return;

                        }
                        //增加判断磁盘大小
                        try
                        {
                            // Only selected files whose LocalPath exists count toward the total,
                            // so a file missing on disk adds 0 bytes.
                            long totleSize = 0;
                            for (int i = 0; i < selectedDataFile.Count; i++)
                            {
                                if (File.Exists(selectedDataFile[i].LocalPath))
                                {
                                    FileInfo info = new FileInfo(selectedDataFile[i].LocalPath);
                                    totleSize += info.Length;
                                }

                            }
                            logger.Info("SelectedTotleSize:" + totleSize);
                            long specifyDirectoryFreeSpace = DiskHelper.GetSpecifyDirectoryFreeSpace(savePath);
                            logger.Info("SelectedDiskSize:" + specifyDirectoryFreeSpace);
                            // A 5 MiB reserve (1024*1024*5 = 5,242,880 bytes) is kept. With
                            // 104,857,600 bytes free the limit is 99,614,720, so a selection of
                            // 100,000,000 bytes triggers the low-space warning that names the
                            // drive root.
                            if (totleSize > specifyDirectoryFreeSpace - 1024 * 1024 * 5)
                            {
                                var messageLittle = string.Format(_view.GetRDString("imagecacherecover_imagecacherecover_scan_export_desk_little"), Path.GetPathRoot(savePath));
                                UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(messageLittle, "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, Application.Current.MainWindow);
                                return;

                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while measuring sizes or free space are only logged, and the
                            // export then goes ahead without the space check.
                            logger.Error("Start Recover Before:" + ex.ToString());
                        }
                        // isStartExport is raised before the dialog is built and before the export
                        // task starts.
                        isStartExport = true;
                        dialog = new ImageExportDialog();
                        dialog.DataContext = this;
                        // The dialog binds to this view model: its ProgressValue follows
                        // ExportValue, its ExportValue follows DialogExportCount, and its
                        // StopCommand invokes StopRecoveryCommand.
                        dialog.SetBinding(ImageExportDialog.ProgressValueProperty, "ExportValue");
                        dialog.SetBinding(ImageExportDialog.ExportValueProperty, "DialogExportCount");
                        dialog.SetBinding(ImageExportDialog.StopCommandProperty, "StopRecoveryCommand");
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        if (DisProgramTypeHelper.IsGetProgrammeType())
                        {
                            _gAManager.AsynSendGAReport("WeChatRecoveryPlanB", "StartRecovery", null);
                        }
                        else
                        {
                            _gAManager.AsynSendGAReport("WeChatRecovery", "StartRecoveryWC", "");
                        }

                        // The export task is started before ShowDialog, because ShowDialog blocks
                        // this handler until the dialog closes. The continuation runs however the
                        // task ends and opens the save folder through the shell if it exists.
                        var t = ExportTaskNew(savePath);
                        t.ContinueWith((tt) =>
                        {
                            //导出完成，打开路径
                            if (Directory.Exists(savePath))
                            {
                                Process.Start(savePath);
                            }
                        });
                        WindowManager.ShowDialog(dialog);
                    }
                });
            }
        }
    }
}
