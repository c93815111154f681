/*
 * Provides two UI commands that apply a tri-state "select all" value to categories of recovered
 * business items. Each command takes a Tuple of a nullable bool and a string key, and the key
 * picks a category. The command pushes the value onto each item's IsChecked and updates the
 * matching entry in selecteCheckListInfos. It then calls ChangeAllDataSelected.
 * DataSelectedCommand covers every item in a category's classification. ShowAllSelectedCommand
 * covers only the currently shown list for three categories and derives the category's check state
 * from the full classification; both commands can execute only while IsScaningComplete is true.
 */
using AppService.Core;
using BusinessDataRecovery.Models;
using System;
using System.Linq;
using TS.UI.Presentations;

namespace BusinessDataRecovery.ViewModels
{
	public partial class BusinessShowViewModel : ViewModelBase
	{
		/// <summary>
		/// The getter builds a new RelayCommand on every read, so each binding gets its own
		/// instance.
		/// </summary>
		public RelayCommand DataSelectedCommand
		{
			get
			{
				// The second lambda is the can-execute check, so the command is disabled until
				// IsScaningComplete becomes true.
				return new RelayCommand(delegate (object p)
				{
					try
					{
						// The cast throws InvalidCastException for any other parameter type; the
						// catch block below logs it and nothing changes.
						Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;
						bool? item = tuple.Item1;
						string item2 = tuple.Item2;
						// A key that matches no case changes no item, but ChangeAllDataSelected
						// still runs after the switch.
						switch (item2)
						{
							case "data_WallPaperSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo2 in WallPaperClassification.AllDataFileInfos)
									{
										// Items already holding the requested value are skipped,
										// so only differing items are assigned.
										if (allDataFileInfo2.IsChecked != item)
										{
											allDataFileInfo2.IsChecked = item;
										}
									}
									// If no entry has DataName "WallPaper", FirstOrDefault yields
									// null and the next line throws. The catch then logs it, the
									// item changes already made stay in place, and
									// ChangeAllDataSelected is skipped.
									SelecteCheckListInfo selecteCheckListInfo2 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "WallPaper").FirstOrDefault();
									selecteCheckListInfo2.IsSelected = item;
									// The stored state takes the raw header value, which may be
									// null.
									WallPaperSelectedState = item;
									break;
								}
							// Each remaining case repeats the wallpaper steps for its own
							// classification, list entry name and state property.
							case "data_AnimatedGifsSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo3 in AnimatedGifsClassification.AllDataFileInfos)
									{
										if (allDataFileInfo3.IsChecked != item)
										{
											allDataFileInfo3.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo3 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "AnimatedGifs").FirstOrDefault();
									selecteCheckListInfo3.IsSelected = item;
									AnimatedGifsSelectedState = item;
									break;
								}
							case "data_ImagesSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo4 in ImagesClassification.AllDataFileInfos)
									{
										if (allDataFileInfo4.IsChecked != item)
										{
											allDataFileInfo4.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo4 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Images").FirstOrDefault();
									selecteCheckListInfo4.IsSelected = item;
									ImagesSelectedState = item;
									break;
								}
							case "data_ProfilePhotosSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo5 in ProfilePhotosClassification.AllDataFileInfos)
									{
										if (allDataFileInfo5.IsChecked != item)
										{
											allDataFileInfo5.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo5 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "ProfilePhotos").FirstOrDefault();
									selecteCheckListInfo5.IsSelected = item;
									ProfilePhotosSelectedState = item;
									break;
								}
							case "data_ReplyAttachmentsSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo6 in ReplyAttachmentsClassification.AllDataFileInfos)
									{
										if (allDataFileInfo6.IsChecked != item)
										{
											allDataFileInfo6.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo6 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "ReplyAttachments").FirstOrDefault();
									selecteCheckListInfo6.IsSelected = item;
									ReplyAttachmentsSelectedState = item;
									break;
								}
							case "data_StickersSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo7 in StickersClassification.AllDataFileInfos)
									{
										if (allDataFileInfo7.IsChecked != item)
										{
											allDataFileInfo7.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo7 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Stickers").FirstOrDefault();
									selecteCheckListInfo7.IsSelected = item;
									StickersSelectedState = item;
									break;
								}
							case "data_VoiceNotesSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo8 in VoiceNotesClassification.AllDataFileInfos)
									{
										if (allDataFileInfo8.IsChecked != item)
										{
											allDataFileInfo8.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo8 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "VoiceNotes").FirstOrDefault();
									selecteCheckListInfo8.IsSelected = item;
									VoiceNotesSelectedState = item;
									break;
								}
							case "data_VideoSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo9 in VideoClassification.AllDataFileInfos)
									{
										if (allDataFileInfo9.IsChecked != item)
										{
											allDataFileInfo9.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo9 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Video").FirstOrDefault();
									selecteCheckListInfo9.IsSelected = item;
									VideoSelectedState = item;
									break;
								}
							case "data_AudioSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo10 in AudioClassification.AllDataFileInfos)
									{
										if (allDataFileInfo10.IsChecked != item)
										{
											allDataFileInfo10.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo10 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Audio").FirstOrDefault();
									selecteCheckListInfo10.IsSelected = item;
									AudioSelectedState = item;
									break;
								}
							case "data_DocumentSelectedAll":
								{
									foreach (BusinessDataInfo allDataFileInfo in DocumentClassification.AllDataFileInfos)
									{
										if (allDataFileInfo.IsChecked != item)
										{
											allDataFileInfo.IsChecked = item;
										}
									}
									SelecteCheckListInfo selecteCheckListInfo = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Document").FirstOrDefault();
									selecteCheckListInfo.IsSelected = item;
									DocumentSelectedState = item;
									break;
								}
						}
						// Runs after every handled or unhandled key, but only if no exception was
						// thrown above.
						ChangeAllDataSelected();
					}
					catch (Exception ex)
					{
						// Errors are logged and swallowed, so the caller never sees a failure from
						// this command.
						logger.Error("Business CheckBox Tree Exception===>" + ex.ToString());
					}
				}, (object b) => IsScaningComplete);
			}
		}

		/// <summary>
		/// Unlike DataSelectedCommand, this one has no try/catch: a wrong parameter type or a
		/// missing list entry throws out of the command.
		/// </summary>
		public RelayCommand ShowAllSelectedCommand
		{
			get
			{
				return new RelayCommand(delegate (object p)
				{
					// The tuple has the same shape and keys as in DataSelectedCommand, but only
					// the voice notes, audio and document keys are handled.
					Tuple<bool?, string> tuple = (Tuple<bool?, string>)p;
					bool? item = tuple.Item1;
					string item2 = tuple.Item2;
					switch (item2)
					{
						case "data_VoiceNotesSelectedAll":
							{
								// Only the shown items in VoiceNotesInfoFiles change, so the
								// classification may still hold items with other values.
								foreach (BusinessDataInfo voiceNotesInfoFile in VoiceNotesInfoFiles)
								{
									if (voiceNotesInfoFile.IsChecked != item)
									{
										voiceNotesInfoFile.IsChecked = item;
									}
								}
								// When the shown list has as many items as the classification, the
								// header value is taken directly; only the counts are compared,
								// not the items. Otherwise the state is derived from the whole
								// classification. Example: with 10 items in total and 4 shown,
								// checking the 4 while the other 6 stay unchecked gives null; if
								// those 6 were already checked, the result is true.
								if (VoiceNotesInfoFiles.Count == VoiceNotesClassification.AllDataFileInfos.Count)
								{
									VoiceNotesCheckState = item;
								}
								else if (VoiceNotesClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									// The comparison with true treats an item whose IsChecked is
									// null as not checked, so a null item blocks the true result.
									return dataInfo.IsChecked == true;
								}))
								{
									VoiceNotesCheckState = true;
								}
								else if (VoiceNotesClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									// An empty classification reaches this branch only when the
									// shown list is also non-empty. That cannot happen if the
									// shown list is a subset, because All returns true on an empty
									// sequence at the earlier check.
									return dataInfo.IsChecked == false;
								}))
								{
									VoiceNotesCheckState = false;
								}
								else
								{
									// Null stands for the mixed (indeterminate) state shown by a
									// tri-state checkbox.
									VoiceNotesCheckState = null;
								}
								SelecteCheckListInfo selecteCheckListInfo3 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "VoiceNotes").FirstOrDefault();
								// The list entry gets the derived state rather than the raw header
								// value, so it matches the whole category.
								selecteCheckListInfo3.IsSelected = VoiceNotesCheckState;
								break;
							}
						// Same steps as the voice notes case, using the audio list, classification
						// and CheckState property.
						case "data_AudioSelectedAll":
							{
								foreach (BusinessDataInfo audioInfoFile in AudioInfoFiles)
								{
									if (audioInfoFile.IsChecked != item)
									{
										audioInfoFile.IsChecked = item;
									}
								}
								if (AudioInfoFiles.Count == AudioClassification.AllDataFileInfos.Count)
								{
									AudioCheckState = item;
								}
								else if (AudioClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									return dataInfo.IsChecked == true;
								}))
								{
									AudioCheckState = true;
								}
								else if (AudioClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									return dataInfo.IsChecked == false;
								}))
								{
									AudioCheckState = false;
								}
								else
								{
									AudioCheckState = null;
								}
								SelecteCheckListInfo selecteCheckListInfo2 = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Audio").FirstOrDefault();
								selecteCheckListInfo2.IsSelected = AudioCheckState;
								break;
							}
						// Same steps as the voice notes case, using the document list,
						// classification and CheckState property.
						case "data_DocumentSelectedAll":
							{
								foreach (BusinessDataInfo documentInfoFile in DocumentInfoFiles)
								{
									if (documentInfoFile.IsChecked != item)
									{
										documentInfoFile.IsChecked = item;
									}
								}
								if (DocumentInfoFiles.Count == DocumentClassification.AllDataFileInfos.Count)
								{
									DocumentCheckState = item;
								}
								else if (DocumentClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									return dataInfo.IsChecked == true;
								}))
								{
									DocumentCheckState = true;
								}
								else if (DocumentClassification.AllDataFileInfos.All(delegate (BusinessDataInfo dataInfo)
								{
									return dataInfo.IsChecked == false;
								}))
								{
									DocumentCheckState = false;
								}
								else
								{
									DocumentCheckState = null;
								}
								SelecteCheckListInfo selecteCheckListInfo = selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Document").FirstOrDefault();
								selecteCheckListInfo.IsSelected = DocumentCheckState;
								break;
							}
					}
					// Also runs for unhandled keys, after the switch leaves everything unchanged.
					ChangeAllDataSelected();
				}, (object b) => IsScaningComplete);
			}
		}
	}
}
