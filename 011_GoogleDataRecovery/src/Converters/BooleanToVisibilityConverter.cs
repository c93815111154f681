/*
 * Maps a boolean or nullable boolean to a WPF Visibility for bindings, and back again. The
 * converter parameter string picks the mapping. No parameter or an unknown string gives
 * Visible/Collapsed, and "Inverse" flips it. "Hidden" uses Hidden instead of Collapsed, and
 * "InverseAndHidden" or "HiddenAndInverse" does both.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    /// <summary>
    /// 布尔值转换为<see cref="System.Windows.Visibility"/> 枚举值的转换器
    /// 可以通过转换器参数设置其反转属性
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// 将布尔值转换为<see cref="System.Windows.Visibility"/> 枚举值
        /// </summary>
        /// <param name="value">源</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">转换器参数</param>
        /// <param name="culture"> 区域性</param>
        /// <returns>转换结果</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-boolean value keeps true, so by default the element is shown.
            bool flag = true;

            if (value is bool)
            {
                flag = (bool)value;
            }
            else if (value is bool?)
            {
                bool? flag2 = (bool?)value;
                if (flag2.HasValue)
                {
                    flag = flag2.Value;
                }
            }

            // A non-string parameter becomes null here and takes the default case. For example,
            // false with "Hidden" gives Hidden, and false with no parameter gives Collapsed.
            switch (parameter as string)
            {
                case "Inverse":
                    return flag ? Visibility.Collapsed : Visibility.Visible;
                case "Hidden":
                    return flag ? Visibility.Visible : Visibility.Hidden;
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    return flag ? Visibility.Hidden : Visibility.Visible;
                default:
                    return flag ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        ///  将  <see cref="System.Windows.Visibility"/> 枚举值转换为布尔值
        /// </summary>
        /// <param name="value">源</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">转换器参数</param>
        /// <param name="culture">区域性</param>
        /// <returns>转换结果</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a Visibility is read as Visible: true by default, false for the
            // inverse parameters.
            Visibility visibility = Visibility.Visible;

            if (value is Visibility)
            {
                visibility = (Visibility)value;
            }

            // Only Visible counts as shown, so Hidden and Collapsed both read back as false in the
            // default case and as true for the inverse parameters. "Hidden" alone therefore reads
            // back like no parameter.
            bool flag = true;
            switch (parameter as string)
            {
                case "Inverse":
                case "InverseAndHidden":
                case "HiddenAndInverse":
                    if (visibility == Visibility.Visible)
                    {
                        flag = false;
                    }
                    break;
                default:
                    if (visibility != Visibility.Visible)
                    {
                        flag = false;
                    }
                    break;
            }
            return flag;
        }
    }
}
