/*
 * Derives the header check-box state for the scan-result list on the current tab from the check
 * marks of that tab's items. The method reads CurrentTbSelectedInfoType, picks the matching
 * collection and writes a nullable bool to that collection's selected-state property. The value is
 * true when every item is checked, false when every item is unchecked, and null when they are
 * mixed. On the contacts tab it also points SelectedContactsInfo at the first contact. A tab whose
 * collection is empty keeps its previous state.
 */
using System.Linq;
using DeleteDataRecover.Models;
using AppService.Core;
using DeleteDataRecover.ViewModels;
using System.Windows;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel : ViewModelBase
    {
        #region 扫描结果数据展示界面

         /// <summary>
         /// Tab codes handled are 0 contacts, 1 messages, 2 message files, 3 call history, 4
         /// pictures, 5 videos, 6 audio and 7 documents; any other value changes nothing. Each
         /// block compares against a distinct constant, so at most one block runs per call.
         /// </summary>
         void ChangeShowDataSelected()
        {
            if (CurrentTbSelectedInfoType == 4)
            {
                // This guard matters because All returns true on an empty sequence, so an empty
                // list would otherwise be reported as fully checked; with the guard, the old state
                // is left as it was.
                if (PictureInfoFiles.Count > 0)
                {
                    // Example: pictures checked, checked, unchecked fail both this All and the
                    // next one, so they land in the null branch.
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
                        // A null state marks a mix of checked and unchecked items.
                        PictureSelectedState = null;
                    }
                }
            }

            // Videos follow the same all/none/mixed rule as pictures.
            if (CurrentTbSelectedInfoType == 5)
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

            // Audio items use the same rule.
            if (CurrentTbSelectedInfoType == 6)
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

            // Documents use the same rule.
            if (CurrentTbSelectedInfoType == 7)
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

            // Call history entries use the same rule.
            if (CurrentTbSelectedInfoType == 3)
            {
                if (CallHistoryInfoFiles.Count > 0)
                {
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
                }
            }

            // Messages use the same rule.
            if (CurrentTbSelectedInfoType == 1)
            {
                if (MessageInfoFiles.Count > 0)
                {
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
                }
            }

            // Besides updating the check state, the contacts tab also resets which contact is
            // shown as selected.
            if (CurrentTbSelectedInfoType == 0)
            {
                if (ContactsInfoFiles.Count > 0)
                {
                    if (ContactsInfoFiles.Count > 0)
                    {
                        // Each call made while tab 0 is active makes the first contact the
                        // selected one, replacing whatever the user had selected before.
                        this.SelectedContactsInfo = ContactsInfoFiles.FirstOrDefault();
                    }
                    else
                    {
                        this.SelectedContactsInfo = null;
                    }

                    // Contacts get the same three-way check state as the other tabs, computed
                    // after the selection is moved.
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
                }
            }

            // Message files use the same rule; an empty list again leaves MessageFileSelectedState
            // unchanged.
            if (CurrentTbSelectedInfoType == 2)
            {
                if (MessageFileInfoFiles.Count > 0)
                {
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
                }
            }
        }
        #endregion
    }
}
