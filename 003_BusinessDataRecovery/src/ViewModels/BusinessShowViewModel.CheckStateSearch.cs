/*
 * Filters the file list shown under the active category tab by a typed keyword, then recomputes
 * the tri-state "select all" checkbox values that go with the lists. The search command copies the
 * active category's full file set, narrows it through SearchDataFiles and swaps in a freshly
 * ordered collection. It then refreshes the shown count of all ten categories and finally calls
 * ChangeShowDataSelected, so the tab's header checkbox matches the new rows. ChangeAllDataSelected
 * separately derives AllDataCheckState by weighing selecteCheckListInfos against visibCount. The
 * code shares CurrentTbSelectedInfoType, trimKeyWord, oldTrimKeyWord and the per-category
 * collections, counts and selected states.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BusinessDataRecovery.Common;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.ModelViews;
using BusinessDataRecovery.ViewModels.Messages;
using BusinessDataRecovery.Views;
using BusinessDataRecovery.Views.Actions;
using BusinessDataRecovery.Views.Controls;
using AppService;
using AppService.Callback;
using AppService.Core;
using AppService.process;
using log4net;
using Microsoft.Win32;
using TS.UI.Presentations;
using BusinessDataRecovery.Operation;
using NotifyTaskCompletion = TS.UI.Presentations.NotifyTaskCompletion;
using TS.UI.Framework;

namespace BusinessDataRecovery.ViewModels
{
    public partial class BusinessShowViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// The getter builds a new RelayCommand on every read, so each binding that reads it gets
        /// its own instance. All instances run the same lambda and act on the same view-model
        /// fields. The command parameter p carries the keyword text and is turned into a string
        /// with ToString.
        /// </summary>
        public TS.UI.Presentations.RelayCommand SearchDataCommand
        {
            get
            {
                return new TS.UI.Presentations.RelayCommand(p =>
                {
                    // Only space characters are stripped here and on the next line, so tabs and
                    // other whitespace stay in the keyword; for example "  cat  " becomes "cat"
                    // but "\tcat" keeps its tab.
                    this.trimKeyWord = p.ToString().TrimStart(' ');
                    // The trimmed keyword is stored both in trimKeyWord, which the filter calls
                    // below read, and in SearchKeyword.
                    SearchKeyword = this.trimKeyWord = this.trimKeyWord.TrimEnd(' ');
                    List<BusinessDataInfo> listData = null;
                    // These are separate if statements, but only the block whose enum value equals
                    // CurrentTbSelectedInfoType runs, so a search replaces only the active tab's
                    // collection. Other tabs keep whatever filtered content they last had. If no
                    // value matches, nothing is replaced, but the counts and the check state below
                    // are still recomputed.
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.WallPaperInfoType)
                    {
                        logger.Info("Business Search WallPaperInfoType Key===>" + this.trimKeyWord);
                        // The list is rebuilt from the classification's full AllDataFileInfos each
                        // time, so every search starts from all files and not from the previous
                        // filtered result. A later, shorter keyword can therefore bring back rows
                        // an earlier search hid.
                        listData = new List<BusinessDataInfo>(WallPaperClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, trimKeyWord);
                        // A new collection is assigned instead of changing the old one in place,
                        // ordered newest CreateTime first.
                        WallPaperInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.AnimatedGifsInfoType)
                    {
                        // Same copy, filter and replace steps as the wallpaper block, for animated
                        // GIFs, ordered by CreateTime.
                        listData = new List<BusinessDataInfo>(AnimatedGifsClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        AnimatedGifsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ImagesInfoType)
                    {
                        logger.Info("Business Search ImagesInfoType Key===>" + this.trimKeyWord);
                        listData = new List<BusinessDataInfo>(ImagesClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        ImagesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ProfilePhotosInfoType)
                    {
                        listData = new List<BusinessDataInfo>(ProfilePhotosClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        ProfilePhotosInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));

                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ReplyAttachmentsInfoType)
                    {
                        // Reply attachments follow the same steps and are ordered newest first by
                        // CreateTime.
                        listData = new List<BusinessDataInfo>(ReplyAttachmentsClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        ReplyAttachmentsInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));

                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.StickersInfoType)
                    {
                        listData = new List<BusinessDataInfo>(StickersClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        StickersInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.VoiceNotesInfoType)
                    {
                        listData = new List<BusinessDataInfo>(VoiceNotesClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        // Voice notes are ordered by DataSize, largest first, unlike the
                        // image-like categories above, which sort by CreateTime.
                        VoiceNotesInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.DataSize));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.VideoInfoType)
                    {
                        listData = new List<BusinessDataInfo>(VideoClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        VideoInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.CreateTime));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.AudioInfoType)
                    {
                        listData = new List<BusinessDataInfo>(AudioClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        // Audio also sorts by DataSize descending, so the biggest file is listed
                        // first.
                        AudioInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.DataSize));
                    }
                    if (CurrentTbSelectedInfoType == (int)BusinessInfoType.DocumentInfoType)
                    {
                        listData = new List<BusinessDataInfo>(DocumentClassification.AllDataFileInfos.ToList());
                        listData = SearchDataFiles(listData, this.trimKeyWord);
                        // Documents sort by DataSize descending as well, which makes this the
                        // third and last size-ordered category.
                        DocumentInfoFiles = new AsyncObservableCollection<BusinessDataInfo>(listData.OrderByDescending(m => m.DataSize));
                    }
                    // All ten totals are refreshed, not only the active one. Inactive tabs just
                    // re-read their current collections, so each total always equals the row count
                    // that tab now holds.
                    WallPaperSearchCountTotal = WallPaperInfoFiles.Count;
                    AnimatedGifsSearchCountTotal = AnimatedGifsInfoFiles.Count;
                    ImagesSearchCountTotal = ImagesInfoFiles.Count;
                    ProfilePhotosSearchCountTotal = ProfilePhotosInfoFiles.Count;
                    ReplyAttachmentsSearchCountTotal = ReplyAttachmentsInfoFiles.Count;
                    StickersSearchCountTotal = StickersInfoFiles.Count;
                    VoiceNotesSearchCountTotal = VoiceNotesInfoFiles.Count;
                    VideoSearchCountTotal = VideoInfoFiles.Count;
                    AudioSearchCountTotal = AudioInfoFiles.Count;
                    DocumentSearchCountTotal = DocumentInfoFiles.Count;
                    // Records the keyword of the last completed search.
                    oldTrimKeyWord = trimKeyWord;
                    // This call must come after the collection is replaced, because it reads the
                    // IsChecked flags of the new collection to set the tab's header checkbox.
                    ChangeShowDataSelected();
                });
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Sets AllDataCheckState to false when nothing is selected, to true when the selected
        /// entries cover visibCount, and to null for a partial selection. When the list length
        /// matches visibCount it decides on the flags alone; otherwise it counts the selected
        /// entries.
        /// </summary>
        private void ChangeAllDataSelected()
        {
            // In this branch a full list is a full selection. For example, 4 entries with
            // visibCount 4 and all selected give true, while 2 of 4 selected give null. With an
            // empty list and visibCount 0, All returns true for the first test, so the state
            // becomes false.
            if (selecteCheckListInfos.Count == visibCount)
            {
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
                    // A null value is the indeterminate state for a mixed selection.
                    AllDataCheckState = null;
                }
                return;
            }
            // Here the list length differs from visibCount. If no entry is selected, the state is
            // false whatever the two counts are.
            if (selecteCheckListInfos.All(item => item.IsSelected == false))
            {
                AllDataCheckState = false;
                return;
            }
            // Counts the selected entries and compares the count with visibCount. For example,
            // with 5 entries and visibCount 3, 3 selected gives true, while 2 or 4 selected give
            // null, because only an exact match gives true.
            var currentCount = 0;
            foreach (var item in selecteCheckListInfos)
            {
                if (item.IsSelected == true)
                {
                    currentCount++;
                }
            }
            if (currentCount == visibCount)
            {
                AllDataCheckState = true;
            }
            else
            {
                AllDataCheckState = null;
            }
        }

        /// <summary>
        /// Applies the same tri-state rule to the IsChecked flags of the active tab's collection
        /// only: all checked gives true, none checked gives false, a mix gives null.
        /// </summary>
        private void ChangeShowDataSelected()
        {
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.WallPaperInfoType)
            {
                // The Count guard matters because All returns true on an empty sequence. Without
                // it, a search with no hits would set the state to true; with it, an empty result
                // leaves the previous state as it was.
                if (WallPaperInfoFiles.Count > 0)
                {
                    if (WallPaperInfoFiles.All(item => item.IsChecked == true))
                    {
                        WallPaperSelectedState = true;
                    }
                    else if (WallPaperInfoFiles.All(item => item.IsChecked == false))
                    {
                        WallPaperSelectedState = false;
                    }
                    else
                    {
                        // A mix of checked and unchecked wallpapers puts the header checkbox in
                        // its indeterminate state.
                        WallPaperSelectedState = null;
                    }
                }
            }
            // Animated GIFs use the same guard and rule as the wallpaper block.
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.AnimatedGifsInfoType)
            {
                if (AnimatedGifsInfoFiles.Count > 0)
                {
                    if (AnimatedGifsInfoFiles.All(item => item.IsChecked == true))
                    {
                        AnimatedGifsSelectedState = true;
                    }
                    else if (AnimatedGifsInfoFiles.All(item => item.IsChecked == false))
                    {
                        AnimatedGifsSelectedState = false;
                    }
                    else
                    {
                        AnimatedGifsSelectedState = null;
                    }
                }
            }
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ImagesInfoType)
            {
                if (ImagesInfoFiles.Count > 0)
                {
                    if (ImagesInfoFiles.All(item => item.IsChecked == true))
                    {
                        ImagesSelectedState = true;
                    }
                    else if (ImagesInfoFiles.All(item => item.IsChecked == false))
                    {
                        ImagesSelectedState = false;
                    }
                    else
                    {
                        ImagesSelectedState = null;
                    }
                }
            }
            // Profile photos use the same guard, so an empty filtered list keeps the old
            // ProfilePhotosSelectedState.
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ProfilePhotosInfoType)
            {
                if (ProfilePhotosInfoFiles.Count > 0)
                {
                    if (ProfilePhotosInfoFiles.All(item => item.IsChecked == true))
                    {
                        ProfilePhotosSelectedState = true;
                    }
                    else if (ProfilePhotosInfoFiles.All(item => item.IsChecked == false))
                    {
                        ProfilePhotosSelectedState = false;
                    }
                    else
                    {
                        ProfilePhotosSelectedState = null;
                    }
                }
            }
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.ReplyAttachmentsInfoType)
            {
                if (ReplyAttachmentsInfoFiles.Count > 0)
                {
                    if (ReplyAttachmentsInfoFiles.All(item => item.IsChecked == true))
                    {
                        ReplyAttachmentsSelectedState = true;
                    }
                    else if (ReplyAttachmentsInfoFiles.All(item => item.IsChecked == false))
                    {
                        ReplyAttachmentsSelectedState = false;
                    }
                    else
                    {
                        ReplyAttachmentsSelectedState = null;
                    }
                }
            }
            // Stickers follow the same three outcomes: true, false or null.
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.StickersInfoType)
            {
                if (StickersInfoFiles.Count > 0)
                {
                    if (StickersInfoFiles.All(item => item.IsChecked == true))
                    {
                        StickersSelectedState = true;
                    }
                    else if (StickersInfoFiles.All(item => item.IsChecked == false))
                    {
                        StickersSelectedState = false;
                    }
                    else
                    {
                        StickersSelectedState = null;
                    }
                }
            }
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.VoiceNotesInfoType)
            {
                if (VoiceNotesInfoFiles.Count > 0)
                {
                    if (VoiceNotesInfoFiles.All(item => item.IsChecked == true))
                    {
                        VoiceNotesSelectedState = true;
                    }
                    else if (VoiceNotesInfoFiles.All(item => item.IsChecked == false))
                    {
                        VoiceNotesSelectedState = false;
                    }
                    else
                    {
                        VoiceNotesSelectedState = null;
                    }
                }
            }
            // Videos use the same rule; this is reached after a search and sets VideoSelectedState
            // from the rows the search left visible.
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.VideoInfoType)
            {
                if (VideoInfoFiles.Count > 0)
                {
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
                }
            }
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.AudioInfoType)
            {
                if (AudioInfoFiles.Count > 0)
                {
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
                }
            }
            // Documents are the last category checked. As in every block, a non-empty list is
            // required before the state changes.
            if (CurrentTbSelectedInfoType == (int)BusinessInfoType.DocumentInfoType)
            {
                if (DocumentInfoFiles.Count > 0)
                {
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
                }
            }
        }
        #endregion
    }
}
