/*
 * WPF one-way converter that picks a localized menu label from the converter parameter and the
 * account-center version, ignoring the bound value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AppService.Component;

namespace UltData_Android.Converters
{
    /// <summary>
    /// 注册信息转换类
    /// </summary>
    public class MainMenuRegisterConverter : IValueConverter
    {
       
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returned as is for a non-string parameter, a parameter other than "unlogin" or
            // "login", or any exception, so the label shows blank.
            string content = string.Empty;
            try
            {
                if (parameter is string resType)
                {
                    bool isUseV3 = Helper.ComRegisterHelper.IsUseAccountCenterV3();
                    string resKey = string.Empty;
                    if (resType.Equals("unlogin"))
                    {
                        // For example "unlogin" with account center V3 looks up "TextV6831_Login",
                        // and without V3 looks up "menu_register".
                        resKey = isUseV3 ? "TextV6831_Login" : "menu_register";
                    }
                    else if(resType.Equals("login"))
                    {
                        resKey = isUseV3 ? "TextV6831_Account" : "menu_unregister";
                    }
                    if (!string.IsNullOrWhiteSpace(resKey))
                    {
                        content = Components.LanSer.GetString(resKey);
                    }
                }
            }
            catch (Exception)
            {

            }
            return content;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back to the source.
            return null;
        }
    }
}
