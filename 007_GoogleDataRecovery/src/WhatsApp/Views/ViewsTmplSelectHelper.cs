/*
 * Three template selectors, each choosing a DataTemplate by resource key from one property of the
 * bound item. Keys are looked up with FindResource starting at the ContentPresenter that hosts the
 * item, so the keys must be defined in that presenter's resource scope or above it. Each selector
 * handles one item type (AttachmentInfo or bool) and passes anything else, including null, to the
 * base selector.
 */
using System.Windows;
using System.Windows.Controls;
using WhatsApp.Models;

namespace WhatsApp.Views
{
    public class AttachmentContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only three folder titles count as image folders and get the image template; every
            // other attachment folder, including the other WhatsApp media folders, is shown with
            // the list template. These titles match the names WhatsAppDataView passes to
            // SelectAttachmentInfo.
            if(item != null && item is AttachmentInfo)
            {
                AttachmentInfo info = item as AttachmentInfo;
                ContentPresenter presenter = container as ContentPresenter;
                if(info.Title == "WhatsApp Images" || info.Title == "WallPaper" || info.Title == "WhatsApp Profile Photos")
                {
                    return presenter.FindResource("ImageTemplate") as DataTemplate;
                }
                else
                {
                    return presenter.FindResource("ListTemplate") as DataTemplate;
                }                
            }

            return base.SelectTemplate(item, container);
        }

    }

    public class TitleContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The bound bool picks the title area: true shows the search template and false shows
            // the scanning template.
            if (item != null && item is bool)
            {
                ContentPresenter presenter = container as ContentPresenter;
                if((bool)item)
                {
                    return presenter.FindResource("SearchTemplate") as DataTemplate;
                }
                else
                {
                    return presenter.FindResource("ScanningTemplate") as DataTemplate;
                }                
            }

            return base.SelectTemplate(item, container);
        }

    }

    public class AbnormalDataContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The bound bool picks the placeholder: true shows the no-data template and false
            // shows the waiting template.
            if (item != null && item is bool)
            {
                ContentPresenter presenter = container as ContentPresenter;
                if ((bool)item)
                {
                    return presenter.FindResource("noDataTemplate") as DataTemplate;
                }
                else
                {
                    return presenter.FindResource("waitDataTemplate") as DataTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }

    }
}
