/*
 * Maps an AttachmentInfo's Title to a relative pack URI of an icon image for a one-way WPF
 * binding. Titles are compared exactly and case-sensitively against a fixed set of category names,
 * and several categories share the same icon. Any other title, any value that is not an
 * AttachmentInfo, or a null value yields null. ConvertBack throws, so the binding must stay
 * one-way.
 */
using System;
using System.Windows.Data;

namespace WhatsApp.Converters
{
    public class AttachmentIconConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is WhatsApp.Models.AttachmentInfo)
            {
                WhatsApp.Models.AttachmentInfo ai = value as WhatsApp.Models.AttachmentInfo;

                // Each branch uses string equality, so a title that differs only in case or
                // spacing falls through to the final null.
                if (ai.Title == "WhatsApp Animated Gifs" || ai.Title == "WhatsApp Video")
                {
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/video_file_icon.png", UriKind.RelativeOrAbsolute);
                }
                else if (ai.Title == "WhatsApp Audio")
                {
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/music.png", UriKind.RelativeOrAbsolute);
                }
                else if (ai.Title == "WhatsApp Documents" || ai.Title == "WhatsApp Stickers")
                {
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/file.png", UriKind.RelativeOrAbsolute);
                }
                else if (ai.Title == "WallPaper")
                {
                    // WallPaper gets the same photo.png icon as the profile photo and image
                    // categories below.
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/photo.png", UriKind.RelativeOrAbsolute);
                }
                else if (ai.Title == "WhatsApp Profile Photos" || ai.Title == "WhatsApp Images")
                {
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/photo.png", UriKind.RelativeOrAbsolute);
                }
                else if (ai.Title == "WhatsApp Voice Notes")
                {
                    // Voice notes use audio.png, which is a different icon from the music.png used
                    // for WhatsApp Audio.
                    return new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Icons/audio.png", UriKind.RelativeOrAbsolute);
                }
            }
            // Reached for a null value, a non-AttachmentInfo value, or an unlisted title.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

}
