using System;
using System.Windows;

namespace WhatsApp.Helper
{
    /// <summary>
    /// Queues work on the WPF UI thread without waiting. Application.Current must exist.
    /// </summary>
    public class DispatcherHelper
    {
        /// <summary>
        /// safe the use of main thread
        /// </summary>
        /// <param name="onUI"></param>
        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            // The call always posts asynchronously, even when it is made from the UI thread
            // itself.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, onUI);
        }
    }
}
