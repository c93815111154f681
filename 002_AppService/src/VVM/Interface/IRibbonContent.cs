/*
 * Viewmodel contract carrying a ContentControl for ribbon content and a flag that controls whether
 * it is shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace AppService.VVM.Interface
{
    /// <summary>
    /// Viewmodel 实现该接口，可以使用内部RibbonContentProperty属性注入Ribbon控件
    /// </summary>
   public interface IRibbonContent
    {
        ContentControl RibbonContentProperty { get; set; }
        bool ShowRibbonContent { get; set; }
    }
}
