/*
 * Picks the step tag image for a three-step authorization indicator from the current AuthorStatus
 * and the step number "1", "2" or "3" passed as the parameter. It uses the same status-to-stage
 * grouping as ImageDeviceAuthonrConverter but returns tag_N images, where the "_hight" variant
 * marks the step that is active. An unrecognised parameter yields the active step's highlighted
 * tag. A null value, or a status matched by no case, returns null, and ConvertBack returns null.
 */
using DeleteDataRecover.Enums;
using log4net;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DeleteDataRecover.Converters
{
    public class NewDeviceAuthonImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri uri = null;
            if (value != null)
            {
                // The unboxing cast throws if the value is not an AuthorStatus, and the string
                // cast throws for a non-string parameter.
                AuthorStatus authorStatus = (AuthorStatus)value;
                string number = (string)parameter;
                switch (authorStatus)
                {
                    // Only step 1 gets its highlighted tag; the tags for steps 2 and 3 stay plain.
                    case AuthorStatus.Author1_Waitting:
                        if (number == "1")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_1_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        else if(number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_2.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_3.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_1_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                    // Three statuses share the stage that highlights step 2. For example,
                    // Author2_Waitting with "3" gives tag_3.png, and with "2" gives
                    // tag_2_hight.png.
                    case AuthorStatus.Author1_Success:
                    case AuthorStatus.Author_Pass1:
                    case AuthorStatus.Author2_Waitting:
                        if (number == "1")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_1.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_2_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_3.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_2_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                    // The final stage highlights step 3, so all three statuses here give
                    // tag_3_hight.png for "3" or an unknown parameter.
                    case AuthorStatus.Author2_Success:
                    case AuthorStatus.Author3_Waitting:
                    case AuthorStatus.Author_12_Success: 
                        if (number == "1")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_1.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "2")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_2.png", UriKind.RelativeOrAbsolute);
                        }
                        else if (number == "3")
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_3_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        else
                        {
                            uri = new Uri("/UltData_Android;component/Functions/DeleteDataRecover/Themes/Images/New_Author/tag_3_hight.png", UriKind.RelativeOrAbsolute);
                        }
                        break;
                }
                // A status matched by no case leaves uri null.
                return uri;
            }
            else
            {
                return uri;
            }
        }

        /// <summary>
        /// Reverse conversion is not supported and yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
