/*
 * Provides WPF value converters that turn bound data into what the views show: decoded image
 * thumbnails from file paths, Visibility or bool values chosen by numeric parameter codes, icon
 * resource paths, and masked text. Each converter works on its own, and only PassWordConverter
 * implements ConvertBack. That ConvertBack reads the text and mask character that the previous
 * Convert call stored in the instance, so Convert must run first. The image converters return null
 * for files over 10 MB and use OnLoad caching with Freeze, so the result holds no file handle once
 * returned.
 */
using GoogleDataRecovery.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using LogHelper = WhatsApp.Helper.LogHelper;

namespace GoogleDataRecovery.Converters
{
    /// <summary>
    /// 根据附件的缓存生成图片。
    /// </summary>
    public class GoogleWhatsappImageAttachmentConverter : IValueConverter
    {
        /// <summary>
        /// The value is a file path. A null value or a missing file gives the placeholder. A file
        /// over 10,485,760 bytes (10*1024*1024) or a path with no extension gives null, so the
        /// target shows nothing rather than the placeholder. A listed extension gives a decoded
        /// thumbnail. Any other extension, or a decode failure, gives the placeholder.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && File.Exists(value.ToString()))
            {
                FileInfo file = new FileInfo(value.ToString());
                //10M以上的图片不加载
                if (file.Length > 10 * 1024 * 1024)
                {
                    return null;
                }
                // Lowering the case lets ".JPG" or ".Png" match the lowercase names in the list
                // below.
                string extention = Path.GetExtension(value.ToString()).ToLower();
                if (string.IsNullOrEmpty(extention))
                {
                    return null;
                }
                // Files ending in ".enc" and ".thumb" are also handed to the decoder. If their
                // bytes are not a format WPF can read, the exception is caught below and the
                // placeholder is returned.
                if (extention == ".jpg" || extention == ".jpeg" || extention == ".bmp" ||
                    extention == ".gif" || extention == ".webp" || extention == ".png" ||
                    extention == ".ico" || extention == ".enc" || extention == ".thumb")
                {
                    try
                    {
                        // The parameter is the decode width in pixels. A parameter that is not an
                        // integer makes int.Parse throw inside the try, so the general catch logs
                        // it and the placeholder is returned.
                        int giftureSize = 120;
                        if (parameter != null)
                        {
                            giftureSize = int.Parse(parameter.ToString());
                        }

                        // BeginInit, the property sets and EndInit must run in this order. OnLoad
                        // makes EndInit read the whole stream, so the bitmap stays valid after the
                        // using block closes the file. Freeze then lets a binding on another
                        // thread use it.
                        BitmapImage bmpImage = new BitmapImage();
                        using (var stream = new FileStream(value.ToString(), FileMode.Open))
                        {
                            bmpImage.BeginInit();
                            bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                            // Only the width is set, so WPF scales the height to keep the aspect
                            // ratio. For example, a 1200x800 photo at width 120 decodes as 120x80.
                            bmpImage.DecodePixelWidth = giftureSize;
                            bmpImage.StreamSource = stream;
                            stream.Flush();
                            bmpImage.EndInit();
                            bmpImage.Freeze();
                        }
                        return bmpImage;
                    }
                    catch (COMException ex)
                    {
                    }
                    catch (NotSupportedException ex)
                    {
                    }
                    catch (Exception ex)
                    {
                        //避免泄露file文件路径
                        LogHelper.WriteLog("", "ImageAttachmentConverter===>Decode image failed." + ex.ToString());
                    }
                }
                // Reached when the extension is not in the list, or after a COMException or
                // NotSupportedException was swallowed, or after another exception was logged.
                return DefaultImage(); 
            }
            // Covers a null value and a path that does not exist on disk.
            return DefaultImage();
        }

