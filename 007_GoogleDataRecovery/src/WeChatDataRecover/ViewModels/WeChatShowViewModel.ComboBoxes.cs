/*
 * Two combo-box commands switch what the WeChat result lists show. The account command finds the
 * message and contacts entries whose account string occurs in the selected value. It copies their
 * classified lists and counts into the shared MessageClassification and ContactsClassification,
 * then rebuilds the visible lists for the current filter. The data command stores the filter
 * ("all", "deleted", or anything else for existing items) in CurrentComboxType, which the account
 * command reads on later switches. It then rebuilds the list for the current tab from either the
 * search results or the full classification. Both commands reset search counts and the selected
 * rows, and both end by calling ChangeShowDataSelected.
 */
using AppService.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.ViewModels
{
    public partial class WeChatShowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of this property builds a new RelayCommand; its argument is the selected
        /// account value, and its ToString is tested against each entry's AccountInfoStr.
        /// </summary>
        public RelayCommand ComboxChangeAccountCommand
        {
            get
            {
                return new RelayCommand(new Action
                    <object>(p =>
                    {
                        // A null argument skips both lookups, but the code still recomputes
                        // AllDataCountTotal and calls ChangeShowDataSelected below.
                        if (p != null)
                        {
                            string accountPath = p.ToString();
                            // The loop does not stop at the first match, and the test is a
                            // substring test. If several account strings occur in the path, each
                            // matching entry is applied in turn and the last one decides what
                            // stays. For example, a path containing "ab12" matches both "ab" and
                            // "ab12".
                            foreach (var messageFiles in MessageListFiles)
                            {
                                // Empty account strings must be skipped because every string
                                // contains "", so such an entry would match any account.
                                if (messageFiles == null || string.IsNullOrEmpty(messageFiles.AccountInfoStr))
                                    continue;
                                if (accountPath.Contains(messageFiles.AccountInfoStr))
                                {
                                    // The six assignments replace the shared classification's
                                    // lists and counts with this entry's, so a later filter change
                                    // through ComboxChangeDataCommand works on this account.
                                    MessageClassification.AllDataFileInfos =
                                       messageFiles.MessageClassList.AllDataFileInfos;
                                    MessageClassification.AllDataFileCount = messageFiles.MessageClassList.AllDataFileCount;
                                    MessageClassification.ExistDataFileInfos =
                                        messageFiles.MessageClassList.ExistDataFileInfos;
                                    MessageClassification.ExistDataFileCount =
                                        messageFiles.MessageClassList.ExistDataFileCount;
                                    MessageClassification.DeletedDataFileInfos =
                                        messageFiles.MessageClassList.DeletedDataFileInfos;
                                    MessageClassification.DeletedDataFileCount =
                                        messageFiles.MessageClassList.DeletedDataFileCount;
                                    // CurrentComboxType is set by ComboxChangeDataCommand. "all"
                                    // and "deleted" pick those lists; any other value, including
                                    // null before a filter has been chosen, falls to the
                                    // existing-items list.
                                    if (CurrentComboxType == "all")
                                    {
                                        // The OrderByDescending applied to an already sorted
                                        // sequence becomes the only primary key. Because LINQ
                                        // sorting is stable, rows with equal MessageData keep the
                                        // IsDeleteStr order from the first sort.
                                        MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(MessageClassification.AllDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            OrderByDescending(m => m.MessageData));
                                    }
                                    else if (CurrentComboxType == "deleted")
                                    {
                                        MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(MessageClassification.DeletedDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            OrderByDescending(m => m.MessageData));
                                    }
                                    else
                                    {
                                        MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(MessageClassification.ExistDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            OrderByDescending(m => m.MessageData));
                                    }

                                    // The search count is the size of the filtered list, while the
                                    // total counts every row of the account. For example, 10 rows
                                    // with 3 deleted under "deleted" gives 3 and 10.
                                    MessageSearchCountTotal = MessageInfoFiles.Count;
                                    MessageCountTotal = MessageClassification.AllDataFileInfos.Count;
                                    // This picks the first row of the new list, or null when the
                                    // filtered list is empty.
                                    SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                                }
                            }
                            // This loop mirrors the message loop: substring matching, no early
                            // exit, and the last matching entry wins.
                            foreach (var contactsFiles in ContactsListFiles)
                            {
                                // As in the message loop, entries with no account string are
                                // skipped.
                                if (contactsFiles == null || string.IsNullOrEmpty(contactsFiles.AccountInfoStr))
                                    continue;
                                if (accountPath.Contains(contactsFiles.AccountInfoStr))
                                {
                                    ContactsClassification.AllDataFileInfos =
                                        contactsFiles.ContactsClassList.AllDataFileInfos;
                                    ContactsClassification.AllDataFileCount =
                                        contactsFiles.ContactsClassList.AllDataFileCount;
                                    ContactsClassification.ExistDataFileInfos =
                                        contactsFiles.ContactsClassList.ExistDataFileInfos;
                                    ContactsClassification.ExistDataFileCount =
                                        contactsFiles.ContactsClassList.ExistDataFileCount;
                                    ContactsClassification.DeletedDataFileInfos =
                                        contactsFiles.ContactsClassList.DeletedDataFileInfos;
                                    ContactsClassification.DeletedDataFileCount =
                                        contactsFiles.ContactsClassList.DeletedDataFileCount;
                                    if (CurrentComboxType == "all")
                                    {
                                        // Unlike the message sort, ThenBy keeps IsDeleteStr as the
                                        // primary key and uses ContactsName only to break ties.
                                        ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(ContactsClassification.AllDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            ThenBy(q => q.ContactsName));
                                    }
                                    else if (CurrentComboxType == "deleted")
                                    {
                                        ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(ContactsClassification.DeletedDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            ThenBy(q => q.ContactsName));
                                    }
                                    else
                                    {
                                        ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                                        >(ContactsClassification.ExistDataFileInfos.ToList().
                                            OrderBy(n => n.IsDeleteStr).
                                            ThenBy(q => q.ContactsName));
                                    }

                                    // The same split as for messages applies: the search count
                                    // reflects the filter, and ContactsCountTotal counts all of
                                    // the account's contacts.
                                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                                    ContactsCountTotal = ContactsClassification.AllDataFileInfos.Count;
                                    SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                                }
                            }
                        }
                        // This sum runs even when no entry matched or the argument was null, so it
                        // adds whatever totals were last set; picture, audio, video and document
                        // totals are not changed here. For example, 4 contacts, 20 messages and
                        // zero elsewhere give 24.
                        AllDataCountTotal = ContactsCountTotal +
                                            MessageCountTotal +
                                            PictureCountTotal +
                                            AudioCountTotal +
                                            VideoCountTotal +
                                            DocumentCountTotal;
                        // This call runs last, after the lists, counts and selections hold the new
                        // account's data.
                        ChangeShowDataSelected();
                    }));
            }
        }

        /// <summary>
        /// Each read builds a new command; its argument's ToString is the filter key compared with
        /// "all" and "deleted".
        /// </summary>
        public RelayCommand ComboxChangeDataCommand
        {
            get
            {
                return new RelayCommand(new Action<object>(p =>
                {
                    var combxoSelectedType = p.ToString();
                    List<WeChatFileInfo> allDataFileInfos = null;
                    // The filter is stored before the rebuild so that a later account switch
                    // applies the same filter.
                    CurrentComboxType = combxoSelectedType;
                    if (combxoSelectedType == "all")
                    {
                        // Only the values 0 and 1 rebuild a list: 0 rebuilds contacts and 1
                        // rebuilds messages. Any other CurrentTbSelectedInfoType leaves both
                        // collections as they were, but the count and selection steps at the end
                        // still run.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            // Search results are used only when trimKeyWord is non-empty and
                            // equals oldTrimKeyWord; otherwise the current account's full
                            // classification is used. For example, "tom" and "tom" picks
                            // SearchClassification, but "tom" and "to" falls back to
                            // ContactsClassification.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                // This list belongs to the account last applied by
                                // ComboxChangeAccountCommand.
                                allDataFileInfos = ContactsClassification.AllDataFileInfos.ToList();
                            }
                            // Contacts are ordered by IsDeleteStr first and then by ContactsName,
                            // matching the account command's contacts sort.
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                            >(allDataFileInfos.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }

                        if (CurrentTbSelectedInfoType == 1)
                        {
                            // The same search-or-full choice applies, but here it chooses message
                            // rows for tab 1.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.AllDataFileInfos.ToList();
                            }
                            else
                            {
                                allDataFileInfos = MessageClassification.AllDataFileInfos.ToList();
                            }
                            // The final order is by MessageData descending, with IsDeleteStr order
                            // kept only among rows whose MessageData ties.
                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo>
                            (allDataFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }
                    else if (combxoSelectedType == "deleted")
                    {
                        // The deleted branch mirrors the "all" branch, drawing from the
                        // DeletedDataFileInfos lists instead.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                allDataFileInfos = ContactsClassification.DeletedDataFileInfos.ToList();
                            }
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>
                            (allDataFileInfos.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }

                        if (CurrentTbSelectedInfoType == 1)
                        {
                            // While the same keyword is still active, the deleted filter narrows
                            // the search results rather than the whole account.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.DeletedDataFileInfos.ToList();
                            }
                            else
                            {
                                allDataFileInfos = MessageClassification.DeletedDataFileInfos.ToList();
                            }

                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                            >(allDataFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }
                    else
                    {
                        // Any filter value other than "all" or "deleted" shows existing items,
                        // matching the account command's fallback.
                        if (CurrentTbSelectedInfoType == 0)
                        {
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                allDataFileInfos = ContactsClassification.ExistDataFileInfos.ToList();
                            }
                            ContactsInfoFiles = new AsyncObservableCollection<WeChatFileInfo>
                            (allDataFileInfos.OrderBy(n => n.IsDeleteStr).ThenBy(q => q.ContactsName));
                        }

                        if (CurrentTbSelectedInfoType == 1)
                        {
                            // The condition is identical to the other branches: a new or cleared
                            // keyword falls back to MessageClassification.
                            if (trimKeyWord != null && trimKeyWord != "" && oldTrimKeyWord == trimKeyWord)
                            {
                                allDataFileInfos = SearchClassification.ExistDataFileInfos.ToList();
                            }
                            else
                            {
                                allDataFileInfos = MessageClassification.ExistDataFileInfos.ToList();
                            }

                            MessageInfoFiles = new AsyncObservableCollection<WeChatFileInfo
                            >(allDataFileInfos.OrderBy(n => n.IsDeleteStr).OrderByDescending(m => m.MessageData));
                        }
                    }

                    // Both counts and both selections are refreshed, including those of the list
                    // that was not rebuilt, so the other tab's count and selection are reset from
                    // its current collection.
                    ContactsSearchCountTotal = ContactsInfoFiles.Count;
                    MessageSearchCountTotal = MessageInfoFiles.Count;
                    // Selection moves to the first row, or to null when the list is empty.
                    SelectedMessageInfo = MessageInfoFiles.FirstOrDefault();
                    SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    // This call comes after the collections and selections are updated, as in the
                    // account command.
                    ChangeShowDataSelected();
                }));
            }
        }
    }
}
