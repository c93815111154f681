/*
 * Supplies the profile picture for a chat list entry. It uses the session's profile image file
 * when that loads, and otherwise a built-in icon chosen by session type.
 */
using System;
using System.Windows.Data;
using GoogleDataRecovery.Models;
using System.Windows.Media.Imaging;
using WhatsAppDataAnalyer;
using System.IO;
using GoogleDataRecovery.Helper;
using LogHelper = WhatsApp.Helper.LogHelper;

namespace GoogleDataRecovery.Converters
{
	public class ProfileImagePathConverter:IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// In the designer the bound value is returned unchanged, so no file access happens
			// there.
			if (AppService.Core.Execute.InDesignMode)
			{
				return value;
			}

			if (value == null)
			{
				return value;
			}

			var chatModel = value as ChatModel;
			Uri peopleImg = null;

			// Single chats, group chats and any other session type each get their own fallback
			// icon.
			if(chatModel.Chatsession.SessionType==WhatsAppSessionType.SingleChat)
			{
				peopleImg = new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/peoples.png", UriKind.RelativeOrAbsolute);
			}
			else if(chatModel.Chatsession.SessionType==WhatsAppSessionType.GroupChat)
			{
				peopleImg = new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/Profile pic03.png", UriKind.RelativeOrAbsolute);
			}
			else
			{
				peopleImg = new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/Profile pic02.png", UriKind.RelativeOrAbsolute);
			}

			if (string.IsNullOrEmpty(chatModel.Chatsession.ProfileImagePath))
			{
				// Fallbacks are returned as a Uri, while a loaded file is returned as a
				// BitmapImage, so the bound property receives either type.
				return peopleImg;
			}

			try
			{
				var image = new BitmapImage();
                image.BeginInit();
                // The file bytes are copied into a MemoryStream so the FileStream can close before
                // EndInit decodes the picture.
                using (var fs = new FileStream(chatModel.Chatsession.ProfileImagePath, FileMode.Open))
                {
                    byte[] buffer = new byte[fs.Length + 1];
                    fs.Read(buffer, 0, System.Convert.ToInt32(fs.Length));
                    image.StreamSource = new MemoryStream(buffer);

                    fs.Flush(); // 清空缓冲区
                }
                image.EndInit();
                return image;
			}
			catch (Exception e)
			{
				// A missing, locked or unreadable profile file is logged and replaced by the
				// session-type icon.
				LogHelper.WriteLog("", "ProfileImagePathConverter Convert profile image failed===>" + e);
				return peopleImg;
			}

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
