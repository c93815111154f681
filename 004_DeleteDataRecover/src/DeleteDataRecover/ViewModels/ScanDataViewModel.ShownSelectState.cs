/*
 * Recomputes a three-state selection value (true, false or null) for the category currently shown,
 * from the IsChecked flags of that category's items. CurrentTbSelectedInfoType picks the category:
 * 0 contacts, 1 messages, 2 message files, 3 call history, 4 pictures, 5 videos, 6 audio, 7
 * documents. Each block follows the same all-checked, none-checked or mixed rule. Only the shown
 * category's state property is written; the other seven are left as they were.
 */
using AppService.Core;
using DeleteDataRecover.Models;
using System.Linq;

namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel: ViewModelBase
    {
        /// <summary>
        /// The type value can match at most one block, so each call updates at most one state
        /// property.
        /// </summary>
        private void ChangeShowDataSelected()
        {
            // The Count guard matters because All returns true on an empty sequence; without it an
            // empty list would be reported as fully selected. With no items the previous state
            // stays unchanged.
            if (this.CurrentTbSelectedInfoType == 4 && this.PictureInfoFiles.Count > 0)
            {
                // The comparison with true means an item counts as checked only when its flag is
                // exactly true.
                if (this.PictureInfoFiles.All(item => item.IsChecked == true))
                {
                    this.PictureSelectedState = true;
                }
                else if (this.PictureInfoFiles.All(item => item.IsChecked == false))
                {
                    this.PictureSelectedState = false;
                }
                else
                {
                    // Mixed case. For example, with three pictures where two are checked and one
                    // is not, neither All call succeeds, so the state becomes null. Any item whose
                    // flag is neither true nor false also ends up here.
                    this.PictureSelectedState = null;
                }
            }
            if (this.CurrentTbSelectedInfoType == 5 && this.VideoInfoFiles.Count > 0)
            {
                if (this.VideoInfoFiles.All(item => item.IsChecked == true))
                {
                    this.VideoSelectedState = true;
                }
                else if (this.VideoInfoFiles.All(item => item.IsChecked == false))
                {
                    this.VideoSelectedState = false;
                }
                else
                {
                    this.VideoSelectedState = null;
                }
            }

            // This block and the ones below follow the same rule with their own list and property,
            // so changes to the rule need to be repeated in all eight blocks.
            if (this.CurrentTbSelectedInfoType == 6 && this.AudioInfoFiles.Count > 0)
            {
                if (this.AudioInfoFiles.All(item => item.IsChecked == true))
                {
                    this.AudioSelectedState = true;
                }
                else if (this.AudioInfoFiles.All(item => item.IsChecked == false))
                {
                    this.AudioSelectedState = false;
                }
                else
                {
                    this.AudioSelectedState = null;
                }
            }

            if (this.CurrentTbSelectedInfoType == 7 && this.DocumentInfoFiles.Count > 0)
            {
                if (this.DocumentInfoFiles.All(item => item.IsChecked == true))
                {
                    this.DocumentSelectedState = true;
                }
                else if (this.DocumentInfoFiles.All(item => item.IsChecked == false))
                {
                    this.DocumentSelectedState = false;
                }
                else
                {
                    this.DocumentSelectedState = null;
                }
            }

            if (this.CurrentTbSelectedInfoType == 3 && this.CallHistoryInfoFiles.Count > 0)
            {
                if (this.CallHistoryInfoFiles.All(item => item.IsChecked == true))
                {
                    this.CallHistorySelectedState = true;
                }
                else if (this.CallHistoryInfoFiles.All(item => item.IsChecked == false))
                {
                    this.CallHistorySelectedState = false;
                }
                else
                {
                    this.CallHistorySelectedState = null;
                }
            }

            if (this.CurrentTbSelectedInfoType == 1 && this.MessageInfoFiles.Count > 0)
            {
                if (this.MessageInfoFiles.All(item => item.IsChecked == true))
                {
                    this.MessageSelectedState = true;
                }
                else if (this.MessageInfoFiles.All(item => item.IsChecked == false))
                {
                    this.MessageSelectedState = false;
                }
                else
                {
                    this.MessageSelectedState = null;
                }
            }

            // Contacts use type 0, so the blocks are not ordered by type value.
            if (this.CurrentTbSelectedInfoType == 0 && this.ContactsInfoFiles.Count > 0)
            {
                if (this.ContactsInfoFiles.All(item => item.IsChecked == true))
                {
                    this.ContactsSelectedState = true;
                }
                else if (this.ContactsInfoFiles.All(item => item.IsChecked == false))
                {
                    this.ContactsSelectedState = false;
                }
                else
                {
                    this.ContactsSelectedState = null;
                }
            }

            // Type 2 reads MessageFileInfoFiles, which is a separate list from MessageInfoFiles
            // (type 1), and each has its own state property.
            if (this.CurrentTbSelectedInfoType == 2 && this.MessageFileInfoFiles.Count > 0)
            {
                if (this.MessageFileInfoFiles.All(item => item.IsChecked == true))
                {
                    this.MessageFileSelectedState = true;
                }
                else if (this.MessageFileInfoFiles.All(item => item.IsChecked == false))
                {
                    this.MessageFileSelectedState = false;
                }
                else
                {
                    this.MessageFileSelectedState = null;
                }
            }
            
        }

    }
}
