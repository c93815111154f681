/*
 * Shared base for the app's views, layered on the framework base view. It adds a bindable ribbon
 * content control and a ribbon-visibility flag that starts true. Back-to-main requests go to the
 * view model when it is a ViewModelBase.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AppService.VVM.Interface;
using BusinessDataRecovery.ViewModels;

namespace BusinessDataRecovery.Views
{
    public class BaseView : AppService.VVM.BaseView, IBackToMain, IRibbonContent
    {
        public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register("RibbonContentProperty", typeof(ContentControl), typeof(BaseView), new PropertyMetadata(null, null));
        public ContentControl RibbonContentProperty
        {
            get
            {
                return (ContentControl)GetValue(RibbonContentPropertyProperty);
            }
            set
            {
                SetValue(RibbonContentPropertyProperty, value);
            }
        }
        public bool ShowRibbonContent { get; set; }
        public event EventHandler<bool> ShowRibbonContentChangedEvent;
        public BaseView()
        {
            ShowRibbonContent = true;
        }
        /// <summary>
        /// isCancel is passed by ref so the view model can set it to stop leaving the view. If
        /// ViewModel is not a ViewModelBase, the flag stays as the caller set it.
        /// </summary>
        public void OnBackToMain(ref bool isCancel)
        {
            if (ViewModel is ViewModelBase viewModel)
            {
                viewModel.OnBackToMain(ref isCancel);
            }
        }
    }
}
