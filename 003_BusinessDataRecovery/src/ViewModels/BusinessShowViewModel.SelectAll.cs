/*
 * Handles the select-all and clear-all toggle for the voice notes, audio and document panels of
 * the scan result view. The command parameter carries the requested check value and a key naming
 * the panel. The matching branch sets IsChecked on each item in that panel's shown list. It then
 * works out the category's three-way check state from its full item set, copies that state onto
 * the matching SelecteCheckListInfo entry, and finally calls ChangeAllDataSelected. The command
 * can run only when IsScaningComplete is true.
 */
using AppService.Core;
using BusinessDataRecovery.Common;
using BusinessDataRecovery.DataModel;
using BusinessDataRecovery.Models;
using BusinessDataRecovery.ProcData;
using BusinessDataRecovery.Properties;
using TS.UI.Presentations;
using System;
using System.Linq;
using TS.UI;
using BusinessDataRecovery.NativeProc;

namespace BusinessDataRecovery.ViewModels
{
    /// <summary>
    /// 扫描结果界面 右侧展示界面VM
    /// </summary>
    public partial class BusinessShowViewModel : ViewModelBase
    {
        /// <summary>
        /// 全选 非全选的命令
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            // Each read of this property builds and returns a new RelayCommand instance with the
            // same execute and can-execute logic.
            get
            {
                return new RelayCommand(p =>
                {
                    // Item1 is the requested state (true, false or null) and Item2 is the key that
                    // picks the panel; a key that matches no branch skips straight to
                    // ChangeAllDataSelected.
                    Tuple<bool?, string> tuple = p as Tuple<bool?, string>;
                    bool? allSelected = tuple.Item1;
                    string item = tuple.Item2;
                    if (item == "data_VoiceNotesSelectedAll")//全选/非全选 
                    {
                        foreach (BusinessDataInfo item2 in VoiceNotesInfoFiles)
                        {
                            // Only items whose state differs from the request are written, so
                            // items that already match are left as they are.
                            if (item2.IsChecked != allSelected)
                            {
                                item2.IsChecked = allSelected;
                            }
                        }
                        // When the shown list holds as many items as the whole category, the
                        // requested value becomes the category state without a scan. Otherwise the
                        // full set decides: with 3 of 10 items shown, the 3 now checked and the
                        // other 7 unchecked, the result is null, meaning mixed.
                        if (VoiceNotesInfoFiles.Count == VoiceNotesClassification.AllDataFileInfos.Count)
                        {
                            VoiceNotesCheckState = allSelected;
                        }
                        else if (VoiceNotesClassification.AllDataFileInfos.All(info => info.IsChecked == true))
                        {
                            VoiceNotesCheckState = true;
                        }
                        else if (VoiceNotesClassification.AllDataFileInfos.All(info => info.IsChecked == false))
                        {
                            VoiceNotesCheckState = false;
                        }
                        else
                        {
                            VoiceNotesCheckState = null;
                        }
                        // The DataName text links this panel's state to its entry in
                        // selecteCheckListInfos, which receives the same three-way value.
                        SelecteCheckListInfo selectBookMarkInfo = selecteCheckListInfos.Where(c => c.DataName == "VoiceNotes").FirstOrDefault();
                        selectBookMarkInfo.IsSelected = VoiceNotesCheckState;
                    }
                    else if (item == "data_AudioSelectedAll")
                    {
                        // These are the same steps as the voice notes branch, applied to the audio
                        // items, AudioCheckState and the "Audio" entry.
                        foreach (BusinessDataInfo item3 in AudioInfoFiles)
                        {
                            if (item3.IsChecked != allSelected)
                            {
                                item3.IsChecked = allSelected;
                            }
                        }
                        // Equal counts are used as the sign that the shown list covers the whole
                        // audio category.
                        if (AudioInfoFiles.Count == AudioClassification.AllDataFileInfos.Count)
                        {
                            AudioCheckState = allSelected;
                        }
                        else if (AudioClassification.AllDataFileInfos.All(info => info.IsChecked == true))
                        {
                            AudioCheckState = true;
                        }
                        else if (AudioClassification.AllDataFileInfos.All(info => info.IsChecked == false))
                        {
                            AudioCheckState = false;
                        }
                        else
                        {
                            AudioCheckState = null;
                        }
                        SelecteCheckListInfo selectBookMarkInfo = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                        selectBookMarkInfo.IsSelected = AudioCheckState;
                    }
                    else if (item == "data_DocumentSelectedAll")
                    {
                        // These are the same steps again for the document items,
                        // DocumentCheckState and the "Document" entry.
                        foreach (BusinessDataInfo item4 in DocumentInfoFiles)
                        {
                            if (item4.IsChecked != allSelected)
                            {
                                item4.IsChecked = allSelected;
                            }
                        }
                        if (DocumentInfoFiles.Count == DocumentClassification.AllDataFileInfos.Count)
                        {
                            DocumentCheckState = allSelected;
                        }
                        else if (DocumentClassification.AllDataFileInfos.All(info => info.IsChecked == true))
                        {
                            DocumentCheckState = true;
                        }
                        else if (DocumentClassification.AllDataFileInfos.All(info => info.IsChecked == false))
                        {
                            DocumentCheckState = false;
                        }
                        else
                        {
                            DocumentCheckState = null;
                        }
                        SelecteCheckListInfo selectBookMarkInfo = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                        selectBookMarkInfo.IsSelected = DocumentCheckState;
                    }
                    // This call runs after whichever branch ran, and also when no key matched.
                    ChangeAllDataSelected();
                }, (b) => this.IsScaningComplete == true);
            }
        }

    }
}
