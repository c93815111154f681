/*
 * Picks a placeholder icon for an attachment list from the data type selected in a WhatsApp data
 * view model, and returns it as a relative resource Uri.
 */
using System;
using System.Windows.Data;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.ViewModels;

namespace GoogleDataRecovery.Converters
{
	public class AttachmentIconConverter:IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
			{
				var vm = value as WhatsAppDataShowViewModel;
				// An icon comes back only when the bound value is a WhatsAppDataShowViewModel
				// whose selected type is a GoogleDriveWhatsAppFunctionDataType. Any other bound
				// value falls through to null.
				if (vm != null && vm.SelectedDataType is GoogleDriveWhatsAppFunctionDataType)
				{
					var type = vm.SelectedDataType as GoogleDriveWhatsAppFunctionDataType;
					// Several codes share an icon: video and gif share one, the two file kinds
					// share one, and photo, thumb and avatar share one.
					switch (type.DataType)
					{
						case 2://video
						case 8://gif
							return new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/video_file_icon.png", UriKind.RelativeOrAbsolute);
						case 3://audio
							return new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/music.png", UriKind.RelativeOrAbsolute);
						case 4://contacts/apk/文件等
						case 7://Doc
							return new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/file.png", UriKind.RelativeOrAbsolute);
						case 1://photo
						case 5://thumb
						case 6://avatar
							return new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/photo.png", UriKind.RelativeOrAbsolute);
						case 9://PTT
							return new Uri("/UltData_Android;component/Functions/GoogleDataRecovery/Themes/Icon/audio.png", UriKind.RelativeOrAbsolute);
					}

				}
			}

			// Also reached for a DataType outside 1 to 9, so the image shows nothing.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
