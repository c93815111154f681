/*
 * Chooses the action icon for a chat message row from a hover flag and the message detail. A few
 * content types get one image pair and all others get a second pair, each pair with a hover
 * variant.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WeChatDataRecover.Converters
{
    public class ChatMsgTypeToImageMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// 把文件类型转化为文件类型的Image
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null while either binding has no value yet, so the image stays empty and the
            // cast below is not reached.
            if (values[0] == System.Windows.DependencyProperty.UnsetValue || values[1] == System.Windows.DependencyProperty.UnsetValue)
                return null;

            #region<数据变量>
            // values[0] must be a boxed bool, or the cast throws; if values[1] is not a
            // SelecteMessageDetail, the result is null.
            bool mouseLayOver = (bool)values[0];
            Models.SelecteMessageDetail mcontact = values[1] as Models.SelecteMessageDetail;
            if (mcontact == null)
                return null;
            string mode = parameter as string;
            BitmapImage CheckedImage = null;
            #endregion

            #region
            // Types "0", "8", "7" and "33" get the copy icons, and every other type, null
            // included, gets the other pair. Each call builds a new BitmapImage from a pack URI,
            // using the _hp file when hovered.
            if (mcontact.MessageContentType == "0" || mcontact.MessageContentType == "8" || mcontact.MessageContentType == "7" || mcontact.MessageContentType == "33")
            {
                if (mouseLayOver)
                    CheckedImage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/copy_hp.png"));
                else
                    CheckedImage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/copy.png"));
            }
            else
            {
                if (mouseLayOver)
                    CheckedImage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/daochu_hp.png"));
                else
                    CheckedImage = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/daochu.png"));
            }
            return CheckedImage;
            #endregion
        }

        /// <summary>
        /// Only the forward direction is supported, so bindings using this converter must be
        /// one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
