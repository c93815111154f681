/*
 * WPF one-way converter that sets the visibility of three title-bar variants, chosen by the
 * converter parameter, from the account-center version and the login state; the bound value is
 * ignored. For any given state at most one of "V2Register", "V3Unlogin" and "V3Login" comes out
 * Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace UltData_Android.Converters
{
    /// <summary>
    /// 注册信息转换类
    /// </summary>
    public class TitleBarRegisterConverter : IValueConverter
    {
       
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returned for an unknown parameter, a non-string parameter or an exception.
            var visibility = Visibility.Collapsed;
            try
            {
                if (parameter is string resType)
                {
                    bool isUseV3 = Helper.ComRegisterHelper.IsUseAccountCenterV3();
                    bool isLogin = Helper.ComRegisterHelper.IsLogin();
                    if (resType.Equals("V2Register"))
                    {
                        // Visible only when not on V3 and not logged in, for example V2 and logged
                        // out.
                        visibility = isUseV3 ? Visibility.Collapsed : isLogin ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else if (resType.Equals("V3Unlogin"))
                    {
                        // Visible only when on V3 and logged out.
                        visibility = isUseV3 ? isLogin ? Visibility.Collapsed : Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (resType.Equals("V3Login"))
                    {
                        // Visible only when on V3 and logged in.
                        visibility = isUseV3 ? isLogin ? Visibility.Visible : Visibility.Collapsed : Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {

            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
