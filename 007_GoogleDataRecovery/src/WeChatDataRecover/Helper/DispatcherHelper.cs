/*
 * Holds process-wide static state that other parts of the app share without synchronization, and
 * offers a shortcut that queues work onto the WPF UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.Helper
{
    public class DispatcherHelper
    {
        public static Dictionary<string, List<SaveDevicePathInfo>> _tempBackupingSavePathHelper = new Dictionary<string, List<SaveDevicePathInfo>>();

        public static bool isOlnyExitR_F = false;

        public static List<string> currentDeviceRecord = new List<string>();

        public static void CheckBeginInvokeOnUI(Action onUI)
        {
            // BeginInvoke queues the action at Normal priority and returns at once without
            // waiting. It needs Application.Current to exist.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                onUI
                );
        }
    }
}
