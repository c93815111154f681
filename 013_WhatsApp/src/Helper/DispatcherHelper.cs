/*
 * Queues an action on the current application's UI dispatcher at Normal priority and returns
 * without waiting for it to run.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace WhatsApp.Helper
{
    public class DispatcherHelper
    {

        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, onUI);
        }
    }
}