        /// <summary>
        /// Builds a new, unfrozen placeholder bitmap on each call from a relative pack URI into the
        /// application's resources.
        /// </summary>
        private BitmapImage DefaultImage()
        {
            var uri = new Uri("/UltData_Android;component/Functions/WhatsApp/Themes/Images/photo_mo.png", UriKind.RelativeOrAbsolute);
            var bitmapImage = new BitmapImage(uri);
            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way, so a TwoWay binding that writes back through this
            // converter gets an exception.
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// 图片文件转化为imagesource
    /// </summary>
    public class ImageFileConverter : IValueConverter
    {
        /// <param name="parameter">图片显示的宽度，如果为空，则默认宽度124</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the same size cap and decode steps as the attachment converter, but with no
            // extension filter, no placeholder and no logging. A null value, a missing file, a
            // file over 10 MB and any failure all give null.
            if (value != null && File.Exists(value.ToString()))
            {
                FileInfo file = new FileInfo(value.ToString());
                //10M以上的图片不加载
                if (file.Length > 10 * 1024 * 1024)
                {
                    return null;
                }
                // Every exception, including a FormatException from parsing the parameter, ends in
                // the catch below and gives null.
                try
                {
                    int pixelWidth = 124;
                    if (parameter != null)
                    {
                        pixelWidth = int.Parse(parameter.ToString());
                    }
                    // OnLoad caching and Freeze let the bitmap outlive the closed stream and cross
                    // threads, as in the attachment converter.
                    BitmapImage bmpImage = new BitmapImage();
                    using (var stream = new FileStream(value.ToString(), FileMode.Open))
                    {
                        bmpImage.BeginInit();
                        bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                        bmpImage.DecodePixelWidth = pixelWidth;
                        bmpImage.StreamSource = stream;
                        stream.Flush();
                        bmpImage.EndInit();
                        bmpImage.Freeze();
                    }
                    return bmpImage;
                }
                catch (Exception ex)
                {
                    
                    return null;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 给搜索栏的*和auto判定转换器
    /// </summary>
    public class IsFromMeWildcardConverter : IValueConverter
    {
        /// <summary>
        /// Returns "Auto" or "*" for one of two search columns, picked by the parameter "0" or "1".
        /// For each message the two columns get opposite labels. Usually "0" gives "Auto" and "1"
        /// gives "*". The one exception is a message sent by this user whose type is not in the
        /// list below, where the labels swap. A null value gives "*".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "*";
            }
            var returnStr = string.Empty;
            // The value must be a MessageModel. Any other non-null object makes the as-cast give
            // null, and reading ChatMessage then throws before the try is entered.
            var msg = (value as GoogleDataRecovery.Models.MessageModel).ChatMessage;
            // A parameter that is not a string becomes null, matches neither "0" nor "1", and
            // leaves the result empty.
            var str = parameter as string;
            try
            {
                if (msg.Is_from_me)
                {
                    // Sent messages of these listed types get the same labels as received
                    // messages. Sent messages of any other type fall to the default branch, which
                    // swaps the labels.
                    switch (msg.Type)
                    {
                        case WhatsAppDataAnalyer.ChatMsgType.Audio:
                        case WhatsAppDataAnalyer.ChatMsgType.GIF:
                        case WhatsAppDataAnalyer.ChatMsgType.Image:
                        case WhatsAppDataAnalyer.ChatMsgType.Location:
                        case WhatsAppDataAnalyer.ChatMsgType.VideoNote:
                        case WhatsAppDataAnalyer.ChatMsgType.Video:
                        case WhatsAppDataAnalyer.ChatMsgType.Voice:
                        case WhatsAppDataAnalyer.ChatMsgType.GIF_WebP_Sticker:
                        case WhatsAppDataAnalyer.ChatMsgType.PayOrRequest:
                        case WhatsAppDataAnalyer.ChatMsgType.Sticker:
                        case WhatsAppDataAnalyer.ChatMsgType.ScheduleMeeting:
                        case WhatsAppDataAnalyer.ChatMsgType.Inline_Image:
                        case WhatsAppDataAnalyer.ChatMsgType.Poll_Options_K1:
                        case WhatsAppDataAnalyer.ChatMsgType.ContactArray:
                        case WhatsAppDataAnalyer.ChatMsgType.ContactArray_FromMe:
                        case WhatsAppDataAnalyer.ChatMsgType.Doc:
                        case WhatsAppDataAnalyer.ChatMsgType.LiveLocation:
                        case WhatsAppDataAnalyer.ChatMsgType.LiveLocation_FromMe:
                        case WhatsAppDataAnalyer.ChatMsgType.CallCancel:
                        case WhatsAppDataAnalyer.ChatMsgType.CallAccept:
                        case WhatsAppDataAnalyer.ChatMsgType.CallActing:
                        case WhatsAppDataAnalyer.ChatMsgType.Inline_Gif_Campaign_K1:
                        case WhatsAppDataAnalyer.ChatMsgType.GroupInvite:
                            if (str == "0")
                            {
                                returnStr = "Auto";
                            }
                            else if (str == "1")
                            {
                                returnStr = "*";
                            }
                            break;

                        default:
                            if (str == "0")
                            {
                                returnStr = "*";
                            }
                            else if (str == "1")
                            {
                                returnStr = "Auto";
                            }
                            break;
                    }
                }
                else
                {
                    if (str == "0")
                    {
                        returnStr = "Auto";
                    }
                    else if (str == "1")
                    {
                        returnStr = "*";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the body reach the binding's caller instead of being turned into
                // a value.
                throw ex;
            }
            // Stays an empty string when the parameter is anything other than "0" or "1".
            return returnStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The parameter code picks which LoadStatus makes the element Visible: "1" Loading, "2"
    /// NetError, "3" NoData, "4" HaveData. For example, NoData with parameter "3" gives Visible,
    /// and with "1" gives Collapsed.
    /// </summary>
    class LoadStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility returnVal = Visibility.Collapsed;
            // The value must be a boxed LoadStatus, because the unboxing cast throws for any other
            // type.
            GoogleDataRecovery.ViewModels.LoadStatus loadstatus = (GoogleDataRecovery.ViewModels.LoadStatus)value;
            if (value != null)
            {
                // The parameter must be non-null, because ToString is called on it. Codes outside
                // "1" to "4" keep the Collapsed default.
                switch (parameter.ToString())
                {
                    case "1":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.Loading ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "2":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.NetError ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "3":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.NoData ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "4":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.HaveData ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    default:
                        break;
                }

            }
            return returnVal;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Uses the same parameter codes as LoadStatusToVisibilityConverter, but returns true where
    /// that one returns Visible. Any unknown code gives false.
    /// </summary>
    class LoadStatusToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnVal = false;
            GoogleDataRecovery.ViewModels.LoadStatus loadstatus = (GoogleDataRecovery.ViewModels.LoadStatus)value;
            if (value != null)
            {
                switch (parameter.ToString())
                {
                    case "1":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.Loading ? true : false;
                        break;
                    case "2":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.NetError ? true : false;
                        break;
                    case "3":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.NoData ? true : false;
                        break;
                    case "4":
                        returnVal = loadstatus == GoogleDataRecovery.ViewModels.LoadStatus.HaveData ? true : false;
                        break;
                    default:
                        break;
                }

            }
            return returnVal;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The parameter code picks which UIStatus makes the element Visible: "1" HaveData, "2"
    /// AnalysisingNoData, "3" NoData. Any other code keeps the element Collapsed.
    /// </summary>
    class UIStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility returnVal = Visibility.Collapsed;
            GoogleDataRecovery.ViewModels.UIStatus status = (GoogleDataRecovery.ViewModels.UIStatus)value;
            if (value != null)
            {
                switch (parameter.ToString())
                {
                    case "1":
                        returnVal = status == GoogleDataRecovery.ViewModels.UIStatus.HaveData ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "2":
                        returnVal = status == GoogleDataRecovery.ViewModels.UIStatus.AnalysisingNoData ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "3":
                        returnVal = status == GoogleDataRecovery.ViewModels.UIStatus.NoData ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    default:
                        break;
                }

            }
            return returnVal;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
    /// <summary>
    /// The parameter code picks which ShowDataType makes the element Visible: "1" Chat, "2" Image,
    /// "3" Grid. Any other code gives Collapsed, which keeps the three views exclusive when each is
    /// bound with its own code.
    /// </summary>
    class ShowDataTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility returnVal = Visibility.Collapsed;
            GoogleDataRecovery.Models.WhatsApp.ShowDataType showtype = (GoogleDataRecovery.Models.WhatsApp.ShowDataType)value;
            if (value != null)
            {
                switch (parameter.ToString())
                {
                    case "1":
                        returnVal = showtype == GoogleDataRecovery.Models.WhatsApp.ShowDataType.Chat ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "2":
                        returnVal = showtype == GoogleDataRecovery.Models.WhatsApp.ShowDataType.Image ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    case "3":
                        returnVal = showtype == GoogleDataRecovery.Models.WhatsApp.ShowDataType.Grid ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    default:
                        break;
                }

            }
            return returnVal;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Returns a resource path string, not an image, by putting a file name into the {0} slot of
    /// the icon path template. For example, Message gives ".../Icon/Messages.png" and VoiceNote
    /// gives ".../Icon/Voice Notes.png", with the space kept.
    /// </summary>
    class WhatsAppDataTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string address = "/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/{0}.png";
            string paraAddress = "";
            if (value != null)
            {
                // The value must be a boxed GoogleDriveWhatsAppDataType for this cast. A null
                // value or an unlisted member leaves the name empty, so the path ends in
                // "/Icon/.png".
                switch ((GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType)value)
                {
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Message:
                        paraAddress = "Messages";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.WallPaper:
                        paraAddress = "wallpaper";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Gif:
                        paraAddress = "gif";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Audio:
                        paraAddress = "audio";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Doc:
                        paraAddress = "document";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Image:
                        paraAddress = "images";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.ProfilePhoto:
                        paraAddress = "app photos";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Stiker:
                        paraAddress = "Stickers";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.Video:
                        paraAddress = "video";
                        break;
                    case GoogleDataRecovery.Models.GoogleDriveWhatsAppDataType.VoiceNote:
                        paraAddress = "Voice Notes";
                        break;
                    default:
                        break;
                }

            }
            return string.Format(address, paraAddress);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Both fields persist between calls on the same instance. Convert writes them and ConvertBack
    /// reads them, so bindings that share one instance also share the stored text and mask
    /// character.
    /// </summary>
    public class PassWordConverter : IValueConverter
    {
        private string realWord = "";
        private char replaceChar = '*';
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var returnString = "";
            if (parameter != null)
            {
                var str = parameter.ToString();
                if (!string.IsNullOrEmpty(str))
                {
                    // Only the last character of the parameter becomes the mask, so "ab#" gives
                    // '#'. The mask then stays set for later calls that pass no parameter.
                    replaceChar = str.LastOrDefault();
                }
            }
            // A null value keeps the text stored by an earlier call, so the mask still has that
            // earlier length.
            if (value != null)
            {
                realWord = value.ToString();
            }
            returnString = "";
            // The output has one mask character per stored character. For example, "secret" with
            // the default '*' gives "******".
            for (int i = 0; i < realWord.Length; i++)
            {
                returnString += replaceChar.ToString();
            }
            return returnString;

        }

        /// <summary>
        /// Rebuilds the real text position by position. A '*' is dropped unless it is the mask
        /// character. Each mask character takes the next real character in order, and any other
        /// character is kept as typed.
        /// For example, with real text "abc" and mask '#', the input "##x" gives "abx".
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnWord = "";
            if (value != null)
            {
                var _value = value.ToString();
                int realIndex = 0;
                for (int i = 0; i < _value.Length; i++)
                {
                    // With the default '*' mask this test is always true, so nothing is dropped.
                    // With any other mask, a literal '*' in the input is skipped.
                    if (_value.ElementAt(i) != '*' || replaceChar == '*')
                    {
                        // Once the stored text runs out, further mask characters are kept as
                        // typed. For example, stored "ab", mask '*' and input "***" give "ab*".
                        if (_value.ElementAt(i) == replaceChar && realIndex < realWord.Length)
                        {
                            // Mask characters consume the stored text in order, so characters
                            // typed between them do not shift the stored characters.
                            returnWord += realWord.ElementAt(realIndex++).ToString();
                        }
                        else
                        {
                            returnWord += _value.ElementAt(i).ToString();
                        }

                    }

                }

            }
            // A null value gives an empty string. The stored text is not changed here, so it only
            // updates when the next Convert call receives the rebuilt value.
            return returnWord;

        }
    }

    /// <summary>
    /// Maps a three-state bool to a stage icon: null gives the waiting image, false the in-progress
    /// image and true the finished image. Each call builds a new bitmap from an absolute pack URI.
    /// </summary>
    public class StageStatusToImageConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
          
                // The as-cast turns any value that is not a bool into null, so such values also
                // show the waiting image.
                bool? _status = value as bool?;
                BitmapImage _image = null;
                
                if (_status == null)
                {
                    _image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backupWait.png"));
                }
                else
                {
                    if (_status == false)
                    {
                        _image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backuping.png"));
                    }
                    else
                    {
                        _image = new BitmapImage(new Uri("pack://application:,,,/UltData_Android;component/Functions/WeChatDataRecover/Themes/Backup/backupOk.png"));

                    }

                }
                return _image;

            }
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();

            }

        }
    /// <summary>
    /// Hides text for display. A string becomes the same number of '*' characters, and an empty
    /// string becomes ten of them. A List&lt;string&gt; is masked in place. Any other non-null
    /// object is returned unchanged.
    /// </summary>
    public class StringHideToRegisterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return value;
            }
            string mytype = value.GetType().Name;
            object returnValue = value;
            string strValue = value as string;
            if (null == strValue)          //strValue为null 这个不是字符串
            {
                // The bound list itself is overwritten, so its original entries are lost to every
                // other reader of the same list.
                List<string> List_Hide = returnValue as List<string>;
                if (List_Hide != null)
                {
                    for (int i = 0; i < List_Hide.Count(); i++)
                    {
                        int Length = List_Hide[i].ToString().Length;
                        // An empty entry ends the loop, so entries after it keep their text. For
                        // example, ["ab", "", "cd"] becomes ["**", "", "cd"].
                        if (Length == 0) break;
                        string hidestr = new string('*', Length);               //不等于字符串
                        List_Hide[i] = hidestr;            //不等于字符串

                    }
                    returnValue = List_Hide;
                    return List_Hide;
                }
            }
            else
            {
                // For example, "abc" gives "***". Zero length is replaced with ten asterisks, so
                // an empty value does not show as a blank.
                int Length = strValue.Length;
                {
                    returnValue = new string('*', Length);                //为字符串
                    if (Length == 0)
                    {
                        returnValue = new string('*', 10);
                    }
                }
            }
            return returnValue;


        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }



}
