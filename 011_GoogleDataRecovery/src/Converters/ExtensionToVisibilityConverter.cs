/*
 * Maps a message type string to Visibility: "Photo" and "Video" show the element and anything else
 * hides it. A converter parameter of "Inverse" flips the outcome in every branch.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    /// <summary>
    /// 根据消息类型来设置显示
    /// 将消息类型转换为Visibility属性
    /// </summary>
    public class ExtensionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tmp = System.Windows.Visibility.Collapsed;

            string v = value as string;

            if (!string.IsNullOrEmpty(v))
            {
                // Comparison is exact and case-sensitive, so "photo" counts as another type and is
                // collapsed, or shown with Inverse.
                if (value.ToString() == "Photo" || value.ToString() == "Video")
                {
                    tmp = System.Windows.Visibility.Visible;

                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        tmp = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    tmp = System.Windows.Visibility.Collapsed;

                    if (parameter != null && parameter.ToString() == "Inverse")
                    {
                        tmp = System.Windows.Visibility.Visible;
                    }
                }
            }
            else
            {
                // Null, empty and non-string values all reach here, since the as-cast yields null
                // for non-strings. They hide by default and show with Inverse.
                tmp = System.Windows.Visibility.Collapsed;

                if (parameter != null && parameter.ToString() == "Inverse")
                {
                    tmp = System.Windows.Visibility.Visible;
                }
            }

            return tmp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
