/*
 * Picks the device image for one of three authorization steps, given the current AuthorStatus as
 * the value and the step number "1", "2" or "3" as the parameter. The statuses fall into three
 * stages, and each stage highlights one step: the highlighted step gets its "_hover" image and the
 * other steps get plain images. An unrecognised parameter returns the highlighted image of the
 * current stage. A null value, or a status matched by no case, returns null, and ConvertBack also
 * returns null.
 */
using DeleteDataRecover.Enums;
using log4net;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class ImageDeviceAuthonrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri uri = null;
            if (value!=null)
            {
                // Both casts are unchecked: a value that is not an AuthorStatus, or a non-string
                // parameter, throws InvalidCastException. A null parameter simply matches no step
                // number.
                AuthorStatus authorStatus = (AuthorStatus)value;
                string number = (string)parameter;
                switch (authorStatus)
                {
                    // Stage one highlights step 1, while steps 2 and 3 stay plain.
                    case AuthorStatus.Author1_Waitting:
                        if (number == "1")
                        {
                            uri= new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google1_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google2.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google3.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google1_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                    // Stage two covers three statuses and highlights step 2. For example,
                    // Author_Pass1 with "2" gives device_google2_hover.png, and with "1" gives
                    // device_google1.png.
                    case AuthorStatus.Author1_Success:
                    case AuthorStatus.Author_Pass1:
                    case AuthorStatus.Author2_Waitting:
                        if (number == "1")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google1.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google2_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google3.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google2_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                    // Stage three covers three statuses and highlights step 3. For example,
                    // Author_12_Success with "1" gives device_google1.png and with "3" gives
                    // device_google3_hover.png.
                    case AuthorStatus.Author2_Success:
                    case AuthorStatus.Author3_Waitting:
                    case AuthorStatus.Author_12_Success: 
                        if (number == "1")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google1.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google2.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google3_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/device_google3_hover.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                }
                // A status matched by no case leaves uri at null, and null is returned.
                return uri;
            }
            else
            {
                return uri;
            }
        }

        /// <summary>
        /// The binding is expected to be one-way; nothing is converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
