// Stand-in for the outside UI library TS.UI: a page shown in a ModernFrame, with its view model
// (also its DataContext), the frame that hosts it and its strings from the resource dictionaries;
// closing the window and the Home button ask its view model first.
using System;
using System.Windows;
using System.Windows.Controls;
using AppService.VVM;
using AppService.VVM.Interface;

namespace TS.UI.Presentations
{
    public class BaseView : UserControl, IView, IWindowClosing, IBackToMain
    {
        private object viewModel;

        public BaseView()
        {
            Loaded += (s, e) => ViewLoadEvent?.Invoke(this, EventArgs.Empty);
        }

        public ContentControl NavigationFrame { get; set; }

        public object ViewModel
        {
            get { return viewModel; }
            set
            {
                viewModel = value;
                DataContext = value;
            }
        }

        public EventHandler ViewLoadEvent { get; set; }

        /// <summary>A page hosts no frame of its own: the navigation handlers have nothing to do.</summary>
        public EventHandler OnNavigated { get; } = delegate { };

        public EventHandler OnNavigating { get; } = delegate { };

        public EventHandler OnNavigationFailed { get; } = delegate { };

        /// <summary>The string under rdKey in the view's, window's or application's resources; the key itself when none.</summary>
        public string GetRDString(string rdKey)
        {
            return TryFindResource(rdKey)?.ToString() ?? rdKey;
        }

        public virtual void OnClosing(ref bool isCancel)
        {
            (ViewModel as IViewModel)?.OnClosing(ref isCancel);
        }

        public void OnBackToMain(ref bool isCancel)
        {
            (ViewModel as IBackToMain)?.OnBackToMain(ref isCancel);
        }

        public void Dispose()
        {
            ViewModel = null;
            NavigationFrame = null;
        }
    }
}
