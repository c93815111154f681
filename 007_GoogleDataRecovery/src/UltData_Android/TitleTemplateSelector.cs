/*
 * Chooses the title-area DataTemplate from the item's string form. The keys "ultdata", "whatsapp",
 * "weChat", "deleteData", "businessData" and "googleData" each map to a named resource.
 */
using System.Windows;
using System.Windows.Controls;

namespace UltData_Android
{
    public class TitleTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var element = container as ContentPresenter;
                if (element != null)
                {
                    // The comparison is exact and case-sensitive, so "WeChat" matches nothing and
                    // falls through to the base selector.
                    if (item.ToString() == "ultdata")
                    {
                        // TryFindResource searches up the element tree and returns null if the key
                        // is missing, so a missing resource yields a null template.
                        return element.TryFindResource("MainTemplate") as DataTemplate;
                    }
                    else if (item.ToString() == "whatsapp")
                    {
                        return element.TryFindResource("RecoveryWhatsappTemplate") as DataTemplate;
                    }
                    else if (item.ToString() == "weChat")
                    {
                        return element.TryFindResource("RecoveryWeChatTemplate") as DataTemplate;
                    }
                    else if (item.ToString() == "deleteData")
                    {
                        return element.TryFindResource("RecoveryDeleteDataTemplate") as DataTemplate;
                    }
                    else if (item.ToString() == "businessData")
                    {
                        return element.TryFindResource("RecoveryBusinessDataTemplate") as DataTemplate;
                    }
                    else if (item.ToString() == "googleData")
                    {
                        return element.TryFindResource("GoogleDriveDataTemplate") as DataTemplate;
                    }
                }
            }
            // Reached for a null item, for a container that is not a ContentPresenter, or for an
            // unknown key.
            return base.SelectTemplate(item, container);
        }
    }
}
