/*
 * Recomputes the aggregate check states of one media category after a single item's check box
 * changes. The handler uses CurrentTbSelectedInfoType to pick the category. It derives one
 * three-state value from that category's classification file list and another from its InfoFiles
 * list. It then copies the first value into the matching selecteCheckListInfos entry, found by
 * DataName, and finally calls ChangeAllDataSelected to refresh the overall state. The handler only
 * reads IsChecked and never writes it, so it reflects whatever values the items hold when it runs,
 * and it is allowed to run only once IsScaningComplete is true.
 */
using BusinessDataRecovery.Models;
using System.Linq;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand. A caller that reads it twice gets
        /// two distinct instances, but both share the same handler and the same IsScaningComplete
        /// guard.
        /// </summary>
        public TS.UI.Presentations.RelayCommand OneDataSelectedCommand
        {
            get
            {
                // The first delegate is the execute action. The lambda passed after it returns
                // IsScaningComplete as the can-execute result, so until the scan finishes the
                // command reports that it cannot run.
                return new TS.UI.Presentations.RelayCommand(delegate (object p)
                {
                    // The parameter is only type-tested and its properties are never read; the
                    // states come from rescanning whole collections. If p is null or of another
                    // type, nothing is recalculated and ChangeAllDataSelected is not called.
                    if (p is BusinessDataInfo)
                    {
                        // Category codes: 0 WallPaper, 1 AnimatedGifs, 2 Audio, 3 Document, 4
                        // Images, 5 ProfilePhotos, 6 ReplyAttachments, 7 Stickers, 8 Video, 9
                        // VoiceNotes. Any other value updates no category but still reaches
                        // ChangeAllDataSelected. The branches are not in numeric order, but each
                        // value matches only one branch, so their order has no effect.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            // Three-state rule used in every branch: true when every item is
                            // checked, false when none is, and null when they are mixed. Example:
                            // items with IsChecked true, false, true fail both All tests and give
                            // null. Because All returns true for an empty sequence, an empty list
                            // lands in this first branch and yields true, never false.
                            if (WallPaperClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                WallPaperCheckState = true;
                            }
                            else if (WallPaperClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                WallPaperCheckState = false;
                            }
                            else
                            {
                                // Null marks a partial selection, a third value distinct from both
                                // true and false.
                                WallPaperCheckState = null;
                            }

                            // The second state uses the same rule but reads WallPaperInfoFiles
                            // rather than the classification's AllDataFileInfos, so the two can
                            // differ. Example: if WallPaperInfoFiles holds two checked items while
                            // AllDataFileInfos also holds a third, unchecked one, SelectedState
                            // becomes true and CheckState becomes null.
                            if (WallPaperInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                WallPaperSelectedState = true;
                            }
                            else if (WallPaperInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                WallPaperSelectedState = false;
                            }
                            else
                            {
                                WallPaperSelectedState = null;
                            }
                            // Only CheckState, not SelectedState, is copied into the check-list
                            // entry named "WallPaper". The lookup takes the first match, so an
                            // entry with exactly this DataName must exist; otherwise
                            // FirstOrDefault yields null and the assignment throws.
                            selecteCheckListInfos.Where(c => c.DataName == "WallPaper").FirstOrDefault().IsSelected = WallPaperCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 1)
                        {
                            // Code 1 repeats the two-step recalculation for AnimatedGifs, with
                            // AnimatedGifsClassification supplying the check state.
                            if (AnimatedGifsClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                AnimatedGifsCheckState = true;
                            }
                            else if (AnimatedGifsClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                AnimatedGifsCheckState = false;
                            }
                            else
                            {
                                AnimatedGifsCheckState = null;
                            }

                            // AnimatedGifsInfoFiles feeds the selected state independently of the
                            // classification result computed just above.
                            if (AnimatedGifsInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                AnimatedGifsSelectedState = true;
                            }
                            else if (AnimatedGifsInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                AnimatedGifsSelectedState = false;
                            }
                            else
                            {
                                AnimatedGifsSelectedState = null;
                            }
                            // The DataName comparison is an ordinal, case-sensitive string match,
                            // so "AnimatedGifs" must be spelled exactly as the entry's name.
                            selecteCheckListInfos.Where(c => c.DataName == "AnimatedGifs").FirstOrDefault().IsSelected = AnimatedGifsCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 4)
                        {
                            // Code 4 handles Images. An ImagesClassification list with no files
                            // reports true here, as the empty-sequence rule above explains.
                            if (ImagesClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ImagesCheckState = true;
                            }
                            else if (ImagesClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ImagesCheckState = false;
                            }
                            else
                            {
                                ImagesCheckState = null;
                            }

                            // ImagesSelectedState can end up null even when ImagesCheckState is
                            // true, if ImagesInfoFiles holds a mix of checked and unchecked items.
                            if (ImagesInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ImagesSelectedState = true;
                            }
                            else if (ImagesInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ImagesSelectedState = false;
                            }
                            else
                            {
                                ImagesSelectedState = null;
                            }
                            // The "Images" entry takes the classification-based state, so its
                            // check box follows AllDataFileInfos rather than ImagesInfoFiles.
                            selecteCheckListInfos.Where(c => c.DataName == "Images").FirstOrDefault().IsSelected = ImagesCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 5)
                        {
                            // Code 5 handles ProfilePhotos with the same true, false or null
                            // outcome.
                            if (ProfilePhotosClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ProfilePhotosCheckState = true;
                            }
                            else if (ProfilePhotosClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ProfilePhotosCheckState = false;
                            }
                            else
                            {
                                ProfilePhotosCheckState = null;
                            }

                            // Each All call enumerates ProfilePhotosInfoFiles separately, so a
                            // mixed list is walked twice before the null branch is reached.
                            if (ProfilePhotosInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ProfilePhotosSelectedState = true;
                            }
                            else if (ProfilePhotosInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ProfilePhotosSelectedState = false;
                            }
                            else
                            {
                                ProfilePhotosSelectedState = null;
                            }
                            // This updates only the "ProfilePhotos" entry; entries for other
                            // categories keep whatever values they had before.
                            selecteCheckListInfos.Where(c => c.DataName == "ProfilePhotos").FirstOrDefault().IsSelected = ProfilePhotosCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 6)
                        {
                            // Code 6 handles ReplyAttachments from ReplyAttachmentsClassification.
                            if (ReplyAttachmentsClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ReplyAttachmentsCheckState = true;
                            }
                            else if (ReplyAttachmentsClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ReplyAttachmentsCheckState = false;
                            }
                            else
                            {
                                ReplyAttachmentsCheckState = null;
                            }

                            // The selected state for ReplyAttachments is derived from
                            // ReplyAttachmentsInfoFiles with the same all-checked, none-checked or
                            // mixed test.
                            if (ReplyAttachmentsInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                ReplyAttachmentsSelectedState = true;
                            }
                            else if (ReplyAttachmentsInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                ReplyAttachmentsSelectedState = false;
                            }
                            else
                            {
                                ReplyAttachmentsSelectedState = null;
                            }
                            // Writes ReplyAttachmentsCheckState into the "ReplyAttachments" entry,
                            // and that entry must be present for the assignment to succeed.
                            selecteCheckListInfos.Where(c => c.DataName == "ReplyAttachments").FirstOrDefault().IsSelected = ReplyAttachmentsCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 7)
                        {
                            // Code 7 handles Stickers. If every sticker is checked,
                            // StickersCheckState becomes true.
                            if (StickersClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                StickersCheckState = true;
                            }
                            else if (StickersClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                StickersCheckState = false;
                            }
                            else
                            {
                                StickersCheckState = null;
                            }

                            // StickersInfoFiles is evaluated separately, so unchecking a sticker
                            // that is absent from this list leaves StickersSelectedState unchanged
                            // by that item.
                            if (StickersInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                StickersSelectedState = true;
                            }
                            else if (StickersInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                StickersSelectedState = false;
                            }
                            else
                            {
                                StickersSelectedState = null;
                            }
                            // The "Stickers" entry mirrors the classification-based state.
                            selecteCheckListInfos.Where(c => c.DataName == "Stickers").FirstOrDefault().IsSelected = StickersCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 9)
                        {
                            // Code 9 handles VoiceNotes. This branch appears before the one for
                            // code 8, which does not matter because each code matches only one
                            // branch.
                            if (VoiceNotesClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                VoiceNotesCheckState = true;
                            }
                            else if (VoiceNotesClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                VoiceNotesCheckState = false;
                            }
                            else
                            {
                                VoiceNotesCheckState = null;
                            }

                            // VoiceNotesInfoFiles drives VoiceNotesSelectedState through the same
                            // three-state rule.
                            if (VoiceNotesInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                VoiceNotesSelectedState = true;
                            }
                            else if (VoiceNotesInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                VoiceNotesSelectedState = false;
                            }
                            else
                            {
                                VoiceNotesSelectedState = null;
                            }
                            // Copies VoiceNotesCheckState, which may be null, into the
                            // "VoiceNotes" entry's IsSelected.
                            selecteCheckListInfos.Where(c => c.DataName == "VoiceNotes").FirstOrDefault().IsSelected = VoiceNotesCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 8)
                        {
                            // Code 8 handles Video, reading VideoClassification.AllDataFileInfos
                            // for the check state.
                            if (VideoClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                VideoCheckState = true;
                            }
                            else if (VideoClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                VideoCheckState = false;
                            }
                            else
                            {
                                VideoCheckState = null;
                            }

                            // VideoSelectedState comes from VideoInfoFiles. Example: three files
                            // with one checked give null, and three with none checked give false.
                            if (VideoInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                VideoSelectedState = true;
                            }
                            else if (VideoInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                VideoSelectedState = false;
                            }
                            else
                            {
                                VideoSelectedState = null;
                            }
                            // The "Video" entry receives VideoCheckState.
                            selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = VideoCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 2)
                        {
                            // Code 2 handles Audio in the same way.
                            if (AudioClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                AudioCheckState = true;
                            }
                            else if (AudioClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                AudioCheckState = false;
                            }
                            else
                            {
                                AudioCheckState = null;
                            }

                            // AudioInfoFiles supplies the selected state, separate from the
                            // classification list used above.
                            if (AudioInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                AudioSelectedState = true;
                            }
                            else if (AudioInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                AudioSelectedState = false;
                            }
                            else
                            {
                                AudioSelectedState = null;
                            }
                            // The "Audio" entry is updated from AudioCheckState.
                            selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = AudioCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 3)
                        {
                            // Code 3 handles Document through DocumentClassification.
                            if (DocumentClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                DocumentCheckState = true;
                            }
                            else if (DocumentClassification.AllDataFileInfos.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                DocumentCheckState = false;
                            }
                            else
                            {
                                DocumentCheckState = null;
                            }

                            // DocumentSelectedState is computed from DocumentInfoFiles by the same
                            // test.
                            if (DocumentInfoFiles.All((BusinessDataInfo item) => item.IsChecked == true))
                            {
                                DocumentSelectedState = true;
                            }
                            else if (DocumentInfoFiles.All((BusinessDataInfo item) => item.IsChecked == false))
                            {
                                DocumentSelectedState = false;
                            }
                            else
                            {
                                DocumentSelectedState = null;
                            }
                            // Updates the "Document" entry, the last category this handler covers.
                            selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = DocumentCheckState;
                        }
                        // This call runs after whichever branch matched, or after none of them, so
                        // it sees the category states and check-list entry already updated for
                        // this toggle.
                        ChangeAllDataSelected();
                    }
                }, (object b) => IsScaningComplete);
            }
        }
    }
}
