/*
 * Provides two converters for the per-message action control in a chat view. The single-value
 * converter returns tooltip text: "Copy" for messages whose Type is Self and "Export" for all
 * others, replaced by localized strings when a view is available. The multi-value converter
 * returns the matching icon bitmap, choosing the hover variant when the first bound value is true.
 * Both converters branch on ChatMsgType.Self in the same way, so the tooltip and the icon stay
 * consistent.
 */
using System;
using System.Windows.Data;
using System.Windows;
using WhatsAppDataAnalyer;
using System.Windows.Media.Imaging;
using WhatsApp.ViewModels;
using AppService;

namespace WhatsApp.Converters
{
    /// <summary>
    /// Inherits BaseViewModel only to reach the inherited _view field for localized string lookup.
    /// </summary>
    public class ChatMsgTypeToImageConverter : BaseViewModel, System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a ChatMessage gives null here, and the method then returns the
            // empty string.
            ChatMessage msg = value as ChatMessage;
            string type = parameter as string;
            string rlt = string.Empty;
            if (msg != null)
            {
                // Only the "tooltip" parameter produces text; any other parameter returns the
                // empty string.
                if (type == "tooltip")
                {
                    if (msg.Type == ChatMsgType.Self)
                    {
                        rlt = "Copy";
                        // The English text stays as the fallback when no view is attached.
                        if (_view != null)
                            rlt = _view.GetRDString("scaning_data_show_tooltips_copy");
                    }
                    else
                    {
                        rlt = "Export";
                        if (_view != null)
                            rlt = _view.GetRDString("scaning_data_show_tooltips_export");
                    }
                }
            }
            return rlt;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Expects values[0] to be the hover flag (bool) and values[1] to be the ChatMessage.
    /// </summary>
    class ChatMsgTypeToImageMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // hack：有时候会返回UnsetValue,so再进行if判断
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return null;

            // Direct cast, so values[0] must be a bool once the UnsetValue check has passed.
            bool hover = (bool)values[0];
            ChatMessage msg = values[1] as ChatMessage;
            string type = parameter as string;
            BitmapImage img = null;
            if (msg.Type == ChatMsgType.Self)
            {
                // Every call builds a new BitmapImage from an absolute pack URI; the _hp file is
                // the hover version of each icon.
                if (hover) img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/copy_hp.png"));
                else img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/copy.png"));
            }
            else
            {
                if (hover) img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/daochu_hp.png"));
                else img = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WhatsApp/Themes/Icons/daochu.png"));
            }
            return img;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
