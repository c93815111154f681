/*
 * Keeps the per-category check states in step after a single item is ticked or unticked. When the
 * command runs, it picks the category that matches the active tab. It then recounts the IsChecked
 * flags of that category's classified files and of its file list, and turns each count into a
 * three-state value: true when every item is checked, false when none is, and null when mixed. The
 * classification-wide value is copied onto the matching entry in selecteCheckListInfos.
 * ChangeAllDataSelected then runs for every valid parameter, and the command can only execute once
 * IsScaningComplete is true.
 */
using BusinessDataRecovery.Models;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;
using static BusinessDataRecovery.Models.BusinessDataInfoEnums;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// The command parameter must be a BusinessDataInfo; any other value, or null, makes the
        /// command do nothing at all.
        /// </summary>
        public RelayCommand OneDataSelectedCommand
        {
            // Each read of this property builds a new RelayCommand, so two reads never return the
            // same instance; the second lambda passed below is the can-execute test, which reads
            // IsScaningComplete.
            get
            {
                return new RelayCommand((p) =>
                {
                    // The as cast yields null both for a null parameter and for an object of
                    // another type, so both cases leave through the same early return.
                    var dataInfo = p as BusinessDataInfo;
                    if (dataInfo is null)
                    {
                        // Returning here also skips ChangeAllDataSelected, so nothing is refreshed
                        // for a parameter that is not a BusinessDataInfo.
                        return;
                    }
                    // Only the branch for the tab that is active now is recomputed; the other
                    // categories keep the states they already had. Every branch below repeats the
                    // same three steps with its own collections, properties and list key.
                    if (CurrentTbSelectedInfoType == BusinessMoreInfoType.WallPaper)
                    {
                        // All returns true on an empty sequence, and this test runs before the
                        // all-false one, so a category with no classified files ends up with a
                        // check state of true rather than false.
                        if (WallPaperClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            WallPaperCheckState = true;
                        }
                        else if (WallPaperClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            WallPaperCheckState = false;
                        }
                        else
                        {
                            // Mixed case: three files with two checked fail both All tests above
                            // and give null, the indeterminate value.
                            WallPaperCheckState = null;
                        }
                        // The selected state is counted the same way but over WallPaperInfoFiles
                        // instead of the classification, so the two states can differ when the two
                        // collections hold different items.
                        if (WallPaperInfoFiles.All((item) => item.IsChecked == true))
                        {
                            WallPaperSelectedState = true;
                        }
                        else if (WallPaperInfoFiles.All((item) => item.IsChecked == false))
                        {
                            WallPaperSelectedState = false;
                        }
                        else
                        {
                            WallPaperSelectedState = null;
                        }
                        // The summary entry is found by the literal DataName "WallPaper" and the
                        // result is used directly on the next line, so selecteCheckListInfos has
                        // to hold an entry with exactly this name whenever this tab is active.
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "WallPaper").FirstOrDefault();
                        // The summary entry receives the classification-wide check state, not the
                        // selected state computed just above.
                        info.IsSelected = WallPaperCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.AnimatedGifs)
                    {
                        // Same recount as the wall paper branch, applied to the animated GIF
                        // collections and the "AnimatedGifs" list entry.
                        if (AnimatedGifsClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            AnimatedGifsCheckState = true;
                        }
                        else if (AnimatedGifsClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            AnimatedGifsCheckState = false;
                        }
                        else
                        {
                            AnimatedGifsCheckState = null;
                        }
                        if (AnimatedGifsInfoFiles.All((item) => item.IsChecked == true))
                        {
                            AnimatedGifsSelectedState = true;
                        }
                        else if (AnimatedGifsInfoFiles.All((item) => item.IsChecked == false))
                        {
                            AnimatedGifsSelectedState = false;
                        }
                        else
                        {
                            AnimatedGifsSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "AnimatedGifs").FirstOrDefault();
                        info.IsSelected = AnimatedGifsCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Images)
                    {
                        // Same recount for images. For example, if ImagesClassification holds one
                        // checked file and ImagesInfoFiles holds only unchecked ones,
                        // ImagesCheckState becomes null while ImagesSelectedState becomes false.
                        if (ImagesClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            ImagesCheckState = true;
                        }
                        else if (ImagesClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            ImagesCheckState = false;
                        }
                        else
                        {
                            ImagesCheckState = null;
                        }
                        if (ImagesInfoFiles.All((item) => item.IsChecked == true))
                        {
                            ImagesSelectedState = true;
                        }
                        else if (ImagesInfoFiles.All((item) => item.IsChecked == false))
                        {
                            ImagesSelectedState = false;
                        }
                        else
                        {
                            ImagesSelectedState = null;
                        }
                        // As in every branch, the key string must match the DataName stored in
                        // selecteCheckListInfos character for character, because the comparison is
                        // an ordinal string equality.
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "Images").FirstOrDefault();
                        info.IsSelected = ImagesCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.ProfilePhotos)
                    {
                        // Same recount for profile photos, writing ProfilePhotosCheckState and
                        // ProfilePhotosSelectedState and then the "ProfilePhotos" list entry.
                        if (ProfilePhotosClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            ProfilePhotosCheckState = true;
                        }
                        else if (ProfilePhotosClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            ProfilePhotosCheckState = false;
                        }
                        else
                        {
                            ProfilePhotosCheckState = null;
                        }
                        if (ProfilePhotosInfoFiles.All((item) => item.IsChecked == true))
                        {
                            ProfilePhotosSelectedState = true;
                        }
                        else if (ProfilePhotosInfoFiles.All((item) => item.IsChecked == false))
                        {
                            ProfilePhotosSelectedState = false;
                        }
                        else
                        {
                            ProfilePhotosSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "ProfilePhotos").FirstOrDefault();
                        info.IsSelected = ProfilePhotosCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.ReplyAttachments)
                    {
                        // Same recount for reply attachments, ending with the "ReplyAttachments"
                        // list entry.
                        if (ReplyAttachmentsClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            ReplyAttachmentsCheckState = true;
                        }
                        else if (ReplyAttachmentsClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            ReplyAttachmentsCheckState = false;
                        }
                        else
                        {
                            ReplyAttachmentsCheckState = null;
                        }
                        if (ReplyAttachmentsInfoFiles.All((item) => item.IsChecked == true))
                        {
                            ReplyAttachmentsSelectedState = true;
                        }
                        else if (ReplyAttachmentsInfoFiles.All((item) => item.IsChecked == false))
                        {
                            ReplyAttachmentsSelectedState = false;
                        }
                        else
                        {
                            ReplyAttachmentsSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "ReplyAttachments").FirstOrDefault();
                        info.IsSelected = ReplyAttachmentsCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Stickers)
                    {
                        // Same recount for stickers, ending with the "Stickers" list entry.
                        if (StickersClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            StickersCheckState = true;
                        }
                        else if (StickersClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            StickersCheckState = false;
                        }
                        else
                        {
                            StickersCheckState = null;
                        }
                        if (StickersInfoFiles.All((item) => item.IsChecked == true))
                        {
                            StickersSelectedState = true;
                        }
                        else if (StickersInfoFiles.All((item) => item.IsChecked == false))
                        {
                            StickersSelectedState = false;
                        }
                        else
                        {
                            StickersSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "Stickers").FirstOrDefault();
                        info.IsSelected = StickersCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.VoiceNotes)
                    {
                        // Same recount for voice notes, ending with the "VoiceNotes" list entry.
                        if (VoiceNotesClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            VoiceNotesCheckState = true;
                        }
                        else if (VoiceNotesClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            VoiceNotesCheckState = false;
                        }
                        else
                        {
                            VoiceNotesCheckState = null;
                        }
                        if (VoiceNotesInfoFiles.All((item) => item.IsChecked == true))
                        {
                            VoiceNotesSelectedState = true;
                        }
                        else if (VoiceNotesInfoFiles.All((item) => item.IsChecked == false))
                        {
                            VoiceNotesSelectedState = false;
                        }
                        else
                        {
                            VoiceNotesSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "VoiceNotes").FirstOrDefault();
                        info.IsSelected = VoiceNotesCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Video)
                    {
                        // Same recount for video. Each All call walks the whole collection until
                        // the first item that fails the test, so one tick can cost up to four full
                        // passes over the video files.
                        if (VideoClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            VideoCheckState = true;
                        }
                        else if (VideoClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            VideoCheckState = false;
                        }
                        else
                        {
                            VideoCheckState = null;
                        }

                        if (VideoInfoFiles.All((item) => item.IsChecked == true))
                        {
                            VideoSelectedState = true;
                        }
                        else if (VideoInfoFiles.All((item) => item.IsChecked == false))
                        {
                            VideoSelectedState = false;
                        }
                        else
                        {
                            VideoSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "Video").FirstOrDefault();
                        info.IsSelected = VideoCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Audio)
                    {
                        // Same recount for audio, ending with the "Audio" list entry.
                        if (AudioClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            AudioCheckState = true;
                        }
                        else if (AudioClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            AudioCheckState = false;
                        }
                        else
                        {
                            AudioCheckState = null;
                        }

                        if (AudioInfoFiles.All((item) => item.IsChecked == true))
                        {
                            AudioSelectedState = true;
                        }
                        else if (AudioInfoFiles.All((item) => item.IsChecked == false))
                        {
                            AudioSelectedState = false;
                        }
                        else
                        {
                            AudioSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "Audio").FirstOrDefault();
                        info.IsSelected = AudioCheckState;
                    }
                    else if (CurrentTbSelectedInfoType == BusinessMoreInfoType.Document)
                    {
                        // Same recount for documents, ending with the "Document" list entry. If
                        // the active tab type matches none of these branches, no category state
                        // changes.
                        if (DocumentClassification.AllDataFileInfos.All((item) => item.IsChecked == true))
                        {
                            DocumentCheckState = true;
                        }
                        else if (DocumentClassification.AllDataFileInfos.All((item) => item.IsChecked == false))
                        {
                            DocumentCheckState = false;
                        }
                        else
                        {
                            DocumentCheckState = null;
                        }

                        if (DocumentInfoFiles.All((item) => item.IsChecked == true))
                        {
                            DocumentSelectedState = true;
                        }
                        else if (DocumentInfoFiles.All((item) => item.IsChecked == false))
                        {
                            DocumentSelectedState = false;
                        }
                        else
                        {
                            DocumentSelectedState = null;
                        }
                        var info = selecteCheckListInfos.Where((c) => c.DataName == "Document").FirstOrDefault();
                        info.IsSelected = DocumentCheckState;

                    }
                    // Runs after whichever branch was taken, and also when the tab type matched no
                    // branch, so the overall selection is rebuilt from the per-category values as
                    // they stand after this update.
                    ChangeAllDataSelected();
                },
                (b) => IsScaningComplete);
            }
        }
        #endregion
    }
}
