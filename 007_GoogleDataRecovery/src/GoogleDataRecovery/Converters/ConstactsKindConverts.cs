/*
 * Maps relation labels stored on a contact, such as "spouse" or "referred-by", to localized
 * captions through Components.LanSer. Any other value passes through with a colon appended, so it
 * still reads as a field label.
 */
using System;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
	public class ConstactsKindConverts:IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Matching is exact and case-sensitive. Because of the as string cast, a non-string
			// value goes to the default branch.
			switch (value as string)
			{
				case "spouse":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_spouse);
					break;
				case "child":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_child);
					break;
				case "mother":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_mother);
					break;
				case "father":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_father);
					break;
				case "parent":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_parent);
					break;
				case "brother":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_brother);
					break;
				case "sister":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_sister);
					break;
				case "friend":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_friends);
					break;
				case "relative":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_relative);
					break;
				case "manager":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_manager);
					break;
				case "referred-by":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_reference);
					break;
				case "assistant":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_assistant_manager);
					break;
				case "partner":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_partner);
					break;
				case "domestic-partner":
					value = AppService.Component.Components.LanSer.GetString(TSLanguage.DataKeys.LangKey.add_common_people);
					break;
				default:
					// A custom label such as "coach" comes out as "coach:". A null value is
					// concatenated too, giving just ":", and any other object uses its ToString
					// text before the colon.
					value = value + ":";
					break;
			}

			// Every branch assigns a string, so a string is returned even when the input was
			// another type.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
