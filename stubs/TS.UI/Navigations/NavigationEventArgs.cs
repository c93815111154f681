// Stand-in for the outside UI library TS.UI: the arguments of ModernFrame's navigation events.
using System;
using System.ComponentModel;

namespace TS.UI.Navigations
{
    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri source)
        {
            Source = source;
        }

        public Uri Source { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri source, object content)
        {
            Source = source;
            Content = content;
        }

        public Uri Source { get; }

        public object Content { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri source, Exception error)
        {
            Source = source;
            Error = error;
        }

        public Uri Source { get; }

        public Exception Error { get; }
    }
}
