using AppService.VVM.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeChatDataRecover.ViewModels;

namespace WeChatDataRecover.Views
{
    /// <summary>
    /// Common base of the WeChat views: ribbon content, back-to-main forwarding and key handling.
    /// </summary>
    public class BaseView : AppService.VVM.BaseView, IBackToMain, IRibbonContent
    {
        public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register(
            "RibbonContentProperty", typeof(ContentControl), typeof(BaseView), new PropertyMetadata(default(ContentControl)));

        public ContentControl RibbonContentProperty
        {
            get { return (ContentControl)GetValue(RibbonContentPropertyProperty); }
            set { SetValue(RibbonContentPropertyProperty, value); }
        }

        public bool ShowRibbonContent { get; set; }

        public BaseView()
        {
            ShowRibbonContent = true;
        }

        public void OnBackToMain(ref bool isCancel)
        {
            if (ViewModel is ViewModelBase vm)
            {
                vm.OnBackToMain(ref isCancel);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Backspace must not act as browser-style back navigation in the frame.
            if (e.Key == Key.Back)
            {
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
