/*
 * Implements the select-all and show-all checkbox commands of the WeChat result view, keeping
 * three levels in step: the per-item IsChecked flags, each category's tri-state check and
 * selected-state properties, and the matching entry in selecteCheckListInfos.
 * AllDataSelectedCommand fans one bool? out to six categories (contacts, messages, pictures,
 * videos, audio, documents) by setting each category's check state and running DataSelectedCommand
 * with a tag string naming that category. DataSelectedCommand applies the state to every item of
 * the tagged classification, while ShowAllSelectedCommand applies it only to the category's
 * InfoFiles list and then derives the category check state from the full item list. Both finish by
 * calling ChangeAllDataSelected, and all three report CanExecute as IsScaningComplete.
 */
using AppService.Core;
using log4net;
using System;
using System.Linq;
using TS.UI.Presentations;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        #region 全选

        /// <summary>
        /// Each get builds a new RelayCommand. The parameter is cast straight to bool?, so it
        /// carries true, false or null, and it is pushed into every category whose total count is
        /// zero or more; a category with a negative total is left untouched.
        /// </summary>
        public RelayCommand AllDataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {
                        // The check state is set here because DataSelectedCommand only updates the
                        // items, the check-list entry and ContactsSelectedState, not
                        // ContactsCheckState.
                        if (ContactsCountTotal >= 0)
                        {
                            this.ContactsCheckState = (bool?)p;
                            // Each Execute call ends in ChangeAllDataSelected, so one select-all
                            // click runs it once per included category, up to six times in a row.
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_ContactsSelectedAll"));
                        }
                        if (MessageCountTotal >= 0)
                        {
                            this.MessageCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_MessagesSelectedAll"));
                        }

                        if (PictureCountTotal >= 0)
                        {
                            this.PictureCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_PictureSelectedAll"));
                        }

                        if (VideoCountTotal >= 0)
                        {
                            this.VideoCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_VideoSelectedAll"));
                        }

                        if (AudioCountTotal >= 0)
                        {
                            this.AudioCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_AudioSelectedAll"));
                        }

                        if (DocumentCountTotal >= 0)
                        {
                            this.DocumentCheckState = (bool?)p;
                            DataSelectedCommand.Execute(new Tuple<bool?, string>((bool?)p, "data_DocumentSelectedAll"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only failures in this lambda land here, such as a parameter that is not
                        // a bool?; exceptions inside DataSelectedCommand are caught by its own
                        // handler, so later categories still run after one of them fails.
                        logger.Error($"AllDataSelectedCommand Exception===>" + ex);
                    }
                },
                (b) => IsScaningComplete);
            }
        }



        /// <summary>
        /// Expects a Tuple&lt;bool?, string&gt; whose second item is one of the six
        /// data_*SelectedAll tags. The tag picks which classification to update; an unmatched tag
        /// changes no category but still reaches ChangeAllDataSelected.
        /// </summary>
        public RelayCommand DataSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {

                        // Any other parameter type makes this cast throw, and a null parameter
                        // fails on the next line; both are logged by the catch below and nothing
                        // is changed.
                        var data = (Tuple<bool?, string>)p;
                        var currentState = data.Item1;
                        var currentTag = data.Item2;

                        //处理联系人全选
                        if (currentTag == "data_ContactsSelectedAll")
                        {
                            foreach (var item in this.AllContactsClassification.AllDataFileInfos)
                            {
                                // Only items whose state differs are assigned, so items already in
                                // the target state get no setter call.
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            // An entry with this DataName must exist: FirstOrDefault would
                            // otherwise return null, the next line would throw into the catch, and
                            // ChangeAllDataSelected would be skipped.
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                            item3.IsSelected = currentState;
                            // This writes ContactsSelectedState, a separate property from
                            // ContactsCheckState, which the caller sets.
                            this.ContactsSelectedState = currentState;
                        }

                        //处理消息全选
                        else if (currentTag == "data_MessagesSelectedAll")
                        {
                            foreach (var item in this.AllMessageClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            // Messages map to the singular entry name Message, the one category
                            // whose DataName differs from its tag beyond the data_ prefix and
                            // SelectedAll suffix.
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                            item3.IsSelected = currentState;
                            this.MessageSelectedState = currentState;
                        }

                        //处理照片全选
                        else if (currentTag == "data_PictureSelectedAll")
                        {
                            foreach (var item in this.PictureClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                            item3.IsSelected = currentState;
                            this.PictureSelectedState = currentState;
                        }

                        //处理视频全选
                        else if (currentTag == "data_VideoSelectedAll")
                        {
                            foreach (var item in this.VideoClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                            item3.IsSelected = currentState;
                            this.VideoSelectedState = currentState;
                        }

                        //处理语音全选
                        else if (currentTag == "data_AudioSelectedAll")
                        {
                            foreach (var item in this.AudioClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                            item3.IsSelected = currentState;
                            this.AudioSelectedState = currentState;
                        }

                        //处理文档全选
                        else if (currentTag == "data_DocumentSelectedAll")
                        {
                            foreach (var item in this.DocumentClassification.AllDataFileInfos)
                            {
                                if (item.IsChecked != currentState)
                                    item.IsChecked = currentState;
                            }
                            var item3 = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                            item3.IsSelected = currentState;
                            this.DocumentSelectedState = currentState;
                        }
                        // Runs after whichever branch matched, so ChangeAllDataSelected sees the
                        // category's items, list entry and selected state already updated.
                        this.ChangeAllDataSelected();
                    }
                    catch (Exception ex)
                    {
                        logger.Error($"CheckBox Tree Exception===>" + ex);
                    }
                },
                (b) => IsScaningComplete);
            }
        }

        #endregion 全选

        #region 单选
        /// <summary>
        /// Handles a checkbox over the items currently listed for one category, which may be fewer
        /// than all items of its classification. Unlike DataSelectedCommand it has no try/catch, so
        /// a bad parameter or a missing check-list entry throws to the caller, and it writes the
        /// category's CheckState instead of a SelectedState property.
        /// </summary>
        public RelayCommand ShowAllSelectedCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Same Tuple<bool?, string> parameter as DataSelectedCommand: the clicked
                    // state and a tag naming the category.
                    var data = (Tuple<bool?, string>)p;
                    var currentState = data.Item1;
                    var currentTag = data.Item2;

                    // Pictures and videos use data_*ShowAll tags, while audio, documents, contacts
                    // and messages reuse the data_*SelectedAll tags that DataSelectedCommand also
                    // accepts.
                    if (currentTag == "data_PictureShowAll")
                    {
                        // Only the shown items are toggled; items of the classification outside
                        // PictureInfoFiles keep their state.
                        foreach (var item in this.PictureInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }
                        // When the shown list is as long as the full classification, the click is
                        // taken to cover every item, so the category state is simply the clicked
                        // state; the comparison is by count alone.
                        if (this.PictureInfoFiles.Count == this.PictureClassification.AllDataFileInfos.Count)
                        {
                            this.PictureCheckState = currentState;
                        }
                        else
                        {
                            // Otherwise the state comes from all items: all checked gives true,
                            // all unchecked gives false, anything else, including any item whose
                            // IsChecked is null, gives null. For example, with 10 pictures and 4
                            // shown, checking the 4 while the other 6 are unchecked yields null;
                            // if the 6 were already checked it yields true.
                            if (this.PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                PictureCheckState = true;
                            }
                            else if (this.PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                PictureCheckState = false;
                            }
                            else
                            {
                                PictureCheckState = null;
                            }
                        }
                        // The check-list entry takes the derived PictureCheckState rather than the
                        // clicked value, so a partial selection shows as null there too.
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault();
                        item3.IsSelected = PictureCheckState;
                    }
                    else if (currentTag == "data_VideoShowAll")
                    {
                        foreach (var item in this.VideoInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }

                        // Same rule as pictures: equal counts copy the clicked state, otherwise
                        // the full video list decides between true, false and null.
                        if (this.VideoInfoFiles.Count == this.VideoClassification.AllDataFileInfos.Count)
                        {
                            this.VideoCheckState = currentState;
                        }
                        else
                        {
                            if (this.VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                VideoCheckState = true;
                            }
                            else if (this.VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                VideoCheckState = false;
                            }
                            else
                            {
                                VideoCheckState = null;
                            }
                        }
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault();
                        item3.IsSelected = VideoCheckState;
                    }
                    else if (currentTag == "data_AudioSelectedAll")
                    {
                        // Audio is keyed by data_AudioSelectedAll, the same tag
                        // DataSelectedCommand uses to select every audio item, but here only
                        // AudioInfoFiles are toggled.
                        foreach (var item in this.AudioInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }

                        // Equal counts copy the clicked state; otherwise the full audio list
                        // decides, as in the picture branch.
                        if (this.AudioInfoFiles.Count == this.AudioClassification.AllDataFileInfos.Count)
                        {
                            this.AudioCheckState = currentState;
                        }
                        else
                        {
                            if (this.AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                AudioCheckState = true;
                            }
                            else if (this.AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                AudioCheckState = false;
                            }
                            else
                            {
                                AudioCheckState = null;
                            }
                        }
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault();
                        item3.IsSelected = AudioCheckState;
                    }
                    else if (currentTag == "data_DocumentSelectedAll")
                    {
                        foreach (var item in this.DocumentInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }

                        // Documents follow the same count check and tri-state derivation as the
                        // other categories.
                        if (this.DocumentInfoFiles.Count == this.DocumentClassification.AllDataFileInfos.Count)
                        {
                            this.DocumentCheckState = currentState;
                        }
                        else
                        {
                            if (this.DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                DocumentCheckState = true;
                            }
                            else if (this.DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                DocumentCheckState = false;
                            }
                            else
                            {
                                DocumentCheckState = null;
                            }
                        }
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault();
                        item3.IsSelected = DocumentCheckState;
                    }
                    else if (currentTag == "data_ContactsSelectedAll")
                    {
                        foreach (var item in this.ContactsInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }

                        // Contacts compare against AllContactsClassification, the same source
                        // DataSelectedCommand toggles in full.
                        if (this.ContactsInfoFiles.Count == this.AllContactsClassification.AllDataFileInfos.Count)
                        {
                            this.ContactsCheckState = currentState;
                        }
                        else
                        {
                            if (this.AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                ContactsCheckState = true;
                            }
                            else if (this.AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                ContactsCheckState = false;
                            }
                            else
                            {
                                ContactsCheckState = null;
                            }
                        }
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault();
                        item3.IsSelected = ContactsCheckState;
                    }
                    else if (currentTag == "data_MessagesSelectedAll")
                    {
                        foreach (var item in this.MessageInfoFiles)
                        {
                            if (item.IsChecked != currentState)
                                item.IsChecked = currentState;
                        }
                        // Messages compare against AllMessageClassification; with 5 messages total
                        // and 5 shown, the clicked state is copied as is.
                        if (this.MessageInfoFiles.Count == this.AllMessageClassification.AllDataFileInfos.Count)
                        {
                            this.MessageCheckState = currentState;
                        }
                        else
                        {
                            if (this.AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                            {
                                MessageCheckState = true;
                            }
                            else if (this.AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                            {
                                MessageCheckState = false;
                            }
                            else
                            {
                                MessageCheckState = null;
                            }
                        }
                        // The entry name here is Message, singular, matching the name
                        // DataSelectedCommand looks up for messages.
                        var item3 = selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault();
                        item3.IsSelected = MessageCheckState;
                    }
                    // Runs for every tag, matched or not, after the category state and check-list
                    // entry are set, so ChangeAllDataSelected sees the new values.
                    this.ChangeAllDataSelected();
                },
                (b) => IsScaningComplete);
            }
        }
        #endregion 单选
    }
}
