/*
 * Keeps the tri-state check boxes of the WeChat data view in step with the IsChecked flags of
 * individual files. When one file is toggled, OneDataSelectedCommand uses
 * CurrentTbSelectedInfoType to pick the category. It computes a category state from that
 * category's classification and a list state from the matching InfoFiles collection. It then
 * writes the category state into the same-named selecteCheckListInfos entry, and
 * ChangeAllDataSelected folds all entries into IsAllWeChatCheck. ChangeShowDataSelected recomputes
 * only the list state for the current category. Each state is true when every file is checked,
 * false when none is, and null (indeterminate) for a mix.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AppService.Core;
using Prireto_Tookkit_wechat;
using Prireto_Tookkit_wechat.DataModel;
using WeChatDataRecover.Models;
using WeChatDataRecover.Scaner;
using WeChatDataRecover.Tools;
using TS.UI.Presentations;
using WeChatDataRecover.Models.AnalysisDatabaseBackup;
using TSUltData.DataProvider.WeChatData;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of the property builds a new RelayCommand. Its can-execute delegate returns
        /// IsScaningComplete, so toggles made before the scan completes change no check state.
        /// </summary>
        public RelayCommand OneDataSelectedCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Any parameter that is not a WeChatFileInfo is ignored, and
                    // ChangeAllDataSelected is then skipped too.
                    if (p is WeChatFileInfo)
                    {
                        if (CurrentTbSelectedInfoType == 2) //图片
                        {
                            // Enumerable.All returns true on an empty collection, so an empty
                            // AllDataFileInfos gives true. Example: five files with three checked
                            // fail both All tests, so PictureCheckState becomes null.
                            if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                PictureCheckState = true;
                            else if (PictureClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                PictureCheckState = false;
                            else
                                PictureCheckState = null;

                            // This state is derived from PictureInfoFiles, not from the
                            // classification, so the two tests run separately and their results
                            // can differ. For example, every PictureInfoFiles item may be checked
                            // while some classification items are not.
                            if (PictureInfoFiles.All(item => item.IsChecked == true))
                                PictureSelectedState = true;
                            else if (PictureInfoFiles.All(item => item.IsChecked == false))
                                PictureSelectedState = false;
                            else
                                PictureSelectedState = null;

                            // Only the classification-based state is copied to the check list. The
                            // assignment depends on selecteCheckListInfos holding an entry whose
                            // DataName is exactly "Picture".
                            selecteCheckListInfos.Where(c => c.DataName == "Picture").FirstOrDefault().IsSelected = PictureCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 3) //视频
                        {
                            // Videos (type 3) follow the same rule. VideoCheckState comes from
                            // VideoClassification, VideoSelectedState from VideoInfoFiles, and the
                            // "Video" entry receives VideoCheckState.
                            if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                VideoCheckState = true;
                            else if (VideoClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                VideoCheckState = false;
                            else
                                VideoCheckState = null;

                            if (VideoInfoFiles.All(item => item.IsChecked == true))
                                VideoSelectedState = true;
                            else if (VideoInfoFiles.All(item => item.IsChecked == false))
                                VideoSelectedState = false;
                            else
                                VideoSelectedState = null;

                            selecteCheckListInfos.Where(c => c.DataName == "Video").FirstOrDefault().IsSelected = VideoCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 4) //音频
                        {
                            // Audio (type 4) repeats the pattern with AudioClassification and
                            // AudioInfoFiles, then updates the "Audio" entry.
                            if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                AudioCheckState = true;
                            else if (AudioClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                AudioCheckState = false;
                            else
                                AudioCheckState = null;

                            if (AudioInfoFiles.All(item => item.IsChecked == true))
                                AudioSelectedState = true;
                            else if (AudioInfoFiles.All(item => item.IsChecked == false))
                                AudioSelectedState = false;
                            else
                                AudioSelectedState = null;

                            selecteCheckListInfos.Where(c => c.DataName == "Audio").FirstOrDefault().IsSelected = AudioCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 5) //文档
                        {
                            // Documents (type 5) repeat the pattern with DocumentClassification
                            // and DocumentInfoFiles, then update the "Document" entry.
                            if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                DocumentCheckState = true;
                            else if (DocumentClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                DocumentCheckState = false;
                            else
                                DocumentCheckState = null;

                            if (DocumentInfoFiles.All(item => item.IsChecked == true))
                                DocumentSelectedState = true;
                            else if (DocumentInfoFiles.All(item => item.IsChecked == false))
                                DocumentSelectedState = false;
                            else
                                DocumentSelectedState = null;

                            selecteCheckListInfos.Where(c => c.DataName == "Document").FirstOrDefault().IsSelected = DocumentCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 1) //聊天记录
                        {
                            // Chat records (type 1) read AllMessageClassification but store into
                            // MessageCheckState. The property names differ here, so keep them
                            // paired when editing.
                            if (AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                MessageCheckState = true;
                            else if (AllMessageClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                MessageCheckState = false;
                            else
                                MessageCheckState = null;

                            if (MessageInfoFiles.All(item => item.IsChecked == true))
                                MessageSelectedState = true;
                            else if (MessageInfoFiles.All(item => item.IsChecked == false))
                                MessageSelectedState = false;
                            else
                                MessageSelectedState = null;

                            // The check-list entry for chat records is named "Message", not after
                            // the classification.
                            selecteCheckListInfos.Where(c => c.DataName == "Message").FirstOrDefault().IsSelected = MessageCheckState;
                        }
                        else if (CurrentTbSelectedInfoType == 0) //通讯录
                        {
                            // Contacts (type 0) read AllContactsClassification into
                            // ContactsCheckState and update the "Contacts" entry.
                            if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == true))
                                ContactsCheckState = true;
                            else if (AllContactsClassification.AllDataFileInfos.All(item => item.IsChecked == false))
                                ContactsCheckState = false;
                            else
                                ContactsCheckState = null;

                            if (ContactsInfoFiles.All(item => item.IsChecked == true))
                                ContactsSelectedState = true;
                            else if (ContactsInfoFiles.All(item => item.IsChecked == false))
                                ContactsSelectedState = false;
                            else
                                ContactsSelectedState = null;

                            selecteCheckListInfos.Where(c => c.DataName == "Contacts").FirstOrDefault().IsSelected = ContactsCheckState;
                        }

                        // Runs after whichever branch matched, and also when
                        // CurrentTbSelectedInfoType is outside 0–5. This keeps IsAllWeChatCheck
                        // consistent with the check list as it now stands.
                        ChangeAllDataSelected();
                    }
                }, (b) => { return IsScaningComplete; });
            }
        }
        #region 复选框状态改变
        /// <summary>
        /// 改变全部数据选择状态
        /// </summary>
        private void ChangeAllDataSelected()
        {
            // False is tested before true, so an empty selecteCheckListInfos, for which both All
            // calls return true, yields false. Example: entries true, false, true fail both tests
            // and give null.
            if (selecteCheckListInfos.All(item => item.IsSelected == false))
                this.IsAllWeChatCheck = false;
            else if (selecteCheckListInfos.All(item => item.IsSelected == true))
                this.IsAllWeChatCheck = true;
            else
                this.IsAllWeChatCheck = null;
        }
        #endregion

        #region CheckList事件
        /// <summary>
        /// 改变显示数据复选框状态
        /// </summary>
        private void ChangeShowDataSelected()
        {
            // The Count > 0 guard leaves the state untouched for an empty list, because All on an
            // empty collection would otherwise report true. Unlike OneDataSelectedCommand, this
            // method changes neither the classification state, selecteCheckListInfos nor
            // IsAllWeChatCheck.
            if (CurrentTbSelectedInfoType == 0 && ContactsInfoFiles.Count > 0) //联系人
            {
                if (ContactsInfoFiles.All(item => item.IsChecked == true))
                    ContactsSelectedState = true;
                else if (ContactsInfoFiles.All(item => item.IsChecked == false))
                    ContactsSelectedState = false;
                else
                    ContactsSelectedState = null;
            }

            // Only the block matching CurrentTbSelectedInfoType can run, so at most one list state
            // changes per call.
            if (CurrentTbSelectedInfoType == 1 && MessageInfoFiles.Count > 0) //聊天记录
            {
                if (MessageInfoFiles.All(item => item.IsChecked == true))
                    MessageSelectedState = true;
                else if (MessageInfoFiles.All(item => item.IsChecked == false))
                    MessageSelectedState = false;
                else
                    MessageSelectedState = null;
            }

            if (CurrentTbSelectedInfoType == 2 && PictureInfoFiles.Count > 0) //图片
            {
                if (PictureInfoFiles.All(item => item.IsChecked == true))
                    PictureSelectedState = true;
                else if (PictureInfoFiles.All(item => item.IsChecked == false))
                    PictureSelectedState = false;
                else
                    PictureSelectedState = null;
            }

            // Types 3, 4 and 5 apply the same guarded rule to the video, audio and document lists.
            if (CurrentTbSelectedInfoType == 3 && VideoInfoFiles.Count > 0)
            {
                if (VideoInfoFiles.All(item => item.IsChecked == true))
                    VideoSelectedState = true;
                else if (VideoInfoFiles.All(item => item.IsChecked == false))
                    VideoSelectedState = false;
                else
                    VideoSelectedState = null;
            }

            if (CurrentTbSelectedInfoType == 4 && AudioInfoFiles.Count > 0)
            {
                if (AudioInfoFiles.All(item => item.IsChecked == true))
                    AudioSelectedState = true;
                else if (AudioInfoFiles.All(item => item.IsChecked == false))
                    AudioSelectedState = false;
                else
                    AudioSelectedState = null;
            }

            if (CurrentTbSelectedInfoType == 5 && DocumentInfoFiles.Count > 0)
            {
                if (DocumentInfoFiles.All(item => item.IsChecked == true))
                    DocumentSelectedState = true;
                else if (DocumentInfoFiles.All(item => item.IsChecked == false))
                    DocumentSelectedState = false;
                else
                    DocumentSelectedState = null;
            }
        }
        #endregion
    }
}
