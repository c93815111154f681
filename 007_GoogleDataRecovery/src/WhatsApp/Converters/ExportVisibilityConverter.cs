/*
 * Decides whether a chat message's export control is shown, from a selection flag and a message
 * bound together. Only a selected ChatMessage can become Visible. Its Type then picks a rule:
 * normal, temporary and deleted text are shown, and the types listed first are hidden. Media,
 * contact, audio and location entries are shown only when a file is found, either on the device
 * through the current AdbService or as a local thumbnail on disk. A device path that is not found
 * is retried with the first media root swapped for the second one. Any type not handled stays
 * Collapsed.
 */
using System;
using System.Linq;
using System.Windows.Data;
using WhatsAppDataAnalyer;
using System.IO;
using System.Windows;
using System.Globalization;
using AndroidProc;

namespace WhatsApp.Converters
{
    public class ExportVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// values[0] is read as the selection flag and values[1] as the ChatMessage. With fewer
        /// than two values, nothing is checked and the result is Collapsed.
        /// </summary>
        public object Convert(object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Default result, so every path that assigns nothing else returns Collapsed.
            Visibility visibiliy = System.Windows.Visibility.Collapsed;

            // These are the two device media roots. A path that fails under androidPath is retried
            // with every occurrence of androidPath replaced by androidPathSecond, which keeps the
            // same relative file path under the second root.
            string androidPath = "/sdcard/WhatsApp";
            string androidPathSecond = "/sdcard/Android/media/com.whatsapp/WhatsApp";


            // Count() comes from LINQ over the array. The binding must supply at least two values
            // for any check to run.
            if (values.Count() > 1)
            {
                // Anything other than a boxed bool in values[0], such as an unset binding value,
                // counts as not selected.
                bool isSelected = values[0] is bool && (bool)values[0];

                if (isSelected)
                {
                    // A second value that is not a ChatMessage returns Collapsed at once.
                    ChatMessage chatMsg = values[1] as ChatMessage;
                    if (chatMsg == null)
                        return visibiliy;

                    // These types stay hidden whatever files exist for them.
                    if (chatMsg.Type == ChatMsgType.EONE ||
                        chatMsg.Type == ChatMsgType.EONE2 ||
                        chatMsg.Type == ChatMsgType.End_E2E ||
                        chatMsg.Type == ChatMsgType.End_E2E2 ||
                        chatMsg.Type == ChatMsgType.ENBGC ||
                        chatMsg.Type == ChatMsgType.EBGC ||
                        chatMsg.Type == ChatMsgType.TransEONE2 ||
                        chatMsg.Type == ChatMsgType.ONE_END ||
                        chatMsg.Type == ChatMsgType.UnTDB ||
                        chatMsg.Type == ChatMsgType.UnTDBG ||
                        chatMsg.Type == ChatMsgType.UnTAGBG ||
                        chatMsg.Type == ChatMsgType.UnTA ||
                        chatMsg.Type == ChatMsgType.UnT1 ||
                        chatMsg.Type == ChatMsgType.UnT2 ||
                        chatMsg.Type == ChatMsgType.D_UTDBG ||
                        chatMsg.Type == ChatMsgType.D_UTDBG2 ||
                        chatMsg.Type == ChatMsgType.D_UTDBG3)
                    {
                        visibiliy = System.Windows.Visibility.Collapsed;
                    }
                    else if (chatMsg.Type == ChatMsgType.Image ||
                             chatMsg.Type == ChatMsgType.Video ||
                             chatMsg.Type == ChatMsgType.Document)
                    {
                            //检测文件在没有root的情况下是否存在
                            AdbService adbService = Manager.ConnectManager.GetInstance().GetCurrentAdbService();
                            // Both flags start false, so a skipped check counts as "not found".
                            bool isMediaFileExisted = false;
                            bool isThumbPictureExirted = false;

                            // The thumbnail is looked up on the local disk with File.Exists, not
                            // on the device.
                            if (!string.IsNullOrEmpty(chatMsg.Thumb_path))
                            {
                                isThumbPictureExirted = File.Exists(chatMsg.Thumb_path);
                            }



                        // The media path is checked on the device, and the result is written into
                        // isMediaFileExisted by ref.
                        AdbSdkError error = adbService.AdbCheckFileExisted(chatMsg.Media_path, ref isMediaFileExisted);
                        // The retry runs on either a device error or a miss, but only when there
                        // is a path to rewrite.
                        if (error != AdbSdkError.Success || !isMediaFileExisted)
                        {
                            if (!string.IsNullOrEmpty(chatMsg.Media_path))
                            {
                                string androidPathOther = chatMsg.Media_path.Replace(androidPath, androidPathSecond);
                                 error = adbService.AdbCheckFileExisted(androidPathOther, ref isMediaFileExisted);
                            }
                        }

                        // error now holds the outcome of the last device check. On success, either
                        // file is enough: for example, no media on the device but a local
                        // thumbnail still gives Visible. After a device error, only the thumbnail
                        // counts.
                        if (error == AdbSdkError.Success)
                                {
                            if (isThumbPictureExirted || isMediaFileExisted)
                            {
                                visibiliy = System.Windows.Visibility.Visible;
                            }
                            else
                                visibiliy = System.Windows.Visibility.Collapsed;
                        }
                        else
                            visibiliy = isThumbPictureExirted == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    }
                    else if (chatMsg.Type == ChatMsgType.Contact)
                    {
                        bool  isExisted = false;
                        AdbService adbService = Manager.ConnectManager.GetInstance().GetCurrentAdbService();

                        // Contacts have no thumbnail fallback. If the first device check fails
                        // with an error, the item is hidden without trying the second root.
                        AdbSdkError error = adbService.AdbCheckFileExisted(chatMsg.Media_path,ref isExisted);
                        if ( error == AdbSdkError.Success)
                        {
                            
                            if (isExisted)
                                visibiliy = System.Windows.Visibility.Visible;
                            else
                            {
                                if (!string.IsNullOrEmpty(chatMsg.Media_path))
                                {
                                    string androidPathOther = chatMsg.Media_path.Replace(androidPath, androidPathSecond);
                                    error = adbService.AdbCheckFileExisted(androidPathOther, ref isExisted);
                                    // Visible only if the retried check both succeeds and finds
                                    // the file.
                                    visibiliy = error == AdbSdkError.Success && isExisted ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                                }
                                else
                                {
                                    visibiliy = System.Windows.Visibility.Collapsed;
                                }
                             
                            }
                        }
                        else
                            visibiliy = System.Windows.Visibility.Collapsed;
                    }
                    else if (chatMsg.Type == ChatMsgType.Audio)
                    {
                        bool isExisted = false;
                        AdbService adbService = Manager.ConnectManager.GetInstance().GetCurrentAdbService();

                        // Audio checks only the original path, with no second-root retry and no
                        // thumbnail.
                        AdbSdkError error = adbService.AdbCheckFileExisted(chatMsg.Media_path, ref isExisted);
                        if (error == AdbSdkError.Success)
                        {
                            if (isExisted)
                                visibiliy = System.Windows.Visibility.Visible;
                            else
                                visibiliy = System.Windows.Visibility.Collapsed;
                        }
                        else
                            visibiliy = System.Windows.Visibility.Collapsed;
                    }
                    else if (chatMsg.Type == ChatMsgType.TemporaryText || 
                        chatMsg.Type == ChatMsgType.DeletedMessage_48)
                    {
                        // Temporary and deleted text are shown without any file check.
                        visibiliy = System.Windows.Visibility.Visible;
                    }
                    else if (chatMsg.Type == ChatMsgType.Location)
                    {
                        // Location depends only on a local thumbnail file; the device is not
                        // queried.
                        bool isThumbPictureExirted = false;

                        if (!string.IsNullOrEmpty(chatMsg.Thumb_path))
                        {
                            isThumbPictureExirted = File.Exists(chatMsg.Thumb_path);
                        }

                        if (isThumbPictureExirted)
                        {
                            
                                visibiliy = System.Windows.Visibility.Visible;
                            
                        }
                        else
                            visibiliy = System.Windows.Visibility.Collapsed;
                    }
                    else if (chatMsg.Type == ChatMsgType.NormalText)
                    {
                        visibiliy = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    // An unselected message is never shown.
                    visibiliy = System.Windows.Visibility.Collapsed;
                }

            }

            return visibiliy;
        }

        /// <summary>
        /// The converter is one-way, so writing back from the target throws.
        /// </summary>
        public object[] ConvertBack(object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
