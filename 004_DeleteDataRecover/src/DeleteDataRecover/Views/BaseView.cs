/*
 * Base WPF view that exposes an optional ribbon content control and relays the back-to-main
 * request to its view model.
 */
using AppService.VVM.Interface;
using DeleteDataRecover.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeleteDataRecover.Views
{
    public class BaseView : AppService.VVM.BaseView , IBackToMain, IRibbonContent
    {
        /// <summary>
        /// Registered under the name "RibbonContentProperty", matching the CLR wrapper below, with
        /// a null default.
        /// </summary>
        public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register(nameof(RibbonContentProperty), typeof(ContentControl), typeof(BaseView), new PropertyMetadata(default(ContentControl)));

        public ContentControl RibbonContentProperty
        {
            get => (ContentControl)GetValue(RibbonContentPropertyProperty);
            set => SetValue(RibbonContentPropertyProperty, value);
        }
        public bool ShowRibbonContent { get; set; }

        public BaseView()
        {
            ShowRibbonContent = true;
        }

        public void OnBackToMain(ref bool isCancel)
        {
            // When the view model isn't a ViewModelBase, isCancel is left as the caller passed it.
            if (this.ViewModel is ViewModelBase viewModel)
            {
                viewModel.OnBackToMain(ref isCancel);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Backspace is marked handled before the base handler runs, so handlers that ignore
            // handled events don't see it.
            if (e.Key == Key.Back)
            {
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }
    }
}
