/*
 * Turns a ChatMessage into a display string for its media size and stores the result back in the
 * message's Media_size. A numeric stored size is formatted through StorageConverter, and a
 * non-numeric stored size is returned as it is. An empty size is fetched from the device through a
 * new AdbService built for the current device. With no current device, or for a null or
 * non-ChatMessage value, the input passes through unchanged.
 */
using AndroidProc;
using System;
using System.Text;
using System.Windows.Data;
using TS.UI.Converters;
using WhatsApp.Helper;
using WhatsAppDataAnalyer;

namespace WhatsApp.Converters
{
    public class FileSizeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                DeviceBaseInfo deviceInfo = null;
                // The device info is needed even when the size is already stored, because with no
                // connected device the value is returned as is.
                deviceInfo = Manager.ConnectManager.GetInstance().GetCurrentInfo();

                if (deviceInfo != null)
                {
                    ChatMessage chatMessage = value as ChatMessage;

                    if (chatMessage != null)
                    {
                        if (!string.IsNullOrEmpty(chatMessage.Media_size))
                        {
                            long size = 0;
                            // For example, Media_size "2048" parses and is replaced by
                            // StorageConverter's formatted text. A later call sees that text,
                            // fails TryParse and returns it unchanged, so formatting happens only
                            // once.
                            if (long.TryParse(chatMessage.Media_size, out size))
                            {
                                StorageConverter converter = new StorageConverter();
                                return chatMessage.Media_size = converter.Convert(size, null, null, null).ToString();
                            }
                            else
                                return chatMessage.Media_size;
                        }


                        // The device is queried only when Media_size is empty.
                        AdbService adbService = new AdbService(deviceInfo);
                        // The path is the fixed media root plus Media_name.
                        string targetPath = "/sdcard/WhatsApp/" + chatMessage.Media_name;
                        string retSize = "";

                        AdbSdkError error = adbService.AdbGetTargetDirectorySize(targetPath, out retSize);

                        if (error == AdbSdkError.Success)
                        {
                            chatMessage.Media_size = retSize;
                        }
                        else
                        {
                            // On failure, Media_size stays empty, so the next conversion queries
                            // the device again. Whatever retSize holds is still returned.
                            LogHelper.WriteLog("", "FileSizeConverter===>" + string.Format("Get {0} file size failed, the size is {1}, and result is {2}", targetPath, retSize, error));
                        }

                        return retSize;
                    }
                }
            }

            return value;
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

}
