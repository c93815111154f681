/*
 * Turns a contact relation kind string into display text for a one-way WPF binding. Each of
 * fourteen known kinds is swapped for a localized string fetched by key through LanSer.GetString.
 * Any other value is echoed back with a colon appended. The converter holds no state, so one
 * instance can serve many bindings.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace GoogleDataRecovery.Converters
{
    public class ConstactsKindConverts : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var v = value as String;
            // The match is exact and case-sensitive, so "Spouse" falls to the default branch. A
            // non-string value makes v null, which also lands in default.
            switch (v)
            {
                case "spouse":
                    value = AppService.Component.Components.LanSer.GetString("add_spouse");
                    break;
                case "child":
                    value = AppService.Component.Components.LanSer.GetString("add_child");
                    break;
                case "mother":
                    value = AppService.Component.Components.LanSer.GetString("add_mother");
                    break;
                case "father":
                    value = AppService.Component.Components.LanSer.GetString("add_father");
                    break;
                case "parent":
                    value = AppService.Component.Components.LanSer.GetString("add_parent");
                    break;
                case "brother":
                    value = AppService.Component.Components.LanSer.GetString("add_brother");
                    break;
                case "sister":
                    value = AppService.Component.Components.LanSer.GetString("add_sister");
                    break;
                // Several keys do not mirror the kind name: "friend" uses add_friends,
                // "referred-by" uses add_reference, and "assistant" uses add_assistant_manager.
                case "friend":
                    value = AppService.Component.Components.LanSer.GetString("add_friends");
                    break;
                case "relative":
                    value = AppService.Component.Components.LanSer.GetString("add_relative");
                    break;
                case "manager":
                    value = AppService.Component.Components.LanSer.GetString("add_manager");
                    break;
                case "referred-by":
                    value = AppService.Component.Components.LanSer.GetString("add_reference");
                    break;
                case "assistant":
                    value = AppService.Component.Components.LanSer.GetString("add_assistant_manager");
                    break;
                case "partner":
                    value = AppService.Component.Components.LanSer.GetString("add_partner");
                    break;
                case "domestic-partner":  //家庭合伙人
                    value = AppService.Component.Components.LanSer.GetString("add_common_people");
                    break;
                default:
                    // Object-plus-string concatenation treats null as empty, so a null value
                    // yields ":" and "custom" yields "custom:"; localized results get no colon.
                    value = value + ":";
                    break;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the forward direction is supported; a two-way binding on this converter throws
            // when pushing a value back.
            throw new NotSupportedException();
        }
    }
}
