/*
 * Turns the results of a device scan into view-model state for a chat-data recovery screen. The
 * two GetContactsFile methods read contact JSON exported per account. Each contact becomes a
 * WeChatFileInfo, with a downloaded description picture and a generated QR image. Every contact is
 * filed into the per-account list and the all-accounts classification, and only the first
 * account's contacts go into the lists on screen. ScanCompleteStatu closes the scan: it stops the
 * progress timer, sends usage reports, derives totals and broadcasts ScanFinished. GetLastTextInfo
 * builds a one-line preview for a message.
 */
using AndroidProc;
using AppService;
using AppService.Core;
using AppService.Message2;
using AppService.Messenger;
using Commons;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using UltData_Android.Themes.Controls;
using WeChatDataRecover.GAManagerSpace;
using WeChatDataRecover.Models;
using WeChatDataRecover.ViewContent;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
	{
		/// <summary>
		/// Runs once the scan has ended, whether it finished or was stopped. It reports success
		/// only when the user did not press stop, the device did not disconnect and a device is
		/// still current; every other case is reported as stopped.
		/// </summary>
		private void ScanCompleteStatu()
		{
			// The timer is turned off first so no further progress ticks run while the final
			// totals are derived below.
			if (scanProgressTimer.Enabled)
			{
				scanProgressTimer.Enabled = false;
				scanProgressTimer.Stop();
			}
			Thread.Sleep(1000);
			if (!isClickStop && !isDisconnedDevice && !(_deviceManager.CurrentDevice == null))
			{
				_gAManager.AsynSendGAReport("WeChatRecovery", "FinishWC", "SuccessWC");
				StatisticsChatGA();
				// BeginInvoke queues the dialog on the UI thread without blocking, so the steps
				// after it still run while the message box is open.
				Execute.UIThreadBeginInvoke(delegate
				{
					OkMessageDialogCustom.ShowMessage(_view.GetRDString("scan_finish_window_tips"), "", _view.GetRDString("btn_ok"), MessageBoxImage.Asterisk, Application.Current.MainWindow);
				});
			}
			else
			{
				_gAManager.AsynSendGAReport("WeChatRecovery", "FinishWC", "StoppedWC");
			}
			// The account selector is enabled only when there is a choice: with one or zero
			// accounts it stays disabled.
			if (AccountList.Count > 1)
			{
				IsEnableCombox = true;
			}
			else
			{
				IsEnableCombox = false;
			}
			IsScaningComplete = true;
			// The grand total is the sum of the six per-type counters, e.g. 10 contacts plus 200
			// messages plus 0 of each media type gives 210.
			AllDataCountTotal = ContactsCountTotal + MessageCountTotal + PictureCountTotal + AudioCountTotal + VideoCountTotal + DocumentCountTotal;
			// The property passes through 2 and lands back on 0, so its final value is unchanged;
			// the step only matters for whatever the property setter does on each assignment.
			if (CurrentTbSelectedInfoType == 0 && FirstSelectedTbType <= 1)
			{
				CurrentTbSelectedInfoType = 2;
				CurrentTbSelectedInfoType = 0;
			}
			// Logging the collection sizes on the UI thread reads them on the same thread that
			// binds them.
			Execute.OnUIThread(delegate
			{
				CommandManager.InvalidateRequerySuggested();
                logger.Info("WeChat ContactsInfoFiles count ===>" + ContactsInfoFiles.Count.ToString());
				logger.Info("WeChat PictureInfoFiles count ===>" + PictureInfoFiles.Count.ToString());
				logger.Info("WeChat VideoInfoFiles count ===>" + VideoInfoFiles.Count.ToString());
				logger.Info("WeChat DocumentInfoFiles count ===>" + DocumentInfoFiles.Count.ToString());
				logger.Info("WeChat AudioInfoFiles count ===>" + AudioInfoFiles.Count.ToString());
				logger.Info("WeChat MessageInfoFiles count ===>" + MessageInfoFiles.Count.ToString());
			});
			// Listeners registered for CommonMessageType.ScanFinished receive true here, after all
			// state above has been set.
			Messenger.Default.Send(true, CommonMessageType.ScanFinished);
			StatisticsChatGA();
		}

		/// <summary>
		/// Sends one report per data type. Contacts and messages are counted from the all-accounts
		/// classifications, while photos, videos, audio and documents are counted from the current
		/// InfoFiles lists.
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
		/// Maps a message's content-type code to preview text. Plain text is used as is, without
		/// line breaks; most other codes become a localized label. A code that matches no branch
		/// gives an empty string. When isGroup is "1", the sender's name is put in front.
		/// </summary>
		private string GetLastTextInfo(SelecteMessageDetail detailInfo, string isGroup)
		{
			string result = string.Empty;
			if (detailInfo.MessageContentType == "0")
			{
				// Removing \n, \t and \r keeps the preview on one line, e.g. "see\nyou" becomes
				// "seeyou".
				result = detailInfo.MessageContentText.Replace("\n", "").Replace("\t", "").Replace("\r", "");
			}
			else if (detailInfo.MessageContentType == "1")
			{
				result = _view.GetRDString("wechat_data_last_photo");
			}
			else if (detailInfo.MessageContentType == "2")
			{
				result = _view.GetRDString("wechat_data_last_voice");
			}
			else if (detailInfo.MessageContentType == "3")
			{
				result = _view.GetRDString("wechat_data_last_video");
			}
			else if (detailInfo.MessageContentType == "4")
			{
				result = _view.GetRDString("wechat_data_last_file");
			}
			else if (detailInfo.MessageContentType == "7")
			{
				result = _view.GetRDString("wechat_data_last_location");
			}
			else if (detailInfo.MessageContentType == "8")
			{
				// For code "8" the wording depends on direction: an outgoing share names only the
				// contact, and an incoming one adds the sender. The sender comes from
				// MessageSendNameOne outside groups and from MessageSendName inside groups.
				if (detailInfo.MessageIsFromMeBol)
				{
					result = string.Format(_view.GetRDString("wechat_data_last_you_shard"), detailInfo.MessageContactsName);
				}
				else if (isGroup != "1")
				{
					result = string.Format(_view.GetRDString("wechat_data_last_shard_to_you"), detailInfo.MessageSendNameOne, detailInfo.MessageContactsName);
				}
				else
				{
					result = string.Format(_view.GetRDString("wechat_data_last_shard_to_you"), detailInfo.MessageSendName, detailInfo.MessageContactsName);
				}
			}
			else if (detailInfo.MessageContentType == "9")
			{
				result = _view.GetRDString("wechat_data_last_voice_call");
			}
			else if (detailInfo.MessageContentType == "10")
			{
				result = _view.GetRDString("wechat_data_last_video_call");
			}
			else if (detailInfo.MessageContentType == "11")
			{
				result = _view.GetRDString("wechat_data_last_red_pag");
			}
			else if (detailInfo.MessageContentType == "12")
			{
				result = _view.GetRDString("wechat_data_last_transfer");
			}
			else if (detailInfo.MessageContentType == "13")
			{
				// Code "13" shows the raw content text without the newline stripping done for code
				// "0".
				result = detailInfo.MessageContentText;
			}
			else if (detailInfo.MessageContentType == "17")
			{
				result = _view.GetRDString("wechat_data_last_emojo");
			}
			else if (detailInfo.MessageContentType == "30")
			{
				result = _view.GetRDString("wechat_data_last_link");
			}
			else if (detailInfo.MessageContentType == "33")
			{
				result = _view.GetRDString("scan_chat_recode_two");
			}
			else if (detailInfo.MessageContentType == "34")
			{
				result = _view.GetRDString("wechat_data_last_mini_program");
			}
			// Codes "8", "13" and "17" and the user's own messages are left unprefixed. Example:
			// isGroup "1", code "1", from someone else, gives MessageSendName + ":" + the photo
			// label. An unknown code in a group still gives MessageSendName + ":" followed by
			// nothing.
			if (isGroup == "1" && detailInfo.MessageContentType != "8" && detailInfo.MessageContentType != "13" && detailInfo.MessageContentType != "17" && !detailInfo.MessageIsFromMeBol)
			{
				result = detailInfo.MessageSendName + ":" + result;
			}
			return result;
		}

		/// <summary>
		/// Loads the contacts of one account from the JSON file at jsonPath. weiID is stored as the
		/// account key, not any id read from the file. The count argument acts like the loop index
		/// of the list overload: only when count is below 1 do the contacts also go into the
		/// on-screen lists and counters.
		/// </summary>
		private void GetContactsFile(string jsonPath, int count, string weiID)
		{
            // The list object is created before the file check, so an entry is added to
            // ContactsListFiles on every call, even when the file is missing or cannot be parsed.
            ContactsInfoFilesList contactsInfoFilesList = new ContactsInfoFilesList();
            string path = jsonPath;
            if (File.Exists(path))
            {
                // FileShare.ReadWrite lets the file be read while another process still holds it
                // open for writing.
                using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader textReader = new StreamReader(input))
                    {
                        // Errors while parsing or building contacts are caught and logged.
                        // Contacts already added before the error stay in every list; e.g. if the
                        // third entry fails its cast, the first two remain.
                        try
                        {
                            JsonSerializer serializer = new JsonSerializer();
                            JsonReader reader = new JsonTextReader(textReader);
                            JObject jObject = serializer.Deserialize<JObject>(reader);
                            if (jObject != null)
                            {
                                contactsInfoFilesList.AccountInfoStr = weiID;
                                contactsInfoFilesList.AccountInfoTitle = "Contacts";
                                JToken jToken = jObject["FriendList"];
                                if (jToken != null)
                                {
                                    foreach (JToken item in jToken)
                                    {
                                        JObject jObject2 = (JObject)item;
                                        WeChatFileInfo weChatFileInfo = new WeChatFileInfo();
                                        weChatFileInfo.TitleParent = "Contacts";
                                        // Only a "tag" value of exactly "deleted" marks a contact
                                        // as deleted; a missing or other tag counts as existing.
                                        if (!string.IsNullOrEmpty((string)jObject2["tag"]) && (string)jObject2["tag"] == "deleted")
                                        {
                                            weChatFileInfo.IsDeleteData = true;
                                        }
                                        else
                                        {
                                            weChatFileInfo.IsDeleteData = false;
                                        }
                                        // A head image path is kept only if that file exists on
                                        // this machine; otherwise the packaged default contact
                                        // image is shown.
                                        if (File.Exists((string)jObject2["head_img_path"]))
                                        {
                                            weChatFileInfo.ContactsHeadPic = (string)jObject2["head_img_path"];
                                        }
                                        else
                                        {
                                            weChatFileInfo.ContactsHeadPic = "/WeChatDataRecover;component/Themes/Backup/Normal_contact.png";
                                        }
                                        weChatFileInfo.ContactsName = (string)jObject2["display_name"];
                                        weChatFileInfo.ContactsNoteName = (string)jObject2["alias_name"];
                                        weChatFileInfo.ContactsNickName = (string)jObject2["name"];
                                        weChatFileInfo.ContactsWeiXin = (string)jObject2["wechat_id"];
                                        weChatFileInfo.ContactsWeiXinID = (string)jObject2["wxid"];
                                        weChatFileInfo.ContactsRegion = (string)jObject2["region"];
                                        weChatFileInfo.ContactsDescribe = (string)jObject2["desc"];
                                        // Phones and labels stay null when the JSON has no array
                                        // or an empty one; the list is created only on the first
                                        // element.
                                        JArray jArray = (JArray)jObject2["tels"];
                                        if (jArray != null)
                                        {
                                            for (int i = 0; i < jArray.Count; i++)
                                            {
                                                if (weChatFileInfo.ContactsPhones == null)
                                                {
                                                    weChatFileInfo.ContactsPhones = new List<string>();
                                                }
                                                weChatFileInfo.ContactsPhones.Add(jArray[i].ToString());
                                            }
                                        }
                                        JArray jArray2 = (JArray)jObject2["labels"];
                                        if (jArray2 != null)
                                        {
                                            for (int j = 0; j < jArray2.Count; j++)
                                            {
                                                if (weChatFileInfo.ContactsLabels == null)
                                                {
                                                    weChatFileInfo.ContactsLabels = new List<string>();
                                                }
                                                weChatFileInfo.ContactsLabels.Add(jArray2[j].ToString());
                                            }
                                        }
                                        // Both image helpers use wxid as the file name, so
                                        // contacts with the same wxid share one cached picture and
                                        // one QR file.
                                        weChatFileInfo.ContactsDescribePicPath = DownLoadPicUrl((string)jObject2["desc_pic_url"], tempInfoPath, (string)jObject2["wxid"]);
                                        weChatFileInfo.ContactsQRcodePath = GetQRCode((string)jObject2["wxid"], tempInfoPath, weChatFileInfo.IsDeleteData);
                                        // Every contact lands in exactly one of the deleted or
                                        // existing lists, and in the all list as well, both for
                                        // this account and in AllContactsClassification.
                                        if (weChatFileInfo.IsDeleteData)
                                        {
                                            contactsInfoFilesList.ContactsClassList.DeletedDataFileInfos.Add(weChatFileInfo);
                                            contactsInfoFilesList.ContactsClassList.DeletedDataFileCount++;
                                            AllContactsClassification.DeletedDataFileInfos.Add(weChatFileInfo);
                                        }
                                        else
                                        {
                                            contactsInfoFilesList.ContactsClassList.ExistDataFileInfos.Add(weChatFileInfo);
                                            contactsInfoFilesList.ContactsClassList.ExistDataFileCount++;
                                            AllContactsClassification.ExistDataFileInfos.Add(weChatFileInfo);
                                        }
                                        contactsInfoFilesList.ContactsClassList.AllDataFileInfos.Add(weChatFileInfo);
                                        contactsInfoFilesList.ContactsClassList.AllDataFileCount++;
                                        AllContactsClassification.AllDataFileInfos.Add(weChatFileInfo);
                                        // With count 0 the contact also feeds
                                        // ContactsClassification, ContactsInfoFiles and the two
                                        // total counters that the view shows; with count 1 or more
                                        // it is kept only in the per-account and all-accounts
                                        // lists.
                                        if (count < 1)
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
                            reader.Close();
                        }
                        catch (Exception ex)
                        {
                            logger.Error("contactsInfo===>" + ex.ToString());
                        }
                    }
                }
            }
            ContactsListFiles.Add(contactsInfoFilesList);
        }

		/// <summary>
		/// Loads friend_list.json from each account folder in order, with one ContactsListFiles
		/// entry per item. The first item (i == 0) fills the on-screen lists. isContactFinish is
		/// set only after the whole list has been walked.
		/// </summary>
		private void GetContactsFile(List<SaveDevicePathInfo> listCurrentData)
		{
			for (int i = 0; i < listCurrentData.Count; i++)
			{
                ContactsInfoFilesList contactsInfoFilesList = new ContactsInfoFilesList();
				// Each item's WeChatJson folder is expected to hold the exported friend_list.json.
				string path = Path.Combine(listCurrentData[i].WeChatJson, "friend_list.json");
                if (File.Exists(path))
				{
					using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						using (StreamReader textReader = new StreamReader(input))
						{
							try
							{
								JsonSerializer serializer = new JsonSerializer();
								JsonReader reader = new JsonTextReader(textReader);
								JObject jObject = serializer.Deserialize<JObject>(reader);
								if (jObject != null)
								{
									// Unlike the single-file overload, the account key here is
									// read from user_wechat_id in the file itself.
									string text = (string)jObject["user_wechat_id"];
									contactsInfoFilesList.AccountInfoStr = text;
									contactsInfoFilesList.AccountInfoTitle = "Contacts";
									JToken jToken = jObject["FriendList"];
									if (jToken != null)
									{
										foreach (JToken item in jToken)
										{
											JObject jObject2 = (JObject)item;
											// Checked before each contact, so once IsCanClickStop
											// turns false the remaining contacts of this account
											// are skipped. The outer loop still goes on to the
											// next account and adds its list entry.
											if (!IsCanClickStop)
											{
												break;
											}
                                            WeChatFileInfo weChatFileInfo = new WeChatFileInfo();
											weChatFileInfo.TitleParent = "Contacts";
											if (!string.IsNullOrEmpty((string)jObject2["tag"]) && (string)jObject2["tag"] == "deleted")
											{
												weChatFileInfo.IsDeleteData = true;
												// IsDeleteStr is filled only by this overload: "a"
												// for deleted and "b" for existing.
												weChatFileInfo.IsDeleteStr = "a";
											}
											else
											{
												weChatFileInfo.IsDeleteData = false;
												weChatFileInfo.IsDeleteStr = "b";
											}
											if (File.Exists((string)jObject2["head_img_path"]))
											{
												weChatFileInfo.ContactsHeadPic = (string)jObject2["head_img_path"];
											}
											else
											{
												weChatFileInfo.ContactsHeadPic = "/WeChatDataRecover;component/Themes/Backup/Normal_contact.png";
											}
											weChatFileInfo.ContactsName = (string)jObject2["display_name"];
											weChatFileInfo.ContactsNoteName = (string)jObject2["alias_name"];
											weChatFileInfo.ContactsNickName = (string)jObject2["name"];
											weChatFileInfo.ContactsWeiXin = (string)jObject2["wechat_id"];
											weChatFileInfo.ContactsWeiXinID = (string)jObject2["wxid"];
											weChatFileInfo.ContactsRegion = (string)jObject2["region"];
											weChatFileInfo.ContactsDescribe = (string)jObject2["desc"];
											JArray jArray = (JArray)jObject2["tels"];
											if (jArray != null)
											{
												for (int j = 0; j < jArray.Count; j++)
												{
													if (weChatFileInfo.ContactsPhones == null)
													{
														weChatFileInfo.ContactsPhones = new List<string>();
													}
													weChatFileInfo.ContactsPhones.Add(jArray[j].ToString());
												}
											}
											JArray jArray2 = (JArray)jObject2["labels"];
											if (jArray2 != null)
											{
												for (int k = 0; k < jArray2.Count; k++)
												{
													if (weChatFileInfo.ContactsLabels == null)
													{
														weChatFileInfo.ContactsLabels = new List<string>();
													}
													weChatFileInfo.ContactsLabels.Add(jArray2[k].ToString());
												}
											}
											weChatFileInfo.ContactsDescribePicPath = DownLoadPicUrl((string)jObject2["desc_pic_url"], tempInfoPath, (string)jObject2["wxid"]);
											weChatFileInfo.ContactsQRcodePath = GetQRCode((string)jObject2["wxid"], tempInfoPath, weChatFileInfo.IsDeleteData);
											if (weChatFileInfo.IsDeleteData)
											{
												contactsInfoFilesList.ContactsClassList.DeletedDataFileInfos.Add(weChatFileInfo);
												contactsInfoFilesList.ContactsClassList.DeletedDataFileCount++;
												AllContactsClassification.DeletedDataFileInfos.Add(weChatFileInfo);
											}
											else
											{
												contactsInfoFilesList.ContactsClassList.ExistDataFileInfos.Add(weChatFileInfo);
												contactsInfoFilesList.ContactsClassList.ExistDataFileCount++;
												AllContactsClassification.ExistDataFileInfos.Add(weChatFileInfo);
											}
											contactsInfoFilesList.ContactsClassList.AllDataFileInfos.Add(weChatFileInfo);
											contactsInfoFilesList.ContactsClassList.AllDataFileCount++;
											AllContactsClassification.AllDataFileInfos.Add(weChatFileInfo);
											// The outer index decides visibility: contacts of
											// listCurrentData[0] are shown, and those of later
											// accounts are held only in ContactsListFiles and
											// AllContactsClassification.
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
								reader.Close();
							}
							catch (Exception ex)
							{
								logger.Error("contactsInfo===>" + ex.ToString());
							}
						}
					}
				}
                // Added after the file block for every index, so ContactsListFiles grows by
                // exactly listCurrentData.Count entries.
                ContactsListFiles.Add(contactsInfoFilesList);
			}
            isContactFinish = true;
        }

		/// <summary>
		/// Returns the local path of a contact's description picture under picPath\Head, named
		/// picName.jpg. A file already there is reused without downloading. An empty or null URL
		/// gives an empty string. A failed download is logged, and the path is still returned.
		/// </summary>
		private string DownLoadPicUrl(string picUrl, string picPath, string picName)
		{
			string text = Path.Combine(picPath, "Head");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			// A null picName concatenates to ".jpg", so every contact without a name maps to the
			// same Head\.jpg file.
			string text2 = Path.Combine(text, picName + ".jpg");
			// The name comes from JSON data, so a value containing separators or ".." could
			// resolve outside Head; such names are refused and give an empty string.
			if (!IsPathInsideFolder(text, text2))
			{
				logger.Error("DownloadFile invalid file name===>" + picName);
				return string.Empty;
			}
			if (File.Exists(text2))
			{
				return text2;
			}
			if (!string.IsNullOrEmpty(picUrl))
			{
				try
				{
					// The download blocks the current thread, one contact at a time.
					WebClient webClient = new WebClient();
					webClient.DownloadFile(picUrl, text2);
				}
				catch (Exception ex)
				{
					logger.Error("DownloadFile Exception===>" + ex.ToString());
				}
			}
			else
			{
				text2 = string.Empty;
			}
			return text2;
		}

		/// <summary>
		/// Writes a QR image encoding the profile link for wxid to picPath\QR\wxid.jpg, drawn in
		/// red for deleted contacts and black otherwise. An existing file is returned as it is, so
		/// the colour chosen the first time that wxid was drawn is kept.
		/// </summary>
		private string GetQRCode(string wxid, string picPath, bool isDelete)
		{
			string text = Path.Combine(picPath, "QR");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			string text2 = Path.Combine(text, wxid + ".jpg");
			// The same containment check as DownLoadPicUrl, applied to the wxid taken from the
			// JSON.
			if (!IsPathInsideFolder(text, text2))
			{
				logger.Error("GetQRCode invalid file name===>" + wxid);
				return string.Empty;
			}
			if (File.Exists(text2))
			{
				return text2;
			}
			QRCodeGenerator qRCodeGenerator = new QRCodeGenerator();
			string plainText = "weixin://contacts/profile/" + wxid;
			System.Drawing.Color darkColor = System.Drawing.Color.Black;
			if (isDelete)
			{
				darkColor = System.Drawing.Color.Red;
			}
			// ECC level Q lets the code be read even when part of it is damaged.
			QRCode qRCode = new QRCode(qRCodeGenerator.CreateQrCode(plainText, QRCodeGenerator.ECCLevel.Q));
			// 6 pixels per module with a white background and no icon bitmap. The false last
			// argument turns off the quiet-zone border around the code.
			System.Drawing.Bitmap image = qRCode.GetGraphic(6, darkColor, System.Drawing.Color.White, null, 15, 6, false);
			image.Save(text2);
			// The bitmap is disposed right after saving; only the file path leaves this method.
			image.Dispose();
			return text2;
		}

		/// <summary>
		/// Checks whether filePath resolves to a location inside folder. Both paths are made
		/// absolute, so ".." parts are resolved. The compare ignores case.
		/// </summary>
		private static bool IsPathInsideFolder(string folder, string filePath)
		{
			// Trailing separators are trimmed and exactly one is added back. Without it, C:\t\QR
			// would also match C:\t\QR2\a.jpg.
			string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(filePath);
			// Example: folder C:\t\QR and file C:\t\QR\..\x.jpg resolve to C:\t\QR\ and
			// C:\t\x.jpg; the prefix does not match, so the result is false.
			return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}
    }
}
