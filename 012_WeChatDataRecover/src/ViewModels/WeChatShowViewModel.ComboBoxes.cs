/*
 * Two command properties rebuild the contact and message lists shown by this view model when a
 * combo box selection changes. The account command finds the per-account message and contacts file
 * lists whose account string appears in the selected text, copies their all, existing and deleted
 * groups into the shared classification objects, and rebuilds the visible lists with the filter
 * stored in CurrentComboxType. The data command stores the chosen filter in CurrentComboxType,
 * then rebuilds the list for the active tab, drawing from the search results when a keyword search
 * is current. The filter command reads whatever the account command last copied into the
 * classification objects, so the account switch decides what a later filter change can show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Microsoft.Win32;

using AppService.Core;

using WeChatDataRecover.Models;
using TS.UI.Presentations;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each get returns a new RelayCommand, so the binding receives a fresh command object
        /// every time it reads the property. The parameter is the selected account text, and
        /// ToString is called on it, so it must be non-null.
        /// </summary>
        public RelayCommand ComboxChangeAccountCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    string cur = p.ToString();
                    // Matching is by substring: a file matches when its AccountInfoStr occurs
                    // anywhere in the selected text. More than one file can match, and each match
                    // overwrites the classification fields, so the last matching file in
                    // MessageListFiles wins. If none matches, the previous account's data stays
                    // shown.
                    foreach (MessageInfoFilesList dataFile in MessageListFiles)
                    {
                        if (dataFile == null)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(dataFile.AccountInfoStr))
                            continue;

                        if (cur.Contains(dataFile.AccountInfoStr))
                        {
                            //clear show data and add matched data to show
                            //message
                            this.MessageClassification.AllDataFileInfos = dataFile.MessageClassList.AllDataFileInfos;
                            // The six groups are assigned by reference from the file's own
                            // MessageClassList rather than copied item by item, so
                            // MessageClassification then points at that account's collections.
                            this.MessageClassification.AllDataFileCount = dataFile.MessageClassList.AllDataFileCount;

                            this.MessageClassification.ExistDataFileInfos = dataFile.MessageClassList.ExistDataFileInfos;
                            this.MessageClassification.ExistDataFileCount = dataFile.MessageClassList.ExistDataFileCount;

                            this.MessageClassification.DeletedDataFileInfos = dataFile.MessageClassList.DeletedDataFileInfos;
                            this.MessageClassification.DeletedDataFileCount = dataFile.MessageClassList.DeletedDataFileCount;


                            // The filter left by the last ComboxChangeDataCommand is reused here:
                            // "all" and "deleted" pick those groups, and any other value,
                            // including an unset one, falls back to the existing group.
                            if (CurrentComboxType == "all")
                            {
                                // The second OrderByDescending makes MessageData the primary sort
                                // key. Because LINQ sorting is stable, items with equal
                                // MessageData keep the IsDeleteStr order from the first OrderBy.
                                MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(MessageClassification.AllDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));

                            }
                            else if (CurrentComboxType == "deleted")
                            {
                                MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(MessageClassification.DeletedDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                            }
                            else
                            {
                                MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(MessageClassification.ExistDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                            }

                            // SearchCount is the size of the filtered list now visible, while
                            // CountTotal is always the size of the all group. For example, an
                            // account with 10 messages, 3 of them deleted, under the "deleted"
                            // filter gives 3 and 10.
                            this.MessageSearchCountTotal = this.MessageInfoFiles.Count;
                            this.MessageCountTotal = this.MessageClassification.AllDataFileInfos.Count;

                            // FirstOrDefault yields null when the filtered list is empty, which
                            // leaves nothing selected.
                            this.SelectedMessageInfo = this.MessageInfoFiles.FirstOrDefault();
                        }
                    }
                    // The contacts pass repeats the message pass with the same substring matching
                    // and last-match-wins rule. The two passes are independent, so an account can
                    // match in one list and not in the other.
                    foreach (ContactsInfoFilesList dataFile in ContactsListFiles)
                    {
                        if (dataFile == null || string.IsNullOrEmpty(dataFile.AccountInfoStr))
                        {
                            continue;
                        }
                        if (cur.Contains(dataFile.AccountInfoStr))
                        {
                            //clear show data and add matched data to show
                            //Contacts
                            this.ContactsClassification.AllDataFileInfos = dataFile.ContactsClassList.AllDataFileInfos;
                            this.ContactsClassification.AllDataFileCount = dataFile.ContactsClassList.AllDataFileCount;

                            this.ContactsClassification.ExistDataFileInfos = dataFile.ContactsClassList.ExistDataFileInfos;
                            this.ContactsClassification.ExistDataFileCount = dataFile.ContactsClassList.ExistDataFileCount;

                            this.ContactsClassification.DeletedDataFileInfos = dataFile.ContactsClassList.DeletedDataFileInfos;
                            this.ContactsClassification.DeletedDataFileCount = dataFile.ContactsClassList.DeletedDataFileCount;

                            if (CurrentComboxType == "all")
                            {
                                // Contacts use ThenBy, so here IsDeleteStr stays the primary key
                                // and ContactsName only orders items within each IsDeleteStr
                                // value.
                                ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(ContactsClassification.AllDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                            }
                            else if (CurrentComboxType == "deleted")
                            {
                                ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(ContactsClassification.DeletedDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                            }
                            else
                            {
                                ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(ContactsClassification.ExistDataFileInfos.ToList().OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                            }

                            this.ContactsSearchCountTotal = this.ContactsInfoFiles.Count;
                            this.ContactsCountTotal = this.ContactsClassification.AllDataFileInfos.Count;

                            this.SelectedContactsInfo = this.ContactsInfoFiles.FirstOrDefault();
                        }
                    }
                    // Only the contacts and message totals are refreshed above. The picture,
                    // audio, video and document totals enter the sum with whatever values they
                    // already hold.
                    AllDataCountTotal = ContactsCountTotal + MessageCountTotal +
                                        PictureCountTotal + AudioCountTotal + VideoCountTotal + DocumentCountTotal;
                    // ChangeShowDataSelected runs only after both lists, counts and selections are
                    // updated.
                    ChangeShowDataSelected();

                });
            }
        }
        public RelayCommand ComboxChangeDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The filter is stored before the lists are rebuilt, so a later account switch
                    // applies the same filter.
                    string cur = p.ToString();
                    List<WeChatFileInfo> datas = null;
                    CurrentComboxType = cur;
                    if (cur == "all")
                    {
                        
                        // CurrentTbSelectedInfoType picks the tab: 0 rebuilds only the contacts
                        // list and 1 rebuilds only the messages list. Any other value leaves both
                        // lists as they were.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            // Search results are used only when a non-empty trimmed keyword equals
                            // oldTrimKeyWord. For example, "abc" and "abc" read
                            // SearchClassification, while "abc" and "ab" fall back to the full
                            // contacts groups.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = ContactsClassification.AllDataFileInfos.ToList();
                            }
                      
                            // The ToList snapshot is sorted into a new collection that replaces
                            // ContactsInfoFiles rather than changing the old collection in place.
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }
                        if (CurrentTbSelectedInfoType == 1)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = MessageClassification.AllDataFileInfos.ToList();
                            }
                            // The same two-step ordering as in the account command applies, so
                            // MessageData decides the order and IsDeleteStr only breaks ties.
                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }
                    else if (cur == "deleted")
                    {
                        // This branch mirrors the "all" branch but reads the deleted groups,
                        // either from SearchClassification or from the full classification.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = ContactsClassification.DeletedDataFileInfos.ToList();
                            }
                           
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }
                        if (CurrentTbSelectedInfoType == 1)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = MessageClassification.DeletedDataFileInfos.ToList();
                            }
                        
                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }
                    else
                    {
                        // Any filter value other than "all" or "deleted" lands here and shows the
                        // existing groups.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = ContactsClassification.ExistDataFileInfos.ToList();
                            }
                      
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }
                        if (CurrentTbSelectedInfoType == 1)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                datas = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                datas = MessageClassification.ExistDataFileInfos.ToList();
                            }
                         
                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>(datas.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }
                    // Both counts are refreshed even though only one list was rebuilt. The
                    // untouched list's count is simply re-read from its current contents.
                    this.ContactsSearchCountTotal = this.ContactsInfoFiles.Count;
                    this.MessageSearchCountTotal = this.MessageInfoFiles.Count;
                    // Both selections are reset to the first item, or null when a list is empty,
                    // including the list on the tab that was not rebuilt.
                    this.SelectedMessageInfo = this.MessageInfoFiles.FirstOrDefault();
                    this.SelectedContactsInfo = this.ContactsInfoFiles.FirstOrDefault();
                    ChangeShowDataSelected();
                });
            }
        }
    }
}
