/*
 * Queues an action on the application's dispatcher at Normal priority and returns without waiting,
 * even when called on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DeleteDataRecover.Helper
{
    public class DispatcherHelper
    {
        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, onUI);

        }
    }
}
