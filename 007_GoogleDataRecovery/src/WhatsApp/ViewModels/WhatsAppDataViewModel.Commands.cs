/*
 * Shows scanned chat sessions and attachment files, lets the user search and filter them, and
 * exports the checked items. RecoveryCommand checks the selection, then the chosen folder, the
 * path length and the free space, and creates the folder. It then runs ExportTask under a modal
 * ProgressDialog bound to this object and opens the folder afterwards. SearchCommand and
 * ChangeFilterDataCommand rebuild the bound collections for the view chosen by
 * currentSelectedInfoType. They share SearchKeyword and oldSearchKey to decide whether searched or
 * full lists apply. BubbleCheck, SetCategoryCheckState, MessageCheckStateChange and ChangeAllCheck
 * roll item check marks up into category, database and overall tri-state boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AndroidProc;
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TS.UI.Controls;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using WhatsApp.Dialogs;
using WhatsApp.Helper;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Views;
using MessageBoxResult = TS.UI.Controls.MessageBoxResult;

namespace WhatsApp.ViewModels
{
    public partial class WhatsAppDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Each read of this expression-bodied property builds a new RelayCommand. Every failed
        /// check below either shows a message or logs, and then returns before the progress dialog
        /// opens.
        /// </summary>
        public RelayCommand RecoveryCommand => new RelayCommand(p =>
        {
            // Reset on every click, before any check, so the flag starts false for whatever export
            // this run launches.
            stopExport = false;
            // Reporting only: the branches send a different event label for each backup way and
            // decrypt way, and do not change what the command does.
            if (BackupSourceHelper.GetBackupWay() == BackupWay.Downgrade)
            {
                _gAManager.AsynSendGAReport("WhatsAppRecover", "RecoveryClick", "N");
            }
            if (BackupSourceHelper.GetBackupWay() == BackupWay.WhatsappBackup)
            {
                var decryptType = BackupSourceHelper.GetCrypt15DecryptWay();
                if (decryptType == Crypt15DecryptWay.Key)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 4", "3-3.RecoveryClick", "N");
                }
                else if (decryptType == Crypt15DecryptWay.Password)
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 3", "5-3.RecoveryClick", "N");
                }
                else
                {
                    _gAManager.AsynSendGAReport("WhatsAppRecover - 2", "3-3.RecoveryClick", "N");
                }
            }

            // An export needs at least one checked file or chat session; otherwise only a notice
            // is shown.
            if (selectedFiles.Count == 0 && selectedChatsessions.Count == 0)
            {
                string title = GetLanguageString("recover_data_title_selected_data");
                MessageBoxResult mr = MessageBoxResult.None;
                mr = OkMessageDialogCustom.ShowMessage(title, string.Empty, GetLanguageString("btn_ok"), MessageBoxImage.Exclamation);
            }
            else
            {
                GetExportGA();

                // Suggested start folder: the root of the drive holding
                // BackupManager.BackupDbFolder, then softwareName, then a timestamp in yyyy-MM-dd
                // HH-mm-ss form, which avoids the colons that Windows folder names cannot hold.
                string defaultFolder = Path.Combine(Path.GetPathRoot(BackupManager.BackupDbFolder), softwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));

                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.SelectedPath = defaultFolder;

                string selectedPath = string.Empty;
                // The export always goes one level below the picked folder, into
                // selectedPath\softwareName\timestamp. Keeping the suggested folder therefore
                // nests softwareName twice.
                string dataFolderPath = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

                string path = string.Empty;

                try
                {
                    System.Windows.Forms.DialogResult ret = folderDialog.ShowDialog();
                    if (ret != System.Windows.Forms.DialogResult.OK)
                    {
                        // Cancelling the picker ends the command with no message.
                        return;
                    }
                    else
                    {
                        selectedPath = folderDialog.SelectedPath;

                        path = Path.Combine(selectedPath, softwareName, dataFolderPath);
                        // Paths of 248 characters or more are treated as too long, and the user is
                        // offered a shorter location.
                        if (path.Length >= 248)
                        {
                            string title = GetLanguageString("recover_data_title_change_path");
                            MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(GetLanguageString("whatsapp_scan_export_path_long"), string.Empty,
                                GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                            if (result == MessageBoxResult.Yes)
                            {
                                // Accepting moves the export to the drive root. Substring(0, 3)
                                // keeps a prefix such as E:\ from E:\a\b\..., and softwareName
                                // plus a fresh timestamp is appended to it.
                                path = Path.Combine(path.Substring(0, 3), softwareName, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
                catch (PathTooLongException ex)
                {
                    // Reached if building or checking the path throws. Unlike the length check
                    // above, accepting here does not retry: a failure notice is queued on the UI
                    // thread. Whatever the answer, the error is logged and the command returns.
                    string title = GetLanguageString("recover_data_title_change_path");
                    MessageBoxResult result = YesNoMessageDialogCustom.ShowMessage(GetLanguageString("whatsapp_scan_export_path_long"), string.Empty,
                        GetLanguageString("btn_continue"), GetLanguageString("btn_cancel"), MessageBoxImage.Warning, Application.Current.MainWindow);
                    if (result == MessageBoxResult.Yes)
                    {
                        string tip = string.Empty;
                        MessageBoxImage msgBoxImage = MessageBoxImage.None;
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Exclamation;

                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            OkMessageDialogCustom.ShowMessage(tip, string.Empty, GetLanguageString("btn_ok"), msgBoxImage);
                        });
                    }
                    logger.Error("ExportTask PathTooLongException", ex);
                    return;
                }
                catch (Exception ex)
                {
                    // Any other failure while choosing the folder is logged, and the command ends
                    // silently.
                    logger.Error("ExportTask Exception1", ex);
                    return;
                }

                try
                {
                    // Only checked files that still exist at LocalPath are counted; checked chat
                    // sessions add nothing to the size estimate.
                    long exportDataSize = 0;
                    for (int i = 0; i < selectedFiles.Count; i++)
                    {
                        if (File.Exists(selectedFiles[i].LocalPath))
                        {
                            FileInfo fileInfo = new FileInfo(selectedFiles[i].LocalPath);
                            exportDataSize += fileInfo.Length;
                        }
                    }

                    // Free space is read for the root of the picked folder. The shortened path cut
                    // from the same prefix is on the same drive.
                    long freeSpace = DiskHelper.GetHardDiskFreeSpace(Directory.GetDirectoryRoot(selectedPath));
                    // The export proceeds unless its size exceeds free space minus 10 MB. With 500
                    // MB free, up to 490 MB of selected files passes this check. A root that is not a
                    // drive, such as a network folder, reads 0 free and keeps the 10 MB limit.
                    if (exportDataSize > (freeSpace > 0 ? freeSpace - 10 * 1024 * 1024 : 10 * 1024 * 1024))//remain 10MB
                    {
                        logger.Info("ExportTask===>Export failed , Insufficient target disk space.");
                        // The first character of selectedPath, which is the drive letter for a
                        // local path, fills the placeholder in the message.
                        string title = string.Format(GetLanguageString("recover_data_title_clean_space"), selectedPath.Substring(0, 1));
                        OkMessageDialogCustom.ShowMessage(title, string.Empty, GetLanguageString("btn_ok"), MessageBoxImage.Warning);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("ExportTask Exception2", ex);
                    return;
                }

                try
                {
                    // CreateDirectory makes every missing level, including softwareName and the
                    // timestamp folder.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // A folder the user may not write to gets a change-path notice; other errors
                    // are only logged.
                    logger.Error("ExportTask UnauthorizedAccessException===>:", ex);
                    string title = GetLanguageString("recover_data_title_change_path");
                    OkMessageDialogCustom.ShowMessage(title, string.Empty, GetLanguageString("btn_ok"), MessageBoxImage.Exclamation);
                    return;
                }
                catch (Exception ex)
                {
                    logger.Error("ExportTask Exception3===>:", ex);
                    return;
                }

                // Progress is reset before the dialog binds to it, so a previous run's value is
                // not shown.
                ExportValue = 0;

                dialog = new ProgressDialog();
                dialog.DataContext = this;

                // These bindings name view-model properties as strings. Renaming ExportValue,
                // StopExportCommand or DialogExportCount breaks them without a compile error.
                dialog.SetBinding(ProgressDialog.ProgressValueProperty, "ExportValue");
                dialog.SetBinding(ProgressDialog.StopCommandProperty, "StopExportCommand");
                dialog.SetBinding(ProgressDialog.ExportValueProperty, "DialogExportCount");
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // openPath is stored before the export starts because the continuation below reads
                // the field, not the local path.
                openPath = path;
                var exportTask = ExportTask(path);

                // ContinueWith without options runs whether the export completes, faults or is
                // cancelled. The folder is opened on the UI thread, and only if it still exists.
                exportTask.ContinueWith((t) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (Directory.Exists(openPath))
                        {
                            System.Diagnostics.Process.Start(Path.Combine(openPath));
                        }
                    });
                });

                // Modal: this call returns only after the progress dialog is closed.
                WindowManager.ShowDialog(dialog);
            }
        });

        /// <summary>
        /// Rebuilds the list for the current view from the search text in p.
        /// currentSelectedInfoType picks the view: 0 is chat sessions, 10 is attachment folders and
        /// 1 to 9 are file categories. Any other value changes only SearchKeyword and oldSearchKey.
        /// </summary>
        public RelayCommand SearchCommand => new RelayCommand(p =>
            {
                // Only spaces are trimmed, so tabs and other whitespace stay in the keyword; for
                // example "  cat " becomes "cat".
                string keyword = p.ToString().TrimStart(' ');
                keyword = keyword.TrimEnd(' ');
                SearchKeyword = keyword;

                ((_view as WhatsAppDataView)).ResetSearchFilter();

                // Session
                if (currentSelectedInfoType == 0)
                {
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        AsyncObservableCollection<SessionInfo> result = SearchSession(keyword);
                        // A null result becomes an empty collection, so SessionInfos is never null
                        // when its Count is read below.
                        if (result != null)
                        {
                            SessionInfos = new AsyncObservableCollection<SessionInfo>(result);
                        }
                        else
                        {
                            SessionInfos = new AsyncObservableCollection<SessionInfo>();
                        }
                    }
                    else
                    {
                        ((_view as WhatsAppDataView)).ResetSearchFilter();
                    }

                    // With an empty keyword SessionInfos is not rebuilt here, so the first entry
                    // of whatever list is shown becomes selected.
                    if (SessionInfos.Count > 0)
                    {
                        SelectedSessionInfo = SessionInfos.FirstOrDefault();
                    }
                    else
                    {
                        SelectedSessionInfo = null;
                    }
                }

                // Attachment Folders
                else if (currentSelectedInfoType == 10)
                {
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        AsyncObservableCollection<AttachmentInfo> result = SearchAttachmentFolders(keyword);
                        if (result != null)
                        {
                            AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(result);
                        }
                        else
                        {
                            AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
                        }
                    }
                    else
                    {
                        // Clearing the keyword restores only top-level folders that have at least
                        // one child. FindAll returns an empty list, not null, when none match.
                        List<AttachmentInfo> source = attachmentRoot.Children.ToList().FindAll(q => q.Children != null && q.Children.Count > 0);
                        if (source != null)
                        {
                            AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(source);
                        }
                        else
                        {
                            AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>();
                        }
                    }
                }

                // Attachment Files
                else if (currentSelectedInfoType == 1 || currentSelectedInfoType == 2 ||
                    currentSelectedInfoType == 3 || currentSelectedInfoType == 4 ||
                    currentSelectedInfoType == 5 || currentSelectedInfoType == 6 ||
                    currentSelectedInfoType == 7 || currentSelectedInfoType == 8 ||
                    currentSelectedInfoType == 9)
                {
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        AsyncObservableCollection<AttachmentInfo> result = SearchAttachmentFiles(p.ToString());
                        if (result != null)
                        {
                            AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(result);
                        }
                        else
                        {
                            AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                        }
                    }
                    else
                    {
                        // With no keyword, the files of the folder in SelectedAttachmentInfo are
                        // shown again, or nothing if no folder is selected.
                        if (SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                        {
                            AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                        }
                        else
                        {
                            AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                        }
                    }

                    // Types 1 to 9 map in order to WallPaper, AnimatedGifs, Audio, Documents,
                    // Images, ProfilePhotos, Stickers, Video and VoiceNotes. Each count is the
                    // number of files now shown.
                    if (currentSelectedInfoType == 1)
                    {
                        WallPaperSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 2)
                    {
                        AnimatedGifsSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 3)
                    {
                        AudioSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 4)
                    {
                        DocumentsSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 5)
                    {
                        ImagesSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 6)
                    {
                        ProfilePhotosSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 7)
                    {
                        StickersSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 8)
                    {
                        VideoSearchCount = AttachmentFiles.Count();
                    }
                    else if (currentSelectedInfoType == 9)
                    {
                        VoiceNotesSearchCount = AttachmentFiles.Count();
                    }
                }

                // oldSearchKey holds the keyword of the last search run. ChangeFilterDataCommand
                // treats search results as current only while SearchKeyword still equals it.
                oldSearchKey = SearchKeyword;

                // Only the session view refreshes the database box, whose state comes from the
                // session check marks.
                if (CurrentSelectedInfoType == 0)
                {
                    MessageCheckStateChange();
                }
            });

        public RelayCommand HightLightCommand => new RelayCommand(p =>
        {
            string keyword = p.ToString().TrimStart(' ');
            keyword = keyword.TrimEnd(' ');
            // A blank box clears SearchKeyword, which makes ChangeFilterDataCommand fall back to
            // the unsearched lists. Non-blank text is left for SearchCommand to apply.
            if (string.IsNullOrEmpty(keyword))
            {
                SearchKeyword = keyword;
            }
        });

        public RelayCommand ChangeFilterDataCommand => new RelayCommand(p =>
        {
            // "all" and "deleted" must match exactly, and any other value selects existing
            // sessions. Search results from SessionSearchClassification are used only while the
            // last searched keyword is still current; otherwise the full SessionClassification
            // lists are used.
            string filterName = p.ToString();
            List<SessionInfo> source = null;
            comboxStr = filterName;
            if (filterName == "all")
            {
                if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                {
                    source = SessionSearchClassification.AllSessionInfos.ToList();
                }
                else
                {
                    source = SessionClassification.AllSessionInfos.ToList();
                }
            }
            else if (filterName == "deleted")
            {
                if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                {
                    source = SessionSearchClassification.DeletedSessionInfos.ToList();
                }
                else
                {
                    // Without ToList this is the classification's own list, so the Sort below
                    // reorders it in place. The "all" branch and the search branches sort copies.
                    source = SessionClassification.DeletedSessionInfos;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(SearchKeyword) && SearchKeyword == oldSearchKey)
                {
                    source = SessionSearchClassification.ExistSessionInfos.ToList();
                }
                else
                {
                    source = SessionClassification.ExistSessionInfos;
                }

            }
            // This runs before SessionInfos is replaced, so its Count test sees the list shown
            // before the filter change.
            MessageCheckStateChange();
            // After SessionComparer orders the sessions, the first one becomes the selected
            // session.
            source.Sort(new SessionComparer());
            SessionInfos = new AsyncObservableCollection<SessionInfo>(source);

            if (SessionInfos.Count > 0)
            {
                SelectedSessionInfo = SessionInfos.FirstOrDefault();
            }
            else
            {
                SelectedSessionInfo = null;
            }
        });

        public RelayCommand BackCommand => new RelayCommand(p =>
        {
            // Any answer but Yes leaves the page as it is. The second lambda passed to
            // RelayCommand makes the command always executable.
            string title = GetLanguageString("scaning_data_show_return");

            MessageBoxResult mr = YesNoMessageDialogCustom.ShowMessage(title, string.Empty,GetLanguageString("btn_yes"), GetLanguageString("btn_no"), MessageBoxImage.Question);
            if (mr != MessageBoxResult.Yes)
            {
                return;
            }
            else
            {
                // These flags are set before BrowseBack, so they already hold when the navigation
                // runs.
                scanComplete = false;
                CanNavigate = true;
                NavigationHelper.BrowseBack("/UltData_Android;component/Functions/WhatsApp/Views/ConnectedView.xaml", (_view as WhatsAppDataView).NavigationFrame);
                // The media copy under BackupDbFolder\serial\Media is removed only when
                // needCleanBackupFolder is set and a current device is known. With no device, the
                // flag stays set for a later attempt.
                if (needCleanBackupFolder)
                {
                    DeviceBaseInfo info = ConnectManager.GetInstance().GetCurrentInfo();
                    if (info != null)
                    {
                        // The recursive delete runs on the thread pool so the UI does not wait;
                        // failures are only logged.
                        Task.Run(() =>
                        {
                            try
                            {
                                string targetFolder = Path.Combine(BackupManager.BackupDbFolder, info.Serial, "Media");
                                if (Directory.Exists(targetFolder))
                                {
                                    logger.Info("back command start");
                                    Directory.Delete(targetFolder, true);
                                    logger.Info("back command end");
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("BackCommand===>Delete file failed.", ex);

                            }
                        });
                        // The flag is cleared once the delete is queued, not when it finishes, so
                        // a failed delete is not tried again.
                        needCleanBackupFolder = false;
                    }
                }

            }

        }, b => { return true; });

        /// <summary>
        /// Maps a category folder title to its check-box property. Titles must match exactly and
        /// case-sensitively; any other title changes nothing.
        /// </summary>
        private void SetCategoryCheckState(string titleName, bool? isChecked)
        {
            if (titleName == "WallPaper")
            {
                WhatsApp_WallPaperCBState = isChecked;
            }
            else if (titleName == "WhatsApp Animated Gifs")
            {
                WhatsApp_AnimatedGifsCBState = isChecked;
            }
            else if (titleName == "WhatsApp Audio")
            {
                WhatsApp_AudioCBState = isChecked;
            }
            else if (titleName == "WhatsApp Documents")
            {
                WhatsApp_DocumentsCBState = isChecked;
            }
            else if (titleName == "WhatsApp Images")
            {
                WhatsApp_ImagesCBState = isChecked;
            }
            else if (titleName == "WhatsApp Profile Photos")
            {
                WhatsApp_ProfilePhotosCBState = isChecked;
            }
            else if (titleName == "WhatsApp Stickers")
            {
                WhatsApp_StickersCBState = isChecked;
            }
            else if (titleName == "WhatsApp Video")
            {
                WhatsApp_VideoCBState = isChecked;
            }
            else if (titleName == "WhatsApp Voice Notes")
            {
                WhatsApp_VoiceNotesCBState = isChecked;
            }
        }

        /// <summary>
        /// Rolls a changed file check mark up to its parent: all children checked gives true, none
        /// gives false, and a mix gives null. With two of three checked, for example, the result is
        /// null. Children are read from SelectedAttachmentInfo, not from info.Parent.
        /// </summary>
        private void BubbleCheck(AttachmentInfo info, bool? isChecked)
        {
            // An item with no parent has nothing above it to update.
            if (info.Parent == null)
            {
                return;
            }

            // All() is true for an empty list, so with no children both flags are true and the
            // true branch wins.
            bool allSelect = SelectedAttachmentInfo.Children.All((o) => o.IsChecked == true);
            bool allNoSelect = SelectedAttachmentInfo.Children.All((o) => o.IsChecked == false);

            if (allSelect == true)
            {
                // Direct children of attachmentRoot drive WhatsApp_FileCBState. Deeper items set
                // their category box and their parent's own IsChecked.
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = true;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, true);
                    info.Parent.IsChecked = true;
                }
            }
            else if (allNoSelect == true)
            {
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = false;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, false);
                    info.Parent.IsChecked = false;
                }
            }
            else
            {
                if (info.Parent == attachmentRoot)
                {
                    WhatsApp_FileCBState = null;
                    ChangeAllCheck();
                }
                else
                {
                    SetCategoryCheckState(info.Parent.Title, null);
                    info.Parent.IsChecked = null;
                }
            }

            // Runs for every branch, so the overall box follows any category box just changed.
            ChangeAllCheck();
        }

        /// <summary>
        /// WhatsApp_All is true only when all ten boxes (database plus nine categories) are true,
        /// and false only when all ten are false. Otherwise it is null, including when any box is
        /// null. WhatsApp_FileCBState takes no part.
        /// </summary>
        private void ChangeAllCheck()
        {
            if (WhatsApp_dbCBState == true && WhatsApp_WallPaperCBState == true && WhatsApp_AnimatedGifsCBState == true && WhatsApp_AudioCBState == true &&
                WhatsApp_DocumentsCBState == true && WhatsApp_ImagesCBState == true && WhatsApp_ProfilePhotosCBState == true && WhatsApp_StickersCBState == true &&
                WhatsApp_VideoCBState == true && WhatsApp_VoiceNotesCBState == true)
            {
                WhatsApp_All = true;
            }
            else if (WhatsApp_dbCBState == false && WhatsApp_WallPaperCBState == false && WhatsApp_AnimatedGifsCBState == false && WhatsApp_AudioCBState == false &&
              WhatsApp_DocumentsCBState == false && WhatsApp_ImagesCBState == false && WhatsApp_ProfilePhotosCBState == false && WhatsApp_StickersCBState == false &&
              WhatsApp_VideoCBState == false && WhatsApp_VoiceNotesCBState == false)
            {
                WhatsApp_All = false;
            }
            else
            {
                WhatsApp_All = null;
            }
        }

        /// <summary>
        /// Sets the database box from every session in SessionClassification.AllSessionInfos, not
        /// only the filtered ones on display. When SessionInfos is empty the box keeps its state,
        /// but ChangeAllCheck still runs.
        /// </summary>
        private void MessageCheckStateChange()
        {
            if (SessionInfos.Count > 0)
            {
                // An empty AllSessionInfos satisfies All() and yields true.
                if (SessionClassification.AllSessionInfos.All((SessionInfo item) => item.IsChecked == true))
                {
                    WhatsApp_dbCBState = true;
                }
                else if (SessionClassification.AllSessionInfos.All((SessionInfo item) => item.IsChecked == false))
                {
                    WhatsApp_dbCBState = false;
                }
                else
                {
                    WhatsApp_dbCBState = null;
                }
            }
            ChangeAllCheck();
        }
    }
}
