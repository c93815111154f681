/*
 * Keeps the tri-state check boxes of a scan-result view in step after a single data item is ticked
 * or unticked. A command looks at which category tab is current and recomputes two nullable states
 * for that category: one over every item in its classification, and one over its info-file list.
 * The classification state is also copied onto that category's entry in selecteCheckListInfos.
 * ChangeAllDataSelected then folds those entries into one overall AllDataCheckState. Throughout,
 * true means all checked, false means none checked, and null means mixed.
 */
using DeleteDataRecover.Models;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
	public partial class ScanDataViewModel : ViewModelBase
	{
		/// <summary>
		/// The getter builds a new RelayCommand on every read, so the command holds no state of its
		/// own; everything it reads and writes lives on the view model. Its can-execute delegate
		/// simply returns IsScaningComplete.
		/// </summary>
		public RelayCommand OneDataSelectedCommand
		{
			get
			{
				return new RelayCommand(delegate(object p)
				{
					// Only a MoreDataFileInfo argument triggers work. Any other value, including
					// null, skips both the per-category update and the overall recalculation. The
					// item itself is not read further, because the states are recomputed from the
					// whole lists.
					if (p is MoreDataFileInfo)
					{
						// Tab numbers map to categories as the branches show: 0 Contacts, 1
						// Message, 2 MessageFile, 3 CallHistory, 4 Picture, 5 Video, 6 Audio, 7
						// Document. Any other value falls through to ChangeAllDataSelected alone.
						if (this.CurrentTbSelectedInfoType == 4)
						{
							bool? checkState;
							// All returns true for an empty sequence, so an empty classification
							// yields true because this test runs first. For items checked true,
							// true, false, neither test holds and the result is null. An item
							// whose IsChecked is null also fails both tests and forces null.
							if (this.PictureClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState = new bool?(true);
							}
							else if (this.PictureClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState = new bool?(false);
							}
							else
							{
								checkState = null;
							}
							// This state covers the whole classification, not only the visible
							// list.
							this.PictureCheckState = checkState;
							bool? selecteState;
							// Computed separately from PictureInfoFiles with the same
							// true/false/null rule, so the two states can differ when the lists
							// hold different items.
							if (this.PictureInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState = new bool?(true);
							}
							else if (this.PictureInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState = new bool?(false);
							}
							else
							{
								selecteState = null;
							}
							this.PictureSelectedState = selecteState;
							// The checklist entry takes the classification state, not the
							// info-file state. An entry with DataName "Picture" must already
							// exist, because the result of FirstOrDefault is dereferenced without
							// a check.
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Picture").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.PictureCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 5)
						{
							// Same three steps as the Picture branch, applied to the Video
							// classification, VideoInfoFiles and the "Video" checklist entry.
							bool? checkState2;
							if (this.VideoClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState2 = new bool?(true);
							}
							else if (this.VideoClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState2 = new bool?(false);
							}
							else
							{
								checkState2 = null;
							}
							this.VideoCheckState = checkState2;
							bool? selecteState2;
							if (this.VideoInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState2 = new bool?(true);
							}
							else if (this.VideoInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState2 = new bool?(false);
							}
							else
							{
								selecteState2 = null;
							}
							this.VideoSelectedState = selecteState2;
							// The lookup key string must match the DataName stored for the video
							// entry exactly, since the comparison is ordinal equality.
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Video").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.VideoCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 6)
						{
							// Audio branch, tab 6; same rule: empty or all-true gives true,
							// all-false gives false, anything else null.
							bool? checkState3;
							if (this.AudioClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState3 = new bool?(true);
							}
							else if (this.AudioClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState3 = new bool?(false);
							}
							else
							{
								checkState3 = null;
							}
							this.AudioCheckState = checkState3;
							bool? selecteState3;
							if (this.AudioInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState3 = new bool?(true);
							}
							else if (this.AudioInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState3 = new bool?(false);
							}
							else
							{
								selecteState3 = null;
							}
							this.AudioSelectedState = selecteState3;
							// Copies AudioCheckState, the whole-classification value, to the
							// "Audio" entry.
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Audio").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.AudioCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 7)
						{
							// Document branch, tab 7, mirroring the steps above.
							bool? checkState4;
							if (this.DocumentClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState4 = new bool?(true);
							}
							else if (this.DocumentClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState4 = new bool?(false);
							}
							else
							{
								checkState4 = null;
							}
							this.DocumentCheckState = checkState4;
							bool? selecteState4;
							if (this.DocumentInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState4 = new bool?(true);
							}
							else if (this.DocumentInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState4 = new bool?(false);
							}
							else
							{
								selecteState4 = null;
							}
							this.DocumentSelectedState = selecteState4;
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Document").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.DocumentCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 3)
						{
							// CallHistory uses tab 3; branch order in this chain does not follow
							// tab numbers, and each test is independent.
							bool? checkState5;
							if (this.CallHistoryClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState5 = new bool?(true);
							}
							else if (this.CallHistoryClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState5 = new bool?(false);
							}
							else
							{
								checkState5 = null;
							}
							this.CallHistoryCheckState = checkState5;
							bool? selecteState5;
							if (this.CallHistoryInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState5 = new bool?(true);
							}
							else if (this.CallHistoryInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState5 = new bool?(false);
							}
							else
							{
								selecteState5 = null;
							}
							this.CallHistorySelectedState = selecteState5;
							// Requires a "CallHistory" entry in selecteCheckListInfos, as in the
							// other branches.
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "CallHistory").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.CallHistoryCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 1)
						{
							// Message branch, tab 1, over MessageClassification and
							// MessageInfoFiles.
							bool? checkState6;
							if (this.MessageClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState6 = new bool?(true);
							}
							else if (this.MessageClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState6 = new bool?(false);
							}
							else
							{
								checkState6 = null;
							}
							this.MessageCheckState = checkState6;
							bool? selecteState6;
							if (this.MessageInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState6 = new bool?(true);
							}
							else if (this.MessageInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState6 = new bool?(false);
							}
							else
							{
								selecteState6 = null;
							}
							this.MessageSelectedState = selecteState6;
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Message").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.MessageCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 0)
						{
							// Contacts branch, tab 0.
							bool? checkState7;
							if (this.ContactsClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState7 = new bool?(true);
							}
							else if (this.ContactsClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState7 = new bool?(false);
							}
							else
							{
								checkState7 = null;
							}
							this.ContactsCheckState = checkState7;
							bool? selecteState7;
							if (this.ContactsInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState7 = new bool?(true);
							}
							else if (this.ContactsInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState7 = new bool?(false);
							}
							else
							{
								selecteState7 = null;
							}
							this.ContactsSelectedState = selecteState7;
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "Contacts").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.ContactsCheckState;
						}
						else if (this.CurrentTbSelectedInfoType == 2)
						{
							// MessageFile branch, tab 2; its checklist key is "MessageFile",
							// distinct from the "Message" key.
							bool? checkState8;
							if (this.MessageFileClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								checkState8 = new bool?(true);
							}
							else if (this.MessageFileClassification.AllDataFileInfos.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								checkState8 = new bool?(false);
							}
							else
							{
								checkState8 = null;
							}
							this.MessageFileCheckState = checkState8;
							bool? selecteState8;
							if (this.MessageFileInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(true)))
							{
								selecteState8 = new bool?(true);
							}
							else if (this.MessageFileInfoFiles.All((MoreDataFileInfo item) => item.IsChecked == new bool?(false)))
							{
								selecteState8 = new bool?(false);
							}
							else
							{
								selecteState8 = null;
							}
							this.MessageFileSelectedState = selecteState8;
							this.selecteCheckListInfos.Where((SelecteCheckListInfo c) => c.DataName == "MessageFile").FirstOrDefault<SelecteCheckListInfo>().IsSelected = this.MessageFileCheckState;
						}
						// Runs after any matched branch and also when no tab matches, so the
						// overall box is refreshed from the checklist whenever a MoreDataFileInfo
						// arrives.
						this.ChangeAllDataSelected();
					}
				}, (object b) => this.IsScaningComplete);
			}
		}

		/// <summary>
		/// Derives AllDataCheckState from the per-category IsSelected values in
		/// selecteCheckListInfos. The result depends on whether the checklist count equals
		/// visibCount.
		/// </summary>
		private void ChangeAllDataSelected()
		{
			// When the counts match, the full tri-state applies. An empty list with visibCount 0
			// passes the all-false test first and yields false.
			if (this.selecteCheckListInfos.Count == this.visibCount)
			{
				// All-false is tested before all-true, so the order matters only for an empty
				// list, which returns false here rather than true.
				if (this.selecteCheckListInfos.All((SelecteCheckListInfo item) => item.IsSelected == new bool?(false)))
				{
					this.AllDataCheckState = new bool?(false);
					return;
				}
				if (this.selecteCheckListInfos.All((SelecteCheckListInfo item) => item.IsSelected == new bool?(true)))
				{
					this.AllDataCheckState = new bool?(true);
					return;
				}
				this.AllDataCheckState = null;
				return;
			}
			else
			{
				// When the counts differ, the result can only be false or null, never true. For
				// example, with 8 entries, visibCount 6 and every entry true, the all-false test
				// fails and the state becomes null.
				if (this.selecteCheckListInfos.All((SelecteCheckListInfo item) => item.IsSelected == new bool?(false)))
				{
					this.AllDataCheckState = new bool?(false);
					return;
				}
				this.AllDataCheckState = null;
				return;
			}
		}
	}
}
