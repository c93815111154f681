using AppService.Component;
using AppService.VVM.Interface;
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AppService.VVM
{
    /// <summary>
    /// Base of the views. A view hosting a frame wires the frame's Navigating, Navigated and
    /// NavigationFailed events to the handlers of the same name.
    /// </summary>
    public class BaseView : UserControl, IView, IWindowClosing
    {
        /// <summary>
        /// Raised by a module's last page when its work is done; bubbles to the hosting views.
        /// </summary>
        public static readonly RoutedEvent ModuleCompleteEvent = EventManager.RegisterRoutedEvent(
            "ModuleComplete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BaseView));

        protected ILog logger;

        public BaseView()
        {
            logger = Component.LogManager.GetLog4logger(GetType());
            Loaded += (s, e) => ViewLoadEvent?.Invoke(this, e);
        }

        public event RoutedEventHandler ModuleComplete
        {
            add { AddHandler(ModuleCompleteEvent, value); }
            remove { RemoveHandler(ModuleCompleteEvent, value); }
        }

        public ContentControl NavigationFrame { get; set; }

        public object ViewModel { get; set; }

        public EventHandler ViewLoadEvent { get; set; }

        EventHandler IView.OnNavigated => OnNavigated;

        EventHandler IView.OnNavigating => OnNavigating;

        EventHandler IView.OnNavigationFailed => OnNavigationFailed;

        protected void OnNavigating(object sender, EventArgs e)
        {
            OnViewNavigating(sender, e);
        }

        /// <summary>
        /// The page that the frame now shows gets its view model here.
        /// </summary>
        protected void OnNavigated(object sender, EventArgs e)
        {
            NavigationHelper.OnNavigated(sender as ContentControl);
            OnViewNavigated(sender, e);
        }

        protected void OnNavigationFailed(object sender, EventArgs e)
        {
            logger.Error("Navigation failed: " + e);
        }

        protected virtual void OnViewNavigating(object sender, EventArgs args)
        {
        }

        protected virtual void OnViewNavigated(object sender, EventArgs args)
        {
        }

        public virtual void OnClosing(ref bool isCancel)
        {
            (ViewModel as IViewModel)?.OnClosing(ref isCancel);
        }

        /// <summary>
        /// Loads this view's own language dictionaries (Languages/&lt;name&gt;.xaml) and follows
        /// language changes.
        /// </summary>
        protected void InitLanguage(List<Uri> uris)
        {
            Components.LanSer.Init(this, uris);
        }

        public string GetRDString(string rdKey)
        {
            return Components.LanSer.GetString(rdKey, this);
        }

        /// <summary>
        /// Leaves this view and the pages shown in its frames.
        /// </summary>
        public virtual void Dispose()
        {
            NavigationHelper.Deactivate(this);
        }
    }
}
