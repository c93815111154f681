/*
 * Queues an action on the application's UI dispatcher at Normal priority and returns at once, even
 * when the caller is already on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BusinessDataRecovery.Helper
{
    public class DispatcherHelper
    {
        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, onUI);
        }
    }
}
