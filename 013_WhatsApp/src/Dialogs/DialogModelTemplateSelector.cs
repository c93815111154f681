/*
 * Picks the DataTemplate for an item by looking up a resource named after the item's text plus
 * "Template" on the enclosing DebugGuideDialog, falling back to "brandTemplate".
 */
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;
using WhatsApp.Manager;

namespace WhatsApp.Dialogs
{
    public class DialogModelTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = base.SelectTemplate(item, container);
            // The base template is returned unchanged when the item or the container is null, or
            // when no DebugGuideDialog ancestor is found.
            if (item == null || container == null) return template;
            DebugGuideDialog parentObject = VisualTreeHelperEx.GetParentObject<DebugGuideDialog>(container);
            if (parentObject == null) return template;
            // For example, item "more" gives the key "moreTemplate"; a missing key or a lookup
            // exception falls back to "brandTemplate".
            string key = item.ToString() + "Template";
            try
            {
                template = parentObject.TryFindResource(key) as DataTemplate;
                if (template == null)
                {
                    template = parentObject.TryFindResource("brandTemplate") as DataTemplate;
                }
            }
            catch
            {
                template = parentObject.TryFindResource("brandTemplate") as DataTemplate;
            }
            return template;
        }
    }
}
