/*
 * Exports the selected WhatsApp chats to an HTML file and copies the selected media files into an
 * output folder, searches sessions and attachment folders, pulls single files from a connected
 * Android device over ADB, and reports database and attachment size buckets once per device
 * serial. ExportTask runs on a background task: it calls ExportHtml first, then copies files, and
 * uses ExportValue as one shared progress bar. The HTML step fills 0–100 when no media files are
 * selected and 0–50 otherwise. The copy loop then fills the rest. The shared stopExport flag and
 * the countStr rename counter link the export steps, and GetFileFromDevice also uses countStr.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using AppService;
using AppService.Core;
using AndroidProc;
using TS.MvvmLight;
using UltData_Android.Themes.Controls;
using WhatsApp.Helper;
using WhatsApp.Helper.BackupFileInfoSerializer;
using WhatsApp.Helper.RecordOnceSerializer;
using WhatsApp.Manager;
using WhatsApp.Models;
using WhatsApp.Views;
using WhatsApp.Views.Content;
using WhatsAppDataAnalyer;

namespace WhatsApp.ViewModels
{
    
    public partial class WhatsAppDataViewModel : BaseViewModel
    {
        #region Export
        /// <summary>
        /// output html
        /// </summary>
        /// <param name="htmlPath"></param>
        /// <param name="datas"></param>
        public void ExportHtml(string htmlPath, List<Chatsession> datas)
        {
            try
            {
                // A null or empty session list writes nothing, but the finally block still logs
                // the counters.
                if ((datas != null) && (datas.Count > 0))
                {
                    
                    logger.Info("ExportTask===>Set export htmlPath = " + htmlPath);

                    // Only the folder part of htmlPath is created and passed to the serializer.
                    // The file name is used here only in the log line.
                    string wrtiePath = Path.GetDirectoryName(htmlPath);
                    if (!Directory.Exists(wrtiePath))
                    {
                        Directory.CreateDirectory(wrtiePath);
                    }

                    try
                    {
                        // MyJid is set on the static serializer before conversion, so the
                        // serializer has it when it runs.
                        Helper.ChatSessionSerializer.MyJid = MyJid;
                       
                        // stopExport is passed by reference, so the serializer and the later file
                        // loop share one flag. The two callbacks report progress and the exported
                        // message count back into this view model.
                        Helper.ChatSessionSerializer.ItemSessionToHtml(wrtiePath,
                                            datas, DeviceModel, ref stopExport, (string key) => { return GetLanguageString(key); },
                                            _view,
                                            (double progress) =>
                                            {
                                                // With no media files, HTML progress owns the whole
                                                // bar and is capped at 100. With media files it is
                                                // halved, so the copy loop can fill 50–100.
                                                if (selectedFiles.Count == 0)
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
                                                    // Example: a reported progress of 80 shows as 40
                                                    // while media files are still waiting to be copied.
                                                    ExportValue = progress/2;
                                                }       
                                            },
                                            (int countexport) =>
                                            {
                                                // The callback overwrites both counters with the
                                                // serializer's running total, so DialogExportCount
                                                // starts at the message count before the file loop
                                                // adds to it.
                                                exportedMessageCount = countexport;
                                                DialogExportCount = countexport;
                                            });

                    }
                    catch (DirectoryNotFoundException)
                    {

                        // A lost target folder closes any open export dialogs on the UI thread,
                        // shows the localized "path lost" warning and sets stopExport, so the file
                        // copy loop in ExportTask does not start.
                        Execute.OnUIThread(() =>
                        {
                            ExportValue = 100;

                            if (dialog != null)
                            {
                                dialog.Close();
                            }

                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }

                            TS.UI.Controls.MessageBoxResult mbResult = OkMessageDialogCustom.ShowMessage(_view.GetRDString("whatsapp_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                            stopExport = true;
                        });
                    }
                }
            }
            catch (Exception ex3)
            {
                // All failures are logged and swallowed here, so ExportTask always goes on to the
                // media file step.
                logger.Error("ExportTask exception===>Generate html failed.", ex3);
            }
            finally
            {
                logger.Info("ExportTask===>" + string.Format("Export file cout2 {0}", exportedCount));
                logger.Info("ExportValue===>" + ExportValue);
                logger.Info("ExportTask===>" + string.Format("selectedFiles.Count {0}", selectedFiles.Count));
            }
            
        }


        /// <summary>
        /// 导出媒体文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public System.Threading.Tasks.Task ExportTask(string path)
        {
            // The work runs on a background task. Any dialog or message box is marshalled to the
            // UI thread through Execute.
            return Task.Factory.StartNew(() =>
            {
                // Reset before the HTML step because the HTML callback and the file loop both
                // write this counter.
                DialogExportCount = 0;
                try
                {
                    exportedMessageCount = 0;
                    string date = DateTime.Now.ToString("yyyy-MM-dd HH");

                    logger.Info("ExportTask===>Set export mediaPath = " + path);

                    //export chatmessage
                    try
                    {
                        // Example: an export path of D:\Out produces D:\Out\WhatsApp
                        // Messages\WhatsApp.html.
                        string exportFilePath = Path.Combine(path, "WhatsApp Messages", "WhatsApp.html");
                        ExportHtml(exportFilePath, selectedChatsessions);


                    }
                    catch (Exception ex3)
                    {
                        logger.Error("ExportTask===>Generate html failed.", ex3);
                    }
                    // exportedCount counts only copied media files. The completion message later
                    // compares it with selectedFiles.Count.
                    exportedCount = 0;

                    // The rename suffix counter starts at 1 for each export and only grows, so the
                    // suffixes are unique within one run rather than per file name.
                    countStr = 1;
                    // The loop ends early once stopExport is set, either by a lost path here or by
                    // the HTML step.
                    for (int i = 0; i < selectedFiles.Count&& !stopExport; i++)
                    {
                        string fileName = selectedFiles[i].LocalPath.TSGetFileName();
                        // Each file goes into a subfolder named after its source's parent folder.
                        // Example: C:\cache\WhatsApp Images\a.jpg becomes <path>\WhatsApp
                        // Images\a.jpg.
                        string directoryName = selectedFiles[i].LocalPath.TSGetDirectoryName().TSGetFileName();
                        string targetFile = Path.Combine(path, directoryName, fileName);
                        if (!Directory.Exists(Path.Combine(path, directoryName)))
                        {
                            Directory.CreateDirectory(Path.Combine(path, directoryName));
                        }                        
                        // A source file that no longer exists is only logged. It is not counted as
                        // exported, but progress still advances.
                        if (File.Exists(selectedFiles[i].LocalPath))
                        {
                            
                           string fileOnlyName = targetFile.TSGetFileName();
                           int fileOnlyNameLen = targetFile.TSGetFileName().Length;
                            try
                            {
                                // On a name clash the suffix is inserted before the extension.
                                // Example: with countStr at 3, a.jpg becomes a_3.jpg. The new name
                                // is not checked again.
                                if (File.Exists(targetFile))
                                {
                                    string NameWithoutExtension = Path.GetFileNameWithoutExtension(targetFile);
                                    string extension = Path.GetExtension(targetFile);
                                    string changeTargetFileName = NameWithoutExtension + "_" + countStr.ToString() + extension;
                                    targetFile = Path.Combine(path, directoryName, changeTargetFileName);
                                    countStr++;
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error("ExportTask Rename Exception ", ex);
                            }
                            try
                            {
                                // Targets over the Windows path limits (260 characters for the
                                // file, 248 for its folder) are skipped and logged. They are not
                                // counted, so the result becomes "complete" or "failed" instead of
                                // "succeed".
                                if ((targetFile.Length < 260) && (targetFile.TSGetDirectoryName().Length < 248))
                                {
                                    // Overwrite is true, so a file already at the final target
                                    // path is replaced.
                                    File.Copy(selectedFiles[i].LocalPath, targetFile,true);
                                    exportedCount++;
                                    DialogExportCount++;
                                }
                                else
                                {
                                    logger.Info(string.Format("targetFile.Length===>:{0} length is {1}", targetFile, targetFile.Length));
                                }     
                            }catch (IOException)
                            {
                                // An IOException is treated as a lost target location. The dialogs
                                // close, a warning shows, and stopExport ends the loop once the UI
                                // callback has run.
                                Execute.OnUIThread(() =>
                                {
                                    ExportValue = 100;
                                    if (dialog != null)
                                    {
                                        dialog.Close();
                                    }

                                    if (dialogNo != null)
                                    {
                                        dialogNo.Close();
                                    }

                                    TS.UI.Controls.MessageBoxResult mbResult = OkMessageDialogCustom.ShowMessage(_view.GetRDString("whatsapp_scan_export_path_lost"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Warning, System.Windows.Application.Current.MainWindow);
                                    stopExport = true;
                                });
                            } catch (Exception ex)
                            {
                                logger.Error("ExportTask Export Exception===>:Export " + targetFile + " failed", ex);
                                // Other copy errors skip only this file. The continue also skips
                                // this iteration's progress update.
                                continue;
                            }
                        }
                        else
                        {
                            logger.Info("ExportTask selectedFiles===>" + selectedFiles[i].LocalPath + " not exist!");
                        }
                        
                        // A null session list takes the second branch, so the bar is treated as
                        // half done by the HTML step.
                        if ((selectedChatsessions != null) && (selectedChatsessions.Count == 0))
                        {
                            ExportValue = Convert.ToDouble((i + 1)) / Convert.ToDouble(selectedFiles.Count) * 100;
                        }
                        else
                        {
                            // Example: with 4 files, after the first file (i = 0) the bar shows
                            // 1/4*100/2+50 = 62.5, and after the last it shows 100.
                            ExportValue = Convert.ToDouble((i + 1)) / Convert.ToDouble(selectedFiles.Count) * 100 / 2 + 50;
                        }

                    }

                    ExportValue = 100;
                }
                catch (Exception ex)
                {
                     logger.Error("ExportTask Export failed Exception", ex);
                }
                finally
                {
                    logger.Info(string.Format("ExportTask===>Export file cout1 {0}", exportedCount));
                    logger.Info("ExportValue===>:" + ExportValue);
                    logger.Info(string.Format("ExportTask===>selectedFiles.Count {0}", selectedFiles.Count));

                    string tip = string.Empty;
                    MessageBoxImage msgBoxImage = MessageBoxImage.None;
                    // When no media files are selected, 0 equals 0, so the export reports success.
                    // A "failed" result appears only when some files were selected and none were
                    // copied.
                    if (exportedCount == selectedFiles.Count)
                    {
                        tip = GetLanguageString("recover_data_title_succeed");
                        msgBoxImage = MessageBoxImage.Information;
                    }
                    else if (exportedCount == 0 || exportedCount == -1)
                    {
                        ExportValue = 100;
                        tip = GetLanguageString("recover_data_title_failed");
                        msgBoxImage = MessageBoxImage.Warning;
                    }
                    else
                    {
                        tip = GetLanguageString("recover_data_title_complete");
                        msgBoxImage = MessageBoxImage.Information;
                    }


                    // BeginInvoke queues the dialog closing and the final message, so the
                    // background task ends without waiting for the user to press OK.
                    Execute.UIThreadBeginInvoke(() =>
                    {

                        if (dialog != null)  //hide dialog
                        {
                            dialog.Close();
                            if (dialogNo != null)
                            {
                                dialogNo.Close();
                            }
                        }

                        OkMessageDialogCustom.ShowMessage(tip, "", GetLanguageString("btn_ok"), msgBoxImage, System.Windows.Application.Current.MainWindow);
                    });
                }

            });
        }
        #endregion

        #region Search Run
        /// <summary>
        /// search
        /// </summary>
        /// <param name="searchKey"></param>
        /// <returns></returns>

        AsyncObservableCollection<SessionInfo> SearchSession(string searchKey)
        {
            // when search again must clear the it as first step
            SessionSearchClassification.AllSessionInfos.Clear();
            // The search result lists are rebuilt from scratch on each call, so results from an
            // earlier key are never mixed in.
            SessionSearchClassification.DeletedSessionInfos.Clear();
            SessionSearchClassification.ExistSessionInfos.Clear();
            List<SessionInfo> campRet = null;
            // Returns null instead of an empty collection when there are no sessions, or when the
            // chosen category is empty. Callers must handle null.
            if ((SessionInfos != null) && (SessionInfos.Count() > 0))
            {
                // comboxStr picks the category to search. Any value other than "all" or "deleted"
                // searches the existing sessions.
                if (comboxStr == "all")
                {
                    campRet = SessionClassification.AllSessionInfos;
                }
                else if (comboxStr == "deleted")
                {
                    campRet = SessionClassification.DeletedSessionInfos;
                }
                else
                {
                    campRet = SessionClassification.ExistSessionInfos;
                }
            }
            else
            {
                // nothing to search.
                return null;
            }

            if ((campRet == null) || (campRet.Count == 0))
            {
                return null;
            }

            // HashSet<SessionInfo> uses SessionInfo's own equality, so duplicate sessions from the
            // category list are searched once in the content pass.
            var result = new AsyncObservableCollection<SessionInfo>();

            // for fetch not match by title and info and time.
            HashSet<SessionInfo> NoMatchSession = new HashSet<SessionInfo>();

            foreach (var item in campRet)
            {
                // Only the session text is lowercased, so a key with uppercase letters matches
                // nothing. Callers are expected to lowercase searchKey first.
                if (!string.IsNullOrEmpty(item.Title) && (item.Title.ToLower().Contains(searchKey)))
                {
                    result.Add(item);
                    SessionSearchClassification.AllSessionInfos.Add(item);
                    if (item.Deleted == "deleted")
                    {
                        SessionSearchClassification.DeletedSessionInfos.Add(item);
                    }
                    else
                    {
                        SessionSearchClassification.ExistSessionInfos.Add(item);
                    }
                    continue;
                }
                else if (!string.IsNullOrEmpty(item.Info) && (item.Info.ToLower().Contains(searchKey)))
                {
                    result.Add(item);
                    SessionSearchClassification.AllSessionInfos.Add(item);
                    if (item.Deleted == "deleted")
                    {
                        SessionSearchClassification.DeletedSessionInfos.Add(item);
                    }
                    else
                    {
                        SessionSearchClassification.ExistSessionInfos.Add(item);
                    }
                    continue;
                }
                else if (!string.IsNullOrEmpty(item.Time) && (item.Time.ToLower().Contains(searchKey)))
                {
                    result.Add(item);
                    SessionSearchClassification.AllSessionInfos.Add(item);
                    if (item.Deleted == "deleted")
                    {
                        SessionSearchClassification.DeletedSessionInfos.Add(item);
                    }
                    else
                    {
                        SessionSearchClassification.ExistSessionInfos.Add(item);
                    }
                    continue;
                }
                else
                {
                    // Sessions with no match in title, info or time are kept for the slower scan
                    // of all message contents.
                    NoMatchSession.Add(item);
                    continue;
                }
            }

            //search for content in message
            if (NoMatchSession.Count > 0)
            {
                foreach (var item in NoMatchSession)
                {
                    // Each unmatched session's messages are scanned until the first message whose
                    // content contains the key. The break stops the scan so the session is added
                    // only once.
                    foreach (var cm in item.Data.ChatMessages)
                    {
                        if (!string.IsNullOrEmpty(cm.Content) && (cm.Content.ToLower().Contains(searchKey)))
                        {
                            result.Add(item);
                            SessionSearchClassification.AllSessionInfos.Add(item);
                            if (item.Deleted == "deleted")
                            {
                                SessionSearchClassification.DeletedSessionInfos.Add(item);
                            }
                            else
                            {
                                SessionSearchClassification.ExistSessionInfos.Add(item);
                            }
                            break;
                        }
                    }
                }
            }

            return result;
        }
        AsyncObservableCollection<AttachmentInfo> SearchAttachmentFolders(string searchKey)
        {
            AsyncObservableCollection<AttachmentInfo> result = null;
            // Folders from both attachment roots are merged into one list, old root first, so a
            // search covers both.
            List<AttachmentInfo> camp = attachmentRoot.Children.ToList();
            camp.AddRange(attachmentRootNew.Children);
            List<AttachmentInfo> campRet = camp;
            if (campRet != null)
            {
                result = new AsyncObservableCollection<AttachmentInfo>();
                foreach (var item in campRet)
                {
                    // Only folders that hold at least one child are returned, which matches the
                    // list shown by ClearUpSearchedDataEventHander for type 10.
                    if ((item.Children != null) && (item.Children.Count > 0)
                        && (item.Title.ToLower().Contains(searchKey)))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }
        AsyncObservableCollection<AttachmentInfo> SearchAttachmentFiles(string searchKey)
        {
            AsyncObservableCollection<AttachmentInfo> result = null;
            // Returns null when no folder is selected. Otherwise it returns a possibly empty
            // collection of the folder's children whose titles contain the lowercase key.
            if(SelectedAttachmentInfo == null)
            {
                return result;
            }
            var campRet = SelectedAttachmentInfo.Children;
            if (campRet != null)
            {
                result = new AsyncObservableCollection<AttachmentInfo>();
                foreach (var item in campRet)
                {
                    if (item.Title.ToLower().Contains(searchKey))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Builds a display line of participants. Groups and communities list members separated by
        /// ", ", and other chats show the subject or the name derived from the Jid.
        /// </summary>
        string GetSessionMembers(Chatsession info)
        {
            StringBuilder sb = new StringBuilder();
            if (info != null)
            {
                if (info.SessionType == WhatsAppSessionType.Group || info.SessionType == WhatsAppSessionType.Community)
                {
                    if (info.ChatMembers != null)
                    {
                        info.ChatMembers.ForEach(item =>
                        {
                            // A member's own name wins over the name derived from the Jid.
                            // Example: members Ann (named) and an unnamed Jid give "Ann, <name
                            // from Jid>".
                            string name = Util.SendId2Name(item.Jid);
                            if (!string.IsNullOrEmpty(item.MemberName))
                            {
                                name = item.MemberName;
                            }
                            sb.Append(name);
                            sb.Append(", ");
                        });
                        // Removes the trailing ", " left after the last member. An empty member
                        // list leaves an empty string.
                        if (sb.Length >= 2)
                        {
                            sb.Remove(sb.Length - 2, 2);
                        }
                    }
                }
                else
                {
                    // For one-to-one chats an empty subject falls back to the name derived from
                    // the chat's Jid.
                    string name = info.Subject;
                    if (string.IsNullOrEmpty(info.Subject))
                    {
                        name = Util.SendId2Name(info.Jid);
                    }
                    sb.Append(name);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same as GetSessionMembers but prefixed with "To: " and adds the Jid-derived name in
        /// brackets after each named member. Example: "To: Ann(&lt;name from Jid&gt;), &lt;name
        /// from Jid&gt;".
        /// </summary>
        string GetSessionMembersWithNumber(Chatsession info)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("To: ");
            if (info != null)
            {
                if (info.SessionType == WhatsAppSessionType.Group || info.SessionType == WhatsAppSessionType.Community)
                {
                    if (info.ChatMembers != null)
                    {
                        info.ChatMembers.ForEach(item =>
                        {
                            string name = string.Empty;
                            if (!string.IsNullOrEmpty(item.MemberName))
                            {
                                name = item.MemberName + "(" + Util.SendId2Name(item.Jid) + ")";
                            }
                            else
                            {
                                name = Util.SendId2Name(item.Jid);                               
                            }

                            if (string.IsNullOrEmpty(name))
                            {
                                // A member whose name resolves to empty is shown with the
                                // localized "no one" text, so no blank entries appear between the
                                // commas.
                                name = _view.GetRDString("whatapp_notice_noone");
                            }
                            sb.Append(name);
                            sb.Append(", ");
                        });
                        sb.Remove(sb.Length - 2, 2);
                        
                    }
                    else
                    {
                        string name = string.Empty;                       
                        name= _view.GetRDString("whatapp_notice_noone");
                        sb.Append(name);
                    }
                }
                else
                {
                    string name = info.Subject;
                    if (string.IsNullOrEmpty(info.Subject))
                    {
                        name = Util.SendId2Name(info.Jid);
                    }
                    sb.Append(name);
                }
            }
            return sb.ToString();
        }
        #endregion

        #region EventHander
       /// <summary>
       /// Restores the unfiltered list for the pane shown now when a search is cleared: 0 is
       /// sessions, 10 is attachment folders, and 11 or 1 are the selected folder's files.
       /// </summary>
       public void ClearUpSearchedDataEventHander(object sender, ClearUpSearchedDataEventArgs args)
        {
            if (currentSelectedInfoType == 0)
            {
                ((_view as WhatsAppDataView) as dynamic).ResetSearchFilter();
                if (SessionInfos.Count > 0)
                {
                    // After the filter is reset, the first session is selected again, or nothing
                    // if the list is empty.
                    SelectedSessionInfo = SessionInfos.FirstOrDefault();
                }
                else
                {
                    SelectedSessionInfo = null;
                }
            } 
            else if (10 == currentSelectedInfoType)
            {
                // Rebuilds the folder list from both roots with the same non-empty rule that
                // SearchAttachmentFolders uses.
                var camp = attachmentRoot.Children.ToList().FindAll(q => ((q.Children != null) && (q.Children.Count > 0)));
                List<AttachmentInfo> campNew = attachmentRootNew.Children.ToList().FindAll(q => ((q.Children != null) && (q.Children.Count > 0)));
                camp.AddRange(campNew);
                AttachmentFolder = new AsyncObservableCollection<AttachmentInfo>(camp);

            }
            else if (11 == currentSelectedInfoType)
            {
                if(SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                {
                    // A new collection is assigned rather than cleared, so bindings refresh
                    // through the property setter.
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                }
                else
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                }
            }
            else if (currentSelectedInfoType == 1)
            {
                if (SelectedAttachmentInfo != null && SelectedAttachmentInfo.Children != null)
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>(SelectedAttachmentInfo.Children);
                }
                else
                {
                    AttachmentFiles = new AsyncObservableCollection<AttachmentInfo>();
                }
            }
        }
        #endregion
 
        #region Pull File
        /// <summary>
        /// Pulls one file from the device into local and returns 0 on success. It returns -1 when
        /// no device is connected or the pull stops before trying, 25 when the remote file is
        /// missing, or else the last pull error code. local is passed by reference because it may
        /// be renamed.
        /// </summary>
        int GetFileFromDevice(string remote, ref string local)
        {
            //check device connect or not
            AdbService service = WhatsApp.Manager.ConnectManager.GetInstance().GetCurrentAdbService();
            if (service == null)
            {
                return -1;
            }

            int ret = -1;
            //modify file name according to folder
            local = Path.Combine(local.TSGetDirectoryName(), local.TSGetFileName());


            //rename file name if there is the same file name in the folder, just avoid the file name is too long to rename
            try
            {
                // An existing local file is not overwritten. The new file gets a countStr suffix,
                // the same counter ExportTask uses. Example: msgstore.db with countStr at 2
                // becomes msgstore_2.db.
                if(File.Exists(local) == true)
                {
                    string NameWithoutExtension = Path.GetFileNameWithoutExtension(local);
                    string extension = Path.GetExtension(local);
                    string changeTargetFileName = NameWithoutExtension + "_" + countStr.ToString() + extension;
                    local = Path.Combine(local.TSGetDirectoryName(), changeTargetFileName);
                    countStr++;
                }
            }
            catch (Exception ex)
            {
                logger.Warn("Rename file name Exception", ex);
            }
            //copy file
            try
            {
                bool bExist = false;
                // Only the bExist output is checked. A missing remote file returns 25 without any
                // pull attempt.
                AdbSdkError adbErr = service.AdbCheckFileExisted(remote, ref bExist);
                if (!bExist)
                {
                    logger.Warn("GetFileFromDevice check " + remote + " not Exist");

                    return 25;
                } 

                // Up to three attempts are made, each with a 60000 ms (one minute) timeout.
                // stopAnalysisDB ends the retries early and returns the last result.
                for (int i = 0; i < 3; i++)
                {
                    if (stopAnalysisDB)
                    {
                        break;
                    }
                    
                    //Step2:  pull file to local
                    ret = (int)service.AdbPullFileWithTimeOut(remote, local, 60000u);
                    if (ret == 0)
                    {
                        break;
                    }

                    //GA report
                    _gaKeyValues["Label6"] = ret.ToString();
                    if (errorList != null && errorList.Count > 0)
                    {
                        if (!errorList.Exists(p => p == ret.ToString()))
                        {
                            errorList.Add(ret.ToString());
                            _gAManager.SendMultiLabelGAReportAsyn("WhatsAppErrorCode", "7.GetFiles", _gaKeyValues);
                        }
                    }
                    else
                    {
                        errorList?.Add(ret.ToString());
                        _gAManager.SendMultiLabelGAReportAsyn("WhatsAppErrorCode", "7.GetFiles", _gaKeyValues);
                    }

                    // Any failed attempt marks the backup folder for cleaning, even if a later
                    // retry succeeds.
                    needCleanBackupFolder = true;
                    logger.Warn("GetFileFromDevice===>Pull " + remote + " from device to " + local + " failed, and result is " + ret);
                }
            } catch(Exception ex)
            {
                logger.Error("AdbPullFileWithTimeOut Exception getFile", ex);
            }

            return ret;
            
        }
        #endregion

        #region Utils
        /// <summary>
        /// Falls back to the key itself when no view is attached, so callers always get a non-null
        /// string for a non-null key.
        /// </summary>
        private string GetLanguageString(string key)
        {
            string str = key;
            if (_view != null)
            {
                str = _view.GetRDString(key);
            }
            return str;
        }

        /// <summary>
        /// report whatsapp database size by GA.
        /// </summary>
        private void ReportWhatsAppDataBaseSize()
        {
            // 1.判断该序列号是否存在，存在则读取是否已经上报过该序列号的whatsapp数据库，没有上报过则执行当前方法，不存在则执行当前方法。
            RecordOnceInfo recordOnceInfo = null;
            //加载已经有的 recordOnceInfo
            var lstRecordOnceFileInfos = new List<RecordOnceInfo>();
            // Loads the per-serial record of one-time reports, so the size is measured at most
            // until a record for this device is written.
            RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadRecordOnceFileInfos(ref lstRecordOnceFileInfos);

            //获取当前的设备序列号
            var deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            if (deviceBaseInfo == null)
            {
                return;
            }

            //获取当前序列号对应的对象
            foreach (var item in lstRecordOnceFileInfos)
            {
                // The first record whose serial matches the connected device is used. If none
                // matches, the size is measured and a new record is created.
                if (item.SerialNumber.Equals(deviceBaseInfo.Serial))
                {
                    recordOnceInfo = item;
                    break;
                }
            }

            try
            {
                // Runs when there is no record for the serial yet, or when the existing record's
                // database flag is still false.
                if ((recordOnceInfo != null && recordOnceInfo.WhatsAppDataBaseSizeReported == false) || recordOnceInfo == null)
                {
                    //2，查看引擎数据库文件，得到数据库文件大小，
                    List<BackupFileInfo> backLst = null;
                    BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadBackupFileInfos(ref backLst);
                    string backFile = string.Empty;
                    string dbFileInfo = string.Empty;
                    // Only the first backup entry is used. Its database folder is <backup
                    // path>\<serial>\apps\com.whatsapp\db, and msgstore.db is measured there as a
                    // size bucket.
                    if (backLst.Count == 0)
                    {
                        dbFileInfo = "0";
                    }
                    else
                    {
                        var backupFileInfo = backLst.First();
                        backFile = backupFileInfo.Path;
                        //根据规则算出相对路径，
                        backFile = Path.Combine(backFile, deviceBaseInfo.Serial, "apps", "com.whatsapp", "db");
                        //根据相对路径读出文件进行上报
                        dbFileInfo = GetFileLength(backFile, "msgstore.db");
                    }

                    //3.更改文件状态为已经上报过数据库文件大小
                    if (recordOnceInfo == null)
                    {
                        // A new record is created with the database flag already set. An existing
                        // record is written back with its fields as loaded.
                        recordOnceInfo = new RecordOnceInfo()
                        {
                            SerialNumber = deviceBaseInfo.Serial,
                            WhatsAppDataBaseSizeReported = true,
                        };
                    }
                    RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().WriteRecordOnceFileInfo(recordOnceInfo);
                }
            }
            catch (Exception ex)
            {
                logger.Error("WhatsAppDataViewModel.ReportWhatsAppDataBaseSize Exception", ex);
            }
        }

        /// <summary>
        /// 上传附件大小信息，
        /// </summary>
        private void ReportWhatsAppAttachementsSize()
        {
            // 1.判断该序列号是否存在，存在则读取是否已经上报过该序列号的whatsapp数据库，没有上报过则执行当前方法，不存在则执行当前方法。
            RecordOnceInfo recordOnceInfo = null;
            //加载已经有的 recordOnceInfo
            var lstRecordOnceFileInfos = new List<RecordOnceInfo>();
            // Same once-per-serial flow as the database report, but it measures the backup's Media
            // folder and uses the attachment flag.
            RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadRecordOnceFileInfos(ref lstRecordOnceFileInfos);

            //获取当前的设备序列号
            var deviceBaseInfo = ConnectManager.GetInstance().GetCurrentInfo();
            if (deviceBaseInfo == null)
            {
                return;
            }

            //获取当前序列号对应的对象
            foreach (var item in lstRecordOnceFileInfos)
            {
                if (item.SerialNumber.Equals(deviceBaseInfo.Serial))
                {
                    recordOnceInfo = item;
                    break;
                }
            }
            
            try
            {
                // Runs when the serial has no record, or when its attachment flag is false. The
                // size comes from <backup path>\<serial>\Media.
                if ((recordOnceInfo != null && recordOnceInfo.WhatsAppAttachementsSizeReported == false) || recordOnceInfo == null)
                {
                    //2，查看附件目录，得到附件大小，
                    List<BackupFileInfo> backLst = null;
                    BackupFileInfoSerializerServer.GetWhatsAppSerializerToJsonInstance().LoadBackupFileInfos(ref backLst);
                    string backFile = string.Empty;
                    string dbFileInfo = string.Empty;
                    if (backLst.Count == 0)
                    {
                        dbFileInfo = "0";
                    }
                    else
                    {
                        var backupFileInfo = backLst.First();
                        backFile = backupFileInfo.Path;
                        //根据规则算出相对路径，
                        backFile = Path.Combine(backFile, deviceBaseInfo.Serial, "Media");
                        //根据相对路径读出文件进行上报
                        dbFileInfo = GetDirectorytSize(backFile);
                    }

                    //3.更改文件状态为已经上报过
                    if (recordOnceInfo == null)
                    {
                        recordOnceInfo = new RecordOnceInfo()
                        {
                            SerialNumber = deviceBaseInfo.Serial,
                        };
                    }
                    // The attachment flag is set on both new and existing records before saving,
                    // so this report is skipped for the device on later runs.
                    recordOnceInfo.WhatsAppAttachementsSizeReported = true;
                    RecordOnceSerializerServer.GetWhatsAppSerializerToJsonInstance().WriteRecordOnceFileInfo(recordOnceInfo);
                }
            }
            catch (Exception ex)
            {
                logger.Error("WhatsAppDataViewModel.ReportWhatsAppAttachementsSize Exception", ex);
            }
        }

        /// <summary>
        /// Returns a size bucket for dbDirPath\fileName, or a "not Exist" message. It returns an
        /// empty string if reading the length fails.
        /// </summary>
        private string GetFileLength(string dbDirPath, string fileName)
        {
            string fileInfo = string.Empty;
            string dir = Path.Combine(dbDirPath, fileName);
            if (Directory.Exists(dbDirPath) && File.Exists(dir))
            {
                try
                {
                    FileInfo info = new FileInfo(dir);
                    // The length is bucketed by MeasurementRangeM. Example: a 300 MB file
                    // (314572800 bytes) gives "400M".
                    fileInfo = MeasurementRangeM(info.Length);
                }
                catch (Exception ex1)
                {
                    logger.Error("GetFileLength.Exception1", ex1);   
                }
            }
            else
            {
                fileInfo = string.Format("The {0} is not Exist.", dir);
            }
            return fileInfo;
        }

        /// <summary>
        /// Returns a size bucket for the total bytes under the folder, a "not Exist" message, or an
        /// empty string when DiskHelper throws.
        /// </summary>
        private string GetDirectorytSize(string attachmentDirPath)
        {
            string fileInfo = string.Empty;
            if (Directory.Exists(attachmentDirPath))
            {
                try
                {
                    var sizeOfBytes = DiskHelper.GetFolderSize(attachmentDirPath);
                    fileInfo = MeasurementRangeG(sizeOfBytes);
                }
                catch (Exception ex1)
                {
                    logger.Info("GetDirectorytSize.Exception1===>" + ex1.Message);
                }
            }
            else
            {
                fileInfo = string.Format("The {0} is not Exist.", attachmentDirPath);
            }
            return fileInfo;
        }

        /// <summary>
        /// Buckets a byte count in 200 MiB steps (209715200 bytes each) up to 1000 MiB, and returns
        /// "1G" above that. Zero or negative lengths return an empty string.
        /// </summary>
        private string MeasurementRangeM(long FileLength)
        {
            string RetFileMrange = string.Empty;
            if (FileLength > 0 && (FileLength <= 209715200))
            {
                RetFileMrange = "200M";
            }
            else if ((FileLength > 209715200) && (FileLength <= 419430400))
            {
                RetFileMrange = "400M";
            }
            else if ((FileLength > 419430400) && (FileLength <= 629145600))
            {
                RetFileMrange = "600M";
            }
            else if ((FileLength > 629145600) && (FileLength <= 838860800))
            {
                RetFileMrange = "800M";
            }
            else if ((FileLength > 838860800) && (FileLength <= 1048576000))
            {
                RetFileMrange = "1000M";
            }
            else if (FileLength > 1048576000)
            {
                RetFileMrange = "1G";
            }

            return RetFileMrange;
        }

        /// <summary>
        /// Buckets a byte count into gigabyte labels. Up to 1 GiB (1073741824 bytes) gives "1G",
        /// and larger sizes use whole gibibytes.
        /// </summary>
        private string MeasurementRangeG(long FileLength)
        {
            string RetFileMrange = string.Empty;
            if (FileLength > 0 && FileLength <= 1073741824)
            {
                RetFileMrange = "1G";
            }
            else if (1073741824 < FileLength)
            {
                // The integer division truncates. Example: 6.5 GiB gives 6, which falls in 5–20
                // and returns "20G". Sizes of 96 GiB or more match no branch and return an empty
                // string.
                var temVal = FileLength / 1073741824;
                if (temVal <= 5)
                {
                    RetFileMrange = "5G";
                }
                else if (5 < temVal && temVal <= 20)
                {
                    RetFileMrange = "20G";
                }
                else if (20 < temVal && temVal <= 25)
                {
                    RetFileMrange = "25G";
                }
                else if (25 < temVal && temVal <= 40)
                {
                    RetFileMrange = "40G";
                }
                else if (40 < temVal && temVal <= 65)
                {
                    RetFileMrange = "65G";
                }
                else if (65 < temVal && temVal <= 80)
                {
                    RetFileMrange = "80G";
                }
                else if (80 < temVal && temVal <= 95)
                {
                    RetFileMrange = "95G";
                }
            }
            return RetFileMrange;
        }
        #endregion

        #region Events Handler

        /// <summary>
        /// Only logs the names of the files reported as decrypted.
        /// </summary>
        private void DecryptCompleteEventHandlerCall(object sender, List<string> decryptLstFileName)
        {
            foreach (string file in decryptLstFileName)
            {
                logger.Info("DecryptCompleteEventHandlerCall===>" + file);
            }
        }

        /// <summary>
        /// Logs the decryption error and sends it as a "DecryptBackupError" event.
        /// </summary>
        private void DecryptFailedEventHandlerCall(object sender, int iErrorCode)
        {
            logger.Info("DecryptFailedEventHandlerCall iErrorCode===>" + iErrorCode.ToString());

            // Example: error code 5 is sent as the value "ErrorCode5".
            string val = "ErrorCode" + iErrorCode;
            _gAManager.AsynSendGAReport("FunctionUse", "DecryptBackupError", val);
        }

        /// <summary>
        /// Only logs the source database path. The destination path is not used.
        /// </summary>
        private void TSSqliteCompleteEventHandlerCall(object sender, string source_db_path, string dest_db_path)
        {
            logger.Info("TSSqliteCompleteEventHandlerCall===>" + source_db_path);
        }
        #endregion
    }


    
}
