// Stand-in for the outside UI library TS.UI: a content frame that navigates to XAML pages named by
// pack URIs (NavigationCommands.GoToPage, with the URI as parameter) and back again
// (NavigationCommands.BrowseBack: to the URI given, or to the previous page when it is null).
// Source names the start page. A navigation is carried out on the dispatcher after the caller has
// returned (the page that asked stays in the tree until then); the newest request wins, and a back
// move it replaces still applies to the history. Navigating to the page already shown, or asking
// again for the back move already pending, does nothing.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.VVM;
using TS.UI.Navigations;

namespace TS.UI.Controls
{
    public class ModernFrame : ContentControl
    {
        private readonly Stack<Uri> history = new Stack<Uri>();
        private Uri source;
        private Uri pendingSource;
        private Uri requested;
        private bool requestedIsNew;

        public ModernFrame()
        {
            Loaded += (sender, e) =>
            {
                if (pendingSource == null)
                    return;
                Uri start = pendingSource;
                pendingSource = null;
                Navigate(start, true);
            };
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, OnGoToPage, OnCanGoToPage));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, OnBrowseBack, OnCanBrowseBack));
        }

        /// <summary>
        /// The start page; set in XAML, it is opened once the frame has loaded (after its
        /// navigation handlers are attached).
        /// </summary>
        public Uri Source
        {
            get { return source ?? pendingSource; }
            set
            {
                if (IsLoaded)
                    Navigate(value, true);
                else
                    pendingSource = value;
            }
        }

        public event EventHandler<NavigatingCancelEventArgs> Navigating;

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        private static Uri ToUri(object parameter)
        {
            Uri uri = parameter as Uri;
            string text = parameter as string;
            return uri ?? (string.IsNullOrEmpty(text) ? null : new Uri(text, UriKind.RelativeOrAbsolute));
        }

        private void OnCanGoToPage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ToUri(e.Parameter) != null;
            e.Handled = true;
        }

        private void OnGoToPage(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Navigate(ToUri(e.Parameter), true);
        }

        private void OnCanBrowseBack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = e.Parameter != null || history.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Pops the history down to the page asked for; a page that is not in the history is opened
        /// with the history cleared.
        /// </summary>
        private void OnBrowseBack(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Uri target = ToUri(e.Parameter);
            if (target == null)
            {
                if (history.Count > 0)
                    Navigate(history.Peek(), false);
                return;
            }
            Navigate(target, false);
        }

        private void Navigate(Uri uri, bool isNew)
        {
            if (requested == null && source != null && SameUri(source, uri))
                return;
            if (requested != null && !requestedIsNew && !isNew && SameUri(requested, uri))
                return;
            bool queued = requested != null;
            if (queued && !requestedIsNew)
            {
                while (history.Count > 0 && !SameUri(history.Pop(), requested))
                {
                }
                source = requested;
            }
            requested = uri;
            requestedIsNew = isNew;
            if (queued)
                return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Uri next = requested;
                requested = null;
                Load(next, requestedIsNew);
            }));
        }

        private void Load(Uri uri, bool isNew)
        {
            NavigatingCancelEventArgs navigating = new NavigatingCancelEventArgs(uri);
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel)
                return;

            object content;
            try
            {
                content = Application.LoadComponent(uri.IsAbsoluteUri ? new Uri(uri.AbsolutePath, UriKind.Relative) : uri);
            }
            catch (Exception ex)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(uri, ex));
                return;
            }

            if (isNew)
            {
                if (source != null)
                    history.Push(source);
            }
            else
            {
                while (history.Count > 0 && !SameUri(history.Pop(), uri))
                {
                }
            }

            source = uri;
            if (content is IView view && view.NavigationFrame == null)
                view.NavigationFrame = this;
            Content = content;
            Navigated?.Invoke(this, new NavigationEventArgs(uri, content));
        }

        private static bool SameUri(Uri a, Uri b)
        {
            return string.Equals(a.OriginalString, b.OriginalString, StringComparison.OrdinalIgnoreCase);
        }
    }
}
