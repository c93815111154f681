/*
 * Common base for the module's views. It adds a ribbon-content dependency property and sets
 * ShowRibbonContent to true by default. It forwards back-to-main requests to a ViewModelBase view
 * model and swallows the Backspace key.
 */
using AppService.VVM.Interface;
using DeleteDataRecover.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeleteDataRecover.Views
{
    public class BaseView : AppService.VVM.BaseView, IBackToMain, IRibbonContent
    {
        /// <summary>
        /// A dependency property, so the ribbon slot can be set or bound from XAML.
        /// </summary>
        public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register(
            "RibbonContentProperty", typeof(ContentControl), typeof(BaseView), new PropertyMetadata(default(ContentControl)));

        public ContentControl RibbonContentProperty
        {
            get { return (ContentControl)GetValue(RibbonContentPropertyProperty); }
            set { SetValue(RibbonContentPropertyProperty, value); }
        }

        public bool ShowRibbonContent { get; set; }

        public event EventHandler<bool> ShowRibbonContentChangedEvent;

        public BaseView()
        {
            ShowRibbonContent = true;
        }

        public void OnBackToMain(ref bool isCancel)
        {
            // Only a ViewModelBase view model receives the request; otherwise isCancel is returned
            // unchanged.
            if (ViewModel is ViewModelBase vm)
            {
                vm.OnBackToMain(ref isCancel);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // Handling Backspace before the base call stops the key event from routing further
                // up, for example to a hosting frame.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

    }
}
