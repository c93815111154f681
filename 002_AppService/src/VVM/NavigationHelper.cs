using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.Core;

namespace AppService.VVM
{
    /// <summary>
    /// Navigates the frames of the views through their navigation commands (the frame keeps the
    /// history). The page a frame shows gets the view model named after it
    /// (X.Views.NameView: X.ViewModels.NameViewModel), activated while the page is shown.
    /// </summary>
    public static class NavigationHelper
    {
        /// <summary>
        /// The page each frame shows.
        /// </summary>
        private static readonly Dictionary<DependencyObject, IView> _shown = new Dictionary<DependencyObject, IView>();

        /// <summary>
        /// The page shown last.
        /// </summary>
        public static IView CurrentView { get; set; }

        /// <summary>
        /// Run on the UI thread: device event handlers call this and BrowseBack from their own threads.
        /// </summary>
        public static void GoToPage(string uri, ContentControl frame)
        {
            Execute.OnUIThread(() => NavigationCommands.GoToPage.Execute(uri, frame));
        }

        /// <summary>
        /// Back to the page of the uri, or with a null uri to the page before the current one.
        /// </summary>
        public static void BrowseBack(string uri, ContentControl frame)
        {
            Execute.OnUIThread(() => NavigationCommands.BrowseBack.Execute(uri, frame));
        }

        /// <summary>
        /// X.Views.NameView gives X.ViewModels.NameViewModel.
        /// </summary>
        public static string GetViewModelName(string viewName)
        {
            return viewName.Replace(".Views.", ".ViewModels.") + "Model";
        }

        /// <summary>
        /// The frame shows a new page: the page it left is deactivated, the new one gets its view
        /// model, activated now and told once the page has loaded.
        /// </summary>
        internal static void OnNavigated(ContentControl frame)
        {
            var view = frame?.Content as IView;
            if (view == null || _shown.TryGetValue(frame, out var old) && old == view)
                return;
            if (old != null)
                Deactivate(old);
            if (view.ViewModel == null)
            {
                var type = view.GetType().Assembly.GetType(GetViewModelName(view.GetType().FullName));
                if (type != null)
                    view.ViewModel = Activator.CreateInstance(type);
            }
            if (view.ViewModel != null)
                ((FrameworkElement)view).DataContext = view.ViewModel;
            if (view.ViewModel is ViewModelBase viewModelBase)
                viewModelBase._view = view;
            view.NavigationFrame = frame;
            _shown[frame] = view;
            CurrentView = view;
            if (view.ViewModel is IViewModel vm)
            {
                vm.OnActivate();
                if (((FrameworkElement)view).IsLoaded)
                    vm.OnViewLoaded(view);
                else
                    view.ViewLoadEvent = (s, e) =>
                    {
                        view.ViewLoadEvent = null;
                        vm.OnViewLoaded(view);
                    };
            }
        }

        /// <summary>
        /// Deactivates the view, and first the pages shown in the frames inside it.
        /// </summary>
        internal static void Deactivate(IView view)
        {
            foreach (var frame in _shown.Keys.Where(f => OwnerOf((FrameworkElement)f) == view).ToList())
            {
                Deactivate(_shown[frame]);
                _shown.Remove(frame);
            }
            view.ViewLoadEvent = null;
            (view.ViewModel as IViewModel)?.OnDeactivate();
        }

        private static IView OwnerOf(FrameworkElement element)
        {
            for (var parent = element.Parent as FrameworkElement; parent != null; parent = parent.Parent as FrameworkElement)
                if (parent is IView view)
                    return view;
            return null;
        }
    }
}
