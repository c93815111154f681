/*
 * Finishes a chat-data scan and builds the contact results that the results view shows.
 * ScanCompleteStatu stops the progress timer and reports whether the scan finished or was stopped.
 * On the UI thread it shows the finish, unsupported-device or upgrade prompt, then totals the
 * per-category counts and switches to the first message account. GetContactsFile reads one
 * friend_list.json per scanned path and sorts each friend into deleted and existing lists, both
 * per account and across all accounts. For each friend it caches a description picture through
 * DownLoadPicUrl and a profile QR image through GetQRCode, and both use IsPathInsideFolder to
 * refuse names that would leave their folder.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.Message2;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using TS.UI.Controls;
using TS.UI.Presentations;
using WeChatDataRecover.Dialogs;
using WeChatDataRecover.Enum;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;
using WhatsApp.Manager;
using WhatsappAuthKey;
using Window = System.Windows.Window;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region Method
        /// <summary>
        /// Runs when a scan ends, whether it finished or was stopped. The success branch needs
        /// three things: the user did not press stop, the device did not disconnect, and a current
        /// device still exists. The combo-box state, totals, logging, home-enable message and
        /// account switch after it run in both cases.
        /// </summary>
        private void ScanCompleteStatu()
        {
            // The progress timer is turned off first, so its handler does not keep updating
            // progress while the results are being finalized.
            if (scanProgressTimer.Enabled)
            {
                scanProgressTimer.Enabled = false;
                scanProgressTimer.Stop();
            }
            // Blocks the calling thread for one second before the outcome is judged from the stop
            // and disconnect flags.
            Thread.Sleep(1000);
            if (!isClickStop && !isDisconnedDevice && _deviceManager.CurrentDevice != null)
            {
                _gAManager.AsynSendGAReport("WeChatRecovery", "FinishWC", "SuccessWC");
                // isScanComplete is set only on the success path; a stopped or disconnected scan
                // leaves it unchanged.
                isScanComplete = true;
                StatisticsChatGA();
                // BeginInvoke queues the prompts on the UI thread, so the rest of this method runs
                // without waiting for the user to close a dialog.
                Execute.UIThreadBeginInvoke(() =>
                {
                    // When isOlnyExitR_F is set, only the unsupported-device notice is shown, with
                    // no finish message and no upgrade prompt.
                    if (DispatcherHelper.isOlnyExitR_F)
                    {
                        UnSuportDevDialog();
                    }
                    else
                    {
                        string errorinfor;//判断是否激活了账户

                        // The finish box is shown only when CanUseFeatureAccountCenterV3 returns
                        // true. Answering OK or Yes then goes on to OpenInstallWXFailDialog, which
                        // may ask to reinstall the original app.
                        if (UltData_Android.Helper.ComRegisterHelper.CanUseFeatureAccountCenterV3(out errorinfor))
                        {
                            TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_data_scan_finished"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Information, System.Windows.Application.Current.MainWindow);
                            if (result == TS.UI.Controls.MessageBoxResult.OK || result == TS.UI.Controls.MessageBoxResult.Yes)
                            {
                                OpenInstallWXFailDialog();
                            }
                        }
                        else
                        {
                            // Otherwise it records the current module name, sends the buy link
                            // with the scan-end source, and broadcasts RegisterLimitMessage so the
                            // registration-limit view can react.
                            DeleteDataRecover.Helper.GetCurrentModelHelper.currentModelName = "WeChatModel";
                            UltData_Android.Helper.LinkHelper.SendShowBuy("Upgrade", "Upgrade_ScanEnd");
                            Messenger.Default.Send<bool>(true, "RegisterLimitMessage");
                        }
                    }

                });
            }
            else
            {
                _gAManager.AsynSendGAReport("WeChatRecovery", "FinishWC", "StoppedWC");
            }
            // The account combo box is enabled only when more than one account was found; zero or
            // one account leaves it disabled.
            if (AccountList.Count > 1)
            {
                IsEnableCombox = true;
            }
            else
            {
                IsEnableCombox = false;
            }
            IsScaningComplete = true;
            // The overall total is the sum of the six category counters. For example, 10 contacts,
            // 200 messages, 5 photos, 0 audio, 1 video and 0 documents give 216.
            AllDataCountTotal = ContactsCountTotal + MessageCountTotal + PictureCountTotal + AudioCountTotal + VideoCountTotal + DocumentCountTotal;
            // Runs only when the first tab is selected and FirstSelectedTbType is 1 or less.
            // Assigning 2 and then 0 leaves the value at 0, but any setter logic that runs only on
            // a changed value still gets triggered.
            if (CurrentTbSelectedInfoType == 0)
            {
                if (!(this.FirstSelectedTbType > 1)) { 
                CurrentTbSelectedInfoType = 2;
                CurrentTbSelectedInfoType = 0;
            }
            }
            // InvalidateRequerySuggested makes WPF ask every command's CanExecute again, so
            // buttons reflect the finished scan; the counts are logged in the same UI-thread call.
            Execute.OnUIThread(() =>
            {
                CommandManager.InvalidateRequerySuggested();
                logger.Info("WeChat ContactsInfoFiles count ===>" + ContactsInfoFiles.Count.ToString());
                logger.Info("WeChat PictureInfoFiles count ===>" + PictureInfoFiles.Count.ToString());
                logger.Info("WeChat VideoInfoFiles count ===>" + VideoInfoFiles.Count.ToString());
                logger.Info("WeChat DocumentInfoFiles count ===>" + DocumentInfoFiles.Count.ToString());
                logger.Info("WeChat AudioInfoFiles count ===>" + AudioInfoFiles.Count.ToString());
                logger.Info("WeChat MessageInfoFiles count ===>" + MessageInfoFiles.Count.ToString());
            });
            // The home screen is re-enabled on both the finished and the stopped path.
            Messenger.Default.Send<bool>(true, CommonMessageType.HomeEnableMessage);
            StatisticsChatGA();
            // On a worker thread, runs the account-change command for the first message list's
            // account, so the view opens on that account. Nothing happens when MessageListFiles is
            // empty or the command is null.
            Task.Run(() =>
            {
                if (MessageListFiles.FirstOrDefault() != null)
                {
                    ComboxChangeAccountCommand?.Execute(MessageListFiles.FirstOrDefault().AccountInfoStr);
                }
            });
        }

        /// <summary>
        /// Shows the reinstall dialog only when the reinstall flag is still false and the chosen
        /// scan approach is Downgrade. The flag is set to true before the dialog is queued, so a
        /// later call does not show it again.
        /// </summary>
        private void OpenInstallWXFailDialog()
        {
            logger.Info(string.Format("WeChatShowViewModel.OpenInstallWXFailDialog===>RestallWhatsAppSucceed ={0}", BackupManager.RestallWhatsAppSucceed));

            if (!BackupManager.RestallWhatsAppSucceed && SavePathHelper.wechatProgrammeType == WeChatDataRecover.Enum.Enum.WechatProgrammeType.Downgrade)
            {
                BackupManager.RestallWhatsAppSucceed = true;
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
               {
                   // The dialog is created on the UI thread, owned by the main window and centred
                   // on it. The field is cleared once the modal ShowDialog returns.
                   _reInstallOriginalWeChatDialog = new WeChatDataRecover.Dialogs.ReInstallOriginalWeChatDialog();
                   var owner = System.Windows.Application.Current.MainWindow;
                   _reInstallOriginalWeChatDialog.Owner = owner;
                   _reInstallOriginalWeChatDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                   AppService.Component.WindowManager.ShowDialog(_reInstallOriginalWeChatDialog);
                   _reInstallOriginalWeChatDialog = null;
               }));
            }
        }

        /// <summary>
        /// Shows a single-button information box, owned by the main window, saying the device is
        /// not supported.
        /// </summary>
        private void UnSuportDevDialog()
        {
            TS.UI.Controls.MessageBoxResult result = UltData_Android.Themes.Controls.OkMessageDialogCustom.ShowMessage(_view.GetRDString("wechat_start_no_support"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Information, System.Windows.Application.Current.MainWindow);
        }

        /// <summary>
        /// Sends six scan-result counts under the ScanResultWC category. Contacts and messages are
        /// counted from the All*Classification lists, which span every account; photos, videos,
        /// audio and documents come from the *InfoFiles collections.
        /// </summary>
        private void StatisticsChatGA()
        {
            _gAManager.AsynSendGAReport("ScanResultWC", "ContactSRWC", AllContactsClassification.AllDataFileInfos.Count.ToString());
            _gAManager.AsynSendGAReport("ScanResultWC", "MessagesSRWC", AllMessageClassification.AllDataFileInfos.Count.ToString());
            _gAManager.AsynSendGAReport("ScanResultWC", "PhotosSRWC", PictureInfoFiles.Count.ToString());
            _gAManager.AsynSendGAReport("ScanResultWC", "VideosSRWC", VideoInfoFiles.Count.ToString());
            _gAManager.AsynSendGAReport("ScanResultWC", "AudioSRWC", AudioInfoFiles.Count.ToString());
            _gAManager.AsynSendGAReport("ScanResultWC", "DocumentsSRWC", DocumentInfoFiles.Count.ToString());
        }

        /// <summary>
        /// Builds the one-line preview of a conversation's last message from its MessageContentType
        /// code. An isGroup value of "1" marks a group chat. A code not listed here leaves the text
        /// empty.
        /// </summary>
        private string GetLastTextInfo(SelecteMessageDetail detailInfo, string isGroup)
        {
            string str = string.Empty;
            if (detailInfo.MessageContentType == "0")
            {
                // Plain text has its line feeds, tabs and carriage returns removed, so the preview
                // stays on one line.
                str = detailInfo.MessageContentText.Replace("\n", "").Replace("\t", "").Replace("\r", "");
            }
            else if (detailInfo.MessageContentType == "1")//图片
            {
                str = _view.GetRDString("wechat_data_last_photo");
            }
            else if (detailInfo.MessageContentType == "2")//语音
            {
                str = _view.GetRDString("wechat_data_last_voice");
            }
            else if (detailInfo.MessageContentType == "3")
            {
                str = _view.GetRDString("wechat_data_last_video");
            }
            else if (detailInfo.MessageContentType == "4")
            {
                str = _view.GetRDString("wechat_data_last_file");
            }
            else if (detailInfo.MessageContentType == "7")
            {
                str = _view.GetRDString("wechat_data_last_location");
            }
            else if (detailInfo.MessageContentType == "8")
            {
                // For shares, a message sent by the user names only the contact. An incoming one
                // also names the sender: MessageSendNameOne in a one-to-one chat and
                // MessageSendName in a group.
                if (detailInfo.MessageIsFromMeBol)
                {
                    str = string.Format(_view.GetRDString("wechat_data_last_you_shard"), detailInfo.MessageContactsName);
                }
                else
                {
                    if (isGroup != "1")
                    {
                        str = string.Format(_view.GetRDString("wechat_data_last_shard_to_you"), detailInfo.MessageSendNameOne, detailInfo.MessageContactsName);
                    }
                    else
                    {
                        str = string.Format(_view.GetRDString("wechat_data_last_shard_to_you"), detailInfo.MessageSendName, detailInfo.MessageContactsName);
                    }
                }
            }
            else if (detailInfo.MessageContentType == "9")
            {
                str = _view.GetRDString("wechat_data_last_voice_call");
            }
            else if (detailInfo.MessageContentType == "10")
            {
                str = _view.GetRDString("wechat_data_last_video_call");
            }
            else if (detailInfo.MessageContentType == "11")
            {
                str = _view.GetRDString("wechat_data_last_red_pag");
            }
            else if (detailInfo.MessageContentType == "12")
            {
                str = _view.GetRDString("wechat_data_last_transfer");
            }
            else if (detailInfo.MessageContentType == "13")
            {
                // Code 13 returns the message text unchanged and, like codes 8 and 17, gets no
                // sender prefix below.
                str = detailInfo.MessageContentText;
            }
            else if (detailInfo.MessageContentType == "17")
            {
                str = _view.GetRDString("wechat_data_last_emojo");
            }
            else if (detailInfo.MessageContentType == "30")
            {
                str = _view.GetRDString("wechat_data_last_link");
            }
            else if (detailInfo.MessageContentType == "33")
            {
                str = _view.GetRDString("scan_chat_recode_two");
            }
            else if (detailInfo.MessageContentType == "34")
            {
                str = _view.GetRDString("wechat_data_last_mini_program");
            }
            else
            {

            }
            // In group chats, messages from others are prefixed with the sender's name. For
            // example, sender "Ann" with code 1 gives "Ann:" followed by the photo string. An
            // unlisted code still gets the prefix, giving just "Ann:".
            if (isGroup == "1")
            {
                if ((detailInfo.MessageContentType != "8" && detailInfo.MessageContentType != "13" && detailInfo.MessageContentType != "17"))
                {
                    if (!detailInfo.MessageIsFromMeBol)
                    {
                        str = detailInfo.MessageSendName + ":" + str;
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Builds one ContactsInfoFilesList for each scanned path and adds it to ContactsListFiles,
        /// even when the json is missing or cannot be read, in which case it is empty. Every path
        /// feeds AllContactsClassification, but only the first path (i == 0) feeds
        /// ContactsClassification, ContactsInfoFiles and the count totals. isContactFinish is set
        /// even when cancellation ends the loop early.
        /// </summary>
        private void GetContactsFile(List<SaveDevicePathInfo> listCurrentData, CancellationToken cancellationToken)
        {
            for (int i = 0; i < listCurrentData.Count; i++)
            {
                // A cancel seen here leaves the loop before this path's list is built or added.
                if (cancellationToken.IsCancellationRequested) 
                {
                    break;
                }
                ContactsInfoFilesList contactsInfoFiles = new ContactsInfoFilesList();
                string jsonPath = Path.Combine(listCurrentData[i].WeChatJson, "friend_list.json");
                if (File.Exists(jsonPath))
                {
                    // FileShare.ReadWrite lets the file be opened even while another process still
                    // has it open for writing.
                    using (FileStream jsonFs = new FileStream(jsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader jsonReader = new StreamReader(jsonFs))
                        {
                            // Any read or cast error is logged. Friends added before the error
                            // stay in the lists, and the partial list is still added below.
                            try
                            {
                                JsonSerializer jsonSerializer = new JsonSerializer();
                                JsonReader jsonTextReader = new JsonTextReader(jsonReader);
                                JObject jsonObj = jsonSerializer.Deserialize<JObject>(jsonTextReader);
                                if (jsonObj != null)
                                {
                                    // user_wechat_id becomes the account key, which the account
                                    // combo box and commands use to tell accounts apart.
                                    string weChatId = (string)jsonObj["user_wechat_id"];
                                    contactsInfoFiles.AccountInfoStr = weChatId;
                                    contactsInfoFiles.AccountInfoTitle = "Contacts";
                                    JToken friendArray = jsonObj["FriendList"];
                                    if (friendArray != null)
                                    {
                                        foreach (var item in friendArray)
                                        {
                                            JObject friend = (JObject)item;
                                            if (cancellationToken.IsCancellationRequested) 
                                            {
                                                break;
                                            }
                                            // When IsCanClickStop is false, the friend loop also
                                            // ends, just as it does on cancellation.
                                            if (IsCanClickStop == false) 
                                            {
                                                break;
                                            }
                                            WeChatFileInfo weChatFileInfo = new WeChatFileInfo();
                                            weChatFileInfo.TitleParent = "Contacts";
                                            // Only a tag of exactly "deleted" marks a friend as
                                            // deleted. IsDeleteData and IsDeleteStr are always set
                                            // together, to true/"a" or false/"b".
                                            if (!string.IsNullOrEmpty((string)friend["tag"]) && (string)friend["tag"] == "deleted")
                                            {
                                                weChatFileInfo.IsDeleteData = true;
                                                weChatFileInfo.IsDeleteStr = "a";
                                            }
                                            else
                                            {
                                                weChatFileInfo.IsDeleteData = false;
                                                weChatFileInfo.IsDeleteStr = "b";
                                            }
                                            // The head image path is used only if that file exists
                                            // on this machine. Otherwise the contact gets the
                                            // packaged default contact image.
                                            if (File.Exists((string)friend["head_img_path"]))
                                            {
                                                weChatFileInfo.ContactsHeadPic = (string)friend["head_img_path"];
                                            }
                                            else
                                            {
                                                weChatFileInfo.ContactsHeadPic = "/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/Normal_contact.png";
                                            }
                                            weChatFileInfo.ContactsName = (string)friend["display_name"];
                                            weChatFileInfo.ContactsNoteName = (string)friend["alias_name"];
                                            weChatFileInfo.ContactsNickName = (string)friend["name"];
                                            weChatFileInfo.ContactsWeiXin = (string)friend["wechat_id"];
                                            weChatFileInfo.ContactsWeiXinID = (string)friend["wxid"];
                                            weChatFileInfo.ContactsRegion = (string)friend["region"];
                                            weChatFileInfo.ContactsDescribe = (string)friend["desc"];
                                            // The phone and label lists are created only when the
                                            // first element is added, so a missing or empty array
                                            // leaves them null.
                                            JArray phonesArray = (JArray)friend["tels"];
                                            if (phonesArray != null)
                                            {
                                                for (int p = 0; p < phonesArray.Count; p++)
                                                {
                                                    if (weChatFileInfo.ContactsPhones == null)
                                                    {
                                                        weChatFileInfo.ContactsPhones = new List<string>();
                                                    }
                                                    weChatFileInfo.ContactsPhones.Add(phonesArray[p].ToString());
                                                }
                                            }
                                            JArray labelArray = (JArray)friend["labels"];
                                            if (labelArray != null)
                                            {
                                                for (int l = 0; l < labelArray.Count; l++)
                                                {
                                                    if (weChatFileInfo.ContactsLabels == null)
                                                    {
                                                        weChatFileInfo.ContactsLabels = new List<string>();
                                                    }
                                                    weChatFileInfo.ContactsLabels.Add(labelArray[l].ToString());
                                                }
                                            }
                                            // Both images are cached under tempInfoPath and named
                                            // by wxid. Fetching them can take a network download
                                            // or image rendering for every friend, so cancellation
                                            // is checked again right after.
                                            weChatFileInfo.ContactsDescribePicPath = DownLoadPicUrl((string)friend["desc_pic_url"], tempInfoPath, (string)friend["wxid"]);
                                            weChatFileInfo.ContactsQRcodePath = GetQRCode((string)friend["wxid"], tempInfoPath, weChatFileInfo.IsDeleteData);
                                            if (cancellationToken.IsCancellationRequested) 
                                            {
                                                break;
                                            }
                                            // Each friend goes into exactly one of the deleted or
                                            // existing lists plus the all list, both for this
                                            // account and in the cross-account
                                            // AllContactsClassification. Their counters rise with
                                            // the lists.
                                            if (weChatFileInfo.IsDeleteData)
                                            {
                                                contactsInfoFiles.ContactsClassList.DeletedDataFileInfos.Add(weChatFileInfo);
                                                contactsInfoFiles.ContactsClassList.DeletedDataFileCount++;
                                                AllContactsClassification.DeletedDataFileInfos.Add(weChatFileInfo);
                                            }
                                            else
                                            {
                                                contactsInfoFiles.ContactsClassList.ExistDataFileInfos.Add(weChatFileInfo);
                                                contactsInfoFiles.ContactsClassList.ExistDataFileCount++;
                                                AllContactsClassification.ExistDataFileInfos.Add(weChatFileInfo);
                                            }
                                            contactsInfoFiles.ContactsClassList.AllDataFileInfos.Add(weChatFileInfo);
                                            contactsInfoFiles.ContactsClassList.AllDataFileCount++;
                                            AllContactsClassification.AllDataFileInfos.Add(weChatFileInfo);
                                            // Only the first path's friends reach the displayed
                                            // lists and counters. For example, with two accounts
                                            // of 30 and 20 friends, ContactsCountTotal becomes 30,
                                            // while AllContactsClassification holds 50.
                                            if (i < 1)
                                            {
                                                if (weChatFileInfo.IsDeleteData)
                                                {
                                                    ContactsClassification.DeletedDataFileInfos.Add(weChatFileInfo);
                                                    ContactsClassification.DeletedDataFileCount++;
                                                }
                                                else
                                                {
                                                    ContactsClassification.ExistDataFileInfos.Add(weChatFileInfo);
                                                    ContactsClassification.ExistDataFileCount++;
                                                }
                                                ContactsInfoFiles.Add(weChatFileInfo);
                                                ContactsClassification.AllDataFileInfos.Add(weChatFileInfo);
                                                ContactsClassification.AllDataFileCount++;
                                                ContactsCountTotal++;
                                                ContactsSearchCountTotal++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    logger.Info("contactsInfo thumb json is null!!!!!");
                                }
                                jsonTextReader.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.Error("contactsInfo===>" + ex.ToString());
                            }
                        }
                    }
                }
                // The list is added even when the file was missing or unreadable, so
                // ContactsListFiles has one entry for each path processed.
                ContactsListFiles.Add(contactsInfoFiles);
            }
            isContactFinish = true;
        }

        /// <summary>
        /// Returns a local path for a contact's description picture, stored as
        /// Head/&lt;picName&gt;.jpg under picPath. An existing file is returned without downloading
        /// again, and an empty URL returns an empty string. A failed download is logged, but the
        /// target path is still returned, so a caller can get a path with no file behind it.
        /// </summary>
        private string DownLoadPicUrl(string picUrl, string picPath, string picName)
        {
            string path = Path.Combine(picPath, "Head");
            // The Head folder is created before the name check, so it exists even when the name is
            // rejected.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string downloadPath = Path.Combine(path, picName + ".jpg");
            // Rejects names that resolve outside Head. For example, a picName of "../x" gives
            // Head/../x.jpg, which resolves to picPath/x.jpg, so the method returns an empty
            // string.
            if (!IsPathInsideFolder(path, downloadPath))
            {
                logger.Error("DownLoadPicUrl invalid file name===>" + picName);
                return string.Empty;
            }
            if (File.Exists(downloadPath))
            {
                return downloadPath;
            }
            else
            {
                if (!string.IsNullOrEmpty(picUrl))
                {
                    try
                    {
                        using (WebClient webClient = new WebClient())
                        {
                            webClient.DownloadFile(picUrl, downloadPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("DownloadFile Exception===>" + ex.ToString());
                    }
                }
                else
                {
                    downloadPath = string.Empty;
                }
                return downloadPath;
            }
        }

        /// <summary>
        /// Returns a QR image of the contact's profile link, stored as QR/&lt;wxid&gt;.jpg under
        /// picPath. An existing file is returned as it is, so the colour chosen on the first render
        /// stays even if the deleted flag differs later. Names that resolve outside QR give an
        /// empty string.
        /// </summary>
        private string GetQRCode(string wxid, string picPath, bool isDelete)
        {
            string path = Path.Combine(picPath, "QR");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string downloadPath = Path.Combine(path, wxid + ".jpg");
            if (!IsPathInsideFolder(path, downloadPath))
            {
                logger.Error("GetQRCode invalid file name===>" + wxid);
                return string.Empty;
            }
            if (File.Exists(downloadPath))
            {
                return downloadPath;
            }
            else
            {
                // The encoded text is the profile URI with the wxid appended, built at
                // error-correction level Q, which can recover about a quarter of damaged
                // codewords.
                string qrCode = "weixin://contacts/profile/" + wxid;
                Color color = Color.Black;
                // Deleted contacts are drawn in red and others in black, both on white, so the two
                // are told apart by colour.
                if (isDelete)
                {
                    color = Color.Red;
                }
                QRCodeGenerator qRCodeGenerator = new QRCodeGenerator();
                QRCodeData qrCodeData = qRCodeGenerator.CreateQrCode(qrCode, QRCodeGenerator.ECCLevel.Q);
                QRCode qrCode1 = new QRCode(qrCodeData);
                // Draws 6 pixels per module. With a null icon, the 15 (icon size) and 6 (icon
                // border) arguments draw nothing, and false leaves out the quiet-zone border.
                Bitmap bitmap = qrCode1.GetGraphic(6, color, Color.White, null, 15, 6, false);
                bitmap.Save(downloadPath);
                bitmap.Dispose();
                return downloadPath;
            }
        }

        /// <summary>
        /// Checks whether filePath resolves inside folder. Both are made absolute, and one
        /// separator is put back after any trailing separators are trimmed from the folder, so a
        /// sibling such as Head2 does not pass as Head. For example, C:\t\Head becomes C:\t\Head\.
        /// Then C:\t\Head\a.jpg passes, and C:\t\Head2\a.jpg fails.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string filePath)
        {
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);
            // The comparison is ordinal and ignores case, so the check matches paths that differ
            // only in letter case.
            return fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
