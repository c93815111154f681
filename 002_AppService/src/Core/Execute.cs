using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace AppService.Core
{
    /// <summary>
    /// Runs code on the UI thread.
    /// </summary>
    public static class Execute
    {
        private static Dispatcher _dispatcher;

        public static bool InDesignMode
        {
            get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(FrameworkElement)).DefaultValue; }
        }

        /// <summary>
        /// Takes the calling thread's dispatcher as the UI thread; until then the application's is used.
        /// </summary>
        public static void InitializeWithDispatcher()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        private static Dispatcher UIDispatcher
        {
            get { return _dispatcher ?? Application.Current?.Dispatcher; }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public static void OnUIThread(Action action)
        {
            var dispatcher = UIDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting.
        /// </summary>
        public static void UIThreadBeginInvoke(Action action)
        {
            var dispatcher = UIDispatcher;
            if (dispatcher == null)
                action();
            else
                dispatcher.BeginInvoke(action);
        }
    }
}
