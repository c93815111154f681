/*
 * WPF converter that turns a bound bool into the buy button's visibility: true gives Collapsed,
 * false gives Visible, and null or any non-bool also gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Converters
{
    /// <summary>
    /// 注册状态 转 购买按钮可见性
    /// </summary>
    public class MainWinBuyVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;
            try
            {
                if (value is bool isRegisterd)
                {
                    visibility = isRegisterd ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            catch (Exception)
            {

            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back to the source.
            return null;
        }
    }
}
