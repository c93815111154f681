/*
 * Multi-binding converter that shows an export control only when the first value is a true bool
 * and the second value's message content type is outside a fixed set of excluded codes. Every
 * other case gives Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.Converters
{
    public class ExportVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            // With fewer than two values, the default Collapsed is returned.
            if (values.Count() > 1)
            {
                bool isChecked = false;
                // A first value that is not a bool counts as unchecked.
                if (values[0] is bool)
                {
                    isChecked = System.Convert.ToBoolean(values[0]);
                }
                if (isChecked)
                {
                    // The second value is expected to be a SelecteMessageDetail, and its content
                    // type is compared with each code as an exact string.
                    SelecteMessageDetail detailItem = values[1] as SelecteMessageDetail;
                    if (detailItem.MessageContentType == "13" || detailItem.MessageContentType == "9" || detailItem.MessageContentType == "10"
                        || detailItem.MessageContentType == "11" || detailItem.MessageContentType == "12" || detailItem.MessageContentType == "30" || detailItem.MessageContentType == "34")
                    {
                        result = Visibility.Collapsed;
                    }
                    else
                    {
                        result = Visibility.Visible;
                    }
                }
                else
                {
                    result = Visibility.Collapsed;
                }

            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
