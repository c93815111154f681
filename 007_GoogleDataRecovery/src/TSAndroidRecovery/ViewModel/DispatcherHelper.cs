/*
 * Queues an action on the application's UI dispatcher at Normal priority and returns without
 * waiting.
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
