/*
 * Decides whether the export action shows for a chat message. It appears only when the row is
 * selected (slot 0) and the MessageModel in slot 1 is of a kind handled below. Media kinds are
 * shown only if their file exists on disk when the binding evaluates, so the button is hidden when
 * that file is absent.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using WhatsAppDataAnalyer;
using GoogleDataRecovery.Models;
using System.IO;
using System.Windows.Controls;
using GoogleDataRecovery.ViewModels;

namespace GoogleDataRecovery.Converters
{
    public class ExportVisibilityConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            // Fewer than two bound values leave the default Collapsed.
            if (values.Count() > 1)
            {
                bool isSelect = false;
                // A non-bool slot 0, such as UnsetValue, counts as not selected.
                if (values[0] is bool)
                {
                    isSelect = System.Convert.ToBoolean(values[0]);
                }
                if (isSelect)
                {
                    MessageModel model = (values[1] as MessageModel);
                    // A missing or non-MessageModel item hides the button.
                    if (model == null)
                        return visibility;

                    // These kinds are hidden whatever files exist for them.
                    if (model.MsgType == ChatMsgType.Call || model.MsgType == ChatMsgType.Status 
                        || model.MsgType == ChatMsgType.Journal || model.MsgType == ChatMsgType.CTWA 
                        || model.MsgType == ChatMsgType.CustumLead || model.MsgType == ChatMsgType.CustumCoupon 
                        || model.MsgType == ChatMsgType.CustumCard || model.MsgType == ChatMsgType.CustumViewOnceImage 
                        || model.MsgType == ChatMsgType.CustumViewOnceVideo || model.MsgType == ChatMsgType.Unknown4097 
                        || model.MsgType == ChatMsgType.CustomSystemMessages || model.MsgType == ChatMsgType.CustomUnknownType 
                        || model.MsgType == ChatMsgType.CustomProtocolMessageNotification || model.MsgType == ChatMsgType.CustomShare
                         || model.MsgType == ChatMsgType.MDHistorySync || model.MsgType == ChatMsgType.CustomPoll
                         || model.MsgType == ChatMsgType.CustomEvent)
                    {
                        visibility = Visibility.Collapsed;
                    }
                    else if (model.MsgType == ChatMsgType.Image || model.MsgType == ChatMsgType.Audio 
                        || model.MsgType == ChatMsgType.ptt || model.MsgType == ChatMsgType.Video || model.MsgType == ChatMsgType.Video2)
                    {
                        // Image, audio, ptt and both video kinds need the file at Media_path to
                        // exist on disk. The check runs at binding time.
                        visibility = File.Exists(model.ChatMessage.Media_path) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (model.MsgType == ChatMsgType.Document || model.MsgType == ChatMsgType.Sticker)
                    {
                        // Documents and stickers show without any file check.
                        visibility = Visibility.Visible;
                    }
                    else if (model.MsgType == ChatMsgType.Gif)
                    {
                        // A Gif is checked by its Thumb_path rather than its Media_path.
                        visibility = File.Exists(model.ChatMessage.Thumb_path) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (model.MsgType == ChatMsgType.Text)
                    {
                        visibility = Visibility.Visible;
                    }
                }
                else
                {
                    visibility = Visibility.Collapsed;
                }
            }
            
            // Any type not named in a branch, and every unselected row, ends here as Collapsed.
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
