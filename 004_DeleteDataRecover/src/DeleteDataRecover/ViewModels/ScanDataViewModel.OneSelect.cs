/*
 * Recomputes tri-state check values after one item in the scan results is checked or unchecked.
 * The command reads the active category tab from CurrentTbSelectedInfoType. For that category it
 * derives two nullable states: one over the classification's full list and one over its info-file
 * list. It copies the first state into the matching selecteCheckListInfos entry, then
 * ChangeAllDataSelected rolls those entries up into AllDataCheckState. In each state, true means
 * all items are checked, false means none are, and null means a mix.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System.Linq;
using TS.UI.Presentations;

namespace DeleteDataRecover.ViewModels
{
	public partial class ScanDataViewModel : ViewModelBase
	{
		/// <summary>
		/// The getter builds a new RelayCommand on each access, and its can-execute test returns
		/// IsScaningComplete.
		/// </summary>
		public RelayCommand OneDataSelectedCommand
		{
			get
			{
				return new RelayCommand((o) =>
				{
					// Only a MoreDataFileInfo parameter triggers recomputation; any other
					// parameter, including null, skips even the overall rollup.
					if (o is MoreDataFileInfo)
					{
						// Tab numbers map to categories as 0 Contacts, 1 Message, 2 MessageFile, 3
						// CallHistory, 4 Picture, 5 Video, 6 Audio, 7 Document; any other value
						// goes straight to ChangeAllDataSelected.
						if (CurrentTbSelectedInfoType == 4)
						{
							// For example, items checked true, true, false satisfy neither All
							// test, so the state is null. An empty list satisfies the first All
							// test and yields true, not false.
							if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								PictureCheckState = true;
							}
							else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								PictureCheckState = false;
							}
							else
							{
								PictureCheckState = null;
							}
							// This state is computed over PictureInfoFiles independently of the
							// classification list, so the two states can differ.
							if (PictureInfoFiles.All(item => item.IsChecked == true))
							{
								PictureSelectedState = true;
							}
							else if (PictureInfoFiles.All(item => item.IsChecked == false))
							{
								PictureSelectedState = false;
							}
							else
							{
								PictureSelectedState = null;
							}
							// An entry named exactly "Picture" must exist, because the
							// FirstOrDefault result is dereferenced directly. The entry receives
							// the classification state, not PictureSelectedState.
							selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = PictureCheckState;
						}
						else if (CurrentTbSelectedInfoType == 5)
						{
							if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								VideoCheckState = true;
							}
							else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								VideoCheckState = false;
							}
							else
							{
								VideoCheckState = null;
							}
							if (VideoInfoFiles.All(item => item.IsChecked == true))
							{
								VideoSelectedState = true;
							}
							else if (VideoInfoFiles.All(item => item.IsChecked == false))
							{
								VideoSelectedState = false;
							}
							else
							{
								VideoSelectedState = null;
							}
							// Same pattern as Picture, and an entry named "Video" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = VideoCheckState;
						}
						else if (CurrentTbSelectedInfoType == 6)
						{
							if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								AudioCheckState = true;
							}
							else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								AudioCheckState = false;
							}
							else
							{
								AudioCheckState = null;
							}
							if (AudioInfoFiles.All(item => item.IsChecked == true))
							{
								AudioSelectedState = true;
							}
							else if (AudioInfoFiles.All(item => item.IsChecked == false))
							{
								AudioSelectedState = false;
							}
							else
							{
								AudioSelectedState = null;
							}
							// Same pattern, and an entry named "Audio" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = AudioCheckState;
						}
						else if (CurrentTbSelectedInfoType == 7)
						{
							if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								DocumentCheckState = true;
							}
							else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								DocumentCheckState = false;
							}
							else
							{
								DocumentCheckState = null;
							}
							if (DocumentInfoFiles.All(item => item.IsChecked == true))
							{
								DocumentSelectedState = true;
							}
							else if (DocumentInfoFiles.All(item => item.IsChecked == false))
							{
								DocumentSelectedState = false;
							}
							else
							{
								DocumentSelectedState = null;
							}
							// Same pattern, and an entry named "Document" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = DocumentCheckState;
						}
						else if (CurrentTbSelectedInfoType == 3)
						{
							if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								CallHistoryCheckState = true;
							}
							else if (CallHistoryClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								CallHistoryCheckState = false;
							}
							else
							{
								CallHistoryCheckState = null;
							}
							if (CallHistoryInfoFiles.All(item => item.IsChecked == true))
							{
								CallHistorySelectedState = true;
							}
							else if (CallHistoryInfoFiles.All(item => item.IsChecked == false))
							{
								CallHistorySelectedState = false;
							}
							else
							{
								CallHistorySelectedState = null;
							}
							// Same pattern, and an entry named "CallHistory" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "CallHistory").FirstOrDefault().IsSelected = CallHistoryCheckState;
						}
						else if (CurrentTbSelectedInfoType == 1)
						{
							if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								MessageCheckState = true;
							}
							else if (MessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								MessageCheckState = false;
							}
							else
							{
								MessageCheckState = null;
							}
							if (MessageInfoFiles.All(item => item.IsChecked == true))
							{
								MessageSelectedState = true;
							}
							else if (MessageInfoFiles.All(item => item.IsChecked == false))
							{
								MessageSelectedState = false;
							}
							else
							{
								MessageSelectedState = null;
							}
							// Same pattern, and an entry named "Message" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = MessageCheckState;
						}
						else if (CurrentTbSelectedInfoType == 0)
						{
							if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								ContactsCheckState = true;
							}
							else if (ContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								ContactsCheckState = false;
							}
							else
							{
								ContactsCheckState = null;
							}
							if (ContactsInfoFiles.All(item => item.IsChecked == true))
							{
								ContactsSelectedState = true;
							}
							else if (ContactsInfoFiles.All(item => item.IsChecked == false))
							{
								ContactsSelectedState = false;
							}
							else
							{
								ContactsSelectedState = null;
							}
							// Same pattern, and an entry named "Contacts" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = ContactsCheckState;
						}
						else if (CurrentTbSelectedInfoType == 2)
						{
							if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == true))
							{
								MessageFileCheckState = true;
							}
							else if (MessageFileClassification.AllDataFileInfos.All(item => item.IsChecked == false))
							{
								MessageFileCheckState = false;
							}
							else
							{
								MessageFileCheckState = null;
							}
							if (MessageFileInfoFiles.All(item => item.IsChecked == true))
							{
								MessageFileSelectedState = true;
							}
							else if (MessageFileInfoFiles.All(item => item.IsChecked == false))
							{
								MessageFileSelectedState = false;
							}
							else
							{
								MessageFileSelectedState = null;
							}
							// Same pattern, and an entry named "MessageFile" must exist.
							selecteCheckListInfos.Where(c => c.DataName == "MessageFile").FirstOrDefault().IsSelected = MessageFileCheckState;
						}
						// Runs after the category entry is written so the rollup sees the new
						// value; reversing the order would leave AllDataCheckState one change
						// behind.
						ChangeAllDataSelected();
					}
				}, b => IsScaningComplete);
			}
		}

		/// <summary>
		/// Derives AllDataCheckState from the IsSelected values of the category entries. It is
		/// called at the end of the command for a MoreDataFileInfo parameter, after any category
		/// update.
		/// </summary>
		private void ChangeAllDataSelected()
		{
			// True is reachable only when the entry count equals visibCount. For example, with
			// visibCount 8 and five entries all true, the else branch gives null.
			if (selecteCheckListInfos.Count == visibCount)
			{
				// The test is equality with false, so a single null (partial) entry blocks this
				// branch and the result falls through to null unless all entries are true. An
				// empty list passes here first and gives false.
				if (selecteCheckListInfos.All(item => item.IsSelected == false))
				{
					AllDataCheckState = false;
				}
				else if (selecteCheckListInfos.All(item => item.IsSelected == true))
				{
					AllDataCheckState = true;
				}
				else
				{
					AllDataCheckState = null;
				}
			}
			else
			{
				// When counts differ, the result is only false (no entry selected) or null. A null
				// entry is not equal to false, so any partial entry yields null.
				if (selecteCheckListInfos.All(item => item.IsSelected == false))
				{
					AllDataCheckState = false;
				}
				else
				{
					AllDataCheckState = null;
				}
			}
		}
	}
}
