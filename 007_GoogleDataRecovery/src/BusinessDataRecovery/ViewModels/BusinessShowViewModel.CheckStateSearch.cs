/*
 * Keeps the tri-state "select all" checkboxes in step with item selection, and runs the keyword
 * search for whichever category tab is current. ChangeAllDataSelected derives AllDataCheckState by
 * comparing selecteCheckListInfos with visibCount. ChangeShowDataSelected derives the selected
 * state of the current tab's collection only. SearchDataCommand trims the keyword, filters the
 * current tab's full classification through SearchDataFiles, and swaps in a newly sorted
 * collection. It then refreshes every category's search count, records the keyword and ends with
 * ChangeShowDataSelected, so the tab's checkbox matches the filtered items.
 */
using System.Collections.Generic;
using System.Linq;
using static BusinessDataRecovery.Models.BusinessDataInfoEnums;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Sets AllDataCheckState to false when nothing is chosen, to true when the chosen items
        /// match visibCount, and to null (mixed) otherwise; an empty list always yields false,
        /// because All returns true on an empty sequence.
        /// </summary>
        private void ChangeAllDataSelected()
        {
            // When the list size equals visibCount, the state comes straight from the items. For
            // example, with 3 items, visibCount 3 and flags true, true, false, neither All test
            // passes, so the result is null.
            if (this.selecteCheckListInfos.Count == this.visibCount)
            {
                if (this.selecteCheckListInfos.All((BusinessDataRecovery.Models.SelecteCheckListInfo item) => {
                    // A null value never matches, so a single null item stops the whole list
                    // counting as all-unchosen.
                    return item.IsSelected == false;
                }))
                {
                    this.AllDataCheckState = false;
                }
                else if (this.selecteCheckListInfos.All((BusinessDataRecovery.Models.SelecteCheckListInfo item) => {
                    return item.IsSelected == true;
                }))
                {
                    this.AllDataCheckState = true;
                }
                else
                {
                    this.AllDataCheckState = null;
                }
            }
            else if (this.selecteCheckListInfos.All((BusinessDataRecovery.Models.SelecteCheckListInfo item) => {
                return item.IsSelected == false;
            }))
            {
                this.AllDataCheckState = false;
            }
            else
            {
                // Counts the chosen items and compares that count with visibCount rather than with
                // the list size. For example, 5 items with visibCount 3 and 3 chosen gives true,
                // while 2 chosen gives null.
                int num = 0;
                foreach (BusinessDataRecovery.Models.SelecteCheckListInfo selecteCheckListInfo in this.selecteCheckListInfos)
                {
                    if (selecteCheckListInfo.IsSelected == true)
                    {
                        num++;
                    }
                }
                // A count above visibCount also fails this equality and falls to null.
                if (num == this.visibCount)
                {
                    this.AllDataCheckState = true;
                }
                else
                {
                    this.AllDataCheckState = null;
                }
            }
        }

        /// <summary>
        /// Only the block whose type equals CurrentTbSelectedInfoType runs, so the other categories
        /// keep their earlier selected state. Each block applies the same rule: all true gives
        /// true, all false gives false, and anything else gives null.
        /// </summary>
        private void ChangeShowDataSelected()
        {
            // The Count > 0 guard matters: All on an empty collection returns true, so without it
            // an empty tab would show as fully selected. An empty tab instead keeps whatever state
            // it had before.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.WallPaper && this.WallPaperInfoFiles.Count > 0)
            {
                if (this.WallPaperInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    // Items with a null IsChecked match neither test, so they push the group to
                    // the mixed state.
                    return item.IsChecked == true;
                }))
                {
                    this.WallPaperSelectedState = true;
                }
                else if (this.WallPaperInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.WallPaperSelectedState = false;
                }
                else
                {
                    this.WallPaperSelectedState = null;
                }
            }
            // Same three-way rule for the animated GIF tab, with the same empty-collection guard.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.AnimatedGifs && this.AnimatedGifsInfoFiles.Count > 0)
            {
                if (this.AnimatedGifsInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.AnimatedGifsSelectedState = true;
                }
                else if (this.AnimatedGifsInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.AnimatedGifsSelectedState = false;
                }
                else
                {
                    this.AnimatedGifsSelectedState = null;
                }
            }
            // Same rule for the images tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Images && this.ImagesInfoFiles.Count > 0)
            {
                if (this.ImagesInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.ImagesSelectedState = true;
                }
                else if (this.ImagesInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.ImagesSelectedState = false;
                }
                else
                {
                    this.ImagesSelectedState = null;
                }
            }
            // Same rule for the profile photo tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.ProfilePhotos && this.ProfilePhotosInfoFiles.Count > 0)
            {
                if (this.ProfilePhotosInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.ProfilePhotosSelectedState = true;
                }
                else if (this.ProfilePhotosInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.ProfilePhotosSelectedState = false;
                }
                else
                {
                    this.ProfilePhotosSelectedState = null;
                }
            }
            // Same rule for the reply attachment tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.ReplyAttachments && this.ReplyAttachmentsInfoFiles.Count > 0)
            {
                if (this.ReplyAttachmentsInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.ReplyAttachmentsSelectedState = true;
                }
                else if (this.ReplyAttachmentsInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.ReplyAttachmentsSelectedState = false;
                }
                else
                {
                    this.ReplyAttachmentsSelectedState = null;
                }
            }
            // Same rule for the sticker tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Stickers && this.StickersInfoFiles.Count > 0)
            {
                if (this.StickersInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.StickersSelectedState = true;
                }
                else if (this.StickersInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.StickersSelectedState = false;
                }
                else
                {
                    this.StickersSelectedState = null;
                }
            }
            // Same rule for the voice note tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.VoiceNotes && this.VoiceNotesInfoFiles.Count > 0)
            {
                if (this.VoiceNotesInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.VoiceNotesSelectedState = true;
                }
                else if (this.VoiceNotesInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.VoiceNotesSelectedState = false;
                }
                else
                {
                    this.VoiceNotesSelectedState = null;
                }
            }
            // Same rule for the video tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Video && this.VideoInfoFiles.Count > 0)
            {
                if (this.VideoInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.VideoSelectedState = true;
                }
                else if (this.VideoInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.VideoSelectedState = false;
                }
                else
                {
                    this.VideoSelectedState = null;
                }
            }
            // Same rule for the audio tab.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Audio && this.AudioInfoFiles.Count > 0)
            {
                if (this.AudioInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.AudioSelectedState = true;
                }
                else if (this.AudioInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.AudioSelectedState = false;
                }
                else
                {
                    this.AudioSelectedState = null;
                }
            }
            // Same rule for the document tab, the last category checked.
            if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Document && this.DocumentInfoFiles.Count > 0)
            {
                if (this.DocumentInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == true;
                }))
                {
                    this.DocumentSelectedState = true;
                }
                else if (this.DocumentInfoFiles.All((BusinessDataRecovery.Models.BusinessDataInfo item) => {
                    return item.IsChecked == false;
                }))
                {
                    this.DocumentSelectedState = false;
                }
                else
                {
                    this.DocumentSelectedState = null;
                }
            }
        }

        /// <summary>
        /// The getter builds a new RelayCommand on every read. The command parameter must be
        /// non-null, since ToString is called on it first.
        /// </summary>
        public TS.UI.Presentations.RelayCommand SearchDataCommand
        {
            get
            {
                // The handler rebuilds only the current tab's collection, so the other tabs keep
                // the contents of earlier searches.
                return new TS.UI.Presentations.RelayCommand(delegate (object p) {
                    // Only space characters are stripped; tabs and other whitespace stay. For
                    // example, "  cat  " becomes "cat" after both trims.
                    this.trimKeyWord = p.ToString().TrimStart(new char[] { ' ' });
                    // The trimmed keyword is written back to SearchKeyword, so the bound search
                    // text loses its outer spaces too.
                    this.SearchKeyword = this.trimKeyWord = this.trimKeyWord.TrimEnd(new char[] { ' ' });
                    // If CurrentTbSelectedInfoType matches none of the ten types, list stays null,
                    // no block runs and no collection changes.
                    List<BusinessDataRecovery.Models.BusinessDataInfo> list = null;
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.WallPaper)
                    {
                        // Only the wallpaper and image searches write the keyword to the log.
                        this.logger.Info("Business Search WallPaperInfoType Key===>" + this.trimKeyWord);
                        // The search starts from the classification's full AllDataFileInfos, not
                        // from the collection currently shown, so a shorter or changed keyword can
                        // bring back items an earlier search left out.
                        list = this.SearchDataFiles(this.WallPaperClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        // The shown collection is replaced with a new AsyncObservableCollection
                        // rather than edited in place, ordered by CreateTime with the newest
                        // first.
                        this.WallPaperInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.AnimatedGifs)
                    {
                        // Animated GIFs follow the same pattern as wallpapers, without logging.
                        list = this.SearchDataFiles(this.AnimatedGifsClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.AnimatedGifsInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Images)
                    {
                        this.logger.Info("Business Search ImagesInfoType Key===>" + this.trimKeyWord);
                        // Images are ordered newest first by CreateTime.
                        list = this.SearchDataFiles(this.ImagesClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.ImagesInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.ProfilePhotos)
                    {
                        // Profile photos are ordered newest first by CreateTime.
                        list = this.SearchDataFiles(this.ProfilePhotosClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.ProfilePhotosInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.ReplyAttachments)
                    {
                        // Reply attachments are ordered newest first by CreateTime.
                        list = this.SearchDataFiles(this.ReplyAttachmentsClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.ReplyAttachmentsInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Stickers)
                    {
                        // Stickers are ordered newest first by CreateTime.
                        list = this.SearchDataFiles(this.StickersClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.StickersInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.VoiceNotes)
                    {
                        // Voice notes are ordered by DataSize, largest first, instead of by
                        // creation time.
                        list = this.SearchDataFiles(this.VoiceNotesClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.VoiceNotesInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.DataSize));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Video)
                    {
                        // Video is ordered newest first by CreateTime.
                        list = this.SearchDataFiles(this.VideoClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.VideoInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.CreateTime));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Audio)
                    {
                        // Audio is ordered by DataSize, largest first.
                        list = this.SearchDataFiles(this.AudioClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.AudioInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.DataSize));
                    }
                    if (this.CurrentTbSelectedInfoType == BusinessMoreInfoType.Document)
                    {
                        // Documents are ordered by DataSize, largest first.
                        list = this.SearchDataFiles(this.DocumentClassification.AllDataFileInfos.ToList<BusinessDataRecovery.Models.BusinessDataInfo>(), this.trimKeyWord);
                        this.DocumentInfoFiles = new AppService.Core.AsyncObservableCollection<BusinessDataRecovery.Models.BusinessDataInfo>(list.OrderByDescending((BusinessDataRecovery.Models.BusinessDataInfo m) => m.DataSize));
                    }
                    // All ten counts are reassigned even though at most one collection was
                    // rebuilt; the others simply take the size of their current collections.
                    this.WallPaperSearchCountTotal = this.WallPaperInfoFiles.Count;
                    this.AnimatedGifsSearchCountTotal = this.AnimatedGifsInfoFiles.Count;
                    this.ImagesSearchCountTotal = this.ImagesInfoFiles.Count;
                    this.ProfilePhotosSearchCountTotal = this.ProfilePhotosInfoFiles.Count;
                    this.ReplyAttachmentsSearchCountTotal = this.ReplyAttachmentsInfoFiles.Count;
                    this.StickersSearchCountTotal = this.StickersInfoFiles.Count;
                    this.VoiceNotesSearchCountTotal = this.VoiceNotesInfoFiles.Count;
                    this.VideoSearchCountTotal = this.VideoInfoFiles.Count;
                    this.AudioSearchCountTotal = this.AudioInfoFiles.Count;
                    this.DocumentSearchCountTotal = this.DocumentInfoFiles.Count;
                    // Records the keyword this search applied, after all collections and counts
                    // are updated.
                    this.oldTrimKeyWord = this.trimKeyWord;
                    // Runs last so that the current tab's checkbox reflects the newly filtered
                    // collection; if the search matched nothing, the empty-collection guard leaves
                    // the previous state in place.
                    this.ChangeShowDataSelected();
                }, null);
            }
        }
    }
}
