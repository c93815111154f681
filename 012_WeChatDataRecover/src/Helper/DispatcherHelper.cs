/*
 * Queues an action to run asynchronously on the application's UI dispatcher at Normal priority,
 * without checking which thread calls it.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace WeChatDataRecover.Helper
{
    public class DispatcherHelper
    {
        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Delegate)onUI);            
        }
    }
}
