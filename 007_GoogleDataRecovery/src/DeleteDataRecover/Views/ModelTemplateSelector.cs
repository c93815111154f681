/*
 * Picks the data template for a scan state value, using resources found on the enclosing
 * ScanDataView. If the item or container is null, or there is no such ancestor, the base
 * selector's result is returned unchanged.
 */
using DeleteDataRecover.Helper;
using DeleteDataRecover.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System;
using TS.UI.Presentations;
using UltData_Android.Functions.DeleteDataRecover.Helper;

namespace DeleteDataRecover.Views
{
    public class ModelTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var bSource = base.SelectTemplate(item, container);
            if (item == null || container == null)
                return bSource;
            //取到布局view
            ScanDataView layout = VisualTreeHelperEx.GetParentObject<ScanDataView>(container);
            if (layout == null)
                return bSource;
            //写入我们想返回显示的模板
            try
            {
                // Equals(true) matches only a boxed bool true, which gets ScanCompleteTemplate.
                // False or any non-bool item gets ScaningTemplate. A missing resource yields null
                // because of the as-cast.
                if (item.Equals(true))
                {
                    bSource = layout.TryFindResource("ScanCompleteTemplate") as DataTemplate;
                }
                else
                {
                    bSource = layout.TryFindResource("ScaningTemplate") as DataTemplate;
                }

            }
            catch
            {
                bSource = layout.TryFindResource("ScanCompleteTemplate") as DataTemplate;
            }
            return bSource;
        }
    }
}
