/*
 * Base for this module's views. It adds a RibbonContentProperty dependency property backed by a
 * registered static field and a ShowRibbonContent flag that starts true. Back-to-main requests are
 * forwarded to the view model when it derives from ViewModelBase.
 */
using AppService.Component;
using AppService.VVM.Interface;
using GoogleDataRecovery.ViewModels;
using log4net;
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;

namespace GoogleDataRecovery.Views
{
    public class BaseView : AppService.VVM.BaseView, IBackToMain, IRibbonContent
    {
        public ContentControl RibbonContentProperty
        {
            get { return (ContentControl)GetValue(RibbonContentPropertyProperty); }
            set
            {
                SetValue(RibbonContentPropertyProperty, value);
            }
        }

        public bool ShowRibbonContent { get; set; }

        public  BaseView()
        {
            ShowRibbonContent = true;
        }

        /// <summary>
        /// When ViewModel is null or not a ViewModelBase, isCancel keeps the value the caller
        /// passed in.
        /// </summary>
        public void OnBackToMain(ref bool isCancel)
        {
            if (ViewModel is ViewModelBase)
                ((ViewModelBase)ViewModel).OnBackToMain(ref isCancel);
        }

        /// <summary>
        /// The registered name must match the CLR wrapper above so that XAML bindings and
        /// GetValue/SetValue use the same property; the default value is null.
        /// </summary>
        public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register("RibbonContentProperty", typeof(ContentControl), typeof(BaseView), new PropertyMetadata(null));
       
    }
}
